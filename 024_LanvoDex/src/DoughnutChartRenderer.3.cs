internal partial class DoughnutChartRenderer : ChartPlotter
{
	/// <summary>
	/// The context must also be a ChartData2, because the cast throws InvalidCastException
	/// otherwise; every later member reads chart settings through omr.
	/// </summary>
	public DoughnutChartRenderer(ChartContext2 context) : base(context)
	{
		omr = (ChartData2)context;
	}

	/// <summary>
	/// Layout, labels and radius all read this series, so only the first series returned by euv()
	/// is drawn.
	/// </summary>
	private Series FirstSeries
	{
		get
		{
			return (Series)omr.euv()[0];
		}
	}

	/// <summary>
	/// Only this chart type gets a hole; for any other type GetInnerBounds returns an empty
	/// rectangle and slices are drawn as solid wedges.
	/// </summary>
	private bool IsDoughnut
	{
		get
		{
			return omr.__n5feceb66ffc86f38d952786c() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;
		}
	}

	/// <summary>
	/// Each slice starts where the previous one ended, because angle grows by each sweep. Example:
	/// values 1 and 3 give scale 90, so the slices sweep 90 and 270 degrees and together close the
	/// full circle.
	/// </summary>
	internal override void Layout(ChartData data, ChartModel model)
	{
		DataPoint plotArea = (DataPoint)data;
		System.Drawing.PointF center = plotArea.__n5f9c4ab08cac7457e9111a30();
		float radius = GetRadius(plotArea);
		System.Drawing.RectangleF outer = GetOuterBounds(center, radius);
		System.Drawing.RectangleF inner = GetInnerBounds(center, radius);
		float[] values = GetValues(FirstSeries);
		float scale = GetAngleScale(values);
		float angle = omr.__n6b86b273ff34fce19d6b804e() - 90;
		for (int i = 0; i < values.Length; i++)
		{
			float sweep = values[i] * scale;
			SliceDescriptor slice = FirstSeries.xmb().wbc(i);
			// The same offset moves the outer and inner rectangles, so an exploded slice keeps its
			// hole concentric with its own arc.
			OffsetVector offset = GetExplosionOffset(angle, sweep, radius, slice.svb(), plotArea);
			System.Drawing.RectangleF sliceOuter = offset.jtw(outer);
			System.Drawing.RectangleF sliceInner = offset.jtw(inner);
			BarGeometry geometry = CreateSliceGeometry(sliceOuter, sliceInner, angle, sweep);
			BarStyler.vzf(geometry, slice.svg(), (ChartStyle)model.vzy().mdt(), i);
			model.vzx().emw((ExportResult)geometry);
			// The shape is built from the already offset rectangles, so the shape registered with
			// this plotter matches the drawn geometry.
			BarShape shape = BarShape.maz(i, FirstSeries, (ChartContext2)omr, model, sliceOuter, sliceInner, angle, sweep);
			this.__n5feceb66ffc86f38d952786c(shape);
			angle += sweep;
		}
	}

	protected override void LayoutLabels(ChartRenderArgs args, ChartModel model)
	{
		// Label i is paired with slice descriptor i, so the label strings follow the slice order
		// used by Layout.
		string[] labels = ChartPlotter.__n5feceb66ffc86f38d952786c((ChartContext2)omr, FirstSeries);
		for (int i = 0; i < labels.Length; i++)
		{
			ElementGroup2 label = LabelFactory.qdv(i, FirstSeries.xmb().wbc(i), args.gsq(), model);
			args.gtd((ExportResult)label, labels[i]);
		}
	}

	private System.Drawing.RectangleF GetOuterBounds(System.Drawing.PointF center, float radius)
	{
		return new System.Drawing.RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
	}

	private System.Drawing.RectangleF GetInnerBounds(System.Drawing.PointF center, float radius)
	{
		System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
		if (IsDoughnut)
		{
			DoughnutSettings settings = (DoughnutSettings)omr;
			// jqb() is a percentage of the outer radius. Example: radius 100 and jqb() 50 give a
			// hole radius of 50, so the bounds are 100 by 100 around the centre.
			float holeRadius = radius * settings.jqb() / 100f;
			bounds = new System.Drawing.RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius * 2f, holeRadius * 2f);
		}
		return bounds;
	}

	/// <summary>
	/// The plot radius is shrunk by the xma().svb() percentage so that exploded slices can fit.
	/// Example: 100 with 25 becomes 100 / 1.25 = 80; 0 leaves it unchanged.
	/// </summary>
	private float GetRadius(DataPoint plotArea)
	{
		float radius = plotArea.adet();
		if (FirstSeries.xma().svb() >= 0)
		{
			radius /= 1f + FirstSeries.xma().svb() / 100f;
		}
		return radius;
	}

	private static OffsetVector GetExplosionOffset(float startAngle, float sweepAngle, float radius, int explosion, DataPoint plotArea)
	{
		// A zero or negative explosion yields a default offset, so the slice is not moved.
		if (explosion <= 0)
		{
			return new OffsetVector();
		}
		// Adding 90 undoes the shift applied in Layout, so the direction is taken from the slice's
		// mid angle. The distance is a percentage of the radius: radius 100 and explosion 20 give
		// 20.
		float angle = startAngle + 90f;
		double middle = ColorHelper.adpj(angle + sweepAngle / 2f);
		float distance = radius * (explosion / 100f);
		float dx = distance * (float)System.Math.Sin(middle);
		float dy = -distance * (float)System.Math.Cos(middle);
		System.Drawing.SizeF extent = GetSliceExtent(angle, sweepAngle, radius);
		System.Drawing.RectangleF bounds = plotArea.__n4fc82b26aecb47d2868c4efb();
		// If the shifted slice would pass half the plot width, dx is cut to the room that is left.
		// It keeps its sign, and dy is recomputed through the tangent so the offset stays on the
		// same ray.
		if (extent.Width + System.Math.Abs(dx) > bounds.Width / 2f)
		{
			dx = (bounds.Width / 2f - extent.Width) * (dx < 0f ? -1 : 1);
			dy = -dx / (float)System.Math.Tan(middle);
		}
		// The same clamp runs for the height, after the width check, so it can shrink dx again.
		if (extent.Height + System.Math.Abs(dy) > bounds.Height / 2f)
		{
			dy = (bounds.Height / 2f - extent.Height) * (dy < 0f ? -1 : 1);
			dx = -dy * (float)System.Math.Tan(middle);
		}
		OffsetVector offset = new OffsetVector();
		offset.jtw(dx, dy);
		return offset;
	}

	/// <summary>
	/// Whole turns, counted from the mid angle, are removed. The ends are then clamped to the
	/// quadrant holding the middle, and the larger sine and cosine reach of the two ends gives the
	/// width and height. Example: start 80, sweep 40 gives middle 100, so the start is clamped to
	/// 90 and the end stays 120.
	/// </summary>
	private static System.Drawing.SizeF GetSliceExtent(float startAngle, float sweepAngle, float radius)
	{
		float endAngle = startAngle + sweepAngle;
		float middle = startAngle + sweepAngle / 2f;
		float turns = (float)System.Math.Floor(middle / 360f) * 360f;
		startAngle -= turns;
		endAngle -= turns;
		middle -= turns;
		if (middle >= 0f && middle <= 90f)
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
		else if (middle > 90f && middle <= 180f)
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
		else if (middle > 180f && middle <= 270f)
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
		else if (middle > 270f && middle <= 360f)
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
		double start = ColorHelper.adpj(startAngle);
		double end = ColorHelper.adpj(endAngle);
		float width = MaxAbs(radius * (float)System.Math.Sin(start), radius * (float)System.Math.Sin(end));
		float height = MaxAbs(radius * (float)System.Math.Cos(start), radius * (float)System.Math.Cos(end));
		return new System.Drawing.SizeF(width, height);
	}

	private static float MaxAbs(float first, float second)
	{
		return System.Math.Max(System.Math.Abs(first), System.Math.Abs(second));
	}

	/// <summary>
	/// With a hole, the outline runs along the outer arc, across to the inner arc, back along the
	/// inner arc reversed (negative sweep) and across to the outer start. Without a hole, the outer
	/// arc is joined through njt() to form a wedge.
	/// </summary>
	private static BarGeometry CreateSliceGeometry(System.Drawing.RectangleF outer, System.Drawing.RectangleF inner, float startAngle, float sweepAngle)
	{
		BarGeometry geometry = new BarGeometry();
		PathBuilder path = new PathBuilder();
		ArcGeometry outerArc = new ArcGeometry(outer, (double)startAngle, (double)sweepAngle);
		path.xdr(outerArc);
		if (!inner.IsEmpty)
		{
			ArcGeometry innerArc = new ArcGeometry(inner, (double)(startAngle + sweepAngle), (double)(-sweepAngle));
			path.xdq(outerArc.njn(), innerArc.nju());
			path.xdr(innerArc);
			path.xdq(innerArc.njn(), outerArc.nju());
		}
		else
		{
			path.xdt(new System.Drawing.PointF[]
			{
				outerArc.njn(),
				outerArc.njt(),
				outerArc.nju()
			});
		}
		path.xdr(true);
		geometry.emw((ExportResult)path);
		return geometry;
	}

	/// <summary>
	/// Each point value is cast to NumericValue, so a non-numeric point throws
	/// InvalidCastException.
	/// </summary>
	private static float[] GetValues(Series series)
	{
		float[] values = new float[series.xlu()];
		for (int i = 0; i < series.xlu(); i++)
		{
			values[i] = (float)((NumericValue)series.xls().aevp(i)).xmo();
		}
		return values;
	}

	/// <summary>
	/// This gives degrees per unit of value. Example: values 2, 3 and 5 total 10, giving 36. A zero
	/// total returns 0 instead of dividing, so every slice then has a zero sweep.
	/// </summary>
	private static float GetAngleScale(float[] values)
	{
		float total = 0f;
		for (int i = 0; i < values.Length; i++)
		{
			total += values[i];
		}
		return (total == 0f) ? 0f : 360f / total;
	}
}
