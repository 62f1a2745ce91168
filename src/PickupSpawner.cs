/*
 * Runs a collectible that gives one special charge to the local player's ship and reappears after
 * respawnTime. When a peer's own ship touches it, that peer tells everyone to hide it and play the
 * pickup sound. SetAvailability shows or hides the renderer and collider and records the pickup
 * time. Only the server watches the timer and broadcasts the respawn, so every peer follows the
 * server's clock.
 */
using UnityEngine;
using uLink;

/// <summary>
/// pickup spawner, added to game to allow players to collect specials; it respawns after a delay
/// </summary>
public class PickupSpawner : uLink.MonoBehaviour
{
	public float respawnTime = 5.0f;	
	public bool availableForCollection = true;
	/// <summary>
	/// Set on each peer in SetAvailability(false), but only the server's copy drives the respawn.
	/// </summary>
	private float timePickedup;
	
	public AudioClip pickupSound;
	public AudioClip respawnSound;

	void Start ()
	{	
	}

	void Update ()
	{	
		// Check if pickup should respawn
		if (uLink.Network.isServer && !availableForCollection && Time.time > timePickedup + respawnTime) {
			// AllBuffered makes late joiners replay the availability calls in order, so they see
			// the pickup in its current state.
			uLink.NetworkView.Get (this).RPC ("SetAvailability", uLink.RPCMode.AllBuffered, true);
			uLink.NetworkView.Get (this).RPC ("PlayRespawnSoundOnNetwork", uLink.RPCMode.All);
		}
		// Update can rotate because it is a child of the map, so the parents rotate will show on children
		//	Makes it look like a dropped weapon/ ammo from the skies
		if (availableForCollection) {
			gameObject.transform.Rotate (new Vector3 (0, 75 * Time.deltaTime, 0));
		}
	}

	[RPC] public void SetAvailability (bool isAvailable) {
		if (isAvailable) {
			availableForCollection = true;
			// Make is visible
			if (gameObject.GetComponent<Renderer> ()) {
				gameObject.GetComponent<Renderer> ().enabled = true;
			}
			
			// Can be picked up again
			GetComponent<Collider>().enabled = true;
		}else{
			timePickedup = Time.time;
			availableForCollection = false;
			
			// Make is invisible
			if (gameObject.GetComponent<Renderer> ()) {
				gameObject.GetComponent<Renderer> ().enabled = false;
			}
			
			// Cannot be picked up again
			GetComponent<Collider>().enabled = false;			
		}
	}

	void OnTriggerEnter (Collider collider) {
		// Check if it is a player ship
		if (collider.tag == "Player" && collider.gameObject.uLinkNetworkView().isMine) {
			ShipStatusController status = collider.gameObject.GetComponent<ShipStatusController>();
			// A ship already holding maxResource or more resources leaves the pickup in place.
			if(status.resource < status.maxResource){
			uLink.NetworkView.Get (this).RPC ("SetAvailability", uLink.RPCMode.AllBuffered, false);
			uLink.NetworkView.Get (this).RPC ("PlayPickupSoundOnNetwork", uLink.RPCMode.All);
			
			// pickups restore one special
				status.AddResource(1);
					}
		}
	}

	[RPC] public void PlayPickupSoundOnNetwork () {
		if (pickupSound != null) {
			AudioSource.PlayClipAtPoint (pickupSound, gameObject.transform.position, MenuStateController.masterVolume * MenuStateController.effectVolume);
		}
	}

	[RPC] public void PlayRespawnSoundOnNetwork () {
		if (respawnSound != null) {
			AudioSource.PlayClipAtPoint (respawnSound, gameObject.transform.position, MenuStateController.masterVolume * MenuStateController.effectVolume);
		}
	}



}
