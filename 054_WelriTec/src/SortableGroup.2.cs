/*
 * Pairs an int sort key with a FitContext array and orders groups by the key alone. CompareTo
 * throws ArgumentException for null or for any argument that is not a SortableGroup.
 */
using System;
internal class SortableGroup : IComparable
{
	private int sortKey;

	private FitContext[] contexts;

	public int CompareTo(object obj)
	{
		if (obj is SortableGroup)
		{
			return sortKey.CompareTo(((SortableGroup)obj).SortKey);
		}
		throw new ArgumentException(WelriTec.BookmarkStart.b("", 0));
	}

	internal int SortKey
	{
		get
		{
			return sortKey;
		}
		set
		{
			sortKey = value;
		}
	}

	internal FitContext[] Contexts
	{
		get
		{
			return contexts;
		}
		set
		{
			contexts = value;
		}
	}
}
