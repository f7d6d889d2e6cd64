/*
 * Keeps a list of worksheet ranges for each Cell; TryRegister adds a range unless an identical one
 * is already listed, and FindKeys scans every list for cells whose ranges match a sheet position.
 */
using System;
using System.Collections;

internal partial class EntryRegistry
{
	public System.Collections.ArrayList GetEntries(Cell cell)
	{
		// A Hashtable indexer returns null for an unregistered cell.
		return (System.Collections.ArrayList)this.entries[cell];
	}

	public void ClearAll()
	{
		this.entries.Clear();
	}

	public void RemoveKey(Cell cell)
	{
		this.entries.Remove(cell);
	}

	public int TryRegister(Cell cell, Worksheet2 sheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		System.Collections.ArrayList arrayList;
		if (cell != null)
		{
			if (!this.entries.Contains(cell))
			{
				arrayList = new System.Collections.ArrayList();
				this.entries[cell] = arrayList;
			}
			else
			{
				arrayList = (System.Collections.ArrayList)this.entries[cell];
			}
			foreach (RegionFilter current in arrayList)
			{
				// The sheet is compared by reference, so equal bounds on another sheet instance
				// count as a new range.
				if ((object)current.Target == (object)sheet && current.Bounds[0] == firstRow && current.Bounds[1] == firstColumn && current.Bounds[2] == lastRow && current.Bounds[3] == lastColumn)
				{
					return 1;
				}
			}
			RegionFilter value = new RegionFilter(sheet, firstRow, firstColumn, lastRow, lastColumn);
			arrayList.Add(value);
			// A null cell also returns 0 (below), so 0 does not prove a range was stored.
			return 0;
		}
		return 0;
	}

	public System.Collections.ArrayList FindKeys(Worksheet2 sheet, int row, int column)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		System.Collections.IDictionaryEnumerator dictionaryEnumerator = this.entries.GetEnumerator();
		while (dictionaryEnumerator.MoveNext())
		{
			foreach (RegionFilter current in (System.Collections.ArrayList)dictionaryEnumerator.Value)
			{
				if (current.Contains(sheet, row, column))
				{
					// A cell is added once per matching range, so two matches list it twice.
					arrayList.Add(dictionaryEnumerator.Key);
				}
			}
		}
		return arrayList;
	}

	private System.Collections.Hashtable entries = new System.Collections.Hashtable(16);
}
