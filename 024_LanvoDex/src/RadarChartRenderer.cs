/*
 * Draws a radar chart in which values on axis kwy become angles around a center and values on axis
 * kwz become distances from it. Spokes, labels and grid rings all get their positions from
 * ValueToPoint, so a change to its scales moves all of them. LayoutAxes grows the offsets kwu,
 * kwv, kww and kwx to make room for category labels, and CenterPlotArea then centers the circle
 * where there is room. Center reads kwu and kww.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using System;
using System.Drawing;

internal class RadarChartRenderer : ChartRendererBase
{
	internal RadarChartRenderer(spr᳛ chart, AxisBoundsInfo bounds, RectangleF area, bool swapAxes) : base(chart.ᜀ(), chart.ᜁ(), bounds, area, swapAxes)
	{
		this.ᜱ();
	}

	public override PointF GetPointFromValues(float x, float y)
	{
		// When kxa is set, x is the angle value and y the radius value; otherwise the two swap
		// roles.
		float angleValue = this.kxa ? x : y;
		float radiusValue = this.kxa ? y : x;
		return this.ValueToPoint(angleValue, radiusValue);
	}

	private PointF ValueToPoint(float angleValue, float radiusValue)
	{
		// Both values are shifted by the ᜬ().ᜋ() of their axis, so that value maps to angle 0 or
		// to the center.
		angleValue -= this.kwy.ᜬ().ᜋ();
		radiusValue -= this.kwz.ᜬ().ᜋ();
		// When MathUtil.ᜀ accepts the shifted radius, the center is returned without building an
		// arc.
		if (MathUtil.ᜀ((double)radiusValue))
		{
			return this.Center();
		}
		// For example, if kwy.ᜬ().ᜅ() is 6, AngleScale is 60, so a shifted value of 2 becomes 120
		// degrees.
		float angle = angleValue * this.AngleScale();
		float radius = radiusValue * this.RadiusScale();
		PointF center = this.Center();
		RectangleF bounds = new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
		// The arc starts at -90; the label code below treats angle 0 as the top and 0 to 180 as
		// the right half.
		sprṪ arc = new sprṪ(bounds, -90.0, (double)angle);
		return arc.ᜀ();
	}

	public override PointF Center()
	{
		return new PointF(this.kwu + this.ᜯ() / 2f, this.kww + this.kxg() / 2f);
	}

	protected override AxisLine CreateSeriesShape()
	{
		PointF center = this.Center();
		AxisLine axisLine = new AxisLine();
		// All drawing happens between kxb.ᜀ(axisLine) and kxb.ᜂ(); new drawing calls belong inside
		// that pair.
		this.kxb.ᜀ(axisLine);
		DataSeries[] categories = this.kwy.ᜬ().ᜇ();
		for (int i = 0; i < categories.Length; i++)
		{
			DataSeries category = categories[i];
			// Each spoke runs from the center to the category's angle, at the radius-axis value
			// ᜈ().
			PointF end = this.ValueToPoint(category.ᜀ(), this.kwz.ᜬ().ᜈ());
			this.ᜀ(center, end, this.kwz.ᜅ());
			this.ᜁ(category, false);
		}
		this.kxb.ᜂ();
		return axisLine;
	}

	protected override AxisLine CreatePlotGroup()
	{
		AxisLine axisLine = new AxisLine();
		this.kxb.ᜀ(axisLine);
		for (int i = 0; i < this.kwz.ᜬ().ᜇ().Length; i++)
		{
			// Labels every LabelInterval()-th value, so an interval of 2 labels indexes 0, 2 and
			// 4; an interval of 0 would make % throw.
			if (i % this.LabelInterval() == 0)
			{
				this.ᜁ(this.kwz.ᜬ().ᜇ()[i], true);
			}
		}
		this.kxb.ᜂ();
		return axisLine;
	}

	protected override void DrawSeries(DataSeries series, bool isValueAxis)
	{
		ChartAxis axis = isValueAxis ? this.kwz : this.kwy;
		// Value labels sit along the spoke at angle kwy.ᜬ().ᜈ(), and category labels sit at radius
		// kwz.ᜬ().ᜈ().
		float angleValue = isValueAxis ? this.kwy.ᜬ().ᜈ() : series.ᜀ();
		float radiusValue = isValueAxis ? series.ᜀ() : this.kwz.ᜬ().ᜈ();
		PointF point = this.ValueToPoint(angleValue, radiusValue);
		PointF location = point;
		sprỚ label = series.ᜀ(this.kxb.ᜈ(), axis.las(), axis.ᜅ(), this.kxb);
		if (isValueAxis)
		{
			location = new PointF(point.X - (label.ᜂ().Width + this.kwz.ᜆ()), point.Y - label.ᜂ().Height / 2f);
		}
		else
		{
			float angle = (series.ᜀ() - this.kwy.ᜬ().ᜋ()) * this.AngleScale();
			// Category labels go above at 0, to the right between 0 and 180, below at 180 and to
			// the left between 180 and 360; any other angle, such as exactly 360, leaves the label
			// at the point.
			if (angle == 0f)
			{
				location = new PointF(point.X - label.ᜂ().Width / 2f, point.Y - (label.ᜂ().Height + this.kwy.ᜆ()));
			}
			else if (angle > 0f && angle < 180f)
			{
				location = new PointF(point.X + this.kwy.ᜆ(), point.Y - label.ᜂ().Height / 2f);
			}
			else if (angle == 180f)
			{
				location = new PointF(point.X - label.ᜂ().Width / 2f, point.Y + this.kwy.ᜆ());
			}
			else if (angle > 180f && angle < 360f)
			{
				location = new PointF(point.X - label.ᜂ().Width - this.kwy.ᜆ(), point.Y - label.ᜂ().Height / 2f);
			}
		}
		label.ᜃ().ᜀ().ᜀ(location.X, location.Y);
		this.kxb.ᜅ().ᜁ((ShapeElement)label.ᜃ());
	}

	protected override void OnReset()
	{
	}

	protected override void UpdateFillState()
	{
		// Minor rings are drawn before major rings, and each kind is skipped when its format is
		// null.
		if (this.kwz.ᜧ() != null)
		{
			this.DrawGridRings(false);
		}
		if (this.kwz.lam() != null)
		{
			this.DrawGridRings(true);
		}
	}

	private void DrawGridRings(bool major)
	{
		DataSeries[] values = major ? this.kwz.ᜬ().ᜇ() : this.kwz.ᜬ().ᜊ();
		SeriesLabelFormat format = major ? this.kwz.lam() : this.kwz.ᜧ();
		for (int i = 0; i < values.Length; i++)
		{
			DataSeries value = values[i];
			// Each ring is a polygon with one vertex per category, not a circle.
			PointF[] points = new PointF[this.kwy.ᜬ().ᜇ().Length];
			for (int j = 0; j < this.kwy.ᜬ().ᜇ().Length; j++)
			{
				DataSeries category = this.kwy.ᜬ().ᜇ()[j];
				points[j] = this.ValueToPoint(category.ᜀ(), value.ᜀ());
			}
			this.ᜁ(points, format, major);
		}
	}

	protected override void LayoutAxes()
	{
		float labelHeight = this.kwy.law() + this.kwy.ᜆ();
		this.kww = labelHeight;
		DataSeries[] categories = this.kwy.ᜬ().ᜇ();
		for (int i = 0; i < categories.Length; i++)
		{
			DataSeries category = categories[i];
			float angle = (category.ᜀ() - this.kwy.ᜬ().ᜋ()) * this.AngleScale();
			double radians = MathUtil.ᜅ(angle);
			sprỚ label = category.ᜀ(this.kxb.ᜈ(), this.kwy.las(), this.kwy.ᜅ(), this.kxb);
			float labelWidth = label.ᜂ().Width + this.kwy.ᜆ();
			if (angle == 0f || angle == 180f)
			{
				// Labels at 0 or 180 are centered, so half of their width beyond the radius is
				// added to both sides.
				this.kwu = Math.Max(this.kwu, labelWidth / 2f - this.Radius());
				this.kwv = Math.Max(this.kwv, labelWidth / 2f - this.Radius());
			}
			// The room beside the point is R - |sin|·R; with R 100 at 30 degrees the room is 50,
			// so a label 70 wide overflows by 20.
			float overflow = labelWidth - (this.Radius() - (float)Math.Abs(Math.Sin(radians)) * this.Radius());
			if (angle > 0f && angle < 180f)
			{
				this.kwv = Math.Max(this.kwv, overflow);
			}
			else if (angle > 180f && angle < 360f)
			{
				this.kwu = Math.Max(this.kwu, overflow);
			}
			// The room below the point is R + cos·R, which is 0 at 180, so the full label height
			// is needed there.
			float bottom = labelHeight - (this.Radius() + (float)Math.Cos(radians) * this.Radius());
			this.kwx = Math.Max(this.kwx, bottom);
		}
		this.CenterPlotArea();
	}

	private void CenterPlotArea()
	{
		if (this.Radius() < 0f)
		{
			this.kwu = 0f;
			this.kwv = 0f;
			this.kww = 0f;
			this.kwx = 0f;
		}
		float horizontalMargin = (this.kxc.Width - this.Radius() * 2f) / 2f;
		float verticalMargin = (this.kxc.Height - this.Radius() * 2f) / 2f;
		// Both sides are raised only when both are under the centering margin; with width 300 and
		// R 100 the margin is 50, so offsets of 20 and 30 become 50, while 20 and 60 are left as
		// they are.
		if (this.kwu < horizontalMargin && this.kwv < horizontalMargin)
		{
			this.kwu = horizontalMargin;
			this.kwv = horizontalMargin;
		}
		if (this.kww < verticalMargin && this.kwx < verticalMargin)
		{
			this.kww = verticalMargin;
			this.kwx = verticalMargin;
		}
	}

	public override DmlChartPlaneType PlaneType()
	{
		return DmlChartPlaneType.Polar;
	}

	internal float Radius()
	{
		if (this.ᜯ() > this.kxg())
		{
			return this.kxg() / 2f;
		}
		return this.ᜯ() / 2f;
	}

	private float RingSpacing()
	{
		// This is float division, so a single value gives a divisor of 0 and a result of infinity
		// or NaN rather than an exception.
		return this.Radius() / (this.kwz.ᜬ().ᜇ().Length - 1);
	}

	private int LabelInterval()
	{
		return ChartMath.ᜀ(this.RingSpacing(), this.kwz.las(), this.kxb);
	}

	private float RadiusScale()
	{
		// For example, a Radius of 100 with a ᜅ() of 50 gives 2 per unit.
		return this.Radius() / this.kwz.ᜬ().ᜅ();
	}

	private float AngleScale()
	{
		return 360f / this.kwy.ᜬ().ᜅ();
	}
}
