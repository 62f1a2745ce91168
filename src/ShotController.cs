using UnityEngine;
using System.Collections.Generic; // For now

public class ShotController : MonoBehaviour {
	public GameObject owner;
	
	public float AOErange;
	
	public float damage;
	
	public Vector3 lastPos;
	
	public bool collided;
	public Vector3 collisionPoint;
	
	// time till dissapearance inflight
	public float creationTime;
	
	public ShotController()
	{		
	}

	// Use this for initialization
	void Start () {
	}


	// Update is called once per frame
	void Update () {
	}
}
