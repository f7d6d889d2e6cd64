/*
 * Lays out a two-axis chart and draws its axes, ticks, gridlines and tick labels inside a bounding
 * rectangle. ArrangeLayout first sizes the four margins from measured label sizes and the axis
 * crossing points. MapToPlot then turns axis values into pixel positions using those margins, and
 * the tick, gridline, label and TransformPoint code all go through it. The widest and tallest
 * label sizes are measured once and cached in two fields. X labels turn 45 degrees when the widest
 * one does not fit in the space between drawn labels, and that choice changes the margins, label
 * offsets and label height.
 */
using System;
using System.Drawing;

internal class CartesianPlane : ChartPlane
{
    /// <summary>
    /// Cached widest/tallest label sizes; SizeF.Empty means not yet measured.
    /// </summary>
    private SizeF maxXLabelSize;
    private SizeF maxYLabelSize;

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
    }

    internal CartesianPlane(ChartAxis xAxis, ChartAxis yAxis, AxisInfo info, RectangleF bounds, bool categoryOnXAxis) : base(xAxis, yAxis, info, bounds)
    {
        // Clear both caches before Initialize runs, so any layout it triggers measures labels
        // afresh.
        this.maxXLabelSize = SizeF.Empty;
        this.maxYLabelSize = SizeF.Empty;
        base.Initialize(categoryOnXAxis);
    }

    private float GetYUnitLength()
    {
        // Pixels per unit of value. For example, a plot height of 200 and a range of 10 give 20
        // pixels per unit.
        return PlotHeight() / ((float) this.yAxis.Range());
    }

    private float GetXUnitLength()
    {
        return PlotWidth() / ((float) this.xAxis.Range());
    }

    private float GetYLowerSpan()
    {
        float span;
        if (this.yAxis.IsReversed())
        {
            span = this.yAxis.Maximum() - this.yAxis.CrossesAt();
        }
        else
        {
            span = this.yAxis.CrossesAt() - this.yAxis.Minimum();
        }
        return Math.Abs(span);
    }

    private float GetYUpperSpan()
    {
        // Whatever is left of the range beyond the crossing; 7 in the example above.
        return this.yAxis.Range() - GetYLowerSpan();
    }

    private float GetXLowerSpan()
    {
        float span;
        if (this.xAxis.IsReversed())
        {
            span = this.xAxis.Maximum() - this.xAxis.CrossesAt();
        }
        else
        {
            span = this.xAxis.CrossesAt() - this.xAxis.Minimum();
        }
        return Math.Abs(span);
    }

    private float GetXUpperSpan()
    {
        return this.xAxis.Range() - GetXLowerSpan();
    }

    private bool IsXLabelRotated()
    {
        // Labels are only drawn on every interval-th tick, so the room per label is spacing times
        // interval. Spacing 20 and interval 2 leave 40, so a 45-wide label turns.
        return GetMaxXLabelWidth() > GetXTickSpacing() * ((float) GetXLabelInterval());
    }

    private float GetMaxYLabelWidth()
    {
        return GetMaxYLabelSize().Width;
    }

    private float GetMaxXLabelWidth()
    {
        return GetMaxXLabelSize().Width;
    }

    private float GetXLabelHeight()
    {
        if (IsXLabelRotated())
        {
            // A turned label is taller than its plain height, so its height comes from the rotated
            // extent.
            return GetRotatedExtent(GetMaxXLabelSize());
        }
        return GetMaxXLabelSize().Height;
    }

    private float GetYTickSpacing()
    {
        // Spacing is the plot height split into the gaps between major ticks: 5 ticks over 200
        // pixels give 4 gaps of 50.
        return PlotHeight() / ((float) (this.yAxis.MajorTicks().Length - 1));
    }

    private int GetYLabelInterval()
    {
        return LabelIntervalCalculator.Compute(GetYTickSpacing(), this.yAxis.TextProperties(), this.context);
    }

    private float GetXTickSpacing()
    {
        return PlotWidth() / ((float) (this.xAxis.MajorTicks().Length - 1));
    }

    private int GetXLabelInterval()
    {
        return LabelIntervalCalculator.Compute(GetXTickSpacing(), this.xAxis.TextProperties(), this.context);
    }

    private float GetXTickOffset()
    {
        // With cross-between, values sit in the middle of a category slot, so points and labels
        // move by half a tick gap.
        if (this.xAxis.IsCrossBetween())
        {
            return GetXTickSpacing() / 2f;
        }
        return 0f;
    }

    private float GetYTickOffset()
    {
        if (this.yAxis.IsCrossBetween())
        {
            return GetYTickSpacing() / 2f;
        }
        return 0f;
    }

    private SizeF GetMaxXLabelSize()
    {
        // Measured lazily on first use. If every label measures 0×0, the cache stays empty and the
        // labels are measured again on each call.
        if (this.maxXLabelSize.IsEmpty)
        {
            this.maxXLabelSize = MeasureMaxLabelSize(this.xAxis.MajorTicks(), this.xAxis);
        }
        return this.maxXLabelSize;
    }

    private SizeF GetMaxYLabelSize()
    {
        if (this.maxYLabelSize.IsEmpty)
        {
            this.maxYLabelSize = MeasureMaxLabelSize(this.yAxis.MajorTicks(), this.yAxis);
        }
        return this.maxYLabelSize;
    }

    public override PointF Origin()
    {
        // The pixel point where the two axes meet.
        return MapToPlot(this.xAxis.CrossesAt(), this.yAxis.CrossesAt());
    }

    public override PointF TransformPoint(float category, float value)
    {
        PointF pointF2;
        // When categories run along the y axis, the two arguments swap before mapping.
        if (this.categoryOnXAxis)
        {
            pointF2 = MapToPlot(category, value);
        }
        else
        {
            pointF2 = MapToPlot(value, category);
        }

        // The y offset is subtracted because screen y grows downward, so a positive offset moves
        // the point up.
        return new PointF(pointF2.X + GetXTickOffset(), pointF2.Y - GetYTickOffset());
    }

    private PointF MapToPlot(float x, float y)
    {
        // Values are made relative to each axis minimum before scaling.
        x -= this.xAxis.Minimum();
        y -= this.yAxis.Minimum();

        float pointX;
        if (this.xAxis.IsReversed())
        {
            // Reversed x axes count from the right edge. With min 0, unit length 20, plot width
            // 200 and left margin 30, x=4 maps to 110 normally and 150 reversed.
            pointX = (PlotWidth() - (x * GetXUnitLength())) + this.leftMargin;
        }
        else
        {
            pointX = (x * GetXUnitLength()) + this.leftMargin;
        }

        float pointY;
        if (this.yAxis.IsReversed())
        {
            pointY = (y * GetYUnitLength()) + this.topMargin;
        }
        else
        {
            // A non-reversed y axis is flipped so that larger values appear higher, because screen
            // y grows downward. A reversed axis maps straight down from the top margin.
            pointY = (PlotHeight() - (y * GetYUnitLength())) + this.topMargin;
        }

        return new PointF(pointX, pointY);
    }

    protected override void DrawFigTickLabels()
    {
        // The x-axis gridlines run the full height of the y range at the x crossing column; only
        // their Y values are used below.
        PointF pointOfTop = MapToPlot(this.xAxis.CrossesAt(), this.yAxis.Minimum());
        PointF pointOfButtom = MapToPlot(this.xAxis.CrossesAt(), this.yAxis.Maximum());
        if (this.xAxis.MinorGridlines() != null)
        {
            this.DrawGridlines(this.xAxis, pointOfTop, pointOfButtom, true, false);
        }
        if (this.xAxis.MajorGridlines() != null)
        {
            this.DrawGridlines(this.xAxis, pointOfTop, pointOfButtom, true, true);
        }
    }

    protected override void DrawFinTickLabels()
    {
        // The y-axis gridlines span the full x range at the y crossing row.
        PointF pointOfLeft = MapToPlot(this.xAxis.Minimum(), this.yAxis.CrossesAt());
        PointF pointOfRight = MapToPlot(this.xAxis.Maximum(), this.yAxis.CrossesAt());
        if (this.yAxis.MinorGridlines() != null)
        {
            this.DrawGridlines(this.yAxis, pointOfLeft, pointOfRight, false, false);
        }
        if (this.yAxis.MajorGridlines() != null)
        {
            this.DrawGridlines(this.yAxis, pointOfLeft, pointOfRight, false, true);
        }
    }

    private void DrawGridlines(ChartAxis axis, PointF start, PointF end, bool isXAxis, bool isMajor)
    {
        // Minor gridlines are drawn before major ones by the callers, so major lines end up on
        // top.
        AxisTick[] ticks = isMajor ? axis.MajorTicks() : axis.MinorTicks();
        LabelLayout layout = isMajor ? axis.MajorGridlines() : axis.MinorGridlines();
        foreach (AxisTick tick in ticks)
        {
            // The tick value is mapped on both axes at once; only X is used for vertical lines and
            // only Y for horizontal ones.
            PointF point = MapToPlot(tick.Value(), tick.Value());
            PointF lineStart;
            PointF lineEnd;
            if (isXAxis)
            {
                lineStart = new PointF(point.X, start.Y);
                lineEnd = new PointF(point.X, end.Y);
            }
            else
            {
                lineStart = new PointF(start.X, point.Y);
                lineEnd = new PointF(end.X, point.Y);
            }
            DrawLine(lineStart, lineEnd, layout, isMajor);
        }
    }

    protected override void DrawFigTicks()
    {
        PointF pointF;
        // The x axis line is drawn along the row where the y axis crosses, not at the bottom edge.
        PointF pointF2 = MapToPlot(this.xAxis.Minimum(), this.yAxis.CrossesAt());
        PointF pointF3 = MapToPlot(this.xAxis.Maximum(), this.yAxis.CrossesAt());
        DrawLine(pointF2, pointF3, this.xAxis.LineStyle());
        int i = 0;
        foreach (AxisTick tick in this.xAxis.MajorTicks())
        {
            PointF pointF4 = MapToPlot(tick.Value(), this.yAxis.CrossesAt());
            if (this.xAxis.Position() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top)
            {
                // Tick marks point up for a top-positioned axis and down otherwise.
                pointF = new PointF(pointF4.X, pointF4.Y - this.xTickLength);
            }
            else
            {
                pointF = new PointF(pointF4.X, pointF4.Y + this.xTickLength);
            }
            DrawLine(pointF, pointF4, this.xAxis.LineStyle());
            // Only every interval-th tick gets a label. An interval of 3 labels ticks 0, 3, 6, and
            // so on.
            if (i % GetXLabelInterval() == 0)
            {
                TryDrawLabel(tick, false);
            }
            i++;
        }
    }

    protected override void DrawFinTicks()
    {
        PointF pointF;
        PointF pointF2 = MapToPlot(this.xAxis.CrossesAt(), this.yAxis.Minimum());
        PointF pointF3 = MapToPlot(this.xAxis.CrossesAt(), this.yAxis.Maximum());
        DrawLine(pointF2, pointF3, this.yAxis.LineStyle());
        int i = 0;
        foreach (AxisTick tick in this.yAxis.MajorTicks())
        {
            PointF pointF4 = MapToPlot(this.xAxis.CrossesAt(), tick.Value());
            if (this.yAxis.Position() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left)
            {
                // Y tick marks point left for a left-positioned axis and right otherwise.
                pointF = new PointF(pointF4.X - this.yTickLength, pointF4.Y);
            }
            else
            {
                pointF = new PointF(pointF4.X + this.yTickLength, pointF4.Y);
            }
            DrawLine(pointF, pointF4, this.yAxis.LineStyle());
            if (i % GetYLabelInterval() == 0)
            {
                TryDrawLabel(tick, true);
            }
            i++;
        }
    }

    protected override void DrawLabel(AxisTick tick, bool isYAxis)
    {
        // X labels sit at their tick value on the row given by the y axis LabelAnchor. Y labels
        // sit at the x axis LabelAnchor column.
        float x;
        if (!isYAxis)
        {
            x = tick.Value();
        }
        else
        {
            x = this.xAxis.LabelAnchor();
        }

        float y;
        if (!isYAxis)
        {
            y = this.yAxis.LabelAnchor();
        }
        else
        {
            y = tick.Value();
        }

        PointF pointF = MapToPlot(x, y);
        ChartAxis axis = isYAxis ? this.yAxis : this.xAxis;
        LabelFormat label = tick.CreateLabel(this.context.Canvas(), axis.TextProperties(), axis.LineStyle(), this.context);
        float y2 = pointF.Y;
        float x2 = pointF.X;
        if (!isYAxis)
        {
            // High labels are lifted by their full height plus the gap so they end above the
            // anchor. Low labels start one gap below it.
            y2 += (!axis.IsLabelLow() ? -(label.Bounds().Height + this.xLabelGap) : this.xLabelGap);
            if (!IsXLabelRotated())
            {
                // Unrotated x labels are centred on the tick, shifted by the cross-between offset.
                x2 += (GetXTickOffset() - (label.Bounds().Width / 2f));
            }
            else
            {
                // Rotated low labels are moved left by their width so that their right end sits at
                // the tick; high labels start at the tick.
                x2 += (!axis.IsLabelLow() ? GetXTickOffset() : GetXTickOffset() - label.Bounds().Width);
            }
        }
        else
        {
            // Y labels are centred vertically on the tick and go right of the anchor plus a gap
            // when not low, or left of it when low.
            y2 += (-GetYTickOffset() - (label.Bounds().Height / 2f));
            x2 += (!axis.IsLabelLow() ? this.yLabelGap : -(label.Bounds().Width + this.yLabelGap));
        }
        PointF pointf3 = new PointF(x2, y2);
        // The label element is translated to its final position before it goes into the text box.
        label.Element().Transform().Translate(pointf3.X, pointf3.Y);
        RotatedTextBox textBox = new RotatedTextBox();
        textBox.SetContent(label.Element());
        if (!isYAxis && IsXLabelRotated())
        {
            float x3;
            if (axis.IsLabelLow())
            {
                // The pivot of the -45° turn is the label's top-right corner for low labels and
                // its bottom-left corner for high ones, which keeps the end nearest the tick in
                // place.
                x3 = pointf3.X + label.Bounds().Width;
            }
            else
            {
                x3 = pointf3.X;
            }
            float y3;
            if (!axis.IsLabelLow())
            {
                y3 = pointf3.Y + label.Bounds().Height;
            }
            else
            {
                y3 = pointf3.Y;
            }
            textBox.SetTransform(new Transform2D());
            textBox.GetTransform().RotateAt(-45f, new PointF(x3, y3));
        }
        this.context.Elements().Add(textBox);
    }

    internal float ScaleByPercent(int i, int i2)
    {
        float maxStringWidth;
        if (this.categoryOnXAxis)
        {
            maxStringWidth = GetXTickSpacing();
        }
        else
        {
            maxStringWidth = GetYTickSpacing();
        }
        // Divides the category tick gap by i plus i2 percent. A spacing of 60 with i=1 and i2=50
        // gives 60/1.5 = 40.
        return maxStringWidth / ((float) (i + (((float) i2) / 100f)));
    }

    protected override void ArrangeLayout()
    {
        // Horizontal margins come first, because the x label height used for the vertical margins
        // depends on whether labels turn, and that is judged from the x tick spacing.
        ArrangeHorizontalMargins();
        ArrangeVerticalMargins();
        AdjustMarginsForCrossing();
    }

    private void AdjustMarginsForCrossing()
    {
        // When labels sit next to an axis that crosses inside the plot, part of their room already
        // lies inside the plot, so the margin on that side can shrink.
        if (this.xAxis.HasLabelsNextToAxis())
        {
            if (this.xAxis.IsLabelLow())
            {
                this.bottomMargin = AdjustMargin(this.bottomMargin, this.bounds.Height, GetYLowerSpan(), (float) this.yAxis.Range(), this.minVerticalMargin);
            }
            else
            {
                this.topMargin = AdjustMargin(this.topMargin, this.bounds.Height, GetYUpperSpan(), (float) this.yAxis.Range(), this.minVerticalMargin);
            }
        }
        if (this.yAxis.HasLabelsNextToAxis())
        {
            if (this.yAxis.IsLabelLow())
            {
                this.leftMargin = AdjustMargin(this.leftMargin, this.bounds.Width, GetXLowerSpan(), (float) this.xAxis.Range(), GetXLabelOverhang(true));
            }
            else
            {
                this.rightMargin = AdjustMargin(this.rightMargin, this.bounds.Width, GetXUpperSpan(), (float) this.xAxis.Range(), GetXLabelOverhang(false));
            }
        }
        // Minimums are applied last so that none of the adjustments above can push a margin under
        // its floor.
        ApplyMinimumMargins();
    }

    private void ApplyMinimumMargins()
    {
        this.leftMargin = Math.Max(this.leftMargin, this.minHorizontalMargin);
        this.rightMargin = Math.Max(this.rightMargin, this.minHorizontalMargin);
        this.topMargin = Math.Max(this.topMargin, this.minVerticalMargin);
        this.bottomMargin = Math.Max(this.bottomMargin, this.minVerticalMargin);
    }

    private static float AdjustMargin(float f, float f2, float f3, float f4, float f5)
    {
        // f is a margin, f2 the full extent, f3/f4 the share of the range on the label side.
        // Margin 40 of 200 (0.2) against span 50 of 100 (0.5) returns f5. Margin 80 of 200 (0.4)
        // against span 10 of 100 returns 0.9×80 = 72.
        if ((f / f2) <= (f3 / f4))
        {
            return f5;
        }
        return (1f - (f3 / f4)) * f;
    }

    private void ArrangeVerticalMargins()
    {
        // Deleted or label-less x axes leave the vertical margins as they were.
        if (this.xAxis.IsDeleted() || this.xAxis.IsLabelNone())
        {
            return;
        }
        float labelSpace = GetXLabelHeight() + this.xLabelGap;
        // Low labels take space at the bottom; other labels take space at the top.
        this.topMargin = this.xAxis.IsLabelLow() ? this.minVerticalMargin : labelSpace;
        this.bottomMargin = this.xAxis.IsLabelLow() ? labelSpace : this.minVerticalMargin;
    }

    private void ArrangeHorizontalMargins()
    {
        if (!this.yAxis.IsDeleted() && !this.yAxis.IsLabelNone())
        {
            float labelSpace = GetMaxYLabelWidth() + this.yLabelGap;
            this.leftMargin = this.yAxis.IsLabelLow() ? labelSpace : this.minHorizontalMargin;
            this.rightMargin = this.yAxis.IsLabelLow() ? this.minHorizontalMargin : labelSpace;
        }
        // Edge x labels can hang past the plot's left and right edges, so the margins must cover
        // that overhang.
        float width = GetXLabelOverhang(true);
        float width2 = GetXLabelOverhang(false);
        // The overhangs are read again after each widening, and the loop ends once both margins
        // already cover them.
        while ((this.leftMargin < width) || (this.rightMargin < width2))
        {
            this.leftMargin = Math.Max(this.leftMargin, width);
            this.rightMargin = Math.Max(this.rightMargin, width2);
            width = GetXLabelOverhang(true);
            width2 = GetXLabelOverhang(false);
        }
    }

    private float GetXLabelOverhang(bool isLeft)
    {
        if (this.xAxis.IsDeleted() || this.xAxis.IsLabelNone())
        {
            return 0f;
        }
        // The left edge shows the first tick unless the axis is reversed; the right edge shows the
        // opposite end.
        SizeF labelSize = GetEdgeLabelSize(isLeft ? !this.xAxis.IsReversed() : this.xAxis.IsReversed());
        if (!IsXLabelRotated())
        {
            if (this.xAxis.IsCrossBetween())
            {
                // Cross-between labels are centred inside their slots and do not pass the edge;
                // otherwise half a centred label hangs out.
                return 0f;
            }
            return labelSize.Width / 2f;
        }
        float extent = GetRotatedExtent(labelSize);
        // A label turned -45° hangs out on one side only: the left for low labels and the right
        // for high ones.
        if (this.xAxis.IsLabelLow() != isLeft)
        {
            return 0f;
        }
        if (this.xAxis.IsCrossBetween())
        {
            // In cross-between mode the label starts half a tick gap inside the edge, so that much
            // less hangs out.
            return extent - GetXTickSpacing() / 2f;
        }
        return extent;
    }

    private SizeF GetEdgeLabelSize(bool fromStart)
    {
        AxisTick[] ticks = this.xAxis.MajorTicks();
        // Starts at the first or last tick and walks inward while the current tick's kind is None,
        // so the size comes from a tick that shows a label.
        int i = fromStart ? 0 : ticks.Length - 1;
        AxisTick tick = ticks[i];
        while (tick.Kind() == TickLabelKind.None && i >= 0 && i < ticks.Length)
        {
            tick = fromStart ? ticks[i++] : ticks[i--];
        }
        return tick.CreateLabel(this.context.Canvas(), this.xAxis.TextProperties(), this.xAxis.LineStyle(), this.context).Bounds().Size;
    }

    private SizeF MeasureMaxLabelSize(AxisTick[] ticks, ChartAxis axis)
    {
        float s = 0f;
        float s2 = 0f;
        for (int i = 0; i < ticks.Length; i++)
        {
            LabelFormat label = ticks[i].CreateLabel(this.context.Canvas(), axis.TextProperties(), axis.LineStyle(), this.context);
            // Width and height are maximised separately, so they may come from different labels.
            s = Math.Max(s, label.Bounds().Width);
            s2 = Math.Max(s2, label.Bounds().Height);
        }
        return new SizeF(s, s2);
    }

    private static float GetRotatedExtent(SizeF sizeF)
    {
        // Each side of a box turned 45° spans its length divided by √2 along an axis. A 10×4 label
        // gives 7.07 + 2.83 ≈ 9.90.
        float widthPart = (float) Math.Sqrt((double) ((sizeF.Width * sizeF.Width) / 2f));
        float heightPart = (float) Math.Sqrt((double) ((sizeF.Height * sizeF.Height) / 2f));
        return widthPart + heightPart;
    }
}
