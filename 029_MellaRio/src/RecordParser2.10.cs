/*
 * Two static scanners step through a formula token stream, using each leading token byte to decide
 * how many bytes to skip. TryReadEntries checks whether cell, range, name or sheet-qualified
 * tokens cover the target row and column, resolving relative tokens against baseRow and
 * baseColumn. On token 1 it fetches a replacement byte array from the worksheet and restarts
 * there. TrySkipEntries uses the same token sizes but only compares sheet-indexed tokens against
 * workbook.ffe(). Both return false at the end of the range or on an unknown token, so the two
 * size tables must change together.
 */
using System;
using System.Collections;

internal partial class RecordParser2
{
	/// <summary>
	/// Walks a formula token stream and reports whether it refers to the cell at
	/// <paramref name="row"/>, <paramref name="column"/>. A start of -1 means the
	/// stream begins with a four-byte length prefix.
	/// </summary>
	internal static bool TryReadEntries(int baseRow, int baseColumn, byte[] data, int start, int end, int row, int column, int sheetIndex, Worksheet2 worksheet, bool checkDirectReferences, Hashtable names)
	{
		// Runs on every entry, including each recursive restart triggered by token 1.
		worksheet.xlv();
		int pos = start;
		if (pos == -1)
		{
			pos = 4;
			// For example, a prefix value of 20 gives end 24, so the tokens occupy bytes 4 to 23.
			end = BitConverter.ToInt32(data, 0) + pos;
		}
		// The loop stops once pos reaches or passes end. A truncated array makes the BitConverter
		// or index reads throw instead of returning false.
		while (pos < end)
		{
			byte token = data[pos];
			switch (token)
			{
				case 1:
				{
					// Bytes 1 to 4 hold a row and bytes 5 and 6 hold a column, which is why both
					// outcomes of this token span 7 bytes.
					int formulaRow = BitConverter.ToInt32(data, pos + 1);
					int formulaColumn = CellRefCodec.ReadColumnIndex(data, pos + 5);
					EvaluationContext2 context = worksheet.xkk(formulaRow, formulaColumn);
					if (context == null)
					{
						pos += 7;
						break;
					}
					ArrayFormula formula = context.lni();
					data = formula.awmu();
					// Restarts with start -1, so the passed end is replaced by the new array's
					// prefix. The nested result is returned directly, and tokens after this one in
					// the current stream are never examined.
					return TryReadEntries(baseRow, baseColumn, data, -1, end, row, column, sheetIndex, worksheet, checkDirectReferences, names);
				}
				case 2:
					pos += 7;
					break;
				// Operator-style tokens with no payload, one byte each.
				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
				case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
				case 19: case 20: case 21: case 22:
					pos++;
					break;
				case 23:
				{
					// The length counts two-byte characters, so a length of 5 advances 13 bytes:
					// the token, the 2-byte length and 10 bytes of text.
					int length = BitConverter.ToUInt16(data, pos + 1);
					pos += length * 2 + 3;
					break;
				}
				case 24:
					if (data[pos + 1] == 25)
					{
						pos += 14;
					}
					else if (data[pos + 1] == 29)
					{
						pos += 6;
					}
					else
					{
						// Only the token byte is skipped here, so the following byte is read as
						// the next token.
						pos++;
					}
					break;
				case 25:
				{
					byte attribute = data[pos + 1];
					// Attribute 4 carries a count followed by count + 1 two-byte jump entries. For
					// example, a count of 6 advances 18 bytes. Every other attribute is four bytes
					// long.
					if (attribute == 4)
					{
						ushort jumpCount = BitConverter.ToUInt16(data, pos + 2);
						pos += jumpCount * 2 + 6;
					}
					else
					{
						pos += 4;
					}
					break;
				}
				case 28: case 29:
					pos += 2;
					break;
				case 30: case 33: case 65: case 97:
				case 41: case 73: case 105:
					pos += 3;
					break;
				case 31:
				case 60: case 92: case 124:
					pos += 9;
					break;
				case 32: case 64: case 96:
				case 61: case 93: case 125:
					pos += 15;
					break;
				case 34: case 66: case 98:
					pos += 4;
					break;
				case 35: case 67: case 99:
				{
					// Stored one-based, so a stored 1 looks up key 0. A missing key yields null
					// from the Hashtable, and the token is simply skipped.
					int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
					if (names[nameIndex] != null)
					{
						return true;
					}
					pos += 5;
					break;
				}
				case 36: case 68: case 100:
					// Only these absolute tokens depend on checkDirectReferences. The relative and
					// sheet-qualified forms below are always tested.
					if (checkDirectReferences)
					{
						int refRow = BitConverter.ToInt32(data, pos + 1);
						int refColumn = CellRefCodec.ReadColumnIndex(data, pos + 5);
						if (refRow == row && refColumn == column)
						{
							return true;
						}
					}
					pos += 7;
					break;
				case 37: case 69: case 101:
					if (checkDirectReferences)
					{
						int firstRow = BitConverter.ToInt32(data, pos + 1);
						int lastRow = BitConverter.ToInt32(data, pos + 5);
						int firstColumn = CellRefCodec.ReadColumnIndex(data, pos + 9);
						int lastColumn = CellRefCodec.ReadColumnIndex(data, pos + 11);
						// Bounds are inclusive. For example, rows 2 to 5 and columns 1 to 3 match
						// the target (4, 3) and also (2, 1).
						if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
						{
							return true;
						}
					}
					pos += 13;
					break;
				case 40: case 72: case 104:
				case 42: case 74: case 106:
				case 57: case 89: case 121:
					pos += 7;
					break;
				case 43: case 75: case 107:
					pos += 13;
					break;
				case 44: case 76: case 108:
				{
					// The flag byte at pos + 6 is passed to both resolvers, so row and column are
					// offset from baseRow and baseColumn under the same flag.
					int refRow = CellRefCodec.ResolveRelativeRow(data, pos + 1, baseRow, data[pos + 6]);
					int refColumn = CellRefCodec.ResolveRelativeColumn(data, pos + 5, baseColumn, data[pos + 6]);
					if (refRow == row && refColumn == column)
					{
						return true;
					}
					pos += 7;
					break;
				}
				case 45: case 77: case 109:
				{
					// Each corner has its own flag byte: pos + 10 for the first row and column,
					// and pos + 12 for the last.
					int firstRow = CellRefCodec.ResolveRelativeRow(data, pos + 1, baseRow, data[pos + 10]);
					int lastRow = CellRefCodec.ResolveRelativeRow(data, pos + 5, baseRow, data[pos + 12]);
					int firstColumn = CellRefCodec.ResolveRelativeColumn(data, pos + 9, baseColumn, data[pos + 10]);
					int lastColumn = CellRefCodec.ResolveRelativeColumn(data, pos + 11, baseColumn, data[pos + 12]);
					if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
					{
						return true;
					}
					pos += 13;
					break;
				}
				case 58: case 90: case 122:
				{
					int refSheet = BitConverter.ToUInt16(data, pos + 1);
					// A reference to another sheet is skipped without reading its coordinates.
					if (refSheet == sheetIndex)
					{
						int refRow = BitConverter.ToInt32(data, pos + 3);
						int refColumn = CellRefCodec.ReadColumnIndex(data, pos + 7);
						if (refRow == row && refColumn == column)
						{
							return true;
						}
					}
					pos += 9;
					break;
				}
				case 59: case 91: case 123:
				{
					int refSheet = BitConverter.ToUInt16(data, pos + 1);
					if (refSheet == sheetIndex)
					{
						int firstRow = BitConverter.ToInt32(data, pos + 3);
						int lastRow = BitConverter.ToInt32(data, pos + 7);
						int firstColumn = CellRefCodec.ReadColumnIndex(data, pos + 11);
						int lastColumn = CellRefCodec.ReadColumnIndex(data, pos + 13);
						if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
						{
							return true;
						}
					}
					pos += 15;
					break;
				}
				default:
					return false;
			}
		}
		// The whole range was scanned and nothing covered the target.
		return false;
	}

