/*
 * Keeps one row of cells on a sheet as a range and a set of per-column StyleEntry2 entries, and
 * uses them to hide rows below that row. The range is held both as text (myCellRangeString) and as
 * RangeBounds (myCellRange). SetAddress, SetRangeAt and LoadFrom set both forms. The SetCell* and
 * Reset/Clear methods find or add an entry by column offset and mark the state edited.
 * RefreshCells then walks the rows below the range and hides each row that an entry rejects.
 * ResizeRange and MoveRange keep the bounds, the text and the entry keys in step when rows or
 * columns are inserted or deleted.
 */
using System;
using System.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellRangeState
{
	/// <summary>
	/// The sheet's Context() supplies the merged ranges, row tracks and cells that Rebuild, Extent,
	/// RefreshCells and RebuildCells read.
	/// </summary>
	private Worksheet2 mySheet;
	/// <summary>
	/// Source object given to the constructor; its runtime type decides IsSharedFormula and which
	/// rows BuildRange reports.
	/// </summary>
	private object optionalObject;
	internal ScreenModel drawings;
	/// <summary>
	/// X holds rows and Y holds columns, as SetRangeAt shows. Entry keys are column offsets from
	/// FirstY.
	/// </summary>
	private RangeBounds myCellRange;
	/// <summary>
	/// Null or empty means there is no range; Rebuild, Extent and CopyFrom test for that before
	/// using the bounds.
	/// </summary>
	private string myCellRangeString;
	/// <summary>
	/// Set by each entry setter and cleared only at the end of RefreshCells.
	/// </summary>
	internal bool isEdit;
	private StyleEntryCollection myFormatCollection;

	internal Worksheet2 Sheet
	{
		get { return mySheet; }
	}

	internal bool IsSharedFormula
	{
		get
		{
			if (optionalObject != null)
			{
				return optionalObject is SheetRegion;
			}
			return false;
		}
	}

	internal CellRangeState(Worksheet2 sheet, object source)
	{
		mySheet = sheet;
		myCellRange = new RangeBounds();
		optionalObject = source;
		myFormatCollection = new StyleEntryCollection(this);
	}

	/// <summary>
	/// Starts with the rows from the one after the range down to Context().Length, keeping the
	/// range's columns. A SheetRegion source replaces the rows with its own span, from the row
	/// after FirstRow() to LastRow(). A CellRangeScanner source replaces them with AnchorRight and
	/// FirstRow. Example: a range on row 3 with Length 50 and no source gives rows 4..50.
	/// </summary>
	internal RangeBounds BuildRange
	{
		get
		{
			RangeBounds result = default(RangeBounds);
			result.FirstX = myCellRange.FirstX + 1;
			result.LastX = mySheet.Context().Length;
			result.FirstY = myCellRange.FirstY;
			result.LastY = myCellRange.LastY;
			if (optionalObject == null)
			{
				return result;
			}
			if (optionalObject is SheetRegion)
			{
				SheetRegion region = (SheetRegion)optionalObject;
				result.FirstX = region.FirstRow() + 1;
				result.LastX = region.LastRow();
				return result;
			}
			if (optionalObject is CellRangeScanner)
			{
				CellRangeScanner scanner = (CellRangeScanner)optionalObject;
				result.FirstX = scanner.AnchorRight;
				result.LastX = scanner.FirstRow;
			}
			return result;
		}
	}

	/// <summary>
	/// Created on first access and cached in the field, so every later call returns the same
	/// instance.
	/// </summary>
	internal ScreenModel Drawings
	{
		get
		{
			if (drawings == null)
			{
				drawings = new ScreenModel(this);
			}
			return drawings;
		}
	}

	/// <summary>
	/// The address text is always copied, even when it is null. Bounds and entries are copied only
	/// when the other state has an address, so copying a blank state keeps this instance's old
	/// bounds and entries.
	/// </summary>
	internal void CopyFrom(CellRangeState other)
	{
		myCellRangeString = other.myCellRangeString;
		if (other.myCellRangeString != null)
		{
			myCellRange = RangeBounds.Clone(other.myCellRange);
			myFormatCollection.CopyFrom(other.myFormatCollection);
		}
	}

	/// <summary>
	/// Builds a one-row range and its text from the two end addresses joined by a separator.
	/// Existing entries are left as they are.
	/// </summary>
	public void SetRangeAt(int row, int firstColumn, int lastColumn)
	{
		myCellRangeString = FormatDetector.FormatCellAddress(row, firstColumn) + RecordTableEnumerator.b("", 11) + FormatDetector.FormatCellAddress(row, lastColumn);
		myCellRange.FirstX = row;
		myCellRange.LastX = row;
		myCellRange.FirstY = firstColumn;
		myCellRange.LastY = lastColumn;
	}

	public string Address
	{
		get { return myCellRangeString; }
	}

	/// <summary>
	/// A non-empty value is parsed into the bounds and may throw CriteriaException. Null or empty
	/// clears the entries but leaves the old bounds.
	/// </summary>
	public void SetAddress(string value)
	{
		myCellRangeString = value;
		if (value != null && value != "")
		{
			ParseAddress();
			return;
		}
		myFormatCollection.Clear();
	}

	/// <summary>
	/// For each column of the range that lies inside a merged range on the same row, marks the
	/// entries for the merged columns as hidden and disabled. The loop covers columns from the
	/// later start up to, but not including, the earlier end.
	/// </summary>
	internal void Rebuild()
	{
		if (myCellRangeString == null || myCellRangeString == "")
		{
			return;
		}
		int row = myCellRange.FirstX;
		CellRangeCollection merged = mySheet.Context().Notifier();
		for (int column = myCellRange.FirstY; column <= myCellRange.LastY; column++)
		{
			for (int i = 0; i < merged.Count; i++)
			{
				RangeBounds bounds = merged[i];
				if (row < bounds.FirstX || row > bounds.LastX || column < bounds.FirstY || column > bounds.LastY)
				{
					continue;
				}
				// Example: range columns 2..6 and a merge over 3..5 give first 3 and last 5.
				// Columns 3 and 4 are marked, which are keys 1 and 2.
				int last = bounds.LastY <= myCellRange.LastY ? bounds.LastY : myCellRange.LastY;
				int first = bounds.FirstY >= myCellRange.FirstY ? bounds.FirstY : myCellRange.FirstY;
				for (int j = first; j < last; j++)
				{
					if (myFormatCollection == null)
					{
						myFormatCollection = new StyleEntryCollection(this);
					}
					StyleEntry2 entry = CellStore().FindOrAdd(j - myCellRange.FirstY);
					entry.Hidden = true;
					entry.SetEnabled(false);
				}
				// Jumping to the merge's last column lets the outer increment step past the merge,
				// so each merge is handled once.
				column = bounds.LastY;
				break;
			}
		}
	}

	/// <summary>
	/// A record with no resolved range leaves the state unchanged. Otherwise the bounds are taken
	/// as given and the text is rebuilt, and the entries are kept.
	/// </summary>
	internal void LoadFrom(CellRecord record)
	{
		CellRange6 resolved = record.ResolveRange;
		if (resolved == null)
		{
			return;
		}
		myCellRange = resolved.Bounds;
		myCellRangeString = FormatDetector.FormatCellAddress(myCellRange.FirstX, myCellRange.FirstY) + RecordTableEnumerator.b("", 12) + FormatDetector.FormatCellAddress(myCellRange.LastX, myCellRange.LastY);
	}

	/// <summary>
	/// Valid indexes run from 0 to LastY - FirstY inclusive. Example: columns 2..6 allow 0..4.
	/// </summary>
	public void SetCellText(int index, string text)
	{
		if (index < 0 || index > myCellRange.LastY - myCellRange.FirstY)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 19));
		}
		StyleEntry2 entry = myFormatCollection.FindOrAdd(index);
		entry.SetNote(text);
		isEdit = true;
	}

	/// <summary>
	/// Uses the same find-or-add-then-flag pattern as the other setters. The entry's own index is
	/// passed again as the first layout argument.
	/// </summary>
	public void SetCellStyle(int index, TableStyleKind kind, int value1, int value2, int value3, int value4, int value5, int value6)
	{
		StyleEntry2 entry = myFormatCollection.FindOrAdd(index);
		entry.ApplyLayout(index, kind, value1, value2, value3, value4, value5, value6);
		isEdit = true;
	}

	public void SetCellFont(int index, TableStyleKind kind, int value1, int value2, int value3, int value4, int value5, int value6)
	{
		StyleEntry2 entry = myFormatCollection.FindOrAdd(index);
		entry.UpdateLayout(index, kind, value1, value2, value3, value4, value5, value6);
		isEdit = true;
	}

	public void SetCellFormula(int index, string text)
	{
		StyleEntry2 entry = myFormatCollection.FindOrAdd(index);
		entry.SetText(text);
		isEdit = true;
	}

	public void SetCellComment(int index, string text)
	{
		if (index < 0 || index > myCellRange.LastY - myCellRange.FirstY)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 13));
		}
		StyleEntry2 entry = myFormatCollection.FindOrAdd(index);
		entry.SetFormula(text);
		isEdit = true;
	}

	public void SetCellFlags(int index, bool first, bool second, int value)
	{
		if (index < 0 || index > myCellRange.LastY - myCellRange.FirstY)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 19));
		}
		StyleEntry2 entry = myFormatCollection.FindOrAdd(index);
		entry.SetFlags(first, second, value);
		isEdit = true;
	}

	public void SetCellBorder(int index, FontSizeIndex value)
	{
		StyleEntry2 entry = myFormatCollection.FindOrAdd(index);
		entry.SetListValue(value);
		isEdit = true;
	}

	public void SetCellBackground(int index, CellsColor color)
	{
		StyleEntry2 entry = myFormatCollection.FindOrAdd(index);
		entry.SetColor(color);
		isEdit = true;
	}

	public void SetCellGradient(int index, FillPattern3 pattern, CellsColor foreColor, CellsColor backColor)
	{
		StyleEntry2 entry = myFormatCollection.FindOrAdd(index);
		entry.SetColorPair(pattern, foreColor, backColor);
		isEdit = true;
	}

	public void SetCellIndent(int index, BorderKind kind, int value)
	{
		StyleEntry2 entry = myFormatCollection.FindOrAdd(index);
		entry.SetFormat(kind, value);
		isEdit = true;
	}

	public void ResetCell(int index)
	{
		if (index < 0 || index > myCellRange.LastY - myCellRange.FirstY)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 8));
		}
		StyleEntry2 entry = myFormatCollection.FindOrAdd(index);
		entry.Commit();
		isEdit = true;
	}

	public void ClearCellText(int index)
	{
		if (index < 0 || index > myCellRange.LastY - myCellRange.FirstY)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 5));
		}
		StyleEntry2 entry = myFormatCollection.FindOrAdd(index);
		entry.ResetToDefault();
		isEdit = true;
	}

	/// <summary>
	/// A null value is rejected here before the range and second-value checks in
	/// SetCellValueOptions run.
	/// </summary>
	public void SetCellValue(int index, AnchorType type, object value)
	{
		if (value == null)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 16));
		}
		SetCellValueOptions(index, type, value, false, AnchorType.None, null);
		isEdit = true;
	}

	/// <summary>
	/// A second value is required only when the second type is something other than None.
	/// </summary>
	public void SetCellValueOptions(int index, AnchorType firstType, object firstValue, bool combine, AnchorType secondType, object secondValue)
	{
		if (index < 0 || index > myCellRange.LastY - myCellRange.FirstY)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 8));
		}
		if (secondType != AnchorType.None && secondValue == null)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 8));
		}
		StyleEntry2 entry = myFormatCollection.FindOrAdd(index);
		entry.SetOptions(firstType, firstValue, combine, secondType, secondValue);
		isEdit = true;
	}

	/// <summary>
	/// Empties the entry set and clears the selected flag on every row track of the sheet, not only
	/// on rows below this range.
	/// </summary>
	public void RebuildCells()
	{
		myFormatCollection.Clear();
		Allocator context = mySheet.Context();
		for (int i = 0; i < context.Cells().Count; i++)
		{
			Track track = context.Cells().BlockAt(i);
			if (track.IsSelected())
			{
				track.SetSelected(false);
			}
		}
	}

	/// <summary>
	/// Only the first entry with a matching key is removed; the method stops after that.
	/// </summary>
	public void RemoveCell(int key)
	{
		for (int i = 0; i < myFormatCollection.Count; i++)
		{
			StyleEntry2 entry = myFormatCollection.GetEntry(i);
			if (entry.Key() == key)
			{
				myFormatCollection.RemoveEntry(i);
				return;
			}
		}
	}

	/// <summary>
	/// Returns true as soon as any entry's Matches(value) is false, and false when there are no
	/// entries.
	/// </summary>
	internal bool ContainsCell(object value)
	{
		for (int i = 0; i < myFormatCollection.Count; i++)
		{
			StyleEntry2 entry = myFormatCollection.GetEntry(i);
			if (!entry.Matches(value))
			{
				return true;
			}
		}
		return false;
	}

	public void RefreshCells()
	{
		// With no entries the method returns early, before any row is touched and before isEdit is
		// cleared.
		if (myFormatCollection.Count == 0)
		{
			return;
		}
		Allocator context = mySheet.Context();
		int row = myCellRange.FirstX + 1;
		int column = 0;
		int firstColumn = myCellRange.FirstY;
		// A TotalSize of -1 becomes 0, so the row loops below do not run.
		int lastRow = context.TotalSize;
		if (lastRow == -1)
		{
			lastRow = 0;
		}
		int blockEnd = myCellRange.LastX;
		bool multiRow = myCellRange.LastX != myCellRange.FirstX;
		// The continue and break in this loop need the tracks to be in ascending Id order. Tracks
		// with zero Beats or the selected flag get their height reset to RowHeight2.
		for (int i = 0; i < context.Cells().Count; i++)
		{
			Track track = context.Cells().BlockAt(i);
			if (track.Id() < row)
			{
				continue;
			}
			if (track.Id() > lastRow)
			{
				break;
			}
			if (track.Beats() == 0d || track.IsSelected())
			{
				context.SetRowHeightPoints(track.channel, context.RowHeight2);
			}
			// When the range spans several rows, invalid tracks that directly follow blockEnd
			// extend it. The first gap ends the data at blockEnd. Example: LastX 5 and invalid
			// tracks 6, 7 and 9 give lastRow 7.
			if (!multiRow || track.Id() <= blockEnd || track.IsValid())
			{
				continue;
			}
			if (blockEnd + 1 == track.Id())
			{
				blockEnd = track.Id();
				continue;
			}
			lastRow = blockEnd;
			break;
		}
		for (int i = 0; i < myFormatCollection.Count; i++)
		{
			StyleEntry2 entry = myFormatCollection.GetEntry(i);
			ChartType2 kind = entry.Kind();
			// TimePeriod entries compute their PeriodWindow from the context before the rows are
			// evaluated.
			if (kind == ChartType2.TimePeriod)
			{
				((PeriodWindow)entry.Value()).ComputeWindow(context, firstColumn + entry.Key(), row, lastRow);
			}
			if (entry.Kind() != ChartType2.Top10)
			{
				continue;
			}
			column = firstColumn + entry.Key();
			// A SortedList keys the groups by cell value, in ascending order, and each group lists
			// its rows. Only Number and DateTime cells are counted. A row with no cell is hidden
			// at once.
			SortedList groups = new SortedList();
			int count = 0;
			for (row = myCellRange.FirstX + 1; row <= lastRow; row++)
			{
				Cell cell = context.GetCellOrCreate(row, column);
				if (cell == null)
				{
					context.HideRow(row);
					continue;
				}
				if (cell.ValueKind() != ValueKind8.DateTime && cell.ValueKind() != ValueKind8.Number)
				{
					continue;
				}
				count++;
				double value = cell.ToDouble();
				ArrayList rows = (ArrayList)groups[value];
				if (rows == null)
				{
					rows = new ArrayList();
					groups[value] = rows;
				}
				rows.Add(row);
			}
			ItemState state = (ItemState)entry.Value();
			bool top = state.IsReadOnly;
			bool percent = state.IsEnabled;
			int limit = state.Priority;
			// A percentage limit is scaled by the number of counted cells using integer division.
			// Example: 40 cells at 10 give a limit of 4.
			if (percent)
			{
				limit = count * limit / 100;
			}
			IList values = groups.GetValueList();
			int total = 0;
			// Walks the groups from the largest value down, adding up their row counts until the
			// total reaches the limit. That group's value goes into Tag, and every smaller group
			// is hidden. Tied rows are kept together. Example: values 9, 9, 8, 7 with a limit of 2
			// set Tag to 9 and hide the rows with 8 and 7.
			if (top)
			{
				int index = groups.Count - 1;
				while (index >= 0)
				{
					ArrayList group = (ArrayList)values[index];
					total += group.Count;
					index--;
					if (total < limit)
					{
						continue;
					}
					state.Tag = context.GetCellFlagged((int)group[0], column, false).ToDouble();
					break;
				}
				// The index already points past the group that reached the limit, so only the
				// groups below it are hidden.
				for (; index >= 0; index--)
				{
					foreach (int hiddenRow in (ArrayList)values[index])
					{
						context.HideRow(hiddenRow);
					}
				}
			}
			else
			{
				// Mirror of the branch above: walks from the smallest value up and hides every
				// larger group.
				int index = 0;
				while (index < groups.Count)
				{
					ArrayList group = (ArrayList)values[index];
					total += group.Count;
					index++;
					if (total < limit)
					{
						continue;
					}
					state.Tag = context.GetCellFlagged((int)group[0], column, false).ToDouble();
					break;
				}
				for (; index < values.Count; index++)
				{
					foreach (int hiddenRow in (ArrayList)values[index])
					{
						context.HideRow(hiddenRow);
					}
				}
			}
		}
		// Rows whose track is selected or has zero Beats are skipped, while rows with no track are
		// evaluated. Top10 entries were handled above. The first other entry that rejects the
		// row's cell hides the row and ends the checks for that row.
		for (row = myCellRange.FirstX + 1; row <= lastRow; row++)
		{
			int trackIndex = context.Cells().FindBlockIndex(row);
			if (trackIndex != -1)
			{
				Track track = context.Cells().BlockAt(trackIndex);
				if (track.IsSelected() || track.Beats() == 0d)
				{
					continue;
				}
			}
			for (int i = 0; i < myFormatCollection.Count; i++)
			{
				StyleEntry2 entry = myFormatCollection.GetEntry(i);
				if (entry.Kind() == ChartType2.Top10)
				{
					continue;
				}
				column = firstColumn + entry.Key();
				Cell cell = context.GetCellOrCreate(row, column);
				if (!entry.Evaluate(cell, row, column))
				{
					context.HideRow(row);
					break;
				}
			}
		}
		isEdit = false;
	}

	/// <summary>
	/// Creates the collection on first access. CellStore returns the field as it is, without
	/// creating it.
	/// </summary>
	public StyleEntryCollection Cells
	{
		get
		{
			if (myFormatCollection == null)
			{
				myFormatCollection = new StyleEntryCollection(this);
			}
			return myFormatCollection;
		}
	}

	internal StyleEntryCollection CellStore()
	{
		return myFormatCollection;
	}

	internal bool HasCells
	{
		get
		{
			if (myFormatCollection == null)
			{
				return false;
			}
			return myFormatCollection.Count > 0;
		}
	}

	/// <summary>
	/// Counts the range's columns, then subtracts the columns that merges on the range's row fold
	/// into their first column. Example: columns 2..6 give 5, and a merge over 3..5 takes away 2,
	/// leaving 3.
	/// </summary>
	internal int Extent
	{
		get
		{
			if (myCellRangeString == null || myCellRangeString == "")
			{
				return 0;
			}
			int result = myCellRange.LastY - myCellRange.FirstY + 1;
			int row = myCellRange.FirstX;
			CellRangeCollection merged = mySheet.Context().Notifier();
			for (int column = myCellRange.FirstY; column <= myCellRange.LastY; column++)
			{
				for (int i = 0; i < merged.Count; i++)
				{
					RangeBounds bounds = merged[i];
					if (row < bounds.FirstX || row > bounds.LastX || column < bounds.FirstY || column > bounds.LastY)
					{
						continue;
					}
					int last = bounds.LastY <= myCellRange.LastY ? bounds.LastY : myCellRange.LastY;
					int first = bounds.FirstY >= myCellRange.FirstY ? bounds.FirstY : myCellRange.FirstY;
					result -= last - first;
					column = bounds.LastY;
					break;
				}
			}
			return result;
		}
	}

	internal ushort FirstColumn
	{
		get { return (ushort)myCellRange.FirstX; }
	}

	internal RangeBounds CurrentRange
	{
		get { return myCellRange; }
	}

	/// <summary>
	/// A negative count deletes rows from row to row - count - 1. Example: row 4 with count -3
	/// deletes rows 4..6. If the range's first row falls in that span, or AdjustRowSpan reports the
	/// range removed, the address is cleared and the entries are reset.
	/// </summary>
	internal void ResizeRange(int row, int count)
	{
		RangeBounds bounds = myCellRange;
		if (count < 0 && bounds.FirstX >= row && bounds.FirstX <= row - count - 1)
		{
			myCellRangeString = null;
			RebuildCells();
			return;
		}
		bool removed = false;
		bounds = RangeUtilities.AdjustRowSpan(bounds, row, count, ref removed);
		if (removed)
		{
			myCellRangeString = null;
			RebuildCells();
			return;
		}
		myCellRange = bounds;
		myCellRangeString = FormatDetector.FormatCellAddress(bounds.FirstX, bounds.FirstY) + RecordTableEnumerator.b("", 19) + FormatDetector.FormatCellAddress(bounds.LastX, bounds.LastY);
	}

	/// <summary>
	/// A positive count inserts columns at column. Insertion at or before the range's first column
	/// shifts the whole range. Insertion after its last column changes nothing. Insertion inside
	/// the range widens it and moves up the keys at or past the insertion offset. Example: range
	/// 2..6 with 2 columns inserted at 4 becomes 2..8, and keys 2 and up grow by 2.
	/// </summary>
	internal void MoveRange(int column, int count)
	{
		RangeBounds bounds = myCellRange;
		if (count > 0)
		{
			if (column <= myCellRange.FirstY)
			{
				bounds.FirstY = bounds.FirstY + count;
				bounds.LastY = bounds.LastY + count;
				myCellRange = bounds;
				myCellRangeString = FormatDetector.FormatCellAddress(bounds.FirstX, bounds.FirstY) + RecordTableEnumerator.b("", 19) + FormatDetector.FormatCellAddress(bounds.LastX, bounds.LastY);
				return;
			}
			if (column > myCellRange.LastY)
			{
				return;
			}
			bounds.LastY = bounds.LastY + count;
			myCellRange = bounds;
			myCellRangeString = FormatDetector.FormatCellAddress(bounds.FirstX, bounds.FirstY) + RecordTableEnumerator.b("", 19) + FormatDetector.FormatCellAddress(bounds.LastX, bounds.LastY);
			int offset = column - bounds.FirstY;
			for (int i = 0; i < myFormatCollection.Count; i++)
			{
				StyleEntry2 entry = myFormatCollection.GetEntry(i);
				if (entry.Key() >= offset)
				{
					entry.SetKey(entry.Key() + count);
				}
			}
			return;
		}
		bool removed = false;
		// For a deletion, this is the last deleted column. Example: column 4 with count -2 deletes
		// columns 4 and 5.
		int lastRemoved = column - count - 1;
		if (column > myCellRange.FirstY)
		{
			if (column < myCellRange.LastY)
			{
				if (lastRemoved >= myCellRange.LastY)
				{
					int offset = column - bounds.FirstY;
					bounds.LastY = bounds.LastY + (lastRemoved - 1);
					myCellRange = bounds;
					myCellRangeString = FormatDetector.FormatCellAddress(bounds.FirstX, bounds.FirstY) + RecordTableEnumerator.b("", 19) + FormatDetector.FormatCellAddress(bounds.LastX, bounds.LastY);
					for (int i = 0; i < myFormatCollection.Count; i++)
					{
						StyleEntry2 entry = myFormatCollection.GetEntry(i);
						if (entry.Key() >= offset)
						{
							myFormatCollection.RemoveEntry(i--);
						}
					}
				}
				else
				{
					// Keys inside the deleted span are removed, and keys after it shift back by
					// the number of deleted columns. Example: range 2..8 with columns 4..5 deleted
					// gives offset 2 and lastOffset 3. Keys 2 and 3 go, key 5 becomes 3, and LastY
					// becomes 6.
					int offset = column - bounds.FirstY;
					int lastOffset = offset - count - 1;
					bounds.LastY = bounds.LastY + count;
					myCellRange = bounds;
					myCellRangeString = FormatDetector.FormatCellAddress(bounds.FirstX, bounds.FirstY) + RecordTableEnumerator.b("", 19) + FormatDetector.FormatCellAddress(bounds.LastX, bounds.LastY);
					for (int i = 0; i < myFormatCollection.Count; i++)
					{
						StyleEntry2 entry = myFormatCollection.GetEntry(i);
						if (entry.Key() < offset)
						{
							continue;
						}
						if (entry.Key() > lastOffset)
						{
							entry.SetKey(entry.Key() + count);
						}
						else
						{
							myFormatCollection.RemoveEntry(i--);
						}
					}
				}
			}
		}
		else if (lastRemoved < myCellRange.FirstY)
		{
			bounds.FirstY = bounds.FirstY + count;
			bounds.LastY = bounds.LastY + count;
			myCellRange = bounds;
			myCellRangeString = FormatDetector.FormatCellAddress(bounds.FirstX, bounds.FirstY) + RecordTableEnumerator.b("", 19) + FormatDetector.FormatCellAddress(bounds.LastX, bounds.LastY);
		}
		else if (lastRemoved > myCellRange.LastY)
		{
			myCellRangeString = null;
		}
		else
		{
			int lastOffset = lastRemoved - bounds.FirstY;
			bounds.FirstY = column;
			bounds.LastY = bounds.LastY + count;
			myCellRange = bounds;
			myCellRangeString = FormatDetector.FormatCellAddress(bounds.FirstX, bounds.FirstY) + RecordTableEnumerator.b("", 19) + FormatDetector.FormatCellAddress(bounds.LastX, bounds.LastY);
			isEdit = true;
			for (int i = 0; i < myFormatCollection.Count; i++)
			{
				StyleEntry2 entry = myFormatCollection.GetEntry(i);
				if (entry.Key() > lastOffset)
				{
					entry.SetKey(entry.Key() + count);
				}
				else
				{
					myFormatCollection.RemoveEntry(i--);
					removed = true;
				}
			}
		}
		// Only the overlapping-start branch sets removed, so the entries and row flags are reset
		// only when that branch empties the collection.
		if (removed && myFormatCollection.Count == 0)
		{
			RebuildCells();
		}
	}

	/// <summary>
	/// An address without ':' is taken as a single cell. An address with ':' must split into
	/// exactly two parts. Any parse failure is rethrown as CriteriaException. The ends are then
	/// swapped so First is never greater than Last. Example: ends at (row 5, column 3) and (row 2,
	/// column 1) give rows 2..5 and columns 1..3.
	/// </summary>
	private void ParseAddress()
	{
		if (myCellRangeString == null || myCellRangeString == "")
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 8));
		}
		int row;
		int column;
		if (myCellRangeString.IndexOf(':') == -1)
		{
			try
			{
				// A fixed substring is removed from each address before it is parsed.
				FormatDetector.ParseCellAddress(myCellRangeString.Replace(RecordTableEnumerator.b("", 8), ""), out row, out column);
				myCellRange.FirstY = column;
				myCellRange.LastY = column;
				myCellRange.FirstX = row;
				myCellRange.LastX = row;
			}
			catch (Exception)
			{
				throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 8));
			}
			return;
		}
		string[] parts = myCellRangeString.Split(new char[] { ':' });
		if (parts.Length != 2)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 8));
		}
		try
		{
			FormatDetector.ParseCellAddress(parts[0].Replace(RecordTableEnumerator.b("", 8), ""), out row, out column);
			myCellRange.FirstY = column;
			myCellRange.FirstX = row;
			FormatDetector.ParseCellAddress(parts[1].Replace(RecordTableEnumerator.b("", 8), ""), out row, out column);
			myCellRange.LastY = column;
			myCellRange.LastX = row;
		}
		catch (Exception)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 8));
		}
		if (myCellRange.FirstX > myCellRange.LastX)
		{
			row = myCellRange.FirstX;
			myCellRange.FirstX = myCellRange.LastX;
			myCellRange.LastX = row;
		}
		if (myCellRange.FirstY > myCellRange.LastY)
		{
			column = myCellRange.FirstY;
			myCellRange.FirstY = myCellRange.LastY;
			myCellRange.LastY = column;
		}
	}

	/// <summary>
	/// Double and Int32 values go through the invariant-culture converter, and other types use
	/// ToString(). A null value throws NullReferenceException at GetType().
	/// </summary>
	internal static string FormatValue(object value)
	{
		TypeCode code = Type.GetTypeCode(value.GetType());
		switch (code)
		{
			case TypeCode.Double:
				return EnumTextConverter2.ToInvariantString((double)value);
			case TypeCode.Boolean:
				if (!(bool)value)
				{
					return RecordTableEnumerator.b("", 1);
				}
				return RecordTableEnumerator.b("", 1);
			case TypeCode.Int32:
				return EnumTextConverter2.ToInvariantString((int)value);
			default:
				return value.ToString();
		}
	}
}
