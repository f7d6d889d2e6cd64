/*
 * Models a straight line segment on a page: its two end points, colour and thickness, built either
 * from a canvas holding a single two-point path or from two points directly. Equality, touching
 * and merging use tolerances taken from the thickness, and merging works only on segments that are
 * both vertical or both horizontal. Touches finds where a horizontal and a vertical segment cross,
 * or where two parallel ones meet end to end. Two shared comparers order segments by a fixed
 * coordinate and then by their lower end.
 */
using System;
using System.Collections;
using System.Drawing;

internal class LineSegment2 : PageBase
{
	private const float DefaultTolerance = 0.01f;

	private PointF startPoint;

	private PointF endPoint;

	private Color lineColor;

	private float thickness = 0.01f;

	private static readonly IComparer yOrderComparer;

	private static readonly IComparer xOrderComparer;

	/// <summary>
	/// Expects a canvas that CanCreateFrom accepts; the first child and its first child are cast
	/// without checks, so call CanCreateFrom first. Colour is read only when rcv matches spr13.ffp
	/// and otherwise keeps its default value.
	/// </summary>
	internal LineSegment2(Canvas2 A_0)
	{
		thickness = 0.01f;
		if (A_0.iha().ygm().rcv() == spr13.ffp)
		{
			lineColor = ColorUtil.wbf(((BrushElement)A_0.iha().ygm()).aahz());
		}
		thickness = A_0.iha().ygf();
		ElementGroup group = A_0.igp(0) as ElementGroup;
		PointPath path = group.igp(0) as PointPath;
		// If the path does not hold exactly two points, both end points stay at their default
		// value.
		if (path != null && path.acsd().Count == 2)
		{
			startPoint = (PointF)path.acsd()[0];
			endPoint = (PointF)path.acsd()[1];
		}
	}

	/// <summary>
	/// Thickness keeps the field default of 0.01.
	/// </summary>
	internal LineSegment2(PointF A_0, PointF A_1)
	{
		startPoint = A_0;
		endPoint = A_1;
		lineColor = Color.Empty;
	}

	public override bool Equals(object A_0)
	{
		bool result = false;
		LineSegment2 other = A_0 as LineSegment2;
		// IsNotEqualTo(other, null) ends in other.Equals(null), which is false, so this is true
		// only when the argument is a non-null segment.
		if (IsNotEqualTo(other, null))
		{
			// The tolerance is the larger of the two thicknesses, so thicknesses of 0.5 and 2
			// compare end points within 2. Points may match in either direction, so a reversed
			// segment still counts as equal, but the colours must match exactly.
			float num = Math.Max(Thickness, other.Thickness);
			result = (AreClose(StartPoint, other.StartPoint, num) && AreClose(EndPoint, other.EndPoint, num)) || (AreClose(EndPoint, other.StartPoint, num) && AreClose(StartPoint, other.EndPoint, num));
			result &= LineColor == other.LineColor;
		}
		return result;
	}

	public static bool IsEqualTo(LineSegment2 A_0, LineSegment2 A_1)
	{
		// Two null references are equal, and a null reference never equals a non-null segment.
		if ((object)A_0 != null)
		{
			return A_0.Equals(A_1);
		}
		return (object)A_1 == null;
	}

	public static bool IsNotEqualTo(LineSegment2 A_0, LineSegment2 A_1)
	{
		return !IsEqualTo(A_0, A_1);
	}

	public override int GetHashCode()
	{
		return startPoint.GetHashCode() ^ endPoint.GetHashCode() ^ lineColor.GetHashCode();
	}

	internal override void Draw(Graphics A_0, PointF A_1)
	{
		Pen pen = new Pen(LineColor, Thickness);
		try
		{
			// Both ends are shifted by subtracting the offset, which moves the segment into the
			// coordinates of the drawing surface.
			A_0.DrawLine(pen, new PointF(StartPoint.X - A_1.X, StartPoint.Y - A_1.Y), new PointF(EndPoint.X - A_1.X, EndPoint.Y - A_1.Y));
		}
		finally
		{
			if (pen != null)
			{
				((IDisposable)pen).Dispose();
			}
		}
	}

