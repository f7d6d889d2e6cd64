/*
 * Shifts row numbers in place inside a byte-coded token stream, for references that sit at or
 * below a range's start row and inside its column bounds. The loop reads each token's leading
 * byte, edits any row fields it carries and steps past its operand bytes. Every row write goes
 * back into the same two bytes it was read from, so the stream's length and layout never change.
 * An unrecognised token ends the scan.
 */
using System;
using System.Text;
using System.Drawing.Imaging;

internal partial class RecordRewriter
{
	/// <summary>
	/// position and end bound the bytes to scan; rowShift may be negative, and a shift of zero
	/// leaves data untouched.
	/// </summary>
	internal static void PatchOperands(CellRange7 range, int rowShift, SheetContext context, bool adjustLocal, byte[] data, int position, int end)
	{
		if (rowShift == 0)
		{
			return;
		}
		if (position == -1)
		{
			// Passing -1 means the first two bytes hold the stream length, so scanning starts just
			// after them.
			position = 2;
			// Example: data[0..1] reading 10 gives end 12, so bytes 2 through 11 are scanned.
			end = BitConverter.ToUInt16(data, 0) + position;
		}
		while (position < end)
		{
			byte token = data[position];
			switch (token)
			{
			case 1:
			{
				// Row is read at offset 1 and column at offset 3; the row moves only when it is at
				// or past range.StartRow and the column lies between range.EndRow and
				// range.EndColumn.
				int row = BitConverter.ToUInt16(data, position + 1);
				byte column = data[position + 3];
				if (row >= range.StartRow && column >= range.EndRow && column <= range.EndColumn)
				{
					row += rowShift;
					// The first two bytes of the int's GetBytes output are the 16-bit row, laid
					// out in the same byte order that ToUInt16 reads.
					Array.Copy(BitConverter.GetBytes(row), 0, data, position + 1, 2);
				}
				position += 5;
				break;
			}
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
			case 22:
				position++;
				break;
			case 23:
			{
				// A nonzero flag at offset 2 means two bytes per counted unit: count 4 with the
				// flag set skips 4*2+3 = 11 bytes.
				byte count = data[position + 1];
				if (data[position + 2] != 0)
				{
					position += count * 2 + 3;
				}
				else
				{
					position += count + 3;
				}
				break;
			}
			case 24:
				// The byte after the token picks the operand size; any other value skips only the
				// token byte.
				if (data[position + 1] == 25)
				{
					position += 14;
				}
				else if (data[position + 1] == 29)
				{
					position += 6;
				}
				else
				{
					position++;
				}
				break;
			case 25:
			{
				byte kind = data[position + 1];
				if (kind == 4)
				{
					ushort length = BitConverter.ToUInt16(data, position + 2);
					// Kind 4 carries a 2-byte length; length + 1 two-byte offsets follow 4 header bytes.
					position += length * 2 + 6;
				}
				else
				{
					position += 4;
				}
				break;
			}
			case 28:
			case 29:
				position += 2;
				break;
			case 30:
			case 33:
			case 65:
			case 97:
				position += 3;
				break;
			case 31:
				position += 9;
				break;
			case 32:
			case 64:
			case 96:
				position += 8;
				break;
			case 34:
			case 66:
			case 98:
				position += 4;
				break;
			case 35:
			case 67:
			case 99:
				position += 5;
				break;
			case 36:
			case 68:
			case 100:
			{
				// These row edits happen only when adjustLocal is true, but the operand bytes are
				// skipped either way.
				if (adjustLocal)
				{
					int row = BitConverter.ToUInt16(data, position + 1);
					byte column = data[position + 3];
					if (row >= range.StartRow && column >= range.EndRow && column <= range.EndColumn)
					{
						row += rowShift;
						Array.Copy(BitConverter.GetBytes(row), 0, data, position + 1, 2);
					}
				}
				position += 5;
				break;
			}
			case 37:
			case 43:
			case 69:
			case 75:
			case 101:
			case 107:
			{
				if (adjustLocal)
				{
					byte firstColumn = data[position + 5];
					byte lastColumn = data[position + 7];
					// Both row ends are shifted independently, so a span that starts above
					// range.StartRow keeps its first row and moves only its end.
					if (firstColumn >= range.EndRow && lastColumn <= range.EndColumn)
					{
						int firstRow = BitConverter.ToUInt16(data, position + 1);
						if (firstRow >= range.StartRow)
						{
							firstRow += rowShift;
							Array.Copy(BitConverter.GetBytes(firstRow), 0, data, position + 1, 2);
						}
						int lastRow = BitConverter.ToUInt16(data, position + 3);
						if (lastRow >= range.StartRow)
						{
							lastRow += rowShift;
							if (lastRow > 65535)
							{
								// Example: last row 65530 plus a shift of 10 gives 65540, which is
								// clamped to 65535, the largest value a two-byte field holds.
								lastRow = 65535;
							}
							Array.Copy(BitConverter.GetBytes(lastRow), 0, data, position + 3, 2);
						}
					}
				}
				position += 9;
				break;
			}
			case 38:
			case 39:
			case 40:
			case 70:
			case 71:
			case 72:
			case 102:
			case 103:
			case 104:
				position += 7;
				break;
			case 41:
			case 73:
			case 105:
				position += 3;
				break;
			case 42:
			case 44:
			case 74:
			case 76:
			case 106:
			case 108:
				position += 5;
				break;
			case 45:
			case 77:
			case 109:
				position += 9;
				break;
			case 57:
			case 89:
			case 121:
				position += 7;
				break;
			case 58:
			case 90:
			case 122:
			{
				int sheetIndex = BitConverter.ToUInt16(data, position + 1);
				// The two-byte index at offset 1 must resolve to this context's sheet, and the row
				// and column fields sit two bytes later than in the local form.
				if (context.jsn().rdz().kji(sheetIndex) == context.juy())
				{
					int row = BitConverter.ToUInt16(data, position + 3);
					byte column = data[position + 5];
					if (row >= range.StartRow && column >= range.EndRow && column <= range.EndColumn)
					{
						row += rowShift;
						Array.Copy(BitConverter.GetBytes(row), 0, data, position + 3, 2);
					}
				}
				position += 7;
				break;
			}
			case 59:
			case 91:
			case 123:
			{
				int sheetIndex = BitConverter.ToUInt16(data, position + 1);
				if (context.jsn().rdz().kji(sheetIndex) == context.juy())
				{
					byte firstColumn = data[position + 7];
					byte lastColumn = data[position + 9];
					if (firstColumn >= range.EndRow && lastColumn <= range.EndColumn)
					{
						int firstRow = BitConverter.ToUInt16(data, position + 3);
						if (firstRow >= range.StartRow)
						{
							firstRow += rowShift;
							Array.Copy(BitConverter.GetBytes(firstRow), 0, data, position + 3, 2);
						}
						int lastRow = BitConverter.ToUInt16(data, position + 5);
						if (lastRow >= range.StartRow)
						{
							lastRow += rowShift;
							if (lastRow > 65535)
							{
								lastRow = 65535;
							}
							Array.Copy(BitConverter.GetBytes(lastRow), 0, data, position + 5, 2);
						}
					}
				}
				position += 11;
				break;
			}
			case 60:
			case 92:
			case 124:
				position += 7;
				break;
			case 61:
			case 93:
			case 125:
				position += 11;
				break;
			default:
				// Stopping here leaves every later byte unchanged, since an unknown token's
				// operand length cannot be known.
				return;
			}
		}
	}
}
