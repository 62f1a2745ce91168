/*
 * Builds the game's manager object at startup by attaching networking, input, analytics, music,
 * lobby and cache components to this GameObject.
 */
using UnityEngine;

public class StartGame : MonoBehaviour
{
	void Start () {
		gameObject.AddComponent<uLinkNetworkView>();
		gameObject.AddComponent<AudioSource>();
		gameObject.AddComponent<GoogleUniversalAnalytics>().appVersion = "0.7.3";
		gameObject.AddComponent<InputManager>();
		gameObject.AddComponent<NetworkPlayersManager>();
		gameObject.AddComponent<NetworkGameManager>();
		gameObject.AddComponent<NetworkConnectionManager>();
		gameObject.AddComponent<NetworkChatManager>();
		// The music controller gets two empty clips as its track list.
		gameObject.AddComponent<MusicController>().musicTracks = new AudioClip[] { new AudioClip(), new AudioClip() };
		gameObject.AddComponent<ServerLobbyConnect>();
		gameObject.AddComponent<DataCache>();
	}
}
