/*
 * Builds a two-byte packet holding value truncated to an unsigned 16-bit integer.
 */
using System;
using System.Text;

internal class UInt16Packet : PacketBase
{
	internal UInt16Packet(int value)
	{
		Tag(4134);
		Size(2);
		data = new byte[2];
		Array.Copy(BitConverter.GetBytes((ushort)value), data, 2);
	}
}
