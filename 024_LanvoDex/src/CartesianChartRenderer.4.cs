/*
 * Maps axis values to pixel positions in a Cartesian plot area and draws the axis lines, tick
 * marks, gridlines and tick labels from those positions. ToPlotPoint is the one conversion every
 * drawing method uses. It subtracts the scale minimum, multiplies by pixels per unit, flips for
 * reversed axes and for screen y growing downward, and adds the left and top margins.
 * LayoutChartElements sets those four margins: first from label sizes, then for a data-table label
 * block, then for axes crossing inside the other's range, and last up to the default minimums. The
 * tick-mark builders push a group on Context, draw into it and pop it, so labels drawn in between
 * land in the returned element.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Represents common implementation of Cartesian chart rendering
/// </summary>
internal class CartesianChartRenderer : ChartRendererBase
{
	/// <summary>
	/// The point where the axes cross, from each axis's crossing value passed through ToPlotPoint.
	/// </summary>
	public override PointF GetOrigin()
	{
		return ToPlotPoint(HorizontalAxis.GetScale().GetCrossingValue(), VerticalAxis.GetScale().GetCrossingValue());
	}

	/// <summary>
	/// When IsColumnLayout is false, horzVal and vertVal trade axes. The result is then moved right
	/// by half a horizontal step and up by half a vertical step when the matching axis is between
	/// categories. For example, PlanarWidth 400 with 5 major values gives a step of 100 and a shift
	/// of 50.
	/// </summary>
	public override PointF GetAxisCoordinate(float horzVal, float vertVal)
	{
		float val;
		PointF point;

		val = IsColumnLayout ? horzVal : vertVal;
		float vert = IsColumnLayout ? vertVal : horzVal;

		point = ToPlotPoint(val, vert);

		return new PointF(point.X + ShiftToMids, point.Y - CalculateMajorShift);
	}

	/// <summary>
	/// Example: minimum 0, span 10 and PlanarWidth 200 give 20 px per unit, so a value of 3 gives x
	/// = 60 + LeftMargin. A reversed axis gives 200 - 60 = 140 instead. Unreversed y is measured up
	/// from PlanarHeight because screen y grows downward.
	/// </summary>
	protected PointF ToPlotPoint(float horzValue, float vertValue)
	{
		horzValue -= HorizontalAxis.GetScale().GetMinimum();
		vertValue -= VerticalAxis.GetScale().GetMinimum();

		float x;
		if (HorizontalAxis.IsReversed())
		{
			x = PlanarWidth - horzValue * HorizontalUnitInPixels;
		}
		else
		{
			x = horzValue * HorizontalUnitInPixels;
		}
		x += LeftMargin;

		float y;
		if (VerticalAxis.IsReversed())
		{
			y = vertValue * VerticalUnitInPixels;
		}
		else
		{
			y = PlanarHeight - vertValue * VerticalUnitInPixels;
		}
		y += TopMargin;

		return new PointF(x, y);
	}

	/// <summary>
	/// Only the Y values of start and end matter here, since each vertical line takes its X from
	/// its own value. Minor lines are drawn before major ones.
	/// </summary>
	protected override void DrawPrimaryGridlines()
	{
		PointF start = ToPlotPoint(HorizontalAxis.GetScale().GetCrossingValue(), VerticalAxis.GetScale().GetMinimum());
		PointF end = ToPlotPoint(HorizontalAxis.GetScale().GetCrossingValue(), VerticalAxis.GetScale().GetMaximum());

		if (HorizontalAxis.GetMinorGridlines() != null)
		{
			DrawAxisLines(HorizontalAxis, start, end, true, false);
		}

		if (HorizontalAxis.GetMajorGridlines() != null)
		{
			DrawAxisLines(HorizontalAxis, start, end, true, true);
		}
	}

	protected override void DrawSecondaryGridlines()
	{
		PointF start = ToPlotPoint(HorizontalAxis.GetScale().GetMinimum(), VerticalAxis.GetScale().GetCrossingValue());
		PointF end = ToPlotPoint(HorizontalAxis.GetScale().GetMaximum(), VerticalAxis.GetScale().GetCrossingValue());

		if (VerticalAxis.GetMinorGridlines() != null)
		{
			DrawAxisLines(VerticalAxis, start, end, false, false);
		}

		if (VerticalAxis.GetMajorGridlines() != null)
		{
			DrawAxisLines(VerticalAxis, start, end, false, true);
		}
	}

	/// <summary>
	/// Each value is passed as both coordinates. Only the coordinate across the line direction is
	/// kept: X for vertical lines, Y for horizontal ones. The other end points come from start and
	/// end.
	/// </summary>
	protected virtual void DrawAxisLines(AxisModel axis, PointF start, PointF end, bool verticalLines, bool major)
	{
		DataPoint[] values = major ? axis.GetScale().GetMajorValues() : axis.GetScale().GetMinorValues();
		AxisLine line = major ? axis.GetMajorGridlines() : axis.GetMinorGridlines();

		for (int i = 0; i < values.Length; i++)
		{
			DataPoint point = values[i];
			PointF location = ToPlotPoint(point.GetValue(), point.GetValue());

			PointF from = verticalLines ? new PointF(location.X, start.Y) : new PointF(start.X, location.Y);
			PointF to = verticalLines ? new PointF(location.X, end.Y) : new PointF(end.X, location.Y);

			DrawLine(from, to, line, major);
		}
	}

	/// <summary>
	/// Obtains ticks for horizontal axis
	/// </summary>
	/// <returns>Element holding the axis line, ticks and labels</returns>
	protected override VisualElement BuildPrimaryTickMarks()
	{
		// The axis line runs from the scale minimum to the maximum at the height where the
		// vertical axis crosses.
		PointF startLocation = ToPlotPoint(HorizontalAxis.GetScale().GetMinimum(),
									VerticalAxis.GetScale().GetCrossingValue());
		PointF endLocation = ToPlotPoint(HorizontalAxis.GetScale().GetMaximum(),
									VerticalAxis.GetScale().GetCrossingValue());

		VisualElement shape = new VisualElement();
		// Everything drawn until PopGroup, including labels added through GetCurrentGroup, is
		// collected into shape.
		Context.PushGroup(shape);

		DrawLine(startLocation, endLocation, HorizontalAxis.GetOutline());

		for (int i = 0; i < HorizontalAxis.GetScale().GetMajorValues().Length; ++i)
		{
			DataPoint dataValue = HorizontalAxis.GetScale().GetMajorValues()[i];

			// A hidden value skips both its tick and its label, but i still counts it, so the skip
			// and label intervals stay tied to the index.
			if (!dataValue.IsVisible())
			{
				continue;
			}

			PointF location = ToPlotPoint(dataValue.GetValue(), VerticalAxis.GetScale().GetCrossingValue());

			if (HorizontalAxis.GetMajorTickMark() != TickMark.None)
			{
				float perpendStart = location.Y;
				float perpendEnd = location.Y;

				TickMark tickMark = HorizontalAxis.GetMajorTickMark();

				// Ticks extend in y, which grows downward. Example with location.Y 300 and size 5:
				// Cross draws 305 to 295. Outside on a bottom axis draws 305 to 300. Inside on a
				// top axis also extends downward, into the plot.
				switch (tickMark)
				{
					case TickMark.Cross:
						perpendStart += HorizontalAxis.GetTickMarkSize();
						perpendEnd -= HorizontalAxis.GetTickMarkSize();

						break;

					case TickMark.Inside:

						if (HorizontalAxis.GetPosition() == AxisPosition.Top)
						{
							perpendStart += HorizontalAxis.GetTickMarkSize();
						}
						else
						{
							perpendStart -= HorizontalAxis.GetTickMarkSize();
						}

						break;

					case TickMark.None:

						break;
					case TickMark.Outside:

						if (HorizontalAxis.GetPosition() == AxisPosition.Bottom)
						{
							perpendStart += HorizontalAxis.GetTickMarkSize();
						}
						else
						{
							perpendStart -= HorizontalAxis.GetTickMarkSize();
						}

						break;
				}

				// A skip of 0 draws every tick; a skip of 3 draws ticks at indexes 0, 3, 6 and so
				// on.
				if (i == 0 || HorizontalAxis.GetTickMarkSkip() == 0 || i % HorizontalAxis.GetTickMarkSkip() == 0)
				{
					DrawLine(new PointF(location.X, perpendStart),
							new PointF(location.X, perpendEnd),
							HorizontalAxis.GetOutline());
				}
			}

			// With a label block in column layout, horizontal tick labels are not drawn here.
			if (LabelBlock != null && IsColumnLayout)
			{
				continue;
			}

			// An interval of 2 labels only the even indexes.
			if (i % HorizontalLabelInterval != 0)
			{
				continue;
			}

			DrawSeriesLabel(dataValue, false);
		}

		Context.PopGroup();

		return shape;
	}

	/// <summary>
	/// Obtains ticks for vertical axis
	/// </summary>
	/// <returns>Element holding the axis line, ticks and labels</returns>
	protected override VisualElement BuildSecondaryTickMarks()
	{
		// The vertical axis line runs from the scale minimum to the maximum at the x where the
		// horizontal axis crosses.
		PointF startLocation, endLocation;

		startLocation = ToPlotPoint(HorizontalAxis.GetScale().GetCrossingValue(),
									VerticalAxis.GetScale().GetMinimum());
		endLocation = ToPlotPoint(HorizontalAxis.GetScale().GetCrossingValue(),
									VerticalAxis.GetScale().GetMaximum());

		VisualElement shape = new VisualElement();
		Context.PushGroup(shape);

		DrawLine(startLocation, endLocation, VerticalAxis.GetOutline());

		for (int i = 0; i < VerticalAxis.GetScale().GetMajorValues().Length; ++i)
		{
			DataPoint dataValue = VerticalAxis.GetScale().GetMajorValues()[i];

			if (!dataValue.IsVisible())
			{
				continue;
			}

			PointF location = ToPlotPoint(HorizontalAxis.GetScale().GetCrossingValue(), dataValue.GetValue());

			if (VerticalAxis.GetMajorTickMark() != TickMark.None)
			{
				float tickStart = location.X;
				float tickEnd = location.X;

				TickMark tickMark = VerticalAxis.GetMajorTickMark();

				// Ticks extend in x. Inside on a left axis goes right, into the plot. Outside on a
				// right axis also goes right, away from the plot. Cross spans both sides.
				switch (tickMark)
				{
					case TickMark.Cross:
						tickStart += VerticalAxis.GetTickMarkSize();
						tickEnd -= VerticalAxis.GetTickMarkSize();

						break;

					case TickMark.Inside:
						if (VerticalAxis.GetPosition() == AxisPosition.Left)
						{
							tickStart += VerticalAxis.GetTickMarkSize();
						}
						else
						{
							tickStart -= VerticalAxis.GetTickMarkSize();
						}

						break;

					case TickMark.None:

						break;

					case TickMark.Outside:
						if (VerticalAxis.GetPosition() == AxisPosition.Right)
						{
							tickStart += VerticalAxis.GetTickMarkSize();
						}
						else
						{
							tickStart -= VerticalAxis.GetTickMarkSize();
						}

						break;
				}

				DrawLine(new PointF(tickStart, location.Y),
							new PointF(tickEnd, location.Y), VerticalAxis.GetOutline());
			}

			// Unlike the horizontal axis, every visible vertical tick is drawn; only the labels
			// are thinned by the interval.
			if (i % VerticalLabelInterval != 0)
			{
				continue;
			}

			DrawSeriesLabel(dataValue, true);
		}

		Context.PopGroup();

		return shape;
	}

	/// <summary>
	/// The label is anchored at its value on its own axis and at the other axis's label position.
	/// Its width is limited per axis, and it is offset by the position helpers. It is added to
	/// Context's current group, so it needs a group pushed first.
	/// </summary>
	protected override void DrawSeriesLabel(DataPoint point, bool vertical)
	{
		float horzValue = vertical ? HorizontalAxis.GetScale().GetLabelPosition() : point.GetValue();
		float vertValue = vertical ? point.GetValue() : VerticalAxis.GetScale().GetLabelPosition();
		AxisModel axis = vertical ? VerticalAxis : HorizontalAxis;
		PointF location = ToPlotPoint(horzValue, vertValue);

		float maxWidth = vertical ? VerticalLabelWidthLimit : HorizontalLabelWidth;
		AxisLabel label = point.CreateLabel(maxWidth, axis.GetTextProperties(), axis.GetOutline(), Context);

		PointF position = vertical
			? GetVerticalLabelPosition(axis, label, location)
			: GetHorizontalLabelPosition(axis, label, location);

		label.GetElement().Parent.Translate(position.X, position.Y);
		Context.GetCurrentGroup().Add(label.GetElement());
	}

	/// <summary>
	/// Places the block built by LayoutLabelBlock at the foot of the chart. In manual layout its
	/// top is at the bottom margin's top edge; otherwise it is raised by its own height. Its header
	/// sits just left of the plot, except in automatic non-column layout, where it starts at x 0.
	/// </summary>
	protected override void LayoutAxisTitle()
	{
		if (LabelBlock == null)
		{
			return;
		}

		float left = IsColumnLayout ? LeftMargin : 0f;
		float right = IsColumnLayout ? RightMargin : 0f;
		VisualElement element = LabelBlock.Render(left, right);

		float y;
		if (ManualLayout)
		{
			y = ChartBounds.Height - BottomMargin;
		}
		else
		{
			y = ChartBounds.Height - LabelBlock.GetHeight();
		}

		float x = LeftMargin - LabelBlock.GetHeaderWidth();
		if (!ManualLayout && !IsColumnLayout)
		{
			x = 0f;
		}

		// The rendered element gets a fresh group as parent so the translation moves it as one.
		element.Parent = new ElementGroup();
		element.Parent.Translate(x, y);
		Context.GetCurrentGroup().Add(element);
	}

	/// <summary>
	/// Centres the label on its value, less the half-step shift for between-category axes. Low
	/// labels end the label offset to the left of the axis; otherwise they start that far to the
	/// right. Example: location (50, 200), label height 12, no shift gives y = 194.
	/// </summary>
	private PointF GetVerticalLabelPosition(AxisModel axis, AxisLabel label, PointF location)
	{
		float x = location.X;
		float y = location.Y;

		y += -CalculateMajorShift - label.GetBounds().Height / 2f;

		if (axis.HasLowLabels())
		{
			x += -(label.GetBounds().Width + VerticalAxis.GetLabelOffset());
		}
		else
		{
			x += VerticalAxis.GetLabelOffset();
		}

		return new PointF(x, y);
	}

	/// <summary>
	/// Low labels start the offset below the axis; otherwise they end that far above it. For
	/// rotation between 0 and 90 degrees, low labels start at the tick. For rotation between 0 and
	/// -90, low labels end at the tick. Any other angle centres the label. The sine term nudges
	/// rotated text by half its height; -45 degrees and text height 10 give about -3.54.
	/// </summary>
	private PointF GetHorizontalLabelPosition(AxisModel axis, AxisLabel label, PointF location)
	{
		float x = location.X;
		float y = location.Y;

		if (axis.HasLowLabels())
		{
			y += HorizontalAxis.GetLabelOffset();
		}
		else
		{
			y += -(label.GetBounds().Height + HorizontalAxis.GetLabelOffset());
		}

		double degrees = HorizontalAxis.GetTextProperties().GetBodyProperties().GetRotation().GetDegrees();
		double radians = HorizontalAxis.GetTextProperties().GetBodyProperties().GetRotation().GetRadians();
		float textHeight = ChartMath.GetTextHeight(HorizontalAxis.GetTextProperties(), Context, false);
		float shift = (float)(textHeight / 2f * Math.Sin(radians));

		if (degrees > 0d && degrees < 90d)
		{
			if (axis.HasLowLabels())
			{
				x += ShiftToMids + shift;
			}
			else
			{
				x += ShiftToMids - label.GetBounds().Width + shift;
			}
		}
		else if (degrees < 0d && degrees > -90d)
		{
			if (axis.HasLowLabels())
			{
				x += ShiftToMids - label.GetBounds().Width + shift;
			}
			else
			{
				x += ShiftToMids + shift;
			}
		}
		else
		{
			x += ShiftToMids - label.GetBounds().Width / 2f;
		}

		return new PointF(x, y);
	}

	/// <summary>
	/// Divides one step among count items plus a gap of gapWidth percent of an item. Overlap
	/// percent is subtracted for each of the count - 1 neighbouring pairs. Example: step 100, count
	/// 3, gap 150 and overlap 0 give 100 / 4.5 ≈ 22.2. Overlap 100 gives 100 / 2.5 = 40.
	/// </summary>
	internal float ComputeScale(int count, int gapWidth, int overlap)
	{
		float step = IsColumnLayout ? GetValueStep() : VerticalValueStep;

		return step / (count + gapWidth / 100f - overlap / 100f * (count - 1));
	}

	/// <summary>
	/// The order matters. Label extents set margins, the label block adjusts them, the crossing
	/// step reads them, and the minimums are applied last so no margin ends below its default.
	/// </summary>
	protected override void LayoutChartElements()
	{
		ResolveHorizontalExtents();
		ResolveVerticalExtents();
		LayoutLabelBlock();
		AdjustMarginsForCrossing();
		EnsureMinimumMargins();
	}

	/// <summary>
	/// When an axis crosses inside the other axis's range, its labels can fall inside the plot. The
	/// outer margin on the label side is recomputed from how far the crossing sits from that edge.
	/// </summary>
	private void AdjustMarginsForCrossing()
	{
		if (HorizontalAxis.CrossesInsideRange())
		{
			if (HorizontalAxis.HasLowLabels())
			{
				BottomMargin = ComputeCrossingMargin(BottomMargin, ChartBounds.Height, VerticalCrossingOffset,
					VerticalAxis.GetScale().GetSpan(), DefaultVerticalMargin);
			}
			else
			{
				TopMargin = ComputeCrossingMargin(TopMargin, ChartBounds.Height, VerticalCrossingRemainder,
					VerticalAxis.GetScale().GetSpan(), DefaultVerticalMargin);
			}
		}

		if (VerticalAxis.CrossesInsideRange())
		{
			if (VerticalAxis.HasLowLabels())
			{
				LeftMargin = ComputeCrossingMargin(LeftMargin, ChartBounds.Width, HorizontalCrossingOffset,
					HorizontalAxis.GetScale().GetSpan(), GetLabelOverhang(true));
			}
			else
			{
				RightMargin = ComputeCrossingMargin(RightMargin, ChartBounds.Width, HorizontalCrossingRemainder,
					HorizontalAxis.GetScale().GetSpan(), GetLabelOverhang(false));
			}
		}
	}

	private void EnsureMinimumMargins()
	{
		EnsureMinimumHorizontalMargins();
		EnsureMinimumVerticalMargins();
	}

	private void EnsureMinimumHorizontalMargins()
	{
		LeftMargin = Math.Max(LeftMargin, DefaultHorizontalMargin);
		RightMargin = Math.Max(RightMargin, DefaultHorizontalMargin);
	}

	private void EnsureMinimumVerticalMargins()
	{
		TopMargin = Math.Max(TopMargin, DefaultVerticalMargin);
		BottomMargin = Math.Max(BottomMargin, DefaultVerticalMargin);
	}

	/// <summary>
	/// Compares the margin's share of the chart size with the crossing distance's share of the
	/// span. Example: margin 40, size 400 gives 0.1. Distance 3 of span 10 gives 0.3, so the
	/// fallback is returned. Distance 0.5 gives 0.05, so the margin shrinks to 0.95 × 40 = 38. NaN
	/// ratios also take the shrinking branch.
	/// </summary>
	private static float ComputeCrossingMargin(float margin, float size, float distance, float span, float fallback)
	{
		float marginRatio = margin / size;
		float distanceRatio = distance / span;

		if (!(marginRatio <= distanceRatio))
		{
			return (1f - distanceRatio) * margin;
		}

		return fallback;
	}

	/// <summary>
	/// The vertical labels' width plus offset goes on the side they sit on, and the other side gets
	/// the default. A deleted or label-hidden axis leaves the margins as they were before the
	/// minimums apply.
	/// </summary>
	protected virtual void ResolveHorizontalExtents()
	{
		if (!VerticalAxis.IsDeleted() && !VerticalAxis.AreLabelsHidden())
		{
			float width = VerticalLabelWidth + VerticalAxis.GetLabelOffset();
			LeftMargin = VerticalAxis.HasLowLabels() ? width : DefaultHorizontalMargin;
			RightMargin = VerticalAxis.HasLowLabels() ? DefaultHorizontalMargin : width;
		}

		EnsureMinimumHorizontalMargins();
	}

	/// <summary>
	/// Fitting comes first because it may rotate the labels, change HorizontalLabelWidth and widen
	/// the side margins. The label height is then measured at the chosen width.
	/// </summary>
	protected virtual void ResolveVerticalExtents()
	{
		if (HorizontalAxis.IsDeleted() || HorizontalAxis.AreLabelsHidden())
		{
			return;
		}

		FitHorizontalLabels();
		SizeF size = MeasureHorizontalLabels(HorizontalLabelWidth);
		float height = size.Height + HorizontalAxis.GetLabelOffset();

		TopMargin = HorizontalAxis.HasLowLabels() ? DefaultVerticalMargin : height;
		BottomMargin = HorizontalAxis.HasLowLabels() ? height : DefaultVerticalMargin;
	}

	/// <summary>
	/// Runs only when the chart has a data table. In column layout the block is based on the
	/// horizontal axis. Its header must fit in the left margin, and it replaces the bottom margin.
	/// Otherwise its height and the label offset are added below.
	/// </summary>
	private void LayoutLabelBlock()
	{
		if (Owner.GetChart().GetDataTable() == null)
		{
			return;
		}

		AxisModel axis = IsColumnLayout ? HorizontalAxis : VerticalAxis;
		LabelBlock = new AxisLabelBlock(Owner.GetChart(), axis, Context, ChartBounds, ManualLayout);

		if (IsColumnLayout)
		{
			LeftMargin = Math.Max(LeftMargin, LabelBlock.GetHeaderWidth());
		}

		float left = IsColumnLayout ? LeftMargin : 0f;
		float right = IsColumnLayout ? RightMargin : 0f;
		LabelBlock.Layout(left, right);

		if (!IsColumnLayout)
		{
			BottomMargin += LabelBlock.GetHeight() + HorizontalAxis.GetLabelOffset();
			return;
		}

		TopMargin = DefaultVerticalMargin;
		BottomMargin = LabelBlock.GetHeight();
	}

	/// <summary>
	/// An explicit rotation only limits the width to the smaller plot dimension. Otherwise the
	/// labels are tried at full width, then wrapped to the slot width. After that, the width is
	/// reset and the labels are turned to -45 degrees, unless manual layout leaves less room
	/// outside the chart than their diagonal. If the text height still fills a slot, they go to -90
	/// degrees and the margins saved before expansion are restored.
	/// </summary>
	private void FitHorizontalLabels()
	{
		HorizontalLabelWidth = PlanarWidth;

		if (!ByteConverter.IsUndefined(HorizontalAxis.GetTextProperties().GetBodyProperties().GetRotation().GetDegrees()))
		{
			HorizontalLabelWidth = Math.Min(PlanarWidth, PlanarHeight);
			return;
		}

		float slotWidth = GetLabelSlotWidth();
		SizeF size = MeasureHorizontalLabels(HorizontalLabelWidth);

		if (size.Width <= slotWidth)
		{
			ExpandMarginsForOverhang();
			return;
		}

		HorizontalLabelWidth = slotWidth;
		SizeF fittedSize = MeasureHorizontalLabels(HorizontalLabelWidth);

		if (fittedSize.Width <= slotWidth)
		{
			ExpandMarginsForOverhang();
			return;
		}

		HorizontalLabelWidth = PlanarWidth;

		if (ManualLayout)
		{
			float room;
			if (HorizontalAxis.HasLowLabels())
			{
				room = Context.GetPageSize().Height - ChartBounds.Bottom;
			}
			else
			{
				room = ChartBounds.Top;
			}

			// Width w rotated 45 degrees needs w/√2 of room; w = 100 needs about 70.7.
			float diagonal = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));

			if (room < diagonal)
			{
				return;
			}
		}

		if (size.Width >= slotWidth)
		{
			HorizontalAxis.GetTextProperties().GetBodyProperties().SetRotation(new Angle(AngleConverter.FromDegrees(-45d)));
		}

		float left = LeftMargin;
		float right = RightMargin;
		ExpandMarginsForOverhang();
		slotWidth = GetLabelSlotWidth();
		float textHeight = ChartMath.GetTextHeight(HorizontalAxis.GetTextProperties(), Context, false);

		if (textHeight >= slotWidth)
		{
			HorizontalAxis.GetTextProperties().GetBodyProperties().SetRotation(new Angle(AngleConverter.FromDegrees(-90d)));
			LeftMargin = left;
			RightMargin = right;
		}
	}

	/// <summary>
	/// Overhangs are measured again after each raise because they use GetValueStep, which is based
	/// on PlanarWidth. Margins only grow in this loop.
	/// </summary>
	private void ExpandMarginsForOverhang()
	{
		float first = GetLabelOverhang(true);
		float last = GetLabelOverhang(false);

		while (LeftMargin < first || RightMargin < last)
		{
			LeftMargin = Math.Max(LeftMargin, first);
			RightMargin = Math.Max(RightMargin, last);
			first = GetLabelOverhang(true);
			last = GetLabelOverhang(false);
		}
	}

	/// <summary>
	/// Example: 11 values at interval 1 give 10 slots, so PlanarWidth 500 gives 50 each. Interval 3
	/// gives round(11 / 3) = 4 slots of 125. Manual layout divides the whole chart width instead.
	/// </summary>
	private float GetLabelSlotWidth()
	{
		int count;
		if (HorizontalLabelInterval > 1)
		{
			count = (int)Math.Round((double)HorizontalAxis.GetScale().GetValueCount() / (double)HorizontalLabelInterval);
		}
		else
		{
			count = HorizontalAxis.GetScale().GetValueCount() - 1;
		}

		if (ManualLayout)
		{
			return ChartBounds.Width / count;
		}

		return PlanarWidth / count;
	}

	/// <summary>
	/// Width and height are maxima taken separately, so they may come from different labels.
	/// </summary>
	private SizeF MeasureHorizontalLabels(float maxWidth)
	{
		float width = 0f;
		float height = 0f;
		DataPoint[] values = HorizontalAxis.GetScale().GetMajorValues();

		for (int i = 0; i < values.Length; i++)
		{
			AxisLabel label = values[i].CreateLabel(maxWidth, HorizontalAxis.GetTextProperties(), HorizontalAxis.GetOutline(), Context);
			width = Math.Max(label.GetBounds().Width, width);
			height = Math.Max(label.GetBounds().Height, height);
		}

		return new SizeF(width, height);
	}

	/// <summary>
	/// Gives how far the left (first) or right edge label reaches past the plot; a reversed axis
	/// puts the last value on the left. Between categories the tick lies half a step inside, so
	/// that much is subtracted. Rotated labels hang out on one side only, chosen by the label
	/// position. Other angles centre the label: half its width, or 0 between categories.
	/// </summary>
	private float GetLabelOverhang(bool first)
	{
		if (HorizontalAxis.IsDeleted() || HorizontalAxis.AreLabelsHidden())
		{
			return 0f;
		}

		bool fromStart = first ? !HorizontalAxis.IsReversed() : HorizontalAxis.IsReversed();
		SizeF size = MeasureEdgeLabel(fromStart);
		double rotation = HorizontalAxis.GetTextProperties().GetBodyProperties().GetRotation().GetDegrees();
		float overhang = HorizontalAxis.IsBetweenCategories() ? size.Width - GetValueStep() / 2f : size.Width;

		if (rotation > 0d && rotation < 90d)
		{
			return first == HorizontalAxis.HasLowLabels() ? 0f : overhang;
		}

		if (rotation < 0d && rotation > -90d)
		{
			return first == HorizontalAxis.HasLowLabels() ? overhang : 0f;
		}

		return HorizontalAxis.IsBetweenCategories() ? 0f : size.Width / 2f;
	}

	/// <summary>
	/// Starts at the chosen end and moves inward past values whose kind is None.
	/// </summary>
	private SizeF MeasureEdgeLabel(bool fromStart)
	{
		int index = fromStart ? 0 : HorizontalAxis.GetScale().GetMajorValues().Length - 1;
		DataPoint point = HorizontalAxis.GetScale().GetMajorValues()[index];

		if (fromStart)
		{
			while (point.GetKind() == DataPointKind.None && index < HorizontalAxis.GetScale().GetMajorValues().Length)
			{
				point = HorizontalAxis.GetScale().GetMajorValues()[index++];
			}
		}
		else
		{
			while (point.GetKind() == DataPointKind.None && index >= 0)
			{
				point = HorizontalAxis.GetScale().GetMajorValues()[index--];
			}
		}

		AxisLabel label = point.CreateLabel(HorizontalLabelWidth, HorizontalAxis.GetTextProperties(), HorizontalAxis.GetOutline(), Context);

		return label.GetBounds().Size;
	}

	/// <summary>
	/// Every label is limited to VerticalLabelWidthLimit, whichever axis is passed.
	/// </summary>
	private SizeF MeasureLabels(DataPoint[] points, AxisModel axis)
	{
		float width = 0f;
		float height = 0f;

		for (int i = 0; i < points.Length; i++)
		{
			AxisLabel label = points[i].CreateLabel(VerticalLabelWidthLimit, axis.GetTextProperties(), axis.GetOutline(), Context);
			width = Math.Max(width, label.GetBounds().Width);
			height = Math.Max(height, label.GetBounds().Height);
		}

		return new SizeF(width, height);
	}

	#region ChartRendererBase Members


	public override DmlChartPlaneType PlaneType
	{
		get
		{
			return DmlChartPlaneType.Cartesian;
		}
	}

	#endregion

	/// <summary>
	/// Manual layout allows the page space beside the chart on the label side. Low labels get the
	/// space left of the chart plus the default margin; other labels get the space to its right.
	/// </summary>
	private float VerticalLabelWidthLimit
	{
		get
		{
			if (!ManualLayout)
			{
				return Context.GetMaxLabelWidth();
			}

			if (VerticalAxis.HasLowLabels())
			{
				return ChartBounds.Left + DefaultHorizontalMargin;
			}

			return Context.GetPageSize().Width - ChartBounds.Right;
		}
	}

	private float VerticalUnitInPixels
	{
		get { return PlanarHeight / VerticalAxis.GetScale().GetSpan(); }
	}

	private float HorizontalUnitInPixels
	{
		get { return PlanarWidth / HorizontalAxis.GetScale().GetSpan(); }
	}

	/// <summary>
	/// The distance in axis units from the plot's bottom edge to the crossing. Example: minimum 0,
	/// maximum 10 and crossing 2 give 2, or 8 when reversed.
	/// </summary>
	private float VerticalCrossingOffset
	{
		get
		{
			float distance;
			if (VerticalAxis.IsReversed())
			{
				distance = VerticalAxis.GetScale().GetMaximum() - VerticalAxis.GetScale().GetCrossingValue();
			}
			else
			{
				distance = VerticalAxis.GetScale().GetCrossingValue() - VerticalAxis.GetScale().GetMinimum();
			}

			return Math.Abs(distance);
		}
	}

	/// <summary>
	/// The distance from the crossing to the top edge.
	/// </summary>
	private float VerticalCrossingRemainder
	{
		get { return VerticalAxis.GetScale().GetSpan() - VerticalCrossingOffset; }
	}

	/// <summary>
	/// The distance in axis units from the plot's left edge to the crossing, measured from the
	/// maximum when reversed.
	/// </summary>
	private float HorizontalCrossingOffset
	{
		get
		{
			float distance;
			if (HorizontalAxis.IsReversed())
			{
				distance = HorizontalAxis.GetScale().GetMaximum() - HorizontalAxis.GetScale().GetCrossingValue();
			}
			else
			{
				distance = HorizontalAxis.GetScale().GetCrossingValue() - HorizontalAxis.GetScale().GetMinimum();
			}

			return Math.Abs(distance);
		}
	}

	private float HorizontalCrossingRemainder
	{
		get { return HorizontalAxis.GetScale().GetSpan() - HorizontalCrossingOffset; }
	}

	private float VerticalLabelWidth
	{
		get { return VerticalLabelSize.Width; }
	}

	private float VerticalValueStep
	{
		// Major values minus one gives the number of gaps. Fewer than two keep the divisor at one.
		get { return PlanarHeight / Math.Max(VerticalAxis.GetScale().GetMajorValues().Length - 1, 1); }
	}

	/// <summary>
	/// The pixels between adjacent values, with one gap fewer than the value count.
	/// </summary>
	private float VerticalCategoryStep
	{
		get { return PlanarHeight / (VerticalAxis.GetScale().GetValueCount() - 1); }
	}

	private int VerticalLabelInterval
	{
		get { return ChartMath.GetLabelInterval(VerticalCategoryStep, VerticalAxis.GetTextProperties(), Context); }
	}

	protected float GetValueStep()
	{
		return PlanarWidth / Math.Max(HorizontalAxis.GetScale().GetMajorValues().Length - 1, 1);
	}

	private float HorizontalCategoryStep
	{
		get { return PlanarWidth / (HorizontalAxis.GetScale().GetValueCount() - 1); }
	}

	/// <summary>
	/// A positive tick-label skip is used as given; zero or less falls back to an interval computed
	/// from the category step and text size.
	/// </summary>
	private int HorizontalLabelInterval
	{
		get
		{
			if (HorizontalAxis.GetTickLabelSkip() <= 0)
			{
				return ChartMath.GetLabelInterval(HorizontalCategoryStep, HorizontalAxis.GetTextProperties(), Context);
			}

			return HorizontalAxis.GetTickLabelSkip();
		}
	}

	/// <summary>
	/// Half a horizontal step when values sit between categories, centring points and labels in
	/// their slot.
	/// </summary>
	private float ShiftToMids
	{
		get
		{
			if (!HorizontalAxis.IsBetweenCategories())
			{
				return 0f;
			}

			return GetValueStep() / 2f;
		}
	}

	private float CalculateMajorShift
	{
		get
		{
			if (!VerticalAxis.IsBetweenCategories())
			{
				return 0f;
			}

			return VerticalValueStep / 2f;
		}
	}

	/// <summary>
	/// Measured once, the first time the cached size is empty, and reused after that.
	/// </summary>
	private SizeF VerticalLabelSize
	{
		get
		{
			if (CachedVerticalLabelSize.IsEmpty)
			{
				CachedVerticalLabelSize = MeasureLabels(VerticalAxis.GetScale().GetMajorValues(), VerticalAxis);
			}

			return CachedVerticalLabelSize;
		}
	}
}
