/*
 * Base item definition shared by every item kind: display text, type and quality strings, an icon
 * reference, a value and a stack limit.
 */
namespace WelteVia
{
	public class ItemModel
	{
		public string name;
		public string description;
		public string type;
		public string quality;
		public string iconReferance;
		public int value;
		/// <summary>
		/// Defaults to one, so an item does not stack unless this is set; as a byte, it is at most
		/// 255.
		/// </summary>
		public byte maxStack = 1;
		
		public override string ToString ()
		{
			return string.Format ("[ItemModel: name={0}, description={1}, type={2}, quality={3}, iconReferance={4}, value={5}, maxStack={6}]", name, description, type, quality, iconReferance, value, maxStack);
		}
	}
}