	internal bool Touches(LineSegment2 A_0)
	{
		return Touches(A_0, out var _);
	}

	internal bool IntersectsWith(RectangleF A_0)
	{
		// Intersect gives an empty rectangle when there is no overlap. Edges that only touch give
		// a zero-width or zero-height strip, and that still counts as an intersection.
		RectangleF rectangleF = RectangleF.Intersect(A_0, GetBounds());
		if (rectangleF.Width == 0f)
		{
			return !(rectangleF.Height == 0f);
		}
		return true;
	}

	internal RectangleF GetBounds()
	{
		// The box is padded by half the thickness on every side, so (0,0) to (10,0) with thickness
		// 2 gives left -1, top -1, right 11, bottom 1.
		float half = Thickness / 2f;
		return RectangleF.FromLTRB(MinXPoint().X - half, MinYPoint().Y - half, MaxXPoint().X + half, MaxYPoint().Y + half);
	}

	internal bool IsOnLine(PointF A_0)
	{
		// Only the coordinate across the line is compared with the end point, within the
		// thickness; a point beyond either end still passes.
		if (!IsVertical())
		{
			return AreClose(A_0.Y, EndPoint.Y, thickness);
		}
		return AreClose(A_0.X, EndPoint.X, thickness);
	}

	internal void Reverse()
	{
		PointF pointF = startPoint;
		startPoint = endPoint;
		endPoint = pointF;
	}

	/// <summary>
	/// Throws ArgumentException unless both segments are vertical or both are horizontal. The
	/// shared X or Y comes from the first segment alone, and the result spans the outer ends of
	/// both.
	/// </summary>
	internal static LineSegment2 Merge(LineSegment2 A_0, LineSegment2 A_1)
	{
		LineSegment2 result;
		if (A_0.IsVertical() && A_1.IsVertical())
		{
			float minY = Math.Min(A_0.MinYPoint().Y, A_1.MinYPoint().Y);
			float maxY = Math.Max(A_0.MaxYPoint().Y, A_1.MaxYPoint().Y);
			result = new LineSegment2(new PointF(A_0.StartPoint.X, minY), new PointF(A_0.StartPoint.X, maxY));
		}
		else if (A_0.IsHorizontal() && A_1.IsHorizontal())
		{
			float minX = Math.Min(A_0.MinXPoint().X, A_1.MinXPoint().X);
			float maxX = Math.Max(A_0.MaxXPoint().X, A_1.MaxXPoint().X);
			result = new LineSegment2(new PointF(minX, A_0.StartPoint.Y), new PointF(maxX, A_0.StartPoint.Y));
		}
		else
		{
			throw new ArgumentException("");
		}
		// The result takes the thicker of the two thicknesses, the smaller hqo value passed to
		// hqp, and the colour of the first segment.
		result.Thickness = Math.Max(A_0.Thickness, A_1.Thickness);
		result.hqp(Math.Min(A_0.hqo(), A_1.hqo()));
		result.LineColor = A_0.LineColor;
		return result;
	}

	internal static bool CanCreateFrom(Canvas2 A_0)
	{
		// Checks the same shape that the constructor reads: a single ElementGroup child whose
		// first child is a PointPath.
		if (A_0.ihb() == null && A_0.iha() != null && !A_0.ihe() && A_0.igq() == 1 && A_0.igp(0) is ElementGroup && ((ElementGroup)A_0.igp(0)).igp(0) is PointPath)
		{
			return ((PointPath)((ElementGroup)A_0.igp(0)).igp(0)).acsd().Count == 2;
		}
		return false;
	}

