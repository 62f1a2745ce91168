/*
 * Holds the local ship's hit points, shield and capacitor, and reacts to damage. Init loads the
 * hull, engine, shield and reactor models from NetworkPlayersManager, builds the power curve,
 * seeds ShipMovementController's curves and finds the child camera. Update runs only on the owning
 * client: it recharges the capacitor, recharges the shield at a capacitor cost, then drives the
 * camera shake, damage glare, noise fade and death camera. Incoming damage arrives as context RPCs
 * followed by DamageValue. Damage is taken from the shield first, then the hull, and a kill
 * triggers the death message, scoring and death camera. Serialization mirrors hit points and
 * shield to the other clients.
 */
using UnityEngine;
using System.Xml.Serialization;

public class ShipStatusController : MonoBehaviour {
	/// <summary>
	/// Assigned in Init; the resource setter and Damage reach the live instance through it.
	/// </summary>
	public static ShipStatusController instance;
	public enum TypeOfDamage{
		Impact,
		Projectile,
		Beam,
		Explosive,
		Energy
	};
	
	public GameObject ship;
	public Forcefield forceField;
	//ship
	public WelteVia.ItemHullModel hull;
	//Engine
	public WelteVia.ItemEngineModel engine;
	//Reactor
	public WelteVia.ItemReactorModel reactor;
	//Shield
	public WelteVia.ItemShieldModel shield;
	
	public DistributionCurve powerDistributionCurve;
	
	public float hitPoints = 100f;
	public float shieldValue = 100f;
	public float capacitorCapacity = 100f;
	
	public int maxResource = 3;
	int _resource;
	/// <summary>
	/// When the stored value is 0 before an assignment, the setter stamps
	/// SpecialController.lastUsed; this needs Init to have set instance and ship.
	/// </summary>
	public int resource{
		get{
			return _resource;
		}
		set{
			if(_resource == 0){
				instance.ship.GetComponent<SpecialController>().lastUsed = Time.time;
			}
			_resource = value;
		}
	}
	
	public bool exploded = true;

	/// <summary>
	/// Context left by the DamageType, DamageFrom and DamagePoint RPCs, read when DamageValue
	/// applies damage and when the death message is built.
	/// </summary>
	TypeOfDamage damageType;
	string damageFrom;
	Vector3 damagePoint;
	
	/// <summary>
	/// Shield recharge waits shield.delay seconds after this time.
	/// </summary>
	public float lastShieldDamageTime;
	
	public float respawnTime;
	
	public bool dead;
	
	public Vector3 camPos;
	public Vector3 deathCamPos;
	public bool deathCamActive;
	public static Texture2D targeter;
	
	/// <summary>
	/// Camera rest pose captured in Start; the shake offsets from it and restores it when the shake
	/// ends.
	/// </summary>
	private Vector3 originPosition;
	private Quaternion originRotation;
	private float shake_decay;
	private float shake_intensity;
	public GameObject cam;
	public void Start(){
		targeter = Resources.Load("GUI/HUD/Crosshair/crosshair") as Texture2D;
		originPosition = Camera.main.transform.localPosition;

    	originRotation = Camera.main.transform.localRotation;
	}
	
