/*
 * Builds font-run tables for text where each CellReference run starts at Row and spans Column
 * characters. BuildIndexTable registers each run's font, merges runs into a SortedList from
 * character position to font index, and serializes each pair as two 16-bit values, 4 bytes per
 * entry. RebuildRanges cuts overlapping ranges at every start and end into non-overlapping pieces,
 * copying formatting from each covering range and filling gaps with a given font.
 */
using System;
using System.Collections;

internal class SortedIndexBuilder
{
	internal static byte[] BuildIndexTable(int defaultIndex, string text, CellReference[] runs, WorkbookContext context)
	{
		SortedList table = new SortedList();
		for (int i = 0; i < runs.Length; i++)
		{
			CellReference run = runs[i];
			if (run.CurrentTarget() == null)
			{
				continue;
			}
			context.RegisterFont(run.CurrentTarget());
			// Row is the run's start and Column its length, so end is the first position after the
			// run; e.g. Row 3, Column 4 gives end 7.
			int end = run.Row() + run.Column();
			if (end < text.Length)
			{
				table[run.Row()] = run.Target().Index();
				int position = table.IndexOfKey(run.Row());
				// When the run's start is the last key, nothing follows it, so the default index
				// is written at end to close the run.
				if (position == table.Count - 1)
				{
					table[end] = defaultIndex;
					continue;
				}
				// Keys lying inside the run are removed, with j stepped back because RemoveAt
				// shifts the following keys down.
				for (int j = position + 1; j < table.Count - 1; j++)
				{
					int key = (int)table.GetKey(j);
					if (key >= end)
					{
						if (key <= end)
						{
							break;
						}
						table[end] = defaultIndex;
						continue;
					}
					key = (int)table.GetKey(j + 1);
					if (key > end)
					{
						table[end] = run.Target().Index();
						break;
					}
					table.RemoveAt(j);
					j--;
				}
			}
			else
			{
				// The run reaches the end of the text, so every key after its start is dropped and
				// the run's index holds to the end.
				table[run.Row()] = run.Target().Index();
				int position = table.IndexOfKey(run.Row());
				while (table.Count - 1 > position)
				{
					table.RemoveAt(table.Count - 1);
				}
			}
		}

		byte[] result = new byte[table.Count * 4];
		for (int i = 0; i < table.Count; i++)
		{
			int key = (int)table.GetKey(i);
			int value = (int)table.GetByIndex(i);
			// Each entry is the position then the font index, each cast to ushort, so values above
			// 65535 wrap; BitConverter writes in the machine's byte order.
			Array.Copy(BitConverter.GetBytes((ushort)key), 0, result, 4 * i, 2);
			Array.Copy(BitConverter.GetBytes((ushort)value), 0, result, 4 * i + 2, 2);
		}
		return result;
	}

	internal static void RebuildRanges(ArrayList ranges, int length, FontInfo2 font, bool hidden)
	{
		ArrayList bounds = new ArrayList();
		if (!bounds.Contains(0))
		{
			bounds.Add(0);
		}
		if (!bounds.Contains(length))
		{
			bounds.Add(length);
		}
		// Each range's start and end become cut points, deduplicated with Contains and then sorted
		// so that consecutive pairs form the pieces.
		for (int i = 0; i < ranges.Count; i++)
		{
			CellReference range = (CellReference)ranges[i];
			if (!bounds.Contains(range.Row()))
			{
				bounds.Add(range.Row());
			}
			if (!bounds.Contains(range.Row() + range.Column()))
			{
				bounds.Add(range.Row() + range.Column());
			}
		}

		bounds.Sort();
		Hashtable created = new Hashtable();
		ArrayList result = new ArrayList();
		for (int i = 0; i < bounds.Count - 1; i++)
		{
			int start = (int)bounds[i];
			int end = (int)bounds[i + 1];
			if (end > start + length)
			{
				continue;
			}
			bool covered = false;
			for (int j = 0; j < ranges.Count; j++)
			{
				CellReference range = (CellReference)ranges[j];
				// A range covers a piece only if the piece lies wholly inside it; e.g. a range
				// from 2 to 8 covers the piece from 3 to 5.
				if (start < range.Row() || end > range.Row() + range.Column())
				{
					continue;
				}
				// The first covering range creates the piece with a full copy of its target; later
				// covering ranges only copy their properties onto that piece, found by its start
				// in created.
				if (!created.Contains(start))
				{
					CellReference piece = new CellReference(start, end - start, range.Owner, range.IsHidden());
					piece.Target().CopyFrom(range.Target());
					result.Add(piece);
					created[start] = piece;
				}
				else
				{
					((CellReference)created[start]).Target().CopyPropertiesFrom(range.Target());
				}
				covered = true;
			}
			// Spans that no range covers become pieces using the passed font and hidden flag.
			if (!covered)
			{
				CellReference piece = new CellReference(start, end - start, font.sheet, hidden);
				piece.Target(font);
				result.Add(piece);
			}
		}

		// The list is refilled in place, so callers holding this ArrayList see the new pieces.
		ranges.Clear();
		ranges.AddRange(result);
	}
}
