using UnityEngine;
using uLink;
using MonoBehaviour = UnityEngine.MonoBehaviour;

public class Heartbeat : MonoBehaviour
{
  float lastBeatRecieved;
  float lastBeat;
  float beatInterval = 5; // in seconds
  float missAllowence = 10; // in seconds

  public void Start () {
    lastBeatRecieved = Time.time + beatInterval;
  }

  void Update() {
		// If client, it'll send reply
		if (uLink.NetworkView.Get(this).isMine && Time.time > lastBeat + beatInterval) {
      lastBeat = Time.time;
			uLink.NetworkView.Get(this).RPC("Beat", uLink.RPCMode.Server);
		}
		// Checks to see if any client hasnt replied
		if (uLink.Network.isServer && Time.time > lastBeatRecieved + missAllowence) {
			uLink.Network.CloseConnection(uLink.NetworkView.Get(this).owner,true);
		}
	}
	
	[UnityEngine.RPC]
	void Beat () {
    lastBeatRecieved = Time.time;
	}
}
