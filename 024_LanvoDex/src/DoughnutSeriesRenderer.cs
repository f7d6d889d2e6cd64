/*
 * Computes slice geometry for a pie or doughnut chart and draws it from the first series only.
 * RenderSeries stores the plot-area layout and runs UpdateGeometry. AdjustLayoutToLabels then
 * measures the labels, and if the layout changed, UpdateGeometry runs again. Finally it walks the
 * slices from StartAngle, shifting exploded slices and emitting a shape and a label for each.
 * DataPoints and SweepAngles are filled on first access and kept afterwards.
 */
using LanvoDex;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using System;

internal class DoughnutSeriesRenderer : ChartRendererBase
{
	private readonly ChartTypeBase chartType;

	private PlotAreaLayout layout;

	private System.Drawing.PointF center;

	private float radiusY;

	private float radiusX;

	private float rotationPadding;

	private System.Drawing.RectangleF outerBounds;

	private System.Drawing.RectangleF holeBounds;

	private DataPoint[] dataPoints;

	private double[] sweepAngles;

	protected ChartSeries Chart
	{
		get
		{
			return (ChartSeries)chartType.GetSeries()[0];
		}
	}

	private bool IsDoughnut => chartType.alor() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;

	private double StartAngle
	{
		get
		{
			int num;
			if (chartType.Is3DChart() && layout.Plane().aaww())
			{
				num = layout.Plane().aaxb();
			}
			else
			{
				num = chartType.FirstSliceAngle;
			}
			// Subtracting 90 pairs with the +90 added back in CreateExplosionTransform; a
			// first-slice angle of 0 becomes -90 here.
			return num - 90;
		}
	}

	private DataPoint[] DataPoints => dataPoints ?? (dataPoints = Chart.aqmm().atff());

	private double[] SweepAngles
	{
		get
		{
			// Computed once from the outerBounds in place at first access; the second
			// UpdateGeometry in RenderSeries does not refresh this cache.
			double[] result = sweepAngles ?? (sweepAngles = ComputeSweepAngles(StartAngle, DataPoints, Chart.aqmm().atfh(), outerBounds));
			return result;
		}
	}

	public DoughnutSeriesRenderer(ChartBase chart)
		: base(chart)
	{
		chartType = (ChartTypeBase)chart;
	}

	protected override void RenderSeries(IPlaneLayout planeLayout, ChartContext context)
	{
		// layout must be set before StartAngle, SweepAngles or UpdateGeometry are read, since they
		// use it.
		layout = (PlotAreaLayout)planeLayout;
		UpdateGeometry();
		if (AdjustLayoutToLabels())
		{
			UpdateGeometry();
		}
		GeometryUtil geometry = new GeometryUtil(Chart, context);
		double num = StartAngle;
		for (int i = 0; i < SweepAngles.Length; i++)
		{
			int num2 = DataPoints[i].wti();
			AngleRange range = Chart.aqmw().rtq(num2);
			TransformMatrix2 transform = CreateExplosionTransform(num, SweepAngles[i], radiusY, radiusX, range.ywj(), layout);
			System.Drawing.RectangleF outer = transform.alhe(outerBounds);
			System.Drawing.RectangleF inner = transform.alhe(holeBounds);
			if (!MathUtil2.ajqv(SweepAngles[i]))
			{
				if (chartType.Is3DChart())
				{
					// 3D slices are drawn with the rotation padding and no hole rectangle. 2D
					// slices pass the hole, which for a pie is an empty rectangle at the center.
					geometry.jec(rotationPadding, num, SweepAngles[i], outer, num2);
				}
				else
				{
					geometry.jec(num, SweepAngles[i], outer, inner, num2);
				}
			}
			LabelLayout label = LabelLayout.CreateRotated(RenderState(), num2, Chart, outer, inner, num, SweepAngles[i]);
			__n5feceb66ffc86f38d952786c(label);
			num += SweepAngles[i];
		}
		BoxArranger.Arrange(elements);
		// Doughnut labels stop after BoxArranger; pie labels are also fitted to the overlay
		// context size or to the layout's view size.
		if (IsDoughnut)
		{
			return;
		}
		System.Drawing.SizeF size = layout.IsOverlay() ? context.ahlt() : layout.ViewBounds.Size;
		foreach (LabelLayout labelLayout in elements)
		{
			labelLayout.ArrangeForSize(size);
		}
	}

