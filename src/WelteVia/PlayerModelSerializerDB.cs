/*
 * Writes a PlayerModel to a BitStream under format version 4 and reads any of versions 1 through 4
 * back, with an NUnit round-trip test. Each reader builds on the previous one: version 2 extends
 * the three version 1 fields with names and the item, box and bay arrays. Version 3 appends
 * key/long pairs, and version 4 appends money, kills, deaths and tournaments. Every layout is
 * therefore a prefix of the next, and the writer must keep the version 4 order exactly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using uGameDB;
using uLobby;
using NUnit.Framework;
using System.Linq;

namespace WelteVia {
	[TestFixture()]
	public class PlayerModelSerializerDB {
		/// <summary>
		/// Format version the serializer writes; the deserializer still dispatches on 1, 2, 3 and
		/// 4.
		/// </summary>
		private const byte V = 4;
		
		public PlayerModelSerializerDB () { }

		/// <summary>
		/// Order: the version byte, handle, email, subscribed, names, items through the Unknowns2
		/// writer, boxes and bays through the Unknowns writer, the values pairs, the three
		/// counters, then tournaments.
		/// </summary>
		public static void BitStreamSerializer(BitStream stream, System.Object instance, params object[] args) {
			PlayerModel model = (PlayerModel)instance;
			
			stream.WriteByte(V);
			
			SerializerDB.WriteStringSafe(stream, model.handle);
			SerializerDB.WriteStringSafe(stream, model.email);
			stream.WriteBoolean(model.subscribed);
			SerializerDB.WriteStringSafe(stream, model.firstName);
			SerializerDB.WriteStringSafe(stream, model.lastName);
			SerializerDB.WriteUnknowns2Safe(stream, model.items);
			SerializerDB.WriteUnknownsSafe(stream, model.itemBoxes);
			SerializerDB.WriteUnknownsSafe(stream, model.bays);

			// The count goes first so the reader knows how many pairs follow. Each key is written
			// with WriteString and each value as a 64-bit integer.
			stream.WriteInt32 (model.values.Count);
			foreach (KeyValuePair<string, long> pair in model.values) {
				stream.WriteString(pair.Key);
				stream.WriteInt64(pair.Value);
			}

			stream.WriteInt64(model.money);
			stream.WriteInt64(model.kills);
			stream.WriteInt64(model.deaths);
			
			// The list is written as an array; on reading, BitStreamDeserializer4 turns a null
			// result into an empty list.
			SerializerDB.WriteStringsSafe(stream, model.tournaments.ToArray());
		}

		/// <summary>
		/// The version byte picks the reader, and any value outside 1 to 4 throws a UnityException.
		/// </summary>
		public static System.Object BitStreamDeserializer(BitStream stream, params object[] args) {
			byte version = stream.ReadByte();
			
			if (version == 1) {
				return BitStreamDeserializer1(stream);
			}
			if (version == 2) {
				return BitStreamDeserializer2(stream);
			}
			if (version == 3) {
				return BitStreamDeserializer3(stream);
			}
			if (version == 4) {
				return BitStreamDeserializer4(stream);
			}
			
			throw new UnityException("Unknown version " + version);
		}
		
		/// <summary>
		/// Version 1 holds only handle, email and subscribed, read with the generic Read form; all
		/// other fields keep PlayerModel's defaults.
		/// </summary>
		private static PlayerModel BitStreamDeserializer1(BitStream stream) {
			return new PlayerModel {
				handle = stream.Read<string>(),
				email = stream.Read<string>(),
				subscribed = stream.Read<bool>()
			};
		}

		/// <summary>
		/// Reads the version 2 layout; versions 3 and 4 call this first because their streams begin
		/// with the same fields.
		/// </summary>
		private static PlayerModel BitStreamDeserializer2(BitStream stream) {
			return new PlayerModel {
				handle = SerializerDB.ReadStringSafe(stream),
				email = SerializerDB.ReadStringSafe(stream),
				subscribed = stream.Read<bool>(),
				firstName = SerializerDB.ReadStringSafe(stream),
				lastName = SerializerDB.ReadStringSafe(stream),
				items = SerializerDB.ReadUnknowns2Safe<StackItemModel>(stream),
				itemBoxes = SerializerDB.ReadUnknownsSafe<BoxItemModel>(stream),
				bays = SerializerDB.ReadUnknownsSafe<BayModel>(stream)
			};
		}

		/// <summary>
		/// After the version 2 fields, reads an Int32 count and then that many string/Int64 pairs,
		/// storing each through SetLong. A count of 0 adds nothing. For example, a count of 2 reads
		/// two key and value pairs.
		/// </summary>
		private static PlayerModel BitStreamDeserializer3(BitStream stream) {
			PlayerModel model = BitStreamDeserializer2(stream);
			
			int total = stream.ReadInt32();
			for (int i = 0; i < total; ++i) {
				model.SetLong(stream.ReadString(), stream.ReadInt64());
			}

			return model;
		}

		/// <summary>
		/// Reads the version 3 part, then money, kills and deaths, then the tournament names. A
		/// null array becomes an empty list, so tournaments is set on every version 4 read.
		/// </summary>
		private static PlayerModel BitStreamDeserializer4(BitStream stream) {
			PlayerModel model = BitStreamDeserializer3(stream);
			model.money = stream.ReadInt64();
			model.kills = stream.ReadInt64();
			model.deaths = stream.ReadInt64();

			string[] tournaments = SerializerDB.ReadStringsSafe(stream);
			if (tournaments != null) {
				model.tournaments = new List<string>(tournaments);
			}
			else {
				model.tournaments = new List<string>();
			}
			return model;
		}

		[Test()]
		public static void DataTest() {
			// The test calls SerializerDB.InitSerializer before any model is written.
			SerializerDB.InitSerializer ();

			PlayerModel m = new PlayerModel();
			m.handle = "Handle";
			m.email = "Email";
			m.subscribed = true;
			m.firstName = "FrstName";
			m.lastName = "LastName";
			// A 1 by 0 array has no elements but still goes through the two-dimensional writer and
			// reader.
			m.items = new StackItemModel[1, 0];
			m.itemBoxes = new BoxItemModel[0];
			m.bays = new BayModel[0];
			m.SetLong ("test1000", 1000L);
			m.SetLong ("test5000", 1000L);
			m.money = 5L;
			m.kills = 6L;
			m.deaths = 7L;
			m.tournaments = new List<string> (new string[] { "T1", "T2" });

			// Serializes into one stream, then reads from a second stream built over the first
			// one's _data.
			BitStream bs = new BitStream(true);
			BitStreamSerializer(bs, m);

			BitStream bs2 = new BitStream (bs._data, true);
			PlayerModel m2 = (PlayerModel)BitStreamDeserializer(bs2);

			Assert.AreEqual (m2.handle, m.handle);
			Assert.AreEqual (m2.email, m.email);
			Assert.AreEqual (m2.subscribed, m.subscribed);
			Assert.AreEqual (m2.firstName, m.firstName);
			Assert.AreEqual (m2.lastName, m.lastName);
			// NUnit compares arrays by content and shape, so the empty arrays pass when both sides
			// hold no elements with matching dimensions.
			Assert.AreEqual (m2.items, m.items);
			Assert.AreEqual (m2.itemBoxes, m.itemBoxes);
			Assert.AreEqual (m2.bays, m.bays);
			
			Assert.AreEqual (m2.GetLong ("test1000"), m.GetLong ("test1000"));
			Assert.AreEqual (m2.GetLong ("test5000"), m.GetLong ("test5000"));
			Assert.AreEqual (m2.money, m.money);
			Assert.AreEqual (m2.kills, m.kills);
			Assert.AreEqual (m2.deaths, m.deaths);
			// The lists are compared item by item, so both must hold T1 then T2.
			Assert.AreEqual (m2.tournaments, m.tournaments);
			Assert.AreEqual (m2.ToString (), m.ToString ());
		}
	}
	
}
