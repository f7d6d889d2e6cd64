using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// A straight stroke kept as two end points plus colour and width, with tolerant equality, bounds,
/// intersection and merging for horizontal and vertical lines; IsValidLine decides which paths the
/// path constructor can read.
/// </summary>
internal class LineSegment : OverlayBase
{
	/// <summary>
	/// The fixed tolerance used by IsVertical and IsHorizontal when deciding a line's direction.
	/// </summary>
	private const float DefaultTolerance = 0.01f;

	private PointF start;

	private PointF end;

	private Color color;

	private static readonly IComparer verticalComparer;

	private static readonly IComparer horizontalComparer;

	/// <summary>
	/// Segments built from two points keep this width; the path constructor replaces it with the
	/// stroke width.
	/// </summary>
	private float thickness = 0.01f;

	internal LineSegment(PdfPath2 path)
	{
		// For a brush that is not solid, color keeps its default value.
		if (path.Stroke.Brush.BrushType == BrushType.Solid)
		{
			color = ColorConverter2.ToColor(((ColorFill)path.Stroke.Brush).Color);
		}
		thickness = path.Stroke.Width;
		PathFigure2 figure = path[0] as PathFigure2;
		PointPath points = figure[0] as PointPath;
		// When the first figure does not hold exactly two points, start and end stay at their
		// default (0,0). IsValidLine checks for this shape before the constructor is used.
		if (points != null && points.GetDefault().Count == 2)
		{
			start = (PointF)points.GetDefault()[0];
			end = (PointF)points.GetDefault()[1];
		}
	}

	internal LineSegment(PointF start, PointF end)
	{
		this.start = start;
		this.end = end;
		color = Color.Empty;
	}

	public override bool Equals(object obj)
	{
		bool result = false;
		LineSegment other = obj as LineSegment;
		if (other != null)
		{
			// The tolerance is the larger of the two widths; widths 0.5 and 1 give 1. Both end
			// orders are accepted, so A→B equals B→A.
			float tolerance = Math.Max(Thickness, other.Thickness);
			result = (NearlyEquals(StartPoint, other.StartPoint, tolerance) && NearlyEquals(EndPoint, other.EndPoint, tolerance))
				|| (NearlyEquals(EndPoint, other.StartPoint, tolerance) && NearlyEquals(StartPoint, other.EndPoint, tolerance));
			result &= LineColor == other.LineColor;
		}
		return result;
	}

	public static bool operator ==(LineSegment left, LineSegment right)
	{
		// A null left side equals only a null right side; otherwise Equals decides, and Equals
		// returns false for null.
		if (!ReferenceEquals(left, null))
		{
			return left.Equals(right);
		}
		return ReferenceEquals(right, null);
	}

	public static bool operator !=(LineSegment left, LineSegment right)
	{
		return !(left == right);
	}

	public override int GetHashCode()
	{
		return start.GetHashCode() ^ end.GetHashCode() ^ color.GetHashCode();
	}

	internal override void Draw(Graphics graphics, PointF offset)
	{
		using (Pen pen = new Pen(LineColor, Thickness))
		{
			// Subtracting offset moves the line into the coordinate space of the target graphics.
			PointF from = new PointF(StartPoint.X - offset.X, StartPoint.Y - offset.Y);
			PointF to = new PointF(EndPoint.X - offset.X, EndPoint.Y - offset.Y);
			graphics.DrawLine(pen, from, to);
		}
	}

	internal bool Intersects(LineSegment other)
	{
		PointF point;
		return TryIntersect(other, out point);
	}

	internal bool IntersectsRect(RectangleF rect)
	{
		// RectangleF.Intersect gives an empty rectangle when the two do not overlap. A result that
		// is zero in only one direction, such as a shared edge, still counts as a hit.
		RectangleF intersection = RectangleF.Intersect(rect, GetBounds());
		if (intersection.Width == 0f)
		{
			return intersection.Height != 0f;
		}
		return true;
	}

	internal RectangleF GetBounds()
	{
		// Half the width is added on every side, so (2,5)-(8,5) with width 2 gives left 1, top 4,
		// right 9, bottom 6.
		float half = Thickness / 2f;
		return RectangleF.FromLTRB(LeftPoint.X - half, UpperPoint.Y - half, RightPoint.X + half, LowerPoint.Y + half);
	}

	internal bool ContainsPoint(PointF point)
	{
		// Only the coordinate across the line is compared with the width as tolerance. The
		// position along the line is not tested, and a line that is not vertical is treated as
		// horizontal.
		if (!IsVerticalLine)
		{
			return NearlyEquals(point.Y, EndPoint.Y, thickness);
		}
		return NearlyEquals(point.X, EndPoint.X, thickness);
	}

