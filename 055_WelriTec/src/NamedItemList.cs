/*
 * Holds IntLimit items; lookup returns the first whose eyk() equals the name exactly, or null.
 */
using System.Collections;

internal class NamedItemList : ArrayList
{
	internal IntLimit FindByName(string name)
	{
		foreach (IntLimit item in this)
		{
			if (item.eyk() == name)
			{
				return item;
			}
		}
		return null;
	}

	public new IntLimit this[int index]
	{
		get
		{
			return (IntLimit)base[index];
		}
	}
}
