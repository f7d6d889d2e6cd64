/*
 * Draws a chart plot area with a depth axis, drawn by shifting each series slot along an oblique
 * offset worked out from the model's two rotation angles. ComputeScale and ApplyScale set offsetX
 * and offsetY per item. The margin updates reserve room for the whole depth span and for the depth
 * labels. GetOffsetTransform moves front-plane points onto the back plane, and the walls, floor,
 * gridlines and relocated axis labels are built from that. DrawTicks steps through the slots to
 * draw depth tick marks and series labels.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class AxisRenderer : PlaneRenderer
{
	internal AxisRenderer(ChartHost host, AxisOptions options, AxisLayout layout, RectangleF bounds, bool horizontal) : base(host, options, layout, bounds, horizontal)
	{
		// Model initialization runs before the margins are raised to the depth minimums, because
		// the required margins depend on the current offsets.
		GetModel().Initialize();
		ApplyMinimumMargins();
	}

	public override void LayoutSegments()
	{
		// The four front-plane corners come from the category and value scale extremes, and each
		// gets a back-plane copy from the offset transform.
		PointF minMin = MapPoint(CategoryAxis.GetScale().GetMin(), ValueAxis.GetScale().GetMin());
		PointF maxMin = MapPoint(CategoryAxis.GetScale().GetMax(), ValueAxis.GetScale().GetMin());
		PointF minMax = MapPoint(CategoryAxis.GetScale().GetMin(), ValueAxis.GetScale().GetMax());
		PointF maxMax = MapPoint(CategoryAxis.GetScale().GetMax(), ValueAxis.GetScale().GetMax());
		PointF backMinMin = GetOffsetTransform().TransformPoint(minMin);
		PointF backMaxMin = GetOffsetTransform().TransformPoint(maxMin);
		PointF backMinMax = GetOffsetTransform().TransformPoint(minMax);
		PointF backMaxMax = GetOffsetTransform().TransformPoint(maxMax);

		if (GetBackWall() != null)
		{
			AxisShape backWall = CreateWall(backMinMin, backMaxMin, backMaxMax, backMinMax, GetBackWall().GetLine(), GetBackWall().GetLayout(), true);
			backWall.SetFillColor(ColorHelper.ApplyShade(backWall.GetFillColor(), 100f));
		}

		if (GetSideWall() != null)
		{
			// The side wall lies at the category-minimum edge and joins its front corners to their
			// back-plane copies.
			AxisShape sideWall = CreateWall(minMin, minMax, backMinMax, backMinMin, GetSideWall().GetLine(), GetSideWall().GetLayout(), true);
			sideWall.SetFillColor(ColorHelper.ApplyShade(sideWall.GetFillColor(), 50f));
		}

		// The floor follows the value axis crossing for a horizontal chart and the category axis
		// crossing otherwise, so it sits where the other axis meets the plot.
		PointF floorStart = isHorizontal
			? MapPoint(CategoryAxis.GetScale().GetMin(), ValueAxis.GetScale().GetCross())
			: MapPoint(CategoryAxis.GetScale().GetCross(), ValueAxis.GetScale().GetMin());
		PointF floorEnd = isHorizontal
			? MapPoint(CategoryAxis.GetScale().GetMax(), ValueAxis.GetScale().GetCross())
			: MapPoint(CategoryAxis.GetScale().GetCross(), ValueAxis.GetScale().GetMax());
		PointF backFloorStart = GetOffsetTransform().TransformPoint(floorStart);
		PointF backFloorEnd = GetOffsetTransform().TransformPoint(floorEnd);

		if (GetFloor() != null)
		{
			AxisShape floor = CreateWall(floorStart, floorEnd, backFloorEnd, backFloorStart, GetFloor().GetLine(), GetFloor().GetLayout(), true);
			floor.SetFillColor(ColorHelper.ApplyShade(floor.GetFillColor(), 75f));
		}
	}

	public override RectangleF GetBounds()
	{
		// For example, leftMargin 50, offsetX -5 and 4 items give x = 30 and a width 20 larger
		// than the plot, so the bounds cover the depth span on whichever side it extends.
		float x = offsetX < 0f ? leftMargin + offsetX * GetItemCount() : leftMargin;
		float y = offsetY > 0f ? topMargin - offsetY * GetItemCount() : topMargin;
		float width = GetPlotWidth() + Math.Abs(offsetX) * GetItemCount();
		float height = GetPlotHeight() + Math.Abs(offsetY) * GetItemCount();
		return new RectangleF(x, y, width, height);
	}

	internal LineStyle CreateOffset(int index, int gapDepth)
	{
		// gapDepth / 100f keeps the fraction, so gapDepth 150 gives a divisor of 2.5.
		// With offsetX 10 and index 1 this gives 10 / 2.5 * 0.75 + 10 = 13.
		float x = offsetX / (1 + gapDepth / 100f) * (gapDepth / 200f) + offsetX * index;
		// Y is negated in the translation, so a positive offsetY moves up the screen, where y
		// grows downward.
		float y = offsetY / (1 + gapDepth / 100f) * (gapDepth / 200f) + offsetY * index;
		LineStyle transform = new LineStyle();
		transform.Translate(x, -y);
		return transform;
	}

	internal LineStyle CreateOffset(int gapDepth)
	{
		// Depth of a single slot without its gap share, for example offsetX 10 and gapDepth 150
		// give 10 / 2.5 = 4.
		float x = offsetX / (1 + gapDepth / 100f);
		float y = offsetY / (1 + gapDepth / 100f);
		LineStyle transform = new LineStyle();
		transform.Translate(x, -y);
		return transform;
	}

	protected override void UpdateHorizontalMargins()
	{
		// Depth margins are added only after the scale is recomputed for the new plot width, since
		// they are multiples of offsetX.
		base.UpdateHorizontalMargins();
		ComputeScale();
		AddDepthMargins();
	}

	protected override void UpdateVerticalMargins()
	{
		base.UpdateVerticalMargins();
		// The old depth margins are removed with the current offsets before ComputeScale changes
		// them, so the amount subtracted matches what the horizontal pass added and nothing is
		// counted twice.
		RemoveDepthMargins();
		ComputeScale();
		AddDepthMargins();
		AddVerticalDepthMargins();
	}

	protected override AxisLabel BuildCategoryTicks()
	{
		AxisLabel label = base.BuildCategoryTicks();
		// A negative rotation hides bottom category labels. The same condition also turns off the
		// depth ticks and labels.
		if (GetRotation() < 0 && CategoryAxis.GetPosition() == AxisPosition.Bottom)
		{
			label.Hide();
		}
		if (CategoryAxis.GetPosition() == AxisPosition.Top)
		{
			// A top category axis replaces any base transform with the offset transform alone, so
			// its labels move onto the back plane.
			label.SetTransform(new LineStyle());
			label.GetTransform().Multiply(GetOffsetTransform());
		}
		return label;
	}

	protected override AxisLabel BuildValueTicks()
	{
		AxisLabel label = base.BuildValueTicks();
		// The value labels move to the back plane when they would otherwise sit on the side nearer
		// the viewer: the left side at 180 degrees or more, the right side below it.
		if ((GetAngleDegrees() >= 180 && ValueAxis.GetPosition() == AxisPosition.Left)
			|| (GetAngleDegrees() < 180 && ValueAxis.GetPosition() == AxisPosition.Right))
		{
			label.SetTransform(new LineStyle());
			label.GetTransform().Multiply(GetOffsetTransform());
		}
		return label;
	}

	protected override void DrawAxisSegments(AxisModel axis, PointF start, PointF end, bool verticalLines, bool major)
	{
		AxisSegment[] segments = major ? axis.GetScale().GetMajorTicks() : axis.GetScale().GetMinorTicks();
		AxisPoint line = major ? axis.GetMajorGridlines() : axis.GetMinorGridlines();

		for (int i = 0; i < segments.Length; i++)
		{
			AxisSegment segment = segments[i];
			// The tick value is passed for both coordinates, and only the coordinate matching
			// verticalLines is kept.
			PointF point = MapPoint(segment.GetValue(), segment.GetValue());
			PointF front = verticalLines ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
			PointF edge = verticalLines ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
			PointF backFront = GetOffsetTransform().TransformPoint(front);
			PointF backEdge = GetOffsetTransform().TransformPoint(edge);

			// For a reversed axis viewed at 180 degrees or more, the line runs along the back and then
			// returns to the front edge. Otherwise it runs from the front edge back and along the
			// back.
			if (axis.IsReversed() && GetAngleDegrees() >= 180)
			{
				DrawPolyline(new PointF[] { backFront, backEdge, edge }, line, major);
			}
			else
			{
				DrawPolyline(new PointF[] { front, backFront, backEdge }, line, major);
			}
		}
	}

	protected override void DrawTicks()
	{
		if (GetRotation() < 0)
		{
			return;
		}
		if (GetAxis() == null || GetAxis().IsHidden())
		{
			return;
		}

		PointF first = MapPoint(CategoryAxis.GetScale().GetMin(), ValueAxis.GetScale().GetCross());
		PointF second = MapPoint(CategoryAxis.GetScale().GetMax(), ValueAxis.GetScale().GetCross());
		// Start from the end of the crossing line that lies on the label side, which is the right
		// end when the angle is below 180.
		PointF left = first.X < second.X ? first : second;
		PointF right = first.X > second.X ? first : second;
		PointF start = LabelsOnRight() ? right : left;

		LineStyle step = new LineStyle();
		step.Translate(offsetX, -offsetY);
		PointF current = start;

		// The loop runs GetItemCount() + 1 times, so there is a tick at every slot boundary, front
		// and back included.
		for (int i = 0; i <= GetItemCount(); i++)
		{
			if (GetAxis().GetMajorTickMark() != TickMark.None)
			{
				float x1 = current.X;
				float x2 = current.X;
				TickMark tickMark = GetAxis().GetMajorTickMark();
				// Cross ticks reach both ways. Inside and Outside flip direction with the label
				// side, so Outside always points away from the plot.
				switch (tickMark)
				{
					case TickMark.Cross:
						x1 += ValueAxis.GetTickLength();
						x2 -= ValueAxis.GetTickLength();
						break;
					case TickMark.Inside:
						x1 += LabelsOnRight() ? -ValueAxis.GetTickLength() : ValueAxis.GetTickLength();
						break;
					case TickMark.Outside:
						x1 += LabelsOnRight() ? ValueAxis.GetTickLength() : -ValueAxis.GetTickLength();
						break;
				}
				DrawLine(new PointF(x1, current.Y), new PointF(x2, current.Y), ValueAxis.GetLineFormat());
			}

			PointF previous = current;
			current = step.TransformPoint(current);

			// Each label is placed between the tick just drawn and the next one, at the middle of
			// its slot. On the last pass the index is -1 or Count, which DrawLabel rejects, so
			// only the real series get labels.
			if (i % GetLabelInterval() == 0)
			{
				int index = (int)GetAxis().GetScaling().GetOrientation() == 0
					? SeriesCollection.GetItems().Count - (i + 1)
					: i;
				DrawLabel(index, previous, current);
			}
		}
	}

	protected override void DrawItems()
	{
		if (GetAxis() == null || GetAxis().IsHidden())
		{
			return;
		}

		// A NaN major unit means one gridline per series slot. A NaN minor unit defaults to half
		// the major unit.
		double majorUnit = double.IsNaN(GetAxis().GetMajorUnit()) ? 1d : GetAxis().GetMajorUnit();
		double minorUnit = double.IsNaN(GetAxis().GetMinorUnit()) ? majorUnit / 2d : GetAxis().GetMinorUnit();

		// Minor gridlines are drawn before major ones, so the major lines end up on top.
		if (GetAxis().GetMinorGridlines() != null)
		{
			DrawGridlines(GetAxis().GetMinorGridlines(), minorUnit, false);
		}
		if (GetAxis().GetMajorGridlines() != null)
		{
			DrawGridlines(GetAxis().GetMajorGridlines(), majorUnit, true);
		}
		base.DrawItems();
	}

	private void DrawGridlines(AxisPoint line, double interval, bool major)
	{
		if (line == null)
		{
			return;
		}

		LineStyle step = new LineStyle();
		step.Translate(offsetX * (float)interval, -offsetY * (float)interval);
		PointF categoryStart = MapPoint(CategoryAxis.GetScale().GetMin(), ValueAxis.GetScale().GetCross());
		PointF categoryEnd = MapPoint(CategoryAxis.GetScale().GetMax(), ValueAxis.GetScale().GetCross());
		PointF valueStart = MapPoint(CategoryAxis.GetScale().GetCross(), ValueAxis.GetScale().GetMin());
		PointF valueEnd = MapPoint(CategoryAxis.GetScale().GetCross(), ValueAxis.GetScale().GetMax());
		// The step count is truncated. For example, 4 items with interval 0.5 give 8 steps and 9
		// pairs of lines.
		int steps = (int)(GetItemCount() / interval);

		for (int i = 0; i <= steps; i++)
		{
			DrawGridLine(categoryStart, categoryEnd, line, major);
			DrawGridLine(valueStart, valueEnd, line, major);
			categoryStart = step.TransformPoint(categoryStart);
			categoryEnd = step.TransformPoint(categoryEnd);
			valueStart = step.TransformPoint(valueStart);
			valueEnd = step.TransformPoint(valueEnd);
		}
	}

	protected virtual void ComputeScale()
	{
		float length = isHorizontal ? GetPlotWidth() : GetPlotHeight();
		// Zero categories are treated as one, so the division never uses zero.
		float unit = length / Math.Max(1, SeriesCollection.GetCategoryCount());
		float scale = AxisHelper.ComputeDepthScale(SeriesCollection, unit, GetModel().GetDepthPercent());
		ApplyScale(scale);
	}

	protected void ApplyScale(float scale)
	{
		// For example, scale 20 with both angles at 30 degrees gives offsetX and offsetY of 10
		// each.
		offsetX = scale * (float)Math.Sin(AngleMath.ToRadians(GetAngleDegrees()));
		offsetY = scale * (float)Math.Sin(AngleMath.ToRadians(GetRotation()));
		// If the rise exceeds GetMaxOffsetY, both offsets are scaled by the same factor, so the
		// depth direction keeps its angle. A cap of 6 would turn 10 and 10 into 6 and 6.
		if (Math.Abs(GetMaxOffsetY()) < Math.Abs(offsetY))
		{
			float factor = GetMaxOffsetY() / Math.Abs(offsetY);
			offsetY *= factor;
			offsetX *= factor;
		}
	}

	private void AddDepthMargins()
	{
		// Label width goes on the label side, and the depth span goes on the side offsetX points
		// to. A negative offsetX enlarges leftMargin through the subtraction.
		float labelWidth = ShowsDepthLabels() ? GetLabelWidth() : 0f;
		if (LabelsOnRight())
		{
			rightMargin += labelWidth;
		}
		else
		{
			leftMargin += labelWidth;
		}

		if (offsetX > 0f)
		{
			rightMargin += offsetX * GetItemCount();
		}
		else
		{
			leftMargin -= offsetX * GetItemCount();
		}
	}

	private void RemoveDepthMargins()
	{
		// This mirrors AddDepthMargins exactly and has to use the same offsets and label width to
		// undo it.
		float labelWidth = ShowsDepthLabels() ? GetLabelWidth() : 0f;
		if (LabelsOnRight())
		{
			rightMargin -= labelWidth;
		}
		else
		{
			leftMargin -= labelWidth;
		}

		if (offsetX > 0f)
		{
			rightMargin -= offsetX * GetItemCount();
		}
		else
		{
			leftMargin += offsetX * GetItemCount();
		}
	}

	private void AddVerticalDepthMargins()
	{
		if (offsetY > 0f)
		{
			topMargin += offsetY * GetItemCount();
			return;
		}
		// A non-positive offsetY makes the depth run downward, so bottomMargin grows by its
		// absolute span.
		bottomMargin -= offsetY * GetItemCount();
	}

	private void ApplyMinimumMargins()
	{
		// Each side needs the full depth span when the offset does not point away from it.
		// Otherwise the side needs only the minimum margin.
		leftMargin = Math.Max(leftMargin, GetRequiredLeftMargin());
		rightMargin = Math.Max(rightMargin, GetRequiredRightMargin());
		topMargin = Math.Max(topMargin, GetRequiredTopMargin());
		bottomMargin = Math.Max(bottomMargin, GetRequiredBottomMargin());
	}

	private AxisShape CreateWall(PointF first, PointF second, PointF third, PointF fourth, AxisPoint line, LayoutInfo layout, bool wallFill)
	{
		// The polygon is added to the canvas elements and returned, so callers can adjust its fill
		// color after the format is applied.
		AxisShape shape = AxisShape.CreatePolygon(new PointF[] { first, second, third, fourth }, true);
		if (wallFill)
		{
			AxisHelper.ApplyFormat(shape, line, layout, (FillStyle)ChartCanvas.GetStyle().GetWallFill(), 0);
		}
		else
		{
			AxisHelper.ApplyFormat(shape, line, layout, (FillStyle)ChartCanvas.GetStyle().GetDefaultFill(), 0);
		}
		ChartCanvas.GetElements().Add(shape);
		return shape;
	}

	private void DrawLabel(int index, PointF start, PointF end)
	{
		if (!ShowsDepthLabels())
		{
			return;
		}
		// Out-of-range indexes, such as those from DrawTicks' final pass, are dropped silently.
		if (index < 0 || index >= SeriesCollection.GetItems().Count)
		{
			return;
		}

		TextBlock text = CreateLabelText((AxisItem)SeriesCollection.GetItems()[index]);
		float shift;
		if (LabelsOnRight())
		{
			shift = GetAxis().GetLabelOffset();
		}
		else
		{
			RectangleF textBounds = text.GetBounds();
			// On the left, the text is shifted by its own width plus the label offset, so its
			// right edge stays the label offset away from the anchor.
			shift = -(textBounds.Width + GetAxis().GetLabelOffset());
		}

		PointF anchor = IsInverted()
			? new PointF(start.X + shift, start.Y)
			: new PointF((start.X + end.X) / 2f + shift, (start.Y + end.Y) / 2f);

		LineStyle transform = text.GetElement().GetTransform();
		float x = anchor.X;
		float y = anchor.Y;
		RectangleF bounds = text.GetBounds();
		// Half the text height is subtracted, so the label is centered vertically on the anchor.
		transform.Translate(x, y - bounds.Height / 2f);
		ChartCanvas.GetElements().Add(text.GetElement());
	}

	private float MeasureLabelWidth()
	{
		float width = 0f;
		foreach (AxisItem item in SeriesCollection.GetItems())
		{
			TextBlock text = CreateLabelText(item);
			// The result is the widest label. It is zero when there are no items.
			float current = width;
			RectangleF bounds = text.GetBounds();
			width = Math.Max(current, bounds.Width);
		}
		return width;
	}

	private TextBlock CreateLabelText(AxisItem item)
	{
		LabelFormat format = AxisHelper.GetLabelFormat(item.GetText());
		return TextBlock.Create(format, GetAxis().GetTextFormat(), GetAxis().GetFont(), ChartCanvas.GetStyle().GetFontScheme().GetMajorFont(), ChartCanvas.GetStyle().GetFontScheme().GetMinorFont(), ChartCanvas.GetGraphics(), ChartCanvas, (FillStyle)ChartCanvas.GetStyle().GetTextFill(), false);
	}

	internal float GetOffsetX()
	{
		return offsetX;
	}

	internal float GetOffsetY()
	{
		return offsetY;
	}

	internal AxisModel GetAxis()
	{
		// The depth axis is looked up by the series collection's AxIdZ attribute.
		return ChartRoot.GetAxes().GetAxis((int)SeriesCollection.GetAttributes().GetValue(DmlChartAttrs.AxIdZ));
	}

	private LineStyle GetOffsetTransform()
	{
		// Built once and cached, so it keeps the offsets in force at its first call. Later
		// ApplyScale changes do not reach it.
		if (offsetTransform == null)
		{
			offsetTransform = new LineStyle();
			offsetTransform.Translate(offsetX * GetItemCount(), -offsetY * GetItemCount());
		}
		return offsetTransform;
	}

	protected virtual int GetItemCount()
	{
		// Without a depth axis the count is 1, so the depth math still spans one slot.
		if (GetAxis() != null)
		{
			return SeriesCollection.GetItems().Count;
		}
		return 1;
	}

	protected virtual bool IsInverted()
	{
		return false;
	}

	protected virtual int GetRotation()
	{
		return GetModel().GetRotationX();
	}

	protected virtual int GetAngleDegrees()
	{
		return GetModel().GetRotationY();
	}

	protected ChartModel GetModel()
	{
		return ChartRoot.GetChartModel();
	}

	private float GetMaxOffsetY()
	{
		// This caps the total depth rise at three quarters of the plot height. For example, a
		// height of 400 and 4 items give 75 per item.
		return GetPlotHeight() * 3f / 4f / GetItemCount();
	}

	private float GetRequiredLeftMargin()
	{
		if (!(offsetX > 0f))
		{
			return Math.Abs(offsetX * GetItemCount());
		}
		return GetMinHorizontalMargin();
	}

	private float GetRequiredRightMargin()
	{
		if (!(offsetX < 0f))
		{
			return Math.Abs(offsetX * GetItemCount());
		}
		return GetMinHorizontalMargin();
	}

	private float GetRequiredTopMargin()
	{
		if (!(offsetY < 0f))
		{
			return Math.Abs(offsetY * GetItemCount());
		}
		return GetMinVerticalMargin();
	}

	private float GetRequiredBottomMargin()
	{
		if (!(offsetY > 0f))
		{
			return Math.Abs(offsetY * GetItemCount());
		}
		return GetMinVerticalMargin();
	}

	private ChartWall GetFloor()
	{
		return ChartRoot.GetFloor();
	}

	private ChartWall GetBackWall()
	{
		return ChartRoot.GetBackWall();
	}

	private ChartWall GetSideWall()
	{
		return ChartRoot.GetSideWall();
	}

	private bool LabelsOnRight()
	{
		return GetAngleDegrees() < 180;
	}

	private float GetLabelWidth()
	{
		// The measured width is cached after the first call, because AddDepthMargins and
		// RemoveDepthMargins both read it and must agree.
		if (!labelWidthMeasured)
		{
			labelWidth = MeasureLabelWidth();
			labelWidthMeasured = true;
		}
		return labelWidth;
	}

	private bool ShowsDepthLabels()
	{
		// Depth labels are off for a negative rotation or a missing, deleted or hidden depth axis.
		if (GetRotation() < 0)
		{
			return false;
		}
		if (GetAxis() == null)
		{
			return false;
		}
		if (GetAxis().IsDeleted())
		{
			return false;
		}
		return !GetAxis().IsHidden();
	}

	private int GetLabelInterval()
	{
		// The interval depends on the vertical step, so a steep depth offset can show every label
		// and a shallow one can skip some.
		return AxisHelper.GetLabelInterval(offsetY, GetAxis().GetTextFormat(), ChartCanvas);
	}
}
