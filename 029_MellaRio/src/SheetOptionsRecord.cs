/// <summary>
/// Record tagged 2135 with a 16-byte body of fixed bytes. Byte 4 holds the LegendPosition value,
/// and byte 14 is 3 when active, else 1.
/// </summary>
internal class SheetOptionsRecord : PacketBase
{
	internal SheetOptionsRecord()
	{
		Tag(2135);
	}

	internal void WriteOptions(bool active, LegendPosition record)
	{
		Size(16);
		data = new byte[16];
		data[0] = 87;
		data[1] = 8;
		data[4] = (byte)record;
		data[12] = 89;
		data[13] = 64;
		if (active)
		{
			data[14] = 3;
			return;
		}
		data[14] = 1;
	}
}
