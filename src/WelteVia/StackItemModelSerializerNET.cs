/*
 * Converts a StackItemModel to and from a BitStream as a version byte, the item name and the
 * quantity. The deserializer accepts only version 1 and throws for any other byte. DataTest writes
 * a sample item to a stream, reads it back and compares the fields and ToString.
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
public class StackItemModelSerializerNET
{
  const byte V = 1;

	public static void BitStreamSerializer(uLink.BitStream stream, Object instance, params object[] args)
  {
    var model = (StackItemModel) instance;

    stream.WriteByte(V);
    // The name is written with plain WriteString and no presence flag, unlike the Safe helpers in
    // SerializerNET. BitStreamDeserializer1 reads it with ReadString.
    stream.WriteString(model.itemName);
    stream.WriteInt32(model.qty);
	}

  public static object BitStreamDeserializer(uLink.BitStream stream, params object[] args)
  {
    byte ver = stream.ReadByte();
    if (ver == V)
      return BitStreamDeserializer1(stream);

    // Nothing after the version byte is read before the exception.
    throw new UnityException("Unknown version " + ver);
  }

  private static StackItemModel BitStreamDeserializer1(uLink.BitStream stream)
  {
    var model = new StackItemModel();
    model.itemName = stream.ReadString();
    model.qty = stream.ReadInt32();
    return model;
  }

  [Test]
  public static void DataTest()
  {
    var mine = new StackItemModel();
    mine.itemName = "ItemName";
    mine.qty = 5;

    var s = new uLink.BitStream(true);
    BitStreamSerializer(s, mine);

    var d = new uLink.BitStream(s._data, true);
    var other = (StackItemModel)BitStreamDeserializer(d);

    Assert.AreEqual(other.itemName, mine.itemName);
    Assert.AreEqual(other.qty, mine.qty);
    Assert.AreEqual(other.ToString(), mine.ToString());
  }
}

}
