/*
 * Builds the 8-byte record 159: the uint at offset 0 and the int at 4, in machine byte order.
 */
using System;

internal class PairWriter : BiffRecord
{
	internal PairWriter()
	{
		this.recordId = 159;
	}

	internal void WritePair(uint first, int second)
	{
		this.data = new byte[8];
		Array.Copy(BitConverter.GetBytes(first), 0, this.data, 0, 4);
		Array.Copy(BitConverter.GetBytes(second), 0, this.data, 4, 4);
	}
}