	public void Init(){
		instance = this;
		
		hull = NetworkPlayersManager.hullHolder.data as WelteVia.ItemHullModel;
		engine = NetworkPlayersManager.engineHolder.data as WelteVia.ItemEngineModel;
		shield = NetworkPlayersManager.shieldHolder.data as WelteVia.ItemShieldModel;
		reactor = NetworkPlayersManager.reactorHolder.data as WelteVia.ItemReactorModel;
		
		hitPoints = hull.hitPoints;
		shieldValue = shield.capacity;
		capacitorCapacity = reactor.capacity;
		// Uses the default 0..1 range, which matches the capacitor fill fraction used to sample
		// it.
		powerDistributionCurve = new DistributionCurve(reactor.powerGeneration);
		
		ShipMovementController.instance.impulseDistributionCurve = new DistributionCurve(engine.impulsePower, 0f, 1f);
		// The -1..1 range lets negative throttle (reverse) map onto the first samples of the
		// engine thrust table.
		ShipMovementController.instance.thrustDistributionCurve = new DistributionCurve(engine.thrust, -1f, 1f);
		
		ship = gameObject;
		forceField = gameObject.GetComponent<Forcefield>();
		
		// If several children carry a Camera, the last one found wins.
		for(int i = 0; i < gameObject.transform.childCount; i++){
			if(gameObject.transform.GetChild(i).GetComponent<Camera>()){
				cam = gameObject.transform.GetChild(i).gameObject;
				camPos = gameObject.transform.GetChild(i).transform.localPosition;
			}
		}
	}
	bool IsControllable(){
		if(uLink.NetworkView.Get(this).isMine && instance.hitPoints > 0f && MenuStateController.instance.currentMenuState == MenuStateController.MenuState.None && !NetworkChatManager.instance.chatActive){
			return true;
		}
		return false;
	}
	// Update is called once per frame
	void Update () {
		// Only the owner simulates charging and effects; other clients take values from
		// serialization.
		if(uLink.NetworkView.Get(this).isMine){
			if(hitPoints > 0f){
				
				//Charge capacitor, if damaged or not full
				if(capacitorCapacity < reactor.capacity && hitPoints > 0f){
					// Charge rate depends on the fill level. Example: 25 of 100 samples the curve
					// at 0.25, scaled by deltaTime, and the result is clamped to capacity.
					capacitorCapacity += Time.deltaTime * powerDistributionCurve.GetPoint(capacitorCapacity/reactor.capacity);
					if(capacitorCapacity > reactor.capacity){
						capacitorCapacity = reactor.capacity;
					}
				}
				
				
				
				// Example: capacity 100, charge 20 gives 5 s. At deltaTime 0.02 that is 0.004 of a
				// full charge, so with a full cost of 50 the frame costs 0.2.
				float fullRechargeTime = shield.capacity/shield.charge;
				
				//Determine a percentage of how much of the full charge should be charged this frame
				float fullChargePercentageTowardsFullRecharge = (Time.deltaTime/fullRechargeTime);
				
				//Determine how much energy it costs per frame
				//This directly relates the full cost of recharging the shield with the time it takes.
				float consumptionRate = fullChargePercentageTowardsFullRecharge * shield.fullChargePowerCost;
				
				// Recharge needs a shield below capacity, enough capacitor for this frame's cost,
				// and the delay since the last shield hit to have elapsed.
				if(shieldValue < shield.capacity && capacitorCapacity > consumptionRate && Time.time > lastShieldDamageTime + shield.delay){
					// Recovering from zero tells the other clients to show the shield again,
					// pairing with DeactivateShield in Damage.
					if(shieldValue <= 0f){
						
						uLink.NetworkView.Get(this).RPC("ActivateShield", uLink.RPCMode.Others);
						
					}
					shieldValue += shield.charge*Time.deltaTime;
					capacitorCapacity -= consumptionRate;
					if(shieldValue > shield.capacity){
						shieldValue = shield.capacity;
					}
				}
			}
			if(deathCamActive){
				
				DeathCam();
			}
			
			if(!dead){
			//Shaking Camera
			    if (shake_intensity > 0)
				{
					// With the 0.05 decay set by Shake, both intensities used in Damage (0.01 and
					// 0.05) run out after one frame.
					cam.transform.localPosition = originPosition + Random.insideUnitSphere * shake_intensity;
					
					// Each rotation component is jittered by up to 0.2×intensity.
					cam.transform.localRotation = new Quaternion(
						originRotation.x + Random.Range (-shake_intensity,shake_intensity) * .2f,
						originRotation.y + Random.Range (-shake_intensity,shake_intensity) * .2f,
						originRotation.z + Random.Range (-shake_intensity,shake_intensity) * .2f,
						originRotation.w + Random.Range (-shake_intensity,shake_intensity) * .2f);
					shake_intensity -= shake_decay;
				}
				else
				{
					cam.transform.localPosition = originPosition;
					cam.transform.localRotation = originRotation;
				}
	
	
				// Glare grows with damage taken. Example: 25 of 100 hit points gives 0.75.
				float intensity = 1.0f-(hitPoints/hull.hitPoints);
				cam.GetComponent<glareFxClassic>().intensity = intensity;
			}
			
			
			// Each noise value drops 0.1 per frame and clamps at zero, so a StaticBurst fades in
			// about ten frames. The effect is disabled once all four reach zero.
			if(cam.GetComponent<NoiseEffect>().enabled){
				NoiseEffect noise = cam.GetComponent<NoiseEffect>();
				if(noise.grainIntensityMin > 0f){
					noise.grainIntensityMin -= 0.1f;
				}
				else{
					noise.grainIntensityMin = 0f;
				}
				if(noise.grainIntensityMax > 0f){
					noise.grainIntensityMax -= 0.1f;
				}
				else{
					noise.grainIntensityMax = 0f;
				}
				if(noise.scratchIntensityMin > 0f){
					noise.scratchIntensityMin -= 0.1f;
				}
				else{
					noise.scratchIntensityMin = 0f;
				}
				if(noise.scratchIntensityMax > 0f){
					noise.scratchIntensityMax -= 0.1f;
				}
				else{
					noise.scratchIntensityMax = 0f;
				}
				if(noise.grainIntensityMin == 0f && noise.grainIntensityMax == 0f && noise.scratchIntensityMin == 0f && noise.scratchIntensityMax == 0f){
					noise.enabled = false;
				}
			}
			
			
			
		}
	}
	
