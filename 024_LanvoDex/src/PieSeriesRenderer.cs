/*
 * Draws the first series of a pie or doughnut chart as one sector per value and adds one label per
 * string from the base class. Render converts values to sweep angles summing to 360, offsets
 * exploded slices within the plot area, then styles, draws and registers each sector.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal partial class PieSeriesRenderer : ChartElementBase
{
	public PieSeriesRenderer(ChartSource source)
		: base(source)
	{
		weu = (ChartData)source;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private ChartSeries Series()
	{
		return (ChartSeries)weu.ier()[0];
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private bool IsDoughnut()
	{
		return weu.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart;
	}

	internal override void Render(RenderContext context, DrawContext drawContext)
	{
		DataPoint point = (DataPoint)context;
		PointF center = point.__n9f14025af0065b30e47e23eb();
		float radius = GetRadius(point);
		RectangleF outerBounds = GetBounds(center, radius);
		RectangleF holeBounds = GetHoleBounds(center, radius);
		float[] values = GetValues(Series());
		float scale = GetScale(values);
		// Angles are in degrees; the first slice starts 90 degrees before the value of weu's
		// __n6b86b273ff34fce19d6b804e, and each later slice starts where the previous one ended.
		float num = (float)weu.__n6b86b273ff34fce19d6b804e() - 90f;
		for (int i = 0; i < values.Length; i++)
		{
			// Sweep of this slice: values 1, 1 and 2 give scale 90 and sweeps of 90, 90 and 180.
			float num2 = values[i] * scale;
			DataSegment segment = Series().alqm().pvp(i);
			PlacementTransform offset = GetExplosionOffset(num, num2, radius, segment.wfj(), point);
			RectangleF rectangleF = offset.ahel(outerBounds);
			RectangleF rectangleF2 = offset.ahel(holeBounds);
			SectorShape shape = CreateSector(rectangleF, rectangleF2, num, num2);
			ShapeStyler.affc(shape, segment.wfo(), (StyleSheet)drawContext.adrr().nnb(), i);
			drawContext.adrq().hzb(shape);
			SliceElement slice = SliceElement.alpc(i, Series(), (ChartSource)weu, drawContext, rectangleF, rectangleF2, num, num2);
			__n5feceb66ffc86f38d952786c(slice);
			num += num2;
		}
	}

	protected override void RenderLabels(LabelContext context, DrawContext drawContext)
	{
		string[] array = ChartElementBase.__n5feceb66ffc86f38d952786c((ChartSource)weu, Series());
		for (int i = 0; i < array.Length; i++)
		{
			LabelElement label = LabelFactory.ufa(i, Series().alqm().pvp(i), context.alod(), drawContext);
			context.aloq(label, array[i]);
		}
	}

	private RectangleF GetBounds(PointF center, float radius)
	{
		return new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
	}

	private RectangleF GetHoleBounds(PointF center, float radius)
	{
		RectangleF result;
		if (IsDoughnut())
		{
			ChartMarker marker = (ChartMarker)weu;
			// The hole radius is abqu percent of the outer radius, so radius 80 and 50 give a
			// 40-unit hole; a plain pie gets RectangleF.Empty, which CreateSector treats as no
			// hole.
			float num = radius * (float)marker.abqu() / 100f;
			result = new RectangleF(center.X - num, center.Y - num, num * 2f, num * 2f);
		}
		else
		{
			result = RectangleF.Empty;
		}
		return result;
	}

	private float GetRadius(DataPoint point)
	{
		float num = point.ahab();
		// Shrinks the radius to leave room for the series value alql().wfj(): 25 turns 100 into
		// 80, and 0 leaves it unchanged.
		if (Series().alql().wfj() >= 0)
		{
			num /= 1f + (float)Series().alql().wfj() / 100f;
		}
		return num;
	}

	private static PlacementTransform GetExplosionOffset(float startAngle, float sweepAngle, float radius, int explosion, DataPoint point)
	{
		if (explosion <= 0)
		{
			return new PlacementTransform();
		}
		// Adds back the 90 degrees that Render subtracted before taking the sine and cosine of the
		// mid-angle.
		float num = startAngle + 90f;
		double angle = ColorConvert.afwz((double)(num + sweepAngle / 2f));
		// Shift distance is explosion percent of radius: 80 and 25 give 20.
		float num2 = radius * ((float)explosion / 100f);
		float num3 = num2 * (float)Math.Sin(angle);
		float num4 = (0f - num2) * (float)Math.Cos(angle);
		SizeF sizeF = GetSectorExtent(num, sweepAngle, radius);
		RectangleF rectangleF = point.__n4fc82b26aecb47d2868c4efb();
		// When the slice's horizontal reach plus the shift exceeds half the plot width, x is cut
		// to the remaining room with its sign kept and y is recomputed from the same angle,
		// keeping the direction; the height check does the same with axes swapped.
		if (sizeF.Width + Math.Abs(num3) > rectangleF.Width / 2f)
		{
			num3 = (rectangleF.Width / 2f - sizeF.Width) * ((!(num3 < 0f)) ? 1f : (-1f));
			num4 = (0f - num3) / (float)Math.Tan(angle);
		}
		if (sizeF.Height + Math.Abs(num4) > rectangleF.Height / 2f)
		{
			num4 = (rectangleF.Height / 2f - sizeF.Height) * ((!(num4 < 0f)) ? 1f : (-1f));
			num3 = (0f - num4) * (float)Math.Tan(angle);
		}
		PlacementTransform transform = new PlacementTransform();
		transform.ahel(num3, num4);
		return transform;
	}

	private static SizeF GetSectorExtent(float startAngle, float sweepAngle, float radius)
	{
		float end = startAngle + sweepAngle;
		float middle = startAngle + sweepAngle / 2f;
		// Subtracts whole turns of the mid-angle: start 350 with sweep 20 gives mid 360, shifted
		// to 0, with start -10 and end 10.
		float turns = (float)Math.Floor(middle / 360f) * 360f;
		startAngle -= turns;
		end -= turns;
		middle -= turns;
		// Clamps start and end to the 90-degree quadrant holding the mid-angle, so the example
		// above becomes 0 to 10.
		if (middle >= 0f && middle <= 90f)
		{
			startAngle = (startAngle < 0f) ? 0f : startAngle;
			end = (end > 90f) ? 90f : end;
		}
		else if (middle > 90f && middle <= 180f)
		{
			startAngle = (startAngle < 90f) ? 90f : startAngle;
			end = (end > 180f) ? 180f : end;
		}
		else if (middle > 180f && middle <= 270f)
		{
			startAngle = (startAngle < 180f) ? 180f : startAngle;
			end = (end > 270f) ? 270f : end;
		}
		else if (middle > 270f && middle <= 360f)
		{
			startAngle = (startAngle < 270f) ? 270f : startAngle;
			end = (end > 360f) ? 360f : end;
		}
		double start = ColorConvert.afwz(startAngle);
		double finish = ColorConvert.afwz(end);
		float width = MaxAbs(radius * (float)Math.Sin(start), radius * (float)Math.Sin(finish));
		float height = MaxAbs(radius * (float)Math.Cos(start), radius * (float)Math.Cos(finish));
		return new SizeF(width, height);
	}

	private static float MaxAbs(float first, float second)
	{
		return Math.Max(Math.Abs(first), Math.Abs(second));
	}

	private static SectorShape CreateSector(RectangleF outerBounds, RectangleF holeBounds, float startAngle, float sweepAngle)
	{
		SectorShape shape = new SectorShape();
		PathBuilder path = new PathBuilder();
		ArcGeometry outerArc = new ArcGeometry(outerBounds, startAngle, sweepAngle);
		path.ncu(outerArc);
		if (!holeBounds.IsEmpty)
		{
			// The inner arc runs from the end angle backward, so the path follows the outer arc
			// out and the inner arc back.
			ArcGeometry innerArc = new ArcGeometry(holeBounds, startAngle + sweepAngle, 0f - sweepAngle);
			path.nct(outerArc.aisr(), innerArc.aisy());
			path.ncu(innerArc);
			path.nct(innerArc.aisr(), outerArc.aisy());
		}
		else
		{
			// Without a hole the outline is closed with a three-point polyline through outerArc's
			// aisr, aisx and aisy points.
			path.ncw(new PointF[3] { outerArc.aisr(), outerArc.aisx(), outerArc.aisy() });
		}
		path.ncu(true);
		shape.hzb(path);
		return shape;
	}

	private static float[] GetValues(ChartSeries series)
	{
		float[] array = new float[series.alqf()];
		for (int i = 0; i < series.alqf(); i++)
		{
			array[i] = (float)((NumericValue)series.alqd().aocp(i)).affl();
		}
		return array;
	}

	private static float GetScale(float[] values)
	{
		float num = 0f;
		for (int i = 0; i < values.Length; i++)
		{
			num += values[i];
		}
		// A zero total gives scale 0, so every sweep becomes 0 instead of dividing by zero.
		return (num == 0f) ? 0f : 360f / num;
	}
}
