using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

// layout engine for cartesian charts
internal class CartesianChartPlane : ChartPlane
{
    private SizeF m_horizontalLabelSize;
    private SizeF m_verticalLabelSize;

    internal CartesianChartPlane(ChartAxis xAxis, ChartAxis yAxis, ChartArea chartArea, RectangleF plotBounds,
        bool categoriesHorizontal) : base(xAxis, yAxis, chartArea, plotBounds)
    {
        m_horizontalLabelSize = SizeF.Empty;
        m_verticalLabelSize = SizeF.Empty;

        Initialize( categoriesHorizontal );
    }

    /// <summary>
    /// Type of plane
    /// </summary>
    public override DmlChartPlaneType PlaneType
    {
        get
        {
            return DmlChartPlaneType.Cartesian;
        }
    }

    /// <summary>
    /// Scale for vertical values
    /// </summary>
    private float VerticalScale
    {
        get
        {
            // Drawing units per axis unit. A zero range divides by zero.
            return GetPlotHeight() / verticalAxis.GetRange();
        }
    }

    /// <summary>
    /// Scale for horizontal values
    /// </summary>
    private float HorizontalScale
    {
        get
        {
            return GetPlotWidth() / horizontalAxis.GetRange();
        }
    }

    /// <summary>
    /// Range of the vertical axis between its lower end and the crossing value.
    /// </summary>
    private float VerticalSpanBelowCross
    {
        get
        {
            float span;

            // On a reversed axis the low end is drawn at the maximum, so the span is measured from
            // there.
            if (!verticalAxis.IsReversed())
                span = verticalAxis.GetCrossValue() - verticalAxis.GetMinimum();
            else
                span = verticalAxis.GetMaximum() - verticalAxis.GetCrossValue();

            return Math.Abs(span);
        }
    }

    /// <summary>
    /// Range of the vertical axis between the crossing value and its upper end.
    /// </summary>
    private float VerticalSpanAboveCross
    {
        get
        {
            return verticalAxis.GetRange() - VerticalSpanBelowCross;
        }
    }

    /// <summary>
    /// Range of the horizontal axis between its start and the crossing value.
    /// </summary>
    private float HorizontalSpanBeforeCross
    {
        get
        {
            float span;

            // On a reversed axis the start is drawn at the maximum, so the span is measured from
            // there.
            if (!horizontalAxis.IsReversed())
                span = horizontalAxis.GetCrossValue() - horizontalAxis.GetMinimum();
            else
                span = horizontalAxis.GetMaximum() - horizontalAxis.GetCrossValue();

            return Math.Abs(span);
        }
    }

    /// <summary>
    /// Range of the horizontal axis between the crossing value and its end.
    /// </summary>
    private float HorizontalSpanAfterCross
    {
        get
        {
            return horizontalAxis.GetRange() - HorizontalSpanBeforeCross;
        }
    }

    /// <summary>
    /// Indicates if horizontal labels are too wide for their interval and must be rotated.
    /// </summary>
    private bool RotateLabels
    {
        get
        {
            // Only every HorizontalLabelInterval-th caption is drawn, so the width available to
            // one caption is that many category spacings.
            return HorizontalLabelWidth > HorizontalCategorySpacing * HorizontalLabelInterval;
        }
    }

    private float VerticalLabelWidth
    {
        get
        {
            return VerticalLabelSize.Width;
        }
    }

    private float HorizontalLabelWidth
    {
        get
        {
            return HorizontalLabelSize.Width;
        }
    }

    private float HorizontalLabelHeight
    {
        get
        {
            // Rotated captions need the height of their 45 degree extent rather than their plain
            // height.
            if (!RotateLabels)
            {
                return HorizontalLabelSize.Height;
            }

            return GetRotatedExtent(HorizontalLabelSize);
        }
    }

