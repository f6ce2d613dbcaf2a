/*
 * Turns the object every frame, in the editor too, to face the main camera by position or by view
 * direction, like Billboard but with no Reverse option.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BillboardRotate : MonoBehaviour
{
    public enum BillboardRotateType
    {
        CameraPos,
        CameraDir,
        CameraPosY,
        CameraDirY,
    }

    public BillboardRotateType Type;

    void Update()
    {
        // Skips the frame when there is no main camera.
        if (Camera.main == null)
        {
            return;
        }

        switch (Type)
        {
            case BillboardRotateType.CameraPos:
                {
                    Vector3 targetdir = (Camera.main.transform.position - transform.position).normalized;
                    transform.rotation = Quaternion.LookRotation(targetdir);
                }
                break;

            case BillboardRotateType.CameraDir:
                {
                    Vector3 targetdir = (-Camera.main.transform.forward);
                    transform.rotation = Quaternion.LookRotation(targetdir);
                }
                break;

            case BillboardRotateType.CameraPosY:
                {
                    Vector3 targetdir = (Camera.main.transform.position - transform.position).normalized;
                    // Zeroing Y keeps the turn about the vertical axis only; LookRotation accepts
                    // the shorter, non-unit vector.
                    targetdir.y = 0.0f;
                    transform.rotation = Quaternion.LookRotation(targetdir);
                }
                break;

            case BillboardRotateType.CameraDirY:
                {
                    // Uses the reversed camera forward flattened onto the ground plane, so every
                    // object with this mode gets the same heading.
                    Vector3 targetdir = (-Camera.main.transform.forward);
                    targetdir.y = 0.0f;
                    transform.rotation = Quaternion.LookRotation(targetdir);
                }
                break;
        }
    }
}
