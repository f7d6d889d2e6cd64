internal partial class DoughnutChartRenderer : ChartRendererBase2 {
	public DoughnutChartRenderer(ChartBase chart)
		: base(chart)
	{
		// Casting to DmlPieChart makes construction throw InvalidCastException for any other chart
		// type; every other method reads the chart through opq.
		opq = (DmlPieChart)chart;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private SeriesData FirstSeries()
	{
		// Only the series at index 0 supplies the slice values, per-point formats and legend
		// markers used by this renderer.
		return (SeriesData)opq.GetSeriesList()[0];
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool IsDoughnut()
	{
		// GetInnerBounds relies on this check before it casts opq to DmlDoughnutChart.
		return opq.__n5feceb66ffc86f38d952786c() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;
	}

	internal override void RenderSeries(IChartPlane plane, RenderContext context)
	{
		IChartSeries series = (IChartSeries)plane;
		System.Drawing.PointF center = series.GetOrigin();
		float radius = GetRadius(series);
		System.Drawing.RectangleF outerBounds = GetOuterBounds(center, radius);
		System.Drawing.RectangleF innerBounds = GetInnerBounds(center, radius);
		float[] values = GetValues(FirstSeries());
		float degreesPerUnit = GetDegreesPerUnit(values);
		// GetExplosionOffset adds these 90 degrees back before its trigonometry, where angle 0
		// gives an offset of x = 0, y = -distance, so the chart's angle is measured from straight
		// up there.
		float startAngle = opq.__n6b86b273ff34fce19d6b804e() - 90;
		for (int i = 0; i < values.Length; i++)
		{
			// Example: values 1, 1, 2 give 90 degrees per unit, so the sweeps are 90, 90 and 180
			// and the ring closes at exactly 360.
			float sweepAngle = values[i] * degreesPerUnit;
			PageInfo fill = FirstSeries().abmu().kfr(i);
			// The offset comes from point i's own explosion value, and one matrix moves both the
			// outer and the inner bounds, so the hole stays aligned with its slice.
			TransformMatrix point = GetExplosionOffset(startAngle, sweepAngle, radius, fill.oqf(), series);
			System.Drawing.RectangleF sliceOuter = point.xul(outerBounds);
			System.Drawing.RectangleF sliceInner = point.xul(innerBounds);
			BitmapData2 pathGeometry = CreateSlicePath(sliceOuter, sliceInner, startAngle, sweepAngle);
			AxisMath.wcz(pathGeometry, fill.oqk(), (DrawingPart)context.uud().ijb(), i);
			context.uuc().ets(pathGeometry);
			BarPart dmlChartDataPoinst3D = BarPart.ablk(i, FirstSeries(), opq, context, sliceOuter, sliceInner, startAngle, sweepAngle);
			__n5feceb66ffc86f38d952786c(dmlChartDataPoinst3D);
			// Sweeps accumulate, so slice i begins where slice i-1 ended; when all values are zero
			// every sweep is 0 and every slice starts at the same angle.
			startAngle += sweepAngle;
		}
	}

	protected override void AddCategoryLabels(ChartLegendLayout legend, RenderContext context)
	{
		string[] labels = ChartRendererBase2.__n5feceb66ffc86f38d952786c(opq, FirstSeries());
		for (int i = 0; i < labels.Length; i++)
		{
			// The marker is built from data point i's format, the same kfr(i) entry that styles
			// slice i in RenderSeries.
			Node2 dataPointLabel = (Node2)ShapeFactory.mzw(i, FirstSeries().abmu().kfr(i), legend.EntryBounds(), context);
			legend.AddEntries(dataPointLabel, labels[i]);
		}
	}

	private System.Drawing.RectangleF GetOuterBounds(System.Drawing.PointF center, float radius)
	{
		return new System.Drawing.RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
	}

	private System.Drawing.RectangleF GetInnerBounds(System.Drawing.PointF center, float radius)
	{
		// Empty bounds mean no hole; CreateSlicePath tests IsEmpty to choose between a ring
		// segment and a wedge.
		System.Drawing.RectangleF result = System.Drawing.RectangleF.Empty;
		if (this.IsDoughnut())
		{
			DmlDoughnutChart doughnutChart = (DmlDoughnutChart)opq;
			// The hole size is a percentage of the outer radius: radius 80 with a value of 50
			// gives holeRadius 40 and an 80 by 80 rectangle.
			float holeRadius = radius * (float)doughnutChart.tay() / 100f;
			result = new System.Drawing.RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius * 2f, holeRadius * 2f);
		}
		return result;
	}

	private float GetRadius(IChartSeries series)
	{
		float result = series.xqb();
		// Shrinks the radius so an exploded slice still fits: radius 100 with a value of 25
		// becomes 100 / 1.25 = 80, and a value of 0 divides by 1 and leaves it unchanged.
		if (FirstSeries().abmt().oqf() >= 0)
		{
			result /= 1f + (float)FirstSeries().abmt().oqf() / 100f;
		}
		return result;
	}

	private static TransformMatrix GetExplosionOffset(float startAngle, float sweepAngle, float radius, int explosion, IChartSeries series)
	{
		// With no explosion the slice is drawn in place through a new, untranslated matrix.
		if (explosion <= 0)
		{
			return new TransformMatrix();
		}
		float angle = startAngle + 90f;
		double midAngle = AngleMath.wqb(angle + sweepAngle / 2f);
		// The slice moves outward along its mid-angle by a percentage of the radius: radius 80 and
		// explosion 25 give a distance of 20.
		float distance = radius * ((float)explosion / 100f);
		float offsetX = distance * (float)System.Math.Sin(midAngle);
		float offsetY = -distance * (float)System.Math.Cos(midAngle);
		System.Drawing.SizeF sizeF = GetQuadrantExtent(angle, sweepAngle, radius);
		System.Drawing.RectangleF rectangleF = series.__n4fc82b26aecb47d2868c4efb();
		// Example: a half-width of 100, an extent of 80 and offsetX 30 give 110 > 100, so offsetX
		// is cut to 20.
		if (sizeF.Width + System.Math.Abs(offsetX) > rectangleF.Width / 2f)
		{
			offsetX = (rectangleF.Width / 2f - sizeF.Width) * ((!(offsetX < 0f)) ? 1 : (-1));
			// Since x = d·sin and y = -d·cos, y = -x / tan keeps the clamped offset on the same
			// mid-angle line; the height clamp below does the same with x = -y·tan.
			offsetY = (0f - offsetX) / (float)System.Math.Tan(midAngle);
		}
		if (sizeF.Height + System.Math.Abs(offsetY) > rectangleF.Height / 2f)
		{
			offsetY = (rectangleF.Height / 2f - sizeF.Height) * ((!(offsetY < 0f)) ? 1 : (-1));
			offsetX = (0f - offsetY) * (float)System.Math.Tan(midAngle);
		}
		TransformMatrix result = new TransformMatrix();
		result.xul(offsetX, offsetY);
		return result;
	}

	private static System.Drawing.SizeF GetQuadrantExtent(float startAngle, float sweepAngle, float radius)
	{
		float endAngle = startAngle + sweepAngle;
		float midAngle = startAngle + sweepAngle / 2f;
		// Whole turns are removed using the mid-angle: start 350 with sweep 40 gives mid 370, so
		// 360 is subtracted, leaving start -10, end 30 and mid 10.
		float turns = (float)System.Math.Floor(midAngle / 360f) * 360f;
		startAngle -= turns;
		endAngle -= turns;
		midAngle -= turns;
		// The arc is clipped to the quadrant holding its midpoint; in the example above start -10
		// becomes 0 and end stays 30.
		if (midAngle >= 0f && midAngle <= 90f)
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
		else if (midAngle > 90f && midAngle <= 180f)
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
		else if (midAngle > 180f && midAngle <= 270f)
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
		else if (midAngle > 270f && midAngle <= 360f)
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
		double startRadians = AngleMath.wqb(startAngle);
		double endRadians = AngleMath.wqb(endAngle);
		// The extent is the larger of the two endpoint projections: start 30, end 70 give width
		// r·sin 70 ≈ 0.94r and height r·cos 30 ≈ 0.87r.
		float width = MaxAbs(radius * (float)System.Math.Sin(startRadians), radius * (float)System.Math.Sin(endRadians));
		float height = MaxAbs(radius * (float)System.Math.Cos(startRadians), radius * (float)System.Math.Cos(endRadians));
		return new System.Drawing.SizeF(width, height);
	}

	private static float MaxAbs(float first, float second)
	{
		return System.Math.Max(System.Math.Abs(first), System.Math.Abs(second));
	}

	private static BitmapData2 CreateSlicePath(System.Drawing.RectangleF outerBounds, System.Drawing.RectangleF innerBounds, float startAngle, float sweepAngle)
	{
		BitmapData2 geometry = new BitmapData2();
		ClipNode clip = new ClipNode();
		ArcGeometry outerArc = new ArcGeometry(outerBounds, startAngle, sweepAngle);
		clip.hyv(outerArc);
		if (!innerBounds.IsEmpty)
		{
			// The inner arc runs backwards from the end angle, so the outline goes out along the
			// outer arc, across, back along the inner arc and across again to its start.
			ArcGeometry innerArc = new ArcGeometry(innerBounds, startAngle + sweepAngle, 0f - sweepAngle);
			clip.hyu(outerArc.zdr(), innerArc.zdy());
			clip.hyv(innerArc);
			clip.hyu(innerArc.zdr(), outerArc.zdy());
		}
		else
		{
			// Without a hole the outline is closed through three points taken from the outer arc,
			// forming a solid wedge.
			clip.hyx(new System.Drawing.PointF[] { outerArc.zdr(), outerArc.zdx(), outerArc.zdy() });
		}
		clip.hyv(true);
		geometry.ets(clip);
		return geometry;
	}

	private static float[] GetValues(SeriesData series)
	{
		float[] array = new float[series.abmn()];
		for (int i = 0; i < series.abmn(); i++)
		{
			array[i] = (float)((DataPoint)series.abml().adru(i)).wdi();
		}
		return array;
	}

	private static float GetDegreesPerUnit(float[] values)
	{
		float total = 0f;
		for (int i = 0; i < values.Length; i++)
		{
			total += values[i];
		}
		// A zero total returns 0 instead of dividing by zero, so every sweep becomes 0.
		return (total == 0f) ? 0f : 360f / total;
	}
}
