/*
 * Places chart values on a circle, with category values from adna turning into angles and values
 * from adnh turning into distances from the center. ToChartPoint, LayoutSeries, DrawDataLabel and
 * the grid drawing all find their positions through PolarToPoint or a base helper. ComputeBounds
 * widens the margins adnp, adnr, adns and adnn so the category labels around the rim fit.
 * AdjustMargins then centers the circle when the margins on both sides are smaller than the space
 * left over.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartPlane : ChartPlane
{
	internal PolarChartPlane(ChartAxis firstAxis, ChartAxis secondAxis, ChartContext context, RectangleF bounds, bool flag)
		: base(firstAxis, secondAxis, context, bounds)
	{
		adnw(flag);
	}

	[SpecialName]
	public override DmlChartPlaneType GetPlaneType()
	{
		return DmlChartPlaneType.Polar;
	}

	[SpecialName]
	internal float GetRadius()
	{
		// Half of the smaller of adnt() and adnu(), so the circle fits both ways; for 300 and 200
		// the radius is 100.
		return (adnt() > adnu()) ? (adnu() / 2f) : (adnt() / 2f);
	}

	[SpecialName]
	private float GetTickSpacing()
	{
		// Radius shared among the gaps between value ticks; with 5 ticks and radius 100 each gap
		// is 25.
		return GetRadius() / (float)(adnh.sos().Length - 1);
	}

	[SpecialName]
	private int GetLabelInterval()
	{
		return ChartMath.afcb(GetTickSpacing(), adnh.som(), adnc);
	}

	[SpecialName]
	private float GetRadiusScale()
	{
		return GetRadius() / adnh.sou();
	}

	[SpecialName]
	private float GetAngleScale()
	{
		// Degrees per category unit; if adna.sou() is 4, each unit turns 90 degrees.
		return 360f / adna.sou();
	}

	public override PointF ToChartPoint(float x, float y)
	{
		// adni picks which input coordinate is the category and which is the value.
		float category = adni ? x : y;
		float value = adni ? y : x;
		return PolarToPoint(category, value);
	}

	private PointF PolarToPoint(float category, float value)
	{
		// Both inputs are measured from their axis origins, sow(), before scaling.
		category -= adna.sow();
		value -= adnh.sow();
		if (MathUtil.afub((double)value))
		{
			// Returns the same point that is used below as the circle's center.
			return __n35135aaa6cc23891b40cb3f3();
		}
		float angle = category * GetAngleScale();
		float radius = value * GetRadiusScale();
		PointF center = __n35135aaa6cc23891b40cb3f3();
		RectangleF rect = new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
		// The arc starts at -90 degrees and sweeps by the category angle; aipt() of it gives the
		// result point.
		ArcGeometry arc = new ArcGeometry(rect, -90.0, (double)angle);
		return arc.aipt();
	}

	public override PointF GetCenter()
	{
		return new PointF(adnp + adnt() / 2f, adns + adnu() / 2f);
	}

	protected override void LayoutSeries()
	{
		PointF center = __n35135aaa6cc23891b40cb3f3();
		ChartDataPoint[] array = adna.sos();
		for (int i = 0; i < array.Length; i++)
		{
			ChartDataPoint point = array[i];
			// Each category gets a spoke from the center out to the value adnh.sov(), followed by
			// its category label.
			PointF end = PolarToPoint(point.__n5feceb66ffc86f38d952786c(), adnh.sov());
			__n5feceb66ffc86f38d952786c(center, end, adnh.soi());
			adnv(point, false);
		}
	}

	protected override void DrawHighlights()
	{
		for (int i = 0; i < adnh.sos().Length; i++)
		{
			// Labels every GetLabelInterval()-th value tick from index 0; an interval of 2 with 5
			// ticks labels 0, 2 and 4.
			if (i % GetLabelInterval() == 0)
			{
				adnv(adnh.sos()[i], true);
			}
		}
	}

	protected override void DrawDataLabel(ChartDataPoint point, bool isValueLabel)
	{
		// Value labels run along the spoke at category adna.sov(), and category labels sit at
		// value adnh.sov().
		ChartAxis axis = isValueLabel ? adnh : adna;
		float category = isValueLabel ? adna.sov() : point.__n5feceb66ffc86f38d952786c();
		float value = isValueLabel ? point.__n5feceb66ffc86f38d952786c() : adnh.sov();
		PointF anchor = PolarToPoint(category, value);
		PointF location = anchor;
		ChartTextLayout label = point.__n5feceb66ffc86f38d952786c(adnc.adou(), axis.som(), axis.soi(), adnc);
		if (isValueLabel)
		{
			// Value labels sit left of the anchor, offset by their width plus adne, and are
			// centered vertically.
			location = new PointF(anchor.X - (label.aiwe().Width + adne), anchor.Y - label.aiwe().Height / 2f);
		}
		else
		{
			float angle = (point.__n5feceb66ffc86f38d952786c() - adna.sow()) * GetAngleScale();
			// The angle picks a side: 0 above, 0–180 right, 180 below, 180–360 left; other angles
			// leave the label at the anchor.
			if (angle == 0f)
			{
				location = new PointF(anchor.X - label.aiwe().Width / 2f, anchor.Y - (label.aiwe().Height + adnd));
			}
			else if (angle > 0f && angle < 180f)
			{
				location = new PointF(anchor.X + adnd, anchor.Y - label.aiwe().Height / 2f);
			}
			else if (angle == 180f)
			{
				location = new PointF(anchor.X - label.aiwe().Width / 2f, anchor.Y + adnd);
			}
			else if (angle > 180f && angle < 360f)
			{
				location = new PointF(anchor.X - label.aiwe().Width - adnd, anchor.Y - label.aiwe().Height / 2f);
			}
		}
		label.aiwd().aeux().ahbp(location.X, location.Y);
		adnc.adon().hvx((ChartDrawingElement)label.aiwd());
	}

	protected override void __n4e07408562bedb8b60ce05c1()
	{
	}

	protected override void DrawSeries()
	{
		// Minor lines (sot ticks, snz style) are drawn before major ones (sos ticks, snx style),
		// and only when a style exists.
		if (adnh.snz() != null)
		{
			DrawGridLines(false);
		}
		if (adnh.snx() != null)
		{
			DrawGridLines(true);
		}
	}

	private void DrawGridLines(bool isMajor)
	{
		ChartDataPoint[] ticks = isMajor ? adnh.sos() : adnh.sot();
		ChartLineStyle style = isMajor ? adnh.snx() : adnh.snz();
		foreach (ChartDataPoint tick in ticks)
		{
			// Each tick becomes one polygon ring, with one point for each category at that tick's
			// value.
			PointF[] points = new PointF[adna.sos().Length];
			for (int i = 0; i < adna.sos().Length; i++)
			{
				ChartDataPoint categoryPoint = adna.sos()[i];
				points[i] = __n59e19706d51d39f66711c265(categoryPoint.__n5feceb66ffc86f38d952786c(), tick.__n5feceb66ffc86f38d952786c());
			}
			adnv(points, style, isMajor);
		}
	}

	protected override void ComputeBounds()
	{
		// The top margin starts at adnl plus the gap adnd, and later labels only ever raise a
		// margin.
		float top = adnl + adnd;
		adns = top;
		ChartDataPoint[] array = adna.sos();
		for (int i = 0; i < array.Length; i++)
		{
			ChartDataPoint point = array[i];
			float angle = (point.__n5feceb66ffc86f38d952786c() - adna.sow()) * GetAngleScale();
			double a = MathUtil.afty((double)angle);
			ChartTextLayout label = point.__n5feceb66ffc86f38d952786c(adnc.adou(), adna.som(), adna.soi(), adnc);
			float width = label.aiwe().Width + adnd;
			if (angle == 0f || angle == 180f)
			{
				// A label at the top or bottom sticks out by half its width to each side, less the
				// radius.
				adnp = Math.Max(adnp, width / 2f - GetRadius());
				adnr = Math.Max(adnr, width / 2f - GetRadius());
			}
			// The horizontal room between the anchor and the circle's edge is r − |sin a|·r; with
			// r 100, a 30° and width 80, overflow is 80 − 50 = 30.
			float overflow = width - (GetRadius() - (float)Math.Abs(Math.Sin(a)) * GetRadius());
			if (angle > 0f && angle < 180f)
			{
				adnr = Math.Max(adnr, overflow);
			}
			else if (angle > 180f && angle < 360f)
			{
				adnp = Math.Max(adnp, overflow);
			}
			// With top 10 and r 100, a label at 180° gives 10 − (100 − 100) = 10.
			float bottom = top - (GetRadius() + (float)Math.Cos(a) * GetRadius());
			adnn = Math.Max(adnn, bottom);
		}
		AdjustMargins();
	}

	private void AdjustMargins()
	{
		// The slack is half of adnk's width or height beyond the diameter; width 400 and radius
		// 100 give 100 on each side.
		float horizontal = (adnk.Width - GetRadius() * 2f) / 2f;
		float vertical = (adnk.Height - GetRadius() * 2f) / 2f;
		if (adnp < horizontal && adnr < horizontal)
		{
			adnp = horizontal;
			adnr = horizontal;
		}
		if (adns < vertical && adnn < vertical)
		{
			adns = vertical;
			adnn = vertical;
		}
	}
}
