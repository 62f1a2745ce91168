using UnityEngine;

public class ProjectileManager : MonoBehaviour {
	public AudioClip activeSound;
	public AudioClip destroySound;
	/*
	*Death object to spawn upon destruction
	*/
	public GameObject death;
	
	// Use this for initialization
	void Start () {
		if(audio){
			audio.volume = MenuStateController.masterVolume * MenuStateController.effectVolume;
		}
	}
	/*
	*Plays the destruction sound and spawns the death object at the impact point
	*/
	public void Destruction(){
		if(gameObject.audio && destroySound != null){
			AudioSource.PlayClipAtPoint(destroySound, gameObject.transform.position, gameObject.audio.volume);
		}
		
		//Create damaging visual
		RaycastHit hit;
		if(death != null && Physics.Raycast(gameObject.transform.position - gameObject.transform.forward, gameObject.transform.forward, out hit)){
			Instantiate(death, hit.point, Quaternion.LookRotation(hit.normal));
		}
	}
}
