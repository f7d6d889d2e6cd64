/*
 * Turns font-tagged text ranges into run data. BuildIndexBytes registers each range's font and
 * records in a sorted list the position where each font starts and where the text returns to the
 * default font. It then emits every run as a 4-byte pair of position and font index. MergeRanges
 * splits ranges at every start and end into non-overlapping pieces, combining the fonts of
 * overlapping ranges and filling uncovered gaps with a given font.
 */
using System;
using System.Collections;

using MellaRio.Core.Converter.Spreadsheet;

internal class RangeIndexWriter
{
	internal static byte[] BuildIndexBytes(int defaultFontIndex, string text, CellRange2[] ranges, Workbook2 workbook)
	{
		// Keys are start positions and values are font indices. SortedList keeps the keys
		// ascending, so runs come out in text order, and assigning an existing key replaces its
		// font.
		SortedList runs = new SortedList();
		int i, position;
		for (i = 0; i < ranges.Length; i++)
		{
			CellRange2 range = ranges[i];
			if (range.GetFontInfo() == null)
			{
				continue;
			}
			workbook.RegisterFont(range.GetFontInfo());
			int end = range.GetStart() + range.GetLength();
			runs[range.GetStart()] = range.GetFont().GetIndex();
			int index = runs.IndexOfKey(range.GetStart());
			// A range that reaches or passes the end of the text removes every run after its
			// start, and no default-font run is added after it.
			if (end >= text.Length)
			{
				while (runs.Count - 1 > index)
				{
					runs.RemoveAt(runs.Count - 1);
				}
				continue;
			}
			// When this start is the last key, a run back to the default font is added at the
			// range's end.
			if (index == runs.Count - 1)
			{
				runs[end] = defaultFontIndex;
				continue;
			}
			for (position = index + 1; position < runs.Count - 1; position++)
			{
				int key = (int)runs.GetKey(position);
				if (key >= end)
				{
					if (key == end)
					{
						break;
					}
					runs[end] = defaultFontIndex;
					continue;
				}
				key = (int)runs.GetKey(position + 1);
				if (key > end)
				{
					runs[end] = range.GetFont().GetIndex();
					break;
				}
				runs.RemoveAt(position);
				position--;
			}
		}
		// Each run takes 4 bytes, the position and then the font index, each cast to ushort; 2
		// runs give 8 bytes.
		byte[] result = new byte[runs.Count * 4];
		for (i = 0; i < runs.Count; i++)
		{
			int key = (int)runs.GetKey(i);
			int fontIndex = (int)runs.GetByIndex(i);
			Array.Copy(BitConverter.GetBytes((ushort)key), 0, result, 4 * i, 2);
			Array.Copy(BitConverter.GetBytes((ushort)fontIndex), 0, result, 4 * i + 2, 2);
		}
		return result;
	}

	internal static void MergeRanges(ArrayList ranges, int length, ExcelFont font, bool flag)
	{
		// Boundaries are 0, the total length and every range start and end, without duplicates and
		// sorted. Length 10 with one range covering 3 to 6 gives 0, 3, 6, 10 and pieces 0-3, 3-6
		// and 6-10.
		ArrayList boundaries = new ArrayList();
		boundaries.Add(0);
		if (!boundaries.Contains(length))
		{
			boundaries.Add(length);
		}
		int i, j;
		for (i = 0; i < ranges.Count; i++)
		{
			CellRange2 range = (CellRange2)ranges[i];
			if (!boundaries.Contains(range.GetStart()))
			{
				boundaries.Add(range.GetStart());
			}
			if (!boundaries.Contains(range.GetStart() + range.GetLength()))
			{
				boundaries.Add(range.GetStart() + range.GetLength());
			}
		}
		boundaries.Sort();
		Hashtable byStart = new Hashtable();
		ArrayList merged = new ArrayList();
		for (i = 0; i < boundaries.Count - 1; i++)
		{
			int start = (int)boundaries[i];
			int end = (int)boundaries[i + 1];
			if (end > start + length)
			{
				continue;
			}
			bool covered = false;
			// A piece counts as covered by every range that fully contains it. The first such
			// range supplies a copy of its font, and later ones are applied on top through
			// ApplyChanges.
			for (j = 0; j < ranges.Count; j++)
			{
				CellRange2 range = (CellRange2)ranges[j];
				if (start < range.GetStart())
				{
					continue;
				}
				if (end > range.GetStart() + range.GetLength())
				{
					continue;
				}
				if (!byStart.Contains(start))
				{
					CellRange2 piece = new CellRange2(start, end - start, range.workbook, range.GetFlag());
					piece.GetFont().CopyFrom(range.GetFont());
					merged.Add(piece);
					byStart[start] = piece;
				}
				else
				{
					((CellRange2)byStart[start]).GetFont().ApplyChanges(range.GetFont());
				}
				covered = true;
			}
			// Pieces that no range covers get the supplied font and flag.
			if (!covered)
			{
				CellRange2 piece = new CellRange2(start, end - start, font.Workbook, flag);
				piece.SetFont(font);
				merged.Add(piece);
			}
		}
		// The list is replaced in place, so callers holding it see the merged pieces.
		ranges.Clear();
		ranges.AddRange(merged);
	}
}
