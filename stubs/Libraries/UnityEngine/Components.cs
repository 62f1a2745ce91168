// Stand-in for UnityEngine's built-in components: cameras, audio, physics, renderers, particles and animation.
// Nothing is rendered or heard and physics finds nothing; a Rigidbody turns forces into velocity plainly.
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public int cullingMask = -1;
		public float fieldOfView = 60f, farClipPlane = 1000f;
		public Color backgroundColor;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;
		public static Camera main
		{
			get
			{
				GameObject g = Host.SceneObjects().FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy && o.GetComponent<Camera>() != null);
				return g != null ? g.GetComponent<Camera>() : null;
			}
		}
		public void CopyFrom(Camera other) { cullingMask = other.cullingMask; fieldOfView = other.fieldOfView; farClipPlane = other.farClipPlane; }
		public void Render() { }
		public bool RenderToCubemap(RenderTexture cubemap, int faceMask) { return true; }
		public float GetScreenWidth() { return Screen.width; }
		public float GetScreenHeight() { return Screen.height; }
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position, transform.forward); }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public bool isCubemap, isPowerOfTwo;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, playOnAwake = true, isPlaying;
		public void Play() { isPlaying = clip != null; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
		public void Stop() { isPlaying = false; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
		public void AddTorque(Vector3 torque) { angularVelocity += torque / mass * Time.fixedDeltaTime; }
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
	}

	public class SphereCollider : Collider { }
	public class BoxCollider : Collider { }

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Vector3 relativeVelocity;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	// Nothing in this stand-in has a shape, so no ray or sphere hits anything.
	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { hit = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit) { hit = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { hit = new RaycastHit(); return false; }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit) { hit = new RaycastHit(); return false; }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float distance) { hit = new RaycastHit(); return false; }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) { return new Collider[0]; }
		public static void IgnoreCollision(Collider a, Collider b) { }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public void SetColor(string propertyName, Color value) { if (propertyName == "_Color") color = value; }
		public void SetTexture(string propertyName, Texture value) { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		public Material[] materials = { new Material() };
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class TrailRenderer : Renderer
	{
		public float time = 1f;
	}

	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Animation : Behaviour
	{
		public bool isPlaying;
		public bool Play() { isPlaying = true; return true; }
	}
}
