/*
 * A loot box of a given type, with an unlocked flag and the item stacks it holds.
 */
namespace WelteVia
{
	public class BoxItemModel
	{
		public string type;
		public bool unlocked;
		public StackItemModel[] items;
		
		
		public override string ToString ()
		{
			// The items array is formatted through Model.ToString.
			return string.Format ("[BoxItemModel: type={0}, unlocked={1}, items={2}]", type, unlocked, Model.ToString(items));
		}
	}
}
