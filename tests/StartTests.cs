/*
 * Checks the boot screens and the settings menus, and that each setting reaches PlayerPrefs and
 * the runtime value that uses it. It also checks the screenshot key and the music track rotation.
 * SetUp has already booted each test once. A second Boot in the same test restarts the game in the
 * same folder, so prefs carry over, optionally from a different www root.
 */
using System.IO;
using NUnit.Framework;
using UnityEngine;

public class StartTests : PlayerTest
{
	[Test]
	public void StartShowsTheLoginScreen()
	{
		Assert.AreEqual(MenuStateController.MenuState.LoginScreen, State);
		Assert.IsTrue(Shows("field", "") && Shows("password", ""));
		Assert.IsTrue(Shows("button", "Login") && Shows("button", "Register"));
	}

	[Test]
	public void AnOlderVersionOffersTheDownloadInstead()
	{
		string www = Path.Combine(folder, "www");
		// The data folder exists but holds no version.txt, so no version is read and no download
		// button appears.
		Directory.CreateDirectory(Path.Combine(www, "game.example", "data"));
		Boot(www);
		Assert.IsFalse(Shows("button", "You are using an OLD version click here to download the latest version."), "no version could be read");
		// After writing an older version and rebooting, no menu controller exists and only the
		// download button is shown, not Login.
		File.WriteAllText(Path.Combine(www, "game.example", "data", "version.txt"), "0.0.1");
		Boot(www);
		Assert.IsNull(MenuStateController.instance);
		Assert.IsTrue(Shows("button", "You are using an OLD version click here to download the latest version."));
		Assert.IsFalse(Shows("button", "Login"));
	}

	[Test]
	public void AudioSlidersReachPrefsAndVolumes()
	{
		// Sliders 0, 1 and 2 set sound, music and effect volume; masterVolume follows the sound
		// slider.
		Do("click SettingButton", "click Audio", "slide 0 0.25", "slide 1 0.5", "slide 2 0.75");
		Assert.AreEqual(0.25f, PlayerPrefs.GetFloat("SoundVolume"));
		Assert.AreEqual(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.AreEqual(0.75f, PlayerPrefs.GetFloat("EffectVolume"));
		Assert.AreEqual(0.25f, MenuStateController.masterVolume);
		Assert.AreEqual(0.75f, MenuStateController.effectVolume);
		Do("click Return");
		Assert.AreEqual(MenuStateController.MenuState.Settings, State);
	}

	[Test]
	public void ControlsReachPrefsInputAndMenus()
	{
		// Slider 0 is strafe and slider 2 is yaw; slider 1 is left alone. After the Invert Pitch
		// click, the pref reads 0 and the flag reads false.
		Do("click SettingButton", "click Controlls", "slide 0 4", "slide 2 1.5", "click Invert Pitch");
		Assert.AreEqual(4f, PlayerPrefs.GetFloat("StrafeSensitivity"));
		Assert.AreEqual(4f, cInput.GetAxisSensitivity(InputManager.StrafeAxis));
		Assert.AreEqual(1.5f, cInput.GetAxisSensitivity(InputManager.YawAxis));
		Assert.AreEqual(1.5f, MenuStateController.yawSensitivity);
		Assert.AreEqual(0, PlayerPrefs.GetInt("InvertPitch"));
		Assert.IsFalse(MenuStateController.invertPitch);
		Do("click Return");
		Assert.AreEqual(MenuStateController.MenuState.Settings, State);
	}

	[Test]
	public void GraphicsReachPrefsAndTheCamera()
	{
		// The camera with FOVControl must exist before the FOV slider moves, so the change has a
		// camera to reach.
		Camera camera = new GameObject("camera").AddComponent<Camera>();
		camera.gameObject.AddComponent<FOVControl>();
		// One click on Realtime Reflections leaves RealtimeReflections at 0 and FastReflections at
		// 1.
		Do("click SettingButton", "click Graphics", "click Realtime Reflections", "slide 0 75");
		Assert.AreEqual(0, PlayerPrefs.GetInt("RealtimeReflections"));
		Assert.AreEqual(1, PlayerPrefs.GetInt("FastReflections"));
		Assert.AreEqual(75f, PlayerPrefs.GetFloat("FOV"));
		Assert.AreEqual(75f, camera.fieldOfView);
		Do("click Return");
		Assert.AreEqual(MenuStateController.MenuState.Settings, State);
	}

	[Test]
	public void TabTakesAScreenshot()
	{
		Do("key Tab");
		// Shots go to a Screenshot folder under the test folder; exactly one file must appear, and
		// its first four bytes are checked against a fixed header.
		string[] shots = Directory.GetFiles(Path.Combine(folder, "Screenshot"), "*.png");
		Assert.AreEqual(1, shots.Length);
		Assert.AreEqual(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(shots[0])[..4]);
	}

	[Test]
	public void EachStartPlaysTheNextMusicTrack()
	{
		MusicController music = MenuStateController.instance.GetComponent<MusicController>();
		// The first boot plays track 0 and stores 0. The reboot reads that pref from the same
		// prefs file, plays track 1 and stores 1.
		Assert.AreEqual(2, music.musicTracks.Length);
		Assert.AreSame(music.musicTracks[0], music.audio.clip);
		Assert.IsTrue(music.audio.isPlaying);
		Assert.AreEqual(0, PlayerPrefs.GetInt("NextMusicTrack"));
		Boot(Path.Combine(Player.home, "www"));
		music = MenuStateController.instance.GetComponent<MusicController>();
		Assert.AreSame(music.musicTracks[1], music.audio.clip);
		Assert.AreEqual(1, PlayerPrefs.GetInt("NextMusicTrack"));
	}
}
