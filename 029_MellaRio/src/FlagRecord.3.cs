/*
 * Builds record 168 as 8 bytes: a 32-bit value, then byte 4 set to 1 when the flag is set.
 */
using System;

internal class FlagRecord : RecordBase2
{
	internal FlagRecord()
	{
		this.iws = 168;
	}

	internal void SerializeFlag(BooleanValue2 value)
	{
		this.iwr = new byte[8];
		Array.Copy(BitConverter.GetBytes(value.atzq()), 0, this.iwr, 0, 4);
		if (value.atzp())
		{
			this.iwr[4] = 1;
		}
	}
}
