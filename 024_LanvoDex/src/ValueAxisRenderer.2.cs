/*
 * Draws a 3D Cartesian chart plane whose third axis runs into depth, one category per step. Each
 * category moves by a fixed screen offset (depthOffsetX, depthOffsetY) that SetDepth derives from
 * the view's X and Y rotation. DepthTransform shifts front-plane points to the back plane by that
 * offset times the category count; walls, tick marks, gridlines and the depth axis all use it.
 * Margin methods widen the plot area by the same depth extent and by the label width.
 * MeasureAxisLabels must undo the old margins before recomputing depth, so the amounts added and
 * removed stay equal.
 */
using System;
using System.Drawing;

internal partial class ValueAxisRenderer : CartesianChartPlane
{
	/// <summary>
	/// The view is normalized before EnsureDepthMargins reads rotations and offsets from it.
	/// </summary>
	internal ValueAxisRenderer(ChartRenderContext renderer, ChartElement chartElement, IChartSeriesSource source, RectangleF bounds, bool horizontal)
		: base(renderer, chartElement, source, bounds, horizontal)
	{
		GetView3D().Normalize();
		EnsureDepthMargins();
	}

	public override void DrawWalls()
	{
		// The four front corners of the value rectangle, at the scale minimums and maximums, are
		// pushed by the full depth to get the matching back corners.
		PointF frontBottomLeft = base.ValueToPoint(xAxis.GetScale().GetMinimum(), yAxis.GetScale().GetMinimum());
		PointF frontBottomRight = base.ValueToPoint(xAxis.GetScale().GetMaximum(), yAxis.GetScale().GetMinimum());
		PointF frontTopLeft = base.ValueToPoint(xAxis.GetScale().GetMinimum(), yAxis.GetScale().GetMaximum());
		PointF frontTopRight = base.ValueToPoint(xAxis.GetScale().GetMaximum(), yAxis.GetScale().GetMaximum());
		PointF backBottomLeft = DepthTransform().TransformPoint(frontBottomLeft);
		PointF backBottomRight = DepthTransform().TransformPoint(frontBottomRight);
		PointF backTopLeft = DepthTransform().TransformPoint(frontTopLeft);
		PointF backTopRight = DepthTransform().TransformPoint(frontTopRight);
		if (GetBackWall() != null)
		{
			// Back wall, side wall and floor are added to the content in that order, and each gets
			// a different shade of its own fill colour.
			ContentLayer backWall = CreateWall(backBottomLeft, backBottomRight, backTopRight, backTopLeft, GetBackWall().GetLine(), GetBackWall().GetFill(), true);
			backWall.SetFillColor(ColorHelper.Shade(backWall.GetFillColor(), 100f));
		}
		if (GetSideWall() != null)
		{
			// The side wall joins the front-left edge (x minimum) to the matching back edge.
			ContentLayer sideWall = CreateWall(frontBottomLeft, frontTopLeft, backTopLeft, backBottomLeft, GetSideWall().GetLine(), GetSideWall().GetFill(), true);
			sideWall.SetFillColor(ColorHelper.Shade(sideWall.GetFillColor(), 50f));
		}
		// The floor lies on the line where the other axis crosses, not at its minimum, so it can
		// sit inside the value range.
		PointF floorStart = isHorizontal ? base.ValueToPoint(xAxis.GetScale().GetMinimum(), yAxis.GetScale().GetCrossesAt()) : base.ValueToPoint(xAxis.GetScale().GetCrossesAt(), yAxis.GetScale().GetMinimum());
		PointF floorEnd = isHorizontal ? base.ValueToPoint(xAxis.GetScale().GetMaximum(), yAxis.GetScale().GetCrossesAt()) : base.ValueToPoint(xAxis.GetScale().GetCrossesAt(), yAxis.GetScale().GetMaximum());
		PointF floorStartBack = DepthTransform().TransformPoint(floorStart);
		PointF floorEndBack = DepthTransform().TransformPoint(floorEnd);
		if (GetFloor() != null)
		{
			ContentLayer floor = CreateWall(floorStart, floorEnd, floorEndBack, floorStartBack, GetFloor().GetLine(), GetFloor().GetFill(), true);
			floor.SetFillColor(ColorHelper.Shade(floor.GetFillColor(), 75f));
		}
	}

