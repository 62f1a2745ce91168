/*
 * Engine item definition that holds mass, thrust and impulse arrays, a booster slot count and
 * boost settings on top of the base item fields.
 */
using WelteVia;

namespace WelteVia
{
	public class ItemEngineModel : ItemModel
	{
		/// <summary>
		/// Because this is a byte, the booster slot count is at most 255.
		/// </summary>
		public byte maxBoosters;
		public float mass;
		public float[] impulsePower;
		public float[] thrust;
		public string boostType;
		public float boost;
		public float boostPowerConsumption;
		public float boostTime;
		
		public override string ToString ()
		{
			// The two float arrays go through Model.ToString, and the scalar fields are formatted
			// directly.
			return string.Format ("[ItemEngineModel: name={0}, description={1}, type={2}, quality={3}, iconReferance={4}, value={5}, maxStack={6}, maxBoosters={7}, mass={8}, impulsePower={9}, thrust={10}, boostType={11}, boost={12}, boostPowerConsumption={13}, boostTime={14}]", name, description, type, quality, iconReferance, value, maxStack, maxBoosters, mass, Model.ToString(impulsePower), Model.ToString(thrust), boostType, boost, boostPowerConsumption, boostTime);
		}
	}
}
