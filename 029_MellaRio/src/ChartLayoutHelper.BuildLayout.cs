/*
 * Lays out the horizontal bars of one chart series and returns one entry per drawable data point.
 * It picks the category and value axes that match the series' axis group and splits the plot
 * height into category slots. Each bar is placed in its slot, offset by the series' position among
 * the bar series on that axis, and scaled against the value axis range. The bar is then clipped to
 * the plot bounds and can be skipped. Error bars, when present, are recorded on the series as each
 * point is visited.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutHelper
{
    /// <summary>
    /// Returns an ArrayList of object[] {seriesIndex, pointIndex, RectangleF cell, bool
    /// isTrailing}, in category order; startX is the pixel where bars start and crossValue is the
    /// value at that pixel.
    /// </summary>
    private static ArrayList BuildLayout(Canvas canvas, PagePreview preview, ChartSeries2 series, Rectangle bounds, float startX, double crossValue)
    {
        AxisKind axisKind = series.Visibility();
        PatternKind2 patternKind = PatternKind2.Bar;
        SegmentCollection segments = preview.PageListHost();

        LogarithmicAxis categoryAxis;
        LogarithmicAxis valueAxis;
        int seriesCount;
        ArrayList categories;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = preview.HorizontalBar();
            valueAxis = preview.RulerTopHost();
            seriesCount = segments.CountByKeyAndMarker(AxisKind.Primary, PatternKind2.Bar);
            categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().PrimaryList, preview.IsDirty());
        }
        else
        {
            categoryAxis = preview.VerticalBar();
            valueAxis = preview.RulerLeftHost();
            seriesCount = segments.CountByKeyAndMarker(AxisKind.Secondary, PatternKind2.Bar);
            categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().SecondaryList, preview.IsDirty());
        }

        // On a log-scaled axis the range limits and the cross value are all moved into log space,
        // so that later width ratios are linear in pixels.
        double maxValue = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
        double minValue = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
        if (valueAxis.IsAutoScaled())
            crossValue = valueAxis.ToLog(crossValue);

        // Overlap and gap width arrive as percentages; e.g. 150 becomes 1.5.
        float overlap = series.Overlap() / 100f;
        float gapWidth = series.GapWidth() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        ValueRange range = categoryAxis.Kind();
        int maxIndex = (int)categoryAxis.BottomMargin();
        int minIndex = (int)categoryAxis.LeftMargin();

        int slotCount;
        // Between-category or printing layouts count both end categories, giving one more slot;
        // otherwise the slot count is held at a minimum of 1 to avoid dividing by zero.
        if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
        {
            slotCount = LabelRenderer.GetUnitDifference(range, minIndex, maxIndex, preview.IsDirty()) + 1;
        }
        else
        {
            slotCount = LabelRenderer.GetUnitDifference(range, minIndex, maxIndex, preview.IsDirty());
            if (slotCount == 0)
                slotCount = 1;
        }

        double slotHeight = (double)bounds.Height / (double)slotCount;
        for (int index = 0; index < categoryCount; index++)
        {
            LayoutNode point = series.Points().GetSample(index);
            // Slot height is shared by seriesCount bars that overlap each other plus one gap; e.g.
            // slotHeight 70, two series, overlap 0, gap 1.5 gives 70 / (2 - 0 + 1.5) = 20 pixels
            // per bar.
            float barHeight = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            int category = int.Parse(categories[index].ToString());
            category = LabelRenderer.TruncateToUnit(range, category, preview.IsDirty());
            // The step is counted back from the maximum category, so the slot offset is measured
            // from that end of the axis.
            int step = LabelRenderer.GetUnitDifference(range, category, maxIndex, preview.IsDirty());
            float offset = (float)(slotHeight * step);
            // For on-category layouts the category sits at the slot centre, so the offset moves
            // back by half a slot.
            if (!categoryAxis.IsBetweenCategories() && !preview.IsPrinting())
                offset -= (float)(slotHeight / 2d);

            float top;
            // FitToPage places slots downward from the top edge; otherwise they are placed upward
            // from the bottom edge.
            if (categoryAxis.FitToPage())
                top = (float)(bounds.Y + offset + gapHeight / 2f);
            else
                top = bounds.Y + bounds.Height - barHeight - offset - gapHeight / 2f;

            int position = segments.IndexOfFiltered(series, axisKind, new PatternKind2[] { patternKind });
            // A series that is not among the filtered bar series yields an empty list, and any
            // entries built so far are dropped.
            if (position == -1)
                return new ArrayList();

            int seriesIndex = series.SeriesIndex();
            if (categoryAxis.FitToPage())
                top += position * (barHeight - overlapHeight);
            else
                top -= position * (barHeight - overlapHeight);

            if (point == null || point.GetIsExpanded())
                continue;

            double value = point.GetWidthValue();
            // Width is the value's distance from the cross value as a share of the axis range,
            // scaled to the bounds width; its sign gives the direction.
            float width = (float)(crossValue - value) / (float)(maxValue - minValue) * bounds.Width;
            bool isZeroWidth = width == 0f;

            float left = startX;
            ChartSeries4 errorBars = series.FillFormat();
            PointF anchor = new PointF(startX, top + barHeight / 2f);
            double plus = 0d;
            double minus = 0d;
            float plusWidth = 0f;
            float minusWidth = 0f;
            if (errorBars != null)
            {
                switch (errorBars.Bounds())
                {
                    case StepKind2.Custom:
                        // Custom error amounts are read per index and fall back to 0 when their
                        // lists are shorter than the categories.
                        plus = errorBars.Items().Count > index ? errorBars.ConvertToDouble(errorBars.Items()[index]) : 0d;
                        minus = errorBars.Values().Count > index ? errorBars.ConvertToDouble(errorBars.Values()[index]) : 0d;
                        break;
                    case StepKind2.FixedValue:
                        plus = errorBars.Weight();
                        minus = plus;
                        break;
                    case StepKind2.Percentage:
                        // Percentage errors scale with the magnitude; e.g. weight 10 at value -40
                        // gives 4 on each side.
                        plus = errorBars.Weight() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }
                plusWidth = (float)plus / (float)(maxValue - minValue) * bounds.Width;
                minusWidth = (float)minus / (float)(maxValue - minValue) * bounds.Width;
                // The error bar anchor is moved to the bar's far end. It is added before the
                // clipping checks below, so it is recorded even for bars skipped later.
                if (valueAxis.FitToPage())
                    anchor.X += width;
                else
                    anchor.X -= width;
                errorBars.AddPoint(anchor, plusWidth, minusWidth);
            }

            // Normalizes to a positive width and shifts left so the rectangle extends from startX
            // toward the value's side.
            if (valueAxis.FitToPage())
            {
                if (width < 0f)
                {
                    width = -width;
                    left -= width;
                }
            }
            else
            {
                if (width < 0f)
                    width = -width;
                else
                    left -= width;
            }

            // One extra pixel of width is added to the cell.
            RectangleF cell = new RectangleF(left, top, width + 1f, barHeight);
            if (cell.Y < bounds.Y)
            {
                cell.Height -= bounds.Y - cell.Y;
                cell.Y = bounds.Y;
            }
            if (cell.Bottom > bounds.Bottom + 1)
                cell.Height -= cell.Bottom - bounds.Bottom;

            // Bars lying wholly outside the horizontal bounds are dropped before horizontal
            // clipping.
            if (!(cell.Right >= bounds.X) || !(cell.Left <= bounds.Right))
                continue;

            if (cell.X < bounds.X)
            {
                cell.Width -= bounds.X - cell.X;
                cell.X = bounds.X;
            }
            if (cell.Right > bounds.Right)
            {
                cell.Width -= cell.Right - bounds.Right;
            }

            // A bar clipped to less than about a third of its height is skipped.
            if (!(cell.Height + 1f >= (barHeight - 1f) / 3f))
                continue;

            if (!isZeroWidth)
                FitCellBounds(canvas, point, cell, startX, valueAxis);

            // A bar that starts left of startX is not trailing; a zero value takes its side from
            // the value axis direction.
            bool isTrailing;
            if (cell.X < startX)
                isTrailing = false;
            else if (value == 0d)
                isTrailing = !valueAxis.FitToPage();
            else
                isTrailing = true;

            result.Add(new object[] { seriesIndex, index, cell, isTrailing });
        }
        return result;
    }
}
