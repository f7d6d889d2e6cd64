/*
 * Builds a name packet: a 2-byte character count, a flag byte set to 1 when the encoded and
 * character lengths differ, then the encoded bytes.
 */
using System;

internal class NameWriter : PacketBase
{
	internal NameWriter()
	{
		Tag(442);
	}

	internal void WriteName(string name)
	{
		byte[] bytes = StringCodec.GetCompactBytes(name);
		Size((short)(bytes.Length + 3));
		data = new byte[Size()];
		Array.Copy(BitConverter.GetBytes(name.Length), data, 2);
		if (bytes.Length != name.Length)
		{
			data[2] = 1;
		}
		Array.Copy(bytes, 0, data, 3, Size() - 3);
	}
}
