/*
 * Serializes a TournamentModel as a version byte, three strings, start and end times, the scoring
 * method as a number, two Int32 thresholds, two null-safe hull name arrays from SerializerDB, a
 * prize count and the limitHulls flag. The deserializer checks the version and reads the same
 * sequence into a new model, and the NUnit test round-trips one fully populated instance field by
 * field.
 */
using System;
using NUnit.Framework;
using uGameDB;
using UnityEngine;

namespace WelteVia
{
	[TestFixture]
	public class TournamentModelSerializerDB
	{
 		const byte V = 1;
		
		//------------------------------------------------------------------------------
		//
		// BitStreamSerializer
		//
		//------------------------------------------------------------------------------

		public static void BitStreamSerializer(BitStream stream, object instance, params object[] args)
		{
			var data = (TournamentModel)instance;

			stream.WriteByte(V);
			// name, description and logoPath go through the plain string writer with no presence
			// flag, unlike the two hull arrays below.
			stream.WriteString(data.name);
			stream.WriteString(data.description);
			stream.WriteString(data.logoPath);
			stream.WriteDateTime(data.starts);
			stream.WriteDateTime(data.ends);
			// The enum is stored as its underlying Int32, so the stored number, not the member
			// name, is what must keep its meaning; a number with no matching member still casts
			// back without error.
			stream.WriteInt32((int)data.scoringMethod);
			stream.WriteInt32(data.minDeathsForRank);
			stream.WriteInt32(data.minGamesForRank);
			SerializerDB.WriteStringsSafe(stream, data.availableHulls);
			SerializerDB.WriteStringsSafe(stream, data.prizeHuls);
			stream.WriteInt32(data.prizes);
			stream.WriteBoolean(data.limitHulls);
		}


		//------------------------------------------------------------------------------
		//
		// BitStreamDeserializer
		//
		//------------------------------------------------------------------------------

		public static TournamentModel BitStreamDeserializer(BitStream stream, params object[] args)
		{
			byte version = stream.ReadByte();
			switch (version)
			{
				case V:
					return BitStreamDeserializer1(stream);
			}
			throw new UnityException("Unknown version " + version);
		}
		
		static TournamentModel BitStreamDeserializer1(BitStream stream)
		{
			// Reads follow the writer's order exactly; moving availableHulls before the Int32
			// fields, for example, would read their bytes as a string array.
			return new TournamentModel {
				name = stream.ReadString(),
				description = stream.ReadString(),
				logoPath = stream.ReadString(),
				starts = stream.ReadDateTime(),
				ends = stream.ReadDateTime(),
				scoringMethod = (TournamentModel.ScoringMethod)stream.ReadInt32(),
				minDeathsForRank = stream.ReadInt32(),
				minGamesForRank = stream.ReadInt32(),
				availableHulls = SerializerDB.ReadStringsSafe(stream),
				prizeHuls = SerializerDB.ReadStringsSafe(stream),
				prizes = stream.ReadInt32(),
				limitHulls = stream.ReadBoolean()
			};
		}


		//------------------------------------------------------------------------------
		//
		// Test
		//
		//------------------------------------------------------------------------------

		[Test]
		public static void DataTest()
		{
			var item = new TournamentModel();
			item.name = "name";
			item.description = "descriptoin";
			item.logoPath = "logo";
			// Both times are offsets from DateTime's default value, one and two days later, so the
			// test needs no clock.
			item.starts = new System.DateTime().AddDays(1);
			item.ends = new DateTime().AddDays(2);
			item.scoringMethod = TournamentModel.ScoringMethod.KillWinRatio;
			item.minDeathsForRank = 5;
			item.minGamesForRank = 6;
			item.availableHulls = new string[]{"H1","H2"};
			item.prizeHuls = new string[]{"H3","H4"};
			item.prizes = 10;
			// limitHulls is false here, so the test covers only the false case of the final
			// boolean.
			item.limitHulls = false;
			
			var stream0 = new BitStream(true);
			BitStreamSerializer(stream0, item, null);

			var stream1 = new BitStream(stream0._data, true);
			var item0 = (TournamentModel)BitStreamDeserializer(stream1, null);

			Assert.AreEqual(item0.name, item.name);
			Assert.AreEqual(item0.description, item.description);
			Assert.AreEqual(item0.logoPath, item.logoPath);
			Assert.AreEqual(item0.starts, item.starts);
			Assert.AreEqual(item0.ends, item.ends);
			Assert.AreEqual(item0.scoringMethod, item.scoringMethod);
			Assert.AreEqual(item0.minDeathsForRank, item.minDeathsForRank);
			Assert.AreEqual(item0.minGamesForRank, item.minGamesForRank);
			Assert.AreEqual(item0.availableHulls, item.availableHulls);
			Assert.AreEqual(item0.prizeHuls, item.prizeHuls);
			Assert.AreEqual(item0.prizes, item.prizes);
			Assert.AreEqual(item0.limitHulls, item.limitHulls);

			Assert.AreEqual(item0.ToString(), item.ToString());
		}
	}
}
