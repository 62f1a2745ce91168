/*
 * Draws a laser beam from this object along its forward axis and damages whatever it strikes. Each
 * frame it casts a ray forward. On a hit, the line ends at the hit point and the target receives
 * DamageType, DamageFrom and DamageValue, once per frame for as long as the beam touches it. On a
 * miss, the line ends 100 units out. SetOwner and SetStats are private, so they are only reached
 * through SendMessage.
 */
using UnityEngine;

/// <summary>
/// Script attached to laser beams
/// </summary>
public class BeamController : MonoBehaviour {
	public WelteVia.ItemWeaponModel model;
	public LineRenderer line;
	public GameObject owner;

	public float damage;

	void Start () {
		line = this.gameObject.GetComponent<LineRenderer> ();
	}

	void Update () {
		RaycastHit hit;
		Ray ray = new Ray (gameObject.transform.position, gameObject.transform.forward);
		Vector3 rayFar = ray.GetPoint (100);
		if (Physics.Raycast (ray, out hit)) {
			line.SetPosition (0, gameObject.transform.position);
			line.SetPosition (1, hit.point);
			// Make beam damage object hit
			hit.collider.gameObject.SendMessage ("DamageType", 0, SendMessageOptions.DontRequireReceiver);
			hit.collider.gameObject.SendMessage ("DamageFrom", this.gameObject.name, SendMessageOptions.DontRequireReceiver);
			hit.collider.gameObject.SendMessage ("DamageValue", this.damage, SendMessageOptions.DontRequireReceiver);
		} else {
			line.SetPosition (0, gameObject.transform.position);
			line.SetPosition (1, rayFar);
		}
	}

	private void SetOwner (GameObject newOwner) {
			owner = newOwner;
	}

	private void SetStats (WelteVia.ItemWeaponModel model) {
			this.model = model;
			this.damage = model.damage; 
	}
}
