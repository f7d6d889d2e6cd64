/*
 * Holds a list of EntryDescriptor items that Clone can copy into a new collection.
 */
using System.Collections;

internal sealed class ItemCollection : CollectionBase
{
	public void Add(EntryDescriptor item)
	{
		InnerList.Add(item);
	}

	public ItemCollection Clone()
	{
		// The clone gets its own list, but both lists point to the same item objects.
		ItemCollection clone = new ItemCollection();
		if (InnerList.Count > 0)
		{
			clone.InnerList.AddRange(InnerList);
		}
		return clone;
	}

	public EntryDescriptor this[int index]
	{
		get
		{
			return InnerList[index] as EntryDescriptor;
		}
	}
}
