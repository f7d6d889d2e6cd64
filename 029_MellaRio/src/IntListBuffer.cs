/*
 * Packs each int in the list into the body as a two-byte value through ValueConverter.ToInt16, so
 * three values give a six-byte body.
 */
using System;
using System.Collections;

internal class IntListBuffer : PacketBase
{
	internal IntListBuffer(ArrayList values)
	{
		Tag(245);
		int size = 2 * values.Count;
		Size((short)size);
		data = new byte[Size()];
		int offset = 0;
		for (int i = 0; i < values.Count; i++)
		{
			Array.Copy(BitConverter.GetBytes(ValueConverter.ToInt16((int)values[i])), 0, data, offset, 2);
			offset += 2;
		}
	}
}
