/*
 * Places one decal on a ship, recording which decal it is and its position, rotation and scale as
 * Unity vectors.
 */
using UnityEngine;

namespace WelteVia
{
	public class DecalPlacementModel
	{
		public string decal;
		public Vector3 position;
		/// <summary>
		/// Rotation is stored as a Vector3, not a Quaternion.
		/// </summary>
		public Vector3 rotation;
		public Vector3 scale;
		
		public override string ToString ()
		{
			return string.Format ("[DecalPlacementModel: decal={0}, position={1}, rotation={2}, scale={3}]", decal, position, rotation, scale);
		}
	}
}
