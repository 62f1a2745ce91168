/*
 * Item definition for a booster, extending the base item with a booster type string.
 */
using WelteVia;

namespace WelteVia
{
	public class ItemBoosterModel : ItemModel
	{
		public string boosterType;
		
		/// <summary>
		/// Debug text that gives every base field and then the booster type.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[ItemPaintModel: : name={0}, description={1}, type={2}, quality={3}, iconReferance={4}, value={5}, maxStack={6}, boosterType={7}]", name, description, type, quality, iconReferance, value, maxStack, boosterType);
		}
	}
}
