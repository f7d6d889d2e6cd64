/// <summary>
/// Builds a default packet header from fixed values written in a set order, and hands it to the
/// base class as its default buffer.
/// </summary>
internal class DefaultHeaderFactory : PacketFactoryBase
{
	public static PacketHeader CreateDefaultHeader()
	{
		PacketHeader header = new PacketHeader();
		header.WriteByte(1);
		header.Write((short)0);
		header.Write(61449);
		header.WriteInt64(16L);
		return header;
	}

	protected override PacketBuffer CreateDefaultBuffer()
	{
		// A new header is built on each call.
		return CreateDefaultHeader().ToBuffer();
	}
}
