/*
 * Converts an ItemWeaponModel to and from a uLink.BitStream and checks the round trip with an
 * NUnit test. The writer first hands the model to ItemModelSerializerNET for the shared item
 * fields, then writes a version byte and the weapon fields. The reader mirrors that order, reads
 * the version and dispatches to the matching per-version reader. The stream carries no field
 * names, so both sides must keep the same field order.
 */
using System;
using NUnit.Framework;
using UnityEngine;

using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Object = System.Object;

namespace WelteVia
{
  [TestFixture]
public class ItemWeaponModelSerializerNET
{
  /// <summary>
  /// Layout version, written after the base item fields. A changed weapon layout needs a new value
  /// here and a matching reader, or streams in the old layout will be misread.
  /// </summary>
  const byte V = 1;

	/// <summary>
	/// The instance must be an ItemWeaponModel, or the cast throws InvalidCastException. Base
	/// fields go out first, so the version byte sits mid-stream rather than at its start.
	/// </summary>
	public static void BitStreamSerializer(uLink.BitStream stream, Object instance, params object[] args)
	{
    ItemWeaponModel model = (ItemWeaponModel) instance;
    ItemModelSerializerNET.BitStreamSerializer(stream, model);

    stream.WriteByte(V);
    SerializerNET.WriteStringSafe(stream, model.prefabName);
    stream.WriteByte(model.maxBoosters);
    SerializerNET.WriteStringSafe(stream, model.weaponType);
    SerializerNET.WriteStringSafe(stream, model.projectilePrefabName);
    SerializerNET.WriteStringSafe(stream, model.flarePrefabName);
    SerializerNET.WriteStringSafe(stream, model.hitPrefabPrefabName);
    // Numeric stats go out as 8-byte doubles and BitStreamDeserializer1 narrows them back to
    // float, so a value such as 2.5f returns exactly.
    stream.WriteDouble(model.powerConsumption);
    stream.WriteDouble(model.damage);
    stream.WriteDouble(model.accuracy);
    stream.WriteDouble(model.fireRate);
    stream.WriteDouble(model.velocity);
    stream.WriteDouble(model.maxCharge);
    stream.WriteInt32(model.clipSize);
    stream.WriteDouble(model.clipReloadTime);
	}

	public static object BitStreamDeserializer(uLink.BitStream stream, params object[] args)
	{
    var model = new ItemWeaponModel();
    // Base fields are read before the version byte, matching the writer. If the version is then
    // rejected, those bytes are already consumed.
    ItemModelSerializerNET.BitStreamDeserializer(model, stream);

    byte ver = stream.ReadByte();
    if (ver == V)
      return BitStreamDeserializer1(model, stream);

    // Any other version, such as 2, stops here instead of reading fields in the wrong layout.
    throw new UnityException("Unknown version " + ver);
	}


	/// <summary>
	/// Reads the version-1 weapon block in the exact order BitStreamSerializer wrote it. Swapping
	/// any two lines would shift every later value.
	/// </summary>
	private static ItemWeaponModel BitStreamDeserializer1(ItemWeaponModel model, uLink.BitStream stream)
	{
    model.prefabName = SerializerNET.ReadStringSafe(stream);
    model.maxBoosters = stream.ReadByte();
    model.weaponType = SerializerNET.ReadStringSafe(stream);
    model.projectilePrefabName = SerializerNET.ReadStringSafe(stream);
    model.flarePrefabName = SerializerNET.ReadStringSafe(stream);
    model.hitPrefabPrefabName = SerializerNET.ReadStringSafe(stream);
    model.powerConsumption = (float) stream.ReadDouble();
    model.damage = (float) stream.ReadDouble();
    model.accuracy = (float) stream.ReadDouble();
    model.fireRate = (float) stream.ReadDouble();
    model.velocity = (float) stream.ReadDouble();
    model.maxCharge = (float) stream.ReadDouble();
    model.clipSize = stream.ReadInt32();
    model.clipReloadTime = (float) stream.ReadDouble();
		return model;
	}


  /// <summary>
  /// Fills every base and weapon field and serializes into one stream. It then reads the bytes back
  /// through a second stream built on its _data buffer and compares the results field by field.
  /// </summary>
  [Test]
  public static void DataTest()
  {
    var expected1 = new ItemWeaponModel();
    expected1.name = "Name";
    expected1.description = "Description";
    expected1.type = "Type";
    expected1.quality = "Quality";
    expected1.iconReferance = "IconReferance";
    expected1.value = 100;
    expected1.name = "Name";
    expected1.maxStack = 1;
    expected1.prefabName = "PrefabName";
    expected1.maxBoosters = 3;
    expected1.weaponType = "WeaponType";
    expected1.projectilePrefabName = "ProjectilePrefabName";
    expected1.flarePrefabName = "FlarePrefabName";
    expected1.hitPrefabPrefabName = "HitPrefabPrefabName";
    expected1.powerConsumption = 10f;
    expected1.damage = 1.5f;
    expected1.accuracy = 2.5f;
    expected1.fireRate = 10f;
    expected1.velocity = 1.5f;
    expected1.maxCharge = 2.5f;
    expected1.clipSize = 10;
    expected1.clipReloadTime = 2.5f;

    var s = new uLink.BitStream(true);
    BitStreamSerializer(s, expected1);

    var d = new uLink.BitStream(s._data, true);
    var actual1 = (ItemWeaponModel) BitStreamDeserializer(d);

    Assert.AreEqual(actual1.name, expected1.name);
    Assert.AreEqual(actual1.description, expected1.description);
    Assert.AreEqual(actual1.type, expected1.type);
    Assert.AreEqual(actual1.quality, expected1.quality);
    Assert.AreEqual(actual1.iconReferance, expected1.iconReferance);
    Assert.AreEqual(actual1.value, expected1.value);

    Assert.AreEqual(actual1.name, expected1.name);
    Assert.AreEqual(actual1.maxStack, expected1.maxStack);
    Assert.AreEqual(actual1.prefabName, expected1.prefabName);
    Assert.AreEqual(actual1.flarePrefabName, expected1.flarePrefabName);
    Assert.AreEqual(actual1.hitPrefabPrefabName, expected1.hitPrefabPrefabName);
    Assert.AreEqual(actual1.maxBoosters, expected1.maxBoosters);
    Assert.AreEqual(actual1.weaponType, expected1.weaponType);
    Assert.AreEqual(actual1.projectilePrefabName, expected1.projectilePrefabName);
    Assert.AreEqual(actual1.powerConsumption, expected1.powerConsumption);
    Assert.AreEqual(actual1.damage, expected1.damage);
    Assert.AreEqual(actual1.accuracy, expected1.accuracy);
    Assert.AreEqual(actual1.fireRate, expected1.fireRate);
    Assert.AreEqual(actual1.velocity, expected1.velocity);
    Assert.AreEqual(actual1.maxCharge, expected1.maxCharge);
    Assert.AreEqual(actual1.clipSize, expected1.clipSize);
    Assert.AreEqual(actual1.clipReloadTime, expected1.clipReloadTime);

    // Also compares the ToString output, which covers whatever ToString includes beyond the
    // individual asserts.
    Assert.AreEqual(actual1.ToString(), expected1.ToString());
  }

}

}