    /// <summary>
    /// Pixels between two categories on the vertical axis
    /// </summary>
    private float VerticalCategorySpacing
    {
        get
        {
            // Labels sit on both ends, so n labels give n - 1 gaps. A plot 300 high with 4 labels
            // gives 100 per category. Fewer than two keep the divisor at one.
            return GetPlotHeight() / Math.Max(verticalAxis.GetMajorLabels().Length - 1, 1);
        }
    }

    /// <summary>
    /// Captions interval for the vertical axis
    /// </summary>
    private int VerticalLabelInterval
    {
        get
        {
            return IndexHelper.GetInterval(VerticalCategorySpacing, verticalAxis.GetFont(), area);
        }
    }

    /// <summary>
    /// Pixels between two categories on the horizontal axis
    /// </summary>
    private float HorizontalCategorySpacing
    {
        get
        {
            // A plot 300 wide with 4 labels gives 100 per category. Fewer than two keep the divisor
            // at one.
            return GetPlotWidth() / Math.Max(horizontalAxis.GetMajorLabels().Length - 1, 1);
        }
    }

    /// <summary>
    /// Captions interval for the horizontal axis
    /// </summary>
    private int HorizontalLabelInterval
    {
        get
        {
            return IndexHelper.GetInterval(HorizontalCategorySpacing, horizontalAxis.GetFont(), area);
        }
    }

    private float HorizontalCategoryOffset
    {
        get
        {
            if (!horizontalAxis.IsBetweenCategories())
            {
                return 0f;
            }

            return HorizontalCategorySpacing / 2f;
        }
    }

    private float VerticalCategoryOffset
    {
        get
        {
            if (!verticalAxis.IsBetweenCategories())
            {
                return 0f;
            }

            return VerticalCategorySpacing / 2f;
        }
    }

    /// <summary>
    /// Size of horizontal axis captions
    /// </summary>
    private SizeF HorizontalLabelSize
    {
        get
        {
            // Empty doubles as the "not measured" marker. Labels that measure 0 by 0 are therefore
            // measured again on every access.
            if (m_horizontalLabelSize.IsEmpty)
            {
                m_horizontalLabelSize = MeasureLabels(horizontalAxis.GetMajorLabels(), horizontalAxis);
            }

            return m_horizontalLabelSize;
        }
    }

    /// <summary>
    /// Size of vertical axis captions
    /// </summary>
    private SizeF VerticalLabelSize
    {
        get
        {
            if (m_verticalLabelSize.IsEmpty)
            {
                m_verticalLabelSize = MeasureLabels(verticalAxis.GetMajorLabels(), verticalAxis);
            }

            return m_verticalLabelSize;
        }
    }

