/*
 * Turns the token bytes of a defined name into an A1-style reference text that starts with '=' and
 * names a sheet or sheet range followed by a cell, area, whole-column or whole-row reference.
 * Sheet indices read from the data select entries of the name's string table. Token bytes other
 * than 0x3A and 0x3B produce the same fallback result as sheet index 65535 or 65534.
 */
using System;
using System.Text;


#pragma warning disable 1591
internal class FormulaFormatter
{
	// Methods
	internal FormulaFormatter()
	{
	}

	internal string BuildFormula(CellRecord3 name, bool shortHeader)
	{
		int messageKey = 7;
		StringBuilder text = new StringBuilder();
		text.Append('=');
		byte[] data = name.Data();
		string[] sheetNames = name.StringTable().SubAddresses();
		// The token byte comes after a 4-byte header, or after a 2-byte header when shortHeader is
		// set; data no longer than that header yields null.
		int offset = 4;
		if (shortHeader)
		{
			offset = 2;
		}
		if (data == null || data.Length <= offset)
		{
			return null;
		}

		byte token = data[offset];
		switch (token)
		{
			case 0x3A:
			{
				int firstSheet = BitConverter.ToUInt16(data, offset + 1);
				int lastSheet = BitConverter.ToUInt16(data, offset + 3);
				text.Append(sheetNames[firstSheet]);
				if (firstSheet != lastSheet)
				{
					text.Append(':');
					text.Append(sheetNames[lastSheet]);
				}
				text.Append('!');
				int row = BitConverter.ToUInt16(data, offset + 5);
				int column = data[offset + 7];
				byte flags = data[offset + 8];
				// A clear 0x40 bit marks the column absolute and a clear 0x80 bit marks the row
				// absolute; the stored row is zero-based, so a stored 4 prints as 5.
				if ((flags & 0x40) == 0)
				{
					text.Append('$');
				}
				text.Append(FormatDetector.ColumnNumberToLetters(column));
				if ((flags & 0x80) == 0)
				{
					text.Append('$');
				}
				text.Append(row + 1);
				return text.ToString();
			}

			case 0x3B:
			{
				int firstSheet = BitConverter.ToUInt16(data, offset + 1);
				int lastSheet = BitConverter.ToUInt16(data, offset + 3);
				if (firstSheet == 65535 || firstSheet == 65534)
				{
					return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey);
				}
				text.Append(sheetNames[firstSheet]);
				if (firstSheet != lastSheet)
				{
					text.Append(':');
					text.Append(sheetNames[lastSheet]);
				}
				text.Append('!');
				int firstRow = BitConverter.ToUInt16(data, offset + 5);
				int lastRow = BitConverter.ToUInt16(data, offset + 7);
				// Each column takes one byte and is followed by its flags byte, which puts the
				// columns at +9 and +11 and the flags at +10 and +12.
				int firstColumn = data[offset + 9];
				int lastColumn = data[offset + 11];
				byte flags;

				// Rows 0 to 65535 span every row, so only the two columns are written; the next
				// branch does the same for rows when the columns span 0 to 255.
				if (firstRow == 0 && lastRow == 65535)
				{
					flags = data[offset + 10];
					if ((flags & 0x40) == 0)
					{
						text.Append('$');
					}
					text.Append(FormatDetector.ColumnNumberToLetters(firstColumn));
					text.Append(':');
					flags = data[offset + 12];
					if ((flags & 0x40) == 0)
					{
						text.Append('$');
					}
					text.Append(FormatDetector.ColumnNumberToLetters(lastColumn));
					return text.ToString();
				}

				if (firstColumn == 0 && lastColumn == 255)
				{
					flags = data[offset + 10];
					if ((flags & 0x80) == 0)
					{
						text.Append('$');
					}
					text.Append(firstRow + 1);
					text.Append(':');
					flags = data[offset + 12];
					if ((flags & 0x80) == 0)
					{
						text.Append('$');
					}
					text.Append(lastRow + 1);
					return text.ToString();
				}

				flags = data[offset + 10];
				if ((flags & 0x40) == 0)
				{
					text.Append('$');
				}
				text.Append(FormatDetector.ColumnNumberToLetters(firstColumn));
				if ((flags & 0x80) == 0)
				{
					text.Append('$');
				}
				text.Append(firstRow + 1);
				text.Append(':');
				flags = data[offset + 12];
				if ((flags & 0x40) == 0)
				{
					text.Append('$');
				}
				text.Append(FormatDetector.ColumnNumberToLetters(lastColumn));
				if ((flags & 0x80) == 0)
				{
					text.Append('$');
				}
				text.Append(lastRow + 1);
				return text.ToString();
			}

			default:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey);
		}
	}
}
