/*
 * A Point list that adds array export and an indexer which hides List's own indexer but only
 * forwards to it.
 */
using System.Collections.Generic;
using System.Drawing;

internal class PointList3 : List<Point>
{
	internal PointList3()
	{
	}

	internal PointList3(int capacity)
		: base(capacity)
	{
	}

	internal Point[] ToPointArray()
	{
		return ToArray();
	}

	internal new Point this[int index]
	{
		get
		{
			return base[index];
		}
		set
		{
			base[index] = value;
		}
	}
}
