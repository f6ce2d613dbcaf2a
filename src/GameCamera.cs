/*
 * Singleton bound to the scene camera. GamePlay passes its CameraControl each LateUpdate, and Get
 * fills the cached position, rotation and FOV, of which position and rotation are copied onto the
 * transform. SetEffectValue feeds the Animator float Value.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
	private Vector3 CameraPos = Vector3.zero;
	private Quaternion CameraRot = Quaternion.identity;
	private float CameraFOV = 45;
	[HideInInspector]
	public Camera Camera;
	[HideInInspector]
	public Animator Anim;
	private static GameCamera _Instance;
	public static GameCamera Instance { get { return _Instance; } }
	void Awake()
	{
		_Instance = this;
		Camera = GetComponent<Camera>();
		Anim = GetComponent<Animator>();
	}

	public void UpdateCamera(CameraControl gamecam)
	{
		if (Camera == null)
			return;

		gamecam.Get(ref CameraPos, ref CameraRot, ref CameraFOV);
		Camera.transform.position = CameraPos;
		Camera.transform.rotation = CameraRot;
	}

    public void SetEffectValue(float value)
    {
        if (Anim == null)
            return;

        Anim.SetFloat("Value", value);
    }
}
