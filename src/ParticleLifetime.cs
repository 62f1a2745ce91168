using UnityEngine;

public class ParticleLifetime : MonoBehaviour {
	public float lifetime;
	public float starttime;
	// Use this for initialization
	void Start () {
		if(particleSystem && lifetime == 0f){
			lifetime = particleSystem.duration;
		}
		starttime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time > starttime+lifetime){
			Destroy(gameObject);
		}
	}
}
