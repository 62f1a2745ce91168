/*
 * Writes a TournamentPlayerStatsModel as a version byte followed by games, kills, deaths,
 * rankPosition, rank and position, and reads them back after checking the version. The NUnit test
 * round-trips one instance and compares each field.
 */
using NUnit.Framework;
using uGameDB;
using UnityEngine;

namespace WelteVia
{
	[TestFixture]
	public class TournamentPlayerStatsModelSerializerDB
	{
 		const byte V = 1;
		
		//------------------------------------------------------------------------------
		//
		// BitStreamSerializer
		//
		//------------------------------------------------------------------------------

		public static void BitStreamSerializer(BitStream stream, object instance, params object[] args)
		{
			var data = (TournamentPlayerStatsModel)instance;

			stream.WriteByte(V);
			stream.WriteInt32(data.games);
			stream.WriteInt32(data.kills);
			stream.WriteInt32(data.deaths);
			// rankPosition goes on the wire as a double and is cast to float on read, so only
			// float precision comes back.
			stream.WriteDouble(data.rankPosition);
			// rank is stored as its Int32 value; reordering or renumbering the Rank members would
			// change what stored numbers mean.
			stream.WriteInt32((int)data.rank);
			stream.WriteInt32(data.position);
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
		
		static TournamentPlayerStatsModel BitStreamDeserializer1(BitStream stream)
		{
			return new TournamentPlayerStatsModel {
				games = stream.ReadInt32(),
				kills = stream.ReadInt32(),
				deaths = stream.ReadInt32(),
				rankPosition = (float)stream.ReadDouble(),
				rank = (TournamentPlayerStatsModel.Rank)stream.ReadInt32(),
				position = stream.ReadInt32()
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
			var item = new TournamentPlayerStatsModel();
			item.games = 1;
			item.kills = 2;
			item.deaths = 3;
			// 0.5 is exactly representable in a float, so the exact equality check below is
			// reliable for this value.
			item.rankPosition = 0.5f;
			item.rank = TournamentPlayerStatsModel.Rank.B;
			item.position = 6;
			
			var stream0 = new BitStream(true);
			BitStreamSerializer(stream0, item, null);

			var stream1 = new BitStream(stream0._data, true);
			var item0 = (TournamentPlayerStatsModel)BitStreamDeserializer(stream1, null);

			Assert.AreEqual(item0.games, item.games);
			Assert.AreEqual(item0.kills, item.kills);
			Assert.AreEqual(item0.deaths, item.deaths);
			Assert.AreEqual(item0.rankPosition, item.rankPosition);
			Assert.AreEqual(item0.rank, item.rank);
			// No ToString comparison is made here; only the six fields are checked.
			Assert.AreEqual(item0.position, item.position);
		}
	}
}
