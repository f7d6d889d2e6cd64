/*
 * Draws a pie or doughnut chart from the first series of the chart. Render gives each value a
 * sweep equal to its share of 360 degrees and lays the slices end to end from an angle read from
 * the chart. It pushes exploded slices out along their bisector within the plot area, adds each
 * outline surface to the context and registers its label data. AddLabels adds one legend entry
 * with a marker per label.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal partial class PieChartRenderer : spr5049
{
	public PieChartRenderer(spr1151 chart) : base(chart)
	{
		xoi = (spr5648)chart;
	}

	private spr3707 FirstSeries()
	{
		return (spr3707)xoi.ijv()[0];
	}

	private bool IsDoughnut()
	{
		return xoi.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart;
	}

	internal override void Render(spr1054 area, ChartPlaneContext context)
	{
		spr2288 plotArea = (spr2288)area;
		PointF center = plotArea.__naea92132c4cbeb263e6ac2bf();
		float radius = GetRadius(plotArea);
		RectangleF outerBounds = GetOuterBounds(center, radius);
		RectangleF holeBounds = GetHoleBounds(center, radius);
		float[] values = GetValues(FirstSeries());
		float degreesPerUnit = GetDegreesPerUnit(values);
		// The angle is shifted back 90 degrees for the arc calls; GetExplosionOffset adds the 90
		// back so its sine and cosine measure from straight up.
		float startAngle = xoi.__n6b86b273ff34fce19d6b804e() - 90;

		for (int i = 0; i < values.Length; i++)
		{
			// Values 1 and 3 give 90 degrees per unit, hence sweeps of 90 and 270; a zero total
			// makes every sweep 0.
			float sweep = values[i] * degreesPerUnit;
			belsarel51 point = FirstSeries().aoti().qrj(i);
			LineStyle offset = GetExplosionOffset(startAngle, sweep, radius, point.xox(), plotArea);
			RectangleF outer = offset.ajsd(outerBounds);
			RectangleF inner = offset.ajsd(holeBounds);
			GradientSurface slice = CreateSlice(outer, inner, startAngle, sweep);
			ChartMath.ahlz(slice, point.xpc(), (spr4204)context.afzu().nwu(), i);
			context.afzt().iec(slice);
			spr2342 labelInfo = spr2342.aory(i, FirstSeries(), xoi, context, outer, inner, startAngle, sweep);
			this.__n5feceb66ffc86f38d952786c(labelInfo);
			startAngle += sweep;
		}
	}

	protected override void AddLabels(spr2802 legend, ChartPlaneContext context)
	{
		string[] labels = spr5049.__n5feceb66ffc86f38d952786c(xoi, FirstSeries());
		for (int i = 0; i < labels.Length; i++)
		{
			ChartShapeGroup marker = spr6104.vju(i, FirstSeries().aoti().qrj(i), legend.aoqz(), context);
			legend.aorm(marker, labels[i]);
		}
	}

	private RectangleF GetOuterBounds(PointF center, float radius)
	{
		return new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
	}

	/// <summary>
	/// An empty rectangle marks a plain pie and makes CreateSlice skip the inner arc; a doughnut
	/// hole takes adpg() percent of the radius, so 100 and 50 give a 100-wide hole.
	/// </summary>
	private RectangleF GetHoleBounds(PointF center, float radius)
	{
		RectangleF bounds = RectangleF.Empty;
		if (IsDoughnut())
		{
			spr1839 doughnut = (spr1839)xoi;
			float holeRadius = radius * doughnut.adpg() / 100f;
			bounds = new RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius * 2f, holeRadius * 2f);
		}
		return bounds;
	}

	/// <summary>
	/// Leaves room for explosion: radius 100 with 25 gives 100 / 1.25 = 80, and a 25% push of 20
	/// brings the slice back out to 100.
	/// </summary>
	private float GetRadius(spr2288 plotArea)
	{
		float radius = plotArea.ajnt();
		if (FirstSeries().aoth().xox() >= 0)
		{
			radius /= 1f + FirstSeries().aoth().xox() / 100f;
		}
		return radius;
	}

	/// <summary>
	/// The shift is explosion percent of the radius along the slice bisector, split as dx from the
	/// sine and dy from the negated cosine; zero or less returns a fresh LineStyle without calling
	/// ajsd.
	/// </summary>
	private static LineStyle GetExplosionOffset(float startAngle, float sweep, float radius, int explosion, spr2288 plotArea)
	{
		if (explosion <= 0)
		{
			return new LineStyle();
		}

		float angle = startAngle + 90f;
		double middle = MathUtil.aiea(angle + sweep / 2f);
		float distance = radius * (explosion / 100f);
		float dx = distance * (float)Math.Sin(middle);
		float dy = -distance * (float)Math.Cos(middle);
		SizeF extent = GetSliceExtent(angle, sweep, radius);
		RectangleF area = plotArea.__n4fc82b26aecb47d2868c4efb();

		// When reach plus shift passes half the plot width, dx is cut to the room left, keeping
		// its sign, and dy follows through the tangent; the height check mirrors this.
		if (extent.Width + Math.Abs(dx) > area.Width / 2f)
		{
			dx = (area.Width / 2f - extent.Width) * (dx < 0f ? -1 : 1);
			dy = -dx / (float)Math.Tan(middle);
		}
		if (extent.Height + Math.Abs(dy) > area.Height / 2f)
		{
			dy = (area.Height / 2f - extent.Height) * (dy < 0f ? -1 : 1);
			dx = -dy * (float)Math.Tan(middle);
		}

		LineStyle offset = new LineStyle();
		offset.ajsd(dx, dy);
		return offset;
	}

	/// <summary>
	/// Reach counts only the arc part in the quadrant holding its middle: start 80 with sweep 40
	/// has middle 100 and is clipped to 90..120; the larger absolute sine and cosine of the clipped
	/// ends, times the radius, give width and height.
	/// </summary>
	private static SizeF GetSliceExtent(float startAngle, float sweep, float radius)
	{
		float endAngle = startAngle + sweep;
		float middle = startAngle + sweep / 2f;
		float turns = (float)Math.Floor(middle / 360f) * 360f;
		startAngle -= turns;
		endAngle -= turns;
		middle -= turns;

		if (middle >= 0f && middle <= 90f)
		{
			startAngle = startAngle < 0f ? 0f : startAngle;
			endAngle = endAngle > 90f ? 90f : endAngle;
		}
		else if (middle > 90f && middle <= 180f)
		{
			startAngle = startAngle < 90f ? 90f : startAngle;
			endAngle = endAngle > 180f ? 180f : endAngle;
		}
		else if (middle > 180f && middle <= 270f)
		{
			startAngle = startAngle < 180f ? 180f : startAngle;
			endAngle = endAngle > 270f ? 270f : endAngle;
		}
		else if (middle > 270f && middle <= 360f)
		{
			startAngle = startAngle < 270f ? 270f : startAngle;
			endAngle = endAngle > 360f ? 360f : endAngle;
		}

		double start = MathUtil.aiea(startAngle);
		double end = MathUtil.aiea(endAngle);
		float width = MaxAbsolute(radius * (float)Math.Sin(start), radius * (float)Math.Sin(end));
		float height = MaxAbsolute(radius * (float)Math.Cos(start), radius * (float)Math.Cos(end));
		return new SizeF(width, height);
	}

	private static float MaxAbsolute(float first, float second)
	{
		return Math.Max(Math.Abs(first), Math.Abs(second));
	}

	/// <summary>
	/// For a doughnut the inner arc runs the same span backwards, so outer arc, joining line, inner
	/// arc and closing line trace one ring segment; otherwise a three-point polyline from the outer
	/// arc closes the shape.
	/// </summary>
	private static GradientSurface CreateSlice(RectangleF outer, RectangleF inner, float startAngle, float sweep)
	{
		GradientSurface surface = new GradientSurface();
		spr996 path = new spr996();
		spr1784 outerArc = new spr1784(outer, (double)startAngle, (double)sweep);
		path.nmm(outerArc);

		if (!inner.IsEmpty)
		{
			spr1784 innerArc = new spr1784(inner, (double)(startAngle + sweep), (double)(-sweep));
			path.nml(outerArc.alll(), innerArc.alls());
			path.nmm(innerArc);
			path.nml(innerArc.alll(), outerArc.alls());
		}
		else
		{
			path.nmo(new PointF[] { outerArc.alll(), outerArc.allr(), outerArc.alls() });
		}

		path.nmm(true);
		surface.iec(path);
		return surface;
	}

	private static float[] GetValues(spr3707 series)
	{
		float[] values = new float[series.aotb()];
		for (int i = 0; i < series.aotb(); i++)
		{
			values[i] = (float)((spr5727)series.aosz().arkg(i)).ahmi();
		}
		return values;
	}

	private static float GetDegreesPerUnit(float[] values)
	{
		float total = 0f;
		for (int i = 0; i < values.Length; i++)
		{
			total += values[i];
		}
		return (total == 0f) ? 0f : 360f / total;
	}
}
