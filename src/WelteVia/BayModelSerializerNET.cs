/*
 * Turns a BayModel into a versioned bit-stream record and back, and checks that round trip with an
 * NUnit test. BitStreamSerializer writes the version byte V, then every field through
 * SerializerNET's null-safe helpers in a fixed order. BitStreamDeserializer reads the version and,
 * for a known one, hands off to BitStreamDeserializer1, which reads the same fields in the same
 * order. The field order is the wire format, so a change to one method must be made to the other,
 * and a changed layout needs a new version number with its own reader kept for old data.
 */
using NUnit.Framework;
using uLink;
using UnityEngine;

namespace WelteVia
{
	[TestFixture]
	public class BayModelSerializerNET
	{
 		/// <summary>
 		/// Format version written as the first byte of every record; the deserializer dispatches on
 		/// it, so records written under an older value stay readable only while a case for that
 		/// value remains.
 		/// </summary>
 		const byte V = 1;
		
		//------------------------------------------------------------------------------
		//
		// BitStreamSerializer
		//
		//------------------------------------------------------------------------------

		public static void BitStreamSerializer(BitStream stream, object instance, params object[] args)
		{
			// The codec signature passes the model as object, so an instance that is not a
			// BayModel fails this cast before anything is written.
			var data = (BayModel)instance;

			stream.WriteByte(V);
			SerializerNET.WriteStringsSafe(stream, data.weapons);
			// weaponBoosters is a two-dimensional array, so it uses the 2D helper, and the reader
			// must use the matching 2D read at the same position.
			SerializerNET.WriteStrings2Safe(stream, data.weaponBoosters);
			SerializerNET.WriteStringSafe(stream, data.engine);
			SerializerNET.WriteStringsSafe(stream, data.engineBoosters);
			SerializerNET.WriteStringSafe(stream, data.shield);
			SerializerNET.WriteStringsSafe(stream, data.shieldBoosters);
			SerializerNET.WriteStringSafe(stream, data.reactor);
			SerializerNET.WriteStringsSafe(stream, data.reactorBoosters);
			SerializerNET.WriteStringSafe(stream, data.hull);
			SerializerNET.WriteStringsSafe(stream, data.hullBoosters);
			SerializerNET.WriteStringsSafe(stream, data.paint);
			SerializerNET.WriteObjectsSafe(stream, data.decals);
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
			// Any version byte without a case, including one from a newer writer, ends in this
			// exception rather than a partial read.
			throw new UnityException("Unknown version " + version);
		}
		
		static BayModel BitStreamDeserializer1(BitStream stream)
		{
			// Object-initializer assignments run in written order, so these reads consume the
			// stream in exactly the order BitStreamSerializer wrote the fields.
			return new BayModel {
				weapons = SerializerNET.ReadStringsSafe(stream),
				weaponBoosters = SerializerNET.ReadStrings2Safe(stream),
				engine = SerializerNET.ReadStringSafe(stream),
				engineBoosters = SerializerNET.ReadStringsSafe(stream),
				shield = SerializerNET.ReadStringSafe(stream),
				shieldBoosters = SerializerNET.ReadStringsSafe(stream),
				reactor = SerializerNET.ReadStringSafe(stream),
				reactorBoosters = SerializerNET.ReadStringsSafe(stream),
				hull = SerializerNET.ReadStringSafe(stream),
				hullBoosters = SerializerNET.ReadStringsSafe(stream),
				paint = SerializerNET.ReadStringsSafe(stream),
				decals = SerializerNET.ReadObjectsSafe<DecalPlacementModel>(stream)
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
			var item = new BayModel();
			item.weapons = new string[]{"Weapon1","Weapon2"};
			item.weaponBoosters = new string[,]{{"Weapon1Booster"},{"Weapon2Booster"}};
			item.engine = "Engine";
			item.engineBoosters = new string[]{"EngineBooster1","EngineBooster2"};
			item.shield = "Shield";
			item.shieldBoosters = new string[]{"ShieldBooster1","ShieldBooster2"};
			item.reactor = "Reactor";
			item.reactorBoosters = new string[]{"ReactorBooster1","ReactorBooster2"};
			item.hull = "Hull";
			item.hullBoosters = new string[]{"HullBooster1","HullBooster2"};
			item.paint = new string[]{"Paint1","Paint2"};
			
			// The bytes written to stream0 seed a second stream for reading, so the test covers
			// the full write-then-read path.
			var stream0 = new BitStream(true);
			BitStreamSerializer(stream0, item, null);

			var stream1 = new BitStream(stream0._data, true);
			var item0 = (BayModel)BitStreamDeserializer(stream1, null);

			Assert.AreEqual(item0.weapons, item.weapons);
			Assert.AreEqual(item0.weaponBoosters, item.weaponBoosters);
			Assert.AreEqual(item0.engine, item.engine);
			Assert.AreEqual(item0.engineBoosters, item.engineBoosters);
			Assert.AreEqual(item0.shield, item.shield);
			Assert.AreEqual(item0.shieldBoosters, item.shieldBoosters);
			Assert.AreEqual(item0.reactor, item.reactor);
			Assert.AreEqual(item0.reactorBoosters, item.reactorBoosters);
			Assert.AreEqual(item0.hull, item.hull);
			Assert.AreEqual(item0.hullBoosters, item.hullBoosters);
			Assert.AreEqual(item0.paint, item.paint);
			// decals is never set above, so this compares only whatever value BayModel starts with
			// after a round trip.
			Assert.AreEqual(item0.decals, item.decals);

			Assert.AreEqual(item0.ToString(), item.ToString());
		}
	}
}
