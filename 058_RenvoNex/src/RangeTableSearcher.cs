/// <summary>
/// Classifies chars against a per-code-page table of ranges, after SelectTable loads a table from
/// CharacterCategoryTable.Entries. MatchesChar keeps a cursor on the last range it hit and walks up
/// or down from it, so runs of nearby chars need few steps. Chars in gaps between ranges give true;
/// chars inside a range give false, or a Payload bit test.
/// </summary>
internal class RangeTableSearcher : CharacterCategoryTable
{
	private int currentCodePage;

	private CharacterCategoryTable.CharRange currentRange;

	private int currentIndex;

	private CharacterCategoryTable.CharRange[] ranges;

	public bool SelectTable(int codePage)
	{
		if (codePage == currentCodePage)
		{
			return true;
		}
		currentCodePage = codePage;
		ranges = null;
		// With ranges left null here, MatchesChar returns false for every char.
		if (codePage == 1200)
		{
			return true;
		}
		for (int i = CharacterCategoryTable.Entries.Length - 1; i >= 0; i--)
		{
			if (CharacterCategoryTable.Entries[i].Code == codePage)
			{
				ranges = CharacterCategoryTable.Entries[i].Ranges;
				// The cursor starts mid-table, so the first walk can go either way.
				currentIndex = ranges.Length / 2;
				currentRange = ranges[currentIndex];
				return true;
			}
		}
		return false;
	}

	public bool MatchesChar(char ch)
	{
		if (ranges == null)
		{
			return false;
		}
		if (ch > currentRange.End)
		{
			for (int i = currentIndex + 1; i < ranges.Length; i++)
			{
				if (ch > ranges[i].End)
				{
					continue;
				}
				if (ch < ranges[i].Start)
				{
					return true;
				}
				if (ch == ranges[i].Start)
				{
					return false;
				}
				currentIndex = i;
				currentRange = ranges[i];
				// An Offset of 65535 means the whole range matches without a Payload lookup.
				if (currentRange.Offset == 65535)
				{
					return false;
				}
				// Payload is indexed by the char's distance from Start, and Length is used as a
				// bit mask: with Start 0x41, Offset 10 and ch 0x43, Payload[12] is tested.
				return (CharacterCategoryTable.Payload[currentRange.Offset + (ch - currentRange.Start)] & currentRange.Length) == 0;
			}
			return true;
		}
		if (ch < currentRange.Start)
		{
			for (int i = currentIndex - 1; i >= 0; i--)
			{
				if (ch < ranges[i].Start)
				{
					continue;
				}
				if (ch > ranges[i].End)
				{
					return true;
				}
				if (ch == ranges[i].Start)
				{
					return false;
				}
				currentIndex = i;
				currentRange = ranges[i];
				if (currentRange.Offset == 65535)
				{
					return false;
				}
				return (CharacterCategoryTable.Payload[currentRange.Offset + (ch - currentRange.Start)] & currentRange.Length) == 0;
			}
			return true;
		}
		// Here ch lies inside the current range, so the cursor stays put.
		if (currentRange.Offset == 65535)
		{
			return false;
		}
		return (CharacterCategoryTable.Payload[currentRange.Offset + (ch - currentRange.Start)] & currentRange.Length) == 0;
	}
}
