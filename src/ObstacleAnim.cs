/*
 * Plays the Animation once, at AnimSpeed, when the obstacle is within Range of the camera along z.
 * Range is BaseRange jittered by RandomRange, so 1000 ± 200 gives 800 to 1200. Without a
 * GameCamera it plays at once, and after StartAnim is set it never checks again.
 */
using UnityEngine;

public class ObstacleAnim : MonoBehaviour
{
    public Animation Anim = null;
    public float RandomRange = 0;
    private float Range;
    private bool StartAnim = false;
    public float AnimSpeed = 1;
    public float BaseRange = 1000;
    // Use this for initialization
    void Start()
    {
        if (Anim == null)
            Anim = GetComponent<Animation>();
        Range = BaseRange + Random.Range(-RandomRange, RandomRange);
    }

    // Update is called once per frame
    void Update()
    {
        if (StartAnim)
            return;
        if (Anim == null)
            return;
        if (Anim.isPlaying)
            return;
        if (GameCamera.Instance != null)
        {
            Vector3 end = transform.position;

            if (end.z - GameCamera.Instance.transform.position.z > Range)
                return;
        }

        Anim.Play();
        if (Anim.clip != null)
        {
            Anim[Anim.clip.name].speed = AnimSpeed;
        }
        StartAnim = true;
    }
}
