// Stand-in for uGameDB's BitStream and BitStreamCodec (the database form of the game's models): the same stream
// as the uLink stand-in's, with codecs of its own.
using System;

namespace uGameDB
{
	public class BitStream : uLink.BitStreamBase<BitStream>
	{
		public BitStream(bool isTypeSafe) : base(isTypeSafe) { }
		public BitStream(byte[] data, bool isTypeSafe) : base(data, isTypeSafe) { }
	}

	public static class BitStreamCodec
	{
		public delegate object Deserializer(BitStream stream, params object[] codecOptions);
		public delegate void Serializer(BitStream stream, object value, params object[] codecOptions);

		public static void Add<T>(Deserializer deserializer, Serializer serializer)
		{
			BitStream.AddCodec(typeof(T), s => deserializer(s), (s, v) => serializer(s, v));
		}

		public static void AddAndMakeArray<T>(Deserializer deserializer, Serializer serializer) { Add<T>(deserializer, serializer); }
	}
}
