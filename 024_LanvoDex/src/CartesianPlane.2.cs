/*
 * Maps chart values on two linear axes to canvas coordinates, and uses that mapping to draw
 * gridlines, axis lines with tick marks and labels, and to size the plot margins. ScalePoint is
 * the one value-to-canvas conversion: ConvertPoint, gridlines, ticks and labels all go through it,
 * so every placement depends on the margins and axis scaling already set. Layout sets the four
 * margins in a fixed order. While fitting the category labels it can also change the X axis text
 * rotation, which later measuring and label placement read. The value label size is cached in
 * MeasuredValueLabelSize, and any multi-level category labels built during layout are placed by
 * LayoutTitle and stop BuildPrimaryTicks from drawing single-level category labels.
 */
using System;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Represents Cartesian chart plane.
/// </summary>
internal class CartesianPlane : ChartPlaneBase
{
    public override DmlChartPlaneType PlaneType
    {
        get 
        {
            return DmlChartPlaneType.Cartesian;
        }
    }

    /// <summary>
    /// The origin is the point where the axes cross: each axis's CrossesAt value is scaled like any
    /// data value.
    /// </summary>
    public override PointF GetOrigin()
    {
        return this.ScalePoint(this.XAxis.Scaling.CrossesAt, this.YAxis.Scaling.CrossesAt);
    }

    /// <summary>
    /// When categories run vertically, category and value trade places before scaling. The result
    /// then moves right by HorizontalHalfSpacing and up by VerticalHalfSpacing, so points sit in
    /// the middle of a slot when an axis places them between ticks.
    /// </summary>
    public override PointF ConvertPoint(float category, float value)
    {
        float x = this.IsCategoryOnX ? category : value;
        float y = this.IsCategoryOnX ? value : category;

        PointF point = this.ScalePoint(x, y);
        return new PointF(point.X + this.HorizontalHalfSpacing, point.Y - this.VerticalHalfSpacing);
    }

    /// <summary>
    /// Subtracts the axis minimum, multiplies by the size of one unit and adds the margin. Y is
    /// flipped unless the axis is reversed, so larger values sit higher. Example: Min 0, Range 10,
    /// PlotWidth 200 and PlotHeight 100 give x=3 → 60 + LeftMargin and y=3 → 100 − 30 = 70 +
    /// TopMargin.
    /// </summary>
    protected PointF ScalePoint(float x, float y)
    {
        x -= this.XAxis.Scaling.Min;
        y -= this.YAxis.Scaling.Min;

        // A reversed X axis measures from the right edge of the plot instead of the left.
        if (this.XAxis.IsReversed)
        {
            x = this.PlotWidth - x * this.HorizontalUnit;
        }
        else
        {
            x = x * this.HorizontalUnit;
        }

        x += this.LeftMargin;

        if (this.YAxis.IsReversed)
        {
            y = y * this.VerticalUnit;
        }
        else
        {
            y = this.PlotHeight - y * this.VerticalUnit;
        }

        y += this.TopMargin;

        return new PointF(x, y);
    }

    /// <summary>
    /// Vertical gridlines for the X axis run from the Y minimum to the Y maximum. Minor lines are
    /// drawn first, so major lines come after them.
    /// </summary>
    protected override void DrawPrimaryAxis()
    {
        PointF minPoint = this.ScalePoint(this.XAxis.Scaling.CrossesAt, this.YAxis.Scaling.Min);
        PointF maxPoint = this.ScalePoint(this.XAxis.Scaling.CrossesAt, this.YAxis.Scaling.Max);

        if (this.XAxis.MinorGridlines != null)
        {
            this.DrawAxisLine(this.XAxis, minPoint, maxPoint, true, false);
        }

        if (this.XAxis.MajorGridlines != null)
        {
            this.DrawAxisLine(this.XAxis, minPoint, maxPoint, true, true);
        }
    }

    /// <summary>
    /// Horizontal gridlines for the Y axis span the full X range.
    /// </summary>
    protected override void DrawSecondaryAxis()
    {
        PointF minPoint = this.ScalePoint(this.XAxis.Scaling.Min, this.YAxis.Scaling.CrossesAt);
        PointF maxPoint = this.ScalePoint(this.XAxis.Scaling.Max, this.YAxis.Scaling.CrossesAt);

        if (this.YAxis.MinorGridlines != null)
        {
            this.DrawAxisLine(this.YAxis, minPoint, maxPoint, false, false);
        }

        if (this.YAxis.MajorGridlines != null)
        {
            this.DrawAxisLine(this.YAxis, minPoint, maxPoint, false, true);
        }
    }

