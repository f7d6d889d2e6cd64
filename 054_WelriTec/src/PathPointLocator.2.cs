/*
 * Finds the point that lies a given fraction of the way along a figure's outline, treating each
 * point sequence as a polyline. PointAtDistance walks the figure twice through Accept. The first
 * pass, with locating off, only sums segment lengths. The second, with locating on, stops at the
 * segment where the running sum reaches the target. Curve segments throw.
 */
using System;
using System.Collections;
using System.Drawing;


#region PathPointLocator

internal class PathPointLocator :GeometrySink
{
	#region 成员

	private PointF foundPoint = PointF.Empty;

	private bool locating;

	private bool found;

	private float accumulatedLength;

	private float targetLength;

	#endregion

	#region 方法重写


	public override void Traverse(PointSequence A_0)
	{
		// Once the point is found, later sequences in the same figure are skipped.
		if(this.locating && this.found)
			return;

		ArrayList points = A_0.Points();

		if(points.Count < 2)
			return;

		for(int i = 1;i < points.Count;i++)
		{
			PointF start = (PointF)points[i-1];
			PointF end = (PointF)points[i];
			float segment = Distance(start , end);
			this.accumulatedLength += segment;

			if(this.locating && this.accumulatedLength >= this.targetLength)
			{
				// Example: a target of 3 with segments of 2 then 4 gives a sum of 6 at the second
				// segment, so the point sits 4-(6-3)=1 unit from that segment's start.
				foundPoint = OffsetPoint(start,end,segment-(this.accumulatedLength-this.targetLength));
				this.found = true;
				return;
			}
		}
	}

	public override void Traverse(CurveSegment A_0)
	{
		throw new GeometryException("Curve segments are not supported.");
	}

	#endregion


	#region 方法

	private float MeasureLength(Figure A_0)
	{
		this.ResetMeasure();

		A_0.Accept(this);
		float total = accumulatedLength;

		ResetMeasure();

		return total;
	}

	/// <summary>
	/// A fraction of 0 gives the first point. Beyond 1 the target is never reached, and the earlier
	/// foundPoint is returned.
	/// </summary>
	internal PointF PointAtDistance(Figure A_0,float fraction)
	{
		float total = MeasureLength(A_0);

		this.targetLength = total * fraction;
		this.BeginLocate();

		A_0.Accept(this);

		return foundPoint;
	}

	#endregion


	#region 公共属性

	internal static PointF OffsetPoint(PointF A_0,PointF A_1,float A_2)
	{
		float dy = A_1.Y - A_0.Y;
		float dx = A_1.X - A_0.X;

		float slope = dy / dx;

		float offsetY = 0;
		float offsetX;
		if(dx != 0)
		{
			// Example: from (0,0) toward (3,4) with distance 5, slope 4/3 gives offsetX 5/(5/3)=3
			// and offsetY 4.
			offsetX = A_2 / (float)Math.Sqrt(1 + (slope * slope));

			if(A_0.X > A_1.X)
				offsetX = -offsetX;

			offsetY = slope * offsetX;

			return new PointF(A_0.X + offsetX,A_0.Y + offsetY);
		}
		else
			return new PointF(A_0.X, A_0.Y + A_2 * Math.Sign(dy));
	}

	internal static float Distance(PointF A_0,PointF A_1)
	{
		float dx = A_1.X - A_0.X; 
		float dy = A_1.Y - A_0.Y;
		return (float) Math.Sqrt(dx * dx + dy * dy);
	}

	#endregion
	#region 私有函数

	private void ResetMeasure()
	{
		this.accumulatedLength = 0;
		this.locating = false;
		this.found = false;
	}

	private void BeginLocate()
	{
		this.accumulatedLength = 0;
		this.locating = true;
		this.found = false;
	}

	#endregion

}

#endregion
