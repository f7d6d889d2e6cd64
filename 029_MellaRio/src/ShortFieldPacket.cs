/*
 * Builds an 8-byte packet tagged 128 whose setters fill fixed slots: 16-bit words at bytes 0 and
 * 2, single bytes at 4 and 6.
 */
using System;

internal class ShortFieldPacket : PacketBase
{
	internal ShortFieldPacket()
	{
		Tag(128);
		Size(8);
		data = new byte[8];
	}

	internal void SetPayloadWord(ushort value)
	{
		Array.Copy(BitConverter.GetBytes(value), 0, data, 2, 2);
	}

	internal void SetPayloadByte(byte value)
	{
		data[6] = value;
	}

	internal void SetLeadingWord(ushort value)
	{
		Array.Copy(BitConverter.GetBytes(value), 0, data, 0, 2);
	}

	internal void SetLeadingByte(byte value)
	{
		data[4] = value;
	}
}
