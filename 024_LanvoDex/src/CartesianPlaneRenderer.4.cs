/*
 * Lays out and draws a chart plane with two perpendicular axes. ToPlanePoint turns axis values
 * into page coordinates, and every drawing method uses it for gridlines, axis lines, tick marks,
 * tick labels and plotted points. Layout must run first: LayoutPlane sets the four margins,
 * XLabelWidth and TitleLayout, and it may rotate the horizontal labels by writing to
 * XAxis.TextMeasure. The drawing methods then read that state. Vertical label sizes are measured
 * once and cached in YLabelSize.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Lays out and draws a chart plane with a horizontal and a vertical axis.
/// </summary>
internal class CartesianPlaneRenderer : ChartPlaneBase
{
    /// <summary>
    /// Gets the kind of plane this renderer draws.
    /// </summary>
    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Cartesian; }
    }

    /// <summary>
    /// Gets the point where both axes cross.
    /// </summary>
    public override PointF GetOrigin()
    {
        // Both cross values go through ToPlanePoint, so the origin is in the same page coordinates
        // as plotted points, with margins included.
        return ToPlanePoint(XAxis.TextStyle.GetCrossValue(), YAxis.TextStyle.GetCrossValue());
    }

    /// <summary>
    /// Maps a data point to the plane, taking the orientation of the category axis into account.
    /// </summary>
    public override PointF TransformPoint(float x, float y)
    {
        // When the category axis is vertical, the data x and y are swapped before mapping; for
        // example (2, 10) is mapped as ToPlanePoint(10, 2).
        float horizontal = IsCategoryAxisHorizontal ? x : y;
        float vertical = IsCategoryAxisHorizontal ? y : x;
        PointF point = ToPlanePoint(horizontal, vertical);
        // On date-based axes the point moves half a step into its slot. Y is subtracted because
        // page y grows downward.
        return new PointF(point.X + XCategoryOffset, point.Y - YCategoryOffset);
    }

    /// <summary>
    /// Maps axis values to a position inside the plot area.
    /// </summary>
    protected PointF ToPlanePoint(float x, float y)
    {
        // Values are made relative to the axis minimum and then scaled by pixels per unit.
        // Example: minimum 0, range 100, PlotWidth 200, LeftMargin 30, x 25 gives 25*2 = 50 and
        // then 80; a reversed axis gives 200-50 = 150 and then 180.
        x -= XAxis.TextStyle.GetMinimum();
        y -= YAxis.TextStyle.GetMinimum();

        float left = XAxis.IsReversedOrientation ? PlotWidth - x * XScale : x * XScale;
        left += LeftMargin;

        // Page y grows downward, so a normal axis subtracts from PlotHeight to put larger values
        // higher. Example: PlotHeight 100, range 50, y 10 gives 100-20 = 80 before TopMargin. A
        // reversed axis puts the minimum at the top.
        float top = YAxis.IsReversedOrientation ? y * YScale : PlotHeight - y * YScale;
        top += TopMargin;

        return new PointF(left, top);
    }

    protected override void DrawPrimaryGridLines()
    {
        // The X axis gridlines are vertical and run from the Y minimum to the Y maximum. Only
        // start.Y and end.Y are used later, because each line takes its own x from its point.
        // Minor lines are drawn before major ones.
        PointF start = ToPlanePoint(XAxis.TextStyle.GetCrossValue(), YAxis.TextStyle.GetMinimum());
        PointF end = ToPlanePoint(XAxis.TextStyle.GetCrossValue(), YAxis.TextStyle.GetMaximum());

        if (XAxis.MinorGridlines != null)
        {
            DrawAxisGridLines(XAxis, start, end, true, false);
        }

        if (XAxis.MajorGridlines != null)
        {
            DrawAxisGridLines(XAxis, start, end, true, true);
        }
    }

    protected override void DrawSecondaryGridLines()
    {
        // The Y axis gridlines are horizontal and run across the full X range. Only start.X and
        // end.X are used later.
        PointF start = ToPlanePoint(XAxis.TextStyle.GetMinimum(), YAxis.TextStyle.GetCrossValue());
        PointF end = ToPlanePoint(XAxis.TextStyle.GetMaximum(), YAxis.TextStyle.GetCrossValue());

        if (YAxis.MinorGridlines != null)
        {
            DrawAxisGridLines(YAxis, start, end, false, false);
        }

        if (YAxis.MajorGridlines != null)
        {
            DrawAxisGridLines(YAxis, start, end, false, true);
        }
    }

    /// <summary>
    /// Draws one gridline for every major or minor point of the axis.
    /// </summary>
    protected virtual void DrawAxisGridLines(ChartAxis2 axis, PointF start, PointF end, bool isHorizontalAxis, bool isMajor)
    {
        // Major lines use the axis points and the MajorGridlines style; minor lines use the minor
        // points and the MinorGridlines style.
        DataPoint[] points = isMajor ? axis.TextStyle.GetPoints() : axis.TextStyle.GetMinorPoints();
        ShapeProperties lineStyle = isMajor ? axis.MajorGridlines : axis.MinorGridlines;

        for (int index = 0; index < points.Length; index++)
        {
            DataPoint point = points[index];
            // The point value is passed as both coordinates and only the matching component is
            // kept: X for the horizontal axis, Y for the vertical one. The other coordinate comes
            // from start and end.
            PointF position = ToPlanePoint(point.GetValue(), point.GetValue());
            PointF from = isHorizontalAxis ? new PointF(position.X, start.Y) : new PointF(start.X, position.Y);
            PointF to = isHorizontalAxis ? new PointF(position.X, end.Y) : new PointF(end.X, position.Y);
            DrawGridLine(from, to, lineStyle, isMajor);
        }
    }

    /// <summary>
    /// Draws the horizontal axis line with its tick marks and labels.
    /// </summary>
    protected override PdfAnnotation BuildAxisTickMarks()
    {
        // The axis line lies at the Y cross value and spans the X range. Everything drawn between
        // BeginGroup and EndGroup lands in the returned group, so the two calls must stay paired.
        PointF start = ToPlanePoint(XAxis.TextStyle.GetMinimum(), YAxis.TextStyle.GetCrossValue());
        PointF end = ToPlanePoint(XAxis.TextStyle.GetMaximum(), YAxis.TextStyle.GetCrossValue());
        PdfAnnotation group = new PdfAnnotation();
        Context.BeginGroup(group);
        DrawLine(start, end, XAxis.DefaultLine);

        // A point whose tick is not visible gets neither a tick nor a label, but it still counts
        // toward the index used for skipping and label intervals.
        for (int index = 0; index < XAxis.TextStyle.GetPoints().Length; index++)
        {
            DataPoint point = XAxis.TextStyle.GetPoints()[index];
            if (!point.IsTickVisible())
            {
                continue;
            }

            PointF position = ToPlanePoint(point.GetValue(), YAxis.TextStyle.GetCrossValue());
            if (XAxis.MajorTickMark != TickMark.None)
            {
                // The tick is built along y from the axis position. Cross reaches LabelInset to
                // both sides; Inside and Outside reach to one side, chosen by the resolved
                // position. Example: position.Y 300, inset 4, Outside at Bottom gives from 304 and
                // to 300, so the tick hangs below the line.
                float from = position.Y;
                float to = position.Y;
                switch (XAxis.MajorTickMark)
                {
                    case TickMark.Cross:
                        from += XAxis.LabelInset;
                        to -= XAxis.LabelInset;
                        break;
                    case TickMark.Inside:
                        from += XAxis.ResolvedPosition == AxisPosition.Top ? XAxis.LabelInset : -XAxis.LabelInset;
                        break;
                    case TickMark.Outside:
                        from += XAxis.ResolvedPosition == AxisPosition.Bottom ? XAxis.LabelInset : -XAxis.LabelInset;
                        break;
                }

                // Ticks are drawn at index 0 and at every TickMarkSkip-th index, and a skip of 0
                // means every point. Example: skip 3 draws ticks at 0, 3, 6 and so on.
                if (index == 0 || XAxis.TickMarkSkip == 0 || index % XAxis.TickMarkSkip == 0)
                {
                    DrawLine(new PointF(position.X, from), new PointF(position.X, to), XAxis.DefaultLine);
                }
            }

            // When a title layout exists and the category axis is horizontal, this loop draws only
            // tick marks and no tick labels.
            if (TitleLayout != null && IsCategoryAxisHorizontal)
            {
                continue;
            }

            // Labels are drawn at every XLabelInterval-th index, counted over all points,
            // including ones skipped above.
            if (index % XLabelInterval == 0)
            {
                DrawTickLabel(point, false);
            }
        }

        Context.EndGroup();
        return group;
    }

    /// <summary>
    /// Draws the vertical axis line with its tick marks and labels.
    /// </summary>
    protected override PdfAnnotation BuildOppositeTickMarks()
    {
        // The vertical axis line lies at the X cross value and spans the Y range, with its own
        // group paired as above.
        PointF start = ToPlanePoint(XAxis.TextStyle.GetCrossValue(), YAxis.TextStyle.GetMinimum());
        PointF end = ToPlanePoint(XAxis.TextStyle.GetCrossValue(), YAxis.TextStyle.GetMaximum());
        PdfAnnotation group = new PdfAnnotation();
        Context.BeginGroup(group);
        DrawLine(start, end, YAxis.DefaultLine);

        for (int index = 0; index < YAxis.TextStyle.GetPoints().Length; index++)
        {
            DataPoint point = YAxis.TextStyle.GetPoints()[index];
            if (!point.IsTickVisible())
            {
                continue;
            }

            PointF position = ToPlanePoint(XAxis.TextStyle.GetCrossValue(), point.GetValue());
            if (YAxis.MajorTickMark != TickMark.None)
            {
                // This mirrors the horizontal case along x. Inside on the Left side adds the
                // inset, so the tick points right into the plot. Here no TickMarkSkip check is
                // made, so every visible point gets a tick.
                float from = position.X;
                float to = position.X;
                switch (YAxis.MajorTickMark)
                {
                    case TickMark.Cross:
                        from += YAxis.LabelInset;
                        to -= YAxis.LabelInset;
                        break;
                    case TickMark.Inside:
                        from += YAxis.ResolvedPosition == AxisPosition.Left ? YAxis.LabelInset : -YAxis.LabelInset;
                        break;
                    case TickMark.Outside:
                        from += YAxis.ResolvedPosition == AxisPosition.Right ? YAxis.LabelInset : -YAxis.LabelInset;
                        break;
                }

                DrawLine(new PointF(from, position.Y), new PointF(to, position.Y), YAxis.DefaultLine);
            }

            // YLabelInterval comes from ChartDrawing.GetLabelInterval applied to the slot height
            // of the vertical axis.
            if (index % YLabelInterval == 0)
            {
                DrawTickLabel(point, true);
            }
        }

        Context.EndGroup();
        return group;
    }

    /// <summary>
    /// Creates the label of an axis point and places it next to its axis.
    /// </summary>
    protected override void DrawDataLabel(DataPoint point, bool isVertical)
    {
        // A vertical axis label is anchored at the X axis label value and the point's value, and a
        // horizontal one the other way round. The text wraps to YLabelWidth or XLabelWidth, so
        // XLabelWidth must already be set by layout. The result is added to whatever group is
        // current in Context.
        float x = isVertical ? XAxis.TextStyle.GetLabelValue() : point.GetValue();
        float y = isVertical ? point.GetValue() : YAxis.TextStyle.GetLabelValue();
        ChartAxis2 axis = isVertical ? YAxis : XAxis;
        PointF anchor = ToPlanePoint(x, y);

        float width = isVertical ? YLabelWidth : XLabelWidth;
        PositionedShape label = point.CreateLabel(width, axis.TextMeasure, axis.DefaultLine, Context);

        PointF position = isVertical
            ? PlaceVerticalLabel(axis, label, anchor)
            : PlaceHorizontalLabel(axis, label, anchor);

        label.Graphic.Root.Translate(position.X, position.Y);
        Context.GetCurrentGroup().Add((PdfElement2)label.Graphic);
    }

    protected override void DrawAxisTitles()
    {
        if (TitleLayout == null)
        {
            return;
        }

        // The title graphic gets the side margins only when the category axis is horizontal;
        // otherwise it gets zero for both.
        float left = IsCategoryAxisHorizontal ? LeftMargin : 0f;
        float right = IsCategoryAxisHorizontal ? RightMargin : 0f;
        PdfAnnotation title = TitleLayout.CreateGraphic(left, right);

        // With a manual layout the title sits at the top of the bottom margin. Otherwise it sits
        // its own height above the bottom of Bounds.
        float top = HasManualLayout
            ? Bounds.Height - BottomMargin
            : Bounds.Height - TitleLayout.GetHeight();
        // By default the title is shifted so that its right edge meets the plot's left margin.
        // Without a manual layout and with a vertical category axis, it starts at x 0 instead.
        float offsetX = LeftMargin - TitleLayout.GetWidth();
        if (!HasManualLayout && !IsCategoryAxisHorizontal)
        {
            offsetX = 0f;
        }

        // The transform is reset before the translation, so the title is placed only by offsetX
        // and top.
        title.SetDictionary(new AffineMatrix3());
        title.Root.Translate(offsetX, top);
        Context.GetCurrentGroup().Add((PdfElement2)title);
    }

    private PointF PlaceVerticalLabel(ChartAxis2 axis, PositionedShape label, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;
        // The label is centred vertically on the anchor, less the date offset. Horizontally it
        // ends LabelPadding left of the anchor when ShouldDrawLabels is set, and otherwise starts
        // LabelPadding to its right. Example: anchor (50, 200), size 30 by 10, padding 5, not
        // date-based, gives (15, 195).
        y += -YCategoryOffset - label.Extent.Height / 2f;
        x += axis.ShouldDrawLabels
            ? -(label.Extent.Width + YAxis.LabelPadding)
            : YAxis.LabelPadding;
        return new PointF(x, y);
    }

    private PointF PlaceHorizontalLabel(ChartAxis2 axis, PositionedShape label, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;
        // The label goes LabelPadding below the anchor when ShouldDrawLabels is set, and otherwise
        // its own height plus the padding above it.
        y += axis.ShouldDrawLabels
            ? XAxis.LabelPadding
            : -(label.Extent.Height + XAxis.LabelPadding);

        double angle = XAxis.TextMeasure.GetTextProperties().GetRotation().GetDegrees();
        double radians = XAxis.TextMeasure.GetTextProperties().GetRotation().GetRadians();
        float textHeight = ChartDrawing.GetTextHeight(XAxis.TextMeasure, Context, false);
        // The shift is half the text height times the sine of the rotation; it is negative for
        // negative angles. Example: angle -45 and text height 10 give 5*sin(-45°) ≈ -3.54.
        float shift = (float)(textHeight / 2f * Math.Sin(radians));

        // For angles strictly between 0 and 90, the label starts at the anchor when
        // ShouldDrawLabels is set, and otherwise ends there. Negative angles above -90 do the
        // opposite. Any other angle, such as 0 or ±90, centres the label on the anchor.
        if (angle > 0d && angle < 90d)
        {
            x += axis.ShouldDrawLabels
                ? XCategoryOffset + shift
                : XCategoryOffset - label.Extent.Width + shift;
        }
        else if (angle < 0d && angle > -90d)
        {
            x += axis.ShouldDrawLabels
                ? XCategoryOffset - label.Extent.Width + shift
                : XCategoryOffset + shift;
        }
        else
        {
            x += XCategoryOffset - label.Extent.Width / 2f;
        }

        return new PointF(x, y);
    }

    /// <summary>
    /// Computes the width of one item within a category slot.
    /// </summary>
    internal float ComputeStepSize(int count, int gapWidth, int overlap)
    {
        // The category step is divided among count items plus a gap fraction, minus overlap for
        // the count-1 shared edges. Example: step 60, count 3, gap 150, overlap 0 gives 60/4.5 ≈
        // 13.33; with overlap 100 it gives 60/2.5 = 24.
        float step = IsCategoryAxisHorizontal ? GetPrimaryStep() : YStep;
        return step / (count + gapWidth / 100f - overlap / 100f * (count - 1));
    }

    protected override void LayoutPlane()
    {
        // Order matters. ArrangeXAxisLabels sets left and right margins from the vertical labels.
        // ArrangeYAxisLabels fixes the horizontal label width and rotation, then sets top and
        // bottom. The title step and FitMarginsToLabels then overwrite some margins, and
        // ClampMargins applies the floors last.
        ArrangeXAxisLabels();
        ArrangeYAxisLabels();
        LayoutAxisTitle();
        FitMarginsToLabels();
        ClampMargins();
    }

    private void FitMarginsToLabels()
    {
        // This runs only for labels placed next to the axis. The margin on the side holding the
        // labels is scaled against the part of the range between that edge and the crossing.
        if (XAxis.HasNextToLabels)
        {
            if (XAxis.ShouldDrawLabels)
            {
                BottomMargin = ScaleMargin(BottomMargin, Bounds.Height, YCrossSpan, YAxis.TextStyle.GetRange(), DefaultVerticalMargin);
            }
            else
            {
                TopMargin = ScaleMargin(TopMargin, Bounds.Height, YRemainingSpan, YAxis.TextStyle.GetRange(), DefaultVerticalMargin);
            }
        }

        if (!YAxis.HasNextToLabels)
        {
            return;
        }

        if (YAxis.ShouldDrawLabels)
        {
            LeftMargin = ScaleMargin(LeftMargin, Bounds.Width, XCrossSpan, XAxis.TextStyle.GetRange(), GetLabelOverhang(true));
        }
        else
        {
            RightMargin = ScaleMargin(RightMargin, Bounds.Width, XRemainingSpan, XAxis.TextStyle.GetRange(), GetLabelOverhang(false));
        }
    }

    private void ClampMargins()
    {
        ClampHorizontalMargins();
        ClampVerticalMargins();
    }

    private void ClampHorizontalMargins()
    {
        LeftMargin = Math.Max(LeftMargin, DefaultHorizontalMargin);
        RightMargin = Math.Max(RightMargin, DefaultHorizontalMargin);
    }

    private void ClampVerticalMargins()
    {
        TopMargin = Math.Max(TopMargin, DefaultVerticalMargin);
        BottomMargin = Math.Max(BottomMargin, DefaultVerticalMargin);
    }

    private static float ScaleMargin(float margin, float total, float span, float range, float fallback)
    {
        // The margin's share of the total is compared with the span's share of the range. If it is
        // larger, the margin shrinks by that share; otherwise the fallback replaces it. Example:
        // margin 40 of 200 (0.2), span 10 of 100 (0.1), gives 0.9*40 = 36. A span of 30 (0.3)
        // returns the fallback.
        float marginRatio = margin / total;
        float spanRatio = span / range;
        if (marginRatio > spanRatio)
        {
            return (1f - spanRatio) * margin;
        }

        return fallback;
    }

    protected virtual void ArrangeXAxisLabels()
    {
        // The widest vertical label plus padding becomes the margin on the side where labels are
        // drawn, and the other side gets the default. Multi-level axes and axes without tick
        // labels keep their margins, and the clamp below runs either way.
        if (!YAxis.HasMultiLevel && !YAxis.HasNoTickLabels)
        {
            float labelSpace = YLabelsWidth + YAxis.LabelPadding;
            LeftMargin = YAxis.ShouldDrawLabels ? labelSpace : DefaultHorizontalMargin;
            RightMargin = YAxis.ShouldDrawLabels ? DefaultHorizontalMargin : labelSpace;
        }

        ClampHorizontalMargins();
    }

    protected virtual void ArrangeYAxisLabels()
    {
        // This returns early without clamping. FitXLabelWidth may change the label width and
        // rotation before the height is measured.
        if (XAxis.HasMultiLevel || XAxis.HasNoTickLabels)
        {
            return;
        }

        // FitXLabelWidth must run before the measurement, because the measured height depends on
        // the width and rotation it picks.
        FitXLabelWidth();
        SizeF labelSize = MeasureXLabels(XLabelWidth);
        float labelSpace = labelSize.Height + XAxis.LabelPadding;
        TopMargin = XAxis.ShouldDrawLabels ? DefaultVerticalMargin : labelSpace;
        BottomMargin = XAxis.ShouldDrawLabels ? labelSpace : DefaultVerticalMargin;
    }

    private void LayoutAxisTitle()
    {
        // Without a title, TitleLayout stays null, and the tick-label skip and DrawAxisTitles
        // depend on that.
        if (PlotModel.GetTitleHost().GetTitle() == null)
        {
            return;
        }

        ChartAxis2 axis = IsCategoryAxisHorizontal ? XAxis : YAxis;
        TitleLayout = new AxisLabelLayout(PlotModel.GetTitleHost(), axis, Context, Bounds, HasManualLayout);

        if (IsCategoryAxisHorizontal)
        {
            // With a horizontal category axis the left margin must fit the title width, because
            // DrawAxisTitles places the title right of LeftMargin minus its width.
            LeftMargin = Math.Max(LeftMargin, TitleLayout.GetWidth());
        }

        float left = IsCategoryAxisHorizontal ? LeftMargin : 0f;
        float right = IsCategoryAxisHorizontal ? RightMargin : 0f;
        TitleLayout.Arrange(left, right);

        // With a horizontal category axis the bottom margin becomes exactly the title height,
        // which replaces the label space. Otherwise the title height and the X padding are added
        // on top of it.
        if (IsCategoryAxisHorizontal)
        {
            TopMargin = DefaultVerticalMargin;
            BottomMargin = TitleLayout.GetHeight();
        }
        else
        {
            BottomMargin += TitleLayout.GetHeight() + XAxis.LabelPadding;
        }
    }

    /// <summary>
    /// Chooses the width available to horizontal labels and rotates them when they don't fit.
    /// </summary>
    private void FitXLabelWidth()
    {
        // If the labels are already rotated, the width becomes the smaller plot dimension and
        // nothing else changes. Otherwise the method tries full width, then wrapping to the slot
        // width, and expands the margins on the first fit.
        XLabelWidth = PlotWidth;
        if (!AngleMath.IsZero(XAxis.TextMeasure.GetTextProperties().GetRotation().GetDegrees()))
        {
            XLabelWidth = Math.Min(PlotWidth, PlotHeight);
            return;
        }

        float slotWidth = GetLabelSlotWidth();
        SizeF fullSize = MeasureXLabels(XLabelWidth);
        if (fullSize.Width <= slotWidth)
        {
            ExpandHorizontalMargins();
            return;
        }

        XLabelWidth = slotWidth;
        SizeF wrappedSize = MeasureXLabels(XLabelWidth);
        if (wrappedSize.Width <= slotWidth)
        {
            ExpandHorizontalMargins();
            return;
        }

        // Nothing fitted, so labels return to full width before rotation is considered.
        XLabelWidth = PlotWidth;
        if (HasManualLayout)
        {
            float available = XAxis.ShouldDrawLabels
                ? Context.GetPageSize().Height - Bounds.Bottom
                : Bounds.Top;
            // This is the full label width divided by √2, the height of a label turned 45°; for
            // example width 100 gives about 70.7. If the page space on the label side is smaller,
            // the labels stay unrotated and the margins are not expanded.
            float diagonal = (float)Math.Sqrt((double)(fullSize.Width * fullSize.Width / 2f));
            if (available < diagonal)
            {
                return;
            }
        }

        if (fullSize.Width >= slotWidth)
        {
            XAxis.TextMeasure.GetTextProperties().SetRotation(new AngleValue(MathUtil.FromDegrees(-45d)));
        }

        // The margins are saved so a later switch to -90° can undo the expansion meant for the
        // -45° labels.
        float left = LeftMargin;
        float right = RightMargin;
        ExpandHorizontalMargins();
        slotWidth = GetLabelSlotWidth();
        float textHeight = ChartDrawing.GetTextHeight(XAxis.TextMeasure, Context, false);
        // If one line of text is at least as tall as a slot is wide, even slanted labels collide,
        // so they are turned fully vertical.
        if (textHeight >= slotWidth)
        {
            XAxis.TextMeasure.GetTextProperties().SetRotation(new AngleValue(MathUtil.FromDegrees(-90d)));
            LeftMargin = left;
            RightMargin = right;
        }
    }

    private void ExpandHorizontalMargins()
    {
        float left = GetLabelOverhang(true);
        float right = GetLabelOverhang(false);
        // The overhangs are measured again after each raise until both margins cover them. The
        // margins only ever grow here.
        while (LeftMargin < left || RightMargin < right)
        {
            LeftMargin = Math.Max(LeftMargin, left);
            RightMargin = Math.Max(RightMargin, right);
            left = GetLabelOverhang(true);
            right = GetLabelOverhang(false);
        }
    }

    private float GetLabelSlotWidth()
    {
        // With an interval above 1 the slot count is the rounded point count divided by the
        // interval; otherwise it is the number of gaps. Example: 10 points at interval 3 gives
        // round(3.33) = 3; at interval 1 it gives 9.
        int slots = XLabelInterval > 1
            ? (int)Math.Round((double)XAxis.TextStyle.GetPointCount() / (double)XLabelInterval)
            : XAxis.TextStyle.GetPointCount() - 1;

        if (HasManualLayout)
        {
            return Bounds.Width / slots;
        }

        return PlotWidth / slots;
    }

    private SizeF MeasureXLabels(float width)
    {
        // Each label is built at the given width, and the largest width and largest height are
        // kept separately, so they may come from different labels. No points gives (0, 0).
        float maxWidth = 0f;
        float maxHeight = 0f;
        DataPoint[] points = XAxis.TextStyle.GetPoints();
        for (int index = 0; index < points.Length; index++)
        {
            PositionedShape label = points[index].CreateLabel(width, XAxis.TextMeasure, XAxis.DefaultLine, Context);
            maxWidth = Math.Max(label.Extent.Width, maxWidth);
            maxHeight = Math.Max(label.Extent.Height, maxHeight);
        }

        return new SizeF(maxWidth, maxHeight);
    }

    /// <summary>
    /// Gets how far the outermost horizontal label reaches past the plot on one side.
    /// </summary>
    private float GetLabelOverhang(bool left)
    {
        if (XAxis.HasMultiLevel || XAxis.HasNoTickLabels)
        {
            return 0f;
        }

        // Which end of the axis lies on the requested side depends on whether the axis is
        // reversed.
        bool fromStart = left ? !XAxis.IsReversedOrientation : XAxis.IsReversedOrientation;
        SizeF size = MeasureEdgeLabel(fromStart);
        double angle = XAxis.TextMeasure.GetTextProperties().GetRotation().GetDegrees();

        bool overhangs;
        // This matches the placement in PlaceHorizontalLabel. Positive angles push drawn labels to
        // the right of their anchor, so they overhang on the right; negative angles overhang on
        // the left.
        if (angle > 0d && angle < 90d)
        {
            overhangs = left != XAxis.ShouldDrawLabels;
        }
        else if (angle < 0d && angle > -90d)
        {
            overhangs = left == XAxis.ShouldDrawLabels;
        }
        else
        {
            // Unrotated or vertical labels are centred, so half the width hangs over. Date-based
            // labels sit half a step inside and count as no overhang.
            return XAxis.IsDateBased ? 0f : size.Width / 2f;
        }

        if (!overhangs)
        {
            return 0f;
        }

        // Date-based labels are moved half a step inward, so that much of the width is subtracted.
        return XAxis.IsDateBased ? size.Width - GetPrimaryStep() / 2f : size.Width;
    }

    private SizeF MeasureEdgeLabel(bool fromStart)
    {
        // Starting at the chosen edge, the scan moves inward past points whose label kind is None,
        // so the label measured is the outermost one that has text.
        int index = fromStart ? 0 : XAxis.TextStyle.GetPoints().Length - 1;
        DataPoint point = XAxis.TextStyle.GetPoints()[index];

        if (fromStart)
        {
            while (point.GetLabelKind() == LabelKind.None && index < XAxis.TextStyle.GetPoints().Length)
            {
                point = XAxis.TextStyle.GetPoints()[index++];
            }
        }
        else
        {
            while (point.GetLabelKind() == LabelKind.None && index >= 0)
            {
                point = XAxis.TextStyle.GetPoints()[index--];
            }
        }

        PositionedShape label = point.CreateLabel(XLabelWidth, XAxis.TextMeasure, XAxis.DefaultLine, Context);
        return label.Extent.Size;
    }

    /// <summary>
    /// Labels are measured at YLabelWidth whichever axis is passed; the widest and tallest are kept
    /// separately.
    /// </summary>
    private SizeF MeasureLabels(DataPoint[] points, ChartAxis2 axis)
    {
        float maxWidth = 0f;
        float maxHeight = 0f;
        for (int index = 0; index < points.Length; index++)
        {
            PositionedShape label = points[index].CreateLabel(YLabelWidth, axis.TextMeasure, axis.DefaultLine, Context);
            maxWidth = Math.Max(maxWidth, label.Extent.Width);
            maxHeight = Math.Max(maxHeight, label.Extent.Height);
        }

        return new SizeF(maxWidth, maxHeight);
    }

    private float YLabelWidth
    {
        get
        {
            // Without a manual layout the width comes from Context. With one, it is the page space
            // beside Bounds on the label side, plus the default margin when labels are on the
            // left.
            if (!HasManualLayout)
            {
                return Context.GetLabelAreaWidth();
            }

            if (YAxis.ShouldDrawLabels)
            {
                return Bounds.Left + DefaultHorizontalMargin;
            }

            return Context.GetPageSize().Width - Bounds.Right;
        }
    }

    private float YScale
    {
        // Pixels per axis unit, used by ToPlanePoint.
        get { return PlotHeight / YAxis.TextStyle.GetRange(); }
    }

    private float XScale
    {
        get { return PlotWidth / XAxis.TextStyle.GetRange(); }
    }

    private float YCrossSpan
    {
        get
        {
            // The distance in axis units from the start edge (the maximum when reversed) to the
            // crossing. Example: minimum 0, maximum 100, cross 20 gives 20, and YRemainingSpan is
            // 80.
            float span = YAxis.IsReversedOrientation
                ? YAxis.TextStyle.GetMaximum() - YAxis.TextStyle.GetCrossValue()
                : YAxis.TextStyle.GetCrossValue() - YAxis.TextStyle.GetMinimum();
            return Math.Abs(span);
        }
    }

    private float YRemainingSpan
    {
        get { return YAxis.TextStyle.GetRange() - YCrossSpan; }
    }

    private float XCrossSpan
    {
        get
        {
            float span = XAxis.IsReversedOrientation
                ? XAxis.TextStyle.GetMaximum() - XAxis.TextStyle.GetCrossValue()
                : XAxis.TextStyle.GetCrossValue() - XAxis.TextStyle.GetMinimum();
            return Math.Abs(span);
        }
    }

    private float XRemainingSpan
    {
        get { return XAxis.TextStyle.GetRange() - XCrossSpan; }
    }

    private float YLabelsWidth
    {
        get { return MaxYLabelSize.Width; }
    }

    private float YStep
    {
        // This is the pixel spacing between neighbouring points. The divisor is at least 1, so a
        // single point gives the full height.
        get { return PlotHeight / Math.Max(YAxis.TextStyle.GetPoints().Length - 1, 1); }
    }

    private float YSlotHeight
    {
        // This uses the point count from GetPointCount, not the length of the points array.
        get { return PlotHeight / (YAxis.TextStyle.GetPointCount() - 1); }
    }

    private int YLabelInterval
    {
        get { return ChartDrawing.GetLabelInterval(YSlotHeight, YAxis.TextMeasure, Context); }
    }

    protected float GetPrimaryStep()
    {
        // Example: PlotWidth 300 with 4 points gives a step of 100.
        return PlotWidth / Math.Max(XAxis.TextStyle.GetPoints().Length - 1, 1);
    }

    private float XSlotWidth
    {
        get { return PlotWidth / (XAxis.TextStyle.GetPointCount() - 1); }
    }

    private int XLabelInterval
    {
        get
        {
            // A positive TickLabelOffset is used directly as the interval. Zero or less lets
            // ChartDrawing compute one from the slot width.
            if (XAxis.TickLabelOffset <= 0)
            {
                return ChartDrawing.GetLabelInterval(XSlotWidth, XAxis.TextMeasure, Context);
            }

            return XAxis.TickLabelOffset;
        }
    }

    private float XCategoryOffset
    {
        get
        {
            // Date-based axes move points half a step so they sit at slot centres; other axes use
            // no offset.
            if (!XAxis.IsDateBased)
            {
                return 0f;
            }

            return GetPrimaryStep() / 2f;
        }
    }

    private float YCategoryOffset
    {
        get
        {
            if (!YAxis.IsDateBased)
            {
                return 0f;
            }

            return YStep / 2f;
        }
    }

    private SizeF MaxYLabelSize
    {
        get
        {
            // An empty size means not yet measured, so the labels are measured once and cached.
            // Later reads return the cached size even if YLabelWidth changes.
            if (YLabelSize.IsEmpty)
            {
                YLabelSize = MeasureLabels(YAxis.TextStyle.GetPoints(), YAxis);
            }

            return YLabelSize;
        }
    }
}
