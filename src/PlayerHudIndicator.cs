using UnityEngine;

public class PlayerHudIndicator : MonoBehaviour {
	GameObject target;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		Vector3 dirToPlayer = (target.transform.position - gameObject.transform.position).normalized;
		Vector2 indicator = new Vector2(dirToPlayer.x * Screen.width/4f, dirToPlayer.y * Screen.height/4f);
		
	}
}
