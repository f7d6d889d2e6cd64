/*
 * Represents a straight line segment with a colour and a thickness, built either from a graphics
 * path holding one two-point sequence or directly from two points. Most geometry only handles
 * axis-aligned segments: a segment counts as vertical or horizontal when one coordinate of its
 * ends matches within a fixed 0.01. Equality, intersection and bounds use the thickness as a
 * tolerance. Merge joins two segments that are both vertical or both horizontal. Two shared
 * comparers sort segments by column or by row.
 */
using System;
using System.Drawing;
using System.Collections;

internal class LineSegment3 : BaseShape2
{
	private const float DefaultTolerance = 0.01f;

	private System.Drawing.PointF start;

	private System.Drawing.PointF end;

	private System.Drawing.Color color;

	/// <summary>
	/// Defaults to 0.01 and is kept at that value by the point constructor; it serves as the
	/// tolerance in Equals, Intersects and IsOnSameLine and as padding in GetBounds.
	/// </summary>
	private float thickness = 0.01f;

	private static readonly System.Collections.IComparer verticalComparer;

	private static readonly System.Collections.IComparer horizontalComparer;

	/// <summary>
	/// Colour is read only when the brush check passes, otherwise it stays at its default.
	/// Endpoints are set only when the first segment's first element is a two-point PointSequence,
	/// otherwise both stay at (0,0); IsLinePath tests exactly this shape.
	/// </summary>
	internal LineSegment3(GraphicsPath2 path)
	{
		this.thickness = 0.01f;
		if (path.hvo().wbv().pru() == spr5545.ahuo)
		{
			this.color = ColorConverter.ToColor(((ColorBrush)path.hvo().wbv()).xss());
		}
		this.thickness = path.hvo().wbo();
		PathSegment3 segment = path[0] as PathSegment3;
		PointSequence points;
		if ((points = (segment[0] as PointSequence)) != null && points.aaao().Count == 2)
		{
			this.start = (System.Drawing.PointF)points.aaao()[0];
			this.end = (System.Drawing.PointF)points.aaao()[1];
		}
	}

	/// <summary>
	/// Thickness keeps its 0.01 field default until SetThickness is called.
	/// </summary>
	internal LineSegment3(System.Drawing.PointF start, System.Drawing.PointF end)
	{
		this.start = start;
		this.end = end;
		this.color = System.Drawing.Color.Empty;
	}

	/// <summary>
	/// Endpoints may match in either order, so (0,0)-(10,0) equals (10,0)-(0,0). The tolerance is
	/// the larger thickness: 0.5 and 2 give 2. Colours must still match exactly. A null or
	/// non-segment argument gives false.
	/// </summary>
	public override bool Equals(object obj)
	{
		bool result = false;
		LineSegment3 other = obj as LineSegment3;
		if (LineSegment3.NotEqual(other, null))
		{
			float tolerance = System.Math.Max(this.Thickness(), other.Thickness());
			bool same;
			if (LineSegment3.AreClose(this.Start(), other.Start(), tolerance) && LineSegment3.AreClose(this.End(), other.End(), tolerance))
			{
				same = true;
			}
			else if (LineSegment3.AreClose(this.End(), other.Start(), tolerance))
			{
				same = LineSegment3.AreClose(this.Start(), other.End(), tolerance);
			}
			else
			{
				same = false;
			}
			result = same;
			result &= (this.Color() == other.Color());
		}
		return result;
	}

	/// <summary>
	/// Two nulls are equal, and null against a segment is not. A non-null first delegates to
	/// Equals, which returns false for a null second.
	/// </summary>
	public static bool Equal(LineSegment3 first, LineSegment3 second)
	{
		if (first != null)
		{
			return first.Equals(second);
		}
		return second == null;
	}

	public static bool NotEqual(LineSegment3 first, LineSegment3 second)
	{
		return !LineSegment3.Equal(first, second);
	}

	public override int GetHashCode()
	{
		// XOR is order-independent, so swapping the ends keeps the hash. It uses exact
		// coordinates, unlike the tolerant Equals.
		return this.start.GetHashCode() ^ this.end.GetHashCode() ^ this.color.GetHashCode();
	}