	internal void SwapEndpoints()
	{
		PointF temp = start;
		start = end;
		end = temp;
	}

	internal static LineSegment Merge(LineSegment first, LineSegment second)
	{
		LineSegment merged;
		// The merged line takes the first segment's X (vertical case) or Y (horizontal case) and
		// spans from the smallest to the largest end of both.
		if (first.IsVerticalLine && second.IsVerticalLine)
		{
			float top = Math.Min(first.UpperPoint.Y, second.UpperPoint.Y);
			float bottom = Math.Max(first.LowerPoint.Y, second.LowerPoint.Y);
			merged = new LineSegment(new PointF(first.StartPoint.X, top), new PointF(first.StartPoint.X, bottom));
		}
		else if (first.IsHorizontalLine && second.IsHorizontalLine)
		{
			float left = Math.Min(first.LeftPoint.X, second.LeftPoint.X);
			float right = Math.Max(first.RightPoint.X, second.RightPoint.X);
			merged = new LineSegment(new PointF(left, first.StartPoint.Y), new PointF(right, first.StartPoint.Y));
		}
		else
		{
			throw new ArgumentException("");
		}
		// The merged line takes the larger width, the lower ZOrder and the colour of the first
		// segment.
		merged.Thickness = Math.Max(first.Thickness, second.Thickness);
		merged.ZOrder = Math.Min(first.ZOrder, second.ZOrder);
		merged.LineColor = first.LineColor;
		return merged;
	}

	internal static bool IsValidLine(PdfPath2 path)
	{
		// A usable line has a stroke, no fill, is not closed and has exactly one figure whose
		// first element is a point list of two points.
		if (path.Fill != null || path.Stroke == null || path.IsClosed || path.Count != 1)
		{
			return false;
		}
		PathFigure2 figure = path[0] as PathFigure2;
		if (figure == null)
		{
			return false;
		}
		PointPath points = figure[0] as PointPath;
		if (points == null)
		{
			return false;
		}
		return points.GetDefault().Count == 2;
	}

	internal bool TryIntersect(LineSegment other, out PointF point)
	{
		bool result = false;
		point = PointF.Empty;
		// Here the tolerance is the sum of the two widths, not the larger one as in Equals.
		float tolerance = Thickness + other.Thickness;
		if (IsHorizontalLine)
		{
			if (other.IsVerticalLine)
			{
				// Horizontal against vertical: the horizontal Y must lie within the vertical span
				// and the vertical X within the horizontal span, each widened by tolerance. For
				// y=5 over x 0..10 (width 1) and x=10.5 over y 0..4.5 (width 0.5), tolerance is
				// 1.5, 5 ≤ 6 and 10.5 ≤ 11.5, giving point (10.5,5).
				result = StartPoint.Y >= other.UpperPoint.Y - tolerance
					&& StartPoint.Y <= other.LowerPoint.Y + tolerance
					&& other.StartPoint.X >= LeftPoint.X - tolerance
					&& other.StartPoint.X <= RightPoint.X + tolerance;
				if (result)
				{
					point = new PointF(other.StartPoint.X, StartPoint.Y);
				}
			}
			else if (other.IsHorizontalLine)
			{
				// Two horizontal lines meet only end to end: this line's left end near the other's
				// right end, or its right end near the other's left end.
				result = GeometryHelper2.Distance(LeftPoint, other.RightPoint) <= tolerance;
				if (result)
				{
					point = LeftPoint;
				}
				else
				{
					result = GeometryHelper2.Distance(RightPoint, other.LeftPoint) <= tolerance;
					point = RightPoint;
				}
			}
		}
		else if (IsVerticalLine)
		{
			if (other.IsHorizontalLine)
			{
				result = other.StartPoint.Y >= UpperPoint.Y - tolerance
					&& other.StartPoint.Y <= LowerPoint.Y + tolerance
					&& StartPoint.X >= other.LeftPoint.X - tolerance
					&& StartPoint.X <= other.RightPoint.X + tolerance;
				if (result)
				{
					point = new PointF(StartPoint.X, other.StartPoint.Y);
				}
			}
			else if (other.IsVerticalLine)
			{
				// Two vertical lines meet the same way, top end near the other's bottom end or
				// bottom end near the other's top end.
				result = GeometryHelper2.Distance(UpperPoint, other.LowerPoint) <= tolerance;
				if (result)
				{
					point = UpperPoint;
				}
				else
				{
					result = GeometryHelper2.Distance(LowerPoint, other.UpperPoint) <= tolerance;
					point = LowerPoint;
				}
			}
		}
		return result;
	}