	public override RectangleF GetPlotBounds()
	{
		// The rectangle is widened by the depth extent on the side the depth recedes toward.
		// Example: leftMargin 50, depthOffsetX -4, 5 categories gives left 30 and 20 extra width.
		float left = (depthOffsetX < 0f) ? (leftMargin + depthOffsetX * GetCategoryCount()) : leftMargin;
		float top = (depthOffsetY > 0f) ? (topMargin - depthOffsetY * GetCategoryCount()) : topMargin;
		return new RectangleF(left, top, GetPlotWidth() + Math.Abs(depthOffsetX) * GetCategoryCount(), GetPlotHeight() + Math.Abs(depthOffsetY) * GetCategoryCount());
	}

	internal AxisTransform GetSeriesOffset(int seriesIndex, int gapDepth)
	{
		// The first series starts half a gap into its slot, scaled down by the gap. Example:
		// depthOffsetX 10, gapDepth 150, seriesIndex 2 gives 10 / 2.5 * 0.75 + 20 = 23.
		float x = depthOffsetX / (1f + gapDepth / 100f) * (gapDepth / 200f) + depthOffsetX * seriesIndex;
		float y = depthOffsetY / (1f + gapDepth / 100f) * (gapDepth / 200f) + depthOffsetY * seriesIndex;
		AxisTransform transform = new AxisTransform();
		// Y is negated because System.Drawing Y grows downward, so a positive depthOffsetY moves
		// the series up.
		transform.Translate(x, -y);
		return transform;
	}

	internal AxisTransform GetSeriesDepth(int gapDepth)
	{
		// One series' thickness is the per-category step shrunk by the gap; gapDepth 100 gives
		// half a step.
		float x = depthOffsetX / (1f + gapDepth / 100f);
		float y = depthOffsetY / (1f + gapDepth / 100f);
		AxisTransform transform = new AxisTransform();
		transform.Translate(x, -y);
		return transform;
	}

	protected override void LayoutSecondaryAxis()
	{
		base.LayoutSecondaryAxis();
		// Depth follows the secondary-axis layout because UpdateDepth uses the current plot width
		// or height.
		UpdateDepth();
		AddDepthMargins();
	}

	protected override void MeasureAxisLabels()
	{
		base.MeasureAxisLabels();
		// The margins added by the last pass are removed while depthOffsetX still holds the old
		// value, so the removal matches what was added before the depth is recomputed.
		RemoveDepthMargins();
		UpdateDepth();
		AddDepthMargins();
		AddVerticalDepthMargins();
	}

	protected override AxisLabel CreateXTickMarks()
	{
		AxisLabel tickMarks = base.CreateXTickMarks();
		// When the chart is viewed from below (negative X rotation), bottom X tick marks are
		// hidden.
		if (GetRotationX() < 0 && xAxis.GetPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom)
		{
			tickMarks.Hide();
		}
		if (xAxis.GetPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top)
		{
			// A top X axis is moved onto the back plane. Its transform is replaced, not combined
			// with the existing one.
			tickMarks.SetTransform(new AxisTransform());
			tickMarks.GetTransform().Multiply(DepthTransform());
		}
		return tickMarks;
	}

	protected override AxisLabel CreateYTickMarks()
	{
		AxisLabel tickMarks = base.CreateYTickMarks();
		// Whichever Y axis is on the side the depth recedes toward (right when viewed from the
		// right, otherwise left) is drawn on the back plane.
		bool onBackSide = IsRightView() ? (yAxis.GetPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right) : (yAxis.GetPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left);
		if (onBackSide)
		{
			tickMarks.SetTransform(new AxisTransform());
			tickMarks.GetTransform().Multiply(DepthTransform());
		}
		return tickMarks;
	}

