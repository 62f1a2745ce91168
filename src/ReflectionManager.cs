/*
 * Renders the surroundings at this object's position into a cubemap render texture and binds it as
 * "_Cube" on each material of its renderer. Start fills all six faces once. Update rereads the
 * player's reflection settings every frame, and LateUpdate then refreshes either all faces or one
 * face per frame. The hidden camera and the texture are created lazily in UpdateCubemap and
 * destroyed in OnDisable, so re-enabling the component rebuilds them.
 */
using UnityEngine;

public class ReflectionManager: MonoBehaviour {	
	private bool realtime;
	private bool fastrealtime;
	private Vector3 cameraOffset = Vector3.zero;
	private Camera cam;
	private RenderTexture rtex;
	private int cubemapSize = 128;
	private int cubemapFarClip = 50;
	private LayerMask reflectLayers = 1;

	
	public void Start() {
			UpdateCubemap(63);
	}
	
	void Update() {
		realtime = PlayerPrefs.GetInt("RealtimeReflections",1) == 1;
		fastrealtime = PlayerPrefs.GetInt("FastReflections",1) == 1;
	}
	
    public void LateUpdate() {
    	// With realtime off, a cubemap is still rendered while no texture exists yet.
    	if (!realtime && rtex) {
    		return;
    	}
    	if (fastrealtime) {
    		// Fast mode cycles through face bits 0–5, so a full refresh takes six frames; for
    		// example, frame 8 gives face 2 and mask 4.
    		int faceToRender = Time.frameCount % 6;
    		int faceMask = 1 << faceToRender;
    		UpdateCubemap(faceMask);
    	} else {
			UpdateCubemap(63); // all six faces
    	}
	}
    
    /// For visual debugging, it may be useful to allow a manual update
    public void UpdateCubemap(int faceMask) {
		if (gameObject.layer == 0) {
			Debug.LogWarning("Target object should use a separate layer!");
		}

		// If there's no local cam... make one
		if (!cam) {
			GameObject go = new GameObject("CubemapCamera", typeof(Camera));
			go.hideFlags = HideFlags.HideAndDontSave;
			go.transform.position = transform.position + cameraOffset;
			go.transform.rotation = Quaternion.identity;
			cam = go.camera;
            // A mask value of 1 renders only layer 0, which is why a target on layer 0 triggers
            // the warning: it would show up in its own reflection.
            cam.cullingMask = reflectLayers.value;
			cam.farClipPlane = cubemapFarClip;
			cam.clearFlags = Camera.main.clearFlags;
			cam.backgroundColor = Camera.main.backgroundColor;
			cam.enabled = false;
		}
		
		// If there's no cubemap, make one and assign it to all materials of this renderer
		if (!rtex) {
			rtex = new RenderTexture(cubemapSize, cubemapSize, 16);
			rtex.isPowerOfTwo = true;
			rtex.isCubemap = true;
			rtex.hideFlags = HideFlags.HideAndDontSave;
			foreach (Material mat in renderer.materials) {
				mat.SetTexture("_Cube", rtex);
			}			
		}
		cam.transform.position = transform.position + cameraOffset;
		cam.RenderToCubemap(rtex, faceMask);
    }
    
    public void OnDisable() {
        if (cam) {
            DestroyImmediate(cam.gameObject);
        }
        DestroyImmediate(rtex);
    }
}