	internal static bool NearlyEquals(PointF first, PointF second, float tolerance)
	{
		if (NearlyEquals(first.X, second.X, tolerance))
		{
			return NearlyEquals(first.Y, second.Y, tolerance);
		}
		return false;
	}

	internal static bool NearlyEquals(float first, float second)
	{
		return NearlyEquals(first, second, DefaultTolerance);
	}

	internal static bool NearlyEquals(float first, float second, float tolerance)
	{
		return GeometryHelper2.NearlyEquals(first, second, tolerance);
	}

	internal static bool IsVertical(PointF first, PointF second)
	{
		// A line whose ends coincide in both coordinates is neither vertical nor horizontal, so
		// Merge rejects it and TryIntersect returns false for it.
		if (NearlyEquals(first.X, second.X))
		{
			return !NearlyEquals(first.Y, second.Y);
		}
		return false;
	}

	internal static bool IsHorizontal(PointF first, PointF second)
	{
		if (NearlyEquals(first.Y, second.Y))
		{
			return !NearlyEquals(first.X, second.X);
		}
		return false;
	}

	internal static PointF MinY(PointF first, PointF second)
	{
		// On equal Y the second point is returned; MaxY returns the first, MinX the first and MaxX
		// the second on a tie.
		if (!(first.Y < second.Y))
		{
			return second;
		}
		return first;
	}

	internal static PointF MaxY(PointF first, PointF second)
	{
		if (!(second.Y > first.Y))
		{
			return first;
		}
		return second;
	}

	internal static PointF MinX(PointF first, PointF second)
	{
		if (!(second.X < first.X))
		{
			return first;
		}
		return second;
	}

	internal static PointF MaxX(PointF first, PointF second)
	{
		if (!(first.X > second.X))
		{
			return second;
		}
		return first;
	}

	internal Color LineColor
	{
		get { return color; }
		set { color = value; }
	}

	internal PointF StartPoint
	{
		get { return start; }
	}

	internal PointF EndPoint
	{
		get { return end; }
	}

	internal bool IsVerticalLine
	{
		get { return IsVertical(start, end); }
	}

	internal bool IsHorizontalLine
	{
		get { return IsHorizontal(start, end); }
	}

	internal PointF UpperPoint
	{
		get { return MinY(start, end); }
	}

	internal PointF LowerPoint
	{
		get { return MaxY(start, end); }
	}

	internal PointF LeftPoint
	{
		get { return MinX(start, end); }
	}

	internal PointF RightPoint
	{
		get { return MaxX(start, end); }
	}

	internal static IComparer VerticalComparer
	{
		get { return verticalComparer; }
	}

	internal static IComparer HorizontalComparer
	{
		get { return horizontalComparer; }
	}

	internal float Thickness
	{
		get { return thickness; }
		set { thickness = value; }
	}

	/// <summary>
	/// The static constructor creates both comparers once; they are shared by all callers.
	/// </summary>
	static LineSegment()
	{
		verticalComparer = new YThenXComparer();
		horizontalComparer = new XThenYComparer();
	}

	private class YThenXComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			LineSegment first = x as LineSegment;
			LineSegment second = y as LineSegment;
			if (first == null || second == null)
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 11));
			}
			// Vertical lines are ordered first by StartPoint.X, then by their top Y, so lines on
			// the same X are ordered top to bottom.
			if (first.StartPoint.X != second.StartPoint.X)
			{
				return first.StartPoint.X < second.StartPoint.X ? -1 : 1;
			}
			if (first.UpperPoint.Y < second.UpperPoint.Y)
			{
				return -1;
			}
			if (second.UpperPoint.Y < first.UpperPoint.Y)
			{
				return 1;
			}
			return 0;
		}
	}

	private class XThenYComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			LineSegment first = x as LineSegment;
			LineSegment second = y as LineSegment;
			if (first == null || second == null)
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 9));
			}
			// Horizontal lines are ordered first by StartPoint.Y, then by their left X, so lines
			// on the same Y are ordered left to right.
			if (first.StartPoint.Y != second.StartPoint.Y)
			{
				return first.StartPoint.Y < second.StartPoint.Y ? -1 : 1;
			}
			if (first.LeftPoint.X < second.LeftPoint.X)
			{
				return -1;
			}
			if (second.LeftPoint.X < first.LeftPoint.X)
			{
				return 1;
			}
			return 0;
		}
	}
}
