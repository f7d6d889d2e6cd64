/// <summary>
/// Reports itself as never valid and supplies two subtables sharing the char map and table offset.
/// </summary>
internal class WindowsCmapTable : CmapTable
{
	public WindowsCmapTable(CharMapSource charMap, int tableOffset)
		: base(charMap, tableOffset)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]

	public override bool IsValid()
	{
		return false;
	}

	protected override CmapSubtable[] GetGlyphRecords()
	{
		// The platform 3 encoding 10 subtable is listed before the encoding 1 one.
		return new CmapSubtable[2]
		{
			new TaggedBlock(3, 10, CharMap, TableOffset),
			new SegmentMappingSubtable(3, 1, CharMap, TableOffset)
		};
	}
}
