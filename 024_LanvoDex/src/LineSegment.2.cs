/*
 * Represents a straight line stroke, read from a drawn shape or built from two points, with the
 * geometry needed to compare, join, merge, sort and draw such strokes. Orientation and equality
 * tests all go through AreClose, so small differences are allowed, scaled by the stroke width or
 * by the fixed 0.01 tolerance. Top, bottom, left and right points are picked from the two
 * endpoints on demand, and Bounds, Touches, Merge and the two comparers build on them. Merge joins
 * two horizontal or two vertical segments into one spanning both, and XComparer and YComparer sort
 * segments by a fixed coordinate and then by their leading end.
 */
using System;
using System.Drawing;

internal class LineSegment : ElementBase3
{
	/// <summary>
	/// Tolerance used by the two-argument AreClose, and so by IsVerticalPair and IsHorizontalPair;
	/// it is also the initial value of width.
	/// </summary>
	private const float Tolerance = 0.01f;

	private PointF start;

	private PointF end;

	private Color lineColor;

	/// <summary>
	/// Both comparers are created once in the static constructor and exposed through XComparer and
	/// YComparer.
	/// </summary>
	private static readonly System.Collections.IComparer xComparer;

	private static readonly System.Collections.IComparer yComparer;

	private float width = Tolerance;

	/// <summary>
	/// Reads color, width and both endpoints from the shape. This is the same shape layout that
	/// IsStraightLine checks. The color is set only when the tested value is zero; otherwise it
	/// stays at the default Color, which is Empty.
	/// </summary>
	internal LineSegment(LineShape shape)
	{
		if ((int)shape.izq().yzn().rvy() == 0)
		{
			lineColor = ColorConverter.wud(((ChildInfo)shape.izq().yzn()).abaz());
		}
		width = shape.izq().yzh();
		PdfPath2 path = shape.izg(0) as PdfPath2;
		PointPath points = path.izg(0) as PointPath;
		// If the path holds other than two points, both endpoints stay at (0,0).
		if (points != null && points.Points.Count == 2)
		{
			start = (PointF)points.Points[0];
			end = (PointF)points.Points[1];
		}
	}

	/// <summary>
	/// Width keeps its initial Tolerance value, so callers such as Merge must set Width and
	/// LineColor afterwards.
	/// </summary>
	internal LineSegment(PointF start, PointF end)
	{
		this.start = start;
		this.end = end;
		lineColor = Color.Empty;
	}

	/// <summary>
	/// Two segments are equal when their endpoints match in either direction and their colors are
	/// identical. The match tolerance is the larger of the two widths, so widths 1 and 2 give a
	/// tolerance of 2.
	/// </summary>
	public override bool Equals(object obj)
	{
		bool result = false;
		LineSegment other = obj as LineSegment;
		if (other != null)
		{
			float tolerance = Math.Max(Width, other.Width);
			bool samePoints;
			if (PointsClose(Start, other.Start, tolerance) && PointsClose(End, other.End, tolerance))
			{
				samePoints = true;
			}
			else if (PointsClose(End, other.Start, tolerance))
			{
				samePoints = PointsClose(Start, other.End, tolerance);
			}
			else
			{
				samePoints = false;
			}
			result = samePoints;
			// Color is compared exactly, with no tolerance.
			result &= LineColor == other.LineColor;
		}
		return result;
	}

	public static bool operator ==(LineSegment left, LineSegment right)
	{
		// The cast to object avoids calling this operator recursively. Two nulls are equal, and a
		// null never equals a non-null.
		if ((object)left != null)
		{
			return left.Equals(right);
		}
		return (object)right == null;
	}

	public static bool operator !=(LineSegment left, LineSegment right)
	{
		return !(left == right);
	}

	public override int GetHashCode()
	{
		return start.GetHashCode() ^ end.GetHashCode() ^ lineColor.GetHashCode();
	}

