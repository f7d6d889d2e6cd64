internal partial class ChartSeriesRenderer2 : ChartRendererBase {
	/// <summary>
	/// Holds the same chart object passed to the base constructor, cast to AreaChartOptions so
	/// grouping, drop-line and 3D settings can be read.
	/// </summary>
	private readonly AreaChartOptions chart;
	public ChartSeriesRenderer2(ChartBase chart)
		: base(chart)
	{
		// The cast throws InvalidCastException when the chart passed in is not an
		// AreaChartOptions.
		this.chart = (AreaChartOptions)chart;
	}
	/// <summary>
	/// Draws the series first, stacked or one at a time depending on grouping. Drop lines are added
	/// only when enabled. Painter().otm and ChartSeriesRenderer.RenderChart then run on the same
	/// plane and context.
	/// </summary>
	protected override void __n5feceb66ffc86f38d952786c(IPlaneLayout plane, ChartContext context)
	{
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping grouping = chart.get_Grouping();
		switch (grouping)
		{
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Stacked:
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked:
			RenderStackedSeries(plane, context);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Clustered:
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Standard:
		// Any grouping value not listed above is also drawn as independent series.
		default:
			RenderStandardSeries(plane, context);
			break;
		}
		if (chart.get_IsDropLinesVisible())
		{
			// The cast throws when drop lines are visible but the plane is not a
			// CartesianChartPlane.
			RenderHiLowLines((CartesianChartPlane)plane, context);
		}
		Painter().otm(plane, context);
		ChartSeriesRenderer.RenderChart(chart, plane, context);
	}
	/// <summary>
	/// Converts each series to plane points and draws it on its own. In 3D, the series' aqme()
	/// value is passed on as the depth index.
	/// </summary>
	private void RenderStandardSeries(IPlaneLayout plane, ChartContext context)
	{
		foreach (ChartSeries series in chart.GetSeries())
		{
			System.Drawing.PointF[] points = plane.ConvertPoints(series);
			if (chart.Is3DChart())
			{
				this.RenderSeries3D((AxisLayout)plane, series, points, context, series.aqme());
			}
			else
			{
				this.RenderSeries2D(plane, series, points, context);
			}
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	private int GapDepth()
	{
		// The stored attribute object is cast straight to int.
		return (int)chart.GetAttributes().anhu(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapDepth);
	}
	/// <summary>
	/// Appends the filled area to the context's child list, then places labels halfway between each
	/// point and the anchor line.
	/// </summary>
	private void RenderSeries2D(IPlaneLayout plane, ChartSeries series, System.Drawing.PointF[] points, ChartContext context)
	{
		LineShape shape = CreateAreaShape(points, plane, context, series);
		context.ahlp().Add3((TreeNode)shape);
		System.Drawing.PointF[] labelPoints = GetLabelPoints(plane, points);
		LabelLayout[] labels = LabelLayout.CreateForPoints(RenderState(), series, labelPoints);
		base.__n5feceb66ffc86f38d952786c(labels);
	}
	private void RenderSeries3D(AxisLayout layout, ChartSeries series, System.Drawing.PointF[] points, ChartContext context, int depthIndex)
	{
		System.Drawing.PointF anchor = layout.GetAnchorPoint();
		// Each point is kept once, and each of the n-1 segments can add at most one crossing
		// point, so 2n-1 is enough. For 3 points that gives 5. An empty array gives 0 instead of
		// -1.
		int capacity = points.Length == 0 ? 0 : points.Length * 2 - 1;
		PointFList abovePoints = new PointFList(capacity);
		PointFList belowPoints = new PointFList(capacity);
		for (int i = 0; i < points.Length; i++)
		{
			System.Drawing.PointF current = points[i];
			// abovePoints clamps each Y to at most anchor.Y and belowPoints clamps it to at least
			// anchor.Y, so the two lists trace the parts of the series on either side of the
			// anchor line.
			System.Drawing.PointF abovePoint = current.Y > anchor.Y ? new System.Drawing.PointF(current.X, anchor.Y) : current;
			System.Drawing.PointF belowPoint = current.Y < anchor.Y ? new System.Drawing.PointF(current.X, anchor.Y) : current;
			abovePoints.Add(abovePoint);
			belowPoints.Add(belowPoint);
			// The last point has no next point, so there is no segment to test for a crossing.
			if (i >= points.Length - 1)
			{
				continue;
			}
			System.Drawing.PointF next = points[i + 1];
			// The comparisons are strict, so a point lying exactly on the anchor line adds no
			// crossing.
			bool crossesDown = current.Y > anchor.Y && next.Y < anchor.Y;
			bool crossesUp = current.Y < anchor.Y && next.Y > anchor.Y;
			if (crossesDown || crossesUp)
			{
				// Solves the segment for y = anchor.Y. From (0,10) to (10,0) with anchor.Y 5, this
				// gives (0 - 100 - 5·(0-10)) / -(10-0) = 5. The denominator cannot be zero because
				// a crossing requires the two Y values to differ.
				float crossingX = (current.X * next.Y - current.Y * next.X - anchor.Y * (current.X - next.X)) / -(current.Y - next.Y);
				System.Drawing.PointF crossing = new System.Drawing.PointF(crossingX, anchor.Y);
				// The crossing goes into both lists, so they stay equal in length and aligned
				// index by index, which BuildSeries3D relies on when it pairs them.
				abovePoints.Add(crossing);
				belowPoints.Add(crossing);
			}
		}
		LayoutElement2 element = this.BuildSeries3D(layout, abovePoints.ToArray(), belowPoints.ToArray(), depthIndex, context, series);
		// Inserted at index 0, ahead of nodes already in the context's list.
		context.ahlp().Insert(0, (TreeNode)element);
	}
	/// <summary>
	/// Projects the top and bottom outlines to front and back rows through ArcPresenter, using this
	/// series' depth and GapDepth. For every segment it adds four curves: bottom face, top face,
	/// one side and the front face. bottomPoints must be at least as long as topPoints.
	/// </summary>
	private LayoutElement2 BuildSeries3D(AxisLayout layout, System.Drawing.PointF[] topPoints, System.Drawing.PointF[] bottomPoints, int depthIndex, ChartContext context, ChartSeries series)
	{
		ArcPresenter presenter = new ArcPresenter(layout, series, context, depthIndex, this.GapDepth());
		System.Drawing.PointF[] frontTop = presenter.ProjectPoints(topPoints);
		System.Drawing.PointF[] backTop = presenter.InverseProjectPoints(frontTop);
		System.Drawing.PointF[] frontBottom = presenter.ProjectPoints(bottomPoints);
		System.Drawing.PointF[] backBottom = presenter.InverseProjectPoints(frontBottom);
		float[] topWidths = ArcPresenter.ComputeAngleWidths(topPoints);
		float[] bottomWidths = ArcPresenter.ComputeAngleWidths(frontBottom);
		LayoutElement2 element = new LayoutElement2();
		// Fewer than two top points produce no faces.
		for (int i = 0; i < topPoints.Length - 1; i++)
		{
			Quadrilateral top = new Quadrilateral(backTop[i], frontTop[i], frontTop[i + 1], backTop[i + 1]);
			Quadrilateral bottom = new Quadrilateral(backBottom[i], frontBottom[i], frontBottom[i + 1], backBottom[i + 1]);
			System.Drawing.PointF[] startSide = new System.Drawing.PointF[]
			{
				top.SecondCorner(),
				top.FirstCorner(),
				bottom.FirstCorner(),
				bottom.SecondCorner()
			};
			System.Drawing.PointF[] endSide = new System.Drawing.PointF[]
			{
				top.ThirdCorner(),
				top.FourthCorner(),
				bottom.FourthCorner(),
				bottom.ThirdCorner()
			};
			System.Drawing.PointF[] frontFace = new System.Drawing.PointF[]
			{
				top.ThirdCorner(),
				top.SecondCorner(),
				bottom.SecondCorner(),
				bottom.ThirdCorner()
			};
			element.Add3((TreeNode)presenter.CreateCurve(bottom.Corners(), true, series.aqme(), bottomWidths[i]));
			element.Add3((TreeNode)presenter.CreateCurve(top.Corners(), true, series.aqme(), topWidths[i]));
			// Only one of the two side faces is drawn per segment. The choice depends on whether
			// the bottom face's first corner lies left of its second.
			bool useStartSide = bottom.FirstCorner().X < bottom.SecondCorner().X;
			element.Add3((TreeNode)presenter.CreateCurve(useStartSide ? startSide : endSide, false, series.aqme(), 25f));
			element.Add3((TreeNode)presenter.CreateCurve(frontFace, false, series.aqme(), 100f));
		}
		if (chart.get_IsDropLinesVisible())
		{
			// The anchor is projected the same way as the outlines, so the drop lines meet the
			// projected front edge.
			System.Drawing.PointF anchor = presenter.ProjectPoint(layout.GetAnchorPoint());
			this.__n5feceb66ffc86f38d952786c(frontTop, anchor, context, element);
		}
		System.Drawing.PointF[] labelPoints = GetLabelPoints((IPlaneLayout)layout, frontTop);
		LabelLayout[] labels = LabelLayout.CreateForPoints(RenderState(), series, labelPoints);
		base.__n5feceb66ffc86f38d952786c(labels);
		return element;
	}
	/// <summary>
	/// Keeps each X and sets Y to the midpoint between the point and the anchor. A point at Y 40
	/// with the anchor at Y 100 yields Y 70.
	/// </summary>
	private static System.Drawing.PointF[] GetLabelPoints(IPlaneLayout plane, System.Drawing.PointF[] points)
	{
		System.Drawing.PointF anchor = plane.GetAnchorPoint();
		System.Drawing.PointF[] array = new System.Drawing.PointF[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			array[i] = new System.Drawing.PointF(points[i].X, (anchor.Y + points[i].Y) / 2f);
		}
		return array;
	}
	/// <summary>
	/// Starts from a baseline on the anchor line and draws the series in order, each on top of the
	/// previous total. After a series is drawn, its points become the next series' baseline.
	/// </summary>
	private void RenderStackedSeries(IPlaneLayout plane, ChartContext context)
	{
		System.Drawing.PointF[] baseline = this.ComputeBaseline(plane);
		foreach (ChartSeries series in chart.GetSeries())
		{
			// Every series is read at every index up to GetMaxPointCount.
			System.Drawing.PointF[] array = new System.Drawing.PointF[chart.GetMaxPointCount()];
			System.Drawing.PointF[] array2 = new System.Drawing.PointF[chart.GetMaxPointCount()];
			for (int i = 0; i < chart.GetMaxPointCount(); i++)
			{
				float num = series.aqml().atff(i).__n6b86b273ff34fce19d6b804e();
				float num2 = series.aqmm().atff(i).__n6b86b273ff34fce19d6b804e();
				array[i] = plane.OffsetPoint(num, num2);
				// Labels sit halfway between the series point and the baseline as it was before
				// this series.
				array2[i] = new System.Drawing.PointF(array[i].X, (array[i].Y + baseline[i].Y) / 2f);
			}
			if (chart.Is3DChart())
			{
				// Stacked 3D series all use depth index 0, with the current baseline as the bottom
				// outline.
				LayoutElement2 element = this.BuildSeries3D((AxisLayout)plane, array, baseline, 0, context, series);
				// Whether the element is appended or inserted at the front depends on how the
				// first point's Y compares with the baseline's.
				if (array[0].Y < baseline[0].Y)
				{
					context.ahlp().Add3((TreeNode)element);
				}
				else
				{
					context.ahlp().Insert(0, (TreeNode)element);
				}
			}
			else
			{
				LineShape shape = CreateAreaShape(array, plane, context, series);
				context.ahlp().Insert(0, (TreeNode)shape);
				LabelLayout[] labels = LabelLayout.CreateForPoints(RenderState(), series, array2);
				base.__n5feceb66ffc86f38d952786c(labels);
			}
			// This must come after drawing, because the faces and labels above use the old
			// baseline.
			array.CopyTo(baseline, 0);
		}
	}
	private System.Drawing.PointF[] ComputeBaseline(IPlaneLayout plane)
	{
		System.Drawing.PointF[] baseline = new System.Drawing.PointF[chart.GetMaxPointCount()];
		// Reads the first series, so the chart must hold at least one series.
		ChartSeries firstSeries = (ChartSeries)chart.GetSeries()[0];
		System.Drawing.PointF anchor = plane.GetAnchorPoint();
		for (int i = 0; i < chart.GetMaxPointCount(); i++)
		{
			float x = firstSeries.aqml().atff(i).__n6b86b273ff34fce19d6b804e();
			System.Drawing.PointF point = plane.OffsetPoint(x, 0f);
			// X follows the first series' values at each index, while Y is fixed on the anchor
			// line.
			baseline[i] = new System.Drawing.PointF(point.X, anchor.Y);
		}
		return baseline;
	}
	private static LineShape CreateAreaShape(System.Drawing.PointF[] points, IPlaneLayout plane, ChartContext context, ChartSeries series)
	{
		// Closes the outline with two extra points on the anchor line. For points (10,40),(20,30)
		// with the anchor at Y 100, the array becomes (10,100),(10,40),(20,30),(20,100). An empty
		// points array throws at points[0].
		System.Drawing.PointF[] array = new System.Drawing.PointF[points.Length + 2];
		points.CopyTo(array, 1);
		System.Drawing.PointF anchor = plane.GetAnchorPoint();
		array[0] = new System.Drawing.PointF(points[0].X, anchor.Y);
		array[array.Length - 1] = new System.Drawing.PointF(points[points.Length - 1].X, anchor.Y);
		LineShape shape = LineShape.izr(array, true);
		// Applies the series' aqmw().rtr() settings, the context's fill style and the series'
		// aqme() value to the shape.
		ChartFormatHelper.RenderChartElement(shape, series.aqmw().rtr(), (FillStyle)context.ahlq().oxc(), series.aqme());
		return shape;
	}
}
