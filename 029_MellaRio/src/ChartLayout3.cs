/*
 * Computes screen points for one stacked series and the matching series just before it, one row of
 * points per series, and passes the rows to DrawConnectors together with the list that is
 * returned. The public overload picks the category and value axes from the series' layout mode. It
 * hands date category axes to the private overload and otherwise spaces points evenly by index.
 * Both overloads place each point at the running total of its own value plus the values of all
 * earlier matching series at that index. They scale that total by the value axis span and record
 * error bar heights for the requested series only.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    /// <summary>
    /// Returns an empty list when pointCount is below two, since there is nothing to connect;
    /// otherwise the list is whatever DrawConnectors leaves in it.
    /// </summary>
    internal static ArrayList ComputeStackedPoints(Canvas canvas, ChartView view, ChartSeriesGroup series, Rectangle bounds, float baseline, int pointCount)
    {
        ArrayList arrayList = new ArrayList();
        if (pointCount < 2)
        {
            return arrayList;
        }

        AxisKind kind = series.GetLayoutMode();
        PatternKind2 tag = PatternKind2.First;
        ChartLayout categoryAxis;
        ChartLayout valueAxis;
        if (kind != AxisKind.Primary)
        {
            categoryAxis = view.GetYAxis();
            valueAxis = view.GetLegend();
        }
        else
        {
            categoryAxis = view.GetXAxis();
            valueAxis = view.GetTitleBox();
        }

        // Date category axes are spaced by time units rather than by index, and the private
        // overload takes its category count from the axis data instead of pointCount.
        if (categoryAxis.PrimaryScale() == Orientation2.Date)
        {
            return ComputeStackedPoints(canvas, view, series, bounds, baseline, kind);
        }

        // origin is the pixel row of value zero. With LeftMargin 100, BottomMargin -50 and height
        // 300, zero lies 100/150*300 = 200 pixels from the top, or from the bottom when FitToPage
        // is set.
        float origin;
        if (valueAxis.FitToPage())
        {
            origin = bounds.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        }
        else
        {
            origin = bounds.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        }

        ElementList elements = view.GetDataSeries();
        int count = elements.Count;
        valueAxis.BottomMargin();
        valueAxis.LeftMargin();
        bool isHidden = series.IsHidden();
        ElementStyle style = series.GetLineStyle();
        int slotCount = 0;
        int categoryCount = pointCount;

        // When the category axis has isPrinting set, its LeftMargin, truncated to int, replaces
        // pointCount as the number of categories used for spacing; the loop below still visits
        // pointCount points.
        if (categoryAxis.isPrinting)
        {
            categoryCount = (int)categoryAxis.LeftMargin();
        }

        // Between-category placement gives one slot per category with points at slot centres, so 5
        // categories give 5 slots. Otherwise points sit on slot edges, giving 4 slots. A single
        // category is forced to 1 slot so the width division never divides by zero.
        if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        ArrayList stackedRows = new ArrayList();
        // matches is the ordered list of series with the same kind and tag; the series before a
        // group's position in it are the ones stacked beneath that group.
        IList matches = elements.CollectMatches(kind, new PatternKind2[] { tag });
        ArrayList groups = new ArrayList();
        // groups holds at most two entries: the preceding matching series, if there is one, then
        // the series itself. The lower row supplies the fallback surface for gaps in the upper
        // one.
        int position = elements.IndexOfMatch(series, kind, new PatternKind2[] { tag });
        ChartSeriesGroup previous = null;
        if (position > 0)
        {
            previous = elements.FindMatchAt(position - 1, kind, new PatternKind2[] { tag });
        }
        if (previous != null)
        {
            groups.Add(previous);
        }
        groups.Add(series);

        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            ChartSeriesGroup group = (ChartSeriesGroup)groups[groupIndex];
            int groupPosition = elements.IndexOfMatch(group, kind, new PatternKind2[] { tag });
            int elementIndex = group.GetIndex();
            ArrayList row = new ArrayList();
            SampleCollection samples = elements.ElementAt(elementIndex).GetSamples();

            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                ShapeElement point = samples.GetPoint(pointIndex);
                // With slotWidth 100 and pointIndex 2, x is 201, or 251 after the half-slot shift
                // for between-category placement; it is an offset until bounds.X is applied.
                double x = (float)slotWidth * pointIndex + 1f;

                if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
                {
                    x += (float)(slotWidth / 2d);
                }

                // FitToPage mirrors the category direction, measuring the offset from the right
                // edge instead of the left.
                if (!categoryAxis.FitToPage())
                {
                    x = bounds.X + x;
                }
                else
                {
                    x = bounds.X + bounds.Width - x;
                }

                // A missing or pinned point takes the point at the same index in the nearest lower
                // row whose entry there is not null, or the baseline if none is found. The point
                // keeps its stacked look, and no error bar is recorded for it.
                if (point == null || point.GetIsPinned())
                {
                    PointF stackPoint = new PointF((float)x, baseline);
                    int below = groupIndex;
                    while (below > 0)
                    {
                        if (((ArrayList)stackedRows[below - 1])[pointIndex] == null)
                        {
                            below--;
                        }
                        else
                        {
                            stackPoint = (PointF)((ArrayList)stackedRows[below - 1])[pointIndex];
                            break;
                        }
                    }
                    // The first group has no row below it, so its gaps always drop to the
                    // baseline.
                    if (groupIndex == 0)
                    {
                        stackPoint = new PointF((float)x, baseline);
                    }
                    InsertSortedByX(stackPoint, row);
                    continue;
                }

                double value = point.GetWidthValue();
                double total = value;
                // Adds the values of every matching series below this group at the same index; for
                // example, own value 3 over lower values 2 and 4 gives total 9. Lower series with
                // no point at this index add nothing.
                for (int i = 0; i < groupPosition; i++)
                {
                    ShapeElement lower = ((ChartSeriesGroup)matches[i]).GetSamples().GetPoint(pointIndex);
                    if (lower != null)
                    {
                        total += lower.GetWidthValue();
                    }
                }

                // The pixel distance from origin uses the absolute total; the sign is applied
                // below. With total 9, a span of 150 and height 300, the offset is 18.
                float offset = (float)Math.Abs(total) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                float y;
                // Without FitToPage, positive totals move up from origin and negative ones down;
                // FitToPage reverses this. A total of zero gives offset 0, so its branch does not
                // matter.
                if (valueAxis.FitToPage())
                {
                    y = total <= 0d ? origin - offset : origin + offset;
                }
                else
                {
                    y = total <= 0d ? origin + offset : origin - offset;
                }

                PointF valuePoint = new PointF((float)x, y);
                InsertSortedByX(valuePoint, row);

                // Only the requested series records error bars; the preceding series contributes
                // only its row of points.
                if (group.Equals(series))
                {
                    ChartSeries3 errorBars = series.GetFillSeries();
                    if (errorBars != null)
                    {
                        double plus = 0d;
                        double minus = 0d;
                        // Custom reads per-index plus and minus amounts and uses 0 past the end of
                        // either list. Fixed uses Weight for both directions. Percentage takes
                        // Weight percent of the point's own value, not the stacked total, so
                        // Weight 10 on value -30 gives 3. Any other kind leaves both at 0.
                        switch (errorBars.Bounds())
                        {
                            case StepKind2.Custom:
                                plus = errorBars.Items().Count > pointIndex ? errorBars.ToDouble(errorBars.Items()[pointIndex]) : 0d;
                                minus = errorBars.Values().Count > pointIndex ? errorBars.ToDouble(errorBars.Values()[pointIndex]) : 0d;
                                break;
                            case StepKind2.Fixed:
                                plus = errorBars.Weight();
                                minus = plus;
                                break;
                            case StepKind2.Percentage:
                                plus = errorBars.Weight() * Math.Abs(value) / 100d;
                                minus = plus;
                                break;
                        }
                        // Error amounts are converted to pixels with the same span-to-height scale
                        // used for the point offset.
                        float plusHeight = (float)plus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                        float minusHeight = (float)minus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                        errorBars.AddPoint(valuePoint, plusHeight, minusHeight);
                    }
                }
            }

            // Rows are added in groups order, so stackedRows[i] belongs to groups[i], and the gap
            // fallback for a later group can read the rows already built.
            stackedRows.Add(row);
        }

        DrawConnectors(canvas, groups, stackedRows, baseline, isHidden, style, arrayList, categoryAxis, bounds);
        return arrayList;
    }

    /// <summary>
    /// Date-axis variant. It returns an empty list when no series of this kind and tag exists. The
    /// hidden flag and line style come from that first series rather than from the series passed
    /// in.
    /// </summary>
    private static ArrayList ComputeStackedPoints(Canvas canvas, ChartView view, ChartSeriesGroup series, Rectangle bounds, float baseline, AxisKind axisKind)
    {
        ArrayList arrayList = new ArrayList();
        PatternKind2 tag = PatternKind2.First;
        ElementList elements = view.GetDataSeries();
        int count = elements.Count;
        ChartSeriesGroup firstSeries = view.GetDataSeries().FindFirstByKindAndTag(axisKind, tag);
        if (firstSeries == null)
        {
            return arrayList;
        }

        ChartLayout categoryAxis;
        ChartLayout valueAxis;
        ArrayList categoryValues;
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = view.GetYAxis();
            valueAxis = view.GetLegend();
            // categoryValues holds one category value per point index, taken from the axis groups;
            // each entry's text must parse as an int at the loop below, or int.Parse throws.
            categoryValues = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().SecondGroups(), view.IsDirty());
        }
        else
        {
            categoryAxis = view.GetXAxis();
            valueAxis = view.GetTitleBox();
            categoryValues = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().FirstGroups(), view.IsDirty());
        }

        float origin;
        if (valueAxis.FitToPage())
        {
            origin = bounds.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        }
        else
        {
            origin = bounds.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        }

        valueAxis.BottomMargin();
        valueAxis.LeftMargin();
        bool isHidden = firstSeries.IsHidden();
        ElementStyle style = firstSeries.GetLineStyle();
        int categoryCount = categoryValues.Count;
        ValueRange unit = categoryAxis.PrimaryUnit();
        // minimum and maximum are the category axis BottomMargin and LeftMargin truncated to int,
        // measured in the units counted by GetUnitDifference.
        int minimum = (int)categoryAxis.BottomMargin();
        int maximum = (int)categoryAxis.LeftMargin();
        int slotCount = 0;

        // Slots are counted in axis units between minimum and maximum. A difference of 6 gives 7
        // slots for between-category placement and 6 otherwise, with 0 raised to 1 to keep the
        // division valid.
        if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
        {
            slotCount = CellRenderer3.GetUnitDifference(unit, maximum, minimum, view.IsDirty()) + 1;
        }
        else
        {
            slotCount = CellRenderer3.GetUnitDifference(unit, maximum, minimum, view.IsDirty());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        ArrayList stackedRows = new ArrayList();
        IList matches = elements.CollectMatches(axisKind, new PatternKind2[] { tag });
        ArrayList groups = new ArrayList();
        int position = elements.IndexOfMatch(series, axisKind, new PatternKind2[] { tag });
        ChartSeriesGroup previous = null;
        if (position > 0)
        {
            previous = elements.FindMatchAt(position - 1, axisKind, new PatternKind2[] { tag });
        }
        if (previous != null)
        {
            groups.Add(previous);
        }
        groups.Add(series);

        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            ChartSeriesGroup group = (ChartSeriesGroup)groups[groupIndex];
            int groupPosition = elements.IndexOfMatch(group, axisKind, new PatternKind2[] { tag });
            int elementIndex = group.GetIndex();
            ArrayList row = new ArrayList();

            // Iterates over every category value rather than over a point count, and each value's
            // sample is looked up by the same index.
            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                ShapeElement point = elements.ElementAt(elementIndex).GetSamples().GetPoint(pointIndex);
                int categoryValue = int.Parse(categoryValues[pointIndex].ToString());
                // Each category value is truncated to the axis unit, and its x offset is the
                // number of whole units from minimum times slotWidth. Unlike the index overload,
                // no extra pixel is added.
                categoryValue = CellRenderer3.TruncateToUnit(unit, categoryValue, view.IsDirty());
                int unitOffset = CellRenderer3.GetUnitDifference(unit, categoryValue, minimum, view.IsDirty());
                float offsetX = (float)(slotWidth * unitOffset);
                CellRenderer3.GetUnitDifference(unit, CellRenderer3.AddUnits(categoryAxis.PrimaryUnit(), categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), categoryValue, view.IsDirty()), categoryValue, view.IsDirty());

                if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
                {
                    offsetX += (float)(slotWidth / 2d);
                }

                float x;
                if (!categoryAxis.FitToPage())
                {
                    x = bounds.X + offsetX;
                }
                else
                {
                    x = bounds.X + bounds.Width - offsetX;
                }

                // Gaps fall back to the nearest lower row or the baseline, exactly as in the
                // index-based overload.
                if (point == null || point.GetIsPinned())
                {
                    PointF stackPoint = new PointF(x, baseline);
                    int below = groupIndex;
                    while (below > 0)
                    {
                        if (((ArrayList)stackedRows[below - 1])[pointIndex] == null)
                        {
                            below--;
                        }
                        else
                        {
                            stackPoint = (PointF)((ArrayList)stackedRows[below - 1])[pointIndex];
                            break;
                        }
                    }
                    if (groupIndex == 0)
                    {
                        stackPoint = new PointF(x, baseline);
                    }
                    InsertSortedByX(stackPoint, row);
                    continue;
                }

                double value = point.GetWidthValue();
                double total = value;
                // Same stacking sum as above: own value plus every earlier matching series at this
                // index.
                for (int i = 0; i < groupPosition; i++)
                {
                    ShapeElement lower = ((ChartSeriesGroup)matches[i]).GetSamples().GetPoint(pointIndex);
                    if (lower != null)
                    {
                        total += lower.GetWidthValue();
                    }
                }

                float offset = (float)Math.Abs(total) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                float y;
                if (valueAxis.FitToPage())
                {
                    y = total <= 0d ? origin - offset : origin + offset;
                }
                else
                {
                    y = total <= 0d ? origin + offset : origin - offset;
                }

                PointF valuePoint = new PointF(x, y);
                InsertSortedByX(valuePoint, row);

                // Error bars are again recorded only for the requested series and only at points
                // that have a value.
                if (group.Equals(series))
                {
                    ChartSeries3 errorBars = series.GetFillSeries();
                    if (errorBars != null)
                    {
                        double plus = 0d;
                        double minus = 0d;
                        switch (errorBars.Bounds())
                        {
                            case StepKind2.Custom:
                                plus = errorBars.Items().Count > pointIndex ? errorBars.ToDouble(errorBars.Items()[pointIndex]) : 0d;
                                minus = errorBars.Values().Count > pointIndex ? errorBars.ToDouble(errorBars.Values()[pointIndex]) : 0d;
                                break;
                            case StepKind2.Fixed:
                                plus = errorBars.Weight();
                                minus = plus;
                                break;
                            case StepKind2.Percentage:
                                plus = errorBars.Weight() * Math.Abs(value) / 100d;
                                minus = plus;
                                break;
                        }
                        float plusHeight = (float)plus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                        float minusHeight = (float)minus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                        errorBars.AddPoint(valuePoint, plusHeight, minusHeight);
                    }
                }
            }

            stackedRows.Add(row);
        }

        // Both rows and the shared drawing settings go to DrawConnectors, which receives the list
        // this method returns.
        DrawConnectors(canvas, groups, stackedRows, baseline, isHidden, style, arrayList, categoryAxis, bounds);
        return arrayList;
    }
}