	internal override void __n5feceb66ffc86f38d952786c(Graphics graphics, PointF offset)
	{
		// Each endpoint is shifted by subtracting the offset, so Start (5,5) with offset (2,3) is
		// drawn at (3,2).
		Pen pen = new Pen(LineColor, Width);
		try
		{
			PointF from = new PointF(Start.X - offset.X, Start.Y - offset.Y);
			PointF to = new PointF(End.X - offset.X, End.Y - offset.Y);
			graphics.DrawLine(pen, from, to);
		}
		finally
		{
			if (pen != null)
			{
				((IDisposable)pen).Dispose();
			}
		}
	}

	/// <summary>
	/// Discards the joint point when only a yes or no answer is needed.
	/// </summary>
	internal bool Touches(LineSegment other)
	{
		PointF joint;
		return Touches(other, out joint);
	}

	internal bool Intersects(RectangleF rect)
	{
		// RectangleF.Intersect yields an empty rectangle when the two do not overlap. The result
		// is false only when both the overlap's width and height are zero, so a zero-width strip
		// of overlap still counts as an intersection.
		RectangleF intersection = RectangleF.Intersect(rect, Bounds);
		if (intersection.Width == 0f)
		{
			return !(intersection.Height == 0f);
		}
		return true;
	}

	internal RectangleF Bounds
	{
		get
		{
			// Pads the box by half the stroke width on every side. A horizontal segment
			// (0,10)-(20,10) of width 2 gives left -1, top 9, right 21 and bottom 11.
			float half = Width / 2f;
			PointF left = LeftPoint;
			return RectangleF.FromLTRB(left.X - half, TopPoint.Y - half, RightPoint.X + half, BottomPoint.Y + half);
		}
	}

	/// <summary>
	/// Checks only one coordinate against End, within the stroke width: Y for segments that are not
	/// vertical, X for vertical ones. The point's position along the line is not checked.
	/// </summary>
	internal bool IsOnLine(PointF point)
	{
		if (!IsVertical)
		{
			return AreClose(point.Y, End.Y, width);
		}
		return AreClose(point.X, End.X, width);
	}

	/// <summary>
	/// Swaps Start and End. Because the top, bottom, left and right points are picked from both
	/// endpoints, only their tie cases can change.
	/// </summary>
	internal void Reverse()
	{
		PointF temp = start;
		start = end;
		end = temp;
	}

	/// <summary>
	/// Both inputs must be vertical or both horizontal, otherwise ArgumentException is thrown. The
	/// fixed coordinate comes from first, the extent spans both segments, and the width is the
	/// larger of the two; the color is first's. For example, vertical x=5 from 0 to 10 and vertical
	/// x=5 from 8 to 20 merge into x=5 from 0 to 20.
	/// </summary>
	internal static LineSegment Merge(LineSegment first, LineSegment second)
	{
		LineSegment merged;
		if (first.IsVertical && second.IsVertical)
		{
			float top = Math.Min(first.TopPoint.Y, second.TopPoint.Y);
			float bottom = Math.Max(first.BottomPoint.Y, second.BottomPoint.Y);
			PointF position = new PointF(first.Start.X, top);
			merged = new LineSegment(position, new PointF(first.Start.X, bottom));
		}
		else
		{
			if (!first.IsHorizontal || !second.IsHorizontal)
			{
				throw new ArgumentException("");
			}
			float left = Math.Min(first.LeftPoint.X, second.LeftPoint.X);
			float right = Math.Max(first.RightPoint.X, second.RightPoint.X);
			merged = new LineSegment(new PointF(left, first.Start.Y), new PointF(right, first.Start.Y));
		}
		merged.Width = Math.Max(first.Width, second.Width);
		merged.ijb(Math.Min(first.ija(), second.ija()));
		merged.LineColor = first.LineColor;
		return merged;
	}

