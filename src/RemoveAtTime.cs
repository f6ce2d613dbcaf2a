using UnityEngine;

public class RemoveAtTime : MonoBehaviour
{
    public float RemoveTime = 1;
    // Use this for initialization
    void Start()
    {
        // Lifetime is in seconds of scaled time, so pausing delays removal.
        Destroy(gameObject, RemoveTime);
    }
}
