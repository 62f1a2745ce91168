/*
 * Runs a second player, Bob, as a separate process through OtherPlayer, sharing the test folder so
 * both players see the same master list and tournament queue. Bob gets his commands on stdin,
 * while this game is stepped in real time by Until until the expected state appears. The using
 * blocks end Bob's process when each test leaves them.
 */
using System.Linq;
using NUnit.Framework;

public class TwoPlayerTests : PlayerTest
{
	/// <summary>
	/// Built once from the same register and login steps the local player uses, for sending to the
	/// other process.
	/// </summary>
	static readonly string[] bobLogsIn = Registering("Bob", "b@x.org", "pw").Concat(LoggingIn("b@x.org", "pw")).ToArray();

	bool Chat(string text) { return NetworkChatManager.instance.chats.Any(c => c.text == text); }

	[Test]
	public void AnotherPlayerJoinsAHostedMatchAndLeaves()
	{
		RegisterAndLogIn();
		Do("click Public Match", "click Host Server", "type 0 Arena", "click Create Game");
		// Bob clicks the list entry named after the game hosted just above; no password was typed
		// when hosting.
		using (OtherPlayer bob = new OtherPlayer(folder, bobLogsIn.Concat(new[] { "click Public Match", "click Arena BattleArenaDrones SpaceStationLevel 1/6 0" }).ToArray()))
		{
			bob.Until(() => Chat("system: Bob has joined") && NetworkPlayersManager.instance.networkPlayers.ContainsKey("Bob"), "joined");
			CollectionAssert.AreEquivalent(new[] { "Ann", "Bob" }, NetworkPlayersManager.instance.playerGUIDs);
			Assert.IsTrue(bob.Printed("Server Joined"));
			bob.Type("quit");
			bob.Until(() => Chat("system: Bob has left."), "left");
		}
	}

	[Test]
	public void TwoPlayersInATournamentQueueArePairedIntoItsGame()
	{
		RegisterAndLogIn();
		string[] queue = { "click Tournaments", "wait 1", "click spring.png", "click Join Queue" };
		Do(queue);
		// Bob queues the same way, then waits 60 seconds in his own game while this one is stepped
		// until both sides report the start.
		using (OtherPlayer bob = new OtherPlayer(folder, bobLogsIn.Concat(queue).Concat(new[] { "wait 60" }).ToArray()))
		{
			bob.Until(() => Lobby.calls.Contains("IJoinedTournamentGame Spring Cup") && bob.Printed("Starting game"), "started");
			Assert.IsTrue(Lobby.calls.Contains("IStartedATournamentGame Spring Cup"), "the one waiting hosts");
			Assert.AreEqual(MenuStateController.MenuState.None, State);
			Assert.AreEqual(10, NetworkGameManager.instance.winKills);
		}
	}
}
