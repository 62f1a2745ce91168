/*
 * Shows five axis-sensitivity sliders and an invert-pitch checkbox, loaded from player
 * preferences. On every frame it pushes their values into preferences, into the cInput axis
 * sensitivities and into MenuStateController's static fields. A Key Bindings button opens cInput's
 * own binding menu, and while that menu is visible this class's OnGUI draws nothing, so the two
 * menus do not overlap. Return saves once more and pops the menu state stack.
 */
using UnityEngine;

public class ControlsMenu : MenuBase
{
	public MenuSlider sensitivityYaw;
	public MenuSlider sensitivityPitch;
	public MenuSlider sensitivityRoll;
	public MenuSlider sensitivityThrottle;
	public MenuSlider sensitivityStrafe;
	public MenuCheckBox invertPitch;

	void Start()
	{
		// The skin is assigned before the cInput binding menu can be opened from this screen.
		cInput.cSkin = Resources.Load("GUI/GUICInput") as GUISkin;
		
		MenuPanel panel;
		menuItems.Add(panel = new MenuPanel("Controls", new Rect(20,nativeHeight/2,buttonWidth * 2 + 40, 0), buttonHeight, 7));
		// Equal halves give a label column and a control column, each buttonWidth wide.
		float[] offsets = new float[2]{buttonWidth, buttonWidth};
	    
		Rect[] rects = panel.GetNextLayoutRects(offsets, buttonHeight);
		
		menuItems.Add(new MenuLable("Strafe Sensitivity", rects[0]));
	    // Sensitivity sliders range from 0 to 5 and default to 3 when no saved value exists.
	    menuItems.Add(sensitivityStrafe = new MenuSlider(rects[1], 0, 5));
		sensitivityStrafe.value = PlayerPrefs.GetFloat("StrafeSensitivity", 3.0f);
		
		rects = panel.GetNextLayoutRects(offsets, buttonHeight);
		
		menuItems.Add(new MenuLable("Throttle Sensitivity", rects[0]));
	    menuItems.Add(sensitivityThrottle = new MenuSlider(rects[1], 0, 5));
		sensitivityThrottle.value = PlayerPrefs.GetFloat("ThrottleSensitivity", 3.0f);
		
		rects = panel.GetNextLayoutRects(offsets, buttonHeight);
		
		menuItems.Add(new MenuLable("Yaw Sensitivity", rects[0]));
	    menuItems.Add(sensitivityYaw = new MenuSlider(rects[1], 0, 5));
		sensitivityYaw.value = PlayerPrefs.GetFloat("YawSensitivity", 3.0f);
		
		rects = panel.GetNextLayoutRects(offsets, buttonHeight);
		
		menuItems.Add(new MenuLable("Roll Sensitivity", rects[0]));
	    menuItems.Add(sensitivityRoll = new MenuSlider(rects[1], 0, 5));
		sensitivityRoll.value = PlayerPrefs.GetFloat("RollSensitivity", 3.0f);
		
		rects = panel.GetNextLayoutRects(offsets, buttonHeight);
		
		menuItems.Add(new MenuLable("Pitch Sensitivity", rects[0]));
	    menuItems.Add(sensitivityPitch = new MenuSlider(rects[1], 0, 5));
		sensitivityPitch.value = PlayerPrefs.GetFloat("PitchSensitivity", 3.0f);
		
		rects = panel.GetNextLayoutRects(offsets, buttonHeight);
		
		// The checkbox carries its own label, so only the right-hand rect is used; a missing
		// InvertPitch key reads as 1, meaning inverted.
		menuItems.Add(invertPitch = new MenuCheckBox("Invert Pitch", rects[1], PlayerPrefs.GetInt("InvertPitch", 1) == 1));
		
		// Both bottom buttons sit 20 units below the panel, side by side and one buttonWidth
		// apart.
		menuItems.Add(new MenuButton(new GUIContent("Key Bindings"), KeyBindingsButton, new Rect(20,panel.rectangle.yMax + 20, buttonWidth, buttonHeight), true));
		menuItems.Add(new MenuButton(new GUIContent("Return"), CancelButton, new Rect(20 + buttonWidth,panel.rectangle.yMax + 20, buttonWidth, buttonHeight), true));
	}
	
