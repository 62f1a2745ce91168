// Test helper standing in for the engine's assets: the level objects that NetworkGameManager looks for
// (Level with its spectator cameras, Spawn with PlayerSpawn and ItemSpawn points) and placeholder prefabs
// under the paths the game loads from Resources.
using UnityEngine;

// Counts the instances made of a prefab that carries it (shots and missiles).
public class Spawned : MonoBehaviour
{
	/// <summary>
	/// Static, so it outlives a single test; AddPrefabs clears it, and Awake adds each object
	/// carrying the component when it wakes.
	/// </summary>
	public static readonly System.Collections.Generic.List<GameObject> all = new System.Collections.Generic.List<GameObject>();
	void Awake() { all.Add(gameObject); }
}

public static class TestScene
{
	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static GameObject Prefab(string path)
	{
		// The name is the text after the last slash: "Parts/Hulls/Wasp" gives "Wasp". With no
		// slash, LastIndexOf returns -1, so "Camera" keeps its whole path.
		GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Resources.Add(path, prefab);
		return prefab;
	}

	public static void AddPrefabs()
	{
		// Clearing first makes counts cover only objects made after this setup.
		Spawned.all.Clear();
		foreach (string hull in new[] { "Duzzy", "Wasp" })
		{
			// Each hull gets the Player tag, a collider, audio and a forcefield. Under Body it
			// gets weapon mounts at x -1 and +1, plus a disabled chase camera under Cams and a
			// trail wired into TrailControl.
			GameObject ship = Prefab("Parts/Hulls/" + hull);
			ship.tag = "Player";
			ship.AddComponent<SphereCollider>();
			ship.AddComponent<AudioSource>();
			ship.AddComponent<Forcefield>();
			GameObject body = Child(ship, "Body");
			Child(body, "WeaponLeft").transform.localPosition = new Vector3(-1, 0, 0);
			Child(body, "WeaponRight").transform.localPosition = new Vector3(1, 0, 0);
			GameObject chase = Child(Child(ship, "Cams"), "Chase");
			chase.AddComponent<Camera>();
			chase.SetActive(false);
			GameObject trail = Child(ship, "Trail");
			trail.AddComponent<TrailRenderer>();
			ship.AddComponent<TrailControl>().trails = new[] { trail };
		}
		// Six weapon prefabs, each with an Emitter child and a particle controller.
		foreach (string weapon in new[] { "PulseLeft", "PulseRight", "LaserLeft", "LaserRight", "ChargerLeft", "ChargerRight" })
		{
			GameObject gun = Prefab("Parts/Weapons/" + weapon);
			Child(gun, "Emitter");
			gun.AddComponent<WeaponParticleController>();
		}
		GameObject camera = Prefab("Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<NoiseEffect>();
		camera.AddComponent<glareFxClassic>();
		GameObject pickup = Prefab("Spawn");
		pickup.AddComponent<PickupSpawner>();
		pickup.AddComponent<SphereCollider>().isTrigger = true;
		pickup.AddComponent<MeshRenderer>();
		// Bullet, Charge, Missile and Explosion carry Spawned so their instances can be counted;
		// Beam and TestCharge do not.
		foreach (string shot in new[] { "Weapons/Bullet", "Weapons/Charge" })
		{
			GameObject projectile = Prefab(shot);
			projectile.AddComponent<AudioSource>();
			projectile.AddComponent<Rigidbody>();
			projectile.AddComponent<ProjectileManager>();
			projectile.AddComponent<Spawned>();
		}
		GameObject beam = Prefab("Weapons/Beam");
		beam.AddComponent<AudioSource>();
		beam.AddComponent<LineRenderer>();
		GameObject missile = Prefab("Weapons/Missile");
		missile.AddComponent<AudioSource>();
		missile.AddComponent<Rigidbody>();
		missile.AddComponent<MissileController>();
		missile.AddComponent<ProjectileManager>();
		missile.AddComponent<Spawned>();
		Prefab("Weapons/TestCharge").AddComponent<AudioSource>();
		GameObject explosion = Prefab("Explosion");
		explosion.AddComponent<AudioSource>();
		explosion.AddComponent<Spawned>();
	}

	// The level's objects, as the engine loads them with the level.
	public static void AddLevel()
	{
		GameObject level = new GameObject("Level");
		Child(level, "Overview").AddComponent<Camera>();
		Child(level, "Gallery").AddComponent<Camera>();
		level.AddComponent<LevelCameras>();
		GameObject spawn = new GameObject("Spawn");
		// Three children all named PlayerSpawn, at x 0, 100 and 200 with z 50, plus one ItemSpawn
		// at height 20.
		for (int i = 0; i < 3; i++) Child(spawn, "PlayerSpawn").transform.position = new Vector3(100 * i, 0, 50);
		Child(spawn, "ItemSpawn").transform.position = new Vector3(0, 20, 0);
	}
}
