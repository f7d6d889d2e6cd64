/*
 * Finds the point at a given fraction of a polyline's length in two passes over one group: a
 * measuring pass that only sums segment lengths, then a locating pass that stops at the target
 * distance. Both passes share the flags and the travelled distance, so Reset or StartLocating must
 * run before each pass.
 */
using System;
using System.Security;
using System.Collections;
using System.Drawing;

internal class PathPointLocator : IPropertySource
{
	public override void Visit(Line2 line)
	{
		// Once the point is found, later lines in the same pass are skipped.
		if (this.locating && this.found)
		{
			return;
		}
		ArrayList points = line.__n5ef6fdf32513aa7cd11f72be();
		if (points.Count < 2)
		{
			return;
		}
		for (int i = 1; i < points.Count; i++)
		{
			PointF start = (PointF)points[i - 1];
			PointF end = (PointF)points[i];
			float length = PathPointLocator.Distance(start, end);
			this.travelled += length;
			if (this.locating && this.travelled >= this.target)
			{
				// The offset into this segment is its length minus the overshoot. For example,
				// with travelled at 10, a segment of length 5 and a target of 12, travelled
				// becomes 15 and the offset is 2.
				this.foundPoint = PathPointLocator.GetOffsetPoint(start, end, length - (this.travelled - this.target));
				this.found = true;
				return;
			}
		}
	}

	public override void Visit(ArcData arc)
	{
		// Arcs cannot be measured, so any group that holds an arc fails with ShapeException.
		throw new ShapeException(WelriTec.BookmarkStart.b("", 8));
	}

	private float MeasureLength(ElementGroup group)
	{
		this.Reset();
		((IShapeElement)group).__n454f63ac30c8322997ef025e(this);
		float result = this.travelled;
		this.Reset();
		return result;
	}

	internal PointF LocatePoint(ElementGroup group, float fraction)
	{
		float length = this.MeasureLength(group);
		// A fraction above 1 is never reached, so foundPoint keeps its earlier value, which is
		// PointF.Empty at first.
		this.target = length * fraction;
		this.StartLocating();
		((IShapeElement)group).__n454f63ac30c8322997ef025e(this);
		return this.foundPoint;
	}

	/// <summary>
	/// Steps offset along start to end. From (0,0) to (3,4) with offset 2.5, the slope is 4/3,
	/// stepX is 1.5 and stepY is 2. A vertical segment moves only in Y, and a zero-length one does
	/// not move.
	/// </summary>
	internal static PointF GetOffsetPoint(PointF start, PointF end, float offset)
	{
		float dx = end.X - start.X;
		float dy = end.Y - start.Y;
		if (dx == 0f)
		{
			return new PointF(start.X, start.Y + offset * (float)Math.Sign(dy));
		}
		float slope = dy / dx;
		float stepX = offset / (float)Math.Sqrt((double)(1f + slope * slope));
		if (start.X > end.X)
		{
			stepX = -stepX;
		}
		float stepY = slope * stepX;
		return new PointF(start.X + stepX, start.Y + stepY);
	}

	internal static float Distance(PointF start, PointF end)
	{
		float dx = end.X - start.X;
		float dy = end.Y - start.Y;
		return (float)Math.Sqrt((double)(dx * dx + dy * dy));
	}

	private void Reset()
	{
		this.travelled = 0f;
		this.locating = false;
		this.found = false;
	}

	private void StartLocating()
	{
		this.travelled = 0f;
		this.locating = true;
		this.found = false;
	}

	private bool locating;

	private bool found;

	private PointF foundPoint = PointF.Empty;

	private float travelled;

	private float target;
}
