/*
 * Per-sheet row and column state: flag bits, outline level, a style index, cell and track
 * collections, and formats and drawing items. PopulateFromRecords pushes a shape and options into
 * every cell, track and track item, and reuses results through an old-to-new index table. The copy
 * and move methods carry a range across the cell, track, format and drawing collections and the
 * document's lists. ResizeRows clears selection along a contiguous run starting at an anchor. The
 * copy, move and CopyFrom methods all call Workbook.rdq().acyi() before touching any state.
 */
using System;
using System.Collections;

internal partial class SheetDataWriter : IEnumerable
{
	/// <summary>
	/// A negative baseIndex means none is set, so the caller's default is used; baseIndex -1 with
	/// default 15 returns 15.
	/// </summary>
	internal int ResolveBaseIndex(short defaultIndex)
	{
		if (baseIndex < 0)
		{
			return defaultIndex;
		}
		return baseIndex;
	}

	/// <summary>
	/// Raw bit field behind IsVisible (bit 0) and IsProtected (bit 1); setting it replaces all bits
	/// at once.
	/// </summary>
	internal byte Flags
	{
		get { return flags; }
		set { flags = value; }
	}

	public bool IsVisible
	{
		// Bit 0 set means hidden, so visibility is its inverse; masking with 254 clears only bit 0
		// and leaves the protection bit alone.
		get { return (flags & 1) == 0; }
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

	internal bool IsProtected
	{
		// Masking with 253 clears only bit 1 and leaves the visibility bit as it was.
		get { return (flags & 2) != 0; }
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

	public RecordTable3 Cells
	{
		get { return cells; }
	}

	/// <summary>
	/// Shares lastLevel with GetOutlineLevel, and CopyFrom copies it.
	/// </summary>
	internal byte OutlineLevel
	{
		get { return lastLevel; }
		set { lastLevel = value; }
	}

	/// <summary>
	/// Reads and writes cachedHeight, the same field GetStyleIndex returns.
	/// </summary>
	internal byte StyleIndex
	{
		get { return cachedHeight; }
		set { cachedHeight = value; }
	}

	public void SetCell(int index, SheetShape shape, FeatureFlags options)
	{
		Cells[index].vlr(shape, options);
	}

	public void SetRowData(int row, SheetShape shape, FeatureFlags options)
	{
		// The row is validated before the store is asked for it, so an invalid row never reaches
		// ttd.
		SpreadsheetUtilities.ValidateRowIndex(row);
		GetCellStore().ttd(row, false, true).Apply(shape, options);
	}

	public void PopulateFromRecords(SheetShape shape, FeatureFlags options)
	{
		Cell defaultCell = null;
		// If a default cell exists, cells is indexed for every position up to its vlp() value; the
		// values read are discarded, so only the indexer's effect on access matters. Otherwise a
		// new cell at 0 becomes the default.
		if (cells.aogb != null)
		{
			defaultCell = cells.aogb;
			int lastIndex = cells.aogb.vlp();
			if (cells.Count != 0)
			{
				for (int index = 0; index <= lastIndex; index++)
				{
					Cell ensured = cells[index];
				}
			}
		}
		else
		{
			Cell created = new Cell(0, document, cells.aogf());
			cells.aogb = created;
			defaultCell = created;
		}

		// With IsEnabled, one index is computed from the whole shape and stamped on the default
		// cell, every cell, every track and every track item, and formula items also store their
		// display text as a string. The method then returns without building the remap.
		if (options.IsEnabled)
		{
			int styleIndex = Workbook.rde(shape);
			defaultCell.vlr(styleIndex);
			for (int index = 0; index < cells.Count; index++)
			{
				cells.aogh(index).vlr(styleIndex);
			}
			for (int blockIndex = 0; blockIndex < cellBlocks.Count; blockIndex++)
			{
				Track track = cellBlocks.tte(blockIndex);
				track.ItemIndex = styleIndex;
				ArrayList items = track.Items;
				for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
				{
					Cell3 item = (Cell3)items[itemIndex];
					item.SetXfIndex(styleIndex);
					if (item.IsFormula2)
					{
						item.SetStringValue(item.GetDisplayText());
					}
				}
			}
			return;
		}

		// remap maps each old index to its new one, so shape merging and rde run once per distinct
		// old index. For cells with old indexes 20, 20 and 31, the work runs twice and the second
		// 20 reuses the stored result.
		Hashtable remap = new Hashtable();
		SheetShape defaultShape = defaultCell.vlq();
		TextHelper.ayjn(shape, defaultShape, options);
		int oldIndex = defaultCell.vlw();
		defaultCell.vlr(Workbook.rde(defaultShape));
		// The default cell's old index is registered first, so any cell that shares it takes the
		// lookup branch below.
		remap.Add(oldIndex, defaultCell.vlw());

		for (int index = 0; index < cells.Count; index++)
		{
			Cell cell = cells.aogh(index);
			// A Hashtable indexer returns null for a missing key, which marks an index not yet
			// converted.
			if (remap[cell.vlw()] == null)
			{
				SheetShape cellShape = cell.vlq();
				TextHelper.ayjn(shape, cellShape, options);
				oldIndex = cell.vlw();
				cell.vlr(Workbook.rde(cellShape));
				remap.Add(oldIndex, cell.vlw());
			}
			else
			{
				cell.vlr((int)remap[cell.vlw()]);
			}
		}

		for (int blockIndex = 0; blockIndex < cellBlocks.Count; blockIndex++)
		{
			Track track = cellBlocks.tte(blockIndex);
			// A track with a target is keyed by its own ItemIndex; a track without one is checked
			// against key 15.
			if (track.HasTarget)
			{
				if (remap[track.ItemIndex] == null)
				{
					SheetShape target = track.BuildTarget();
					TextHelper.ayjn(shape, target, options);
					oldIndex = track.ItemIndex;
					track.ItemIndex = Workbook.rde(target);
					remap.Add(oldIndex, track.ItemIndex);
				}
				else
				{
					track.ItemIndex = (int)remap[track.ItemIndex];
				}
			}
			else if (remap[15] == null)
			{
				SheetShape target = track.BuildTarget();
				TextHelper.ayjn(shape, target, options);
				oldIndex = 15;
				track.ItemIndex = Workbook.rde(target);
				remap.Add(oldIndex, track.ItemIndex);
			}
			else
			{
				track.ItemIndex = (int)remap[track.ItemIndex];
			}

			// Formula items first get shared-formula handling through GetShared().alsg, and then
			// their style index goes through the same remap as the cells.
			for (int itemIndex = 0; itemIndex < track.Count(); itemIndex++)
			{
				Cell3 item = track.GetItem(itemIndex);
				if (item.IsFormula2)
				{
					item.GetShared().alsg(item, shape, options);
				}
				if (remap[item.StyleIndex] == null)
				{
					SheetShape node = item.NewNode();
					TextHelper.ayjn(shape, node, options);
					oldIndex = item.StyleIndex();
					item.SetXfIndex(Workbook.rde(node));
					remap.Add(oldIndex, item.StyleIndex);
				}
				else
				{
					item.SetXfIndex((int)remap[item.StyleIndex]);
				}
			}
		}
	}

	public void CopyRange(SheetDataWriter source, int sourceIndex, int targetIndex)
	{
		// Copies one column.
		CopyRangeCore(source, sourceIndex, targetIndex, 1);
	}

	public void CopyRangeCore(SheetDataWriter source, int sourceIndex, int targetIndex, int count)
	{
		Workbook.rdq().acyi();
		SpreadsheetUtilities.ValidateColumnIndex(sourceIndex);
		SpreadsheetUtilities.ValidateColumnIndex(targetIndex);
		if ((object)source == (object)this && sourceIndex == targetIndex)
		{
			return;
		}

		// The break assumes source cells are in ascending vlp() order. Each target position keeps
		// its offset: with source 5 and target 10, the cell at 7 lands at 12.
		for (int index = 0; index < source.cells.Count; index++)
		{
			Cell sourceCell = source.cells.aogh(index);
			if (sourceCell.vlp() < sourceIndex)
			{
				continue;
			}
			if (sourceCell.vlp() >= sourceIndex + count)
			{
				break;
			}
			Cell targetCell = cells[targetIndex + sourceCell.vlp() - sourceIndex];
			targetCell.vlt(sourceCell);
		}

		cellBlocks.ttd(source.cellBlocks, sourceIndex, targetIndex, count);
		formatWriter.kbf(source.formatWriter, sourceIndex, targetIndex, count);
		drawingItems.CloneRanges(source.drawingItems, sourceIndex, targetIndex, count);
		// The document's lists are copied only when the source list is non-empty.
		if (source.document.jva().Count != 0)
		{
			document.jva().aydj(source.document.jva(), sourceIndex, targetIndex, count, (CopyOptions)null);
		}
		if (source.document.juv().Count != 0)
		{
			document.juv().tpb(source.document.juv(), sourceIndex, targetIndex, count);
		}
	}

	public void MoveRange(SheetDataWriter source, int sourceRow, int targetRow)
	{
		MoveRangeCore(source, sourceRow, targetRow, 1);
	}

	public void MoveRangeCore(SheetDataWriter source, int sourceRow, int targetRow, int count)
	{
		Workbook.rdq().acyi();
		// Both rows must lie in 0 to 1048575; count is not range-checked here.
		if (sourceRow < 0 || sourceRow > 1048575 || targetRow < 0 || targetRow > 1048575)
		{
			throw new ArgumentException();
		}
		if ((object)source == (object)this && sourceRow == targetRow)
		{
			return;
		}

		cellBlocks.tth(source.GetCellStore(), sourceRow, targetRow, count);
		formatWriter.kbh(source.formatWriter, sourceRow, targetRow, count);
		// itemCount is taken before the loop, so copies appended when source is this are not
		// visited again.
		int itemCount = source.drawingItems.Count;
		for (int index = 0; index < itemCount; index++)
		{
			CellData2 item = source.drawingItems[index];
			CellRange7 bounds = item.GetRange();
			if (bounds.StartRow < sourceRow || bounds.StartColumn >= sourceRow + count)
			{
				continue;
			}
			// The copy keeps its offset from sourceRow and the StartColumn-to-StartRow distance.
			// StartRow 8, StartColumn 10, sourceRow 5 and targetRow 20 give StartRow 23 and
			// StartColumn 25; the end fields are unchanged, and the original stays in the source.
			CellRange7 moved = default(CellRange7);
			int offset = bounds.StartRow - sourceRow;
			int span = bounds.StartColumn - bounds.StartRow;
			moved.StartRow = targetRow + offset;
			moved.StartColumn = moved.StartRow + span;
			moved.EndRow = bounds.EndRow;
			moved.EndColumn = bounds.EndColumn;
			CellData2 copy = new CellData2(drawingItems, moved);
			copy.CopySettingsFrom(item);
			drawingItems.AppendRange(copy);
		}

		if (source.document.jvs().Count != 0)
		{
			document.jvs().amlm(source.document.jvs(), sourceRow, targetRow, count);
		}
		if (source.document.jva().Count != 0)
		{
			document.jva().aydh(source.document.jva(), sourceRow, targetRow, count, (CopyOptions)null);
		}
		// juw is null-checked before its Count is read; its contents are copied into this
		// document's juv list.
		if (source.document.juw() != null && source.document.juw().Count != 0)
		{
			document.juv().tow(source.document.juw(), sourceRow, targetRow, count);
		}
	}

	internal void CopyFrom(SheetDataWriter source, CopyOptions options)
	{
		Workbook.rdq().acyi();
		lastLevel = source.lastLevel;
		cachedHeight = source.cachedHeight;
		adze = source.adze;
		flags = source.flags;

		// Capacity is at least 32: a source with 10 tracks gives 32, one with 50 gives 50.
		int capacity = source.GetCellStore().Count > 32 ? source.GetCellStore().Count : 32;
		cellBlocks = new RowCollection2(this, adze, capacity);

		if (options != null)
		{
			// Styles count as shared when zpd is set, the workbooks are the same object, or
			// rfn().vgn reports a match. The result is written to options.zph before the
			// collection copies that receive options; null options skips this step.
			bool sharesStyles = false;
			if (options.zpd)
			{
				sharesStyles = true;
			}
			else if ((object)Workbook == (object)source.Workbook)
			{
				sharesStyles = true;
			}
			else if (Workbook.rfn().vgn(source.Workbook.rfn()))
			{
				sharesStyles = true;
			}
			options.zph = sharesStyles;
		}

		cellBlocks.ttd(source.cellBlocks, options);
		cells.aoge(source.cells, options);
		if (source.drawingItems.Count > 0)
		{
			drawingItems.CopyFrom(source.drawingItems);
		}
		if (source.fontTable.Count > 0)
		{
			fontTable.orq(source.fontTable);
		}
		hasFrozenPanes = source.hasFrozenPanes;
		hasAutoFilter = source.hasAutoFilter;
		if (source.formatWriter.Count > 0)
		{
			formatWriter.kbf(source.formatWriter);
		}
		autoFilter.tww(source.autoFilter, options);
		// Each listener is rebuilt with the same bounds and bound to this, then takes its settings
		// through Assign; this method does not store the new range anywhere.
		for (int index = 0; index < source.listeners.Count; index++)
		{
			CellRange2 original = source.listeners[index];
			CellRange2 copy = new CellRange2(original.FirstRow, original.FirstColumn, original.RowCount, original.ColumnCount, this);
			copy.Assign(original);
		}
		if (source.filters.Count > 0)
		{
			filters.ajly(source.filters);
		}
	}

	public int GetRowHeight(int row)
	{
		Track track = cellBlocks.ttd(row, true, false);
		// A row with no track reports height 0.
		if (track == null)
		{
			return 0;
		}
		return track.Pitch();
	}

	public int GetCellWidth(int column)
	{
		int position = cells.aogm(column);
		// aogm returns -1 for a column with no entry, which reports width 0.
		if (position == -1)
		{
			return 0;
		}
		Cell cell = cells.aogh(position);
		return cell.vlu();
	}

	public int GetOutlineLevel()
	{
		return lastLevel;
	}

	public int GetStyleIndex()
	{
		return cachedHeight;
	}

	/// <summary>
	/// Starting at the anchor itself, selection is cleared forward and then backward while the
	/// indexes stay consecutive and each pitch or width is at least the anchor's. For an anchor row
	/// at 10 with pitch 15, next to row 11 at 20 and row 12 at 10, rows 10 and 11 are cleared and
	/// the walk stops at 12.
	/// </summary>
	public void ResizeRows(bool isRow, int index)
	{
		int position = -1;
		if (isRow)
		{
			if (!cellBlocks.ttd(index, out position))
			{
				return;
			}
			Track anchor = cellBlocks.tte(position);
			// A zero pitch on the anchor leaves everything unchanged.
			if (anchor.Pitch() == 0)
			{
				return;
			}
			for (int next = position; next < cellBlocks.Count; next++)
			{
				Track track = cellBlocks.tte(next);
				if (track.channel != index + next - position || anchor.Pitch() > track.Pitch())
				{
					break;
				}
				track.IsSelected(false);
			}
			for (int previous = position - 1; previous >= 0; previous--)
			{
				Track track = cellBlocks.tte(previous);
				if (track.channel != index - (position - previous) || anchor.Pitch() > track.Pitch())
				{
					return;
				}
				track.IsSelected(false);
			}
			return;
		}

		// Columns use the same walk with vlp() as the position, vlu() as the width and vls(false)
		// to clear.
		position = cells.aogm(index);
		if (position == -1)
		{
			return;
		}
		Cell anchorCell = cells.aogh(position);
		if (anchorCell.vlu() == 0)
		{
			return;
		}
		for (int next = position; next < cells.Count; next++)
		{
			Cell cell = cells.aogh(next);
			if (cell.vlp() != anchorCell.vlp() + next - position || anchorCell.vlu() > cell.vlu())
			{
				break;
			}
			cell.vls(false);
		}
		for (int previous = position - 1; previous >= 0; previous--)
		{
			Cell cell = cells.aogh(previous);
			if (cell.vlp() != anchorCell.vlp() - (position - previous) || anchorCell.vlu() > cell.vlu())
			{
				return;
			}
			cell.vls(false);
		}
	}
}
