/*
 * Draws a pie or doughnut series as one closed wedge path per value and lays out its data labels.
 * DrawDataPoints turns the values' total into degrees per unit and walks from the chart's start
 * angle, so each slice begins where the previous one ended. Each wedge is moved by its explosion
 * offset, styled, drawn and then handed on as a SliceLabel. A hole rectangle is built only for
 * DoughnutChart; otherwise each wedge closes through the centre.
 */
using System;
using System.Drawing;


internal class DoughnutSeriesRenderer : SeriesRendererBase
{
	DoughnutChartModel chart;

	public DoughnutSeriesRenderer(ChartBase chartBase)
		:base(chartBase)
	{
		chart = (DoughnutChartModel)chartBase;
	}
	
	ChartSeries Series
	{
		get
		{
			return (ChartSeries)chart.icj()[0];
		}
	}
	
	bool IsDoughnut
	{
		get
		{
			return chart.__n5feceb66ffc86f38d952786c() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;
		}
	}
		
	internal override void DrawDataPoints(RenderContext context, RenderContext2 target)
	{
		DataPoint chartObj = (DataPoint)context;
		PointF lx = chartObj.__n9f14025af0065b30e47e23eb();
		float hy = GetRadius(chartObj);
		RectangleF ke = GetOuterBounds(lx, hy);
		RectangleF ir = GetHoleBounds(lx, hy);
		float[] fw = GetValues(Series);
		float sx = GetDegreesPerUnit(fw);
		// Subtracting 90 turns the chart's angle into the drawing angle, and GetExplosionOffset
		// adds the 90 back.
		float wr = chart.__n6b86b273ff34fce19d6b804e() - 90;
		for(int i = 0; i < fw.Length; i++)
		{
			float arc = fw[i] * sx;
			SliceInfo os = Series.aloj().ptj(i);
			LabelOffset hd = GetExplosionOffset(wr, arc, hy, os.wdd(), chartObj);
			// The outer and hole rectangles move by the same offset, so an exploded slice keeps
			// its shape.
			RectangleF jh = hd.ahck(ke), dk = hd.ahck(ir);
			WedgePath yi = BuildWedge(jh, dk, wr, arc);
			SliceLabelLayout.afcx(yi, os.wdi(), (ColorPalette)target.adpn().nkv(), i);
			target.adpm().hwu(yi);
			SliceLabel lm = SliceLabel.almz(i, Series, (ChartBase)chart, target, jh, dk, wr, arc);
			__n5feceb66ffc86f38d952786c(lm);
			wr += arc;
		}
	}
	
	protected override void DrawDataLabels(LabelContext context, RenderContext2 target)
	{
		string[] names = SeriesRendererBase.__n5feceb66ffc86f38d952786c((ChartBase)chart, Series);
		for(int i = 0; i < names.Length; i++)
		{
			ChartShape lv = LabelFactory.ucu(i, Series.aloj().ptj(i), context.alma(), target);
			context.almn(lv, names[i]);
		}
	}
	
	private RectangleF GetOuterBounds(PointF center, float radius)
	{
		return new RectangleF(center.X - radius, center.Y - radius, radius * 2.0f, radius * 2.0f);
	}
	
	private RectangleF GetHoleBounds(PointF center, float radius)
	{
		RectangleF result = RectangleF.Empty;
		if(!IsDoughnut)
		{
			return result;
		}
		DoughnutSeries dt = (DoughnutSeries)chart;
		// abol() is a percent of the radius: a radius of 100 with 50 gives a hole radius of 50.
		float hole = radius * dt.abol() / 100.0f;
		result = new RectangleF(center.X - hole, center.Y - hole, hole * 2.0f, hole * 2.0f);
		return result;
	}
	
	private float GetRadius(DataPoint point)
	{
		float result = point.agya();
		if(Series.aloi().wdd() >= 0)
		{
			// Shrinks the radius so an exploded slice still fits: an explosion of 25 turns a
			// radius of 100 into 80.
			result /= (1.0f + Series.aloi().wdd() / 100.0f);
		}
		return result;
	}
		
