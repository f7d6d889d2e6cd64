/*
 * ArrayList whose indexer returns a PropertyItem, or null for an element of another type.
 */
using System.Collections;

internal class EntryList : ArrayList
{
	public new PropertyItem this[int index]
	{
		get { return base[index] as PropertyItem; }
		set { base[index] = value; }
	}

	public EntryList()
	{
	}
}
