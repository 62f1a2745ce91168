/*
 * Writes and reads a TournamentStatsModel over a uLink BitStream, using a version byte, the game
 * count, the two rank thresholds as doubles, and then the best-rank and best-player arrays through
 * the SerializerNET array helpers. The reader rebuilds the model in the same order, and the NUnit
 * test checks that a filled model survives a write and a read.
 */
using UnityEngine;
using uLink;
using NUnit.Framework;
using BitStream = uLink.BitStream;

namespace WelteVia
{
[TestFixture]
class TournamenStatsModelSerializerNET
{
		const byte V = 1;
		public static void BitStreamSerializer (BitStream stream, object instance, params object[] args)
		{
				TournamentStatsModel model = (TournamentStatsModel)instance;
				stream.Write (V);
				stream.Write (model.games);
				stream.Write ((double)model.A_B);
				stream.Write ((double)model.B_C);
				// The reader's ReadFloatsSafe and ReadStringsSafe calls must stay paired with
				// these two writes and in this order, or every later field is misread.
				SerializerNET.WriteFloatsSafe (stream, model.bestRanks);
				SerializerNET.WriteStringsSafe (stream, model.bestPlayers);

		}
	
		public static object BitStreamDeserializer (BitStream stream, params object[] args)
		{	
				byte version = stream.Read<byte> ();
				if (version == V)
						return BitStreamDeserializer1 (stream);
				throw new UnityException ("Unknown version " + version);
		}
	
		static TournamentStatsModel BitStreamDeserializer1 (BitStream stream)
		{
				return new TournamentStatsModel () {
						games = stream.ReadInt32 (),
						A_B = (float)stream.ReadDouble (),
						B_C = (float)stream.ReadDouble (),
						bestRanks = SerializerNET.ReadFloatsSafe(stream), 
						bestPlayers = SerializerNET.ReadStringsSafe(stream), 
				};
		}

	
	
		[Test]
		public static void DataTest ()
		{
				TournamentStatsModel m = new TournamentStatsModel ();
				m.games = 1;
				m.A_B = 2.5f;
				m.B_C = 3.0f;
				
				m.bestRanks = new float[]{ 0.1f,0.2f };
				m.bestPlayers = new string[] { "p1","p2"};

				// Create write stream with some data
				BitStream w = new BitStream (true);
				BitStreamSerializer (w, m);
		
				// Create read stream from written data
				BitStream r = new BitStream (w._data, true);
				TournamentStatsModel m2 = (TournamentStatsModel)BitStreamDeserializer (r);

				Assert.AreEqual (m2.games, m.games);
				Assert.AreEqual (m2.A_B, m.A_B);
				Assert.AreEqual (m2.B_C, m.B_C);
				// NUnit's AreEqual compares arrays element by element, so these lines check the
				// contents rather than the identity of the arrays.
				Assert.AreEqual (m2.bestRanks, m.bestRanks);
				Assert.AreEqual (m2.bestPlayers, m.bestPlayers);
				
				
		}

}
}
