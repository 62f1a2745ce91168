/*
 * Holds an item name and a quantity for one stack of items, with a readable ToString for logging.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace WelteVia
{
	public class StackItemModel
	{

		public string itemName;
		public int qty;
		
		public StackItemModel ()
		{
		}


		public override string ToString ()
		{
			return string.Format ("[StackItemModel: itemName={0}, qty={1}]", itemName, qty);
		}

	}
}