	internal override void Draw(System.Drawing.Graphics graphics, System.Drawing.PointF offset)
	{
		// Both ends are shifted by subtracting the offset before drawing, and the pen is disposed
		// afterwards.
		using (Pen pen = new Pen(this.Color(), this.Thickness()))
		{
			System.Drawing.PointF pt = new System.Drawing.PointF(this.Start().X - offset.X, this.Start().Y - offset.Y);
			System.Drawing.PointF pt2 = new System.Drawing.PointF(this.End().X - offset.X, this.End().Y - offset.Y);
			graphics.DrawLine(pen, pt, pt2);
		}
	}

	internal bool Intersects(LineSegment3 other)
	{
		System.Drawing.PointF point;
		return this.Intersects(other, out point);
	}

	internal bool IntersectsWith(System.Drawing.RectangleF rectangle)
	{
		// Intersect returns an all-zero rectangle when there is no overlap. Sharing only an edge
		// still leaves one non-zero side and counts as a hit, while touching at a single corner
		// does not.
		System.Drawing.RectangleF rectangleF = System.Drawing.RectangleF.Intersect(rectangle, this.GetBounds());
		return rectangleF.Width != 0f || rectangleF.Height != 0f;
	}

	internal System.Drawing.RectangleF GetBounds()
	{
		// Bounds are padded by half the thickness on all sides. For (2,5)-(8,5) with thickness 1:
		// left 1.5, top 4.5, right 8.5, bottom 5.5. A horizontal segment therefore still has a
		// height.
		float half = this.Thickness() / 2f;
		System.Drawing.PointF left = this.Left();
		return System.Drawing.RectangleF.FromLTRB(left.X - half, (this.Lower()).Y - half, (this.Right()).X + half, (this.Upper()).Y + half);
	}

	internal bool IsOnSameLine(System.Drawing.PointF point)
	{
		// Only one coordinate is compared, against the line through the segment rather than its
		// extent. Sloped and zero-length segments fall into the Y test.
		if (!this.IsVertical())
		{
			return LineSegment3.AreClose(point.Y, this.End().Y, this.thickness);
		}
		return LineSegment3.AreClose(point.X, this.End().X, this.thickness);
	}

	/// <summary>
	/// Lower, Upper, Left, Right, Equals and GetHashCode give the same results after a swap.
	/// </summary>
	internal void SwapEnds()
	{
		System.Drawing.PointF pointF = this.start;
		this.start = this.end;
		this.end = pointF;
	}

	/// <summary>
	/// Vertical (0,0)-(0,4) merged with (0,3)-(0,9) gives (0,0)-(0,9). The shared X or Y comes from
	/// first alone. Mixing a vertical with a horizontal segment, or passing a sloped one, throws.
	/// </summary>
	internal static LineSegment3 Merge(LineSegment3 first, LineSegment3 second)
	{
		LineSegment3 merged;
		if (first.IsVertical() && second.IsVertical())
		{
			float firstLower = first.Lower().Y;
			float secondLower = second.Lower().Y;
			float lowest = System.Math.Min(firstLower, secondLower);
			float firstUpper = first.Upper().Y;
			float secondUpper = second.Upper().Y;
			float highest = System.Math.Max(firstUpper, secondUpper);
			merged = new LineSegment3(new System.Drawing.PointF(first.Start().X, lowest), new System.Drawing.PointF(first.Start().X, highest));
		}
		else
		{
			if (!first.IsHorizontal() || !second.IsHorizontal())
			{
				throw new System.ArgumentException("");
			}
			float firstLeft = first.Left().X;
			float secondLeft = second.Left().X;
			float leftmost = System.Math.Min(firstLeft, secondLeft);
			float firstRight = first.Right().X;
			float secondRight = second.Right().X;
			float rightmost = System.Math.Max(firstRight, secondRight);
			merged = new LineSegment3(new System.Drawing.PointF(leftmost, first.Start().Y), new System.Drawing.PointF(rightmost, first.Start().Y));
		}
		// The result takes the larger thickness, the smaller of the two hib() values through hic,
		// and first's colour.
		merged.SetThickness(System.Math.Max(first.Thickness(), second.Thickness()));
		merged.hic(System.Math.Min(first.hib(), second.hib()));
		merged.SetColor(first.Color());
		return merged;
	}

