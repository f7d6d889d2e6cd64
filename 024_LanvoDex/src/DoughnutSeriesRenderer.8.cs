/*
 * Draws a pie or doughnut chart from the chart's first series, one slice per value, and adds one
 * legend entry per label. Render shrinks the radius, splits 360 degrees over the values in
 * proportion, then for each slice offsets its bounds, builds a closed path, styles and draws it,
 * and hands a ChartSliceShape to __n5feceb66ffc86f38d952786c. The offset and extent helpers
 * measure angles clockwise from the top, while paths use drawing angles 90 degrees lower.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal partial class DoughnutSeriesRenderer : SeriesRendererBase
{
	public DoughnutSeriesRenderer(ChartContext context)
		: base(context)
	{
		chart = (DmlChart)context;
	}

	private ChartSeries GetSeries()
	{
		return (ChartSeries)chart.iat()[0];
	}

	private bool IsDoughnut()
	{
		return chart.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart;
	}

	internal override void Render(GraphicsContext graphics, RenderOptions options)
	{
		DataPoint dataPoint = (DataPoint)graphics;
		PointF center = dataPoint.__n9f14025af0065b30e47e23eb();
		float radius = GetRadius(dataPoint);
		RectangleF outerBounds = GetOuterBounds(center, radius);
		RectangleF innerBounds = GetInnerBounds(center, radius);
		float[] values = GetValues(GetSeries());
		float degreesPerUnit = GetDegreesPerUnit(values);
		// Subtracting 90 moves zero from the drawing zero, which points right, to the top; each
		// slice then starts where the previous one ended.
		float startAngle = (float)chart.__n6b86b273ff34fce19d6b804e() - 90f;
		for (int i = 0; i < values.Length; i++)
		{
			float sweepAngle = values[i] * degreesPerUnit;
			ChartSlice slice = GetSeries().allh().pra(i);
			PositionVector offset = GetExplosionOffset(startAngle, sweepAngle, radius, (int)slice.wam(), dataPoint);
			RectangleF sliceOuterBounds = offset.agzk(outerBounds);
			RectangleF sliceInnerBounds = offset.agzk(innerBounds);
			SlicePath path = CreateSlicePath(sliceOuterBounds, sliceInnerBounds, startAngle, sweepAngle);
			SliceStyler.aezw(path, slice.war(), (ThemeSettings)options.admn().njf(), i);
			options.admm().hve(path);
			ChartSliceShape element = ChartSliceShape.aljx(i, GetSeries(), chart, options, sliceOuterBounds, sliceInnerBounds, startAngle, sweepAngle);
			__n5feceb66ffc86f38d952786c(element);
			startAngle += sweepAngle;
		}
	}

	protected override void RenderLegend(ContentRequest request, RenderOptions options)
	{
		string[] labels = __n5feceb66ffc86f38d952786c(chart, GetSeries());
		for (int i = 0; i < labels.Length; i++)
		{
			ItemLabel element = LegendEntry.uak(i, GetSeries().allh().pra(i), request.aliy(), options);
			request.aljl(element, labels[i]);
		}
	}

	private RectangleF GetOuterBounds(PointF center, float radius)
	{
		return new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
	}

	private RectangleF GetInnerBounds(PointF center, float radius)
	{
		RectangleF result = RectangleF.Empty;
		if (IsDoughnut())
		{
			PieLabel pieLabel = (PieLabel)chart;
			// The inner radius is a percentage of the outer one: radius 80 at 50 gives 40. Other
			// chart types keep RectangleF.Empty, which CreateSlicePath checks to draw a wedge to
			// the centre instead of a ring segment.
			float innerRadius = radius * (float)pieLabel.ablq() / 100f;
			result = new RectangleF(center.X - innerRadius, center.Y - innerRadius, innerRadius * 2f, innerRadius * 2f);
		}
		return result;
	}

	private float GetRadius(DataPoint dataPoint)
	{
		float radius = dataPoint.agva();
		// A non-negative value n divides the radius by 1 + n/100: radius 100 with n 25 becomes 80,
		// and 80 pushed out by 25% of itself reaches 100 again.
		if (GetSeries().allg().wam() >= 0)
		{
			radius /= 1f + (float)GetSeries().allg().wam() / 100f;
		}
		return radius;
	}

	private static PositionVector GetExplosionOffset(float startAngle, float sweepAngle, float radius, int explosion, DataPoint dataPoint)
	{
		if (explosion <= 0)
		{
			return new PositionVector();
		}
		// Adding 90 turns the angle back into one measured from the top, so sin gives x and
		// negative cos gives y on a downward y axis: a slice centred at 90 with radius 80 and
		// value 20 moves 16 to the right.
		float angle = startAngle + 90f;
		double middleAngle = AngleUtil.afrt(angle + sweepAngle / 2f);
		float distance = radius * ((float)explosion / 100f);
		float offsetX = distance * (float)Math.Sin(middleAngle);
		float offsetY = (0f - distance) * (float)Math.Cos(middleAngle);
		SizeF extent = GetSliceExtent(angle, sweepAngle, radius);
		RectangleF plotArea = dataPoint.__n4fc82b26aecb47d2868c4efb();
		// If the slice extent plus the offset would pass half the plot area, that offset component
		// is cut back to fit and the other is recomputed with the tangent, so the slice keeps
		// moving along its middle line.
		if (extent.Width + Math.Abs(offsetX) > plotArea.Width / 2f)
		{
			offsetX = (plotArea.Width / 2f - extent.Width) * (float)((offsetX >= 0f) ? 1 : (-1));
			offsetY = (0f - offsetX) / (float)Math.Tan(middleAngle);
		}
		if (extent.Height + Math.Abs(offsetY) > plotArea.Height / 2f)
		{
			offsetY = (plotArea.Height / 2f - extent.Height) * (float)((offsetY >= 0f) ? 1 : (-1));
			offsetX = (0f - offsetY) * (float)Math.Tan(middleAngle);
		}
		PositionVector offset = new PositionVector();
		offset.agzk(offsetX, offsetY);
		return offset;
	}

	private static SizeF GetSliceExtent(float startAngle, float sweepAngle, float radius)
	{
		float endAngle = startAngle + sweepAngle;
		float middleAngle = startAngle + sweepAngle / 2f;
		// Shifts all three angles by whole turns so the middle lies in [0, 360), then clamps start
		// and end to the quarter holding the middle; the extent is the larger |sin| and |cos| of
		// the clamped ends. Start 30, sweep 120 gives middle 90, end clamped to 90, width r and
		// height about 0.87r.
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
		double startRadians = AngleUtil.afrt(startAngle);
		double endRadians = AngleUtil.afrt(endAngle);
		float width = MaxAbs(radius * (float)Math.Sin(startRadians), radius * (float)Math.Sin(endRadians));
		float height = MaxAbs(radius * (float)Math.Cos(startRadians), radius * (float)Math.Cos(endRadians));
		return new SizeF(width, height);
	}

	private static float MaxAbs(float first, float second)
	{
		return Math.Max(Math.Abs(first), Math.Abs(second));
	}

	private static SlicePath CreateSlicePath(RectangleF outerBounds, RectangleF innerBounds, float startAngle, float sweepAngle)
	{
		SlicePath slicePath = new SlicePath();
		PathBuilder builder = new PathBuilder();
		ArcRect outerArc = new ArcRect(outerBounds, startAngle, sweepAngle);
		builder.myz(outerArc);
		if (!innerBounds.IsEmpty)
		{
			// The inner arc runs the sweep backwards, so the outer arc, the connecting step, the
			// inner arc and the second connecting step trace one closed ring segment.
			ArcRect innerArc = new ArcRect(innerBounds, startAngle + sweepAngle, 0f - sweepAngle);
			builder.myy(outerArc.ainn(), innerArc.ainu());
			builder.myz(innerArc);
			builder.myy(innerArc.ainn(), outerArc.ainu());
		}
		else
		{
			builder.mzb(new PointF[3]
			{
				outerArc.ainn(),
				outerArc.aint(),
				outerArc.ainu()
			});
		}
		builder.myz(true);
		slicePath.hve(builder);
		return slicePath;
	}

	private static float[] GetValues(ChartSeries series)
	{
		float[] array = new float[series.alla()];
		for (int i = 0; i < series.alla(); i++)
		{
			array[i] = (float)((ListItem)series.alky().anxk(i)).afaf();
		}
		return array;
	}

	private static float GetDegreesPerUnit(float[] values)
	{
		float total = 0f;
		foreach (float value in values)
		{
			total += value;
		}
		// A zero total gives 0 degrees per unit, so every sweep is 0 instead of a division by
		// zero; values 1, 2 and 3 give 60 degrees per unit and sweeps of 60, 120 and 180.
		return (total == 0f) ? 0f : 360f / total;
	}
}
