/*
 * Models a stroked straight line between two points, with a color and a pen width, that can draw
 * itself shifted by an offset. Instances come either from a drawing action that passes CanCreate
 * or directly from two points, as Merge does. The width also serves as a matching tolerance:
 * Equals, Intersects and LiesOnLine accept coordinates within the segments' widths. IsVertical and
 * IsHorizontal use the fixed 0.01 tolerance instead. Two shared comparers sort segments by one
 * start coordinate and then by an end coordinate on the other axis.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;

internal class LineSegment3 : SegmentCollectionBase
{
	/// <summary>
	/// Orders by Start.X, then by the lower end's Y. Either argument not being a LineSegment3,
	/// including null, throws ArgumentException.
	/// </summary>
	private class ByYComparer2 : IComparer
	{
		public int Compare(object x, object y)
		{
			LineSegment3 first = x as LineSegment3;
			LineSegment3 second = y as LineSegment3;
			int result;
			if (first == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 8));
			}
			if (second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 8));
			}
			if (first.Start.X != second.Start.X)
			{
				result = first.Start.X < second.Start.X ? -1 : 1;
			}
			else if (first.LowerEnd.Y < second.LowerEnd.Y)
			{
				result = -1;
			}
			else if (first.LowerEnd.Y > second.LowerEnd.Y)
			{
				result = 1;
			}
			else
			{
				result = 0;
			}
			return result;
		}
	}

	/// <summary>
	/// Orders by Start.Y, then by the left end's X, so segments sharing a start row sort left to
	/// right.
	/// </summary>
	private class ByXComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			LineSegment3 first = x as LineSegment3;
			LineSegment3 second = y as LineSegment3;
			int result;
			if (first == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 4));
			}
			if (second == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 4));
			}
			if (first.Start.Y != second.Start.Y)
			{
				result = first.Start.Y < second.Start.Y ? -1 : 1;
			}
			else if (first.LeftEnd.X < second.LeftEnd.X)
			{
				result = -1;
			}
			else if (first.LeftEnd.X > second.LeftEnd.X)
			{
				result = 1;
			}
			else
			{
				result = 0;
			}
			return result;
		}
	}

	/// <summary>
	/// Fixed tolerance for AreClose(float, float), which decides IsVertical and IsHorizontal, and
	/// the starting width before a pen width is applied.
	/// </summary>
	private const float DefaultTolerance = 0.01f;

	private PointF start;

	private PointF end;

	private Color color;

	private static readonly IComparer byYComparer;

	private static readonly IComparer byXComparer;

	/// <summary>
	/// Expects a source that passes CanCreate. Color is read only from a solid paint; otherwise it
	/// keeps its default value. If the line does not have exactly two points, both ends stay at
	/// (0,0).
	/// </summary>
	internal LineSegment3(ActionSource source)
	{
		this.width = DefaultTolerance;
		if (source.GetPen().GetPaint().GetPaintType() == PaintType.Solid)
		{
			this.color = ColorUtil.ToColor(((ColorFill)source.GetPen().GetPaint()).GetColor());
		}
		this.width = source.GetPen().GetWidth();
		PathBuilder path = source.GetChild(0) as PathBuilder;
		LineSegment line = path.GetChild(0) as LineSegment;
		if (line != null)
		{
			if (line.GetPoints().Count == 2)
			{
				this.start = (PointF)line.GetPoints()[0];
				this.end = (PointF)line.GetPoints()[1];
			}
		}
	}

	/// <summary>
	/// Pen width, also used as the tolerance when comparing segments with each other or with
	/// points.
	/// </summary>
	private float width = DefaultTolerance;

	/// <summary>
	/// Width keeps its initializer value of 0.01 here until Width is set, as Merge does.
	/// </summary>
	internal LineSegment3(PointF start, PointF end)
	{
		this.start = start;
		this.end = end;
		this.color = Color.Empty;
	}

	/// <summary>
	/// Endpoints may match in either order, each within the larger of the two widths. Colors must
	/// be exactly equal.
	/// </summary>
	public override bool Equals(object obj)
	{
		bool result = false;
		LineSegment3 other = obj as LineSegment3;
		if (other != null)
		{
			float tolerance = Math.Max(this.Width, other.Width);
			bool matches;
			if (AreClose(this.Start, other.Start, tolerance) && AreClose(this.End, other.End, tolerance))
			{
				matches = true;
			}
			else if (AreClose(this.End, other.Start, tolerance) && AreClose(this.Start, other.End, tolerance))
			{
				matches = true;
			}
			else
			{
				matches = false;
			}
			result = matches;
			result &= (this.Color == other.Color);
		}
		return result;
	}

	/// <summary>
	/// Two nulls are equal; a null and a non-null segment are not.
	/// </summary>
	public static bool AreEqual(LineSegment3 first, LineSegment3 second)
	{
		return (first != null) ? first.Equals(second) : second == null;
	}

	public static bool AreNotEqual(LineSegment3 first, LineSegment3 second)
	{
		return !LineSegment3.AreEqual(first, second);
	}

	/// <summary>
	/// XOR does not depend on endpoint order, so a segment and its swapped form hash alike,
	/// matching Equals accepting reversed ends.
	/// </summary>
	public override int GetHashCode()
	{
		return this.start.GetHashCode() ^ this.end.GetHashCode() ^ this.color.GetHashCode();
	}

	/// <summary>
	/// Both ends are shifted by subtracting offset, and the pen is disposed after the single line
	/// is drawn.
	/// </summary>
	internal override void Draw(Graphics graphics, PointF offset)
	{
		using (Pen pen = new Pen(this.Color, this.Width))
		{
			PointF point = new PointF(this.Start.X - offset.X, this.Start.Y - offset.Y);
			PointF point2 = new PointF(this.End.X - offset.X, this.End.Y - offset.Y);
			graphics.DrawLine(pen, point, point2);
		}
	}

	internal bool Intersects(LineSegment3 other)
	{
		PointF point;
		return this.Intersects(other, out point);
	}

	/// <summary>
	/// Tests against the width-padded bounds. A shared edge gives a zero-width or zero-height
	/// intersection that still counts, while no overlap yields RectangleF.Empty.
	/// </summary>
	internal bool Intersects(RectangleF rect)
	{
		RectangleF intersection = RectangleF.Intersect(rect, this.GetBounds());
		return intersection.Width != 0f || intersection.Height != 0f;
	}

	/// <summary>
	/// Pads the endpoints' box by half the width on every side. Example: (0,0)-(10,0) with width 2
	/// gives left -1, top -1, right 11, bottom 1.
	/// </summary>
	internal RectangleF GetBounds()
	{
		float halfWidth = this.Width / 2f;
		PointF left = this.LeftEnd;
		return RectangleF.FromLTRB(left.X - halfWidth, this.LowerEnd.Y - halfWidth, this.RightEnd.X + halfWidth, this.UpperEnd.Y + halfWidth);
	}

	/// <summary>
	/// Compares only the coordinate across the line with End, within width, so a point beyond the
	/// segment's ends still matches. Any non-vertical segment, diagonal ones included, is treated
	/// as horizontal here.
	/// </summary>
	internal bool LiesOnLine(PointF point)
	{
		if (!this.IsVertical)
		{
			return LineSegment3.AreClose(point.Y, this.End.Y, this.width);
		}
		return LineSegment3.AreClose(point.X, this.End.X, this.width);
	}

	/// <summary>
	/// Reverses direction only; Equals and GetHashCode give the same results afterwards.
	/// </summary>
	internal void Swap()
	{
		PointF temp = this.start;
		this.start = this.end;
		this.end = temp;
	}

	/// <summary>
	/// Joins two vertical or two horizontal segments into one spanning both. The shared X or Y is
	/// taken from first's Start, and second's is not consulted. Example: x=3 from 0 to 5 and from 4
	/// to 9 gives (3,0)-(3,9). A mixed or diagonal pair throws. The result takes the larger width,
	/// the smaller order and first's color.
	/// </summary>
	internal static LineSegment3 Merge(LineSegment3 first, LineSegment3 second)
	{
		LineSegment3 merged;
		if (first.IsVertical && second.IsVertical)
		{
			float y = Math.Min(first.LowerEnd.Y, second.LowerEnd.Y);
			float y2 = Math.Max(first.UpperEnd.Y, second.UpperEnd.Y);
			merged = new LineSegment3(new PointF(first.Start.X, y), new PointF(first.Start.X, y2));
		}
		else if (first.IsHorizontal && second.IsHorizontal)
		{
			float x = Math.Min(first.LeftEnd.X, second.LeftEnd.X);
			float x2 = Math.Max(first.RightEnd.X, second.RightEnd.X);
			merged = new LineSegment3(new PointF(x, first.Start.Y), new PointF(x2, first.Start.Y));
		}
		else
		{
			throw new ArgumentException("");
		}
		merged.Width = Math.Max(first.Width, second.Width);
		merged.SetOrder(Math.Min(first.GetOrder(), second.GetOrder()));
		merged.Color = first.Color;
		return merged;
	}

	/// <summary>
	/// Accepts a stroke with no brush that is not a clip and has exactly one child. That child must
	/// be a path whose first child is a two-point line, the shape the constructor reads.
	/// </summary>
	internal static bool CanCreate(ActionSource source)
	{
		return source.GetBrush() == null && source.GetPen() != null && !source.IsClip() && source.GetChildCount() == 1 && source.GetChild(0) is PathBuilder && ((PathBuilder)source.GetChild(0)).GetChild(0) is LineSegment && ((LineSegment)((PathBuilder)source.GetChild(0)).GetChild(0)).GetPoints().Count == 2;
	}

	/// <summary>
	/// Tolerance is the sum of both widths. Example: y=5 from 0 to 10 (width 1) and x=10.5 from 0
	/// to 8 (width 1) give tolerance 2; 10.5 &lt;= 12, so they intersect at (10.5,5). Parallel
	/// segments count only when they meet end to end. A diagonal segment never intersects, and
	/// point stays Empty.
	/// </summary>
	internal bool Intersects(LineSegment3 other, out PointF point)
	{
		bool result = false;
		point = PointF.Empty;
		float tolerance = this.Width + other.Width;
		if (this.IsHorizontal)
		{
			if (other.IsVertical)
			{
				result = this.Start.Y >= other.LowerEnd.Y - tolerance && this.Start.Y <= other.UpperEnd.Y + tolerance && other.Start.X >= this.LeftEnd.X - tolerance && other.Start.X <= this.RightEnd.X + tolerance;
				if (result)
				{
					point = new PointF(other.Start.X, this.Start.Y);
				}
			}
			else if (other.IsHorizontal)
			{
				// Tries this left end against other's right end, then this right end against
				// other's left end.
				result = ElementMath.Distance(this.LeftEnd, other.RightEnd) <= tolerance;
				if (result)
				{
					point = this.LeftEnd;
				}
				else
				{
					result = ElementMath.Distance(this.RightEnd, other.LeftEnd) <= tolerance;
					point = other.RightEnd;
				}
			}
		}
		else if (this.IsVertical)
		{
			if (other.IsHorizontal)
			{
				result = other.Start.Y >= this.LowerEnd.Y - tolerance && other.Start.Y <= this.UpperEnd.Y + tolerance && this.Start.X >= other.LeftEnd.X - tolerance && this.Start.X <= other.RightEnd.X + tolerance;
				if (result)
				{
					point = new PointF(this.Start.X, other.Start.Y);
				}
			}
			else if (other.IsVertical)
			{
				result = ElementMath.Distance(this.LowerEnd, other.UpperEnd) <= tolerance;
				if (result)
				{
					point = this.LowerEnd;
				}
				else
				{
					result = ElementMath.Distance(this.UpperEnd, other.LowerEnd) <= tolerance;
					point = this.UpperEnd;
				}
			}
		}
		return result;
	}

	internal static bool AreClose(PointF first, PointF second, float tolerance)
	{
		return LineSegment3.AreClose(first.X, second.X, tolerance) && LineSegment3.AreClose(first.Y, second.Y, tolerance);
	}

	internal static bool AreClose(float first, float second)
	{
		return LineSegment3.AreClose(first, second, DefaultTolerance);
	}

	internal static bool AreClose(float first, float second, float tolerance)
	{
		return ElementMath.AreClose(first, second, tolerance);
	}

	/// <summary>
	/// Ends close on both axes, a near-zero-length segment, make neither this nor
	/// AreHorizontallyAligned true.
	/// </summary>
	internal static bool AreVerticallyAligned(PointF first, PointF second)
	{
		return LineSegment3.AreClose(first.X, second.X) && !LineSegment3.AreClose(first.Y, second.Y);
	}

	internal static bool AreHorizontallyAligned(PointF first, PointF second)
	{
		return LineSegment3.AreClose(first.Y, second.Y) && !LineSegment3.AreClose(first.X, second.X);
	}

	/// <summary>
	/// Ties return second, while MaxY returns first. So on a horizontal segment LowerEnd is End and
	/// UpperEnd is Start; MinX and MaxX likewise give Start and End on a vertical one.
	/// </summary>
	internal static PointF MinY(PointF first, PointF second)
	{
		PointF result;
		if (first.Y < second.Y)
		{
			result = first;
		}
		else
		{
			result = second;
		}
		return result;
	}

	internal static PointF MaxY(PointF first, PointF second)
	{
		PointF result;
		if (second.Y > first.Y)
		{
			result = second;
		}
		else
		{
			result = first;
		}
		return result;
	}

	internal static PointF MinX(PointF first, PointF second)
	{
		PointF result;
		if (second.X < first.X)
		{
			result = second;
		}
		else
		{
			result = first;
		}
		return result;
	}

	internal static PointF MaxX(PointF first, PointF second)
	{
		PointF result;
		if (first.X > second.X)
		{
			result = first;
		}
		else
		{
			result = second;
		}
		return result;
	}

	internal Color Color
	{
		get
		{
			return this.color;
		}
		set
		{
			this.color = value;
		}
	}

	internal PointF Start
	{
		get
		{
			return this.start;
		}
	}

	internal PointF End
	{
		get
		{
			return this.end;
		}
	}

	internal bool IsVertical
	{
		get
		{
			return LineSegment3.AreVerticallyAligned(this.start, this.end);
		}
	}

	internal bool IsHorizontal
	{
		get
		{
			return LineSegment3.AreHorizontallyAligned(this.start, this.end);
		}
	}

	internal PointF LowerEnd
	{
		get
		{
			return LineSegment3.MinY(this.start, this.end);
		}
	}

	internal PointF UpperEnd
	{
		get
		{
			return LineSegment3.MaxY(this.start, this.end);
		}
	}

	internal PointF LeftEnd
	{
		get
		{
			return LineSegment3.MinX(this.start, this.end);
		}
	}

	internal PointF RightEnd
	{
		get
		{
			return LineSegment3.MaxX(this.start, this.end);
		}
	}

	/// <summary>
	/// Shared stateless comparer instances, created once by the static constructor.
	/// </summary>
	internal static IComparer ByYComparer
	{
		get
		{
			return LineSegment3.byYComparer;
		}
	}

	/// <summary>
	/// Returns the comparer that orders by Start.Y, then by the left end's X.
	/// </summary>
	internal static IComparer ByXOrderComparer
	{
		get
		{
			return LineSegment3.byXComparer;
		}
	}

	internal float Width
	{
		get
		{
			return this.width;
		}
		set
		{
			this.width = value;
		}
	}

	static LineSegment3()
	{
		LineSegment3.byYComparer = new LineSegment3.ByYComparer2();
		LineSegment3.byXComparer = new LineSegment3.ByXComparer();
	}
}
