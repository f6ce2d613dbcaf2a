/*
 * Turns the object every frame, in the editor too, to face the main camera, either toward the
 * camera's position or against its view direction. The Y variants pass the vector through
 * Extentions.XZN first. Reverse flips the direction so the other side faces the viewer.
 */
using UnityEngine;
using Util;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class Billboard : MonoBehaviour
{
    public enum RotateType
    {
        CameraPos,
        CameraDir,
        CameraPosY,
        CameraDirY,
    }

    public RotateType Type;
    public bool Reverse = false;

    void Update()
    {
        // Does nothing when the scene has no main camera.
        if (Camera.main == null)
        {
            return;
        }

        switch (Type)
        {
            case RotateType.CameraPos:
                {
                    // Points forward at the camera position, so each billboard turns on its own.
                    Vector3 targetdir = (Camera.main.transform.position - transform.position).normalized;
                    targetdir = targetdir * (!Reverse ? 1 : -1);
                    transform.rotation = Quaternion.LookRotation(targetdir);
                }
                break;

            case RotateType.CameraDir:
                {
                    // Uses the camera's reversed forward, so all billboards share one orientation
                    // parallel to the view.
                    Vector3 targetdir = (-Camera.main.transform.forward);
                    targetdir = targetdir * (!Reverse ? 1 : -1);
                    transform.rotation = Quaternion.LookRotation(targetdir);
                }
                break;

            case RotateType.CameraPosY:
                {
                    Vector3 targetdir = Extentions.XZN(Camera.main.transform.position - transform.position);
                    targetdir = targetdir * (!Reverse ? 1 : -1);
                    transform.rotation = Quaternion.LookRotation(targetdir);
                }
                break;

            case RotateType.CameraDirY:
                {
                    Vector3 targetdir = -Extentions.XZN(Camera.main.transform.forward);
                    targetdir = targetdir * (!Reverse ? 1 : -1);
                    transform.rotation = Quaternion.LookRotation(targetdir);
                }
                break;
        }
    }
}
