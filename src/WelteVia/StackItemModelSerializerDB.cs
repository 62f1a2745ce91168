/*
 * Stores a StackItemModel as a version byte, its item name and its Int32 quantity, reads them back
 * after a version check, and tests the round trip with NUnit.
 */
using NUnit.Framework;
using uGameDB;
using UnityEngine;

namespace WelteVia
{
	[TestFixture]
	public class StackItemModelSerializerDB
	{
 		const byte V = 1;
		
		//------------------------------------------------------------------------------
		//
		// BitStreamSerializer
		//
		//------------------------------------------------------------------------------

		public static void BitStreamSerializer(BitStream stream, object instance, params object[] args)
		{
			var data = (StackItemModel)instance;

			stream.WriteByte(V);
			// itemName is written with the plain stream writer, without the presence flag the
			// SerializerDB helpers add, so the reader takes the string directly.
			stream.WriteString(data.itemName);
			stream.WriteInt32(data.qty);
		}


		//------------------------------------------------------------------------------
		//
		// BitStreamDeserializer
		//
		//------------------------------------------------------------------------------

		public static object BitStreamDeserializer(BitStream stream, params object[] args)
		{
			byte version = stream.ReadByte();
			switch (version)
			{
				case V:
					return BitStreamDeserializer1(stream);
			}
			// Unknown version bytes throw here, so a record from a newer layout is never partly
			// read.
			throw new UnityException("Unknown version " + version);
		}
		
		static StackItemModel BitStreamDeserializer1(BitStream stream)
		{
			// Read<string>() and Read<int>() consume the values WriteString and WriteInt32
			// produced, in the same order.
			return new StackItemModel {
				itemName = stream.Read<string>(),
				qty = stream.Read<int>()
			};
		}


		//------------------------------------------------------------------------------
		//
		// Test
		//
		//------------------------------------------------------------------------------

		[Test]
		public static void DataTest()
		{
			var item = new StackItemModel();
			item.itemName = "ItemName";
			item.qty = 5;
			
			var stream0 = new BitStream(true);
			BitStreamSerializer(stream0, item, null);

			var stream1 = new BitStream(stream0._data, true);
			var item0 = (StackItemModel)BitStreamDeserializer(stream1, null);

			Assert.AreEqual(item0.itemName, item.itemName);
			Assert.AreEqual(item0.qty, item.qty);
			
			Assert.AreEqual(item0.ToString(), item.ToString());
		}
	}
}
