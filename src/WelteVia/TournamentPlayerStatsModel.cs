/*
 * Keeps one player's tournament tallies and rank, and scores the player as deaths per kill capped
 * at WORST, where lower is better.
 */
namespace WelteVia
{
	public class TournamentPlayerStatsModel
	{

		public const float WORST = 5.0f;
		public int games;
		public int kills;
		public int deaths;

		public enum Rank
		{
				A,
				B,
				C,
				Unranked
		};

		public Rank rank = Rank.Unranked;
		public float rankPosition;

		public int position;
		
		public TournamentPlayerStatsModel ()
		{
		}

		public float GetCalculatedRatio ()
		{
				// With no kills the score is WORST, which also avoids a division by zero.
				if (kills == 0)
						return WORST;

				float result = (float)deaths / kills;
				if (result > WORST)
						result = WORST;

				return result;
		}



	}
}