    /// <summary>
    /// Each label value is scaled on both axes, but only one coordinate is used: X for vertical
    /// lines and Y for horizontal ones. The other end comes from minPoint and maxPoint.
    /// </summary>
    protected virtual void DrawAxisLine(AxisModel axis, PointF minPoint, PointF maxPoint, bool vertical, bool major)
    {
        AxisLabel[] labels = major ? axis.Scaling.MajorLabels : axis.Scaling.MinorLabels;
        AxisElement gridlines = major ? axis.MajorGridlines : axis.MinorGridlines;

        foreach (AxisLabel label in labels)
        {
            PointF point = this.ScalePoint(label.Value, label.Value);

            PointF startPoint = vertical ? new PointF(point.X, minPoint.Y) : new PointF(minPoint.X, point.Y);
            PointF endPoint = vertical ? new PointF(point.X, maxPoint.Y) : new PointF(maxPoint.X, point.Y);

            this.DrawGridline(startPoint, endPoint, gridlines, major);
        }
    }

    /// <summary>
    /// Opens a canvas group so the axis line, tick marks and labels all land in the returned
    /// AxisLine. EndGroup must follow BeginGroup before the result is returned.
    /// </summary>
    protected override AxisLine BuildPrimaryTicks()
    {
        PointF minPoint = this.ScalePoint(this.XAxis.Scaling.Min, this.YAxis.Scaling.CrossesAt);
        PointF maxPoint = this.ScalePoint(this.XAxis.Scaling.Max, this.YAxis.Scaling.CrossesAt);

        AxisLine axisLine = new AxisLine();
        this.Canvas.BeginGroup(axisLine);
        this.DrawLine(minPoint, maxPoint, this.XAxis.LineFormat);

        for (int i = 0; i < this.XAxis.Scaling.MajorLabels.Length; i++)
        {
            AxisLabel label = this.XAxis.Scaling.MajorLabels[i];
            // Hidden labels get no tick and no label, but they still count toward i, so the skip
            // and interval tests below use the full label index.
            if (!label.IsVisible)
            {
                continue;
            }

            PointF point = this.ScalePoint(label.Value, this.YAxis.Scaling.CrossesAt);

            if (this.XAxis.MajorTickMark != TickMark.None)
            {
                float start = point.Y;
                float end = point.Y;

                // Canvas Y grows downward, as ScalePoint shows, so adding TickLength moves the
                // tick end down. Cross extends both ways. Inside and Outside move only start, so
                // end stays on the axis line.
                switch (this.XAxis.MajorTickMark)
                {
                    case TickMark.Cross:
                        start += this.XAxis.TickLength;
                        end -= this.XAxis.TickLength;
                        break;
                    case TickMark.Inside:
                        start += this.XAxis.Position == AxisPosition.Top ? this.XAxis.TickLength : -this.XAxis.TickLength;
                        break;
                    case TickMark.Outside:
                        start += this.XAxis.Position == AxisPosition.Bottom ? this.XAxis.TickLength : -this.XAxis.TickLength;
                        break;
                }

                // The first tick is always drawn, and a TickMarkSkip of 0 means every tick.
                // Testing for 0 first also keeps the modulo from dividing by zero.
                if (i == 0 || this.XAxis.TickMarkSkip == 0 || i % this.XAxis.TickMarkSkip == 0)
                {
                    this.DrawLine(new PointF(point.X, start), new PointF(point.X, end), this.XAxis.LineFormat);
                }
            }

            // Single-level category labels are left out when multi-level category labels exist and
            // categories are on X, because those labels are placed separately by LayoutTitle.
            if ((this.CategoryLabels == null || !this.IsCategoryOnX) && i % this.CategoryLabelInterval == 0)
            {
                this.RenderLabel(label, false);
            }
        }

        this.Canvas.EndGroup();
        return axisLine;
    }