	public void Shake(float intensity){
		shake_intensity = intensity;
		shake_decay = 0.05f;
	}
	
	/// <summary>
	/// Sets noise to high values that Update then fades out.
	/// </summary>
	public void StaticBurst(){
		NoiseEffect noise = cam.GetComponent<NoiseEffect>();
		noise.enabled = true;
		noise.grainIntensityMin = 0.8f;
		noise.grainIntensityMax = 1f;
		noise.scratchIntensityMin = 0.8f;
		noise.scratchIntensityMax = 1f;
	}
	
	/// <summary>
	/// These three RPCs only store context; DamageValue applies damage using the stored source and
	/// type. Senders therefore call them first, as OnCollisionEnter does.
	/// </summary>
	[RPC]
	public void DamageType(TypeOfDamage damageType){
		this.damageType = damageType;
	}
	[RPC]
	public void DamageFrom(string damageFrom){
		this.damageFrom = damageFrom;
	}
	[RPC]
	public void DamagePoint(Vector3 damagePoint){
		this.damagePoint = damagePoint;
	}
	[RPC]
	public void DamageValue(float damage){
		Damage(damage,damageFrom, damageType);
	}
	
	
	/// <summary>
	/// Only the owner applies damage, with the shield absorbing first. Example: shield 30, damage
	/// 50 leaves 20 over; the shield goes to -20, is clamped to 0, and the hull loses 20. With
	/// damage 10 the shield stays at 20 and the hull is untouched.
	/// </summary>
	public void Damage(float damage, string damageFrom, TypeOfDamage damageType){
		if(uLink.NetworkView.Get(this).isMine){
			Debug.Log("Damage from :" + damageFrom + ":");
			if(uLink.NetworkView.Get(this).isMine){
				
				
				float leftOverDamage = damage;
				if(shieldValue > 0f){
					instance.Shake(0.01f);
					leftOverDamage = damage - shieldValue;
					shieldValue -= damage;
					
					lastShieldDamageTime = Time.time;
					if(shieldValue <= 0f){
						uLink.NetworkView.Get(this).RPC("DeactivateShield", uLink.RPCMode.Others);
						shieldValue = 0f;
					}
				}
				
				if(shieldValue == 0f && hitPoints > 0f){
					StaticBurst();
					
					instance.Shake(0.05f);
					if(leftOverDamage>=0f){
						hitPoints -= leftOverDamage;
					}
					else{
						hitPoints -= damage;
					}
					
					
					
					// The message is built first from the stored source and type. The owner then
					// records the death and a respawn 10 s later, starts the death camera, and
					// tells others to run Die. It broadcasts scores, sends Score to the killer's
					// ship unless the hit was self-inflicted, stops trails and reloads weapons.
					if(hitPoints <= 0f){
						string message = DeathMessage();
						hitPoints = 0f;
						dead = true;
						respawnTime = Time.time + 10f;
						NetworkPlayersManager.instance.playerDeaths++;
						SetDeathPosition();
						uLink.NetworkView.Get(this).RPC("Die", uLink.RPCMode.Others, message);
						Explode();
						uLink.NetworkView.Get(NetworkPlayersManager.instance).RPC("UpdateScores", uLink.RPCMode.Others, NetworkPlayersManager.playerHandle, NetworkPlayersManager.instance.playerKills, NetworkPlayersManager.instance.playerDeaths);
						
						if(damageFrom != NetworkPlayersManager.playerHandle){
							uLink.NetworkView.Get(NetworkPlayersManager.instance.GetPlayerDetails(damageFrom).ship).RPC("Score", NetworkPlayersManager.instance.GetPlayerDetails(damageFrom).player);
						}
						
						uLink.NetworkView.Get(NetworkPlayersManager.instance.GetPlayerDetails(NetworkPlayersManager.playerHandle).ship).RPC("StopTrails", uLink.RPCMode.Others);
						
						ShipWeaponsController.instance.ReloadWeapons();
						
						
					}
				}
			}
		}
	}
	
