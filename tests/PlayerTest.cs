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
		Player.Boot(wwwRoot, Path.Combine(folder, "prefs.txt"), folder);
		Host.Run(2f);
	}

	protected void Do(params string[] commands)
	{
		foreach (string command in commands) Assert.IsTrue(Player.Command(command), command + "\n" + Player.Screen());
	}

	protected bool Shows(string kind, string text)
	{
		return Host.screen.Any(i => i.kind == kind && i.text == text);
	}

	protected MenuStateController.MenuState State { get { return MenuStateController.instance.currentMenuState; } }
}
