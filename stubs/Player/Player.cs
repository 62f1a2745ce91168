// Stand-in for the Unity player, the host program: it creates the first scene's object (StartGame), registers
// the stand-in lobby server, points WWW, PlayerPrefs and dataPath at folders of its own and the master list at the
// shared folder (DRONE_ARENA_SHARED, else the data folder), runs frames in real time and reads the typed commands
// of ../shared/DESIGN.md from standard input on the side, printing the screen after each.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Player
{
	public static readonly string home = AppContext.BaseDirectory;
	static Dictionary<FieldInfo, object> initial;

	// Starts the game as the player does; each call is a fresh start, as a new process would be (the last one's
	// network links end).
	public static GameObject Boot(string wwwRoot, string prefsFile, string dataPath)
	{
		uLink.Network.Disconnect();
		RestoreStatics();
		Application.wwwRoot = wwwRoot;
		PlayerPrefs.file = prefsFile;
		Application.dataPath = dataPath;
		uLink.MasterServer.folder = Environment.GetEnvironmentVariable("DRONE_ARENA_SHARED") ?? dataPath;
		uLobby.Lobby.server = new LobbyService();
		GameObject start = new GameObject("StartGame");
		start.AddComponent<StartGame>();
		return start;
	}

	// The static fields of the game and the stand-ins, put back to their values before the first start.
	static void RestoreStatics()
	{
		bool first = initial == null;
		if (first) initial = new Dictionary<FieldInfo, object>();
		foreach (Assembly assembly in new[] { typeof(StartGame).Assembly, typeof(Host).Assembly })
			foreach (Type type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters && !t.Name.Contains("<")))
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral || f.Name.Contains("<")) continue;
					if (first) { initial[f] = Copy(f.GetValue(null)); continue; }
					object value = initial[f];
					if (!f.IsInitOnly) f.SetValue(null, Copy(value));
					else if (value is IList) { IList list = (IList)f.GetValue(null); list.Clear(); foreach (object o in (IList)value) list.Add(o); }
					else if (value is IDictionary) { IDictionary map = (IDictionary)f.GetValue(null); map.Clear(); foreach (DictionaryEntry e in (IDictionary)value) map.Add(e.Key, e.Value); }
				}
	}

	static object Copy(object value)
	{
		return value is IList && !(value is Array) || value is IDictionary ? Activator.CreateInstance(value.GetType(), value) : value;
	}

	// Runs one typed command; false when it found nothing to act on.
	public static bool Command(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1] : "";
		string[] pair = arg.Split(new[] { ' ' }, 2);
		bool done = true;
		switch (words[0])
		{
			case "click": done = Host.Click(arg); break;
			case "type": done = Host.Type(int.Parse(pair[0]), pair.Length > 1 ? pair[1] : ""); break;
			case "slide": done = Host.Slide(int.Parse(pair[0]), float.Parse(pair[1], CultureInfo.InvariantCulture)); break;
			case "key": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
			case "wait": Host.Run(float.Parse(arg, CultureInfo.InvariantCulture)); return true;
			case "show": case "": return true;
			case "quit": Host.quitRequested = true; return true;
			default: Console.WriteLine("unknown command: " + line); return false;
		}
		Host.Run(0.5f);
		return done;
	}

	public static string Screen()
	{
		MenuStateController menus = MenuStateController.instance;
		int fields = 0, sliders = 0;
		IEnumerable<string> lines = Host.screen.Select(i =>
			(i.kind == "field" || i.kind == "password" ? fields++ + " " : i.kind == "slider" ? sliders++ + " " : "") + i);
		return "-- " + (menus != null ? menus.currentMenuState.ToString() : "starting") + " --\n" + string.Join("\n", lines);
	}

	public static void Main(string[] args)
	{
		string data = Path.Combine(Path.GetTempPath(), "drone-arena-player");
		Directory.CreateDirectory(data);
		Boot(Path.Combine(home, "www"), Path.Combine(data, "prefs.txt"), data);
		Host.realTime = true;
		Host.Run(1f);
		Console.WriteLine(Screen());
		BlockingCollection<string> typed = new BlockingCollection<string>();
		new Thread(() =>
		{
			string read;
			while ((read = Console.ReadLine()) != null) typed.Add(read);
			typed.CompleteAdding();
		}) { IsBackground = true }.Start();
		while (!Host.quitRequested && !typed.IsCompleted)
		{
			string line;
			if (!typed.TryTake(out line)) { Host.Frame(); continue; }
			Console.WriteLine("> " + line);
			if (!Command(line)) Console.WriteLine("nothing to act on: " + line);
			Console.WriteLine(Screen());
		}
	}
}
