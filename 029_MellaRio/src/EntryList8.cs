/*
 * Keeps up to 1024 ColorAdjustment entries, each with a row in BaseValue and a column range from
 * Offset to Maximum. InsertEntry looks for an entry on the same row whose range covers the first
 * column. If it finds one, it rewrites that range; otherwise it appends a new entry. The other add
 * methods call InsertEntry with fixed ranges. ShiftRows moves entries at or after a given row by a
 * delta and drops entries that fall in a removed band.
 */
using System.Collections;

internal class EntryList8 : CollectionBase
{
	internal EntryList8()
	{
	}

	public ColorAdjustment this[int index]
	{
		get
		{
			return (ColorAdjustment)InnerList[index];
		}
	}

	public ColorAdjustment this[string address]
	{
		get
		{
			int row;
			int column;
			// Returns the first entry on that row whose range includes the column, or null.
			FormatDetector.ParseCellAddress(address, out row, out column);
			for (int i = 0; i < InnerList.Count; i++)
			{
				ColorAdjustment entry = this[i];
				if (entry.BaseValue != row || entry.Offset > column || entry.Maximum < column)
				{
					continue;
				}
				return entry;
			}
			return null;
		}
	}

	public int InsertEntry(int row, int first, int last)
	{
		// Once the list holds 1024 entries, any call throws, even one that would only update an
		// existing entry.
		if (InnerList.Count >= 1024)
		{
			throw new CriteriaException(StatusCode.LimitExceeded, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		for (int i = 0; i < InnerList.Count; i++)
		{
			ColorAdjustment entry = this[i];
			if (entry.BaseValue != row || entry.Offset > first || entry.Maximum < first)
			{
				continue;
			}
			entry.Offset = first;
			entry.Maximum = last;
			return i;
		}
		ColorAdjustment created = new ColorAdjustment(row);
		created.Offset = first;
		created.Maximum = last;
		InnerList.Add(created);
		return InnerList.Count - 1;
	}

	internal void AppendEntry(int row, int first, int last)
	{
		ColorAdjustment entry = new ColorAdjustment(row);
		entry.Offset = first;
		entry.Maximum = last;
		InnerList.Add(entry);
	}

	public int CreateEntry(int row)
	{
		return InsertEntry(row, 0, 16383);
	}

	public int CreateEntryFrom(int row, int column)
	{
		// The column argument is ignored, so this call behaves the same as CreateEntry.
		return InsertEntry(row, 0, 16383);
	}

	public int AddEntryFromRef(string address)
	{
		int row = 0;
		int column = 0;
		FormatDetector.ParseCellAddress(address, out row, out column);
		// The parsed column is not used; the range is always 0 to 255.
		return InsertEntry(row, 0, 255);
	}

	internal void CopyFrom(EntryList8 source)
	{
		for (int i = 0; i < source.InnerList.Count; i++)
		{
			ColorAdjustment entry = source[i];
			InsertEntry(entry.BaseValue, entry.Offset, entry.Maximum);
		}
	}

	public void RemoveEntry(int index)
	{
		RemoveAt(index);
	}

	internal int IndexOfRow(int row)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			ColorAdjustment entry = (ColorAdjustment)InnerList[i];
			if (entry.BaseValue == row)
			{
				return i;
			}
		}
		return -1;
	}

	internal void ShiftRows(int startRow, int delta)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			ColorAdjustment entry = (ColorAdjustment)InnerList[i];
			if (entry.BaseValue < startRow)
			{
				continue;
			}
			if (delta >= 0)
			{
				entry.BaseValue += delta;
				continue;
			}
			// Example: startRow 5 with delta -2 removes the entries for rows 5 and 6 and moves row
			// 7 to row 5; i is decremented so the entry after a removed one is not skipped.
			if (startRow - delta > entry.BaseValue)
			{
				InnerList.RemoveAt(i--);
				continue;
			}
			int shifted = entry.BaseValue + delta;
			if (shifted < startRow)
			{
				shifted = startRow;
			}
			entry.BaseValue = shifted;
		}
	}
}
