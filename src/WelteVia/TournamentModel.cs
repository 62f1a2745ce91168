/*
 * Describes one tournament: its text and logo path, its start and end times, its scoring method,
 * the minimum deaths and games a player needs before being ranked, the hulls it allows or awards,
 * and its prize count.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

namespace WelteVia
{
	public class TournamentModel
	{
		public enum ScoringMethod
		{
				KillWinRatio
		};

		public string name;
		public string description;
		public string logoPath;
		public System.DateTime starts, ends;
		public ScoringMethod scoringMethod;
		public int minDeathsForRank = 20;
		public int minGamesForRank = 3;
		public string[] availableHulls;
		public string[] prizeHuls;
		/// <summary>
		/// prizes sets how many leaderboard slots the TournamentStatsModel constructor allocates.
		/// </summary>
		public int prizes;
		public bool limitHulls;
		
		public TournamentModel ()
		{
		
		}
	
	
		public override string ToString ()
		{
				return string.Format ("[TournamentModel: name={0}, description={1}, logoPath={2}, starts={3}, ends={4}, scoringMethod={5}, minDeathsForRank={6}, minGamesForRank={7}, availableHulls={8}, prizeHuls={9}, prizes={10},limitHulls={11}]", name, description, logoPath, starts, ends, scoringMethod, minDeathsForRank, minGamesForRank, Model.ToString(availableHulls), Model.ToString(prizeHuls), prizes,limitHulls);
		}



	}
}