	public void Hit(float damage, string damageFrom, int damageType, Vector3 damagePoint){
	}
	
	/// <summary>
	/// Runs on the killer's client: it counts the kill, reports it to the lobby and broadcasts the
	/// updated scores.
	/// </summary>
	[RPC]
	public void Score(){
		NetworkPlayersManager.instance.playerKills++;
		uLobby.Lobby.RPC("IKilledSomeone", uLobby.Lobby.lobby, NetworkGameManager.instance.tournamentID);
		uLink.NetworkView.Get(NetworkPlayersManager.instance).RPC("UpdateScores", uLink.RPCMode.Others, NetworkPlayersManager.playerHandle, NetworkPlayersManager.instance.playerKills, NetworkPlayersManager.instance.playerDeaths);
	}
	
	[RPC]
	public void Die(string message){
		NetworkChatManager.instance.AddChatNetwork("combat", message);
		Explode();
		gameObject.transform.position = new Vector3 (1000f,1000f,1000f); //this is an ugly hack - because we don't disable the gameobject for the death. should really set a "dead" flag somewhere to account for distance based detonation or move it inactive when it goes dead)
	}
	
	[RPC]
	public void Explode(){
		Instantiate(Resources.Load("Explosion"), transform.position, transform.rotation);
	}
	
	/// <summary>
	/// Detaching the camera keeps it in place while DeathCam orbits back from the recorded death
	/// position.
	/// </summary>
	void SetDeathPosition(){
		uLobby.Lobby.RPC("IWasKilled", uLobby.Lobby.lobby, NetworkGameManager.instance.tournamentID);
		deathCamActive = true;
		deathCamPos = gameObject.transform.position;
		cam.transform.parent = null;
	}
	
	void SetDeathCamPos(){
	
	}
	
