/*
 * Draws a line-style chart whose series are drawn straight, smoothed with Bezier curves, or
 * extruded into 3D faces, and fills in legend entries for it. Render takes each series' pixel
 * points from the context and sends them either down the flat path (RenderSeries, which adds one
 * curve element and optional markers) or down the 3D path (RenderSeries3D, which builds quad faces
 * through CurveBuilder2). Smoothing goes through ComputeBezierControlPoints, which solves one
 * tridiagonal system per coordinate and interleaves the data points with two control points per
 * segment. Legend entries are made either one per data point of the first series or one per
 * series.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial class BezierChartRenderer : SeriesRendererBase
{
	/// <summary>
	/// Set once in the constructor by casting the element, so the element passed in must implement
	/// IChartModel or construction throws InvalidCastException.
	/// </summary>
	private readonly IChartModel model;

	public BezierChartRenderer(ChartElement element) : base(element)
	{
		model = (IChartModel)element;
	}

	/// <summary>
	/// lgx().obc runs before any series is drawn and ChartRenderHelper.akhq runs after all the
	/// other steps. The context is cast to CartesianChartRenderer after the loop, and to
	/// ChartAxisRenderer in 3D mode, so it must be of those types or the cast throws.
	/// </summary>
	protected override void Render(ChartRenderContext context, RenderOptions options)
	{
		lgx().obc(context, options);
		foreach (ChartAttributeReader series in model.imz())
		{
			PointF[] points = context.__ne7f6c011776e8db7cd330b54(series);
			if (!model.ink())
			{
				RenderSeries(series, points, options);
			}
			else
			{
				RenderSeries3D((ChartAxisRenderer)(object)context, series, points, options);
			}
		}
		CartesianChartRenderer renderer = (CartesianChartRenderer)(object)context;
		if (model.agrz())
		{
			lgw(renderer, options);
		}
		if (model.agsc())
		{
			lgv(renderer, options);
		}
		// Connector lines are drawn only in flat mode, and only when model.agsg().vzx() holds.
		if (model.agsg().vzx() && !model.ink())
		{
			DrawConnectorLines(renderer, options);
		}
		ChartRenderHelper.akhq((ChartElement)model, context, options);
	}

	protected override void RenderLegendEntries(PlotContext plot, RenderOptions options)
	{
		RenderDataLabels((ChartElement)model, model.agsd(), plot, options);
	}

	protected override void RenderPlotArea(PlotContext plot, RenderOptions options)
	{
		RenderSeriesEntries((ChartElement)model, model.agsd(), plot, options);
	}

	/// <summary>
	/// Reads only the first series, so the chart needs at least one series or the index throws.
	/// When that series' aptz().raj() is false, it falls back to one entry per series. Otherwise it
	/// adds one entry per label, each styled with the matching raj(i).
	/// </summary>
	internal static void RenderDataLabels(ChartElement chart, bool showMarkers, PlotContext plot, RenderOptions options)
	{
		ChartAttributeReader series = (ChartAttributeReader)chart.imz()[0];
		if (!series.aptz().raj())
		{
			RenderSeriesEntries(chart, showMarkers, plot, options);
			return;
		}
		string[] labels = SeriesRendererBase.__n5feceb66ffc86f38d952786c(chart, series);
		for (int i = 0; i < labels.Length; i++)
		{
			VisualElement entry = SeriesEntryFactory.vyv(true, showMarkers, series.apti(), series.aptz().raj(i), plot.aprf().acxx(), plot.aprf().acxy(), plot.aprf().acxz(), options);
			plot.apra((ChildElement)entry, labels[i]);
		}
	}

	/// <summary>
	/// Adds one legend entry per series, labelled with apua() and styled with apty().
	/// </summary>
	internal static void RenderSeriesEntries(ChartElement chart, bool showMarkers, PlotContext plot, RenderOptions options)
	{
		foreach (ChartAttributeReader series in chart.imz())
		{
			VisualElement entry = SeriesEntryFactory.vyv(true, showMarkers, series.apti(), series.apty(), plot.aprf().acxx(), plot.aprf().acxy(), plot.aprf().acxz(), options);
			plot.apra((ChildElement)entry, series.apua());
		}
	}

	/// <summary>
	/// Joins the i-th point of the first series to the i-th point of the last series for each index
	/// of the first series, and does nothing with fewer than two series. An index is skipped when
	/// any of its four x or y data points is null. ComputeScale is called once, so every segment
	/// shares the same scale.
	/// </summary>
	private void DrawConnectorLines(CartesianChartRenderer renderer, RenderOptions options)
	{
		if (model.imz().Count <= 1)
		{
			return;
		}
		ChartAttributeReader first = (ChartAttributeReader)model.imz()[0];
		ChartAttributeReader last = (ChartAttributeReader)model.imz()[model.imz().Count - 1];
		float scale = renderer.ComputeScale(1, model.agsg().vzu(), 0);
		for (int i = 0; i < first.apts(); i++)
		{
			DataPoint firstX = first.aptp().asmg(i);
			DataPoint firstY = first.aptq().asmg(i);
			DataPoint lastX = last.aptp().asmg(i);
			DataPoint lastY = last.aptq().asmg(i);
			if (firstX == null || firstY == null || lastX == null || lastY == null)
			{
				continue;
			}
			PointF start = renderer.__n3d914f9348c9cc0ff8a79716(firstX.wai(), firstY.wai());
			PointF end = renderer.__n3d914f9348c9cc0ff8a79716(lastX.wai(), lastY.wai());
			SegmentRenderer.__n5feceb66ffc86f38d952786c(start, end, scale, model.agsg(), options);
		}
	}

	/// <summary>
	/// options.agsp(0, ...) is called before the faces are built and options.agsz() after the faces
	/// and the optional model.agrz() step, so the two calls bracket all of the 3D drawing for this
	/// series.
	/// </summary>
	private void RenderSeries3D(ChartAxisRenderer axis, ChartAttributeReader series, PointF[] points, RenderOptions options)
	{
		CurveBuilder2 builder = new CurveBuilder2(axis, series, options, series.apti(), GapDepth);
		options.agsp(0, new VisualElement());
		BuildCurveSegments(builder, points);
		if (model.agrz())
		{
			PointF offset = builder.aodn(axis.__n73475cb40a568e8da8a045ce());
			this.__n5feceb66ffc86f38d952786c(builder.aodo(points), offset, options, options.agsq());
		}
		options.agsz();
		CurveShape[] shapes = CurveShape.aprz(lgy(), series, builder.aodo(points));
		base.__n5feceb66ffc86f38d952786c(shapes);
	}

	/// <summary>
	/// Builds one four-corner face for each pair of adjacent points, in the order back i, front i,
	/// front i+1, back i+1. So n points give n-1 faces, each tagged with its index i and depth
	/// depths[i].
	/// </summary>
	private static void BuildCurveSegments(CurveBuilder2 builder, PointF[] points)
	{
		PointF[] frontPoints = builder.aodo(points);
		PointF[] backPoints = builder.aodp(frontPoints);
		float[] depths = CurveBuilder2.aodn(points);
		for (int i = 0; i < points.Length - 1; i++)
		{
			PointF[] face = new PointF[] { backPoints[i], frontPoints[i], frontPoints[i + 1], backPoints[i + 1] };
			builder.aodn(face, false, i, depths[i]);
		}
	}

	private void RenderSeries(ChartAttributeReader series, PointF[] points, RenderOptions options)
	{
		// Smoothing is on when either the chart-level flag agsf() or the series-level flag aptm()
		// is set.
		bool smooth = model.agsf() || series.aptm();
		AddCurveShape(points, false, options, series, false, smooth);
		if (model.agsd())
		{
			DrawMarkers(points, options, series);
		}
		CurveShape[] shapes = CurveShape.aprz(lgy(), series, points);
		base.__n5feceb66ffc86f38d952786c(shapes);
	}

	internal static void AddCurveShape(PointF[] points, bool closed, RenderOptions options, ChartAttributeReader series, bool asPath, bool smooth)
	{
		VisualElement element = CreateCurveElement(points, closed, options, series, asPath, smooth);
		options.agsq().igq((ChildElement)element);
	}

	/// <summary>
	/// With asPath false, each segment gets its own child group styled per point. With asPath true,
	/// a single figure covers the whole series and is styled with series.apty().
	/// </summary>
	private static VisualElement CreateCurveElement(PointF[] points, bool closed, RenderOptions options, ChartAttributeReader series, bool asPath, bool smooth)
	{
		if (!asPath)
		{
			return CreateSegmentElement(points, options, series, smooth);
		}
		return CreatePathElement(points, closed, options, series, smooth);
	}

	private static VisualElement CreateSegmentElement(PointF[] points, RenderOptions options, ChartAttributeReader series, bool smooth)
	{
		VisualElement element = new VisualElement();
		if (smooth || series.aptm())
		{
			AddSmoothSegments(series, points, element, options);
		}
		else
		{
			AddStraightSegments(series, points, element, options);
		}
		return element;
	}

	/// <summary>
	/// Returns without adding anything when there are no pixel points. The first pass keeps the
	/// data points whose wah() is false. The second pass draws a line from previous to points[i]
	/// for each kept point and styles it with raj(i).
	/// </summary>
	private static void AddStraightSegments(ChartAttributeReader series, PointF[] points, VisualElement element, RenderOptions options)
	{
		if (points.Length == 0)
		{
			return;
		}
		PointF previous = points[0];
		bool connect = true;
		ArrayList visiblePoints = new ArrayList();
		for (int i = 0; i < series.apts(); i++)
		{
			DataPoint point = series.aptq().asmg(i);
			if (!point.wah())
			{
				visiblePoints.Add(point);
			}
		}
		for (int i = 0; i < visiblePoints.Count; i++)
		{
			DataPoint point = (DataPoint)visiblePoints[i];
			if (point.wah())
			{
				connect = false;
				previous = points[i];
				continue;
			}
			if (connect)
			{
				AxisShapeGroup segment = AxisShapeGroup.__n5ef6fdf32513aa7cd11f72be(previous, points[i]);
				element.igq((ChildElement)segment);
				ChartMath.aifl(segment, series.aptz().raj(i), (ChartElementBase)options.agsr().oew(), series.apti());
			}
			connect = true;
			previous = points[i];
		}
	}

	/// <summary>
	/// ComputeBezierControlPoints returns point, control, control, point, and so on, so segment k
	/// spans entries 3k to 3k+3 and shares its end with the next segment's start. It throws for
	/// fewer than two points. A segment is skipped when its end point, index k+1, is empty per
	/// wah(). Example: four points give ten entries and segments at i = 0, 3 and 6; if point 2 is
	/// empty, the segment at i = 3 is skipped. segmentIndex is raised before use, so the first
	/// drawn segment is styled with raj(1).
	/// </summary>
	private static void AddSmoothSegments(ChartAttributeReader series, PointF[] points, VisualElement element, RenderOptions options)
	{
		PointF[] bezierPoints = ComputeBezierControlPoints(points);
		int segmentIndex = 0;
		ArrayList emptyIndices = new ArrayList();
		int index = 0;
		foreach (DataPoint point in series.aptq().asmg().aguo().aoca())
		{
			if (point.wah())
			{
				emptyIndices.Add(index);
			}
			index++;
		}
		for (int i = 0; i < bezierPoints.Length - 3; i += 3)
		{
			bool skip = false;
			foreach (int emptyIndex in emptyIndices)
			{
				if (i / 3 + 1 == emptyIndex)
				{
					skip = true;
				}
			}
			if (skip)
			{
				continue;
			}
			AxisShapeGroup group = new AxisShapeGroup();
			element.igq((ChildElement)group);
			segmentIndex++;
			PointF[] segment = new PointF[] { bezierPoints[i], bezierPoints[i + 1], bezierPoints[i + 2], bezierPoints[i + 3] };
			group.igq((ChildElement)PathFigure2.FromBezierPoints(segment));
			ChartMath.aifl(group, series.aptz().raj(segmentIndex), (ChartElementBase)options.agsr().oew(), series.apti());
		}
	}

	/// <summary>
	/// Builds one figure for the whole series with no empty-point checks, and styles it with the
	/// series-level apty() and oes() rather than per-point values.
	/// </summary>
	private static VisualElement CreatePathElement(PointF[] points, bool closed, RenderOptions options, ChartAttributeReader series, bool smooth)
	{
		VisualElement element = new VisualElement();
		AxisShapeGroup group = new AxisShapeGroup();
		PathFigure2 figure;
		if (smooth || series.aptm())
		{
			figure = PathFigure2.FromBezierPoints(ComputeBezierControlPoints(points));
		}
		else
		{
			figure = PathFigure2.FromPoints(points, false);
		}
		group.igq((ChildElement)figure);
		ChartMath.aifl(group, series.apty(), (ChartElementBase)options.agsr().oes(), series.apti());
		element.igq((ChildElement)group);
		return element;
	}

	/// <summary>
	/// Draws one marker per pixel point, passing raj(i).ydf() of the matching data point.
	/// </summary>
	internal static void DrawMarkers(PointF[] points, RenderOptions options, ChartAttributeReader series)
	{
		for (int i = 0; i < points.Length; i++)
		{
			PointRenderer.ucx(points[i], series.aptz().raj(i).ydf(), series.apti(), options);
		}
	}

	/// <summary>
	/// Throws for null or for fewer than two points. For n points the result has 3n-2 entries, and
	/// every data point is kept, with each segment's two control points placed between its two
	/// ends.
	/// </summary>
	internal static PointF[] ComputeBezierControlPoints(PointF[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		if (points.Length < 2)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		PointF[] firstControlPoints = ComputeFirstControlPoints(points);
		PointF[] secondControlPoints = ComputeSecondControlPoints(points, firstControlPoints);
		return InterleaveControlPoints(points, firstControlPoints, secondControlPoints);
	}

	/// <summary>
	/// With one segment, the control point lies one third of the way from the start: points (0,0)
	/// and (3,6) give (1,2). Otherwise X and Y are solved independently with the same tridiagonal
	/// system.
	/// </summary>
	private static PointF[] ComputeFirstControlPoints(PointF[] points)
	{
		int segmentCount = points.Length - 1;
		PointF[] controlPoints = new PointF[segmentCount];
		if (segmentCount == 1)
		{
			controlPoints[0] = new PointF((2f * points[0].X + points[1].X) / 3f, (2f * points[0].Y + points[1].Y) / 3f);
			return controlPoints;
		}
		PointF[] rightHandSide = BuildRightHandSide(points);
		float[] xValues = new float[rightHandSide.Length];
		float[] yValues = new float[rightHandSide.Length];
		for (int i = 0; i < rightHandSide.Length; i++)
		{
			xValues[i] = rightHandSide[i].X;
			yValues[i] = rightHandSide[i].Y;
		}
		float[] x = SolveTridiagonal(xValues);
		float[] y = SolveTridiagonal(yValues);
		for (int i = 0; i < segmentCount; i++)
		{
			controlPoints[i] = new PointF(x[i], y[i]);
		}
		return controlPoints;
	}

	/// <summary>
	/// The guard skips control points after the last data point. Three points give seven entries:
	/// P0, A0, B0, P1, A1, B1, P2.
	/// </summary>
	private static PointF[] InterleaveControlPoints(PointF[] points, PointF[] firstControlPoints, PointF[] secondControlPoints)
	{
		PointF[] result = new PointF[points.Length * 3 - 2];
		for (int i = 0; i < points.Length; i++)
		{
			int offset = i * 3;
			result[offset] = points[i];
			if (offset + 1 < result.Length)
			{
				result[offset + 1] = firstControlPoints[i];
				result[offset + 2] = secondControlPoints[i];
			}
		}
		return result;
	}

	/// <summary>
	/// Row 0 is P0 + 2·P1, interior rows are 4·Pi + 2·Pi+1, and the last row is (8·Pn-1 + Pn)/2.
	/// With two segments the loop is empty and only the two end rows are set.
	/// </summary>
	private static PointF[] BuildRightHandSide(PointF[] points)
	{
		int segmentCount = points.Length - 1;
		PointF[] result = new PointF[segmentCount];
		for (int i = 1; i < segmentCount - 1; i++)
		{
			result[i] = new PointF(4f * points[i].X + 2f * points[i + 1].X, 4f * points[i].Y + 2f * points[i + 1].Y);
		}
		result[0] = new PointF(points[0].X + 2f * points[1].X, points[0].Y + 2f * points[1].Y);
		result[segmentCount - 1] = new PointF((8f * points[segmentCount - 1].X + points[segmentCount].X) / 2f, (8f * points[segmentCount - 1].Y + points[segmentCount].Y) / 2f);
		return result;
	}

	/// <summary>
	/// Thomas algorithm for a system whose off-diagonals are all 1 and whose diagonal is 2 in the
	/// first row, 4 in interior rows and 3.5 in the last row. temp keeps each elimination factor
	/// for back-substitution. Example with two rows: divisor starts at 2, temp[1] = 0.5, and the
	/// divisor becomes 3.5 - 0.5 = 3. The caller only passes two or more rows.
	/// </summary>
	private static float[] SolveTridiagonal(float[] rightHandSide)
	{
		int count = rightHandSide.Length;
		float[] solution = new float[count];
		float[] temp = new float[count];
		float divisor = 2f;
		solution[0] = rightHandSide[0] / divisor;
		for (int i = 1; i < count; i++)
		{
			temp[i] = 1f / divisor;
			divisor = (i < count - 1 ? 4f : 3.5f) - temp[i];
			solution[i] = (rightHandSide[i] - solution[i - 1]) / divisor;
		}
		for (int i = 1; i < count; i++)
		{
			solution[count - i - 1] -= temp[count - i] * solution[count - i];
		}
		return solution;
	}

	/// <summary>
	/// Read from the model's ing() attributes on every access rather than cached, and passed to
	/// CurveBuilder2 as its last constructor argument.
	/// </summary>
	private int GapDepth
	{
		get
		{
			return (int)model.ing().amox(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapDepth);
		}
	}
}
