/*
 * Keeps a list of CellData2 entries, each pairing a cell rectangle with an address, and keeps
 * those rectangles in step with edits to the owning sheet. The add methods check the rectangle's
 * bounds and fill a CellRange7. Here StartRow holds the first row, EndRow the first column,
 * StartColumn the last row and EndColumn the last column. They then set the entry's address and
 * its file flags from the address text. ClearRange and ClearAllRanges also reset the covered cells
 * on the owner sheet, and the shift methods move or stretch rectangles when rows, columns or cells
 * are inserted. LoadFromBytes decodes a binary record and adds its entry through AddOrReuseRange.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Represents a collection of cell ranges that belong to a sheet.
/// </summary>
internal class HyperlinkCollection : System.Collections.CollectionBase
{
	/// <summary>
	/// Either a SheetContext or some other object; only a SheetContext lets removals reach the
	/// sheet's cells.
	/// </summary>
	private object mParent;

	internal HyperlinkCollection(object parent)
	{
		mParent = parent;
	}

	internal SheetContext OwnerSheet()
	{
		if (mParent is SheetContext)
			return (SheetContext)mParent;

		return null;
	}

	/// <summary>
	/// Example: AddRange(2, 3, 4, 5, a) gives StartRow 2, EndRow 3, StartColumn 5 and EndColumn 7.
	/// It returns the new entry's index, which is the last slot.
	/// </summary>
	public int AddRange(int row, int column, int rowCount, int columnCount, string address)
	{
		int key = 3;
		SpreadsheetUtilities.ValidateRangeBounds(row, column, row + rowCount - 1, column + columnCount - 1);
		String text = address.ToLower();

		CellRange7 range = default(CellRange7);
		range.StartRow = row;
		range.EndRow = column;
		range.StartColumn = row + rowCount - 1;
		range.EndColumn = column + columnCount - 1;

		CellData2 item = new CellData2(this, range);
		item.SetSource(address);

		// When the lowered address matches none of the four prefixes, the entry is marked as a
		// file. A second character of ':' on an address longer than two characters also marks it
		// absolute.
		if (!text.StartsWith(RecordTableEnumerator.b("", key))
			&& !text.StartsWith(RecordTableEnumerator.b("", key))
			&& !text.StartsWith(RecordTableEnumerator.b("", key))
			&& !text.StartsWith(RecordTableEnumerator.b("", key)))
		{
			item.SetIsFile(true);
			if (address.Length > 2 && address[1] == ':')
				item.SetIsAbsolutePath(true);
		}

		// An address starting with this prefix is stored with another string placed in front of
		// it; any other address is stored unchanged.
		if (text.StartsWith(RecordTableEnumerator.b("", key)))
			item.SetAddress(RecordTableEnumerator.b("", key) + address);
		else
			item.SetAddress(address);

		InnerList.Add(item);

		return Count - 1;
	}

	/// <summary>
	/// Used only when the address matches none of the prefixes. It always marks the entry as a file
	/// and also stores the address as its text.
	/// </summary>
	private int AddLocalRange(int row, int column, int rowCount, int columnCount, string address)
	{
		SpreadsheetUtilities.ValidateRangeBounds(row, column, row + rowCount - 1, column + columnCount - 1);

		CellRange7 range = default(CellRange7);
		range.StartRow = row;
		range.EndRow = column;
		range.StartColumn = row + rowCount - 1;
		range.EndColumn = column + columnCount - 1;

		CellData2 item = new CellData2(this, range);
		item.SetAddress(address);
		item.SetText(address);
		item.SetIsFile(true);
		if (address.Length > 2 && address[1] == ':')
			item.SetIsAbsolutePath(true);

		InnerList.Add(item);

		return InnerList.Count - 1;
	}

	/// <summary>
	/// Unlike AddRange, it keeps the address unchanged and copies it into the entry's text.
	/// Addresses matching no prefix are handed to AddLocalRange.
	/// </summary>
	internal int AddOrReuseRange(int row, int column, int rowCount, int columnCount, string address)
	{
		int key = 1;
		SpreadsheetUtilities.ValidateRangeBounds(row, column, row + rowCount - 1, column + columnCount - 1);
		String text = address.ToLower();

		if (!text.StartsWith(RecordTableEnumerator.b("", key))
			&& !text.StartsWith(RecordTableEnumerator.b("", key))
			&& !text.StartsWith(RecordTableEnumerator.b("", key))
			&& !text.StartsWith(RecordTableEnumerator.b("", key)))
			return AddLocalRange(row, column, rowCount, columnCount, address);

		CellRange7 range = default(CellRange7);
		range.StartRow = row;
		range.EndRow = column;
		range.StartColumn = row + rowCount - 1;
		range.EndColumn = column + columnCount - 1;

		CellData2 item = new CellData2(this, range);
		item.SetAddress(address);
		item.SetText(address);

		InnerList.Add(item);

		return InnerList.Count - 1;
	}

	public int AddRangeByAddress(string cell, int rowCount, int columnCount, string address)
	{
		int row, column;
		// The cell name gives the top-left corner; the size comes from the counts.
		DateConverter.ParseCellName(cell, out row, out column);

		return AddRange(row, column, rowCount, columnCount, address);
	}

	public int AddRangeFromCorners(string cellFrom, string cellTo, string address, string toolTip, string label)
	{
		int rowFrom, colFrom;
		int rowTo, colTo;
		DateConverter.ParseCellName(cellFrom, out rowFrom, out colFrom);
		DateConverter.ParseCellName(cellTo, out rowTo, out colTo);

		// Corners become counts: rows 1 to 3 give a row count of 3 − 1 + 1 = 3. An empty or null
		// tooltip or label is not set.
		int index = AddRange(rowFrom, colFrom, rowTo - rowFrom + 1, colTo - colFrom + 1, address);
		CellData2 item = this[index];
		if (toolTip != null && toolTip != "")
			item.SetToolTip(toolTip);
		if (label != null && label != "")
			item.SetLabel(label);

		return index;
	}

	/// <summary>
	/// Adds the entry as given, without bounds checks or a copy.
	/// </summary>
	internal int AppendRange(CellData2 value)
	{
		InnerList.Add(value);
		return InnerList.Count - 1;
	}

	public CellData2 this[int index]
	{
		get { return (CellData2)InnerList[index]; }
	}

	internal void DeleteRangeAt(int index)
	{
		InnerList.RemoveAt(index);
	}

	/// <summary>
	/// The entry is removed before its cells are visited. Without an owner sheet, only the list
	/// changes. Rows run from StartRow to StartColumn and columns from EndRow to EndColumn. Each
	/// existing cell gets ResolveIndex(null), and rows for which FindOrInsertBlock returns null are
	/// skipped.
	/// </summary>
	public void ClearRange(int index)
	{
		CellData2 item = (CellData2)InnerList[index];
		InnerList.RemoveAt(index);
		SheetContext owner = OwnerSheet();
		if (owner == null)
			return;

		CellRange7 range = item.GetRange();
		CellRunList rows = owner.GetSheet().GetRows();
		for (int r = range.StartRow; r <= range.StartColumn; r++)
		{
			Track track = rows.FindOrInsertBlock(r, true, false);
			if (track == null)
				continue;

			for (int c = range.EndRow; c <= range.EndColumn; c++)
			{
				Cell3 cell = track.FindAt(c);
				if (cell != null)
					cell.ResolveIndex(null);
			}
		}
	}

	/// <summary>
	/// Resets the cells of every entry in the same way as ClearRange, then empties the list.
	/// </summary>
	public void ClearAllRanges()
	{
		for (int i = 0; i < Count; i++)
		{
			CellData2 item = (CellData2)InnerList[i];
			SheetContext owner = OwnerSheet();
			if (owner == null)
				return;

			CellRange7 range = item.GetRange();
			CellRunList rows = owner.GetSheet().GetRows();
			for (int r = range.StartRow; r <= range.StartColumn; r++)
			{
				Track track = rows.FindOrInsertBlock(r, true, false);
				if (track == null)
					continue;

				for (int c = range.EndRow; c <= range.EndColumn; c++)
				{
					Cell3 cell = track.FindAt(c);
					if (cell != null)
						cell.ResolveIndex(null);
				}
			}
		}

		InnerList.Clear();
	}

	/// <summary>
	/// Each entry is copied into a new CellData2, so this list never holds the source's objects.
	/// </summary>
	internal void CopyFrom(HyperlinkCollection source)
	{
		for (int i = 0; i < source.InnerList.Count; i++)
		{
			CellData2 item = (CellData2)source.InnerList[i];
			CellData2 copy = new CellData2();
			copy.CopyFrom(item);
			InnerList.Add(copy);
		}
	}

	internal void ShiftColumns(int index, int count)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellData2 item = this[i];
			CellRange7 range = item.GetRange();
			bool removed = false;
			// When the helper reports the range as removed, ClearRange drops it and resets its
			// cells. The i-- then revisits the slot that the next entry moves into.
			range = RangeListOperations.StretchRangeStart(range, index, count, ref removed);
			if (removed)
				ClearRange(i--);
			else
				item.SetRange(range);
		}
	}

	internal void ShiftRows(int index, int count)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellData2 item = this[i];
			CellRange7 range = item.GetRange();
			bool removed = false;
			range = RangeListOperations.StretchRangeEnd(range, index, count, ref removed);
			if (removed)
				ClearRange(i--);
			else
				item.SetRange(range);
		}
	}

	internal void ShiftCells(CellRange7 range, int count, Anchor4 anchor)
	{
		if (anchor == Anchor4.Down)
		{
			ShiftRangesDown(range, count);
			return;
		}

		if (anchor == Anchor4.Right)
			ShiftRangesRight(range, count);
	}

	/// <summary>
	/// Acts only on entries whose columns lie inside the area's columns. Example with count 2 and
	/// rows 5..8: an area starting at row 3 moves the rows to 7..10. An area starting at row 6
	/// keeps row 5 and stretches the end to row 10.
	/// </summary>
	private void ShiftRangesDown(CellRange7 area, int count)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellData2 item = this[i];
			CellRange7 range = item.GetRange();

			if (area.EndRow > range.EndRow) continue;
			if (area.EndColumn < range.EndColumn) continue;

			if (area.StartRow <= range.StartRow)
			{
				range.StartRow = range.StartRow + count;
				range.StartColumn = range.StartColumn + count;
			}
			else if (area.StartRow <= range.StartColumn)
			{
				range.StartColumn = range.StartColumn + count;
			}

			item.SetRange(range);
		}
	}

	private void ShiftRangesRight(CellRange7 area, int count)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellData2 item = this[i];
			CellRange7 range = item.GetRange();

			// These checks skip entries unless the area's rows cover the entry's rows. The area's
			// first column then decides the result: at or before the entry's first column, the
			// whole range moves; inside the entry, only the last column grows.
			if (area.StartRow > range.StartRow) continue;
			if (area.StartColumn < range.StartColumn) continue;

			if (area.EndRow <= range.EndRow)
			{
				range.EndRow = range.EndRow + count;
				range.EndColumn = range.EndColumn + count;
				item.SetRange(range);
			}
			else if (area.EndRow <= range.EndColumn)
			{
				range.EndColumn = range.EndColumn + count;
				item.SetRange(range);
			}
		}
	}

	internal void CopyRange(HyperlinkCollection source, CellRange7 sourceRange, CellRange7 targetRange)
	{
		int total = source.Count;
		for (int i = 0; i < total; i++)
		{
			CellData2 item = source[i];
			// Only the part that overlaps sourceRange is copied. It keeps its offset from
			// sourceRange's top-left corner: an overlap at row 4 in a source starting at row 2
			// lands 2 rows below targetRange's first row.
			object overlap = RangeListOperations.GetOverlapRange(item.GetRange(), sourceRange);
			if (overlap == null) continue;

			CellRange7 range = (CellRange7)overlap;
			int rowOffset = range.StartRow - sourceRange.StartRow;
			int columnOffset = range.EndRow - sourceRange.EndRow;
			int row = targetRange.StartRow + rowOffset;
			int column = targetRange.EndRow + columnOffset;
			int index = AddRange(row, column, range.StartColumn - range.StartRow + 1, range.EndColumn - range.EndRow + 1, item.GetAddress());

			if (item.GetToolTip() != null)
				this[index].SetToolTip(item.GetToolTip());
			if (item.GetLabel() != null)
				this[index].SetLabel(item.GetLabel());
		}
	}

	/// <summary>
	/// Copies the part of each source entry that falls in columns firstColumn..firstColumn+count−1,
	/// keeping its rows. Example: firstColumn 2, count 3 and columns 3..6 clip to 3..4, so offset
	/// is 1. With targetColumn 10, the copy covers columns 11..12.
	/// </summary>
	internal void CloneRanges(HyperlinkCollection source, int firstColumn, int targetColumn, int count)
	{
		int lastColumn = firstColumn + count - 1;
		int total = source.Count;
		for (int i = 0; i < total; i++)
		{
			CellData2 item = source[i];
			CellRange7 range = item.GetRange();

			int start = firstColumn > range.EndRow ? firstColumn : range.EndRow;
			int end = lastColumn < range.EndColumn ? lastColumn : range.EndColumn;
			if (start > end) continue;

			int offset = start - firstColumn;
			CellRange7 target = default(CellRange7);
			target.StartRow = range.StartRow;
			target.StartColumn = range.StartColumn;
			target.EndRow = targetColumn + offset;
			target.EndColumn = target.EndRow + end - start;

			CellData2 clone = new CellData2(this, target);
			clone.CopySettingsFrom(item);
			AppendRange(clone);
		}
	}

	internal void LoadFromBytes(byte[] data)
	{
		// Bytes 0–1 and 2–3 hold the first and last row. Bytes 4 and 6 hold the columns, which are
		// swapped if they come in reverse order.
		int firstRow = BitConverter.ToUInt16(data, 0);
		int lastRow = BitConverter.ToUInt16(data, 2);
		int firstColumn = data[4];
		int lastColumn = data[6];
		if (lastColumn < firstColumn)
		{
			int temp = lastColumn;
			lastColumn = firstColumn;
			firstColumn = temp;
		}

		string description = null;
		// The four flag bytes start at byte 28, so the variable parts begin at byte 32.
		int offset = 28;
		byte[] flags = new byte[4];
		Array.Copy(data, offset, flags, 0, 4);
		offset += 4;

		if ((flags[0] & 16) != 0)
		{
			int length = BitConverter.ToInt32(data, offset);
			offset += 4;
			// Lengths count two-byte characters including a terminator. Length 5 reads 8 bytes,
			// giving 4 characters, and the offset moves on 10 bytes to skip the terminator.
			int byteCount = length + length - 2;
			description = Encoding.Unicode.GetString(data, offset, byteCount);
			offset += byteCount + 2;
		}

		// This block is skipped: 4 bytes of length plus two bytes per character.
		if ((flags[0] & 128) != 0)
		{
			int length = BitConverter.ToInt32(data, offset);
			offset += 4 + length + length;
		}

		string address = "";
		// With bit 1 clear, the address is read only if bytes remain after the earlier parts;
		// otherwise it stays empty.
		if ((flags[0] & 1) == 0)
		{
			if (offset < data.Length)
			{
				int length = BitConverter.ToInt32(data, offset);
				offset += 4;
				int byteCount = length + length - 2;
				address = Encoding.Unicode.GetString(data, offset, byteCount);
			}
		}
		else
		{
			// A second flag byte with bit 1 set means the length counts two-byte characters.
			// Otherwise the two bytes 3, 3 send the parsing to ParseFileMoniker, and any other 16
			// bytes are skipped.
			bool isUnicode = (flags[1] & 1) != 0;
			bool parsed = false;
			if (!isUnicode)
			{
				if (data[offset] == 3 && data[offset + 1] == 3)
				{
					address = ParseFileMoniker(data, ref offset);
					parsed = true;
				}
				else
				{
					offset += 16;
				}
			}

			if (!parsed)
			{
				int length = BitConverter.ToInt32(data, offset);
				offset += 4;
				// Without the Unicode flag, length − 2 bytes are read; with it, 2 × length − 2
				// bytes. The text is cut at its first NUL character.
				int byteCount = length - 2;
				if (isUnicode)
					byteCount += length;
				address = Encoding.Unicode.GetString(data, offset, byteCount);
				int end = address.IndexOf('\0');
				if (end != -1)
					address = address.Substring(0, end);
				offset += byteCount + 2;
			}

			// A mark is appended after a separator only if its length field and characters fit
			// inside the data.
			if ((flags[0] & 8) != 0)
			{
				int markLength = BitConverter.ToInt32(data, offset);
				if (4 + markLength * 2 + offset <= data.Length)
				{
					offset += 4;
					string mark = Encoding.Unicode.GetString(data, offset, (markLength - 1) * 2);
					address = address + RecordTableEnumerator.b("", 10) + mark;
				}
			}
		}

		// Rows and columns become counts, so equal first and last values give a single row or
		// column. A non-empty description replaces the text that AddOrReuseRange set.
		int index = AddOrReuseRange(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, address);
		if (description != null && description != "")
			this[index].SetText(description);
	}

	/// <summary>
	/// Reads a path at offset and moves offset past the whole structure. The single-byte path drops
	/// its last byte, so length 10 reads 9 bytes, and gets one prefix string per up-level count. A
	/// non-zero extra size replaces it with a Unicode path read from 10 bytes into that extra
	/// block.
	/// </summary>
	private string ParseFileMoniker(byte[] data, ref int offset)
	{
		offset = offset + 16;
		int upLevelCount = BitConverter.ToInt16(data, offset);
		offset = offset + 2;
		int length = BitConverter.ToInt32(data, offset);
		offset = offset + 4;
		string path = Encoding.Default.GetString(data, offset, length - 1);

		if (upLevelCount > 0)
		{
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < upLevelCount; i++)
				builder.Append(RecordTableEnumerator.b("", 11));
			path = builder.ToString() + path;
		}

		offset = offset + (length + 24);
		int extraSize = BitConverter.ToInt32(data, offset);
		if (extraSize != 0)
		{
			length = BitConverter.ToInt32(data, offset + 4);
			path = Encoding.Unicode.GetString(data, offset + 10, length);
		}

		offset = offset + (4 + extraSize);
		return path;
	}
}
