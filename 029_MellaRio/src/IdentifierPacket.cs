/*
 * Builds a 16-byte packet that holds the id at offset 2, with byte 12 flagging hidden.
 */
using System;
using System.Text;

internal class IdentifierPacket : PacketBase
{
	internal IdentifierPacket(ushort id,bool visible)
	{
		Tag(2188);
		Size(16);
		data = new byte[Size()];
		data[0] = 140;
		data[1] = 8;
		Array.Copy(BitConverter.GetBytes(id), 0, data, 2, 2);
		if (!visible)
		{
			data[12] = 1;
		}
	}
}
