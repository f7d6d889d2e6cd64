/*
 * Holds SheetBuilder items, each created with this collection as owner, alongside a shared
 * worksheet and scanner, and reports whether any builder's records need recalculation or are
 * formulas.
 */
using System;
using System.Collections;

internal class EntryCollection8 : CollectionBase
{
	internal Worksheet2 worksheet;

	internal CellRangeScanner scanner;

	internal EntryCollection8(CellRangeScanner rangeScanner, Worksheet2 sheet)
	{
		scanner = rangeScanner;
		worksheet = sheet;
	}

	internal int AddWithFlag()
	{
		InnerList.Add(new SheetBuilder(this, false));
		// This is the new item's zero-based index: with two items already present, Count becomes 3
		// and 2 is returned.
		return Count - 1;
	}

	public int AddItem()
	{
		InnerList.Add(new SheetBuilder(this));
		return Count - 1;
	}

	public SheetBuilder this[int index]
	{
		get
		{
			return (SheetBuilder)InnerList[index];
		}
	}

	internal bool ContainsActiveEntry()
	{
		// Returns at the first matching record, so false means no builder's records matched,
		// including when the list is empty.
		for (int i = 0; i < Count; i++)
		{
			RecordTable serializer = this[i].Serializer;
			foreach (FormulaCell3 item in serializer.Records)
			{
				if (item.RequiresRecalc())
				{
					return true;
				}
			}
		}
		return false;
	}

	internal bool ContainsRequiredEntry()
	{
		for (int i = 0; i < Count; i++)
		{
			RecordTable serializer = this[i].Serializer;
			foreach (FormulaCell3 item in serializer.Records)
			{
				if (item.ValueType == RecordKind.Formula)
				{
					return true;
				}
			}
		}
		return false;
	}
}
