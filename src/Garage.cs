using UnityEngine;
using uLobby;

public class Garage : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
}
