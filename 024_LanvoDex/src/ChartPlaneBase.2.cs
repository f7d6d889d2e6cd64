/*
 * Abstract base for a two-axis chart plane. It maps pairs of data values to plot points and runs
 * two drawing passes, each at most once per instance. The constructor picks which axis is first
 * from the vertical axis's inversion flag and precomputes spacing from each axis's major unit.
 * UpdateLayout calls the DrawAxes and DrawSeries hooks, and RenderLayout calls DrawLabels and
 * DrawFrame, each skipped when its axis is deleted. Paddings grow through ExpandPadding, shrink
 * only in ClampPaddings, and reduce PlaneWidth, PlaneHeight and GetBounds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal abstract class ChartPlaneBase : ILayoutElement
{
	protected readonly ChartAxis firstAxis;
	protected readonly float firstMargin;
	protected readonly ChartSurface chartSurface;
	protected readonly float firstOffset, secondOffset;
	protected readonly float secondHalfSpan, firstHalfSpan;
	protected readonly ChartAxis secondAxis;
	protected readonly bool axesSwapped;
	protected readonly float secondMargin;
	protected readonly RectangleF bounds;
	protected float firstAxisLength;
	private bool layoutUpdated;
	protected float bottomPadding;
	private bool layoutRendered;
	protected float leftPadding;
	protected float secondAxisLength;
	protected float rightPadding;
	protected float topPadding;

	/// <summary>
	///  Gets the coordinates of the specified point in the plot area
	/// </summary>
	public abstract PointF CreatePoint(float hValue, float lValue);

	public abstract PointF GetAnchorPoint();

	public abstract DmlChartPlaneType GetPlaneType { get; }

	protected abstract void DrawAxes();
	protected abstract void DrawSeries();
	protected abstract void ApplyItemStyle(ItemFormat item, bool secondary);
	protected abstract void DrawLabels();
	protected abstract void DrawFrame();
	protected abstract void ArrangeContent();

	internal ChartPlaneBase(ChartAxis hAxis, ChartAxis vAxis, ChartSurface surface, RectangleF plotArea)
	{
		// Any axis pair that fails this check is rejected before any field is set.
		if (hAxis.IsHorizontal != vAxis.IsVertical)
			throw new ArgumentException(PdfNamedAction.b("", 18));

		chartSurface = surface;
		axesSwapped = vAxis.IsInverted;
		// An inverted vertical axis makes the horizontal axis first; otherwise the vertical axis
		// is first.
		firstAxis = axesSwapped ? hAxis : vAxis;
		secondAxis = axesSwapped ? vAxis : hAxis;
		bounds = plotArea;

		firstAxisLength = LayoutMath.ToPoints(firstAxis.MajorUnit, chartSurface, false);
		secondAxisLength = LayoutMath.ToPoints(secondAxis.MajorUnit, chartSurface, false);
		firstMargin = firstAxisLength / 4f;
		secondMargin = secondAxisLength / 4f;
		secondHalfSpan = secondAxisLength / 2f;
		firstHalfSpan = firstAxisLength / 2f;
		// Offset is a quarter-length margin plus MajorTickOffset/200 of the length; with length 40
		// and offset 100 this gives 10 + 40 * 0.5 = 30.
		firstOffset = firstMargin + firstAxisLength * (firstAxis.MajorTickOffset / 200f);
		secondOffset = secondMargin + secondAxisLength * (secondAxis.MajorTickOffset / 200f);
	}

	internal float PlaneWidth
	{
		get
		{
			// With width 300, left padding 20 and right padding 10, this gives 270.
			return bounds.Width - (LeftPadding + RightPadding);
		}
	}

	internal float PlaneHeight
	{
		get
		{
			return bounds.Height - (TopPadding + BottomPadding);
		}
	}

	public PointF[] GetPoints(SeriesData data)
	{
		List<PointF> points = new List<PointF>();

		for (int i = 0; i < data.Count; i++)
		{
			ItemFormat point = data.FirstValues.GetItem(i), point2 = data.SecondValues.GetItem(i);
			// An index with a missing value on either side is skipped, so the result can be
			// shorter than data.Count.
			if (point == null || point2 == null) continue;
			points.Add(CreatePoint(point.Value, point2.Value));
		}
		return points.ToArray();
	}

	public void UpdateLayout()
	{
		// The flag is set even when both axes are deleted, so a later call draws nothing.
		if (layoutUpdated)
			return;

		if (!firstAxis.IsDeleted)
			DrawAxes();

		if (!secondAxis.IsDeleted)
			DrawSeries();

		layoutUpdated = true;
	}

	void ILayoutElement.UpdateLayout()
	{
		this.UpdateLayout();
	}

	public void RenderLayout()
	{
		if (layoutRendered)
			return;

		if (!firstAxis.IsDeleted)
			DrawLabels();

		if (!secondAxis.IsDeleted)
			DrawFrame();

		layoutRendered = true;
	}

	void ILayoutElement.RenderLayout()
	{
		this.RenderLayout();
	}

	public void ExpandPadding(float left, float right, float top, float bottom)
	{
		// Each side keeps the largest value requested so far; after left 5, a request of 3 leaves
		// 5.
		leftPadding = Math.Max(leftPadding, left);
		rightPadding = Math.Max(rightPadding, right);
		topPadding = Math.Max(topPadding, top);
		bottomPadding = Math.Max(bottomPadding, bottom);
	}

	public virtual RectangleF GetBounds()
	{
		// The rectangle starts at the padding offsets and does not add bounds.X or bounds.Y.
		return new RectangleF(leftPadding, topPadding, PlaneWidth, PlaneHeight);
	}

	RectangleF ILayoutElement.GetBounds()
	{
		return this.GetBounds();
	}

	public float LeftPadding
	{
		get
		{
			return leftPadding;
		}
	}

	float ILayoutElement.GetLeftPadding()
	{
		return this.LeftPadding;
	}

	public float RightPadding
	{
		get
		{
			return rightPadding;
		}
	}

	float ILayoutElement.GetRightPadding()
	{
		return this.RightPadding;
	}

	public float TopPadding
	{
		get
		{
			return topPadding;
		}
	}

	float ILayoutElement.GetTopPadding()
	{
		return this.TopPadding;
	}

	public float BottomPadding
	{
		get
		{
			return bottomPadding;
		}
	}

	float ILayoutElement.GetBottomPadding()
	{
		return this.BottomPadding;
	}

	protected void ApplyStyle(ItemFormat item, bool secondary)
	{
		ChartAxis axis = secondary ? secondAxis : firstAxis;
		// A hidden axis suppresses styling for every item tied to it, whatever the item's own
		// visibility.
		if (axis.IsHidden)
			return;

		if (VisibilityHelper.IsVisible(item.Visibility))
			ApplyItemStyle(item, secondary);
	}

	protected void ClampPaddings(bool clamp)
	{
		// Subclass arrangement runs first, so clamping sees the paddings it produced.
		ArrangeContent();
		if (!clamp)
			return;

		// Padding already covered by space outside the plot is removed; padding 30 with bounds.X
		// 20 leaves 10, and padding 15 leaves 0.
		leftPadding = leftPadding > bounds.X ? leftPadding - bounds.X : 0f;
		topPadding = topPadding > bounds.Y ? topPadding - bounds.Y : 0f;
		// Surface width 500 and bounds.Right 480 leave 20 of room, so right padding 25 becomes 5.
		rightPadding = rightPadding > chartSurface.Size.Width - bounds.Right
			? rightPadding - (chartSurface.Size.Width - bounds.Right)
			: 0f;
		bottomPadding = bottomPadding > chartSurface.Size.Height - bounds.Bottom
			? bottomPadding - (chartSurface.Size.Height - bounds.Bottom)
			: 0f;
	}

	protected void DrawLine(PointF start, PointF end, LineFormat lineFormat)
	{
		PathCommand path = PathCommand.CreateLine(start, end);
		// Single lines always take the default outline style; polylines use the primary or
		// secondary style instead.
		path.SetOutline(LayoutMath.CreateOutline(lineFormat, (OutlineStyle)chartSurface.Styles.DefaultOutline, 0));
		chartSurface.Commands.Add(path);
	}

	protected void DrawLineWithOptions(PointF start, PointF end, LineFormat pointLine, bool perpendicular)
	{
		DrawPolyline(new PointF[]{start, end}, pointLine, perpendicular);
	}

	protected void DrawPolyline(PointF[] pointF, LineFormat lineFormat, bool isMinorLine)
	{
		AddPath(pointF, lineFormat, isMinorLine);
	}

	private void AddPath(PointF[] points, LineFormat lineFormat, bool useSecondaryLines)
	{
		// Commands are appended in call order, so earlier calls are drawn beneath later ones.
		OutlineStyle outline = useSecondaryLines ? chartSurface.Styles.SecondaryOutline : chartSurface.Styles.PrimaryOutline;
		PathCommand path = PathCommand.CreatePolyline(points, false);
		path.SetOutline(LayoutMath.CreateOutline(lineFormat, outline, 0));
		chartSurface.Commands.Add(path);
	}
}
