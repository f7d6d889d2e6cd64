/*
 * Models a straight line segment taken from a chart path, with tolerance-based tests for equality,
 * orientation, intersection and merging. Segments are built either from a path that IsLinePath
 * accepts or directly from two points. Orientation (horizontal, vertical or neither) is recomputed
 * from the endpoints on each query, using a fixed 0.01 tolerance. The two nested comparers let
 * callers sort collections of segments along either axis.
 */
using System.Collections;
using System.Drawing;
using System;
using LanvoDex.Actions;

internal class LineSegment2 : DrawableElement
{
	private const float DefaultTolerance = 0.01f;

	/// <summary>
	/// Replaced by the path's width in the path constructor; segments made from two points keep
	/// this value until LineWidth is set.
	/// </summary>
	private float lineWidth = 0.01f;

	private PointF startPoint;

	private PointF endPoint;

	private Color strokeColor;

	private static readonly IComparer horizontalComparer = new HorizontalOrderComparer();

	private static readonly IComparer verticalComparer = new VerticalOrderComparer();

	/// <summary>
	/// Reads the same figure-and-element structure that IsLinePath checks, so callers should test
	/// with IsLinePath first. The colour is read only when rvy() returns 0; otherwise strokeColor
	/// keeps its default value.
	/// </summary>
	internal LineSegment2(ChartPath path)
	{
		if (path.izw().yzn().rvy() == 0)
		{
			strokeColor = ColorConverter.ToColor(((BrushHandle)path.izw().yzn()).abbd());
		}
		lineWidth = path.izw().yzh();
		PathFigure2 figure = path.izm(0) as PathFigure2;
		PathElement element = figure.izm(0) as PathElement;
		if (element != null && element.adle().Count == 2)
		{
			startPoint = (PointF)element.adle()[0];
			endPoint = (PointF)element.adle()[1];
		}
	}

	internal LineSegment2(PointF start, PointF end)
	{
		startPoint = start;
		endPoint = end;
		strokeColor = Color.Empty;
	}

	/// <summary>
	/// Equality allows for the wider of the two line widths, ignores which end is the start, and
	/// needs an exact colour match.
	/// </summary>
	public override bool Equals(object obj)
	{
		bool result = false;
		LineSegment2 other = obj as LineSegment2;
		// Returns false for null or a non-segment. For a non-null argument, AreEqual calls
		// other.Equals(null), which itself returns false at this check.
		if (!AreNotEqual(other, null))
		{
			return false;
		}
		float tolerance = Math.Max(LineWidth, other.LineWidth);
		if (ArePointsClose(StartPoint, other.StartPoint, tolerance) && ArePointsClose(EndPoint, other.EndPoint, tolerance))
		{
			result = true;
		}
		else if (ArePointsClose(EndPoint, other.StartPoint, tolerance))
		{
			result = ArePointsClose(StartPoint, other.EndPoint, tolerance);
		}
		result &= StrokeColor == other.StrokeColor;
		return result;
	}

	public static bool AreEqual(LineSegment2 first, LineSegment2 second)
	{
		if (first != null)
		{
			return first.Equals(second);
		}
		return second == null;
	}

	public static bool AreNotEqual(LineSegment2 first, LineSegment2 second)
	{
		return !AreEqual(first, second);
	}

	public override int GetHashCode()
	{
		return startPoint.GetHashCode() ^ endPoint.GetHashCode() ^ strokeColor.GetHashCode();
	}

	/// <summary>
	/// Pen width is LineWidth, and both endpoints are shifted by subtracting the offset before
	/// drawing.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c(Graphics graphics, PointF offset)
	{
		using (Pen pen = new Pen(StrokeColor, LineWidth))
		{
			PointF start = new PointF(StartPoint.X - offset.X, StartPoint.Y - offset.Y);
			PointF end = new PointF(EndPoint.X - offset.X, EndPoint.Y - offset.Y);
			graphics.DrawLine(pen, start, end);
		}
	}

	internal bool Intersects(LineSegment2 other)
	{
		PointF intersection = default(PointF);
		return TryGetIntersection(other, out intersection);
	}

