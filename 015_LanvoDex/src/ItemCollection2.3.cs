/*
 * Wraps a list of CollectionItem. The list constructor copies the source into a new list, but
 * Items returns the internal list itself, so changes a caller makes alter this collection.
 */
using System.Collections;
using System.Collections.Generic;

internal class ItemCollection2
{
	private System.Collections.Generic.List<CollectionItem> items;

	public ItemCollection2()
	{
		items = new System.Collections.Generic.List<CollectionItem>();
	}

	public ItemCollection2(IList<CollectionItem> source)
	{
		items = new System.Collections.Generic.List<CollectionItem>(source);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.List<CollectionItem> Items()
	{
		return items;
	}
}
