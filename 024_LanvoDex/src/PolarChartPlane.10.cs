/*
 * Maps chart values onto a circular plot: category values become angles, measured along an arc
 * that starts at -90 degrees, and value-axis values become distances from the plot center.
 * MeasureLabels first widens the margins so category labels around the rim fit, and FitToBounds
 * then centers the circle in the leftover space. Rendering draws one spoke and one label per
 * category major label, draws a closed run of gridline points through every category angle for
 * each value-axis label, and places each label by the quadrant it falls in. OuterRadius,
 * DegreesPerUnit and RadiusPerUnit are recomputed from the current plot size and scale spans on
 * every access.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using System.Drawing;
using System;

internal class PolarChartPlane : ChartPlane
{
	internal PolarChartPlane(ChartSeriesEntry entry, ChartElement parent, RectangleF bounds, bool categoryFirst)
		: base(entry.FirstAxis(), entry.SecondAxis(), parent, bounds, categoryFirst)
	{
		Initialize();
	}

	public override PointF ValueToPoint(float first, float second)
	{
		// IsCategoryFirst decides which argument is the angle and which is the radius.
		float angleValue = IsCategoryFirst ? first : second;
		float radiusValue = IsCategoryFirst ? second : first;
		return PolarPoint(angleValue, radiusValue);
	}

	private PointF PolarPoint(float angleValue, float radiusValue)
	{
		// Subtracting the minima maps each scale's minimum to angle 0 and to the center.
		angleValue -= CategoryAxis.Scale().Minimum();
		radiusValue -= ValueAxis.Scale().Minimum();
		// A zero radius returns the center directly rather than building a zero-size arc
		// rectangle.
		if (AngleMath.IsZero(radiusValue))
		{
			return PlotCenter();
		}
		// For example, a category span of 4 gives 90 degrees per unit, and an OuterRadius of 100
		// over a value span of 50 gives 2 pixels per unit.
		float sweep = angleValue * DegreesPerUnit;
		float radius = radiusValue * RadiusPerUnit;
		PointF center = PlotCenter();
		// The square of side 2r around the center bounds the circle of that radius, so the arc's
		// end point lies on it at the swept angle.
		RectangleF rectangleF = new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
		ArcGeometry arc = new ArcGeometry(rectangleF, -90.0, sweep);
		return arc.EndPoint();
	}

	public override PointF CenterPoint()
	{
		return new PointF(LeftMargin + PlotWidth() / 2f, TopMargin + PlotHeight() / 2f);
	}

	protected override TreeNode BuildSeriesShapes()
	{
		PointF center = PlotCenter();
		TreeNode node = new TreeNode();
		Context.PushNode(node);
		AxisLabel[] labels = CategoryAxis.Scale().MajorLabels();
		for (int i = 0; i < labels.Length; i++)
		{
			AxisLabel label = labels[i];
			// Each spoke runs from the center out to the value-axis maximum at the label's angle.
			PointF end = PolarPoint(label.Value(), ValueAxis.Scale().Maximum());
			AddLine(center, end, ValueAxis.ShapeProperties());
			AddAxisLabel(label, false);
		}
		Context.PopNode();
		return node;
	}

	protected override TreeNode BuildPlotShapes()
	{
		TreeNode node = new TreeNode();
		Context.PushNode(node);
		for (int i = 0; i < ValueAxis.Scale().MajorLabels().Length; i++)
		{
			// Only labels whose index is a multiple of LabelInterval are drawn; an interval of 2
			// draws indices 0, 2 and 4.
			if (i % LabelInterval == 0)
			{
				AddAxisLabel(ValueAxis.Scale().MajorLabels()[i], true);
			}
		}
		Context.PopNode();
		return node;
	}

	protected override void PositionDataLabel(AxisLabel label, bool isValueAxis)
	{
		AxisLine axis = isValueAxis ? ValueAxis : CategoryAxis;
		// Value labels sit along the spoke at the category maximum, and category labels sit on the
		// rim at the value maximum.
		float angleValue = isValueAxis ? CategoryAxis.Scale().Maximum() : label.Value();
		float radiusValue = isValueAxis ? label.Value() : ValueAxis.Scale().Maximum();
		PointF anchor = PolarPoint(angleValue, radiusValue);
		PointF location = anchor;
		LabelBox labelBox = label.CreateLabelBox(Context.Measurer(), axis.TextProperties(), axis.ShapeProperties(), Context);
		if (isValueAxis)
		{
			// Places the box to the left of the anchor, a label offset away, and centers it
			// vertically.
			location = new PointF(anchor.X - (labelBox.Bounds().Width + ValueAxis.LabelOffset()), anchor.Y - labelBox.Bounds().Height / 2f);
		}
		else
		{
			float angle = (label.Value() - CategoryAxis.Scale().Minimum()) * DegreesPerUnit;
			// Exact comparisons: only 0 and 180 degrees center the label above or below. An angle
			// that is negative or at least 360 matches no branch and stays at the anchor.
			if (angle == 0f)
			{
				location = new PointF(anchor.X - labelBox.Bounds().Width / 2f, anchor.Y - (labelBox.Bounds().Height + CategoryAxis.LabelOffset()));
			}
			else if (angle > 0f && angle < 180f)
			{
				location = new PointF(anchor.X + CategoryAxis.LabelOffset(), anchor.Y - labelBox.Bounds().Height / 2f);
			}
			else if (angle == 180f)
			{
				location = new PointF(anchor.X - labelBox.Bounds().Width / 2f, anchor.Y + CategoryAxis.LabelOffset());
			}
			else if (angle > 180f && angle < 360f)
			{
				location = new PointF(anchor.X - labelBox.Bounds().Width - CategoryAxis.LabelOffset(), anchor.Y - labelBox.Bounds().Height / 2f);
			}
		}
		labelBox.Element().Parent().Translate(location.X, location.Y);
		Context.Components().Add((ChartComponent)labelBox.Element());
	}

	protected override void ResetLayout()
	{
	}

	protected override void RenderContent()
	{
		// Minor gridlines are added before major ones.
		if (ValueAxis.MinorGridlines() != null)
		{
			DrawGridlines(false);
		}
		if (ValueAxis.MajorGridlines() != null)
		{
			DrawGridlines(true);
		}
	}

	private void DrawGridlines(bool major)
	{
		AxisLabel[] radialLabels = major ? ValueAxis.Scale().MajorLabels() : ValueAxis.Scale().MinorLabels();
		DataValue gridlines = major ? ValueAxis.MajorGridlines() : ValueAxis.MinorGridlines();
		for (int i = 0; i < radialLabels.Length; i++)
		{
			AxisLabel radialLabel = radialLabels[i];
			// One point per category angle at the same radius, so each gridline traces a polygon
			// around the center.
			PointF[] points = new PointF[CategoryAxis.Scale().MajorLabels().Length];
			for (int j = 0; j < CategoryAxis.Scale().MajorLabels().Length; j++)
			{
				AxisLabel angleLabel = CategoryAxis.Scale().MajorLabels()[j];
				points[j] = PolarPoint(angleLabel.Value(), radialLabel.Value());
			}
			AddGridline(points, gridlines, major);
		}
	}

	protected override void MeasureLabels()
	{
		// The label at angle 0 sits above the circle, so the top margin reserves one label height
		// plus its offset.
		float labelSpace = CategoryAxis.LabelHeight() + CategoryAxis.LabelOffset();
		TopMargin = labelSpace;
		AxisLabel[] labels = CategoryAxis.Scale().MajorLabels();
		for (int i = 0; i < labels.Length; i++)
		{
			AxisLabel label = labels[i];
			float angle = (label.Value() - CategoryAxis.Scale().Minimum()) * DegreesPerUnit;
			double radians = AngleMath.ToRadians(angle);
			LabelBox labelBox = label.CreateLabelBox(Context.Measurer(), CategoryAxis.TextProperties(), CategoryAxis.ShapeProperties(), Context);
			RectangleF bounds = labelBox.Bounds();
			float labelWidth = bounds.Width + CategoryAxis.LabelOffset();
			if (angle == 0f || angle == 180f)
			{
				LeftMargin = Math.Max(LeftMargin, labelWidth / 2f - OuterRadius);
				RightMargin = Math.Max(RightMargin, labelWidth / 2f - OuterRadius);
			}
			// The gap between the anchor and the side of the circle's bounding square is r −
			// |sin|·r. At 30 degrees with r = 100 the gap is 50, so an 80-wide label overhangs by
			// 30.
			float overhang = labelWidth - (OuterRadius - (float)Math.Abs(Math.Sin(radians)) * OuterRadius);
			if (angle > 0f && angle < 180f)
			{
				RightMargin = Math.Max(RightMargin, overhang);
			}
			else if (angle > 180f && angle < 360f)
			{
				LeftMargin = Math.Max(LeftMargin, overhang);
			}
			// cos is 1 at the top, so the label fits there easily; at 180 degrees cos is −1 and
			// the full labelSpace is needed below.
			float bottomOverhang = labelSpace - (OuterRadius + (float)Math.Cos(radians) * OuterRadius);
			BottomMargin = Math.Max(BottomMargin, bottomOverhang);
		}
		FitToBounds();
	}

	private void FitToBounds()
	{
		if (OuterRadius < 0f)
		{
			LeftMargin = 0f;
			RightMargin = 0f;
			TopMargin = 0f;
			BottomMargin = 0f;
		}
		RectangleF bounds = PlotBounds;
		// Slack on each side once the circle is drawn; a width of 300 with radius 100 leaves 50.
		float horizontal = (bounds.Width - OuterRadius * 2f) / 2f;
		bounds = PlotBounds;
		float vertical = (bounds.Height - OuterRadius * 2f) / 2f;
		// When both margins fit within the slack, both are set to it so the circle is centered.
		if (LeftMargin < horizontal && RightMargin < horizontal)
		{
			LeftMargin = horizontal;
			RightMargin = horizontal;
		}
		if (TopMargin < vertical && BottomMargin < vertical)
		{
			TopMargin = vertical;
			BottomMargin = vertical;
		}
	}

	public override DmlChartPlaneType ChartPlaneType
	{
		get
		{
			return DmlChartPlaneType.Polar;
		}
	}

	internal float OuterRadius
	{
		get
		{
			if (PlotWidth() > PlotHeight())
			{
				return PlotHeight() / 2f;
			}
			return PlotWidth() / 2f;
		}
	}

	private float RadialLabelSpacing
	{
		get
		{
			// The distance between adjacent value labels along a radius; n labels create n − 1
			// gaps.
			return OuterRadius / (ValueAxis.Scale().MajorLabels().Length - 1);
		}
	}

	private int LabelInterval
	{
		get
		{
			return ChartMath.LabelInterval(RadialLabelSpacing, ValueAxis.TextProperties(), Context);
		}
	}

	private float RadiusPerUnit
	{
		get
		{
			return OuterRadius / ValueAxis.Scale().Span();
		}
	}

	private float DegreesPerUnit
	{
		get
		{
			return 360f / CategoryAxis.Scale().Span();
		}
	}
}
