/*
 * Spawns a missile at the ship on every peer when the missile special is used, with a 3 second
 * cooldown.
 */
using UnityEngine;

/// <summary>
/// Script attached to missile special.
/// </summary>
public class MissileSpecial : SpecialController {
	void Start() {
		type = Types.Missile;
		cooldownTime = 3.0f;
	}

	[RPC]
	public void ActionStart (string name) {
		GameObject bullet = Instantiate (Resources.Load("Weapons/Missile"), gameObject.transform .position, gameObject.transform.rotation) as GameObject;
		bullet.audio.volume = MenuStateController.masterVolume * MenuStateController.effectVolume;
		bullet.layer = 11; //added for display purposes, until we have small missiles and big missiles
		// Giving the missile the ship's name and sending SetOwner lets the missile's scripts know
		// which ship fired it.
		bullet.name = gameObject.name;
		bullet.SendMessage("SetOwner", gameObject ,SendMessageOptions.DontRequireReceiver);
	}
}
