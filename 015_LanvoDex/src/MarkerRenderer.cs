/*
 * Builds chart data-point markers as path geometry and adds them to the current shape. DrawMarker
 * first drops points that fall outside the current shape's measured bounds. BuildMarker then picks
 * the style: the one set in the properties or, when that is 0, the one the style resolver gives
 * for the index. It centres a square box on the point, adds the outline for that style, and
 * applies the pen and, for closed styles, the brush. CreateMarkerShape differs from CreateMarker
 * only in using a fixed size of 7 instead of the configured size.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class MarkerRenderer
{
	/// <summary>
	/// Nothing is added when the point lies outside the clip bounds or when the resolved style is
	/// None, in which case CreateMarker returns null.
	/// </summary>
	static internal void DrawMarker(PointF point, MarkerProperties properties, int index,
		ChartRenderContext context)
	{
		if (!IsInsideClip(point, context))
		{
			return;
		}
		PathGeometry2 shape = CreateMarker(point, properties, index, context);
		if (shape != null)
		{
			context.CurrentShape().hve().hvi(shape);
		}
	}

	static internal PathGeometry2 CreateMarker(PointF point, MarkerProperties properties, int index, ChartRenderContext context)
	{
		return BuildMarker(point, properties, index, context, false);
	}

	static internal PathGeometry2 CreateMarkerShape(PointF point, MarkerProperties properties, int index,
		ChartRenderContext context)
	{
		return BuildMarker(point, properties, index, context, true);
	}

	/// <summary>
	/// labelPoint selects the fixed size of 7 used by CreateMarkerShape; otherwise the size comes
	/// from properties.aiwn().
	/// </summary>
	static private PathGeometry2 BuildMarker(PointF point, MarkerProperties properties,
		int index, ChartRenderContext context, bool labelPoint)
	{
		MarkerStyle style;
		// A value of 0 means no explicit style, so the style resolver supplies one for this index.
		if (properties.aiwm() == 0)
		{
			style = context.StyleResolver().njd().aiwg(index);
		}
		else
		{
			style = properties.aiwm();
		}
		if (style == MarkerStyle.None)
		{
			return null;
		}
		RectangleF bounds = GetMarkerBounds(point, properties, labelPoint);
		PathGeometry2 shape = new PathGeometry2();
		switch (style)
		{
			case MarkerStyle.Circle:
				AddCircle(bounds, shape);
				break;
			case MarkerStyle.Dash:
				AddDash(bounds, shape);
				break;
			case MarkerStyle.Diamond:
				AddDiamond(bounds, shape);
				break;
			case MarkerStyle.Dot:
				AddDot(bounds, shape);
				break;
			// Picture markers are drawn with the same square outline as Square.
			case MarkerStyle.Picture:
			case MarkerStyle.Square:
				AddSquare(bounds, shape);
				break;
			case MarkerStyle.Plus:
				AddPlus(bounds, shape);
				break;
			case MarkerStyle.Star:
				AddStar(bounds, shape);
				break;
			case MarkerStyle.Triangle:
				AddTriangle(bounds, shape);
				break;
			case MarkerStyle.X:
				AddX(bounds, shape);
				break;
		}
		// Brush and pen are both looked up from properties.aiwo(), the resolver's njd() style and
		// the index; the brush lookup also receives the shape.
		PsBrush brush = TextLayoutHelper.GetOrCreateSeries(properties.aiwo(), (ShapeStyleBase)context.StyleResolver().njd(), index, (PathElement2)shape);
		PenSettings pen = TextLayoutHelper.GetOrCreateItem(properties.aiwo(), (ShapeStyleBase)context.StyleResolver().njd(), index);
		shape.Matrix(pen);
		// Plus, X and Star are built only from open line segments with no enclosed area, so they
		// get the pen but not the brush.
		if (style != MarkerStyle.Plus && style != MarkerStyle.X && style != MarkerStyle.Star)
		{
			shape.Style(brush);
		}
		return shape;
	}

	static private RectangleF GetMarkerBounds(PointF point, MarkerProperties properties, bool labelPoint)
	{
		int size = labelPoint ? 7 : properties.aiwn();
		// The size is converted by UnitConverter.PointsToEmuRounded before it is used as the side
		// of the box.
		float side = UnitConverter.PointsToEmuRounded((double)size);
		// Example: with a side of 10 and point (100, 50), the box is (95, 45, 10, 10), so the
		// marker is centred on the point.
		RectangleF rectangleF = new RectangleF(point.X - side / 2f, point.Y - side / 2f, side, side);
		return rectangleF;
	}

	static private void AddDiamond(RectangleF bounds, PathGeometry2 geometry)
	{
		// Closed four-point path through the midpoints of the box's top, right, bottom and left
		// edges.
		PathBuilder4 shape = PathBuilder4.FromPoints(new PointF[] { new PointF(bounds.X + bounds.Width / 2f, bounds.Y), new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f), new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height), new PointF(bounds.X, bounds.Y + bounds.Height / 2f) }, true);
		geometry.hvi(shape);
	}

	static private void AddSquare(RectangleF bounds, PathGeometry2 geometry)
	{
		PathBuilder4 shape = PathBuilder4.FromRectangle(bounds);
		geometry.hvi(shape);
	}

	static private void AddTriangle(RectangleF bounds, PathGeometry2 geometry)
	{
		// Closed triangle with its apex at the top centre and its base along the bottom edge.
		PathBuilder4 shape = PathBuilder4.FromPoints(new PointF[] { new PointF(bounds.X + bounds.Width / 2f, bounds.Y), new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height), new PointF(bounds.X, bounds.Y + bounds.Height) }, true);
		geometry.hvi(shape);
	}

	/// <summary>
	/// Two separate open lines along the box's diagonals.
	/// </summary>
	static private void AddX(RectangleF bounds, PathGeometry2 geometry)
	{
		PointF fromPoint = new PointF(bounds.X, bounds.Y);
		PointF toPoint = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
		PointF fromPoint2 = new PointF(bounds.X, bounds.Y + bounds.Height);
		PointF toPoint2 = new PointF(bounds.X + bounds.Width, bounds.Y);
		geometry.hvi(PathBuilder4.FromLine(fromPoint, toPoint));
		geometry.hvi(PathBuilder4.FromLine(fromPoint2, toPoint2));
	}

	/// <summary>
	/// The two diagonals of the X plus a vertical centre line, giving three strokes.
	/// </summary>
	static private void AddStar(RectangleF bounds, PathGeometry2 geometry)
	{
		AddX(bounds, geometry);
		PointF fromPoint = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
		PointF toPoint = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height);
		geometry.hvi(PathBuilder4.FromLine(fromPoint, toPoint));
	}

	static private void AddCircle(RectangleF bounds, PathGeometry2 geometry)
	{
		PathBuilder4 shape = new PathBuilder4();
		shape.AddElements(new ArcBezierBuilder(bounds));
		geometry.hvi(shape);
	}

	/// <summary>
	/// One vertical and one horizontal line through the box centre, each spanning the full box.
	/// </summary>
	static private void AddPlus(RectangleF bounds, PathGeometry2 geometry)
	{
		PointF fromPoint = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
		PointF toPoint = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height);
		PointF fromPoint2 = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
		PointF toPoint2 = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
		geometry.hvi(PathBuilder4.FromLine(fromPoint, toPoint));
		geometry.hvi(PathBuilder4.FromLine(fromPoint2, toPoint2));
	}

	/// <summary>
	/// A square a quarter of the box's width and height, centred; a 40 by 40 box gives a 10 by 10
	/// square in its middle.
	/// </summary>
	static private void AddDot(RectangleF bounds, PathGeometry2 geometry)
	{
		PointF pointF = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
		float num = bounds.Width / 4f;
		float num2 = bounds.Height / 4f;
		RectangleF a_ = new RectangleF(pointF.X - num / 2f, pointF.Y - num2 / 2f, num, num2);
		AddSquare(a_, geometry);
	}

	/// <summary>
	/// A bar as wide as the box and a quarter as tall, centred vertically; a 40 by 40 box gives 40
	/// by 10.
	/// </summary>
	static private void AddDash(RectangleF bounds, PathGeometry2 geometry)
	{
		PointF pointF = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
		float num = bounds.Width;
		float num2 = bounds.Height / 4f;
		RectangleF a_ = new RectangleF(pointF.X - num / 2f, pointF.Y - num2 / 2f, num, num2);
		AddSquare(a_, geometry);
	}

	/// <summary>
	/// The bounds are measured from the current shape's __n4e07408562bedb8b60ce05c1() element on
	/// each call; an empty rectangle means no limit, so every point passes.
	/// </summary>
	static private bool IsInsideClip(PointF point, ChartRenderContext context)
	{
		BoundsCalculator3 calculator = new BoundsCalculator3();
		RectangleF rectangleF = calculator.Measure((PathElement2)context.CurrentShape().__n4e07408562bedb8b60ce05c1());
		if (rectangleF.IsEmpty)
		{
			return true;
		}
		// Edges are inclusive, and each test is negated so that a NaN coordinate fails it and the
		// point is rejected.
		if (!(point.X >= rectangleF.X))
		{
			return false;
		}
		if (!(point.X <= rectangleF.Right))
		{
			return false;
		}
		if (!(point.Y >= rectangleF.Y))
		{
			return false;
		}
		return point.Y <= rectangleF.Bottom;
	}
}
