/*
 * Lays out and draws a bar chart that gains a depth dimension: lti and ltj hold the per-segment
 * horizontal and vertical offset, and DepthTransform moves a front point across all segments to
 * the back. SetLength derives those offsets from the two angles, then ComputeMargins and
 * ComputeTitleArea widen the margins so the shifted content fits. LayoutBars adds the back wall,
 * side wall and floor polygons. DrawTickMarks, DrawGridLines and DrawAxisSegments step along the
 * depth direction one segment or unit at a time, and place series labels between tick positions.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class PolarBarChart : CartesianChartLayout
{
	internal PolarBarChart(ChartContext context, ChartFrame frame, ChartDataSet dataSet, RectangleF bounds, bool horizontal)
		: base(context, frame, dataSet, bounds, horizontal)
	{
		Config.ᜂ();
		EnsureMinimumMargins();
	}

	public override void LayoutBars()
	{
		// a and b share lsh's value, as do c and d; a and c share lsg's value, as do b and d. e to
		// h are the same four corners moved by DepthTransform.
		PointF a = ComputeDataPoint(lsg.ᜬ().ᜋ(), lsh.ᜬ().ᜋ());
		PointF b = ComputeDataPoint(lsg.ᜬ().ᜈ(), lsh.ᜬ().ᜋ());
		PointF c = ComputeDataPoint(lsg.ᜬ().ᜋ(), lsh.ᜬ().ᜈ());
		PointF d = ComputeDataPoint(lsg.ᜬ().ᜈ(), lsh.ᜬ().ᜈ());
		PointF e = DepthTransform.ᜀ(a);
		PointF f = DepthTransform.ᜀ(b);
		PointF g = DepthTransform.ᜀ(c);
		PointF h = DepthTransform.ᜀ(d);

		if (BackWallStyle != null)
		{
			// The order e, f, h, g walks around the shifted quadrilateral so the outline does not
			// cross itself.
			ElementKey backWall = CreateWall(e, f, h, g, BackWallStyle.ᜀ(), BackWallStyle.ᜂ(), true);
			backWall.ᜀ(ShapeScaler.ᜀ(backWall.ᜈ(), 100f));
		}

		if (SideWallStyle != null)
		{
			// Joins the front edge a–c to its shifted copy g–e, giving a face that spans the full
			// depth.
			ElementKey sideWall = CreateWall(a, c, g, e, SideWallStyle.ᜀ(), SideWallStyle.ᜂ(), true);
			sideWall.ᜀ(ShapeScaler.ᜀ(sideWall.ᜈ(), 50f));
		}

		PointF floorStart;
		PointF floorEnd;
		// lsi decides which axis takes the ᜄ value, so the floor edge runs along the other axis.
		if (lsi)
		{
			floorStart = ComputeDataPoint(lsg.ᜬ().ᜋ(), lsh.ᜬ().ᜄ());
			floorEnd = ComputeDataPoint(lsg.ᜬ().ᜈ(), lsh.ᜬ().ᜄ());
		}
		else
		{
			floorStart = ComputeDataPoint(lsg.ᜬ().ᜄ(), lsh.ᜬ().ᜋ());
			floorEnd = ComputeDataPoint(lsg.ᜬ().ᜄ(), lsh.ᜬ().ᜈ());
		}
		PointF floorStartShifted = DepthTransform.ᜀ(floorStart);
		PointF floorEndShifted = DepthTransform.ᜀ(floorEnd);

		if (FloorStyle != null)
		{
			// The two front points followed by their shifted copies in reverse order close the
			// floor polygon.
			ElementKey floor = CreateWall(floorStart, floorEnd, floorEndShifted, floorStartShifted, FloorStyle.ᜀ(), FloorStyle.ᜂ(), true);
			floor.ᜀ(ShapeScaler.ᜀ(floor.ᜈ(), 75f));
		}
	}

	public override RectangleF GetBounds()
	{
		// A negative lti pushes content left, so x moves back by the whole depth. For example, lti
		// = -4 and 3 segments give x = lsc - 12 and a width 12 larger.
		float x = lti < 0f ? lsc + lti * SegmentCount : lsc;
		float y = ltj > 0f ? lse - ltj * SegmentCount : lse;
		float width = ᜯ() + Math.Abs(lti) * SegmentCount;
		float height = lso() + Math.Abs(ltj) * SegmentCount;
		return new RectangleF(x, y, width, height);
	}

	internal ClipRegion GetOffsetPoint(int index, int gapDepth)
	{
		// Example with gapDepth 150 and lti 10: 10 / 2.5 * 0.75 = 3, plus 10 * index, so index 2
		// gives 23. The y value follows the same formula with ltj and is negated.
		float x = lti / (1 + gapDepth / 100f) * (gapDepth / 200f) + lti * index;
		float y = ltj / (1 + gapDepth / 100f) * (gapDepth / 200f) + ltj * index;
		ClipRegion result = new ClipRegion();
		result.ᜀ(x, 0f - y);
		return result;
	}

	internal ClipRegion GetRadialPoint(int gapDepth)
	{
		// Each per-segment offset is divided by (1 + gapDepth/100). gapDepth 150 turns lti 10 into
		// 4.
		float x = lti / (1 + gapDepth / 100f);
		float y = ltj / (1 + gapDepth / 100f);
		ClipRegion result = new ClipRegion();
		result.ᜀ(x, 0f - y);
		return result;
	}

	protected override void ComputeMargins()
	{
		base.ComputeMargins();
		UpdateScale();
		ApplyHorizontalDepthMargins();
	}

	protected override void ComputeTitleArea()
	{
		base.ComputeTitleArea();
		// The revert must run before UpdateScale changes lti. Otherwise the amounts subtracted
		// would not match the ones ComputeMargins added, and the margins would drift.
		RevertHorizontalDepthMargins();
		UpdateScale();
		ApplyHorizontalDepthMargins();
		ApplyVerticalDepthMargins();
	}

	protected override AxisLabelElement BuildXAxisTicks()
	{
		AxisLabelElement labels = base.BuildXAxisTicks();
		// The ᜉ call applies only when StartAngle is negative and the axis is at the bottom.
		// Top-positioned labels are instead moved by the full depth offset.
		if (StartAngle < 0 && lsg.ᜪ() == AxisPosition.Bottom)
		{
			labels.ᜉ();
		}
		if (lsg.ᜪ() == AxisPosition.Top)
		{
			labels.ᜀ(new ClipRegion());
			labels.ᜀ().ᜁ(DepthTransform);
		}
		return labels;
	}

	protected override AxisLabelElement BuildYAxisTicks()
	{
		AxisLabelElement labels = base.BuildYAxisTicks();
		bool shift;
		// Labels get the depth offset on the right side when EndAngle is below 180, and on the
		// left side otherwise.
		if (EndAngle < 180)
		{
			shift = lsh.ᜪ() == AxisPosition.Right;
		}
		else
		{
			shift = lsh.ᜪ() == AxisPosition.Left;
		}
		if (shift)
		{
			labels.ᜀ(new ClipRegion());
			labels.ᜀ().ᜁ(DepthTransform);
		}
		return labels;
	}

	protected override void DrawAxisSegments(ChartAxis axis, PointF start, PointF end, bool isVertical, bool isMajor)
	{
		ChartTextItem[] items = isMajor ? axis.ᜬ().ᜇ() : axis.ᜬ().ᜊ();
		AxisSeries lineStyle = isMajor ? axis.lvs() : axis.ᜧ();
		for (int index = 0; index < items.Length; index++)
		{
			ChartTextItem item = items[index];
			// Each gridline is a three-point polyline joining a front point and its depth-shifted
			// copy. The point order is reversed when axis.ᜋ() holds and EndAngle is at least 180.
			PointF point = ComputeDataPoint(item.ᜀ(), item.ᜀ());
			PointF from = isVertical ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
			PointF to = isVertical ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
			PointF shiftedFrom = DepthTransform.ᜀ(from);
			PointF shiftedTo = DepthTransform.ᜀ(to);
			if (axis.ᜋ() && EndAngle >= 180)
			{
				ᜁ(new PointF[] { shiftedFrom, shiftedTo, to }, lineStyle, isMajor);
			}
			else
			{
				ᜁ(new PointF[] { from, shiftedFrom, shiftedTo }, lineStyle, isMajor);
			}
		}
	}

	protected override void DrawTickMarks()
	{
		if (StartAngle < 0 || ActiveAxis == null || ActiveAxis.lvq())
		{
			return;
		}

		PointF start = ComputeDataPoint(lsg.ᜬ().ᜋ(), lsh.ᜬ().ᜄ());
		PointF end = ComputeDataPoint(lsg.ᜬ().ᜈ(), lsh.ᜬ().ᜄ());
		PointF leftPoint = start.X < end.X ? start : end;
		PointF rightPoint = start.X > end.X ? start : end;
		// Ticks start at the left end, or at the right end when EndAngle is below 180, and advance
		// by (lti, -ltj) per segment.
		PointF current = IsRotatedLeft ? rightPoint : leftPoint;

		ClipRegion step = new ClipRegion();
		step.ᜀ(lti, 0f - ltj);

		// The loop visits SegmentCount + 1 tick positions. The last pass produces a label index of
		// -1 or Count, which DrawSeriesLabel rejects.
		for (int index = 0; index <= SegmentCount; index++)
		{
			if (ActiveAxis.lvt() != TickMark.None)
			{
				float from = current.X;
				float to = current.X;
				switch (ActiveAxis.lvt())
				{
					case TickMark.Cross:
						from += lsh.ᜑ();
						to -= lsh.ᜑ();
						break;
					case TickMark.Inside:
						from += IsRotatedLeft ? -lsh.ᜑ() : lsh.ᜑ();
						break;
					case TickMark.Outside:
						from += IsRotatedLeft ? lsh.ᜑ() : -lsh.ᜑ();
						break;
				}
				ᜀ(new PointF(from, current.Y), new PointF(to, current.Y), lsh.ᜅ());
			}

			PointF previous = current;
			current = step.ᜀ(current);

			if (index % LabelStep == 0)
			{
				// With MaxMin orientation and 4 items, index 0 maps to label 3, so the labels run
				// in reverse.
				int labelIndex = ActiveAxis.ᜈ().ᜁ() == Orientation.MaxMin
					? lst.ᜏ().Count - (index + 1)
					: index;
				DrawSeriesLabel(labelIndex, previous, current);
			}
		}
	}

	protected override void DrawGridLines()
	{
		if (ActiveAxis == null || ActiveAxis.lvq())
		{
			return;
		}

		// A NaN major unit falls back to 1, and a NaN minor unit to half the major unit, so 1
		// gives 0.5.
		double majorUnit = double.IsNaN(ActiveAxis.ᜊ()) ? 1.0 : ActiveAxis.ᜊ();
		double minorUnit = double.IsNaN(ActiveAxis.ᜟ()) ? majorUnit / 2.0 : ActiveAxis.ᜟ();

		if (ActiveAxis.ᜧ() != null)
		{
			DrawDepthGridLines(ActiveAxis.ᜧ(), minorUnit, false);
		}
		if (ActiveAxis.lvs() != null)
		{
			DrawDepthGridLines(ActiveAxis.lvs(), majorUnit, true);
		}
		base.DrawGridLines();
	}

	private void DrawDepthGridLines(AxisSeries lineStyle, double unit, bool isMajor)
	{
		if (lineStyle == null)
		{
			return;
		}

		ClipRegion step = new ClipRegion();
		step.ᜀ(lti * (float)unit, -ltj * (float)unit);
		PointF horizontalStart = ComputeDataPoint(lsg.ᜬ().ᜋ(), lsh.ᜬ().ᜄ());
		PointF horizontalEnd = ComputeDataPoint(lsg.ᜬ().ᜈ(), lsh.ᜬ().ᜄ());
		PointF verticalStart = ComputeDataPoint(lsg.ᜬ().ᜄ(), lsh.ᜬ().ᜋ());
		PointF verticalEnd = ComputeDataPoint(lsg.ᜬ().ᜄ(), lsh.ᜬ().ᜈ());
		// The count is truncated. SegmentCount 3 with unit 0.5 gives 6, which draws 7 pairs of
		// lines, each pair moved by unit times the per-segment offset.
		int count = (int)(SegmentCount / unit);

		for (int index = 0; index <= count; index++)
		{
			ᜀ(horizontalStart, horizontalEnd, lineStyle, isMajor);
			ᜀ(verticalStart, verticalEnd, lineStyle, isMajor);
			horizontalStart = step.ᜀ(horizontalStart);
			horizontalEnd = step.ᜀ(horizontalEnd);
			verticalStart = step.ᜀ(verticalStart);
			verticalEnd = step.ᜀ(verticalEnd);
		}
	}

	protected virtual void UpdateScale()
	{
		// The plot width or height is picked by lsi, divided by lst.gzx(), and passed through
		// ChartHelper.ᜀ before becoming the depth length.
		float size = lsi ? ᜯ() : lso();
		float length = size / lst.gzx();
		float depth = ChartHelper.ᜀ(lst, length, Config.ᜃ());
		SetLength(depth);
	}

	protected void SetLength(float length)
	{
		lti = length * (float)Math.Sin(MathHelper2.ᜅ(EndAngle));
		ltj = length * (float)Math.Sin(MathHelper2.ᜅ(StartAngle));
		// Scaling both offsets by the same factor keeps their ratio. For example, ltj 20 with a
		// limit of 15 scales both by 0.75.
		if (Math.Abs(MaxDepthOffset) < Math.Abs(ltj))
		{
			float scale = MaxDepthOffset / Math.Abs(ltj);
			ltj *= scale;
			lti *= scale;
		}
	}

	private void ApplyHorizontalDepthMargins()
	{
		float labelWidth = HasSeriesLabels ? MaxLabelWidth : 0f;
		// The series label width goes on the right when EndAngle is below 180, otherwise on the
		// left.
		if (IsRotatedLeft)
		{
			lsd += labelWidth;
		}
		else
		{
			lsc += labelWidth;
		}
		if (lti > 0f)
		{
			lsd += lti * SegmentCount;
		}
		else
		{
			// lti is negative here, so subtracting it widens lsc by the depth. lti = -4 over 3
			// segments adds 12.
			lsc -= lti * SegmentCount;
		}
	}

	private void RevertHorizontalDepthMargins()
	{
		// Subtracts exactly what ApplyHorizontalDepthMargins added, as long as lti, SegmentCount
		// and the label width are unchanged.
		float labelWidth = HasSeriesLabels ? MaxLabelWidth : 0f;
		if (IsRotatedLeft)
		{
			lsd -= labelWidth;
		}
		else
		{
			lsc -= labelWidth;
		}
		if (lti > 0f)
		{
			lsd -= lti * SegmentCount;
		}
		else
		{
			lsc += lti * SegmentCount;
		}
	}

	private void ApplyVerticalDepthMargins()
	{
		// A zero ltj takes the else branch and leaves lsf unchanged.
		if (ltj > 0f)
		{
			lse += ltj * SegmentCount;
		}
		else
		{
			lsf -= ltj * SegmentCount;
		}
	}

	private void EnsureMinimumMargins()
	{
		// lsc, lsd, lse and lsf are raised to at least the matching minimum, and never lowered.
		lsc = Math.Max(lsc, MinimumLeftMargin);
		lsd = Math.Max(lsd, MinimumRightMargin);
		lse = Math.Max(lse, MinimumTopMargin);
		lsf = Math.Max(lsf, MinimumBottomMargin);
	}

	private ElementKey CreateWall(PointF first, PointF second, PointF third, PointF fourth, AxisSeries lineStyle, ScaleMode fillMode, bool useFillColor)
	{
		ElementKey wall = ElementKey.ᜀ(new PointF[] { first, second, third, fourth }, true);
		// Every call here passes true; the flag only picks which lsj.ᜄ() value is cast to
		// ChartOrientation.
		if (useFillColor)
		{
			ChartHelper.ᜀ(wall, lineStyle, fillMode, (ChartOrientation)lsj.ᜄ().ᜎ(), 0);
		}
		else
		{
			ChartHelper.ᜀ(wall, lineStyle, fillMode, (ChartOrientation)lsj.ᜄ().jie(), 0);
		}
		// The wall is added to lsj.ᜅ() before being returned, so LayoutBars adjusts an element
		// that is already queued.
		lsj.ᜅ().ᜁ((DrawCommand)wall);
		return wall;
	}

	private void DrawSeriesLabel(int index, PointF start, PointF end)
	{
		if (!HasSeriesLabels)
		{
			return;
		}
		if (index < 0 || index >= lst.ᜏ().Count)
		{
			return;
		}

		TextLabel label = CreateSeriesLabel((AxisItem)lst.ᜏ()[index]);
		float offset;
		if (IsRotatedLeft)
		{
			offset = ActiveAxis.ᜆ();
		}
		else
		{
			// Without left rotation the label sits left of the point by its own width plus the
			// axis gap.
			offset = -(label.ᜂ().Width + ActiveAxis.ᜆ());
		}

		PointF location;
		if (IsStacked)
		{
			location = new PointF(start.X + offset, start.Y);
		}
		else
		{
			// Stacked charts anchor the label at the segment start; other charts use the segment
			// midpoint. Subtracting half the height centres the label vertically.
			location = new PointF((start.X + end.X) / 2f + offset, (start.Y + end.Y) / 2f);
		}

		ClipRegion transform = label.ᜃ().ᜀ();
		transform.ᜀ(location.X, location.Y - label.ᜂ().Height / 2f);
		lsj.ᜅ().ᜁ((DrawCommand)label.ᜃ());
	}

	private float ComputeMaxLabelWidth()
	{
		// Builds a label for every series item, so the result is 0 when lst.ᜏ() is empty.
		float maxWidth = 0f;
		foreach (AxisItem item in lst.ᜏ())
		{
			TextLabel label = CreateSeriesLabel(item);
			maxWidth = Math.Max(maxWidth, label.ᜂ().Width);
		}
		return maxWidth;
	}

	private TextLabel CreateSeriesLabel(AxisItem item)
	{
		FontDescriptor font = ChartHelper.ᜃ(item.ᜇ());
		return TextLabel.ᜀ(font, ActiveAxis.lvy(), ActiveAxis.ᜅ(), lsj.ᜄ().ᜑ().ᜁ(), lsj.ᜄ().ᜑ().ᜀ(), lsj.ᜈ(), lsj, (ChartOrientation)lsj.ᜄ().ᜊ(), false);
	}

	internal float OffsetX
	{
		get { return lti; }
	}

	internal float OffsetY
	{
		get { return ltj; }
	}

	internal ChartAxis ActiveAxis
	{
		// Re-resolved on each access from lst's AxIdZ attribute.
		get { return lsu.ᜈ().ᜀ((int)lst.ᜐ().ᜀ(DmlChartAttrs.AxIdZ)); }
	}

	private ClipRegion DepthTransform
	{
		get
		{
			// Created on first use and stored in lth, so it keeps the lti, ltj and SegmentCount
			// values from that moment. The y offset is negated.
			if (ClipRegion.ᜁ(lth, (ClipRegion)null))
			{
				lth = new ClipRegion();
				lth.ᜀ(lti * SegmentCount, -ltj * SegmentCount);
			}
			return lth;
		}
	}

	protected virtual int SegmentCount
	{
		get
		{
			if (ActiveAxis != null)
			{
				// Falls back to 1 when no axis resolves, which keeps the divisions and loops over
				// segments defined.
				return lst.ᜏ().Count;
			}
			return 1;
		}
	}

	protected virtual bool IsStacked
	{
		get { return false; }
	}

	protected virtual int StartAngle
	{
		get { return Config.ᜄ(); }
	}

	protected virtual int EndAngle
	{
		get { return Config.ᜁ(); }
	}

	protected ChartSettings Config
	{
		get { return lsu.ᜄ(); }
	}

	private float MaxDepthOffset
	{
		// Three quarters of lso(), shared evenly across the segments.
		get { return lso() * 3f / 4f / SegmentCount; }
	}

	private float MinimumLeftMargin
	{
		get
		{
			// When lti is zero or negative, the depth extends left, so the left minimum is the
			// full depth. Otherwise ᜰ() applies.
			if (!(lti > 0f))
			{
				return Math.Abs(lti * SegmentCount);
			}
			return ᜰ();
		}
	}

	private float MinimumRightMargin
	{
		get
		{
			if (!(lti < 0f))
			{
				return Math.Abs(lti * SegmentCount);
			}
			return ᜰ();
		}
	}

	private float MinimumTopMargin
	{
		get
		{
			// When ltj is zero or positive, the top must hold the full depth; otherwise lsp()
			// applies.
			if (!(ltj < 0f))
			{
				return Math.Abs(ltj * SegmentCount);
			}
			return lsp();
		}
	}

	private float MinimumBottomMargin
	{
		get
		{
			if (!(ltj > 0f))
			{
				return Math.Abs(ltj * SegmentCount);
			}
			return lsp();
		}
	}

	private StyleDefinition FloorStyle
	{
		get { return lsu.ᜌ(); }
	}

	private StyleDefinition BackWallStyle
	{
		get { return lsu.ᜇ(); }
	}

	private StyleDefinition SideWallStyle
	{
		get { return lsu.ᜆ(); }
	}

	private bool IsRotatedLeft
	{
		get { return EndAngle < 180; }
	}

	private float MaxLabelWidth
	{
		get
		{
			// Computed once and cached through the ltl flag.
			if (!ltl)
			{
				ltk = ComputeMaxLabelWidth();
				ltl = true;
			}
			return ltk;
		}
	}

	private bool HasSeriesLabels
	{
		get
		{
			// Labels are suppressed when StartAngle is negative, no axis resolves, or the axis
			// flags ᜀ() or lvq() are set.
			if (StartAngle < 0 || ActiveAxis == null || ActiveAxis.ᜀ())
			{
				return false;
			}
			return !ActiveAxis.lvq();
		}
	}

	private int LabelStep
	{
		get { return ChartHelper.ᜀ(ltj, ActiveAxis.lvy(), lsj); }
	}
}