	/// <summary>
	/// Accepts only a shape holding a single path whose first entry is a two-point point path. The
	/// first three checks reject the shape before its contents are examined.
	/// </summary>
	internal static bool IsStraightLine(LineShape shape)
	{
		if (shape.izs() != null)
		{
			return false;
		}
		if (shape.izq() == null)
		{
			return false;
		}
		if (shape.izu())
		{
			return false;
		}
		if (shape.Count != 1)
		{
			return false;
		}
		if (!(shape.izg(0) is PdfPath2))
		{
			return false;
		}
		if (!(((PdfPath2)shape.izg(0)).izg(0) is PointPath))
		{
			return false;
		}
		return ((PointPath)((PdfPath2)shape.izg(0)).izg(0)).Points.Count == 2;
	}

	/// <summary>
	/// The tolerance is the sum of both widths. A horizontal and a vertical segment touch when each
	/// one's fixed coordinate lies within the other's span widened by that tolerance, and the joint
	/// is where they cross. Two parallel segments touch when an end of one is within tolerance of
	/// the opposite end of the other, as measured by GeometryHelper3.aoca.
	/// </summary>
	internal bool Touches(LineSegment other, out PointF joint)
	{
		bool result = false;
		joint = PointF.Empty;
		float tolerance = Width + other.Width;
		if (IsHorizontal)
		{
			if (other.IsVertical)
			{
				// For example, horizontal y=10 from x=0 to 20 and vertical x=20 from y=10 to 30,
				// each of width 1, give a tolerance of 2. All four checks pass, and the joint is
				// (20,10).
				result = Start.Y >= other.TopPoint.Y - tolerance
					&& Start.Y <= other.BottomPoint.Y + tolerance
					&& other.Start.X >= LeftPoint.X - tolerance
					&& other.Start.X <= RightPoint.X + tolerance;
				if (result)
				{
					joint = new PointF(other.Start.X, Start.Y);
				}
				return result;
			}
			if (other.IsHorizontal)
			{
				// This segment's left end is compared with the other's right end first; only if
				// that fails is its right end compared with the other's left end.
				result = GeometryHelper3.aoca(LeftPoint, other.RightPoint) <= tolerance;
				if (result)
				{
					joint = LeftPoint;
					return result;
				}
				result = GeometryHelper3.aoca(RightPoint, other.LeftPoint) <= tolerance;
				joint = other.RightPoint;
			}
			return result;
		}
		// A segment that is neither horizontal nor vertical touches nothing, and joint stays
		// Empty.
		if (IsVertical)
		{
			if (other.IsHorizontal)
			{
				result = other.Start.Y >= TopPoint.Y - tolerance
					&& other.Start.Y <= BottomPoint.Y + tolerance
					&& Start.X >= other.LeftPoint.X - tolerance
					&& Start.X <= other.RightPoint.X + tolerance;
				if (result)
				{
					joint = new PointF(Start.X, other.Start.Y);
				}
				return result;
			}
			if (other.IsVertical)
			{
				result = GeometryHelper3.aoca(TopPoint, other.BottomPoint) <= tolerance;
				if (result)
				{
					joint = TopPoint;
					return result;
				}
				result = GeometryHelper3.aoca(BottomPoint, other.TopPoint) <= tolerance;
				joint = BottomPoint;
			}
		}
		return result;
	}

	/// <summary>
	/// Both coordinates must be close; Y is checked only when X passes.
	/// </summary>
	internal static bool PointsClose(PointF first, PointF second, float tolerance)
	{
		if (AreClose(first.X, second.X, tolerance))
		{
			return AreClose(first.Y, second.Y, tolerance);
		}
		return false;
	}

	internal static bool AreClose(float first, float second)
	{
		return AreClose(first, second, Tolerance);
	}

	internal static bool AreClose(float first, float second, float tolerance)
	{
		return GeometryHelper3.aobz(first, second, tolerance);
	}

	/// <summary>
	/// True when the X values agree within Tolerance but the Y values do not, so a segment whose
	/// endpoints coincide is neither vertical nor horizontal.
	/// </summary>
	internal static bool IsVerticalPair(PointF first, PointF second)
	{
		if (AreClose(first.X, second.X))
		{
			return !AreClose(first.Y, second.Y);
		}
		return false;
	}

