/*
 * Orders records by their integer rank through IComparable, and carries a ConnectorShape array
 * alongside.
 */
using System;
using WelriTec;

internal partial class SortableRecord : IComparable
{
	private int rank;

	public int CompareTo(object A_0)
	{
		int a = 7;
		// Null fails this type test too, so it throws as well.
		if (A_0 is SortableRecord)
		{
			return rank.CompareTo(((SortableRecord)A_0).Rank);
		}
		throw new ArgumentException(BookmarkStart.b("", a));
	}

	internal int Rank
	{
		get
		{
			return rank;
		}
		set
		{
			rank = value;
		}
	}

	internal ConnectorShape[] Items
	{
		get
		{
			return items;
		}
		set
		{
			items = value;
		}
	}
}
