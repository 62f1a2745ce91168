/*
 * Gives the object a random turn about a fixed axis when it first starts, and again each time it
 * is re-enabled.
 */
using System;
using UnityEngine;



public class RandomRotateOnStart : MonoBehaviour {
	public Vector3 NormalizedRotateVector = new Vector3(0,1,0);
	private Transform t;
	private bool isInitialized;
	
	void Start ()
	{
		t = transform;

		// With int arguments Range returns a whole number from 0 to 359; for axis (0,1,0) and 90
		// this turns 90 degrees about Y.
		t.Rotate(NormalizedRotateVector*UnityEngine.Random.Range(0, 360));

		isInitialized = true;
	}
	
	void OnEnable()
	{
		// OnEnable runs before Start on first activation, so the flag leaves the first spin to
		// Start.
		if (isInitialized)
			t.Rotate(NormalizedRotateVector*UnityEngine.Random.Range(0, 360));
	}
}