	/// <summary>
	/// Walks a formula token stream and reports whether any cross-sheet reference
	/// resolves to a sheet other than the workbook's expected one. A start of -1
	/// means the stream begins with a four-byte length prefix.
	/// </summary>
	internal static bool TrySkipEntries(byte[] data, int start, int end, Workbook2 workbook)
	{
		int pos = start;
		if (pos == -1)
		{
			pos = 4;
			end = BitConverter.ToInt32(data, 0) + pos;
		}
		while (pos < end)
		{
			byte token = data[pos];
			switch (token)
			{
				// Only sizes matter here, so token 1 always advances 7 bytes and is never followed
				// into another stream.
				case 1: case 2:
				case 36: case 68: case 100:
				case 40: case 72: case 104:
				case 42: case 74: case 106:
				case 44: case 76: case 108:
					pos += 7;
					break;
				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
				case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
				case 19: case 20: case 21: case 22:
					pos++;
					break;
				case 23:
				{
					int length = BitConverter.ToUInt16(data, pos + 1);
					pos += length * 2 + 3;
					break;
				}
				case 24:
					if (data[pos + 1] == 25)
					{
						pos += 14;
					}
					else if (data[pos + 1] == 29)
					{
						pos += 6;
					}
					else
					{
						pos++;
					}
					break;
				case 25:
				{
					byte attribute = data[pos + 1];
					if (attribute == 4)
					{
						ushort jumpCount = BitConverter.ToUInt16(data, pos + 2);
						pos += jumpCount * 2 + 6;
					}
					else
					{
						pos += 4;
					}
					break;
				}
				case 28: case 29:
					pos += 2;
					break;
				case 30: case 33: case 65: case 97:
				case 41: case 73: case 105:
					pos += 3;
					break;
				case 31:
					pos += 9;
					break;
				case 32: case 64: case 96:
					pos += 15;
					break;
				case 34: case 66: case 98:
					pos += 4;
					break;
				case 35: case 67: case 99:
					pos += 5;
					break;
				case 37: case 69: case 101:
				case 43: case 75: case 107:
				case 45: case 77: case 109:
					pos += 13;
					break;
				case 57: case 89: case 121:
				{
					int refIndex = BitConverter.ToUInt16(data, pos + 1);
					// A single differing index is enough to answer true. The same test is repeated
					// for each sheet-indexed token and differs only in the advance: 7, 9 or 15
					// bytes.
					if (workbook.ffa().wuw(refIndex) != workbook.ffe())
					{
						return true;
					}
					pos += 7;
					break;
				}
				case 58: case 90: case 122:
				case 60: case 92: case 124:
				{
					int refIndex = BitConverter.ToUInt16(data, pos + 1);
					if (workbook.ffa().wuw(refIndex) != workbook.ffe())
					{
						return true;
					}
					pos += 9;
					break;
				}
				case 59: case 91: case 123:
				case 61: case 93: case 125:
				{
					int refIndex = BitConverter.ToUInt16(data, pos + 1);
					if (workbook.ffa().wuw(refIndex) != workbook.ffe())
					{
						return true;
					}
					pos += 15;
					break;
				}
				default:
					// An unknown token gives the same false as a clean scan, so callers cannot
					// tell the two apart.
					return false;
			}
		}
		return false;
	}
}
