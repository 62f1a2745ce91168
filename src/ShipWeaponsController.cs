/*
 * Runs a ship's two weapons. CreateWeapons spawns the left and right weapon prefabs under the
 * body's mount points, and Init, which needs those objects to exist, adds a controller to each by
 * the model's weaponType. Update turns fire and reload keys into controller calls, but only for
 * the owning player while IsControllable holds. The RPC methods spawn projectiles and parent beam
 * and charge effects to the ship; activeChannels keeps the parented effects so EndBeam and
 * EndCharge can find and destroy them.
 */
using System.Collections.Generic;
using UnityEngine;
using uLobby;
using WelteVia;

public class ShipWeaponsController : MonoBehaviour {
	public static ShipWeaponsController instance;
	public ItemWeaponModel leftWeaponModel;
	public GameObject leftWeapon;
	public WeaponController leftWeaponController;
	public ItemWeaponModel rightWeaponModel;
	public GameObject rightWeapon;
	public WeaponController rightWeaponController;
	public List<GameObject> activeChannels = new List<GameObject>();
	
	public void CreateWeapons(ItemWeaponModel weaponLeft, ItemWeaponModel weaponRight){
    	// Prefab path is "Parts/Weapons/" plus the model's prefabName plus "Left" or "Right"; each
    	// instance is placed at, rotated like and parented to its Body mount.
    	leftWeapon = Instantiate(Resources.Load("Parts/Weapons/"+weaponLeft.prefabName+"Left"), Vector3.zero, Quaternion.identity) as GameObject;
        leftWeapon.transform.position = transform.Find("Body/WeaponLeft").position;
        leftWeapon.transform.parent = transform.Find("Body/WeaponLeft");
        leftWeapon.transform.rotation = transform.Find("Body/WeaponLeft").rotation;
        rightWeapon = Instantiate(Resources.Load("Parts/Weapons/"+weaponRight.prefabName+"Right"), Vector3.zero, Quaternion.identity) as GameObject;
        rightWeapon.transform.position = transform.Find("Body/WeaponRight").position;
        rightWeapon.transform.parent = transform.Find("Body/WeaponRight");
        rightWeapon.transform.rotation = transform.Find("Body/WeaponRight").rotation;
	}
	/// <summary>
	/// Also makes this ship the static instance.
	/// </summary>
	public void Init(){
		instance = this;
		
		leftWeaponModel = NetworkPlayersManager.weapon1Holder.data as ItemWeaponModel;
		rightWeaponModel = NetworkPlayersManager.weapon2Holder.data as ItemWeaponModel;
		// Only "Projectile", "Beam" and "Charge" add a controller, and only projectile controllers
		// get a side.
		switch (leftWeaponModel.weaponType)
        {
        case "Projectile":
           leftWeaponController = leftWeapon.AddComponent<ProjectileWeaponController>();
           leftWeaponController.side = "left";
            break;
		case "Beam":
			leftWeaponController = leftWeapon.AddComponent<BeamWeaponController>();
			break;
		case "Charge":
			leftWeaponController = leftWeapon.AddComponent<ChargeWeaponController>();
			break;
        }
        leftWeaponController.SetModel(leftWeaponModel);
		
		switch (rightWeaponModel.weaponType)
        {
        case "Projectile":
           rightWeaponController = rightWeapon.AddComponent<ProjectileWeaponController>();
           rightWeaponController.side = "right";
            break;
		case "Beam":
			rightWeaponController = rightWeapon.AddComponent<BeamWeaponController>();
			break;
		case "Charge":
			rightWeaponController = rightWeapon.AddComponent<ChargeWeaponController>();
			break;
        }
        rightWeaponController.SetModel(rightWeaponModel);
	}
	bool IsControllable()
	{
		// All four must hold: this client owns the network view, hit points are above zero, no
		// menu is open and chat is inactive.
		if(uLink.NetworkView.Get(this).isMine && ShipStatusController.instance.hitPoints > 0 && MenuStateController.instance.currentMenuState == MenuStateController.MenuState.None && NetworkChatManager.instance.chatActive == false)
			return true;
		else
			return false;
	}
	void Update()
	{
		//This makes sure the guns stop firing if the controls were disables while firing.
		if (uLink.NetworkView.Get(this).isMine)
		{
			if(leftWeaponController.active && !cInput.GetKey(InputManager.FireLeft))
			{
				leftWeaponController.FireStop();
			}
			if(rightWeaponController.active && !cInput.GetKey(InputManager.FireRight))
			{
				rightWeaponController.FireStop();
			}
		}
		if(IsControllable())
		{
			// Key down starts and key up stops each side on its own, so both guns can fire at
			// once.
			if(cInput.GetKeyDown(InputManager.FireLeft))
			{
				leftWeaponController.FireStart();
			}
			if(cInput.GetKeyUp(InputManager.FireLeft))
			{
				leftWeaponController.FireStop();
			}
			if(cInput.GetKeyDown(InputManager.FireRight))
			{
				rightWeaponController.FireStart();
			}
			if(cInput.GetKeyUp(InputManager.FireRight))
			{
				rightWeaponController.FireStop();
			}
			if(cInput.GetKeyDown(InputManager.Reload))
			{
				ReloadWeapons();
			}
		}
	}
	public void ReloadWeapons()
	{
		leftWeaponController.Reload();
		rightWeaponController.Reload();
	}
	
