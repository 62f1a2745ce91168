using UnityEngine;

public class ProjectileWeaponController : WeaponController {
	float secondsBetweenShots;
	float nextPossibleShotTime;
	float lastReloadTime;
	GameObject emitter;
	
	public void Start () {
		// Weapon Rate
		secondsBetweenShots = 1.0f / model.fireRate;
		// Initial Clip Size
		clip = model.clipSize;
		// Emitter starting point
		emitter = transform.Find("Emitter").gameObject;
	}

	// Called from weapons manager, runs once
	public override void FireStart() {
		base.FireStart();
		if(active) {
			Debug.Log ("Firing");
		}
	}
	
	public void Update () {
		// Fires if true every update
		if(active) {
			// Regular fire
			if (Time.time > nextPossibleShotTime) {
	            // Clip Size Check , Reload Time Check , Clip Check
				if (model.clipSize != 0 && Time.time > lastReloadTime + model.clipReloadTime && clip > 0) {
                    nextPossibleShotTime = Time.time + secondsBetweenShots;
					clip --;
					// accuracy degraded version of .9
					float acc = (1-model.accuracy)*45;
					float rAcc = Random.Range(0,acc)-(acc/2);
					float rAccy = Random.Range(0,acc)-(acc/2);
					// Local engine call, with corresponding fields
					Vector3 accShotRot = new Vector3(gameObject.transform.rotation.eulerAngles.x+rAcc,gameObject.transform.rotation.eulerAngles.y+rAccy,ShipStatusController.instance.ship.transform.rotation.eulerAngles.z);
					uLink.NetworkView.Get(ShipWeaponsController.instance).RPC("Fire",uLink.RPCMode.All,emitter.transform.position,accShotRot,model,side);
                // Regular non clip fire
				} else if (ShipStatusController.instance.capacitorCapacity > model.powerConsumption && model.clipSize == 0) {
                    nextPossibleShotTime = Time.time + secondsBetweenShots;
                    ShipStatusController.instance.capacitorCapacity -= model.powerConsumption;
					// accuracy degraded version of .9
					float acc = (1-model.accuracy)*45;
					float rAcc = Random.Range(0,acc)-(acc/2);
					float rAccy = Random.Range(0,acc)-(acc/2);
					// Local engine call, with corresponding fields
					Vector3 accShotRot = new Vector3(gameObject.transform.rotation.eulerAngles.x+rAcc,gameObject.transform.rotation.eulerAngles.y+rAccy,ShipStatusController.instance.ship.transform.rotation.eulerAngles.z);
					uLink.NetworkView.Get(ShipWeaponsController.instance).RPC("Fire",uLink.RPCMode.All,emitter.transform.position,accShotRot,model,side);
                }
			}
		}
		// Empy Clip, force reload
		if (model.clipSize != 0 && clip == 0) {
			Reload ();
		}
	}
	
	// Called from weapons manager, runs once
	public override void FireStop() {
		base.FireStop();
		if(!active) {
			Debug.Log ("Stop Firing");
		}
	}
	
	public override void Reload() {
		// Checks to see if not full clip and not reload and capacitor can cover whole clip
		if( model.clipSize != 0 && Time.time > lastReloadTime + model.clipReloadTime && clip != model.clipSize) {
			// Turns on caller side Reload
			base.Reload();
			// Amount moved
			int amountMoved = model.clipSize - clip;
			// Power needed to move 
			float powerNeeded = (amountMoved)*model.powerConsumption;
			// Check it can be done
			if (ShipStatusController.instance.capacitorCapacity > powerNeeded) {
				// Set next allowed reload
				lastReloadTime = Time.time;
				// Uses Power
				ShipStatusController.instance.capacitorCapacity -= powerNeeded;
			// Fills it up
			clip += amountMoved;
			}
		}
	}

	public override void DrawWeaponHUD() {
        GUIStyle title = GUI.skin.FindStyle("WeaponName");
        GUIStyle status = GUI.skin.FindStyle("WeaponStatus");
        GUILayout.Label(model.name, title, GUILayout.ExpandWidth(true));

		int amountMoved = model.clipSize - clip;
		float powerNeeded = (amountMoved)*model.powerConsumption;

		if (Time.time > lastReloadTime + model.clipReloadTime && (clip > 0 || model.clipSize == 0)) {
            GUILayout.Label("<color=#00ff00ff>Ready</color>", status, GUILayout.ExpandWidth(true));
            GUIStyle ammo = GUI.skin.FindStyle("WeaponAmo");
            GUILayout.Label(clip + " / " + model.clipSize, ammo, GUILayout.ExpandWidth(true));
        } else if (ShipStatusController.instance.capacitorCapacity < powerNeeded) {
            GUILayout.Label("<color=#ff0000ff>Power Low</color>", status, GUILayout.ExpandWidth(true));
            GUIStyle ammo = GUI.skin.FindStyle("WeaponAmo");
            GUILayout.Label(clip + " / " + model.clipSize, ammo, GUILayout.ExpandWidth(true));
        } else {
            GUIStyle statusBar = GUI.skin.FindStyle("WeaponReloadBar");
            GUIStyle statusBarThumb = GUI.skin.FindStyle("WeaponReloadBarThumb");
            GUILayout.Label("<color=#ffff00ff>Reloading</color>", status, GUILayout.ExpandWidth(true));
            float seconds = (lastReloadTime + model.clipReloadTime) - Time.time;
            float f = (seconds / model.clipReloadTime);
            GUILayout.HorizontalSlider(f, 1.0f, 0.0f, statusBar, statusBarThumb, GUILayout.ExpandWidth(true));
        }
	}
}
