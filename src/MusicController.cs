/*
 * Plays music tracks in sequence once QueueMusic has been called, and keeps the volume at master
 * volume times music volume.
 */
using UnityEngine;

public class MusicController : MonoBehaviour {
	public AudioClip[] musicTracks;
	public int track = -1;
	
	public void QueueMusic(){
		// With no saved index this takes the last track, so the first Update wraps to 0; with 3
		// tracks, 2 becomes (2+1)%3 = 0.
		track = PlayerPrefs.GetInt("NextMusicTrack", musicTracks.Length-1);
	}

	public void Update(){
		if(track!=-1 && !audio.isPlaying){
			track = (track+1) % musicTracks.Length;
			PlayerPrefs.SetInt("NextMusicTrack", track);
			audio.clip = musicTracks[track];
			audio.Play();
		}
	}

	void FixedUpdate() {
		audio.volume = MenuStateController.masterVolume * MenuStateController.musicVolume;
	}
}
