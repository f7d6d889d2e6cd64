using System;
using System.Collections.Generic;
using System.Text;

internal class ColorIndexRecord : PacketBase
{
	internal ColorIndexRecord()
	{
		ftx((short)659);
		ftt(4);
	}

	internal void SetColorPalette(int palette)
	{
		switch (palette)
		{
		case 1:
			ftp = new byte[4] { 0, 128, 0, byte.MaxValue };
			break;
		case 2:
			ftp = new byte[4] { 17, 128, 4, byte.MaxValue };
			break;
		case 3:
			ftp = new byte[4] { 18, 128, 7, byte.MaxValue };
			break;
		case 4:
			ftp = new byte[4] { 19, 128, 3, byte.MaxValue };
			break;
		case 5:
			ftp = new byte[4] { 20, 128, 6, byte.MaxValue };
			break;
		default:
			ftp = new byte[4] { 16, 128, 5, byte.MaxValue };
			break;
		}
	}

	internal void SetIndexedValue(ushort index, byte value)
	{
		ftp = new byte[4] { 16, 128, 5, byte.MaxValue };
		index |= 32768;
		Array.Copy(BitConverter.GetBytes(index), 0, ftp, 0, 2);
		ftp[2] = value;
	}

	internal void SetStringValue(ushort index, string name)
	{
		byte[] known = null;
		if (name != null)
		{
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
			ftp = known;
			index = (ushort)(index | 0x8000);
		}
		else
		{
			byte[] array = Encoding.Unicode.GetBytes(name);
			ftt((short)(array.Length + 5));
			ftp = new byte[(uint)fts()];
			Array.Copy(BitConverter.GetBytes((ushort)name.Length), 0, ftp, 2, 2);
			ftp[4] = 1;
			Array.Copy(array, 0, ftp, 5, array.Length);
		}
		Array.Copy(BitConverter.GetBytes(index), ftp, 2);
	}
}
