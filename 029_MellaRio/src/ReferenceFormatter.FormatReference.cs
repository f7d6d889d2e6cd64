/*
 * Renders a cell record's token bytes as a reference string that starts with '='. The token is
 * read at byte 4, or at byte 2 when useShortOffset is set. Sheet indices select names from the
 * record's SubAddresses table, columns are converted through DateConverter.asib, and flag bits
 * decide where '$' markers go. Token 58 produces a single cell and token 59 a range. Other tokens
 * return RecordTableEnumerator.b("", 19).
 */
using System;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class ReferenceFormatter
{
	internal ReferenceFormatter()
	{
	}

	internal string FormatReference(CellRecord3 record, bool useShortOffset)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append('=');
		byte[] array = record.Data();
		string[] array2 = record.StringTable().SubAddresses();
		int offset = 4;
		if (useShortOffset)
		{
			offset = 2;
		}
		// Missing data, or data with no byte at the token offset, returns null rather than the
		// marker string. Reads past the end of a short array later on throw.
		if (array == null || array.Length <= offset)
		{
			return null;
		}
		byte token = array[offset];
		switch (token)
		{
		case 58:
		{
			// Layout after the token: first sheet at +1, last sheet at +3, a 16-bit row at +5, the
			// column at +7 and flags at +8. Equal sheet indices print a single name.
			int firstSheet = BitConverter.ToUInt16(array, offset + 1);
			int lastSheet = BitConverter.ToUInt16(array, offset + 3);
			stringBuilder.Append(array2[firstSheet]);
			if (firstSheet != lastSheet)
			{
				stringBuilder.Append(':');
				stringBuilder.Append(array2[lastSheet]);
			}
			stringBuilder.Append('!');
			int row = BitConverter.ToUInt16(array, offset + 5);
			int column = array[offset + 7];
			byte flags = array[offset + 8];
			// A clear 64 bit puts '$' before the column and a clear 128 bit puts '$' before the
			// row. Rows are stored zero-based, so a stored 4 prints as 5.
			if ((flags & 64) == 0)
			{
				stringBuilder.Append('$');
			}
			stringBuilder.Append(DateConverter.asib(column));
			if ((flags & 128) == 0)
			{
				stringBuilder.Append('$');
			}
			stringBuilder.Append(row + 1);
			return stringBuilder.ToString();
		}
		case 59:
		{
			int firstSheet = BitConverter.ToUInt16(array, offset + 1);
			int lastSheet = BitConverter.ToUInt16(array, offset + 3);
			// Sheet indices 65535 and 65534 skip formatting and return the same marker string as
			// an unknown token.
			if (firstSheet == 65535 || firstSheet == 65534)
			{
				return RecordTableEnumerator.b("", 19);
			}
			stringBuilder.Append(array2[firstSheet]);
			if (firstSheet != lastSheet)
			{
				stringBuilder.Append(':');
				stringBuilder.Append(array2[lastSheet]);
			}
			stringBuilder.Append('!');
			// Range layout: rows at +5 and +7, columns at +9 and +11, each column followed by its
			// flag byte at +10 and +12.
			int firstRow = BitConverter.ToUInt16(array, offset + 5);
			int lastRow = BitConverter.ToUInt16(array, offset + 7);
			int firstColumn = array[offset + 9];
			int lastColumn = array[offset + 11];
			byte firstFlags;
			byte lastFlags;
			// Stored rows 0 to 65535 print as two columns with no row numbers. This check runs
			// first, so a range covering every row and every column prints as columns.
			if (firstRow == 0 && lastRow == 65535)
			{
				firstFlags = array[offset + 10];
				if ((firstFlags & 64) == 0)
				{
					stringBuilder.Append('$');
				}
				stringBuilder.Append(DateConverter.asib(firstColumn));
				stringBuilder.Append(':');
				lastFlags = array[offset + 12];
				if ((lastFlags & 64) == 0)
				{
					stringBuilder.Append('$');
				}
				stringBuilder.Append(DateConverter.asib(lastColumn));
				return stringBuilder.ToString();
			}
			// Columns 0 to 255 print as two row numbers only, with '$' controlled by the 128 bits.
			if (firstColumn == 0 && lastColumn == 255)
			{
				firstFlags = array[offset + 10];
				if ((firstFlags & 128) == 0)
				{
					stringBuilder.Append('$');
				}
				stringBuilder.Append(firstRow + 1);
				stringBuilder.Append(':');
				lastFlags = array[offset + 12];
				if ((lastFlags & 128) == 0)
				{
					stringBuilder.Append('$');
				}
				stringBuilder.Append(lastRow + 1);
				return stringBuilder.ToString();
			}
			firstFlags = array[offset + 10];
			if ((firstFlags & 64) == 0)
			{
				stringBuilder.Append('$');
			}
			stringBuilder.Append(DateConverter.asib(firstColumn));
			if ((firstFlags & 128) == 0)
			{
				stringBuilder.Append('$');
			}
			stringBuilder.Append(firstRow + 1);
			stringBuilder.Append(':');
			lastFlags = array[offset + 12];
			if ((lastFlags & 64) == 0)
			{
				stringBuilder.Append('$');
			}
			stringBuilder.Append(DateConverter.asib(lastColumn));
			if ((lastFlags & 128) == 0)
			{
				stringBuilder.Append('$');
			}
			stringBuilder.Append(lastRow + 1);
			return stringBuilder.ToString();
		}
		default:
			return RecordTableEnumerator.b("", 19);
		}
	}
}
