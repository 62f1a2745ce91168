using UnityEngine;
using System.Collections.Generic; // For now

public class MissileController : MonoBehaviour {
	public float velocity;
	Vector3 lastPos;
	public GameObject owner;
	
	bool collided;
	Vector3 collisionPoint;
	
	float creationTime;

    GameObject target;
	float damage = 150.0f;

	// Use this for initialization
	void Start () {
		lastPos = gameObject.transform.position;
		creationTime = Time.time;
	}

	void LateUpdate () {
		// Local cast for objects below (collided)
		RaycastHit hit;
		// Cast that starts from the middle of the object
		if (Physics.Linecast(lastPos-transform.forward, transform.position, out hit) && hit.collider != gameObject.collider && hit.collider != owner.collider)
		{
            gameObject.transform.position = hit.point;
			
			collisionPoint = hit.point;
            // Over lap sphere
            Collider[] cols = Physics.OverlapSphere(gameObject.transform.position, 3.0f);
			for (int i = 0; i < cols.Length; i++)
			{
				if (cols[i].tag == "Player") {
                    RaycastHit hitmansplash;
                    // Cast that starts from the middle of the object
                    if (Physics.Linecast(lastPos, cols[i].transform.position, out hitmansplash) && hitmansplash.collider.tag == "Player")
                    {
                        Collide(cols[i]);
                    }
                }
			}
			// end local cast
			Detonate();
		}
		lastPos = gameObject.transform.position;

		if (Time.time > creationTime+10.0f) {
			Detonate();
		}

		// Accelerates until top speed
		if (rigidbody.velocity.sqrMagnitude < 100.0f) {
			rigidbody.velocity += gameObject.transform.forward * Time.deltaTime * 20.0f;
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
                NV.RPC("DamageType", NP, ShipStatusController.TypeOfDamage.Explosive);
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
