/*
 * Writes a BoxItemModel to a bit stream as a version byte, a null-safe type string, the unlocked
 * flag and a null-safe array of nested objects, and reads it back in that same order after
 * checking the version. The NUnit test round-trips one instance and compares its fields.
 */
using System;
using NUnit.Framework;
using uLink;
using UnityEngine;

namespace WelteVia
{
	[TestFixture]
	public class BoxItemModelSerializerNET
	{
 		const byte V = 1;
		
		//------------------------------------------------------------------------------
		//
		// BitStreamSerializer
		//
		//------------------------------------------------------------------------------

		public static void BitStreamSerializer(BitStream stream, object instance, params object[] args)
		{
			var data = (BoxItemModel)instance;

			stream.WriteByte(V);
			SerializerNET.WriteStringSafe(stream, data.type);
			// unlocked is written as a bare boolean with no presence flag, since a bool cannot be
			// null.
			stream.WriteBoolean(data.unlocked);
			SerializerNET.WriteObjectsSafe(stream, data.items);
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
			throw new UnityException("Unknown version " + version);
		}
		
		static BoxItemModel BitStreamDeserializer1(BitStream stream)
		{
			// items is read back as StackItemModel elements, so every element written into items
			// must be something that reads back as that type.
			return new BoxItemModel {
				type = SerializerNET.ReadStringSafe(stream),
				unlocked = stream.ReadBoolean(),
				items = SerializerNET.ReadObjectsSafe<StackItemModel>(stream)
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
			var item = new BoxItemModel();
			item.type = "Type";
			item.unlocked = true;
			
			var stream0 = new BitStream(true);
			BitStreamSerializer(stream0, item, null);

			var stream1 = new BitStream(stream0._data, true);
			var item0 = (BoxItemModel)BitStreamDeserializer(stream1, null);

			Assert.AreEqual(item0.type, item.type);
			Assert.AreEqual(item0.unlocked, item.unlocked);
			// items is left unset in this test, so the nested-object path is exercised only with
			// the model's starting value.
			Assert.AreEqual(item0.items, item.items);

			Assert.AreEqual(item0.ToString(), item.ToString());
		}
	}
}
