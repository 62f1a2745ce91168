/*
 * Converts an ItemShieldModel to and from a uLink BitStream and checks the round trip with an
 * NUnit test. The shared item block and this type's version byte come first. Then maxBoosters is
 * written as a byte, followed by five float values as doubles: mass, capacity, charge,
 * fullChargePowerCost and delay. BitStreamDeserializer1 reads exactly those six values in that
 * order and casts the doubles back to float. Inserting, removing or reordering a field on only one
 * side misaligns every value after it.
 */
using NUnit.Framework;
using uLink;
using UnityEngine;

namespace WelteVia
{
    [TestFixture]
    public class ItemShieldModelSerializerNET
    {
        #region Serializer

        /// <summary>
        /// Version byte for the shield-specific part; a stream carrying any other value throws on
        /// read.
        /// </summary>
        const byte V = 1;

        #region BitStreamSerializer
        static public void BitStreamSerializer(BitStream stream, System.Object instance, params System.Object[] args)
        {
            var model = (ItemShieldModel)instance;

            ItemModelSerializerNET.BitStreamSerializer(stream, model);

            stream.WriteByte(V);

            // Written as one byte, so maxBoosters holds 0 to 255.
            stream.WriteByte(model.maxBoosters);
            stream.WriteDouble(model.mass);
            stream.WriteDouble(model.capacity);
            stream.WriteDouble(model.charge);
            stream.WriteDouble(model.fullChargePowerCost);
            // delay is the last value in the layout; the reader takes exactly six values after the
            // version byte, so both lists must keep the same length and order.
            stream.WriteDouble(model.delay);
        }
        #endregion

        #region BitStreamDeserializer

        static public object BitStreamDeserializer(BitStream stream, params object[] args)
        {
            var model = new ItemShieldModel();

            // Fills the shared fields on the new shield model and leaves the stream at this type's
            // version byte.
            ItemModelSerializerNET.BitStreamDeserializer(model, stream);

            var version = stream.ReadByte();

            if (version == V) return BitStreamDeserializer1(model, stream);

            throw new UnityException("Unknown version " + version);
        }

        static ItemShieldModel BitStreamDeserializer1(ItemShieldModel model, BitStream stream)
        {
            model.maxBoosters = stream.ReadByte();
            model.mass  = (float)stream.ReadDouble();
            model.capacity = (float)stream.ReadDouble();
            model.charge = (float)stream.ReadDouble();
            model.fullChargePowerCost = (float)stream.ReadDouble();
            model.delay = (float)stream.ReadDouble();

            return model;
        }
        #endregion

        #endregion

        #region Tests

        [Test]
        public static void DataTest()
        {
            var sm = new ItemShieldModel();

            sm.name = "Name";
            sm.description = "Description";
            sm.type = "Type";
            sm.quality = "Quality";
            sm.iconReferance = "IconReferance";
            sm.value = 100;
            sm.name = "Name";
            sm.maxStack = 1;
            sm.maxBoosters = 3;
            sm.mass = 10;
            sm.capacity = 100f;
            sm.charge = 5f;
            // 0.95f has no exact binary form, but it still compares equal because widening a float
            // to double and narrowing it back returns the same float.
            sm.fullChargePowerCost = 0.95f;
            sm.delay = 2.5f;

            var stream = new BitStream(true);
            BitStreamSerializer(stream, sm);

            var stream2 = new BitStream(stream._data, true);
            var dsm = (ItemShieldModel)BitStreamDeserializer(stream2);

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
            Assert.AreEqual(dsm.capacity, sm.capacity);
            Assert.AreEqual(dsm.charge, sm.charge);
            Assert.AreEqual(dsm.fullChargePowerCost, sm.fullChargePowerCost);
            Assert.AreEqual(dsm.delay, sm.delay);

            Assert.AreEqual(dsm.ToString(), sm.ToString());
        }
        #endregion
    }
}
