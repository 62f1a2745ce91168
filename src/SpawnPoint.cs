/*
 * Reports a spawn location as occupied when any collider on layer 8 lies within 5 units of it.
 */
using UnityEngine;

/// <summary>
/// Script attached to all spawn locations
/// </summary>
public class SpawnPoint : MonoBehaviour {

	public bool IsOccupied()
	{
		// Check if there are any player ships within 5 units
		if (Physics.OverlapSphere(transform.position, 5f, 1<<8).Length == 0) {
			return false;
		} else {
			return true;
		}
	}
}
