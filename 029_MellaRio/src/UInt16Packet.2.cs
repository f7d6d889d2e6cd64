/*
 * Tag-22 record whose two-byte payload holds one ushort in BitConverter byte order.
 */
using System;

internal class UInt16Packet : PacketBase
{
	internal UInt16Packet()
	{
		Tag((short)22);
		Size(2);
		data = new byte[2];
	}

	internal void WriteUInt16(ushort value)
	{
		Array.Copy(BitConverter.GetBytes(value), 0, data, 0, 2);
	}
}
