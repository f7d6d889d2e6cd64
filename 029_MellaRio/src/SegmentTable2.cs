/*
 * Builds an integer lookup indexed by code from a worksheet's entries, using fallbacks when no
 * entry applies: 15 below a threshold, or a default at or above it. Limits are set once from the
 * workbook's pending state.
 */
using System;

internal class SegmentTable2
{
	private int[] values;
	private int threshold = 16384;
	private int defaultValue = 15;
	internal readonly int LevelLimit;
	internal readonly short ValueLimit;
	internal readonly int OffsetLimit;
	internal Workbook2 Source;
	internal SegmentTable2(Workbook2 workbook)
	{
		Source = workbook;
		if (workbook.IsPendingState())
		{
			LevelLimit = 1048575;
			ValueLimit = 16383;
			OffsetLimit = int.MaxValue;
		}
		else
		{
			LevelLimit = 65535;
			ValueLimit = 255;
			OffsetLimit = 32767;
		}
	}

	public void Populate(Worksheet2 sheet)
	{
		values = null;
		threshold = 16384;
		defaultValue = 15;
		EntryList3 entries = sheet.Context().aeed();
		// A valid head entry overrides the threshold and default; otherwise they stay 16384 and
		// 15.
		AttributeValue head = sheet.Context().aeed().HeadEntry;
		if (head != null && head.IsHandleValid())
		{
			threshold = head.GetCode();
			defaultValue = head.GetHandle();
		}
		int count = entries.Count;
		if (count <= 0)
		{
			return;
		}
		// Array length is the last entry's code capped at ValueLimit, plus one: code 300 with
		// limit 255 gives 256 slots.
		count = Math.Min(entries.ReadEntry(count - 1).GetCode(), ValueLimit) + 1;
		values = new int[count];
		for (int index = 0; index < values.Length; index++)
		{
			values[index] = 15;
			if (index >= threshold)
			{
				values[index] = defaultValue;
			}
		}
		int end = entries.Count - 1;
		// Trims trailing entries whose codes exceed the array so the indexing below stays in
		// range.
		while (end > -1 && entries.ReadEntry(end).GetCode() >= count)
		{
			end--;
		}
		end++;
		for (int index = 0; index < end; index++)
		{
			AttributeValue entry = entries.ReadEntry(index);
			// A handle of -1 keeps that slot's fallback.
			if (entry.GetHandle() != -1)
			{
				values[entry.GetCode()] = entry.GetHandle();
			}
		}
	}

	public int GetValue(int index)
	{
		if (values != null && index < values.Length)
		{
			return values[index];
		}
		if (index < threshold)
		{
			return 15;
		}
		return defaultValue;
	}
}
