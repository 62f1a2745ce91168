/*
 * Keeps a list of viewable cameras whose slot 0 is always the ship's own camera. The rest of the
 * list holds either this object's children or the cameras under the "Cams" child of a chosen
 * player's ship. Keypad keys cycle through cameras and drones. While a non-default camera is
 * selected, it is rendered manually at the end of each frame, and a destroyed camera drops the
 * view back to the ship camera.
 */
using UnityEngine;

public class LevelCameras : MonoBehaviour {
	public static LevelCameras instance;
	public int camIndex;
	public int droneIndex;
	public System.Collections.Generic.List<GameObject> cams = new System.Collections.Generic.List<GameObject>();
	void Start () {
		instance = this;
		SetupLevelCams();
	}

	/// <summary>
	/// Called from Update when the selected camera has been destroyed, so the current entry may be
	/// null. The null check skips deactivating it.
	/// </summary>
	void DefaultCam() {
		if (cams[camIndex] != null)
			cams[camIndex].SetActive(false);
		camIndex = 0;
		droneIndex = 0;
		ShipStatusController.instance.cam.SetActive(true);
	}

	void SetupLevelCams() {
		// Before the list is rebuilt, the active extra camera is switched off and the ship camera
		// back on, so no camera from the old list stays active. For example, three children give
		// four entries, indices 0 to 3.
		if (camIndex != 0) {
			cams[camIndex].SetActive(false);
			ShipStatusController.instance.cam.SetActive(true);
		}
		cams.Clear();
		camIndex = 0;
		cams.Add(ShipStatusController.instance.cam);
		for (int i = 0; i < gameObject.transform.childCount; i ++) {
			cams.Add(gameObject.transform.GetChild(i).gameObject);
		}
	}

	void SetupDroneCams() {
		if (camIndex != 0) {
			cams[camIndex].SetActive(false);
			ShipStatusController.instance.cam.SetActive(true);
		}
		cams.Clear();
		camIndex = 0;
		cams.Add(ShipStatusController.instance.cam);
		// Add Players cams 
		GameObject player = NetworkPlayersManager.instance.networkPlayers[NetworkPlayersManager.instance.playerGUIDs[droneIndex]].ship;
		GameObject Cams = player.transform.Find ("Cams").gameObject;
		for (int i = 0; i < Cams.transform.childCount; i ++) {
			cams.Add(Cams.transform.GetChild(i).gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// A new coroutine starts every frame while an extra camera is selected. Each one renders
		// whichever camera camIndex points at when it resumes.
		if(camIndex != 0)
			StartCoroutine (RenderCam());
		if (cams[camIndex] == null) {
			DefaultCam();
			}
		}
	
	/// <summary>
	/// Wraps forward. With four entries, index 3 becomes 4, which equals Count, so it resets to 0.
	/// </summary>
	public void NextCam() {
		cams[camIndex].SetActive(false);
		camIndex ++;
		if (camIndex == cams.Count) {
			camIndex = 0;
		}
		cams[camIndex].SetActive(true);
	}
	
	/// <summary>
	/// Wraps backward. From 0 it goes to -1, then to Count - 1.
	/// </summary>
	public void LastCam() {
		cams[camIndex].SetActive(false);
		camIndex --;
		if (camIndex < 0) {
			camIndex = cams.Count - 1;
		}
		cams[camIndex].SetActive(true);
	}

	/// <summary>
	/// NextDrone and LastDrone call themselves to skip players without a ship. This check ensures
	/// at least one ship exists, so the stepping stops.
	/// </summary>
	bool AnyDrone() {
		foreach (string guid in NetworkPlayersManager.instance.playerGUIDs) {
			if (NetworkPlayersManager.instance.networkPlayers[guid].ship != null) {
				return true;
			}
		}
		return false;
	}

	public void NextDrone() {
		if (!AnyDrone()) {
			return;
		}
		droneIndex ++;
		// With three GUIDs, index 2 steps to 3 and wraps to 0.
		if (droneIndex >= NetworkPlayersManager.instance.playerGUIDs.Count) {
			droneIndex = 0;
		}
		if (NetworkPlayersManager.instance.networkPlayers[NetworkPlayersManager.instance.playerGUIDs[droneIndex]].ship != null) {
			SetupDroneCams();
		} else {
			NextDrone();
		}
	}
	
	public void LastDrone() {
		if (!AnyDrone()) {
			return;
		}
		droneIndex --;
		// Also resets when the index is past the end, which covers a player list that shrank since
		// the last step.
		if (droneIndex < 0 || droneIndex >= NetworkPlayersManager.instance.playerGUIDs.Count) {
			droneIndex = NetworkPlayersManager.instance.playerGUIDs.Count - 1;
		}
		if (NetworkPlayersManager.instance.networkPlayers[NetworkPlayersManager.instance.playerGUIDs[droneIndex]].ship != null) {
			SetupDroneCams();
		} else {
			LastDrone();
		}
	}

    void OnGUI()
    {
        // Only key-release events are handled, so holding a key triggers each action once.
        if (Event.current.type == EventType.KeyUp)
        {
			if (Event.current.keyCode == KeyCode.KeypadPlus && instance != null) {
				instance.NextCam();
			}
			if (Event.current.keyCode == KeyCode.KeypadMinus && instance != null) {
				instance.LastCam();
			}
			if (Event.current.keyCode == KeyCode.Keypad1 && instance != null) {
				instance.NextDrone();
			}
			if (Event.current.keyCode == KeyCode.Keypad0 && instance != null) {
				instance.LastDrone();
			}
			if (Event.current.keyCode == KeyCode.KeypadDivide && instance != null) {
				instance.SetupLevelCams();
			}
			if (Event.current.keyCode == KeyCode.KeypadPeriod && instance != null) {
				instance.DefaultCam();
			}
		}
	}
	
	System.Collections.IEnumerator RenderCam() {
		yield return new WaitForEndOfFrame();
		cams[camIndex].camera.Render();
	}
}
