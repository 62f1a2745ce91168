/*
 * Serializes an ItemReactorModel to a BitStream and reads it back, checked by an NUnit round-trip
 * test. The shared item section comes first through ItemModelSerializerDB, then a reactor version
 * byte, then maxBoosters, mass, capacity and the powerGeneration float array. The deserializer
 * reads the shared part, checks the reactor version and reads the rest in the same order.
 */
using System;
using UnityEngine;
using NUnit.Framework;
using uGameDB;

namespace WelteVia {
	[TestFixture()]
	public class ItemReactorModelSerializerDB {
		/// <summary>
		/// Version of the reactor section; any other value read back throws.
		/// </summary>
		private const byte V = 1;
		
		public ItemReactorModelSerializerDB () { }

		private static string Name = "Name";
		private static string Description = "Description";
		private static string Type = "Type";
		private static string Quality = "Quality";
		private static string IconReferance = "IconReferance";
		private static int Value = 100;
		
		private static byte MaxBoosters = 3;
		private static float Mass = 10;
		private static float Capacity = 2.5f;
		/// <summary>
		/// Three-element sample array that exercises the float-array path.
		/// </summary>
		private static float[] PowerGeneration = new float[] { 1.1f, 1.2f, 1.3f };

		/// <summary>
		/// After the version byte: maxBoosters as one byte, mass and capacity widened to doubles,
		/// then powerGeneration through SerializerDB.WriteFloatsSafe.
		/// </summary>
		public static void BitStreamSerializer(BitStream stream, System.Object instance, params object[] args) {
			ItemReactorModel model = (ItemReactorModel)instance;
			ItemModelSerializerDB.BitStreamSerializer(stream, model);
			stream.WriteByte(V);
			stream.WriteByte(model.maxBoosters);
			stream.WriteDouble(model.mass);
			stream.WriteDouble(model.capacity);
			SerializerDB.WriteFloatsSafe(stream, model.powerGeneration);
		}

		/// <summary>
		/// The shared fields are read into the new model first, so the reactor version byte is
		/// found right after them.
		/// </summary>
		public static System.Object BitStreamDeserializer(BitStream stream, params object[] args) {
			ItemReactorModel model = new ItemReactorModel();
			ItemModelSerializerDB.BitStreamDeserializer(model, stream);
			byte version = stream.ReadByte();
			
			if (version == 1) {
				return BitStreamDeserializer1(model, stream);
			}
			
			throw new UnityException("Unknown version " + version);
		}
		
		/// <summary>
		/// ReadFloatsSafe is the counterpart of WriteFloatsSafe; mass and capacity are narrowed
		/// from double back to float, which returns the original values exactly.
		/// </summary>
		private static ItemReactorModel BitStreamDeserializer1(ItemReactorModel model, BitStream stream) {
			model.maxBoosters = stream.Read<byte>();
			model.mass = (float)stream.Read<double>();
			model.capacity = (float)stream.Read<double>();
			model.powerGeneration = SerializerDB.ReadFloatsSafe(stream);
			return model;
		}

		/// <summary>
		/// Fills base and reactor fields, serializes, then deserializes from a second stream built
		/// on the first stream's _data.
		/// </summary>
		[Test()]
		public static void DataTest() {
			ItemReactorModel model = new ItemReactorModel();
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
			model.powerGeneration = PowerGeneration;

			BitStream stream = new BitStream(true);
			BitStreamSerializer(stream, model);
			
			BitStream stream2 = new BitStream (stream._data, true);
			ItemReactorModel model2 = (ItemReactorModel)BitStreamDeserializer(stream2);
			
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
			// NUnit's AreEqual compares arrays element by element, so this checks all three power
			// values, 1.1f, 1.2f and 1.3f.
			Assert.AreEqual (model2.powerGeneration, model.powerGeneration);
			Assert.AreEqual (model2.ToString (), model.ToString ());
		}
	}
	
}
