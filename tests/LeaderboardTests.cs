/*
 * Checks the leaderboard that TournamentStatsModel keeps. A player's ratio is deaths over kills,
 * and lower is better. A board with three prizes keeps the three best in order; a listed player is
 * moved rather than added twice, and whoever falls to fourth is dropped.
 */
using NUnit.Framework;
using WelteVia;

public class LeaderboardTests
{
	TournamentStatsModel board;

	[SetUp]
	public void NewBoard()
	{
		board = new TournamentStatsModel(new TournamentModel { prizes = 3 });
	}

	static TournamentPlayerStatsModel Score(int kills, int deaths)
	{
		return new TournamentPlayerStatsModel { kills = kills, deaths = deaths };
	}

	/// <summary>
	/// Ranks one score and returns the place it got, counted from 1, or 0 for a score left off the
	/// board.
	/// </summary>
	int Rank(string player, int kills, int deaths)
	{
		TournamentPlayerStatsModel stats = Score(kills, deaths);
		board.RankPlayer(player, stats);
		return stats.position;
	}

	[Test]
	public void NewPlayersAreSortedAndAFullBoardDropsItsLast()
	{
		Assert.AreEqual(1, Rank("P", 1, 2));
		Assert.AreEqual(1, Rank("Q", 1, 1));
		// Q's ratio is 1, P's is 2 and R's is 3, so R enters third; S's 0.5 then takes first and
		// pushes R off the full board.
		Assert.AreEqual(3, Rank("R", 1, 3));
		Assert.AreEqual(1, Rank("S", 2, 1));
		Assert.AreEqual(new[] { "S", "Q", "P" }, board.bestPlayers);
		Assert.AreEqual(new[] { 0.5f, 1f, 2f }, board.bestRanks);
	}

	[Test]
	public void AListedPlayerMovesUpOrDownWithTheScore()
	{
		Rank("A", 1, 1); Rank("B", 1, 2); Rank("C", 1, 3);
		Assert.AreEqual(1, Rank("C", 2, 1));
		Assert.AreEqual(new[] { "C", "A", "B" }, board.bestPlayers);
		// C's 3 deaths over 2 kills is 1.5, which falls between A's 1 and B's 2.
		Assert.AreEqual(2, Rank("C", 2, 3));
		Assert.AreEqual(new[] { "A", "C", "B" }, board.bestPlayers);
		Assert.AreEqual(new[] { 1f, 1.5f, 2f }, board.bestRanks);
	}

	[Test]
	public void AScoreThatDoesNotBeatTheLastSlotIsNotPlaced()
	{
		Rank("A", 1, 1); Rank("B", 1, 2); Rank("C", 1, 3);
		// 4 deaths over 1 kill is 4, worse than C's 3 in the last slot.
		Assert.AreEqual(0, Rank("D", 1, 4));
		Assert.AreEqual(new[] { "A", "B", "C" }, board.bestPlayers);
	}

	[Test]
	public void NoKillsScoresWorstAndTheRatioIsCapped()
	{
		Assert.AreEqual(TournamentPlayerStatsModel.WORST, Score(0, 3).GetCalculatedRatio());
		Assert.AreEqual(TournamentPlayerStatsModel.WORST, Score(1, 9).GetCalculatedRatio());
		Assert.AreEqual(0.5f, Score(4, 2).GetCalculatedRatio());
	}

	[Test]
	public void RanksFollowTheThresholdsOfTheTopScore()
	{
		Rank("Top", 1, 1);
		Assert.AreEqual(1.6f, board.A_B, 1e-5f);
		Assert.AreEqual(3.2f, board.B_C, 1e-5f);
		// With the top ratio at 1, a's 1.2 lies a third of the way from 1 to 1.6, and b's 2.4 lies
		// half of the way from 1.6 to 3.2; rankPosition holds that fraction within the band.
		TournamentPlayerStatsModel a = Score(5, 6), b = Score(5, 12), c = Score(1, 4);
		board.RankPlayer("a", a);
		board.RankPlayer("b", b);
		board.RankPlayer("c", c);
		Assert.AreEqual(TournamentPlayerStatsModel.Rank.A, a.rank);
		Assert.AreEqual(1f / 3f, a.rankPosition, 1e-5f);
		Assert.AreEqual(TournamentPlayerStatsModel.Rank.B, b.rank);
		Assert.AreEqual(0.5f, b.rankPosition, 1e-5f);
		Assert.AreEqual(TournamentPlayerStatsModel.Rank.C, c.rank);
		Assert.AreEqual(0.8f / 1.8f, c.rankPosition, 1e-5f);
	}
}
