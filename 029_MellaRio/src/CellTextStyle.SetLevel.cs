// The level of a legend entry made for a drawing item (ArrayConstantReader.BuildLines sets the index of the drawing's owner)
// and the key by which InsertSorted places the drawing entries after the series entries: entries with a higher level
// come later, entries of an equal level keep their order of arrival. Series entries keep level 0.
internal partial class CellTextStyle
{
	int level;

	internal void SetLevel(int value)
	{
		level = value;
	}

	internal int SortKey()
	{
		return level;
	}
}
