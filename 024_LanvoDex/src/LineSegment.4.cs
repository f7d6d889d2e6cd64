/*
 * Models a straight segment between two points with a pen color and width, built either from a
 * path holding one two-point list or from two points directly. Equality, touching and merging work
 * on horizontal and vertical segments and treat coordinates as equal within a tolerance derived
 * from the widths or a fixed 0.01. IsLinePath accepts exactly the path shape the path constructor
 * reads. The two static comparers order segments by exact coordinates, for sorting columns or rows
 * of lines.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class LineSegment : ElementBase2 {
	private const float DefaultTolerance = 0.01f;
	private PointF startPoint;
	private PointF endPoint;
	private Color color;
	private float width = 0.01f;
	private static readonly IComparer xOrder;
	private static readonly IComparer yOrder;

	internal LineSegment(GraphicsPath3 path) {
		if (path.jbl().zal().rxd() == 0) {
			color = PdfColorConverter.wve(((EmfSolidBrush)path.jbl().zal()).abcd());
		}
		width = path.jbl().zaf();
		BezierSegment2 segment = path.jbb(0) as BezierSegment2;
		IPointList points = segment.jbb(0) as IPointList;
		// With any other point count, both ends stay at the default (0,0).
		if (points != null && points.admb().Count == 2) {
			startPoint = (PointF)points.admb()[0];
			endPoint = (PointF)points.admb()[1];
		}
	}

	internal LineSegment(PointF start, PointF end) {
		startPoint = start;
		endPoint = end;
		color = Color.Empty;
	}

	public override bool Equals(object obj) {
		bool result = false;
		LineSegment other = obj as LineSegment;
		if (other != null) {
			// The tolerance is the larger of the two widths; for widths 0.5 and 1, ends may differ
			// by up to 1.
			float tolerance = Math.Max(Width, other.Width);
			bool matches;
			if (AlmostEqual(StartPoint, other.StartPoint, tolerance) && AlmostEqual(EndPoint, other.EndPoint, tolerance)) {
				matches = true;
			} else if (AlmostEqual(EndPoint, other.StartPoint, tolerance)) {
				matches = AlmostEqual(StartPoint, other.EndPoint, tolerance);
			} else {
				matches = false;
			}
			result = matches;
			result &= Color == other.Color;
		}
		return result;
	}

	public static bool operator ==(LineSegment left, LineSegment right) {
		// Casting to object avoids calling this operator again, which would recurse.
		if ((object)left != null) {
			return left.Equals(right);
		}
		return (object)right == null;
	}

	public static bool operator !=(LineSegment left, LineSegment right) {
		return !(left == right);
	}

	public override int GetHashCode() {
		// XOR is order-independent, so swapping the two ends leaves the hash unchanged, in line
		// with Equals accepting reversed ends.
		return startPoint.GetHashCode() ^ endPoint.GetHashCode() ^ color.GetHashCode();
	}

	internal override void __n5feceb66ffc86f38d952786c(Graphics graphics, PointF offset) {
		Pen pen = new Pen(Color, Width);
		try {
			// Both ends are shifted by subtracting the offset; the pen is disposed in the finally
			// block even if drawing throws.
			PointF start = new PointF(StartPoint.X - offset.X, StartPoint.Y - offset.Y);
			PointF end = new PointF(EndPoint.X - offset.X, EndPoint.Y - offset.Y);
			graphics.DrawLine(pen, start, end);
		} finally {
			pen.Dispose();
		}
	}

	internal bool Touches(LineSegment other) {
		PointF point;
		return Touches(other, out point);
	}

	internal bool IntersectsWith(RectangleF rect) {
		RectangleF intersection = RectangleF.Intersect(rect, Bounds());
		// An overlap of zero width but nonzero height still counts as intersecting; only an
		// overlap empty in both dimensions returns false.
		if (intersection.Width == 0f)
			return !(intersection.Height == 0f);
		return true;
	}

	internal RectangleF Bounds() {
		// The ends' bounding box is grown by half the pen width on every side, e.g. (0,5)-(10,5)
		// with width 2 gives left -1, top 4, right 11, bottom 6.
		float halfWidth = Width / 2f;
		PointF left = LeftPoint;
		return RectangleF.FromLTRB(left.X - halfWidth, TopPoint.Y - halfWidth, RightPoint.X + halfWidth, BottomPoint.Y + halfWidth);
	}

	internal bool IsOnLine(PointF point) {
		// Only one coordinate is checked: X against EndPoint for vertical segments, otherwise Y,
		// with the pen width as tolerance.
		if (IsVertical) {
			return AlmostEqual(point.X, EndPoint.X, width);
		}
		return AlmostEqual(point.Y, EndPoint.Y, width);
	}

	internal void SwapEnds() {
		PointF temp = startPoint;
		startPoint = endPoint;
		endPoint = temp;
	}

	internal static LineSegment Merge(LineSegment first, LineSegment second) {
		LineSegment merged;
		// Both vertical: the result spans the smallest top to the largest bottom at first's X,
		// e.g. (3,0)-(3,4) and (3,6)-(3,2) give (3,0)-(3,6).
		if (first.IsVertical && second.IsVertical) {
			float top = Math.Min(first.TopPoint.Y, second.TopPoint.Y);
			float bottom = Math.Max(first.BottomPoint.Y, second.BottomPoint.Y);
			merged = new LineSegment(new PointF(first.StartPoint.X, top), new PointF(first.StartPoint.X, bottom));
		} else {
			// Mixed or diagonal orientations throw ArgumentException.
			if (!first.IsHorizontal || !second.IsHorizontal) {
				throw new ArgumentException("");
			}
			float left = Math.Min(first.LeftPoint.X, second.LeftPoint.X);
			float right = Math.Max(first.RightPoint.X, second.RightPoint.X);
			merged = new LineSegment(new PointF(left, first.StartPoint.Y), new PointF(right, first.StartPoint.Y));
		}
		// The result keeps the wider width, the smaller ikv value and first's color.
		merged.Width = Math.Max(first.Width, second.Width);
		merged.ikw(Math.Min(first.ikv(), second.ikv()));
		merged.Color = first.Color;
		return merged;
	}

	internal static bool IsLinePath(GraphicsPath3 path) {
		if (path.jbn() != null || path.jbl() == null || path.jbp() || path.jbc() != 1 || !(path.jbb(0) is BezierSegment2) || !(((BezierSegment2)path.jbb(0)).jbb(0) is IPointList)) {
			return false;
		}
		return ((IPointList)((BezierSegment2)path.jbb(0)).jbb(0)).admb().Count == 2;
	}

	internal bool Touches(LineSegment other, out PointF point) {
		bool touches = false;
		point = PointF.Empty;
		// The tolerance is the sum of both widths, so thicker lines touch from farther away.
		float tolerance = Width + other.Width;
		if (IsHorizontal) {
			if (other.IsVertical) {
				// A crossing of a horizontal and a vertical segment, widened by the tolerance;
				// e.g. (0,0)-(10,0) and (5,-3)-(5,3) with widths 1 give tolerance 2 and point
				// (5,0).
				touches = StartPoint.Y >= other.TopPoint.Y - tolerance
					&& StartPoint.Y <= other.BottomPoint.Y + tolerance
					&& other.StartPoint.X >= LeftPoint.X - tolerance
					&& other.StartPoint.X <= RightPoint.X + tolerance;
				if (touches) {
					point = new PointF(other.StartPoint.X, StartPoint.Y);
				}
			} else if (other.IsHorizontal) {
				// Two horizontals touch only end to end, this left end against the other's right
				// end and then the reverse; overlapping segments whose ends lie far apart return
				// false.
				touches = GeometryHelper.Distance(LeftPoint, other.RightPoint) <= tolerance;
				if (touches) {
					point = LeftPoint;
				} else {
					touches = GeometryHelper.Distance(RightPoint, other.LeftPoint) <= tolerance;
					// The point is set here even when the test fails, so read point only when the
					// result is true.
					point = RightPoint;
				}
			}
		} else if (IsVertical) {
			if (other.IsHorizontal) {
				touches = other.StartPoint.Y >= TopPoint.Y - tolerance
					&& other.StartPoint.Y <= BottomPoint.Y + tolerance
					&& StartPoint.X >= other.LeftPoint.X - tolerance
					&& StartPoint.X <= other.RightPoint.X + tolerance;
				if (touches) {
					point = new PointF(StartPoint.X, other.StartPoint.Y);
				}
			} else if (other.IsVertical) {
				touches = GeometryHelper.Distance(TopPoint, other.BottomPoint) <= tolerance;
				if (touches) {
					point = TopPoint;
				} else {
					touches = GeometryHelper.Distance(BottomPoint, other.TopPoint) <= tolerance;
					point = BottomPoint;
				}
			}
		}
		// Diagonal segments on either side leave the result false and point empty.
		return touches;
	}

	internal static bool AlmostEqual(PointF first, PointF second, float tolerance) {
		if (AlmostEqual(first.X, second.X, tolerance)) {
			return AlmostEqual(first.Y, second.Y, tolerance);
		}
		return false;
	}

	internal static bool AlmostEqual(float first, float second) {
		return AlmostEqual(first, second, DefaultTolerance);
	}

	internal static bool AlmostEqual(float first, float second, float tolerance) {
		return GeometryHelper.AlmostEqual(first, second, (double)tolerance);
	}

	/// <summary>
	/// Both coordinates nearly equal means neither vertical nor horizontal, so a near-zero-length
	/// segment is neither.
	/// </summary>
	internal static bool IsVerticalPair(PointF first, PointF second) {
		if (AlmostEqual(first.X, second.X)) {
			return !AlmostEqual(first.Y, second.Y);
		}
		return false;
	}

	internal static bool IsHorizontalPair(PointF first, PointF second) {
		if (AlmostEqual(first.Y, second.Y)) {
			return !AlmostEqual(first.X, second.X);
		}
		return false;
	}

	internal static PointF MinY(PointF first, PointF second) {
		// Ties return second here and first in MaxY, so for a level segment TopPoint is endPoint
		// and BottomPoint is startPoint; MinX and MaxX split ties the same way.
		if (!(first.Y < second.Y)) {
			return second;
		}
		return first;
	}

	internal static PointF MaxY(PointF first, PointF second) {
		if (second.Y > first.Y) {
			return second;
		}
		return first;
	}

	internal static PointF MinX(PointF first, PointF second) {
		if (second.X < first.X) {
			return second;
		}
		return first;
	}

	internal static PointF MaxX(PointF first, PointF second) {
		if (!(first.X > second.X))
			return second;
		return first;
	}

	internal Color Color {
		get {
			return color;
		}
		set {
			color = value;
		}
	}

	internal PointF StartPoint {
		get {
			return startPoint;
		}
	}

	internal PointF EndPoint {
		get {
			return endPoint;
		}
	}

	internal bool IsVertical {
		get {
			return IsVerticalPair(startPoint, endPoint);
		}
	}

	internal bool IsHorizontal {
		get {
			return IsHorizontalPair(startPoint, endPoint);
		}
	}

	internal PointF TopPoint {
		get {
			return MinY(startPoint, endPoint);
		}
	}

	internal PointF BottomPoint {
		get {
			return MaxY(startPoint, endPoint);
		}
	}

	internal PointF LeftPoint {
		get {
			return MinX(startPoint, endPoint);
		}
	}

	internal PointF RightPoint {
		get {
			return MaxX(startPoint, endPoint);
		}
	}

	internal static IComparer XOrder {
		get {
			return xOrder;
		}
	}

	internal static IComparer YOrder {
		get {
			return yOrder;
		}
	}

	internal float Width {
		get {
			return width;
		}
		set {
			width = value;
		}
	}

	static LineSegment() {
		xOrder = new XOrderComparer();
		yOrder = new YOrderComparer();
	}

	private class XOrderComparer : IComparer {
		public int Compare(object x, object y) {
			int result;
			LineSegment first = x as LineSegment;
			LineSegment second = y as LineSegment;
			// Any argument that is not a LineSegment, null included, throws instead of ordering.
			if (first == null || second == null) {
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
			}
			// Exact comparison: start X first, then top Y, with no tolerance.
			if (first.StartPoint.X != second.StartPoint.X) {
				if (first.StartPoint.X < second.StartPoint.X) {
					result = -1;
				} else {
					result = 1;
				}
			} else if (first.TopPoint.Y < second.TopPoint.Y) {
				result = -1;
			} else if (first.TopPoint.Y > second.TopPoint.Y) {
				result = 1;
			} else {
				result = 0;
			}
			return result;
		}
	}

	private class YOrderComparer : IComparer {
		public int Compare(object x, object y) {
			int result;
			LineSegment first = x as LineSegment;
			LineSegment second = y as LineSegment;
			if (first == null || second == null) {
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));
			}
			// Orders by exact start Y, then by left X.
			if (first.StartPoint.Y != second.StartPoint.Y) {
				if (first.StartPoint.Y < second.StartPoint.Y) {
					result = -1;
				} else {
					result = 1;
				}
			} else if (first.LeftPoint.X < second.LeftPoint.X) {
				result = -1;
			} else if (first.LeftPoint.X > second.LeftPoint.X) {
				result = 1;
			} else {
				result = 0;
			}
			return result;
		}
	}
}
