/*
 * Shows two reflection checkboxes and a field-of-view slider from 60 to 90, loaded from player
 * preferences, and saves all three to preferences on every frame. Return saves the FOV and pops
 * the menu state stack. While cInput's menu is shown, the base OnGUI is skipped.
 */
using UnityEngine;

public class GraphicsMenu : MenuBase
{
	public MenuCheckBox realtimeReflections;
	public MenuCheckBox fastReflections;
	public MenuSlider FOVSlider;

	void Start()
	{
		cInput.cSkin = Resources.Load("GUI/GUICInput") as GUISkin;
		
		MenuPanel panel;
		menuItems.Add(panel = new MenuPanel("Graphics", new Rect(20,nativeHeight/2,buttonWidth * 2 + 40, 0), buttonHeight, 3));
		
		float[] offsets = new float[2]{buttonWidth * 2f / 3f, buttonWidth * 4f / 3f};
		
		Rect[] rects = panel.GetNextLayoutRects(offsets, buttonHeight);
		
		// A missing key reads as 1, so both reflection options start enabled.
		menuItems.Add(realtimeReflections = new MenuCheckBox("Realtime Reflections", rects[1], PlayerPrefs.GetInt("RealtimeReflections", 1) == 1));
		
		rects = panel.GetNextLayoutRects(offsets, buttonHeight);
		
		menuItems.Add(fastReflections = new MenuCheckBox("Fast Reflections", rects[1], PlayerPrefs.GetInt("FastReflections", 1) == 1));
		
		rects = panel.GetNextLayoutRects(offsets, buttonHeight);
		
		menuItems.Add(new MenuLable("FOV", rects[0]));
	    menuItems.Add(FOVSlider = new MenuSlider(rects[1], 60, 90));
		// With no saved value the slider starts at its minimum of 60.
		FOVSlider.value = PlayerPrefs.GetFloat("FOV", 60.0f);
		
		// The lone button sits in the second column, offset by buttonWidth.
		menuItems.Add(new MenuButton(new GUIContent("Return"), CancelButton, new Rect(20 + buttonWidth,panel.rectangle.yMax + 20, buttonWidth, buttonHeight), true));
	}
	
	void Update()
	{
		PlayerPrefs.SetInt("RealtimeReflections", realtimeReflections.state ? 1 : 0);
		PlayerPrefs.SetInt("FastReflections", fastReflections.state ? 1 : 0);
		PlayerPrefs.SetFloat("FOV", FOVSlider.value);
	}
	
	void CancelButton()
	{

		PlayerPrefs.SetFloat("FOV", FOVSlider.value);		
		gameObject.GetComponent<MenuStateController>().ChangeStateBack();
	}
	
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