	protected override void DrawAxisSegment(AxisModel axis, PointF start, PointF end, bool isVertical, bool isMajor)
	{
		ChartSeries[] ticks = isMajor ? axis.GetScale().GetMajorTicks() : axis.GetScale().GetMinorTicks();
		AxisSeries line = isMajor ? axis.GetMajorGridlines() : axis.GetMinorGridlines();
		for (int i = 0; i < ticks.Length; i++)
		{
			ChartSeries tick = ticks[i];
			// Both coordinates get the tick value, but only one is used: vertical segments take X,
			// horizontal ones take Y.
			PointF point = base.ValueToPoint(tick.GetValue(), tick.GetValue());
			PointF front = isVertical ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
			PointF frontEnd = isVertical ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
			PointF back = DepthTransform().TransformPoint(front);
			PointF backEnd = DepthTransform().TransformPoint(frontEnd);
			// A secondary axis seen from behind (Y rotation of 180 or more) runs along the back edge
			// and then comes forward; all other gridlines start at the front and run back.
			if (axis.IsSecondary() && GetRotationY() >= 180)
			{
				DrawPolyline(new PointF[3]
				{
					back,
					backEnd,
					frontEnd
				}, line, isMajor);
			}
			else
			{
				DrawPolyline(new PointF[3]
				{
					front,
					back,
					backEnd
				}, line, isMajor);
			}
		}
	}

	/// <summary>
	/// Draws tick marks and category labels along the floor edge, one step per category.
	/// </summary>
	protected override void DrawDepthAxis()
	{
		// No depth axis is drawn when the view is from below.
		if (GetRotationX() < 0)
		{
			return;
		}
		if (Axis() == null || Axis().IsDeleted())
		{
			return;
		}
		PointF start = base.ValueToPoint(xAxis.GetScale().GetMinimum(), yAxis.GetScale().GetCrossesAt());
		PointF end = base.ValueToPoint(xAxis.GetScale().GetMaximum(), yAxis.GetScale().GetCrossesAt());
		PointF leftPoint = (start.X < end.X) ? start : end;
		PointF rightPoint = (start.X > end.X) ? start : end;
		// Starts at the floor end that is nearer the side the depth recedes toward.
		PointF current = IsRightView() ? rightPoint : leftPoint;
		AxisTransform step = new AxisTransform();
		step.Translate(depthOffsetX, -depthOffsetY);
		// There are GetCategoryCount()+1 tick positions, one on each category boundary.
		for (int i = 0; i <= GetCategoryCount(); i++)
		{
			if (Axis().GetMajorTickMark() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.None)
			{
				float tickStart = current.X;
				float tickEnd = current.X;
				switch (Axis().GetMajorTickMark())
				{
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Cross:
					// Ticks are horizontal. Cross spans both sides, while Inside and Outside flip
					// direction with the view so that Inside points toward the plot.
					tickStart += yAxis.GetTickLength();
					tickEnd -= yAxis.GetTickLength();
					break;
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Inside:
					tickStart += IsRightView() ? (-yAxis.GetTickLength()) : yAxis.GetTickLength();
					break;
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Outside:
					tickStart += IsRightView() ? yAxis.GetTickLength() : (-yAxis.GetTickLength());
					break;
				}
				DrawLine(new PointF(tickStart, current.Y), new PointF(tickEnd, current.Y), yAxis.GetShapeProperties());
			}
			PointF previous = current;
			current = step.TransformPoint(current);
			if (i % GetLabelInterval() == 0)
			{
				// MaxMin reverses categories: with 5 categories, i = 0 gives index 4. On the last
				// step index is out of range (count or -1), and DrawCategoryLabel skips it.
				int index = (Axis().GetScaling().GetOrientation() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation.MaxMin) ? (series.GetCategories().Count - (i + 1)) : i;
				// Labels are placed between the boundary just left and the new one, at the
				// category's middle unless IsLabelOnTick.
				DrawCategoryLabel(index, previous, current);
			}
		}
	}

	protected override void DrawGridLines()
	{
		if (Axis() == null || Axis().IsDeleted())
		{
			return;
		}
		// With no major unit set, every category gets a gridline. The minor unit then defaults to
		// half the major unit.
		double majorUnit = double.IsNaN(Axis().GetMajorUnit()) ? 1.0 : Axis().GetMajorUnit();
		double minorUnit = double.IsNaN(Axis().GetMinorUnit()) ? (majorUnit / 2.0) : Axis().GetMinorUnit();
		// Minor gridlines are drawn before major ones.
		if (Axis().GetMinorGridlines() != null)
		{
			DrawDepthGridLines(Axis().GetMinorGridlines(), minorUnit, false);
		}
		if (Axis().GetMajorGridlines() != null)
		{
			DrawDepthGridLines(Axis().GetMajorGridlines(), majorUnit, true);
		}
		base.DrawGridLines();
	}