    /// <summary>
    /// Mirrors BuildPrimaryTicks for the Y axis, with horizontal ticks. There is no TickMarkSkip:
    /// every visible major label gets a tick, and labels are thinned by ValueLabelInterval.
    /// </summary>
    protected override AxisLine BuildSecondaryTicks()
    {
        PointF minPoint = this.ScalePoint(this.XAxis.Scaling.CrossesAt, this.YAxis.Scaling.Min);
        PointF maxPoint = this.ScalePoint(this.XAxis.Scaling.CrossesAt, this.YAxis.Scaling.Max);

        AxisLine axisLine = new AxisLine();
        this.Canvas.BeginGroup(axisLine);
        this.DrawLine(minPoint, maxPoint, this.YAxis.LineFormat);

        for (int i = 0; i < this.YAxis.Scaling.MajorLabels.Length; i++)
        {
            AxisLabel label = this.YAxis.Scaling.MajorLabels[i];
            if (!label.IsVisible)
            {
                continue;
            }

            PointF point = this.ScalePoint(this.XAxis.Scaling.CrossesAt, label.Value);

            if (this.YAxis.MajorTickMark != TickMark.None)
            {
                float start = point.X;
                float end = point.X;

                switch (this.YAxis.MajorTickMark)
                {
                    case TickMark.Cross:
                        start += this.YAxis.TickLength;
                        end -= this.YAxis.TickLength;
                        break;
                    case TickMark.Inside:
                        // Canvas X grows rightward, so for a left-side axis Inside puts the tick
                        // end to the right, into the plot.
                        start += this.YAxis.Position == AxisPosition.Left ? this.YAxis.TickLength : -this.YAxis.TickLength;
                        break;
                    case TickMark.Outside:
                        start += this.YAxis.Position == AxisPosition.Right ? this.YAxis.TickLength : -this.YAxis.TickLength;
                        break;
                }

                this.DrawLine(new PointF(start, point.Y), new PointF(end, point.Y), this.YAxis.LineFormat);
            }

            if (i % this.ValueLabelInterval == 0)
            {
                this.RenderLabel(label, true);
            }
        }

        this.Canvas.EndGroup();
        return axisLine;
    }

    /// <summary>
    /// The anchor sits on the label's own value along its axis and at LabelCrossesAt on the other
    /// axis. The text block is added to Canvas.CurrentGroup, so a group has to be open when this
    /// runs.
    /// </summary>
    protected override void DrawAxisLabel(AxisLabel label, bool isValueAxis)
    {
        float x = isValueAxis ? this.XAxis.Scaling.LabelCrossesAt : label.Value;
        float y = isValueAxis ? label.Value : this.YAxis.Scaling.LabelCrossesAt;
        AxisModel axis = isValueAxis ? this.YAxis : this.XAxis;

        PointF anchor = this.ScalePoint(x, y);

        float maxWidth = isValueAxis ? this.ValueLabelMaxWidth : this.CategoryLabelWidth;
        TextBlock textBlock = label.CreateTextBlock(maxWidth, axis.TextFormat, axis.LineFormat, this.Canvas);

        PointF position = isValueAxis
            ? this.GetValueLabelPosition(axis, textBlock, anchor)
            : this.GetCategoryLabelPosition(axis, textBlock, anchor);

        textBlock.Element.Transform.Translate(position.X, position.Y);
        this.Canvas.CurrentGroup.Add(textBlock.Element);
    }

    /// <summary>
    /// Places the multi-level category labels that were built during layout; it does nothing when
    /// there are none. With categories on Y they are built with zero side margins.
    /// </summary>
    protected override void LayoutTitle()
    {
        if (this.CategoryLabels == null)
        {
            return;
        }

        float left = this.IsCategoryOnX ? this.LeftMargin : 0f;
        float right = this.IsCategoryOnX ? this.RightMargin : 0f;
        AxisLine labels = this.CategoryLabels.Build(left, right);

        // With manual layout the labels sit at the top of the bottom margin; otherwise they are
        // aligned to the bottom of the plot bounds by their own height.
        float y = this.IsManualLayout
            ? this.PlotBounds.Height - this.BottomMargin
            : this.PlotBounds.Height - this.CategoryLabels.Height;
        float x = this.LeftMargin - this.CategoryLabels.Width;

        // With automatic layout and categories on Y, the labels start at the left edge rather than
        // left of the margin.
        if (!this.IsManualLayout && !this.IsCategoryOnX)
        {
            x = 0f;
        }

        labels.Transform = new IFont();
        labels.Transform.Translate(x, y);
        this.Canvas.CurrentGroup.Add(labels);
    }

    /// <summary>
    /// The label is centred vertically on its anchor, less any half-slot shift. At the low side it
    /// ends LabelOffset left of the axis; otherwise it starts LabelOffset to the right.
    /// </summary>
    private PointF GetValueLabelPosition(AxisModel axis, TextBlock textBlock, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;

        y += -this.VerticalHalfSpacing - textBlock.Bounds.Height / 2f;
        x += axis.LabelsAtLowSide
            ? -(textBlock.Bounds.Width + this.YAxis.LabelOffset)
            : this.YAxis.LabelOffset;

        return new PointF(x, y);
    }

