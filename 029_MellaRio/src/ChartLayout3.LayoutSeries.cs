/*
 * Computes screen positions for one series of a percent-stacked chart and for the stacked series
 * just before it, then passes both point rows to DrawConnectors, which fills the returned list.
 * Date category axes are handed to LayoutChart instead. Each point's x comes from an even split of
 * the bounds width into category slots. Its y is the running stacked sum at that category as a
 * share of the absolute total of all stacked series there, scaled by the value axis span.
 * Error-bar extents for the requested series are converted the same way and pushed to its fill
 * series.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    internal static ArrayList LayoutSeries(Canvas canvas, ChartView view, ChartSeriesGroup group, Rectangle bounds, float baseline, int pointCount)
    {
        ArrayList result = new ArrayList();
        // With fewer than two points, an empty list is returned before any axis is read.
        if (pointCount < 2)
        {
            return result;
        }

        AxisKind kind = group.GetLayoutMode();
        PatternKind2 pattern = PatternKind2.PercentStacked;
        ChartLayout categoryAxis;
        ChartLayout valueAxis;
        if (kind == AxisKind.Horizontal)
        {
            categoryAxis = view.GetXAxis();
            valueAxis = view.GetTitleBox();
        }
        else
        {
            categoryAxis = view.GetYAxis();
            valueAxis = view.GetLegend();
        }

        if (categoryAxis.PrimaryScale() == Orientation2.Date)
        {
            return LayoutChart(canvas, view, group, bounds, baseline, kind);
        }

        // origin is the pixel y of zero: LeftMargin's share of the span (LeftMargin minus
        // BottomMargin) applied to the height. It is measured up from the bottom when the value
        // axis FitToPage is set, and down from the top otherwise.
        float origin = 0f;
        if (valueAxis.FitToPage())
        {
            origin = bounds.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        }
        else
        {
            origin = bounds.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        }

        ElementList series = view.GetDataSeries();
        bool hidden = group.IsHidden();
        ElementStyle style = group.GetLineStyle();
        int divisions = 0;
        int slotCount = pointCount;
        // When isPrinting is set, the slot count comes from the category axis LeftMargin instead
        // of pointCount.
        if (categoryAxis.isPrinting)
        {
            slotCount = (int)categoryAxis.LeftMargin();
        }

        // Between-category placement, or printing, gives each point its own slot. Otherwise points
        // sit on slot edges, so n points need n - 1 divisions, kept at least 1 to avoid dividing
        // by zero.
        if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
        {
            divisions = slotCount;
        }
        else
        {
            divisions = slotCount - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        // Example: width 300 with 4 points on edges gives 3 divisions and step 100; between
        // categories it gives 4 divisions and step 75.
        double step = (double)bounds.Width / (double)divisions;
        ArrayList rows = new ArrayList();
        IList stackedGroups = series.CollectMatches(kind, new PatternKind2[] { pattern });
        ArrayList groups = new ArrayList();
        // Only the target group and, if one exists, its predecessor in percent-stacked order are
        // laid out. The predecessor becomes row 0.
        int position = series.IndexOfMatch(group, kind, new PatternKind2[] { pattern });
        ChartSeriesGroup previous = null;
        if (position > 0)
        {
            previous = series.FindMatchAt(position - 1, kind, new PatternKind2[] { pattern });
        }
        if (previous != null)
        {
            groups.Add(previous);
        }
        groups.Add(group);

        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            ChartSeriesGroup current = (ChartSeriesGroup)groups[groupIndex];
            int currentPosition = series.IndexOfMatch(current, kind, new PatternKind2[] { pattern });
            int seriesIndex = current.GetIndex();
            ArrayList points = new ArrayList();
            SampleCollection samples = series.ElementAt(seriesIndex).lcu();

            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                ShapeElement sample = samples.ncx(pointIndex);
                // With step 100, point 2 gets x = 201. Between categories with step 75 it gets 151
                // + 37.5 = 188.5. X is then mirrored inside the bounds when the category axis
                // FitToPage is set.
                double x = (float)step * pointIndex + 1f;
                if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
                {
                    x += (float)(step / 2d);
                }

                if (!categoryAxis.FitToPage())
                {
                    x = bounds.X + x;
                }
                else
                {
                    x = bounds.X + bounds.Width - x;
                }

                // A missing or pinned sample borrows the point at the same category from the
                // nearest earlier row that has one. Row 0 always falls back to the baseline.
                if (sample == null || sample.GetIsPinned())
                {
                    PointF point = new PointF((float)x, baseline);
                    int key = groupIndex;
                    // The index is mirrored when the category axis is flipped, because x then
                    // decreases as pointIndex rises.
                    int lowerIndex = categoryAxis.FitToPage() ? pointCount - 1 - pointIndex : pointIndex;
                    while (key > 0)
                    {
                        if (((ArrayList)rows[key - 1])[lowerIndex] != null)
                        {
                            point = (PointF)((ArrayList)rows[key - 1])[lowerIndex];
                            break;
                        }
                        key--;
                    }

                    if (groupIndex == 0)
                    {
                        point = new PointF((float)x, baseline);
                    }

                    InsertSortedByX(point, points);
                    continue;
                }

                double value = sample.GetWidthValue();
                double sum = value;
                double total = 0d;
                // sum is signed: this series' value plus every stacked series ahead of it at this
                // category.
                for (int below = 0; below < currentPosition; below++)
                {
                    ShapeElement lower = ((ChartSeriesGroup)stackedGroups[below]).lcu().ncx(pointIndex);
                    if (lower != null)
                    {
                        sum += lower.GetWidthValue();
                    }
                }

                // total adds absolute values across all stacked series, so negatives still count
                // toward the 100 percent.
                for (int other = 0; other < stackedGroups.Count; other++)
                {
                    ShapeElement element = ((ChartSeriesGroup)stackedGroups[other]).lcu().ncx(pointIndex);
                    if (element != null)
                    {
                        total += Math.Abs(element.GetWidthValue());
                    }
                }

                float offset = 0f;
                if (total != 0d)
                {
                    // Example: values 2, 3, 5 with the current series second gives sum 5 and total
                    // 10, so 50 percent. With span 100 and height 200, that is 100 px from origin.
                    // A zero total leaves the point at origin.
                    offset = (float)Math.Abs(sum) * 100f / (float)total / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                }

                // Positive sums move away from origin in the axis direction: downward in pixels
                // when FitToPage is set, upward otherwise. Non-positive sums go the other way.
                if (valueAxis.FitToPage())
                {
                    if (!(sum <= 0d))
                    {
                        offset = origin + offset;
                    }
                    else
                    {
                        offset = origin - offset;
                    }
                }
                else
                {
                    if (!(sum <= 0d))
                    {
                        offset = origin - offset;
                    }
                    else
                    {
                        offset = origin + offset;
                    }
                }

                PointF location = new PointF((float)x, (float)offset);
                InsertSortedByX(location, points);

                // Error bars are produced only for the requested group, not for its predecessor.
                if (current.Equals(group))
                {
                    ChartSeries3 errorBar = group.GetFillSeries();
                    double upper = 0d;
                    double lower = 0d;
                    float upperHeight = 0f;
                    float lowerHeight = 0f;
                    if (errorBar != null)
                    {
                        switch (errorBar.Bounds())
                        {
                            case StepKind2.Custom:
                                // Custom bars read per-point plus and minus values from Items and
                                // Values, using 0 past the end of either list.
                                if (errorBar.Items().Count > pointIndex)
                                {
                                    upper = errorBar.ToDouble(errorBar.Items()[pointIndex]);
                                }
                                else
                                {
                                    upper = 0d;
                                }

                                if (errorBar.Values().Count > pointIndex)
                                {
                                    lower = errorBar.ToDouble(errorBar.Values()[pointIndex]);
                                }
                                else
                                {
                                    lower = 0d;
                                }
                                break;
                            case StepKind2.Fixed:
                                upper = errorBar.Weight();
                                lower = upper;
                                break;
                            case StepKind2.Percentage:
                                // Example: weight 10 and value -4 give 0.4 on each side.
                                upper = errorBar.Weight() * Math.Abs(value) / 100d;
                                lower = upper;
                                break;
                        }

                        // Extents become percentages of total and then pixels. Example: 0.4 with
                        // total 8 is 5 percent, which is 10 px at span 100 and height 200.
                        lower = total != 0d ? lower * 100d / total : 0d;
                        upper = total != 0d ? upper * 100d / total : 0d;
                        upperHeight = (float)upper / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                        lowerHeight = (float)lower / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                        errorBar.AddPoint(location, upperHeight, lowerHeight);
                    }
                }
            }

            // rows[i] holds group i's points in the order InsertSortedByX produced. The fallback
            // above reads these points back for later groups.
            rows.Add(points);
        }

        // DrawConnectors receives both rows and adds its output to result, which is returned as
        // is.
        DrawConnectors(canvas, groups, rows, baseline, hidden, style, result, categoryAxis, bounds);
        return result;
    }
}
