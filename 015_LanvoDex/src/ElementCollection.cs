/*
 * Typed CurveItem list built on CollectionBase. ContainsType matches only the exact runtime type,
 * so an instance of a subclass of the given type does not count as a match.
 */
using System;
using System.Collections;

internal class ElementCollection : CollectionBase
{
	public void Add(CurveItem item)
	{
		((IList)base.List).Add(item);
	}

	public CurveItem this[int index]
	{
		get
		{
			return (CurveItem)((IList)base.List)[index];
		}
	}

	public bool ContainsType(Type type)
	{
		foreach (CurveItem item in base.List)
		{
			if (item.GetType() == type)
			{
				return true;
			}
		}
		return false;
	}
}
