internal class RangeTableSearcher : CategoryTable
{
	private int currentCodePage;

	private CategoryTable.CategoryRange currentRange;

	private int currentIndex;

	private CategoryTable.CategoryRange[] ranges;

	public bool SelectTable(int codePage)
	{
		// Repeating the current code page keeps the cached range and index, so a run of checks
		// resumes from the last position.
		if (codePage == currentCodePage)
		{
			return true;
		}
		currentCodePage = codePage;
		ranges = null;
		// This code page leaves ranges null, so MatchesChar returns false for every character.
		if (codePage == 1200)
		{
			return true;
		}
		for (int i = CategoryTable.pyu.Length - 1; i >= 0; i--)
		{
			if (CategoryTable.pyu[i].pyv == codePage)
			{
				ranges = CategoryTable.pyu[i].pyw;
				// The search starts from the middle entry; later calls step outward from wherever
				// the last match left it.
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
		// The forward and backward scans assume ranges are ordered. A character falling between
		// two ranges, or past either end, returns true.
		if (ch > currentRange.pzd)
		{
			for (int i = currentIndex + 1; i < ranges.Length; i++)
			{
				if (ch > ranges[i].pzd)
				{
					continue;
				}
				if (ch < ranges[i].pzc)
				{
					return true;
				}
				if (ch == ranges[i].pzc)
				{
					return false;
				}
				currentIndex = i;
				currentRange = ranges[i];
				// A pze of 65535 means the whole range matches without a pyt lookup.
				if (currentRange.pze == 65535)
				{
					return false;
				}
				return (CategoryTable.pyt[currentRange.pze + (ch - currentRange.pzc)] & currentRange.pzf) == 0;
			}
			return true;
		}
		if (ch < currentRange.pzc)
		{
			for (int i = currentIndex - 1; i >= 0; i--)
			{
				if (ch < ranges[i].pzc)
				{
					continue;
				}
				if (ch > ranges[i].pzd)
				{
					return true;
				}
				if (ch == ranges[i].pzc)
				{
					return false;
				}
				currentIndex = i;
				currentRange = ranges[i];
				if (currentRange.pze == 65535)
				{
					return false;
				}
				return (CategoryTable.pyt[currentRange.pze + (ch - currentRange.pzc)] & currentRange.pzf) == 0;
			}
			return true;
		}
		if (currentRange.pze == 65535)
		{
			return false;
		}
		return (CategoryTable.pyt[currentRange.pze + (ch - currentRange.pzc)] & currentRange.pzf) == 0;
	}
}