	internal static bool IsLinePath(GraphicsPath2 path)
	{
		// The && chain short-circuits, so each cast runs only after the is test before it has
		// passed.
		return path.hvp() == null && path.hvo() != null && !path.hvs() && path.hve() == 1 && path[0] is PathSegment3 && ((PathSegment3)(path[0]))[0] is PointSequence && ((PointSequence)(((PathSegment3)(path[0]))[0])).aaao().Count == 2;
	}

	/// <summary>
	/// Tolerance is the sum of both thicknesses. For horizontal (0,5)-(10,5) and vertical
	/// (3,0)-(3,4), each 1 thick, the tolerance is 2. Y 5 lies within 0-2 to 4+2 and X 3 within -2
	/// to 12, so it returns true with point (3,5).
	/// </summary>
	internal bool Intersects(LineSegment3 other, out System.Drawing.PointF point)
	{
		bool result = false;
		point = System.Drawing.PointF.Empty;
		float tolerance = this.Thickness() + other.Thickness();
		if (this.IsHorizontal())
		{
			if (other.IsVertical())
			{
				result = this.Start().Y >= other.Lower().Y - tolerance
					&& this.Start().Y <= other.Upper().Y + tolerance
					&& other.Start().X >= this.Left().X - tolerance
					&& other.Start().X <= this.Right().X + tolerance;
				if (result)
				{
					point = new System.Drawing.PointF(other.Start().X, this.Start().Y);
				}
			}
			else if (other.IsHorizontal())
			{
				// For two horizontal segments, this segment's left end is tested against the
				// other's right end with ajiy, then its right end against the other's left end.
				result = FloatComparer.ajiy(this.Left(), other.Right()) <= tolerance;
				if (result)
				{
					point = this.Left();
				}
				else
				{
					result = FloatComparer.ajiy(this.Right(), other.Left()) <= tolerance;
					point = other.Right();
				}
			}
		}
		else
		{
			// Any pair involving a sloped or zero-length segment reaches no branch and returns
			// false with point Empty.
			if (this.IsVertical())
			{
				if (other.IsHorizontal())
				{
					result = other.Start().Y >= this.Lower().Y - tolerance
						&& other.Start().Y <= this.Upper().Y + tolerance
						&& this.Start().X >= other.Left().X - tolerance
						&& this.Start().X <= other.Right().X + tolerance;
					if (result)
					{
						point = new System.Drawing.PointF(this.Start().X, other.Start().Y);
					}
				}
				else if (other.IsVertical())
				{
					result = FloatComparer.ajiy(this.Lower(), other.Upper()) <= tolerance;
					if (result)
					{
						point = this.Lower();
					}
					else
					{
						result = FloatComparer.ajiy(this.Upper(), other.Lower()) <= tolerance;
						point = this.Upper();
					}
				}
			}
		}
		return result;
	}

	internal static bool AreClose(System.Drawing.PointF first, System.Drawing.PointF second, float tolerance)
	{
		return LineSegment3.AreClose(first.X, second.X, tolerance) && LineSegment3.AreClose(first.Y, second.Y, tolerance);
	}

	internal static bool AreClose(float first, float second)
	{
		// This fixed 0.01 drives IsVertical and IsHorizontal, independent of thickness.
		return LineSegment3.AreClose(first, second, 0.01f);
	}

	internal static bool AreClose(float first, float second, float tolerance)
	{
		return FloatComparer.ajix(first, second, (double)tolerance);
	}

	internal static bool IsVerticalPair(System.Drawing.PointF first, System.Drawing.PointF second)
	{
		// A segment whose ends are close in both coordinates is neither vertical nor horizontal.
		return LineSegment3.AreClose(first.X, second.X) && !LineSegment3.AreClose(first.Y, second.Y);
	}

	internal static bool IsHorizontalPair(System.Drawing.PointF first, System.Drawing.PointF second)
	{
		return LineSegment3.AreClose(first.Y, second.Y) && !LineSegment3.AreClose(first.X, second.X);
	}

	internal static System.Drawing.PointF LowerOf(System.Drawing.PointF first, System.Drawing.PointF second)
	{
		// Ties go to second, while HigherOf returns first on a tie. For ends with equal Y, Lower
		// therefore returns the end point and Upper returns the start.
		if (first.Y < second.Y)
		{
			return first;
		}
		return second;
	}

