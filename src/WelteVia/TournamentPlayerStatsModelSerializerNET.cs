/*
 * Converts a TournamentPlayerStatsModel to and from a uLink BitStream and checks the round trip
 * with an NUnit test. The writer puts a one-byte format version first and then the fields in a
 * fixed order. The reader checks that byte and hands off to the matching version reader, which
 * must read the same fields in the same order and types.
 */
using UnityEngine;
using uLink;
using NUnit.Framework;
using BitStream = uLink.BitStream;

namespace WelteVia
{
[TestFixture]
class TournamentPlayerStatsModelSerializerNET
{
		const byte V = 1;
		public static void BitStreamSerializer (BitStream stream, object instance, params object[] args)
		{
				TournamentPlayerStatsModel model = (TournamentPlayerStatsModel)instance;
				stream.Write (V);
				stream.Write (model.games);
				stream.Write (model.kills);
				stream.Write (model.deaths);
				// rankPosition travels as a double and is narrowed back to float on read, so a
				// float value comes back unchanged.
				stream.Write ((double)model.rankPosition);
				stream.Write ((int)model.rank);
				stream.Write (model.position);
		}
	
		public static object BitStreamDeserializer (BitStream stream, params object[] args)
		{	
				byte version = stream.Read<byte> ();
				if (version == V)
						return BitStreamDeserializer1 (stream);
				// Any version byte other than V stops the read here instead of decoding the fields
				// with the wrong layout.
				throw new UnityException ("Unknown version " + version);
		}
	
		static TournamentPlayerStatsModel BitStreamDeserializer1 (BitStream stream)
		{
				return new TournamentPlayerStatsModel () {
						games = stream.ReadInt32 (),
						kills = stream.ReadInt32 (),
						deaths = stream.ReadInt32 (),
						rankPosition = (float)stream.ReadDouble (),
						rank = (TournamentPlayerStatsModel.Rank)stream.ReadInt32 (),
						position = stream.ReadInt32 (),
				};
		}

	
	
		[Test]
		public static void DataTest ()
		{
				TournamentPlayerStatsModel m = new TournamentPlayerStatsModel ();
				m.games = 1;
				m.kills = 2;
				m.deaths = 3;
				m.rankPosition = 0.5f;
				m.rank = TournamentPlayerStatsModel.Rank.B;
				m.position = 6;

				// Create write stream with some data
				BitStream w = new BitStream (true);
				BitStreamSerializer (w, m);
		
				// Create read stream from written data
				BitStream r = new BitStream (w._data, true);
				TournamentPlayerStatsModel m2 = (TournamentPlayerStatsModel)BitStreamDeserializer (r);

				Assert.AreEqual (m2.games, m.games);
				Assert.AreEqual (m2.kills, m.kills);
				Assert.AreEqual (m2.deaths, m.deaths);
				Assert.AreEqual (m2.rankPosition, m.rankPosition);
				Assert.AreEqual (m2.rank, m.rank);
				Assert.AreEqual (m2.position, m.position);
				
		}

}
}
