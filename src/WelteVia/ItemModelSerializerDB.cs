/*
 * Writes and reads the fields shared by the item models (name, description, type, quality, icon
 * reference, value, stack limit) on a BitStream, with an NUnit round-trip test. The hull, paint,
 * reactor, shield and weapon serializers call these two methods first. As a result, this section
 * leads their stream and is directly followed by their own version byte.
 */
using System;
using UnityEngine;
using NUnit.Framework;
using uGameDB;

namespace WelteVia {
	[TestFixture()]
	public class ItemModelSerializerDB {
		/// <summary>
		/// Version byte written at the start of the shared section; BitStreamDeserializer accepts
		/// only 1.
		/// </summary>
		private const byte V = 1;
		
		public ItemModelSerializerDB () { }

		private static string Name = "Name";
		private static string Description = "Description";
		private static string Type = "Type";
		private static string Quality = "Quality";
		private static string IconReferance = "IconReferance";
		private static int Value = 100;

		/// <summary>
		/// Layout: the version byte, five strings through WriteStringSafe, value as a 32-bit
		/// integer, then maxStack as a single byte.
		/// </summary>
		public static void BitStreamSerializer(BitStream stream, ItemModel model) {
			stream.WriteByte(V);
			
			SerializerDB.WriteStringSafe(stream, model.name);
			SerializerDB.WriteStringSafe(stream, model.description);
			SerializerDB.WriteStringSafe(stream, model.type);
			SerializerDB.WriteStringSafe(stream, model.quality);
			SerializerDB.WriteStringSafe(stream, model.iconReferance);
			stream.WriteInt32(model.value);
			stream.WriteByte(model.maxStack);
		}

		/// <summary>
		/// Fills an existing model instead of creating one. Callers can then pass a subclass
		/// instance and go on reading their own fields from where this stops.
		/// </summary>
		public static void BitStreamDeserializer(ItemModel model, BitStream stream) {
			byte version = stream.ReadByte();
			
			if (version == 1) {
				BitStreamDeserializer1(model, stream);
				return;
			}
			
			// An unknown version throws after only the version byte has been consumed.
			throw new UnityException("Unknown version " + version);
		}

		/// <summary>
		/// Reads in exactly the order BitStreamSerializer wrote; swapping any two reads would shift
		/// every later field.
		/// </summary>
		private static void BitStreamDeserializer1(ItemModel model, BitStream stream) {
			model.name = SerializerDB.ReadStringSafe(stream);
			model.description = SerializerDB.ReadStringSafe(stream);
			model.type = SerializerDB.ReadStringSafe(stream);
			model.quality = SerializerDB.ReadStringSafe(stream);
			model.iconReferance = SerializerDB.ReadStringSafe(stream);
			model.value = stream.Read<int>();
			model.maxStack = stream.Read<byte>();
		}

		/// <summary>
		/// Round trip of the shared fields only, on a plain ItemModel, with ToString compared as a
		/// final check.
		/// </summary>
		[Test()]
		public static void DataTest() {
			ItemModel model = new ItemModel();
			model.name = Name;
			model.description = Description;
			model.type = Type;
			model.quality = Quality;
			model.iconReferance = IconReferance;
			model.value = Value;

			model.name = Name;
			model.maxStack = 1;

			BitStream stream = new BitStream(true);
			BitStreamSerializer(stream, model);
			
			BitStream stream2 = new BitStream (stream._data, true);
			ItemModel model2 = new ItemModel();
			BitStreamDeserializer(model2, stream2);
			
			Assert.AreEqual (model2.name, model.name);
			Assert.AreEqual (model2.description, model.description);
			Assert.AreEqual (model2.type, model.type);
			Assert.AreEqual (model2.quality, model.quality);
			Assert.AreEqual (model2.iconReferance, model.iconReferance);
			Assert.AreEqual (model2.value, model.value);
			
			Assert.AreEqual (model2.name, model.name);
			Assert.AreEqual (model2.maxStack, model.maxStack);
			Assert.AreEqual (model2.ToString(), model.ToString());
		}
	}
	
}