    public override PointF GetOriginPoint()
    {
        return ToPlotPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetCrossValue());
    }

    public override PointF TransformPoint(float category, float value)
    {
        float x = horizontalCategories ? category : value;
        float y = horizontalCategories ? value : category;

        PointF point = ToPlotPoint(x, y);

        // When values fall between categories, a point moves half a category spacing, to the
        // centre of its slot. Y is subtracted because drawing y grows downward.
        return new PointF(point.X + HorizontalCategoryOffset, point.Y - VerticalCategoryOffset);
    }

    /// <summary>
    /// Converts axis values to a position inside the plot area.
    /// </summary>
    private PointF ToPlotPoint(float x, float y)
    {
        // Values are measured from the axis minimum, so the minimum maps to the plot edge.
        x -= horizontalAxis.GetMinimum();
        y -= verticalAxis.GetMinimum();

        float left;
        if (horizontalAxis.IsReversed())
            left = GetPlotWidth() - x * HorizontalScale;
        else
            left = x * HorizontalScale;
        left += leftMargin;

        float top;
        // Drawing y grows downward, so an unreversed vertical axis counts from the bottom of the
        // plot. With plot height 200, scale 2 and y 30, top is 200 - 60 = 140 before the margin.
        if (verticalAxis.IsReversed())
            top = y * VerticalScale;
        else
            top = GetPlotHeight() - y * VerticalScale;
        top += topMargin;

        return new PointF(left, top);
    }

    #region rendering

    /// <summary>
    /// Draws the gridlines of the horizontal axis.
    /// </summary>
    protected override void DrawPrimaryAxis()
    {
        // The line runs along the full vertical range at the horizontal crossing value. Only its y
        // ends are used for the gridlines.
        PointF start = ToPlotPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMinimum());
        PointF end = ToPlotPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMaximum());

        // Minor gridlines are drawn first, so major ones are painted over them.
        if (horizontalAxis.GetMinorGridlines() != null)
        {
            DrawGridLines(horizontalAxis, start, end, true, false);
        }

        if (horizontalAxis.GetMajorGridlines() != null)
        {
            DrawGridLines(horizontalAxis, start, end, true, true);
        }
    }

    /// <summary>
    /// Draws the gridlines of the vertical axis.
    /// </summary>
    protected override void DrawSecondaryAxis()
    {
        // Only the x ends of this line are used for the horizontal gridlines.
        PointF start = ToPlotPoint(horizontalAxis.GetMinimum(), verticalAxis.GetCrossValue());
        PointF end = ToPlotPoint(horizontalAxis.GetMaximum(), verticalAxis.GetCrossValue());

        if (verticalAxis.GetMinorGridlines() != null)
        {
            DrawGridLines(verticalAxis, start, end, false, false);
        }

        if (verticalAxis.GetMajorGridlines() != null)
        {
            DrawGridLines(verticalAxis, start, end, false, true);
        }
    }

    /// <summary>
    /// Draws one gridline for every label of an axis.
    /// </summary>
    /// <param name="axis">Axis information</param>
    /// <param name="from">Start of the axis line</param>
    /// <param name="to">End of the axis line</param>
    /// <param name="vertical">Lines are vertical if true, horizontal if false</param>
    /// <param name="major">Major gridlines if true, minor gridlines if false</param>
    private void DrawGridLines(ChartAxis axis, PointF from, PointF to, bool vertical, bool major)
    {
        CategoryLabel[] labels = major ? axis.GetMajorLabels() : axis.GetMinorLabels();
        ChartLineFormat format = major ? axis.GetMajorGridlines() : axis.GetMinorGridlines();

        for (int i = 0; i < labels.Length; i++)
        {
            CategoryLabel label = labels[i];
            // Only the coordinate across the gridline is used, so the same value is passed for
            // both axes.
            PointF point = ToPlotPoint(label.GetValue(), label.GetValue());

            PointF start = vertical ? new PointF(point.X, from.Y) : new PointF(from.X, point.Y);
            PointF end = vertical ? new PointF(point.X, to.Y) : new PointF(to.X, point.Y);

            DrawGridLine(start, end, format, major);
        }
    }

    /// <summary>
    /// Draws the horizontal axis line with its ticks and captions.
    /// </summary>
    protected override void DrawHorizontalGridLines()
    {
        PointF start = ToPlotPoint(horizontalAxis.GetMinimum(), verticalAxis.GetCrossValue());
        PointF end = ToPlotPoint(horizontalAxis.GetMaximum(), verticalAxis.GetCrossValue());

        DrawLine(start, end, horizontalAxis.GetFormat());

        for (int i = 0; i < horizontalAxis.GetMajorLabels().Length; i++)
        {
            CategoryLabel label = horizontalAxis.GetMajorLabels()[i];
            PointF tick = ToPlotPoint(label.GetValue(), verticalAxis.GetCrossValue());

            // Ticks point away from the plot, on the side where the axis sits.
            float tickY = horizontalAxis.GetPosition() == AxisPosition.Top
                ? tick.Y - horizontalTickLength
                : tick.Y + horizontalTickLength;

            DrawLine(new PointF(tick.X, tickY), tick, horizontalAxis.GetFormat());

            // Every label gets a tick, but captions are drawn only at multiples of the interval,
            // starting with the first label.
            if (i % HorizontalLabelInterval == 0)
            {
                RenderLabel(label, false);
            }
        }
    }

    /// <summary>
    /// Draws the vertical axis line with its ticks and captions.
    /// </summary>
    protected override void DrawVerticalGridLines()
    {
        PointF start = ToPlotPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMinimum());
        PointF end = ToPlotPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMaximum());

        DrawLine(start, end, verticalAxis.GetFormat());

        for (int i = 0; i < verticalAxis.GetMajorLabels().Length; i++)
        {
            CategoryLabel label = verticalAxis.GetMajorLabels()[i];
            PointF tick = ToPlotPoint(horizontalAxis.GetCrossValue(), label.GetValue());

            float tickX = verticalAxis.GetPosition() == AxisPosition.Left
                ? tick.X - verticalTickLength
                : tick.X + verticalTickLength;

            DrawLine(new PointF(tickX, tick.Y), tick, verticalAxis.GetFormat());

            // Every label gets a tick, but captions are drawn only at multiples of the interval,
            // starting with the first label.
            if (i % VerticalLabelInterval == 0)
            {
                RenderLabel(label, true);
            }
        }
    }

    /// <summary>
    /// Places an axis caption next to its tick.
    /// </summary>
    /// <param name="label">Caption information</param>
    /// <param name="vertical">Caption of the vertical axis if true, of the horizontal axis if false</param>
    protected override void DrawLabel(CategoryLabel label, bool vertical)
    {
        float x = vertical ? horizontalAxis.GetLabelValue() : label.GetValue();
        float y = vertical ? label.GetValue() : verticalAxis.GetLabelValue();
        ChartAxis axis = vertical ? verticalAxis : horizontalAxis;

        PointF anchor = ToPlotPoint(x, y);
        TextElement text = label.CreateText(area.GetRenderer(), axis.GetFont(), axis.GetFormat(), area);

        float top = anchor.Y;
        float left = anchor.X;

        if (vertical)
        {
            // The caption is centred vertically on its tick.
            top += -VerticalCategoryOffset - text.GetBounds().Height / 2f;
            // On the low side the caption ends one gap left of the axis, otherwise it starts one
            // gap to the right.
            left += axis.IsLabelOnLowSide() ? -(text.GetBounds().Width + horizontalLabelGap) : horizontalLabelGap;
        }
        else
        {
            top += axis.IsLabelOnLowSide() ? verticalLabelGap : -(text.GetBounds().Height + verticalLabelGap);

            if (!RotateLabels)
            {
                left += HorizontalCategoryOffset - text.GetBounds().Width / 2f;
            }
            else
            {
                // A rotated caption is placed so that one corner meets the tick: its right edge
                // when the caption is on the low side, its left edge otherwise.
                left += axis.IsLabelOnLowSide() ? HorizontalCategoryOffset - text.GetBounds().Width : HorizontalCategoryOffset;
            }
        }

        PointF position = new PointF(left, top);
        text.GetContent().GetTransform().Translate(position.X, position.Y);

        DrawingElement style = new DrawingElement();
        style.Add((DrawingElement)text.GetContent());

        if (!vertical && RotateLabels)
        {
            // The rotation pivots on that same corner, so the tilted text stays attached to its
            // tick.
            float pivotX = axis.IsLabelOnLowSide() ? position.X + text.GetBounds().Width : position.X;
            float pivotY = axis.IsLabelOnLowSide() ? position.Y : position.Y + text.GetBounds().Height;

            style.SetTransform(new TextTransform());
            // Negative angle tilts the text upward to the right in drawing coordinates.
            style.GetTransform().RotateAt(-45f, new PointF(pivotX, pivotY));
        }

        area.GetContainer().Add((DrawingElement)style);
    }

    #endregion

    internal float ComputeSpacing(int itemCount, int gapPercent)
    {
        float spacing = horizontalCategories ? HorizontalCategorySpacing : VerticalCategorySpacing;

        // The gap is given in percent of one item. With spacing 100, 3 items and a gap of 150,
        // each item gets 100 / 4.5 = 22.2.
        return spacing / (itemCount + gapPercent / 100f);
    }

    #region layout

    /// <summary>
    ///  Calculates the margins of the plot area.
    /// </summary>
    protected override void LayoutAxes()
    {
        // Horizontal margins come first because HorizontalLabelHeight depends on RotateLabels,
        // which needs the plot width that these margins fix. The crossing adjustment and its final
        // clamp must come last so they see both results.
        LayoutHorizontalMargins();
        LayoutVerticalMargins();
        FitMarginsToCrossing();
    }

    /// <summary>
    /// Shrinks the margins on the side where the other axis crosses inside the plot.
    /// </summary>
    private void FitMarginsToCrossing()
    {
        if (horizontalAxis.HasCustomCrossing())
        {
            // When captions sit below, the margin under the crossing shrinks, because the axis
            // line no longer lies on the plot edge.
            if (horizontalAxis.IsLabelOnLowSide())
            {
                bottomMargin = ReduceMargin(bottomMargin, bounds.Height, VerticalSpanBelowCross, verticalAxis.GetRange(), minimumVerticalMargin);
            }
            else
            {
                topMargin = ReduceMargin(topMargin, bounds.Height, VerticalSpanAboveCross, verticalAxis.GetRange(), minimumVerticalMargin);
            }
        }

        if (verticalAxis.HasCustomCrossing())
        {
            if (verticalAxis.IsLabelOnLowSide())
            {
                // The left margin still has to hold the overhang of the edge caption.
                leftMargin = ReduceMargin(leftMargin, bounds.Width, HorizontalSpanBeforeCross, horizontalAxis.GetRange(), GetLabelOverhang(true));
            }
            else
            {
                rightMargin = ReduceMargin(rightMargin, bounds.Width, HorizontalSpanAfterCross, horizontalAxis.GetRange(), GetLabelOverhang(false));
            }
        }

        // Margins never fall below the minimums, even after a reduction or a crossing that
        // returned less.
        ClampMargins();
    }

    private void ClampMargins()
    {
        leftMargin = Math.Max(leftMargin, minimumHorizontalMargin);
        rightMargin = Math.Max(rightMargin, minimumHorizontalMargin);
        topMargin = Math.Max(topMargin, minimumVerticalMargin);
        bottomMargin = Math.Max(bottomMargin, minimumVerticalMargin);
    }

    /// <summary>
    /// Shrinks a margin only when it takes a larger share of the bounds than the span beyond the
    /// crossing takes of the axis range. With margin 40 of 400 (0.1) and span 25 of 100 (0.25), the
    /// result is the minimum. With margin 200 (0.5), it is (1 - 0.25) * 200 = 150.
    /// </summary>
    private static float ReduceMargin(float margin, float size, float span, float range, float minimum)
    {
        float marginRatio = margin / size;
        float spanRatio = span / range;

        if (marginRatio <= spanRatio)
        {
            return minimum;
        }

        return (1f - spanRatio) * margin;
    }

    private void LayoutVerticalMargins()
    {
        // With hidden or deleted horizontal captions, the top and bottom margins keep their
        // earlier values.
        if (horizontalAxis.IsDeleted() || horizontalAxis.AreLabelsHidden())
        {
            return;
        }

        float labelSpace = HorizontalLabelHeight + verticalLabelGap;

        // Caption space goes to the side the captions are on, and the other side gets the minimum.
        topMargin = horizontalAxis.IsLabelOnLowSide() ? minimumVerticalMargin : labelSpace;
        bottomMargin = horizontalAxis.IsLabelOnLowSide() ? labelSpace : minimumVerticalMargin;
    }

    private void LayoutHorizontalMargins()
    {
        if (!verticalAxis.IsDeleted() && !verticalAxis.AreLabelsHidden())
        {
            float labelSpace = VerticalLabelWidth + horizontalLabelGap;

            // Caption space goes to the side the vertical captions are on, and the other side gets
            // the minimum.
            leftMargin = verticalAxis.IsLabelOnLowSide() ? labelSpace : minimumHorizontalMargin;
            rightMargin = verticalAxis.IsLabelOnLowSide() ? minimumHorizontalMargin : labelSpace;
        }

        float startOverhang = GetLabelOverhang(true);
        float endOverhang = GetLabelOverhang(false);

        // The overhang depends on RotateLabels, which depends on the plot width, which depends on
        // these margins. So the overhangs are measured again until both margins cover them.
        // Margins only ever grow here, because Math.Max keeps the larger value.
        while (leftMargin < startOverhang || rightMargin < endOverhang)
        {
            leftMargin = Math.Max(leftMargin, startOverhang);
            rightMargin = Math.Max(rightMargin, endOverhang);

            startOverhang = GetLabelOverhang(true);
            endOverhang = GetLabelOverhang(false);
        }
    }

    /// <summary>
    /// Space a horizontal caption needs beyond the start or the end of the plot.
    /// </summary>
    /// <param name="atStart">Start of the axis if true, end if false</param>
    private float GetLabelOverhang(bool atStart)
    {
        if (horizontalAxis.IsDeleted() || horizontalAxis.AreLabelsHidden())
        {
            return 0f;
        }

        // On a reversed axis the last label is drawn at the start.
        bool fromFirst = atStart ? !horizontalAxis.IsReversed() : horizontalAxis.IsReversed();
        SizeF size = MeasureEdgeLabel(fromFirst);

        if (RotateLabels)
        {
            float extent = GetRotatedExtent(size);

            // Rotated captions lean toward one side only, so only that end needs room.
            if (atStart != horizontalAxis.IsLabelOnLowSide())
            {
                return 0f;
            }

            if (horizontalAxis.IsBetweenCategories())
            {
                // Between categories, the caption already sits half a spacing inside the plot.
                return extent - HorizontalCategorySpacing / 2f;
            }

            return extent;
        }

        // Between categories, an unrotated caption is centred inside its slot and does not reach
        // past the edge.
        if (horizontalAxis.IsBetweenCategories())
        {
            return 0f;
        }

        // A centred caption at the plot edge sticks out by half its width.
        return size.Width / 2f;
    }

    /// <summary>
    /// Measures the first caption with text, searching from the first or from the last one.
    /// </summary>
    private SizeF MeasureEdgeLabel(bool fromFirst)
    {
        CategoryLabel[] labels = horizontalAxis.GetMajorLabels();
        int index = fromFirst ? 0 : labels.Length - 1;
        CategoryLabel label = labels[index];

        if (fromFirst)
        {
            // Labels with no text are skipped, so the overhang comes from the outermost caption
            // that is drawn.
            while (label.GetTextType() == LabelTextType.None && index < labels.Length)
            {
                label = labels[index++];
            }
        }
        else
        {
            while (label.GetTextType() == LabelTextType.None && index >= 0)
            {
                label = labels[index--];
            }
        }

        TextElement text = label.CreateText(area.GetRenderer(), horizontalAxis.GetFont(), horizontalAxis.GetFormat(), area);

        return text.GetBounds().Size;
    }

    private SizeF MeasureLabels(CategoryLabel[] labels, ChartAxis axis)
    {
        float width = 0f;
        float height = 0f;

        for (int i = 0; i < labels.Length; i++)
        {
            TextElement text = labels[i].CreateText(area.GetRenderer(), axis.GetFont(), axis.GetFormat(), area);

            // Width and height are maxima taken separately, so they may come from different
            // captions.
            width = Math.Max(width, text.GetBounds().Width);
            height = Math.Max(height, text.GetBounds().Height);
        }

        return new SizeF(width, height);
    }

    /// <summary>
    /// Extent of a caption rotated by 45 degrees.
    /// </summary>
    private static float GetRotatedExtent(SizeF size)
    {
        float width = (float)Math.Sqrt(size.Width * size.Width / 2f);
        float height = (float)Math.Sqrt(size.Height * size.Height / 2f);

        return width + height;
    }

    #endregion
}
