/*
 * Serializes an ItemWeaponModel to a BitStream and reads it back, checked by an NUnit round-trip
 * test. The shared item section goes first through ItemModelSerializerDB, then a weapon version
 * byte. The weapon fields follow: a prefab name, maxBoosters, four more strings, six float stats
 * as doubles, clipSize as a 32-bit integer, and clipReloadTime as a double. The deserializer reads
 * the shared part, checks the weapon version, and reads the fields in the same order, so the two
 * lists must change together.
 */
using System;
using UnityEngine;
using NUnit.Framework;
using uGameDB;

namespace WelteVia {
	[TestFixture()]
	public class ItemWeaponModelSerializerDB {
		/// <summary>
		/// Version of the weapon section; any value other than 1 throws on reading.
		/// </summary>
		private const byte V = 1;
		
		public ItemWeaponModelSerializerDB () { }

		private static string Name = "Name";
		private static string Description = "Description";
		private static string Type = "Type";
		private static string Quality = "Quality";
		private static string IconReferance = "IconReferance";
		private static int Value = 100;
		
		/// <summary>
		/// Sample weapon values that DataTest writes and expects to read back unchanged.
		/// </summary>
		private static string PrefabName = "PrefabName";
		private static byte MaxBoosters = 3;
		private static string WeaponType = "WeaponType";
		private static string ProjectilePrefabName = "ProjectilePrefabName";
		private static string FlarePrefabName = "FlarePrefabName";
		private static string HitPrefabPrefabName = "HitPrefabPrefabName";
		private static float PowerConsumption = 10;
		private static float Damage = 1.5f;
		private static float Accuracy = 2.5f;
		private static float FireRate = 10;
		private static float Velocity = 1.5f;
		private static float MaxCharge = 2.5f;
		private static int ClipSize = 10;
		private static float ClipReloadTime = 2.5f;

		/// <summary>
		/// The cast throws if instance is not an ItemWeaponModel. The four name strings go through
		/// WriteStringSafe like prefabName. clipSize sits between maxCharge and clipReloadTime as a
		/// 32-bit integer, not a double.
		/// </summary>
		public static void BitStreamSerializer(BitStream stream, System.Object instance, params object[] args) {
			ItemWeaponModel model = (ItemWeaponModel)instance;
			ItemModelSerializerDB.BitStreamSerializer(stream, model);
			stream.WriteByte(V);
			SerializerDB.WriteStringSafe(stream, model.prefabName);
			stream.WriteByte(model.maxBoosters);
			SerializerDB.WriteStringSafe(stream, model.weaponType);
			SerializerDB.WriteStringSafe(stream, model.projectilePrefabName);
			SerializerDB.WriteStringSafe(stream, model.flarePrefabName);
			SerializerDB.WriteStringSafe(stream, model.hitPrefabPrefabName);
			stream.WriteDouble(model.powerConsumption);
			stream.WriteDouble(model.damage);
			stream.WriteDouble(model.accuracy);
			stream.WriteDouble(model.fireRate);
			stream.WriteDouble(model.velocity);
			stream.WriteDouble(model.maxCharge);
			stream.WriteInt32(model.clipSize);
			stream.WriteDouble(model.clipReloadTime);
		}

		/// <summary>
		/// Reads the shared section first, then the weapon version byte, and throws a
		/// UnityException for any version other than 1.
		/// </summary>
		public static System.Object BitStreamDeserializer(BitStream stream, params object[] args) {
			ItemWeaponModel model = new ItemWeaponModel();
			ItemModelSerializerDB.BitStreamDeserializer(model, stream);
			byte version = stream.ReadByte();
			
			if (version == 1) {
				return BitStreamDeserializer1(model, stream);
			}
			
			throw new UnityException("Unknown version " + version);
		}

