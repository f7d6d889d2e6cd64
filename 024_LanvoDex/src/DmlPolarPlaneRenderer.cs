/*
 * Maps chart values onto a circle and draws a polar plane. One axis gives the angle and the other
 * gives the distance from the center, and ToPolarPoint turns each pair into a screen point.
 * ComputeBounds sets margins so the angular labels have room, then FitMargins centers the circle
 * when the labels need less space. BuildSegments draws a spoke and a label for each angular major
 * tick, BuildCategorySegments draws the radial labels, and RenderLayers draws the grid rings. Both
 * segment builders draw between EnterToken and ExitToken on Canvas2, using the EffectTarget they
 * return.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

/// <summary>
/// 极坐标平面呈色器。
/// </summary>
internal class DmlPolarPlaneRenderer : ChartPlaneBase
{
	internal DmlPolarPlaneRenderer(AxisPair axes, ChartGroup group, RectangleF bounds, bool isAngleFirst)
		: base(axes.First, axes.Second, group, bounds, isAngleFirst)
	{
		this.Initialize();
	}

	#region 属性

	/// <summary>
	/// 平面类型。
	/// </summary>
	public override DmlChartPlaneType PlaneType { get { return DmlChartPlaneType.Polar; } }

	/// <summary>
	/// 半径。
	/// </summary>
	internal float Radius
	{
		// Half the shorter side, so the circle fits the plane; for example, a 300 by 200 plane
		// gives a radius of 100.
		get { return this.Width > this.Height ? this.Height / 2 : this.Width / 2; }
	}

	private float RingRadius
	{
		get
		{
			// Gap between the rings of two neighbouring major ticks; for example, radius 100 with
			// 5 ticks gives 25.
			return this.Radius / (this.RadialAxis.Scale.MajorTicks.Length - 1);
		}
	}

	private int LabelInterval
	{
		get
		{
			return AxisMath.Truncation(this.RingRadius, this.RadialAxis.Font, this.Canvas2);
		}
	}

	/// <summary>
	/// Degrees per unit of angular value, so the whole range makes one turn; for example, a range
	/// of 12 gives 30° per unit.
	/// </summary>
	private float SectorDegree { get { return 360f / this.AngularAxis.Scale.Range; } }

	private float RadiusRatio
	{
		// Pixels per unit of radial value, so the radial range fills the radius.
		get { return this.Radius / this.RadialAxis.Scale.Range; }
	}

	#endregion

	#region 方法

	public override PointF ConvertPoint(float x, float y)
	{
		float angleValue = this.IsAngleFirst ? x : y;
		float radiusValue = this.IsAngleFirst ? y : x;
		return this.ToPolarPoint(angleValue, radiusValue);
	}

	private PointF ToPolarPoint(float angleValue, float radiusValue)
	{
		// Subtracting both minimums puts the angular minimum at the starting angle and the radial
		// minimum at the center.
		angleValue -= this.AngularAxis.Scale.Minimum;
		radiusValue -= this.RadialAxis.Scale.Minimum;
		// A zero radius always lands on the center, whatever the angle, so no ellipse is built.
		if (ColorMath.IsZero(radiusValue))
		{
			return this.GetCenter();
		}
		float angle = angleValue * this.SectorDegree;
		float length = radiusValue * this.RadiusRatio;
		PointF center = this.GetCenter();
		RectangleF ellipseRect = new RectangleF(center.X - length, center.Y - length, length * 2f, length * 2f);
		// Starting at -90° puts angle 0 straight above the center; for example, angular value 3 in
		// a range of 12 gives 90°, to the right of the center.
		Radar radar = new Radar(ellipseRect, -90d, angle);
		return radar.GetEndPoint();
	}

	public override PointF GetCenter()
	{
		return new PointF(this.Left + this.Width / 2, this.Top + this.Height / 2);
	}

	protected override EffectTarget BuildSegments()
	{
		PointF center = this.GetCenter();
		EffectTarget target = new EffectTarget();
		this.Canvas2.EnterToken(target);

		foreach (DataPoint point in this.AngularAxis.Scale.MajorTicks)
		{
			PointF endPoint = this.ToPolarPoint(point.Value, this.RadialAxis.Scale.Maximum);
			this.DrawLine(center, endPoint, this.RadialAxis.Format);
			this.DrawLabel(point, false);
		}

		this.Canvas2.ExitToken();
		return target;
	}

	protected override EffectTarget BuildCategorySegments()
	{
		EffectTarget target = new EffectTarget();
		this.Canvas2.EnterToken(target);

		for (int i = 0; i < this.RadialAxis.Scale.MajorTicks.Length; i++)
		{
			// Only ticks whose index is a multiple of LabelInterval get a label; for example, an
			// interval of 2 labels ticks 0, 2 and 4.
			if (i % this.LabelInterval == 0)
			{
				this.DrawLabel(this.RadialAxis.Scale.MajorTicks[i], true);
			}
		}

		this.Canvas2.ExitToken();
		return target;
	}

	protected override void DrawLabel(DataPoint point, bool isRadial)
	{
		AxisBase axis = isRadial ? this.RadialAxis : this.AngularAxis;
		// Radial labels sit on the spoke at the angular maximum, which is a full turn and so lies
		// at the top. Angular labels sit on the outer ring.
		float angleValue = isRadial ? this.AngularAxis.Scale.Maximum : point.Value;
		float radiusValue = isRadial ? point.Value : this.RadialAxis.Scale.Maximum;
		PointF anchor = this.ToPolarPoint(angleValue, radiusValue);
		PointF location = anchor;
		LabelBlock label = point.CreateLabel(this.Canvas2.Graphics, axis.Font, axis.Format, this.Canvas2);
		RectangleF bounds = label.Bounds;

		if (isRadial)
		{
			location = new PointF(anchor.X - (bounds.Width + this.RadialAxis.LabelPad), anchor.Y - bounds.Height / 2f);
		}
		else
		{
			float angle = (point.Value - this.AngularAxis.Scale.Minimum) * this.SectorDegree;
			// The angle decides the side: 0° goes above, up to 180° goes right, 180° goes below
			// and up to 360° goes left. At 360° or more the label stays at its anchor.
			if (angle == 0f)
			{
				location = new PointF(anchor.X - bounds.Width / 2f, anchor.Y - (bounds.Height + this.AngularAxis.LabelPad));
			}
			else if (angle > 0f && angle < 180f)
			{
				location = new PointF(anchor.X + this.AngularAxis.LabelPad, anchor.Y - bounds.Height / 2f);
			}
			else if (angle == 180f)
			{
				location = new PointF(anchor.X - bounds.Width / 2f, anchor.Y + this.AngularAxis.LabelPad);
			}
			else if (angle > 180f && angle < 360f)
			{
				location = new PointF(anchor.X - bounds.Width - this.AngularAxis.LabelPad, anchor.Y - bounds.Height / 2f);
			}
		}

		// The label is added to Canvas2.Current, which is the token entered by the segment builder
		// that called this method.
		label.Element.Transform.Translate(location.X, location.Y);
		this.Canvas2.Current.Add((IDrawable)label.Element);
	}

	protected override void Reset()
	{
	}

	protected override void RenderLayers()
	{
		if (this.RadialAxis.MinorGridStyle != null)
		{
			this.DrawGridLines(false);
		}
		if (this.RadialAxis.MajorGridStyle != null)
		{
			this.DrawGridLines(true);
		}
	}

	private void DrawGridLines(bool major)
	{
		DataPoint[] values = major ? this.RadialAxis.Scale.MajorTicks : this.RadialAxis.Scale.MinorTicks;
		ChartDataLabel style = major ? this.RadialAxis.MajorGridStyle : this.RadialAxis.MinorGridStyle;

		foreach (DataPoint value in values)
		{
			// Each ring is a polygon through the angular major ticks at this radial value, not a
			// true circle.
			PointF[] points = new PointF[this.AngularAxis.Scale.MajorTicks.Length];
			for (int i = 0; i < this.AngularAxis.Scale.MajorTicks.Length; i++)
			{
				DataPoint category = this.AngularAxis.Scale.MajorTicks[i];
				points[i] = this.ToPolarPoint(category.Value, value.Value);
			}
			this.DrawGridLine(points, style, major);
		}
	}

	protected override void ComputeBounds()
	{
		// Top leaves room for the label that sits above the circle at angle 0.
		float labelHeight = this.AngularAxis.LabelHeight + this.AngularAxis.LabelPad;
		this.Top = labelHeight;

		foreach (DataPoint point in this.AngularAxis.Scale.MajorTicks)
		{
			float angle = (point.Value - this.AngularAxis.Scale.Minimum) * this.SectorDegree;
			double radian = ColorMath.ToRadians(angle);
			LabelBlock label = point.CreateLabel(this.Canvas2.Graphics, this.AngularAxis.Font, this.AngularAxis.Format, this.Canvas2);
			float labelWidth = label.Bounds.Width + this.AngularAxis.LabelPad;

			if (angle == 0f || angle == 180f)
			{
				// Labels at 0° and 180° are centered horizontally, so they spill sideways only if
				// half their width is more than the radius.
				this.Left = Math.Max(this.Left, labelWidth / 2f - this.Radius);
				this.Right = Math.Max(this.Right, labelWidth / 2f - this.Radius);
			}

			// Radius minus |sin|·Radius is the free width beside the anchor; for example, radius
			// 100 at 30° leaves 50, so an 80-wide label overflows by 30.
			float overflow = labelWidth - (this.Radius - (float)Math.Abs(Math.Sin(radian)) * this.Radius);
			if (angle > 0f && angle < 180f)
			{
				this.Right = Math.Max(this.Right, overflow);
			}
			else if (angle > 180f && angle < 360f)
			{
				this.Left = Math.Max(this.Left, overflow);
			}

			// Radius plus cos·Radius is the anchor's height above the circle's bottom. At 180° it
			// is 0, so the full label height is needed; at 0° the result is negative.
			float bottom = labelHeight - (this.Radius + (float)Math.Cos(radian) * this.Radius);
			this.Bottom = Math.Max(this.Bottom, bottom);
		}

		this.FitMargins();
	}

	private void FitMargins()
	{
		// A negative radius means Width or Height is negative. The margins are reset to zero, and
		// the checks below still run.
		if (this.Radius < 0f)
		{
			this.Left = 0f;
			this.Right = 0f;
			this.Top = 0f;
			this.Bottom = 0f;
		}

		// These are the margins that would center a square of side 2·Radius in Bounds; for
		// example, width 400 with radius 100 gives 100 on each side.
		float horizontal = (this.Bounds.Width - this.Radius * 2f) / 2f;
		float vertical = (this.Bounds.Height - this.Radius * 2f) / 2f;

		// The measured margins are replaced only when both sides need less than the centering
		// margin.
		if (this.Left < horizontal && this.Right < horizontal)
		{
			this.Left = horizontal;
			this.Right = horizontal;
		}
		if (this.Top < vertical && this.Bottom < vertical)
		{
			this.Top = vertical;
			this.Bottom = vertical;
		}
	}

	#endregion
}
