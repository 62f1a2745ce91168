/*
 * Converts an ItemAccountConsumable to and from a uLink BitStream and checks the round trip with
 * an NUnit test. The serializer first passes the model to ItemModelSerializerNET, which writes the
 * shared item fields behind their own version byte. It then appends this type's version byte and
 * consumableType. The deserializer reads in exactly that order, so the two sides must change
 * together. A version byte other than 1 at either level throws a UnityException.
 */
using NUnit.Framework;
using uLink;
using UnityEngine;

namespace WelteVia
{
    [TestFixture]
    public class ItemAccountConsumableSerializerNET
    {
        #region Serializer

        /// <summary>
        /// Writer and reader both use this constant, so changing it makes any stream written with
        /// the old value throw on read.
        /// </summary>
        const byte V = 1;

        #region BitStreamSerializer
        /// <summary>
        /// Casts instance to ItemAccountConsumable, so any other type throws InvalidCastException;
        /// args is not read. The layout is the base block, then the byte 1, then consumableType.
        /// </summary>
        static public void BitStreamSerializer(BitStream stream, System.Object instance, params System.Object[] args)
        {
            var model = (ItemAccountConsumable)instance;

            ItemModelSerializerNET.BitStreamSerializer(stream, model);

            stream.WriteByte(V);

            SerializerNET.WriteStringSafe(stream, model.consumableType);
        }
        #endregion

        #region BitStreamDeserializer

        static public object BitStreamDeserializer(BitStream stream, params object[] args)
        {
            var model = new ItemAccountConsumable();

            ItemModelSerializerNET.BitStreamDeserializer(model, stream);

            var version = stream.ReadByte();

            // Only version 1 is known, so any other byte stops here instead of reading
            // consumableType from the wrong place.
            if (version == V) return BitStreamDeserializer1(model, stream);

            throw new UnityException("Unknown version " + version);
        }

        static ItemAccountConsumable BitStreamDeserializer1(ItemAccountConsumable model, BitStream stream)
        {
            model.consumableType = SerializerNET.ReadStringSafe(stream);

            return model;
        }
        #endregion

        #endregion

        #region Tests

        [Test]
        public static void DataTest()
        {
            var sm = new ItemAccountConsumable();

            sm.name = "Name";
            sm.description = "Description";
            sm.type = "Type";
            sm.quality = "Quality";
            sm.iconReferance = "IconReferance";
            sm.value = 100;
            sm.name = "Name";
            sm.maxStack = 1;
            sm.consumableType = "ConsumableType";

            var stream = new BitStream(true);
            BitStreamSerializer(stream, sm);

            // Wraps the bytes written above in a second stream so the deserializer reads them from
            // the start.
            var stream2 = new BitStream(stream._data, true);
            var dsm = (ItemAccountConsumable)BitStreamDeserializer(stream2);

            Assert.AreEqual(dsm.name, sm.name);
            Assert.AreEqual(dsm.description, sm.description);
            Assert.AreEqual(dsm.type, sm.type);
            Assert.AreEqual(dsm.quality, sm.quality);
            Assert.AreEqual(dsm.iconReferance, sm.iconReferance);
            Assert.AreEqual(dsm.value, sm.value);
            Assert.AreEqual(dsm.name, sm.name);
            Assert.AreEqual(dsm.maxStack, sm.maxStack);
            Assert.AreEqual(dsm.consumableType, sm.consumableType);

            // The ToString comparison also fails if the two objects print differently, whichever
            // fields ToString happens to include.
            Assert.AreEqual(dsm.ToString(), sm.ToString());
        }
        #endregion
    }
}
