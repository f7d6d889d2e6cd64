/*
 * Positional list of PrintOptions.
 */
using System.Collections;

internal class ItemCollection4 : CollectionBase
{
	internal ItemCollection4()
	{
	}

	internal int AddItem(PrintOptions item)
	{
		InnerList.Add(item);
		// Index of the new item, e.g. 0 for the first.
		return InnerList.Count - 1;
	}

	public PrintOptions this[int index]
	{
		get
		{
			return (PrintOptions)InnerList[index];
		}
	}
}
