/*
 * Renders a line chart group. For each series it builds a path figure from the plotted points,
 * using straight segments or smooth cubic Bezier curves, then adds markers and painters. Once
 * every series is drawn, it overlays up/down bars, drop lines and high-low lines on the plane.
 * Smooth curves pass through every point: their first control points come from solving one
 * tridiagonal system per axis, and GetBezierPoints merges points and controls into a flat list in
 * which each run of four entries forms one cubic segment. The static EmitSegments and EmitItems
 * add figures to a PathWriter keyed by segment id or series id, and DrawFill and DrawOutline go
 * through them.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;

internal partial class LineChartRenderer : PathRendererBase
{
	private readonly LineChartGroup group;

	public LineChartRenderer(ChartSeriesBase chart)
		: base(chart)
	{
		// The chart passed in must actually be a LineChartGroup, or this cast throws
		// InvalidCastException.
		group = (LineChartGroup)(object)chart;
	}

	internal override void Render(RenderContext context, ThemeSource theme)
	{
		// The plot area is rendered before any series figure is added.
		PlotArea().Render(context, theme);
		foreach (ChartSeries series in group.Series())
		{
			PointF[] points = context.GetPoints(series);
			DrawSeries(series, points, theme);
		}
		// The context must also be a PlaneRenderer, or the cast throws. The cast runs only after
		// all series are drawn.
		PlaneRenderer plane = (PlaneRenderer)context;
		if (group.HasUpDownBars())
		{
			DrawUpDownBars(plane, theme);
		}
		if (group.HasDropLines())
		{
			DrawDropLines(plane, theme);
		}
		if (group.HighLowLines().IsVisible())
		{
			DrawHighLowLines(plane, theme);
		}
	}

	protected override void DrawFill(PathWriter writer, ThemeSource theme)
	{
		// Fill writes per-point segment figures when the first series has point formats. The
		// outline always writes one figure per series.
		EmitSegments(group, group.HasMarkers(), writer, theme);
	}

	protected override void DrawOutline(PathWriter writer, ThemeSource theme)
	{
		EmitItems(group, group.HasMarkers(), writer, theme);
	}

	internal static void EmitSegments(ChartSeriesBase chart, bool hasMarkers, PathWriter writer, ThemeSource theme)
	{
		// Only the first series decides between per-point and per-series figures, so the chart
		// needs at least one series.
		ChartSeries series = (ChartSeries)chart.Series()[0];
		if (!series.DataPoints().HasFormats())
		{
			EmitItems(chart, hasMarkers, writer, theme);
			return;
		}
		// Figure i pairs ids[i] with data point i, so the length of the id array sets how many
		// figures are written.
		string[] ids = PathRendererBase.GetSegmentIds(chart, series);
		for (int i = 0; i < ids.Length; i++)
		{
			FigureData fill = FigureFactory.Create(true, hasMarkers, series.Index(), series.DataPoints().Get(i), writer.Origin(), writer.Size(), writer.Options(), theme);
			writer.AddFigure(fill, ids[i]);
		}
	}

	internal static void EmitItems(ChartSeriesBase chart, bool hasMarkers, PathWriter writer, ThemeSource theme)
	{
		foreach (ChartSeries series in chart.Series())
		{
			// Each series contributes one figure, built from its default point and keyed by the
			// series id.
			FigureData fill = FigureFactory.Create(true, hasMarkers, series.Index(), series.DefaultPoint(), writer.Origin(), writer.Size(), writer.Options(), theme);
			writer.AddFigure(fill, series.Id());
		}
	}

	private void DrawHighLowLines(PlaneRenderer plane, ThemeSource theme)
	{
		// High-low lines connect the first series to the last one, so with zero or one series
		// nothing is drawn.
		if (group.Series().Count <= 1)
		{
			return;
		}
		ChartSeries first = (ChartSeries)group.Series()[0];
		ChartSeries last = (ChartSeries)group.Series()[group.Series().Count - 1];
		float width = plane.ScaleWidth(1, group.HighLowLines().Width());
		// The loop runs over the first series' point count and reads the same index from the last
		// series. A point missing any of its four values is skipped, and the other lines are still
		// drawn.
		for (int i = 0; i < first.PointCount(); i++)
		{
			ChartItem firstX = first.XValues().Get(i);
			ChartItem firstY = first.YValues().Get(i);
			ChartItem lastX = last.XValues().Get(i);
			ChartItem lastY = last.YValues().Get(i);
			if (firstX == null || firstY == null || lastX == null || lastY == null)
			{
				continue;
			}
			PointF start = plane.ToPoint(firstX.Value(), firstY.Value());
			PointF end = plane.ToPoint(lastX.Value(), lastY.Value());
			LineDrawer.DrawLine(start, end, width, group.HighLowLines(), theme);
		}
	}

	private void DrawSeries(ChartSeries series, PointF[] points, ThemeSource theme)
	{
		bool smooth;
		// Group-wide smoothing overrides the series flag; otherwise the series decides.
		if (group.IsSmooth())
		{
			smooth = true;
		}
		else
		{
			smooth = series.IsSmooth();
		}
		// Passing false for singleFigure gives one anchor per segment, so each data point's format
		// styles its own segment.
		FillPath(points, theme, series, false, smooth);
		if (group.HasMarkers())
		{
			DrawPoints(points, theme, series);
		}
		PathPainter[] painters = PathPainter.Create(series, group, theme, points);
		base.AddPainters(painters);
	}

	internal static void FillPath(PointF[] points, ThemeSource theme, ChartSeries series, bool singleFigure, bool smooth)
	{
		FigureData fill = CreateFigure(points, theme, series, singleFigure, smooth);
		theme.Figures().Add(fill);
	}

	private static FigureData CreateFigure(PointF[] points, ThemeSource theme, ChartSeries series, bool singleFigure, bool smooth)
	{
		if (!singleFigure)
		{
			return CreateSegmentedFigure(points, theme, series, smooth);
		}
		return CreateSingleFigure(points, theme, series, smooth);
	}

	private static FigureData CreateSegmentedFigure(PointF[] points, ThemeSource theme, ChartSeries series, bool smooth)
	{
		FigureData figure = new FigureData();
		if (smooth || series.IsSmooth())
		{
			AddCurveSegments(series, points, figure, theme);
		}
		else
		{
			AddLineSegments(series, points, figure, theme);
		}
		return figure;
	}

	private static void AddLineSegments(ChartSeries series, PointF[] points, FigureData figure, ThemeSource theme)
	{
		// Because previous starts at points[0], the first anchor is a zero-length line on the
		// first point. So anchor i always ends at point i and takes data point i's format: points
		// A, B, C give anchors A-A, A-B and B-C.
		PointF previous = points[0];
		for (int i = 0; i < points.Length; i++)
		{
			Anchor anchor = Anchor.Line(previous, points[i]);
			figure.Add(anchor);
			ElementWriter.Apply(anchor, series.DataPoints().Get(i).Format(), (PrintSettings)theme.Settings().SegmentSettings(), series.Index());
			previous = points[i];
		}
	}

	private static void AddCurveSegments(ChartSeries series, PointF[] points, FigureData figure, ThemeSource theme)
	{
		// For n points the control list holds 3n-2 entries. Stepping by 3 while i is below length
		// minus 3 yields n-1 cubic segments that share their end points.
		PointF[] controls = GetBezierPoints(points);
		int pointIndex = 0;
		for (int i = 0; i < controls.Length - 3; i += 3)
		{
			Anchor anchor = new Anchor();
			figure.Add(anchor);
			// The index is incremented before use, so segment k takes the format of data point
			// k+1, its end point. With 3 points, the two segments use the formats of points 1 and
			// 2.
			pointIndex++;
			PointF[] segment = new PointF[4]
			{
				controls[i],
				controls[i + 1],
				controls[i + 2],
				controls[i + 3]
			};
			anchor.SetPath(BezierMath.CreatePath(segment));
			ElementWriter.Apply(anchor, series.DataPoints().Get(pointIndex).Format(), (PrintSettings)theme.Settings().SegmentSettings(), series.Index());
		}
	}

	private static FigureData CreateSingleFigure(PointF[] points, ThemeSource theme, ChartSeries series, bool smooth)
	{
		FigureData figure = new FigureData();
		Anchor anchor = new Anchor();
		BezierMath path;
		if (smooth || series.IsSmooth())
		{
			path = BezierMath.CreatePath(GetBezierPoints(points));
		}
		else
		{
			path = BezierMath.CreatePath(points, false);
		}
		anchor.SetPath(path);
		// The whole series becomes one anchor, styled from the default point with the curve
		// settings rather than per-point segment settings.
		ElementWriter.Apply(anchor, series.DefaultPoint().Format(), (PrintSettings)theme.Settings().CurveSettings(), series.Index());
		figure.Add(anchor);
		return figure;
	}

	internal static void DrawPoints(PointF[] points, ThemeSource theme, ChartSeries series)
	{
		for (int i = 0; i < points.Length; i++)
		{
			MarkerDrawer.DrawMarker(points[i], series.DataPoints().Get(i).Marker(), series.Index(), theme);
		}
	}

	private static PointF[] GetBezierPoints(PointF[] points)
	{
		int stringId = 2;
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString(string.Empty, stringId));
		}
		// Smoothing needs at least two points, since with fewer there is no segment to bend.
		if (points.Length < 2)
		{
			throw new ArgumentException(PdfNamedAction.GetString(string.Empty, stringId), PdfNamedAction.GetString(string.Empty, stringId));
		}
		// The first control points are solved directly. The second control points are derived from
		// them and the original points, then all are merged into one list.
		PointF[] firstControls = GetFirstControlPoints(points);
		PointF[] secondControls = GetSecondControlPoints(points, firstControls);
		PointF[] result = MergeControlPoints(points, firstControls, secondControls);
		return result;
	}

	private static PointF[] GetFirstControlPoints(PointF[] points)
	{
		int segmentCount = points.Length - 1;
		PointF[] controls = new PointF[segmentCount];
		// A single segment needs no system to solve: the control point sits one third of the way
		// from points[0] to points[1], so (0,0) and (3,6) give (1,2).
		if (segmentCount == 1)
		{
			controls[0] = new PointF((2f * points[0].X + points[1].X) / 3f, (2f * points[0].Y + points[1].Y) / 3f);
			return controls;
		}
		// With two or more segments, X and Y are solved as two independent systems with the same
		// coefficients.
		PointF[] rightHandSide = GetRightHandSide(points);
		float[] xValues = new float[rightHandSide.Length];
		float[] yValues = new float[rightHandSide.Length];
		for (int i = 0; i < rightHandSide.Length; i++)
		{
			xValues[i] = rightHandSide[i].X;
			yValues[i] = rightHandSide[i].Y;
		}
		float[] xSolution = SolveTridiagonal(xValues);
		float[] ySolution = SolveTridiagonal(yValues);
		for (int i = 0; i < segmentCount; i++)
		{
			controls[i] = new PointF(xSolution[i], ySolution[i]);
		}
		return controls;
	}

	private static PointF[] MergeControlPoints(PointF[] points, PointF[] firstControls, PointF[] secondControls)
	{
		// The list runs point, control, control, point and so on, so 3 points give 7 entries: P0
		// C0 D0 P1 C1 D1 P2.
		PointF[] result = new PointF[points.Length * 3 - 2];
		for (int i = 0; i < points.Length; i++)
		{
			int index = i * 3;
			result[index] = points[i];
			// The last point has no controls after it, because index+1 equals the list length
			// there.
			if (index + 1 < result.Length)
			{
				result[index + 1] = firstControls[i];
				result[index + 2] = secondControls[i];
			}
		}
		return result;
	}

	private static PointF[] GetRightHandSide(PointF[] points)
	{
		int segmentCount = points.Length - 1;
		PointF[] values = new PointF[segmentCount];
		// Interior rows use 4·P[i] + 2·P[i+1]. The first row is P0 + 2·P1.
		for (int i = 1; i < segmentCount - 1; i++)
		{
			values[i] = new PointF(4f * points[i].X + 2f * points[i + 1].X, 4f * points[i].Y + 2f * points[i + 1].Y);
		}
		values[0] = new PointF(points[0].X + 2f * points[1].X, points[0].Y + 2f * points[1].Y);
		// The last row is halved, matching the coefficients 1 and 3.5 that SolveTridiagonal uses
		// for its last equation.
		values[segmentCount - 1] = new PointF((8f * points[segmentCount - 1].X + points[segmentCount].X) / 2f, (8f * points[segmentCount - 1].Y + points[segmentCount].Y) / 2f);
		return values;
	}

	/// <summary>
	/// This is a forward-elimination and back-substitution tridiagonal solve with every
	/// off-diagonal equal to 1 and diagonals 2, 4, ..., 4, 3.5. Example: x-values 0, 1, 2 give
	/// right-hand sides 2 and 5. The forward pass gives 1, then (5-1)/3 = 4/3, and the back pass
	/// turns the first value into 1 - 0.5·4/3 = 1/3. So the controls are 1/3 and 4/3, one third
	/// along each segment.
	/// </summary>
	private static float[] SolveTridiagonal(float[] values)
	{
		int length = values.Length;
		float[] solution = new float[length];
		float[] temp = new float[length];
		float divisor = 2f;
		solution[0] = values[0] / divisor;
		for (int i = 1; i < length; i++)
		{
			temp[i] = 1f / divisor;
			float diagonal = (i < length - 1) ? 4f : 3.5f;
			divisor = diagonal - temp[i];
			solution[i] = (values[i] - solution[i - 1]) / divisor;
		}
		// Back substitution runs from the second-to-last entry down to the first, using the ratios
		// stored in the forward pass.
		for (int i = 1; i < length; i++)
		{
			solution[length - i - 1] -= temp[length - i] * solution[length - i];
		}
		return solution;
	}
}
