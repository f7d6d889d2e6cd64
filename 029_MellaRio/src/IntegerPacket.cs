internal class IntegerPacket : RecordBase
{
	internal IntegerPacket()
	{
		eml((short)2133);
	}

	internal void WriteInt(int value)
	{
		emh(12);
		// The record is always 12 bytes, and only the low byte of the value is kept.
		emd = new byte[12];
		emd[0] = 85;
		emd[1] = 8;
		emd[4] = (byte)value;
	}
}