    /// <summary>
    /// The label goes LabelOffset below the axis at the low side, or its height plus LabelOffset
    /// above it. Horizontal placement depends on the X text rotation set while fitting labels.
    /// </summary>
    private PointF GetCategoryLabelPosition(AxisModel axis, TextBlock textBlock, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;

        y += axis.LabelsAtLowSide
            ? this.XAxis.LabelOffset
            : -(textBlock.Bounds.Height + this.XAxis.LabelOffset);

        double degrees = this.XAxis.TextFormat.BodyProperties.Rotation.Degrees;
        double radians = this.XAxis.TextFormat.BodyProperties.Rotation.Radians;
        float textHeight = GeometryUtil.MeasureTextHeight(this.XAxis.TextFormat, this.Canvas, false);
        // shift takes the sign of the angle. Example: textHeight 10 at −45° gives 5 × sin(−45°) ≈
        // −3.54.
        float shift = (float)(textHeight / 2f * Math.Sin(radians));

        // For a positive angle at the low side, the text starts at the slot centre and extends
        // right; on the high side its right edge is put there instead. Negative angles swap the
        // two. Any other angle, including 0 and ±90, centres the text on the slot.
        if (degrees > 0d && degrees < 90d)
        {
            x += axis.LabelsAtLowSide
                ? this.HorizontalHalfSpacing + shift
                : this.HorizontalHalfSpacing - textBlock.Bounds.Width + shift;
        }
        else if (degrees < 0d && degrees > -90d)
        {
            x += axis.LabelsAtLowSide
                ? this.HorizontalHalfSpacing - textBlock.Bounds.Width + shift
                : this.HorizontalHalfSpacing + shift;
        }
        else
        {
            x += this.HorizontalHalfSpacing - textBlock.Bounds.Width / 2f;
        }

        return new PointF(x, y);
    }

    /// <summary>
    /// Divides the category spacing among count bars plus one gap, less the overlap between
    /// neighbours. Example: spacing 60, count 2, gapWidth 150, overlap 0 → 60 / 3.5 ≈ 17.1. With
    /// gapWidth 0 and overlap 100 the divisor is 1, giving 60.
    /// </summary>
    internal float ComputeStepSize(int count, int gapWidth, int overlap)
    {
        float spacing = this.IsCategoryOnX ? this.GetPrimarySpacing() : this.SecondarySpacing;
        return spacing / (count + gapWidth / 100f - overlap / 100f * (count - 1));
    }

    /// <summary>
    /// The order matters, because each step reads margins set by the ones before it. The value
    /// label width sets left and right, category labels set top and bottom, multi-level labels may
    /// override them, crossing axes shrink the label side, and the minimums are applied last.
    /// </summary>
    protected override void Layout()
    {
        this.ComputeAxisExtents();

        this.LayoutPlotArea();

        this.LayoutCategoryLabels();

        this.AdjustMarginsForCrossing();

        this.ApplyMinimumMargins();
    }

    /// <summary>
    /// Applies only when an axis crosses inside the plot. The margin on the label side is then
    /// shrunk or replaced, using how far along the other axis the crossing lies.
    /// </summary>
    private void AdjustMarginsForCrossing()
    {
        if (this.XAxis.CrossesInsidePlot)
        {
            if (this.XAxis.LabelsAtLowSide)
            {
                this.BottomMargin = AdjustMargin(this.BottomMargin, this.PlotBounds.Height, this.VerticalCrossDistance, this.YAxis.Scaling.Range, this.MinimumVerticalMargin);
            }
            else
            {
                this.TopMargin = AdjustMargin(this.TopMargin, this.PlotBounds.Height, this.VerticalCrossRemainder, this.YAxis.Scaling.Range, this.MinimumVerticalMargin);
            }
        }

        if (this.YAxis.CrossesInsidePlot)
        {
            if (this.YAxis.LabelsAtLowSide)
            {
                this.LeftMargin = AdjustMargin(this.LeftMargin, this.PlotBounds.Width, this.HorizontalCrossDistance, this.XAxis.Scaling.Range, this.GetLabelOverhang(true));
            }
            else
            {
                this.RightMargin = AdjustMargin(this.RightMargin, this.PlotBounds.Width, this.HorizontalCrossRemainder, this.XAxis.Scaling.Range, this.GetLabelOverhang(false));
            }
        }
    }

