/*
 * Serializes an ItemPaintModel to a BitStream as the shared item section, then a paint version
 * byte, then the prefab name, and reads it back in that order. An NUnit test checks the round
 * trip.
 */
using System;
using UnityEngine;
using NUnit.Framework;
using uGameDB;


namespace WelteVia {
	[TestFixture()]
	public class ItemPaintModelSerializerDB {
		/// <summary>
		/// Version of the paint section; only 1 is understood on reading.
		/// </summary>
		private const byte V = 1;
		public ItemPaintModelSerializerDB () { }

		private static string Name = "Name";
		private static string Description = "Description";
		private static string Type = "Type";
		private static string Quality = "Quality";
		private static string IconReferance = "IconReferance";
		private static int Value = 100;

		private static string PrefabName = "PrefabName";

		/// <summary>
		/// Casts instance to ItemPaintModel, writes the shared fields through
		/// ItemModelSerializerDB, then this version byte and prefabName.
		/// </summary>
		public static void BitStreamSerializer(BitStream stream, System.Object instance, params object[] args) {
			ItemPaintModel model = (ItemPaintModel)instance;
			ItemModelSerializerDB.BitStreamSerializer(stream, model);
			stream.WriteByte(V);
			SerializerDB.WriteStringSafe(stream, model.prefabName);
		}

		/// <summary>
		/// An unknown paint version throws a UnityException after the shared section has already
		/// been read from the stream.
		/// </summary>
		public static System.Object BitStreamDeserializer(BitStream stream, params object[] args) {
			ItemPaintModel model = new ItemPaintModel();
			ItemModelSerializerDB.BitStreamDeserializer(model, stream);
			byte version = stream.ReadByte();
			
			if (version == 1) {
				return BitStreamDeserializer1(model, stream);
			}
			
			throw new UnityException("Unknown version " + version);
		}

		private static ItemPaintModel BitStreamDeserializer1(ItemPaintModel model, BitStream stream) {
			model.prefabName = SerializerDB.ReadStringSafe(stream);
			return model;
		}

		/// <summary>
		/// Sets only prefabName, so the base fields travel at whatever values a new ItemPaintModel
		/// starts with, and the asserts compare them with those same values.
		/// </summary>
		[Test()]
		public static void DataTest() {
			ItemPaintModel model = new ItemPaintModel();
			model.prefabName = PrefabName;

			BitStream stream = new BitStream(true);
			BitStreamSerializer(stream, model);
			
			BitStream stream2 = new BitStream (stream._data, true);
			ItemPaintModel model2 = (ItemPaintModel)BitStreamDeserializer(stream2);
			
			Assert.AreEqual (model2.name, model.name);
			Assert.AreEqual (model2.description, model.description);
			Assert.AreEqual (model2.type, model.type);
			Assert.AreEqual (model2.quality, model.quality);
			Assert.AreEqual (model2.iconReferance, model.iconReferance);
			Assert.AreEqual (model2.value, model.value);
			
			Assert.AreEqual (model2.name, model.name);
			Assert.AreEqual (model2.maxStack, model.maxStack);
			Assert.AreEqual (model2.prefabName, model.prefabName);
			Assert.AreEqual (model2.ToString(), model.ToString());
		}
	}
}