	internal bool Touches(LineSegment2 A_0, out PointF A_1)
	{
		bool result = false;
		A_1 = PointF.Empty;
		// The tolerance is the sum of both thicknesses. A segment that is neither horizontal nor
		// vertical, such as a single point, always gives false and PointF.Empty.
		float num = Thickness + A_0.Thickness;
		if (IsHorizontal())
		{
			if (A_0.IsVertical())
			{
				// The two segments cross when each one lies inside the other's extent widened by
				// the tolerance. For (0,5)-(10,5) and (4,0)-(4,3), both of thickness 1, the
				// tolerance is 2; 5 is at most 3+2 and 4 lies inside -2..12, so the result is
				// (4,5).
				result = StartPoint.Y >= A_0.MinYPoint().Y - num && StartPoint.Y <= A_0.MaxYPoint().Y + num && A_0.StartPoint.X >= MinXPoint().X - num && A_0.StartPoint.X <= MaxXPoint().X + num;
				if (result)
				{
					A_1 = new PointF(A_0.StartPoint.X, StartPoint.Y);
				}
			}
			else if (A_0.IsHorizontal())
			{
				// For two parallel segments, this segment's lower end is tested against the
				// other's upper end, then its upper end against the other's lower end.
				result = FloatMath.anjn(MinXPoint(), A_0.MaxXPoint()) <= num;
				if (result)
				{
					A_1 = MinXPoint();
				}
				else
				{
					result = FloatMath.anjn(MaxXPoint(), A_0.MinXPoint()) <= num;
					// The out point is set even when this second test fails, so read it only when
					// the method returns true.
					A_1 = MaxXPoint();
				}
			}
		}
		else if (IsVertical())
		{
			if (A_0.IsHorizontal())
			{
				result = A_0.StartPoint.Y >= MinYPoint().Y - num && A_0.StartPoint.Y <= MaxYPoint().Y + num && StartPoint.X >= A_0.MinXPoint().X - num && StartPoint.X <= A_0.MaxXPoint().X + num;
				if (result)
				{
					A_1 = new PointF(StartPoint.X, A_0.StartPoint.Y);
				}
			}
			else if (A_0.IsVertical())
			{
				result = FloatMath.anjn(MinYPoint(), A_0.MaxYPoint()) <= num;
				if (result)
				{
					A_1 = MinYPoint();
				}
				else
				{
					result = FloatMath.anjn(MaxYPoint(), A_0.MinYPoint()) <= num;
					A_1 = MaxYPoint();
				}
			}
		}
		return result;
	}

	internal static bool AreClose(PointF A_0, PointF A_1, float A_2)
	{
		return AreClose(A_0.X, A_1.X, A_2) && AreClose(A_0.Y, A_1.Y, A_2);
	}

	internal static bool AreClose(float A_0, float A_1)
	{
		// Uses the same 0.01 value as DefaultTolerance.
		return AreClose(A_0, A_1, 0.01f);
	}

	internal static bool AreClose(float A_0, float A_1, float A_2)
	{
		return FloatMath.anjm(A_0, A_1, A_2);
	}

	internal static bool IsVerticalPoints(PointF A_0, PointF A_1)
	{
		// A segment whose two ends are both close counts as neither vertical nor horizontal.
		if (AreClose(A_0.X, A_1.X))
		{
			return !AreClose(A_0.Y, A_1.Y);
		}
		return false;
	}

	internal static bool IsHorizontalPoints(PointF A_0, PointF A_1)
	{
		if (AreClose(A_0.Y, A_1.Y))
		{
			return !AreClose(A_0.X, A_1.X);
		}
		return false;
	}

	internal static PointF MinYOf(PointF A_0, PointF A_1)
	{
		// On equal Y this returns the second point, while MaxYOf returns the first, so for a flat
		// segment MinYPoint and MaxYPoint give different ends.
		if (!(A_0.Y < A_1.Y))
		{
			return A_1;
		}
		return A_0;
	}

