/*
 * Shows the player's handle, a Cancel button that pops the menu state, and an image-style quit
 * button that closes the application.
 */
using UnityEngine;
using uLobby;
using uGameDB;

public class ProfileMenuState : MenuBase {
	
	void Start() {
		menuItems.Add(new MenuLable("Profile", new Rect(0,0,buttonWidth,buttonHeight)));
		menuItems.Add(new MenuLable(NetworkPlayersManager.playerHandle, new Rect(20,nativeHeight/2 - buttonHeight*2 - 40, buttonWidth,buttonHeight)));
		
		menuItems.Add(new MenuButton(new GUIContent("Cancel"), CancelButton, new Rect(20,nativeHeight - buttonHeight - 20, buttonWidth,buttonHeight), true));
		// Empty content with the QuitButton style, placed near the top-right corner at a fixed
		// size of 84 by 78.
		menuItems.Add(new MenuButton(new GUIContent(""), QuitButton, new Rect(nativeWidth - buttonHeight - 20,20,84,78), true, "QuitButton"));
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
