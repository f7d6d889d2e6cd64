/*
 * Keeps a list of ColumnInfo2 entries that callers find by a parsed reference string or by numeric
 * bounds, reuse or append, copy, and shift or drop by position. References are split into two
 * integers by DateConverter.anfe, and each search is a linear scan that returns the first match.
 * The three FindOrAdd helpers all go through FindOrAddRange, which enforces the 1024-entry cap,
 * while AppendRange and CopyFrom add entries without it.
 */
using System;
using System.Collections;

internal class ColumnInfoCollection : CollectionBase
{
	internal ColumnInfoCollection()
	{
	}

	public ColumnInfo2 this[int index]
	{
		get
		{
			return (ColumnInfo2)base.InnerList[index];
		}
	}

	/// <summary>
	/// Returns the first entry whose gjx equals the second parsed value and whose gjv..gjw span
	/// includes the first, so a first value of 7 matches an entry with gjv 5 and gjw 9; returns
	/// null if none match.
	/// </summary>
	public ColumnInfo2 this[string reference]
	{
		get
		{
			int first;
			int second;
			DateConverter.anfe(reference, out first, out second);
			for (int i = 0; i < base.InnerList.Count; i++)
			{
				ColumnInfo2 info = this[i];
				if (info.gjx() != second)
				{
					continue;
				}
				if (info.gjv() > first)
				{
					continue;
				}
				if (info.gjw() < first)
				{
					continue;
				}
				return info;
			}
			return null;
		}
	}

	public int FindOrAddRange(int start, int end, int key)
	{
		// The cap is checked before searching, so once 1024 entries exist even a call that would
		// match an existing entry throws.
		if (base.InnerList.Count >= 1024)
		{
			throw new FormulaException3(ErrorCode.TooManyItems, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("|m76j7>634>g)849f<<84$&", 17));
		}
		for (int i = 0; i < base.InnerList.Count; i++)
		{
			ColumnInfo2 info = this[i];
			if (info.gjx() != key)
			{
				continue;
			}
			if (info.gjv() > start)
			{
				continue;
			}
			if (info.gjw() < start)
			{
				continue;
			}
			info.gjw(start);
			info.gjx(end);
			return i;
		}
		ColumnInfo2 added = new ColumnInfo2(key);
		added.gjw(start);
		added.gjx(end);
		base.InnerList.Add(added);
		return base.InnerList.Count - 1;
	}

	internal void AppendRange(int start, int end, int key)
	{
		ColumnInfo2 info = new ColumnInfo2(key);
		info.gjw(start);
		info.gjx(end);
		base.InnerList.Add(info);
	}

	public int FindOrAddFullWidth(int key)
	{
		return FindOrAddRange(0, 1048575, key);
	}

	public int FindOrAddFullSpan(int unused, int key)
	{
		return FindOrAddRange(0, 1048575, key);
	}

	public int FindOrAddByReference(string reference)
	{
		int first;
		int second;
		DateConverter.anfe(reference, out first, out second);
		return FindOrAddRange(0, 65535, second);
	}

	internal void CopyFrom(ColumnInfoCollection source)
	{
		for (int i = 0; i < source.InnerList.Count; i++)
		{
			ColumnInfo2 info = source[i];
			AppendRange(info.gjv(), info.gjw(), info.gjx());
		}
	}

	public void RemoveEntry(int index)
	{
		_ = (ColumnInfo2)base.InnerList[index];
		RemoveAt(index);
	}

	internal void ShiftRanges(int position, int offset)
	{
		for (int i = 0; i < base.InnerList.Count; i++)
		{
			ColumnInfo2 info = (ColumnInfo2)base.InnerList[i];
			if (info.gjx() < position)
			{
				continue;
			}
			// Entries with gjx below position are left alone; with position 5 and offset -3, an
			// entry with gjx 10 gets gjv 7, and one with gjx 6 (below 5 + 3) is removed.
			if (offset >= 0)
			{
				info.gjv(info.gjx() + offset);
			}
			else if (position - offset <= info.gjx())
			{
				int value = info.gjx() + offset;
				if (value < position)
				{
					value = position;
				}
				info.gjv(value);
			}
			else
			{
				// Decrementing i makes the loop revisit this index, which the next entry slides
				// into after the removal.
				base.InnerList.RemoveAt(i--);
			}
		}
	}
}
