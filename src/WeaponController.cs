/*
 * Serves as the base for weapons. FireStart and FireStop only toggle active, which subclasses
 * poll, and Reload and DrawWeaponHUD do nothing here.
 */
using UnityEngine;

public class WeaponController : MonoBehaviour {
	public WelteVia.ItemWeaponModel model;
	public bool active;
	
	public string side;
	
	public int clip;

	public virtual void FireStart() {
		active = true;
	}
	
	public virtual void FireStop() {
		active = false;
	}

	public virtual void Reload() {

	}
	
	public virtual void DrawWeaponHUD () {

	}

	public void SetModel (WelteVia.ItemWeaponModel newModel) {
		model = newModel;
	}
}