	internal static PointF MaxYOf(PointF A_0, PointF A_1)
	{
		if (!(A_1.Y > A_0.Y))
		{
			return A_0;
		}
		return A_1;
	}

	internal static PointF MinXOf(PointF A_0, PointF A_1)
	{
		// On equal X this returns the first point, while MaxXOf returns the second.
		if (!(A_1.X < A_0.X))
		{
			return A_0;
		}
		return A_1;
	}

	internal static PointF MaxXOf(PointF A_0, PointF A_1)
	{
		if (!(A_0.X > A_1.X))
		{
			return A_1;
		}
		return A_0;
	}

	internal Color LineColor
	{
		get
		{
			return lineColor;
		}
		set
		{
			lineColor = value;
		}
	}

	internal PointF StartPoint
	{
		get
		{
			return startPoint;
		}
	}

	internal PointF EndPoint
	{
		get
		{
			return endPoint;
		}
	}

	internal bool IsVertical()
	{
		return IsVerticalPoints(startPoint, endPoint);
	}

	internal bool IsHorizontal()
	{
		return IsHorizontalPoints(startPoint, endPoint);
	}

	internal PointF MinYPoint()
	{
		return MinYOf(startPoint, endPoint);
	}

	internal PointF MaxYPoint()
	{
		return MaxYOf(startPoint, endPoint);
	}

	internal PointF MinXPoint()
	{
		return MinXOf(startPoint, endPoint);
	}

	internal PointF MaxXPoint()
	{
		return MaxXOf(startPoint, endPoint);
	}

	internal static IComparer ByYOrder()
	{
		return yOrderComparer;
	}

	internal static IComparer ByXOrder()
	{
		return xOrderComparer;
	}

	internal float Thickness
	{
		get
		{
			return thickness;
		}
		set
		{
			thickness = value;
		}
	}

	/// <summary>
	/// One instance of each comparer is built here and handed out by ByYOrder and ByXOrder.
	/// </summary>
	static LineSegment2()
	{
		yOrderComparer = new YOrderComparer();
		xOrderComparer = new XOrderComparer();
	}

	private class YOrderComparer : IComparer
	{
		public int Compare(object A_0, object A_1)
		{
			LineSegment2 first = A_0 as LineSegment2;
			LineSegment2 second = A_1 as LineSegment2;
			// Throws when either argument is null or not a LineSegment2.
			if (IsEqualTo(first, null) || IsEqualTo(second, null))
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
			}
			// Orders first by the exact start X with no tolerance, then by the lower Y end, which
			// groups vertical segments by column from top to bottom.
			if (first.StartPoint.X != second.StartPoint.X)
			{
				if (first.StartPoint.X < second.StartPoint.X)
				{
					return -1;
				}
				return 1;
			}
			if (first.MinYPoint().Y < second.MinYPoint().Y)
			{
				return -1;
			}
			if (first.MinYPoint().Y > second.MinYPoint().Y)
			{
				return 1;
			}
			return 0;
		}

		public YOrderComparer()
		{
		}
	}

	private class XOrderComparer : IComparer
	{
		public int Compare(object A_0, object A_1)
		{
			LineSegment2 first = A_0 as LineSegment2;
			LineSegment2 second = A_1 as LineSegment2;
			if (IsEqualTo(first, null) || IsEqualTo(second, null))
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 5));
			}
			// Mirrors the Y comparer: orders by the exact start Y, then by the left X end, which
			// groups horizontal segments by row from left to right.
			if (first.StartPoint.Y != second.StartPoint.Y)
			{
				if (first.StartPoint.Y < second.StartPoint.Y)
				{
					return -1;
				}
				return 1;
			}
			if (first.MinXPoint().X < second.MinXPoint().X)
			{
				return -1;
			}
			if (first.MinXPoint().X > second.MinXPoint().X)
			{
				return 1;
			}
			return 0;
		}

		public XOrderComparer()
		{
		}
	}
}
