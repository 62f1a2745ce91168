/*
 * Menu screen that shows a large logo, a Cancel button that steps the menu state controller back
 * one state, and a corner icon button that quits the application.
 */
using UnityEngine;

public class CommunityMenu : MenuBase {
	// Use this for initialization
	void Start () {
		
		menuItems.Add(new MenuTexture(Resources.Load("GUI/logo_large") as Texture2D, new Rect(20 ,-80 ,500,500)));
		
		menuItems.Add(new MenuButton(new GUIContent("Cancel"), CancelButton, new Rect( 20, nativeHeight/ 2f + buttonHeight*2 + 40 , buttonWidth , buttonHeight), true, "Button"));
		// Square icon button placed 20 units in from the top-right corner, using buttonHeight for
		// both sides.
		menuItems.Add(new MenuTextureButton(Resources.Load("GUI/Quit") as Texture2D, QuitButton, new Rect(nativeWidth - buttonHeight - 20, 20, buttonHeight, buttonHeight)));
	}
	void CancelButton()
	{
		gameObject.GetComponent<MenuStateController>().ChangeStateBack();
	}
	void QuitButton()
	{
		Application.Quit();
	}
}