	private void DrawDepthGridLines(AxisSeries line, double unit, bool isMajor)
	{
		if (line == null)
		{
			return;
		}
		AxisTransform step = new AxisTransform();
		// Consecutive gridlines are unit categories apart in depth.
		step.Translate(depthOffsetX * (float)unit, -depthOffsetY * (float)unit);
		PointF horizontalStart = base.ValueToPoint(xAxis.GetScale().GetMinimum(), yAxis.GetScale().GetCrossesAt());
		PointF horizontalEnd = base.ValueToPoint(xAxis.GetScale().GetMaximum(), yAxis.GetScale().GetCrossesAt());
		PointF verticalStart = base.ValueToPoint(xAxis.GetScale().GetCrossesAt(), yAxis.GetScale().GetMinimum());
		PointF verticalEnd = base.ValueToPoint(xAxis.GetScale().GetCrossesAt(), yAxis.GetScale().GetMaximum());
		// Example: 5 categories with unit 0.5 gives 10, which is 11 positions; unit 2 gives 2,
		// which is positions at 0, 2 and 4.
		int count = (int)(GetCategoryCount() / unit);
		for (int i = 0; i <= count; i++)
		{
			// At each depth position one line is drawn along the floor and one along the crossing
			// vertical.
			DrawLine(horizontalStart, horizontalEnd, line, isMajor);
			DrawLine(verticalStart, verticalEnd, line, isMajor);
			horizontalStart = step.TransformPoint(horizontalStart);
			horizontalEnd = step.TransformPoint(horizontalEnd);
			verticalStart = step.TransformPoint(verticalStart);
			verticalEnd = step.TransformPoint(verticalEnd);
		}
	}

	protected virtual void UpdateDepth()
	{
		float length = isHorizontal ? GetPlotWidth() : GetPlotHeight();
		// Max(1, …) keeps the division defined when the series has no points.
		float categoryWidth = length / Math.Max(1, series.GetPointCount());
		float depth = ChartMath.CalculateDepth(series, categoryWidth, GetView3D().GetDepthPercent());
		SetDepth(depth);
	}

	protected void SetDepth(float depth)
	{
		// Sine of each rotation sets how far a step moves. Example: depth 40 and Y rotation 30
		// give depthOffsetX 20.
		depthOffsetX = depth * (float)Math.Sin(AngleHelper.ToRadians(GetRotationY()));
		depthOffsetY = depth * (float)Math.Sin(AngleHelper.ToRadians(GetRotationX()));
		// The vertical step is capped at three quarters of the plot height spread over the
		// categories, and both offsets are scaled by the same factor so the direction is kept.
		// Example: plot height 40 with 5 categories caps at 6, so Y 10.35 becomes 6 and X 20
		// becomes about 11.6.
		if (Math.Abs(GetMaxDepthStep()) < Math.Abs(depthOffsetY))
		{
			float scale = GetMaxDepthStep() / Math.Abs(depthOffsetY);
			depthOffsetY *= scale;
			depthOffsetX *= scale;
		}
	}

	private void AddDepthMargins()
	{
		float labelWidth = AreLabelsVisible() ? GetMaxLabelWidth() : 0f;
		// Labels are placed on the left in a left view and on the right in a right view, matching
		// the label offset sign in DrawCategoryLabel.
		if (!IsRightView())
		{
			leftMargin += labelWidth;
		}
		else
		{
			rightMargin += labelWidth;
		}
		if (depthOffsetX > 0f)
		{
			rightMargin += depthOffsetX * GetCategoryCount();
		}
		else
		{
			// depthOffsetX is not positive here, so subtracting it widens the left margin by the
			// depth extent.
			leftMargin -= depthOffsetX * GetCategoryCount();
		}
	}

