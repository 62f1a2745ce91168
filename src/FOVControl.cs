using UnityEngine;

/// <summary>
/// Added to the character camera when created to make sure the
/// camera render setting is maintained over scenes and reloads
/// </summary>
public class FOVControl : MonoBehaviour 
{
	
	// Update is called once per frame
	void Update () {
		// Check if camera exists
		if(gameObject.GetComponent<Camera>()){
		// Check what the FOV is in the player prefs
		float currentFOV = PlayerPrefs.GetFloat("FOV", 60.0f);
		
		// Check if they are sync
		if(currentFOV != gameObject.GetComponent<Camera>().fieldOfView){
		// Set the FOV to the player pref
		gameObject.GetComponent<Camera>().fieldOfView = currentFOV;
		}
		}
	}
}
