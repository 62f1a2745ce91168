/*
 * Writes and reads ItemReactorModel data over a uLink BitStream, with an NUnit round-trip test.
 * After the shared item block and this type's version byte come maxBoosters as a byte, mass and
 * capacity as doubles, and the powerGeneration float array. The deserializer reads them back in
 * the same order and casts the doubles to float. The two methods share no other state, so keeping
 * their field order identical is the only thing that keeps the format consistent.
 */
using NUnit.Framework;
using uLink;
using UnityEngine;

namespace WelteVia
{
    [TestFixture]
    public class ItemReactorModelSerializerNET
    {
        #region Serializer

        const byte V = 1;

        #region BitStreamSerializer
        static public void BitStreamSerializer(BitStream stream, System.Object instance, params System.Object[] args)
        {
            // Casts instance to ItemReactorModel, so any other type throws; args is not read.
            var model = (ItemReactorModel)instance;

            ItemModelSerializerNET.BitStreamSerializer(stream, model);

            stream.WriteByte(V);

            // One byte, so maxBoosters is limited to 0 to 255.
            stream.WriteByte(model.maxBoosters);
            stream.WriteDouble(model.mass);
            // capacity follows mass, both as doubles that the reader casts back to float.
            stream.WriteDouble(model.capacity);
            // powerGeneration is written by SerializerNET.WriteFloatsSafe and read by
            // ReadFloatsSafe. It is the last field, so anything appended later must go after it in
            // both methods.
            SerializerNET.WriteFloatsSafe(stream, model.powerGeneration);
        }
        #endregion

        #region BitStreamDeserializer

        static public object BitStreamDeserializer(BitStream stream, params object[] args)
        {
            var model = new ItemReactorModel();

            ItemModelSerializerNET.BitStreamDeserializer(model, stream);

            var version = stream.ReadByte();

            // Any version other than 1 throws here, after the base block has already been read
            // from the stream.
            if (version == V) return BitStreamDeserializer1(model, stream);

            throw new UnityException("Unknown version " + version);
        }

        static ItemReactorModel BitStreamDeserializer1(ItemReactorModel model, BitStream stream)
        {
            model.maxBoosters = stream.ReadByte();
            model.mass  = (float)stream.ReadDouble();
            model.capacity = (float)stream.ReadDouble();
            model.powerGeneration = SerializerNET.ReadFloatsSafe(stream);

            return model;
        }
        #endregion

        #endregion

        #region Tests

        [Test]
        public static void DataTest()
        {
            var sm = new ItemReactorModel();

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
            sm.capacity = 2.5f;
            // NUnit compares these arrays element by element, so length and order must both
            // survive the round trip.
            sm.powerGeneration = new[] { 1.1f, 1.2f, 1.3f };

            var stream = new BitStream(true);
            BitStreamSerializer(stream, sm);

            var stream2 = new BitStream(stream._data, true);
            var dsm = (ItemReactorModel)BitStreamDeserializer(stream2);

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
            Assert.AreEqual(dsm.powerGeneration, sm.powerGeneration);

            Assert.AreEqual(dsm.ToString(), sm.ToString());
        }
        #endregion
    }
}
