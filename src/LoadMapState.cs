/*
 * Shows a spinning loading wheel while a map loads and hands control back once the level appears.
 * Update advances the spin and polls each frame for a GameObject named "Level"; when one is found,
 * the menu state becomes None. The corner button abandons the load by loading the "Menu" scene and
 * resetting the menu state.
 */
using UnityEngine;

public class LoadMapState : MenuBase {
	
	private Texture2D loadingWheel;
	private Texture2D loadingButton;
	private float rotation = 0.0f;
	private bool loadDone = false;

	// Use this for initialization
	void Start () {
		menuItems.Add(new MenuButton(new GUIContent(string.Empty), QuitButton, new Rect(nativeWidth - buttonHeight - 20, 20, 84, 78), true, "QuitButton"));

		loadingWheel = Resources.Load("GUI/loading_wheel") as Texture2D;
		loadingButton = Resources.Load("GUI/loading") as Texture2D;
	}
	
	// Update is called once per frame
	void Update () {
		// Spins at 40 degrees per second, independent of frame rate.
		rotation += 40.0f*Time.deltaTime;
		if (GameObject.Find("Level")) {
			MenuStateController.instance.ChangeState(MenuStateController.MenuState.None);
		}
	}
	
	void OnGUI() {
		base.OnGUI();
		
		// Rotates the wheel, then undoes the pivot rotation so the centre image stays upright.
		GUIUtility.RotateAroundPivot(rotation, new Vector2 (Screen.width / 2, Screen.height / 2));
		GUI.DrawTexture(new Rect(nativeWidth/2-loadingWheel.width/2, nativeHeight/2-loadingWheel.height/2, loadingWheel.width, loadingWheel.height),loadingWheel);
		
		GUIUtility.RotateAroundPivot(-rotation, new Vector2 (Screen.width / 2, Screen.height / 2));
		GUI.DrawTexture(new Rect(nativeWidth/2-loadingButton.width/2, nativeHeight/2-loadingButton.height/2, loadingButton.width, loadingButton.height),loadingButton);
	}

	void QuitButton() {
		Application.LoadLevel("Menu");
		MenuStateController.instance.ChangeStateToBaseMenu();
	}
}
