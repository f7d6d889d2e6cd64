/*
 * Remaps the style handles held by the head record, the entries in aech, the tracks in aeca and
 * their cells so that each refers to a token registered through rfl. It also copies a band of rows
 * from a source Allocator to a new position, together with the band's formulas, merge ranges and
 * the owner's row, subtotal and sorting data. SaveTo either gives everything one shared handle or
 * builds an old-to-new handle table so that items which shared a handle before still share one
 * afterwards. CopyFrom duplicates a whole Allocator. The remaining methods read values by index,
 * and RebuildIndex clears flags across a contiguous run.
 */
using System;
using System.Collections;

using RecordsReformer = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Allocator : IEnumerable
{
	/// <summary>
	/// With shList.Flag1 set, every handle becomes the single value rfl returns for workbookInfo.
	/// Otherwise each distinct old handle is registered once: if two cells both hold handle 7, the
	/// first creates a token and gets, say, 42, and the second reuses 42 from resetXfArr.
	/// </summary>
	public void SaveTo(CellFormat7 workbookInfo, FlagSet2 shList)
	{
		AttributeValue headRecord = null;
		// A missing head entry is created with code 0 and stored, so headRecord is never null
		// below.
		if (aech.HeadEntry == null)
		{
			headRecord = new AttributeValue(0, owner, aech.Scale);
			aech.HeadEntry = headRecord;
		}
		else
		{
			headRecord = aech.HeadEntry;
			int num = aech.HeadEntry.GetCode();
			// When entries exist, GetOrAddEntry is called for each code from 0 through the head's
			// code; a head code of 3 touches codes 0 to 3.
			if (aech.Count != 0)
			{
				for (int j = 0; j <= num; j++)
				{
					aech.GetOrAddEntry(j);
				}
			}
		}
		if (shList.Flag1)
		{
			int handle = Context().rfl(workbookInfo);
			headRecord.SetHandle(handle);
			for (int i = 0; i < aech.Count; i++)
			{
				aech.ReadEntry(i).SetHandle(handle);
			}
			for (int m = 0; m < aeca.Count; m++)
			{
				Track track = aeca.BlockAt(m);
				track.SetVelocity(handle);
				ArrayList arrayList = track.Events();
				for (int n = 0; n < arrayList.Count; n++)
				{
					Cell cell = (Cell)arrayList[n];
					cell.SetState(handle);
					// Formula cells re-parse their own displayed text after the handle change.
					if (cell.IsFormula())
					{
						cell.ParseAndSetText(cell.DisplayText());
					}
				}
			}
			// Returning here skips the per-handle mapping pass below.
			return;
		}
		// Keys are old handles and values are new ones, stored boxed, so a null lookup means the
		// handle has not been seen yet.
		Hashtable resetXfArr = new Hashtable();
		int resetnn = 0;
		CellFormat7 resetXf = headRecord.CreateToken();
		SpreadsheetUtilities.CopyStyleFlags(workbookInfo, resetXf, shList);
		// The old handle must be read before SetHandle overwrites it; otherwise the table would be
		// keyed by the new handle.
		resetnn = headRecord.GetHandle();
		headRecord.SetHandle(Context().rfl(resetXf));
		resetXfArr.Add(resetnn, headRecord.GetHandle());
		for (int l = 0; l < aech.Count; l++)
		{
			AttributeValue item = aech.ReadEntry(l);
			if (resetXfArr[item.GetHandle()] == null)
			{
				CellFormat7 itemXf = item.CreateToken();
				SpreadsheetUtilities.CopyStyleFlags(workbookInfo, itemXf, shList);
				resetnn = item.GetHandle();
				item.SetHandle(Context().rfl(itemXf));
				resetXfArr.Add(resetnn, item.GetHandle());
			}
			else
			{
				item.SetHandle((int)resetXfArr[item.GetHandle()]);
			}
		}
		for (int m = 0; m < aeca.Count; m++)
		{
			Track track = aeca.BlockAt(m);
			if (!track.HasSelection())
			{
				// A track without a selection is keyed by the fixed value 15 instead of its own
				// velocity.
				if (resetXfArr[15] == null)
				{
					CellFormat7 trackXf = track.CopySelection();
					SpreadsheetUtilities.CopyStyleFlags(workbookInfo, trackXf, shList);
					resetnn = 15;
					track.SetVelocity(Context().rfl(trackXf));
					resetXfArr.Add(resetnn, track.Velocity());
				}
				else
				{
					track.SetVelocity((int)resetXfArr[track.Velocity()]);
				}
			}
			else if (resetXfArr[track.Velocity()] == null)
			{
				CellFormat7 trackXf = track.CopySelection();
				SpreadsheetUtilities.CopyStyleFlags(workbookInfo, trackXf, shList);
				resetnn = track.Velocity();
				track.SetVelocity(Context().rfl(trackXf));
				resetXfArr.Add(resetnn, track.Velocity());
			}
			else
			{
				track.SetVelocity((int)resetXfArr[track.Velocity()]);
			}
			for (int n = 0; n < track.Count(); n++)
			{
				Cell cell = track.GetEvent(n);
				// Formula relocations are applied before the cell's state handle is remapped.
				if (cell.IsFormula())
				{
					cell.GetBlob().ApplyRelocations(cell, workbookInfo, shList);
				}
				if (resetXfArr[cell.GetState()] == null)
				{
					CellFormat7 cellXf = cell.CreateCellRange();
					SpreadsheetUtilities.CopyStyleFlags(workbookInfo, cellXf, shList);
					resetnn = cell.GetState();
					cell.SetState(Context().rfl(cellXf));
					resetXfArr.Add(resetnn, cell.GetState());
				}
				else
				{
					cell.SetState((int)resetXfArr[cell.GetState()]);
				}
			}
		}
	}

	/// <summary>
	/// Single-row wrapper that passes a rowCount of 1.
	/// </summary>
	public void ShiftRowsByDefault(Allocator sourceTable, int startRow, int endRow)
	{
		ShiftCells(sourceTable, startRow, endRow, 1);
	}

	/// <summary>
	/// Copies the entries whose code lies in [startRow, startRow + rowCount) to endRow plus their
	/// offset. With startRow 5, endRow 20 and rowCount 3, code 6 lands at 21. The break assumes
	/// aech is ordered by code.
	/// </summary>
	public void ShiftCells(Allocator sourceTable, int startRow, int endRow, int rowCount)
	{
		Context().rgl().aday();
		SpreadsheetUtilities.ValidateColumnIndex(startRow);
		SpreadsheetUtilities.ValidateColumnIndex(endRow);
		// Copying a table onto itself at the same position is a no-op.
		if (sourceTable == this && startRow == endRow)
		{
			return;
		}
		for (int i = 0; i < sourceTable.aech.Count; i++)
		{
			AttributeValue sourceRecord = sourceTable.aech.ReadEntry(i);
			if (sourceRecord.GetCode() < startRow)
			{
				continue;
			}
			if (sourceRecord.GetCode() >= startRow + rowCount)
			{
				break;
			}
			AttributeValue targetRecord = aech.GetOrAddEntry(endRow + sourceRecord.GetCode() - startRow);
			targetRecord.CopyFrom(sourceRecord);
		}
		aeca.CopyRowsInto(sourceTable.aeca, startRow, endRow, rowCount);
		FormulaTable.CopyFrom(sourceTable.FormulaTable, startRow, endRow, rowCount);
		MergeRanges.SplitRange(sourceTable.MergeRanges, startRow, endRow, rowCount);
		// The owner-level copies are skipped when the source collections are empty.
		if (sourceTable.owner.Rows2().Count > 0)
		{
			owner.Rows2().RebaseColumns(sourceTable.owner.Rows2(), startRow, endRow, rowCount, null);
		}
		if (sourceTable.owner.Sorting().Count > 0)
		{
			owner.Sorting().CopyColumns(sourceTable.owner.Sorting(), startRow, endRow, rowCount);
		}
	}

	/// <summary>
	/// Single-row wrapper that passes a rowCount of 1.
	/// </summary>
	public void ShiftCellsByDefault(Allocator sourceTable, int startRow, int endRow)
	{
		ShiftRows(sourceTable, startRow, endRow, 1);
	}

	public void ShiftRows(Allocator sourceTable, int startRow, int endRow, int rowCount)
	{
		Context().rgl().aday();
		// Both positions must lie between 0 and 1048575 inclusive, or an ArgumentException is
		// thrown.
		if (startRow < 0 || startRow > 1048575)
		{
			throw new ArgumentException(RecordsReformer.b(55739, 12));
		}
		if (endRow < 0 || endRow > 1048575)
		{
			throw new ArgumentException(RecordsReformer.b(55739, 12));
		}
		if (sourceTable == this && startRow == endRow)
		{
			return;
		}
		aeca.CopyRowsFrom(sourceTable.Cells(), startRow, endRow, rowCount);
		FormulaTable.TrimToRegion(sourceTable.FormulaTable, startRow, endRow, rowCount);
		int count = sourceTable.MergeRanges.Count;
		for (int i = 0; i < count; i++)
		{
			Hyperlink sourceLink = sourceTable.MergeRanges.aqyr(i);
			RangeBounds item = sourceLink.Position();
			// Only ranges lying wholly inside the source band are copied, shifted on X only. With
			// FirstX 10, LastX 12, startRow 8, rowCount 5 and endRow 30, the offset is 2 and the
			// width is 2, giving 32 to 34. A range that crosses the band edge is not copied.
			if (item.FirstX >= startRow && item.LastX < startRow + rowCount)
			{
				RangeBounds bounds = default(RangeBounds);
				int num = item.FirstX - startRow;
				int num2 = item.LastX - item.FirstX;
				bounds.FirstX = endRow + num;
				bounds.LastX = bounds.FirstX + num2;
				bounds.FirstY = item.FirstY;
				bounds.LastY = item.LastY;
				Hyperlink link = new Hyperlink(MergeRanges, bounds);
				link.CopyFieldsWithoutPosition(sourceLink);
				MergeRanges.Add(link);
			}
		}
		if (sourceTable.owner.Subtotals2().Count > 0)
		{
			owner.Subtotals2().amnw(sourceTable.owner.Subtotals2(), startRow, endRow, rowCount);
		}
		if (sourceTable.owner.Rows2().Count > 0)
		{
			owner.Rows2().RebaseRows(sourceTable.owner.Rows2(), startRow, endRow, rowCount, null);
		}
		if (sourceTable.owner.CurrentSorting() != null && sourceTable.owner.CurrentSorting().Count > 0)
		{
			owner.Sorting().CopyRows(sourceTable.owner.CurrentSorting(), startRow, endRow, rowCount);
		}
	}

	/// <summary>
	/// Copies scroll position, row height, flags and every sub-table from source. aeca is rebuilt
	/// rather than reused.
	/// </summary>
	internal void CopyFrom(Allocator source, PropertyBag options)
	{
		Context().rgl().aday();
		ScrollRowIndex = source.ScrollRowIndex;
		ScrollColumnIndex = source.ScrollColumnIndex;
		RowHeight = source.RowHeight;
		flags = source.flags;
		// Capacity is 32 or the source's cell count, whichever is larger.
		int capacity = 32;
		if (source.Cells().Count > 32)
		{
			capacity = source.Cells().Count;
		}
		aeca = new CellRunList(this, RowHeight, capacity);
		if (options != null)
		{
			bool locked = false;
			// IsLocked becomes true when the options are detached, the contexts are the same, or
			// their rid values are equivalent. With null options nothing is set.
			if (options.IsDetached || Context() == source.Context() || Context().rid().IsEquivalentTo(source.Context().rid()))
			{
				locked = true;
			}
			options.IsLocked = locked;
		}
		aeca.CopyFrom(source.aeca, options);
		aech.CopyFrom(source.aech, options);
		if (source.MergeRanges.Count > 0)
		{
			MergeRanges.CopyFrom(source.MergeRanges);
		}
		if (source.SharedFormatTable.Count > 0)
		{
			SharedFormatTable.CopyFrom(source.SharedFormatTable);
		}
		deferred = source.deferred;
		isDirty = source.isDirty;
		if (source.FormulaTable.Count > 0)
		{
			FormulaTable.AppendClones(source.FormulaTable);
		}
		ChartStore.CopyFrom(source.ChartStore, options);
		if (source.ranges.Count > 0)
		{
			for (int k = 0; k < source.ranges.Count; k++)
			{
				CellRange6 sourceRange = source.ranges[k];
				// Each range is constructed with this Allocator as owner, using the source's
				// position and size, and then takes the source's remaining fields.
				CellRange6 range = new CellRange6(sourceRange.FirstColumn, sourceRange.FirstRow, sourceRange.Width(), sourceRange.Height(), this);
				range.CopyFrom(sourceRange);
			}
		}
		if (source.NameTable.Count > 0)
		{
			NameTable.CopyFrom(source.NameTable);
		}
	}

	/// <summary>
	/// Returns the found track's Pitch, or 0 when FindOrInsertBlock yields no track.
	/// </summary>
	public int GetRowSpan(int rowIndex)
	{
		Track track = aeca.FindOrInsertBlock(rowIndex, true, false);
		if (track == null)
		{
			return 0;
		}
		return track.Pitch();
	}

	/// <summary>
	/// Returns the flag nibble of the entry found by binary search, or 0 when the search returns
	/// -1.
	/// </summary>
	public int GetColumnWidth(int rowIndex)
	{
		int num = aech.BinarySearchIndex(rowIndex);
		if (num == -1)
		{
			return 0;
		}
		AttributeValue record = aech.ReadEntry(num);
		return record.GetFlagNibble();
	}

	public int GetScrollRow()
	{
		return ScrollRowIndex;
	}

	public int GetScrollColumn()
	{
		return ScrollColumnIndex;
	}

	/// <summary>
	/// Finds the item at index. If its value (Pitch for tracks, flag nibble for entries) is zero,
	/// nothing changes. Otherwise it clears selected or enabled on the contiguous run of neighbours
	/// whose value is at least that large. The forward loop starts at the item itself, so that item
	/// is cleared too. Example: pitch 2 at channel 5, then channel 6 with pitch 3 and channel 7
	/// with pitch 1: channels 5 and 6 are cleared and the walk stops at 7.
	/// </summary>
	public void RebuildIndex(bool isColumn, int index)
	{
		int num = -1;
		if (isColumn)
		{
			if (!aeca.TryFindBlock(index, out num))
			{
				return;
			}
			Track track = aeca.BlockAt(num);
			if (track.Pitch() == 0)
			{
				return;
			}
			for (int i = num; i < aeca.Count; i++)
			{
				Track next = aeca.BlockAt(i);
				// Contiguity requires the channel to equal index plus the distance walked, so a
				// gap in channels ends the run.
				if (next.channel != index + i - num || track.Pitch() > next.Pitch())
				{
					break;
				}
				next.SetSelected(false);
			}
			for (int j = num - 1; j >= 0; j--)
			{
				Track previous = aeca.BlockAt(j);
				if (previous.channel != index - (num - j) || track.Pitch() > previous.Pitch())
				{
					break;
				}
				previous.SetSelected(false);
			}
		}
		else
		{
			num = aech.BinarySearchIndex(index);
			if (num == -1)
			{
				return;
			}
			AttributeValue record = aech.ReadEntry(num);
			if (record.GetFlagNibble() == 0)
			{
				return;
			}
			for (int k = num; k < aech.Count; k++)
			{
				AttributeValue next = aech.ReadEntry(k);
				// Entry codes must step by exactly one from the starting record's code, or the
				// walk stops.
				if (next.GetCode() != record.GetCode() + k - num || record.GetFlagNibble() > next.GetFlagNibble())
				{
					break;
				}
				next.SetEnabled(false);
			}
			for (int l = num - 1; l >= 0; l--)
			{
				AttributeValue previous = aech.ReadEntry(l);
				if (previous.GetCode() != record.GetCode() - (num - l) || record.GetFlagNibble() > previous.GetFlagNibble())
				{
					break;
				}
				previous.SetEnabled(false);
			}
		}
	}
}
