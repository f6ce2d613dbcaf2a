/*
 * Adds RotateStep to an angle whenever TimeUpdate runs the callback for RotateTime, and applies
 * local Euler angles of -Origin times that angle. Play zeroes the angle and switches Update on or
 * off through enabled.
 */
using UnityEngine;

public class UtilRotate : MonoBehaviour
{
    private float Rotate;
    public float RotateTime = 0.5f;
    public float RotateStep = 45f;
    public Vector3 Origin = new Vector3(0f, 0f, 1f);

    private TimeUpdate TimeUpdate = new TimeUpdate();

	void Update () {
        TimeUpdate.Update(RotateTime, () => 
        {
            Rotate += RotateStep;
            // With the defaults, each step turns a further 45 degrees about Z in the negative
            // direction, giving -45, then -90.
            transform.localRotation = Quaternion.Euler(-Origin * Rotate);
        });
	}

    public void Play(bool play)
    {
        Rotate = 0f;
        transform.rotation = Quaternion.identity;
        enabled = play;
    }
}
