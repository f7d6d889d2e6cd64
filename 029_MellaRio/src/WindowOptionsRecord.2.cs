/// <summary>
/// Twelve-byte record with fixed starting bytes. SetFlag(false) clears byte 4, and SetFlag(true)
/// leaves it unchanged.
/// </summary>
internal class WindowOptionsRecord : PacketBase
{
	internal WindowOptionsRecord()
	{
		Tag((short)2137);
		Size(12);
		data = new byte[Size()];
		data[0] = 89;
		data[1] = 8;
		data[4] = 1;
	}

	internal void SetFlag(bool value)
	{
		if (!value)
		{
			data[4] = 0;
		}
	}
}
