/*
 * ItemCursor is a value-type view over a PageTable that reads the tag at table.CurrentTagIndex.
 * Each call looks the tag up again, so results follow the table's current index.
 */
using System.Runtime.CompilerServices;

internal struct ItemCursor
{
	private PageTable table;

	internal ItemCursor(PageTable table)
	{
		this.table = table;
	}

	[SpecialName]
	internal int Index()
	{
		return table.CurrentTagIndex;
	}

	[SpecialName]
	internal bool HasFlag()
	{
		return table.Tags[table.CurrentTagIndex].IsLinked();
	}

	[SpecialName]
	internal ContentType2 Value()
	{
		return table.Tags[table.CurrentTagIndex].Owner;
	}

	[SpecialName]
	internal bool HasExtra()
	{
		return !table.Tags[table.CurrentTagIndex].TagKeyRange.IsEmpty;
	}

	[SpecialName]
	internal PageTable.TagKeyAccessor Items()
	{
		return new PageTable.TagKeyAccessor(table);
	}

	[SpecialName]
	internal bool HasDetails()
	{
		return !table.Tags[table.CurrentTagIndex].TagValueRange.IsEmpty;
	}

	[SpecialName]
	internal PageTable.TagAccessor Lists()
	{
		return new PageTable.TagAccessor(table);
	}

	[SpecialName]
	internal byte Kind()
	{
		return table.Tags[table.CurrentTagIndex].TagFlags;
	}

	[SpecialName]
	internal bool HasNext()
	{
		// The result is true only when this tag's TagData is 0 and either it is the last tag or
		// the next tag's TagData is also 0. The TagCount check comes first, so with TagCount 3 and
		// index 2 it returns true without reading Tags[3].
		if (table.Tags[table.CurrentTagIndex].TagData != 0)
		{
			return false;
		}
		if (table.TagCount == table.CurrentTagIndex + 1)
		{
			return true;
		}
		return table.Tags[table.CurrentTagIndex + 1].TagData == 0;
	}

	[SpecialName]
	internal SortOrder2 Category()
	{
		return table.Tags[table.CurrentTagIndex].TagData;
	}
}
