using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using System;
using System.Drawing;

internal class sprᯩ : spr់ {
	#region Functions

	internal
	sprᯩ(sprờ categoryAxis, sprờ valueAxis, sprᣑ context, RectangleF bounds,
		bool isRoundedCorners)
		: base(categoryAxis, valueAxis, context, bounds)
	{
		ᜂ(isRoundedCorners);
	}

	#endregion

	#region ChartRenderer Members

	/// <summary>
	/// Type of DmlChartPlane.
	/// </summary>
	public override DmlChartPlaneType ᜂ()
	{
		return DmlChartPlaneType.Polar;
	}

	/// <summary>
	/// Radius of circle shaped plane in polar coordinate system.
	/// </summary>
	internal float ᜎ()
	{
		// The smaller side sets the diameter, so the circle always fits inside the plot area.
		if (ᜢ() > ᜤ())
			return ᜤ() / 2f;
		else
			return ᜢ() / 2f;
	}

	/// <summary>
	/// Radial distance between coordinate axis.
	/// </summary>
	private float GetRadialDistance()
	{
		// The spoke length is split among the gaps between major value ticks, which is one fewer
		// than the tick count.
		return ᜎ() / (jmv.fve().Length - 1);
	}

	/// <summary>
	/// Radial interval between coordinate axis tick labels.
	/// </summary>
	private int GetTickLabelInterval()
	{
		return sprឺ.ᜀ(GetRadialDistance(), jmv.fvc(), jmq);
	}

	/// <summary>
	/// Height of circle shaped plane in polar coordinate system.
	/// </summary>
	private float GetRadialUnit()
	{
		return ᜎ() / jmv.fvf();
	}

	/// <summary>
	/// The angular interval between data points.
	/// </summary>
	private float GetAngularInterval()
	{
		return 360f / jmo.fvf();
	}

	public override PointF ᜀ(float x,
		float y)
	{
		float categoryValue;
		float value;

		if (jmw)
			categoryValue = x;
		else
			categoryValue = y;
		if (jmw)
			value = y;
		else
			value = x;
		return GetPolarPoint(categoryValue, value);
	}

	private PointF GetPolarPoint(float categoryValue,
		float value)
	{
		// Adjust axis to origin.
		categoryValue -= jmo.ᜋ();
		value -= jmv.ᜋ();
		// A value at the axis origin maps straight to the centre; the arc is skipped, since its
		// bounding square would have zero size.
		if (ph.ᜀ(value))
			return ᜁ();
		// Calculate position.
		float nextAngle = categoryValue * GetAngularInterval();
		// With radius 100 and a value span of 50, each unit is 2 points, so a shifted value of 25
		// lands 50 points from the centre.
		double height = value * GetRadialUnit();
		var center = ᜁ();
		var bounds = new RectangleF(center.X
			- (float)height, center.Y
				- (float)height,(float)height * 2f,(float)height * 2f);
		// The returned end point of an arc on a circle of this radius serves as the polar point.
		var arcPath = new sprᮘ(bounds, -90, nextAngle);
		return arcPath.ᜀ();
	}

	/// <summary>
	/// Used to get start point of relative plane coordinate system.
	/// axis will start from this point.
	/// </summary>
	public override PointF ᜁ()
	{
		// Center of the plane as new origin.
		return new PointF(jnb
			+ ᜢ() / 2f, jne
				+ ᜤ() / 2f);
	}

	#region CoordinateAxis

	/// <summary>
	/// Draw category axis tick labels.
	/// </summary>
	protected override void ᜀ()
	{
		// Draw category axis tick labels.
		var centerPoint = ᜁ();
		var coorAxis = jmo;
		var coorAxisPointList = coorAxis.fve();
		for (
			int coorAxisPointCount = 0;
			coorAxisPointCount < coorAxisPointList.Length; coorAxisPointCount++)
		{
			var coorAxisPoint = coorAxisPointList[coorAxisPointCount];
			var calLablePoint = GetPolarPoint(
				coorAxisPoint.ᜀ(),
				jmv.fvg());
			ᜀ(centerPoint, calLablePoint,
				jmv.ᜊ());
			ᜁ(coorAxisPoint, false);
		}
	}

