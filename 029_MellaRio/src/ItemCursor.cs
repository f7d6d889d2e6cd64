/*
 * Ties a cell key to an entry of the workbook's differential formats list through Position, where
 * -1 means none. A pending item, when set, overrides the stored entry in both ResolveItem, which
 * returns a fresh copy, and CurrentItem, which returns the live object or null. The workbook is
 * looked up through the cell list's owner on every access.
 */
using System;

internal class ItemCursor
{
	internal ItemCursor(CellList2 cells, CellKey key)
	{
		this.cells = cells;
		this.key = key;
	}

	internal void CopyFrom(ItemCursor other)
	{
		index = other.index;
		key = other.key;
		// Position indexes one workbook's list, so copying from another workbook re-adds the
		// resolved format here; the other's pending item carries over only as content.
		if (other.Position == -1 || ReferenceEquals(Workbook, other.Workbook))
		{
			Position = other.Position;
			return;
		}
		Position = Workbook.DifferentialFormats().IndexOfOrAdd(other.ResolveItem());
	}

	private Workbook2 Workbook
	{
		get
		{
			return cells.Owner.ahqi().aqvz();
		}
	}

	public int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	public CellKey Owner
	{
		get
		{
			return key;
		}
	}

	public CellFormat7 ResolveItem()
	{
		CellFormat7 item = new CellFormat7(Workbook);
		if (pendingItem != null)
		{
			item.CopyFrom(pendingItem);
			return item;
		}
		if (Position == -1)
		{
			return item;
		}
		CellFormat7 stored = Workbook.DifferentialFormats()[Position];
		item.CopyFrom(stored);
		return item;
	}

	public void SelectItem(CellFormat7 item)
	{
		Position = Workbook.DifferentialFormats().IndexOfOrAdd(item);
	}

	internal CellFormat7 CurrentItem()
	{
		if (pendingItem != null)
		{
			return pendingItem;
		}
		// Returns null for an out-of-range Position, whereas ResolveItem indexes the list without
		// this check.
		if (Position == -1 || Position >= Workbook.DifferentialFormats().Count)
		{
			return null;
		}
		return Workbook.DifferentialFormats()[Position];
	}

	internal void PendingItem(CellFormat7 item)
	{
		pendingItem = item;
	}

	private CellList2 cells;

	private int index = 1;

	private CellKey key;

	internal int Position = -1;

	private CellFormat7 pendingItem;
}
