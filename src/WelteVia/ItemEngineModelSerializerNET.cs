/*
 * Writes and reads ItemEngineModel data over a uLink BitStream, with an NUnit round-trip test. The
 * shared item block from ItemModelSerializerNET comes first, then this type's version byte. After
 * that comes a fixed sequence: maxBoosters as a byte, mass as a double, the impulsePower and
 * thrust float arrays, boostType as a string, and three boost values as doubles.
 * BitStreamDeserializer1 reads fields purely by position. Reordering or skipping one shifts every
 * later read and corrupts the result.
 */
using NUnit.Framework;
using uLink;
using UnityEngine;

namespace WelteVia
{
    [TestFixture]
    public class ItemEngineModelSerializerNET
    {
        #region Serializer

        const byte V = 1;

        #region BitStreamSerializer
        /// <summary>
        /// Casts instance to ItemEngineModel, so any other type throws; args is not read.
        /// </summary>
        static public void BitStreamSerializer(BitStream stream, System.Object instance, params System.Object[] args)
        {
            var model = (ItemEngineModel)instance;

            ItemModelSerializerNET.BitStreamSerializer(stream, model);

            stream.WriteByte(V);

            // Written as a single byte, so maxBoosters is limited to 0 to 255.
            stream.WriteByte(model.maxBoosters);
            // Float values travel as doubles and are cast back to float on read. Widening a float
            // to double and narrowing it back gives the same float, so values like 1.5f compare
            // equal after the trip.
            stream.WriteDouble(model.mass);
            SerializerNET.WriteFloatsSafe(stream, model.impulsePower);
            SerializerNET.WriteFloatsSafe(stream, model.thrust);
            // boostType uses the stream's own WriteString, not SerializerNET.WriteStringSafe, so
            // the reader must use the matching ReadString at the same position.
            stream.WriteString(model.boostType);
            stream.WriteDouble(model.boost);
            stream.WriteDouble(model.boostPowerConsumption);
            stream.WriteDouble(model.boostTime);
        }
        #endregion

        #region BitStreamDeserializer

        static public object BitStreamDeserializer(BitStream stream, params object[] args)
        {
            var model = new ItemEngineModel();

            ItemModelSerializerNET.BitStreamDeserializer(model, stream);

            var version = stream.ReadByte();

            if (version == V) return BitStreamDeserializer1(model, stream);

            throw new UnityException("Unknown version " + version);
        }

        static ItemEngineModel BitStreamDeserializer1(ItemEngineModel model, BitStream stream)
        {
            model.maxBoosters = stream.ReadByte();
            // The cast restores float precision; the order of these reads must match the writes
            // above one for one.
            model.mass = (float)stream.ReadDouble();
            model.impulsePower = SerializerNET.ReadFloatsSafe(stream);
            model.thrust = SerializerNET.ReadFloatsSafe(stream);
            model.boostType = stream.ReadString();
            model.boost = (float)stream.ReadDouble();
            model.boostPowerConsumption = (float)stream.ReadDouble();
            model.boostTime = (float)stream.ReadDouble();

            return model;
        }
        #endregion

        #endregion

        #region Tests

        [Test]
        public static void DataTest()
        {
            var sm = new ItemEngineModel();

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
            // NUnit's AreEqual compares arrays element by element, so 1.1f, 1.2f and 1.3f must
            // come back in that order and with that length.
            sm.impulsePower = new[] { 1.1f, 1.2f, 1.3f };
            sm.thrust = new[] { 2.1f, 2.2f, 2.3f };
            sm.boostType = "AfterBurner";
            sm.boost = 1.5f;
            sm.boostPowerConsumption = 2.5f;
            sm.boostTime = 3f;

            var stream = new BitStream(true);
            BitStreamSerializer(stream, sm);

            var stream2 = new BitStream(stream._data, true);
            var dsm = (ItemEngineModel)BitStreamDeserializer(stream2);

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
            Assert.AreEqual(dsm.impulsePower, sm.impulsePower);
            Assert.AreEqual(dsm.thrust, sm.thrust);
            Assert.AreEqual(dsm.boostType, sm.boostType);
            Assert.AreEqual(dsm.boost, sm.boost);
            Assert.AreEqual(dsm.boostPowerConsumption, sm.boostPowerConsumption);
            Assert.AreEqual(dsm.boostTime, sm.boostTime);

            Assert.AreEqual(dsm.ToString(), sm.ToString());
        }
        #endregion
    }
}
