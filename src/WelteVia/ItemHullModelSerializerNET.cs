/*
 * Converts an ItemHullModel to and from a uLink BitStream and verifies the round trip in an NUnit
 * test. After the shared item block and this type's version byte, it writes prefabName,
 * maxBoosters as a byte, five float values as doubles, and specialScript. The deserializer reads
 * the same sequence, casting each double back to float. Any change to one side must be mirrored on
 * the other, because fields are located only by their position in the stream.
 */
using NUnit.Framework;
using uLink;
using UnityEngine;

namespace WelteVia
{
    [TestFixture]
    public class ItemHullModelSerializerNET
    {
        #region Serializer

        const byte V = 1;

        #region BitStreamSerializer
        static public void BitStreamSerializer(BitStream stream, System.Object instance, params System.Object[] args)
        {
            var model = (ItemHullModel)instance;

            ItemModelSerializerNET.BitStreamSerializer(stream, model);

            stream.WriteByte(V);

            // prefabName goes through WriteStringSafe while specialScript at the end uses plain
            // WriteString; each must be read back with its matching call.
            SerializerNET.WriteStringSafe(stream, model.prefabName);
            // Stored as one byte, which caps maxBoosters at 255.
            stream.WriteByte(model.maxBoosters);
            // Five values follow as doubles in the order mass, hitPoints, rollSpeed, pitchSpeed,
            // yawSpeed, and the reader casts each back to float in that same order.
            stream.WriteDouble(model.mass);
            stream.WriteDouble(model.hitPoints);
            stream.WriteDouble(model.rollSpeed);
            stream.WriteDouble(model.pitchSpeed);
            stream.WriteDouble(model.yawSpeed);
            stream.WriteString(model.specialScript);
        }
        #endregion

        #region BitStreamDeserializer

        static public object BitStreamDeserializer(BitStream stream, params object[] args)
        {
            var model = new ItemHullModel();

            ItemModelSerializerNET.BitStreamDeserializer(model, stream);

            var version = stream.ReadByte();

            if (version == V) return BitStreamDeserializer1(model, stream);

            throw new UnityException("Unknown version " + version);
        }

        static ItemHullModel BitStreamDeserializer1(ItemHullModel model, BitStream stream)
        {
            model.prefabName = SerializerNET.ReadStringSafe(stream);
            model.maxBoosters = stream.ReadByte();
            model.mass  = (float)stream.ReadDouble();
            model.hitPoints = (float)stream.ReadDouble();
            model.rollSpeed = (float)stream.ReadDouble();
            model.pitchSpeed = (float)stream.ReadDouble();
            model.yawSpeed = (float)stream.ReadDouble();
            model.specialScript = stream.ReadString();

            return model;
        }
        #endregion

        #endregion

        #region Tests

        [Test]
        public static void DataTest()
        {
            var sm = new ItemHullModel();

            sm.name = "Name";
            sm.description = "Description";
            sm.type = "Type";
            sm.quality = "Quality";
            sm.iconReferance = "IconReferance";
            sm.value = 100;
            sm.name = "Name";
            sm.maxStack = 1;
            sm.prefabName = "PrefabName";
            sm.maxBoosters = 3;
            sm.mass = 10;
            sm.hitPoints = 100;
            // The speeds get distinct values of 1.5, 2.5 and 3.5, so swapping any two reads in the
            // deserializer would fail the asserts below.
            sm.rollSpeed = 1.5f;
            sm.pitchSpeed = 2.5f;
            sm.yawSpeed = 3.5f;
            sm.specialScript = "Test Speacial";

            var stream = new BitStream(true);
            BitStreamSerializer(stream, sm);

            var stream2 = new BitStream(stream._data, true);
            var dsm = (ItemHullModel)BitStreamDeserializer(stream2);

            Assert.AreEqual(dsm.name, sm.name);
            Assert.AreEqual(dsm.description, sm.description);
            Assert.AreEqual(dsm.type, sm.type);
            Assert.AreEqual(dsm.quality, sm.quality);
            Assert.AreEqual(dsm.iconReferance, sm.iconReferance);
            Assert.AreEqual(dsm.value, sm.value);
            Assert.AreEqual(dsm.name, sm.name);
            Assert.AreEqual(dsm.maxStack, sm.maxStack);
            Assert.AreEqual(dsm.maxBoosters, sm.maxBoosters);
            Assert.AreEqual(dsm.mass, sm.mass);
            Assert.AreEqual(dsm.hitPoints, sm.hitPoints);
            Assert.AreEqual(dsm.rollSpeed, sm.rollSpeed);
            Assert.AreEqual(dsm.pitchSpeed, sm.pitchSpeed);
            Assert.AreEqual(dsm.yawSpeed, sm.yawSpeed);
            Assert.AreEqual(dsm.specialScript, sm.specialScript);

            Assert.AreEqual(dsm.ToString(), sm.ToString());
        }
        #endregion
    }
}
