/*
 * Hull item definition holding the ship prefab name, mass, hit points, per-axis turn speeds, a
 * booster slot count and a special script name.
 */
using WelteVia;

namespace WelteVia
{
	public class ItemHullModel : ItemModel
	{
		public string prefabName;
		/// <summary>
		/// Because this is a byte, the booster slot count is at most 255.
		/// </summary>
		public byte maxBoosters;
		public float mass;
		public float hitPoints;
		public float rollSpeed;
		public float pitchSpeed;
		public float yawSpeed;
		/// <summary>
		/// Kept only as a name string; nothing here resolves it to a component.
		/// </summary>
		public string specialScript;
		
		public override string ToString ()
		{
			return string.Format ("[ItemHullModel: name={0}, description={1}, type={2}, quality={3}, iconReferance={4}, value={5}, maxStack={6}, prefabName={7}, maxBoosters={8}, mass={9}, hitPoints={10}, rollSpeed={11}, pitchSpeed={12}, yawSpeed={13}, specialScript={14}]", name, description, type, quality, iconReferance, value, maxStack, prefabName, maxBoosters, mass, hitPoints, rollSpeed, pitchSpeed, yawSpeed, specialScript);
		}
	}
}
