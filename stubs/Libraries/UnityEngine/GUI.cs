// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUIUtility, GUISkin, GUIStyle, GUIContent,
// Event), Input and Screen. Nothing is drawn: each OnGUI pass records what it would draw, and that list is
// the screen. The host's typed commands (click, type, slide, key) act on the next pass.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum EventType { MouseDown, MouseUp, KeyDown = 4, KeyUp, Repaint = 7, Layout }

	// One thing that an OnGUI pass drew: kind is label, button, field, password, toggle, slider or texture.
	public class GUIItem
	{
		public string kind, text, style;
		public float value;
		public override string ToString()
		{
			string s = kind + (style != null ? " [" + style + "]" : "") + (kind == "slider" ? "" : " \"" + text + "\"");
			if (kind == "toggle") s += value != 0 ? " on" : " off";
			if (kind == "slider") s += " " + value.ToString("0.###");
			return s;
		}
	}

	public class GUIContent
	{
		public string text;
		public Texture image;
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState(), active = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(string name) { this.name = name; normal.background = new Texture2D(64, 64) { name = name }; active.background = normal.background; }
		public Vector2 CalcSize(GUIContent content) { return new Vector2(10f * (content.text ?? "").Length, 20f); }
		public static implicit operator GUIStyle(string name) { return GUI.skin.FindStyle(name); }
	}

	// A blank skin: every style that is asked for exists.
	public class GUISkin : Object
	{
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
		public GUIStyle[] customStyles = Enumerable.Range(0, 8).Select(i => new GUIStyle("Custom" + i)).ToArray();
		public GUIStyle label { get { return FindStyle("label"); } }
		public GUIStyle window { get { return FindStyle("window"); } }
		public GUIStyle FindStyle(string styleName)
		{
			GUIStyle style;
			if (!styles.TryGetValue(styleName, out style)) styles[styleName] = style = new GUIStyle(styleName);
			return style;
		}
	}

	public sealed class GUILayoutOption { }

	public class Event
	{
		public static Event current;
		public EventType type;
		public KeyCode keyCode;
		public Vector2 mousePosition;
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}

	public static class GUI
	{
		static GUISkin currentSkin = new GUISkin();
		static string focused;
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin { get { return currentSkin; } set { if (value != null) currentSkin = value; } }

		// The pass being recorded, and what the host's next command asks of it.
		internal static List<GUIItem> drawn = new List<GUIItem>();
		internal static List<GUIItem> screen = new List<GUIItem>();
		internal static string pendingKind;
		internal static int pendingIndex = -1;
		internal static string pendingText;
		internal static float pendingValue;
		internal static bool pendingDone;

		internal static GUIItem Record(string kind, string text, GUIStyle style, float value = 0)
		{
			GUIItem item = new GUIItem { kind = kind, text = text ?? "", style = style != null ? style.name : null, value = value };
			drawn.Add(item);
			return item;
		}

		// True when the pending command aims at the item just recorded; the command is then used up.
		internal static bool Hit(string group)
		{
			if (pendingKind != group || pendingDone) return false;
			int index = drawn.Count(i => Group(i.kind) == group) - 1;
			if (index != pendingIndex) return false;
			pendingDone = true;
			return true;
		}

		internal static string Group(string kind)
		{
			return kind == "button" || kind == "toggle" ? "click" : kind == "field" || kind == "password" ? "type" : kind == "slider" ? "slide" : null;
		}

		static string TextOf(GUIContent c) { return c.text ?? (c.image != null ? c.image.name : ""); }

		public static void Label(Rect position, string text) { Record("label", text, null); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("label", text, style); }

		public static bool Button(Rect position, string text) { Record("button", text, null); return Hit("click"); }
		public static bool Button(Rect position, Texture image) { Record("button", image != null ? image.name : "", null); return Hit("click"); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { Record("button", TextOf(content), style); return Hit("click"); }

		public static string TextField(Rect position, string text) { return Field("field", text); }
		public static string PasswordField(Rect position, string password, char maskChar) { return Field("password", password); }
		static string Field(string kind, string text)
		{
			GUIItem item = Record(kind, text, null);
			if (Hit("type")) item.text = pendingText;
			return item.text;
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			GUIItem item = Record("toggle", text, null, value ? 1 : 0);
			if (Hit("click")) item.value = value ? 0 : 1;
			return item.value != 0;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			GUIItem item = Record("slider", "", null, value);
			if (Hit("slide")) item.value = Mathf.Clamp(pendingValue, Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
			return item.value;
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			for (int i = 0; i < texts.Length; i++)
			{
				Record("toggle", texts[i], null, i == selected ? 1 : 0);
				if (Hit("click")) selected = i;
			}
			return selected;
		}

		public static void DrawTexture(Rect position, Texture image) { Record("texture", image != null ? image.name : "", null); }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend) { DrawTexture(position, image); }

		public static void SetNextControlName(string name) { }
		public static void FocusControl(string name) { focused = name; }
		public static string GetNameOfFocusedControl() { return focused ?? ""; }
	}

	public static class GUILayout
	{
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }
		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record("label", text, null); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("label", text, style); }
		public static bool Button(string text, params GUILayoutOption[] options) { GUI.Record("button", text, null); return GUI.Hit("click"); }
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("button", image != null ? image.name : "", style); return GUI.Hit("click"); }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options)
		{
			return GUI.HorizontalSlider(new Rect(), value, leftValue, rightValue);
		}
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static bool lockCursor;
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKeyDown(string name) { return GetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), name, true)); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}
}
