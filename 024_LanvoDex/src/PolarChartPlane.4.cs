/*
 * Lays out and draws a polar chart plane, where the primary axis value becomes an angle and the
 * secondary axis value becomes a distance from the centre. PolarToPoint maps a value pair by
 * subtracting each axis minimum, scaling the angle by AngleStep and the radius by RadiusScale, and
 * taking the end of an arc that starts at -90 degrees. OnResetLayout sizes the margins so the
 * angle labels fit, and BalanceMargins then centres the circle. Spokes and labels are added to
 * layout nodes pushed on the plane, and grid polygons are drawn in OnAfterLayout.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartPlane : ChartPlaneBase
{
	internal PolarChartPlane(IPositioned positioned, ChartContext3 context, RectangleF bounds, bool isRotated)
		: base(positioned.Origin, positioned.Size, context, bounds, isRotated)
	{
		ApplyMargins();
	}

	public override PointF ResolveRadiusPoint(float x, float y)
	{
		// isPrimaryFirst decides which of the two inputs is the angle and which is the radius.
		float angleValue = isPrimaryFirst ? x : y;
		float radiusValue = isPrimaryFirst ? y : x;

		return PolarToPoint(angleValue, radiusValue);
	}

	private PointF PolarToPoint(float angleValue, float radiusValue)
	{
		angleValue -= primaryAxis.GetScale().GetMinimum();
		radiusValue -= secondaryAxis.GetScale().GetMinimum();

		// A zero radius returns early instead of building a zero-size arc rectangle.
		if (AngleMath.IsZero(radiusValue))
		{
			return CurrentPoint();
		}

		// With a primary range of 12, AngleStep is 30, so a value 3 above the minimum sweeps 90
		// degrees; with Radius 100 and a secondary range of 50, a value 25 above the minimum gives
		// r = 50.
		float alpha = angleValue * AngleStep;
		float r = radiusValue * RadiusScale;

		PointF center = CurrentPoint();
		RectangleF rect = new RectangleF(center.X - r, center.Y - r, r * 2f, r * 2f);
		EllipseArc arc = new EllipseArc(rect, -90d, alpha);

		return arc.GetPointAtEnd();
	}

	public override PointF Height()
	{
		return new PointF(left + InnerWidth / 2f, top + InnerHeight / 2f);
	}

	protected override LayoutNode BuildTickMarks()
	{
		PointF center = CurrentPoint();

		LayoutNode node = new LayoutNode();
		plane.PushNode(node);

		// Each major angle gets a spoke from the centre out to the secondary maximum, plus its
		// label at that outer end.
		foreach (AxisSegment segment in primaryAxis.GetScale().GetMajorSegments())
		{
			PointF end = PolarToPoint(segment.GetScaleFactor(), secondaryAxis.GetScale().GetMaximum());
			DrawLine(center, end, secondaryAxis.GetAxisLine());
			DrawDataLabel2(segment, false);
		}

		plane.PopNode();
		return node;
	}

	protected override LayoutNode BuildSecondaryTickMarks()
	{
		LayoutNode node = new LayoutNode();
		plane.PushNode(node);

		for (int i = 0; i < secondaryAxis.GetScale().GetMajorSegments().Length; i++)
		{
			// Only every GridLineStep-th radius segment is labelled; a step of 2 labels segments
			// 0, 2, 4 and so on.
			if (i % GridLineStep != 0)
			{
				continue;
			}

			DrawDataLabel2(secondaryAxis.GetScale().GetMajorSegments()[i], true);
		}

		plane.PopNode();
		return node;
	}

	protected override void DrawDataLabel2(AxisSegment segment, bool isSecondary)
	{
		ChartAxis axis = isSecondary ? secondaryAxis : primaryAxis;
		// Radius labels sit along the spoke at the primary maximum angle, while angle labels sit
		// on the outer ring.
		float angleValue = isSecondary ? primaryAxis.GetScale().GetMaximum() : segment.GetScaleFactor();
		float radiusValue = isSecondary ? segment.GetScaleFactor() : secondaryAxis.GetScale().GetMaximum();

		PointF anchor = PolarToPoint(angleValue, radiusValue);
		PointF location = anchor;
		DataLabelLayout label = segment.CreateLabelLayout(plane.GetMeasurer(), axis.GetTextFormat(), axis.GetAxisLine(), plane);

		if (isSecondary)
		{
			// Radius labels are right-aligned to the left of their anchor and vertically centred
			// on it.
			location = new PointF(anchor.X - (label.Bounds.Width + secondaryAxis.GetLabelOffset()), anchor.Y - label.Bounds.Height / 2f);
		}
		else
		{
			float angle = (segment.GetScaleFactor() - primaryAxis.GetScale().GetMinimum()) * AngleStep;

			// The angle picks the side: 0 puts the label above, 0 to 180 to the right, 180 below,
			// and 180 to 360 to the left. Any other angle leaves the label at the anchor.
			if (angle == 0f)
			{
				location = new PointF(anchor.X - label.Bounds.Width / 2f, anchor.Y - (label.Bounds.Height + primaryAxis.GetLabelOffset()));
			}
			else if (angle > 0f && angle < 180f)
			{
				location = new PointF(anchor.X + primaryAxis.GetLabelOffset(), anchor.Y - label.Bounds.Height / 2f);
			}
			else if (angle == 180f)
			{
				location = new PointF(anchor.X - label.Bounds.Width / 2f, anchor.Y + primaryAxis.GetLabelOffset());
			}
			else if (angle > 180f && angle < 360f)
			{
				location = new PointF(anchor.X - label.Bounds.Width - primaryAxis.GetLabelOffset(), anchor.Y - label.Bounds.Height / 2f);
			}
		}

		label.Shape.Origin.SetLocation(location.X, location.Y);
		plane.CurrentNode().Add((ChartElement)label.Shape);
	}

	protected override void OnBeforeLayout()
	{
	}

	protected override void OnAfterLayout()
	{
		// Minor grid lines are added before major ones.
		if (secondaryAxis.GetMinorGridLines() != null)
		{
			DrawGridLines(false);
		}

		if (secondaryAxis.GetMajorGridLines() != null)
		{
			DrawGridLines(true);
		}
	}

	private void DrawGridLines(bool major)
	{
		AxisSegment[] radii = major ? secondaryAxis.GetScale().GetMajorSegments() : secondaryAxis.GetScale().GetMinorSegments();
		LineStyle style = major ? secondaryAxis.GetMajorGridLines() : secondaryAxis.GetMinorGridLines();

		foreach (AxisSegment radius in radii)
		{
			// Each ring is a polygon with one vertex per major angle, not a true circle.
			PointF[] points = new PointF[primaryAxis.GetScale().GetMajorSegments().Length];

			for (int i = 0; i < primaryAxis.GetScale().GetMajorSegments().Length; i++)
			{
				AxisSegment angle = primaryAxis.GetScale().GetMajorSegments()[i];
				points[i] = MakePoint(angle.GetScaleFactor(), radius.GetScaleFactor());
			}

			DrawGridPolygon(points, style, major);
		}
	}

	protected override void OnResetLayout()
	{
		// The top margin is reserved for the label at angle 0, which sits above the circle.
		float labelExtent = primaryAxis.GetLabelSize() + primaryAxis.GetLabelOffset();
		top = labelExtent;

		foreach (AxisSegment segment in primaryAxis.GetScale().GetMajorSegments())
		{
			float angle = (segment.GetScaleFactor() - primaryAxis.GetScale().GetMinimum()) * AngleStep;
			double radians = AngleMath.ToRadians(angle);
			DataLabelLayout label = segment.CreateLabelLayout(plane.GetMeasurer(), primaryAxis.GetTextFormat(), primaryAxis.GetAxisLine(), plane);
			float labelWidth = label.Bounds.Width + primaryAxis.GetLabelOffset();

			if (angle == 0f || angle == 180f)
			{
				// Labels at 0 and 180 degrees are centred horizontally, so only the part of half
				// their width that goes beyond Radius widens the side margins.
				left = Math.Max(left, labelWidth / 2f - Radius);
				right = Math.Max(right, labelWidth / 2f - Radius);
			}

			// The horizontal room beside a label is Radius minus its sine offset. At 90 degrees
			// the overflow is the whole label width; at 30 degrees with Radius 100 it is
			// labelWidth - 50.
			float overflow = labelWidth - (Radius - (float)Math.Abs(Math.Sin(radians)) * Radius);

			if (angle > 0f && angle < 180f)
			{
				right = Math.Max(right, overflow);
			}
			else if (angle > 180f && angle < 360f)
			{
				left = Math.Max(left, overflow);
			}

			// The cosine is measured from the top of the circle. At 180 degrees the whole
			// labelExtent falls below it; at 90 degrees it is labelExtent - Radius.
			float below = labelExtent - (Radius + (float)Math.Cos(radians) * Radius);
			bottom = Math.Max(bottom, below);
		}

		BalanceMargins();
	}

	private void BalanceMargins()
	{
		if (Radius < 0f)
		{
			left = 0f;
			right = 0f;
			top = 0f;
			bottom = 0f;
		}

		// These are the margins that would centre a circle of diameter 2 * Radius. They apply only
		// when both sides are smaller, so a larger label margin on either side is kept.
		float horizontal = (bounds.Width - Radius * 2f) / 2f;
		float vertical = (bounds.Height - Radius * 2f) / 2f;

		if (left < horizontal && right < horizontal)
		{
			left = horizontal;
			right = horizontal;
		}

		if (top < vertical && bottom < vertical)
		{
			top = vertical;
			bottom = vertical;
		}
	}

	public override DmlChartPlaneType Width
	{
		get { return DmlChartPlaneType.Polar; }
	}

	internal float Radius
	{
		get
		{
			// Radius is half the smaller inner dimension, so the circle fits both ways.
			if (InnerWidth > InnerHeight)
			{
				return InnerHeight / 2f;
			}
			return InnerWidth / 2f;
		}
	}

	private float RadiusStep
	{
		// This is the spacing between major rings; 6 segments and Radius 100 give 20.
		get { return Radius / (secondaryAxis.GetScale().GetMajorSegments().Length - 1); }
	}

	private int GridLineStep
	{
		get { return NumberFormatter.CalculateStepCount(RadiusStep, secondaryAxis.GetTextFormat(), plane); }
	}

	private float RadiusScale
	{
		// Pixels per unit of the secondary axis range.
		get { return Radius / secondaryAxis.GetScale().GetRange(); }
	}

	private float AngleStep
	{
		// Degrees per unit of the primary axis range, so the full range covers one turn.
		get { return 360f / primaryAxis.GetScale().GetRange(); }
	}
}
