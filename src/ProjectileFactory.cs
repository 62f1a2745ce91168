/*
 * Only writes a log line on each call; no bullet object is created.
 */
using UnityEngine;

public class ProjectileFactory {
	
	public static void CreateBullet(){
		Debug.Log("bullet created");
	}	
}