	/// <summary>
	/// RectangleF.Intersect yields an empty rectangle when there is no overlap, so a nonzero width
	/// or height means the shapes meet.
	/// </summary>
	internal bool Intersects(RectangleF rect)
	{
		RectangleF overlap = RectangleF.Intersect(rect, Bounds());
		if (overlap.Width != 0f || overlap.Height != 0f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Grows the endpoint box by half the line width on each side, e.g. (0,5)-(10,5) with width 2
	/// gives left -1, top 4, right 11, bottom 6.
	/// </summary>
	internal RectangleF Bounds()
	{
		float halfWidth = LineWidth / 2f;
		PointF left = Left;
		return RectangleF.FromLTRB(left.X - halfWidth, Top.Y - halfWidth, Right.X + halfWidth, Bottom.Y + halfWidth);
	}

	/// <summary>
	/// Checks only the coordinate across the segment, not whether the point falls within its
	/// length; non-vertical segments, diagonal ones included, compare Y.
	/// </summary>
	internal bool LiesOnLine(PointF point)
	{
		if (!IsVertical)
		{
			return AreClose(point.Y, EndPoint.Y, lineWidth);
		}
		return AreClose(point.X, EndPoint.X, lineWidth);
	}

	internal void Reverse()
	{
		PointF temp = startPoint;
		startPoint = endPoint;
		endPoint = temp;
	}

	/// <summary>
	/// Only two horizontal or two vertical segments can be merged. The result spans both extents at
	/// the first segment's Y or X, e.g. (0,5)-(10,5) and (8,5)-(20,5) give (0,5)-(20,5).
	/// </summary>
	internal static LineSegment2 Merge(LineSegment2 first, LineSegment2 second)
	{
		LineSegment2 result = null;
		if (first.IsHorizontal && second.IsHorizontal)
		{
			float left = Math.Min(first.Left.X, second.Left.X);
			float right = Math.Max(first.Right.X, second.Right.X);
			result = new LineSegment2(new PointF(left, first.StartPoint.Y), new PointF(right, first.StartPoint.Y));
		}
		else if (first.IsVertical && second.IsVertical)
		{
			float top = Math.Min(first.Top.Y, second.Top.Y);
			float bottom = Math.Max(first.Bottom.Y, second.Bottom.Y);
			result = new LineSegment2(new PointF(first.StartPoint.X, top), new PointF(first.StartPoint.X, bottom));
		}
		else
		{
			throw new ArgumentException("");
		}
		result.LineWidth = Math.Max(first.LineWidth, second.LineWidth);
		// Takes the wider line width, the lower layer number and the first segment's colour.
		result.SetLayer(Math.Min(first.GetLayer(), second.GetLayer()));
		result.StrokeColor = first.StrokeColor;
		return result;
	}

	/// <summary>
	/// Accepts only paths where izy() is null, izw() is present, jaa() is false and izn() is 1,
	/// whose first figure's first element holds exactly two points.
	/// </summary>
	internal static bool IsLinePath(ChartPath path)
	{
		if (path.izy() != null || path.izw() == null || path.jaa() || path.izn() != 1)
		{
			return false;
		}
		PathFigure2 figure = path.izm(0) as PathFigure2;
		if (figure == null)
		{
			return false;
		}
		PathElement element = figure.izm(0) as PathElement;
		if (element == null)
		{
			return false;
		}
		return element.adle().Count == 2;
	}

	/// <summary>
	/// Only horizontal/vertical pairs are handled, with a tolerance equal to the sum of both
	/// widths; diagonal segments never intersect.
	/// </summary>
	internal bool TryGetIntersection(LineSegment2 other, out PointF intersection)
	{
		bool result = false;
		intersection = PointF.Empty;
		float tolerance = LineWidth + other.LineWidth;
		if (IsHorizontal)
		{
			if (other.IsVertical)
			{
				// A crossing needs this segment's Y within the other's vertical span and the
				// other's X within this one's horizontal span, each widened by the tolerance.
				result = StartPoint.Y >= other.Top.Y - tolerance && StartPoint.Y <= other.Bottom.Y + tolerance && other.StartPoint.X >= Left.X - tolerance && other.StartPoint.X <= Right.X + tolerance;
				if (result)
				{
					intersection = new PointF(other.StartPoint.X, StartPoint.Y);
				}
			}
			else if (other.IsHorizontal)
			{
				// Two horizontal segments count as touching when an end of one lies within
				// tolerance of the facing end of the other.
				result = BoxRelations.PointDistance(Left, other.Right) <= tolerance;
				if (result)
				{
					intersection = Left;
				}
				else
				{
					result = BoxRelations.PointDistance(Right, other.Left) <= tolerance;
					intersection = other.Right;
				}
			}
		}
		else if (IsVertical)
		{
			if (other.IsHorizontal)
			{
				result = other.StartPoint.Y >= Top.Y - tolerance && other.StartPoint.Y <= Bottom.Y + tolerance && StartPoint.X >= other.Left.X - tolerance && StartPoint.X <= other.Right.X + tolerance;
				if (result)
				{
					intersection = new PointF(StartPoint.X, other.StartPoint.Y);
				}
			}
			else if (other.IsVertical)
			{
				// Same end-to-end test as the horizontal case, along the Y axis.
				result = BoxRelations.PointDistance(Top, other.Bottom) <= tolerance;
				if (result)
				{
					intersection = Top;
				}
				else
				{
					result = BoxRelations.PointDistance(Bottom, other.Top) <= tolerance;
					intersection = Bottom;
				}
			}
		}
		return result;
	}

	internal static bool ArePointsClose(PointF first, PointF second, float tolerance)
	{
		if (AreClose(first.X, second.X, tolerance))
		{
			return AreClose(first.Y, second.Y, tolerance);
		}
		return false;
	}

	internal static bool AreClose(float first, float second)
	{
		return AreClose(first, second, 0.01f);
	}

	internal static bool AreClose(float first, float second, float tolerance)
	{
		return BoxRelations.ApproximatelyEqualWithin(first, second, tolerance);
	}

	/// <summary>
	/// Needs equal X but distinct Y, so a zero-length segment is neither vertical nor horizontal;
	/// e.g. (3,0)-(3.005,10) is vertical.
	/// </summary>
	internal static bool IsVerticallyAligned(PointF first, PointF second)
	{
		if (AreClose(first.X, second.X))
		{
			return !AreClose(first.Y, second.Y);
		}
		return false;
	}

	internal static bool IsHorizontallyAligned(PointF first, PointF second)
	{
		if (AreClose(first.Y, second.Y))
		{
			return !AreClose(first.X, second.X);
		}
		return false;
	}

	/// <summary>
	/// Smaller Y counts as upper; on a tie the second point is returned.
	/// </summary>
	internal static PointF UpperOf(PointF first, PointF second)
	{
		if (first.Y < second.Y)
		{
			return first;
		}
		return second;
	}

	/// <summary>
	/// On a tie the first point is returned.
	/// </summary>
	internal static PointF LowerOf(PointF first, PointF second)
	{
		if (second.Y > first.Y)
		{
			return second;
		}
		return first;
	}

	/// <summary>
	/// On a tie the first point is returned.
	/// </summary>
	internal static PointF LeftmostOf(PointF first, PointF second)
	{
		if (!(second.X < first.X))
		{
			return first;
		}
		return second;
	}

	/// <summary>
	/// On a tie the second point is returned.
	/// </summary>
	internal static PointF RightmostOf(PointF first, PointF second)
	{
		if (first.X > second.X)
		{
			return first;
		}
		return second;
	}

	internal Color StrokeColor
	{
		get
		{
			return strokeColor;
		}
		set
		{
			strokeColor = value;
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

	internal bool IsVertical
	{
		get
		{
			return IsVerticallyAligned(startPoint, endPoint);
		}
	}

	internal bool IsHorizontal
	{
		get
		{
			return IsHorizontallyAligned(startPoint, endPoint);
		}
	}

	internal PointF Top
	{
		get
		{
			return UpperOf(startPoint, endPoint);
		}
	}

	internal PointF Bottom
	{
		get
		{
			return LowerOf(startPoint, endPoint);
		}
	}

	internal PointF Left
	{
		get
		{
			return LeftmostOf(startPoint, endPoint);
		}
	}

	internal PointF Right
	{
		get
		{
			return RightmostOf(startPoint, endPoint);
		}
	}

	internal static IComparer HorizontalComparer
	{
		get
		{
			return horizontalComparer;
		}
	}

	internal static IComparer VerticalComparer
	{
		get
		{
			return verticalComparer;
		}
	}

	internal float LineWidth
	{
		get
		{
			return lineWidth;
		}
		set
		{
			lineWidth = value;
		}
	}

	private class HorizontalOrderComparer : IComparer
	{
		/// <summary>
		/// Orders by start X, then by the upper endpoint's Y. Nulls and objects that are not
		/// segments throw ArgumentException.
		/// </summary>
		public int Compare(object x, object y)
		{
			int result = 0;
			LineSegment2 first = x as LineSegment2;
			LineSegment2 second = y as LineSegment2;
			if (AreEqual(first, null) || AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.b("", 18));
			}
			if (first.StartPoint.X != second.StartPoint.X)
			{
				if (first.StartPoint.X < second.StartPoint.X)
				{
					result = -1;
				}
				else
				{
					result = 1;
				}
			}
			else if (first.Top.Y < second.Top.Y)
			{
				result = -1;
			}
			else if (first.Top.Y > second.Top.Y)
			{
				result = 1;
			}
			return result;
		}
	}

	private class VerticalOrderComparer : IComparer
	{
		/// <summary>
		/// Orders by start Y, then by the leftmost endpoint's X. Nulls and objects that are not
		/// segments throw ArgumentException.
		/// </summary>
		public int Compare(object x, object y)
		{
			int result = 0;
			LineSegment2 first = x as LineSegment2;
			LineSegment2 second = y as LineSegment2;
			if (AreEqual(first, null) || AreEqual(second, null))
			{
				throw new ArgumentException(PdfNamedAction.b("", 15));
			}
			if (first.StartPoint.Y != second.StartPoint.Y)
			{
				if (first.StartPoint.Y < second.StartPoint.Y)
				{
					result = -1;
				}
				else
				{
					result = 1;
				}
			}
			else if (first.Left.X < second.Left.X)
			{
				result = -1;
			}
			else if (first.Left.X > second.Left.X)
			{
				result = 1;
			}
			return result;
		}
	}
}
