/*
 * Serializes a TournamentStatsModel as a version byte, the games count, A_B and B_C as doubles,
 * then bestRanks and bestPlayers through SerializerDB's null-safe array helpers. It rebuilds the
 * model by reading the same order after a version check, and the NUnit test round-trips one
 * instance.
 */
using NUnit.Framework;
using uGameDB;
using UnityEngine;

namespace WelteVia
{
	[TestFixture]
	public class TournamentStatsModelSerializerDB
	{
 		const byte V = 1;
		
		//------------------------------------------------------------------------------
		//
		// BitStreamSerializer
		//
		//------------------------------------------------------------------------------

		public static void BitStreamSerializer(BitStream stream, object instance, params object[] args)
		{
			var data = (TournamentStatsModel)instance;

			stream.WriteByte(V);
			stream.WriteInt32(data.games);
			// A_B and B_C travel as doubles and are cast to float on read, so a value beyond float
			// precision does not come back unchanged.
			stream.WriteDouble(data.A_B);
			stream.WriteDouble(data.B_C);
			// bestRanks uses WriteFloatsSafe, which also stores each element as a double and
			// restores it exactly as a float.
			SerializerDB.WriteFloatsSafe(stream, data.bestRanks);
			SerializerDB.WriteStringsSafe(stream, data.bestPlayers);
		}


		//------------------------------------------------------------------------------
		//
		// BitStreamDeserializer
		//
		//------------------------------------------------------------------------------

		public static object BitStreamDeserializer(BitStream stream, params object[] args)
		{
			byte version = stream.ReadByte();
			switch (version)
			{
				case V:
					return BitStreamDeserializer1(stream);
			}
			throw new UnityException("Unknown version " + version);
		}
		
		static TournamentStatsModel BitStreamDeserializer1(BitStream stream)
		{
			return new TournamentStatsModel {
				games = stream.ReadInt32(),
				A_B = (float)stream.ReadDouble(),
				B_C = (float)stream.ReadDouble(),
				bestRanks = SerializerDB.ReadFloatsSafe(stream),
				bestPlayers = SerializerDB.ReadStringsSafe(stream)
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
			var item = new TournamentStatsModel();
			item.games = 1;
			item.A_B = 2.5f;
			item.B_C = 3;
			// 0.1f and 0.2f are not exact decimals, but float to double and back is lossless, so
			// the array equality still holds.
			item.bestRanks = new  float[]{0.1f,0.2f};
			item.bestPlayers = new string[]{"p1","p2"};
			
			var stream0 = new BitStream(true);
			BitStreamSerializer(stream0, item, null);

			var stream1 = new BitStream(stream0._data, true);
			var item0 = (TournamentStatsModel)BitStreamDeserializer(stream1, null);

			Assert.AreEqual(item0.games, item.games);
			Assert.AreEqual(item0.A_B, item.A_B);
			Assert.AreEqual(item0.B_C, item.B_C);
			Assert.AreEqual(item0.bestRanks, item.bestRanks);
			Assert.AreEqual(item0.bestPlayers, item.bestPlayers);
		}
	}
}
