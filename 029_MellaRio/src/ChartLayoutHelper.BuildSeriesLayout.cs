/*
 * Lays out and labels horizontal percentage-stacked bar charts. BuildSeriesLayout turns one
 * series' points into clipped rectangles, each sized as its share of the category total scaled to
 * the value axis range. It returns them as object[4] entries of series index, point index, bounds
 * and a label-side flag, and feeds error bars, cell fitting and corner collection along the way.
 * PlaceLabelRun computes bar positions for every series and category, collects label points and
 * hands them all to ResizeLabels in one pass. DrawConnectorLines joins a node's bounds to its
 * label with a straight or elbowed line.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutHelper
{
    private static ArrayList BuildSeriesLayout(Canvas canvas, PagePreview preview, ChartSeries2 series, Rectangle plotArea, float baseline)
    {
        // The axis group picks the category axis, value axis, bar count and category list
        // together, so a secondary series is measured against secondary axes only.
        AxisKind axisKind = series.Visibility();
        PatternKind2 pattern = PatternKind2.Bar;
        SegmentCollection segments = preview.PageListHost();
        LogarithmicAxis categoryAxis;
        LogarithmicAxis valueAxis;
        int barCount;
        ArrayList categories;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = preview.HorizontalBar();
            valueAxis = preview.RulerTopHost();
            barCount = segments.CountByKeyAndMarker(AxisKind.Primary, pattern);
            categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().PrimaryList, preview.IsDirty());
        }
        else
        {
            categoryAxis = preview.VerticalBar();
            valueAxis = preview.RulerLeftHost();
            barCount = segments.CountByKeyAndMarker(AxisKind.Secondary, pattern);
            categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().SecondaryList, preview.IsDirty());
        }

        // Overlap and gap width are stored as percentages, so 50 becomes 0.5 here.
        float overlap = series.Overlap() / 100f;
        float gapWidth = series.GapWidth() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        ValueRange valueRange = categoryAxis.Kind();
        int minimum = (int)categoryAxis.BottomMargin();
        int maximum = (int)categoryAxis.LeftMargin();
        int slotCount;
        // Between-category axes and printing get one slot more than the unit difference; otherwise
        // the count is forced to at least 1 so the slot height below never divides by zero.
        if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
        {
            slotCount = LabelRenderer.GetUnitDifference(valueRange, maximum, minimum, preview.IsDirty()) + 1;
        }
        else
        {
            slotCount = LabelRenderer.GetUnitDifference(valueRange, maximum, minimum, preview.IsDirty());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // For example, a 300-pixel plot area with 5 slots gives 60 pixels per slot.
        double slotHeight = (double)plotArea.Height / (double)slotCount;
        ArrayList corners = new ArrayList();
        for (int index = 0; index < categoryCount; index++)
        {
            LayoutNode node = series.Points().GetSample(index);
            // The slot is shared by barCount bars, less the overlapped parts, plus one gap: with
            // slotHeight 60, two bars, overlap 0 and gap 1, the denominator is 3, so each bar is
            // 20 high and the gap is 20.
            float barHeight = (float)(slotHeight / (barCount - overlap * (barCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Category entries must parse as integers; int.Parse throws on anything else.
            int categoryIndex = int.Parse(categories[index].ToString());
            categoryIndex = LabelRenderer.TruncateToUnit(valueRange, categoryIndex, preview.IsDirty());
            int step = LabelRenderer.GetUnitDifference(valueRange, categoryIndex, minimum, preview.IsDirty());
            // With step 2 and slotHeight 60 the offset is 120; on a non-between axis it drops to
            // 90, centring the bar on its tick.
            float offset = (float)(slotHeight * step);
            if (!categoryAxis.IsBetweenCategories() && !preview.IsPrinting())
            {
                offset -= (float)(slotHeight / 2d);
            }

            float top;
            // A FitToPage category axis measures down from the top of the plot area; otherwise
            // bars are placed upward from the bottom.
            if (categoryAxis.FitToPage())
            {
                top = (float)(plotArea.Y + offset + gapHeight / 2f);
            }
            else
            {
                top = plotArea.Y + plotArea.Height - barHeight - offset - gapHeight / 2f;
            }

            IList filtered = segments.FilterByKeyAndMarkers(axisKind, new PatternKind2[1] { pattern });
            int seriesPosition = segments.IndexOfFiltered(series, axisKind, new PatternKind2[1] { pattern });
            // A series missing from its own filtered list yields an empty result, discarding any
            // entries already built.
            if (seriesPosition == -1)
            {
                return new ArrayList();
            }

            int seriesIndex = series.SeriesIndex();
            // Each earlier series moves this bar by one bar height minus the overlap; at 100%
            // overlap all series share one row.
            if (categoryAxis.FitToPage())
            {
                top += seriesPosition * (barHeight - overlapHeight);
            }
            else
            {
                top -= seriesPosition * (barHeight - overlapHeight);
            }

            ArrayList leaderPoints = new ArrayList();
            if (node != null)
            {
                double value = node.GetWidthValue();
                double stackedValue = value;
                double total = 0d;
                // Only earlier series with the same sign are added, so positive and negative
                // stacks grow apart from the baseline. For example, earlier values 10, -5 and 20
                // with own value 30 give 60.
                if (value >= 0d)
                {
                    for (int k = 0; k < seriesPosition; k++)
                    {
                        LayoutNode other = ((ChartSeries2)filtered[k]).Points().GetSample(index);
                        if (other != null)
                        {
                            double otherValue = other.GetWidthValue();
                            if (otherValue > 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < seriesPosition; k++)
                    {
                        LayoutNode other = ((ChartSeries2)filtered[k]).Points().GetSample(index);
                        if (other != null)
                        {
                            double otherValue = other.GetWidthValue();
                            if (otherValue <= 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }

                // The total is the sum of absolute values of all series at this point, so it is
                // the 100% reference.
                for (int k = 0; k < filtered.Count; k++)
                {
                    LayoutNode other = ((ChartSeries2)filtered[k]).Points().GetSample(index);
                    if (other != null)
                    {
                        total += Math.Abs(other.GetWidthValue());
                    }
                }

                // A zero total skips the point entirely, including the corner collection at the
                // end of the loop body.
                if (total == 0d)
                {
                    continue;
                }

                // Example: value 30, total 120, axis range 100, width 400 gives 30*100/120 = 25
                // percent, so 100 pixels; stackedValue 60 gives left 200, the far edge of the bar
                // from the baseline.
                float width = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
                float left = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
                // Zero-width bars still produce leader points below, but are not fitted or added
                // to the result.
                bool isEmpty = width == 0f;

                ChartSeries4 errorBars = series.FillFormat();
                PointF anchor = new PointF(baseline, top + barHeight / 2f);
                if (errorBars != null)
                {
                    double plus = 0d;
                    double minus = 0d;
                    // Kinds other than the three below leave both amounts at zero. Custom reads
                    // per-point items, using 0 when a list is shorter than the index. Percentage
                    // takes Weight percent of the bar's own value.
                    switch (errorBars.Bounds())
                    {
                        case StepKind2.Custom:
                            plus = errorBars.Items().Count > index ? errorBars.ConvertToDouble(errorBars.Items()[index]) : 0d;
                            minus = errorBars.Values().Count > index ? errorBars.ConvertToDouble(errorBars.Values()[index]) : 0d;
                            break;
                        case StepKind2.FixedValue:
                            plus = errorBars.Weight();
                            minus = plus;
                            break;
                        case StepKind2.Percentage:
                            plus = errorBars.Weight() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    // The error amounts are converted to percent of the total and scaled exactly
                    // like the bar width, so they match the bar's units.
                    minus = minus * 100d / total;
                    plus = plus * 100d / total;
                    float plusLength = (float)plus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
                    float minusLength = (float)minus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
                    // The anchor sits at the bar's outer end, mid-height; a FitToPage value axis
                    // runs right to left, so the direction flips.
                    if (valueAxis.FitToPage())
                    {
                        if (value < 0d)
                        {
                            anchor.X += left;
                        }
                        else
                        {
                            anchor.X -= left;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.X -= left;
                        }
                        else
                        {
                            anchor.X += left;
                        }
                    }

                    errorBars.AddPoint(anchor, plusLength, minusLength);
                }

                float x;
                // On a FitToPage value axis positive bars extend left of the baseline. Otherwise a
                // positive bar starts width short of its far edge at baseline + left.
                if (valueAxis.FitToPage())
                {
                    // The value >= 0 tests here treat zero as positive, as the anchor above does.
                    x = value >= 0d ? baseline - left : baseline + left - width;
                }
                else
                {
                    x = value >= 0d ? baseline + left - width : baseline - left;
                }

                RectangleF bounds = new RectangleF(x, top, width, barHeight);
                // The bar is cut at the plot top. The bottom is cut only when it overshoots by
                // more than one pixel, and then it is trimmed to exactly plotArea.Bottom.
                if (bounds.Y < plotArea.Y)
                {
                    bounds.Height -= plotArea.Y - bounds.Y;
                    bounds.Y = plotArea.Y;
                }
                if (bounds.Bottom > plotArea.Bottom + 1)
                {
                    bounds.Height -= bounds.Bottom - plotArea.Bottom;
                }

                // Bars entirely left or right of the plot area are dropped; the others are clipped
                // horizontally on each side they overflow.
                if (bounds.Right >= plotArea.X && bounds.Left <= plotArea.Right)
                {
                    if (bounds.X < plotArea.X)
                    {
                        bounds.Width -= plotArea.X - bounds.X;
                        bounds.X = plotArea.X;
                    }
                    if (bounds.Right > plotArea.Right)
                    {
                        bounds.Width -= bounds.Right - plotArea.Right;
                    }

                    // Bars clipped to under about a third of their height are dropped: with
                    // barHeight 20 the clipped height must reach 19/3 - 1, about 5.33.
                    if (bounds.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            FitCellBounds(canvas, node, bounds, baseline, valueAxis);
                        }

                        object[] entry = new object[4];
                        bool toRight;
                        // The label goes left when the bar's centre is left of the baseline; a
                        // zero-valued bar on the right follows the value axis direction instead.
                        if (bounds.X + bounds.Width / 2f < baseline)
                        {
                            toRight = false;
                        }
                        else if (value != 0d)
                        {
                            toRight = true;
                        }
                        else
                        {
                            toRight = !valueAxis.FitToPage();
                        }

                        // Entry layout is series index, point index, clipped bounds and label
                        // side.
                        entry[0] = seriesIndex;
                        entry[1] = index;
                        entry[2] = bounds;
                        entry[3] = toRight;
                        if (!isEmpty)
                        {
                            result.Add(entry);
                        }
                        if (series.ShowLeaderLines())
                        {
                            leaderPoints.Add(bounds);
                            leaderPoints.Add(toRight);
                        }
                    }
                }
            }

            // Corners accumulate across all points through the ref list; leaderPoints holds bounds
            // and side pairs, and stays empty when leader lines are off or the bar was dropped.
            CollectCornerPoints(canvas, series, ref corners, leaderPoints);
        }

        return result;
    }

    /// <summary>
    /// Zero-size bounds draw nothing. The first test's line starts at the top-centre of the bounds
    /// and returns after drawing, so at most one line group is drawn.
    /// </summary>
    internal static void DrawConnectorLines(LayoutNode node, Rectangle labelBounds, Canvas canvas)
    {
        RectangleF bounds = node.GetBounds();
        if (bounds.X + bounds.Width < labelBounds.X || bounds.Y - bounds.Height > labelBounds.Y)
        {
            if (bounds.Width > 0f || bounds.Height > 0f)
            {
                Pen pen = new Pen(Color.Black);
                PointF start = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
                PointF end = new PointF((float)labelBounds.X, (float)(labelBounds.Y + labelBounds.Height / 2));
                // When the label's left edge is within 3 pixels right of the start, or left of it,
                // a straight line goes to the label's bottom centre. Otherwise an elbow 3 pixels
                // left of the label bends into its left middle.
                if (end.X - 3f < start.X)
                {
                    end = new PointF((float)(labelBounds.X + labelBounds.Width / 2), (float)(labelBounds.Y + labelBounds.Height));
                    canvas.DrawLine(pen, start, end);
                    pen.Dispose();
                    return;
                }
                PointF elbow = new PointF(end.X - 3f, end.Y);
                canvas.DrawLine(pen, elbow, end);
                canvas.DrawLine(pen, start, elbow);
                pen.Dispose();
                return;
            }
        }

        // This fallback starts at the bottom-centre of the bounds and ends at the label's top
        // centre in the straight case.
        if (bounds.X + bounds.Width < labelBounds.X || bounds.Y + bounds.Height < labelBounds.Y)
        {
            if (bounds.Width > 0f || bounds.Height > 0f)
            {
                Pen pen = new Pen(Color.Black);
                PointF start = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height);
                PointF end = new PointF((float)labelBounds.X, (float)(labelBounds.Y + labelBounds.Height / 2));
                if (end.X - 3f < start.X)
                {
                    end = new PointF((float)(labelBounds.X + labelBounds.Width / 2), (float)labelBounds.Y);
                    canvas.DrawLine(pen, start, end);
                    pen.Dispose();
                    return;
                }
                PointF elbow = new PointF(end.X - 3f, end.Y);
                canvas.DrawLine(pen, elbow, end);
                canvas.DrawLine(pen, start, elbow);
                pen.Dispose();
            }
        }
    }

    internal static void PlaceLabelRun(Canvas canvas, PagePreview preview, float baseline, double origin, int categoryCount)
    {
        SegmentCollection segments = preview.PageListHost();
        int seriesCount = segments.Count;
        LogarithmicAxis valueAxis = preview.RulerTopHost();
        LogarithmicAxis categoryAxis = preview.HorizontalBar();
        // A vertical category axis is handled entirely by PlaceBarLabels.
        if (categoryAxis.Orientation() == Orientation2.Vertical)
        {
            PlaceBarLabels(canvas, preview, baseline, origin);
            return;
        }

        ArrayList labels = new ArrayList();
        float categoryHeight = preview.HeaderBandHost().Inset() / categoryCount;
        float barHeight = preview.HeaderBandHost().ComputeOffset(true, categoryCount, seriesCount);
        float depth = preview.HeaderBandHost().ScaledHeight();
        // The vertical gap is a percentage of the bar height.
        float gap = barHeight * preview.GapVertical() / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            // A FitToPage category axis reverses both series order and point index, so the first
            // category is drawn from the opposite end.
            ArrayList sortedSeries = segments.GetSortedCopy();
            if (categoryAxis.FitToPage())
            {
                sortedSeries.Reverse();
            }

            for (int position = 0; position < sortedSeries.Count; position++)
            {
                ChartSeries2 current = (ChartSeries2)sortedSeries[position];
                int seriesIndex = current.SeriesIndex();
                float offset = position * barHeight;
                // Example: categoryHeight 50, category 2, gap 10, position 1, barHeight 15 gives
                // 100 + 5 + 15 = 120, which is then measured down from the header band top.
                float top = categoryHeight * category + gap / 2f + offset;
                top = preview.HeaderBandHost().Top() - top;
                SampleCollection2 samples = current.Points();
                int pointIndex = category;
                if (categoryAxis.FitToPage())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                LayoutNode node = samples.GetSample(pointIndex);
                // Missing points and expanded nodes get no layout and no label.
                if (node == null || node.GetIsExpanded())
                {
                    continue;
                }

                double scaled = valueAxis.ToLog(node.GetWidthValue());
                // The length is the value after the value axis's ToLog conversion, less origin, as
                // a share of the axis range times the band width. A FitToPage value axis negates
                // it to draw leftward.
                float length = (float)(scaled - origin) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Width();
                if (valueAxis.FitToPage())
                {
                    length = -length;
                }

                LayoutSeries(canvas, node, preview, top, barHeight, depth, baseline, length, double.NaN);
                PointF labelPoint = ComputeLabelPoint(preview, top, barHeight, depth, baseline, length);
                labels.Add(new object[3] { seriesIndex, pointIndex, labelPoint });
            }
        }

        // Labels are resized once, after every category and series has been placed.
        ResizeLabels(canvas, preview, labels);
    }
}
