/*
 * Immutable segment between two points with a scale and an index; its length is computed once, in
 * the constructor.
 */
using System.Drawing;

internal class Segment
{
	private Point start;

	private Point end;

	private float scale;

	private double length;

	private int index;

	internal double Length
	{
		get
		{
			return length;
		}
	}

	internal int Index
	{
		get
		{
			return index;
		}
	}

	internal float Scale
	{
		get
		{
			return scale;
		}
	}

	internal Point End
	{
		get
		{
			return end;
		}
	}

	internal Point Start
	{
		get
		{
			return start;
		}
	}

	internal Segment(Point start, Point end, float scale, int index)
	{
		this.start = start;
		this.end = end;
		this.scale = scale;
		this.index = index;
		// Length is in scaled units: a distance of 10 with scale 2 gives 5. A zero scale gives
		// infinity or NaN rather than an exception.
		length = PointGeometry.Distance(start, end) / this.scale;
	}
}
