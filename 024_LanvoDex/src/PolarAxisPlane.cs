/*
 * Lays out and draws a circular chart plane where one coordinate becomes an angle around the
 * center and the other a distance from it. MapPoint chooses which coordinate is the angle from
 * lbb. ToPolarPoint subtracts each axis's ᜋ() start, scales by DegreesPerCategory and
 * PixelsPerValue, and takes a point from an arc that starts at -90 degrees. LayoutAxis measures
 * category labels to widen the margins lav, law, lax and lay, and FitPlotArea then centers the
 * circle. Center reads lav and lax, and Radius reads the plane size. BuildLayout draws spokes and
 * category labels, BuildLabels draws value labels, and ApplyLabelVisibility draws grid polygons.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarAxisPlane : ChartElementBase
{
	internal PolarAxisPlane(spr᳜ chartData, AxisLayout layout, RectangleF bounds, bool categoryFirst) : base(chartData.ᜀ(), chartData.ᜁ(), layout, bounds, categoryFirst)
	{
		this.ᜱ();
	}

	public override PointF MapPoint(float first, float second)
	{
		// When lbb is true the first coordinate is the angle and the second the radius; otherwise
		// the roles swap.
		float angleValue = this.lbb ? first : second;
		float radiusValue = this.lbb ? second : first;
		return this.ToPolarPoint(angleValue, radiusValue);
	}

	private PointF ToPolarPoint(float angleValue, float radiusValue)
	{
		angleValue -= this.CategoryAxis.ᜬ().ᜋ();
		radiusValue -= this.ValueAxis.ᜬ().ᜋ();
		// When AngleMath.ᜀ accepts the shifted radius, the center is returned and no arc is built.
		if (AngleMath.ᜀ((double)radiusValue))
		{
			return this.Center();
		}
		// For example, if the category ᜅ() is 4, DegreesPerCategory is 90, so a shifted category
		// of 1 gives 90 degrees.
		float angle = angleValue * this.DegreesPerCategory;
		float radius = radiusValue * this.PixelsPerValue;
		PointF center = this.Center();
		// The rectangle is the square around the circle of this radius, centered on the plane.
		RectangleF rect = new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
		sprṪ arc = new sprṪ(rect, -90.0, (double)angle);
		return arc.ᜀ();
	}

	public override PointF Center()
	{
		return new PointF(this.lav + this.ᜯ() / 2f, this.lax + this.lbh() / 2f);
	}

	protected override AxisLabel BuildLayout()
	{
		PointF center = this.Center();
		AxisLabel label = new AxisLabel();
		// Work between ChartCanvas.ᜀ(label) and ChartCanvas.ᜂ() is bracketed by this pair, so the
		// two calls must stay matched.
		this.ChartCanvas.ᜀ(label);
		AxisSegment[] segments = this.CategoryAxis.ᜬ().ᜇ();
		for (int i = 0; i < segments.Length; i++)
		{
			AxisSegment segment = segments[i];
			// Each spoke runs from the center to the value axis's ᜈ() radius at this category's
			// angle.
			PointF end = this.ToPolarPoint(segment.ᜀ(), this.ValueAxis.ᜬ().ᜈ());
			this.ᜀ(center, end, this.ValueAxis.ᜅ());
			this.ᜁ(segment, false);
		}
		this.ChartCanvas.ᜂ();
		return label;
	}

	protected override AxisLabel BuildLabels()
	{
		AxisLabel label = new AxisLabel();
		this.ChartCanvas.ᜀ(label);
		for (int i = 0; i < this.ValueAxis.ᜬ().ᜇ().Length; i++)
		{
			// Tick 0 is always labelled. With LabelStep 2, ticks 0, 2 and 4 get labels.
			if (i % this.LabelStep == 0)
			{
				this.ᜁ(this.ValueAxis.ᜬ().ᜇ()[i], true);
			}
		}
		this.ChartCanvas.ᜂ();
		return label;
	}

	protected override void LayoutLabel(AxisSegment segment, bool isValueLabel)
	{
		AxisModel axis;
		if (isValueLabel)
		{
			axis = this.ValueAxis;
		}
		else
		{
			axis = this.CategoryAxis;
		}
		// Value labels sit at the category axis's ᜈ() angle and their own radius. Category labels
		// sit at their own angle and the value axis's ᜈ() radius.
		float angleValue;
		if (isValueLabel)
		{
			angleValue = this.CategoryAxis.ᜬ().ᜈ();
		}
		else
		{
			angleValue = segment.ᜀ();
		}
		float radiusValue;
		if (isValueLabel)
		{
			radiusValue = segment.ᜀ();
		}
		else
		{
			radiusValue = this.ValueAxis.ᜬ().ᜈ();
		}
		PointF anchor = this.ToPolarPoint(angleValue, radiusValue);
		PointF position = anchor;
		sprỚ label = segment.ᜀ(this.ChartCanvas.ᜈ(), axis.ley(), axis.ᜅ(), this.ChartCanvas);
		if (isValueLabel)
		{
			RectangleF bounds = label.ᜂ();
			// Value labels go left of the anchor by their width plus the ᜆ() gap and are centered
			// vertically.
			position = new PointF(anchor.X - (bounds.Width + this.ValueAxis.ᜆ()), anchor.Y - bounds.Height / 2f);
		}
		else
		{
			float angle = (segment.ᜀ() - this.CategoryAxis.ᜬ().ᜋ()) * this.DegreesPerCategory;
			// Angle 0 puts the label above, 0 to 180 to the right, 180 below, and 180 to 360 to
			// the left. Any other angle, including exactly 360, leaves it at the anchor. For
			// example, 90 degrees places it ᜆ() right of the anchor.
			if (angle == 0f)
			{
				RectangleF bounds = label.ᜂ();
				position = new PointF(anchor.X - bounds.Width / 2f, anchor.Y - (bounds.Height + this.CategoryAxis.ᜆ()));
			}
			else if (angle > 0f && angle < 180f)
			{
				RectangleF bounds = label.ᜂ();
				position = new PointF(anchor.X + this.CategoryAxis.ᜆ(), anchor.Y - bounds.Height / 2f);
			}
			else if (angle == 180f)
			{
				RectangleF bounds = label.ᜂ();
				position = new PointF(anchor.X - bounds.Width / 2f, anchor.Y + this.CategoryAxis.ᜆ());
			}
			else if (angle > 180f && angle < 360f)
			{
				RectangleF bounds = label.ᜂ();
				position = new PointF(anchor.X - bounds.Width - this.CategoryAxis.ᜆ(), anchor.Y - bounds.Height / 2f);
			}
		}
		label.ᜃ().ᜀ().ᜀ(position.X, position.Y);
		this.ChartCanvas.ᜅ().ᜁ((ChartElement)label.ᜃ());
	}

	protected override void Initialize()
	{
	}

	protected override void ApplyLabelVisibility()
	{
		if (this.ValueAxis.ᜧ() != null)
		{
			// Minor grid lines are drawn first and major ones after them.
			this.DrawGridLines(false);
		}
		if (this.ValueAxis.leq() != null)
		{
			this.DrawGridLines(true);
		}
	}

	private void DrawGridLines(bool major)
	{
		AxisSegment[] segments;
		if (major)
		{
			segments = this.ValueAxis.ᜬ().ᜇ();
		}
		else
		{
			segments = this.ValueAxis.ᜬ().ᜊ();
		}
		AxisPoint format;
		if (major)
		{
			format = this.ValueAxis.leq();
		}
		else
		{
			format = this.ValueAxis.ᜧ();
		}
		foreach (AxisSegment segment in segments)
		{
			// Each grid line gets one point per category tick at this value's radius, so it is a
			// polygon through every spoke.
			PointF[] points = new PointF[this.CategoryAxis.ᜬ().ᜇ().Length];
			for (int i = 0; i < this.CategoryAxis.ᜬ().ᜇ().Length; i++)
			{
				AxisSegment category = this.CategoryAxis.ᜬ().ᜇ()[i];
				points[i] = this.ToPolarPoint(category.ᜀ(), segment.ᜀ());
			}
			this.ᜁ(points, format, major);
		}
	}

	protected override void LayoutAxis()
	{
		float labelHeight = this.CategoryAxis.lfc() + this.CategoryAxis.ᜆ();
		// The top margin starts as the category label height plus its gap.
		this.lax = labelHeight;
		AxisSegment[] segments = this.CategoryAxis.ᜬ().ᜇ();
		for (int i = 0; i < segments.Length; i++)
		{
			AxisSegment segment = segments[i];
			float angle = (segment.ᜀ() - this.CategoryAxis.ᜬ().ᜋ()) * this.DegreesPerCategory;
			double radians = AngleMath.ᜅ(angle);
			sprỚ label = segment.ᜀ(this.ChartCanvas.ᜈ(), this.CategoryAxis.ley(), this.CategoryAxis.ᜅ(), this.ChartCanvas);
			RectangleF bounds = label.ᜂ();
			float labelWidth = bounds.Width + this.CategoryAxis.ᜆ();
			if (angle == 0f || angle == 180f)
			{
				// At 0 or 180 degrees the label is centered on its anchor, so each side needs half
				// the width beyond the radius.
				this.lav = Math.Max(this.lav, labelWidth / 2f - this.Radius);
				this.law = Math.Max(this.law, labelWidth / 2f - this.Radius);
			}
			// The room beside the anchor is Radius minus |sin| times Radius. With Radius 100 at 30
			// degrees the room is 50, so a label 70 wide overflows by 20. At 90 degrees there is
			// no room, so the whole width overflows.
			float overflow = labelWidth - (this.Radius - (float)Math.Abs(Math.Sin(radians)) * this.Radius);
			if (angle > 0f && angle < 180f)
			{
				this.law = Math.Max(this.law, overflow);
			}
			else if (angle > 180f && angle < 360f)
			{
				this.lav = Math.Max(this.lav, overflow);
			}
			// At 180 degrees cos is -1, so the full label height counts. At 0 degrees it is
			// reduced by twice the radius.
			float bottom = labelHeight - (this.Radius + (float)Math.Cos(radians) * this.Radius);
			this.lay = Math.Max(this.lay, bottom);
		}
		this.FitPlotArea();
	}

	private void FitPlotArea()
	{
		// A negative radius clears all four margins, and centering below still runs.
		if (this.Radius < 0f)
		{
			this.lav = 0f;
			this.law = 0f;
			this.lax = 0f;
			this.lay = 0f;
		}
		RectangleF area = this.lbd;
		float horizontal = (area.Width - this.Radius * 2f) / 2f;
		RectangleF area2 = this.lbd;
		float vertical = (area2.Height - this.Radius * 2f) / 2f;
		// Both margins are raised to the free space only when both fit inside it. For example,
		// width 300 and Radius 100 give 50, so lav 20 and law 30 both become 50.
		if (this.lav < horizontal && this.law < horizontal)
		{
			this.lav = horizontal;
			this.law = horizontal;
		}
		if (this.lax < vertical && this.lay < vertical)
		{
			this.lax = vertical;
			this.lay = vertical;
		}
	}

	public override DmlChartPlaneType PlaneType
	{
		get
		{
			return DmlChartPlaneType.Polar;
		}
	}

	internal float Radius
	{
		get
		{
			// The radius is half the smaller of ᜯ() and lbh().
			if (this.ᜯ() > this.lbh())
			{
				return this.lbh() / 2f;
			}
			return this.ᜯ() / 2f;
		}
	}

	private float TickSpacing
	{
		get
		{
			// With 5 value ticks and Radius 100, each gap is 25.
			return this.Radius / (this.ValueAxis.ᜬ().ᜇ().Length - 1);
		}
	}

	private int LabelStep
	{
		get
		{
			return AxisHelper.ᜀ(this.TickSpacing, this.ValueAxis.ley(), this.ChartCanvas);
		}
	}

	private float PixelsPerValue
	{
		get
		{
			// With Radius 100 and a value ᜅ() of 50, each value unit is 2 pixels.
			return this.Radius / this.ValueAxis.ᜬ().ᜅ();
		}
	}

	private float DegreesPerCategory
	{
		get
		{
			return 360f / this.CategoryAxis.ᜬ().ᜅ();
		}
	}
}
