/*
 * Builds a four-byte packet tagged 251 whose first byte is the cursor's state and whose bytes 2–3
 * take a short.
 */
using System;

internal class AddressPacket : PacketBase
{
	private SheetCursor cursor;

	internal AddressPacket(SheetCursor A_0)
	{
		cursor = A_0;
		Tag(251);
		InitializeHeader();
	}

	internal void InitializeHeader()
	{
		short a = 4;
		Size(a);
		data = new byte[Size()];
		data[0] = cursor.State;
	}

	internal void WriteOpcode(short A_0)
	{
		Array.Copy(BitConverter.GetBytes(A_0), 0, data, 2, 2);
	}
}
