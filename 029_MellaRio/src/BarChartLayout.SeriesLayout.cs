internal partial struct BarChartLayout
{
    /// <summary>
    /// Inserts point into points between indexes low and high so that X values stay ascending. Null
    /// entries are empty slots that are skipped rather than compared. It narrows the range around
    /// the middle and recurses, and a point whose X equals an existing one goes after it. Example:
    /// [1, 3, 5, 7] with X 4 checks middle index 1 (X 3), recurses on slot 2 (X 5) alone and
    /// inserts at index 2.
    /// </summary>
    private static void InsertPointByX(System.Drawing.PointF point, int low, int high, System.Collections.ArrayList points)
    {
        System.Drawing.PointF first, last, upperPoint, lowerPoint;
        int middle, upper, lower;
        int range = high - low;
        // Single slot: a null slot puts the point just after high, appended when high is the last
        // index; otherwise it goes after or before the one real point.
        if (range == 0)
        {
            if (points[low] == null)
            {
                if (high == points.Count - 1)
                {
                    points.Add(point);
                    return;
                }

                points.Insert(high + 1, point);
                return;
            }

            if (point.X >= ((System.Drawing.PointF)points[low]).X)
            {
                points.Insert(low + 1, point);
                return;
            }

            points.Insert(low, point);
            return;
        }

        // Two slots: a null end is dropped by recursing on the other slot; otherwise the point
        // goes after high, between the two, or before low.
        if (range == 1)
        {
            if (points[low] == null)
            {
                InsertPointByX(point, low + 1, high, points);
                return;
            }

            if (points[high] == null)
            {
                InsertPointByX(point, low, high - 1, points);
                return;
            }

            if (point.X >= ((System.Drawing.PointF)points[high]).X)
            {
                if (high == points.Count - 1)
                {
                    points.Add(point);
                    return;
                }

                points.Insert(high + 1, point);
                return;
            }

            if (point.X >= ((System.Drawing.PointF)points[low]).X)
            {
                points.Insert(high, point);
                return;
            }

            points.Insert(low, point);
            return;
        }

        // Null slots at both ends are trimmed so first and last below are real points; if trimming
        // meets in one slot, the single-slot case decides.
        while (points[low] == null)
        {
            low++;
            if (low == high)
            {
                InsertPointByX(point, low, high, points);
                return;
            }
        }

        while (points[high] == null)
        {
            high--;
            if (low == high)
            {
                InsertPointByX(point, low, high, points);
                return;
            }
        }

        first = (System.Drawing.PointF)points[low];
        last = (System.Drawing.PointF)points[high];
        // Points outside the first-to-last span are placed at once; a tie with last goes after it.
        if (point.X >= last.X)
        {
            if (high == points.Count - 1)
            {
                points.Add(point);
                return;
            }

            points.Insert(high + 1, point);
            return;
        }

        if (point.X < first.X)
        {
            points.Insert(low, point);
            return;
        }

        // Scans up from middle to the nearest real point; it stops at high at the latest, since
        // points[high] is non-null after trimming.
        middle = (high + low) / 2;
        upper = middle;
        while (points[upper] == null)
        {
            upper++;
        }

        // When X is at or past that point, the search continues to its right. High is excluded
        // because X is already known to be below last.X, so if upper and high are adjacent the
        // point belongs just before high.
        if (upper < high)
        {
            upperPoint = (System.Drawing.PointF)points[upper];
            if (point.X >= upperPoint.X)
            {
                if (high - upper == 1)
                {
                    points.Insert(high, point);
                    return;
                }

                InsertPointByX(point, upper + 1, high - 1, points);
                return;
            }
        }

        // Otherwise scans down to the nearest real point at or below middle, stopping at low at
        // the latest. All slots strictly between lower and upper are null, so a point at or past
        // lower goes right after it, before upper.
        lower = middle;
        while (points[lower] == null)
        {
            lower--;
        }

        if (lower > low)
        {
            lowerPoint = (System.Drawing.PointF)points[lower];
            if (point.X >= lowerPoint.X)
            {
                points.Insert(lower + 1, point);
                return;
            }

            // Below lower: when middle is one past low, lower is low + 1 and first.X <= X, so the
            // point sits just before lower; otherwise the search continues strictly between low
            // and lower.
            if (middle - low == 1)
            {
                points.Insert(lower, point);
            }
            else
            {
                InsertPointByX(point, low + 1, lower - 1, points);
            }

            return;
        }

        // All slots between low and upper are null, so the point goes just before upper, after
        // first and before the point at upper.
        if (lower == low)
        {
            points.Insert(upper, point);
        }
    }

    /// <summary>
    /// Lays out one series's bars for a stacked chart and returns one object[5] per kept bar:
    /// series index, category index, unclipped bounds, category axis and whether the bar lies above
    /// the baseline. Standard category orientation is handed to BuildBarLayout instead. Along the
    /// way it records error-bar anchors on the FillFormat() object and passes leader-line
    /// rectangles to DrawConnector per category.
    /// </summary>
    internal static System.Collections.ArrayList BuildSeriesLayout(Canvas canvas, ChartSeries2 series, System.Drawing.Rectangle bounds, int categoryCount)
    {
        PagePreview workbook = series.Workbook();
        PatternKind2 marker = PatternKind2.Child;
        SegmentCollection segments = workbook.PageListHost();
        // The axis kind picks the axis pair and the group of series, counted with the Child
        // marker, that the bars are sized against.
        AxisKind axisKind = series.Visibility();
        LogarithmicAxis categoryAxis;
        LogarithmicAxis valueAxis;
        int seriesCount;
        if (axisKind == AxisKind.Vertical)
        {
            categoryAxis = workbook.HorizontalBar();
            valueAxis = workbook.RulerTopHost();
            seriesCount = segments.CountByKeyAndMarker(AxisKind.Vertical, marker);
        }
        else
        {
            categoryAxis = workbook.VerticalBar();
            valueAxis = workbook.RulerLeftHost();
            seriesCount = segments.CountByKeyAndMarker(AxisKind.Horizontal, marker);
        }

        if (categoryAxis.Orientation() == Orientation2.Standard)
        {
            return BuildBarLayout(canvas, series, bounds);
        }

        // The baseline bars grow from sits at LeftMargin() / (LeftMargin() - BottomMargin()) of
        // the height, measured up from the bottom when the value axis FitToPage() is set and down
        // from the top otherwise. Example: 100 and -50 with height 300 put it 200 px from that
        // edge.
        float baseline;
        if (valueAxis.FitToPage())
        {
            baseline = bounds.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        }
        else
        {
            baseline = bounds.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        }

        // Overlap and gap width arrive as percentages, so 50 becomes 0.5.
        float overlap = series.Overlap() / 100f;
        float gapWidth = series.GapWidth() / 100f;
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        int slotCount;
        int categories = categoryCount;
        if (categoryAxis.isSelectable)
        {
            categories = (int)categoryAxis.LeftMargin();
        }

        // Bars between categories get one slot per category; otherwise, when not printing, there
        // is one slot fewer, kept at least 1 so the width division below never divides by zero.
        if (categoryAxis.IsBetweenCategories())
        {
            slotCount = categories;
        }
        else if (!workbook.IsPrinting())
        {
            slotCount = categories - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        else
        {
            slotCount = categories;
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        float offset = 0f;
        System.Collections.IList groupSeries = segments.FilterByKeyAndMarkers(axisKind, new PatternKind2[] { marker });
        // A series not found in its filtered group yields an empty list; its position sets both
        // its sideways offset and which earlier series stack beneath it.
        int seriesPosition = segments.IndexOfFiltered(series, axisKind, new PatternKind2[] { marker });
        if (seriesPosition == -1)
        {
            return result;
        }

        int seriesIndex = series.SeriesIndex();
        SampleCollection2 samples = series.Points();
        // connectors is passed by ref to DrawConnector for every category, so its state carries
        // from one category to the next.
        System.Collections.ArrayList connectors = new System.Collections.ArrayList();
        for (int index = 0; index < samples.Count; index++)
        {
            LayoutNode sample = samples.GetSample(index);
            // Each slot holds seriesCount bars, less the shared overlap between neighbours, plus
            // one gap. Example: slot 120, 3 series, overlap 0, gap 1.5 give bars of 120 / 4.5 ≈
            // 26.7 and a 40 px gap split on both sides; with overlap 1 the offset is 0, so all
            // bars share one x.
            float barWidth = (float)slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gapSpace = barWidth * gapWidth;
            offset = seriesPosition * (barWidth - overlapWidth);
            float left = (float)slotWidth * index + gapSpace / 2f + offset;
            // The same non-printing case that dropped a slot shifts bars back by half a slot.
            if (!categoryAxis.IsBetweenCategories() && !workbook.IsPrinting())
            {
                left -= (float)(slotWidth / 2d);
            }

            // A FitToPage() category axis mirrors the bar inside the bounds, measuring from the
            // right edge.
            if (categoryAxis.FitToPage())
            {
                left = bounds.X + bounds.Width - left - barWidth;
            }
            else
            {
                left = bounds.X + left;
            }

            System.Collections.ArrayList labelEntries = new System.Collections.ArrayList();
            if (sample != null)
            {
                // The stack end sums this value with earlier series' values at this category:
                // positive ones when this value is zero or above, non-positive ones otherwise.
                // Example: earlier 10, -5 and 20 with this 15 give 45.
                double value = sample.GetWidthValue();
                double stackTotal = value;
                if (value >= 0d)
                {
                    for (int other = 0; other < seriesPosition; other++)
                    {
                        LayoutNode otherSample = ((ChartSeries2)groupSeries[other]).Points().GetSample(index);
                        if (otherSample == null)
                        {
                            continue;
                        }

                        double otherValue = otherSample.GetWidthValue();
                        if (otherValue > 0d)
                        {
                            stackTotal += otherValue;
                        }
                    }
                }
                else
                {
                    for (int other = 0; other < seriesPosition; other++)
                    {
                        LayoutNode otherSample = ((ChartSeries2)groupSeries[other]).Points().GetSample(index);
                        if (otherSample == null)
                        {
                            continue;
                        }

                        double otherValue = otherSample.GetWidthValue();
                        if (otherValue <= 0d)
                        {
                            stackTotal += otherValue;
                        }
                    }
                }

                // Both lengths use the same pixels-per-unit scale as the baseline. A zero-length
                // bar is marked empty, so its content is not fitted, but it can still get an
                // entry.
                float barHeight = (float)System.Math.Abs(value) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                float barTop = (float)System.Math.Abs(stackTotal) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                bool isEmpty = false;
                if (barHeight == 0f)
                {
                    isEmpty = true;
                }

                ChartSeries4 errorBars = series.FillFormat();
                // Error bars are anchored at the bar's center x and at the far end of the stack,
                // on the side of the baseline the bar grows toward.
                if (errorBars != null && errorBars.Kind() != ChartKind.Value)
                {
                    System.Drawing.PointF anchor = new System.Drawing.PointF(left + barWidth / 2f, baseline);
                    double plusValue = 0d;
                    double minusValue = 0d;
                    // Custom reads per-category plus and minus amounts, using 0 past the end of
                    // either list. InHorizontalCenter uses Weight() both ways, and
                    // InVerticalCenter takes Weight() as a percentage of the absolute value. Any
                    // other kind leaves both at 0.
                    switch (errorBars.Bounds())
                    {
                        case StepKind2.Custom:
                        {
                            if (errorBars.Items().Count > index)
                            {
                                plusValue = errorBars.ConvertToDouble(errorBars.Items()[index]);
                            }
                            else
                            {
                                plusValue = 0d;
                            }

                            if (errorBars.Values().Count > index)
                            {
                                minusValue = errorBars.ConvertToDouble(errorBars.Values()[index]);
                            }
                            else
                            {
                                minusValue = 0d;
                            }

                            break;
                        }

                        case StepKind2.InHorizontalCenter:
                            plusValue = errorBars.Weight();
                            minusValue = plusValue;
                            break;
                        case StepKind2.InVerticalCenter:
                            plusValue = errorBars.Weight() * System.Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }

                    float plusHeight = (float)plusValue / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                    float minusHeight = (float)minusValue / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                    if (valueAxis.FitToPage())
                    {
                        // A zero value moves the anchor in the positive direction, like its bar.
                        if (value < 0d)
                        {
                            anchor.Y -= barTop;
                        }
                        else
                        {
                            anchor.Y += barTop;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.Y += barTop;
                        }
                        else
                        {
                            anchor.Y -= barTop;
                        }
                    }

                    errorBars.AddPoint(anchor, plusHeight, minusHeight);
                }

                // Turns the stack end into the top y of this bar's own segment. Example without
                // FitToPage: baseline 200, stack end 45 px and bar 15 px give top 155, so the bar
                // spans 155 to 170, above the 170 to 200 taken by earlier series.
                if (valueAxis.FitToPage())
                {
                    if (value < 0d)
                    {
                        barTop = baseline - barTop;
                    }
                    else
                    {
                        barTop = baseline + barTop - barHeight;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        barTop = baseline + barTop - barHeight;
                    }
                    else
                    {
                        barTop = baseline - barTop;
                    }
                }

                // With a visible line the height loses a pixel here and regains one in the
                // rectangle below, so bars without one are a pixel taller.
                if (sample.GetMainController().HasVisibleLine())
                {
                    barHeight--;
                }

                System.Drawing.RectangleF barBounds = new System.Drawing.RectangleF(left, barTop, barWidth, barHeight + 1f);
                // Copy taken before clipping: the entry stores this full rectangle, while
                // FitCellContent and leader lines use the clipped one.
                System.Drawing.RectangleF originalBounds = new System.Drawing.RectangleF(barBounds.X, barBounds.Y, barBounds.Width, barBounds.Height);
                if (barBounds.Y < bounds.Y)
                {
                    barBounds.Height -= bounds.Y - barBounds.Y;
                    barBounds.Y = bounds.Y;
                }

                // Up to one pixel past the bottom is allowed before the height is trimmed back to
                // bounds.Bottom.
                if (barBounds.Bottom > bounds.Bottom + 1)
                {
                    barBounds.Height -= barBounds.Bottom - bounds.Bottom;
                }

                // Bars wholly outside the bounds horizontally get no entry; bars partly outside
                // are trimmed on the side that sticks out.
                if (barBounds.Right >= bounds.X && barBounds.Left <= bounds.Right)
                {
                    if (barBounds.X < bounds.X)
                    {
                        barBounds.Width -= bounds.X - barBounds.X;
                        barBounds.X = bounds.X;
                    }
                    else if (barBounds.Right > bounds.Right)
                    {
                        barBounds.Width -= barBounds.Right - bounds.Right;
                    }

                    // A bar trimmed below about a third of its width is dropped. Example: barWidth
                    // 31 needs a clipped width of at least 9.
                    if (barBounds.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            FitCellContent(canvas, sample, barBounds, baseline, valueAxis, bounds);
                        }

                        object[] entry = new object[5];
                        bool isAbove;
                        // A bar counts as above when its middle is above the baseline; a zero
                        // value that is not takes the value axis direction instead.
                        if (barBounds.Y + barBounds.Height / 2f < baseline)
                        {
                            isAbove = true;
                        }
                        else if (value == 0d)
                        {
                            isAbove = !valueAxis.FitToPage();
                        }
                        else
                        {
                            isAbove = false;
                        }

                        entry[0] = seriesIndex;
                        entry[1] = index;
                        entry[2] = originalBounds;
                        entry[3] = categoryAxis;
                        entry[4] = isAbove;
                        // Expanded samples still feed leader lines but are left out of the result.
                        if (!sample.GetIsExpanded())
                        {
                            result.Add(entry);
                        }

                        if (series.ShowLeaderLines())
                        {
                            labelEntries.Add(barBounds);
                            labelEntries.Add(isAbove);
                        }
                    }
                }
            }

            // Runs for every category, including missing samples, which pass an empty list;
            // labelEntries holds clipped bounds and isAbove in pairs.
            DrawConnector(canvas, series, ref connectors, labelEntries);
        }

        return result;
    }
}
