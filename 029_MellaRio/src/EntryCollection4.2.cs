/*
 * Holds Formula4 entries in insertion order, added with AppendEntry and read back by index.
 */
using System.Collections;

internal partial class EntryCollection4 : CollectionBase
{
	internal EntryCollection4()
	{
	}

	public Formula4 this[int index]
	{
		get
		{
			return (Formula4)base.InnerList[index];
		}
	}

	internal void AppendEntry(Formula4 entry)
	{
		base.InnerList.Add(entry);
	}
}
