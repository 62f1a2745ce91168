/*
 * Controls a ship's trail renderers: it keeps them on the ShipTrail layer, hides and restores them
 * through RPCs, and colours them per player. SetColor asks the server, which looks up the owner's
 * list entry by name and replies with SendColor only to the requesting player. SendColor tints the
 * trails and writes the colour back into the player list.
 */
using UnityEngine;

public class TrailControl : MonoBehaviour {

    public GameObject[] trails;

    float normalTime;

    public void SetColor()
    {

        uLinkNetworkView view = gameObject.GetComponent<uLinkNetworkView>();
        uLink.NetworkPlayer player = view.owner;
        string name = NetworkPlayersManager.instance.FindPlayerName(player);
        uLink.NetworkView.Get(this).RPC("GetColor", uLink.RPCMode.Server, uLink.Network.player, name);
    }

    // Update is called once per frame
    void Update () {

        if (trails != null)
        {
            for (int i = 0; i < trails.Length; i++)
            {
                if (trails[i].layer != LayerMask.NameToLayer("ShipTrail"))
                    trails[i].layer = LayerMask.NameToLayer("ShipTrail");
            }
        }

	}


    [RPC]
    void StopTrails()
    {
        for (int i = 0; i < trails.Length; i++)
        {
            // Only a positive time is saved, so calling StopTrails twice keeps the real trail
            // length instead of -1.
            if (trails[i].GetComponent<TrailRenderer>().time > 0)
            {
                normalTime = trails[i].GetComponent<TrailRenderer>().time;
            }

            trails[i].GetComponent<TrailRenderer>().time = -1;
        }
    }

    [RPC]
    void StartTrails()
    {
        for (int i = 0; i < trails.Length; i++)
        {
            // If StartTrails runs before any StopTrails, normalTime is still 0.
            trails[i].GetComponent<TrailRenderer>().time = normalTime;
        }
    }

    [RPC]
    void GetColor(uLink.NetworkPlayer player, string name)
    {

        // Only the server answers; on clients this does nothing.
        if (uLink.Network.isServer)
        {
            
            PlayerListEntry entry;
            NetworkPlayersManager.instance.networkPlayers.TryGetValue(name, out entry);
            if (entry != null)
            {
                Debug.Log(entry.name + " " + entry.color);
                Color c = entry.color;
                uLink.NetworkView.Get(this).RPC("SendColor", player, name, c);
            }
            else
            {
                Debug.LogError("Can not find trail color for " + name);
            }
        }
    }

     [RPC]
    void SendColor(string name,Color color)
    {
         Debug.Log("color "+color);
          for (int i = 0; i < trails.Length; i++)
            {
                Material mat = trails[i].GetComponent<TrailRenderer>().material;
                // The trail colour gets a fixed alpha of 0.2, while the emission uses the full
                // colour.
                mat.SetColor("_Color", new Color(color.r, color.g, color.b,0.2f));
                mat.SetColor("_Emission", color);
            }

          NetworkPlayersManager.instance.networkPlayers[name].color = color;
    }

    public void Disable()
    {
        for (int i = 0; i < trails.Length; i++)
        {
            // Unlike StopTrails, this deactivates the trail GameObjects themselves.
            trails[i].SetActive(false);
        }
    }
}
