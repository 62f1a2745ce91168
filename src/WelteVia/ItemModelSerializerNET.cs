/*
 * Handles the fields every item model shares, writing and reading them on a uLink BitStream. Each
 * item-type serializer calls it first. It writes its own version byte, five strings through
 * SerializerNET, value as an Int32 and maxStack as a byte. Unlike the item-type serializers, its
 * deserializer fills a model the caller has already created. That lets each caller build its own
 * subtype and have the base fields set on it in place. An NUnit test checks the round trip.
 */
using NUnit.Framework;
using uLink;
using UnityEngine;

namespace WelteVia
{
    [TestFixture]
    public class ItemModelSerializerNET
    {
        #region Serializer

        /// <summary>
        /// Version of the shared block; every item-type stream begins with this byte.
        /// </summary>
        const byte V = 1;

        #region BitStreamSerializer
        /// <summary>
        /// Accepts any ItemModel subtype and writes only the shared fields, leaving the stream
        /// ready for the caller's own version byte.
        /// </summary>
        static public void BitStreamSerializer(BitStream stream, ItemModel model)
        {
            stream.WriteByte(V);

            SerializerNET.WriteStringSafe(stream, model.name);
            SerializerNET.WriteStringSafe(stream, model.description);
            SerializerNET.WriteStringSafe(stream, model.type);
            SerializerNET.WriteStringSafe(stream, model.quality);
            SerializerNET.WriteStringSafe(stream, model.iconReferance);
            // value takes a full 32-bit integer, while maxStack is a single byte, so stack sizes
            // range from 0 to 255.
            stream.WriteInt32(model.value);
            stream.WriteByte(model.maxStack);
        }
        #endregion

        #region BitStreamDeserializer

        /// <summary>
        /// Leaves the stream positioned just after maxStack, where the calling serializer reads its
        /// own version byte next.
        /// </summary>
        static public void BitStreamDeserializer(ItemModel model, BitStream stream)
        {
            var version = stream.ReadByte();

            // An unknown version throws before any field is read, so the model is left untouched.
            if (version == V)
                BitStreamDeserializer1(model, stream);
            else
                throw new UnityException("Unknown version " + version);
        }

        static void BitStreamDeserializer1(ItemModel model, BitStream stream)
        {
            model.name = SerializerNET.ReadStringSafe(stream);
            model.description = SerializerNET.ReadStringSafe(stream);
            model.type = SerializerNET.ReadStringSafe(stream);
            model.quality = SerializerNET.ReadStringSafe(stream);
            model.iconReferance = SerializerNET.ReadStringSafe(stream);
            model.value = stream.ReadInt32();
            model.maxStack = stream.ReadByte();
        }
        #endregion

        #endregion

        #region Tests

        [Test]
        public static void DataTest()
        {
            var sm = new ItemModel();

            sm.name = "Name";
            sm.description = "Description";
            sm.type = "Type";
            sm.quality = "Quality";
            sm.iconReferance = "IconReferance";
            sm.value = 100;
            sm.name = "Name";
            sm.maxStack = 1;

            var stream = new BitStream(true);
            BitStreamSerializer(stream, sm);

            var stream2 = new BitStream(stream._data, true);
            // The test creates the target object itself, the same way the item-type serializers
            // call this method.
            var dsm = new ItemModel();
            BitStreamDeserializer(dsm, stream2);

            Assert.AreEqual(dsm.name, sm.name);
            Assert.AreEqual(dsm.description, sm.description);
            Assert.AreEqual(dsm.type, sm.type);
            Assert.AreEqual(dsm.quality, sm.quality);
            Assert.AreEqual(dsm.iconReferance, sm.iconReferance);
            Assert.AreEqual(dsm.value, sm.value);
            Assert.AreEqual(dsm.name, sm.name);
            Assert.AreEqual(dsm.maxStack, sm.maxStack);

            Assert.AreEqual(dsm.ToString(), sm.ToString());
        }
        #endregion
    }
}
