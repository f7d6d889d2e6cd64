/*
 * Builds a tag 153 record whose two bytes hold value × 256 + offset, rounded half up; for example
 * 1.5 with offset 0 stores 384. Non-positive values leave both bytes zero.
 */
using System;

internal class ScaledValueRecord : PacketBase
{
	internal ScaledValueRecord(double value, int offset)
	{
		Tag(153);
		Size(2);
		data = new byte[2];
		if (value > 0d)
		{
			ushort scaled = (ushort)Math.Floor(value * 256d + offset + 0.5);
			Array.Copy(BitConverter.GetBytes(scaled), data, 2);
		}
	}
}
