using UnityEngine;

public class Effect : MonoBehaviour
{
    [HideInInspector]
    public GameObject Target;
    public float Time;
    // Use this for initialization
    void Start()
    {
        // Snapping once in Start keeps the first frame from drawing at the prefab position; Time
        // of zero or less leaves the effect alive until destroyed elsewhere.
        UpdateEffect();
        if (Time > 0f)
        {
            Destroy(gameObject, Time);
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateEffect();
    }

    private void UpdateEffect()
    {
        if (Target == null)
            return;
        transform.position = Target.transform.position;
    }
}
