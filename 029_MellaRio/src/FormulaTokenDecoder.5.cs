/*
 * Turns a cell's binary formula token bytes into R1C1-style formula text, built up in one shared
 * StringBuilder. ParseFormula checks whether the cell's bytes point at another cell that holds the
 * formula, picks the token bytes and the isShared mode, and passes them to DecodeTokens. The
 * Format methods turn reference and area tokens into strings such as R[2]C1 or C3:C5. The Append
 * methods edit the shared output in place, using an ArrayList of start offsets, one per operand
 * text, as a stack. Function appenders insert commas and leading text at those offsets, append
 * closing text and collapse the entries, so each finished call is tracked by a single entry.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Text;

internal partial class FormulaTokenDecoder
{
	/// <summary>
	/// Decoded text accumulates here across every Append call; the offsets stored in the positions
	/// lists are indexes into this buffer, so any insert before an offset shifts the text that
	/// comes after it.
	/// </summary>
	private StringBuilder output;

	private Workbook2 workbook;

	private int level;

	/// <summary>
	/// Read position inside the token bytes for array constants; AppendArray advances it past each
	/// constant it reads, and the value carries over to the next call.
	/// </summary>
	private int cursor;

	internal FormulaTokenDecoder(Workbook2 workbook)
	{
		output = new StringBuilder();
		this.workbook = workbook;
	}

	/// <summary>
	/// Byte 2 of the cell data selects the mode, so the data must hold at least three bytes, and
	/// six when that byte is 1.
	/// </summary>
	internal string ParseFormula(Cell3 cell)
	{
		byte[] array = cell.GetData();
		int num = 2;
		if (array[num] == 1)
		{
			// A ushort row at bytes 3–4 and a column byte at 5 name the cell whose data supplies
			// the tokens; the current cell's own row and column are still used for relative
			// offsets.
			ushort row = BitConverter.ToUInt16(array, num + 1);
			byte column = array[num + 3];
			Cell3 shared = cell.Workbook2().adzx((int)row, (int)column, false);
			// Returns null when the referenced cell has no data, so callers get no text for such a
			// formula.
			if (shared.Data() == null)
			{
				return null;
			}
			// The isShared flag passed on is the negation of aboi on the referenced data.
			return DecodeTokens(-1, -1, shared.Data().aboj(), cell.GetRow(), cell.GetColumn(), !shared.Data().aboi());
		}
		// A plain formula is decoded from this cell's own bytes with no shared mode and index -1.
		return ParseFormulaAt(-1, array, cell.GetRow(), cell.GetColumn(), false);
	}

	/// <summary>
	/// Forwards to DecodeTokens with -1 as its second argument; the index and isShared values are
	/// passed through unchanged.
	/// </summary>
	internal string ParseFormulaAt(int index, byte[] data, int row, int column, bool isShared)
	{
		return DecodeTokens(index, -1, data, row, column, isShared);
	}

	private void AppendArray(byte[] data, ArrayList positions)
	{
		// Records where this constant starts, so a following function or attribute token can find
		// the start of the braces.
		positions.Add(output.Length);
		output.Append('{');
		// The column count is stored minus one in a single byte, and the row count minus one in a
		// ushort, so a stored 0 means one element; for example bytes 1,0,0 give two columns and
		// one row.
		int columns = data[cursor] + 1;
		cursor++;
		int rows = BitConverter.ToUInt16(data, cursor) + 1;
		cursor += 2;
		for (int row = 0; row < rows; row++)
		{
			for (int column = 0; column < columns; column++)
			{
				// Commas go only between columns and ';' only between rows, so a 2×2 array of
				// numbers 1, 2, 3, 4 prints as {1,2;3,4}.
				bool isLast = column == columns - 1;
				byte type = data[cursor];
				switch (type)
				{
				// An empty element takes nine bytes, a type byte plus eight payload bytes, and
				// adds only its separator.
				case 0:
					cursor += 9;
					if (!isLast)
					{
						output.Append(',');
					}
					break;
				case 1:
					cursor++;
					// The double is formatted by StringBuilder.Append, which uses the current
					// culture's number format.
					output.Append(BitConverter.ToDouble(data, cursor));
					cursor += 8;
					if (!isLast)
					{
						output.Append(',');
					}
					break;
				case 2:
				{
					// After the type byte come a ushort character count, a flag byte and then the
					// characters, so the text starts three bytes past the count.
					cursor++;
					int length = BitConverter.ToUInt16(data, cursor);
					output.Append("\"");
					if (length == 0)
					{
						cursor += 3;
					}
					else
					{
						string text;
						// A nonzero flag means two bytes per character (UTF-16); otherwise one
						// byte per character is read as code page 28591.
						if (data[cursor + 2] != 0)
						{
							text = Encoding.Unicode.GetString(data, cursor + 3, length * 2);
							cursor += 3 + length * 2;
						}
						else
						{
							text = Encoding.GetEncoding(28591).GetString(data, cursor + 3, length);
							cursor += 3 + length;
						}
						if (text != "")
						{
							// Embedded quotes are doubled, so a"b is written as "a""b".
							text = text.Replace("\"", "\"\"");
						}
						output.Append(text);
					}
					output.Append("\"");
					if (!isLast)
					{
						output.Append(',');
					}
					break;
				}
				case 3:
					break;
				case 4:
				{
					StringBuilder stringBuilder = output;
					// Writes a space when the byte after the type is 1 and ';' otherwise, then
					// skips the nine-byte element.
					string str = ((data[cursor + 1] != 1) ? ";" : " ");
					stringBuilder.Append(str);
					if (!isLast)
					{
						output.Append(',');
					}
					cursor += 9;
					break;
				}
				default:
					// Type 16 turns the byte after the type into text through ErrorConverter.vyk;
					// any other unlisted type adds nothing and does not move the cursor.
					if (type == 16)
					{
						output.Append(ErrorConverter.vyk(data[cursor + 1]));
						if (!isLast)
						{
							output.Append(',');
						}
						cursor += 9;
					}
					break;
				}
			}
			if (row != rows - 1)
			{
				output.Append(';');
			}
		}
		output.Append('}');
	}

	/// <summary>
	/// Advances offset past an attribute token; only type 16 changes the output.
	/// </summary>
	private void AppendAttribute(byte[] data, ref int offset, ArrayList positions)
	{
		byte type = data[offset];
		if (type == 4)
		{
			// For type 4 the offset moves three bytes on and then by the ushort read there, so a
			// stored value of 6 leaves offset at start + 9.
			offset = offset + 3;
			ushort length = BitConverter.ToUInt16(data, offset);
			offset += length;
			return;
		}
		if (type != 16)
		{
			offset = offset + 3;
			return;
		}
		// Type 16 wraps the most recent operand text in <array> tags. It needs at least one entry
		// in positions, and that entry still points at the start because the opening tag is
		// inserted at that very offset.
		int start = (int)positions[positions.Count - 1];
		output.Insert(start, "<array>");
		output.Append("</array>");
		offset += 3;
	}

	/// <summary>
	/// Converts a zero-based column to letters: 5 gives F, 27 gives 1 and 1, which is AB; the
	/// formula only covers up to two letters.
	/// </summary>
	private void AppendColumnName(byte column, StringBuilder builder)
	{
		byte b = (byte)(column / 26);
		byte b2 = (byte)(column % 26);
		if (b > 0)
		{
			char value = (char)(b + 64);
			char value2 = (char)(b2 + 65);
			builder.Append(value);
			builder.Append(value2);
		}
		else
		{
			builder.Append((char)(b2 + 65));
		}
	}

	/// <summary>
	/// Area token layout: first and last row ushorts at offset and offset+2, first and last column
	/// bytes at offset+4 and offset+6, with flag bytes at offset+5 and offset+7 (0x80 marks a
	/// relative row and 0x40 a relative column).
	/// </summary>
	private string FormatArea(byte[] data, int offset, int row, int column, bool isShared)
	{
		int firstRow = BitConverter.ToUInt16(data, offset);
		int lastRow = BitConverter.ToUInt16(data, offset + 2);
		int firstColumn = data[offset + 4];
		int lastColumn = data[offset + 6];
		StringBuilder builder = new StringBuilder();
		bool firstRowAbsolute = true;
		bool firstColumnAbsolute = true;
		bool lastRowAbsolute = true;
		bool lastColumnAbsolute = true;
		if ((data[offset + 5] & 0x80) != 0)
		{
			firstRowAbsolute = false;
		}
		if ((data[offset + 5] & 0x40) != 0)
		{
			firstColumnAbsolute = false;
		}
		if ((data[offset + 7] & 0x80) != 0)
		{
			lastRowAbsolute = false;
		}
		if ((data[offset + 7] & 0x40) != 0)
		{
			lastColumnAbsolute = false;
		}
		// Rows 0 through 65535 mean whole columns, printed as C..:C..; this test comes first, so
		// an area covering every row and every column takes this form.
		if (firstRow == 0 && lastRow == 65535)
		{
			builder.Append('C');
			// An absolute column is printed one-based. A relative one is printed as read in shared
			// mode and as the difference from the cell's column otherwise, and a zero offset is
			// left out: columns 2 to 4 absolute give C3:C5, and relative column 1 seen from column
			// 3 gives C[-2].
			if (firstColumnAbsolute)
			{
				builder.Append(firstColumn + 1);
			}
			else if (isShared)
			{
				if (firstColumn != 0)
				{
					builder.Append('[').Append(firstColumn).Append(']');
				}
			}
			else if (firstColumn - column != 0)
			{
				builder.Append('[').Append(firstColumn - column).Append(']');
			}
			builder.Append(':');
			builder.Append('C');
			if (lastColumnAbsolute)
			{
				builder.Append(lastColumn + 1);
			}
			else if (isShared)
			{
				if (lastColumn != 0)
				{
					builder.Append('[').Append(lastColumn).Append(']');
				}
			}
			else if (lastColumn - column != 0)
			{
				builder.Append('[').Append(lastColumn - column).Append(']');
			}
			return builder.ToString();
		}
		// Columns 0 through 255 mean whole rows, printed as R..:R.. under the same absolute,
		// shared and relative rules.
		if (firstColumn == 0 && lastColumn == 255)
		{
			builder.Append('R');
			if (firstRowAbsolute)
			{
				builder.Append(firstRow + 1);
			}
			else if (isShared)
			{
				if (firstRow != 0)
				{
					builder.Append('[').Append(firstRow).Append(']');
				}
			}
			else if (firstRow - row != 0)
			{
				builder.Append('[').Append(firstRow - row).Append(']');
			}
			builder.Append(':');
			builder.Append('R');
			if (lastRowAbsolute)
			{
				builder.Append(lastRow + 1);
			}
			else if (isShared)
			{
				if (lastRow != 0)
				{
					builder.Append('[').Append(lastRow).Append(']');
				}
			}
			else if (lastRow - row != 0)
			{
				builder.Append('[').Append(lastRow - row).Append(']');
			}
			return builder.ToString();
		}
		// Any other area prints both corners in full, as R..C..:R..C..; each relative part is
		// reduced to its offset from the cell unless in shared mode, and is omitted when it is
		// zero.
		builder.Append('R');
		if (firstRowAbsolute)
		{
			builder.Append(firstRow + 1);
		}
		else
		{
			if (!isShared)
			{
				firstRow -= row;
			}
			if (firstRow != 0)
			{
				builder.Append('[').Append(firstRow).Append(']');
			}
		}
		builder.Append('C');
		if (firstColumnAbsolute)
		{
			builder.Append(firstColumn + 1);
		}
		else
		{
			if (!isShared)
			{
				firstColumn -= column;
			}
			if (firstColumn != 0)
			{
				builder.Append('[').Append(firstColumn).Append(']');
			}
		}
		builder.Append(':');
		builder.Append('R');
		if (lastRowAbsolute)
		{
			builder.Append(lastRow + 1);
		}
		else
		{
			if (!isShared)
			{
				lastRow -= row;
			}
			if (lastRow != 0)
			{
				builder.Append('[').Append(lastRow).Append(']');
			}
		}
		builder.Append('C');
		if (lastColumnAbsolute)
		{
			builder.Append(lastColumn + 1);
		}
		else
		{
			if (!isShared)
			{
				lastColumn -= column;
			}
			if (lastColumn != 0)
			{
				builder.Append('[').Append(lastColumn).Append(']');
			}
		}
		return builder.ToString();
	}

	/// <summary>
	/// Unlike FormatReference, a relative part is always printed in brackets, even when zero, and
	/// is read as an offset rather than subtracted from the cell position.
	/// </summary>
	private string FormatCell(byte[] data, int rowOffset, int columnOffset, int row, int column)
	{
		StringBuilder builder = new StringBuilder();
		builder.Append('R');
		// The relative flags sit in the byte after the column byte, at columnOffset + 1.
		if ((data[columnOffset + 1] & 0x80) != 0)
		{
			builder.Append('[');
			int rowValue = BitConverter.ToUInt16(data, rowOffset);
			// A stored row that would pass 65535 when added to the cell row is read as negative by
			// subtracting 65536: 65534 seen from row 3 gives R[-2].
			if (rowValue + row > 65535)
			{
				rowValue = rowValue - 65535 - 1;
			}
			builder.Append(rowValue);
			builder.Append(']');
		}
		else
		{
			builder.Append(BitConverter.ToUInt16(data, rowOffset) + 1);
		}
		builder.Append('C');
		if ((data[columnOffset + 1] & 0x40) != 0)
		{
			int columnValue = data[columnOffset];
			// The column byte wraps the same way with 256: 254 seen from column 5 gives C[-2].
			if (columnValue + column > 255)
			{
				columnValue = columnValue - 255 - 1;
			}
			builder.Append('[');
			builder.Append(columnValue);
			builder.Append(']');
		}
		else
		{
			builder.Append(data[columnOffset] + 1);
		}
		return builder.ToString();
	}

	/// <summary>
	/// Reads the same layout as FormatArea, but the row and column values are printed as stored
	/// rather than against the cell position.
	/// </summary>
	private string FormatAreaN(byte[] data, int offset, int row, int column)
	{
		int firstRow = BitConverter.ToUInt16(data, offset);
		int lastRow = BitConverter.ToUInt16(data, offset + 2);
		int firstColumn = data[offset + 4];
		int lastColumn = data[offset + 6];
		StringBuilder builder = new StringBuilder();
		bool firstRowAbsolute = (data[offset + 5] & 0x80) == 0;
		bool firstColumnAbsolute = (data[offset + 5] & 0x40) == 0;
		bool lastRowAbsolute = (data[offset + 7] & 0x80) == 0;
		bool lastColumnAbsolute = (data[offset + 7] & 0x40) == 0;
		// The whole-row form needs both column parts absolute and covering 0 to 255; absolute rows
		// are printed without adding one.
		if (firstColumnAbsolute && lastColumnAbsolute && firstColumn == 0 && lastColumn == 255)
		{
			builder.Append('R');
			if (firstRowAbsolute)
			{
				builder.Append(firstRow);
			}
			else
			{
				builder.Append('[');
				// A relative row is reread from the same bytes as a signed 16-bit value, so 0xFFFE
				// prints as [-2].
				builder.Append(BitConverter.ToInt16(data, offset));
				builder.Append(']');
			}
			builder.Append(':');
			builder.Append('R');
			if (lastRowAbsolute)
			{
				builder.Append(lastRow);
			}
			else
			{
				builder.Append('[');
				builder.Append(BitConverter.ToInt16(data, offset + 2));
				builder.Append(']');
			}
			return builder.ToString();
		}
		// The whole-column form needs both row parts absolute and covering 0 to 65535.
		if (firstRowAbsolute && lastRowAbsolute && firstRow == 0 && lastRow == 65535)
		{
			builder.Append('C');
			if (firstColumnAbsolute)
			{
				builder.Append(firstColumn);
			}
			else
			{
				int value = data[offset + 4];
				// Column bytes of 127 or more are made negative by subtracting 256, so 250 prints
				// as [-6].
				if (value >= 127)
				{
					value = value - 255 - 1;
				}
				builder.Append('[');
				builder.Append(value);
				builder.Append(']');
			}
			builder.Append(':');
			builder.Append('C');
			if (lastColumnAbsolute)
			{
				builder.Append(lastColumn);
			}
			else
			{
				int value = data[offset + 6];
				if (value >= 127)
				{
					value = value - 255 - 1;
				}
				builder.Append('[');
				builder.Append(value);
				builder.Append(']');
			}
			return builder.ToString();
		}
		// Otherwise each corner goes through FormatCell, pairing the row ushort with the column
		// byte and its following flag byte.
		builder.Append(FormatCell(data, offset, offset + 4, row, column));
		builder.Append(':');
		builder.Append(FormatCell(data, offset + 2, offset + 6, row, column));
		return builder.ToString();
	}

	/// <summary>
	/// Reference token layout: a row ushort, a column byte, then a flag byte with 0x80 for a
	/// relative row and 0x40 for a relative column.
	/// </summary>
	private string FormatReference(byte[] data, int offset, int row, int column)
	{
		ushort rowValue = BitConverter.ToUInt16(data, offset);
		byte columnValue = data[offset + 2];
		bool rowAbsolute = true;
		bool columnAbsolute = true;
		byte flags = data[offset + 3];
		if ((flags & 0x40) != 0)
		{
			columnAbsolute = false;
		}
		if ((flags & 0x80) != 0)
		{
			rowAbsolute = false;
		}
		StringBuilder builder = new StringBuilder();
		builder.Append('R');
		// Absolute parts are printed one-based and relative parts as the difference from the cell,
		// with zero omitted: stored row 6 relative from row 4 and absolute column 0 give R[2]C1.
		if (rowAbsolute)
		{
			builder.Append(rowValue + 1);
		}
		else if (rowValue - row != 0)
		{
			builder.Append('[');
			builder.Append(rowValue - row);
			builder.Append(']');
		}
		builder.Append('C');
		if (columnAbsolute)
		{
			builder.Append(columnValue + 1);
		}
		else if (columnValue - column != 0)
		{
			builder.Append('[');
			builder.Append(columnValue - column);
			builder.Append(']');
		}
		return builder.ToString();
	}

	private void AppendFunctionCall(byte[] data, int offset, ArrayList positions)
	{
		int key = 13;
		// data[offset] counts one entry more than the arguments handled here, and that lower entry
		// is kept as the start of the combined text.
		int count = data[offset] - 1;
		// Commas are inserted from the top entry downward, so each insert lands after the earlier
		// offsets and leaves them valid.
		for (int i = 1; i < count; i++)
		{
			int position = (int)positions[positions.Count - i];
			output.Insert(position, ',');
		}
		int first = positions.Count - count;
		int start;
		// With no arguments the call starts at the end of the output, and a new entry is pushed
		// for it.
		if (first >= positions.Count)
		{
			start = output.Length;
			positions.Add(start);
		}
		else
		{
			start = (int)positions[first];
		}
		output.Insert(start, RecordTableEnumerator.b("", key));
		if (data[offset] - 1 > 0)
		{
			// Removes the argument entries: with data[offset] = 3 there are two arguments, one
			// comma goes before the last, the text keyed 13 goes before the first, and the top two
			// entries are dropped.
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		output.Append(RecordTableEnumerator.b("", key));
	}

	private void AppendVariableFunction(byte[] data, int offset, ArrayList positions)
	{
		int key = 14;
		// The argument count is the byte at offset and the ushort after it selects the function;
		// index 255 is handled by AppendFunctionCall.
		ushort index = BitConverter.ToUInt16(data, offset + 1);
		if (index == 255)
		{
			AppendFunctionCall(data, offset, positions);
			return;
		}
		// Places data[offset] − 1 commas, before each argument except the first; for entries
		// [a,b,c] the commas go before c and then before b.
		for (int i = 1; i < data[offset]; i++)
		{
			int position = (int)positions[positions.Count - i];
			output.Insert(position, ',');
		}
		// A count of zero has no argument entry, so the call starts at the current end and gets a
		// new entry.
		int first = positions.Count - data[offset];
		int start;
		if (first >= positions.Count)
		{
			start = output.Length;
			positions.Add(start);
		}
		else
		{
			start = (int)positions[first];
		}
		switch (index)
		{
		// For these indexes only the text keyed 14 is inserted; every other index is looked up
		// through BinaryConstants.ahwr.
		case 0: case 1: case 4: case 5: case 6: case 7: case 8: case 9:
		case 11: case 12: case 13: case 14: case 28: case 29: case 36: case 37:
		case 46: case 49: case 50: case 51: case 52: case 56: case 57: case 59:
		case 62: case 64: case 70: case 78: case 82: case 100: case 101: case 102:
		case 109: case 115: case 116: case 120: case 124: case 125: case 144: case 148:
		case 169: case 183: case 193: case 194: case 197: case 204: case 216: case 219:
		case 220: case 227: case 228: case 269: case 270: case 272: case 317: case 318:
		case 319: case 320: case 321: case 322: case 323: case 324: case 329: case 330:
		case 336: case 344: case 345: case 354: case 358: case 359: case 361: case 363:
		case 364: case 366: case 367:
			output.Insert(start, RecordTableEnumerator.b("", key));
			break;
		default:
		{
			BinaryConstants function = BinaryConstants.ahwr((int)index);
			if (function == null)
			{
				// When the lookup returns null the method returns before inserting anything at
				// start or appending closing text.
				return;
			}
			output.Insert(start, function.ahvw + RecordTableEnumerator.b("", key));
			break;
		}
		}
		// Keeps only the first argument's entry, so [a,b,c] becomes [a], with a now marking the
		// start of the whole call.
		if (data[offset] - 1 > 0)
		{
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		output.Append(RecordTableEnumerator.b("", key));
	}

	private void AppendFixedFunction(byte[] data, int offset, ArrayList positions)
	{
		int key = 14;
		// The ushort at offset selects the function, and each case group fixes how many argument
		// entries are combined.
		ushort index = BitConverter.ToUInt16(data, offset);
		int start;
		switch (index)
		{
		// One-argument group: the text goes before the top operand and the stack is left as is, so
		// at least one entry must exist.
		case 2: case 3: case 15: case 16: case 17: case 18: case 20: case 21:
		case 22: case 23: case 24: case 25: case 26: case 32: case 33: case 38:
		case 67: case 68: case 69: case 71: case 72: case 73: case 75: case 76:
		case 77: case 83: case 98: case 99: case 105: case 111: case 112: case 113:
		case 114: case 118: case 121: case 127: case 128: case 129: case 130: case 131:
		case 140: case 141: case 163: case 164: case 184: case 190: case 198: case 214:
		case 215: case 229: case 230: case 231: case 232: case 233: case 234: case 279:
		case 283: case 284: case 294: case 296: case 298: case 342: case 343: case 347:
			start = (int)positions[positions.Count - 1];
			output.Insert(start, RecordTableEnumerator.b("", key));
			break;
		// No-argument group: a new entry is pushed at the current end before the text is appended.
		case 10: case 19: case 34: case 35: case 63: case 74: case 221:
			positions.Add(output.Length);
			output.Append(RecordTableEnumerator.b("", key));
			break;
		case 27: case 30: case 48: case 97: case 117: case 165: case 212: case 213:
		case 274: case 275: case 276: case 299: case 303: case 304: case 305: case 306:
		case 307: case 308: case 312: case 313: case 314: case 315: case 326: case 327:
		case 328: case 331: case 332: case 346:
			// Two-argument groups return unchanged when fewer than two entries exist.
			if (positions.Count < 2)
			{
				return;
			}
			start = (int)positions[positions.Count - 1];
			output.Insert(start, ',');
			start = (int)positions[positions.Count - 2];
			output.Insert(start, RecordTableEnumerator.b("", key));
			// Dropping the top entry leaves the first argument's entry, which already equals
			// start, as the start of the call.
			positions.RemoveAt(positions.Count - 1);
			if (positions.Count > 0)
			{
				positions[positions.Count - 1] = start;
			}
			break;
		case 39:
			if (positions.Count < 2)
			{
				return;
			}
			start = (int)positions[positions.Count - 1];
			output.Insert(start, ',');
			start = (int)positions[positions.Count - 2];
			output.Insert(start, RecordTableEnumerator.b("", key));
			// Removes the second-from-top entry instead of the top one, then sets the remaining
			// top entry to start.
			positions.RemoveRange(positions.Count - 2, 1);
			if (positions.Count > 0)
			{
				positions[positions.Count - 1] = start;
			}
			break;
		case 252: case 285: case 288: case 310: case 311: case 325: case 337:
			if (positions.Count < 2)
			{
				return;
			}
			start = (int)positions[positions.Count - 1];
			output.Insert(start, ',');
			start = (int)positions[positions.Count - 2];
			output.Insert(start, RecordTableEnumerator.b("", key));
			// Drops the top entry without touching the entry below.
			positions.RemoveAt(positions.Count - 1);
			break;
		case 31: case 43: case 280: case 281: case 282: case 287: case 290: case 291:
		case 292:
			if (positions.Count < 3)
			{
				return;
			}
			// Three-argument groups place two commas, before the third and then the second
			// argument.
			for (int i = 1; i < 3; i++)
			{
				start = (int)positions[positions.Count - i];
				output.Insert(start, ',');
			}
			start = (int)positions[positions.Count - 3];
			output.Insert(start, RecordTableEnumerator.b("", key));
			positions.RemoveRange(positions.Count - 2, 2);
			break;
		case 142: case 277: case 278: case 295: case 297: case 300: case 301: case 309:
			if (positions.Count < 3)
			{
				return;
			}
			for (int i = 1; i < 3; i++)
			{
				start = (int)positions[positions.Count - i];
				output.Insert(start, ',');
			}
			start = (int)positions[positions.Count - 3];
			output.Insert(start, RecordTableEnumerator.b("", key));
			positions.RemoveRange(positions.Count - 2, 2);
			if (positions.Count > 0)
			{
				positions[positions.Count - 1] = start;
			}
			break;
		case 40: case 42: case 45: case 47: case 66: case 189: case 195: case 196:
		case 199: case 235:
			if (positions.Count < 3)
			{
				return;
			}
			for (int i = 1; i < 3; i++)
			{
				start = (int)positions[positions.Count - i];
				output.Insert(start, ',');
			}
			start = (int)positions[positions.Count - 3];
			output.Insert(start, RecordTableEnumerator.b("", key));
			// This group removes all three argument entries and then sets the entry below them, if
			// one exists, to start.
			positions.RemoveRange(positions.Count - 3, 3);
			if (positions.Count > 0)
			{
				positions[positions.Count - 1] = start;
			}
			break;
		case 41:
			if (positions.Count < 3)
			{
				return;
			}
			for (int i = 1; i < 3; i++)
			{
				start = (int)positions[positions.Count - i];
				output.Insert(start, ',');
			}
			start = (int)positions[positions.Count - 3];
			output.Insert(start, RecordTableEnumerator.b("", key));
			// Removes the first two argument entries and keeps the third, which is then set to
			// start.
			positions.RemoveRange(positions.Count - 3, 2);
			if (positions.Count > 0)
			{
				positions[positions.Count - 1] = start;
			}
			break;
		case 44: case 65:
			if (positions.Count < 3)
			{
				return;
			}
			for (int i = 1; i < 3; i++)
			{
				start = (int)positions[positions.Count - i];
				output.Insert(start, ',');
			}
			start = (int)positions[positions.Count - 3];
			output.Insert(start, RecordTableEnumerator.b("", key));
			positions.RemoveRange(positions.Count - 2, 2);
			// When nothing is left below, start is pushed so the call still has an entry.
			if (positions.Count <= 0)
			{
				positions.Add(start);
			}
			else
			{
				positions[positions.Count - 1] = start;
			}
			break;
		case 119: case 143: case 273: case 302: case 316:
			if (positions.Count < 4)
			{
				return;
			}
			// Four-argument groups place three commas and keep only the first argument's entry.
			for (int i = 1; i < 4; i++)
			{
				start = (int)positions[positions.Count - i];
				output.Insert(start, ',');
			}
			start = (int)positions[positions.Count - 4];
			output.Insert(start, RecordTableEnumerator.b("", key));
			positions.RemoveRange(positions.Count - 3, 3);
			if (positions.Count > 0)
			{
				positions[positions.Count - 1] = start;
			}
			break;
		case 286: case 289: case 293:
			if (positions.Count < 4)
			{
				return;
			}
			for (int i = 1; i < 4; i++)
			{
				start = (int)positions[positions.Count - i];
				output.Insert(start, ',');
			}
			start = (int)positions[positions.Count - 4];
			output.Insert(start, RecordTableEnumerator.b("", key));
			positions.RemoveRange(positions.Count - 3, 3);
			break;
		// Other indexes come from BinaryConstants.ahwr: ahvy gives the argument count and ahvw the
		// leading text. An unknown index, or fewer entries than ahvy, returns without changes.
		default:
		{
			BinaryConstants function = BinaryConstants.ahwr((int)index);
			if (function == null)
			{
				return;
			}
			if (positions.Count < function.ahvy)
			{
				return;
			}
			for (int i = 1; i < function.ahvy; i++)
			{
				start = (int)positions[positions.Count - i];
				output.Insert(start, ',');
			}
			start = (int)positions[positions.Count - function.ahvy];
			output.Insert(start, function.ahvw + RecordTableEnumerator.b("", key));
			if (function.ahvy > 1)
			{
				positions.RemoveRange(positions.Count - function.ahvy + 1, function.ahvy - 1);
			}
			if (positions.Count > 0)
			{
				positions[positions.Count - 1] = start;
			}
			break;
		}
		}
		// Every path that does not return early ends by appending the text keyed 14 after the last
		// argument.
		output.Append(RecordTableEnumerator.b("", key));
	}
}
