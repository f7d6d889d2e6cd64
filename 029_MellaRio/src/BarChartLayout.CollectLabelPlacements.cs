/*
 * Lays out one bar series inside a plot rectangle and records where each bar's data label belongs.
 * CollectLabelPlacements works out each point's bar rectangle from the category and value axes. It
 * fills and outlines each bar through FitCellContent and ApplyDefaultStyle, and registers any
 * error-bar anchors. It returns five-slot object arrays whose slot order must match the casts in
 * DrawAllLabels. DrawAllLabels later unpacks each entry, and DrawLabel positions and draws the
 * label text against the unclipped bar.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// A_1 is the series, A_2 the plot area, A_3 the baseline y coordinate and A_4 the origin value
    /// that bar heights are measured from. Points that are skipped produce no placement entry.
    /// </summary>
    private static ArrayList CollectLabelPlacements(Canvas A_0, ChartSeries2 A_1, Rectangle A_2, float A_3, double A_4)
    {
        PagePreview preview = A_1.Workbook();
        SegmentCollection segments = preview.PageListHost();
        AxisKind axisKind = A_1.Visibility();
        // These defaults (no overlap, a gap of 1.5 bar widths) apply when FindFirst finds no
        // series for this axis; otherwise its percentage settings are turned into fractions.
        float overlap = 0.0f;
        float gapWidth = 1.5f;
        ChartSeries2 firstSeries = preview.PageListHost().FindFirst(axisKind);
        if (firstSeries != null)
        {
            overlap = firstSeries.Overlap() / 100f;
            gapWidth = firstSeries.GapWidth() / 100f;
        }
        LogarithmicAxis categoryAxis = preview.HorizontalBar();
        LogarithmicAxis valueAxis = preview.RulerTopHost();
        int seriesCount = segments.CountByKey(AxisKind.Primary);
        ArrayList categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().PrimaryList, preview.IsDirty());
        // For any non-primary axis, the axes, the series count and the category list are all
        // swapped to the secondary set.
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = preview.VerticalBar();
            valueAxis = preview.RulerLeftHost();
            seriesCount = segments.CountByKey(AxisKind.Secondary);
            categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().SecondaryList, preview.IsDirty());
        }
        double maximum = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
        double minimum = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
        if (valueAxis.IsAutoScaled())
            A_4 = valueAxis.ToLog(A_4);
        ArrayList placements = new ArrayList();
        int pointCount = categories.Count;
        ValueRange range = categoryAxis.Kind();
        int minCategory = (int) categoryAxis.BottomMargin();
        int maxCategory = (int) categoryAxis.LeftMargin();
        int categoryCount;
        if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
        {
            categoryCount = LabelRenderer.GetUnitDifference(range, maxCategory, minCategory, preview.IsDirty()) + 1;
        }
        else
        {
            categoryCount = LabelRenderer.GetUnitDifference(range, maxCategory, minCategory, preview.IsDirty());
            if (categoryCount == 0)
                categoryCount = 1;
        }
        double categoryWidth = (double) A_2.Width / (double) categoryCount;
        for (int index = 0; index < pointCount; ++index)
        {
            LayoutNode point = A_1.Points().GetSample(index);
            // Each slot holds n bars overlapping by the overlap fraction plus one gap. Example:
            // width 100, n=2, overlap 0, gap 1.5 gives 100/3.5 ≈ 28.57 per bar and ≈ 42.86 of gap,
            // split half on each side.
            float barWidth = (float) (categoryWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapWidth = barWidth * overlap;
            float gapSpace = barWidth * gapWidth;
            // Category entries are read back as integer text; text that is not an integer makes
            // int.Parse throw.
            int categoryIndex = int.Parse(categories[index].ToString());
            categoryIndex = LabelRenderer.TruncateToUnit(range, categoryIndex, preview.IsDirty());
            int offsetIndex = LabelRenderer.GetUnitDifference(range, categoryIndex, minCategory, preview.IsDirty());
            float categoryOffset = (float) (categoryWidth * offsetIndex);
            if (!categoryAxis.IsBetweenCategories() && !preview.IsPrinting())
                categoryOffset -= (float) (categoryWidth / 2.0);
            float left;
            // When the category axis's FitToPage is set, bars run from the right edge leftward, so
            // every offset is subtracted instead of added.
            if (!categoryAxis.FitToPage())
                left = A_2.X + categoryOffset + gapSpace / 2f + 1f;
            else
                left = A_2.X + A_2.Width - categoryOffset - gapSpace / 2f - barWidth - 1f;
            // This is the series' position among the bar series on the same axis. If it is not
            // found, the placements gathered so far are returned at once.
            int seriesPosition = segments.IndexOfFiltered(A_1, axisKind, new PatternKind2[] { PatternKind2.Bar });
            if (seriesPosition == -1)
                return placements;
            int seriesIndex = A_1.SeriesIndex();
            if (!categoryAxis.FitToPage())
                left += seriesPosition * (barWidth - overlapWidth);
            else
                left -= seriesPosition * (barWidth - overlapWidth);
            if (point == null || point.GetIsExpanded())
                continue;
            double value = point.GetWidthValue();
            // The sign carries direction: a value above the origin gives a negative height.
            // Example: origin 0, value 50, range 0..100, height 200 gives -100.
            float barHeight = (float) (A_4 - value) / (float) (maximum - minimum) * A_2.Height;
            bool isZero = false;
            if (barHeight == 0f)
                isZero = true;
            ChartSeries4 errorBars = A_1.FillFormat();
            if (errorBars != null && errorBars.Kind() != ChartKind.None)
            {
                PointF anchor = new PointF(left + barWidth / 2f, A_3);
                double minus = 0.0;
                double plus = 0.0;
                switch (errorBars.Bounds())
                {
                    case StepKind2.Custom:
                        // Custom amounts are read per point index; indexes past the end of either
                        // list count as 0.
                        minus = errorBars.Items().Count > index ? errorBars.ConvertToDouble(errorBars.Items()[index]) : 0.0;
                        plus = errorBars.Values().Count > index ? errorBars.ConvertToDouble(errorBars.Values()[index]) : 0.0;
                        break;
                    case StepKind2.Fixed:
                        minus = errorBars.Weight();
                        plus = minus;
                        break;
                    case StepKind2.Percentage:
                        minus = errorBars.Weight() * Math.Abs(value) / 100.0;
                        plus = minus;
                        break;
                }
                float minusHeight = (float) minus / (float) (maximum - minimum) * A_2.Height;
                float plusHeight = (float) plus / (float) (maximum - minimum) * A_2.Height;
                // For negative values the minus extent is flipped so it still points away from the
                // bar's end.
                if (value < 0.0)
                    minusHeight = -minusHeight;
                if (valueAxis.FitToPage())
                    anchor.Y -= barHeight;
                else
                    anchor.Y += barHeight;
                errorBars.AddPoint(anchor, minusHeight, plusHeight);
            }
            // This turns the signed height into a top edge and a positive height. Example, not
            // reversed: baseline 300 with barHeight -100 becomes top 200, height 100. A positive
            // barHeight hangs below the baseline.
            float top = A_3;
            if (valueAxis.FitToPage())
            {
                if (barHeight < 0f)
                    barHeight = -barHeight;
                else
                    top -= barHeight;
            }
            else if (barHeight < 0f)
            {
                barHeight = -barHeight;
                top -= barHeight;
            }
            RectangleF bar = new RectangleF(left, top, barWidth, barHeight + 1f);
            // This copy keeps the bar's unclipped extent, which is what label positioning uses.
            RectangleF fullBar = new RectangleF(bar.X, bar.Y, bar.Width, bar.Height);
            if (bar.Y < A_2.Y)
            {
                bar.Height -= A_2.Y - bar.Y;
                bar.Y = A_2.Y;
            }
            if (bar.Bottom > A_2.Bottom + 1)
                bar.Height -= bar.Bottom - A_2.Bottom;
            if (bar.Right < A_2.X || bar.Left > A_2.Right)
                continue;
            if (bar.X < A_2.X)
            {
                bar.Width -= A_2.X - bar.X;
                bar.X = A_2.X;
            }
            else if (bar.Right > A_2.Right)
            {
                bar.Width -= bar.Right - A_2.Right;
            }
            // Bars clipped below about a third of their width are dropped. Example: barWidth 28.57
            // gives a threshold of 9.19, so a clipped width under 8.19 is skipped.
            if (bar.Width + 1f < (barWidth - 1f) / 3f)
                continue;
            // Zero-height bars are not painted but still get a label entry.
            if (!isZero)
                FitCellContent(A_0, point, bar, A_3, valueAxis, A_2);
            object[] placement = new object[5];
            bool isAbove;
            // A bar reaching above the baseline counts as above. A zero value follows the axis
            // orientation instead.
            if (bar.Y < A_3)
                isAbove = true;
            else if (value == 0.0)
                isAbove = !valueAxis.FitToPage();
            else
                isAbove = false;
            placement[0] = seriesIndex;
            placement[1] = index;
            placement[2] = fullBar;
            placement[3] = categoryAxis;
            placement[4] = isAbove;
            placements.Add(placement);
        }
        return placements;
    }

    /// <summary>
    /// Bounds are set only when there is a fill or a line. The fill is cut at the plot bottom
    /// unless a visible line is present, and the outline is drawn last.
    /// </summary>
    private static void FitCellContent(Canvas A_0, LayoutNode A_1, RectangleF A_2, float A_3, LogarithmicAxis A_4, Rectangle A_5)
    {
        if (A_1.GetChildLayoutField().FillType != 0 || A_1.GetMainController().HasKind())
            A_1.SetBounds(new RectangleF(A_2.X, A_2.Y, A_2.Width, A_2.Height));
        ApplyDefaultStyle(A_1);
        if (A_1.GetChildLayoutField().FillType != 0)
        {
            if (A_2.Bottom > A_5.Bottom && !A_1.GetMainController().HasVisibleLine())
                A_2.Height -= A_2.Bottom - A_5.Bottom;
            A_1.GetChildLayoutField().FillArea(A_2);
        }
        // Only width and height shrink, by half the line width; X and Y stay, so just the right
        // and bottom edges move in.
        A_2.Width -= A_1.GetMainController().ComputeWidth() / 2f;
        A_2.Height -= A_1.GetMainController().ComputeWidth() / 2f;
        A_1.GetMainController().DrawRectangle(A_2);
    }

    /// <summary>
    /// Only automatic, non-transparent fills with a nonzero FillType are changed. An ActivePage
    /// value above 16 takes the automatic colour; otherwise an empty fill becomes white and any
    /// line becomes black.
    /// </summary>
    internal static void ApplyDefaultStyle(LayoutNode A_0)
    {
        BrushFactory fill = A_0.GetChildLayoutField();
        LineFormat line = A_0.GetMainController();
        bool flag = fill.IsAutomatic();
        if (!flag || fill.IsTransparent || fill.FillType == 0)
            return;
        if (A_0.GetContext().ActivePage() > 16)
        {
            fill.ForeColor = fill.GetAutomaticColor();
            return;
        }
        Color color = fill.ForeColor;
        if (color.IsEmpty)
            fill.ForeColor = Color.White;
        if (line.Kind() != TextAlign.None)
            line.SetColor(Color.Black);
    }

    internal static void DrawAllLabels(Canvas A_0, PagePreview A_1, ArrayList A_2)
    {
        for (int index = 0; index < A_2.Count; ++index)
        {
            object[] objArray = (object[]) A_2[index];
            // Each entry's slots are series index, point index, unclipped bar, category axis and
            // above-baseline flag. The last argument is the scale factor times BarGapRatio,
            // truncated to an int.
            BarChartLayout.DrawLabel(A_0, (LogarithmicAxis) objArray[3], (int) objArray[0], (int) objArray[1], (RectangleF) objArray[2], (bool) objArray[4], (int) (A_1.ScaleFactor() * DrawingUtils.BarGapRatio));
        }
    }

    private static void DrawLabel(Canvas A_0, LogarithmicAxis A_1, int A_2, int A_3, RectangleF A_4, bool A_5, int A_6)
    {
        SegmentCollection segments = A_1.Owner2().PageListHost();
        DataLabelRenderer label = segments.SegmentAt(A_2).Points().GetSample(A_3).GetFooterElement();
        SizeF size = CellTextRenderer.MeasureContent(A_0, A_1, segments, A_2, A_3, A_6);
        float x = A_4.X + A_4.Width / 2f - size.Width / 2f;
        float y = 0.0f;
        // An Auto anchor is resolved from the series' token before positions are chosen.
        LabelPosition position = label.GetAnchor();
        if (position == LabelPosition.Auto)
            position = CellTextRenderer.GetDataCategory(segments.SegmentAt(A_2).NextToken());
        switch (position)
        {
            case LabelPosition.Center:
                y = A_4.Y + A_4.Height / 2f - size.Height / 2f;
                break;
            // For bars hanging below the baseline the "end" is the bottom edge, so inside-end and
            // inside-base swap edges depending on A_5.
            case LabelPosition.InsideEnd:
                if (!A_5)
                    y = A_4.Y + A_4.Height - size.Height - 1f;
                else
                    y = A_4.Y + 5f;
                break;
            case LabelPosition.InsideBase:
                if (!A_5)
                    y = A_4.Y + 5f;
                else
                    y = A_4.Y + A_4.Height - size.Height - 1f;
                break;
            default:
                // Outside placement: 1 pixel above a bar that rises, or 5 pixels below one that
                // hangs.
                if (A_5)
                    y = A_4.Y - size.Height - 1f;
                else
                    y = A_4.Y + A_4.Height + 5f;
                break;
        }
        // For bar series the label is pulled back so it does not run past the bar's far edge. With
        // padding, labels above the baseline stop at the bottom, and labels below it stop at the
        // top.
        if (segments.SegmentAt(A_2).ContainsToken(new PatternKind2[] { PatternKind2.Bar }))
        {
            if (A_5)
            {
                if (y + CellTextRenderer.Padding + size.Height > A_4.Bottom)
                    y -= y + CellTextRenderer.Padding + size.Height - A_4.Bottom;
            }
            else if (y < A_4.Y)
            {
                y += A_4.Y - y;
            }
        }
        // The position is rounded and the size rounded up, so the text box never ends up smaller
        // than the measured text. Drawing uses the Bounds recomputed by UpdateBounds.
        label.Source().OriginalBounds = new Rectangle(RenderHelpers.RoundToInt(x), RenderHelpers.RoundToInt(y), RenderHelpers.CeilingToInt(size.Width), RenderHelpers.CeilingToInt(size.Height));
        label.Source().UpdateBounds();
        CellTextRenderer.DrawContentInRectangle(A_0, A_1, segments, A_2, A_3, label.Source().Bounds);
    }
}