    private void ApplyMinimumMargins()
    {
        this.ApplyMinimumHorizontalMargins();
        this.ApplyMinimumVerticalMargins();
    }

    private void ApplyMinimumHorizontalMargins()
    {
        this.LeftMargin = Math.Max(this.LeftMargin, this.MinimumHorizontalMargin);
        this.RightMargin = Math.Max(this.RightMargin, this.MinimumHorizontalMargin);
    }

    private void ApplyMinimumVerticalMargins()
    {
        this.TopMargin = Math.Max(this.TopMargin, this.MinimumVerticalMargin);
        this.BottomMargin = Math.Max(this.BottomMargin, this.MinimumVerticalMargin);
    }

    /// <summary>
    /// Compares the margin's share of the plot size with the crossing's share of the range.
    /// Example: margin 30, size 300 (0.1) against crossing 5 of 10 (0.5) returns fallback. Margin
    /// 60, size 100 (0.6) against the same crossing returns 0.5 × 60 = 30.
    /// </summary>
    private static float AdjustMargin(float margin, float size, float crossDistance, float range, float fallback)
    {
        float marginRatio = margin / size;
        float crossRatio = crossDistance / range;

        if (marginRatio <= crossRatio)
        {
            return fallback;
        }

        return (1f - crossRatio) * margin;
    }

    /// <summary>
    /// Only the side carrying the value labels gets their width plus LabelOffset; the other side
    /// gets the minimum. If the Y axis is deleted or has no tick labels, the margins are only
    /// raised to the minimum.
    /// </summary>
    protected virtual void ComputeAxisExtents()
    {
        if (!this.YAxis.IsDeleted && !this.YAxis.HasNoTickLabels)
        {
            float width = this.ValueLabelWidth + this.YAxis.LabelOffset;

            this.LeftMargin = this.YAxis.LabelsAtLowSide ? width : this.MinimumHorizontalMargin;
            this.RightMargin = this.YAxis.LabelsAtLowSide ? this.MinimumHorizontalMargin : width;
        }

        this.ApplyMinimumHorizontalMargins();
    }

    /// <summary>
    /// Leaves the top and bottom margins untouched when the X axis shows no labels. Otherwise
    /// FitCategoryLabels first settles CategoryLabelWidth and any rotation, and the label height is
    /// measured with that width.
    /// </summary>
    protected virtual void LayoutPlotArea()
    {
        if (this.XAxis.IsDeleted || this.XAxis.HasNoTickLabels)
        {
            return;
        }

        this.FitCategoryLabels();

        SizeF size = this.MeasureCategoryLabels(this.CategoryLabelWidth);
        float height = size.Height + this.XAxis.LabelOffset;

        this.TopMargin = this.XAxis.LabelsAtLowSide ? this.MinimumVerticalMargin : height;
        this.BottomMargin = this.XAxis.LabelsAtLowSide ? height : this.MinimumVerticalMargin;
    }

    /// <summary>
    /// Runs only when the category data has levels. With categories on X it overrides the top and
    /// bottom margins from LayoutPlotArea; otherwise the label height and offset are added to the
    /// bottom margin.
    /// </summary>
    private void LayoutCategoryLabels()
    {
        if (this.Chart.CategoryData.Levels == null)
        {
            return;
        }

        AxisModel axis = this.IsCategoryOnX ? this.XAxis : this.YAxis;
        this.CategoryLabels = new MultiLevelCategoryLabels(this.Chart.CategoryData, axis, this.Canvas, this.PlotBounds, this.IsManualLayout);

        if (this.IsCategoryOnX)
        {
            this.LeftMargin = Math.Max(this.LeftMargin, this.CategoryLabels.Width);
        }

        float left = this.IsCategoryOnX ? this.LeftMargin : 0f;
        float right = this.IsCategoryOnX ? this.RightMargin : 0f;
        this.CategoryLabels.SetMargins(left, right);

        if (this.IsCategoryOnX)
        {
            this.TopMargin = this.MinimumVerticalMargin;
            this.BottomMargin = this.CategoryLabels.Height;
            return;
        }

        this.BottomMargin += this.CategoryLabels.Height + this.XAxis.LabelOffset;
    }

