using UnityEngine;
using System.Collections.Generic; // For now

public class ProjectileController : ShotController {
	public float velocity = 10; // The speed of the ball in m/s
	
	// Use this for initialization
	void Start () {
		lastPos = gameObject.transform.position;
		creationTime = Time.time;
	}

	void FixedUpdate() {
	}

	void LateUpdate () {
		// Check for intersect objects below
		RaycastHit hit;

        // Cast that starts from the middle of the object, collider will get spun on detonation if it doesnt get removed first
		if (Physics.Linecast(lastPos-transform.forward, transform.position, out hit) && hit.collider != gameObject.collider && hit.collider != owner.collider)
		{
            gameObject.transform.position = hit.point;
			
			collisionPoint = hit.point;
			// Checks for Area of damage zone
			// Standard Shot
			if (AOErange == 0.0f) {
                Collide(hit.collider);
			}
			// Area of effect
			if (AOErange > 0.0f) {
				Collider[] cols = Physics.OverlapSphere(gameObject.transform.position, AOErange);
				for (int i = 0; i < cols.Length; i++)
				{
                    if (cols[i].tag == "Player")
                    {
                        RaycastHit hitmansplash;
                        // Cast that starts from the middle of the object, collider will get spun on detonation if it doesnt get removed first
                        if (Physics.Linecast(lastPos, cols[i].transform.position, out hitmansplash) && hitmansplash.collider.tag == "Player")
                        {
                            Collide(cols[i]);
                        }
                    }
				}
			}
			// end local cast
			Detonate();
		}
		lastPos = gameObject.transform.position;

		// Dissappear after its lifetime
		if (Time.time > creationTime+10.0f) {
			Detonate();
		}
	}
	
	void Collide(Collider collider) {
		// Checks to see if its targeting client
		if (owner.name.Contains(NetworkPlayersManager.playerHandle)) {
			// Check if it hit a player
			if (collider.tag == "Player") {
                InGameHUD.instance.CrosshairFlash();
                uLink.NetworkView NV = uLink.NetworkView.Get(collider.gameObject.GetComponent<ShipStatusController>());
                uLink.NetworkPlayer NP = NV.owner;
                
				NV.RPC("DamagePoint", NP, collisionPoint);
                NV.RPC("DamageType", NP, ShipStatusController.TypeOfDamage.Projectile);
                NV.RPC("DamageFrom", NP, this.gameObject.name);
                NV.RPC("DamageValue", NP, damage);
			}
		}
	}

	void Detonate() {
		gameObject.GetComponent<ProjectileManager> ().Destruction ();
		Destroy(this.gameObject);
	}
	
	void SetOwner(GameObject newOwner) {
		owner = newOwner;
	}
	
	void SetStats(WelteVia.ItemWeaponModel model) {
		damage = model.damage;
		velocity = model.velocity;
		// Sets inital velocity for physics Computations
		rigidbody.velocity = gameObject.transform.forward * velocity;
	}
	
	void SetOwnerTeam(Collider[] colliders) {
		for(int i = 0; i < colliders.Length; i++) {
	    }
	}
}
