/*
 * Typed CollectionBase list of EntryItem. vya simply calls Add, so both take the same path into
 * the list.
 */
using System.Collections;

internal class PathEntryCollection : CollectionBase
{
	public void Add(EntryItem item)
	{
		base.List.Add(item);
	}

	public void vya(EntryItem item)
	{
		Add(item);
	}

	public EntryItem this[int index]
	{
		get
		{
			return (EntryItem)(base.List)[index];
		}
	}
}
