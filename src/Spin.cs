/*
 * Spins the object from its starting rotation by spinPerSecond degrees times the shared uLink
 * network time. Peers computing from the same clock get the same angle.
 */
using UnityEngine;

public class Spin : MonoBehaviour 
{
	private Vector3 originalRotation;
	public Vector3 spinPerSecond = Vector3.zero;
	
	public void Start()
	{
		this.originalRotation = this.transform.localRotation.eulerAngles;
	}
	
	public void Update()
	{
		this.transform.localRotation = Quaternion.Euler((this.spinPerSecond * (float) uLink.Network.time) + this.originalRotation);
	}
	
	void uLink_OnSerializeNetworkView(uLink.BitStream stream, uLink.NetworkMessageInfo info)
	{
		if (stream.isWriting)
		{
			// Sends the world rotation as Euler angles, and the receiving side applies it
			// directly.
			stream.WriteVector3(this.transform.rotation.eulerAngles);
		}
		else
		{
			this.transform.rotation = Quaternion.Euler(stream.ReadVector3());
		}
	}
}