	/// <summary>
	/// Draw value axis tick labels.
	/// </summary>
	protected override void ᜆ()
	{
		for (
			int coorAxisPointCount = 0;
			coorAxisPointCount < jmv.fve().Length; coorAxisPointCount++)
		{
			// Only every n-th value tick gets a label, with the step chosen from the spacing
			// between rings so labels do not overlap.
			if (coorAxisPointCount % GetTickLabelInterval() != 0)
			{
				continue;
			}
			ᜁ(jmv.fve()[coorAxisPointCount], true);
		}
	}

	/// <summary>
	/// Draw a coordinate axis tick label.
	/// </summary>
	protected override void ᜀ(spr᷸ tickLine,
		bool isValueAxis)
	{
		sprờ labelAxis;
		float categoryValue;
		float distance;

		if (isValueAxis)
			labelAxis = jmv;
		else
			labelAxis = jmo;
		if (isValueAxis)
		{
			categoryValue = jmo.fvg();
			distance = tickLine.ᜀ();
		}
		else
		{
			categoryValue = tickLine.ᜀ();
			distance = jmv.fvg();
		}

		// Label

		var labelCenter = GetPolarPoint(
			categoryValue,
			distance);

		// Additional offset
		var offset = labelCenter;

		var paragraph = (sprᯒ)tickLine
			.ᜀ(jmq.ᜆ(),
				labelAxis.fvc(),
				labelAxis.ᜊ(),
				jmq);

		if (isValueAxis)
		{
			offset = new PointF(
				labelCenter.X
				- (paragraph.ᜁ().Width
					+ jms),
				labelCenter.Y - paragraph.ᜁ().Height / 2f);
		}
		else
		{
			// The category's angle chooses which side of its anchor the label sits on. Labels at 0
			// and 180 degrees are centred horizontally, above or below the anchor. East-side
			// labels start right of the anchor, and west-side labels end left of it.
			float angle = (tickLine.ᜀ() - jmo.ᜋ()) * GetAngularInterval();

			if (angle == 0)
			{
				offset = new PointF(
					labelCenter.X - paragraph.ᜁ().Width / 2f,
					labelCenter.Y - (paragraph.ᜁ().Height
						+ jmr));
			}
			else
				if (angle > 0 && angle < 180)
			{
				offset = new PointF(
					labelCenter.X + jmr,
					labelCenter.Y - paragraph.ᜁ().Height / 2f);
			}
			else
				if (angle == 180)
			{
				offset = new PointF(
					labelCenter.X - paragraph.ᜁ().Width / 2f,
					labelCenter.Y + jmr);
			}
			else
				if (angle > 180 && angle < 360)
			{
				offset = new PointF(
					labelCenter.X - paragraph.ᜁ().Width - jmr,
					labelCenter.Y - paragraph.ᜁ().Height / 2f);
			}
		}

		paragraph.ᜀ().ᜀ().ᜀ(offset.X,
			offset.Y);
		jmq.ᜄ()
			.ᜁ((bi)paragraph.ᜀ());
	}

	protected override void ᜅ()
	{
	}

	/// <summary>
	/// Draw gridlines.
	/// </summary>
	protected override void ᜃ()
	{
		// Minor rings are drawn first so that major rings are painted over them.
		if (jmv
				.ᜩ() != null)
		{
			DrawGridLines(false);
		}

		if (jmv
				.fux() != null)
		{
			DrawGridLines(true);
		}
	}

