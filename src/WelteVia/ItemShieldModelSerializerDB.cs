/*
 * Serializes an ItemShieldModel to a BitStream and reads it back, checked by an NUnit round-trip
 * test. The shared item fields go first through ItemModelSerializerDB, followed by a shield
 * version byte. After that come maxBoosters as a byte and five float stats written as doubles.
 * Reading mirrors that order, and the shield version decides which reader runs.
 */
using System;
using UnityEngine;
using NUnit.Framework;
using uGameDB;

namespace WelteVia {
	[TestFixture()]
	public class ItemShieldModelSerializerDB {
		/// <summary>
		/// Version of the shield section; only 1 is accepted when reading.
		/// </summary>
		private const byte V = 1;
		
		public ItemShieldModelSerializerDB () { }

		private static string Name = "Name";
		private static string Description = "Description";
		private static string Type = "Type";
		private static string Quality = "Quality";
		private static string IconReferance = "IconReferance";
		private static int Value = 100;
		
		private static byte MaxBoosters = 3;
		private static float Mass = 10;
		private static float Capacity = 100;
		private static float Charge = 5;
		private static float FullChargePowerCost = .95f;
		private static float Delay = 2.5f;

		/// <summary>
		/// Writes mass, capacity, charge, fullChargePowerCost and delay as doubles in that order;
		/// the reader must keep the same sequence.
		/// </summary>
		public static void BitStreamSerializer(BitStream stream, System.Object instance, params object[] args) {
			ItemShieldModel model = (ItemShieldModel)instance;
			ItemModelSerializerDB.BitStreamSerializer(stream, model);
			stream.WriteByte(V);
			stream.WriteByte(model.maxBoosters);
			stream.WriteDouble(model.mass);
			stream.WriteDouble(model.capacity);
			stream.WriteDouble(model.charge);
			stream.WriteDouble(model.fullChargePowerCost);
			stream.WriteDouble(model.delay);
		}

		/// <summary>
		/// Creates the model, lets ItemModelSerializerDB fill the shared fields, then reads the
		/// shield version byte and dispatches on it.
		/// </summary>
		public static System.Object BitStreamDeserializer(BitStream stream, params object[] args) {
			ItemShieldModel model = new ItemShieldModel();
			ItemModelSerializerDB.BitStreamDeserializer(model, stream);
			byte version = stream.ReadByte();
			
			if (version == 1) {
				return BitStreamDeserializer1(model, stream);
			}
			
			throw new UnityException("Unknown version " + version);
		}

		/// <summary>
		/// Uses ReadByte and ReadDouble rather than the generic Read form, in the serializer's
		/// order. Each double is cast back to float.
		/// </summary>
		private static ItemShieldModel BitStreamDeserializer1(ItemShieldModel model, BitStream stream) {
			model.maxBoosters = stream.ReadByte();
			model.mass = (float)stream.ReadDouble();
			model.capacity = (float)stream.ReadDouble();
			model.charge = (float)stream.ReadDouble();
			model.fullChargePowerCost = (float)stream.ReadDouble();
			model.delay = (float)stream.ReadDouble();
			return model;
		}

		/// <summary>
		/// Fills every base and shield field, round-trips them through two streams, and compares
		/// each one.
		/// </summary>
		[Test()]
		public static void DataTest() {
			ItemShieldModel model = new ItemShieldModel();
			model.name = Name;
			model.description = Description;
			model.type = Type;
			model.quality = Quality;
			model.iconReferance = IconReferance;
			model.value = Value;

			model.name = Name;
			model.maxStack = 1;
			
			model.maxBoosters = MaxBoosters;
			model.mass = Mass;
			model.capacity = Capacity;
			model.charge = Charge;
			// 0.95f has no exact binary form, but widening it to double and narrowing back returns
			// the same float, so the equality assert still holds.
			model.fullChargePowerCost = FullChargePowerCost;
			model.delay = Delay;

			BitStream stream = new BitStream(true);
			BitStreamSerializer(stream, model);
			
			BitStream stream2 = new BitStream (stream._data, true);
			ItemShieldModel model2 = (ItemShieldModel)BitStreamDeserializer(stream2);
			
			Assert.AreEqual (model2.name, model.name);
			Assert.AreEqual (model2.description, model.description);
			Assert.AreEqual (model2.type, model.type);
			Assert.AreEqual (model2.quality, model.quality);
			Assert.AreEqual (model2.iconReferance, model.iconReferance);
			Assert.AreEqual (model2.value, model.value);
			
			Assert.AreEqual (model2.name, model.name);
			Assert.AreEqual (model2.maxStack, model.maxStack);

			Assert.AreEqual (model2.maxBoosters, model.maxBoosters);
			Assert.AreEqual (model2.mass, model.mass);
			Assert.AreEqual (model2.capacity, model.capacity);
			Assert.AreEqual (model2.charge, model.charge);
			Assert.AreEqual (model2.fullChargePowerCost, model.fullChargePowerCost);
			Assert.AreEqual (model2.delay, model.delay);
			Assert.AreEqual (model2.ToString (), model.ToString ());
		}
	}
}