	/// <summary>
	/// Self-inflicted deaths use the first set of texts and other deaths name both players. Any
	/// damage type not listed, such as Energy, falls through to the generic line. The colour
	/// channels map 0..1 to 127..255; for example, 0.5 gives 191.
	/// </summary>
	string DeathMessage(){
		string player1 = NetworkPlayersManager.playerHandle;
		string player2 = NetworkPlayersManager.instance.GetPlayerDetails(damageFrom).name;
		
		string preColor = "";
		string postColor = "";
		
		string pre2Color = "";
		string post2Color = "";
		
		Color p1 = NetworkPlayersManager.instance.networkPlayers[player1].color;
		int p1r = (int)(p1.r*128f)+127;
		int p1g = (int)(p1.g*128f)+127;
		int p1b = (int)(p1.b*128f)+127;
		int p1a = (int)(p1.a*128f)+127;
		
		
		
		Color p2 = NetworkPlayersManager.instance.networkPlayers[player2].color;
		int p2r = (int)(p2.r*128f)+127;
		int p2g = (int)(p2.g*128f)+127;
		int p2b = (int)(p2.b*128f)+127;
		int p2a = (int)(p2.a*128f)+127;
		
		if(damageFrom == NetworkPlayersManager.playerHandle){
			switch (damageType){
			case TypeOfDamage.Impact:
				return preColor + player1 + postColor + " ran into something hard";
			case TypeOfDamage.Projectile:
				return preColor + player1 + postColor + " died with no honor";
			case TypeOfDamage.Beam:
				return preColor + player1 + postColor + " died with no honor";
			case TypeOfDamage.Explosive:
				return preColor + player1 + postColor + " didn't follow the safety instructions";
			}
		}
		else{
			switch (damageType){
			case TypeOfDamage.Impact:
				return pre2Color + player2 + post2Color + " gave " + preColor + player1 + postColor + " a bump";
			case TypeOfDamage.Projectile:
				return pre2Color + player2 + post2Color + " filled " + preColor + player1 + postColor + " with holes";
			case TypeOfDamage.Beam:
				return pre2Color + player2 + post2Color + " melted " + preColor + player1 + postColor + "'s face";
			case TypeOfDamage.Explosive:
				return pre2Color + player2 + post2Color + " gave " + preColor + player1 + postColor + " a explosive exit";
			}
		}
		return player1 + " died, we don't know how.";
	}
	
	/// <summary>
	/// Aims from the death position toward the ship, then backs away at one unit per second unless
	/// something lies within one unit behind.
	/// </summary>
	void DeathCam(){
		cam.transform.rotation = Quaternion.LookRotation(gameObject.transform.position - deathCamPos);
		Ray ray = new Ray(cam.transform.position,-cam.transform.forward);
		RaycastHit hit;
		if(!Physics.Raycast(ray, out hit, 1f)){
			cam.transform.Translate(-cam.transform.forward * Time.deltaTime, Space.World);	
		}
	}
	
	/// <summary>
	/// Adds one at a time so the cap holds. Example: resource 2, max 3, amount 5 gives 3; each step
	/// goes through the setter.
	/// </summary>
	[RPC]
	public void AddResource(int amount){
		for(int i = 0; i < amount; i++){
			if(resource < maxResource){
				resource++;
			}
		}
	}
	
	/// <summary>
	/// Impact strength is the closing speed along the contact normal times mass. Above 1.25 the
	/// excess times 50 becomes self-sourced impact damage; for example, 1.45 gives 10.
	/// </summary>
	void OnCollisionEnter(Collision col){
		if(uLink.NetworkView.Get(this).isMine){
			float hitCrunch = Vector3.Dot(col.contacts[0].normal, col.relativeVelocity) * rigidbody.mass;
			if(hitCrunch > 1.25f){
				DamagePoint(col.contacts[0].point);
				DamageType(TypeOfDamage.Impact);
				DamageFrom(NetworkPlayersManager.playerHandle);
				DamageValue((hitCrunch - 1.25f)*50f);
			}
		}
	}
	
	/// <summary>
	/// The owner writes hit points then shield, and other clients read them in the same order.
	/// </summary>
	void uLink_OnSerializeNetworkView(uLink.BitStream stream, uLink.NetworkMessageInfo info){
		float newHitPoints = 0f;
		float newShieldPoints = 0f;
		if(stream.isWriting){
			
			newHitPoints = hitPoints;
			stream.Serialize(ref newHitPoints);
			newShieldPoints = shieldValue;
			stream.Serialize(ref newShieldPoints);
		}
		else{
			 stream.Serialize(ref newHitPoints);
			if(hitPoints != newHitPoints){
				hitPoints = newHitPoints;
			}
			
			stream.Serialize(ref newShieldPoints);
			if(shieldValue != newShieldPoints){
				shieldValue = newShieldPoints;
			}
		}
	}
}
