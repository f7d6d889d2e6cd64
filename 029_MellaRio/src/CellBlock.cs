/*
 * Deduplicates the values of single columns into shared-item lists and writes every row as an
 * index header followed by typed values. FillFlags (or the sizing constructor) sets up the rows
 * and per-column flags. ReadRecord then replaces one column's cells with item indexes and flags
 * that column. WriteRecord sends flagged columns to the header and all others to a value buffer.
 * All three methods work on the same rows, flags and sheet, so the rows and flags must exist
 * before ReadRecord or WriteRecord runs.
 */
using System;
using System.Collections;

internal partial class CellBlock
{
	internal ArrayList rows;

	/// <summary>
	/// True for a column whose cells now hold shared-item indexes instead of raw values.
	/// </summary>
	internal bool[] flagged;

	internal bool[] marked;

	internal PivotCache2 sheet;

	internal CellBlock(PivotCache2 data)
	{
		sheet = data;
	}

	internal CellBlock(PivotCache2 data, int rowCount, int columnCount)
	{
		sheet = data;
		rows = new ArrayList(rowCount);
		flagged = new bool[columnCount];
		for (int i = 0; i < rowCount; i++)
		{
			rows.Add(new object[columnCount]);
		}
	}

	internal int FlaggedCount
	{
		get
		{
			int count = 0;
			for (int i = 0; i < flagged.Length; i++)
			{
				if (flagged[i])
				{
					count++;
				}
			}
			return count;
		}
	}

	internal void FillFlags()
	{
		// The row count is the smaller of the cache's item index limit and its record count.
		int count = Math.Min(sheet.MaxItemIndex, sheet.RecordCount);
		rows = new ArrayList(count);
		for (int i = 0; i < count; i++)
		{
			rows.Add(new object[sheet.FieldCount]);
		}
		flagged = new bool[sheet.FieldCount];
		marked = new bool[sheet.FieldCount];
		for (int i = 0; i < sheet.Fields.Count; i++)
		{
			SheetRecord record = (SheetRecord)sheet.Fields[i];
			// Read-only fields, and fields beyond the flag array, keep their false defaults.
			if (record.IsReadOnly() || i >= flagged.Length)
			{
				continue;
			}
			flagged[i] = record.IsSelected();
			marked[i] = record.IsExpanded();
		}
	}

	internal void ReadRecord(SheetRecord record)
	{
		int[] indexes = new int[sheet.MaxItemIndex];
		// A column that is already flagged has been converted, so a repeated call returns at once.
		int column = record.CountOtherParents();
		if (flagged[column])
		{
			return;
		}
		ArrayList items = new ArrayList();
		Hashtable lookup = new Hashtable();
		int nullIndex = -1;
		int nextIndex = 0;
		// NormalizeValue sets this for each value; when it is true, strings are keyed by their
		// upper-case form, so "a", null, "A", "b" give indexes 0, 1, 0, 2 and items "a", null,
		// "b".
		bool ignoreCase = false;
		for (int row = 0; row < rows.Count; row++)
		{
			object value = ((object[])rows[row])[column];
			if (value != null)
			{
				value = PivotCache2.NormalizeValue(value, record, out ignoreCase);
			}
			if (value == null)
			{
				// Every null shares one item, which is created when the first null is found.
				if (nullIndex == -1)
				{
					nullIndex = nextIndex++;
					SharedState empty = new SharedState();
					empty.Payload = null;
					items.Add(empty);
				}
				// Rows at or past MaxItemIndex get no index and keep their raw value.
				if (row < indexes.Length)
				{
					indexes[row] = nullIndex;
				}
				continue;
			}
			object existing = ignoreCase ? lookup[((string)value).ToUpper()] : lookup[value];
			if (existing != null)
			{
				if (row < indexes.Length)
				{
					indexes[row] = (int)existing;
				}
				continue;
			}
			if (row < indexes.Length)
			{
				indexes[row] = nextIndex;
			}
			if (ignoreCase)
			{
				lookup.Add(((string)value).ToUpper(), nextIndex++);
			}
			else
			{
				lookup.Add(value, nextIndex++);
			}
			SharedState item = new SharedState();
			item.Payload = value;
			items.Add(item);
		}
		// With 32767 or more distinct items, the record is marked dirty, keeps no shared items,
		// and the column stays unflagged with its raw values.
		if (items.Count >= 32767)
		{
			record.SetDirty(true);
			record.SharedItems = null;
			return;
		}
		record.SharedItems = items;
		record.SetSelected(true);
		if (indexes.Length <= 0)
		{
			return;
		}
		flagged[column] = true;
		for (int row = 0; row < rows.Count; row++)
		{
			if (row < indexes.Length)
			{
				((object[])rows[row])[column] = indexes[row];
			}
		}
	}

