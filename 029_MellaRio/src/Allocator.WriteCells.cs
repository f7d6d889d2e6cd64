/*
 * Writes, reads and compares rectangular blocks of cells, which are kept per column in tracks of
 * cells. WriteCells writes the range records through aeca, raises a change on every cell of every
 * other sheet unless the change is a Clear, and then dispatches the range update.
 * UpdateMergedRanges reuses WriteCells with Delete to remove duplicate columns. ReadValues and
 * ReadCellTypes look up each column's track and then each row's cell. RefreshCells and
 * WriteStringCells reassign values or text in place, while CollectCells first marks matching
 * entries of the context's record list and then hands that table to the check made for each record
 * cell.
 */
using System;
using System.Collections;

internal partial class Allocator : System.Collections.IEnumerable
{
	/// <summary>
	/// Writes the records of a cell range and notifies the cells of the other sheets.
	/// </summary>
	public void WriteCells(int firstX, int firstY, int lastX, int lastY, ChangeKind kind)
	{
		RangeBounds bounds;
		int position;
		int sheetIndex;
		Worksheet2 sheet;
		CellRunList runs;
		int blockIndex;
		Track track;
		int eventIndex;
		// This call comes before any argument check, so it runs even when the kind is rejected
		// next.
		Context().rgl().aday();
		// Move and None are rejected with NotSupported before the bounds are checked or any record
		// is written.
		if ((kind == ChangeKind.Move) || (kind == ChangeKind.None))
		{
			throw new CriteriaException(StatusCode.NotSupported, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x75c8\u916d\u064f\x1c5c\xdc45\x8401\x9ccd\xa05b\xd105\x17d4\x280e\u25e2\u394d\u3a4f\ua95b\u40bc\u8a30\ud57d\x1c5b\x6a1a\x4ee5\uef0a\ub1cd\u4b30\uc257\u28ea\u75d3\x18ad\u7e6e\u7109\x705d\u25f2\x37fa\x32d8\ua021\u1182\u00ac2\xfdfa\u78a4\u03a4\u0dcb\xc7d6\xbf26\uc67b\u9738\u91b7\u0028\u21c5\x184a\u1597\x186e\x5e8f\xfd23\u27dc\x729d\ud2ca\xbada\ub8cd\ud83e\ub793\u0385\u6756\x0144\u7834\x0888\ub51d\xb08a\x2705\xfa4a\u1abe\u6fdc\x6437\u769c\u69c4\ub33b\ua61b\xb5c2\x48f6\uccf6\x524c\ud663\x964e\u1db1\x236e\ud51e\u0708\u6461\xasd1:\u0002\u00dcล", 0));
		}
		SpreadsheetUtilities.ValidateRangeBounds(firstX, firstY, lastX, lastY);
		bounds = default(RangeBounds);
		bounds.FirstX = firstX;
		bounds.FirstY = firstY;
		bounds.LastX = lastX;
		bounds.LastY = lastY;
		// The position returned here is passed unchanged to every RaiseChange call and to
		// DispatchRangeUpdate.
		position = aeca.WriteRangeRecords(firstX, firstY, lastX, lastY, kind, owner, true);
		// A Clear skips notifying the other sheets but still reaches DispatchRangeUpdate.
		if (kind != ChangeKind.Clear)
		{
			for (sheetIndex = 0; sheetIndex < Context().Count; sheetIndex++)
			{
				sheet = Context().rgm(sheetIndex);
				// This is a reference comparison, so only the sheet that owns this allocator is
				// skipped.
				if ((object)owner == (object)sheet)
				{
					continue;
				}
				runs = sheet.Context().Cells();
				for (blockIndex = 0; blockIndex < runs.Count; blockIndex++)
				{
					track = runs.BlockAt(blockIndex);
					for (eventIndex = 0; eventIndex < track.Count(); eventIndex++)
					{
						track.GetEvent(eventIndex).RaiseChange(kind, bounds, position, owner, false, 0, 0);
					}
				}
			}
		}
		DispatchRangeUpdate(bounds, position, kind);
	}
	/// <summary>
	/// Reads the values of a block of cells.
	/// </summary>
	/// <param name="firstColumn">
	/// The first column index.
	/// </param>
	/// <param name="firstRow">
	/// The first row index.
	/// </param>
	/// <param name="columnCount">
	/// Column length.
	/// </param>
	/// <param name="rowCount">
	/// Row length.
	/// </param>
	/// <returns>
	/// The cell values, or null for an empty block.
	/// </returns>
	public object[,] ReadValues(int firstColumn, int firstRow, int columnCount, int rowCount)
	{
		object[,] values;
		int columnOffset;
		Track track;
		int rowOffset;
		Cell cell;
		ValueKind8 kind;

		// A zero count in either dimension returns null before validation, so the bounds are never
		// checked for an empty block.
		if ((columnCount == 0) || (rowCount == 0))
		{
			return null;
		}

		// The last index is the first index plus the count minus one; for example, first column 2
		// with count 3 covers columns 2 to 4.
		SpreadsheetUtilities.ValidateRangeBounds(firstColumn, firstRow, firstColumn + columnCount - 1, firstRow + rowCount - 1);
		// The array is indexed as [column, row], and slots with no cell stay null.
		values = new object[columnCount, rowCount];

		for (columnOffset = 0; columnOffset < columnCount; columnOffset++)
		{
			track = aeca.FindOrInsertBlock(firstColumn + columnOffset, true, false);

			// A missing or empty track leaves that whole column of results null.
			if ((track == null) || (track.Count() == 0))
			{
				continue;
			}

			for (rowOffset = 0; rowOffset < rowCount; rowOffset++)
			{
				cell = track.FindEventAtOrAfter(firstRow + rowOffset);

				if (cell == null)
				{
					continue;
				}

				kind = cell.ValueKind();

				// DateTime cells are read through DateValue() instead of ComputedValue().
				if (kind == ValueKind8.DateTime)
				{
					values[columnOffset, rowOffset] = cell.DateValue();
				}
				else
				{
					values[columnOffset, rowOffset] = cell.ComputedValue();
				}
			}
		}

		return values;
	}
	/// <summary>
	/// Retrieves cell types.
	/// </summary>
	/// <param name="firstColumn">
	/// The first column index.
	/// </param>
	/// <param name="firstRow">
	/// The first row index.
	/// </param>
	/// <param name="columnCount">
	/// Column length.
	/// </param>
	/// <param name="rowCount">
	/// Row length.
	/// </param>
	/// <returns>
	/// Cell types.
	/// </returns>
	public ValueKind8[,] ReadCellTypes(int firstColumn, int firstRow, int columnCount, int rowCount)
	{
		ValueKind8[,] kinds;
		int columnOffset;
		Track track = null;
		int rowOffset;
		Cell cell;

		if ((columnCount == 0) || (rowCount == 0))
		{
			return null;
		}

		SpreadsheetUtilities.ValidateRangeBounds(firstColumn, firstRow, firstColumn + columnCount - 1, firstRow + rowCount - 1);
		// Gaps are written as Blank explicitly rather than left at the enum's zero default.
		kinds = new ValueKind8[columnCount, rowCount];

		for (columnOffset = 0; columnOffset < columnCount; columnOffset++)
		{
			track = aeca.FindOrInsertBlock(firstColumn + columnOffset, true, false);

			if ((track == null) || (track.Count() == 0))
			{
				for (rowOffset = 0; rowOffset < rowCount; rowOffset++)
				{
					kinds[columnOffset, rowOffset] = ValueKind8.Blank;
				}

				continue;
			}

			for (rowOffset = 0; rowOffset < rowCount; rowOffset++)
			{
				cell = track.FindEventAtOrAfter(rowOffset + firstRow);

				if (cell == null)
				{
					kinds[columnOffset, rowOffset] = ValueKind8.Blank;
					continue;
				}

				kinds[columnOffset, rowOffset] = cell.ValueKind();
			}
		}

		return kinds;
	}
	public void PasteRange(RangeBounds bounds, int position, CellKind2 kind, int[] indexes)
	{
		// Pastes using the option set true, false, true.
		PasteRangeWithOptions(bounds, position, kind, indexes, true, false, true);
	}
	public void PasteRangeWithOptions(RangeBounds bounds, int position, CellKind2 kind, int[] indexes, bool firstOption, bool secondOption, bool thirdOption)
	{
		// Null indexes make the paste do nothing, and neither writer is created.
		if (indexes == null)
		{
			return;
		}
		else
		{
			// Both branches receive the same arguments; this flag only chooses between
			// FormulaFiller and SharedFormulaWriter.
			if (Context().rgl().adcb())
			{
				FormulaFiller filler;
				filler = new FormulaFiller(this);
				filler.FillFormulaBlock(bounds, position, kind, indexes, firstOption, secondOption, thirdOption);
			}
			else
			{
				new SharedFormulaWriter(this).WriteSharedFormulas(bounds, position, kind, indexes, firstOption, secondOption, thirdOption);
			}
		}
	}
	/// <summary>
	/// Assigns the computed value of every record cell again.
	/// </summary>
	public void RefreshCells()
	{
		int blockIndex, count, eventIndex;
		Track track;
		Cell cell;
		for (blockIndex = 0; blockIndex < Cells().Count; blockIndex++)
		{
			track = Cells().BlockAt(blockIndex);
			count = track.Count();

			// Empty tracks are skipped before any of their events are read.
			if (count == 0)
			{
				continue;
			}

			for (eventIndex = 0; eventIndex < count; eventIndex++)
			{
				cell = track.GetEvent(eventIndex);

				// Only record cells are touched, and each has its stored object set to its own
				// computed value.
				if (cell.IsRecord())
				{
					cell.SetObject(cell.ComputedValue());
				}
			}
		}
	}
	/// <summary>
	/// Removes the columns of a range whose cells equal those of an earlier column.
	/// </summary>
	/// <param name="firstColumn">
	/// First column index.
	/// </param>
	/// <param name="firstRow">
	/// First row index.
	/// </param>
	/// <param name="lastColumn">
	/// Last column index.
	/// </param>
	/// <param name="lastRow">
	/// Last row index.
	/// </param>
	public void UpdateMergedRanges(int firstColumn, int firstRow, int lastColumn, int lastRow)
	{
		bool[] removed;
		int column;
		Track track;
		int otherColumn;
		bool equal;
		Track otherTrack;
		int row;
		Cell cell, otherCell;
		ValueKind8 kind;
		int removedCount, index, length, start;
		// lastColumn is clamped to GetOffset(0), and nothing is done when the clamped value is -1.
		if (lastColumn > GetOffset(0))
		{
			lastColumn = GetOffset(0);
		}
		if (lastColumn == -1)
		{
			return;
		}
		// Flags are indexed by column minus firstColumn. A flagged column is skipped both as a
		// base and as a candidate, so each duplicate is matched to the first earlier unflagged
		// column equal to it.
		removed = new bool[lastColumn - firstColumn + 1];
		for (column = firstColumn; column <= lastColumn; column++)
		{
			if (removed[column - firstColumn])
			{
				continue;
			}

			track = GetRowHandle(column);

			for (otherColumn = column + 1; otherColumn <= lastColumn; otherColumn++)
			{
				if (removed[otherColumn - firstColumn])
				{
					continue;
				}

				equal = true;
				otherTrack = GetRowHandle(otherColumn);

				// Two columns that both have no track count as equal without comparing any rows.
				if ((track == null) && (otherTrack == null))
				{
					removed[otherColumn - firstColumn] = true;
					continue;
				}
				for (row = firstRow; row <= lastRow; row++)
				{
					cell = (track == null) ? null : track.FindEventAtOrAfter(row);
					otherCell = (otherTrack == null) ? null : otherTrack.FindEventAtOrAfter(row);

					// A null or Blank cell matches only another null or Blank cell.
					if ((cell == null) || (cell.ValueKind() == ValueKind8.Blank))
					{
						if ((otherCell == null) || (otherCell.ValueKind() == ValueKind8.Blank))
						{
							continue;
						}
						equal = false;
						break;
					}
					// When this cell holds a non-blank value and the other column has no cell, the
					// columns differ.
					if (otherCell == null)
					{
						equal = false;
						break;
					}
					kind = cell.ValueKind();
					// Cells of different kinds always differ. Equal computed values skip the typed
					// comparison below.
					if (kind != otherCell.ValueKind())
					{
						equal = false;
						break;
					}
					if (cell.ComputedValue() == otherCell.ComputedValue())
					{
						continue;
					}
					switch (kind)
					{
					case ValueKind8.Boolean:
						equal = cell.ToBoolean() == otherCell.ToBoolean();
						break;
					case ValueKind8.DateTime:
						equal = cell.DateValue() == otherCell.DateValue();
						break;
					case ValueKind8.Error:
					case ValueKind8.String:
						equal = cell.DisplayText() == otherCell.DisplayText();
						break;
					case ValueKind8.Number:
						equal = cell.ToDouble() == otherCell.ToDouble();
						break;
					// Any kind not listed counts as unequal unless the computed values already
					// matched.
					default:
						equal = false;
						break;
					}
					if (!equal)
					{
						break;
					}
				}

				if (equal)
				{
					removed[otherColumn - firstColumn] = true;
				}
			}
		}
		// Consecutive flagged columns are merged into runs, and each run is deleted with one
		// WriteCells call. removedCount shifts later starts left by the columns already gone; with
		// firstColumn 10 and flags at offsets 1, 2 and 4, the first call deletes columns 11 to 12
		// and the second deletes 10+4-2 = 12.
		removedCount = 0;
		for (index = 0; index < removed.Length; index++)
		{
			if (!removed[index])
			{
				continue;
			}

			length = 1;
			start = index;
			// This loop leaves index on the first unflagged slot after the run, and the outer
			// increment then passes over it, which loses nothing because that slot is unflagged or
			// past the end.
			for (++index; index < removed.Length && removed[index]; index++)
			{
				length++;
			}

			WriteCells(firstColumn + start - removedCount, firstRow, firstColumn + start - removedCount + length - 1, lastRow, ChangeKind.Delete);
			removedCount += length;
		}
	}
	/// <summary>
	/// Sets the text of every text cell again.
	/// </summary>
	public void WriteStringCells()
	{
		int blockIndex, eventIndex;
		Track track;
		Cell cell;
		string text;
		for (blockIndex = 0; blockIndex < Cells().Count; blockIndex++)
		{
			track = Cells().BlockAt(blockIndex);

			for (eventIndex = 0; eventIndex < track.Count(); eventIndex++)
			{
				cell = track.GetEvent(eventIndex);

				// Only cells whose ValueKind2 is Text are rewritten, and null or empty text is
				// skipped.
				if (cell.ValueKind2() != FillMode3.Text)
				{
					continue;
				}

				text = cell.DisplayText();

				if ((text == null) || (text == ""))
				{
					continue;
				}

				cell.SetText(text, true);
			}
		}
	}
	/// <summary>
	/// Gets the record cells whose data refers to the given location.
	/// </summary>
	/// <param name="allSheets">
	/// If true the cells of all sheets are searched, else only the cells of this sheet.
	/// </param>
	/// <param name="column">
	/// Column index.
	/// </param>
	/// <param name="row">
	/// Row index.
	/// </param>
	/// <returns>
	/// The matching cells.
	/// </returns>
	public Cell[] CollectCells(bool allSheets, int column, int row)
	{
		int key;
		Hashtable matched;
		int index;
		CellRecord record;
		CellRange6 range;
		Track track;
		Allocator allocator;
		bool isOwn;
		int blockIndex;
		ArrayList events, found;
		Cell cell;
		int sheetIndex;
		int eventIndex;
		Cell[] result;
		int resultIndex;
		// The key is computed once and passed to every ReadPacket call in both passes.
		key = Context().rgr().klz(Context().rgu(), owner.RowCount(), owner.RowCount());
		matched = new Hashtable();
		// This first pass marks, by index, each record whose data refers to the location. A record
		// with no data is skipped, and a resolved range on a sheet with the owner's RowCount that
		// covers the location is marked directly. Otherwise ReadPacket decides.
		for (index = 0; index < Context().rft().Count; index++)
		{
			record = Context().rft().ouq(index);
			if (record.Data() == null)
			{
				continue;
			}
			range = record.ResolveRange;
			// The bounds are inclusive: FirstColumn 3 with Width 2 covers columns 3 and 4.
			if ((range != null)
				&& (range.SheetData().RowCount() == owner.RowCount())
				&& (range.FirstColumn <= column)
				&& (range.FirstColumn + range.Width() - 1 >= column)
				&& (range.FirstRow <= row)
				&& (range.FirstRow + range.Height() - 1 >= row))
			{
				matched[index] = true;
				continue;
			}
			if (SerializerDispatch.ReadPacket(0, 0, record.Data(), -1, -1, column, row, key, this, false, matched))
			{
				matched[index] = true;
			}
		}
		found = new ArrayList();
		cell = null;
		for (sheetIndex = 0; sheetIndex < Context().Count; sheetIndex++)
		{
			allocator = Context().rgm(sheetIndex).Context();
			// The own sheet is found by reference, and other sheets are searched only when
			// allSheets is true.
			isOwn = (object)allocator == (object)this;

			if (!isOwn && !allSheets)
			{
				continue;
			}
			for (blockIndex = 0; blockIndex < allocator.Cells().Count; blockIndex++)
			{
				track = allocator.Cells().GetBlock(blockIndex);
				events = track.Events();

				for (eventIndex = 0; eventIndex < events.Count; eventIndex++)
				{
					cell = (Cell)events[eventIndex];

					if (!cell.IsRecord())
					{
						continue;
					}
					// Each record cell is checked with its own row and column, its sheet's
					// allocator and the matched table from the first pass.
					if (!SerializerDispatch.ReadPacket(cell.Row(), cell.Column(),
						cell.RawData(), -1, -1, column, row, key,
						allocator, isOwn, matched))
					{
						continue;
					}

					found.Add(cell);
				}
			}
		}
		// The result keeps the order of sheet, then block, then event.
		result = new Cell[found.Count];
		for (resultIndex = 0; resultIndex < found.Count; resultIndex++)
		{
			result[resultIndex] = (Cell)found[resultIndex];
		}
		found.Clear();
		found = null;
		return result;
	}
}
