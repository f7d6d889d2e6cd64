/// <summary>
/// Tag-2133 record whose WriteInt builds a 12-byte payload keeping only the value's low byte, at
/// offset 4.
/// </summary>
internal class IntegerPacket : PacketBase
{
	internal IntegerPacket()
	{
		Tag(2133);
	}

	internal void WriteInt(int value)
	{
		Size(12);
		data = new byte[12];
		data[0] = 85;
		data[1] = 8;
		data[4] = (byte)value;
	}
}