	/// <summary>
	/// Exact inverse of AddDepthMargins. Both must read the same offsets and label width for the
	/// margins to return to their earlier values.
	/// </summary>
	private void RemoveDepthMargins()
	{
		float labelWidth = AreLabelsVisible() ? GetMaxLabelWidth() : 0f;
		if (!IsRightView())
		{
			leftMargin -= labelWidth;
		}
		else
		{
			rightMargin -= labelWidth;
		}
		if (depthOffsetX > 0f)
		{
			rightMargin -= depthOffsetX * GetCategoryCount();
		}
		else
		{
			leftMargin += depthOffsetX * GetCategoryCount();
		}
	}

	private void AddVerticalDepthMargins()
	{
		// The vertical depth extent goes to the top when depth rises and to the bottom otherwise.
		// Nothing here removes it again.
		if (depthOffsetY > 0f)
		{
			topMargin += depthOffsetY * GetCategoryCount();
		}
		else
		{
			bottomMargin -= depthOffsetY * GetCategoryCount();
		}
	}

	private void EnsureDepthMargins()
	{
		// Each margin grows but never shrinks: the side the depth recedes toward needs the depth
		// extent, and the other side needs the padding.
		leftMargin = Math.Max(leftMargin, GetLeftDepthMargin());
		rightMargin = Math.Max(rightMargin, GetRightDepthMargin());
		topMargin = Math.Max(topMargin, GetTopDepthMargin());
		bottomMargin = Math.Max(bottomMargin, GetBottomDepthMargin());
	}

	private ContentLayer CreateWall(PointF p1, PointF p2, PointF p3, PointF p4, AxisSeries line, SurfaceFill fill, bool filled)
	{
		ContentLayer wall = ContentLayer.CreatePolygon(new PointF[4]
		{
			p1,
			p2,
			p3,
			p4
		}, true);
		if (filled)
		{
			// Filled walls use the theme fill style and unfilled ones the line style. Every call
			// in this class passes filled.
			ChartMath.ApplyFill(wall, line, fill, (ThemeStyle)renderContext.GetTheme().GetFillStyle(), 0);
		}
		else
		{
			ChartMath.ApplyFill(wall, line, fill, (ThemeStyle)renderContext.GetTheme().GetLineStyle(), 0);
		}
		renderContext.GetContent().Add((ContentElement)wall);
		return wall;
	}

	private void DrawCategoryLabel(int index, PointF start, PointF end)
	{
		if (!AreLabelsVisible())
		{
			return;
		}
		// Out-of-range indexes are silently skipped; DrawDepthAxis relies on this on its last
		// step.
		if (index < 0 || index >= series.GetCategories().Count)
		{
			return;
		}
		TextElement label = CreateLabel((CategoryItem)series.GetCategories()[index]);
		float offset;
		if (IsRightView())
		{
			offset = Axis().GetLabelOffset();
		}
		else
		{
			RectangleF bounds = label.GetBounds();
			// In a left view the label is shifted left by its own width plus the offset, so its
			// right edge ends at the offset.
			offset = -(bounds.Width + Axis().GetLabelOffset());
		}
		PointF position = IsLabelOnTick() ? new PointF(start.X + offset, start.Y) : new PointF((start.X + end.X) / 2f + offset, (start.Y + end.Y) / 2f);
		AxisTransform transform = label.GetLayer().GetTransform();
		RectangleF labelBounds = label.GetBounds();
		// The label's top is raised by half its height so that it is vertically centred on the
		// position.
		transform.Translate(position.X, position.Y - labelBounds.Height / 2f);
		renderContext.GetContent().Add((ContentElement)label.GetLayer());
	}

	private float MeasureMaxLabelWidth()
	{
		float maxWidth = 0f;
		// Each category label is built and measured in full to find the widest one.
		foreach (CategoryItem item in series.GetCategories())
		{
			TextElement label = CreateLabel(item);
			RectangleF bounds = label.GetBounds();
			maxWidth = Math.Max(maxWidth, bounds.Width);
		}
		return maxWidth;
	}

