/*
 * Drives the registration and login screens, the main menu, the tournament pages and the item
 * fetcher through typed commands against the in-memory lobby, checking the menu state, what the
 * screen shows and which requests reached the lobby.
 */
using System.IO;
using NUnit.Framework;
using UnityEngine;
using WelteVia;

public class LobbyTests : PlayerTest
{
	[Test]
	public void RegisterMakesTheAccountOnce()
	{
		// The number after type picks the on-screen text and password fields in order: handle,
		// email, email again, password, password again.
		Do("click Register", "type 0 b0b", "type 1 b@x.org", "type 2 c@x.org", "type 3 pw", "type 4 pw", "click Register");
		Assert.AreEqual(MenuStateController.MenuState.RegisterScreen, State, "emails differ");
		Assert.IsTrue(Shows("field", "Bb"), "handle kept to letters, capitalised");
		Do("type 2 b@x.org", "type 4 px", "click Register");
		Assert.AreEqual(MenuStateController.MenuState.RegisterScreen, State, "passwords differ");
		Do("type 4 pw", "click Register");
		Assert.AreEqual(MenuStateController.MenuState.LoginScreen, State);
		Register("Bob", "b@x.org", "other");
		Assert.AreEqual(MenuStateController.MenuState.RegisterScreen, State, "the same email again fails");
		Do("click Cancel");
		// Bb is the handle the first registration kept.
		Register("Bb", "d@x.org", "pw");
		Assert.AreEqual(MenuStateController.MenuState.RegisterScreen, State, "a taken handle fails");
	}

	[Test]
	public void LogInFetchesTheLoadoutAndRemembersTheEmail()
	{
		Register("Ann", "a@x.org", "pw");
		LogIn("a@x.org", "pw");
		Assert.AreEqual(MenuStateController.MenuState.MainMenu, State);
		Assert.AreEqual("Ann", NetworkPlayersManager.playerHandle);
		Assert.IsTrue(NetworkPlayersManager.instance.CheckHolders());
		Assert.IsInstanceOf<ItemHullModel>(NetworkPlayersManager.hullHolder.data);
		// Six matches the items of the first bay a new account gets (Duzzy, Thruster, Aegis, Core,
		// Pulse and Laser), each asked for once.
		Assert.AreEqual(6, Lobby.calls.Count);
		// A fresh start puts the static fields back, so the email shown again has to come from the
		// stored prefs.
		Boot(Path.Combine(Player.home, "www"));
		Assert.IsTrue(Shows("field", "a@x.org"));
	}

	[Test]
	public void FailedLogInsReturnWithTheReason()
	{
		Register("Ann", "a@x.org", "pw");
		LogIn("a@x.org", "wrong");
		Assert.AreEqual(MenuStateController.MenuState.LoginScreen, State);
		Assert.IsTrue(Shows("label", "<color=#ff0000ff>Failed to log in to account - invalid password</color>"));
		Assert.IsTrue(Shows("password", ""));
		LogIn("nobody@x.org", "pw");
		Assert.IsTrue(Shows("label", "<color=#ff0000ff>Failed to log in to account - email not registered</color>"));
	}

	[Test]
	public void MainMenuScreensAndEscapeLogsOut()
	{
		Register("Ann", "a@x.org", "pw");
		LogIn("a@x.org", "pw");
		Do("click ProfileButton");
		Assert.IsTrue(Shows("label", "Ann"));
		Do("click Cancel", "click SettingButton");
		Assert.AreEqual(MenuStateController.MenuState.Settings, State);
		Do("click Return", "click Public Match");
		Assert.AreEqual(MenuStateController.MenuState.PublicMatchMenu, State);
		Do("click Cancel", "key Escape");
		Assert.AreEqual(MenuStateController.MenuState.LoginScreen, State);
		Assert.IsFalse(uLobby.AccountManager.isLoggedIn);
	}

	[Test]
	public void TournamentQueueStaysPastTheTimeoutAndLeaves()
	{
		Register("Ann", "a@x.org", "pw");
		LogIn("a@x.org", "pw");
		// The wait lets the logos load; each tournament's button shows the file of its logo.
		Do("click Tournaments", "wait 1");
		Assert.IsTrue(Shows("button", "spring.png"));
		// Winter Cup ended 23 days ago in the in-memory lobby.
		Assert.IsFalse(Shows("button", "winter.png"), "an ended tournament is not listed");
		Do("click spring.png");
		Assert.IsTrue(Shows("label", "Spring Cup") && Shows("label", "Most kills in a week."));
		// With no other live process waiting in the queue folder, nobody is paired, and this one
		// stays in the Queue state past four seconds.
		Do("click Join Queue", "wait 4");
		Assert.AreEqual(MenuStateController.MenuState.Queue, State);
		Assert.AreEqual("Spring Cup", GameObject.Find("StartGame").GetComponent<QueueObject>().queueFor);
		Do("click Wasp");
		// Spring Cup lists Wasp among its hulls, yet choosing it in the queue leaves the first
		// bay's Duzzy.
		Assert.AreEqual("Duzzy", NetworkPlayersManager.hullHolder.key, "Wasp is not offered yet");
		Do("click Leave Queue");
		Assert.AreEqual(MenuStateController.MenuState.TournementPage, State);
	}

	[Test]
	public void DataItemManagerAsksOnceAndRetriesFailures()
	{
		// Get hands back one holder per key, and its data arrives on a later frame, when the
		// lobby's reply is delivered.
		DataItemHolder first = DataItemManager.Get("Aegis");
		Assert.AreSame(first, DataItemManager.Get("Aegis"));
		Assert.IsNull(first.data);
		Host.Run(0.1f);
		Assert.IsInstanceOf<ItemShieldModel>(first.data);
		Assert.AreEqual(1, Lobby.calls.FindAll(c => c == "GetDataItem Aegis").Count);
		// Nope is not in the catalog, so the lobby answers with RecieveItemModelFailed.
		DataItemManager.Get("Nope");
		Host.Run(0.1f);
		Assert.AreEqual(ServerLobbyConnect.ConnectionStatus.SLOW, ServerLobbyConnect.instance.status);
		// Nope is requested once at the start, a second time within 2.1 s, no more by 5.1 s and a
		// third time by 6.2 s, so each retry waits about twice as long as the one before.
		Host.Run(2f);
		Assert.AreEqual(2, Lobby.calls.FindAll(c => c == "GetDataItem Nope").Count);
		Host.Run(3f);
		Assert.AreEqual(2, Lobby.calls.FindAll(c => c == "GetDataItem Nope").Count, "the wait doubles");
		Host.Run(1.1f);
		Assert.AreEqual(3, Lobby.calls.FindAll(c => c == "GetDataItem Nope").Count);
	}
}
