/*
 * Lists four stacked buttons, 20 units apart. Three of them push the controls, graphics or audio
 * menu state through ChangeState, so the Return button in each submenu pops back here. Return on
 * this screen pops this state in turn.
 */
using UnityEngine;

public class SettingsMenu : MenuBase
{
	void Start()
	{
		// Rows step by buttonHeight plus 20, starting just above the screen's vertical middle.
		menuItems.Add(new MenuButton(new GUIContent("Controlls"), ControllsButton, new Rect(20,nativeHeight/2 - buttonHeight - 20, buttonWidth, buttonHeight), true));
		menuItems.Add(new MenuButton(new GUIContent("Graphics"), GraphicsButton, new Rect(20,nativeHeight/2, buttonWidth, buttonHeight), true));
		menuItems.Add(new MenuButton(new GUIContent("Audio"), AudioButton, new Rect(20,nativeHeight/2 + buttonHeight + 20, buttonWidth, buttonHeight), true));
		
		menuItems.Add(new MenuButton(new GUIContent("Return"), ReturnButton, new Rect(20,nativeHeight/2 + buttonHeight * 2 + 40, buttonWidth, buttonHeight), true));
	}

	void ControllsButton()
	{
	    // ChangeState destroys this menu's component and adds the controls menu in its place.
	    gameObject.GetComponent<MenuStateController>().ChangeState(MenuStateController.MenuState.ControlsMenu);
	}
	
	void GraphicsButton()
	{
	    gameObject.GetComponent<MenuStateController>().ChangeState(MenuStateController.MenuState.GraphicsMenu);
	}
	
	void AudioButton()
	{
	    gameObject.GetComponent<MenuStateController>().ChangeState(MenuStateController.MenuState.AudioMenu);
	}

	void ReturnButton()
	{
		gameObject.GetComponent<MenuStateController>().ChangeStateBack();	
	}
	
	void QuitButton()
	{
		Application.Quit();
	}
}
