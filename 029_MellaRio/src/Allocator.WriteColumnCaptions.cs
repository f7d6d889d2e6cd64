/*
 * Writes numbers and column captions into cells, converts row heights and column widths between
 * points, pixels, inches and character units, and exposes flag bits and extents of the row blocks.
 * Row heights live in Track blocks in aeca as twentieths of a point, and column widths live in
 * AttributeValue entries in aech, which FormatTable() also returns, as character units rounded to
 * hundredths. Pixel conversions read integers from the WorkbookContext that Context() fetches from
 * owner on every call. Range notifications are passed on to FormulaTable.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Data;

internal partial class Allocator : IEnumerable
{
	/// <summary>
	/// Checks the start cell against rows 0..1048575 and columns 0..16383, then fills down one
	/// column or across one row, cutting the count so that writing stops at the last row or column.
	/// For example, firstRow 1048570 with 10 values gives count 6, which writes rows 1048570 to
	/// 1048575.
	/// </summary>
	public void WriteValues(double[] values, int firstRow, int firstColumn, bool isVertical)
	{
		Context().rgl().aday();
		if (firstRow < 0 || firstRow > 1048575)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 7));
		}
		if (firstColumn < 0 || firstColumn > 16383)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 7));
		}
		int count = values.Length;
		if (isVertical)
		{
			if (firstRow + count > 1048575)
			{
				count = 1048575 - firstRow + 1;
			}
			for (int i = 0; i < count; i++)
			{
				GetCellFlagged(firstRow + i, firstColumn, false).SetNumber(values[i]);
			}
			return;
		}
		// For example, firstColumn 16380 with 5 values gives count 4, which writes columns 16380
		// to 16383.
		if (firstColumn + count > 16383)
		{
			count = 16383 - firstColumn + 1;
		}
		for (int j = 0; j < count; j++)
		{
			GetCellFlagged(firstRow, firstColumn + j, false).SetNumber(values[j]);
		}
	}

	/// <summary>
	/// Writes the Caption of each of the first columnCount DataTable columns into consecutive cells
	/// of one row, with columnCount capped at the table's column count, so a smaller table writes
	/// fewer cells.
	/// </summary>
	private void WriteColumnCaptions(DataTable table, int row, int firstColumn, int columnCount)
	{
		Context().rgl().aday();
		if (table.Columns.Count < columnCount)
		{
			columnCount = table.Columns.Count;
		}
		for (int i = 0; i < columnCount; i++)
		{
			string caption = table.Columns[i].Caption;
			// The column is cast to short before the cell lookup.
			Cell cell = GetCellFlagged(row, (short)(firstColumn + i), false);
			cell.ParseAndSetText(caption);
		}
	}

	internal bool IsDirty
	{
		get
		{
			return isDirty;
		}
		set
		{
			isDirty = value;
		}
	}

	internal void NotifyRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		FormulaTable.WriteRange(this, firstRow, firstColumn, lastRow, lastColumn);
	}

	/// <summary>
	/// Same as NotifyRangeFull with the first option fixed to true; NotifyRangeSimple erases the
	/// rectangle without passing this allocator.
	/// </summary>
	internal void NotifyRangeChange(int firstRow, int firstColumn, int lastRow, int lastColumn, bool option)
	{
		FormulaTable.WriteRangeWithOptions(this, firstRow, firstColumn, lastRow, lastColumn, true, option);
	}

	internal void NotifyRangeFull(int firstRow, int firstColumn, int lastRow, int lastColumn, bool first, bool second)
	{
		FormulaTable.WriteRangeWithOptions(this, firstRow, firstColumn, lastRow, lastColumn, first, second);
	}

	internal void NotifyRangeSimple(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		FormulaTable.EraseRectangle(firstRow, firstColumn, lastRow, lastColumn);
	}

	internal void HideRow(int row)
	{
		SetRowHeight(row, 0.0);
	}

	internal void SetRowHeightPoints(int row, double points)
	{
		SetRowHeight(row, points);
	}

	/// <summary>
	/// Converts at 72 points per inch, with rii() as the pixels-per-inch divisor that
	/// SetColumnWidthInches also uses; at a divisor of 96, 20 pixels give 15 points.
	/// </summary>
	public void SetRowHeightPixels(int row, int pixels)
	{
		double points = pixels * 72f / Context().rii();
		SetRowHeight(row, points);
	}

	public void SetRowHeightInches(int row, double inches)
	{
		SetRowHeight(row, inches * 72.0);
	}

	/// <summary>
	/// Accepts 0 to 409.5 points and stores them as rounded twips in the row's block, creating the
	/// block if it is missing. For example, 12.75 points give 255.5, which truncates to 255, and
	/// 409.5 gives 8190, which fits the ushort.
	/// </summary>
	public void SetRowHeight(int row, double points)
	{
		if (points < 0.0)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 5));
		}
		if (points > 409.5)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 5));
		}
		int twips = (int)(points * 20.0 + 0.5);
		ushort height = (ushort)twips;
		Track track = aeca.FindOrInsertBlock(row, false, true);
		track.SetWidth(height);
		// A zero height sets the track's enabled flag, and any other height clears it, so a later
		// nonzero height undoes HideRow.
		if (points == 0.0)
		{
			track.SetEnabled(true);
		}
		else
		{
			track.SetEnabled(false);
		}
	}

	/// <summary>
	/// Rows without a block report RowHeight2, or 0 when IsLocked is set. Rows with a block report
	/// Length()/20, so 300 twips give 15 points, or 0 when the track is selected.
	/// </summary>
	public double GetRowHeight(int row)
	{
		SpreadsheetUtilities.ValidateRowIndex(row);
		int index = aeca.FindBlockIndex(row);
		if (index == -1)
		{
			if (!IsLocked)
			{
				return RowHeight2;
			}
			return 0.0;
		}
		Track track = aeca.BlockAt(index);
		if (!track.IsSelected())
		{
			return track.Length() / 20.0;
		}
		return 0.0;
	}

	/// <summary>
	/// Gives whole pixels rounded half up using rgm(). Rows that are out of range or have no block
	/// fall back to RowHeight2, and unlike GetRowHeight this method checks neither IsLocked nor the
	/// track's selection.
	/// </summary>
	internal int GetHeightPixels(int row)
	{
		if (row < 0 || row > 1048575)
		{
			return (int)(RowHeight2 * Context().rgm() / 72.0 + 0.5);
		}
		int index = aeca.FindBlockIndex(row);
		if (index == -1)
		{
			return (int)(RowHeight2 * Context().rgm() / 72.0 + 0.5);
		}
		Track track = aeca.BlockAt(index);
		return (int)(track.Length() / 20.0 * Context().rgm() / 72.0 + 0.5);
	}

	internal void HideColumn(int column)
	{
		SetColumnWidth(column, 0.0);
	}

	/// <summary>
	/// Converts the row's GetRowHeight from points with rii() and truncates the result.
	/// </summary>
	public int GetWidthInPixels(int row)
	{
		double height = GetRowHeight(row);
		return (int)(height * Context().rii() / 72.0);
	}

	public double GetWidthInInches(int row)
	{
		double height = GetRowHeight(row);
		return height / 72.0;
	}

	/// <summary>
	/// Below charWidth+margin pixels the width is that fraction of one character. Above it, the
	/// rounded padding charWidth*paddingFactor/256 is subtracted and the rest is divided by
	/// charWidth, rounded to hundredths. With charWidth 7, paddingFactor 128 and margin 5, the
	/// padding is 4, so 64 pixels give 8.57 and 6 pixels give 0.5. Results above 255 throw in
	/// SetColumnWidth.
	/// </summary>
	public void SetColumnWidthPixels(int column, int pixels)
	{
		int charWidth = Context().rif();
		int paddingFactor = Context().rie();
		int margin = Context().rig();
		if (pixels < charWidth + margin)
		{
			double ratio = 1.0 * pixels / (charWidth + margin);
			SetColumnWidth(column, ratio);
			return;
		}
		double width = (int)((pixels - (int)(charWidth * paddingFactor / 256.0 + 0.5)) * 100.0 / charWidth + 0.5) / 100.0;
		SetColumnWidth(column, width);
	}

	/// <summary>
	/// Same conversion as SetColumnWidthPixels, but a wide result is clamped to 255 so that it does
	/// not throw.
	/// </summary>
	internal void SetColumnWidthFromPixels(int column, int pixels)
	{
		int charWidth = Context().rif();
		int paddingFactor = Context().rie();
		int margin = Context().rig();
		if (pixels >= charWidth + margin)
		{
			double width = (int)((pixels - (int)(charWidth * paddingFactor / 256.0 + 0.5)) * 100.0 / charWidth + 0.5) / 100.0;
			if (width > 255.0)
			{
				width = 255.0;
			}
			SetColumnWidth(column, width);
			return;
		}
		double ratio = 1.0 * pixels / (charWidth + margin);
		SetColumnWidth(column, ratio);
	}

	internal void SetColumnWidthClamped(int column, int pixels)
	{
		int charWidth = Context().rif();
		int paddingFactor = Context().rie();
		int margin = Context().rig();
		if (pixels >= charWidth + margin)
		{
			double width = (int)((pixels - (int)(charWidth * paddingFactor / 256.0 + 0.5)) * 100.0 / charWidth + 0.5) / 100.0;
			if (width > 255.0)
			{
				width = 255.0;
			}
			SetColumnWidth(column, width);
			return;
		}
		double ratio = 1.0 * pixels / (charWidth + margin);
		if (ratio > 255.0)
		{
			ratio = 255.0;
		}
		SetColumnWidth(column, ratio);
	}

	public void SetColumnWidthInches(int column, double inches)
	{
		SetColumnWidthPixels(column, (int)(Context().rii() * inches + 0.5));
	}

	/// <summary>
	/// Accepts 0 to 255 characters and snaps the value to whole pixels before storing it. With
	/// charWidth 7 and padding 4, width 8.57 gives (9.57*7+4+0.5)=71 pixels, and (71-4-7)*100/7
	/// then rounds back to 8.57.
	/// </summary>
	public void SetColumnWidth(int column, double width)
	{
		if (width > 255.0)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 18));
		}
		if (width < 0.0)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 18));
		}
		int charWidth = Context().rif();
		int padding = (int)(Context().rie() / 256.0 * charWidth + 0.5);
		int pixels;
		if (width >= 1.0)
		{
			pixels = (int)((width + 1.0) * charWidth + padding + 0.5);
			width = (int)((pixels - padding - charWidth) * 100.0 / charWidth + 0.5) / 100.0;
		}
		else
		{
			pixels = (int)(width * (charWidth + padding) + 0.5);
			width = (int)(pixels * 100.0 / (charWidth + padding) + 0.5) / 100.0;
		}
		AttributeValue entry = aech.GetOrAddEntry(column);
		entry.SetAmount(width);
	}

	/// <summary>
	/// Starts from FormatTable().ValueAt(column, true) and uses the stored amount instead when an
	/// entry exists, without checking the entry's enabled flag. Widths above one character give
	/// round(width*charWidth) plus the padding; smaller widths are scaled by charWidth+padding.
	/// </summary>
	internal int GetColumnWidthPixels(int column)
	{
		SpreadsheetUtilities.ValidateColumnIndex(column);
		double width = FormatTable().ValueAt(column, true);
		int index = aech.BinarySearchIndex(column);
		if (index != -1)
		{
			AttributeValue entry = aech.ReadEntry(index);
			width = entry.GetAmount();
		}
		if (width > 1.0)
		{
			int pixels = (int)(width * Context().rif() + 0.5);
			int padding = (int)(Context().rif() * Context().rie() / 256.0 + 0.5);
			return pixels + padding;
		}
		return (int)(width * (Context().rif() + (int)(Context().rif() * Context().rie() / 256.0 + 0.5)) + 0.5);
	}

	/// <summary>
	/// Uses the same pixel formula as GetColumnWidth2 on GetColumnWidthChars, then multiplies by
	/// 1.05 when owner.TextDirection() equals SheetState.VeryHidden, rounding again.
	/// </summary>
	public int GetColumnWidthRounded(int column)
	{
		SpreadsheetUtilities.ValidateColumnIndex(column);
		double width = GetColumnWidthChars(column);
		bool scaled = owner.TextDirection() == SheetState.VeryHidden;
		double factor = scaled ? 1.05 : 1.0;
		if (width > 1.0)
		{
			int pixels = (int)(width * Context().rif() + 0.5);
			int padding = (int)(Context().rif() * Context().rie() / 256.0 + 0.5);
			return (int)((pixels + padding) * factor + 0.5);
		}
		int total = (int)(width * (Context().rif() + (int)(Context().rif() * Context().rie() / 256.0 + 0.5)) + 0.5);
		return (int)(total * factor + 0.5);
	}

	public int GetColumnWidth2(int column)
	{
		SpreadsheetUtilities.ValidateColumnIndex(column);
		double width = GetColumnWidthChars(column);
		int pixels;
		if (width > 1.0)
		{
			pixels = (int)(width * Context().rif() + 0.5);
			int padding = (int)(Context().rif() * Context().rie() / 256.0 + 0.5);
			return pixels + padding;
		}
		pixels = (int)(width * (Context().rif() + (int)(Context().rif() * Context().rie() / 256.0 + 0.5)) + 0.5);
		return pixels;
	}

	public double GetColumnWidthInches(int column)
	{
		return (double)GetColumnWidth2(column) / (double)Context().rii();
	}

	/// <summary>
	/// Columns without an entry take FormatTable().ValueAt(column, false); an entry whose enabled
	/// flag is set reports 0, as a hidden row does.
	/// </summary>
	public double GetColumnWidthChars(int column)
	{
		SpreadsheetUtilities.ValidateColumnIndex(column);
		int index = aech.BinarySearchIndex(column);
		if (index == -1)
		{
			return FormatTable().ValueAt(column, false);
		}
		AttributeValue entry = aech.ReadEntry(index);
		if (!entry.IsEnabled())
		{
			return entry.GetAmount();
		}
		return 0.0;
	}

	internal CellRangeCollection Notifier()
	{
			return FormulaTable;
	}

	internal WorkbookContext Context()
	{
			return owner.Records();
	}

	/// <summary>
	/// Returns the channel of the first block that holds any events, or 0 when no block does.
	/// </summary>
	public int NonEmptyCount
	{
		get
		{
			for (int i = 0; i < aeca.Count; i++)
			{
				Track track = aeca.BlockAt(i);
				if (track.HasEvents())
				{
					return track.channel;
				}
			}
			return 0;
		}
	}

	public int RecordCount
	{
		get
		{
			return aeca.NextRowStart;
		}
	}

	public int Extent
	{
		get
		{
			return aeca.FirstIndex;
		}
	}

	/// <summary>
	/// Finds the smallest column of each block's first event; when no block has events it returns
	/// 0, which is also the result for column 0.
	/// </summary>
	public int LastUsedIndex
	{
		get
		{
			int column = -1;
			for (int i = 0; i < aeca.Count; i++)
			{
				Track track = aeca.BlockAt(i);
				if (!track.HasEvents())
				{
					continue;
				}
				Cell first = track.GetEvent(0);
				if (first.Column() < column || column < 0)
				{
					column = first.Column();
				}
			}
			if (column < 0)
			{
				return 0;
			}
			return column;
		}
	}

	public int FindRowIndex2(int column)
	{
		return FindRowIndex(column);
	}

	/// <summary>
	/// Scans the blocks from last to first and returns the channel of the first block that has a
	/// non-blank cell at or after the column, or 0 when none does.
	/// </summary>
	public int FindRowIndex(int column)
	{
		for (int i = Cells().Count - 1; i >= 0; i--)
		{
			Track track = Cells().BlockAt(i);
			Cell cell = track.FindEventAtOrAfter(column);
			if (cell == null || cell.ValueKind2() == FillMode3.Blank)
			{
				continue;
			}
			return track.channel;
		}
		return 0;
	}

	public int TotalSize
	{
		get
		{
			return aeca.CursorRowStart;
		}
	}

	public int Length
	{
		get
		{
			return GetOffset(-1);
		}
	}

	internal int GetOffset(int index)
	{
		return aeca.FindLastCellAtOrBefore(index);
	}

	public int Capacity
	{
		get
		{
			return aeca.LastIndex;
		}
	}

	public int StoredWidth
	{
		get
		{
			return cursorIndex;
		}
		internal set
		{
			// The value is truncated to short on store.
			cursorIndex = (short)value;
		}
	}

	/// <summary>
	/// A negative stored value means that none is set, so the caller's default is used.
	/// </summary>
	internal int ResolveWidth(short defaultWidth)
	{
		if (cursorIndex < 0)
		{
			return defaultWidth;
		}
		return cursorIndex;
	}

	internal byte Flags
	{
		get
		{
			return flags;
		}
		set
		{
			flags = value;
		}
	}

	/// <summary>
	/// Bit 0 of flags set means hidden; 254 clears only that bit.
	/// </summary>
	public bool IsVisible
	{
		get
		{
			return (flags & 1) == 0;
		}
		set
		{
			if (!value)
			{
				flags |= 1;
				return;
			}
			flags &= 254;
		}
	}

	/// <summary>
	/// Bit 1 of flags; when it is set, GetRowHeight reports 0 for rows without a block.
	/// </summary>
	internal bool IsLocked
	{
		get
		{
			return (flags & 2) != 0;
		}
		set
		{
			if (value)
			{
				flags |= 2;
				return;
			}
			flags &= 253;
		}
	}

	public EntryList3 FormatTable()
	{
		return aech;
	}

	internal byte LevelFlags()
	{
		return ScrollRowIndex;
	}

	internal void LevelFlags(byte value)
	{
		ScrollRowIndex = value;
	}

	internal byte OtherFlags()
	{
		return ScrollColumnIndex;
	}

	internal void OtherFlags(byte value)
	{
		ScrollColumnIndex = value;
	}

	public void SetColumnFormat(int column, CellFormat7 format, FlagSet2 options)
	{
		FormatTable().GetOrAddEntry(column).Apply(format, options);
	}

	/// <summary>
	/// Validates the row and creates its block if needed, whereas SetColumnFormat passes the column
	/// to GetOrAddEntry without validating it.
	/// </summary>
	public void SetRowFormat(int row, CellFormat7 format, FlagSet2 options)
	{
		SpreadsheetUtilities.ValidateRowIndex(row);
		Cells().FindOrInsertBlock(row, false, true).Apply(format, options);
	}
}
