/*
 * Renders the attached camera's view offscreen at a chosen pixel width, then either hands the
 * Texture2D to a callback or saves it as a PNG. TakeHiResShot only records the request. The render
 * happens in the next LateUpdate, which clears the flag and the callback. Pressing S requests a
 * 4096-pixel-wide shot saved to disk.
 */
using UnityEngine;
using System;
using System.IO;

public interface ImageCallBack
{
	void ScreenShotDelivery(Texture2D screenshot);
}

public class ScreenShot : MonoBehaviour
{
	private string basePath = string.Empty;

    private bool takeHiResShot = false;
    ImageCallBack imageCallBack;
    float scale;

	public string ScreenShotName(int width, int height)
	{
		return string.Format("{0}/screen_{1}x{2}_{3}.png",basePath, width, height, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
	}

	public void TakeHiResShot(float scale)
	{
        this.scale = scale;
		takeHiResShot = true;
		// Files go into a Screenshots folder under APPDATA, created if absent; the callback
		// overload leaves basePath unchanged.
		basePath = System.Environment.GetEnvironmentVariable("APPDATA")+"/Screenshots";
		Directory.CreateDirectory(basePath);
	}
	
	public void TakeHiResShot(ImageCallBack imageCallBack,float scale)
    {
        this.scale = scale;
        this.imageCallBack = imageCallBack;
        takeHiResShot = true;
    }
	
	void Update()
	{
		if (Input.GetKeyDown("s"))
		{
			TakeHiResShot(4096f);
		}
	}

	void LateUpdate() {
		if (takeHiResShot) {
			GameObject go = new GameObject();
			go.AddComponent(typeof(Camera));
			Camera cam = go.GetComponent<Camera>();
			cam.CopyFrom(camera);
			
			takeHiResShot = false;
			int width = (int)scale;
			// Height keeps the screen's aspect ratio: with scale 4096 on a 1920x1080 screen,
			// 1080*4096/1920 = 2304.
			int height = (int)(camera.GetScreenHeight()*scale/camera.GetScreenWidth());
			RenderTexture rt = new RenderTexture(width, height, 24);
			cam.targetTexture = rt;
			Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
			cam.Render();
			RenderTexture.active = rt;
			screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			cam.targetTexture = null;
			RenderTexture.active = null; // added to avoid errors
			UnityEngine.Object.Destroy(rt);
			
			Destroy(go);
			// With a callback, the receiver keeps the texture; otherwise the texture is destroyed
			// after the file is written.
			if (imageCallBack != null) {
                imageCallBack.ScreenShotDelivery(screenShot);
                imageCallBack = null;
			}
			else
			{
				byte[] bytes = screenShot.EncodeToPNG();
				string filename = ScreenShotName(width, height);
				File.WriteAllBytes(filename, bytes);
				Debug.Log(string.Format("Took screenshot to: {0}", filename));
				Destroy(screenShot);
			}
		}
	}
}
