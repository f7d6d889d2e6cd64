/*
 * Stores path points as rounded, scaled offsets together with a running absolute position. The
 * indexer returns null for any out-of-range index.
 */
using System.Collections;

internal class SegmentList2
{
	private readonly ArrayList points;

	private readonly float scale;

	private int currentX;

	private int currentY;

	public SegmentList2() : this(1f)
	{
	}

	public SegmentList2(float scale)
	{
		this.points = new ArrayList();
		this.scale = scale;
	}

	public PathPoint this[int index]
	{
		get
		{
			PathPoint result;
			if (index >= 0)
			{
				if (index >= this.points.Count)
				{
					result = null;
				}
				else
				{
					result = (PathPoint)this.points[index];
				}
			}
			else
			{
				result = null;
			}
			return result;
		}
	}

	public int Count()
	{
		return this.points.Count;
	}

	private PathPoint Last()
	{
		return this[this.points.Count - 1];
	}

	public void AddSegment(int x, int y, bool onCurve, bool endOfContour, bool absolute)
	{
		int num;
		int num2;
		if (absolute)
		{
			// Absolute input becomes a delta from the running position. For example, if ygw of the
			// scaled x gives 20 and currentX is 10, the stored offset is 10.
			num = (int)MathUtil2.ygw((double)((float)x * this.scale)) - this.currentX;
			num2 = (int)MathUtil2.ygw((double)((float)y * this.scale)) - this.currentY;
		}
		else
		{
			num = (int)MathUtil2.ygw((double)((float)x * this.scale));
			num2 = (int)MathUtil2.ygw((double)((float)y * this.scale));
		}
		this.currentX += num;
		this.currentY += num2;
		PathPoint point = new PathPoint(num, num2, this.currentX, this.currentY, onCurve, endOfContour);
		// A second consecutive point flagged by nde() is dropped, although the running position
		// has already moved by its offset.
		if (this.Last() == null || !this.Last().nde() || !point.nde())
		{
			this.points.Add(point);
		}
	}
}
