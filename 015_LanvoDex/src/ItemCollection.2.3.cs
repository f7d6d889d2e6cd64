/*
 * A PdfCollection that accepts CollectionItem entries, rejects null and returns the list index of
 * each added item.
 */
using System;
using LanvoDex;

internal class ItemCollection : PdfCollection
{
	public int AddItem(CollectionItem item)
	{
		if (item == null)
		{
			throw new ArgumentNullException("");
		}
		return base.List.Add(item);
	}
}
