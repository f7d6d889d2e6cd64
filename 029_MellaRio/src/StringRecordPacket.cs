/*
 * Builds a packet tagged 516 that holds a cell's row, column and format index, then its text as
 * single-byte characters after a 9-byte header.
 */
using System;

internal class StringRecordPacket : PacketBase
{
	internal StringRecordPacket()
	{
		Tag(516);
	}

	internal void WriteStringHeader(ushort row, ushort column, ushort formatIndex, string text)
	{
		// Empty text gives a 9-byte payload whose length and flag bytes stay zero.
		if (text == "")
		{
			Size(9);
			data = new byte[Size()];
			Array.Copy(BitConverter.GetBytes(row), 0, data, 0, 2);
			Array.Copy(BitConverter.GetBytes(column), 0, data, 2, 2);
			Array.Copy(BitConverter.GetBytes(formatIndex), 0, data, 4, 2);
			return;
		}
		byte[] array = SpreadsheetUtilities.EncodeAsSingleByteChars(text);
		Size((short)(9 + array.Length));
		data = new byte[Size()];
		Array.Copy(BitConverter.GetBytes(row), 0, data, 0, 2);
		Array.Copy(BitConverter.GetBytes(column), 0, data, 2, 2);
		Array.Copy(BitConverter.GetBytes(formatIndex), 0, data, 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, data, 6, 2);
		// Byte 8 is set to 1 only when the encoded byte count differs from the character count.
		if (text.Length != array.Length)
		{
			data[8] = 1;
		}
		Array.Copy(array, 0, data, 9, array.Length);
	}

	/// <summary>
	/// Overwrites bytes 2–3, the slot that holds the column, and needs data already made by
	/// WriteStringHeader.
	/// </summary>
	internal void SetStatus(ushort value)
	{
		Array.Copy(BitConverter.GetBytes(value), 0, data, 2, 2);
	}
}
