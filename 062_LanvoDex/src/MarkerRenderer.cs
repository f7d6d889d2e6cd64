using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Builds vector marker shapes for chart data points; markers centred outside the current plot
/// bounds are never drawn.
/// </summary>
internal class MarkerRenderer
{
#if LANVODEX_062_CHART_RENDERERS // DrawMarkers: no built caller (015 ShapeFactory2 calls CreateFilledMarker); its append target CurrentState().dfg() is held nowhere on ChartSeriesElement
	internal static void DrawMarkers(System.Drawing.PointF point, sprṯ marker, int index, ChartContext2 context)
	{
		// A point off the plot area yields no shape at all, so clipped points leave no stray
		// markers.
		if (!IsInsidePlotArea(point, context))
		{
			return;
		}
		sprḖ shape = CreateMarker(point, marker, index, context);
		// Null means the resolved style is None; nothing is appended.
		if (shape == null)
		{
			return;
		}
		context.CurrentState().dfg().ᜁ((sprᯩ)shape);
	}
#endif

	internal static sprḖ CreateMarker(System.Drawing.PointF point, sprṯ marker, int index, ChartContext2 context)
	{
		return CreateMarkerShape(point, marker, index, context, false);
	}

	internal static sprḖ CreateFilledMarker(System.Drawing.PointF point, sprṯ marker, int index, ChartContext2 context)
	{
		return CreateMarkerShape(point, marker, index, context, true);
	}

	/// <summary>
	/// When fixedSize is true the marker's own size is ignored and 7 points is used instead.
	/// </summary>
	private static sprḖ CreateMarkerShape(System.Drawing.PointF point, sprṯ marker, int index, ChartContext2 context, bool fixedSize)
	{
		MarkerStyle style;
		// A symbol left at the enum default falls back to the style resolver's choice for this
		// index, so series get distinct symbols by position.
		if (marker.Symbol == default(MarkerStyle))
		{
			style = context.StyleResolver().ᜏ().ᜂ(index);
		}
		else
		{
			style = marker.Symbol;
		}
		if (style == MarkerStyle.None)
		{
			return null;
		}
		System.Drawing.RectangleF bounds = GetMarkerBounds(point, marker, fixedSize);
		sprḖ shape = new sprḖ();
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
			// Picture markers are drawn as plain squares here.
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
		PsBrush brush = sprᾫ.CreateElement(marker.Properties, (ThemedShapeBase)context.StyleResolver().ᜏ(), index, (sprᯩ)shape);
		sprỞ pen = sprᾫ.GetOrCreateElement(marker.Properties, context.StyleResolver().ᜏ(), index);
		shape.Options(pen);
		// Plus, X and Star are built only from open line paths, so they get a pen but no fill
		// brush. The brush is still created above for every style.
		if (style == MarkerStyle.Plus || style == MarkerStyle.X || style == MarkerStyle.Star)
		{
			return shape;
		}
		shape.Style(brush);
		return shape;
	}

	private static System.Drawing.RectangleF GetMarkerBounds(System.Drawing.PointF point, sprṯ marker, bool fixedSize)
	{
		// Size is in points and converted to EMUs; the box is square and centred on the point,
		// e.g. size 7 gives a box offset by 3.5 points each way.
		int size = (fixedSize ? 7 : marker.Size);
		float num = (float)Units.PointsToEmus((double)size);
		return new System.Drawing.RectangleF(point.X - num / 2f, point.Y - num / 2f, num, num);
	}

	private static void AddDiamond(System.Drawing.RectangleF bounds, sprḖ shape)
	{
		// Closed path through the four edge midpoints: top, right, bottom, left.
		PathFigure2 path = PathFigure2.CreateCurvePath(new System.Drawing.PointF[4]
		{
			new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y),
			new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f),
			new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height),
			new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height / 2f)
		}, true);
		shape.Add3((sprᯩ)path);
	}

	private static void AddSquare(System.Drawing.RectangleF bounds, sprḖ shape)
	{
		PathFigure2 path = PathFigure2.CreateRectanglePath(bounds);
		shape.Add3((sprᯩ)path);
	}

	private static void AddTriangle(System.Drawing.RectangleF bounds, sprḖ shape)
	{
		PathFigure2 path = PathFigure2.CreateCurvePath(new System.Drawing.PointF[3]
		{
			new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y),
			new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height),
			new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height)
		}, true);
		shape.Add3((sprᯩ)path);
	}

	private static void AddX(System.Drawing.RectangleF bounds, sprḖ shape)
	{
		System.Drawing.PointF a = new System.Drawing.PointF(bounds.X, bounds.Y);
		System.Drawing.PointF b = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
		System.Drawing.PointF c = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height);
		System.Drawing.PointF d = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y);
		shape.Add3((sprᯩ)PathFigure2.CreateLinePath(a, b));
		shape.Add3((sprᯩ)PathFigure2.CreateLinePath(c, d));
	}

	private static void AddStar(System.Drawing.RectangleF bounds, sprḖ shape)
	{
		// Star is the X diagonals plus a vertical centre line, three strokes in all.
		AddX(bounds, shape);
		System.Drawing.PointF a = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y);
		System.Drawing.PointF b = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height);
		shape.Add3((sprᯩ)PathFigure2.CreateLinePath(a, b));
	}

	private static void AddCircle(System.Drawing.RectangleF bounds, sprḖ shape)
	{
		PathFigure2 path = new PathFigure2();
		path.AddSegments(new EllipseArc(bounds));
		shape.Add3((sprᯩ)path);
	}

	private static void AddPlus(System.Drawing.RectangleF bounds, sprḖ shape)
	{
		System.Drawing.PointF a = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y);
		System.Drawing.PointF b = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height);
		System.Drawing.PointF a2 = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height / 2f);
		System.Drawing.PointF b2 = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
		shape.Add3((sprᯩ)PathFigure2.CreateLinePath(a, b));
		shape.Add3((sprᯩ)PathFigure2.CreateLinePath(a2, b2));
	}

	private static void AddDot(System.Drawing.RectangleF bounds, sprḖ shape)
	{
		System.Drawing.PointF center = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
		// The dot is a filled square a quarter of the marker box in each dimension, centred.
		float width = bounds.Width / 4f;
		float height = bounds.Height / 4f;
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(center.X - width / 2f, center.Y - height / 2f, width, height);
		AddSquare(rect, shape);
	}

	private static void AddDash(System.Drawing.RectangleF bounds, sprḖ shape)
	{
		System.Drawing.PointF center = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
		float width = bounds.Width;
		// The dash keeps the full marker width but only a quarter of its height.
		float height = bounds.Height / 4f;
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(center.X - width / 2f, center.Y - height / 2f, width, height);
		AddSquare(rect, shape);
	}

	private static bool IsInsidePlotArea(System.Drawing.PointF point, ChartContext2 context)
	{
		BoundsVisitor visitor = new BoundsVisitor();
		System.Drawing.RectangleF bounds = visitor.MeasureBounds((sprᯩ)context.CurrentState().Clip());
		// With no measurable plot bounds every point counts as inside.
		if (bounds.IsEmpty)
		{
			return true;
		}
		// Edges are inclusive; a NaN coordinate fails every comparison and is treated as outside.
		if (!(point.X >= bounds.X) || !(point.X <= bounds.Right))
		{
			return false;
		}
		if (!(point.Y >= bounds.Y))
		{
			return false;
		}
		return point.Y <= bounds.Bottom;
	}
}
