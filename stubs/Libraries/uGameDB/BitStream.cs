// Stand-in for uGameDB's BitStream and BitStreamCodec (the database form of the game's models): the same stream
// as the uLink stand-in's, with codecs of its own.
namespace uGameDB
{
	public class BitStream : uLink.BitStreamBase<BitStream>
	{
		public BitStream(bool isTypeSafe) : base(isTypeSafe) { }
		public BitStream(byte[] data, bool isTypeSafe) : base(data, isTypeSafe) { }
	}

	public sealed class BitStreamCodec : uLink.BitStreamCodecBase<BitStream> { }
}