	private TextElement CreateLabel(CategoryItem category)
	{
		TextRun text = ChartMath.CreateText(category.GetText());
		return TextElement.Create(text, Axis().GetTextProperties(), Axis().GetShapeProperties(), renderContext.GetTheme().GetFontScheme().GetMajorFont(), renderContext.GetTheme().GetFontScheme().GetMinorFont(), renderContext.GetResources(), renderContext, (ThemeStyle)renderContext.GetTheme().GetTextStyle(), false);
	}

	/// <summary>
	/// Returns the horizontal screen offset of one depth step.
	/// </summary>
	internal float XScale()
	{
		return depthOffsetX;
	}

	/// <summary>
	/// Returns the vertical screen offset of one depth step.
	/// </summary>
	internal float YScale()
	{
		return depthOffsetY;
	}

	internal AxisModel Axis()
	{
		// The depth axis is found by the series' AxIdZ attribute and may be null. Callers check
		// for that before using it.
		return plotArea.GetAxes().FindById((int)series.GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdZ));
	}

	private AxisTransform DepthTransform()
	{
		// The transform is built on first use and then kept. It moves a point by the full depth,
		// the per-step offset times the category count.
		if (AxisTransform.AreEqual(depthTransform, null))
		{
			depthTransform = new AxisTransform();
			depthTransform.Translate(depthOffsetX * GetCategoryCount(), -depthOffsetY * GetCategoryCount());
		}
		return depthTransform;
	}

	protected virtual int GetCategoryCount()
	{
		// With no depth axis, the whole depth counts as one category.
		return (Axis() != null) ? series.GetCategories().Count : 1;
	}

	protected virtual bool IsLabelOnTick()
	{
		return false;
	}

	protected virtual int GetRotationX()
	{
		return GetView3D().GetRotationX();
	}

	protected virtual int GetRotationY()
	{
		return GetView3D().GetRotationY();
	}

	protected ChartView3D GetView3D()
	{
		return plotArea.GetView3D();
	}

	private float GetMaxDepthStep()
	{
		// This cap is used by SetDepth.
		return GetPlotHeight() * 3f / 4f / GetCategoryCount();
	}

	private float GetLeftDepthMargin()
	{
		// If the depth recedes to the right, the left side needs only padding. Otherwise it needs
		// the absolute depth extent.
		if (depthOffsetX > 0f)
		{
			return GetHorizontalPadding();
		}
		return Math.Abs(depthOffsetX * GetCategoryCount());
	}

	private float GetRightDepthMargin()
	{
		if (depthOffsetX < 0f)
		{
			return GetHorizontalPadding();
		}
		return Math.Abs(depthOffsetX * GetCategoryCount());
	}

	private float GetTopDepthMargin()
	{
		if (depthOffsetY < 0f)
		{
			return GetVerticalPadding();
		}
		return Math.Abs(depthOffsetY * GetCategoryCount());
	}

	private float GetBottomDepthMargin()
	{
		if (depthOffsetY > 0f)
		{
			return GetVerticalPadding();
		}
		return Math.Abs(depthOffsetY * GetCategoryCount());
	}

	private ChartSurface GetFloor()
	{
		return plotArea.GetFloor();
	}

	private ChartSurface GetBackWall()
	{
		return plotArea.GetBackWall();
	}

	private ChartSurface GetSideWall()
	{
		return plotArea.GetSideWall();
	}

	private bool IsRightView()
	{
		// Y rotations below 180 count as a view from the right.
		return GetRotationY() < 180;
	}

	private float GetMaxLabelWidth()
	{
		// Measured only on the first call and reused afterwards, so adding and removing margins
		// uses the same width.
		if (!maxLabelWidthMeasured)
		{
			maxLabelWidth = MeasureMaxLabelWidth();
			maxLabelWidthMeasured = true;
		}
		return maxLabelWidth;
	}

	private bool AreLabelsVisible()
	{
		// Labels are hidden when viewed from below, with no depth axis, or when the axis hides
		// labels or is deleted.
		if (GetRotationX() < 0 || Axis() == null || Axis().IsLabelHidden())
		{
			return false;
		}
		return !Axis().IsDeleted();
	}

	private int GetLabelInterval()
	{
		// The interval depends on the vertical step, so the spacing between labels follows the
		// per-category height.
		return ChartMath.CalculateLabelInterval(depthOffsetY, Axis().GetTextProperties(), renderContext);
	}
}
