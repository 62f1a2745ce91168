/*
 * Cloaks a ship for duration seconds when its owner uses the special. ActionStart runs on every
 * peer. Other peers move the ship's Body and all its children to the Cloak layer. The owning peer
 * leaves its own view alone and starts a timer that broadcasts ActionEnd, which puts the
 * PlayerShip layer back on the other peers. Every peer plays the matching sound and mirrors the
 * active flag.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Script attached to cloak to activate the cloaking of a ship
/// </summary>
public class CloakSpecial : SpecialController {

	public float startTime;
	public float duration = 7f;
	
	AudioClip CloakActivateSound, CloakDeactivateSound;
	
	void Start () {
		type = Types.Cloak;
		cooldownTime = 7f;
		CloakDeactivateSound = Resources.Load ("Cloak Disabled") as AudioClip;
		CloakActivateSound = Resources.Load ("Cloak Enabled") as AudioClip;
	}

	System.Collections.IEnumerator RunDuration () {
		while (Time.time < startTime + duration) {
			yield return null;
		}
		uLink.NetworkView.Get (this).RPC ("ActionEnd", uLink.RPCMode.All, NetworkPlayersManager.playerHandle);
	}

	[RPC]
	public void ActionStart (string name) {
		// The name is the sender's player handle, so comparing it with the local handle tells the
		// owner apart from the peers watching.
		if (name != NetworkPlayersManager.playerHandle) {
				CloakActivate ();
		} else {
				startTime = Time.time;
				StartCoroutine (RunDuration ());
		}
		active = true;
		AudioSource.PlayClipAtPoint (CloakActivateSound, gameObject.transform.position, MenuStateController.masterVolume * MenuStateController.effectVolume);
	}
	
	[RPC]
	public void ActionEnd (string name) {
		if (name != NetworkPlayersManager.playerHandle) {
			CloakDeactivate ();
		}
		active = false;
		AudioSource.PlayClipAtPoint (CloakDeactivateSound, gameObject.transform.position, MenuStateController.masterVolume * MenuStateController.effectVolume);
	}

	private void CloakActivate () {
		transform.Find ("Body").gameObject.layer = LayerMask.NameToLayer ("Cloak");
		var transforms = transform.Find ("Body").gameObject.GetComponentsInChildren<Transform> ();
		for (int j = 0; j < transforms.Length; j++) {
			transforms [j].gameObject.layer = LayerMask.NameToLayer ("Cloak");
		}
	}

	private void CloakDeactivate () {
		transform.Find ("Body").gameObject.layer = LayerMask.NameToLayer ("PlayerShip");
		var transforms = transform.Find ("Body").gameObject.GetComponentsInChildren<Transform> ();
		for (int j = 0; j < transforms.Length; j++) {
			transforms [j].gameObject.layer = LayerMask.NameToLayer ("PlayerShip");
		}
	}

}
