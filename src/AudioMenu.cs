/*
 * Builds a three-row volume panel whose sliders start from saved player preferences. On every
 * frame it writes the slider values back to preferences and to MenuStateController's static volume
 * fields, which other code reads. The Return button saves once more and pops the menu state stack,
 * which destroys this component.
 */
using UnityEngine;

public class AudioMenu : MenuBase
{
	public MenuSlider mastervolume;
	public MenuSlider musicvolume;
	public MenuSlider effectvolume;

	void Start()
	{
		MenuPanel panel;
		menuItems.Add(panel = new MenuPanel("Volume", new Rect(20,nativeHeight/2,buttonWidth*2 + 40, 0), buttonHeight, 3));
		
		
	    // Each row is split into a label of one third and a slider of two thirds, together twice
	    // buttonWidth.
	    Rect[] rects = panel.GetNextLayoutRects(new float[]{buttonWidth * 2f / 3f, buttonWidth * 4f / 3f}, buttonHeight);
		
		menuItems.Add(new MenuLable("Master", rects[0]));
	    menuItems.Add(mastervolume = new MenuSlider(rects[1]));
		// Master volume is stored under the SoundVolume key, and a missing key gives full volume
		// of 1.
		mastervolume.value = PlayerPrefs.GetFloat("SoundVolume", 1);
		
		rects = panel.GetNextLayoutRects(new float[]{buttonWidth * 2f / 3f, buttonWidth * 4f / 3f}, buttonHeight);
		
		menuItems.Add(new MenuLable("Music", rects[0]));
	    menuItems.Add(musicvolume = new MenuSlider(rects[1]));
		musicvolume.value = PlayerPrefs.GetFloat("MusicVolume", 1);
		
		rects = panel.GetNextLayoutRects(new float[]{buttonWidth * 2f / 3f, buttonWidth * 4f / 3f}, buttonHeight);
		
		menuItems.Add(new MenuLable("Effect", rects[0]));
	    menuItems.Add(effectvolume = new MenuSlider(rects[1]));
		effectvolume.value = PlayerPrefs.GetFloat("EffectVolume", 1);
		
		menuItems.Add(new MenuButton(new GUIContent("Return"), CancelButton, new Rect(20,panel.rectangle.yMax + 20, buttonWidth, buttonHeight), true));
	}
	
	void Update()
	{
		PlayerPrefs.SetFloat("SoundVolume", mastervolume.value);
		PlayerPrefs.SetFloat("MusicVolume", musicvolume.value);
		PlayerPrefs.SetFloat("EffectVolume", effectvolume.value);
		
		// This reads the static values before they are overwritten below, so it uses the slider
		// positions of the previous frame.
		audio.volume = MenuStateController.masterVolume * MenuStateController.musicVolume;
		
		MenuStateController.masterVolume = mastervolume.value;
		MenuStateController.musicVolume = musicvolume.value;
		MenuStateController.effectVolume = effectvolume.value;
	}
	
	void CancelButton()
	{
		PlayerPrefs.SetFloat("SoundVolume", mastervolume.value);
		PlayerPrefs.SetFloat("MusicVolume", musicvolume.value);
		PlayerPrefs.SetFloat("EffectVolume", effectvolume.value);
		
		gameObject.GetComponent<MenuStateController>().ChangeStateBack();	
	}
	
	void QuitButton()
	{
		Application.Quit();
	}
}
