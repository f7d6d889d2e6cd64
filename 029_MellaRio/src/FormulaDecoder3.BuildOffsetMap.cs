/*
 * Turns stored formula byte records into formula text, and keeps a map that renumbers external
 * references. DecodeRecord picks a source for the bytes and hands them to ParseFormula, whose
 * operand and function steps call the helpers here. Those helpers share the builder and a
 * positions list that holds the builder index where each pending operand starts. Function helpers
 * insert commas and a prefix at those saved starts, then merge the argument entries so that one
 * start stands for the whole call. BuildOffsetMap sets mapState, which is passed to
 * FormulaCell4.FormatReference, and ResetState clears it.
 */
using System;
using System.Collections;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder3
{
	#region Fields

	/// <summary>
	/// 1 after BuildOffsetMap, 0 after ResetState or construction; DecodeOperand passes it on to
	/// FormulaCell4.FormatReference.
	/// </summary>
	private int mapState;
	/// <summary>
	/// Maps an external reference index to a compacted 1-based index that ignores skipped
	/// references; null until BuildOffsetMap runs.
	/// </summary>
	private Hashtable offsetMap;
	/// <summary>
	/// Shared output buffer; every positions entry is an index into it, so an insert before a saved
	/// start shifts every later start.
	/// </summary>
	private StringBuilder builder;
	private Workbook2 workbook;
	/// <summary>
	/// Set by DecodeRecord and read by DecodeOperand to reach the sheet; when it is null, sheet
	/// lookups return the Decode key 11 text.
	/// </summary>
	private Cell3 currentCell;
	private int tokenOffset;
	/// <summary>
	/// Read cursor for AppendArrayConstant; the caller must point it at the column-count byte, and
	/// it ends just past the last value read.
	/// </summary>
	private int position;

	#endregion Fields

	#region Ctor
	internal FormulaDecoder3(Workbook2 workbook)
	{
		builder = new StringBuilder();
		this.workbook = workbook;
	}
	#endregion Ctor

	#region Functions
	#region Internal
	/// <summary>
	/// Example: references [local, named, workbook without name, named] give skipped 1 at i=0 and 2
	/// at i=2, so the map is {1→1, 3→2}. Calling this twice rebuilds the map from scratch.
	/// </summary>
	internal void BuildOffsetMap()
	{
		int skipped = 0;
		mapState = 1;
		offsetMap = new Hashtable();
		// The count is read again on each pass, so each call to GetExternalReferences must return
		// the same list.
		for (int i = 0; i < workbook.GetExternalReferences().Count; i++)
		{
			ExternalReference2 reference = workbook.GetExternalReferences()[i];
			if (reference.IsLocal)
			{
				skipped++;
				continue;
			}
			// A workbook reference with a null or blank name is dropped just like a local one.
			if (reference.Kind() == CellValueKind3.Workbook
				&& (reference.WorkbookName == null || reference.WorkbookName.Trim() == ""))
			{
				skipped++;
				continue;
			}
			// Hashtable.Add throws on a duplicate key, which cannot happen here because each i is
			// added once.
			offsetMap.Add(i, i + 1 - skipped);
		}
	}

	internal void ResetState()
	{
		mapState = 0;
		offsetMap = null;
	}

	/// <summary>
	/// True only between BuildOffsetMap and ResetState.
	/// </summary>
	private Boolean IsMapBuilt
	{
		get
		{
			return mapState == 1;
		}
	}
	#endregion Internal

	#region Decoding
	internal string DecodeRecord(Cell3 cell)
	{
		// Byte 0 and byte 2 together choose the case; the row and column that follow start at byte
		// 3.
		int index = 2;
		currentCell = cell;
		byte[] data = cell.GetData();

		if (data[index] == 1 && data[0] == 5)
		{
			// Row is a little-endian ushort at bytes 3–4 and the column a single byte at 5. The
			// formula comes from that other cell but uses this cell's row and column as its base.
			ushort row = BitConverter.ToUInt16(data, index + 1);
			byte column = data[index + 3];
			Cell3 source = cell.Workbook2().GetCell(row, column);
			// A missing cell or a cell with no handle gives null, not an empty string.
			if (source == null || source.Handle() == null)
			{
				return null;
			}
			return ParseFormula(-1, -1, source.Handle().abqy(), cell.GetRow(), cell.GetColumn(), !source.Handle().abqx());
		}
		if (data[index] == 2 && data[0] == 5)
		{
			ushort row = BitConverter.ToUInt16(data, index + 1);
			byte column = data[index + 3];
			// Unlike the first case there is no null check on source, so the lookup must find a
			// cell.
			Cell3 source = cell.Workbook2().GetCell(row, column, false);
			if (source.Link == null)
			{
				return null;
			}
			// The text is three Decode key 0 pieces, with the first reference after the first
			// piece and the second reference after the second, each added only when its check
			// holds.
			StringBuilder text = new StringBuilder();
			HyperlinkRecord2 info = source.Link;
			text.Append(RecordTableEnumerator.Decode("", 0));
			if (info.HasAddress())
			{
				text.Append(info.FirstCellReference());
			}
			text.Append(RecordTableEnumerator.Decode("", 0));
			if (info.HasNoAddress())
			{
				text.Append(info.SecondCellReference());
			}
			text.Append(RecordTableEnumerator.Decode("", 0));
			return text.ToString();
		}
		// Any other record is parsed from its own bytes, starting with index -1 and no relative
		// shift.
		return DecodeRecordAt(-1, data, cell.GetRow(), cell.GetColumn(), false);
	}

	internal string DecodeRecordAt(int index, byte[] data, int row, int column, bool relative)
	{
		// Passes -1 as the second ParseFormula argument and forwards everything else unchanged.
		return ParseFormula(index, -1, data, row, column, relative);
	}

	/// <summary>
	/// The type byte is at offset+1. Each branch moves offset past what it consumed, so the
	/// caller's loop resumes at the next token.
	/// </summary>
	private string DecodeOperand(byte[] data, ref int offset, int rowOffset, int columnOffset)
	{
		byte tokenType = data[offset + 1];

		if (tokenType == 7)
		{
			// Consumes 6 bytes. The row is the ushort at the original offset+2 and the column the
			// byte at original offset+4, read back through offset-4 and offset-2.
			offset = offset + 6;
			if (currentCell == null)
			{
				return RecordTableEnumerator.Decode("", 11);
			}
			Cell3 cell = currentCell.Sheet().GetCells().GetCell(BitConverter.ToUInt16(data, offset - 4), data[offset - 2] & 255);
			if (cell == null)
			{
				return RecordTableEnumerator.Decode("", 11);
			}
			object value = cell.Value2();
			// Only a string cell value is returned as is; anything else gives the key 11 text.
			if (!(value is string))
			{
				return RecordTableEnumerator.Decode("", 11);
			}
			return (string)value;
		}
		if (tokenType == 25)
		{
			string text = FormulaCodec.DescribeRecord(workbook.Sheets(), currentCell, data, offset, rowOffset, columnOffset);
			// DescribeRecord reads from the unmoved offset, and only then are 14 bytes skipped.
			offset = offset + 14;
			return text;
		}
		if (tokenType == 29)
		{
			// A 4-byte index follows the type byte, and 6 bytes are consumed in all.
			int referenceIndex = BitConverter.ToInt32(data, offset + 2);
			offset = offset + 6;
			if (workbook.rfn() == null)
			{
				return RecordTableEnumerator.Decode("", 11);
			}
			// The text depends on the runtime type of workbook.rfn(): FormulaCell4 also receives
			// mapState, ArrayTable is looked up by index alone, and any other type gives the key
			// 11 text.
			if (workbook.rfn() is FormulaCell4)
			{
				FormulaCell4 formula = (FormulaCell4)workbook.rfn();
				return formula.FormatReference(referenceIndex, mapState);
			}
			if (!(workbook.rfn() is ArrayTable))
			{
				return RecordTableEnumerator.Decode("", 11);
			}
			ArrayTable table = (ArrayTable)workbook.rfn();
			return table.GetSheetName(referenceIndex);
		}
		// An unknown type consumes just one byte.
		offset = offset + 1;
		return RecordTableEnumerator.Decode("", 11);
	}

	/// <summary>
	/// Writes an array constant to the builder, with ',' between columns and ';' between rows, and
	/// records its start as one operand. Example: header bytes 1, 0, 0 give 2 columns and 1 row.
	/// </summary>
	private void AppendArrayConstant(byte[] data, ArrayList positions)
	{
		positions.Add(builder.Length);
		builder.Append('{');
		int columns = data[position] + 1;
		position++;
		int rows = BitConverter.ToUInt16(data, position) + 1;
		position += 2;

		for (int row = 0; row < rows; row++)
		{
			for (int column = 0; column < columns; column++)
			{
				// Each value begins with a type byte. Every type shown except strings takes 9
				// bytes: the type byte plus an 8-byte payload.
				byte valueType = data[position];
				Boolean last = column == columns - 1;
				switch (valueType)
				{
					case 0:
						// Type 0 adds no text, only the separator.
						position += 9;
						if (!last)
						{
							builder.Append(',');
						}
						break;
					case 1:
						position++;
						builder.Append(BitConverter.ToDouble(data, position));
						position += 8;
						if (!last)
						{
							builder.Append(',');
						}
						break;
					case 2:
						position++;
						// String layout: a 2-byte length, a flag byte, then the characters. A
						// nonzero flag means UTF-16 at 2 bytes per character, so length 3 moves
						// 3+6=9 bytes; a zero flag means single-byte code page 28591 (ISO-8859-1),
						// so length 3 moves 6 bytes.
						int length = BitConverter.ToUInt16(data, position);
						builder.Append(RecordTableEnumerator.Decode("", 14));
						if (length == 0)
						{
							// An empty string still skips its 3-byte header.
							position += 3;
						}
						else
						{
							string text = null;
							if (data[position + 2] != 0)
							{
								text = Encoding.Unicode.GetString(data, position + 3, length * 2);
								position += 3 + length * 2;
							}
							else
							{
								text = Encoding.GetEncoding(28591).GetString(data, position + 3, length);
								position += 3 + length;
							}
							if (text != null && text != "")
							{
								text = text.Replace(RecordTableEnumerator.Decode("", 14), RecordTableEnumerator.Decode("", 14));
							}
							builder.Append(text);
						}
						builder.Append(RecordTableEnumerator.Decode("", 14));
						if (!last)
						{
							builder.Append(',');
						}
						break;
					case 4:
						// The byte after the type byte chooses between the two Decode key 14
						// outputs.
						if (data[position + 1] == 1)
						{
							builder.Append(RecordTableEnumerator.Decode("", 14));
						}
						else
						{
							builder.Append(RecordTableEnumerator.Decode("", 14));
						}
						if (!last)
						{
							builder.Append(',');
						}
						position += 9;
						break;
					case 16:
						// The payload byte goes to ErrorConverter.ToText for its text.
						builder.Append(ErrorConverter.ToText(data[position + 1]));
						if (!last)
						{
							builder.Append(',');
						}
						position += 9;
						break;
				}
			}
			if (row != rows - 1)
			{
				builder.Append(';');
			}
		}
		builder.Append('}');
	}

	/// <summary>
	/// Returns the offset after the attribute. Type 4 skips 3 bytes, then reads a 2-byte length at
	/// the new offset and skips that many more. Type 16 wraps the last recorded operand in Decode
	/// key 14 text and skips 3. Any other type skips 3.
	/// </summary>
	private int SkipAttribute(byte[] data, int offset, ArrayList positions)
	{
		byte attributeType = data[offset];
		if (attributeType == 4)
		{
			offset += 3;
			int length = BitConverter.ToUInt16(data, offset);
			offset += length;
			return offset;
		}
		if (attributeType == 16)
		{
			// Wrapping needs at least one recorded operand; with an empty positions list this
			// index is out of range.
			int start = (int)positions[positions.Count - 1];
			builder.Insert(start, RecordTableEnumerator.Decode("", 14));
			builder.Append(RecordTableEnumerator.Decode("", 14));
			offset += 3;
			return offset;
		}
		offset += 3;
		return offset;
	}
	#endregion Decoding

	#region References
	/// <summary>
	/// Eight bytes from offset: first row (2), last row (2), first column (1) with its flags byte,
	/// then last column (1) with its flags byte. Bit 128 marks a relative row and bit 64 a relative
	/// column, and only relative parts take the shift when relative is true.
	/// </summary>
	private string FormatArea(byte[] data, int offset, int rowOffset, int columnOffset, bool relative)
	{
		int shiftedRow;
		int shiftedColumn;
		ushort firstRow = BitConverter.ToUInt16(data, offset);
		byte firstColumn = data[offset + 4];
		// Shifted values wrap past the sheet edge. Example: row 65000 with rowOffset 1000 gives
		// 66000, then 66000-65536=464; column 250 with offset 10 gives 260, then 260-256=4.
		if (firstRow + rowOffset <= 65535)
		{
			shiftedRow = firstRow + rowOffset;
		}
		else
		{
			shiftedRow = firstRow + rowOffset - 65535 - 1;
		}
		if (firstColumn + columnOffset <= 255)
		{
			shiftedColumn = firstColumn + columnOffset;
		}
		else
		{
			shiftedColumn = firstColumn + columnOffset - 255 - 1;
		}

		StringBuilder text = new StringBuilder();
		Boolean firstRowAbsolute = true;
		Boolean firstColumnAbsolute = true;
		if ((data[offset + 5] & 128) != 0)
		{
			firstRowAbsolute = false;
			if (relative)
			{
				firstRow = (ushort)shiftedRow;
			}
		}
		if ((data[offset + 5] & 64) != 0)
		{
			firstColumnAbsolute = false;
			if (relative)
			{
				firstColumn = (byte)shiftedColumn;
			}
		}

		ushort lastRow = BitConverter.ToUInt16(data, offset + 2);
		byte lastColumn = data[offset + 6];
		if (lastRow + rowOffset <= 65535)
		{
			shiftedRow = lastRow + rowOffset;
		}
		else
		{
			shiftedRow = lastRow + rowOffset - 65535 - 1;
		}
		if (lastColumn + columnOffset <= 255)
		{
			shiftedColumn = lastColumn + columnOffset;
		}
		else
		{
			shiftedColumn = lastColumn + columnOffset - 255 - 1;
		}

		Boolean lastRowAbsolute = true;
		Boolean lastColumnAbsolute = true;
		if ((data[offset + 7] & 128) != 0)
		{
			lastRowAbsolute = false;
			if (relative)
			{
				lastRow = (ushort)shiftedRow;
			}
		}
		if ((data[offset + 7] & 64) != 0)
		{
			lastColumnAbsolute = false;
			if (relative)
			{
				lastColumn = (byte)shiftedColumn;
			}
		}

		// Rows 0 to 65535 print as a column-only range, and Decode key 5 text marks each absolute
		// column.
		if (firstRow == 0 && lastRow == 65535)
		{
			if (firstColumnAbsolute)
			{
				text.Append(RecordTableEnumerator.Decode("", 5));
			}
			text.Append(DateConverter.ColumnToText(firstColumn));
			text.Append(':');
			if (lastColumnAbsolute)
			{
				text.Append(RecordTableEnumerator.Decode("", 5));
			}
			text.Append(DateConverter.ColumnToText(lastColumn));
			return text.ToString();
		}
		// Columns 0 to 255 print as a row-only range with 1-based row numbers.
		if (firstColumn == 0 && lastColumn == 255)
		{
			if (firstRowAbsolute)
			{
				text.Append(RecordTableEnumerator.Decode("", 5));
			}
			text.Append(firstRow + 1);
			text.Append(':');
			if (lastRowAbsolute)
			{
				text.Append(RecordTableEnumerator.Decode("", 5));
			}
			text.Append(lastRow + 1);
			return text.ToString();
		}

		// Otherwise both corners print in full, '$' marks absolute parts, and rows are 1-based.
		if (firstColumnAbsolute)
		{
			text.Append('$');
		}
		text.Append(DateConverter.ColumnToText(firstColumn));
		if (firstRowAbsolute)
		{
			text.Append('$');
		}
		text.Append(firstRow + 1);
		text.Append(':');
		if (lastColumnAbsolute)
		{
			text.Append('$');
		}
		text.Append(DateConverter.ColumnToText(lastColumn));
		if (lastRowAbsolute)
		{
			text.Append('$');
		}
		text.Append(lastRow + 1);
		return text.ToString();
	}

	/// <summary>
	/// A relative part (bit 64 for the column, 128 for the row) prints its wrapped shifted value
	/// with no '$'. An absolute part prints the stored value after '$'. The wrap is the same as in
	/// FormatArea.
	/// </summary>
	private string FormatRelativeCell(byte[] data, int offset, int rowOffset, int columnOffset)
	{
		int shiftedRow;
		int shiftedColumn;
		ushort row = BitConverter.ToUInt16(data, offset);
		byte column = data[offset + 2];
		if (row + rowOffset <= 65535)
		{
			shiftedRow = row + rowOffset;
		}
		else
		{
			shiftedRow = row + rowOffset - 65535 - 1;
		}
		if (column + columnOffset <= 255)
		{
			shiftedColumn = column + columnOffset;
		}
		else
		{
			shiftedColumn = column + columnOffset - 255 - 1;
		}

		byte flags = data[offset + 3];
		StringBuilder text = new StringBuilder();
		if ((flags & 64) != 0)
		{
			text.Append(DateConverter.ColumnToText(shiftedColumn));
		}
		else
		{
			text.Append('$');
			text.Append(DateConverter.ColumnToText(column));
		}
		if ((flags & 128) != 0)
		{
			text.Append(DateConverter.RowToText(shiftedRow));
		}
		else
		{
			text.Append('$');
			text.Append(DateConverter.RowToText(row));
		}
		return text.ToString();
	}

	/// <summary>
	/// Reads the same 4-byte layout as FormatRelativeCell but applies no shift, and leaves the text
	/// to SpreadsheetUtilities.BuildCellReference.
	/// </summary>
	private string FormatCell(byte[] data, int offset)
	{
		ushort row = BitConverter.ToUInt16(data, offset);
		byte column = data[offset + 2];
		Boolean rowAbsolute = true;
		Boolean columnAbsolute = true;
		byte flags = data[offset + 3];
		if ((flags & 64) != 0)
		{
			columnAbsolute = false;
		}
		if ((flags & 128) != 0)
		{
			rowAbsolute = false;
		}
		return SpreadsheetUtilities.BuildCellReference(row, column, rowAbsolute, columnAbsolute);
	}
	#endregion References

	#region Functions
	/// <summary>
	/// data[offset] counts the arguments plus one. Commas go in before the last operands, working
	/// from the newest back, so each insert leaves the earlier saved starts valid. The Decode key
	/// 15 text goes in at the first argument's start, or at the end when there are none.
	/// </summary>
	private void AppendUserFunction(byte[] data, int offset, ArrayList positions)
	{
		int start;
		int argumentCount = data[offset] - 1;
		for (int i = 1; i < argumentCount; i++)
		{
			start = (int)positions[positions.Count - i];
			builder.Insert(start, ',');
		}
		int index = positions.Count - argumentCount;
		if (index >= positions.Count)
		{
			start = builder.Length;
		}
		else
		{
			start = (int)positions[index];
		}
		builder.Insert(start, RecordTableEnumerator.Decode("", 15));
		if (data[offset] - 1 > 0)
		{
			// Removes data[offset]-1 entries, which leaves the entry before the arguments standing
			// for the whole call.
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		builder.Append(RecordTableEnumerator.Decode("", 15));
	}

	/// <summary>
	/// Places name plus Decode key 3 text before the last argumentCount operands and merges their
	/// entries into one. The caller appends the closing text. With no arguments, a new start is
	/// recorded at the end, so the empty call still counts as one operand.
	/// </summary>
	private void InsertFunction(string name, int argumentCount, ArrayList positions)
	{
		int start = 0;
		// Example with 3 arguments at starts [a, b, c]: commas go in at c and then b, the name at
		// a, and two entries are removed, leaving [a].
		for (int i = 1; i < argumentCount; i++)
		{
			start = (int)positions[positions.Count - i];
			builder.Insert(start, ',');
		}
		int index = positions.Count - argumentCount;
		if (index >= positions.Count)
		{
			start = builder.Length;
			positions.Add(start);
		}
		else
		{
			start = (int)positions[index];
		}
		builder.Insert(start, name + RecordTableEnumerator.Decode("", 3));
		if (argumentCount - 1 > 0)
		{
			positions.RemoveRange(positions.Count - argumentCount + 1, argumentCount - 1);
		}
	}

	private void AppendVariableFunction(byte[] data, int offset, ArrayList positions)
	{
		int start;
		// data[offset] is the argument count and the next two bytes hold the function index; 255
		// hands the call to AppendUserFunction.
		ushort functionIndex = BitConverter.ToUInt16(data, offset + 1);
		if (functionIndex == 255)
		{
			AppendUserFunction(data, offset, positions);
			return;
		}

		for (int i = 1; i < data[offset]; i++)
		{
			start = (int)positions[positions.Count - i];
			builder.Insert(start, ',');
		}
		int index = positions.Count - data[offset];
		if (index >= positions.Count)
		{
			start = builder.Length;
			positions.Add(start);
		}
		else
		{
			start = (int)positions[index];
		}

		switch (functionIndex)
		{
			case 0: case 1: case 4: case 5: case 6: case 7: case 8: case 9:
			case 11: case 12: case 13: case 14: case 28: case 29: case 36: case 37:
			case 46: case 49: case 50: case 51: case 52: case 56: case 57: case 58:
			case 59: case 62: case 64: case 70: case 78: case 82: case 100: case 101:
			case 102: case 109: case 115: case 116: case 120: case 124: case 125: case 144:
			case 148: case 167: case 168: case 169: case 183: case 193: case 194: case 197:
			case 204: case 216: case 219: case 220: case 227: case 228: case 269: case 270:
			case 272: case 317: case 318: case 319: case 320: case 321: case 322: case 323:
			case 324: case 329: case 330: case 336: case 344: case 345: case 354: case 358:
			case 359: case 361: case 363: case 364: case 366: case 367:
				// The listed indices insert only the Decode key 1 text, with no table name.
				builder.Insert(start, RecordTableEnumerator.Decode("", 1));
				break;
			default:
				{
					// Other indices get their name from BinaryConstants.Find, and an unknown index
					// returns without the prefix or any merge.
					BinaryConstants function = BinaryConstants.Find(functionIndex);
					if (function == null)
					{
						return;
					}
					builder.Insert(start, function.Name + RecordTableEnumerator.Decode("", 1));
					break;
				}
		}

		if (data[offset] - 1 > 0)
		{
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		builder.Append(RecordTableEnumerator.Decode("", 1));
	}

	/// <summary>
	/// The 2-byte function index at offset decides the argument count, either from the listed
	/// groups or from BinaryConstants for other indices.
	/// </summary>
	private void AppendFixedFunction(byte[] data, int offset, ArrayList positions)
	{
		int start;
		int argumentCount;
		ushort functionIndex = BitConverter.ToUInt16(data, offset);

		switch (functionIndex)
		{
			case 10: case 19: case 34: case 35: case 63: case 74: case 221:
				// This group takes no arguments. It records a new start and appends both Decode
				// key 19 pieces, so an empty call is one operand.
				positions.Add(builder.Length);
				builder.Append(RecordTableEnumerator.Decode("", 19));
				builder.Append(RecordTableEnumerator.Decode("", 19));
				return;
			case 2: case 3: case 15: case 16: case 17: case 18: case 20: case 21:
			case 22: case 23: case 24: case 25: case 26: case 32: case 33: case 38:
			case 67: case 68: case 69: case 71: case 72: case 73: case 75: case 76:
			case 77: case 83: case 98: case 99: case 105: case 111: case 112: case 113:
			case 114: case 118: case 121: case 126: case 127: case 128: case 129: case 130:
			case 131: case 140: case 141: case 163: case 164: case 184: case 190: case 198:
			case 214: case 215: case 229: case 230: case 231: case 232: case 233: case 234:
			case 279: case 283: case 284: case 294: case 296: case 298: case 342: case 343:
			case 347:
				// This group takes one argument, so only the last operand is wrapped and positions
				// is left as it is.
				start = (int)positions[positions.Count - 1];
				builder.Insert(start, RecordTableEnumerator.Decode("", 19));
				builder.Append(RecordTableEnumerator.Decode("", 19));
				return;
			// InsertFunction is given the key 19 text as the name, with three arguments for 351
			// and one for 352.
			case 351:
				InsertFunction(RecordTableEnumerator.Decode("", 19), 3, positions);
				builder.Append(RecordTableEnumerator.Decode("", 19));
				return;
			case 352:
				InsertFunction(RecordTableEnumerator.Decode("", 19), 1, positions);
				builder.Append(RecordTableEnumerator.Decode("", 19));
				return;
			case 27: case 30: case 39: case 48: case 97: case 117: case 165: case 212:
			case 213: case 252: case 274: case 275: case 276: case 285: case 288: case 299:
			case 303: case 304: case 305: case 306: case 307: case 308: case 310: case 311:
			case 312: case 313: case 314: case 315: case 325: case 326: case 327: case 328:
			case 331: case 332: case 337: case 346:
				argumentCount = 2;
				break;
			case 31: case 40: case 41: case 42: case 43: case 44: case 45: case 47:
			case 65: case 66: case 142: case 189: case 195: case 196: case 199: case 235:
			case 277: case 278: case 280: case 281: case 282: case 287: case 290: case 291:
			case 292: case 295: case 297: case 300: case 301: case 309:
				argumentCount = 3;
				break;
			case 119: case 143: case 273: case 286: case 289: case 293: case 302: case 316:
				argumentCount = 4;
				break;
			default:
				{
					BinaryConstants function = BinaryConstants.Find(functionIndex);
					if (function == null)
					{
						return;
					}
					// With too few recorded operands the function returns and leaves the builder
					// and positions unchanged.
					if (positions.Count < function.ArgumentCount)
					{
						return;
					}
					for (int i = 1; i < function.ArgumentCount; i++)
					{
						start = (int)positions[positions.Count - i];
						builder.Insert(start, ',');
					}
					start = (int)positions[positions.Count - function.ArgumentCount];
					builder.Insert(start, function.Name + RecordTableEnumerator.Decode("", 19));
					if (function.ArgumentCount > 1)
					{
						positions.RemoveRange(positions.Count - function.ArgumentCount + 1, function.ArgumentCount - 1);
					}
					// The remaining last entry is set to the call's start, or one is added when
					// the list is empty.
					if (positions.Count <= 0)
					{
						positions.Add(start);
					}
					else
					{
						positions[positions.Count - 1] = start;
					}
					builder.Append(RecordTableEnumerator.Decode("", 19));
					return;
				}
		}

		// The grouped counts 2, 3 and 4 share this path: commas go in from the newest operand
		// back, the key 19 text goes at the first argument's start, and argumentCount-1 entries
		// are removed.
		if (positions.Count < argumentCount)
		{
			return;
		}
		for (int i = 1; i < argumentCount; i++)
		{
			start = (int)positions[positions.Count - i];
			builder.Insert(start, ',');
		}
		start = (int)positions[positions.Count - argumentCount];
		builder.Insert(start, RecordTableEnumerator.Decode("", 19));
		positions.RemoveRange(positions.Count - argumentCount + 1, argumentCount - 1);
		builder.Append(RecordTableEnumerator.Decode("", 19));
	}
	#endregion Functions
	#endregion Functions
}
