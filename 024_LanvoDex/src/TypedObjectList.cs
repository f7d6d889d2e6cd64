/*
 * Holds LayoutItem objects with a typed Add and an indexed getter. ContainsType compares exact
 * runtime types, so subclasses of the given type do not match.
 */
using System;
using System.Collections;

internal class TypedObjectList : CollectionBase
{
	public void Add(LayoutItem item)
	{
		List.Add(item);
	}

	public LayoutItem GetItem(int index)
	{
		return (LayoutItem)List[index];
	}

	public bool ContainsType(Type type)
	{
		foreach (LayoutItem item in List)
		{
			if (item.GetType() == type)
			{
				return true;
			}
		}
		return false;
	}
}
