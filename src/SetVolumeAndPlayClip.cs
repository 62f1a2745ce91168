/*
 * Plays the attached audio source once at master volume times effect volume.
 */
using UnityEngine;

public class SetVolumeAndPlayClip : MonoBehaviour
{
	// Use this for initialization
	private void Start ()
	{
		if( audio )
		{
			audio.volume = MenuStateController.masterVolume * MenuStateController.effectVolume;
			audio.Play();
		}
	}

}
