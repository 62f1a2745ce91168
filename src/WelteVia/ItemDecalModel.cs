/*
 * Item definition for a decal, adding the name of the prefab that shows it.
 */
using UnityEngine;
using WelteVia;

namespace WelteVia
{
	public class ItemDecalModel : ItemModel
	{
		public string prefabName;
		
		
		/// <summary>
		/// Formats the base item fields and then the prefab name.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[ItemPaintModel: : name={0}, description={1}, type={2}, quality={3}, iconReferance={4}, value={5}, maxStack={6}, prefabName={7}]", name, description, type, quality, iconReferance, value, maxStack, prefabName);
		}
	}
}
