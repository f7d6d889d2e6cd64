/*
 * Builds the payload for record type 2138 from two values, where -1 marks a value as absent.
 */
using System;

internal class SelectionRecord : PacketBase
{
	internal SelectionRecord()
	{
		this.ftx = 2138;
	}

	internal void SetSelection(int first, int second)
	{
		int value = 0;
		// When both values are given, a 16-byte template is used, with first at offset 10 and
		// second at offset 14.
		if (first != -1 && second != -1)
		{
			this.ftt = 16;
			this.data = new byte[16]
			{
				90,
				8,
				0,
				0,
				9,
				0,
				2,
				0,
				1,
				0,
				0,
				0,
				1,
				0,
				0,
				0
			};
			Array.Copy(BitConverter.GetBytes((ushort)first), 0, this.data, 10, 2);
			Array.Copy(BitConverter.GetBytes((ushort)second), 0, this.data, 14, 2);
			return;
		}
		// Otherwise the single given value goes into a 12-byte template. If both are -1, it writes
		// 65535.
		value = ((first != -1) ? first : second);
		this.ftt = 12;
		this.data = new byte[12]
		{
			90,
			8,
			0,
			0,
			9,
			0,
			1,
			0,
			1,
			0,
			5,
			0
		};
		Array.Copy(BitConverter.GetBytes((ushort)value), 0, this.data, 10, 2);
	}
}
