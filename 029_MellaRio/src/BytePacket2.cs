/// <summary>
/// Builds a fixed 18-byte packet whose first byte holds the given value.
/// </summary>
internal class BytePacket2 : PacketBase
{
	internal BytePacket2(byte value)
	{
		Tag(4125);
		Size(18);
		data = new byte[18];
		data[0] = value;
	}
}
