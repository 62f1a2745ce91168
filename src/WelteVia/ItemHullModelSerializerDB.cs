/*
 * Writes an ItemHullModel to a uGameDB BitStream and reads it back, and an NUnit test checks the
 * round trip. The serializer first hands the model to ItemModelSerializerDB for the shared item
 * fields, then writes its own version byte and the hull fields. The deserializer follows the same
 * order: it reads the shared part into a fresh model, reads the hull version byte, and dispatches
 * on it. The stream carries no field names, so both sides must list the fields in the same order
 * with the same encodings.
 */
using System;
using UnityEngine;
using NUnit.Framework;
using uGameDB;

namespace WelteVia {
	[TestFixture()]
	public class ItemHullModelSerializerDB {
		/// <summary>
		/// Version of the hull section only; the shared item section ahead of it carries its own
		/// version byte, written by ItemModelSerializerDB.
		/// </summary>
		private const byte V = 1;
		
		public ItemHullModelSerializerDB () { }

		/// <summary>
		/// Sample values that DataTest puts into a model and expects to get back after the round
		/// trip.
		/// </summary>
		private static string Name = "Name";
		private static string Description = "Description";
		private static string Type = "Type";
		private static string Quality = "Quality";
		private static string IconReferance = "IconReferance";
		private static int Value = 100;
		
		private static string PrefabName = "PrefabName";
		private static byte MaxBoosters = 3;
		private static float Mass = 10;
		private static float HitPoints = 100;
		private static float RollSpeed = 1.5f;
		private static float PitchSpeed = 2.5f;
		private static float YawSpeed = 3.5f;
		private static string SpecialScript = "TestSpeacial";

		/// <summary>
		/// The cast throws InvalidCastException if instance is not an ItemHullModel. Every float
		/// stat is widened and written as a double, while maxBoosters goes out as a single byte.
		/// </summary>
		public static void BitStreamSerializer(BitStream stream, System.Object instance, params object[] args) {
			ItemHullModel model = (ItemHullModel)instance;
			ItemModelSerializerDB.BitStreamSerializer(stream, model);
			stream.WriteByte(V);
			SerializerDB.WriteStringSafe(stream, model.prefabName);
			stream.WriteByte(model.maxBoosters);
			stream.WriteDouble(model.mass);
			stream.WriteDouble(model.hitPoints);
			stream.WriteDouble(model.rollSpeed);
			stream.WriteDouble(model.pitchSpeed);
			stream.WriteDouble(model.yawSpeed);
			stream.WriteString(model.specialScript);
		}

		/// <summary>
		/// Reads the shared item section before the hull version byte, because the serializer wrote
		/// them in that order. Any hull version other than 1 throws a UnityException.
		/// </summary>
		public static System.Object BitStreamDeserializer(BitStream stream, params object[] args) {
			ItemHullModel model = new ItemHullModel();
			ItemModelSerializerDB.BitStreamDeserializer(model, stream);
			byte version = stream.ReadByte();
			
			if (version == 1) {
				return BitStreamDeserializer1(model, stream);
			}
			
			throw new UnityException("Unknown version " + version);
		}

		/// <summary>
		/// Reads the version 1 hull layout in the serializer's order. Each double is narrowed back
		/// to float, which gives the exact original because it began as a float: 1.5f becomes 1.5
		/// and then 1.5f again.
		/// </summary>
		private static ItemHullModel BitStreamDeserializer1(ItemHullModel model, BitStream stream) {
			model.prefabName = SerializerDB.ReadStringSafe(stream);
			model.maxBoosters = stream.Read<byte>();
			model.mass = (float)stream.Read<double>();
			model.hitPoints = (float)stream.Read<double>();
			model.rollSpeed = (float)stream.Read<double>();
			model.pitchSpeed = (float)stream.Read<double>();
			model.yawSpeed = (float)stream.Read<double>();
			model.specialScript = stream.ReadString();
			return model;
		}

		/// <summary>
		/// Fills every base and hull field and serializes into one stream. It then builds a second
		/// stream over the first one's _data, deserializes from it, and compares each field and the
		/// ToString output.
		/// </summary>
		[Test()]
		public static void DataTest() {
			ItemHullModel model = new ItemHullModel();
			model.name = Name;
			model.description = Description;
			model.type = Type;
			model.quality = Quality;
			model.iconReferance = IconReferance;
			model.value = Value;

			model.name = Name;
			model.maxStack = 1;

			model.prefabName = PrefabName;
			model.maxBoosters = MaxBoosters;
			model.mass = Mass;
			model.hitPoints = HitPoints;
			model.rollSpeed = RollSpeed;
			model.pitchSpeed = PitchSpeed;
			model.yawSpeed = YawSpeed;
			model.specialScript = SpecialScript;

			BitStream stream = new BitStream(true);
			BitStreamSerializer(stream, model);
			
			BitStream stream2 = new BitStream (stream._data, true);
			ItemHullModel model2 = (ItemHullModel)BitStreamDeserializer(stream2);
			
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
			Assert.AreEqual (model2.hitPoints, model.hitPoints);
			Assert.AreEqual (model2.rollSpeed, model.rollSpeed);
			Assert.AreEqual (model2.pitchSpeed, model.pitchSpeed);
			Assert.AreEqual (model2.yawSpeed, model.yawSpeed);
			Assert.AreEqual (model2.specialScript, model.specialScript);
			Assert.AreEqual (model2.ToString (), model.ToString ());
		}
	}
}
