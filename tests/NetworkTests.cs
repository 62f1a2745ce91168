/*
 * Drives the logged-in player through hosting, browsing and tournament flows using menu commands,
 * then checks uLink server state, the master server's host list, PlayerPrefs, the game's manager
 * singletons and the menu state. HostArena fills the host form, and Hosts reads back what the
 * master server holds for a game type. The tournament tests first join the queue through Queue.
 * They then script the lobby's answer with Lobby.Reply and count the calls the player sent back in
 * Lobby.calls.
 */
using System.Linq;
using NUnit.Framework;
using UnityEngine;

public class NetworkTests : PlayerTest
{
	/// <summary>
	/// Button text for the game HostArena creates, as the public match list shows it; the browsing
	/// tests click and look for it by this exact text.
	/// </summary>
	const string ArenaEntry = "Arena BattleArenaDrones SpaceStationLevel 1/6 0";

	void HostArena()
	{
		// Fields 0 and 1 take the game name and password; slide 0 to 0 sets the kill slider to
		// zero, which the first test shows becomes int.MaxValue kills.
		Do("click Public Match", "click Host Server", "type 0 Arena", "type 1 secret", "slide 0 0", "click Create Game");
	}

	uLink.HostData[] Hosts(string type)
	{
		// One host frame between the request and the poll lets the request be answered; callers
		// using Single() expect exactly one registered host.
		uLink.MasterServer.RequestHostList(type);
		Host.Frame();
		return uLink.MasterServer.PollHostList();
	}

	[Test]
	public void HostingStartsAServerAndOpensTheMapLoading()
	{
		RegisterAndLogIn();
		HostArena();
		Assert.IsTrue(uLink.Network.isServer);
		Assert.AreEqual("secret", uLink.Network.incomingPassword);
		Assert.AreEqual("Arena", Hosts("BattleArenaDrones").Single().gameName);
		Assert.AreEqual("Arena", PlayerPrefs.GetString("GameName"));
		Assert.AreEqual(int.MaxValue, PlayerPrefs.GetInt("GameKills"), "0 kills means no limit");
		Assert.AreEqual(int.MaxValue, NetworkGameManager.instance.winKills);
		Assert.IsTrue(NetworkPlayersManager.instance.networkPlayers.ContainsKey("Ann"));
		Assert.AreEqual("system: Ann has joined", NetworkChatManager.instance.chats.Single().text);
		Assert.AreEqual(MenuStateController.MenuState.LoadingMap, State);
		Do("click QuitButton");
		Assert.AreEqual(MenuStateController.MenuState.MainMenu, State);
	}

	[Test]
	public void BrowsingListsHostsAndAFailedJoinReturnsToTheList()
	{
		RegisterAndLogIn();
		Do("click Public Match");
		Assert.IsTrue(Shows("label", "Waiting 15"), "an empty list counts down");
		Do("click Cancel");
		HostArena();
		// Quitting stops the server, so the entry clicked below names a game nobody serves and the
		// join fails; "wait 1" gives the failure time to bring the list back.
		Do("click QuitButton", "click Public Match");
		Assert.IsTrue(Shows("button", ArenaEntry));
		Do("click " + ArenaEntry, "wait 1");
		Assert.AreEqual(MenuStateController.MenuState.PublicMatchMenu, State);
		Assert.IsTrue(Shows("button", ArenaEntry));
		Do("click Cancel");
		Assert.AreEqual(MenuStateController.MenuState.MainMenu, State, "the list's Cancel goes back past the failed join");
	}

	[Test]
	public void AnEmptyListAsksAgainWhenItsCountdownEnds()
	{
		RegisterAndLogIn();
		Do("click Public Match", "wait 14");
		Assert.IsTrue(Shows("label", "Waiting 1"));
		// Registered during the countdown, so the list only shows it after the re-request at the
		// end of the countdown, one second later.
		uLink.MasterServer.RegisterHost("BattleArenaDrones", "Late", "", "Free For All", "SpaceStationLevel");
		Do("wait 1");
		Assert.IsTrue(Shows("button", "Late BattleArenaDrones SpaceStationLevel 1/6 0"));
	}

	void Queue()
	{
		RegisterAndLogIn();
		// Waits a second for the tournament list before picking the spring entry; joining sends
		// "JoinTournamentQueue Spring Cup" once, the count later tests start from.
		Do("click Tournaments", "wait 1", "click spring.png", "click Join Queue");
	}

	[Test]
	public void TournamentHostWithNoOpponentUnregistersAndRequeues()
	{
		Queue();
		// The scripted reply makes this player host; with no opponent, the host is gone from the
		// list within six more seconds and the queue has been joined a second time.
		Lobby.Reply("StartTournamentGame", "Cup Game 1");
		Do("wait 1");
		Assert.IsTrue(uLink.Network.isServer);
		Assert.AreEqual("Cup Game 1", Hosts("BattleArenaDronesTournament").Single().gameName);
		Do("wait 6");
		Assert.IsEmpty(Hosts("BattleArenaDronesTournament"));
		Assert.AreEqual(2, Lobby.calls.Count(c => c == "JoinTournamentQueue Spring Cup"));
		Assert.AreEqual(MenuStateController.MenuState.Queue, State);
	}

	[Test]
	public void TournamentGameStartsOnceTwoPlayersAreIn()
	{
		Queue();
		// Bob is put into the player list by hand so the host already counts two players when the
		// game is handed to it.
		NetworkPlayersManager.instance.networkPlayers.Add("Bob", new PlayerListEntry(new uLink.NetworkPlayer(1), "Bob", 2, 0, 0));
		Lobby.Reply("StartTournamentGame", "Cup Game 3");
		Do("wait 2");
		CollectionAssert.Contains(Lobby.calls, "IStartedATournamentGame Spring Cup");
		Assert.AreEqual(10, NetworkGameManager.instance.winKills);
		Assert.AreEqual("Spring Cup", NetworkGameManager.instance.tournamentID);
		CollectionAssert.Contains(Lobby.calls, "IJoinedTournamentGame Spring Cup");
		Assert.AreEqual(MenuStateController.MenuState.None, State);
	}

	[Test]
	public void TournamentJoinWithNoSuchGameRequeues()
	{
		Queue();
		// No one hosts "Cup Game 2": at three seconds the player is still marked as in a
		// tournament game and has not requeued; by seven seconds it has.
		Lobby.Reply("JoinTournamentGame", "Cup Game 2");
		Do("wait 3");
		Assert.IsTrue(NetworkConnectionManager.instance.tournemantGame);
		Assert.AreEqual(1, Lobby.calls.Count(c => c == "JoinTournamentQueue Spring Cup"));
		Do("wait 4");
		Assert.AreEqual(2, Lobby.calls.Count(c => c == "JoinTournamentQueue Spring Cup"));
		Assert.AreEqual(MenuStateController.MenuState.Queue, State);
	}
}
