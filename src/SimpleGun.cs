/*
 * On each left click, casts a ray up to 500 units from the main camera through the cursor and
 * looks for a Forcefield component on the object hit.
 */
using UnityEngine;
public class SimpleGun : MonoBehaviour 
{
	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast( ray, out hit, 500)) 
			{
				Forcefield forcefield = hit.transform.gameObject.GetComponent<Forcefield>();
				if(forcefield != null)
				{
				}
			}
		}
	}
}
