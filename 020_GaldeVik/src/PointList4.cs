/*
 * A point list whose own indexer pads the list with (0,0) points instead of throwing for indexes
 * past the end.
 */
using System.Collections.Generic;
using System.Drawing;

internal class PointList4 : List<Point>
{
    internal Point PointAt(int index) { return this[index]; }

	internal PointList4()
	{
	}

	internal PointList4(int capacity)
		: base(capacity)
	{
	}

	internal new Point this[int index]
	{
		get
		{
			if (index >= Count)
			{
				// Index 5 on a three-item list appends three points, making Count six.
				AddRange(new Point[index - Count + 1]);
			}
			return base[index];
		}
		set
		{
			if (index >= Count)
			{
				AddRange(new Point[index - Count + 1]);
			}
			base[index] = value;
		}
	}

	internal Point[] ToPointArray()
	{
		return ToArray();
	}
}
