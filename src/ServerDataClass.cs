/*
 * Holds the settings used to start and register a hosted game. gameType is the master-server game
 * type and is set through SetType, so the full constructor always ends as Standard, while the
 * empty constructor leaves every field null.
 */
using UnityEngine;

public class ServerDataClass
{
	
	public enum ServerType
	{
		Standard,
		Tournament
	}

	public string gameType;
	public string gameName;
	public string hostName;
	public string gameMode;
	public string mapName;
	public string password;
	
	public ServerDataClass()
	{		
	}
	
	public ServerDataClass( string newGameName, string newGameMode, string newHostName, string newMapName, string newPassword)
	{
		gameType = "BattleArenaDrones";
		gameName = newGameName;
		hostName = newHostName;
		gameMode = newGameMode;
		mapName = newMapName;
		password = newPassword;
		
		SetType( ServerType.Standard);
	}
	
	public void SetType( ServerType type)
	{
		switch( type )
		{
			case ServerType.Standard:
				gameType = "BattleArenaDrones";
				break;
			case ServerType.Tournament:
				gameType = "BattleArenaDronesTournament";
				break;
		}
	}
}
