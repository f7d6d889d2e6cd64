/*
 * Lays out and draws the 3D depth of a chart's plot area: the back wall, side wall and floor, the
 * depth axis with its series labels, and gridlines carried back through the depth. Per-series
 * offsets depthX and depthY come from the view rotation. GetDepthMatrix translates a front point
 * by those offsets times the series count to reach the back plane. It builds that translation at
 * its first use and reuses it afterwards. The measuring passes inherited from AxisBase are
 * extended so that the margins also hold the depth and the depth-axis label width.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class AxisLayer : AxisBase
{
	internal AxisLayer(ChartModel model, ChartContext context, PlotOptions options, RectangleF bounds, bool transposed)
		: base(model, context, options, bounds, transposed)
	{
		this.GetSettings().Validate();
		// Raises each margin to at least the room that side needs for the depth; see the
		// Get*DepthMargin helpers.
		this.EnsureMinimumMargins();
	}

	/// <summary>
	/// Takes the four front corners of the plot at the scale minimum and maximum, pushes each
	/// through the depth matrix to get the back corners, and spans wall polygons between them. The
	/// side wall joins front and back along the horizontal minimum edge.
	/// </summary>
	public override void DrawWalls()
	{
		PointF frontMinMin = this.TransformPoint(this.horizontalAxis.GetScale().GetMinimum(), this.verticalAxis.GetScale().GetMinimum());
		PointF frontMaxMin = this.TransformPoint(this.horizontalAxis.GetScale().GetMaximum(), this.verticalAxis.GetScale().GetMinimum());
		PointF frontMinMax = this.TransformPoint(this.horizontalAxis.GetScale().GetMinimum(), this.verticalAxis.GetScale().GetMaximum());
		PointF frontMaxMax = this.TransformPoint(this.horizontalAxis.GetScale().GetMaximum(), this.verticalAxis.GetScale().GetMaximum());
		PointF backMinMin = this.GetDepthMatrix().TransformPoint(frontMinMin);
		PointF backMaxMin = this.GetDepthMatrix().TransformPoint(frontMaxMin);
		PointF backMinMax = this.GetDepthMatrix().TransformPoint(frontMinMax);
		PointF backMaxMax = this.GetDepthMatrix().TransformPoint(frontMaxMax);
		if (this.GetBackWall() != null)
		{
			BrushSource backWall = this.CreateWall(backMinMin, backMaxMin, backMaxMax, backMinMax, this.GetBackWall().GetFill(), this.GetBackWall().GetLine(), true);
			// Each surface's fill goes through AdjustBrightness with its own factor after the wall
			// is created.
			backWall.SetFill(ShapeUtils.AdjustBrightness(backWall.GetFill(), 100f));
		}
		if (this.GetSideWall() != null)
		{
			BrushSource sideWall = this.CreateWall(frontMinMin, frontMinMax, backMinMax, backMinMin, this.GetSideWall().GetFill(), this.GetSideWall().GetLine(), true);
			sideWall.SetFill(ShapeUtils.AdjustBrightness(sideWall.GetFill(), 50f));
		}
		PointF floorStart;
		// The floor lies along the other axis's crossing value: when transposed it spans the
		// horizontal range at the vertical crossesAt, otherwise the vertical range at the
		// horizontal crossesAt.
		if (this.isTransposed)
		{
			floorStart = this.TransformPoint(this.horizontalAxis.GetScale().GetMinimum(), this.verticalAxis.GetScale().GetCrossesAt());
		}
		else
		{
			floorStart = this.TransformPoint(this.horizontalAxis.GetScale().GetCrossesAt(), this.verticalAxis.GetScale().GetMinimum());
		}
		PointF floorEnd;
		if (this.isTransposed)
		{
			floorEnd = this.TransformPoint(this.horizontalAxis.GetScale().GetMaximum(), this.verticalAxis.GetScale().GetCrossesAt());
		}
		else
		{
			floorEnd = this.TransformPoint(this.horizontalAxis.GetScale().GetCrossesAt(), this.verticalAxis.GetScale().GetMaximum());
		}
		PointF floorBackStart = this.GetDepthMatrix().TransformPoint(floorStart);
		PointF floorBackEnd = this.GetDepthMatrix().TransformPoint(floorEnd);
		if (this.GetFloor() != null)
		{
			BrushSource floor = this.CreateWall(floorStart, floorEnd, floorBackEnd, floorBackStart, this.GetFloor().GetFill(), this.GetFloor().GetLine(), true);
			floor.SetFill(ShapeUtils.AdjustBrightness(floor.GetFill(), 75f));
		}
	}

	/// <summary>
	/// Widens the margin box by the total depth. The origin shifts left when depthX is negative and
	/// up when depthY is positive. Example: marginLeft 50, depthX -10, 3 series gives x = 20 and
	/// width = plot width + 30.
	/// </summary>
	public override RectangleF GetPlotArea()
	{
		float x;
		if (this.depthX < 0f)
		{
			x = this.marginLeft + this.depthX * this.GetSeriesCount();
		}
		else
		{
			x = this.marginLeft;
		}
		float y;
		if (this.depthY > 0f)
		{
			y = this.marginTop - this.depthY * this.GetSeriesCount();
		}
		else
		{
			y = this.marginTop;
		}
		float width = this.GetPlotWidth() + Math.Abs(this.depthX) * this.GetSeriesCount();
		float height = this.GetPlotHeight() + Math.Abs(this.depthY) * this.GetSeriesCount();
		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Places a series inside its depth slot: half of the gap share of one slot, plus one full slot
	/// per preceding series. Example: depthX 20, gapDepth 150 gives 20 / 2.5 = 8, times 0.75 = 6;
	/// series 1 is then at 6 + 20 = 26.
	/// </summary>
	internal IdentityMatrix CreateSeriesMatrix(int seriesIndex, int gapDepth)
	{
		float num = this.depthX / (1 + gapDepth / 100f) * (gapDepth / 200f) + this.depthX * seriesIndex;
		float num2 = this.depthY / (1 + gapDepth / 100f) * (gapDepth / 200f) + this.depthY * seriesIndex;
		IdentityMatrix matrix = new IdentityMatrix();
		// Y is negated so that a positive depthY moves upward, matching the top margin that
		// AddVerticalDepthMargins reserves for it.
		matrix.Translate(num, -num2);
		return matrix;
	}

	/// <summary>
	/// The depth of one slot with the gap removed. Example: depthX 20 and gapDepth 150 give 20 /
	/// 2.5 = 8.
	/// </summary>
	internal IdentityMatrix CreateGapMatrix(int gapDepth)
	{
		float num = this.depthX / (1 + gapDepth / 100f);
		float num2 = this.depthY / (1 + gapDepth / 100f);
		IdentityMatrix matrix = new IdentityMatrix();
		matrix.Translate(num, -num2);
		return matrix;
	}

	/// <summary>
	/// Depth is computed after the base pass has set the margins, and the margins then grow by it.
	/// </summary>
	protected override void MeasureHorizontalExtents()
	{
		base.MeasureHorizontalExtents();
		this.CalculateDepth();
		this.AddDepthMargins();
	}

	/// <summary>
	/// RemoveDepthMargins must run before CalculateDepth, because it undoes the horizontal
	/// additions using the depthX and cached label width that produced them. Depth is then
	/// recomputed for the changed plot size.
	/// </summary>
	protected override void MeasureVerticalExtents()
	{
		base.MeasureVerticalExtents();
		this.RemoveDepthMargins();
		this.CalculateDepth();
		this.AddDepthMargins();
		this.AddVerticalDepthMargins();
	}

	protected override ShapeGroup CreateTickLayoutX()
	{
		ShapeGroup group = base.CreateTickLayoutX();
		// At a negative X rotation, the tick layout of a bottom horizontal axis is emptied.
		if (this.GetRotationX() < 0 && this.horizontalAxis.GetPosition() == AxisPosition.Bottom)
		{
			group.Clear();
		}
		// Ticks of a top axis are moved onto the back plane, replacing any transform the base
		// layout set.
		if (this.horizontalAxis.GetPosition() == AxisPosition.Top)
		{
			group.SetTransform(new IdentityMatrix());
			group.GetTransform().Multiply(this.GetDepthMatrix());
		}
		return group;
	}

	protected override ShapeGroup CreateTickLayoutY()
	{
		ShapeGroup group = base.CreateTickLayoutY();
		// The vertical axis ticks go to the back plane when the axis sits on the far side: left at
		// Y rotation 180 or more, right below 180.
		if ((this.GetRotationY() >= 180 && this.verticalAxis.GetPosition() == AxisPosition.Left) || (this.GetRotationY() < 180 && this.verticalAxis.GetPosition() == AxisPosition.Right))
		{
			group.SetTransform(new IdentityMatrix());
			group.GetTransform().Multiply(this.GetDepthMatrix());
		}
		return group;
	}

	protected override void DrawGridLine(AxisModel axis, PointF start, PointF end, bool vertical, bool major)
	{
		AxisTick[] ticks = major ? axis.GetScale().GetMajorTicks() : axis.GetScale().GetMinorTicks();
		ChartSeriesSet gridlines = major ? axis.GetMajorGridlines() : axis.GetMinorGridlines();
		for (int index = 0; index < ticks.Length; index++)
		{
			AxisTick tick = ticks[index];
			// The tick value fills both coordinates; only the one across the line's direction is
			// used, X for vertical lines and Y for horizontal ones.
			PointF tickPoint = this.TransformPoint(tick.GetValue(), tick.GetValue());
			PointF lineStart = vertical ? new PointF(tickPoint.X, start.Y) : new PointF(start.X, tickPoint.Y);
			PointF lineEnd = vertical ? new PointF(tickPoint.X, end.Y) : new PointF(end.X, tickPoint.Y);
			PointF depthStart = this.GetDepthMatrix().TransformPoint(lineStart);
			PointF depthEnd = this.GetDepthMatrix().TransformPoint(lineEnd);
			// Seen from a Y rotation of 180 or more, the line runs along the back and then returns to
			// the front. Otherwise it runs from the front edge to the back and across the back
			// wall.
			if (axis.IsVisible() && this.GetRotationY() >= 180)
			{
				this.DrawPolyline(new PointF[]
				{
					depthStart,
					depthEnd,
					lineEnd
				}, gridlines, major);
			}
			else
			{
				this.DrawPolyline(new PointF[]
				{
					lineStart,
					depthStart,
					depthEnd
				}, gridlines, major);
			}
		}
	}

	/// <summary>
	/// Steps along the crossing line from the right end when Y rotation is below 180, otherwise
	/// from the left end, moving one series depth per step. It visits series count + 1 boundaries
	/// and draws a tick at each one. Each label sits on the segment between a boundary and the
	/// next.
	/// </summary>
	protected override void DrawDepthAxis()
	{
		if (this.GetRotationX() < 0)
		{
			return;
		}
		if (this.GetDepthAxis() == null || this.GetDepthAxis().IsDeleted())
		{
			return;
		}
		PointF crossStart = this.TransformPoint(this.horizontalAxis.GetScale().GetMinimum(), this.verticalAxis.GetScale().GetCrossesAt());
		PointF crossEnd = this.TransformPoint(this.horizontalAxis.GetScale().GetMaximum(), this.verticalAxis.GetScale().GetCrossesAt());
		PointF leftPoint = (crossStart.X < crossEnd.X) ? crossStart : crossEnd;
		PointF rightPoint = (crossStart.X > crossEnd.X) ? crossStart : crossEnd;
		PointF current = this.IsRotationBelow180() ? rightPoint : leftPoint;
		IdentityMatrix step = new IdentityMatrix();
		step.Translate(this.depthX, -this.depthY);
		for (int index = 0; index <= this.GetSeriesCount(); index++)
		{
			if (this.GetDepthAxis().GetMajorTickMark() != TickMark.None)
			{
				float tickStart = current.X;
				float tickEnd = current.X;
				switch (this.GetDepthAxis().GetMajorTickMark())
				{
				case TickMark.Cross:
					tickStart += this.verticalAxis.GetTickLength();
					tickEnd -= this.verticalAxis.GetTickLength();
					break;
				case TickMark.Inside:
					// Inside and Outside point in opposite directions on the two sides, so the
					// sign flips with the rotation.
					tickStart += this.IsRotationBelow180() ? -this.verticalAxis.GetTickLength() : this.verticalAxis.GetTickLength();
					break;
				case TickMark.Outside:
					tickStart += this.IsRotationBelow180() ? this.verticalAxis.GetTickLength() : -this.verticalAxis.GetTickLength();
					break;
				}
				this.DrawLine(new PointF(tickStart, current.Y), new PointF(tickEnd, current.Y), this.verticalAxis.GetLineFormat());
			}
			PointF previous = current;
			current = step.TransformPoint(current);
			// The label interval comes from CoordinateMath and skips labels between multiples.
			if (index % this.GetLabelInterval() == 0)
			{
				int seriesIndex;
				// Orientation 0 reverses the order. With 4 series, step 0 labels series 3. The
				// final step gives -1 in this branch and the series count in the other, and
				// DrawSeriesLabel rejects both.
				if ((int)this.GetDepthAxis().GetLabelSettings().GetOrientation() == 0)
				{
					seriesIndex = this.chartGroup.GetSeries().Count - (index + 1);
				}
				else
				{
					seriesIndex = index;
				}
				this.DrawSeriesLabel(seriesIndex, previous, current);
			}
		}
	}

	/// <summary>
	/// Minor depth gridlines are drawn before major ones, and both before the base class's own
	/// gridlines.
	/// </summary>
	protected override void DrawGridLines()
	{
		if (this.GetDepthAxis() == null || this.GetDepthAxis().IsDeleted())
		{
			return;
		}
		// With no unit set, the major unit is one series and the minor unit is half the major one.
		double majorUnit = double.IsNaN(this.GetDepthAxis().GetMajorUnit()) ? 1d : this.GetDepthAxis().GetMajorUnit();
		double minorUnit = double.IsNaN(this.GetDepthAxis().GetMinorUnit()) ? (majorUnit / 2d) : this.GetDepthAxis().GetMinorUnit();
		if (this.GetDepthAxis().GetMinorGridlines() != null)
		{
			this.DrawDepthGridLines(this.GetDepthAxis().GetMinorGridlines(), minorUnit, false);
		}
		if (this.GetDepthAxis().GetMajorGridlines() != null)
		{
			this.DrawDepthGridLines(this.GetDepthAxis().GetMajorGridlines(), majorUnit, true);
		}
		base.DrawGridLines();
	}

	/// <summary>
	/// Repeats the horizontal and vertical crossing lines at every unit of depth. Example: 3 series
	/// and unit 0.5 give count 6, so 7 positions from the front to the back plane.
	/// </summary>
	private void DrawDepthGridLines(ChartSeriesSet gridlines, double unit, bool major)
	{
		if (gridlines == null)
		{
			return;
		}
		IdentityMatrix step = new IdentityMatrix();
		step.Translate(this.depthX * (float)unit, -this.depthY * (float)unit);
		PointF horizontalStart = this.TransformPoint(this.horizontalAxis.GetScale().GetMinimum(), this.verticalAxis.GetScale().GetCrossesAt());
		PointF horizontalEnd = this.TransformPoint(this.horizontalAxis.GetScale().GetMaximum(), this.verticalAxis.GetScale().GetCrossesAt());
		PointF verticalStart = this.TransformPoint(this.horizontalAxis.GetScale().GetCrossesAt(), this.verticalAxis.GetScale().GetMinimum());
		PointF verticalEnd = this.TransformPoint(this.horizontalAxis.GetScale().GetCrossesAt(), this.verticalAxis.GetScale().GetMaximum());
		int count = (int)(this.GetSeriesCount() / unit);
		for (int index = 0; index <= count; index++)
		{
			this.DrawLine(horizontalStart, horizontalEnd, gridlines, major);
			this.DrawLine(verticalStart, verticalEnd, gridlines, major);
			horizontalStart = step.TransformPoint(horizontalStart);
			horizontalEnd = step.TransformPoint(horizontalEnd);
			verticalStart = step.TransformPoint(verticalStart);
			verticalEnd = step.TransformPoint(verticalEnd);
		}
	}

	/// <summary>
	/// Divides the plot size by the category count; Max(1, …) keeps the division finite when there
	/// are no categories.
	/// </summary>
	protected virtual void CalculateDepth()
	{
		float size = this.isTransposed ? this.GetPlotWidth() : this.GetPlotHeight();
		float categoryWidth = size / Math.Max(1, this.chartGroup.GetCategoryCount());
		float depth = CoordinateMath.ComputeDepth(this.chartGroup, categoryWidth, this.GetSettings().GetDepthPercent());
		this.SetDepth(depth);
	}

	/// <summary>
	/// Horizontal depth follows the sine of the Y rotation and vertical depth the sine of the X
	/// rotation. Example: depth 40 at Y rotation 30 gives depthX 20.
	/// </summary>
	protected void SetDepth(float depth)
	{
		this.depthX = depth * (float)Math.Sin(MathHelper2.ToRadians(this.GetRotationY()));
		this.depthY = depth * (float)Math.Sin(MathHelper2.ToRadians(this.GetRotationX()));
		// When depthY exceeds three quarters of the plot height per series, both offsets are
		// scaled by the same factor, which keeps their ratio. Example: plot height 200 and 2
		// series give a limit of 75, so a depthY of 100 is scaled by 0.75.
		if (Math.Abs(this.GetMaxDepthOffset()) < Math.Abs(this.depthY))
		{
			float scale = this.GetMaxDepthOffset() / Math.Abs(this.depthY);
			this.depthY *= scale;
			this.depthX *= scale;
		}
	}

	/// <summary>
	/// The label width goes on the side the labels are drawn on, right below 180 and otherwise
	/// left. The total horizontal depth goes on the side it extends to; subtracting a negative
	/// depthX enlarges the left margin.
	/// </summary>
	private void AddDepthMargins()
	{
		float labelWidth = this.ShouldDrawLabels() ? this.GetCachedLabelWidth() : 0f;
		if (this.IsRotationBelow180())
		{
			this.marginRight += labelWidth;
		}
		else
		{
			this.marginLeft += labelWidth;
		}
		if (this.depthX > 0f)
		{
			this.marginRight += this.depthX * this.GetSeriesCount();
			return;
		}
		this.marginLeft -= this.depthX * this.GetSeriesCount();
	}

	/// <summary>
	/// The exact inverse of AddDepthMargins; it stays exact only while depthX and the cached label
	/// width are unchanged.
	/// </summary>
	private void RemoveDepthMargins()
	{
		float labelWidth = this.ShouldDrawLabels() ? this.GetCachedLabelWidth() : 0f;
		if (this.IsRotationBelow180())
		{
			this.marginRight -= labelWidth;
		}
		else
		{
			this.marginLeft -= labelWidth;
		}
		if (this.depthX > 0f)
		{
			this.marginRight -= this.depthX * this.GetSeriesCount();
			return;
		}
		this.marginLeft += this.depthX * this.GetSeriesCount();
	}

	/// <summary>
	/// Positive depthY needs room above the plot, and negative depthY needs room below it.
	/// </summary>
	private void AddVerticalDepthMargins()
	{
		if (this.depthY > 0f)
		{
			this.marginTop += this.depthY * this.GetSeriesCount();
			return;
		}
		this.marginBottom -= this.depthY * this.GetSeriesCount();
	}

	private void EnsureMinimumMargins()
	{
		this.marginLeft = Math.Max(this.marginLeft, this.GetLeftDepthMargin());
		this.marginRight = Math.Max(this.marginRight, this.GetRightDepthMargin());
		this.marginTop = Math.Max(this.marginTop, this.GetTopDepthMargin());
		this.marginBottom = Math.Max(this.marginBottom, this.GetBottomDepthMargin());
	}

	/// <summary>
	/// Builds a closed four-point polygon, styles it with the theme's filled or outline style, and
	/// adds it to the render context's shapes. Every caller in this class passes true.
	/// </summary>
	private BrushSource CreateWall(PointF point1, PointF point2, PointF point3, PointF point4, ChartSeriesSet fill, LabelFormat line, bool filled)
	{
		BrushSource wall = BrushSource.CreatePolygon(new PointF[]
		{
			point1,
			point2,
			point3,
			point4
		}, true);
		if (filled)
		{
			CoordinateMath.ApplyFormat(wall, fill, line, (ChartStyleTable)this.renderContext.GetTheme().GetFilledStyle(), 0);
		}
		else
		{
			CoordinateMath.ApplyFormat(wall, fill, line, (ChartStyleTable)this.renderContext.GetTheme().GetOutlineStyle(), 0);
		}
		this.renderContext.GetShapes().Add((ShapeElement)wall);
		return wall;
	}

	/// <summary>
	/// Places the label right of the depth segment below 180. Otherwise it goes left of the
	/// segment, offset by its own width plus the axis offset. It is centred vertically by half its
	/// height, at the segment midpoint unless PlaceLabelAtStart holds.
	/// </summary>
	private void DrawSeriesLabel(int index, PointF start, PointF end)
	{
		if (!this.ShouldDrawLabels())
		{
			return;
		}
		if (index < 0 || index >= this.chartGroup.GetSeries().Count)
		{
			return;
		}
		LabelFormatter label = this.CreateLabel((SeriesItem)this.chartGroup.GetSeries()[index]);
		float offset;
		if (this.IsRotationBelow180())
		{
			offset = this.GetDepthAxis().GetLabelOffset();
		}
		else
		{
			offset = -(label.GetBounds().Width + this.GetDepthAxis().GetLabelOffset());
		}
		PointF position;
		if (this.PlaceLabelAtStart())
		{
			position = new PointF(start.X + offset, start.Y);
		}
		else
		{
			position = new PointF((start.X + end.X) / 2f + offset, (start.Y + end.Y) / 2f);
		}
		IdentityMatrix transform = label.GetShape().GetTransform();
		transform.Translate(position.X, position.Y - label.GetBounds().Height / 2f);
		this.renderContext.GetShapes().Add((ShapeElement)label.GetShape());
	}

	/// <summary>
	/// Builds a label for every series only to measure it; the result is 0 when there are no
	/// series.
	/// </summary>
	private float GetMaxLabelWidth()
	{
		float maxWidth = 0f;
		foreach (SeriesItem series in this.chartGroup.GetSeries())
		{
			LabelFormatter label = this.CreateLabel(series);
			maxWidth = Math.Max(maxWidth, label.GetBounds().Width);
		}
		return maxWidth;
	}

	private LabelFormatter CreateLabel(SeriesItem series)
	{
		SeriesData text = CoordinateMath.CreateText(series.GetName());
		return LabelFormatter.Create(text, this.GetDepthAxis().GetTextProperties(), this.GetDepthAxis().GetLineFormat(), this.renderContext.GetTheme().GetFontScheme().GetMajorFont(), this.renderContext.GetTheme().GetFontScheme().GetMinorFont(), this.renderContext.GetColorMap(), this.renderContext, (ChartStyleTable)this.renderContext.GetTheme().GetStyleTable(), false);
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
	/// Looks up the axis whose id the chart group stores under its AxIdZ attribute.
	/// </summary>
	internal AxisModel GetDepthAxis()
	{
		return this.chart.GetAxes().GetById((int)this.chartGroup.GetAttributes().GetValue(DmlChartAttrs.AxIdZ));
	}

	private IdentityMatrix GetDepthMatrix()
	{
		if (this.depthMatrix == null)
		{
			this.depthMatrix = new IdentityMatrix();
			this.depthMatrix.Translate(this.depthX * this.GetSeriesCount(), -this.depthY * this.GetSeriesCount());
		}
		return this.depthMatrix;
	}

	/// <summary>
	/// Without a depth axis, all series share one depth slot.
	/// </summary>
	protected virtual int GetSeriesCount()
	{
		if (this.GetDepthAxis() != null)
		{
			return this.chartGroup.GetSeries().Count;
		}
		return 1;
	}

	protected virtual bool PlaceLabelAtStart()
	{
		return false;
	}

	protected virtual int GetRotationX()
	{
		return this.GetSettings().GetRotationX();
	}

	protected virtual int GetRotationY()
	{
		return this.GetSettings().GetRotationY();
	}

	protected ChartSettings GetSettings()
	{
		return this.chart.GetView3D();
	}

	private float GetMaxDepthOffset()
	{
		return this.GetPlotHeight() * 3f / 4f / this.GetSeriesCount();
	}

	/// <summary>
	/// Depth extends left when depthX is zero or negative, which takes its total size. Otherwise
	/// the side only needs the minimum horizontal margin. The other three helpers follow the same
	/// pattern.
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
		if (!(this.depthY > 0f))
		{
			return Math.Abs(this.depthY * this.GetSeriesCount());
		}
		return this.GetMinVerticalMargin();
	}

	private LabelProperties GetFloor()
	{
		return this.chart.GetFloor();
	}

	private LabelProperties GetBackWall()
	{
		return this.chart.GetBackWall();
	}

	private LabelProperties GetSideWall()
	{
		return this.chart.GetSideWall();
	}

	private bool IsRotationBelow180()
	{
		return this.GetRotationY() < 180;
	}

	/// <summary>
	/// Measured once, so that AddDepthMargins and RemoveDepthMargins use the same width.
	/// </summary>
	private float GetCachedLabelWidth()
	{
		if (!this.labelWidthCached)
		{
			this.cachedLabelWidth = this.GetMaxLabelWidth();
			this.labelWidthCached = true;
		}
		return this.cachedLabelWidth;
	}

	/// <summary>
	/// Labels need a non-negative X rotation and a depth axis that has labels and is not deleted.
	/// </summary>
	private bool ShouldDrawLabels()
	{
		if (this.GetRotationX() < 0)
		{
			return false;
		}
		if (this.GetDepthAxis() == null)
		{
			return false;
		}
		if (this.GetDepthAxis().HasNoLabels())
		{
			return false;
		}
		return !this.GetDepthAxis().IsDeleted();
	}

	private int GetLabelInterval()
	{
		return CoordinateMath.ComputeLabelInterval(this.depthY, this.GetDepthAxis().GetTextProperties(), this.renderContext);
	}
}
