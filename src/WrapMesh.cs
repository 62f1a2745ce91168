/*
 * Pulls a mesh's vertices inward onto whatever collider lies toward the origin, once at start. A
 * small sphere is cast from each vertex position toward the origin. On a hit, the vertex moves
 * inward by its distance to the hit point, and the changed positions are then written back to the
 * mesh.
 */
using UnityEngine;

/// <summary>
/// This script can be attached to meshes that you want to wrap around a sphere
/// </summary>
public class WrapMesh : MonoBehaviour {
	Vector3[] vs;
	
	// Use this for initialization
    void Start() {
		MeshFilter meshfilter = gameObject.GetComponent<MeshFilter>();
		
		//Create a new mesh (this is absolutely crucial so that we do not permanently deform your original mesh)
		Mesh tmesh = meshfilter.mesh;
		
		//Cache original vertex positions.
		//Super crucial as vertices will be wrapped from this data and not from the most recent altered verts
		vs = tmesh.vertices;
		// Example: a vertex at (0,0,10) whose cast hits 3 units away moves to (0,0,7). A vertex
		// whose cast misses stays where it is.
		for (int i = 0; i < vs.Length; i++) {
			//Create a ray pointing from the vertex towards the center of the spherical object
			Vector3 worldVertex = transform.TransformPoint(vs[i]);
			Ray ray = new Ray(worldVertex, transform.position - worldVertex);
			RaycastHit hit = new RaycastHit();
			
			//We set the ray origin at the vertex, and cast towards the center, and set the max distance
			//of our cast to mag of the vert (which just so happens to be how long the ray must travel to reach the other side)
			//We create a small sphere cast here.  The slightly larger size helps prevent the wrapped verts from dipping back behind the surface.
			if (Physics.SphereCast(ray, 0.05f, out hit, Vector3.Distance(worldVertex, transform.position))) {
				
				//The vert (which is de facto already on a ray going towards the spherical object's center) is moved to the point
				//of collision on the side of the sphere.  I do this because sometimes the collision point is some
				//distance away from the center of the sphere at the surface.  This is quality control method.
				vs[i] += - vs[i].normalized * (vs[i] - transform.InverseTransformPoint(hit.point)).magnitude;
			}
		}
		
		//Flush it back to the mesh...
		tmesh.vertices = vs;
		// Assigning the changed copy back to the filter makes it the mesh this object renders.
		meshfilter.mesh = tmesh;
    }
	
	// Update is called once per frame
	void Update () {
       
	}
}
