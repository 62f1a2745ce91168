// Stand-in for the cInput Asset Store package: named key bindings and axes read through the Input stand-in,
// and a plain key-binding menu (ShowMenu) that lists the bindings with a way back.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Keys
{
	public const string A = "A", D = "D", E = "E", F = "F", Q = "Q", R = "R", S = "S", V = "V", W = "W";
	public const string Space = "Space", Escape = "Escape", LeftShift = "LeftShift", Mouse0 = "Mouse0", Mouse1 = "Mouse1";
	public const string MouseUp = "Mouse Up", MouseDown = "Mouse Down", MouseLeft = "Mouse Left", MouseRight = "Mouse Right";
}

public class cInput : MonoBehaviour
{
	static readonly Dictionary<string, string[]> keys = new Dictionary<string, string[]>();
	static readonly Dictionary<string, string[]> axes = new Dictionary<string, string[]>();
	static readonly Dictionary<string, float> sensitivities = new Dictionary<string, float>();
	public static GUISkin cSkin;
	public static bool _showMenu;

	public static void SetKey(string action, string primary, string secondary) { keys[action] = new[] { primary, secondary }; }

	public static void SetAxis(string axis, string negative, string positive, float sensitivity)
	{
		axes[axis] = new[] { negative, positive };
		sensitivities[axis] = sensitivity;
	}

	public static void SetAxisSensitivity(string axis, float sensitivity) { sensitivities[axis] = sensitivity; }
	public static float GetAxisSensitivity(string axis) { float s; return sensitivities.TryGetValue(axis, out s) ? s : 0f; }

	static bool Any(string action, Func<KeyCode, bool> test)
	{
		string[] bound;
		if (!keys.TryGetValue(action, out bound)) return false;
		foreach (string name in bound.Distinct())
		{
			KeyCode code;
			if (Enum.TryParse(name, out code) && test(code)) return true;
		}
		return false;
	}

	public static bool GetKey(string action) { return Any(action, Input.GetKey); }
	public static bool GetKeyDown(string action) { return Any(action, Input.GetKeyDown); }
	public static bool GetKeyUp(string action) { return Any(action, Input.GetKeyUp); }
	public static bool GetButtonDown(string action) { return GetKeyDown(action); }

	public static float GetAxis(string axis)
	{
		string[] pair;
		if (!axes.TryGetValue(axis, out pair)) return 0f;
		// Binding names that are not key codes, such as the mouse directions, never count as
		// pressed in this stub, and the result is only -1, 0 or 1 with the stored sensitivity
		// unused, unlike cInput, whose axes follow mouse motion and ramp by sensitivity.
		return (GetKey(pair[1]) ? 1f : 0f) - (GetKey(pair[0]) ? 1f : 0f);
	}

	public static void ShowMenu(bool show)
	{
		_showMenu = show;
		if (show) new GameObject("cInput menu").AddComponent<cInput>();
	}

	void OnGUI()
	{
		if (!_showMenu) { Destroy(gameObject); return; }
		foreach (KeyValuePair<string, string[]> binding in keys)
			GUI.Label(new Rect(), binding.Key + ": " + string.Join(" / ", binding.Value.Distinct()));
		if (GUI.Button(new Rect(), "Back")) _showMenu = false;
	}
}
