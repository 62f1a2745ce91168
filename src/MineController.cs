/*
 * Acts as a proximity mine. On each physics step it collects Player-tagged colliders within 3
 * units, excluding its owner. If any are found, it sends them damage messages and destroys itself.
 */
using UnityEngine;
using System.Collections.Generic; // For now

public class MineController : MonoBehaviour {
	public float velocity;
	public float damage;
	Vector3 lastPos;
	public GameObject owner;
	
	// Use this for initialization
	void Start () {
		// The mine works as a trigger, and hits are found by the overlap query rather than by
		// physical contact.
		collider.isTrigger = true;
    }
    void FixedUpdate()
    {
        Collider[] cols = Physics.OverlapSphere(gameObject.transform.position, 3.0f);
        List<Collider> SelectedPlayers = new List<Collider>();
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].tag == "Player" && cols[i].gameObject != owner)
            {
                SelectedPlayers.Add(cols[i]);
            }
        }
        if (SelectedPlayers.Count > 0)
        {
            Collide(SelectedPlayers);
        }
    }

	void Collide(List<Collider> colliders) {
        for (int i = 0; i < colliders.Count; i++)
        {
            // Sends the three messages in order: type, source name, then value.
            // DontRequireReceiver lets objects without these handlers be skipped without an error.
            colliders[i].gameObject.SendMessage("DamageType", ShipStatusController.TypeOfDamage.Energy, SendMessageOptions.DontRequireReceiver);
            colliders[i].gameObject.SendMessage("DamageFrom", this.gameObject.name, SendMessageOptions.DontRequireReceiver);
            colliders[i].gameObject.SendMessage("DamageValue", damage, SendMessageOptions.DontRequireReceiver);
        }
        // Destroy takes effect at the end of the frame. Disabling the component stops further
        // FixedUpdate hits before then.
        Destroy(this.gameObject);
        enabled = false;
	}

	void SetOwner(GameObject newOwner) {
		owner = newOwner;
        // Stops the mine from physically colliding with the ship that laid it. The owner must have
        // a collider.
        Physics.IgnoreCollision(gameObject.collider, owner.collider);
	}
	
	void SetStats(WelteVia.ItemWeaponModel model) {
		damage = model.damage;
		velocity = model.velocity;
        // The initial velocity is set along the mine's facing.
        rigidbody.velocity = gameObject.transform.forward * velocity;
	}

	/// <summary>
	/// Makes the mine ignore physical collisions with each collider passed in.
	/// </summary>
	void SetOwnerTeam(Collider[] colliders) {
		for(int i = 0; i < colliders.Length; i++) {
			// ignore collider of parent
			Physics.IgnoreCollision(gameObject.collider,colliders[i]);
	    }
	}
}
