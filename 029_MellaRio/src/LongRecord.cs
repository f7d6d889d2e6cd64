/*
 * Record id 159 with an 8-byte payload: an unsigned then a signed 32-bit value, in platform byte
 * order.
 */
using System;

internal class LongRecord : BiffRecord
{
	internal LongRecord()
	{
		this.recordId = 159;
	}

	internal void WriteLongPair(uint first, int second)
	{
		this.payload = new byte[8];
		Array.Copy(BitConverter.GetBytes(first), 0, this.payload, 0, 4);
		Array.Copy(BitConverter.GetBytes(second), 0, this.payload, 4, 4);
	}
}
