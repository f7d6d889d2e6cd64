/*
 * Draws a pie or a doughnut from the first data series only. Each point's value becomes a slice
 * whose sweep is its share of 360 degrees. DrawSeries computes the outer rectangle and, for
 * DoughnutChart, an inner hole rectangle. For each point it shifts both rectangles by that point's
 * explosion offset, builds an arc path, styles it, adds it to the target and registers a PieSlice.
 * Each slice starts where the previous one ended. DrawLabels adds one label per string supplied by
 * the base class.
 */
using System;

internal class DoughnutChartRenderer : ChartRendererBase
{
	private readonly ChartData chartData;

	public DoughnutChartRenderer(ChartHost host)
		: base(host)
	{
		// The host must itself be the chart data object. GetInnerBounds later casts this same
		// object to SeriesSettings.
		chartData = (ChartData)(object)host;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private DataSeries GetSeries()
	{
		return (DataSeries)chartData.iii()[0];
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool IsDoughnut()
	{
		return chartData.__n5feceb66ffc86f38d952786c() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;
	}

	internal override void DrawSeries(ChartElement element, RenderTarget target)
	{
		PieChartElement pieElement = (PieChartElement)(object)element;
		System.Drawing.PointF center = pieElement.__n9f14025af0065b30e47e23eb();
		// The radius is already shrunk by GetRadius so that exploded slices still fit inside the
		// element's radius.
		float radius = this.GetRadius(pieElement);
		System.Drawing.RectangleF outerBounds = GetOuterBounds(center, radius);
		System.Drawing.RectangleF innerBounds = this.GetInnerBounds(center, radius);
		float[] values = GetValues(GetSeries());
		float scale = GetScale(values);
		// 90 degrees is subtracted here, and GetExplosionOffset and GetSliceExtent work from
		// startAngle + 90, which adds it back.
		float startAngle = chartData.__n6b86b273ff34fce19d6b804e() - 90;
		for (int i = 0; i < values.Length; i++)
		{
			// Values 1, 1 and 2 give a total of 4 and a scale of 90, so the sweeps are 90, 90 and
			// 180.
			float sweepAngle = values[i] * scale;
			DataPoint point = GetSeries().amoy().qgt(i);
			LabelPosition offset = GetExplosionOffset(startAngle, sweepAngle, radius, point.wqm(), pieElement);
			// The same offset moves both rectangles, so the hole travels with its slice.
			System.Drawing.RectangleF sliceOuter = offset.ahws(outerBounds);
			System.Drawing.RectangleF sliceInner = offset.ahws(innerBounds);
			GraphicsPath2 path = CreateSlicePath(sliceOuter, sliceInner, startAngle, sweepAngle);
			SliceStyler.afuf(path, point.wqr(), (FillStyle)target.aekq().nra(), i);
			target.aekp().ico((IPathElement)path);
			PieSlice slice = PieSlice.amno(i, GetSeries(), (ChartHost)chartData, target, sliceOuter, sliceInner, startAngle, sweepAngle);
			this.__n5feceb66ffc86f38d952786c(slice);
			startAngle += sweepAngle;
		}
	}

	protected override void DrawLabels(LabelContainer container, RenderTarget target)
	{
		// Labels are matched to points by index, and label i takes its style from point i.
		string[] labels = ChartRendererBase.__n5feceb66ffc86f38d952786c((ChartHost)chartData, GetSeries());
		for (int i = 0; i < labels.Length; i++)
		{
			LabelStyle label = LabelFactory.uoy(i, GetSeries().amoy().qgt(i), container.ammp(), target);
			container.amnc((IPathElement)label, labels[i]);
		}
	}

	private System.Drawing.RectangleF GetOuterBounds(System.Drawing.PointF center, float radius)
	{
		return new System.Drawing.RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
	}

	private System.Drawing.RectangleF GetInnerBounds(System.Drawing.PointF center, float radius)
	{
		System.Drawing.RectangleF result;
		if (IsDoughnut())
		{
			SeriesSettings settings = (SeriesSettings)(object)chartData;
			// The hole is a percentage of the outer radius: radius 100 and a value of 50 give a
			// hole of radius 50.
			float holeRadius = radius * settings.acfz() / 100f;
			result = new System.Drawing.RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius * 2f, holeRadius * 2f);
		}
		else
		{
			// An empty rectangle tells CreateSlicePath to close the slice through its three-point
			// polyline instead of an inner arc.
			result = System.Drawing.RectangleF.Empty;
		}
		return result;
	}

	private float GetRadius(PieChartElement element)
	{
		float radius = element.ahsi();
		// A value of 20 shrinks radius 120 to 100, so a slice pushed out by 20% of 100 reaches 120
		// again.
		if (GetSeries().amox().wqm() >= 0)
		{
			radius /= 1f + GetSeries().amox().wqm() / 100f;
		}
		return radius;
	}

	private static LabelPosition GetExplosionOffset(float startAngle, float sweepAngle, float radius, int explosion, PieChartElement element)
	{
		if (explosion <= 0)
		{
			// Zero or negative explosion leaves the slice in place.
			return new LabelPosition();
		}
		float angle = startAngle + 90f;
		double middleAngle = AngleMath.agmd(angle + sweepAngle / 2f);
		// The offset is a percentage of the radius: radius 100 and explosion 25 move the slice 25
		// units.
		float distance = radius * ((float)explosion / 100f);
		float offsetX = distance * (float)Math.Sin(middleAngle);
		float offsetY = -distance * (float)Math.Cos(middleAngle);
		System.Drawing.SizeF extent = GetSliceExtent(angle, sweepAngle, radius);
		System.Drawing.RectangleF area = element.__n4fc82b26aecb47d2868c4efb();
		// If the slice's reach plus its offset passes half the area width, the horizontal offset
		// is cut to fit. The vertical offset is then recomputed along the same bisector direction,
		// and the height check below does the same the other way round.
		if (extent.Width + Math.Abs(offsetX) > area.Width / 2f)
		{
			offsetX = (area.Width / 2f - extent.Width) * (float)(offsetX < 0f ? -1 : 1);
			offsetY = -offsetX / (float)Math.Tan(middleAngle);
		}
		if (extent.Height + Math.Abs(offsetY) > area.Height / 2f)
		{
			offsetY = (area.Height / 2f - extent.Height) * (float)(offsetY < 0f ? -1 : 1);
			offsetX = -offsetY * (float)Math.Tan(middleAngle);
		}
		LabelPosition offset = new LabelPosition();
		offset.ahws(offsetX, offsetY);
		return offset;
	}

	/// <summary>
	/// Returns how far the slice's arc reaches from the centre on each axis. It removes whole turns
	/// of the middle angle, clips the start and end to the quadrant holding the middle, and takes
	/// the largest |sin| and |cos| at the clipped ends. Start 30 with sweep 120 gives middle 90,
	/// and the end is clipped to 90. That gives width max(r·sin30, r·sin90) = r and height
	/// max(r·cos30, r·cos90) ≈ 0.87r.
	/// </summary>
	private static System.Drawing.SizeF GetSliceExtent(float startAngle, float sweepAngle, float radius)
	{
		float endAngle = startAngle + sweepAngle;
		float middleAngle = startAngle + sweepAngle / 2f;
		float turns = (float)Math.Floor(middleAngle / 360f) * 360f;
		startAngle -= turns;
		endAngle -= turns;
		middleAngle -= turns;
		if (middleAngle >= 0f && middleAngle <= 90f)
		{
			if (startAngle < 0f)
			{
				startAngle = 0f;
			}
			if (endAngle > 90f)
			{
				endAngle = 90f;
			}
		}
		else if (middleAngle > 90f && middleAngle <= 180f)
		{
			if (startAngle < 90f)
			{
				startAngle = 90f;
			}
			if (endAngle > 180f)
			{
				endAngle = 180f;
			}
		}
		else if (middleAngle > 180f && middleAngle <= 270f)
		{
			if (startAngle < 180f)
			{
				startAngle = 180f;
			}
			if (endAngle > 270f)
			{
				endAngle = 270f;
			}
		}
		else if (middleAngle > 270f && middleAngle <= 360f)
		{
			if (startAngle < 270f)
			{
				startAngle = 270f;
			}
			if (endAngle > 360f)
			{
				endAngle = 360f;
			}
		}
		double startRadians = AngleMath.agmd(startAngle);
		double endRadians = AngleMath.agmd(endAngle);
		float width = MaxAbs(radius * (float)Math.Sin(startRadians), radius * (float)Math.Sin(endRadians));
		float height = MaxAbs(radius * (float)Math.Cos(startRadians), radius * (float)Math.Cos(endRadians));
		return new System.Drawing.SizeF(width, height);
	}

	private static float MaxAbs(float first, float second)
	{
		return Math.Max(Math.Abs(first), Math.Abs(second));
	}

	private static GraphicsPath2 CreateSlicePath(System.Drawing.RectangleF outerBounds, System.Drawing.RectangleF innerBounds, float startAngle, float sweepAngle)
	{
		GraphicsPath2 path = new GraphicsPath2();
		PathBuilder builder = new PathBuilder();
		ArcSegment outerArc = new ArcSegment(outerBounds, startAngle, sweepAngle);
		builder.ngt(outerArc);
		if (!innerBounds.IsEmpty)
		{
			// The inner arc runs backwards from startAngle + sweepAngle, so the outer arc, a join,
			// the inner arc and a join trace the ring segment in one direction.
			ArcSegment innerArc = new ArcSegment(innerBounds, startAngle + sweepAngle, 0f - sweepAngle);
			builder.ngs(outerArc.ajnp(), innerArc.ajnw());
			builder.ngt(innerArc);
			builder.ngs(innerArc.ajnp(), outerArc.ajnw());
		}
		else
		{
			// With no hole, a three-point polyline through ajnp, ajnv and ajnw closes the slice
			// from its outer arc.
			builder.ngv(new System.Drawing.PointF[3]
			{
				outerArc.ajnp(),
				outerArc.ajnv(),
				outerArc.ajnw()
			});
		}
		builder.ngt(true);
		path.ico((IPathElement)builder);
		return path;
	}

	private static float[] GetValues(DataSeries series)
	{
		float[] values = new float[series.amor()];
		for (int i = 0; i < series.amor(); i++)
		{
			// Every point's value is cast to NumericValue and read as a float, one entry per point
			// in series order.
			values[i] = (float)((NumericValue)(object)series.amop().apbn(i)).afuo();
		}
		return values;
	}

	private static float GetScale(float[] values)
	{
		float total = 0f;
		for (int i = 0; i < values.Length; i++)
		{
			total += values[i];
		}
		// A zero total returns a scale of 0 instead of dividing, so every sweep becomes 0.
		return (total == 0f) ? 0f : 360f / total;
	}
}
