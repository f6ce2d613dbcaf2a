/*
 * Renders a camera into a PNG file on disk, on demand through DoCapture or when C is pressed while
 * UseKey is set.
 */
using UnityEngine;

public class CameraScreenCapture : MonoBehaviour
{
	public Camera CaptureCamera;
	public bool UseKey = false;
	public bool UseAlpha = true;
	public bool UseSize = true;
	public Vector2 Size = new Vector2(256, 256);
	public string Folder = "D:\\";
	public string File = "Capture";

	// Update is called once per frame
	void Update ()
	{
		UpdateKeys();
	}

	private void UpdateKeys()
	{
		if (UseKey)
		{
			if (Input.GetKeyDown(KeyCode.C))
			{
				DoCapture();
			}
		}
	}

	public void DoCapture()
	{
		if (CaptureCamera == null)
		{
			return;
		}

		var imgsize = UseSize ? Size : new Vector2(CaptureCamera.pixelWidth, CaptureCamera.pixelHeight);

		var texture = new Texture2D((int)imgsize.x, (int)imgsize.y, UseAlpha ? TextureFormat.RGBA32 : TextureFormat.RGB24, false);
		RenderCamToTexture(CaptureCamera, texture, imgsize);
		// Plain concatenation, so Folder must end with a separator, and each capture overwrites
		// the same file.
		string outpath = Folder + File + ".png";
		var bytes = texture.EncodeToPNG();
		System.IO.File.WriteAllBytes(outpath, bytes);
		Object.DestroyImmediate(texture);

		// RenderCamToTexture leaves the camera disabled, so it is switched back on here.
		CaptureCamera.enabled = true;
	}

	private void RenderCamToTexture(Camera cam, Texture2D tex, Vector2 imgsize)
	{
		var rendext = new RenderTexture((int)imgsize.x, (int)imgsize.y, 32);
		rendext.Create();

		cam.enabled = true;
		cam.targetTexture = rendext;
		cam.Render();

		// ReadPixels reads from the active render texture, so that texture must be set first.
		RenderTexture.active = rendext;

		tex.ReadPixels(new Rect(0.0f, 0.0f, (int)imgsize.x, (int)imgsize.y), 0, 0);
		tex.Apply();

		RenderTexture.active = null;

		cam.enabled = false;
		cam.targetTexture = null;

		Object.DestroyImmediate(rendext);
	}
}
