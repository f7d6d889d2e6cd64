/*
 * Keeps an ordered list of ColumnRange entries, each keyed by its start and spanning end through
 * extent. AddRange updates an entry with the same start whose span covers the new end, or else
 * appends one. ShiftRanges moves or drops entries after starts are inserted or deleted.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class RangeCollection2 : CollectionBase
{
	public ColumnRange this[int index]
	{
		get
		{
			return (ColumnRange)InnerList[index];
		}
	}

	public ColumnRange GetRangeByReference(string reference)
	{
		int first;
		int second;
		FormatDetector.ParseCellAddress(reference, out first, out second);
		int c = 0;
		while (c < InnerList.Count)
		{
			ColumnRange range = this[c];
			// An entry matches when its start equals the second parsed value and the first parsed
			// value lies in end..extent inclusive; the first match in list order wins.
			if (range.GetExtent() < first || range.GetStart() != second || range.GetEnd() > first)
			{
				c++;
				continue;
			}
			return range;
		}
		return null;
	}

	public int AddRange(int end, int extent, int start)
	{
		// The cap is checked before matching, so even an update to an existing entry throws once
		// 1024 entries are held.
		if (InnerList.Count >= 1024)
		{
			throw new CriteriaException(StatusCode.ajdk, RecordTableEnumerator.b("", 15));
		}
		ColumnRange range = null;
		int i = 0;
		while (i < InnerList.Count)
		{
			range = this[i];
			if (range.GetExtent() >= end && range.GetEnd() <= end && range.GetStart() == start)
			{
				range.SetEnd(end);
				range.SetExtent(extent);
				return i;
			}
			i++;
		}
		range = new ColumnRange(start);
		range.SetEnd(end);
		range.SetExtent(extent);
		base.InnerList.Add(range);
		return base.InnerList.Count - 1;
	}

	/// <summary>
	/// Adds with no cap or merge check, so CopyFrom keeps source entries one for one as new
	/// objects.
	/// </summary>
	internal void AppendRange(int end, int extent, int start)
	{
		ColumnRange range = new ColumnRange(start);
		range.SetEnd(end);
		range.SetExtent(extent);
		base.InnerList.Add(range);
	}

	public int AddFullSpan(int start)
	{
		return this.AddRange(0, 1048575, start);
	}

	/// <summary>
	/// The first argument plays no part in the result.
	/// </summary>
	public int AddFullSpanIndexed(int unused, int start)
	{
		return this.AddRange(0, 1048575, start);
	}

	public int AddFromReference(string reference)
	{
		int num;
		int num2;
		FormatDetector.ParseCellAddress(reference, out num, out num2);
		return this.AddRange(0, 65535, num2);
	}

	internal void CopyFrom(RangeCollection2 source)
	{
		for (int i = 0; i < source.InnerList.Count; i++)
		{
			ColumnRange range = source[i];
			this.AppendRange(range.GetEnd(), range.GetExtent(), range.GetStart());
		}
	}

	public void RemoveRangeAt(int index)
	{
		ColumnRange range = (ColumnRange)InnerList[index];
		this.RemoveAt(index);
	}

	internal void ShiftRanges(int index, int delta)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			ColumnRange range = (ColumnRange)InnerList[i];
			if (range.GetStart() < index)
			{
				continue;
			}
			if (delta >= 0)
			{
				range.SetStart(range.GetStart() + delta);
			}
			else if (index - delta > range.GetStart())
			{
				// For a negative delta, starts in index..index-delta-1 are dropped, and i-- stops
				// the next entry being skipped; with index 5 and delta -2, start 6 is dropped and
				// start 9 becomes 7.
				InnerList.RemoveAt(i--);
			}
			else
			{
				int num = range.GetStart() + delta;
				if (num < index)
				{
					num = index;
				}
				range.SetStart(num);
			}
		}
	}
}