		/// <summary>
		/// Mirrors the serializer field by field. Reading clipSize as a double, or moving it, would
		/// misalign clipReloadTime, because its bytes would be taken from the wrong position. The
		/// float stats are narrowed from double back to float.
		/// </summary>
		private static ItemWeaponModel BitStreamDeserializer1(ItemWeaponModel model, BitStream stream) {
			model.prefabName = SerializerDB.ReadStringSafe(stream);
			model.maxBoosters = stream.Read<byte>();
			model.weaponType = SerializerDB.ReadStringSafe(stream);
			model.projectilePrefabName = SerializerDB.ReadStringSafe(stream);
			model.flarePrefabName = SerializerDB.ReadStringSafe(stream);
			model.hitPrefabPrefabName = SerializerDB.ReadStringSafe(stream);
			model.powerConsumption = (float)stream.Read<double>();
			model.damage = (float)stream.Read<double>();
			model.accuracy = (float)stream.Read<double>();
			model.fireRate = (float)stream.Read<double>();
			model.velocity = (float)stream.Read<double>();
			model.maxCharge = (float)stream.Read<double>();
			model.clipSize = stream.ReadInt32();
			model.clipReloadTime = (float)stream.Read<double>();
			return model;
		}

		/// <summary>
		/// Sets every base and weapon field, serializes, builds a second stream over the first
		/// stream's _data, deserializes, and compares all fields plus ToString.
		/// </summary>
		[Test()]
		public static void DataTest() {
			ItemWeaponModel model = new ItemWeaponModel();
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
			model.weaponType = WeaponType;
			model.projectilePrefabName = ProjectilePrefabName;
			model.flarePrefabName = FlarePrefabName;
			model.hitPrefabPrefabName = HitPrefabPrefabName;
			model.powerConsumption = PowerConsumption;
			model.damage = Damage;
			model.accuracy = Accuracy;
			model.fireRate = FireRate;
			model.velocity = Velocity;
			model.maxCharge = MaxCharge;
			model.clipSize = ClipSize;
			model.clipReloadTime = ClipReloadTime;

			BitStream stream = new BitStream(true);
			BitStreamSerializer(stream, model);
			
			BitStream stream2 = new BitStream (stream._data, true);
			ItemWeaponModel model2 = (ItemWeaponModel)BitStreamDeserializer(stream2);
			
			Assert.AreEqual (model2.name, model.name);
			Assert.AreEqual (model2.description, model.description);
			Assert.AreEqual (model2.type, model.type);
			Assert.AreEqual (model2.quality, model.quality);
			Assert.AreEqual (model2.iconReferance, model.iconReferance);
			Assert.AreEqual (model2.value, model.value);

			Assert.AreEqual (model2.name, model.name);
			Assert.AreEqual (model2.maxStack, model.maxStack);

			// These asserts follow a different order from the stream layout; the order of the
			// checks does not matter because each compares a finished field.
			Assert.AreEqual (model2.prefabName, model.prefabName);
			Assert.AreEqual (model2.flarePrefabName, model.flarePrefabName);
			Assert.AreEqual (model2.hitPrefabPrefabName, model.hitPrefabPrefabName);
			Assert.AreEqual (model2.maxBoosters, model.maxBoosters);
			Assert.AreEqual (model2.weaponType, model.weaponType);
			Assert.AreEqual (model2.projectilePrefabName, model.projectilePrefabName);
			Assert.AreEqual (model2.powerConsumption, model.powerConsumption);
			Assert.AreEqual (model2.damage, model.damage);
			Assert.AreEqual (model2.accuracy, model.accuracy);
			Assert.AreEqual (model2.fireRate, model.fireRate);
			Assert.AreEqual (model2.velocity, model.velocity);
			Assert.AreEqual (model2.maxCharge, model.maxCharge);
			Assert.AreEqual (model2.clipSize, model.clipSize);
			Assert.AreEqual (model2.clipReloadTime, model.clipReloadTime);
			Assert.AreEqual (model2.ToString (), model.ToString ());
		}
	}
	
}
