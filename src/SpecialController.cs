/*
 * Base class for ship specials. Each frame it checks that the local player owns this ship, is
 * alive, is not in the in-game menu, holds a resource and is past the cooldown. It then spends one
 * resource, records the time, and broadcasts ActionStart for the subclass to handle on all peers.
 */
using UnityEngine;

/// <summary>
/// Parent of special controllers(missile and cloak)
/// </summary>
public class SpecialController : MonoBehaviour
{
	public enum Types {
			Missile,
			Cloak
	};
	public Types type;
	public float lastUsed;
	public float cooldownTime;
	public bool active;

	private bool IsControllable () {
		if (uLink.NetworkView.Get (this).isMine 
		    && ShipStatusController.instance.hitPoints > 0 
		    && MenuStateController.instance.currentMenuState != MenuStateController.MenuState.InGameMenu) {
			return true;
		}
		return false;
	}

	void Update () {
		if (IsControllable () && cInput.GetButtonDown (InputManager.Special) && ShipStatusController.instance.resource > 0 && Time.time > lastUsed + cooldownTime) {
			ShipStatusController.instance.resource--;
			lastUsed = Time.time;
			uLink.NetworkView.Get (this).RPC ("ActionStart", uLink.RPCMode.All, NetworkPlayersManager.playerHandle);
		}
	}
}
