internal class BitmapRecord2 : RecordBase
{
	internal BitmapRecord2()
	{
		this.SetCode(171);
		this.SetLength(34);
		this.Data = new byte[34];
		// All 256 bits start set.
		this.Data[0] = 32;
		this.Data[1] = 0;
		for (int i = 2; i < 34; i++)
		{
			this.Data[i] = byte.MaxValue;
		}
	}

	internal void ClearBit(byte index)
	{
		// Index 13 gives byte 2 + 1 = 3 and mask 1 << 5 = 32.
		byte b = (byte)(index / 8);
		byte b2 = (byte)(index % 8);
		byte b3 = (byte)(1 << (int)b2);
		// Precondition: the bit is still set, since subtracting a clear bit borrows into the other
		// bits.
		this.Data[2 + (int)b] = (byte)(this.Data[2 + (int)b] - b3);
	}
}
