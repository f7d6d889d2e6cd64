/*
 * Represents a drawable straight line segment, built either from a path geometry holding exactly
 * one two-point figure or from two explicit points. IsLine tests whether a geometry has the shape
 * the geometry constructor reads. Equality, intersection and merging treat a segment as horizontal
 * or vertical within tolerances taken from its thickness, and ignore which end comes first. Two
 * shared comparers sort segments along X or Y, so collinear neighbours sit next to each other
 * before Merge joins them.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;

#pragma warning disable 0618
internal class LineSegment3 : DrawableElement
{
	private const float DefaultTolerance = 0.01f;
	private PointF startPoint;
	private PointF endPoint;
	private Color color;
	private float thickness = 0.01f;
	private static readonly IComparer byXComparer;
	private static readonly IComparer byYComparer;
	internal LineSegment3(PathGeometry2 geometry)
	{
		// Colour is read only when the brush type is 0 (cast to SolidPaintBrush); for any other
		// brush the field keeps its default Color value.
		if (geometry.Matrix().Brush.BrushType() == 0)
		{
			color = ColorConverter.ToSystemColor((geometry.Matrix().Brush as SolidPaintBrush).Pattern());
		}
		thickness = geometry.Matrix().Width;
		PathBuilder4 builder;
		builder = geometry.hvg(0) as PathBuilder4;
		PointListElement pointList;
		pointList = builder.hvg(0) as PointListElement;
		// Both points stay at (0,0) unless the first path element is a point list of exactly two
		// entries, the same condition IsLine checks.
		if (pointList != null)
		{
			if (pointList.Points.Count == 2)
			{
				startPoint = (PointF)pointList.Points[0];
				endPoint = (PointF)pointList.Points[1];
			}
		}
	}
	internal LineSegment3(PointF start, PointF end)
	{
		startPoint = start;
		endPoint = end;
		color = System.Drawing.Color.Empty;
	}
	public override bool Equals(object obj)
	{
		bool result;
		LineSegment3 other;
		other = obj as LineSegment3;
		result = false;
		if (OperatorNotEquals(other, null))
		{
			bool same;
			float tolerance;
			// The wider of the two thicknesses is the tolerance: with thicknesses 0.5 and 1,
			// (0,0)-(10,0) equals (0,0.8)-(10,0.5).
			tolerance = Math.Max(Thickness(), other.Thickness());
			if (AreClose(StartPoint(), other.StartPoint(), tolerance) && AreClose(EndPoint(), other.EndPoint(), tolerance))
			{
				same = true;
			}
			else if (AreClose(EndPoint(), other.StartPoint(), tolerance))
			{
				same = AreClose(StartPoint(), other.EndPoint(), tolerance);
			}
			else
			{
				same = false;
			}
			result = same;
			// Colour has to match exactly on top of the geometric match.
			result &= Color() == other.Color();
		}
		return result;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public static bool OperatorEquals(LineSegment3 left, LineSegment3 right)
	{
		// A null left operand is equal only to a null right operand; otherwise the overridden
		// Equals decides.
		if (!object.ReferenceEquals(left, null))
		{
			return left.Equals(right);
		}
		return object.ReferenceEquals(right, null);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public static bool OperatorNotEquals(LineSegment3 left, LineSegment3 right)
	{
		return !OperatorEquals(left, right);
	}
	public override int GetHashCode()
	{
		return startPoint.GetHashCode() ^ endPoint.GetHashCode() ^ color.GetHashCode();
	}
	internal override void Draw(Graphics graphics, PointF offset)
	{
		Pen pen;
		PointF start;
		PointF end;
		pen = new Pen(Color(), Thickness());
		try
		{
			// Both endpoints are shifted by subtracting the offset before drawing; the pen is
			// disposed in the finally block even if DrawLine throws.
			start = new PointF(StartPoint().X - offset.X, StartPoint().Y - offset.Y);
			end = new PointF(EndPoint().X - offset.X, EndPoint().Y - offset.Y);
			graphics.DrawLine(pen, start, end);
		}
		finally
		{
			if (pen != null)
			{
				pen.Dispose();
			}
		}
	}
	internal bool Intersects(LineSegment3 other)
	{
		PointF point;
		return Intersects(other, out point);
	}
	internal bool Intersects(RectangleF rect)
	{
		RectangleF intersection;
		// RectangleF.Intersect gives an empty rectangle when there is no overlap, so a nonzero
		// width or height means they touch or overlap.
		intersection = RectangleF.Intersect(rect, GetBounds());
		return intersection.Width != 0 || intersection.Height != 0;
	}
	internal RectangleF GetBounds()
	{
		float halfThickness;
		PointF left;
		// The box spans the endpoints widened by half the thickness on each side: (0,0)-(10,0)
		// with thickness 2 gives left -1, top -1, right 11, bottom 1.
		halfThickness = Thickness() / 2f;
		left = LeftPoint();
		return RectangleF.FromLTRB(left.X - halfThickness, LowerPoint().Y - halfThickness, RightPoint()
			.X + halfThickness, UpperPoint().Y + halfThickness);
	}
	internal bool IsInLine(PointF point)
	{
		// Only the coordinate fixed along the line is compared with the end point, using thickness
		// as tolerance; any segment that is not vertical, diagonals included, is tested on Y.
		return !IsVertical() ? AreClose(point.Y, EndPoint().Y, thickness) : AreClose(point.X, EndPoint()
			.X, thickness);
	}
	internal void Reverse()
	{
		PointF temp;
		temp = startPoint;
		startPoint = endPoint;
		endPoint = temp;
	}
	internal static LineSegment3 Merge(LineSegment3 first, LineSegment3 second)
	{
		LineSegment3 merged;
		// The merged segment covers the union of both spans and bridges any gap between them:
		// (0,5)-(3,5) with (2,5)-(8,5) gives (0,5)-(8,5).
		if (first.IsVertical() && second.IsVertical())
		{
			float bottom;
			float top;
			bottom = Math.Min(first.LowerPoint().Y, second.LowerPoint().Y);
			top = Math.Max(first.UpperPoint().Y, second.UpperPoint().Y);
			// The X of the first segment is used for both ends; the second segment's X is not
			// checked.
			merged = new LineSegment3(new PointF(first.StartPoint().X, bottom), new PointF(first.StartPoint().X, top));
		}
		else
		{
			float left;
			float right;
			// Any pair that is not two verticals must be two horizontals, or an ArgumentException
			// is thrown.
			if (!first.IsHorizontal())
			{
				throw new ArgumentException("");
			}
			if (!second.IsHorizontal())
			{
				throw new ArgumentException("");
			}
			left = Math.Min(first.LeftPoint().X, second.LeftPoint().X);
			right = Math.Max(first.RightPoint().X, second.RightPoint().X);
			merged = new LineSegment3(new PointF(left, first.StartPoint().Y), new PointF(right, first.StartPoint().Y));
		}
		// The result takes the larger thickness, the smaller order and the first segment's colour.
		merged.SetThickness(Math.Max(first.Thickness(), second.Thickness()));
		merged.SetOrder(Math.Min(first.GetOrder(), second.GetOrder()));
		merged.SetColor(first.Color());
		return merged;
	}
	internal static bool IsLine(PathGeometry2 geometry)
	{
		// Accepts a geometry only when hvh() returns 1, there is no style, the last figure is
		// open, a matrix is set and the first element chain leads to a point list.
		if (geometry.hvh() == 1 && geometry.Style() == null && !geometry.IsLastFigureClosed() && geometry.Matrix() != null && geometry.hvg(0) is PathBuilder4 && (geometry.hvg(0) as PathBuilder4).hvg(0) is PointListElement)
		{
			return ((geometry.hvg(0) as PathBuilder4).hvg(0) as PointListElement).Points.Count == 2;
		}
		return false;
	}
	internal bool Intersects(LineSegment3 other, out PointF point)
	{
		float tolerance;
		point = PointF.Empty;
		bool result;
		result = false;
		// The summed thicknesses give the tolerance. Horizontal (0,0)-(10,0) and vertical
		// (5,-3)-(5,-0.5), each of thickness 1, give tolerance 2: 0 lies in [-5,1.5] and 5 in
		// [-2,12], so the result is true and the point is (5,0).
		tolerance = Thickness() + other.Thickness();
		if (IsHorizontal())
		{
			if (other.IsVertical())
			{
				result = StartPoint().Y >= other.LowerPoint().Y - tolerance
					&& StartPoint().Y <= other.UpperPoint().Y + tolerance
					&& other.StartPoint().X >= LeftPoint().X - tolerance
					&& other.StartPoint().X <= RightPoint().X + tolerance;
				if (result)
				{
					point = new PointF(other.StartPoint().X, StartPoint().Y);
				}
			}
			else if (other.IsHorizontal())
			{
				// Parallel segments count only when joined end to end: this segment's left end
				// must lie near the other's right end, or its right end near the other's left end.
				result = GeometryComparer.Distance(LeftPoint(), other.RightPoint()) <= tolerance;
				if (result)
				{
					point = LeftPoint();
				}
				else
				{
					result = GeometryComparer.Distance(RightPoint(), other.LeftPoint()) <= tolerance;
					point = RightPoint();
				}
			}
		}
		else if (IsVertical())
		{
			if (other.IsHorizontal())
			{
				result = other.StartPoint().Y >= LowerPoint().Y - tolerance
					&& other.StartPoint().Y <= UpperPoint().Y + tolerance
					&& StartPoint().X >= other.LeftPoint().X - tolerance
					&& StartPoint().X <= other.RightPoint().X + tolerance;
				if (result)
				{
					point = new PointF(StartPoint().X, other.StartPoint().Y);
				}
			}
			else if (other.IsVertical())
			{
				result = GeometryComparer.Distance(LowerPoint(), other.UpperPoint()) <= tolerance;
				if (result)
				{
					point = LowerPoint();
				}
				else
				{
					result = GeometryComparer.Distance(UpperPoint(), other.LowerPoint()) <= tolerance;
					point = UpperPoint();
				}
			}
		}
		// If either segment is diagonal, none of the branches runs and the result stays false.
		return result;
	}
	internal static bool AreClose(PointF first, PointF second, float tolerance)
	{
		// Both axes must lie within the tolerance.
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
		return GeometryComparer.AreClose(first, second, tolerance);
	}
	internal static bool AreVertical(PointF first, PointF second)
	{
		// A segment shorter than 0.01 on both axes is neither vertical nor horizontal.
		return AreClose(first.X, second.X) && !AreClose(first.Y, second.Y);
	}
	internal static bool AreHorizontal(PointF first, PointF second)
	{
		if (AreClose(first.Y, second.Y))
		{
			return !AreClose(first.X, second.X);
		}
		return false;
	}
	internal static PointF MinByY(PointF first, PointF second)
	{
		// On equal Y this returns the second point; MaxByY returns the first on a tie.
		return first.Y < second.Y ? first : second;
	}
	internal static PointF MaxByY(PointF first, PointF second)
	{
		return second.Y > first.Y ? second : first;
	}
	internal static PointF MinByX(PointF first, PointF second)
	{
		// On equal X this returns the first point; MaxByX returns the second on a tie.
		return second.X >= first.X ? first : second;
	}
	internal static PointF MaxByX(PointF first, PointF second)
	{
		return first.X > second.X ? first : second;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal Color Color()
	{
		return color;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetColor(Color value)
	{
		color = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal PointF StartPoint()
	{
		return startPoint;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal PointF EndPoint()
	{
		return endPoint;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsVertical()
	{
		return AreVertical(startPoint, endPoint);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsHorizontal()
	{
		return AreHorizontal(startPoint, endPoint);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal PointF LowerPoint()
	{
		return MinByY(startPoint, endPoint);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal PointF UpperPoint()
	{
		return MaxByY(startPoint, endPoint);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal PointF LeftPoint()
	{
		return MinByX(startPoint, endPoint);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal PointF RightPoint()
	{
		return MaxByX(startPoint, endPoint);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal static IComparer ByXComparer()
	{
		return byXComparer;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal static IComparer ByYComparer()
	{
		return byYComparer;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal float Thickness()
	{
		return thickness;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetThickness(float value)
	{
		thickness = value;
	}
	static LineSegment3()
	{
		// The static constructor creates one shared instance of each comparer.
		byXComparer = new ByXThenYComparer();
		byYComparer = new ByYThenXComparer();
	}
	#region Nested type: ByXThenYComparer
	private class ByXThenYComparer : IComparer
	{
		/// <summary>
		/// Sorts by start X, then by the lower end's Y; an argument that is not a LineSegment3
		/// throws ArgumentException.
		/// </summary>
		public int Compare(object x, object y)
		{
			LineSegment3 first;
			LineSegment3 second;
			first = x as LineSegment3;
			second = y as LineSegment3;
			if (object.ReferenceEquals(first, null) || object.ReferenceEquals(second, null))
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("Ðìÿ®\u008bÛú¤\u008cäø¯\u0096õñ¤í÷·öð²éíÇòðó÷ññÙôýèûóýíÿ", 18));
			}
			int result;
			// Start X is compared exactly, with no tolerance, so values that differ slightly do
			// not count as equal.
			if (first.StartPoint().X != second.StartPoint().X)
			{
				result = first.StartPoint().X < second.StartPoint().X ? -1 : 1;
			}
			else if (first.LowerPoint().Y < second.LowerPoint().Y)
			{
				result = -1;
			}
			else
			{
				result = first.LowerPoint().Y > second.LowerPoint().Y ? 1 : 0;
			}
			return result;
		}
	}
	#endregion
	#region Nested type: ByYThenXComparer
	private class ByYThenXComparer : IComparer
	{
		/// <summary>
		/// Sorts by start Y, then by the left end's X; the start Y is compared exactly, and a
		/// non-segment argument throws ArgumentException.
		/// </summary>
		public int Compare(object x, object y)
		{
			LineSegment3 first;
			LineSegment3 second;
			first = x as LineSegment3;
			second = y as LineSegment3;
			if (object.ReferenceEquals(first, null) || object.ReferenceEquals(second, null))
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("Ðìÿ®\u008bÛú¤\u008cäø¯\u0096õñ¤í÷·öð²éíÇòðó÷ññÙôýèûóýíÿ", 8));
			}
			int result;
			if (first.StartPoint().Y != second.StartPoint().Y)
			{
				result = first.StartPoint().Y < second.StartPoint().Y ? -1 : 1;
			}
			else if (first.LeftPoint().X < second.LeftPoint().X)
			{
				result = -1;
			}
			else
			{
				result = first.LeftPoint().X > second.LeftPoint().X ? 1 : 0;
			}
			return result;
		}
	}
	#endregion
}