	internal static System.Drawing.PointF HigherOf(System.Drawing.PointF first, System.Drawing.PointF second)
	{
		if (second.Y > first.Y)
		{
			return second;
		}
		return first;
	}

	internal static System.Drawing.PointF LeftmostOf(System.Drawing.PointF first, System.Drawing.PointF second)
	{
		if (second.X < first.X)
		{
			return second;
		}
		return first;
	}

	internal static System.Drawing.PointF RightmostOf(System.Drawing.PointF first, System.Drawing.PointF second)
	{
		if (first.X > second.X)
		{
			return first;
		}
		return second;
	}

	internal System.Drawing.Color Color()
	{
		return this.color;
	}

	internal void SetColor(System.Drawing.Color value)
	{
		this.color = value;
	}

	internal System.Drawing.PointF Start()
	{
		return this.start;
	}

	internal System.Drawing.PointF End()
	{
		return this.end;
	}

	internal bool IsVertical()
	{
		return LineSegment3.IsVerticalPair(this.start, this.end);
	}

	internal bool IsHorizontal()
	{
		return LineSegment3.IsHorizontalPair(this.start, this.end);
	}

	internal System.Drawing.PointF Lower()
	{
		return LineSegment3.LowerOf(this.start, this.end);
	}

	internal System.Drawing.PointF Upper()
	{
		return LineSegment3.HigherOf(this.start, this.end);
	}

	internal System.Drawing.PointF Left()
	{
		return LineSegment3.LeftmostOf(this.start, this.end);
	}

	internal System.Drawing.PointF Right()
	{
		return LineSegment3.RightmostOf(this.start, this.end);
	}

	internal static IComparer VerticalComparer()
	{
		return LineSegment3.verticalComparer;
	}

	internal static IComparer HorizontalComparer()
	{
		return LineSegment3.horizontalComparer;
	}

	internal float Thickness()
	{
		return this.thickness;
	}

	internal void SetThickness(float value)
	{
		this.thickness = value;
	}

	/// <summary>
	/// Both comparers hold no state, so one instance of each is shared.
	/// </summary>
	static LineSegment3()
	{
		LineSegment3.verticalComparer = new LineSegment3.YThenXComparer();
		LineSegment3.horizontalComparer = new LineSegment3.XThenYComparer();
	}

	private class YThenXComparer : IComparer
	{
		/// <summary>
		/// Orders by exact Start X, then by lower-end Y, and returns 0 when both are equal. A null
		/// or non-segment argument throws.
		/// </summary>
		public int Compare(object x, object y)
		{
			int result = 0;
			LineSegment3 first = x as LineSegment3;
			LineSegment3 second = y as LineSegment3;
			if (LineSegment3.Equal(first, null) || LineSegment3.Equal(second, null))
			{
				throw new ArgumentException("20001");
			}
			if (first.Start().X != second.Start().X)
			{
				if (first.Start().X < second.Start().X)
				{
					result = -1;
				}
				else
				{
					result = 1;
				}
			}
			else
			{
				if (first.Lower().Y < second.Lower().Y)
				{
					result = -1;
				}
				else
				{
					if (first.Lower().Y > second.Lower().Y)
					{
						result = 1;
					}
					else
					{
						result = 0;
					}
				}
			}
			return result;
		}
	}

	private class XThenYComparer : IComparer
	{
		/// <summary>
		/// Orders by exact Start Y, then by left-end X. A null or non-segment argument throws.
		/// </summary>
		public int Compare(object x, object y)
		{
			int result = 0;
			LineSegment3 first = x as LineSegment3;
			LineSegment3 second = y as LineSegment3;
			if (LineSegment3.Equal(first, null) || LineSegment3.Equal(second, null))
			{
				throw new ArgumentException("20001");
			}
			if (first.Start().Y != second.Start().Y)
			{
				if (first.Start().Y < second.Start().Y)
				{
					result = -1;
				}
				else
				{
					result = 1;
				}
			}
			else
			{
				if (first.Left().X < second.Left().X)
				{
					result = -1;
				}
				else
				{
					if (first.Left().X > second.Left().X)
					{
						result = 1;
					}
					else
					{
						result = 0;
					}
				}
			}
			return result;
		}
	}
}
