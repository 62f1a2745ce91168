/*
 * Holds a tournament's display name, logo texture and TournamentModel, all set together by the
 * constructor.
 */
using UnityEngine;
using WelteVia;

public class TournementEntry  {
	public string name;
	public Texture2D logo;
	public TournamentModel model;
	public TournementEntry(string name, Texture2D logo, TournamentModel model){
		this.name = name;
		this.logo = logo;
		this.model = model;
	}
}