	internal void WriteRecord(BinaryStreamWriter writer)
	{
		int count = FlaggedCount;
		// Each index takes two bytes when 256 or more columns are flagged or when any ungrouped
		// field has 256 or more shared items; otherwise it takes one byte.
		bool wide = count >= 256;
		if (!wide)
		{
			for (int i = 0; i < sheet.Fields.Count; i++)
			{
				SheetRecord record = (SheetRecord)sheet.Fields[i];
				if (record.SharedItems != null && record.SharedItems.Count >= 256 && record.GroupItems == null)
				{
					wide = true;
					break;
				}
			}
		}
		byte[] header;
		if (wide)
		{
			// Example: three flagged columns give a 10-byte wide header with 6 in bytes 2–3, or a
			// 7-byte narrow header with 3 in byte 2.
			header = new byte[4 + count * 2];
			Array.Copy(BitConverter.GetBytes((ushort)(count * 2)), 0, header, 2, 2);
		}
		else
		{
			header = new byte[4 + count];
			header[2] = (byte)count;
		}
		header[0] = 200;
		// The buffer is reused across rows and grows only when a row needs more space; only the
		// first size bytes are written.
		byte[] buffer = null;
		for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
		{
			object[] row = (object[])rows[rowIndex];
			int size = 0;
			int position = 0;
			for (int column = 0; column < row.Length; column++)
			{
				object value = row[column];
				if (flagged[column])
				{
					if (value == null)
					{
						continue;
					}
					if (wide)
					{
						Array.Copy(BitConverter.GetBytes((ushort)(int)value), 0, header, 4 + position * 2, 2);
					}
					else
					{
						header[4 + position] = (byte)(int)value;
					}
					position++;
					continue;
				}
				// These sizes must equal the byte counts that the SheetRecord writers return
				// below, because the buffer is allocated from them.
				if (value == null)
				{
					size += 4;
					continue;
				}
				switch (Type.GetTypeCode(value.GetType()))
				{
				case TypeCode.Boolean:
					size += 6;
					break;
				case TypeCode.Int32:
				case TypeCode.Double:
				case TypeCode.DateTime:
					size += 12;
					break;
				case TypeCode.String:
					size += 6 + SpreadsheetUtilities.GetUnicodeStringSize((string)value);
					break;
				}
			}
			writer.Write(header);
			if (buffer == null || buffer.Length < size)
			{
				buffer = new byte[size];
			}
			position = 0;
			for (int column = 0; column < row.Length; column++)
			{
				if (flagged[column])
				{
					continue;
				}
				object value = row[column];
				if (value == null)
				{
					position += SheetRecord.WriteNull(buffer, position);
					continue;
				}
				switch (Type.GetTypeCode(value.GetType()))
				{
				case TypeCode.Boolean:
					position += SheetRecord.WriteBool(buffer, position, (bool)value);
					break;
				case TypeCode.Int32:
					// Int32 values are stored as doubles.
					position += SheetRecord.WriteDouble(buffer, position, (int)value);
					break;
				case TypeCode.Double:
					position += SheetRecord.WriteDouble(buffer, position, (double)value);
					break;
				case TypeCode.DateTime:
					position += SheetRecord.WriteDate(buffer, position, (DateTime)value);
					break;
				case TypeCode.String:
					position += SheetRecord.WriteString(buffer, position, (string)value);
					break;
				}
			}
			writer.Write(buffer, size);
		}
	}
}
