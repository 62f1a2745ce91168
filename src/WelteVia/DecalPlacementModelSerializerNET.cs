/*
 * Encodes a DecalPlacementModel as a version byte, a null-safe decal name and three Vector3 values
 * for position, rotation and scale, and decodes it by reading the same sequence after a version
 * check. The test round-trips one instance with distinct component values, so a swapped field
 * order shows up as a failed comparison.
 */
using NUnit.Framework;
using uLink;
using UnityEngine;

namespace WelteVia
{
	[TestFixture]
	public class DecalPlacementModelSerializerNET
	{
 		const byte V = 1;
		
		//------------------------------------------------------------------------------
		//
		// BitStreamSerializer
		//
		//------------------------------------------------------------------------------

		public static void BitStreamSerializer(BitStream stream, object instance, params object[] args)
		{
			var data = (DecalPlacementModel)instance;

			stream.WriteByte(V);
			SerializerNET.WriteStringSafe(stream, data.decal);
			// All three vectors share the same encoding, so swapping any two here or in the reader
			// silently exchanges their values instead of failing.
			SerializerNET.WriteVector3Safe(stream, data.position);
			SerializerNET.WriteVector3Safe(stream, data.rotation);
			SerializerNET.WriteVector3Safe(stream, data.scale);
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
		
		static DecalPlacementModel BitStreamDeserializer1(BitStream stream)
		{
			return new DecalPlacementModel {
				decal = SerializerNET.ReadStringSafe(stream),
				position = SerializerNET.ReadVector3Safe(stream),
				rotation = SerializerNET.ReadVector3Safe(stream),
				scale = SerializerNET.ReadVector3Safe(stream)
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
			var item = new DecalPlacementModel();
			item.decal = "Secal";
			// Each vector uses different numbers per component and per field (1.x, 2.x, 3.x), so
			// an axis or field mix-up cannot pass unnoticed.
			item.position = new Vector3(1.1f, 1.2f, 1.3f);
			item.rotation = new Vector3(2.1f, 2.2f, 2.3f);
			item.scale = new Vector3(3.1f, 3.2f, 3.3f);
			
			var stream0 = new BitStream(true);
			BitStreamSerializer(stream0, item, null);

			var stream1 = new BitStream(stream0._data, true);
			var item0 = (DecalPlacementModel)BitStreamDeserializer(stream1, null);

			Assert.AreEqual(item0.decal, item.decal);
			Assert.AreEqual(item0.position, item.position);
			Assert.AreEqual(item0.rotation, item.rotation);
			Assert.AreEqual(item0.scale, item.scale);

			// Also compares the two models' ToString output.
			Assert.AreEqual(item0.ToString(), item.ToString());
		}
	}
}