	void Update()
	{
		PlayerPrefs.SetFloat("YawSensitivity", sensitivityYaw.value);
		// Setting the cInput axis as well as the preference makes a new sensitivity take effect at
		// once, not only on the next run.
		cInput.SetAxisSensitivity(InputManager.YawAxis, sensitivityYaw.value);
		
		PlayerPrefs.SetFloat("PitchSensitivity", sensitivityPitch.value);
		cInput.SetAxisSensitivity(InputManager.PitchAxis, sensitivityPitch.value);
		
		PlayerPrefs.SetFloat("RollSensitivity", sensitivityRoll.value);
		cInput.SetAxisSensitivity(InputManager.RollAxis, sensitivityRoll.value);
		
		PlayerPrefs.SetFloat("ThrottleSensitivity", sensitivityThrottle.value);
		cInput.SetAxisSensitivity(InputManager.ThrottleAxis, sensitivityThrottle.value);
		
		PlayerPrefs.SetFloat("StrafeSensitivity", sensitivityStrafe.value);
		cInput.SetAxisSensitivity(InputManager.StrafeAxis, sensitivityStrafe.value);
		
		// The bool is stored as 1 or 0 because PlayerPrefs has no boolean type.
		PlayerPrefs.SetInt("InvertPitch", invertPitch.state ? 1 : 0);

		MenuStateController.strafeSensitivity = sensitivityStrafe.value;
		MenuStateController.throttleSensitivity = sensitivityThrottle.value;
		MenuStateController.rollSensitivity = sensitivityRoll.value;
		MenuStateController.pitchSensitivity = sensitivityPitch.value;
		MenuStateController.yawSensitivity = sensitivityYaw.value;
		MenuStateController.invertPitch = invertPitch.state;
	}
	
	void CancelButton()
	{
		
		// Repeats the Update writes, so values changed since the last Update are stored before
		// ChangeStateBack destroys this component.
		PlayerPrefs.SetFloat("YawSensitivity", sensitivityYaw.value);
		cInput.SetAxisSensitivity(InputManager.YawAxis, sensitivityYaw.value);
		
		PlayerPrefs.SetFloat("PitchSensitivity", sensitivityPitch.value);
		cInput.SetAxisSensitivity(InputManager.PitchAxis, sensitivityPitch.value);
		
		PlayerPrefs.SetFloat("RollSensitivity", sensitivityRoll.value);
		cInput.SetAxisSensitivity(InputManager.RollAxis, sensitivityRoll.value);
		
		PlayerPrefs.SetFloat("ThrottleSensitivity", sensitivityThrottle.value);
		cInput.SetAxisSensitivity(InputManager.ThrottleAxis, sensitivityThrottle.value);
		
		PlayerPrefs.SetFloat("StrafeSensitivity", sensitivityStrafe.value);
		cInput.SetAxisSensitivity(InputManager.StrafeAxis, sensitivityStrafe.value);
		
		PlayerPrefs.SetInt("InvertPitch", invertPitch.state ? 1 : 0);
		
		gameObject.GetComponent<MenuStateController>().ChangeStateBack();
	}
	
	void KeyBindingsButton()
	{
		cInput.ShowMenu(true);
	}
	
	/// <summary>
	/// Replaces MenuBase.OnGUI with new and calls it only while the cInput menu is hidden.
	/// </summary>
	public new void OnGUI()
	{
		if(!cInput._showMenu)
	    	base.OnGUI();
	}
	
	void QuitButton()
	{
		Application.Quit();
	}
}
