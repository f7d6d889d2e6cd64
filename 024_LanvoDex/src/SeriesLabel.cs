/*
 * Draws the depth of a three-dimensional cartesian chart: the back wall, side wall and floor, the
 * depth axis with its ticks and per-series labels, and gridlines stepped back through the depth.
 * The class turns a depth size and the X and Y rotations into horizontal and vertical offsets,
 * depthX and depthY, for one series slice. The full front-to-back shift is that slice offset times
 * the series count, applied through GetDepthTransform. Layout overrides reserve and re-reserve
 * margin space for that shift and for depth labels before drawing uses the transform.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class SeriesLabel : CartesianPlaneRenderer
{
	/// <summary>
	/// After the base layout, options get their defaults and every margin is raised to at least the
	/// room the depth offsets need on that side.
	/// </summary>
	internal SeriesLabel(ChartContext context, ChartLayoutInfo layout, LabelPosition position, RectangleF bounds, bool horizontal) : base(context, layout, position, bounds, horizontal)
	{
		this.GetOptions().EnsureDefaults();
		this.EnsureMinimumMargins();
	}

	/// <summary>
	/// Each wall is a quadrilateral whose far edge is its near edge moved by the full depth
	/// transform, so back and front always stay parallel.
	/// </summary>
	public override void DrawWalls()
	{
		PointF bottomLeft = this.ScalePoint(this.xAxis.GetScale().GetMinimum(), this.yAxis.GetScale().GetMinimum());
		PointF bottomRight = this.ScalePoint(this.xAxis.GetScale().GetMaximum(), this.yAxis.GetScale().GetMinimum());
		PointF topLeft = this.ScalePoint(this.xAxis.GetScale().GetMinimum(), this.yAxis.GetScale().GetMaximum());
		PointF topRight = this.ScalePoint(this.xAxis.GetScale().GetMaximum(), this.yAxis.GetScale().GetMaximum());
		// These four points form the back wall: the plot rectangle's corners shifted by depthX and
		// depthY times the series count.
		PointF backBottomLeft = this.GetDepthTransform().TransformPoint(bottomLeft);
		PointF backBottomRight = this.GetDepthTransform().TransformPoint(bottomRight);
		PointF backTopLeft = this.GetDepthTransform().TransformPoint(topLeft);
		PointF backTopRight = this.GetDepthTransform().TransformPoint(topRight);
		if (this.GetBackWall() != null)
		{
			ChartShape backWall = this.AddWall(backBottomLeft, backBottomRight, backTopRight, backTopLeft, this.GetBackWall().GetFormat(), this.GetBackWall().GetStyle(), true);
			// Each plane passes a different amount to the shade helper (100, 50, 75), so back
			// wall, side wall and floor get different shades even when their formats share one
			// fill.
			backWall.SetFillColor(ShadeHelper.Shade(backWall.GetFillColor(), 100f));
		}
		if (this.GetSideWall() != null)
		{
			ChartShape sideWall = this.AddWall(bottomLeft, topLeft, backTopLeft, backBottomLeft, this.GetSideWall().GetFormat(), this.GetSideWall().GetStyle(), true);
			sideWall.SetFillColor(ShadeHelper.Shade(sideWall.GetFillColor(), 50f));
		}
		// The floor lies along the line where the value axis crosses, so it need not sit at the
		// plot's lower edge; for a horizontal chart it runs left to right at the Y crossing,
		// otherwise bottom to top at the X crossing.
		PointF floorStart = this.isHorizontal
			? this.ScalePoint(this.xAxis.GetScale().GetMinimum(), this.yAxis.GetScale().GetCrossesAt())
			: this.ScalePoint(this.xAxis.GetScale().GetCrossesAt(), this.yAxis.GetScale().GetMinimum());
		PointF floorEnd = this.isHorizontal
			? this.ScalePoint(this.xAxis.GetScale().GetMaximum(), this.yAxis.GetScale().GetCrossesAt())
			: this.ScalePoint(this.xAxis.GetScale().GetCrossesAt(), this.yAxis.GetScale().GetMaximum());
		PointF backFloorStart = this.GetDepthTransform().TransformPoint(floorStart);
		PointF backFloorEnd = this.GetDepthTransform().TransformPoint(floorEnd);
		if (this.GetFloor() != null)
		{
			ChartShape floor = this.AddWall(floorStart, floorEnd, backFloorEnd, backFloorStart, this.GetFloor().GetFormat(), this.GetFloor().GetStyle(), true);
			floor.SetFillColor(ShadeHelper.Shade(floor.GetFillColor(), 75f));
		}
	}

	/// <summary>
	/// Widens the plot rectangle by the whole depth shift and moves its origin toward the shift.
	/// For example, leftMargin 50, depthX -10 and 3 series give x = 20 and width = plot width + 30.
	/// </summary>
	public override RectangleF GetBounds()
	{
		float x = (this.depthX < 0f) ? this.leftMargin + this.depthX * this.GetSeriesCount() : this.leftMargin;
		float y = (this.depthY > 0f) ? this.topMargin - this.depthY * this.GetSeriesCount() : this.topMargin;
		float width = this.GetPlotWidth() + Math.Abs(this.depthX) * this.GetSeriesCount();
		float height = this.GetPlotHeight() + Math.Abs(this.depthY) * this.GetSeriesCount();
		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Gives series index its place in the depth: index whole slices plus a gap-based inset. With
	/// gapDepth 0 the inset is zero, so series 2 sits at exactly 2 * depthX; y is negated because
	/// upward is negative y in drawing coordinates.
	/// </summary>
	internal IPaintStyle GetSeriesOffset(int index, int gapDepth)
	{
		// gapDepth / 100f keeps the fraction: gapDepth 150 gives depthX / 2.5 * 0.75.
		float offsetX = this.depthX / (1 + gapDepth / 100f) * (gapDepth / 200f) + this.depthX * index;
		float offsetY = this.depthY / (1 + gapDepth / 100f) * (gapDepth / 200f) + this.depthY * index;
		IPaintStyle transform = new IPaintStyle();
		transform.Translate(offsetX, -offsetY);
		return transform;
	}

	/// <summary>
	/// One slice's depth reduced by the gap share, negated in y like GetSeriesOffset.
	/// </summary>
	internal IPaintStyle GetDepthOffset(int gapDepth)
	{
		// Same divisor again: gapDepth 0 leaves the full depthX and depthY, and 100 halves them.
		float offsetX = this.depthX / (1 + gapDepth / 100f);
		float offsetY = this.depthY / (1 + gapDepth / 100f);
		IPaintStyle transform = new IPaintStyle();
		transform.Translate(offsetX, -offsetY);
		return transform;
	}

	/// <summary>
	/// Depth depends on the plot size the base call has just set, and the margins then depend on
	/// that depth, so this order must hold.
	/// </summary>
	protected override void ComputeAxisBounds()
	{
		base.ComputeAxisBounds();
		this.ComputeDepth();
		this.ApplyDepthMargins();
	}

	/// <summary>
	/// The title spacing can change the plot size, so the old depth margins are taken off with the
	/// old depthX before depth is recomputed; reversing the first two steps would subtract the new
	/// depth instead of the one that was added.
	/// </summary>
	protected override void ComputeTitleSpacing()
	{
		base.ComputeTitleSpacing();
		this.RemoveDepthMargins();
		this.ComputeDepth();
		this.ApplyDepthMargins();
		this.ApplyVerticalDepthMargin();
	}

	protected override AxisTickSet BuildAxisTicks()
	{
		AxisTickSet ticks = base.BuildAxisTicks();
		// When the view looks from below, the bottom category ticks are hidden.
		if (this.GetRotationX() < 0 && this.xAxis.GetPosition() == AxisPosition.Bottom)
		{
			ticks.Hide();
		}
		// A top category axis belongs to the back plane, so its ticks get a fresh transform
		// holding only the depth shift.
		if (this.xAxis.GetPosition() == AxisPosition.Top)
		{
			ticks.SetTransform(new IPaintStyle());
			ticks.GetTransform().Multiply(this.GetDepthTransform());
		}
		return ticks;
	}

	protected override AxisTickSet BuildOppositeAxisTicks()
	{
		AxisTickSet ticks = base.BuildOppositeAxisTicks();
		// The value axis on the side facing away from the viewer is moved to the back plane: left
		// when rotated 180 degrees or more, right when under 180.
		bool moveToBack = (this.GetRotationY() >= 180 && this.yAxis.GetPosition() == AxisPosition.Left)
			|| (this.GetRotationY() < 180 && this.yAxis.GetPosition() == AxisPosition.Right);
		if (moveToBack)
		{
			ticks.SetTransform(new IPaintStyle());
			ticks.GetTransform().Multiply(this.GetDepthTransform());
		}
		return ticks;
	}

	/// <summary>
	/// Each gridline is drawn as a bent line: along the front plane edge and then back through the
	/// depth, or the mirror path when the view is turned round.
	/// </summary>
	protected override void DrawSegment(AxisModel axis, PointF start, PointF end, bool vertical, bool major)
	{
		ChartSegment[] values = major ? axis.GetScale().GetMajorValues() : axis.GetScale().GetMinorValues();
		RenderContext lineFormat = major ? axis.GetMajorGridlines() : axis.GetMinorGridlines();
		foreach (ChartSegment value in values)
		{
			PointF point = this.ScalePoint(value.GetValue(), value.GetValue());
			PointF lineStart = vertical ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
			PointF lineEnd = vertical ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
			PointF backStart = this.GetDepthTransform().TransformPoint(lineStart);
			PointF backEnd = this.GetDepthTransform().TransformPoint(lineEnd);
			// On a value axis rotated to 180 degrees or more the gridline runs along the back wall and
			// then forward on the other side, so the polyline is reversed.
			if (axis.IsValueAxis() && this.GetRotationY() >= 180)
			{
				this.DrawPolyline(new PointF[] { backStart, backEnd, lineEnd }, lineFormat, major);
			}
			else
			{
				this.DrawPolyline(new PointF[] { lineStart, backStart, backEnd }, lineFormat, major);
			}
		}
	}

	protected override void DrawDepthAxis()
	{
		// No depth axis is drawn when the view looks from below, matching HasDepthLabels.
		if (this.GetRotationX() < 0)
		{
			return;
		}
		if (this.GetDepthAxis() == null || this.GetDepthAxis().IsDeleted())
		{
			return;
		}
		PointF axisStart = this.ScalePoint(this.xAxis.GetScale().GetMinimum(), this.yAxis.GetScale().GetCrossesAt());
		PointF axisEnd = this.ScalePoint(this.xAxis.GetScale().GetMaximum(), this.yAxis.GetScale().GetCrossesAt());
		// The axis is drawn on the right end of the crossing line for a front view and on the left
		// end otherwise, whichever way the X scale runs.
		PointF leftPoint = (axisStart.X < axisEnd.X) ? axisStart : axisEnd;
		PointF rightPoint = (axisStart.X > axisEnd.X) ? axisStart : axisEnd;
		PointF point = this.IsFrontView() ? rightPoint : leftPoint;
		IPaintStyle step = new IPaintStyle();
		step.Translate(this.depthX, -this.depthY);
		// Runs seriesCount + 1 times, one tick at each boundary between slices; each pass steps
		// the point back one slice.
		for (int i = 0; i <= this.GetSeriesCount(); i++)
		{
			if (this.GetDepthAxis().GetMajorTickMark() != TickMark.None)
			{
				float tickStart = point.X;
				float tickEnd = point.X;
				TickMark tickMark = this.GetDepthAxis().GetMajorTickMark();
				// Ticks are horizontal strokes at the current point; Cross reaches both ways,
				// while the side for Inside and Outside flips with the view direction.
				switch (tickMark)
				{
				case TickMark.Cross:
					tickStart += this.yAxis.GetTickLength();
					tickEnd -= this.yAxis.GetTickLength();
					break;
				case TickMark.Inside:
					tickStart += this.IsFrontView() ? -this.yAxis.GetTickLength() : this.yAxis.GetTickLength();
					break;
				case TickMark.Outside:
					tickStart += this.IsFrontView() ? this.yAxis.GetTickLength() : -this.yAxis.GetTickLength();
					break;
				}
				this.DrawLine(new PointF(tickStart, point.Y), new PointF(tickEnd, point.Y), this.yAxis.GetShapeFormat());
			}
			PointF previous = point;
			point = step.TransformPoint(point);
			// Labels sit on every GetLabelInterval-th slice. With MaxMin orientation and 4 items,
			// i = 0 names item 3; the final pass gives index 4 or -1, which DrawLabel skips.
			if (i % this.GetLabelInterval() == 0)
			{
				int index = (this.GetDepthAxis().GetScaling().GetOrientation() == AxisOrientation.MaxMin)
					? this.plot.GetItems().Count - (i + 1)
					: i;
				this.DrawLabel(index, previous, point);
			}
		}
	}

	protected override void DrawGridlines()
	{
		if (this.GetDepthAxis() == null || this.GetDepthAxis().IsDeleted())
		{
			return;
		}
		// A missing major unit means one gridline per slice, and a missing minor unit means half
		// the major unit.
		double majorUnit = double.IsNaN(this.GetDepthAxis().GetMajorUnit()) ? 1.0 : this.GetDepthAxis().GetMajorUnit();
		double minorUnit = double.IsNaN(this.GetDepthAxis().GetMinorUnit()) ? majorUnit / 2.0 : this.GetDepthAxis().GetMinorUnit();
		if (this.GetDepthAxis().GetMinorGridlines() != null)
		{
			this.DrawDepthGridlines(this.GetDepthAxis().GetMinorGridlines(), minorUnit, false);
		}
		if (this.GetDepthAxis().GetMajorGridlines() != null)
		{
			this.DrawDepthGridlines(this.GetDepthAxis().GetMajorGridlines(), majorUnit, true);
		}
		// Depth gridlines come first, so the base gridlines are drawn over them.
		base.DrawGridlines();
	}

	private void DrawDepthGridlines(RenderContext lineFormat, double unit, bool major)
	{
		if (lineFormat == null)
		{
			return;
		}
		IPaintStyle step = new IPaintStyle();
		step.Translate(this.depthX * (float)unit, -this.depthY * (float)unit);
		PointF horizontalStart = this.ScalePoint(this.xAxis.GetScale().GetMinimum(), this.yAxis.GetScale().GetCrossesAt());
		PointF horizontalEnd = this.ScalePoint(this.xAxis.GetScale().GetMaximum(), this.yAxis.GetScale().GetCrossesAt());
		PointF verticalStart = this.ScalePoint(this.xAxis.GetScale().GetCrossesAt(), this.yAxis.GetScale().GetMinimum());
		PointF verticalEnd = this.ScalePoint(this.xAxis.GetScale().GetCrossesAt(), this.yAxis.GetScale().GetMaximum());
		// One line per unit of depth plus the front one: 3 series and unit 0.5 give count 6 and
		// seven lines in each direction.
		int count = (int)(this.GetSeriesCount() / unit);
		for (int i = 0; i <= count; i++)
		{
			this.DrawGridline(horizontalStart, horizontalEnd, lineFormat, major);
			this.DrawGridline(verticalStart, verticalEnd, lineFormat, major);
			horizontalStart = step.TransformPoint(horizontalStart);
			horizontalEnd = step.TransformPoint(horizontalEnd);
			verticalStart = step.TransformPoint(verticalStart);
			verticalEnd = step.TransformPoint(verticalEnd);
		}
	}

	/// <summary>
	/// The slice depth scales with one category's width along the category direction and the
	/// configured depth percentage.
	/// </summary>
	protected virtual void ComputeDepth()
	{
		float size = this.isHorizontal ? this.GetPlotWidth() : this.GetPlotHeight();
		// A plot with no points is treated as one point so the point size stays finite.
		float pointSize = size / Math.Max(1, this.plot.GetPointCount());
		float depth = ChartMath.ComputeDepth(this.plot, pointSize, this.GetOptions().GetDepthPercent());
		this.SetDepth(depth);
	}

	/// <summary>
	/// Rotation splits the depth into x and y parts by the sine of each angle: depth 40 with
	/// rotation Y 30 gives depthX 20.
	/// </summary>
	protected void SetDepth(float depth)
	{
		this.depthX = depth * (float)Math.Sin(ColorMath.DegreesToRadians(this.GetRotationY()));
		this.depthY = depth * (float)Math.Sin(ColorMath.DegreesToRadians(this.GetRotationX()));
		// Caps the total vertical shift at three quarters of the plot height, scaling both parts
		// so the slant's direction holds. For example, height 200 and 4 series cap depthY at 37.5;
		// a depthY of 50 is scaled by 0.75.
		if (Math.Abs(this.GetMaxDepth()) < Math.Abs(this.depthY))
		{
			float scale = this.GetMaxDepth() / Math.Abs(this.depthY);
			this.depthY *= scale;
			this.depthX *= scale;
		}
	}

	/// <summary>
	/// Depth labels take space on the right in a front view and on the left otherwise; the whole
	/// horizontal shift goes to the side depthX points to.
	/// </summary>
	private void ApplyDepthMargins()
	{
		float labelWidth = this.HasDepthLabels() ? this.GetMaxLabelWidth() : 0f;
		if (this.IsFrontView())
		{
			this.rightMargin += labelWidth;
		}
		else
		{
			this.leftMargin += labelWidth;
		}
		if (this.depthX > 0f)
		{
			this.rightMargin += this.depthX * this.GetSeriesCount();
		}
		else
		{
			this.leftMargin -= this.depthX * this.GetSeriesCount();
		}
	}

	/// <summary>
	/// Exact inverse of ApplyDepthMargins; it must run with the same depthX, series count and label
	/// width, or the margins drift.
	/// </summary>
	private void RemoveDepthMargins()
	{
		float labelWidth = this.HasDepthLabels() ? this.GetMaxLabelWidth() : 0f;
		if (this.IsFrontView())
		{
			this.rightMargin -= labelWidth;
		}
		else
		{
			this.leftMargin -= labelWidth;
		}
		if (this.depthX > 0f)
		{
			this.rightMargin -= this.depthX * this.GetSeriesCount();
		}
		else
		{
			this.leftMargin += this.depthX * this.GetSeriesCount();
		}
	}

	/// <summary>
	/// Only the vertical shift is added here, to the top when depthY is positive and to the bottom
	/// when it is zero or negative.
	/// </summary>
	private void ApplyVerticalDepthMargin()
	{
		if (this.depthY > 0f)
		{
			this.topMargin += this.depthY * this.GetSeriesCount();
			return;
		}
		this.bottomMargin -= this.depthY * this.GetSeriesCount();
	}

	private void EnsureMinimumMargins()
	{
		this.leftMargin = Math.Max(this.leftMargin, this.GetLeftDepthMargin());
		this.rightMargin = Math.Max(this.rightMargin, this.GetRightDepthMargin());
		this.topMargin = Math.Max(this.topMargin, this.GetTopDepthMargin());
		this.bottomMargin = Math.Max(this.bottomMargin, this.GetBottomDepthMargin());
	}

	/// <summary>
	/// The polygon is added to the renderer's shape list as it is built, so the calling order sets
	/// the drawing order.
	/// </summary>
	private ChartShape AddWall(PointF point1, PointF point2, PointF point3, PointF point4, RenderContext format, StyleSettings style, bool filled)
	{
		ChartShape wall = ChartShape.CreatePolygon(new PointF[] { point1, point2, point3, point4 }, true);
		if (filled)
		{
			ChartMath.ApplyFill(wall, format, style, this.renderer.GetTheme().GetFillStyle(), 0);
		}
		else
		{
			ChartMath.ApplyFill(wall, format, style, this.renderer.GetTheme().GetLineStyle(), 0);
		}
		this.renderer.GetShapes().Add(wall);
		return wall;
	}

	private void DrawLabel(int index, PointF start, PointF end)
	{
		if (!this.HasDepthLabels())
		{
			return;
		}
		// Rejects the out-of-range index produced by the axis loop's last pass.
		if (index < 0 || index >= this.plot.GetItems().Count)
		{
			return;
		}
		TextLabel label = this.CreateLabel((ChartItem)this.plot.GetItems()[index]);
		float offset;
		if (this.IsFrontView())
		{
			offset = this.GetDepthAxis().GetLabelOffset();
		}
		else
		{
			// In a back view the label is put left of the axis, so its own width plus the offset
			// is subtracted.
			RectangleF labelBounds = label.GetBounds();
			offset = -(labelBounds.Width + this.GetDepthAxis().GetLabelOffset());
		}
		// Labels are centred on a slice by default, or set on the tick when PlaceLabelsOnTicks is
		// overridden.
		PointF location = this.PlaceLabelsOnTicks()
			? new PointF(start.X + offset, start.Y)
			: new PointF((start.X + end.X) / 2f + offset, (start.Y + end.Y) / 2f);
		IPaintStyle transform = label.GetShape().GetTransform();
		RectangleF bounds = label.GetBounds();
		// Subtracting half the height centres the label vertically on the point.
		transform.Translate(location.X, location.Y - bounds.Height / 2f);
		this.renderer.GetShapes().Add(label.GetShape());
	}

	/// <summary>
	/// Builds a label for every item only to measure it; an empty plot gives zero.
	/// </summary>
	private float MeasureMaxLabelWidth()
	{
		float maxWidth = 0f;
		foreach (ChartItem item in this.plot.GetItems())
		{
			TextLabel label = this.CreateLabel(item);
			maxWidth = Math.Max(maxWidth, label.GetBounds().Width);
		}
		return maxWidth;
	}

	private TextLabel CreateLabel(ChartItem item)
	{
		ShapeStyle style = ChartMath.CreateTextStyle(item.GetText());
		return TextLabel.Create(style, this.GetDepthAxis().GetTextFormat(), this.GetDepthAxis().GetShapeFormat(), this.renderer.GetTheme().GetFontScheme().GetMinorFont(), this.renderer.GetTheme().GetFontScheme().GetMajorFont(), this.renderer.GetGraphics(), this.renderer, this.renderer.GetTheme().GetTextStyle(), false);
	}

	internal float GetDepthX()
	{
		return this.depthX;
	}

	internal float GetDepthY()
	{
		return this.depthY;
	}

	/// <summary>
	/// The depth axis is found through the id in the plot's AxIdZ attribute and may be null.
	/// </summary>
	internal AxisModel GetDepthAxis()
	{
		return this.chartContext.GetAxes().GetById((int)this.plot.GetAttributes().GetValue(DmlChartAttrs.AxIdZ));
	}

	/// <summary>
	/// Built lazily on the first call from depthX and depthY as they then stand, and kept in
	/// depthTransform after that; the depth must be set before anything draws.
	/// </summary>
	private IPaintStyle GetDepthTransform()
	{
		if (this.depthTransform == null)
		{
			this.depthTransform = new IPaintStyle();
			this.depthTransform.Translate(this.depthX * this.GetSeriesCount(), -this.depthY * this.GetSeriesCount());
		}
		return this.depthTransform;
	}

	/// <summary>
	/// Without a depth axis the chart has a single slice of depth.
	/// </summary>
	protected virtual int GetSeriesCount()
	{
		if (this.GetDepthAxis() != null)
		{
			return this.plot.GetItems().Count;
		}
		return 1;
	}

	protected virtual bool PlaceLabelsOnTicks()
	{
		return false;
	}

	protected virtual int GetRotationX()
	{
		return this.GetOptions().GetRotationX();
	}

	protected virtual int GetRotationY()
	{
		return this.GetOptions().GetRotationY();
	}

	protected ChartOptions GetOptions()
	{
		return this.chartContext.GetOptions();
	}

	/// <summary>
	/// Divides by the series count, so the cap applies to the whole stack of slices.
	/// </summary>
	private float GetMaxDepth()
	{
		return this.GetPlotHeight() * 3f / 4f / this.GetSeriesCount();
	}

	/// <summary>
	/// The side the depth shift moves toward needs the full shift; the other side needs only the
	/// minimum horizontal margin. The right, top and bottom cases follow the same rule.
	/// </summary>
	private float GetLeftDepthMargin()
	{
		if (!(this.depthX > 0f))
		{
			return Math.Abs(this.depthX * this.GetSeriesCount());
		}
		return this.GetMinHorizontalMargin();
	}

	private float GetRightDepthMargin()
	{
		if (!(this.depthX < 0f))
		{
			return Math.Abs(this.depthX * this.GetSeriesCount());
		}
		return this.GetMinHorizontalMargin();
	}

	private float GetTopDepthMargin()
	{
		if (!(this.depthY < 0f))
		{
			return Math.Abs(this.depthY * this.GetSeriesCount());
		}
		return this.GetMinVerticalMargin();
	}

	private float GetBottomDepthMargin()
	{
		if (this.depthY > 0f)
		{
			return this.GetMinVerticalMargin();
		}
		return Math.Abs(this.depthY * this.GetSeriesCount());
	}

	private AxisSettings GetFloor()
	{
		return this.chartContext.GetFloor();
	}

	private AxisSettings GetBackWall()
	{
		return this.chartContext.GetBackWall();
	}

	private AxisSettings GetSideWall()
	{
		return this.chartContext.GetSideWall();
	}

	/// <summary>
	/// Rotations under 180 degrees count as the front view.
	/// </summary>
	private bool IsFrontView()
	{
		return this.GetRotationY() < 180;
	}

	/// <summary>
	/// Measured once and cached, because each measurement builds a label for every item.
	/// </summary>
	private float GetMaxLabelWidth()
	{
		if (!this.maxLabelWidthMeasured)
		{
			this.maxLabelWidth = this.MeasureMaxLabelWidth();
			this.maxLabelWidthMeasured = true;
		}
		return this.maxLabelWidth;
	}

	/// <summary>
	/// Labels show only when looking from above and the depth axis exists, isn't deleted and has
	/// labels turned on.
	/// </summary>
	private bool HasDepthLabels()
	{
		if (this.GetRotationX() < 0)
		{
			return false;
		}
		if (this.GetDepthAxis() == null)
		{
			return false;
		}
		if (this.GetDepthAxis().AreLabelsHidden())
		{
			return false;
		}
		return !this.GetDepthAxis().IsDeleted();
	}

	/// <summary>
	/// The interval comes from depthY together with the axis text format, so shallower slices can
	/// give a larger step between labels.
	/// </summary>
	private int GetLabelInterval()
	{
		return ChartMath.GetLabelInterval(this.depthY, this.GetDepthAxis().GetTextFormat(), this.renderer);
	}
}
