/*
 * Builds a 4-byte packet tagged 4163 with the port's low 16 bits in bytes 0–1 and, at byte 2, 1
 * when enabled or 2 when not.
 */
using System;

internal class FlaggedPortPacket : PacketBase
{
	internal FlaggedPortPacket(bool enabled, int port)
	{
		Tag(4163);
		Size(4);
		data = new byte[4];
		if (!enabled)
		{
			data[2] = 2;
		}
		else
		{
			data[2] |= 1;
		}
		Array.Copy(BitConverter.GetBytes((ushort)port), 0, data, 0, 2);
	}
}
