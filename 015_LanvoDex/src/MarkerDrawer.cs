/*
 * Builds vector marker shapes for chart data points and adds them to the plot area. DrawMarker
 * first drops points outside the plot area's clip bounds, then uses CreateMarker to turn the point
 * into an Anchor. CreateMarker resolves the style, with Auto taken from the chart settings by
 * index, then sizes a square box centred on the point and adds the geometry for that style. It
 * then applies the pen, and the fill only for closed shapes. CreateMarkerForDisplay differs only
 * in using a fixed size of 7 instead of the point's own marker size.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class MarkerDrawer
{
	/// <summary>
	/// Adds nothing when the point lies outside the clip or its resolved style is None.
	/// </summary>
	internal static void DrawMarker(PointF location, SeriesPointInfo point, int index, ThemeSource source)
	{
		if (!IsPointVisible(location, source))
		{
			return;
		}
		Anchor anchor = CreateMarker(location, point, index, source);
		if (anchor == null)
		{
			return;
		}
		source.GetPlotArea().GetChildren().Add(anchor);
	}

	internal static Anchor CreateMarker(PointF location, SeriesPointInfo point, int index, ThemeSource source)
	{
		return CreateMarker(location, point, index, source, false);
	}

	internal static Anchor CreateMarkerForDisplay(PointF location, SeriesPointInfo point, int index, ThemeSource source)
	{
		return CreateMarker(location, point, index, source, true);
	}

	private static Anchor CreateMarker(PointF location, SeriesPointInfo point, int index, ThemeSource source, bool forDisplay)
	{
		MarkerStyle markerStyle;
		// Auto defers to the chart settings, which choose a style from the index, so different
		// indices can get different default shapes.
		if (point.GetMarkerStyle() == MarkerStyle.Auto)
		{
			markerStyle = source.GetChart().GetSettings().GetAutoMarkerStyle(index);
		}
		else
		{
			markerStyle = point.GetMarkerStyle();
		}
		// A null return is what DrawMarker reads as "nothing to draw".
		if (markerStyle == MarkerStyle.None)
		{
			return null;
		}
		RectangleF rect = CalculateMarkerBounds(location, point, forDisplay);
		Anchor anchor = new Anchor();
		// Picture falls back to a square outline. Any style not listed here adds no geometry, but
		// the anchor still gets its pen and fill.
		switch (markerStyle)
		{
		case MarkerStyle.Diamond:
			DrawDiamond(rect, anchor);
			break;
		case MarkerStyle.Dot:
			DrawDot(rect, anchor);
			break;
		case MarkerStyle.Triangle:
			DrawTriangle(rect, anchor);
			break;
		case MarkerStyle.Circle:
			DrawCircle(rect, anchor);
			break;
		case MarkerStyle.Dash:
			DrawDash(rect, anchor);
			break;
		case MarkerStyle.Square:
			DrawRectangle(rect, anchor);
			break;
		case MarkerStyle.Plus:
			DrawPlus(rect, anchor);
			break;
		case MarkerStyle.Star:
			DrawStar(rect, anchor);
			break;
		case MarkerStyle.X:
			DrawX(rect, anchor);
			break;
		case MarkerStyle.Picture:
			DrawRectangle(rect, anchor);
			break;
		}
		var fill = ElementWriter.CreateFill(point.GetShapeProperties(), (PrintSettings)source.GetChart().GetSettings(), index, anchor);
		Pen pen = ElementWriter.CreatePen(point.GetShapeProperties(), (PrintSettings)source.GetChart().GetSettings(), index);
		anchor.SetPen(pen);
		// Plus, X and Star are built only from open lines, so they receive the pen but never the
		// fill.
		if (markerStyle == MarkerStyle.Plus || markerStyle == MarkerStyle.X || markerStyle == MarkerStyle.Star)
		{
			return anchor;
		}
		anchor.SetFill(fill);
		return anchor;
	}

	/// <summary>
	/// An empty clip rectangle means no clipping, so every point counts as visible.
	/// </summary>
	private static bool IsPointVisible(PointF location, ThemeSource source)
	{
		BoundsCalculator calculator = new BoundsCalculator();
		RectangleF rect = calculator.Calculate(source.GetPlotArea().GetClip());
		if (rect.IsEmpty)
		{
			return true;
		}
		// The bounds are inclusive: a point exactly on Right or Bottom still passes.
		if (location.X < rect.X)
		{
			return false;
		}
		if (location.X > rect.Right)
		{
			return false;
		}
		if (location.Y < rect.Y)
		{
			return false;
		}
		if (location.Y > rect.Bottom)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Converts the size from points to pixels and centres the square on the position. For example,
	/// if the size converts to 10 pixels at position (50,50), the box is (45,45,10,10).
	/// </summary>
	private static RectangleF CalculateMarkerBounds(PointF position, SeriesPointInfo point, bool forDisplay)
	{
		int size;
		if (forDisplay)
		{
			size = 7;
		}
		else
		{
			size = point.GetMarkerSize();
		}
		float num = MathHelper.PointToPixel(size);
		return new RectangleF(position.X - num / 2f, position.Y - num / 2f, num, num);
	}

	private static void DrawDiamond(RectangleF rect, Anchor anchor)
	{
		// Closed polygon through the midpoints of the top, right, bottom and left edges.
		BezierMath shape2 = BezierMath.Polygon(new PointF[4]
		{
			new PointF(rect.X + rect.Width / 2f, rect.Y),
			new PointF(rect.X + rect.Width, rect.Y + rect.Height / 2f),
			new PointF(rect.X + rect.Width / 2f, rect.Y + rect.Height),
			new PointF(rect.X, rect.Y + rect.Height / 2f)
		}, true);
		anchor.AddGeometry(shape2);
	}

	private static void DrawRectangle(RectangleF rect, Anchor anchor)
	{
		BezierMath shape2 = BezierMath.Rectangle(rect);
		anchor.AddGeometry(shape2);
	}

	private static void DrawTriangle(RectangleF rect, Anchor anchor)
	{
		// Apex at the top centre, base along the bottom edge.
		BezierMath shape2 = BezierMath.Polygon(new PointF[3]
		{
			new PointF(rect.X + rect.Width / 2f, rect.Y),
			new PointF(rect.X + rect.Width, rect.Y + rect.Height),
			new PointF(rect.X, rect.Y + rect.Height)
		}, true);
		anchor.AddGeometry(shape2);
	}

	/// <summary>
	/// Two separate lines joining opposite corners.
	/// </summary>
	private static void DrawX(RectangleF rect, Anchor anchor)
	{
		PointF p = new PointF(rect.X, rect.Y);
		PointF p2 = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
		PointF p3 = new PointF(rect.X, rect.Y + rect.Height);
		PointF p4 = new PointF(rect.X + rect.Width, rect.Y);
		anchor.AddGeometry(BezierMath.Line(p, p2));
		anchor.AddGeometry(BezierMath.Line(p3, p4));
	}

	/// <summary>
	/// Reuses the X diagonals and adds a vertical centre line, giving six spokes.
	/// </summary>
	private static void DrawStar(RectangleF rect, Anchor anchor)
	{
		DrawX(rect, anchor);
		PointF start = new PointF(rect.X + rect.Width / 2f, rect.Y);
		PointF end = new PointF(rect.X + rect.Width / 2f, rect.Y + rect.Height);
		anchor.AddGeometry(BezierMath.Line(start, end));
	}

	private static void DrawCircle(RectangleF rect, Anchor anchor)
	{
		// A single arc segment built from the marker box forms the circle.
		BezierMath circle = new BezierMath();
		circle.Add(new ArcSegment(rect));
		anchor.AddGeometry(circle);
	}

	private static void DrawPlus(RectangleF rect, Anchor anchor)
	{
		PointF start = new PointF(rect.X + rect.Width / 2f, rect.Y);
		PointF end = new PointF(rect.X + rect.Width / 2f, rect.Y + rect.Height);
		PointF start2 = new PointF(rect.X, rect.Y + rect.Height / 2f);
		PointF end2 = new PointF(rect.X + rect.Width, rect.Y + rect.Height / 2f);
		anchor.AddGeometry(BezierMath.Line(start, end));
		anchor.AddGeometry(BezierMath.Line(start2, end2));
	}

	/// <summary>
	/// Square a quarter of the box on each side, centred. A 12-pixel box gives a 3 by 3 square.
	/// </summary>
	private static void DrawDot(RectangleF rect, Anchor anchor)
	{
		PointF center = new PointF(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
		float width = rect.Width / 4f;
		float height = rect.Height / 4f;
		RectangleF rect2 = new RectangleF(center.X - width / 2f, center.Y - height / 2f, width, height);
		DrawRectangle(rect2, anchor);
	}

	/// <summary>
	/// Full-width bar a quarter of the box high. A 12-pixel box gives a 12 by 3 bar through the
	/// centre.
	/// </summary>
	private static void DrawDash(RectangleF rect, Anchor anchor)
	{
		PointF center = new PointF(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
		float width = rect.Width;
		float height = rect.Height / 4f;
		RectangleF rect2 = new RectangleF(center.X - width / 2f, center.Y - height / 2f, width, height);
		DrawRectangle(rect2, anchor);
	}
}
