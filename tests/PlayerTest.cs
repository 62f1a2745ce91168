// Test helper: boots the game through the player's own boot, in folders of the test's, and types commands.
using System.IO;
using System.Linq;
using NUnit.Framework;
using UnityEngine;

public abstract class PlayerTest
{
	protected string folder;

	[SetUp]
	public void BootGame()
	{
		// A fresh GUID-named folder per test keeps prefs, screenshots and shared files from one
		// test out of the next; TearDown deletes it recursively.
		folder = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Boot(Path.Combine(Player.home, "www"));
	}

	[TearDown]
	public void RemoveFolder()
	{
		Directory.Delete(folder, true);
	}

	protected void Boot(string wwwRoot)
	{
		// Prefs and data land in the test's folder; Host.Run(2f) lets the booted game run before
		// any command is typed.
		Player.Boot(wwwRoot, Path.Combine(folder, "prefs.txt"), folder);
		Host.Run(2f);
	}

	protected void Do(params string[] commands)
	{
		// Each command must be accepted; a failure message gives the command and a dump of the
		// current screen.
		foreach (string command in commands) Assert.IsTrue(Player.Command(command), command + "\n" + Player.Screen());
	}

	/// <summary>
	/// The cast assumes the lobby server is a LobbyService, whose recorded calls and scripted
	/// replies the tests use.
	/// </summary>
	protected LobbyService Lobby { get { return (LobbyService)uLobby.Lobby.server; } }

	protected static string[] Registering(string handle, string email, string password)
	{
		// Field order is handle, email twice, then password twice; returning arrays lets
		// TwoPlayerTests send the same steps to another process.
		return new[] { "click Register", "type 0 " + handle, "type 1 " + email, "type 2 " + email, "type 3 " + password, "type 4 " + password, "click Register" };
	}

	protected static string[] LoggingIn(string email, string password)
	{
		return new[] { "type 0 " + email, "type 1 " + password, "click Login", "wait 1" };
	}

	protected void Register(string handle, string email, string password) { Do(Registering(handle, email, password)); }

	protected void LogIn(string email, string password) { Do(LoggingIn(email, password)); }

	protected void RegisterAndLogIn()
	{
		Register("Ann", "a@x.org", "pw");
		LogIn("a@x.org", "pw");
	}

	protected bool Shows(string kind, string text)
	{
		return Host.screen.Any(i => i.kind == kind && i.text == text);
	}

	protected MenuStateController.MenuState State { get { return MenuStateController.instance.currentMenuState; } }
}
