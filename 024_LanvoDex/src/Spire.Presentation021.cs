/*
 * Draws the depth dimension of a three-dimensional category chart over the flat plot laid out by
 * CartesianPlaneRenderer: each category step moves a point by (scaleX, -scaleY), and the full
 * depth is that step times the category count. ApplyDepth derives the step from the chart's two
 * rotation angles. The margin overrides reserve room for the depth and for the depth-axis labels.
 * Walls, floor, gridlines, ticks and labels start from front points given by the base
 * TransformPoint and are moved to the back plane by a cached depth transform. That transform and
 * the measured label width are fixed at first use, so scaleX and scaleY should be settled by the
 * margin passes before any drawing method runs.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartAxisRenderer : CartesianPlaneRenderer
{
	/// <summary>
	/// Translation by the depth of all categories; GetDepthTransform builds it on first use and
	/// never rebuilds it, so later scale changes do not reach it.
	/// </summary>
	private TransformMatrix depthTransform;

	/// <summary>
	/// Horizontal screen offset of one category step in depth; positive leans right, negative leans
	/// left. Only ApplyDepth sets it.
	/// </summary>
	private float scaleX;

	/// <summary>
	/// Vertical size of one depth step; it is applied negated, so a positive value moves points up
	/// the screen.
	/// </summary>
	private float scaleY;

	/// <summary>
	/// Widest depth-axis label, measured once; labelWidthMeasured guards this cache so the remove
	/// and add margin passes use the same value.
	/// </summary>
	private float labelWidth;

	private bool labelWidthMeasured;

	/// <summary>
	/// Makes sure the chart model's view exists, then raises each offset to at least the depth
	/// margin implied by the current scale.
	/// </summary>
	internal ChartAxisRenderer(ChartContext context, AxisDescriptor descriptor, LayoutOptions options, RectangleF bounds, bool horizontal) : base(context, descriptor, options, bounds, horizontal)
	{
		this.GetChartModel().EnsureView();
		this.ExpandMargins();
	}

	public override void LayoutLabels()
	{
		PointF floorStart;
		PointF floorEnd;
		// The four front corners of the plot at the range extremes; each is then moved to the back
		// plane by the depth transform.
		PointF minMin = base.TransformPoint(this.xAxis.GetRange().GetMinimum(), this.yAxis.GetRange().GetMinimum());
		PointF maxMin = base.TransformPoint(this.xAxis.GetRange().GetMaximum(), this.yAxis.GetRange().GetMinimum());
		PointF minMax = base.TransformPoint(this.xAxis.GetRange().GetMinimum(), this.yAxis.GetRange().GetMaximum());
		PointF maxMax = base.TransformPoint(this.xAxis.GetRange().GetMaximum(), this.yAxis.GetRange().GetMaximum());
		PointF backMinMin = this.GetDepthTransform().TransformPoint(minMin);
		PointF backMaxMin = this.GetDepthTransform().TransformPoint(maxMin);
		PointF backMinMax = this.GetDepthTransform().TransformPoint(minMax);
		PointF backMaxMax = this.GetDepthTransform().TransformPoint(maxMax);
		// The back wall joins the four back corners, and the side wall joins the minimum-x front
		// edge to its back copy. Each surface's color is shaded by a different amount (100, 50,
		// 75) after it is created.
		if (this.GetBackWall() != null)
		{
			AxisPath backWall = this.CreateSurface(backMinMin, backMaxMin, backMaxMax, backMinMax, this.GetBackWall().GetPlotSegment(), this.GetBackWall().GetScaleInfo(), true);
			backWall.SetColor(ColorShading.Shade(backWall.GetColor(), 100f));
		}
		if (this.GetSideWall() != null)
		{
			AxisPath sideWall = this.CreateSurface(minMin, minMax, backMinMax, backMinMin, this.GetSideWall().GetPlotSegment(), this.GetSideWall().GetScaleInfo(), true);
			sideWall.SetColor(ColorShading.Shade(sideWall.GetColor(), 50f));
		}
		// With horizontal categories the floor edge runs along the x range at the y cross value;
		// otherwise it runs along the y range at the x cross value.
		if (this.categoriesHorizontal)
		{
			floorStart = base.TransformPoint(this.xAxis.GetRange().GetMinimum(), this.yAxis.GetRange().GetCrossValue());
		}
		else
		{
			floorStart = base.TransformPoint(this.xAxis.GetRange().GetCrossValue(), this.yAxis.GetRange().GetMinimum());
		}
		if (this.categoriesHorizontal)
		{
			floorEnd = base.TransformPoint(this.xAxis.GetRange().GetMaximum(), this.yAxis.GetRange().GetCrossValue());
		}
		else
		{
			floorEnd = base.TransformPoint(this.xAxis.GetRange().GetCrossValue(), this.yAxis.GetRange().GetMaximum());
		}
		PointF backFloorStart = this.GetDepthTransform().TransformPoint(floorStart);
		PointF backFloorEnd = this.GetDepthTransform().TransformPoint(floorEnd);
		if (this.GetFloor() != null)
		{
			AxisPath floor = this.CreateSurface(floorStart, floorEnd, backFloorEnd, backFloorStart, this.GetFloor().GetPlotSegment(), this.GetFloor().GetScaleInfo(), true);
			floor.SetColor(ColorShading.Shade(floor.GetColor(), 75f));
		}
	}

	/// <summary>
	/// Grows the plot rectangle by the full depth on the side the depth leans. Example: leftOffset
	/// 50, scaleX -4 and 5 categories give x 30 and width plotWidth + 20. A positive scaleY lowers
	/// y by scaleY * 5, because depth moves points up.
	/// </summary>
	public override RectangleF CalculateBounds()
	{
		float x;
		float y;
		if (this.scaleX < 0f)
		{
			x = this.leftOffset + this.scaleX * this.GetCategoryCount();
		}
		else
		{
			x = this.leftOffset;
		}
		if (this.scaleY > 0f)
		{
			y = this.topOffset - this.scaleY * this.GetCategoryCount();
		}
		else
		{
			y = this.topOffset;
		}
		float width = this.GetPlotWidth() + Math.Abs(this.scaleX) * this.GetCategoryCount();
		float height = this.GetPlotHeight() + Math.Abs(this.scaleY) * this.GetCategoryCount();
		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Series seriesIndex is pushed back seriesIndex full steps, plus a lead-in that grows with
	/// gapDepth.
	/// </summary>
	internal TransformMatrix CreateSeriesTransform(int seriesIndex, int gapDepth)
	{
		// gapDepth / 100f keeps the fraction: gapDepth 150 gives a divisor of 2.5. With scaleX 10 the
		// x shift is 10 / 2.5 * 0.75 + 10 * seriesIndex, which is 3 for the first series.
		float x = this.scaleX / (1 + gapDepth / 100f) * (gapDepth / 200f) + this.scaleX * seriesIndex;
		float y = this.scaleY / (1 + gapDepth / 100f) * (gapDepth / 200f) + this.scaleY * seriesIndex;
		TransformMatrix matrix = new TransformMatrix();
		// y is negated so that a positive scaleY shifts up the screen, matching GetDepthTransform
		// and the tick step.
		matrix.Translate(x, -y);
		return matrix;
	}

	/// <summary>
	/// Gives only the gap-reduced step, with no per-series shift and no lead-in.
	/// </summary>
	internal TransformMatrix CreateSeriesTransform(int gapDepth)
	{
		// Same divisor again: gapDepth 0 yields the full scale step, 100 yields half of it.
		float x = this.scaleX / (1 + gapDepth / 100f);
		float y = this.scaleY / (1 + gapDepth / 100f);
		TransformMatrix matrix = new TransformMatrix();
		matrix.Translate(x, -y);
		return matrix;
	}

	protected override void MeasureLeftMargin()
	{
		// The base margin is measured first so UpdateScale sees the updated plot size; the depth
		// room is then added on top.
		base.MeasureLeftMargin();
		this.UpdateScale();
		this.AddDepthMarginsX();
	}

	protected override void MeasureBottomMargin()
	{
		// The X depth margins added with the old scaleX are removed before UpdateScale changes it,
		// so they are not counted twice. Example: with 4 categories, scaleX 3 had added 12 on the
		// right; if the new scale is 2, 12 is removed and 8 added.
		base.MeasureBottomMargin();
		this.RemoveDepthMarginsX();
		this.UpdateScale();
		this.AddDepthMarginsX();
		this.AddDepthMarginY();
	}

	protected override ChartShapeGroup BuildXAxisElements()
	{
		ChartShapeGroup group = base.BuildXAxisElements();
		// A negative rotation empties a bottom x-axis group. A top x-axis is moved to the back
		// plane by replacing its transform with the depth transform.
		if (this.GetRotationAngle() < 0 && this.xAxis.GetPosition() == AxisPosition.Bottom)
		{
			group.Clear();
		}
		if (this.xAxis.GetPosition() == AxisPosition.Top)
		{
			group.SetTransform(new TransformMatrix());
			group.GetTransform().Multiply(this.GetDepthTransform());
		}
		return group;
	}

	protected override ChartShapeGroup BuildYAxisElements()
	{
		ChartShapeGroup group = base.BuildYAxisElements();
		// Facing left (end angle 180 or more), a left y-axis is moved to the back plane; facing
		// right, a right y-axis is. Any transform the base set on the group is replaced.
		if (this.GetEndAngle() >= 180)
		{
			if (this.yAxis.GetPosition() == AxisPosition.Left)
			{
				group.SetTransform(new TransformMatrix());
				group.GetTransform().Multiply(this.GetDepthTransform());
			}
		}
		else if (this.yAxis.GetPosition() == AxisPosition.Right)
		{
			group.SetTransform(new TransformMatrix());
			group.GetTransform().Multiply(this.GetDepthTransform());
		}
		return group;
	}

	protected override void DrawAxisGridlines(ChartAxis axis, PointF start, PointF end, bool vertical, bool major)
	{
		CategoryLabel[] labels;
		PlotSegment format;
		if (major)
		{
			labels = axis.GetRange().GetMajorLabels();
		}
		else
		{
			labels = axis.GetRange().GetMinorLabels();
		}
		if (major)
		{
			format = axis.GetMajorGridlines();
		}
		else
		{
			format = axis.GetMinorGridlines();
		}
		for (int i = 0; i < labels.Length; i++)
		{
			CategoryLabel label = labels[i];
			// Both coordinates take the label value so one call serves either orientation; only X
			// is used for vertical lines and only Y for horizontal ones.
			PointF point = base.TransformPoint(label.GetValue(), label.GetValue());
			PointF lineStart = vertical ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
			PointF lineEnd = vertical ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
			PointF backStart = this.GetDepthTransform().TransformPoint(lineStart);
			PointF backEnd = this.GetDepthTransform().TransformPoint(lineEnd);
			// When the axis is on the back side and the view is turned to 180 degrees or more, the line
			// runs along the back plane and then forward to the front end; otherwise it runs from
			// the front start back and across the back plane.
			if (axis.IsBackSide() && this.GetEndAngle() >= 180)
			{
				this.DrawGridPolyline(new PointF[] { backStart, backEnd, lineEnd }, format, major);
			}
			else
			{
				this.DrawGridPolyline(new PointF[] { lineStart, backStart, backEnd }, format, major);
			}
		}
	}

	protected override void DrawTicks()
	{
		// No ticks or labels are drawn when the rotation angle is negative or the depth axis is
		// missing or deleted.
		if (this.GetRotationAngle() < 0)
		{
			return;
		}
		if (this.GetAxisSettings() == null || this.GetAxisSettings().IsDeleted())
		{
			return;
		}
		PointF start = base.TransformPoint(this.xAxis.GetRange().GetMinimum(), this.yAxis.GetRange().GetCrossValue());
		PointF end = base.TransformPoint(this.xAxis.GetRange().GetMaximum(), this.yAxis.GetRange().GetCrossValue());
		// Ticks start at the floor's front edge, at its right end when facing right and its left
		// end otherwise, and step back one category at a time.
		PointF left = start.X < end.X ? start : end;
		PointF right = start.X > end.X ? start : end;
		PointF origin = this.IsFacingRight() ? right : left;
		TransformMatrix step = new TransformMatrix();
		step.Translate(this.scaleX, -this.scaleY);
		PointF current = origin;
		// The loop runs count + 1 times so ticks mark both ends of every category. On the last
		// pass the label index falls out of range and DrawCategoryLabel ignores it.
		for (int i = 0; i <= this.GetCategoryCount(); i++)
		{
			if (this.GetAxisSettings().GetMajorTickMark() != TickMark.None)
			{
				float tickStart = current.X;
				float tickEnd = current.X;
				// Ticks are horizontal. Cross spans one tick length on each side; Inside and
				// Outside extend one length in a direction set by the facing side, with the other
				// end on the axis.
				switch (this.GetAxisSettings().GetMajorTickMark())
				{
				case TickMark.Cross:
					tickStart += this.yAxis.GetTickLength();
					tickEnd -= this.yAxis.GetTickLength();
					break;
				case TickMark.Inside:
					tickStart += this.IsFacingRight() ? -this.yAxis.GetTickLength() : this.yAxis.GetTickLength();
					break;
				case TickMark.Outside:
					tickStart += this.IsFacingRight() ? this.yAxis.GetTickLength() : -this.yAxis.GetTickLength();
					break;
				}
				this.DrawLine(new PointF(tickStart, current.Y), new PointF(tickEnd, current.Y), this.yAxis.GetFormat());
			}
			PointF previous = current;
			current = step.TransformPoint(current);
			// Each label covers the span between the point before and the point after this step.
			// Example with 3 categories, MaxMin orientation and interval 1: passes 0, 1, 2 and 3
			// give indexes 2, 1, 0 and -1, and the last is skipped.
			if (i % this.GetLabelInterval() == 0)
			{
				int index;
				if (this.GetAxisSettings().GetScaling().GetOrientation() == Orientation.MaxMin)
				{
					index = this.plotGroup.GetItems().Count - (i + 1);
				}
				else
				{
					index = i;
				}
				this.DrawCategoryLabel(index, previous, current);
			}
		}
	}

	protected override void PositionLabels()
	{
		if (this.GetAxisSettings() == null || this.GetAxisSettings().IsDeleted())
		{
			return;
		}
		// A NaN major unit means one category, and a NaN minor unit means half the major unit.
		// Minor lines are issued before major ones.
		double majorUnit = double.IsNaN(this.GetAxisSettings().GetMajorUnit()) ? 1d : this.GetAxisSettings().GetMajorUnit();
		double minorUnit = double.IsNaN(this.GetAxisSettings().GetMinorUnit()) ? majorUnit / 2d : this.GetAxisSettings().GetMinorUnit();
		if (this.GetAxisSettings().GetMinorGridlines() != null)
		{
			this.DrawDepthGridlines(this.GetAxisSettings().GetMinorGridlines(), minorUnit, false);
		}
		if (this.GetAxisSettings().GetMajorGridlines() != null)
		{
			this.DrawDepthGridlines(this.GetAxisSettings().GetMajorGridlines(), majorUnit, true);
		}
		base.PositionLabels();
	}

	private void DrawDepthGridlines(PlotSegment format, double unit, bool major)
	{
		if (format == null)
		{
			return;
		}
		TransformMatrix step = new TransformMatrix();
		// Each step moves both lines back by unit categories. Example: 5 categories and unit 2
		// give steps 2, so lines at depth 0, 2 and 4; unit 1 gives 6 lines from front to back.
		step.Translate(this.scaleX * (float)unit, -this.scaleY * (float)unit);
		PointF xStart = base.TransformPoint(this.xAxis.GetRange().GetMinimum(), this.yAxis.GetRange().GetCrossValue());
		PointF xEnd = base.TransformPoint(this.xAxis.GetRange().GetMaximum(), this.yAxis.GetRange().GetCrossValue());
		PointF yStart = base.TransformPoint(this.xAxis.GetRange().GetCrossValue(), this.yAxis.GetRange().GetMinimum());
		PointF yEnd = base.TransformPoint(this.xAxis.GetRange().GetCrossValue(), this.yAxis.GetRange().GetMaximum());
		int steps = (int)(this.GetCategoryCount() / unit);
		for (int i = 0; i <= steps; i++)
		{
			// At each depth it draws the line along the floor (x range at the y cross value) and
			// the line up the wall (y range at the x cross value).
			this.DrawGridLine(xStart, xEnd, format, major);
			this.DrawGridLine(yStart, yEnd, format, major);
			xStart = step.TransformPoint(xStart);
			xEnd = step.TransformPoint(xEnd);
			yStart = step.TransformPoint(yStart);
			yEnd = step.TransformPoint(yEnd);
		}
	}

	protected virtual void UpdateScale()
	{
		float length;
		// Length is taken along the category axis: plot height when categories are vertical, plot
		// width otherwise.
		if (!this.categoriesHorizontal)
		{
			length = this.GetPlotHeight();
		}
		else
		{
			length = this.GetPlotWidth();
		}
		// A zero point count is treated as one so the point length stays finite.
		float pointLength = length / Math.Max(1, this.plotGroup.GetPointCount());
		float depth = AxisMath.ComputeDepth(this.plotGroup, pointLength, this.GetChartModel().GetDepthPercent());
		this.ApplyDepth(depth);
	}

	protected void ApplyDepth(float depth)
	{
		// The sines of the two angles split the depth into screen components. An end angle above
		// 180 gives a negative scaleX, so depth leans left, matching IsFacingRight.
		this.scaleX = depth * (float)Math.Sin(AngleConverter.ToRadians(this.GetEndAngle()));
		this.scaleY = depth * (float)Math.Sin(AngleConverter.ToRadians(this.GetRotationAngle()));
		// When the vertical step exceeds GetMaxDepthStep, both components are scaled by the same
		// factor, which keeps their ratio. Example: plot height 200 and 5 categories allow 30, so
		// scaleY 40 and scaleX 20 become 30 and 15.
		if (Math.Abs(this.GetMaxDepthStep()) < Math.Abs(this.scaleY))
		{
			float factor = this.GetMaxDepthStep() / Math.Abs(this.scaleY);
			this.scaleY *= factor;
			this.scaleX *= factor;
		}
	}

	private void AddDepthMarginsX()
	{
		// Label room goes on the side the labels face. The depth goes right for a positive scaleX
		// and left otherwise, where subtracting a negative value adds. Example: scaleX -3 with 4
		// categories adds 12 to leftOffset.
		float labelMargin = this.AreDepthLabelsVisible() ? this.GetLabelWidth() : 0f;
		if (this.IsFacingRight())
		{
			this.rightOffset += labelMargin;
		}
		else
		{
			this.leftOffset += labelMargin;
		}
		if (this.scaleX > 0f)
		{
			this.rightOffset += this.scaleX * this.GetCategoryCount();
			return;
		}
		this.leftOffset -= this.scaleX * this.GetCategoryCount();
	}

	private void RemoveDepthMarginsX()
	{
		// Exact inverse of AddDepthMarginsX for the same scaleX and cached label width.
		float labelMargin = this.AreDepthLabelsVisible() ? this.GetLabelWidth() : 0f;
		if (this.IsFacingRight())
		{
			this.rightOffset -= labelMargin;
		}
		else
		{
			this.leftOffset -= labelMargin;
		}
		if (this.scaleX > 0f)
		{
			this.rightOffset -= this.scaleX * this.GetCategoryCount();
			return;
		}
		this.leftOffset += this.scaleX * this.GetCategoryCount();
	}

	private void AddDepthMarginY()
	{
		// A positive scaleY lifts depth upward, so the room goes on top; otherwise the bottom
		// gains |scaleY| times the count.
		if (this.scaleY > 0f)
		{
			this.topOffset += this.scaleY * this.GetCategoryCount();
			return;
		}
		this.bottomOffset -= this.scaleY * this.GetCategoryCount();
	}

	private void ExpandMargins()
	{
		// Each side keeps the larger of its current offset and its depth margin; a side facing
		// away from the depth gets the label area instead.
		this.leftOffset = Math.Max(this.leftOffset, this.GetLeftDepthMargin());
		this.rightOffset = Math.Max(this.rightOffset, this.GetRightDepthMargin());
		this.topOffset = Math.Max(this.topOffset, this.GetTopDepthMargin());
		this.bottomOffset = Math.Max(this.bottomOffset, this.GetBottomDepthMargin());
	}

	private AxisPath CreateSurface(PointF point1, PointF point2, PointF point3, PointF point4, PlotSegment segment, ScaleInfo scale, bool filled)
	{
		// Every caller here passes filled true, so the fill style is applied. The method returns
		// the same path object it adds to the canvas, and callers then recolor it.
		AxisPath path = AxisPath.FromPoints(new PointF[]
		{
			point1,
			point2,
			point3,
			point4
		}, true);
		if (!filled)
		{
			AxisMath.ApplyFormat(path, segment, scale, (ChartStyle)this.context.GetTheme().GetLineStyle(), 0);
		}
		else
		{
			AxisMath.ApplyFormat(path, segment, scale, (ChartStyle)this.context.GetTheme().GetFillStyle(), 0);
		}
		this.context.GetCanvas().AddLayer((ChartLayer)path);
		return path;
	}

	private void DrawCategoryLabel(int index, PointF start, PointF end)
	{
		// Skipped when depth labels are hidden or the index lies outside the item list, which
		// covers the extra tick pass and reversed indexes below zero.
		if (!this.AreDepthLabelsVisible())
		{
			return;
		}
		if (index < 0 || index >= this.plotGroup.GetItems().Count)
		{
			return;
		}
		TextShape label = this.CreateLabelShape((ChartSeriesItem)this.plotGroup.GetItems()[index]);
		float offset;
		// Facing right, the label starts one label offset to the right of its anchor. Facing left,
		// it moves left by its own width plus that offset, so its right edge ends one offset away.
		if (this.IsFacingRight())
		{
			offset = this.GetAxisSettings().GetLabelOffset();
		}
		else
		{
			RectangleF bounds = label.GetBounds();
			offset = -(bounds.Width + this.GetAxisSettings().GetLabelOffset());
		}
		PointF position;
		// By default the anchor is the midpoint of the category span; subclasses that enable the
		// offset anchor at the span's start. Half the label height is then subtracted to center
		// the label vertically.
		if (this.IsLabelOffsetEnabled())
		{
			position = new PointF(start.X + offset, start.Y);
		}
		else
		{
			position = new PointF((start.X + end.X) / 2f + offset, (start.Y + end.Y) / 2f);
		}
		TransformMatrix transform = label.GetShape().GetTransform();
		RectangleF labelBounds = label.GetBounds();
		transform.Translate(position.X, position.Y - labelBounds.Height / 2f);
		this.context.GetCanvas().AddLayer((ChartLayer)label.GetShape());
	}

	private float MeasureMaxLabelWidth()
	{
		float maxWidth = 0f;
		// Builds a label shape for each item only to read its width; returns 0 when there are no
		// items.
		foreach (ChartSeriesItem item in this.plotGroup.GetItems())
		{
			TextShape label = this.CreateLabelShape(item);
			RectangleF bounds = label.GetBounds();
			maxWidth = Math.Max(maxWidth, bounds.Width);
		}
		return maxWidth;
	}

	private TextShape CreateLabelShape(ChartSeriesItem item)
	{
		// The font descriptor comes from the item's caption; the axis text properties and format,
		// plus the theme's fonts and text style, complete the shape.
		FontDescriptor font = AxisMath.CreateFontDescriptor(item.GetCaption());
		return TextShape.Create(font, this.GetAxisSettings().GetTextProperties(), this.GetAxisSettings().GetFormat(), this.context.GetTheme().GetFontScheme().GetMinorFont(), this.context.GetTheme().GetFontScheme().GetMajorFont(), this.context.GetGraphics(), this.context, (ChartStyle)this.context.GetTheme().GetTextStyle(), false);
	}

	internal float ScaleX()
	{
		return this.scaleX;
	}

	internal float ScaleY()
	{
		return this.scaleY;
	}

	internal ChartAxis GetAxisSettings()
	{
		// The depth axis is the one whose id matches the plot group's AxIdZ attribute. It is
		// looked up again on every call, and several callers check the result for null.
		return this.chartSpace.GetAxes().FindById((int)this.plotGroup.GetAttributes().GetValue(DmlChartAttrs.AxIdZ));
	}

	private TransformMatrix GetDepthTransform()
	{
		// Built from the scale in effect at the first call and translating by the depth of all
		// categories; for example, scaleX 3, scaleY 2 and 4 categories give (12, -8).
		if (this.depthTransform == null)
		{
			this.depthTransform = new TransformMatrix();
			this.depthTransform.Translate(this.scaleX * this.GetCategoryCount(), -this.scaleY * this.GetCategoryCount());
		}
		return this.depthTransform;
	}

	protected virtual int GetCategoryCount()
	{
		// Falls back to 1 when there is no depth axis; with an axis but no items it returns 0.
		if (this.GetAxisSettings() != null)
		{
			return this.plotGroup.GetItems().Count;
		}
		return 1;
	}

	protected virtual bool IsLabelOffsetEnabled()
	{
		return false;
	}

	protected virtual int GetRotationAngle()
	{
		return this.GetChartModel().GetRotationX();
	}

	protected virtual int GetEndAngle()
	{
		return this.GetChartModel().GetRotationY();
	}

	protected ChartModel GetChartModel()
	{
		return this.chartSpace.GetModel();
	}

	private float GetMaxDepthStep()
	{
		// Caps one vertical step so that all steps together take at most three quarters of the
		// plot height. With a positive height and zero categories the float division gives
		// infinity, so ApplyDepth never clamps.
		return this.GetPlotHeight() * 3f / 4f / this.GetCategoryCount();
	}

	private float GetLeftDepthMargin()
	{
		// The side the depth leans toward gets the full depth; the other side gets the label area
		// width. The negated test also sends a zero scaleX here, which gives 0.
		if (!(this.scaleX > 0f))
		{
			return Math.Abs(this.scaleX * this.GetCategoryCount());
		}
		return this.GetLabelAreaWidth();
	}

	private float GetRightDepthMargin()
	{
		if (!(this.scaleX < 0f))
		{
			return Math.Abs(this.scaleX * this.GetCategoryCount());
		}
		return this.GetLabelAreaWidth();
	}

	private float GetTopDepthMargin()
	{
		// The top takes the depth unless scaleY is negative, mirroring the left and right pair.
		if (!(this.scaleY < 0f))
		{
			return Math.Abs(this.scaleY * this.GetCategoryCount());
		}
		return this.GetLabelAreaHeight();
	}

	private float GetBottomDepthMargin()
	{
		if (!(this.scaleY > 0f))
		{
			return Math.Abs(this.scaleY * this.GetCategoryCount());
		}
		return this.GetLabelAreaHeight();
	}

	private ChartSurface GetFloor()
	{
		return this.chartSpace.GetFloor();
	}

	private ChartSurface GetBackWall()
	{
		return this.chartSpace.GetBackWall();
	}

	private ChartSurface GetSideWall()
	{
		return this.chartSpace.GetSideWall();
	}

	private bool IsFacingRight()
	{
		// Below 180 the sine of the end angle is positive, so the depth leans right and the labels
		// go on the right.
		return this.GetEndAngle() < 180;
	}

	private float GetLabelWidth()
	{
		if (!this.labelWidthMeasured)
		{
			this.labelWidth = this.MeasureMaxLabelWidth();
			this.labelWidthMeasured = true;
		}
		return this.labelWidth;
	}

	private bool AreDepthLabelsVisible()
	{
		if (this.GetRotationAngle() < 0)
		{
			return false;
		}
		if (this.GetAxisSettings() == null)
		{
			return false;
		}
		if (this.GetAxisSettings().AreTickLabelsHidden())
		{
			return false;
		}
		return !this.GetAxisSettings().IsDeleted();
	}

	private int GetLabelInterval()
	{
		// AddDepthMarginsX and AddDepthMarginY: no. The interval comes from AxisMath using the
		// vertical step and the axis text; DrawTicks labels only the passes whose index divides
		// evenly by it.
		return AxisMath.ComputeLabelInterval(this.scaleY, this.GetAxisSettings().GetTextProperties(), this.context);
	}
}
