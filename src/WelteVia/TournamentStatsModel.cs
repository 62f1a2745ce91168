/*
 * Keeps a leaderboard of the best scores and their players, sorted ascending because lower
 * deaths-per-kill is better, and derives the A/B and B/C thresholds from the top score. RankPlayer
 * scores a player and calls Place when the score beats the last slot. It then sets the player's
 * rank band and position within that band. The constructor that takes a tournament must size the
 * arrays first.
 */
namespace WelteVia
{
	public class TournamentStatsModel
	{
		public int games;
		public float A_B;
		public float B_C;
		
		public float[] bestRanks;
		public string[] bestPlayers;
		
		public TournamentStatsModel ()
		{
		}

		public TournamentStatsModel(TournamentModel tournament) {
			
			this.bestRanks = new float[tournament.prizes];
			this.bestPlayers = new string[tournament.prizes];
			
			for (int i=0;i<tournament.prizes;i++) {

				// Empty slots start above WORST (WORST+1, WORST+2 and so on), so any real score,
				// which is capped at WORST, beats them and the array stays ascending.
				bestRanks[i] = WelteVia.TournamentPlayerStatsModel.WORST + (i+1);
				bestPlayers[i] = null;
			}
		}
		
		/// <summary>
		/// Returns the player placement
		/// </summary>
		/// <returns>0 - no placement</returns>
		/// <param name="player">Player.</param>
		/// <param name="score">Score.</param>
		int Place (string player, float score)
		{
			
			//find player or find where to put
			int iToUpdate = bestPlayers.Length;//default, not found, nothing to update
			int iToInsert = 0;
			for (int i=0;i<bestPlayers.Length;i++) {
				
				if (bestPlayers[i] == player) {
					iToUpdate = i;
					continue;
				}
				
				// iToInsert ends at the slot the score takes once the player's existing entry is
				// left out: one past the last lower score of another player.
				if (bestRanks[i] < score)
					iToInsert = iToUpdate < i ? i : i+1;
					
				
			}
			

			
			// The player already holds this slot with the same score, so nothing moves.
			if (iToInsert == iToUpdate 
				&& score == bestRanks[iToUpdate])
				return iToInsert + 1; //stays
			
			// Entries from the insert slot up to the old slot shift one place later, and a new
			// player pushes the last entry off the board.
			if (iToInsert < iToUpdate) {

				if (iToUpdate >= bestPlayers.Length) //if a new item will not fit, then drop the last one.
					iToUpdate = bestPlayers.Length - 1;

				for (int i = iToUpdate; i > iToInsert; i--) {

					bestRanks [i] = bestRanks [i - 1];
					bestPlayers [i] = bestPlayers [i - 1];
				}
				
			} else if (iToInsert > iToUpdate) {
				
				for (int i = iToUpdate; i < iToInsert; i++) {
					
					bestRanks [i] = bestRanks [i + 1];
					bestPlayers [i] = bestPlayers [i + 1];
					
				}

			}
			
			
			
			bestRanks [iToInsert] = score;
			bestPlayers [iToInsert] = player;

			// Example: with WORST 5 and a top score of 1, one = 4, so A_B = 5 - 3.4 = 1.6 and B_C
			// = 5 - 1.8 = 3.2.
			float one = WelteVia.TournamentPlayerStatsModel.WORST - bestRanks[0];
			A_B = WelteVia.TournamentPlayerStatsModel.WORST - one*0.85f;
			B_C = WelteVia.TournamentPlayerStatsModel.WORST - one*0.45f;

			return iToInsert + 1;
		}
		
		public bool RankPlayer (string player, TournamentPlayerStatsModel playerStats)
		{	
			bool newPlacement = false;
		
			float ratio = playerStats.GetCalculatedRatio ();
			
			// Only a score below the last slot is placed, and position 0 means the player is not
			// on the board.
			if (ratio < bestRanks [bestPlayers.Length - 1]) {
				playerStats.position = Place (player, ratio);
				newPlacement = true;
			} else {
				playerStats.position = 0;
			}
			


			float range, from;
			
			if (ratio > B_C) {
				playerStats.rank = TournamentPlayerStatsModel.Rank.C;
				range = TournamentPlayerStatsModel.WORST - B_C;
				from = B_C;
			} else if (ratio > A_B) {
				playerStats.rank = TournamentPlayerStatsModel.Rank.B;	
				range = B_C - A_B;
				from = A_B;
			} else {
				playerStats.rank = TournamentPlayerStatsModel.Rank.A;
				range = A_B - bestRanks [0];
				from = bestRanks [0];
			}
			
			// Example: with thresholds 1.6 and 3.2, a ratio of 2.4 is rank B at (2.4 - 1.6) / 1.6
			// = 0.5.
			playerStats.rankPosition = (ratio - from) / range;



			return newPlacement;
		}

	}
}
