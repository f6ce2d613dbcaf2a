/*
 * Follows Target each frame and destroys itself once the target is gone or the summed deltaTime
 * exceeds DuringTime. With the default 0, it goes on its first unpaused Update.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
    public float DuringTime = 0f;
    float MoveTime = 0f;
    public GameObject Target;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Target == null)
        {
            Destroy(gameObject);
            return;
        }

        transform.position = Target.transform.position;

        MoveTime += Time.deltaTime;
        if (MoveTime > DuringTime)
        {
            Destroy(gameObject);
        }
    }
}
