using System;
using System.Text;

internal class TextPacket : RecordBase
{
	internal TextPacket()
	{
		eml((short)2048);
	}

	internal void WriteText(CellRange7 range, string text)
	{
		byte[] array = Encoding.Unicode.GetBytes(text);
		// Text is written as UTF-16, two bytes per char, after a 12-byte fixed part; a 5-char
		// string gives 22.
		emh((short)(array.Length + 12));
		emd = new byte[(int)emg()];
		emd[1] = 8;
		Array.Copy(BitConverter.GetBytes((ushort)range.StartRow), 0, emd, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.StartColumn), 0, emd, 4, 2);
		// End row and end column are written as two bytes each, like the start.
		Array.Copy(BitConverter.GetBytes((ushort)range.EndRow), 0, emd, 6, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.EndColumn), 0, emd, 8, 2);
		Array.Copy(array, 0, emd, 10, array.Length);
	}
}
