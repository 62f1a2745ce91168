// Stand-in for UnityEngine's Application, PlayerPrefs, Resources, WWW and textures. Settings on Application
// (dataPath, wwwRoot, prefsFile) point them at files of the host's; art is absent and stands as blank textures.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		public static string dataPath = Path.Combine(Path.GetTempPath(), "game-data");
		// http://HOST/PATH is read from wwwRoot/HOST/PATH when this names a folder.
		public static string wwwRoot;
		public static string loadedLevelName = "";
		static readonly List<string> levels = new List<string> { "" };
		public static int loadedLevel { get { return levels.IndexOf(loadedLevelName); } }
		public static void LoadLevel(string name) { if (!levels.Contains(name)) levels.Add(name); Host.levelToLoad = name; }
		public static void Quit() { Debug.Log("Application.Quit"); Host.quitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void CaptureScreenshot(string filename, int superSize)
		{
			int s = Math.Max(superSize, 1);
			File.WriteAllBytes(filename, new Texture2D(Screen.width * s, Screen.height * s).EncodeToPNG());
		}
	}

	public static class PlayerPrefs
	{
		// The file the preferences are kept in, one "key<TAB>value" a line; none keeps them in memory.
		public static string file;
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (file != null && File.Exists(file))
						foreach (string line in File.ReadAllLines(file).Where(l => l.Contains('\t')))
							values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
				}
				return values;
			}
		}

		static void Set(string key, string value)
		{
			if (Get(key) == value) return;
			Values[key] = value;
			if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
		}

		static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }

		// Forgets what was read, so that the next access reads the file named now.
		public static void Reload() { values = null; }

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value.Replace("\n", " ")); }
		public static int GetInt(string key, int defaultValue = 0) { int v; return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { float v; return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
	}

	public static class Resources
	{
		// Prefabs that a host hands in by path; everything else is missing art.
		static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

		public static void Add(string path, GameObject prefab)
		{
			prefab.assetFlag = true;
			prefabs[path] = prefab;
		}

		public static Object Load(string path)
		{
			Object found;
			if (prefabs.TryGetValue(path, out found)) return found;
			return new Texture2D(64, 64) { name = path.Substring(path.LastIndexOf('/') + 1) };
		}

		public static T Load<T>(string path) where T : Object, new() { return new T { name = path.Substring(path.LastIndexOf('/') + 1) }; }
	}

	public class WWW
	{
		public readonly string url;
		public string error;
		public byte[] bytes = new byte[0];
		public bool isDone { get { return true; } }

		public WWW(string url)
		{
			this.url = url;
			string path = null;
			if (url.StartsWith("file://")) path = url.Substring(7);
			else if (url.StartsWith("http://") && Application.wwwRoot != null) path = Path.Combine(Application.wwwRoot, url.Substring(7));
			if (path != null && File.Exists(path)) bytes = File.ReadAllBytes(path);
			else error = "Could not resolve host: " + url;
		}

		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public void Dispose() { }
		public Texture2D texture { get { return new Texture2D(64, 64) { name = url.Substring(url.LastIndexOf('/') + 1) }; } }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public int width = 64, height = 64;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public void ReadPixels(Rect source, int destX, int destY) { }

		// A valid PNG of the texture's size, all black (nothing is rendered here).
		public byte[] EncodeToPNG()
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
			MemoryStream pixels = new MemoryStream();
			using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = System.Text.Encoding.ASCII.GetBytes(type);
			s.Write(BigEndian(data.Length), 0, 4);
			s.Write(head, 0, 4);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in head.Concat(data))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			s.Write(BigEndian((int)~crc), 0, 4);
		}
	}
}