	/// <summary>
	/// Draw gridlines.
	/// </summary>
	/// <param name="isMajor">Whether the main axis points and gridline format are used.</param>
	private void DrawGridLines(bool isMajor)
	{
		// Line
		spr᷸[] coorAxisPointList;
		spr᷽ gridLine;

		if (isMajor)
		{
			coorAxisPointList = jmv.fve();
			gridLine = jmv.fux();
		}
		else
		{
			coorAxisPointList = jmv.ᜥ();
			gridLine = jmv.ᜩ();
		}
		for ( int coorAxisPointCount = 0;
				coorAxisPointCount < coorAxisPointList.Length; coorAxisPointCount++)
		{
			var coorAxisPoint = coorAxisPointList[coorAxisPointCount];

			// Each ring is a polygon with one vertex per category spoke, not a true circle.
			var linePoints = new PointF[jmo
				.fve().Length];

			for (
				int coorAxisPointTempCount = 0; coorAxisPointTempCount
					< jmo.fve().Length; coorAxisPointTempCount++)
			{
				var xAxisPoint = jmo
					.fve()[coorAxisPointTempCount];

				var gridLinePoint = GetPolarPoint(
					xAxisPoint.ᜀ(),
					coorAxisPoint.ᜀ());

				linePoints[coorAxisPointTempCount]
					= gridLinePoint;
			}

			ᜁ(linePoints,
				gridLine, isMajor);
		}
	}

	#endregion

	#region AutoLayout

	/// <summary>
	/// Calculate internal layout.
	/// </summary>
	protected override void ᜄ()
	{
		// Calculate every tick label's position.
		// Determine the biggest tick label gap on each side.
		var labelMargin = jmz + jmr;
		// The top margin is fixed to cover the label height plus its gap, because the 0-degree
		// label always sits above the circle.
		jne = labelMargin;
		var coorAxisPointList = jmo.fve();
		for (int coorAxisPointCount = 0;
			coorAxisPointCount < coorAxisPointList.Length; coorAxisPointCount++)
		{
			var coorAxisPoint = coorAxisPointList[coorAxisPointCount];

			var angle = (coorAxisPoint.ᜀ()
				- jmo
					.ᜋ()) * GetAngularInterval();

			var radAngle = ph.ᜄ(angle);

			var paragraph = (sprᯒ)
				coorAxisPoint.ᜀ(jmq.ᜆ(),
				jmo.fvc(), jmo.ᜊ(),
				jmq);

			var lableWidth = paragraph.ᜁ().Width
				+ jmr;

			// Top and bottom
			if (angle == 0 || angle == 180)
			{
				// A top or bottom label wider than the circle needs half its excess width on both
				// left and right.
				jnb = System.Math.Max(jnb,
					lableWidth / 2 - ᜎ());
				jnd = System.Math.Max(jnd,
					lableWidth / 2 - ᜎ());
			}

			// The label's overhang on its side is its width minus the horizontal room between the
			// circle's edge and the spoke's tip. At 90 degrees, |sin| is 1, so the full label
			// width overhangs.
			var lableGap = lableWidth
				- (ᜎ() - (float)System.Math.Abs(System.Math.Sin(radAngle)) * ᜎ());

			// East side
			if (angle > 0 && angle < 180)
			{
				jnd = System.Math.Max(jnd,
					lableGap);
			}
			// West side
			else if (angle > 180 && angle < 360)
			{
				jnb = System.Math.Max(jnb,
					lableGap);
			}

			// Bottom room: at 180 degrees cos is -1, so the whole label margin is needed. At 0
			// degrees the value goes negative and the margin is left as it is.
			var verticalGap = labelMargin
				- (ᜎ() + (float)System.Math.Cos(radAngle) * ᜎ());
			jna = System.Math.Max(jna,
				verticalGap);
		}

		AdjustPlotBounds();
	}

	/// <summary>
	/// Ajust plot bound.
	/// </summary>
	private void AdjustPlotBounds()
	{
		var widthDelta = (jmy.Width
			- ᜎ() * 2f) / 2f;
		var heightDelta = (jmy.Height
			- ᜎ() * 2f) / 2f;
		// When both sides need less room than the spare width, the circle is centred instead. The
		// same rule applies vertically below.
		if (jnb < widthDelta && jnd < widthDelta)
		{
			jnb = widthDelta;
			jnd = widthDelta;
		}
		if (jne < heightDelta && jna < heightDelta)
		{
			jne = heightDelta;
			jna = heightDelta;
		}
	}

	#endregion

	#endregion
}
