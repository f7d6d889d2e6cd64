/// <summary>
/// Maps indexes to series styles. An unset index reads as null, and setting an index again replaces
/// its style.
/// </summary>
internal class EntryTable2
{
	private readonly System.Collections.Hashtable entries = new System.Collections.Hashtable();

	internal void SetEntry(int index, SeriesStyle style)
	{
		entries[index] = style;
	}

	internal SeriesStyle GetEntry(int index)
	{
		return (SeriesStyle)entries[index];
	}
}
