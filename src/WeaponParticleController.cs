/*
 * Plays the cosmetic side of a shot: the barrel animation, a flare, an ejected casing and a sound.
 */
using UnityEngine;

public class WeaponParticleController : MonoBehaviour {
	public GameObject flare;
	public GameObject ejection;
	public AudioClip fire;
	public bool anim;

	public void Fire() {
		if(anim) {
			// The animation is not restarted while it is already playing, so rapid fire doesn't
			// cut it off.
			if (!transform.Find("Gun/Mount/Barrel").gameObject.animation.isPlaying) {
				transform.Find("Gun/Mount/Barrel").gameObject.animation.Play();
			}
		}
		// A flare is spawned only when a prefab is set and an Emitter child exists. It is placed
		// at the Emitter's position and rotation.
		if(flare && transform.Find("Emitter")) {
			GameObject newFlare = Instantiate(flare,transform.Find("Emitter").position, transform.Find("Emitter").rotation) as GameObject;
			// Put flares in its own folder
			newFlare.transform.parent = gameObject.transform;
		}
		if(ejection && transform.Find("Eject")) {
			GameObject newEjection = Instantiate(ejection,transform.Find("Eject").position, transform.Find("Eject").rotation) as GameObject;
			// Put ejection in its own folder
			newEjection.transform.parent = gameObject.transform;
		}
		if(fire) {
			// An AudioSource is added on first use, so the object needs none beforehand.
			if (!gameObject.audio) {
				gameObject.AddComponent (typeof(AudioSource));
			}
			audio.playOnAwake = false; 
			audio.loop = false;
			// The shot volume is the product of the master and effect volumes.
			audio.volume = MenuStateController.masterVolume*MenuStateController.effectVolume;
			audio.clip = fire;
			audio.Play ();
		}
	}
}
