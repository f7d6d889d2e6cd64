/*
 * Models a straight line segment with a color and a width, built either from an ElementKey whose
 * single subpath holds exactly two points (IsLineItem tests this shape first) or from two points
 * directly. Equality, containment and intersection all allow a tolerance, so segments that nearly
 * coincide compare equal whichever way they run. Union merges two vertical or two horizontal
 * segments into one spanning both. The two static comparers sort segments by start X then top Y,
 * or by start Y then left X.
 */
using System;
using System.Collections;
using System.Drawing;

internal class LineShape : ShapeBase
{
	/// <summary>
	/// Orders lines by Start.X, breaking ties on the Y of the upper endpoint, using exact float
	/// comparisons with no tolerance. A null argument, or one that is not a LineShape (the as cast
	/// yields null), raises ArgumentException.
	/// </summary>
	private class XThenYComparer : IComparer
	{
		public int Compare(object A_0, object A_1)
		{
			int result = 0;
			LineShape first = A_0 as LineShape;
			LineShape second = A_1 as LineShape;
			if (LineShape.AreEqual(first, null) || LineShape.AreEqual(second, null))
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));
			}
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
			return result;
		}
	}

	/// <summary>
	/// Mirror of XThenYComparer: orders by Start.Y, then by the X of the left endpoint.
	/// </summary>
	private class YThenXComparer : IComparer
	{
		public int Compare(object A_0, object A_1)
		{
			int result = 0;
			LineShape first = A_0 as LineShape;
			LineShape second = A_1 as LineShape;
			if (LineShape.AreEqual(first, null) || LineShape.AreEqual(second, null))
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 14));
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
			return result;
		}
	}

	/// <summary>
	/// Tolerance for the two-argument AlmostEqual, which IsVerticalBetween and IsHorizontalBetween
	/// use, so orientation is judged independently of line width.
	/// </summary>
	private const float DefaultTolerance = 0.01f;

	private PointF start;

	private PointF end;

	private Color lineColor;

	private static readonly IComparer xComparer;

	private static readonly IComparer yComparer;

	private float lineWidth = 0.01f;

	/// <summary>
	/// Call only after IsLineItem accepts the key; this constructor assumes the first item is a
	/// ShapeGroup. The color is read only when the brush kind check passes and the brush can be
	/// cast to SolidPaint, otherwise lineColor keeps its default.
	/// </summary>
	internal LineShape(ElementKey key)
	{
		if (key.GetStroke().GetBrush().GetKind() == 0)
		{
			lineColor = ColorHelper.ToColor(((SolidPaint)key.GetStroke().GetBrush()).GetColor());
		}
		lineWidth = key.GetStroke().GetWidth();
		ShapeGroup group = key.GetItem(0) as ShapeGroup;
		PointList pointList = group.GetItem(0) as PointList;
		// With any point count other than two, start and end remain at (0,0).
		if (pointList != null && pointList.GetPoints().Count == 2)
		{
			start = (PointF)pointList.GetPoints()[0];
			end = (PointF)pointList.GetPoints()[1];
		}
	}

	internal LineShape(PointF start, PointF end)
	{
		this.start = start;
		this.end = end;
		lineColor = Color.Empty;
	}

	/// <summary>
	/// Tolerance is the larger of the two widths. Endpoints may match in the same order or
	/// reversed, so (0,0)-(10,0) equals (10,0)-(0,0) through the second branch; colors must match
	/// exactly.
	/// </summary>
	public override bool Equals(object obj)
	{
		bool result = false;
		LineShape other = obj as LineShape;
		if (AreNotEqual(other, null))
		{
			float tolerance = Math.Max(LineWidth, other.LineWidth);
			bool match;
			if (AlmostEqual(Start, other.Start, tolerance) && AlmostEqual(End, other.End, tolerance))
			{
				match = true;
			}
			else if (AlmostEqual(End, other.Start, tolerance))
			{
				match = AlmostEqual(Start, other.End, tolerance);
			}
			else
			{
				match = false;
			}
			result = match && LineColor == other.LineColor;
		}
		return result;
	}

	/// <summary>
	/// Casting to object forces reference null checks; two nulls are equal, and one null against a
	/// line is not.
	/// </summary>
	public static bool AreEqual(LineShape first, LineShape second)
	{
		if ((object)first != null)
		{
			return first.Equals(second);
		}
		return (object)second == null;
	}

	public static bool AreNotEqual(LineShape first, LineShape second)
	{
		return !AreEqual(first, second);
	}

	public override int GetHashCode()
	{
		return start.GetHashCode() ^ end.GetHashCode() ^ lineColor.GetHashCode();
	}

	internal override void Draw(Graphics graphics, PointF offset)
	{
		// The offset is subtracted from both endpoints, shifting line coordinates into the drawing
		// surface's space; the pen is disposed after the single DrawLine.
		using (Pen pen = new Pen(LineColor, LineWidth))
		{
			PointF point = new PointF(Start.X - offset.X, Start.Y - offset.Y);
			PointF point2 = new PointF(End.X - offset.X, End.Y - offset.Y);
			graphics.DrawLine(pen, point, point2);
		}
	}

	internal bool Intersects(LineShape other)
	{
		PointF intersection;
		return TryGetIntersection(other, out intersection);
	}

	/// <summary>
	/// RectangleF.Intersect gives a zero-sized rectangle when there is no overlap, so any nonzero
	/// width or height counts as a hit.
	/// </summary>
	internal bool Intersects(RectangleF rectangle)
	{
		RectangleF intersection = RectangleF.Intersect(rectangle, Bounds());
		return intersection.Width != 0f || intersection.Height != 0f;
	}

	/// <summary>
	/// Padded by half the width on every side; (2,5)-(8,5) with width 1 gives left 1.5, top 4.5,
	/// right 8.5, bottom 5.5.
	/// </summary>
	internal RectangleF Bounds()
	{
		float num = LineWidth / 2f;
		PointF left = LeftPoint;
		return RectangleF.FromLTRB(left.X - num, TopPoint.Y - num, RightPoint.X + num, BottomPoint.Y + num);
	}

	/// <summary>
	/// Compares only the coordinate across the line with End, within lineWidth, and does not look
	/// at where along the line the point falls.
	/// </summary>
	internal bool Contains(PointF point)
	{
		if (!IsVertical)
		{
			return AlmostEqual(point.Y, End.Y, lineWidth);
		}
		return AlmostEqual(point.X, End.X, lineWidth);
	}

	internal void SwapEnds()
	{
		PointF temp = start;
		start = end;
		end = temp;
	}

	/// <summary>
	/// Vertical is tested before horizontal. (0,0)-(0,4) and (0,3)-(0,9) give (0,0)-(0,9), placed
	/// at the first line's X. The result takes the larger width, the smaller order and the first
	/// line's color; mixed or diagonal pairs throw.
	/// </summary>
	internal static LineShape Union(LineShape first, LineShape second)
	{
		LineShape result;
		if (first.IsVertical && second.IsVertical)
		{
			float top = Math.Min(first.TopPoint.Y, second.TopPoint.Y);
			float bottom = Math.Max(first.BottomPoint.Y, second.BottomPoint.Y);
			PointF point = new PointF(first.Start.X, top);
			result = new LineShape(point, new PointF(first.Start.X, bottom));
		}
		else if (first.IsHorizontal && second.IsHorizontal)
		{
			float left = Math.Min(first.LeftPoint.X, second.LeftPoint.X);
			float right = Math.Max(first.RightPoint.X, second.RightPoint.X);
			PointF point = new PointF(left, first.Start.Y);
			PointF point2 = new PointF(right, first.Start.Y);
			result = new LineShape(point, point2);
		}
		else
		{
			throw new ArgumentException("");
		}
		result.LineWidth = Math.Max(first.LineWidth, second.LineWidth);
		result.SetOrder(Math.Min(first.GetOrder(), second.GetOrder()));
		result.LineColor = first.LineColor;
		return result;
	}

	/// <summary>
	/// Accepts only an unfilled, stroked, open key with a single item whose first entry is a
	/// two-point list.
	/// </summary>
	internal static bool IsLineItem(ElementKey key)
	{
		if (key.GetFill() != null || key.GetStroke() == null || key.IsClosed() || key.GetCount() != 1)
		{
			return false;
		}
		ShapeGroup group = key.GetItem(0) as ShapeGroup;
		if (group == null)
		{
			return false;
		}
		PointList pointList = group.GetItem(0) as PointList;
		return pointList != null && pointList.GetPoints().Count == 2;
	}

	/// <summary>
	/// Tolerance is the sum of both widths. Diagonal lines on either side yield false and
	/// PointF.Empty.
	/// </summary>
	internal bool TryGetIntersection(LineShape other, out PointF intersection)
	{
		bool result = false;
		intersection = PointF.Empty;
		float tolerance = LineWidth + other.LineWidth;
		if (IsHorizontal)
		{
			if (other.IsVertical)
			{
				// Horizontal (0,5)-(10,5) and vertical (4,0)-(4,3), both width 1: tolerance 2, and
				// 5 <= 3 + 2, so they meet at (4,5).
				result = Start.Y >= other.TopPoint.Y - tolerance && Start.Y <= other.BottomPoint.Y + tolerance && other.Start.X >= LeftPoint.X - tolerance && other.Start.X <= RightPoint.X + tolerance;
				if (result)
				{
					intersection = new PointF(other.Start.X, Start.Y);
				}
			}
			else if (other.IsHorizontal)
			{
				// Parallel horizontal lines only count as meeting end to end: this line's left end
				// against the other's right end, then its right end against the other's left end.
				result = MathHelper.Distance(LeftPoint, other.RightPoint) <= tolerance;
				if (result)
				{
					intersection = LeftPoint;
				}
				else
				{
					result = MathHelper.Distance(RightPoint, other.LeftPoint) <= tolerance;
					intersection = RightPoint;
				}
			}
		}
		else if (IsVertical)
		{
			if (other.IsHorizontal)
			{
				result = other.Start.Y >= TopPoint.Y - tolerance && other.Start.Y <= BottomPoint.Y + tolerance && Start.X >= other.LeftPoint.X - tolerance && Start.X <= other.RightPoint.X + tolerance;
				if (result)
				{
					intersection = new PointF(Start.X, other.Start.Y);
				}
			}
			else if (other.IsVertical)
			{
				// Same end-to-end test for two vertical lines: this top against the other's
				// bottom, then this bottom against the other's top.
				result = MathHelper.Distance(TopPoint, other.BottomPoint) <= tolerance;
				if (result)
				{
					intersection = TopPoint;
				}
				else
				{
					result = MathHelper.Distance(BottomPoint, other.TopPoint) <= tolerance;
					intersection = BottomPoint;
				}
			}
		}
		return result;
	}

	internal static bool AlmostEqual(PointF first, PointF second, float tolerance)
	{
		if (AlmostEqual(first.X, second.X, tolerance))
		{
			return AlmostEqual(first.Y, second.Y, tolerance);
		}
		return false;
	}

	internal static bool AlmostEqual(float first, float second)
	{
		return AlmostEqual(first, second, DefaultTolerance);
	}

	internal static bool AlmostEqual(float first, float second, float tolerance)
	{
		return MathHelper.AlmostEqual(first, second, (double)tolerance);
	}

	/// <summary>
	/// A zero-length segment is neither vertical nor horizontal, since both coordinates match
	/// within DefaultTolerance.
	/// </summary>
	internal static bool IsVerticalBetween(PointF first, PointF second)
	{
		if (AlmostEqual(first.X, second.X))
		{
			return !AlmostEqual(first.Y, second.Y);
		}
		return false;
	}

	internal static bool IsHorizontalBetween(PointF first, PointF second)
	{
		if (AlmostEqual(first.Y, second.Y))
		{
			return !AlmostEqual(first.X, second.X);
		}
		return false;
	}

	/// <summary>
	/// On equal Y the second point is returned; MaxY and MinX return the first on a tie, and MaxX
	/// returns the second.
	/// </summary>
	internal static PointF MinY(PointF first, PointF second)
	{
		return first.Y < second.Y ? first : second;
	}

	internal static PointF MaxY(PointF first, PointF second)
	{
		return second.Y > first.Y ? second : first;
	}

	internal static PointF MinX(PointF first, PointF second)
	{
		return second.X < first.X ? second : first;
	}

	internal static PointF MaxX(PointF first, PointF second)
	{
		if (first.X > second.X)
		{
			return first;
		}
		return second;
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

	internal PointF Start
	{
		get
		{
			return start;
		}
	}

	internal PointF End
	{
		get
		{
			return end;
		}
	}

	internal bool IsVertical
	{
		get
		{
			return IsVerticalBetween(start, end);
		}
	}

	internal bool IsHorizontal
	{
		get
		{
			return IsHorizontalBetween(start, end);
		}
	}

	internal PointF TopPoint
	{
		get
		{
			return MinY(start, end);
		}
	}

	internal PointF BottomPoint
	{
		get
		{
			return MaxY(start, end);
		}
	}

	internal PointF LeftPoint
	{
		get
		{
			return MinX(start, end);
		}
	}

	internal PointF RightPoint
	{
		get
		{
			return MaxX(start, end);
		}
	}

	internal static IComparer XComparer
	{
		get
		{
			return xComparer;
		}
	}

	internal static IComparer YComparer
	{
		get
		{
			return yComparer;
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

	/// <summary>
	/// Both comparers are stateless, so a single shared instance of each is created here.
	/// </summary>
	static LineShape()
	{
		xComparer = new XThenYComparer();
		yComparer = new YThenXComparer();
	}
}