    /// <summary>
    /// Tries the least change first. Rotated text is limited to the smaller plot side. Otherwise
    /// labels are kept as they are if they fit a slot, then wrapped to the slot width, then turned
    /// −45°, and −90° if the text height still fills a slot. The rotation is written into the
    /// shared X axis text format.
    /// </summary>
    private void FitCategoryLabels()
    {
        this.CategoryLabelWidth = this.PlotWidth;

        if (!ColorMath.IsZero(this.XAxis.TextFormat.BodyProperties.Rotation.Degrees))
        {
            this.CategoryLabelWidth = Math.Min(this.PlotWidth, this.PlotHeight);
            return;
        }

        float slotWidth = this.CategoryLabelSlotWidth;
        SizeF size = this.MeasureCategoryLabels(this.CategoryLabelWidth);
        if (size.Width <= slotWidth)
        {
            this.FitCategoryLabelOverhang();
            return;
        }

        this.CategoryLabelWidth = slotWidth;
        SizeF wrappedSize = this.MeasureCategoryLabels(this.CategoryLabelWidth);
        if (wrappedSize.Width <= slotWidth)
        {
            this.FitCategoryLabelOverhang();
            return;
        }

        this.CategoryLabelWidth = this.PlotWidth;

        // With manual layout, the labels are not rotated when the space outside the plot is
        // smaller than the widest label turned 45° (width / √2; for example, 100 → 70.7).
        if (this.IsManualLayout)
        {
            float space = this.XAxis.LabelsAtLowSide
                ? this.Canvas.PageSize.Height - this.PlotBounds.Bottom
                : this.PlotBounds.Top;
            float diagonal = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));

