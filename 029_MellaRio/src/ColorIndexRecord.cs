/*
 * Builds a record with tag 659 whose first two bytes hold an index and whose later bytes hold a
 * palette value or a string. Every fixed layout has the form low byte, 128, value, 255, which is
 * an index with bit 15 set followed by a value byte. SetStringValue instead grows the record to
 * carry UTF-16 text when the name is not in the shared table.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class ColorIndexRecord : PacketBase
{
	internal ColorIndexRecord()
	{
		Tag(659);
		Size(4);
	}

	/// <summary>
	/// Palettes 1 to 5 pick fixed layouts; any other number, including 0 or a negative, falls to
	/// the default, which is also SetIndexedValue's starting array.
	/// </summary>
	internal void SetColorPalette(int palette)
	{
		switch (palette)
		{
		case 1:
			data = new byte[4] { 0, 128, 0, byte.MaxValue };
			break;
		case 2:
			data = new byte[4] { 17, 128, 4, byte.MaxValue };
			break;
		case 3:
			data = new byte[4] { 18, 128, 7, byte.MaxValue };
			break;
		case 4:
			data = new byte[4] { 19, 128, 3, byte.MaxValue };
			break;
		case 5:
			data = new byte[4] { 20, 128, 6, byte.MaxValue };
			break;
		default:
			data = new byte[4] { 16, 128, 5, byte.MaxValue };
			break;
		}
	}

	internal void SetIndexedValue(ushort index, byte value)
	{
		data = new byte[4] { 16, 128, 5, byte.MaxValue };
		// Bit 15 is forced on. For example, index 3 becomes 0x8003, which BitConverter on a
		// little-endian machine writes as 3, 128; byte 3 stays 255.
		index |= 32768;
		Array.Copy(BitConverter.GetBytes(index), 0, data, 0, 2);
		data[2] = value;
	}

	internal void SetStringValue(ushort index, string name)
	{
		byte[] known = null;
		if (name != null)
		{
			// The name table is built once and kept in a shared static field; Dictionary.Add
			// throws if two keys are equal.
			if (ColorIndexTable.azod == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
				dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, 19), 0);
				dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, 19), 1);
				dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, 19), 2);
				dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, 19), 3);
				dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, 19), 4);
				dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, 19), 5);
				dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, 19), 6);
				dictionary.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, 19), 7);
				ColorIndexTable.azod = dictionary;
			}
			int value;
			if (ColorIndexTable.azod.TryGetValue(name, out value))
			{
				switch (value)
				{
				case 0:
					known = new byte[4] { 0, 128, 0, byte.MaxValue };
					break;
				case 1:
					known = new byte[4] { 19, 128, 3, byte.MaxValue };
					break;
				case 2:
					known = new byte[4] { 17, 128, 4, byte.MaxValue };
					break;
				case 3:
					known = new byte[4] { 16, 128, 5, byte.MaxValue };
					break;
				case 4:
					known = new byte[4] { 20, 128, 6, byte.MaxValue };
					break;
				case 5:
					known = new byte[4] { 18, 128, 7, byte.MaxValue };
					break;
				case 6:
					known = new byte[4] { 21, 128, 8, byte.MaxValue };
					break;
				case 7:
					known = new byte[4] { 22, 128, 9, byte.MaxValue };
					break;
				}
			}
		}
		if (known != null)
		{
			data = known;
			index = (ushort)(index | 0x8000);
		}
		else
		{
			// For unmatched names, size is the UTF-16 byte count plus 5, so "Ab" gives 4 bytes and
			// size 9. Bytes 2-3 hold the character count, byte 4 is 1, and the text starts at byte
			// 5.
			byte[] array = Encoding.Unicode.GetBytes(name);
			Size((short)(array.Length + 5));
			data = new byte[(uint)Size()];
			Array.Copy(BitConverter.GetBytes((ushort)name.Length), 0, data, 2, 2);
			data[4] = 1;
			Array.Copy(array, 0, data, 5, array.Length);
		}
		// Both branches end by putting the index in bytes 0-1; only known names get bit 15 set.
		Array.Copy(BitConverter.GetBytes(index), data, 2);
	}
}
