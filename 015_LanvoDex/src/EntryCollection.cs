using System.Collections;

internal class EntryCollection : CollectionBase
{
	public void Add(EntryItem item)
	{
		((IList)base.List).Add(item);
	}

	public EntryItem this[int index]
	{
		get
		{
			return (EntryItem)((IList)base.List)[index];
		}
	}
}