	internal static bool IsHorizontalPair(PointF first, PointF second)
	{
		if (AreClose(first.Y, second.Y))
		{
			return !AreClose(first.X, second.X);
		}
		return false;
	}

	/// <summary>
	/// When the Y values are equal, second is returned, while MaxYOf returns first. On a horizontal
	/// segment, TopPoint is therefore End and BottomPoint is Start.
	/// </summary>
	internal static PointF MinYOf(PointF first, PointF second)
	{
		if (!(first.Y < second.Y))
		{
			return second;
		}
		return first;
	}

	internal static PointF MaxYOf(PointF first, PointF second)
	{
		if (!(second.Y > first.Y))
		{
			return first;
		}
		return second;
	}

	/// <summary>
	/// When the X values are equal, first is returned, while MaxXOf returns second. On a vertical
	/// segment, LeftPoint is therefore Start and RightPoint is End.
	/// </summary>
	internal static PointF MinXOf(PointF first, PointF second)
	{
		if (!(second.X < first.X))
		{
			return first;
		}
		return second;
	}

	internal static PointF MaxXOf(PointF first, PointF second)
	{
		if (!(first.X > second.X))
		{
			return second;
		}
		return first;
	}

	internal Color LineColor
	{
		get { return lineColor; }
		set { lineColor = value; }
	}

	internal PointF Start
	{
		get { return start; }
	}

	internal PointF End
	{
		get { return end; }
	}

	internal bool IsVertical
	{
		get { return IsVerticalPair(start, end); }
	}

	internal bool IsHorizontal
	{
		get { return IsHorizontalPair(start, end); }
	}

	internal PointF TopPoint
	{
		get { return MinYOf(start, end); }
	}

	internal PointF BottomPoint
	{
		get { return MaxYOf(start, end); }
	}

	internal PointF LeftPoint
	{
		get { return MinXOf(start, end); }
	}

	internal PointF RightPoint
	{
		get { return MaxXOf(start, end); }
	}

	internal static System.Collections.IComparer XComparer
	{
		get { return xComparer; }
	}

	internal static System.Collections.IComparer YComparer
	{
		get { return yComparer; }
	}

	internal float Width
	{
		get { return width; }
		set { width = value; }
	}

	static LineSegment()
	{
		xComparer = new XOrderComparer();
		yComparer = new YOrderComparer();
	}

	/// <summary>
	/// Orders segments by Start.X and then by TopPoint.Y, returning 0 only when both are equal. An
	/// argument that is null or not a LineSegment throws ArgumentException.
	/// </summary>
	private class XOrderComparer : System.Collections.IComparer
	{
		public int Compare(object x, object y)
		{
			LineSegment first = x as LineSegment;
			LineSegment second = y as LineSegment;
			if (first == null || second == null)
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15));
			}
			// These comparisons are exact float comparisons, unlike the tolerance tests used
			// elsewhere.
			if (first.Start.X != second.Start.X)
			{
				if (first.Start.X < second.Start.X)
				{
					return -1;
				}
				return 1;
			}
			if (first.TopPoint.Y < second.TopPoint.Y)
			{
				return -1;
			}
			if (first.TopPoint.Y > second.TopPoint.Y)
			{
				return 1;
			}
			return 0;
		}
	}

	/// <summary>
	/// Orders segments by Start.Y and then by LeftPoint.X, again with exact comparisons. An
	/// argument that is null or not a LineSegment throws ArgumentException.
	/// </summary>
	private class YOrderComparer : System.Collections.IComparer
	{
		public int Compare(object x, object y)
		{
			LineSegment first = x as LineSegment;
			LineSegment second = y as LineSegment;
			if (first == null || second == null)
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 9));
			}
			if (first.Start.Y != second.Start.Y)
			{
				if (first.Start.Y < second.Start.Y)
				{
					return -1;
				}
				return 1;
			}
			if (first.LeftPoint.X < second.LeftPoint.X)
			{
				return -1;
			}
			if (first.LeftPoint.X > second.LeftPoint.X)
			{
				return 1;
			}
			return 0;
		}
	}
}
