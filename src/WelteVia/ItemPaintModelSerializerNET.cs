/*
 * Serializes an ItemPaintModel onto a uLink BitStream and back, with an NUnit round-trip test. The
 * base item block from ItemModelSerializerNET comes first, then this type's version byte and
 * prefabName. On read, a new ItemPaintModel gets its base fields filled in place, its version byte
 * is checked, and prefabName is read last. A version byte other than 1 at either level throws a
 * UnityException.
 */
using NUnit.Framework;
using uLink;
using UnityEngine;

namespace WelteVia
{
    [TestFixture]
    public class ItemPaintModelSerializerNET
    {
        #region Serializer

        /// <summary>
        /// Version byte for the paint-specific part, checked against the stream on every read.
        /// </summary>
        const byte V = 1;

        #region BitStreamSerializer
        static public void BitStreamSerializer(BitStream stream, System.Object instance, params System.Object[] args)
        {
            var model = (ItemPaintModel)instance;

            ItemModelSerializerNET.BitStreamSerializer(stream, model);

            stream.WriteByte(V);

            SerializerNET.WriteStringSafe(stream, model.prefabName);
        }
        #endregion

        #region BitStreamDeserializer

        static public object BitStreamDeserializer(BitStream stream, params object[] args)
        {
            var model = new ItemPaintModel();

            // Consumes the whole base block, including its own version byte, so the byte read next
            // belongs to this type.
            ItemModelSerializerNET.BitStreamDeserializer(model, stream);

            var version = stream.ReadByte();

            if (version == V) return BitStreamDeserializer1(model, stream);

            throw new UnityException("Unknown version " + version);
        }

        static ItemPaintModel BitStreamDeserializer1(ItemPaintModel model, BitStream stream)
        {
            model.prefabName = SerializerNET.ReadStringSafe(stream);

            return model;
        }
        #endregion

        #endregion

        #region Tests

        [Test]
        public static void DataTest()
        {
            var sm = new ItemPaintModel();

            // Only prefabName is set, so the asserts also confirm that default base values survive
            // the round trip.
            sm.prefabName = "PrefabName";

            var stream = new BitStream(true);
            BitStreamSerializer(stream, sm);

            var stream2 = new BitStream(stream._data, true);
            var dsm = (ItemPaintModel)BitStreamDeserializer(stream2);

            Assert.AreEqual(dsm.name, sm.name);
            Assert.AreEqual(dsm.description, sm.description);
            Assert.AreEqual(dsm.type, sm.type);
            Assert.AreEqual(dsm.quality, sm.quality);
            Assert.AreEqual(dsm.iconReferance, sm.iconReferance);
            Assert.AreEqual(dsm.value, sm.value);
            Assert.AreEqual(dsm.name, sm.name);
            Assert.AreEqual(dsm.maxStack, sm.maxStack);
            Assert.AreEqual(dsm.prefabName, sm.prefabName);

            Assert.AreEqual(dsm.ToString(), sm.ToString());
        }
        #endregion
    }
}
