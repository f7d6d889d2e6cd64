/*
 * Keeps a sheet's cells as a list of Track blocks, sorted ascending by each block's channel, which
 * serves as the row number; each block holds its own cells. CellTotal counts cells across all
 * blocks. Lookups binary-search the blocks by channel, and new blocks are inserted at the found
 * position so the order holds. A cursor of three fields (a flat cell index, a block index and a
 * cell index within that block) lets access by flat index move on from the last position instead
 * of rescanning, so methods that add or remove blocks or cells either adjust the cursor or call
 * ResetCursor. Row and column insert, delete, shift and copy operations walk every block, shift
 * cell references and renumber block channels.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRunList : CollectionBase
{
	/// <summary>
	/// Supplies the zoom and visibility defaults for new blocks, the column format table, the
	/// document and the workbook context.
	/// </summary>
	internal Allocator Owner;
	/// <summary>
	/// Sum of the cell counts of all blocks. A new block starts empty, so inserting one leaves this
	/// unchanged; adding or removing cells must update it.
	/// </summary>
	internal int CellTotal = 0;
	/// <summary>
	/// Flat index of the cursor cell, counting cells block by block in list order; -1 means there
	/// is no cursor.
	/// </summary>
	internal int CursorRow = -1;
	/// <summary>
	/// Index in InnerList of the block that holds the cursor cell; meaningful only while
	/// HasMoreRuns is true.
	/// </summary>
	internal int CursorBlock = -1;
	/// <summary>
	/// Index of the cursor cell inside the block at CursorBlock.
	/// </summary>
	internal int CursorCell = -1;

	internal CellRunList(Allocator owner, double defaultRowHeight, int capacity)
		: base(capacity)
	{
		Owner = owner;
	}

	/// <summary>
	/// Applies the width, cast to ushort so the fraction is dropped (12.7 becomes 12), and the
	/// hidden flag to every block.
	/// </summary>
	internal void ApplyWidthAndHidden(double width, bool hidden)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			Track block = this.BlockAt(i);
			block.SetWidth((ushort)width);
			block.SetEnabled(hidden);
		}
	}

	public Track BlockAt(int index)
	{
		return (Track)InnerList[index];
	}

	/// <summary>
	/// Treats the index as a row number: it returns that row's block, or creates an empty one at
	/// the sorted position that TryFindBlock reports. A negative row throws.
	/// </summary>
	public Track this[int index]
	{
		get
		{
			if (index < 0)
				throw new ArgumentException();

			int position = -1;
			if (TryFindBlock(index, out position))
				return (Track)InnerList[position];

			Track block = new Track(index, this, Owner.ZoomRounded, Owner.IsVisible);
			InnerList.Insert(position, block);
			// An insertion at or before the cursor block pushes that block one slot up, so
			// CursorBlock is raised to keep pointing at the same block.
			if (HasMoreRuns && CursorBlock >= position)
				CursorBlock++;
			return block;
		}
	}

	/// <summary>
	/// Adds at the end without checking order, so callers must append rows in ascending order.
	/// CopyFrom does this from an already sorted source.
	/// </summary>
	internal Track AppendNewBlock(int row, int style)
	{
		Track block = new Track(row, this, Owner.ZoomRounded, style);
		InnerList.Add(block);
		return block;
	}

	/// <summary>
	/// Same ordering rule as AppendNewBlock. CellTotal is not changed, so a block that already
	/// holds cells must be counted by the caller.
	/// </summary>
	internal Track AppendBlock(Track block)
	{
		InnerList.Add(block);
		return block;
	}

	/// <summary>
	/// existingOnly is true, so this returns the row's block or null and never creates one.
	/// </summary>
	internal Track EnsureBlock(int row)
	{
		return FindOrInsertBlock(row, true, false);
	}

	internal Track GetBlock(int index)
	{
		return BlockAt(index);
	}

	/// <summary>
	/// Returns the block for the row. When existingOnly is true, a missing row gives null;
	/// otherwise an empty block is inserted so channels stay ascending. The last block is checked
	/// first, so appending rows in ascending order costs one comparison. shiftCursor moves
	/// CursorBlock only for insertions inside the list; an append lands after the cursor anyway.
	/// </summary>
	internal Track FindOrInsertBlock(int row, bool existingOnly, bool shiftCursor)
	{
		Track block = null;

		if (Count == 0)
		{
			if (existingOnly)
				return null;
			block = new Track(row, this, Owner.ZoomRounded, Owner.IsVisible);
			InnerList.Add(block);
			return block;
		}

		int low = 0;
		int high = Count - 1;
		int middle = 0;
		Track current = (Track)InnerList[high];
		if (current.channel == row)
			return current;

		if (current.channel < row)
		{
			if (existingOnly)
				return null;
			block = new Track(row, this, Owner.ZoomRounded, Owner.IsVisible);
			InnerList.Add(block);
			return block;
		}

		while (low <= high)
		{
			middle = (low + high) / 2;
			current = (Track)InnerList[middle];
			if (current.channel == row)
				return current;
			if (current.channel >= row)
				high = middle - 1;
			else
				low = middle + 1;
		}

		// After the loop, middle is the last probed index. Example with channels [2,5,9] and row
		// 6: the probes are 5 then 9, middle ends at 2, 9 is not below 6, so the block goes in at
		// 2, giving [2,5,6,9].
		if (existingOnly)
			return null;

		block = new Track(row, this, Owner.ZoomRounded, Owner.IsVisible);
		// If the last probe was below the row, the new block belongs after it. Row 3 in [2,5,9]
		// ends probing at index 0 (channel 2), so it is inserted at 1.
		if (current.channel < row)
			middle++;
		InnerList.Insert(middle, block);
		if (shiftCursor && HasMoreRuns && CursorBlock >= middle)
			CursorBlock++;
		return block;
	}

	internal int FindBlockIndex(int row)
	{
		if (Count == 0)
			return -1;
		return SearchBlockIndex(row, 0, Count - 1);
	}

	/// <summary>
	/// Looks for the row only among blocks first..last, which must be valid indexes. It returns -1
	/// at once when the row lies below the first block's channel or above the last one's.
	/// </summary>
	internal int SearchBlockIndex(int row, int first, int last)
	{
		if (Count == 0)
			return -1;

		Track block = (Track)InnerList[first];
		if (block.channel == row)
			return first;
		if (block.channel > row)
			return -1;

		block = (Track)InnerList[last];
		if (block.channel == row)
			return last;
		if (block.channel < row)
			return -1;

		while (first <= last)
		{
			int middle = (first + last) / 2;
			block = (Track)InnerList[middle];
			if (block.channel == row)
				return middle;
			if (block.channel >= row)
				last = middle - 1;
			else
				first = middle + 1;
		}
		return -1;
	}

	/// <summary>
	/// On a hit, returns the block index. On a miss, returns -(p)-1, where p is the position that
	/// would keep the order. Example: channels [2,5,9,12] searched over 0..3 for row 10: the end
	/// checks fail, the inner search probes 5 and 9 and leaves first at 3 with middle at 2, so
	/// middle becomes 3 and the result is -4, meaning insert at 3.
	/// </summary>
	internal int SearchBlockOffset(int row, int first, int last)
	{
		if (first > row)
			return -first - 1;
		if (Count == 0)
			return -first - 1;

		int value = ((Track)InnerList[first]).channel;
		if (value == row)
			return first;
		if (value > row)
			return -first - 1;

		if (last > row)
			last = row;
		if (first == last)
			return -last - 2;

		value = ((Track)InnerList[last]).channel;
		if (value == row)
			return last;
		// The row is past the last block of the window, so p is last+1, encoded as -(last+1)-1.
		if (value < row)
			return -last - 2;

		first++;
		last--;
		if (last < first)
			return -first - 1;

		int middle = -1;
		while (first <= last)
		{
			middle = (first + last) / 2;
			value = ((Track)InnerList[middle]).channel;
			if (value == row)
				return middle;
			if (value <= row)
				first = middle + 1;
			else
				last = middle - 1;
		}
		// If the final probe was below the row, first moved past middle and the insertion point is
		// one beyond it; otherwise it is middle itself.
		if (middle < first)
			middle++;
		return -middle - 1;
	}

	internal void ResetCursor()
	{
		if (CursorRow == -1)
			return;
		CursorRow = CursorBlock = CursorCell = -1;
	}

	/// <summary>
	/// Finds the cell at a flat index and leaves the cursor on it. The last cell is found by
	/// scanning backward from the final non-empty block. Other indexes are found by a forward scan
	/// that subtracts each block's count. Example: counts [3,0,2] and index 4 give 4-3=1, the empty
	/// block is skipped, and the result is cell 1 of block 2. Out-of-range input returns null with
	/// the cursor untouched.
	/// </summary>
	internal Cell SeekCell(int index)
	{
		if (CellTotal == 0 || index >= CellTotal)
			return null;

		CursorRow = index;
		if (index == CellTotal - 1)
		{
			CursorBlock = InnerList.Count - 1;
			while (CursorBlock >= 0)
			{
				Track last = (Track)InnerList[CursorBlock];
				int lastCount = last.Count();
				if (lastCount != 0)
				{
					CursorCell = lastCount - 1;
					return last.GetEvent(CursorCell);
				}
				CursorBlock--;
			}
		}

		for (int i = 0; i < InnerList.Count; i++)
		{
			Track block = (Track)InnerList[i];
			int count = block.Count();
			if (count == 0)
				continue;
			if (index < count)
			{
				CursorBlock = i;
				CursorCell = index;
				return block.GetEvent(CursorCell);
			}
			index -= count;
		}
		return null;
	}

	/// <summary>
	/// True only while the cursor is set and still points inside the current CellTotal. Callers use
	/// it before trusting CursorBlock and CursorCell.
	/// </summary>
	internal bool HasMoreRuns
	{
		get
		{
			if (CursorRow != -1)
				return CursorRow < CellTotal;
			return false;
		}
	}

	/// <summary>
	/// Deletes every cell inside the rectangle, then drops every region of the document's record
	/// list that lies wholly inside it. Blocks above lastRow end the scan because channels ascend.
	/// The column tests assume each block's cells are ordered by column, so the matching cells form
	/// one run and RemoveSpan can take them in a single call.
	/// </summary>
	internal void ShiftRunsInRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		Owner.Document().Document().Reset();
		for (int i = 0; i < InnerList.Count; i++)
		{
			Track block = (Track)InnerList[i];
			if (block.channel > lastRow)
				break;
			if (block.channel < firstRow)
				continue;
			// Removing cells at or before the cursor block would leave the cursor on the wrong
			// cell, so it is cleared.
			if (CursorBlock >= i)
				ResetCursor();

			int start = -1;
			int end = -1;
			for (int j = 0; j < block.Count(); j++)
			{
				Cell cell = block.GetEvent(j);
				if (cell.Column() > lastColumn)
					break;
				if (cell.Column() < firstColumn)
					continue;
				if (start == -1)
					start = j;
				end = j;
			}
			if (start != -1)
				block.RemoveSpan(start, end - start + 1);
		}

		RecordList8 regions = Owner.Document().GetRecordList();
		if (regions.Count == 0)
			return;
		int k = 0;
		// k advances only when nothing was removed, because RemoveAt moves the next region into
		// slot k.
		while (k < regions.Count)
		{
			SheetRegion region = regions.RegionAt(k);
			if (region.FirstRow() >= firstRow && region.LastRow() <= lastRow
				&& region.FirstColumn() >= firstColumn && region.LastColumn() <= lastColumn)
				regions.RemoveAt(k);
			else
				k++;
		}
	}

	/// <summary>
	/// Commits through the owner's context before dropping all blocks, the cell count and the
	/// cursor.
	/// </summary>
	public void ResetAll()
	{
		Owner.Context().rho().Commit();
		InnerList.Clear();
		CellTotal = 0;
		CursorRow = CursorBlock = CursorCell = -1;
	}

	/// <summary>
	/// Gives a new cell its format. A row with its own format (HasSelection) supplies Velocity.
	/// Otherwise the column entry in the owner's format table is used; when there is no entry for
	/// the column, the result of FindEntryIndex is stored in CompareResult instead. A column entry
	/// whose handle is invalid leaves the cell as it is.
	/// </summary>
	internal void WriteCellToBlock(Cell cell, Track block)
	{
		if (block.HasSelection())
		{
			cell.SetState(block.Velocity());
			return;
		}

		EntryList3 formats = Owner.FormatTable();
		int column = cell.Column();
		int index = formats.BinarySearchIndex(column);
		if (index == -1)
		{
			cell.CompareResult = formats.FindEntryIndex(cell.Column());
			return;
		}

		AttributeValue entry = formats.ReadEntry(index);
		if (entry.IsHandleValid())
			cell.SetState(entry.GetHandle());
	}

	/// <summary>
	/// Finds or creates the cell at (row, column). With existingOnly it only looks; applyFormat
	/// runs WriteCellToBlock on a newly made cell; shiftCursor keeps the cursor on the same cell
	/// when the new cell lands before it in flat order.
	/// </summary>
	internal Cell GetOrCreateCell(int row, int column, bool existingOnly, bool applyFormat, bool shiftCursor)
	{
		Cell cell = null;

		// Empty blocks may still exist while CellTotal is 0, so the block is found or inserted
		// rather than always appended.
		if (CellTotal == 0)
		{
			if (existingOnly)
				return null;
			Track first = FindOrInsertBlock(row, false, false);
			cell = first.AddNewEvent(column);
			if (applyFormat)
				WriteCellToBlock(cell, first);
			CellTotal = 1;
			return cell;
		}

		int index = -1;
		if (TryFindBlock(row, out index))
		{
			Track existing = (Track)InnerList[index];
			// The existing block handles the lookup and insertion itself. It gets this list and
			// its index, and the cursor flag only when a cursor exists.
			return existing.GetOrCreateEvent(this, column, existingOnly, applyFormat, shiftCursor && CursorRow >= 0, index);
		}

		if (existingOnly)
			return null;

		Track block = new Track(row, this, Owner.ZoomRounded, Owner.IsVisible);
		InnerList.Insert(index, block);
		cell = block.AddNewEvent(column);
		CellTotal++;
		if (applyFormat)
			WriteCellToBlock(cell, block);
		// A new block at or before the cursor block puts one new cell ahead of the cursor, so both
		// the flat index and the block index rise by one.
		if (shiftCursor && HasMoreRuns && index <= CursorBlock)
		{
			CursorRow++;
			CursorBlock++;
		}
		return cell;
	}

	/// <summary>
	/// Deletes the cell at (row, column) if present, then repairs the cursor. A removal in an
	/// earlier block shifts the flat index down by one. A removal earlier in the same block also
	/// shifts the cell index. When the removed cell was the cursor cell and was the last one in its
	/// block, the cursor steps back if the block still has cells; otherwise a later non-empty block
	/// sets CursorCell to 0, and with none the cursor is reset.
	/// </summary>
	internal void MoveCursorBy(int row, int column)
	{
		int index = -1;
		if (!TryFindBlock(row, out index))
			return;

		Track block = BlockAt(index);
		int position = block.FindIndex(column);
		if (position == -1)
			return;

		block.RemoveEventAt(position);
		if (!HasMoreRuns)
		{
			ResetCursor();
			return;
		}
		if (CursorBlock > index)
		{
			CursorRow--;
			return;
		}
		if (CursorBlock != index)
			return;
		if (CursorCell > position)
		{
			CursorCell--;
			CursorRow--;
			return;
		}
		if (CursorCell != position || block.Count() != position)
			return;
		if (block.Count() != 0)
		{
			CursorCell--;
			CursorRow--;
			return;
		}

		for (index++; index < Count; index++)
		{
			block = BlockAt(index);
			if (block.Count() != 0)
			{
				CursorCell = 0;
				return;
			}
		}
		ResetCursor();
	}

	/// <summary>
	/// Positions the cursor on the flat index, removes that cell and decrements CellTotal. If the
	/// block still has a cell at CursorCell, that following cell now holds the same flat index and
	/// nothing else moves. Example with counts [2,1], removing index 1: block 0 is exhausted and
	/// index 1 is not the new total of 2, so the cursor moves to cell 0 of block 1, still flat
	/// index 1.
	/// </summary>
	internal void RemoveAtCursor(int index)
	{
		Cell cell = SeekCellBackward(index);
		if (cell == null)
			return;

		Track block = (Track)InnerList[CursorBlock];
		block.Events().RemoveAt(CursorCell);
		CellTotal--;
		if (CellTotal == 0)
		{
			CursorCell = CursorBlock = CursorRow = -1;
			return;
		}
		if (CursorCell < block.Count())
			return;

		// The removed cell was the last one overall, so the cursor moves back to the last cell of
		// the nearest non-empty block at or before it.
		if (CursorRow == CellTotal)
		{
			CursorRow--;
			for (; CursorBlock >= 0; CursorBlock--)
			{
				block = (Track)InnerList[CursorBlock];
				if (block.Events().Count != 0)
				{
					CursorCell = block.Events().Count - 1;
					return;
				}
			}
			return;
		}

		for (CursorBlock++; CursorBlock < Count; CursorBlock++)
		{
			block = (Track)InnerList[CursorBlock];
			if (block.Count() != 0)
			{
				CursorCell = 0;
				return;
			}
		}
	}

	/// <summary>
	/// Later blocks shift down one index, so the cursor is cleared instead of adjusted. The block's
	/// cells are subtracted from CellTotal.
	/// </summary>
	public void RemoveBlockAt(int index)
	{
		Track block = (Track)InnerList[index];
		InnerList.RemoveAt(index);
		ResetCursor();
		CellTotal -= block.Count();
	}

	/// <summary>
	/// Moves the cursor to a flat index relative to where it already is, without returning the
	/// cell. With no cursor, or for index 0, it seeks from the start. Forward example with counts
	/// [3,2,4], moving from flat 1 to 5: the offset is 4, one cell remains in block 0 (offset 3),
	/// block 1 holds 2 (offset 1), so CursorCell becomes 0 in block 2.
	/// </summary>
	internal bool MoveToCell(int index)
	{
		if (index < 0 || index >= CellTotal)
			return false;
		if (!HasMoreRuns || index == 0)
		{
			SeekCell(index);
			return true;
		}

		int offset = index - CursorRow;
		if (offset == 0)
			return true;

		if (offset >= 0)
		{
			CursorRow = index;
			Track current = (Track)InnerList[CursorBlock];
			int remaining = current.Count() - CursorCell - 1;
			if (remaining >= offset)
			{
				CursorCell += offset;
				return true;
			}
			offset -= remaining;
			for (CursorBlock++; CursorBlock < InnerList.Count; CursorBlock++)
			{
				current = (Track)InnerList[CursorBlock];
				if (current.Count() == 0)
					continue;
				if (offset > current.Count())
				{
					offset -= current.Count();
					continue;
				}
				CursorCell = offset - 1;
				return true;
			}
			return true;
		}

		CursorRow = index;
		Track block = (Track)InnerList[CursorBlock];
		if (CursorCell + offset >= 0)
		{
			CursorCell += offset;
			return true;
		}
		// The offset becomes minus the number of cells still to step back before the current
		// block. Example with counts [3,2,4], moving from flat 6 (block 2, cell 1) to 2: the
		// offset is -4, then -2; block 1 brings it to 0 and block 0 to 3, so CursorCell becomes 2.
		offset += CursorCell + 1;
		for (CursorBlock--; CursorBlock >= 0; CursorBlock--)
		{
			block = (Track)InnerList[CursorBlock];
			offset += block.Count();
			if (offset > 0)
			{
				CursorCell = offset - 1;
				return true;
			}
		}
		return true;
	}

	/// <summary>
	/// Same relative movement as MoveToCell, in either direction, but it returns the cell reached,
	/// or null when the index is out of range or the walk runs off the list.
	/// </summary>
	internal Cell SeekCellBackward(int index)
	{
		if (index < 0 || index >= CellTotal)
			return null;
		if (!HasMoreRuns || index == 0)
			return SeekCell(index);

		int offset = index - CursorRow;
		if (offset == 0)
			return ((Track)InnerList[CursorBlock]).GetEvent(CursorCell);

		if (offset >= 0)
		{
			CursorRow = index;
			Track current = (Track)InnerList[CursorBlock];
			int remaining = current.Count() - CursorCell - 1;
			if (remaining >= offset)
			{
				CursorCell += offset;
				return current.GetEvent(CursorCell);
			}
			offset -= remaining;
			for (CursorBlock++; CursorBlock < InnerList.Count; CursorBlock++)
			{
				current = (Track)InnerList[CursorBlock];
				if (current.Count() == 0)
					continue;
				if (offset > current.Count())
				{
					offset -= current.Count();
					continue;
				}
				CursorCell = offset - 1;
				return current.GetEvent(CursorCell);
			}
			return null;
		}

		CursorRow = index;
		Track block = (Track)InnerList[CursorBlock];
		if (CursorCell + offset >= 0)
		{
			CursorCell += offset;
			return block.GetEvent(CursorCell);
		}
		offset += CursorCell + 1;
		for (CursorBlock--; CursorBlock >= 0; CursorBlock--)
		{
			block = (Track)InnerList[CursorBlock];
			offset += block.Count();
			if (offset > 0)
			{
				CursorCell = offset - 1;
				return block.GetEvent(CursorCell);
			}
		}
		return null;
	}

	/// <summary>
	/// A true result means both indexes point at an existing cell. If the row exists but the column
	/// does not, cellIndex is -1. If the row is missing, blockIndex holds the insertion position
	/// from TryFindBlock.
	/// </summary>
	internal bool TryFindRunSpan(int row, int column, out int blockIndex, out int cellIndex)
	{
		blockIndex = cellIndex = -1;
		if (!TryFindBlock(row, out blockIndex))
			return false;
		int index = blockIndex;
		cellIndex = ((Track)InnerList[index]).FindIndex(column);
		return cellIndex != -1;
	}

	/// <summary>
	/// The channel (row) of the final block, which is the highest row held; 0 when empty.
	/// WriteRangeValues starts its downward walk here.
	/// </summary>
	internal int LastColumn
	{
		get
		{
			if (Count == 0)
				return 0;
			return ((Track)InnerList[InnerList.Count - 1]).channel;
		}
	}

	/// <summary>
	/// Returns the index of the first block whose row lies in [firstRow, lastRow], or -1; the
	/// ascending order lets it stop at the first block past lastRow.
	/// </summary>
	internal int FindRowIndex(int firstRow, int lastRow)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			Track block = (Track)InnerList[i];
			if (block.channel > lastRow)
				return -1;
			if (block.channel >= firstRow)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Returns true with the block's index on a hit. On a miss it returns the position that keeps
	/// channels ascending: 0 for an empty list, Count when the row is past the last block. A valid
	/// cursor block narrows the search window before bisecting.
	/// </summary>
	internal bool TryFindBlock(int row, out int index)
	{
		if (InnerList.Count == 0)
		{
			index = 0;
			return false;
		}

		int middle = 0;
		int low = 0;
		int high = InnerList.Count - 1;
		Track block = (Track)InnerList[high];
		if (block.channel == row)
		{
			index = high;
			return true;
		}
		if (block.channel < row)
		{
			index = high + 1;
			return false;
		}

		if (HasMoreRuns)
		{
			block = (Track)InnerList[CursorBlock];
			if (block.channel == row)
			{
				index = CursorBlock;
				return true;
			}
			if (block.channel <= row)
				low = CursorBlock;
			else
				high = CursorBlock;
		}

		while (low <= high)
		{
			middle = (low + high) / 2;
			int difference = row - ((Track)InnerList[middle]).channel;
			if (difference == 0)
			{
				index = middle;
				return true;
			}
			if (difference >= 0)
				low = middle + 1;
			else
				high = middle - 1;
		}

		// middle is the last probe. Example: channels [2,5,9] and row 7 probe 5, then 9, ending at
		// middle 2; 7 <= 9, so the index is 2.
		if (row <= ((Track)InnerList[middle]).channel)
			index = middle;
		else
			index = middle + 1;
		return false;
	}

	/// <summary>
	/// Replaces the blocks firstIndex..lastIndex with the source's blocks, or, when firstIndex is
	/// -1, inserts them where the source's first row belongs. InsertRange shares the Track objects
	/// rather than copying them. The caller supplies how many cells the removed blocks held, and
	/// the source's counts are added back. Order holds only if the source rows fit that gap.
	/// </summary>
	internal void ReplaceRunsFrom(int firstIndex, int lastIndex, int removedCells, CellRunList source)
	{
		if (firstIndex != -1)
		{
			InnerList.RemoveRange(firstIndex, lastIndex - firstIndex + 1);
			InnerList.InsertRange(firstIndex, source.InnerList);
		}
		else
		{
			int row = source.BlockAt(0).channel;
			TryFindBlock(row, out firstIndex);
			InnerList.InsertRange(firstIndex, source.InnerList);
		}

		CellTotal -= removedCells;
		for (int i = 0; i < source.Count; i++)
			CellTotal += source.BlockAt(i).Count();
	}

	/// <summary>
	/// Inserts count rows at row. The first pass validates: an array cell whose host range would be
	/// split throws, any non-blank cell pushed past row 1048575 throws, and blocks that would go
	/// past it holding only blank cells are dropped. The second pass renumbers blocks at or after
	/// row and shifts references in every cell. Formats from row-1 are then copied when the context
	/// flags ask for it.
	/// </summary>
	internal void WriteRowRecords(int row, int count, ChangeContext context)
	{
		ResetCursor();
		Hashtable checkedArrays = new Hashtable();

		for (int i = 0; i < Count; i++)
		{
			Track block = BlockAt(i);
			for (int j = 0; j < block.Count(); j++)
			{
				Cell cell = block.GetEvent(j);
				if (cell.IsLocked())
				{
					cell.RefreshSharedFormulas();
				}
				else if (cell.IsArray())
				{
					int arrayRow;
					int arrayColumn;
					Owner.Context().rhn().ReadRowAndColumn(cell.RawData(), out arrayRow, out arrayColumn);
					// One key per array host, with the column in the high 32 bits and the row in
					// the low bits; column 3, row 7 gives (3<<32)|7. Each host is checked only
					// once.
					long key = (long)arrayColumn << 32 | arrayRow;
					if (checkedArrays[key] == null)
					{
						Cell host = Owner.CellAt(arrayRow, arrayColumn);
						RangeBounds bounds = host.Handle().Range;
						if (row > bounds.FirstX && row <= bounds.LastX)
							throw new CriteriaException(StatusCode.OutOfRange, RecordTableEnumerator.Decode("", 19));
						checkedArrays.Add(key, true);
					}
				}

				if (cell.ValueKind2() == FillMode3.Blank)
					continue;
				if (block.channel + count > 1048575)
					throw new CriteriaException(StatusCode.OutOfRange, RecordTableEnumerator.Decode("", 19));
			}
			// i-- revisits the same index, because RemoveBlockAt moves the next block into it.
			if (block.channel + count > 1048575)
				RemoveBlockAt(i--);
		}

		for (int i = 0; i < Count; i++)
		{
			Track block = BlockAt(i);
			if (block.channel >= row)
				block.SetId(block.channel + count);
			for (int j = 0; j < block.Count(); j++)
			{
				Cell cell = block.GetEvent(j);
				cell.ShiftRows(row, count, Owner.Document(), true);
			}
		}

		// Each inserted row takes the row-level format of row-1, but only when row-1 has a block;
		// new blocks are created as needed.
		if (context.IsVisible && Count != 0 && row > 0)
		{
			Track previous = FindOrInsertBlock(row - 1, true, false);
			if (previous != null)
			{
				for (int k = 0; k < count; k++)
				{
					Track inserted = FindOrInsertBlock(row + k, false, false);
					inserted.CopyFormatFrom(previous);
				}
			}
		}

		if (context.IsEnabled)
			CopyFormatsFromPreviousRow(row, count);
	}

	/// <summary>
	/// Same insert-rows passes as WriteRowRecords, driven by the options flags. When IsSealed is
	/// set and the height differs from the context's zoom, each new row copies the Duration of
	/// row-1.
	/// </summary>
	internal void WriteColumnRecords(int row, int count, FlagSet3 options)
	{
		ResetCursor();
		for (int i = 0; i < Count; i++)
		{
			Track block = BlockAt(i);
			for (int j = 0; j < block.Count(); j++)
			{
				Cell cell = block.GetEvent(j);
				if (options.IsLocked && cell.IsLocked())
					cell.RefreshSharedFormulas();
				if (cell.ValueKind2() == FillMode3.Blank)
					continue;
				if (block.channel + count > 1048575)
					throw new CriteriaException(StatusCode.OutOfRange, RecordTableEnumerator.Decode("", 3));
			}
			if (block.channel + count > 1048575)
				RemoveBlockAt(i--);
		}

		for (int i = 0; i < Count; i++)
		{
			Track block = BlockAt(i);
			if (block.channel >= row)
				block.SetId(block.channel + count);
			for (int j = 0; j < block.Count(); j++)
			{
				Cell cell = block.GetEvent(j);
				cell.ShiftRows(row, count, Owner.Document(), true);
			}
		}

		if (Count != 0)
		{
			// Converts Ratio at the document's screen DPI to points (72 per inch); for example, 20
			// at 96 DPI gives 15.
			double height = options.Ratio * 72d / Owner.Document().Records().ScreenDpi;
			if (row > 0 && options.IsSealed && height != Owner.Document().Context().ZoomRounded)
			{
				Track previous = FindOrInsertBlock(row - 1, true, false);
				if (previous != null)
				{
					for (int k = 0; k < count; k++)
					{
						Track inserted = FindOrInsertBlock(row + k, false, false);
						inserted.SetDuration(previous.Duration());
					}
				}
			}
		}

		if (options.IsReady)
			CopyFormatsFromPreviousRow(row, count);
	}

	/// <summary>
	/// Gives each cell of the new rows row..row+count-1 the format index of the cell in the same
	/// column of row-1. Nothing happens for row 0, or when row-1 has no block or no cells.
	/// </summary>
	private void CopyFormatsFromPreviousRow(int row, int count)
	{
		if (row <= 0)
			return;

		Hashtable formats = new Hashtable();
		Track block = FindOrInsertBlock(row - 1, true, false);
		if (block != null)
		{
			for (int i = 0; i < block.Count(); i++)
			{
				Cell cell = block.GetEvent(i);
				formats.Add(cell.Column, cell.ComputeIndex());
			}
		}

		if (formats.Count == 0)
			return;

		for (int k = 0; k < count; k++)
		{
			block = FindOrInsertBlock(row + k, false, false);
			foreach (int column in formats.Keys)
				block.FindEvent(column).SetState((int)formats[column]);
		}
	}

	/// <summary>
	/// Despite the name, this deletes the columns column..column+count-1 from every block and
	/// shifts the other cells' column references left by count. CompactBlocks refreshes shared
	/// formulas first. j-- re-reads the slot that a removal has filled.
	/// </summary>
	internal void InsertRowRange(int column, int count)
	{
		ResetCursor();
		CompactBlocks();
		int endColumn = column + count - 1;
		for (int i = 0; i < Count; i++)
		{
			Track block = BlockAt(i);
			for (int j = 0; j < block.Count(); j++)
			{
				Cell cell = block.GetEvent(j);
				if (cell.Column() >= column && cell.Column() <= endColumn)
					block.RemoveEventAt(j--);
				else
					cell.ShiftColumns(column, -count, Owner.Document(), true);
			}
		}
	}

	/// <summary>
	/// Deletes rows row..row+count-1. Because channels ascend, the deleted blocks form one run,
	/// recorded as first..last and removed after the loop so indexes stay valid during it. Blocks
	/// below the gap move up by count, and the references in surviving cells are shifted.
	/// </summary>
	internal void RemoveRowRange(int row, int count)
	{
		for (int i = 0; i < Count; i++)
		{
			Track block = BlockAt(i);
			for (int j = 0; j < block.Count(); j++)
			{
				Cell cell = block.GetEvent(j);
				if (cell.ValueKind2() == FillMode3.Formula)
					cell.RefreshSharedFormulas();
			}
		}

		int first = -1;
		int last = -1;
		int removed = 0;
		for (int i = 0; i < Count; i++)
		{
			Track block = BlockAt(i);
			if (block.channel >= row && block.channel < row + count)
			{
				if (first == -1)
					first = i;
				last = i;
				removed += BlockAt(i).Count();
				continue;
			}
			if (block.channel >= row + count)
				block.SetId(block.channel - count);
			for (int j = 0; j < block.Count(); j++)
			{
				Cell cell = block.GetEvent(j);
				cell.ShiftRows(row, -count, Owner.Document(), true);
			}
		}

		if (first == -1)
			return;
		CellTotal -= removed;
		InnerList.RemoveRange(first, last - first + 1);
	}

	/// <summary>
	/// Removes nothing; it only refreshes shared formulas in every locked cell.
	/// </summary>
	internal void CompactBlocks()
	{
		for (int i = 0; i < Count; i++)
		{
			Track block = BlockAt(i);
			for (int j = 0; j < block.Count(); j++)
			{
				Cell cell = block.GetEvent(j);
				if (cell.IsLocked())
					cell.RefreshSharedFormulas();
			}
		}
	}

	/// <summary>
	/// Appends a copy of each source block and each of its cells in source order, then takes the
	/// source's CellTotal as its own rather than adding to it. It expects this list to start empty.
	/// </summary>
	internal void CopyFrom(CellRunList source, PropertyBag properties)
	{
		for (int i = 0; i < source.Count; i++)
		{
			Track from = source.BlockAt(i);
			Track to = AppendNewBlock(from.channel, from.Events().Count);
			to.CopyFrom(from, properties);
			for (int j = 0; j < from.Count(); j++)
			{
				Cell cell = from.GetEvent(j);
				Cell copy = to.AddNewEvent(cell.Column());
				copy.Reconcile(cell, properties);
			}
		}
		CellTotal = source.CellTotal;
	}

	/// <summary>
	/// Copies count rows from sourceRow to targetRow, possibly from another list. A source row with
	/// no block clears the matching target block. Each copied cell is adjusted for the row move by
	/// ApplyRowDelta.
	/// </summary>
	internal void CopyRowsFrom(CellRunList source, int sourceRow, int targetRow, int count)
	{
		ResetCursor();
		Allocator sourceOwner = source.Owner;
		// Between different owners, each source column format with a valid handle that differs
		// from this owner's entry for the same code triggers GetCellFlagged on each source row for
		// that column.
		if (source != this)
		{
			for (int i = 0; i < sourceOwner.FormatTable().Count; i++)
			{
				AttributeValue entry = sourceOwner.FormatTable().ReadEntry(i);
				if (!entry.IsHandleValid())
					continue;
				AttributeValue current = Owner.FormatTable().FindEntry(entry.GetCode());
				if (entry.MatchesValue(current))
					continue;
				for (int j = 0; j < count; j++)
					Owner.GetCellFlagged(sourceRow + j, entry.GetCode(), false);
			}
		}

		// Copying within one list to a later, overlapping target must go from the last row back.
		// With source 5, target 7 and count 4, a forward copy would overwrite row 7 before reading
		// it; backward, rows 8, 7 and 6 are read before rows 10, 9 and 8 are written.
		bool overlapping = source == this && sourceRow < targetRow && sourceRow + count > targetRow;
		if (overlapping)
		{
			for (int i = count - 1; i >= 0; i--)
			{
				int index = source.FindBlockIndex(sourceRow + i);
				if (index == -1)
				{
					index = FindBlockIndex(targetRow + i);
					if (index != -1)
					{
						Track stale = BlockAt(index);
						stale.SetPitchFlag(false);
						stale.Clear();
					}
					continue;
				}
				Track from = source.BlockAt(index);
				Track to = FindOrInsertBlock(i + targetRow, false, true);
				to.CopyFormatFrom(from);
				for (int j = 0; j < from.Count(); j++)
				{
					Cell cell = from.GetEvent(j);
					Cell copy = to.InsertEvent(cell.Column(), false, true);
					copy.ApplyRowDelta(cell);
				}
			}
			return;
		}

		for (int i = 0; i < count; i++)
		{
			int index = source.FindBlockIndex(sourceRow + i);
			if (index == -1)
			{
				index = FindBlockIndex(targetRow + i);
				if (index != -1)
				{
					Track stale = BlockAt(index);
					stale.SetPitchFlag(false);
					stale.Clear();
				}
				continue;
			}
			Track from = source.BlockAt(index);
			Track to = FindOrInsertBlock(i + targetRow, false, true);
			to.CopyFormatFrom(from);
			for (int j = 0; j < from.Count(); j++)
			{
				Cell cell = from.GetEvent(j);
				Cell copy = to.InsertEvent(cell.Column(), false, true);
				copy.ApplyRowDelta(cell);
			}
		}
	}

	/// <summary>
	/// Copies count columns starting at sourceColumn into targetColumn. First it deletes this
	/// list's cells in the target columns, stopping per block at the first cell past them, since
	/// cells ascend by column. Source rows with their own format fill each target column either
	/// from a found cell or with a filler carrying the row format. Other rows copy just the cells
	/// in range.
	/// </summary>
	internal void CopyRowsInto(CellRunList source, int sourceColumn, int targetColumn, int count)
	{
		Track block = null;
		ResetCursor();
		for (int i = 0; i < Count; i++)
		{
			block = BlockAt(i);
			for (int j = 0; j < block.Count(); j++)
			{
				Cell cell = (Cell)block.Events()[j];
				if (cell.Column() < targetColumn)
					continue;
				if (cell.Column() >= targetColumn + count)
					break;
				block.RemoveEventAt(j--);
			}
		}

		for (int i = 0; i < source.Count; i++)
		{
			block = source.BlockAt(i);
			if (block.HasSelection())
			{
				for (int k = 0; k < count; k++)
				{
					Cell found = block.FindEventAtOrAfter(sourceColumn + k);
					if (found != null)
					{
						Cell copy = GetOrCreateCell(found.Row(), targetColumn + k, false, false, true);
						copy.ApplyColumnDelta(found);
					}
					else if (block.HasSelection())
					{
						Cell filler = GetOrCreateCell(block.channel, targetColumn + k, false, false, true);
						// A filler in a different workbook context takes a copy of the row
						// selection; within the same context it takes the row's Velocity.
						if (Owner.Context() != source.Owner.Context())
							filler.CompareKey(block.CopySelection());
						else
							filler.SetState(block.Velocity());
					}
				}
				continue;
			}

			for (int j = 0; j < block.Count(); j++)
			{
				Cell cell = (Cell)block.Events()[j];
				if (cell.Column() < sourceColumn)
					continue;
				if (cell.Column() >= sourceColumn + count)
					break;
				Cell copy = GetOrCreateCell(cell.Row(), targetColumn + cell.Column() - sourceColumn, false, false, true);
				copy.ApplyColumnDelta(cell);
			}
		}
	}

	/// <summary>
	/// Despite the name, this makes room for count columns at column. A cell that would pass column
	/// 16383 throws if non-blank and is removed if blank; then every cell's column references are
	/// shifted.
	/// </summary>
	internal void ApplyRowHeight(int column, int count)
	{
		ResetCursor();
		for (int i = 0; i < Count; i++)
		{
			Track block = BlockAt(i);
			for (int j = 0; j < block.Count(); j++)
			{
				Cell cell = block.GetEvent(j);
				if (cell.IsRecord())
					cell.RefreshSharedFormulas();
				if (cell.Column() + count <= 16383)
					continue;
				if (cell.ValueKind2() != FillMode3.Blank)
					throw new CriteriaException(StatusCode.OutOfRange, RecordTableEnumerator.Decode("", 15));
				block.RemoveEventAt(j--);
			}
		}

		for (int i = 0; i < Count; i++)
		{
			Track block = BlockAt(i);
			for (int j = 0; j < block.Count(); j++)
			{
				Cell cell = block.GetEvent(j);
				cell.ShiftColumns(column, count, Owner.Document(), true);
			}
		}
	}

	/// <summary>
	/// Moves the cells of a range to make room. ShiftDown moves cells down by count; ShiftRight
	/// moves formats and cells right; any other kind throws NotSupported.
	/// </summary>
	internal void WriteRangeValues(RangeBounds range, int count, ChangeKind kind, Worksheet2 sheet, bool notify)
	{
		CompactBlocks();
		ResetCursor();
		EntryList3 formats = Owner.FormatTable();

		if (kind == ChangeKind.ShiftDown)
		{
			// Rows are walked from the highest down, so each row is written into row+count only
			// after that destination has been read as a source.
			for (int row = LastColumn; row >= 0; row--)
			{
				Track block = FindOrInsertBlock(row, true, false);
				// Rows above the range only have their references adjusted.
				if (row < range.FirstX)
				{
					if (block != null)
					{
						for (int i = 0; i < block.Count(); i++)
						{
							Cell cell = block.GetEvent(i);
							cell.InsertRows(range, count, sheet, true);
						}
					}
					continue;
				}

				Track target = FindOrInsertBlock(row + count, false, true);
				if (block == null)
				{
					if (target != null && target.HasSelection())
					{
						for (int column = range.FirstY; column < range.LastY; column++)
						{
							Cell blank = target.InsertEvent(column, false, true);
							blank.SetState(15);
							blank.DetachFromSheet();
						}
					}
					continue;
				}

				// When Equals3 holds between the two rows, in-range cells are merged into the
				// target and removed from the source as one span; other cells only get references
				// adjusted.
				if (block.Equals3(target))
				{
					int first = -1;
					int last = -1;
					for (int i = 0; i < block.Count(); i++)
					{
						Cell cell = block.GetEvent(i);
						if (cell.Column() < range.FirstY || cell.Column() > range.LastY)
						{
							cell.InsertRows(range, count, sheet, true);
							continue;
						}
						if (first == -1)
							first = i;
						last = i;
						cell.InsertRows(range, count, sheet, true);
						Cell moved = target.FindEvent(cell.Column());
						moved.Merge(cell);
					}
					if (first != -1)
						block.RemoveSpan(first, last - first + 1);
					continue;
				}

				for (int column = range.FirstY; column <= range.LastY; column++)
				{
					Cell sourceCell = block.FindEventAtOrAfter(column);
					Cell moved = target.FindEvent(column);
					if (sourceCell != null)
					{
						sourceCell.InsertRows(range, count, sheet, true);
						moved.Merge(sourceCell);
					}
					else
					{
						// A target column with no source cell gets the source row's own format, or
						// state 15 when the row has none.
						moved.SetState(block.HasSelection() ? block.Velocity() : 15);
					}
				}
				block.RemoveRange(range.FirstY, range.LastY);
				for (int i = 0; i < block.Count(); i++)
				{
					Cell cell = block.GetEvent(i);
					cell.InsertRows(range, count, sheet, true);
				}
			}
			return;
		}

		if (kind != ChangeKind.ShiftRight)
			throw new CriteriaException(StatusCode.NotSupported, RecordTableEnumerator.Decode("", 12));

		// For each column format at or right of FirstY: when the column count places to its left
		// has no entry among the preceding count entries, that column is given state 15. When the
		// entry count places to its right differs (or the move stays within column 255), this
		// entry's format is applied at its own column first.
		for (int index = 0; index < formats.Count; index++)
		{
			AttributeValue entry = formats.ReadEntry(index);
			if (entry.GetCode() < range.FirstY)
				continue;

			if (entry.IsHandleValid() && range.FirstY + count <= entry.GetCode())
			{
				int sourceColumn = entry.GetCode() - count;
				int found = formats.FindIndexInRange(sourceColumn, index - count < 0 ? 0 : index - count, index - 1);
				if (found == -1)
					ApplyColumnFormat(range, null, sourceColumn);
			}

			if (entry.GetCode() + count > 255)
				continue;

			int moved = formats.FindIndexInRange(entry.GetCode() + count, index + 1, index + count >= formats.Count ? formats.Count - 1 : index + count);
			AttributeValue next = null;
			if (moved != -1)
				next = formats.ReadEntry(moved);
			if (!entry.MatchesValue(next))
				ApplyColumnFormat(range, entry, entry.GetCode());
		}

		for (int i = 0; i < Count; i++)
		{
			Track block = BlockAt(i);
			for (int j = 0; j < block.Count(); j++)
			{
				Cell cell = block.GetEvent(j);
				if (!cell.HasData())
					continue;
				RangeBounds bounds = cell.Handle().Range;
				// Data ranges wholly within the range's rows and starting at or right of FirstY
				// move right by count columns.
				if (range.FirstX > bounds.FirstX || range.LastX < bounds.LastX || range.FirstY > bounds.FirstY)
					continue;
				bounds.FirstY = bounds.FirstY + count;
				bounds.LastY = bounds.LastY + count;
				cell.Handle().Range = bounds;
			}
		}

		for (int i = 0; i < Count; i++)
		{
			Track block = BlockAt(i);
			for (int j = 0; j < block.Count(); j++)
			{
				Cell cell = block.GetEvent(j);
				cell.InsertColumns(range, count, sheet, true);
			}
		}
	}

	/// <summary>
	/// Removes a range and closes the gap, returning how far cells moved: the range width for
	/// ShiftLeft, its height for ShiftUp, 0 otherwise. Clear delegates to the owner without moving
	/// anything.
	/// </summary>
	internal int WriteRangeRecords(int firstRow, int firstColumn, int lastRow, int lastColumn, ChangeKind kind, Worksheet2 sheet, bool notify)
	{
		ResetCursor();
		for (int i = 0; i < Count; i++)
		{
			Track block = BlockAt(i);
			for (int j = 0; j < block.Count(); j++)
			{
				Cell cell = block.GetEvent(j);
				if (cell.ValueKind2() == FillMode3.Formula)
					cell.RefreshSharedFormulas();
			}
		}

		int shift = 0;
		RangeBounds range = default(RangeBounds);
		range.FirstX = firstRow;
		range.FirstY = firstColumn;
		range.LastX = lastRow;
		range.LastY = lastColumn;

		switch (kind)
		{
			case ChangeKind.ShiftLeft:
			{
				shift = lastColumn - firstColumn + 1;
				EntryList3 formats = Owner.FormatTable();
				if (formats.Count > 0)
				{
					// Walks column formats from the highest code down to firstColumn. Columns
					// right of the range have their own format applied wherever the column shift
					// places to the left holds a different one. A valid column whose code plus
					// shift (if within 16383) lacks a valid entry in the next shift entries is
					// given state 15.
					for (int index = formats.Count - 1; index >= 0; index--)
					{
						AttributeValue entry = formats.ReadEntry(index);
						if (entry.GetCode() < firstColumn)
							break;
						if (!entry.IsHandleValid())
							continue;

						if (entry.GetCode() > lastColumn)
						{
							int target = entry.GetCode() - shift;
							int found = formats.FindIndexInRange(target, 0, index);
							if (found == -1 || !entry.MatchesValue(formats.ReadEntry(found)))
								ApplyColumnFormat(range, entry, entry.GetCode());
						}

						int upper = index + shift < formats.Count ? index + shift : formats.Count - 1;
						int moved = entry.GetCode() + shift;
						if (moved > 16383)
							continue;
						int movedIndex = formats.FindIndexInRange(moved, index, upper);
						if (movedIndex == -1 || !formats.ReadEntry(movedIndex).IsHandleValid())
							ApplyColumnFormat(range, null, moved);
					}
				}

				for (int i = 0; i < Count; i++)
				{
					Track block = BlockAt(i);
					int first = -1;
					int last = -1;
					for (int j = 0; j < block.Count(); j++)
					{
						Cell cell = block.GetEvent(j);
						// DeleteColumns reports which cells leave; they are then removed from the
						// block as one span.
						if (!cell.DeleteColumns(range, shift, Owner.Document(), true))
							continue;
						if (first == -1)
							first = j;
						last = j;
					}
					if (first != -1)
						block.RemoveSpan(first, last - first + 1);
				}
				return shift;
			}

			case ChangeKind.Clear:
				Owner.RemoveRange(firstRow, firstColumn, lastRow, lastColumn);
				return shift;

			case ChangeKind.ShiftUp:
			{
				shift = lastRow - firstRow + 1;
				// Walks rows from the bottom, stopping at firstRow; only rows with their own
				// format are handled, mirroring the column logic above.
				for (int index = Count - 1; index >= 0; index--)
				{
					Track block = BlockAt(index);
					if (block.channel <= firstRow)
						break;
					if (!block.HasSelection())
						continue;

					if (block.channel > lastRow)
					{
						int sourceIndex = SearchBlockIndex(block.channel - shift, 0, index);
						if (sourceIndex == -1 || !block.Equals3(BlockAt(sourceIndex)))
							ApplyRowFormat(range, block, block.channel);
					}

					int upper = index + shift < Count ? index + shift : Count - 1;
					int moved = block.channel + shift;
					int movedIndex = SearchBlockIndex(moved, index, upper);
					if (movedIndex == -1 || !BlockAt(movedIndex).HasSelection())
						ApplyRowFormat(range, null, moved);
				}

				for (int i = 0; i < Count; i++)
				{
					Track block = BlockAt(i);
					int blockCount = Count;
					Track target = null;
					int first = -1;
					int last = -1;
					for (int j = 0; j < block.Count(); j++)
					{
						Cell cell = block.GetEvent(j);
						// A result of 1 moves the cell up by shift into another row, copying its
						// state and value; a result of 2 only drops it.
						int result = cell.DeleteRows(range, shift, Owner.Document(), true);
						if (result == 1)
						{
							if (first == -1)
								first = j;
							last = j;
							if (target == null)
							{
								target = FindOrInsertBlock(block.channel - shift, false, true);
								// Creating the target row inserts a block before the current one,
								// so i is advanced to keep it pointing at the same block. For
								// example, if Count goes from 5 to 6, the current block moves from
								// index 3 to 4.
								if (blockCount != Count)
									i++;
							}
							Cell copy = target.InsertEvent(cell.Column(), false, true);
							copy.SetState(cell.GetState());
							copy.Value = cell.Value;
						}
						else if (result == 2)
						{
							if (first == -1)
								first = j;
							last = j;
						}
					}
					if (first != -1)
						block.RemoveSpan(first, last - first + 1);
				}
				return shift;
			}

			case ChangeKind.ShiftRight:
			default:
				return shift;
		}
	}

	/// <summary>
	/// For each column of the range, creates the cell in the row with format applied. Only cells
	/// still at state -1 then take the row format's Velocity, or 15 when no format is given.
	/// </summary>
	private void ApplyRowFormat(RangeBounds range, Track format, int row)
	{
		for (int column = range.FirstY; column <= range.LastY; column++)
		{
			Cell cell = GetOrCreateCell(row, column, false, true, true);
			if (cell.GetState() != -1)
				continue;
			if (format != null)
			{
				if (format.HasSelection())
					cell.SetState(format.Velocity());
			}
			else
			{
				cell.SetState(15);
			}
		}
	}

	/// <summary>
	/// Column counterpart of ApplyRowFormat: walks the range's rows at one column and uses the
	/// entry's handle, or 15 when no entry is given.
	/// </summary>
	private void ApplyColumnFormat(RangeBounds range, AttributeValue format, int column)
	{
		for (int row = range.FirstX; row <= range.LastX; row++)
		{
			Cell cell = GetOrCreateCell(row, column, false, true, true);
			if (cell.GetState() != -1)
				continue;
			if (format != null)
			{
				if (format.IsHandleValid())
					cell.SetState(format.GetHandle());
			}
			else
			{
				cell.SetState(15);
			}
		}
	}

	/// <summary>
	/// Calls SetObject with the computed value on record cells whose data passes
	/// SerializerDispatch.IsValid. A cell with a hidden shape extends this to every existing cell
	/// in the shape's bounds. A visible shape extends it only to record cells in its bounds whose
	/// formula marker checks out and refers back to the host cell's row and column.
	/// </summary>
	internal void LoadRuns(ArrayList runs)
	{
		WorkbookContext context = Owner.Context();
		for (int i = 0; i < Count; i++)
		{
			Track block = BlockAt(i);
			for (int j = 0; j < block.Count(); j++)
			{
				Cell cell = block.GetEvent(j);
				if (!cell.IsRecord())
					continue;

				if (cell.Handle() == null)
				{
					byte[] data = cell.RawData();
					if (SerializerDispatch.IsValid(data, -1, -1, context))
						cell.SetObject(cell.ComputedValue);
					continue;
				}

				ShapeRecord shape = cell.Handle();
				byte[] shapeData = shape.Data;
				if (!SerializerDispatch.IsValid(shapeData, -1, -1, context))
					continue;

				RangeBounds bounds = shape.Range;
				if (shape.IsHidden)
				{
					for (int row = bounds.FirstX; row <= bounds.LastX; row++)
					{
						for (int column = bounds.FirstY; column <= bounds.LastY; column++)
						{
							// existingOnly is true, so no cells are created inside the bounds.
							Cell target = GetOrCreateCell(row, column, true, false, false);
							if (target != null)
								target.SetObject(target.ComputedValue);
						}
					}
					continue;
				}

				int hostRow = cell.Row();
				int hostColumn = cell.Column();
				for (int row = bounds.FirstX; row <= bounds.LastX; row++)
				{
					Track rowBlock = FindOrInsertBlock(row, true, false);
					if (rowBlock == null)
						continue;
					for (int column = bounds.FirstY; column <= bounds.LastY; column++)
					{
						Cell target = rowBlock.FindEventAtOrAfter(column);
						if (target == null || !target.IsRecord())
							continue;
						byte[] formula = target.RawData();
						if (!context.rhn().CheckRecordMarker(1, formula))
							continue;
						int referenceRow;
						int referenceColumn;
						context.rhn().ReadRowAndColumn(formula, out referenceRow, out referenceColumn);
						if (referenceRow != hostRow || referenceColumn != hostColumn)
							continue;
						target.SetObject(target.ComputedValue);
					}
				}
			}
		}
	}

	/// <summary>
	/// Trims content to rows up to 65535 and columns up to 255. Walking from the last block, blocks
	/// past row 65535 are emptied; at the first block within the limit, all later blocks are cut
	/// from the list and their cells subtracted. Each kept block loses the cells after its last
	/// cell at or below column 255, or is cleared when it has none. If every block lies past the
	/// row limit, ResetAll empties the list.
	/// </summary>
	internal void TrimTail()
	{
		Track block;
		Cell cell;
		bool trimmed = false;
		bool kept = false;
		ResetCursor();
		int removed = 0;

		for (int index = Count - 1; index >= 0; index--)
		{
			block = BlockAt(index);
			if (block.channel > 65535)
			{
				removed += block.Count();
				block.Clear();
				continue;
			}

			if (!trimmed)
			{
				if (index != Count - 1)
				{
					CellTotal -= removed;
					InnerList.RemoveRange(index + 1, Count - index - 1);
				}
				trimmed = true;
			}

			kept = false;
			for (int i = block.Count() - 1; i >= 0; i--)
			{
				cell = block.GetEvent(i);
				if (cell.Column() > 255)
					continue;
				kept = true;
				if (i != block.Count() - 1)
				{
					removed += block.Count() - i - 1;
					block.RemoveSpan(i + 1, block.Count() - i - 1);
				}
				break;
			}

			if (!kept)
			{
				removed += block.Count();
				block.Clear();
			}
		}

		if (!trimmed)
			ResetAll();
	}

	/// <summary>
	/// Row of the last block holding a non-blank cell, or -1 if none.
	/// </summary>
	internal int CursorRowStart
	{
		get
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				Track block = BlockAt(i);
				ArrayList cells = block.Events();
				for (int j = cells.Count - 1; j >= 0; j--)
				{
					Cell cell = (Cell)cells[j];
					if (cell.ValueKind2() != FillMode3.Blank)
						return block.channel;
				}
			}
			return -1;
		}
	}

	/// <summary>
	/// Row of the first block holding a non-blank cell, or -1 if none.
	/// </summary>
	internal int NextRowStart
	{
		get
		{
			for (int i = 0; i < Count; i++)
			{
				Track block = BlockAt(i);
				ArrayList cells = block.Events();
				for (int j = cells.Count - 1; j >= 0; j--)
				{
					Cell cell = (Cell)cells[j];
					if (cell.ValueKind2() != FillMode3.Blank)
						return block.channel;
				}
			}
			return -1;
		}
	}

	/// <summary>
	/// Row of the last block that has any cells, otherwise the given fallback.
	/// </summary>
	public int FindLastCellAtOrBefore(int fallback)
	{
		for (int i = Count - 1; i >= 0; i--)
		{
			Track block = BlockAt(i);
			if (block.HasEvents())
				return block.channel;
		}
		return fallback;
	}

	/// <summary>
	/// Highest column of any non-blank cell, or -1. Each block is scanned from its right end and
	/// stops once columns fall below the best found so far, relying on column order within the
	/// block.
	/// </summary>
	internal int LastIndex
	{
		get
		{
			int last = -1;
			for (int i = 0; i < Count; i++)
			{
				Track block = BlockAt(i);
				ArrayList cells = block.Events();
				for (int j = cells.Count - 1; j >= 0; j--)
				{
					Cell cell = (Cell)cells[j];
					if (cell.Column() < last)
						break;
					if (cell.ValueKind2() == FillMode3.Blank)
						continue;
					last = cell.Column();
					break;
				}
			}
			return last;
		}
	}

	/// <summary>
	/// Lowest column of any non-blank cell, or -1. int.MaxValue marks that nothing was found yet,
	/// and each block's scan stops at its first non-blank cell or once blanks pass the current
	/// best.
	/// </summary>
	internal int FirstIndex
	{
		get
		{
			int first = int.MaxValue;
			for (int i = 0; i < Count; i++)
			{
				Track block = BlockAt(i);
				ArrayList cells = block.Events();
				for (int j = 0; j < cells.Count; j++)
				{
					Cell cell = (Cell)cells[j];
					if (cell.ValueKind2() == FillMode3.Blank)
					{
						if (cell.Column() > first)
							break;
						continue;
					}
					if (cell.Column() < first)
						first = cell.Column();
					break;
				}
			}
			if (first != int.MaxValue)
				return first;
			return -1;
		}
	}
}