	private static LabelOffset GetExplosionOffset(float startAngle, float sweep, float radius, int explosion,
		DataPoint point)
	{
		if(explosion <= 0)
		{
			return new LabelOffset();
		}
		// cx is the slice's mid angle measured clockwise from the top, so a mid angle of 0 gives
		// xx 0 and yy -len, straight up.
		float alpha = startAngle + 90, cx = alpha + sweep / 2.0f;
		double fi = AngleUtil.afuu(cx);
		float len = radius * (explosion / 100.0f);
		float xx = len * (float)Math.Sin(fi), yy = -len * (float)Math.Cos(fi);
		SizeF sz = GetSliceExtent(alpha, sweep, radius);
		RectangleF cr = point.__n4fc82b26aecb47d2868c4efb();
		// When the slice's extent plus its offset passes half the point's rectangle, the offset on
		// that axis is cut to fit. The other axis is then recomputed through the tangent, so the
		// direction stays the same.
		if(sz.Width + Math.Abs(xx) > cr.Width / 2)
		{
			xx = (cr.Width / 2 - sz.Width) * (xx < 0 ? -1 : 1);
			yy = -xx / (float)Math.Tan(fi);
		}
		if(sz.Height + Math.Abs(yy) > cr.Height / 2)
		{
			yy = (cr.Height / 2 - sz.Height) * (yy < 0 ? -1 : 1);
			xx = -yy * (float)Math.Tan(fi);
		}
		LabelOffset result = new LabelOffset();
		result.ahck(xx, yy);
		return result;
	}

	private static SizeF GetSliceExtent(float start, float sweep, float radius)
	{
		float omega = start + sweep;
		float phi = start + sweep / 2;
		// Shifts all three angles by whole turns so the mid angle lies between 0 and 360, then
		// clamps the arc to the quadrant holding it. For example, start 30 and sweep 40 give phi
		// 50 and an arc from 30 to 70, so x is radius times sin 70 (about 0.94 radius) and y is
		// radius times cos 30 (about 0.87 radius).
		float turns = (float)Math.Floor(phi / 360f) * 360f;
		start -= turns;
		omega -= turns;
		phi -= turns;
		if(phi >= 0 && phi <= 90)
		{
			start = Math.Max(start, 0f);
			omega = Math.Min(omega, 90f);
		}
		else if(phi > 90 && phi <= 180)
		{
			start = Math.Max(start, 90f);
			omega = Math.Min(omega, 180f);
		}
		else if(phi > 180 && phi <= 270)
		{
			start = Math.Max(start, 180f);
			omega = Math.Min(omega, 270f);
		}
		else if(phi > 270 && phi <= 360)
		{
			start = Math.Max(start, 270f);
			omega = Math.Min(omega, 360f);
		}
		double first = AngleUtil.afuu(start);
		double second = AngleUtil.afuu(omega);
		float x = MaxAbs(radius * (float)Math.Sin(first), radius * (float)Math.Sin(second));
		float y = MaxAbs(radius * (float)Math.Cos(first), radius * (float)Math.Cos(second));
		return new SizeF(x, y);
	}
	
	private static float MaxAbs(float first, float second)
	{
		return Math.Max(Math.Abs(first), Math.Abs(second));
	}
	
	private static WedgePath BuildWedge(RectangleF outer, RectangleF inner,
		float startAngle, float sweep)
	{
		WedgePath result = new WedgePath();
		PathBuilder lo = new PathBuilder();
		ArcGeometry lp = new ArcGeometry(outer, startAngle, sweep);
		lo.nap(lp);
		if(!inner.IsEmpty)
		{
			// The inner arc runs backwards, so the outer arc, a line, the inner arc and a second
			// line form one outline.
			ArcGeometry lt = new ArcGeometry(inner, startAngle + sweep, -sweep);
			lo.nao(lp.aiqo(), lt.aiqv());
			lo.nap(lt);
			lo.nao(lt.aiqo(), lp.aiqv());
		}
		else
		{
			lo.nar(new PointF[] {lp.aiqo(), lp.aiqu(), lp.aiqv()});
		}
		lo.nap(true);
		result.hwu(lo);
		return result;
	}
	
	private static float[] GetValues(ChartSeries series)
	{
		float[] result = new float[series.aloc()];
		for(int i = 0; i < series.aloc(); i++)
		{
			result[i] = (float)((ValueItem)series.aloa().aoam(i)).afdg();
		}
		return result;
	}

	private static float GetDegreesPerUnit(float[] values)
	{
		float result = 0;
		for(int i = 0; i < values.Length; i++)
		{
			result += values[i];
		}
		// A zero total yields 0 degrees per unit, so every slice gets zero sweep and there is no
		// division by zero.
		return (result == 0f) ? 0f : 360.0f / result;
	}
}
