/*
 * Runs a weapon that charges while held and fires on release. FireStart broadcasts StartCharge.
 * While active and powered, Update drains the capacitor and adds elapsed seconds to storedCharge
 * until it reaches maxCharge. FireStop broadcasts EndCharge and then fires one projectile whose
 * damage and speed scale with the stored seconds. The projectile is aimed along the ship's
 * rotation with a random spread.
 */
using System;
using UnityEngine;

/// <summary>
/// Script attached to charge weapons. extends abstractweaponcontroller. Different fire methods
/// (hold down button to charge up weapons, release to fire)
/// </summary>
public class ChargeWeaponController : WeaponController {
		private float storedCharge = 0;
		public override void FireStart () {
				base.FireStart ();
				if (active) {
						Debug.Log ("charging");
						uLink.NetworkView.Get (ShipWeaponsController.instance).RPC ("StartCharge", uLink.RPCMode.All, gameObject.transform.position);
				}
		}
		public void Update () {
			if (active && ShipStatusController.instance.capacitorCapacity > model.powerConsumption * Time.deltaTime) {
				if (storedCharge < model.maxCharge) {
					ShipStatusController.instance.capacitorCapacity -= model.powerConsumption * Time.deltaTime;
					storedCharge += Time.deltaTime;
				}
			}
		}
		public override void FireStop () {
				base.FireStop ();
				if (!active) {
						Debug.Log ("Stop charging");
						uLink.NetworkView.Get (ShipWeaponsController.instance).RPC ("EndCharge", uLink.RPCMode.All);
						// Calculate angle spread
						float devFromAccuracy = (1 - model.accuracy) * 100;
						float devOriginallyY = UnityEngine.Random.Range (0, devFromAccuracy) - (devFromAccuracy / 2);
						float devOriginallyX = UnityEngine.Random.Range (0, devFromAccuracy) - (devFromAccuracy / 2);
						Vector3 newRotation = new Vector3 (ShipStatusController.instance.ship.transform.rotation.eulerAngles.x + devOriginallyX, 
																							 ShipStatusController.instance.ship.transform.rotation.eulerAngles.y + devOriginallyY,
																							 ShipStatusController.instance.ship.transform.rotation.eulerAngles.z);
						WelteVia.ItemWeaponModel sendModel = new WelteVia.ItemWeaponModel ();
						sendModel.name = model.name;
						sendModel.projectilePrefabName = model.projectilePrefabName;
						sendModel.accuracy = 1f;
						// Example: 1.5 seconds of charge sends 1.5 times the model's damage and
						// velocity, and a release with no charge sends zero for both.
						sendModel.damage = model.damage * storedCharge;
						sendModel.velocity = model.velocity * storedCharge;
						uLink.NetworkView.Get (ShipWeaponsController.instance).RPC ("Fire", uLink.RPCMode.All, gameObject.transform.position, newRotation, sendModel, side);
				}
				// Cleared on every stop, whether or not a shot went out, so no charge carries over
				// to the next press.
				storedCharge = 0;
		}
}