	protected override void BuildSeriesElements(GroupContext group, ChartContext context)
	{
		// One element per returned string, matched by position i here rather than by a data
		// point's wti() index as in RenderSeries.
		string[] lzg = ChartRendererBase.__n5feceb66ffc86f38d952786c((ChartBase)chartType, Chart);
		for (int i = 0; i < lzg.Length; i++)
		{
			LayoutElement2 element = ChartElementFactory.wry(i, Chart.aqmw().rtq(i), group.aqkb().adqr(), context);
			group.aqjw((TreeNode)element, lzg[i]);
		}
	}

	protected static System.Drawing.RectangleF CreateBounds(System.Drawing.PointF center, float radiusY, float radiusX)
	{
		return new System.Drawing.RectangleF(center.X - radiusX, center.Y - radiusY, radiusX * 2f, radiusY * 2f);
	}

	/// <summary>
	/// Rebuilds the same labels RenderSeries makes, only to measure them. Their shapes gather in a
	/// throwaway container whose bounds go to AdjustForBounds, and a true result makes RenderSeries
	/// redo the geometry.
	/// </summary>
	private bool AdjustLayoutToLabels()
	{
		LayoutElement2 container = new LayoutElement2();
		double num = StartAngle;
		for (int i = 0; i < SweepAngles.Length; i++)
		{
			int num2 = DataPoints[i].wti();
			AngleRange range = Chart.aqmw().rtq(num2);
			TransformMatrix2 transform = CreateExplosionTransform(num, SweepAngles[i], radiusY, radiusX, range.ywj(), layout);
			System.Drawing.RectangleF outer = transform.alhe(outerBounds);
			System.Drawing.RectangleF inner = transform.alhe(holeBounds);
			LabelLayout label = LabelLayout.CreateRotated(RenderState(), num2, Chart, outer, inner, num, SweepAngles[i]);
			if (label != null)
			{
				label.AttachShapes(container);
			}
			num += SweepAngles[i];
		}
		BoundsMeasurer measurer = new BoundsMeasurer();
		System.Drawing.RectangleF bounds = measurer.MeasureBounds((TreeNode)container);
		return layout.AdjustForBounds(bounds);
	}

	private void UpdateGeometry()
	{
		center = layout.GetAnchorPoint();
		// radiusY comes from CachedWidth and radiusX from CachedHeight. Both shrink so that an
		// exploded slice still fits the unreduced size.
		radiusY = ReduceForExplosion(layout.CachedWidth());
		radiusX = ReduceForExplosion(layout.CachedHeight());
		rotationPadding = ReduceForExplosion(layout.RotationPadding());
		outerBounds = CreateBounds(center, radiusY, radiusX);
		holeBounds = CreateHoleBounds(center, radiusY, radiusX);
	}

	private System.Drawing.RectangleF CreateHoleBounds(System.Drawing.PointF center, float radiusY, float radiusX)
	{
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(center, System.Drawing.SizeF.Empty);
		if (IsDoughnut)
		{
			DoughnutChart2 doughnut = (DoughnutChart2)chartType;
			// HoleSize is a percentage of each radius: radiusX 80 with HoleSize 50 gives a hole
			// half-width of 40.
			float holeY = radiusY * doughnut.HoleSize() / 100f;
			float holeX = radiusX * doughnut.HoleSize() / 100f;
			bounds = new System.Drawing.RectangleF(center.X - holeX, center.Y - holeY, holeX * 2f, holeY * 2f);
		}
		return bounds;
	}

	protected float ReduceForExplosion(float radius)
	{
		// Example: radius 100 with 25 gives 100 / 1.25 = 80. A slice exploded by 25 then moves 80
		// × 0.25 = 20, reaching the original 100. Negative values leave the radius unchanged.
		if (Chart.aqmv().ywj() >= 0)
		{
			radius /= 1f + Chart.aqmv().ywj() / 100f;
		}
		return radius;
	}

	protected static TransformMatrix2 CreateExplosionTransform(double startAngle, double sweepAngle, float radiusY, float radiusX, int explosion, PlotAreaLayout plotArea)
	{
		if (explosion <= 0)
		{
			return new TransformMatrix2();
		}
		// Adds back the 90 subtracted in StartAngle. The sine of the mid-angle drives the
		// horizontal shift and the negative cosine drives the vertical one.
		double angle = startAngle + 90d;
		double midAngle = MathUtil2.ajqw(angle + sweepAngle / 2d);
		float distanceX = radiusX * (explosion / 100f);
		float distanceY = radiusY * (explosion / 100f);
		float offsetX = distanceX * (float)Math.Sin(midAngle);
		float offsetY = -distanceY * (float)Math.Cos(midAngle);
		System.Drawing.SizeF extent = MeasureSliceExtent(angle, sweepAngle, radiusY, radiusX);
		System.Drawing.SizeF available = plotArea.RequestedSize();
		// When the shifted slice would pass half the available width, offsetX is clamped with its
		// sign kept. offsetY is then recomputed so the shift stays along the mid-angle. Example:
		// width 200, extent 90 and offsetX 20 give 110 > 100, so offsetX becomes 10.
		if (extent.Width + Math.Abs(offsetX) > available.Width / 2f)
		{
			offsetX = (available.Width / 2f - extent.Width) * (offsetX < 0f ? -1 : 1);
			offsetY = -offsetX / (float)Math.Tan(midAngle);
		}
		if (extent.Height + Math.Abs(offsetY) > available.Height / 2f)
		{
			offsetY = (available.Height / 2f - extent.Height) * (offsetY < 0f ? -1 : 1);
			offsetX = -offsetY * (float)Math.Tan(midAngle);
		}
		TransformMatrix2 transform = new TransformMatrix2();
		transform.alhe(offsetX, offsetY);
		return transform;
	}

