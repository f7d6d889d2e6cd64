/*
 * Keeps a list of ChartTheme entries for one SheetContext, and each entry holds a collection of
 * RangeImage ranges. AddNew first strips ranges that contain the incoming range from existing
 * themes, then appends the new theme; Add appends without that step. Themes whose range collection
 * ends up empty are dropped, and column or row adjustments drop themes whose adjustment returns
 * zero. Rebuild and Normalize rewrite the stored table data of every theme and of each of its
 * ranges.
 */
using System.Collections;

internal class RuleCollection : CollectionBase
{
	private SheetContext context;

	public ChartTheme this[int index]
	{
		get
		{
			return (ChartTheme)InnerList[index];
		}
	}

	internal RuleCollection(SheetContext owner)
	{
		context = owner;
	}

	internal SheetContext Owner
	{
		get
		{
			return context;
		}
	}

	public int AddNew(Definition definition, string name, bool flag, CellRange7 range)
	{
		// Filtering runs before the new theme exists, so only earlier themes lose ranges that
		// contain the new range.
		Filter(range);
		ChartTheme theme = new ChartTheme(this, definition, name, flag, range);
		InnerList.Add(theme);
		// The new theme is always appended last, so its index is Count - 1.
		return Count - 1;
	}

	internal int Add(ChartTheme theme)
	{
		InnerList.Add(theme);
		return Count - 1;
	}

	internal void RemoveEmpty()
	{
		// Themes are collected first and removed afterwards, because removing from InnerList while
		// enumerating this collection would invalidate the enumerator.
		ArrayList arrayList = new ArrayList();
		foreach (ChartTheme theme in this)
		{
			CellRangeCollection2 ranges = theme.GetRanges();
			if (ranges.Count == 0)
			{
				arrayList.Add(theme);
			}
		}
		foreach (object item in arrayList)
		{
			InnerList.Remove(item);
		}
	}

	public void Filter(CellRange7 range)
	{
		ArrayList arrayList = new ArrayList();
		foreach (ChartTheme theme in this)
		{
			CellRangeCollection2 ranges = theme.GetRanges();
			ArrayList covered = new ArrayList();
			foreach (RangeImage image in ranges)
			{
				if (image.Contains(range))
				{
					covered.Add(image);
				}
			}
			// Covered ranges are removed after the scan for the same reason: the range collection
			// can't change while it is enumerated.
			foreach (object item in covered)
			{
				ranges.RemoveCell(item);
			}
			if (ranges.Count == 0)
			{
				arrayList.Add(theme);
			}
		}
		foreach (object item in arrayList)
		{
			InnerList.Remove(item);
		}
	}

	/// <summary>
	/// Unlike Filter, a theme is dropped whole as soon as any one of its ranges contains the range,
	/// and its other ranges go with it.
	/// </summary>
	public void FilterAndRemove(CellRange7 range)
	{
		ArrayList arrayList = new ArrayList();
		foreach (ChartTheme theme in this)
		{
			CellRangeCollection2 ranges = theme.GetRanges();
			foreach (RangeImage image in ranges)
			{
				if (image.Contains(range))
				{
					arrayList.Add(theme);
					break;
				}
			}
		}
		foreach (object item in arrayList)
		{
			InnerList.Remove(item);
		}
	}

	internal void Rebuild()
	{
		for (int i = 0; i < Count; i = checked(i + 1))
		{
			ChartTheme theme = this[i];
			CellRecordTable themeTable = theme.GetTable();
			if (themeTable != null && themeTable.Data != null)
			{
				// Null tables and null data are skipped; every other block is rewritten in place
				// with the same fixed arguments.
				themeTable.Data = RecordCodec.WriteSizedBlock(themeTable.Data, -1, 0, 0, false);
			}
			foreach (RangeImage image in theme.GetRanges())
			{
				CellRecordTable table = image.GetTable();
				if (table != null && table.Data != null)
				{
					table.Data = RecordCodec.WriteSizedBlock(table.Data, -1, 0, 0, false);
				}
			}
		}
	}

	internal void Normalize()
	{
		for (int i = 0; i < Count; i = checked(i + 1))
		{
			ChartTheme theme = this[i];
			CellRecordTable themeTable = theme.GetTable();
			if (themeTable != null && themeTable.Data != null)
			{
				themeTable.Data = TableEncoder.Transform(themeTable.Data, -1);
			}
			foreach (RangeImage image in theme.GetRanges())
			{
				CellRecordTable table = image.GetTable();
				if (table != null && table.Data != null)
				{
					table.Data = TableEncoder.Transform(table.Data, -1);
				}
			}
		}
	}

	internal void RemoveMatching(SheetDataWriter writer, int index, int count, bool flag)
	{
		for (int num = 0; num < InnerList.Count; num = checked(num + 1))
		{
			if (this[num].AdjustColumns(writer, index, count, flag) == 0)
			{
				InnerList.Remove(this[num]);
				// Stepping back keeps the next item from being skipped: after removing index 2,
				// the old index 3 moves to 2, num goes to 1 and then back to 2.
				num = checked(num - 1);
			}
		}
	}

	internal void RemoveByRule(SheetDataWriter writer, int index, int count, bool flag)
	{
		for (int num = 0; num < InnerList.Count; num = checked(num + 1))
		{
			if (this[num].AdjustRows(writer, index, count, flag) == 0)
			{
				InnerList.Remove(this[num]);
				num = checked(num - 1);
			}
		}
	}

	internal void Validate(SheetDataWriter writer, int index, int count)
	{
	}

	internal void Verify(SheetDataWriter writer, int index, int count)
	{
	}

	internal void Check(SheetDataWriter writer, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
	}

	internal void CloneInto(RuleCollection source, CopyOptions options)
	{
		for (int i = 0; i < source.Count; i = checked(i + 1))
		{
			ChartTheme sourceTheme = source[i];
			// Each copy is appended before its contents are filled, so copies keep the source
			// order.
			ChartTheme theme = new ChartTheme(this);
			Add(theme);
			theme.CopyFrom(sourceTheme, options);
		}
	}
}
