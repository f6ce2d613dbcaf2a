/*
 * Computes a camera pose that trails a target point along world Z, with roll and field of view,
 * plus a random shake that fades out. Callers run UpdateCamera each tick and then read the
 * combined result through Get.
 */
using UnityEngine;

public class CameraControl
{
	private float CameraDist = 0.0f;
	private Vector3 CameraPos = Vector3.zero;
	private Quaternion CameraRot = Quaternion.identity;
	private float CameraFOV = 0.0f;

	public Vector3 Target = Vector3.zero;
	public float CamRoll = 0.0f;

	public float CamHeight = 4.0f;
	public float CamDist = 20.0f;
	public float CamFOV = 60.0f;
	public float DistSpeed = 5.0f;

	//-------------------------------
	public void UpdateCamera(float deltatime)
	{
		// Eases the distance toward CamDist; with DistSpeed 5 and delta 0.02, each call closes 10%
		// of the gap. CameraDist starts at 0, so UpdateCamDist snaps it instead.
		CameraDist = Mathf.Lerp(CameraDist, CamDist, DistSpeed * deltatime);

		Vector3 target = Target + new Vector3(0, CamHeight, 0);
		Quaternion rot = Quaternion.Euler(0, 0, CamRoll);

		// The camera sits behind the raised target along world Z whatever the rotation, which is
		// roll only.
		CameraPos = target - Vector3.forward * CameraDist;
		CameraRot = rot;
		CameraFOV = CamFOV;

		UpdateShake(deltatime);
	}

	public void UpdateCamDist()
	{
		CameraDist = CamDist;
	}

	public void Get(ref Vector3 pos, ref Quaternion rot, ref float fov)
	{
		pos = CameraPos + ShakePos;
		rot = CameraRot * ShakeRot;
		fov = CameraFOV;
	}


	//-------------------------------
	private float ShakeTime = 0.0f;
	private float ShakeTimeStep = 0.1f;

	private float ShakePowerPos = 0.1f;
	private float ShakePowerRot = 0.1f;

	private float ShakeTimeEnd = 0;
	private float ShakeMoveTime = 0.0f;

	private Vector3 ShakePos = Vector3.zero;
	private Vector3 ShakePosTarget = Vector3.zero;

	private Quaternion ShakeRot = Quaternion.identity;
	private Quaternion ShakeRotTarget = Quaternion.identity;

	//-----------------------------------------------------
	public void Shake(float time, float timestep, float pos, float rot)
	{
		ShakeTime = time;
		// A time of zero or less cancels any shake at once; otherwise both powers are clamped to
		// at least 0.001.
		if (ShakeTime > 0)
		{
			ShakeTimeEnd = Time.time + (time > 0.001f ? time : 0.001f);
			ShakeTimeStep = timestep;

			ShakePowerPos = pos > 0.001f ? pos : 0.001f;
			ShakePowerRot = rot > 0.001f ? rot : 0.001f;
		}
		else
		{
			ShakePos = ShakePosTarget = Vector3.zero;
			ShakeRot = ShakeRotTarget = Quaternion.identity;
		}
	}

	private void UpdateShake(float deltatime)
	{
		if (ShakeTime <= 0)
		{
			return;
		}

		if (ShakeTimeEnd > Time.time)
		{
			ShakeMoveTime += deltatime;
			if (ShakeMoveTime > ShakeTimeStep)
			{
				ShakeMoveTime = 0;

				// Strength falls off quadratically toward the end; with time 1, halfway through
				// mul is 0.25.
				float mul = Mathf.Pow((ShakeTimeEnd - Time.time) / ShakeTime, 2);
				ShakePosTarget = Random.insideUnitSphere * ShakePowerPos * mul;
				ShakeRotTarget = Quaternion.Lerp(Quaternion.identity, Random.rotation, ShakePowerRot * mul);
			}
		}
		else
		{
			ShakePosTarget = Vector3.zero;
			ShakeRotTarget = Quaternion.identity;
		}

		// Offsets are smoothed toward their targets over about one step, so after the end they
		// settle back to zero.
		ShakePos = Vector3.Lerp(ShakePos, ShakePosTarget, deltatime / ShakeTimeStep);
		ShakeRot = Quaternion.Slerp(ShakeRot, ShakeRotTarget, deltatime / ShakeTimeStep);
	}
}
