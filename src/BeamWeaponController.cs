/*
 * Runs a continuous beam weapon. After each base call, FireStart or FireStop broadcasts StartBeam
 * or EndBeam through the ship's weapons controller, depending on the active flag. While active,
 * Update takes powerConsumption per second from the ship's capacitor and stops firing once a
 * frame's cost can no longer be paid.
 */
using UnityEngine;

/// <summary>
/// Script attached to beam weapons. extends abstractweaponcontroller. Different fire methods
/// </summary>
public class BeamWeaponController : WeaponController {
		public override void FireStart () {
				base.FireStart ();
				if (active) {
						Debug.Log ("Firing");
						uLink.NetworkView.Get (ShipWeaponsController.instance).RPC ("StartBeam", uLink.RPCMode.All, gameObject.transform.position, model);
				}
		}
		public void Update () {
			if (active) {
				if (ShipStatusController.instance.capacitorCapacity > model.powerConsumption * Time.deltaTime) {
					ShipStatusController.instance.capacitorCapacity -= model.powerConsumption * Time.deltaTime;
				} else {
					FireStop();
				}
			}
		}
		public override void FireStop () {
				base.FireStop ();
				if (!active) {
						Debug.Log ("Stop Firing");
						uLink.NetworkView.Get (ShipWeaponsController.instance).RPC ("EndBeam", uLink.RPCMode.All, model);
				}
		}

		public override void DrawWeaponHUD () {
				base.DrawWeaponHUD ();
				GUILayout.Label (model.name + ":");
		}
}
