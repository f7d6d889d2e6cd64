/*
 * Keeps a list of SelectionRegions entries, and each member acts on the entry whose DataFlags
 * equals Kind, a byte read from the sheet context. ExportRecords and Text read the first match,
 * ApplyStyle adds a range to every match, and ParseAndAdd swaps the first match for a new entry at
 * a parsed cell. Every item must be a SelectionRegions or the casts throw.
 */
using System.Collections;

internal class CellRecordList2 : ArrayList
{
	public CellRecordList2(SheetContext context)
	{
		this.context = context;
	}

	internal byte Kind
	{
		get
		{
			// Falls back to 3 when context.jsm() is null, and the setter then does nothing.
			return (context.jsm() != null) ? context.jsl().kav() : ((byte)3);
		}
		set
		{
			if (context.jsm() != null)
			{
				context.jsl().kas(value);
			}
		}
	}

	public ArrayList ExportRecords
	{
		get
		{
			byte kind = Kind;
			for (int i = 0; i < Count; i++)
			{
				SelectionRegions regions = (SelectionRegions)this[i];
				if (regions.DataFlags == kind)
				{
					return regions.Ranges;
				}
			}
			return null;
		}
	}

	internal void ApplyStyle(int firstRow, int firstColumn, int lastRow, int lastColumn, bool flag)
	{
		byte kind = Kind;
		for (int i = 0; i < Count; i++)
		{
			SelectionRegions regions = (SelectionRegions)this[i];
			if (regions.DataFlags == kind)
			{
				regions.AddRange(firstRow, firstColumn, lastRow, lastColumn, flag);
			}
		}
	}

	internal string Text
	{
		get
		{
			byte kind = Kind;
			for (int i = 0; i < Count; i++)
			{
				SelectionRegions regions = (SelectionRegions)this[i];
				if (regions.DataFlags == kind)
				{
					return DateConverter.asia(regions.FirstRow, regions.FirstColumn);
				}
			}
			// An empty string means no entry matched the current kind.
			return "";
		}
	}

	internal void ParseAndAdd(string text)
	{
		int row;
		int column;
		DateConverter.asia(text, out row, out column);
		int kind = Kind;
		SelectionRegions regions;
		// An empty list gets a first entry; a non-empty list with no matching entry gets nothing
		// added.
		if (Count == 0)
		{
			regions = new SelectionRegions(kind);
			regions.SetActiveCell(row, column);
			Add(regions);
			return;
		}
		for (int i = 0; i < Count; i++)
		{
			regions = (SelectionRegions)this[i];
			if (regions.DataFlags == kind)
			{
				regions = new SelectionRegions(kind);
				regions.SetActiveCell(row, column);
				this[i] = regions;
				return;
			}
		}
	}

	private SheetContext context;
}
