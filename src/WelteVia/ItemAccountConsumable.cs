/*
 * Item definition for an account consumable, adding a consumable type string to the shared item
 * fields.
 */
using WelteVia;

namespace WelteVia
{
	public class ItemAccountConsumable : ItemModel
	{
		public string consumableType;
		
		/// <summary>
		/// Debug text that lists the base fields and then the consumable type.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[ItemAccountConsumable: name={0}, description={1}, type={2}, quality={3}, iconReferance={4}, value={5}, maxStack={6}, consumableType={7}]", name, description, type, quality, iconReferance, value, maxStack, consumableType);
		}
	}
}