            if (space < diagonal)
            {
                return;
            }
        }

        if (size.Width >= slotWidth)
        {
            this.XAxis.TextFormat.BodyProperties.Rotation = new RotationTransform(AngleConverter.FromDegrees(-45d));
        }

        // The margins are saved because FitCategoryLabelOverhang widens them for −45° text. If the
        // text then turns to −90°, the widening no longer applies and they are put back.
        float leftMargin = this.LeftMargin;
        float rightMargin = this.RightMargin;
        this.FitCategoryLabelOverhang();

        slotWidth = this.CategoryLabelSlotWidth;
        float textHeight = GeometryUtil.MeasureTextHeight(this.XAxis.TextFormat, this.Canvas, false);
        if (textHeight >= slotWidth)
        {
            this.XAxis.TextFormat.BodyProperties.Rotation = new RotationTransform(AngleConverter.FromDegrees(-90d));
            this.LeftMargin = leftMargin;
            this.RightMargin = rightMargin;
        }
    }

    /// <summary>
    /// Recomputes both overhangs after each widening with the updated margins. The margins only
    /// grow, and the loop ends once each is at least its latest overhang.
    /// </summary>
    private void FitCategoryLabelOverhang()
    {
        float left = this.GetLabelOverhang(true);
        float right = this.GetLabelOverhang(false);

        while (this.LeftMargin < left || this.RightMargin < right)
        {
            this.LeftMargin = Math.Max(this.LeftMargin, left);
            this.RightMargin = Math.Max(this.RightMargin, right);

            left = this.GetLabelOverhang(true);
            right = this.GetLabelOverhang(false);
        }
    }

    /// <summary>
    /// Width and height are separate maximums, so they can come from different labels. With no
    /// labels the result is (0, 0).
    /// </summary>
    private SizeF MeasureCategoryLabels(float maxWidth)
    {
        float width = 0f;
        float height = 0f;

        foreach (AxisLabel label in this.XAxis.Scaling.MajorLabels)
        {
            TextBlock textBlock = label.CreateTextBlock(maxWidth, this.XAxis.TextFormat, this.XAxis.LineFormat, this.Canvas);
            width = Math.Max(textBlock.Bounds.Width, width);
            height = Math.Max(textBlock.Bounds.Height, height);
        }

        return new SizeF(width, height);
    }

    /// <summary>
    /// Returns how far the edge label reaches past the plot side. The first label is on the left
    /// unless the axis is reversed. Rotated text overhangs only on the side it extends toward, less
    /// half a slot when labels sit between ticks. Unrotated text overhangs by half its width on
    /// ticks (a width of 40 gives 20) and by nothing between ticks.
    /// </summary>
    private float GetLabelOverhang(bool leftSide)
    {
        if (this.XAxis.IsDeleted || this.XAxis.HasNoTickLabels)
        {
            return 0f;
        }

        bool first = leftSide ? !this.XAxis.IsReversed : this.XAxis.IsReversed;
        SizeF size = this.MeasureEdgeLabel(first);
        double degrees = this.XAxis.TextFormat.BodyProperties.Rotation.Degrees;

        if (degrees > 0d && degrees < 90d)
        {
            if (this.XAxis.LabelsAtLowSide ? leftSide : !leftSide)
            {
                return 0f;
            }

            return this.XAxis.IsBetweenTicks ? size.Width - this.GetPrimarySpacing() / 2f : size.Width;
        }

        if (degrees < 0d && degrees > -90d)
        {
            if (this.XAxis.LabelsAtLowSide ? !leftSide : leftSide)
            {
                return 0f;
            }

            return this.XAxis.IsBetweenTicks ? size.Width - this.GetPrimarySpacing() / 2f : size.Width;
        }

        return this.XAxis.IsBetweenTicks ? 0f : size.Width / 2f;
    }

    /// <summary>
    /// Starting at the chosen end, walks inward past labels whose Kind is None and measures the
    /// first other label at CategoryLabelWidth.
    /// </summary>
    private SizeF MeasureEdgeLabel(bool first)
    {
        int index = first ? 0 : this.XAxis.Scaling.MajorLabels.Length - 1;
        AxisLabel label = this.XAxis.Scaling.MajorLabels[index];

        if (first)
        {
            while (label.Kind == AxisLabelKind.None && index < this.XAxis.Scaling.MajorLabels.Length)
            {
                label = this.XAxis.Scaling.MajorLabels[index++];
            }
        }
        else
        {
            while (label.Kind == AxisLabelKind.None && index >= 0)
            {
                label = this.XAxis.Scaling.MajorLabels[index--];
            }
        }

        TextBlock textBlock = label.CreateTextBlock(this.CategoryLabelWidth, this.XAxis.TextFormat, this.XAxis.LineFormat, this.Canvas);
        return textBlock.Bounds.Size;
    }

    /// <summary>
    /// Used for value labels: each is laid out at ValueLabelMaxWidth, and the widest width and
    /// tallest height are kept.
    /// </summary>
    private SizeF MeasureLabels(AxisLabel[] labels, AxisModel axis)
    {
        float width = 0f;
        float height = 0f;

        for (int i = 0; i < labels.Length; i++)
        {
            TextBlock textBlock = labels[i].CreateTextBlock(this.ValueLabelMaxWidth, axis.TextFormat, axis.LineFormat, this.Canvas);
            width = Math.Max(width, textBlock.Bounds.Width);
            height = Math.Max(height, textBlock.Bounds.Height);
        }

        return new SizeF(width, height);
    }

    /// <summary>
    /// Distance between the origin and the start of the primary axis labels.
    /// </summary>
    protected float GetPrimarySpacing()
    {
        // Example: PlotWidth 200 with 5 labels → 50. With one label the divisor is clamped to 1,
        // giving 200.
        return this.PlotWidth / Math.Max(this.XAxis.Scaling.MajorLabels.Length - 1, 1);
    }

    #region Properties

    /// <summary>
    /// Maximum width available to a value axis label.
    /// </summary>
    float ValueLabelMaxWidth
    {
        // With automatic layout the canvas default is used. With manual layout it is the page
        // space beside the plot on the label side; the left side also adds the minimum horizontal
        // margin.
        get
        {
            if (!this.IsManualLayout)
            {
                return this.Canvas.DefaultLabelWidth;
            }

            if (this.YAxis.LabelsAtLowSide)
            {
                return this.PlotBounds.Left + this.MinimumHorizontalMargin;
            }

            return this.Canvas.PageSize.Width - this.PlotBounds.Right;
        }
    }
    /// <summary>
    /// Vertical size of one value unit.
    /// </summary>
    float VerticalUnit
    {
        get
        {
            return this.PlotHeight / this.YAxis.Scaling.Range;
        }
    }
    /// <summary>
    /// Horizontal size of one value unit.
    /// </summary>
    float HorizontalUnit
    {
        get
        {
            return this.PlotWidth / this.XAxis.Scaling.Range;
        }
    }
    /// <summary>
    /// Distance in values from the start of the vertical axis to its crossing point.
    /// </summary>
    float VerticalCrossDistance
    {
        get
        {
            // For a reversed axis the distance is measured from Max, since the plot starts there.
            // The absolute value keeps it non-negative.
            float distance = this.YAxis.IsReversed
                ? this.YAxis.Scaling.Max - this.YAxis.Scaling.CrossesAt
                : this.YAxis.Scaling.CrossesAt - this.YAxis.Scaling.Min;
            return Math.Abs(distance);
        }
    }
    /// <summary>
    /// Distance in values from the crossing point to the end of the vertical axis.
    /// </summary>
    float VerticalCrossRemainder
    {
        get
        {
            return this.YAxis.Scaling.Range - this.VerticalCrossDistance;
        }
    }
    /// <summary>
    /// Distance in values from the start of the horizontal axis to its crossing point.
    /// </summary>
    float HorizontalCrossDistance
    {
        get
        {
            float distance = this.XAxis.IsReversed
                ? this.XAxis.Scaling.Max - this.XAxis.Scaling.CrossesAt
                : this.XAxis.Scaling.CrossesAt - this.XAxis.Scaling.Min;
            return Math.Abs(distance);
        }
    }
    /// <summary>
    /// Distance in values from the crossing point to the end of the horizontal axis.
    /// </summary>
    float HorizontalCrossRemainder
    {
        get
        {
            return this.XAxis.Scaling.Range - this.HorizontalCrossDistance;
        }
    }
    /// <summary>
    /// Width of the widest value axis label.
    /// </summary>
    float ValueLabelWidth
    {
        get
        {
            return this.ValueLabelSize.Width;
        }
    }
    /// <summary>
    /// Distance between two major value axis labels.
    /// </summary>
    float SecondarySpacing
    {
        get
        {
            return this.PlotHeight / Math.Max(this.YAxis.Scaling.MajorLabels.Length - 1, 1);
        }
    }
    /// <summary>
    /// Distance between two value axis positions.
    /// </summary>
    float ValueMinorSpacing
    {
        get
        {
            // Uses every label position, LabelCount − 1 gaps, not just the major labels.
            return this.PlotHeight / (this.YAxis.Scaling.LabelCount - 1);
        }
    }
    /// <summary>
    /// Interval at which value axis labels are drawn.
    /// </summary>
    int ValueLabelInterval
    {
        get
        {
            return GeometryUtil.GetLabelInterval(this.ValueMinorSpacing, this.YAxis.TextFormat, this.Canvas);
        }
    }
    /// <summary>
    /// Distance between two category axis positions.
    /// </summary>
    float CategoryMinorSpacing
    {
        get
        {
            return this.PlotWidth / (this.XAxis.Scaling.LabelCount - 1);
        }
    }
    /// <summary>
    /// Interval at which category axis labels are drawn.
    /// </summary>
    int CategoryLabelInterval
    {
        // A positive LabelSkip is used as is; zero or less lets the interval be computed from the
        // spacing and the text format.
        get
        {
            if (this.XAxis.LabelSkip <= 0)
            {
                return GeometryUtil.GetLabelInterval(this.CategoryMinorSpacing, this.XAxis.TextFormat, this.Canvas);
            }

            return this.XAxis.LabelSkip;
        }
    }
    /// <summary>
    /// Width available to one drawn category label.
    /// </summary>
    float CategoryLabelSlotWidth
    {
        get
        {
            // Example: LabelCount 10 with interval 3 gives round(3.33) = 3 slots; interval 1 gives
            // 9 gaps. Manual layout divides the full plot bounds width rather than PlotWidth.
            int count = this.CategoryLabelInterval > 1
                ? (int)Math.Round((double)this.XAxis.Scaling.LabelCount / (double)this.CategoryLabelInterval)
                : this.XAxis.Scaling.LabelCount - 1;

            if (this.IsManualLayout)
            {
                return this.PlotBounds.Width / count;
            }

            return this.PlotWidth / count;
        }
    }
    /// <summary>
    /// Horizontal shift of points placed between tick marks.
    /// </summary>
    float HorizontalHalfSpacing
    {
        get
        {
            // Example: labels between ticks with a primary spacing of 50 shift points by 25; on
            // ticks there is no shift.
            if (!this.XAxis.IsBetweenTicks)
            {
                return 0f;
            }

            return this.GetPrimarySpacing() / 2f;
        }
    }
    /// <summary>
    /// Vertical shift of points placed between tick marks.
    /// </summary>
    float VerticalHalfSpacing
    {
        get
        {
            if (!this.YAxis.IsBetweenTicks)
            {
                return 0f;
            }

            return this.SecondarySpacing / 2f;
        }
    }
    /// <summary>
    /// Size of the largest value axis label, measured once.
    /// </summary>
    SizeF ValueLabelSize
    {
        get
        {
            // A measured size of (0, 0) counts as empty, so in that case it is measured again on
            // each read.
            if (this.MeasuredValueLabelSize.IsEmpty)
            {
                this.MeasuredValueLabelSize = this.MeasureLabels(this.YAxis.Scaling.MajorLabels, this.YAxis);
            }

            return this.MeasuredValueLabelSize;
        }
    }
    #endregion
}