	private static System.Drawing.SizeF MeasureSliceExtent(double startAngle, double sweepAngle, float radiusY, float radiusX)
	{
		double endAngle = startAngle + sweepAngle;
		double midAngle = startAngle + sweepAngle / 2d;
		double turns = Math.Floor(midAngle / 360d) * 360d;
		startAngle -= turns;
		endAngle -= turns;
		midAngle -= turns;
		// Start and end are clamped to the quadrant holding the mid-angle, and only those two
		// angles are sampled. Example: start 80 with sweep 40 gives mid 100, so start becomes 90
		// and end stays 120.
		if (midAngle >= 0d && midAngle <= 90d)
		{
			startAngle = startAngle < 0d ? 0d : startAngle;
			endAngle = endAngle > 90d ? 90d : endAngle;
		}
		else if (midAngle > 90d && midAngle <= 180d)
		{
			startAngle = startAngle < 90d ? 90d : startAngle;
			endAngle = endAngle > 180d ? 180d : endAngle;
		}
		else if (midAngle > 180d && midAngle <= 270d)
		{
			startAngle = startAngle < 180d ? 180d : startAngle;
			endAngle = endAngle > 270d ? 270d : endAngle;
		}
		else if (midAngle > 270d && midAngle <= 360d)
		{
			startAngle = startAngle < 270d ? 270d : startAngle;
			endAngle = endAngle > 360d ? 360d : endAngle;
		}
		double startRadians = MathUtil2.ajqw(startAngle);
		double endRadians = MathUtil2.ajqw(endAngle);
		float width = MaxAbs(radiusX * (float)Math.Sin(startRadians), radiusX * (float)Math.Sin(endRadians));
		float height = MaxAbs(radiusY * (float)Math.Cos(startRadians), radiusY * (float)Math.Cos(endRadians));
		return new System.Drawing.SizeF(width, height);
	}

	private static float MaxAbs(float first, float second)
	{
		return Math.Max(Math.Abs(first), Math.Abs(second));
	}

	protected static double[] ComputeSweepAngles(double startAngle, DataPoint[] points, float total, System.Drawing.RectangleF bounds)
	{
		// Results count weight entries. Each slice sums weights until the cumulative share of
		// total is reached, and the fraction of the last entry it overshot is carried into the
		// next slice.
		double[] weights = GeometryUtil.jec(startAngle, bounds);
		double weightSum = 0d;
		for (int i = 0; i < weights.Length; i++)
		{
			weightSum += weights[i];
		}
		double[] result = new double[points.Length];
		int consumed = 0;
		float valueSum = 0f;
		double accumulated = 0d;
		double carry = 0d;
		for (int i = 0; i < result.Length; i++)
		{
			if (MathUtil2.ajqv(points[i].__n6b86b273ff34fce19d6b804e()))
			{
				result[i] = 0d;
				continue;
			}
			valueSum += points[i].__n6b86b273ff34fce19d6b804e();
			double target = weightSum * (valueSum / total);
			int steps = 0;
			while (steps + consumed < weights.Length)
			{
				accumulated += weights[steps + consumed];
				steps++;
				if (accumulated >= target)
				{
					break;
				}
			}
			consumed += steps;
			// Example with weights [1,1,1,1] and values 1.5 and 2.5 (total 4): the first target
			// 1.5 takes two entries with overshoot 0.5, so the result is 1.5 and carry 0.5. The
			// second target 4 takes two more, giving 0.5 + 2 = 2.5.
			double overshoot = (accumulated - target) / weights[consumed - 1];
			carry += steps - overshoot;
			result[i] = carry;
			carry = overshoot;
		}
		if (result.Length > 0)
		{
			// Leftover carry goes to the last entry, even one given a zero sweep above.
			result[result.Length - 1] += carry;
		}
		return result;
	}
}
