/*
 * Draws the depth axis of a three-dimensional cartesian chart. It turns a length and two angles
 * into a per-series offset (directionX, directionY). It then pushes walls, floor, grid lines, tick
 * marks and labels back from the front plane by that offset. The layout overrides recompute the
 * offset and widen the margins by the total depth plus the widest label. The full-depth step and
 * the widest label width are cached on first use. Several steps return early when ParentAxis finds
 * no axis, and SeriesCount then falls back to 1.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartAxisRenderer : CartesianAxisRenderer
{
	/// <summary>
	/// Translation by the full depth (one offset per series), built lazily by DepthStep and reused
	/// after that.
	/// </summary>
	private AxisTransform depthStep;

	/// <summary>
	/// Horizontal offset for one series of depth, set by SetLengthFromAngle; its sign decides
	/// whether lsd or lse takes the depth margin.
	/// </summary>
	private float directionX;

	private float directionY;

	/// <summary>
	/// Widest depth label, measured once so that adding and removing margins subtract exactly what
	/// was added.
	/// </summary>
	private float maxLabelWidth;

	private bool maxLabelWidthMeasured;

	internal ChartAxisRenderer(ChartContext2 context, ChartArea area, AxisOptions options, RectangleF bounds, bool isSecondary) : base(context, area, options, bounds, isSecondary)
	{
		this.ChartContext().ᜂ();
		this.EnsureMinimumMargins();
	}

	public override void LayoutLabels()
	{
		// The four front corners come from the min and max of both axes; DepthStep then moves each
		// one back to the matching back corner.
		PointF frontMinMin = base.ScaleToPlane(this.lsh.ᜬ().ᜋ(), this.lsi.ᜬ().ᜋ());
		PointF frontMaxMin = base.ScaleToPlane(this.lsh.ᜬ().ᜈ(), this.lsi.ᜬ().ᜋ());
		PointF frontMinMax = base.ScaleToPlane(this.lsh.ᜬ().ᜋ(), this.lsi.ᜬ().ᜈ());
		PointF frontMaxMax = base.ScaleToPlane(this.lsh.ᜬ().ᜈ(), this.lsi.ᜬ().ᜈ());
		PointF backMinMin = this.DepthStep().ᜀ(frontMinMin);
		PointF backMaxMin = this.DepthStep().ᜀ(frontMaxMin);
		PointF backMinMax = this.DepthStep().ᜀ(frontMinMax);
		PointF backMaxMax = this.DepthStep().ᜀ(frontMaxMax);
		// Each wall is built only when its style exists; the back wall uses the four back corners
		// only.
		if (this.BackWallStyle() != null)
		{
			AxisPolygon backWall = this.CreateWall(backMinMin, backMaxMin, backMaxMax, backMinMax, this.BackWallStyle().ᜀ(), this.BackWallStyle().ᜂ(), true);
			backWall.ᜀ(AreaBuilder.ᜀ(backWall.ᜈ(), 100f));
		}
		if (this.SideWallStyle() != null)
		{
			// The side wall joins the front edge at the lsh minimum to the same edge pushed back.
			AxisPolygon sideWall = this.CreateWall(frontMinMin, frontMinMax, backMinMax, backMinMin, this.SideWallStyle().ᜀ(), this.SideWallStyle().ᜂ(), true);
			sideWall.ᜀ(AreaBuilder.ᜀ(sideWall.ᜈ(), 50f));
		}
		// The floor edge lies along whichever axis lsj selects, placed at the other axis's ᜄ()
		// value, and is then extruded back like the walls.
		PointF floorStart;
		if (this.lsj)
		{
			floorStart = base.ScaleToPlane(this.lsh.ᜬ().ᜋ(), this.lsi.ᜬ().ᜄ());
		}
		else
		{
			floorStart = base.ScaleToPlane(this.lsh.ᜬ().ᜄ(), this.lsi.ᜬ().ᜋ());
		}
		PointF floorEnd;
		if (this.lsj)
		{
			floorEnd = base.ScaleToPlane(this.lsh.ᜬ().ᜈ(), this.lsi.ᜬ().ᜄ());
		}
		else
		{
			floorEnd = base.ScaleToPlane(this.lsh.ᜬ().ᜄ(), this.lsi.ᜬ().ᜈ());
		}
		PointF backFloorStart = this.DepthStep().ᜀ(floorStart);
		PointF backFloorEnd = this.DepthStep().ᜀ(floorEnd);
		if (this.FloorStyle() != null)
		{
			AxisPolygon floor = this.CreateWall(floorStart, floorEnd, backFloorEnd, backFloorStart, this.FloorStyle().ᜀ(), this.FloorStyle().ᜂ(), true);
			floor.ᜀ(AreaBuilder.ᜀ(floor.ᜈ(), 75f));
		}
	}

	public override RectangleF GetBounds()
	{
		// The bounds grow by the total depth on the side the depth runs to. Example: lsd 50,
		// directionX -4, 5 series gives x 30 and 20 more width.
		float x = (this.directionX < 0f) ? (this.lsd + this.directionX * this.SeriesCount()) : this.lsd;
		float y = (this.directionY > 0f) ? (this.lsf - this.directionY * this.SeriesCount()) : this.lsf;
		float width = this.ᜯ() + Math.Abs(this.directionX) * this.SeriesCount();
		float height = this.lsp() + Math.Abs(this.directionY) * this.SeriesCount();
		return new RectangleF(x, y, width, height);
	}

	internal AxisTransform GetLabelOffset(int index, int gapDepth)
	{
		// gapDepth / 100f keeps the fraction, so 150 gives a divisor of 2.5. Example: directionX 10,
		// gapDepth 150, index 2 gives 10 / 2.5 * 0.75 + 20 = 23.
		float offsetX = this.directionX / (1 + gapDepth / 100f) * (gapDepth / 200f) + this.directionX * index;
		float offsetY = this.directionY / (1 + gapDepth / 100f) * (gapDepth / 200f) + this.directionY * index;
		AxisTransform transform = new AxisTransform();
		// Y is negated in every transform built here, so a positive directionY moves points up on
		// the page, matching the y shift in GetBounds.
		transform.ᜀ(offsetX, -offsetY);
		return transform;
	}

	internal AxisTransform GetTickOffset(int gapDepth)
	{
		// One series step shrunk by the gap, so gapDepth 150 gives directionX / 2.5.
		float offsetX = this.directionX / (1 + gapDepth / 100f);
		float offsetY = this.directionY / (1 + gapDepth / 100f);
		AxisTransform transform = new AxisTransform();
		transform.ᜀ(offsetX, -offsetY);
		return transform;
	}

	protected override void ApplyLabelInsets()
	{
		base.ApplyLabelInsets();
		// Base insets first, then the new offset, then the depth margins computed from it.
		this.ComputeScaleFactor();
		this.AddDepthMargins();
	}

	protected override void ApplyPrimaryBounds()
	{
		base.ApplyPrimaryBounds();
		// The margins added on the last pass are taken off with the old offset before
		// ComputeScaleFactor changes it; without this they would pile up on every pass.
		this.RemoveDepthMargins();
		this.ComputeScaleFactor();
		this.AddDepthMargins();
		this.AddVerticalDepthMargin();
	}

	protected override GraphicsState BuildPrimaryTickMarks()
	{
		GraphicsState state = base.BuildPrimaryTickMarks();
		// ᜉ() runs only when PlotSize is negative on a bottom axis.
		if (this.PlotSize() < 0 && this.lsh.ᜪ() == AxisPosition.Bottom)
		{
			state.ᜉ();
		}
		// A top primary axis gets a new transform combined with DepthStep, so its ticks sit on the
		// back plane.
		if (this.lsh.ᜪ() == AxisPosition.Top)
		{
			state.ᜀ(new AxisTransform());
			state.ᜀ().ᜁ(this.DepthStep());
		}
		return state;
	}

	protected override GraphicsState BuildSecondaryTickMarks()
	{
		GraphicsState state = base.BuildSecondaryTickMarks();
		bool shift;
		// Below 180 degrees the right-hand secondary axis moves to the back plane; at 180 or more
		// the left-hand one does.
		if (this.RotationAngle() < 180)
		{
			shift = this.lsi.ᜪ() == AxisPosition.Right;
		}
		else
		{
			shift = this.lsi.ᜪ() == AxisPosition.Left;
		}
		if (shift)
		{
			state.ᜀ(new AxisTransform());
			state.ᜀ().ᜁ(this.DepthStep());
		}
		return state;
	}

	protected override void DrawLineSegments(AxisData axisData, PointF lineStart, PointF lineEnd, bool vertical, bool major)
	{
		ChartSeries[] series = major ? axisData.ᜬ().ᜇ() : axisData.ᜬ().ᜊ();
		ChartDataSet lineStyle = major ? axisData.lvt() : axisData.ᜧ();
		for (int i = 0; i < series.Length; i++)
		{
			ChartSeries item = series[i];
			// The grid value is scaled on both axes, and only the coordinate that fits the line
			// direction is kept.
			PointF position = base.ScaleToPlane(item.ᜀ(), item.ᜀ());
			PointF front = vertical ? new PointF(position.X, lineStart.Y) : new PointF(lineStart.X, position.Y);
			PointF frontEnd = vertical ? new PointF(position.X, lineEnd.Y) : new PointF(lineEnd.X, position.Y);
			PointF back = this.DepthStep().ᜀ(front);
			PointF backEnd = this.DepthStep().ᜀ(frontEnd);
			// Each grid line is a three-point path: front, back, then along the back plane. When
			// axisData.ᜋ() is set and rotation is 180 or more, the path runs instead from back
			// start to back end, then out to the front end.
			if (axisData.ᜋ() && this.RotationAngle() >= 180)
			{
				this.ᜁ(new PointF[] { back, backEnd, frontEnd }, lineStyle, major);
			}
			else
			{
				this.ᜁ(new PointF[] { front, back, backEnd }, lineStyle, major);
			}
		}
	}

	protected override void DrawTickMarks()
	{
		if (this.PlotSize() < 0)
		{
			return;
		}
		if (this.ParentAxis() == null)
		{
			return;
		}
		if (this.ParentAxis().lvr())
		{
			return;
		}
		PointF axisStart = base.ScaleToPlane(this.lsh.ᜬ().ᜋ(), this.lsi.ᜬ().ᜄ());
		PointF axisEnd = base.ScaleToPlane(this.lsh.ᜬ().ᜈ(), this.lsi.ᜬ().ᜄ());
		PointF leftPoint = (axisStart.X < axisEnd.X) ? axisStart : axisEnd;
		PointF rightPoint = (axisStart.X > axisEnd.X) ? axisStart : axisEnd;
		// Ticks start from the end of the plane's edge with the smaller x, or the larger x when
		// FacesLeft.
		PointF origin = this.FacesLeft() ? rightPoint : leftPoint;
		AxisTransform step = new AxisTransform();
		step.ᜀ(this.directionX, -this.directionY);
		PointF current = origin;
		// SeriesCount + 1 boundaries: one per series plus the closing one, each one series offset
		// further back.
		for (int tick = 0; tick <= this.SeriesCount(); tick++)
		{
			if (this.ParentAxis().lvu() != TickMark.None)
			{
				float startX = current.X;
				float endX = current.X;
				switch (this.ParentAxis().lvu())
				{
				// Cross spans both sides of the point; Inside and Outside extend one side, with
				// the sign set by FacesLeft.
				case TickMark.Cross:
					startX += this.lsi.ᜑ();
					endX -= this.lsi.ᜑ();
					break;
				case TickMark.Inside:
					startX += this.FacesLeft() ? -this.lsi.ᜑ() : this.lsi.ᜑ();
					break;
				case TickMark.Outside:
					startX += this.FacesLeft() ? this.lsi.ᜑ() : -this.lsi.ᜑ();
					break;
				}
				this.ᜀ(new PointF(startX, current.Y), new PointF(endX, current.Y), this.lsi.ᜅ());
			}
			PointF previous = current;
			current = step.ᜀ(current);
			if (tick % this.LabelInterval() == 0)
			{
				// When the parent's ᜈ().ᜁ() is 0, labels run in reverse: with 4 series, tick 0
				// shows label 3. On the final tick the index is out of range, and DrawDepthLabel
				// skips it.
				int labelIndex = ((int)this.ParentAxis().ᜈ().ᜁ() == 0) ? (this.lsu.ᜏ().Count - (tick + 1)) : tick;
				this.DrawDepthLabel(labelIndex, previous, current);
			}
		}
	}

	protected override void ApplyScaling()
	{
		if (this.ParentAxis() == null)
		{
			return;
		}
		if (this.ParentAxis().lvr())
		{
			return;
		}
		// A missing major unit defaults to 1 and a missing minor unit to half the major unit, so
		// 0.5 by default. Minor lines are drawn before major ones.
		double majorUnit = double.IsNaN(this.ParentAxis().ᜊ()) ? 1.0 : this.ParentAxis().ᜊ();
		double minorUnit = double.IsNaN(this.ParentAxis().ᜟ()) ? (majorUnit / 2.0) : this.ParentAxis().ᜟ();
		if (this.ParentAxis().ᜧ() != null)
		{
			this.DrawDepthGridLines(this.ParentAxis().ᜧ(), minorUnit, false);
		}
		if (this.ParentAxis().lvt() != null)
		{
			this.DrawDepthGridLines(this.ParentAxis().lvt(), majorUnit, true);
		}
		base.ApplyScaling();
	}

	private void DrawDepthGridLines(ChartDataSet lineStyle, double unit, bool major)
	{
		if (lineStyle == null)
		{
			return;
		}
		AxisTransform step = new AxisTransform();
		step.ᜀ(this.directionX * (float)unit, -this.directionY * (float)unit);
		PointF horizontalStart = base.ScaleToPlane(this.lsh.ᜬ().ᜋ(), this.lsi.ᜬ().ᜄ());
		PointF horizontalEnd = base.ScaleToPlane(this.lsh.ᜬ().ᜈ(), this.lsi.ᜬ().ᜄ());
		PointF verticalStart = base.ScaleToPlane(this.lsh.ᜬ().ᜄ(), this.lsi.ᜬ().ᜋ());
		PointF verticalEnd = base.ScaleToPlane(this.lsh.ᜬ().ᜄ(), this.lsi.ᜬ().ᜈ());
		// Example: 5 series with unit 2 gives lineCount 2, so lines are drawn at depth steps 0, 2
		// and 4.
		int lineCount = (int)(this.SeriesCount() / unit);
		for (int i = 0; i <= lineCount; i++)
		{
			// Each step draws one line across lsh and one along lsi, then moves all four ends back
			// by unit series offsets.
			this.ᜀ(horizontalStart, horizontalEnd, lineStyle, major);
			this.ᜀ(verticalStart, verticalEnd, lineStyle, major);
			horizontalStart = step.ᜀ(horizontalStart);
			horizontalEnd = step.ᜀ(horizontalEnd);
			verticalStart = step.ᜀ(verticalStart);
			verticalEnd = step.ᜀ(verticalEnd);
		}
	}

	protected virtual void ComputeScaleFactor()
	{
		float size = this.lsj ? this.ᜯ() : this.lsp();
		// The length along the axis chosen by lsj, divided by lsu.hai(), gives the size of one
		// unit, which is then turned into a depth length.
		float unitSize = size / this.lsu.hai();
		float length = AxisUtilities.ᜀ(this.lsu, unitSize, this.ChartContext().ᜃ());
		this.SetLengthFromAngle(length);
	}

	protected void SetLengthFromAngle(float length)
	{
		this.directionX = length * (float)Math.Sin(AngleHelper.ᜅ(this.RotationAngle()));
		this.directionY = length * (float)Math.Sin(AngleHelper.ᜅ(this.PlotSize()));
		// Both components are scaled by the same ratio so that the direction stays the same.
		// Example: lsp 200 and 3 series give a limit of 50, so a directionY of 80 gets ratio 0.625
		// and becomes 50.
		if (Math.Abs(this.MaxDepthLength()) < Math.Abs(this.directionY))
		{
			float ratio = this.MaxDepthLength() / Math.Abs(this.directionY);
			this.directionY *= ratio;
			this.directionX *= ratio;
		}
	}

	private void AddDepthMargins()
	{
		// The label width goes to lsd unless FacesLeft, in which case it goes to lse.
		float labelWidth = this.ShowsDepthLabels() ? this.MaxLabelWidth() : 0f;
		if (!this.FacesLeft())
		{
			this.lsd += labelWidth;
		}
		else
		{
			this.lse += labelWidth;
		}
		if (this.directionX > 0f)
		{
			this.lse += this.directionX * this.SeriesCount();
			return;
		}
		// A negative directionX is subtracted, which adds its size to lsd. Example: -4 with 5
		// series adds 20.
		this.lsd -= this.directionX * this.SeriesCount();
	}

	private void RemoveDepthMargins()
	{
		// Exact inverse of AddDepthMargins, so the offset and label width must be unchanged since
		// they were added.
		float labelWidth = this.ShowsDepthLabels() ? this.MaxLabelWidth() : 0f;
		if (!this.FacesLeft())
		{
			this.lsd -= labelWidth;
		}
		else
		{
			this.lse -= labelWidth;
		}
		if (this.directionX > 0f)
		{
			this.lse -= this.directionX * this.SeriesCount();
			return;
		}
		this.lsd += this.directionX * this.SeriesCount();
	}

	private void AddVerticalDepthMargin()
	{
		// A positive directionY adds depth to lsf; otherwise lsg grows by the size of the depth.
		if (this.directionY > 0f)
		{
			this.lsf += this.directionY * this.SeriesCount();
			return;
		}
		this.lsg -= this.directionY * this.SeriesCount();
	}

	private void EnsureMinimumMargins()
	{
		// Each margin is raised to at least its extent, either the full depth or, on the far side,
		// ᜰ() or lsq().
		this.lsd = Math.Max(this.lsd, this.LeftExtent());
		this.lse = Math.Max(this.lse, this.RightExtent());
		this.lsf = Math.Max(this.lsf, this.TopExtent());
		this.lsg = Math.Max(this.lsg, this.BottomExtent());
	}

	private AxisPolygon CreateWall(PointF corner1, PointF corner2, PointF corner3, PointF corner4, ChartDataSet fill, ShapeStyle style, bool useWallOptions)
	{
		// The corners are joined in the order given. useWallOptions picks which options source
		// styles the polygon, which is then added to lsk.ᜅ().
		AxisPolygon polygon = AxisPolygon.ᜀ(new PointF[] { corner1, corner2, corner3, corner4 }, true);
		if (!useWallOptions)
		{
			AxisUtilities.ᜀ(polygon, fill, style, (ChartOptions)this.lsk.ᜄ().jii(), 0);
		}
		else
		{
			AxisUtilities.ᜀ(polygon, fill, style, (ChartOptions)this.lsk.ᜄ().ᜎ(), 0);
		}
		this.lsk.ᜅ().ᜁ((sprᮡ)polygon);
		return polygon;
	}

	private void DrawDepthLabel(int index, PointF start, PointF end)
	{
		if (!this.ShowsDepthLabels())
		{
			return;
		}
		if (index < 0 || index >= this.lsu.ᜏ().Count)
		{
			return;
		}
		LabelLayout layout = this.CreateLabelLayout((ISeries)this.lsu.ᜏ()[index]);
		float offset;
		// Facing left, the label starts a gap of ᜆ() to the right of the anchor; otherwise it ends
		// that gap to the left.
		if (this.FacesLeft())
		{
			offset = this.ParentAxis().ᜆ();
		}
		else
		{
			RectangleF labelBounds = layout.ᜂ();
			offset = -(labelBounds.Width + this.ParentAxis().ᜆ());
		}
		PointF anchor;
		// Labels sit at the midpoint of their depth segment, or at its start when IsInverted; they
		// are centred vertically by half their height.
		if (this.IsInverted())
		{
			anchor = new PointF(start.X + offset, start.Y);
		}
		else
		{
			anchor = new PointF((start.X + end.X) / 2f + offset, (start.Y + end.Y) / 2f);
		}
		AxisTransform transform = layout.ᜃ().ᜀ();
		RectangleF size = layout.ᜂ();
		transform.ᜀ(anchor.X, anchor.Y - size.Height / 2f);
		this.lsk.ᜅ().ᜁ((sprᮡ)layout.ᜃ());
	}

	private float MeasureMaxLabelWidth()
	{
		float width = 0f;
		// Returns 0 when there are no series.
		foreach (ISeries series in this.lsu.ᜏ())
		{
			LabelLayout layout = this.CreateLabelLayout(series);
			RectangleF bounds = layout.ᜂ();
			width = Math.Max(width, bounds.Width);
		}
		return width;
	}

	private LabelLayout CreateLabelLayout(ISeries series)
	{
		LabelFormat format = AxisUtilities.ᜃ(series.ᜇ());
		return LabelLayout.ᜀ(format, this.ParentAxis().lvz(), this.ParentAxis().ᜅ(), this.lsk.ᜄ().ᜑ().ᜁ(), this.lsk.ᜄ().ᜑ().ᜀ(), this.lsk.ᜈ(), this.lsk, (ChartOptions)this.lsk.ᜄ().ᜊ(), false);
	}

	internal float DirectionX()
	{
		return this.directionX;
	}

	internal float DirectionY()
	{
		return this.directionY;
	}

	internal AxisData ParentAxis()
	{
		// Looked up again on every call, using the id in the AxIdZ attribute.
		return this.lsv.ᜈ().ᜀ((int)this.lsu.ᜐ().ᜀ(DmlChartAttrs.AxIdZ));
	}

	private AxisTransform DepthStep()
	{
		// Built once from the offset current at the first call and never rebuilt, so directionX
		// and directionY must be final by then.
		if (AxisTransform.ᜁ(this.depthStep, (AxisTransform)null))
		{
			this.depthStep = new AxisTransform();
			this.depthStep.ᜀ(this.directionX * this.SeriesCount(), -this.directionY * this.SeriesCount());
		}
		return this.depthStep;
	}

	protected virtual int SeriesCount()
	{
		// Falls back to 1 without a parent axis, so the depth products still give one step.
		return (this.ParentAxis() == null) ? 1 : this.lsu.ᜏ().Count;
	}

	protected virtual bool IsInverted()
	{
		return false;
	}

	protected virtual int PlotSize()
	{
		return this.ChartContext().ᜄ();
	}

	protected virtual int RotationAngle()
	{
		return this.ChartContext().ᜁ();
	}

	protected ChartContext ChartContext()
	{
		return this.lsv.ᜄ();
	}

	private float MaxDepthLength()
	{
		// The total vertical depth is capped at three quarters of lsp, shared out per series.
		return this.lsp() * 3f / 4f / this.SeriesCount();
	}

	private float LeftExtent()
	{
		if (this.directionX > 0f)
		{
			return this.ᜰ();
		}
		return Math.Abs(this.directionX * this.SeriesCount());
	}

	private float RightExtent()
	{
		if (this.directionX < 0f)
		{
			return this.ᜰ();
		}
		return Math.Abs(this.directionX * this.SeriesCount());
	}

	private float TopExtent()
	{
		if (this.directionY < 0f)
		{
			return this.lsq();
		}
		return Math.Abs(this.directionY * this.SeriesCount());
	}

	private float BottomExtent()
	{
		if (this.directionY > 0f)
		{
			return this.lsq();
		}
		return Math.Abs(this.directionY * this.SeriesCount());
	}

	private AxisStyle FloorStyle()
	{
		return this.lsv.ᜌ();
	}

	private AxisStyle BackWallStyle()
	{
		return this.lsv.ᜇ();
	}

	private AxisStyle SideWallStyle()
	{
		return this.lsv.ᜆ();
	}

	private bool FacesLeft()
	{
		return this.RotationAngle() < 180;
	}

	private float MaxLabelWidth()
	{
		if (!this.maxLabelWidthMeasured)
		{
			this.maxLabelWidth = this.MeasureMaxLabelWidth();
			this.maxLabelWidthMeasured = true;
		}
		return this.maxLabelWidth;
	}

	private bool ShowsDepthLabels()
	{
		// Labels are hidden for a negative PlotSize, a missing parent axis, or when parent ᜀ() or
		// lvr() is set.
		if (this.PlotSize() < 0)
		{
			return false;
		}
		if (this.ParentAxis() == null)
		{
			return false;
		}
		if (this.ParentAxis().ᜀ())
		{
			return false;
		}
		return !this.ParentAxis().lvr();
	}

	private int LabelInterval()
	{
		// The interval depends on directionY and the parent's lvz() value.
		return AxisUtilities.ᜀ(this.directionY, this.ParentAxis().lvz(), this.lsk);
	}
}
