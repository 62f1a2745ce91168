/*
 * Pause menu that registers three buttons on the MenuBase list in Start. Continue returns to the
 * previous menu state, Quit leaves the network game, and the settings icon switches to the
 * Settings state.
 */
using UnityEngine;

public class InGameMenu : MenuBase {
	// Use this for initialization
	void Start () {
		// Continue sits on the vertical centre line, and Quit sits directly below it, one button
		// height lower.
		menuItems.Add(new MenuButton(new GUIContent("Continue"), ContinueButton, new Rect(nativeWidth/2 -buttonWidth/2, nativeHeight/2, buttonWidth, buttonHeight), true, "Button"));
		menuItems.Add(new MenuButton(new GUIContent("Quit"), QuitGameButton, new Rect(nativeWidth/2 - buttonWidth/2, nativeHeight/2 + buttonHeight, buttonWidth, buttonHeight), true, "Button"));
		menuItems.Add(new MenuButton(new GUIContent(string.Empty), OptionsButton, new Rect(nativeWidth - buttonHeight*2 - 40, 20, 84, 78), true, "SettingButton"));
	}

	void ContinueButton() {
		gameObject.GetComponent<MenuStateController>().ChangeStateBack();
	}

	void QuitGameButton() {
		NetworkConnectionManager.instance.LeaveGame();
	}

	void QuitButton() {
		Application.Quit();
	}

	void OptionsButton() {
		gameObject.GetComponent<MenuStateController>().ChangeState(MenuStateController.MenuState.Settings);
	}
}
