/*
 * Builds a preview of the selected ship on the loadout screen from the hull and two weapons held
 * by NetworkPlayersManager. Update checks each frame until all three holders and their data exist,
 * and then LoadDrone runs once. LoadDrone spawns the hull as a child of this object and mounts the
 * weapon prefabs on the hull's Body/WeaponLeft and Body/WeaponRight transforms. It then turns off
 * the hull's forcefield and trail.
 */
using UnityEngine;
/// <summary>
/// Script attached to drone on the load out page
/// </summary>
public class GarageDrone : MonoBehaviour {

	/// <summary>
	/// Points at the last GarageDrone that ran Start.
	/// </summary>
	public static GarageDrone instance;
	public bool loadedDrone = false;

	void Start () {
		instance = this;
	}

	void Update () {
		if (!loadedDrone && NetworkPlayersManager.hullHolder != null && NetworkPlayersManager.weapon1Holder != null && NetworkPlayersManager.weapon2Holder != null) {
			WelteVia.ItemHullModel data = (WelteVia.ItemHullModel) NetworkPlayersManager.hullHolder.data;
			WelteVia.ItemWeaponModel data1 = (WelteVia.ItemWeaponModel) NetworkPlayersManager.weapon1Holder.data;
			WelteVia.ItemWeaponModel data2 = (WelteVia.ItemWeaponModel) NetworkPlayersManager.weapon2Holder.data;
			if (data != null && data1 != null && data2 != null) {
				LoadDrone();
			}
		}
	}

	public void LoadDrone () {
		// Set first so that Update never builds a second drone. Calling LoadDrone directly while a
		// holder is null throws.
		loadedDrone = true;
		WelteVia.ItemHullModel data = (WelteVia.ItemHullModel) NetworkPlayersManager.hullHolder.data;
		WelteVia.ItemWeaponModel data1 = (WelteVia.ItemWeaponModel) NetworkPlayersManager.weapon1Holder.data;
		WelteVia.ItemWeaponModel data2 = (WelteVia.ItemWeaponModel) NetworkPlayersManager.weapon2Holder.data;
		GameObject instance = Instantiate (Resources.Load ("Parts/Hulls/" + data.prefabName), gameObject.transform.position, gameObject.transform.rotation) as GameObject;
		instance.transform.parent = gameObject.transform;

		// Weapon prefabs are found by prefabName plus a Left or Right suffix, so each weapon needs
		// both variants under Parts/Weapons.
		GameObject instance1 = Instantiate (Resources.Load ("Parts/Weapons/" + data1.prefabName + "Left"), Vector3.zero, Quaternion.identity) as GameObject;
		instance1.transform.position = instance.transform.Find ("Body/WeaponLeft").position;
		instance1.transform.parent = instance.transform.Find ("Body/WeaponLeft");
		instance1.transform.rotation = instance.transform.Find ("Body/WeaponLeft").rotation;

		GameObject instance2 = Instantiate (Resources.Load ("Parts/Weapons/" + data2.prefabName + "Right"), Vector3.zero, Quaternion.identity) as GameObject;
		instance2.transform.position = instance.transform.Find ("Body/WeaponRight").position;
		instance2.transform.parent = instance.transform.Find ("Body/WeaponRight");
		instance2.transform.rotation = instance.transform.Find ("Body/WeaponRight").rotation;

		instance.GetComponent<Forcefield>().enabled = false;
		instance.GetComponent<TrailControl>().Disable ();
		instance.GetComponent<TrailControl>().enabled = false;
	}
}