	[RPC] public void Fire(Vector3 pos, Vector3 rot, ItemWeaponModel weaponModel, string side)
	{
		GameObject projectile;
		projectile = Instantiate(Resources.Load("Weapons/"+ weaponModel.projectilePrefabName), pos , Quaternion.Euler(rot)) as GameObject;
		// Volume is master times effect volume; for example 0.8 × 0.5 gives 0.4.
		projectile.audio.volume = (MenuStateController.masterVolume * MenuStateController.effectVolume);
		projectile.AddComponent<ProjectileController>();
		// Any side string other than "left" plays the right weapon's particle effect.
		if(side == "left"){
			leftWeapon.GetComponent<WeaponParticleController>().Fire();
		}
		else{
			rightWeapon.GetComponent<WeaponParticleController>().Fire();
		}
		projectile.layer = 11;
		// The projectile takes the ship object's name, and SetOwner and SetStats are sent without
		// requiring a receiver.
		projectile.name = gameObject.name;
		projectile.SendMessage("SetOwner" , gameObject , SendMessageOptions.DontRequireReceiver);
		projectile.SendMessage("SetStats" , weaponModel , SendMessageOptions.DontRequireReceiver);
		// Weapon models whose name contains "Cannon" get a 0.5 area-of-effect range and three
		// times the screen shake of other weapons.
		if(weaponModel.name.Contains("Cannon"))
		{
			projectile.GetComponent<ProjectileController>().AOErange = 0.5f;
			GetComponent<ShipStatusController>().Shake(.03f);
		}
		else
		{
			GetComponent<ShipStatusController>().Shake(.01F);
		}
	}
	[RPC] public void StartBeam(Vector3 location,ItemWeaponModel weaponModel)
	{
		GameObject beam;
		beam = Instantiate(Resources.Load("Weapons/"+ weaponModel.projectilePrefabName), location , gameObject.transform.rotation) as GameObject;
		beam.audio.volume = (MenuStateController.masterVolume * MenuStateController.effectVolume);
		beam.AddComponent<BeamController>();
		beam.name = gameObject.name;
		beam.SendMessage("SetOwner" , gameObject , SendMessageOptions.DontRequireReceiver);
		beam.SendMessage("SetStats" , weaponModel , SendMessageOptions.DontRequireReceiver);
		// Parenting keeps the beam moving with the ship, and activeChannels lets EndBeam find it
		// later.
		beam.transform.parent = gameObject.transform;
		activeChannels.Add(beam);
	}
	[RPC] public void EndBeam(ItemWeaponModel weaponModel)
	{
		for(int i = 0; i < activeChannels.Count; i++)
		{
			// Entries are matched by the ToString of their BeamController's model, so every beam
			// of the same weapon model is removed together.
			if(weaponModel.ToString() == activeChannels[i].GetComponent<BeamController>().model.ToString()){
				GameObject go = activeChannels[i];
				activeChannels.Remove(activeChannels[i]);
				Destroy(go);
				// Stepping back after a removal re-checks the slot the next element shifted into.
				// With two matches in a row, removing the first at index 0 moves the second to 0,
				// and i returns to 0 to catch it.
				i--;
			}
		}
	}
	[RPC] public void StartCharge(Vector3 location)
	{
		GameObject charge;
		// Always uses the "Weapons/TestCharge" prefab and names it "Charge", which is the name
		// EndCharge matches on.
		charge = Instantiate(Resources.Load("Weapons/TestCharge"), location , gameObject.transform.rotation) as GameObject;
		charge.audio.volume = (MenuStateController.masterVolume * MenuStateController.effectVolume);
		charge.name = "Charge";
		charge.transform.parent = gameObject.transform;
		activeChannels.Add(charge);
	}
	[RPC] public void EndCharge()
	{
		for(int i = 0; i < activeChannels.Count; i++)
		{
			// Matches by object name, removing every entry named "Charge" with the same index
			// step-back as EndBeam.
			if(activeChannels[i].name == "Charge"){
				GameObject go = activeChannels[i];
				activeChannels.Remove(activeChannels[i]);
				Destroy(go);
				i--;
			}
		}
	}
}
