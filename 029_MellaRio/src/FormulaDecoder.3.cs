/*
 * Turns binary formula tokens into formula text by appending to and inserting into the shared
 * formulaBuilder. The starts list holds the output positions where recent operands begin, so later
 * tokens can insert separators or wrapping text in front of them. DecodeArrayConstant reads
 * through the limit cursor, while the other methods take an explicit offset. The reference
 * decoders read row and column fields whose 0x80 and 0x40 flag bits mark the row and the column as
 * relative, and they apply wrapping offsets. They then add '$' to the absolute parts of the text
 * produced by FormatDetector.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder
{
	/// <summary>
	/// Output under construction; methods both append to it and insert at positions recorded in
	/// starts, so recorded positions become stale if text is inserted before them.
	/// </summary>
	private StringBuilder formulaBuilder;

	private WorkbookContext nameTable;

	/// <summary>
	/// Read cursor for DecodeArrayConstant; on entry it must point at the column-count byte, and it
	/// is left just past the last value.
	/// </summary>
	private int limit;

	/// <summary>
	/// Records where the constant starts, then reads one column byte and a two-byte row count, each
	/// stored minus one, followed by rows*columns typed values; values are joined with ',' within a
	/// row and rows with ';'. Example: column byte 1 and row word 0 give 2 columns and 1 row,
	/// producing {a,b}.
	/// </summary>
	private void DecodeArrayConstant(byte[] data, ArrayList starts)
	{
		int key = 8;
		starts.Add((object)formulaBuilder.Length);
		formulaBuilder.Append('{');
		int columns = data[limit] + 1;
		limit++;
		int rows = BitConverter.ToUInt16(data, limit) + 1;
		limit += 2;
		for (int row = 0; row < rows; row++)
		{
			for (int column = 0; column < columns; column++)
			{
				bool isLast = column == columns - 1;
				byte type = data[limit];
				switch (type)
				{
				// Type 0 is an empty entry of 9 bytes (type plus 8); only its separator is
				// written.
				case 0:
					limit += 9;
					if (!isLast)
					{
						formulaBuilder.Append(',');
					}
					break;
				// Type 1 is the type byte followed by an 8-byte double.
				case 1:
					limit++;
					formulaBuilder.Append(BitConverter.ToDouble(data, limit));
					limit += 8;
					if (!isLast)
					{
						formulaBuilder.Append(',');
					}
					break;
				// Type 2 holds a two-byte length, then a flag byte: non-zero means two bytes per
				// character, zero means one. Example: length 3 with flag 0 moves the cursor 1 + 3
				// + 3 = 7 bytes from the type byte.
				case 2:
				{
					limit++;
					int length = BitConverter.ToUInt16(data, limit);
					formulaBuilder.Append(RecordTableEnumerator.b("", key));
					// An empty string still consumes its length and flag bytes.
					if (length == 0)
					{
						limit += 3;
					}
					else
					{
						string text;
						if (data[limit + 2] != 0)
						{
							text = Encoding.Unicode.GetString(data, limit + 3, length * 2);
							limit += 3 + length * 2;
						}
						else
						{
							text = Encoding.ASCII.GetString(data, limit + 3, length);
							limit += 3 + length;
						}
						if (text != null && text != "")
						{
							text = text.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
						}
						formulaBuilder.Append(text);
					}
					formulaBuilder.Append(RecordTableEnumerator.b("", key));
					if (!isLast)
					{
						formulaBuilder.Append(',');
					}
					break;
				}
				case 3:
					break;
				// The byte after the type chooses between two strings (value 1 versus anything
				// else); the entry spans 9 bytes.
				case 4:
				{
					StringBuilder target = formulaBuilder;
					string value;
					if (data[limit + 1] == 1)
					{
						value = RecordTableEnumerator.b("", key);
					}
					else
					{
						value = RecordTableEnumerator.b("", key);
					}
					target.Append(value);
					if (!isLast)
					{
						formulaBuilder.Append(',');
					}
					limit += 9;
					break;
				}
				default:
					// For type 16 the byte after the type goes through CodeConverter.ByteToText;
					// the entry spans 9 bytes.
					if (type == 16)
					{
						formulaBuilder.Append(CodeConverter.ByteToText(data[limit + 1]));
						if (!isLast)
						{
							formulaBuilder.Append(',');
						}
						limit += 9;
					}
					break;
				}
			}
			if (row != rows - 1)
			{
				formulaBuilder.Append(';');
			}
		}
		formulaBuilder.Append('}');
	}

	/// <summary>
	/// Token 4 moves past three bytes, reads a two-byte length there and advances by that length;
	/// token 16 wraps the latest recorded operand and needs starts to be non-empty; any other token
	/// advances by 3.
	/// </summary>
	private void SkipTokenWithSeparator(byte[] data, ref int position, ArrayList starts)
	{
		int key = 9;
		byte token = data[position];
		if (token == 4)
		{
			position = position + 3;
			int length = BitConverter.ToUInt16(data, position);
			position = position + length;
			return;
		}
		if (token == 16)
		{
			int start = (int)starts[starts.Count - 1];
			formulaBuilder.Insert(start, RecordTableEnumerator.b("", key));
			formulaBuilder.Append(RecordTableEnumerator.b("", key));
		}
		position = position + 3;
	}

	/// <summary>
	/// Maps a zero-based column to one or two letters. Example: 27 gives high 1 and low 1, so 'A'
	/// (1+64) then 'B' (1+65), "AB"; 25 gives "Z"; 255 gives "IV".
	/// </summary>
	private void AppendColumnName(byte column, StringBuilder builder)
	{
		byte high = (byte)(column / 26);
		byte low = (byte)(column % 26);
		if (high > 0)
		{
			char first = (char)(high + 64);
			char second = (char)(low + 65);
			builder.Append(first);
			builder.Append(second);
			return;
		}
		builder.Append((char)(low + 65));
	}

	private string ReadNameReference(byte[] data, int offset, out bool isError)
	{
		int key = 19;
		isError = false;
		int index = BitConverter.ToUInt16(data, offset);
		int position = nameTable.rgr().kma(index);
		// Only positions within 0..Count-1 are formatted; anything else sets isError and returns a
		// fixed string.
		if (position >= 0 && position < nameTable.Count)
		{
			return ExternalReferenceFormatter.FormatExternalReference(index, nameTable, 0, null);
		}
		isError = true;
		return RecordTableEnumerator.b("", key);
	}

	/// <summary>
	/// Range layout at offset: first row (2 bytes), last row (2), first column (+4), first flags
	/// (+5), last column (+6), last flags (+7). Relative parts are shifted only when applyOffsets
	/// is set. Rows wrap at 65536: row 65530 plus 10 gives 65540 - 65536 = 4; columns wrap at 256.
	/// </summary>
	private string DecodeReference(byte[] data, int offset, int rowOffset, int columnOffset, bool applyOffsets)
	{
		int key = 19;
		ushort firstRow = BitConverter.ToUInt16(data, offset);
		byte firstColumn = data[offset + 4];
		int shiftedRow = (firstRow + rowOffset <= 65535) ? firstRow + rowOffset : firstRow + rowOffset - 65535 - 1;
		int shiftedColumn = (firstColumn + columnOffset <= 255) ? firstColumn + columnOffset : firstColumn + columnOffset - 255 - 1;
		StringBuilder builder = new StringBuilder();
		bool rowAbsolute = true;
		bool columnAbsolute = true;
		if ((data[offset + 5] & 0x80) != 0)
		{
			rowAbsolute = false;
			if (applyOffsets)
			{
				firstRow = (ushort)shiftedRow;
			}
		}
		if ((data[offset + 5] & 0x40) != 0)
		{
			columnAbsolute = false;
			if (applyOffsets)
			{
				firstColumn = (byte)shiftedColumn;
			}
		}
		ushort lastRow;
		byte lastColumn;
		// First row 0 with last row 65535 is treated as whole columns, so only column letters are
		// written, such as "A:.C".
		if (firstRow == 0)
		{
			lastRow = BitConverter.ToUInt16(data, offset + 2);
			if (lastRow == 65535)
			{
				if (columnAbsolute)
				{
					builder.Append(RecordTableEnumerator.b("", key));
				}
				AppendColumnName(firstColumn, builder);
				builder.Append(':');
				builder.Append('.');
				columnAbsolute = (data[offset + 7] & 0x40) == 0;
				if (columnAbsolute)
				{
					builder.Append(RecordTableEnumerator.b("", key));
				}
				lastColumn = data[offset + 6];
				AppendColumnName(lastColumn, builder);
				return builder.ToString();
			}
		}
		// First column 0 with last column 255 is treated as whole rows, written as one-based row
		// numbers.
		if (firstColumn == 0)
		{
			lastColumn = data[offset + 6];
			if (lastColumn == 255)
			{
				if (rowAbsolute)
				{
					builder.Append(RecordTableEnumerator.b("", key));
				}
				builder.Append(firstRow + 1);
				builder.Append(':');
				builder.Append('.');
				rowAbsolute = (data[offset + 7] & 0x80) == 0;
				if (rowAbsolute)
				{
					builder.Append(RecordTableEnumerator.b("", key));
				}
				lastRow = BitConverter.ToUInt16(data, offset + 2);
				builder.Append(lastRow + 1);
				return builder.ToString();
			}
		}
		// The '$' for a row goes before the first digit; the search starts at 2 because index 0
		// now holds '$' and index 1 is at least one column letter.
		builder.Append(FormatDetector.FormatCellAddress(firstRow, firstColumn));
		if (columnAbsolute)
		{
			builder.Insert(0, '$');
			if (rowAbsolute)
			{
				for (int index = 2; index < builder.Length; index++)
				{
					if (char.IsDigit(builder[index]))
					{
						builder.Insert(index, '$');
						break;
					}
				}
			}
		}
		else if (rowAbsolute)
		{
			for (int index = 1; index < builder.Length; index++)
			{
				if (char.IsDigit(builder[index]))
				{
					builder.Insert(index, '$');
					break;
				}
			}
		}
		builder.Append(':');
		builder.Append('.');
		// Marks where the second endpoint begins so its '$' insertions leave the first endpoint
		// untouched.
		int secondStart = builder.Length;
		lastRow = BitConverter.ToUInt16(data, offset + 2);
		lastColumn = data[offset + 6];
		int shiftedLastRow = (lastRow + rowOffset <= 65535) ? lastRow + rowOffset : lastRow + rowOffset - 65535 - 1;
		int shiftedLastColumn = (lastColumn + columnOffset <= 255) ? lastColumn + columnOffset : lastColumn + columnOffset - 255 - 1;
		rowAbsolute = true;
		columnAbsolute = true;
		if ((data[offset + 7] & 0x80) != 0)
		{
			rowAbsolute = false;
			if (applyOffsets)
			{
				lastRow = (ushort)shiftedLastRow;
			}
		}
		if ((data[offset + 7] & 0x40) != 0)
		{
			columnAbsolute = false;
			if (applyOffsets)
			{
				lastColumn = (byte)shiftedLastColumn;
			}
		}
		builder.Append(FormatDetector.FormatCellAddress(lastRow, lastColumn));
		if (columnAbsolute)
		{
			builder.Insert(secondStart, '$');
		}
		if (rowAbsolute)
		{
			for (int index = secondStart + 1; index < builder.Length; index++)
			{
				if (char.IsDigit(builder[index]))
				{
					builder.Insert(index, '$');
					break;
				}
			}
		}
		return builder.ToString();
	}

	/// <summary>
	/// Single-cell layout: row (2 bytes), column, flags. Relative parts always use the shifted
	/// value; absolute parts use the raw value prefixed with '$'.
	/// </summary>
	private string DecodeAreaReference(byte[] data, int offset, int rowOffset, int columnOffset)
	{
		ushort row = BitConverter.ToUInt16(data, offset);
		byte column = data[offset + 2];
		int shiftedRow;
		if (row + rowOffset <= 65535)
		{
			shiftedRow = row + rowOffset;
		}
		else
		{
			shiftedRow = row + rowOffset - 65535 - 1;
		}
		int shiftedColumn;
		if (column + columnOffset <= 255)
		{
			shiftedColumn = column + columnOffset;
		}
		else
		{
			shiftedColumn = column + columnOffset - 255 - 1;
		}
		byte flags = data[offset + 3];
		StringBuilder builder = new StringBuilder();
		if ((flags & 0x40) != 0)
		{
			builder.Append(FormatDetector.ColumnNumberToLetters((byte)shiftedColumn));
		}
		else
		{
			builder.Append('$');
			builder.Append(FormatDetector.ColumnNumberToLetters(column));
		}
		if ((flags & 0x80) != 0)
		{
			builder.Append(FormatDetector.ToOneBasedString(shiftedRow));
		}
		else
		{
			builder.Append('$');
			builder.Append(FormatDetector.ToOneBasedString(row));
		}
		return builder.ToString();
	}

	private string DecodeCellReference(byte[] data, int offset)
	{
		ushort row = BitConverter.ToUInt16(data, offset);
		byte column = data[offset + 2];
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
		string text = FormatDetector.FormatCellAddress(row, column);
		// With both parts relative the address is returned as formatted.
		if (!rowAbsolute && !columnAbsolute)
		{
			return text;
		}
		StringBuilder builder = new StringBuilder(text);
		if (columnAbsolute)
		{
			builder.Insert(0, '$');
		}
		if (!rowAbsolute)
		{
			return builder.ToString();
		}
		for (int index = 1; index < builder.Length; index++)
		{
			if (char.IsDigit(builder[index]))
			{
				builder.Insert(index, '$');
				return builder.ToString();
			}
		}
		return null;
	}

	/// <summary>
	/// The byte at offset minus one gives the operand count. Commas are inserted at the starts of
	/// the last count-1 operands, working from the latest backwards, so earlier recorded positions
	/// are not shifted. The group is then wrapped from the first operand's start, and its entries
	/// are removed from starts. Example: byte 4 gives count 3: two commas are inserted, wrapping
	/// begins at the third-latest start, and three entries are removed.
	/// </summary>
	private void InsertGroupSeparators(byte[] data, int offset, ArrayList starts)
	{
		int key = 8;
		int count = data[offset] - 1;
		for (int index = 1; index < count; index++)
		{
			int position = (int)starts[starts.Count - index];
			formulaBuilder.Insert(position, ',');
		}
		int first = starts.Count - count;
		int start;
		// With no operands recorded for the group, the current end of the output becomes its
		// start.
		if (first >= starts.Count)
		{
			start = formulaBuilder.Length;
			starts.Add((object)start);
		}
		else
		{
			start = (int)starts[first];
		}
		formulaBuilder.Insert(start, RecordTableEnumerator.b("", key));
		if (data[offset] - 1 > 0)
		{
			starts.RemoveRange(starts.Count - data[offset] + 1, data[offset] - 1);
		}
		formulaBuilder.Append(RecordTableEnumerator.b("", key));
	}
}
