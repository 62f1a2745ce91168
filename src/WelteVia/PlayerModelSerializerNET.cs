/*
 * Converts a PlayerModel to and from a BitStream that starts with a version byte. The serializer
 * always writes the newest layout, V. The deserializer picks a reader by that byte. Each reader
 * for a later version calls the one before it and then reads the fields added at the end, so a new
 * layout may only add fields after the old ones. DataTest fills a model, runs it through the
 * serializer and deserializer, and compares each field.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using NUnit.Framework;
using uLink;
using UnityEngine;
using BitStream = uLink.BitStream;

namespace WelteVia
{
    [TestFixture]
    public class PlayerModelSerializerNET
    {
        /// <summary>
        /// This is the version that is written and the one that selects BitStreamDeserializer4.
        /// Raising it needs a new reader that calls BitStreamDeserializer4 first and then reads the
        /// fields that were appended.
        /// </summary>
        private const byte V = 4;

        public static void BitStreamSerializer(BitStream stream, System.Object instance, params object[] args)
        {
            var model = (PlayerModel) instance;

            // The version byte must come first, because BitStreamDeserializer reads it before any
            // field to choose the layout.
            stream.WriteByte(V);

            SerializerNET.WriteStringSafe(stream, model.handle);
            SerializerNET.WriteStringSafe(stream, model.email);
            stream.WriteBoolean(model.subscribed);
            SerializerNET.WriteStringSafe(stream, model.firstName);
            SerializerNET.WriteStringSafe(stream, model.lastName);
            // items is a two-dimensional array and goes through WriteUnknowns2Safe. itemBoxes and
            // bays are one-dimensional and share the same flag, count and type-name layout.
            SerializerNET.WriteUnknowns2Safe(stream, model.items);
            SerializerNET.WriteUnknownsSafe(stream, model.itemBoxes);
            SerializerNET.WriteUnknownsSafe(stream, model.bays);

            // The values map is written as a count followed by key and Int64 pairs. Keys use plain
            // WriteString with no null flag, matching ReadString in BitStreamDeserializer3.
            stream.WriteInt32(model.values.Count);
            foreach (var pair in model.values)
            {
                stream.WriteString(pair.Key);
                stream.WriteInt64(pair.Value);
            }

            stream.WriteInt64(model.money);
            stream.WriteInt64(model.kills);
            stream.WriteInt64(model.deaths);
            // Tournaments are written as a null-flagged string array. BitStreamDeserializer4 turns
            // a false flag back into an empty list rather than null.
            SerializerNET.WriteStringsSafe(stream, model.tournaments.ToArray());
        }

        public static System.Object BitStreamDeserializer(BitStream stream, params object[] args)
        {
            byte ver = stream.ReadByte();

            if (ver == 1)
            {
                var model = BitStreamDeserializer1(stream);
                // Only the version 1 path logs the rebuilt model.
                Debug.Log(model.ToString());

                return model;
            }

            if (ver == 2)
                return BitStreamDeserializer2(stream);

            if (ver == 3)
                return BitStreamDeserializer3(stream);

            if (ver == V)
                return BitStreamDeserializer4(stream);

            // Any other byte, for example 0 or 5, throws, and nothing after the version byte is
            // read.
            throw new UnityException("Unknown version " + ver);
        }
        
        /// <summary>
        /// In the version 1 layout, strings are read with Read&lt;string&gt; and have no presence
        /// flag. Every field after subscribed keeps the default set by the PlayerModel constructor.
        /// </summary>
        private static PlayerModel BitStreamDeserializer1(BitStream stream)
        {
            var model = new PlayerModel();
            model.handle = stream.Read<string>();
            model.email = stream.Read<string>();
            model.subscribed = stream.ReadBoolean();
            return model;
        }

        private static PlayerModel BitStreamDeserializer2(BitStream stream)
        {
            var model = new PlayerModel();
            model.handle = SerializerNET.ReadStringSafe(stream);
            model.email = SerializerNET.ReadStringSafe(stream);
            model.subscribed = stream.ReadBoolean();
            model.firstName = SerializerNET.ReadStringSafe(stream);
            model.lastName = SerializerNET.ReadStringSafe(stream);
            model.items = SerializerNET.ReadUnknowns2Safe<StackItemModel>(stream);
            model.itemBoxes = SerializerNET.ReadUnknownsSafe<BoxItemModel>(stream);
            // bays are written with WriteUnknownsSafe. ReadObjectsSafe reads the same flag, count
            // and type-name-per-element layout, so the two match.
            model.bays = SerializerNET.ReadObjectsSafe<BayModel>(stream);
            return model;
        }

        private static PlayerModel BitStreamDeserializer3(BitStream stream)
        {
            PlayerModel model = BitStreamDeserializer2(stream);

            var count = stream.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                string key = stream.ReadString();
                long data = stream.ReadInt64();

                // Each pair goes through SetLong, which the test reads back with GetLong.
                model.SetLong(key, data);
            }

            return model;
        }

        private static PlayerModel BitStreamDeserializer4(BitStream stream)
        {
            PlayerModel model = BitStreamDeserializer3(stream);

            model.money = stream.ReadInt64();
            model.kills = stream.ReadInt64();
            model.deaths = stream.ReadInt64();

            string[] data = SerializerNET.ReadStringsSafe(stream);
            if (data != null)
                model.tournaments = new List<string>(data);
            else
                model.tournaments = new List<string>();

            return model;
        }

        [Test]
        public static void DataTest()
        {
          // items is 1 by 0 and bays holds two null entries. This covers an empty dimension and
          // null elements, which are written as lone false flags.
          var expected1 = new PlayerModel();
          expected1.handle = "Handle";
          expected1.email = "Email";
          expected1.subscribed = true;
          expected1.firstName = "FrstName";
          expected1.lastName = "LastName";
          expected1.items = new StackItemModel[1, 0];
          expected1.itemBoxes = new BoxItemModel[] { };
          expected1.bays = new BayModel[2];
          expected1.SetLong("test1000", 1000);
          // Both keys hold 1000, so the test checks that each key is stored and read back
          // separately, not that the values differ.
          expected1.SetLong("test5000", 1000);
          expected1.money = 5;
          expected1.kills = 6;
          expected1.deaths = 7;
          expected1.tournaments = new List<string> {"T1", "T2"};

          var s = new BitStream(true);
          BitStreamSerializer(s, expected1);

          // A second stream is built over the written bytes, so reading starts again at the
          // version byte.
          var d = new BitStream(s._data, true);
          var actual1 = (PlayerModel) BitStreamDeserializer(d);

          Assert.AreEqual(actual1.handle, expected1.handle);
          Assert.AreEqual(actual1.email, expected1.email);
          Assert.AreEqual(actual1.subscribed, expected1.subscribed);
          Assert.AreEqual(actual1.firstName, expected1.firstName);
          Assert.AreEqual(actual1.lastName, expected1.lastName);
          Assert.AreEqual(actual1.items, expected1.items);
          Assert.AreEqual(actual1.itemBoxes, expected1.itemBoxes);
          Assert.AreEqual(actual1.bays, expected1.bays);
          Assert.AreEqual(actual1.GetLong("test1000"), expected1.GetLong("test1000"));
          Assert.AreEqual(actual1.GetLong("test5000"), expected1.GetLong("test5000"));
          Assert.AreEqual(actual1.money, expected1.money);
          Assert.AreEqual(actual1.kills, expected1.kills);
          Assert.AreEqual(actual1.deaths, expected1.deaths);
          Assert.AreEqual(actual1.tournaments, expected1.tournaments);

          Assert.AreEqual(actual1.ToString(), expected1.ToString());
        }

    }
}
