/*
 * Turns the samples of one stacked chart series into screen points and hands them to
 * DrawStackedBands, which fills the returned list. The public overload spaces category points
 * evenly across the plot width. When the category axis is a date axis, it delegates to the private
 * overload, which places each point by its date offset from the axis start. Both overloads build
 * two point lists: one for the stacked series just below this one on the same axis, if any, and
 * one for this series. Every y value is the running sum of the lower stacked series plus this one.
 * Error-bar heights are registered only for the requested series.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartPointBuilder
{
    /// <summary>
    /// Returns an empty list when fewer than two points are requested, because at least two points
    /// are needed to outline a band; otherwise the list is whatever DrawStackedBands adds to it.
    /// </summary>
    internal static ArrayList BuildSeriesPoints(Canvas canvas, PagePreview preview, ChartSeries2 series, Rectangle plotArea, float baseline, int pointCount)
    {
        ArrayList result = new ArrayList();
        if (pointCount < 2)
        {
            return result;
        }

        // The series' axis kind picks both axes together: primary series use HorizontalBar and
        // RulerTopHost, others use VerticalBar and RulerLeftHost.
        AxisKind axisKind = series.Visibility();
        PatternKind2 pattern = PatternKind2.Stacked;
        LogarithmicAxis categoryAxis;
        LogarithmicAxis valueAxis;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = preview.HorizontalBar();
            valueAxis = preview.RulerTopHost();
        }
        else
        {
            categoryAxis = preview.VerticalBar();
            valueAxis = preview.RulerLeftHost();
        }

        if (categoryAxis.Orientation() == Orientation2.Date)
        {
            // The last argument is an AxisKind rather than an int, so this resolves to the private
            // date overload, not a recursive call.
            return BuildSeriesPoints(canvas, preview, series, plotArea, baseline, axisKind);
        }

        // zeroLine is the pixel row where a stacked value of zero lies. For example, LeftMargin
        // 100, BottomMargin -50 and height 300 give 100/150*300 = 200, so zeroLine is Bottom-200
        // when FitToPage, else Y+200.
        float zeroLine;
        if (valueAxis.FitToPage())
        {
            zeroLine = plotArea.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
        }
        else
        {
            zeroLine = plotArea.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
        }

        SegmentCollection segments = preview.PageListHost();
        bool isHidden = series.IsHidden();
        LineFormat lineFormat = series.LineFormat();
        // By default the category axis is divided by the point count; a selectable axis divides by
        // its LeftMargin instead, so the number of slots can differ from the number of points
        // drawn.
        int divisions = pointCount;
        if (categoryAxis.isSelectable)
        {
            divisions = (int)categoryAxis.LeftMargin();
        }

        // Centered placement (between categories, or while printing) uses one slot per division,
        // otherwise points sit on slot edges and need one fewer. Clamping to 1 avoids a divide by
        // zero when there is a single division. Width 400 with 5 divisions gives 80 px centered,
        // or 100 px on edges.
        int slotCount;
        if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
        {
            slotCount = divisions;
        }
        else
        {
            slotCount = divisions - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)plotArea.Width / (double)slotCount;
        ArrayList pointLists = new ArrayList();
        // Only series drawn with the Stacked pattern on the same axis take part in the stack;
        // their order in this filtered list is the stacking order.
        IList stackedSeries = segments.FilterByKeyAndMarkers(axisKind, new PatternKind2[] { pattern });
        // bandSeries holds at most two series, the previous stacked series first and this series
        // last, so DrawStackedBands receives the lower and upper edge of this series' band.
        ArrayList bandSeries = new ArrayList();
        int seriesIndex = segments.IndexOfFiltered(series, axisKind, new PatternKind2[] { pattern });
        ChartSeries2 previous = null;
        if (seriesIndex > 0)
        {
            previous = segments.GetFilteredAt(seriesIndex - 1, axisKind, new PatternKind2[] { pattern });
        }
        if (previous != null)
        {
            bandSeries.Add(previous);
        }
        bandSeries.Add(series);

        for (int band = 0; band < bandSeries.Count; band++)
        {
            ChartSeries2 current = (ChartSeries2)bandSeries[band];
            // stackIndex is how many stacked series lie below current; their values at the same
            // point index are added to its own.
            int stackIndex = segments.IndexOfFiltered(current, axisKind, new PatternKind2[] { pattern });
            int currentIndex = current.SeriesIndex();
            ArrayList points = new ArrayList();
            SampleCollection2 samples = segments.SegmentAt(currentIndex).Points();
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                LayoutNode sample = samples.GetSample(pointIndex);
                // The 1 px offset shifts every point slightly right of the slot start; centered
                // placement adds half a slot, e.g. point 2 with 80 px slots lands at 161+40 = 201
                // px.
                double x = (float)slotWidth * pointIndex + 1f;
                if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
                {
                    x += (float)(slotWidth / 2d);
                }
                // FitToPage on the category axis mirrors x from the right edge of the plot area
                // instead of measuring from the left.
                if (!categoryAxis.FitToPage())
                {
                    x = plotArea.X + x;
                }
                else
                {
                    x = plotArea.X + plotArea.Width - x;
                }

                // A missing sample drops to the baseline so the band outline stays continuous, and
                // no error bar is registered for it.
                if (sample == null)
                {
                    points.Add(new PointF((float)x, baseline));
                    continue;
                }

                double value = sample.GetWidthValue();
                double stacked = value;
                // Missing lower samples contribute nothing, so a gap in a lower series does not
                // raise or lower this one.
                for (int lower = 0; lower < stackIndex; lower++)
                {
                    LayoutNode lowerSample = ((ChartSeries2)stackedSeries[lower]).Points().GetSample(pointIndex);
                    if (lowerSample != null)
                    {
                        stacked += lowerSample.GetWidthValue();
                    }
                }

                // y first holds the pixel height of the stacked magnitude, scaled by the same axis
                // span as zeroLine; the sign then decides which side of zeroLine the point lies
                // on, and FitToPage flips that direction.
                float y = (float)Math.Abs(stacked) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
                if (valueAxis.FitToPage())
                {
                    if (stacked <= 0d)
                    {
                        y = zeroLine - y;
                    }
                    else
                    {
                        y = zeroLine + y;
                    }
                }
                else
                {
                    if (stacked <= 0d)
                    {
                        y = zeroLine + y;
                    }
                    else
                    {
                        y = zeroLine - y;
                    }
                }

                PointF point = new PointF((float)x, y);
                points.Add(point);
                // Error bars belong only to the requested series; the previous band's points are
                // built solely as the band's lower edge.
                if (current.Equals(series))
                {
                    ChartSeries4 errorBars = series.FillFormat();
                    if (errorBars != null)
                    {
                        double plus = 0d;
                        double minus = 0d;
                        // Custom bounds read per-point plus and minus amounts from two separate
                        // lists, using 0 when a list is shorter than the point index. Fixed uses
                        // Weight for both. Percentage takes Weight percent of this series' own
                        // unstacked value, e.g. Weight 10 and value -40 give 4 each way.
                        switch (errorBars.Bounds())
                        {
                            case StepKind2.Custom:
                                if (errorBars.Items().Count > pointIndex)
                                {
                                    plus = errorBars.ConvertToDouble(errorBars.Items()[pointIndex]);
                                }
                                else
                                {
                                    plus = 0d;
                                }
                                if (errorBars.Values().Count > pointIndex)
                                {
                                    minus = errorBars.ConvertToDouble(errorBars.Values()[pointIndex]);
                                }
                                else
                                {
                                    minus = 0d;
                                }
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

                        // The error amounts are converted to pixel heights with the same axis
                        // scale as the point, and AddPoint stores them against the point's final
                        // position.
                        float plusHeight = (float)plus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
                        float minusHeight = (float)minus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
                        errorBars.AddPoint(point, plusHeight, minusHeight);
                    }
                }
            }
            pointLists.Add(points);
        }

        // result starts empty and is filled by DrawStackedBands from the band series and their
        // matching point lists, which are in the same order.
        DrawStackedBands(canvas, bandSeries, pointLists, baseline, isHidden, lineFormat, result, categoryAxis, plotArea);
        return result;
    }

    /// <summary>
    /// Returns an empty list unless the axis has at least one stacked series; categories are read
    /// as integer dates and each point is placed by its unit distance from the axis minimum, so
    /// spacing follows dates rather than list position.
    /// </summary>
    private static ArrayList BuildSeriesPoints(Canvas canvas, PagePreview preview, ChartSeries2 series, Rectangle plotArea, float baseline, AxisKind axisKind)
    {
        ArrayList result = new ArrayList();
        PatternKind2 pattern = PatternKind2.Stacked;
        SegmentCollection segments = preview.PageListHost();
        ChartSeries2 match = preview.PageListHost().FindMatch(axisKind, pattern);
        if (match == null)
        {
            return result;
        }

        LogarithmicAxis categoryAxis;
        LogarithmicAxis valueAxis;
        ArrayList categories;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = preview.HorizontalBar();
            valueAxis = preview.RulerTopHost();
            // The category values come from the primary or secondary list to match the axis kind;
            // each is later parsed with int.Parse, so a value whose text is not an integer throws.
            categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().PrimaryList, preview.IsDirty());
        }
        else
        {
            categoryAxis = preview.VerticalBar();
            valueAxis = preview.RulerLeftHost();
            categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().SecondaryList, preview.IsDirty());
        }

        float zeroLine;
        if (valueAxis.FitToPage())
        {
            zeroLine = plotArea.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
        }
        else
        {
            zeroLine = plotArea.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
        }

        bool isHidden = series.IsHidden();
        LineFormat lineFormat = series.LineFormat();
        int categoryCount = categories.Count;
        ValueRange range = categoryAxis.Kind();
        int minimum = (int)categoryAxis.BottomMargin();
        int maximum = (int)categoryAxis.LeftMargin();

        // The slot count is the number of date units between the axis maximum and minimum, plus
        // one for centered placement; 0 becomes 1 so slotWidth stays finite.
        int slotCount;
        if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
        {
            slotCount = LabelRenderer.GetUnitDifference(range, maximum, minimum, preview.IsDirty()) + 1;
        }
        else
        {
            slotCount = LabelRenderer.GetUnitDifference(range, maximum, minimum, preview.IsDirty());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)plotArea.Width / (double)slotCount;
        ArrayList pointLists = new ArrayList();
        IList stackedSeries = segments.FilterByKeyAndMarkers(axisKind, new PatternKind2[] { pattern });
        ArrayList bandSeries = new ArrayList();
        int seriesIndex = segments.IndexOfFiltered(series, axisKind, new PatternKind2[] { pattern });
        ChartSeries2 previous = null;
        if (seriesIndex > 0)
        {
            previous = segments.GetFilteredAt(seriesIndex - 1, axisKind, new PatternKind2[] { pattern });
        }
        if (previous != null)
        {
            bandSeries.Add(previous);
        }
        bandSeries.Add(series);

        for (int band = 0; band < bandSeries.Count; band++)
        {
            ChartSeries2 current = (ChartSeries2)bandSeries[band];
            int stackIndex = segments.IndexOfFiltered(current, axisKind, new PatternKind2[] { pattern });
            int currentIndex = current.SeriesIndex();
            ArrayList points = new ArrayList();
            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                LayoutNode sample = segments.SegmentAt(currentIndex).Points().GetSample(pointIndex);
                // Each date is truncated to the axis unit before measuring, so dates inside the
                // same unit share an x. Its offset in units from the minimum times slotWidth gives
                // x; unlike the evenly spaced overload, no 1 px shift is added.
                int date = int.Parse(categories[pointIndex].ToString());
                date = LabelRenderer.TruncateToUnit(range, date, preview.IsDirty());
                int offset = LabelRenderer.GetUnitDifference(range, date, minimum, preview.IsDirty());
                float x = (float)(slotWidth * offset);
                LabelRenderer.GetUnitDifference(range, LabelRenderer.AddInterval(categoryAxis.Kind(), categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), date, preview.IsDirty()), date, preview.IsDirty());
                if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
                {
                    x += (float)(slotWidth / 2d);
                }

                float left;
                if (!categoryAxis.FitToPage())
                {
                    left = plotArea.X + x;
                }
                else
                {
                    left = plotArea.X + plotArea.Width - x;
                }

                // Gap points are inserted before the first non-null point with a larger x, keeping
                // the list sorted by screen x even when categories are not in date order or the
                // axis is mirrored. A tie goes after the existing point.
                if (sample == null)
                {
                    PointF gap = new PointF(left, baseline);
                    int gapPosition = 0;
                    while (gapPosition < points.Count && (points[gapPosition] == null || !(gap.X < ((PointF)points[gapPosition]).X)))
                    {
                        gapPosition++;
                    }
                    points.Insert(gapPosition, gap);
                    continue;
                }

                double value = sample.GetWidthValue();
                double stacked = value;
                for (int lower = 0; lower < stackIndex; lower++)
                {
                    LayoutNode lowerSample = ((ChartSeries2)stackedSeries[lower]).Points().GetSample(pointIndex);
                    if (lowerSample != null)
                    {
                        stacked += lowerSample.GetWidthValue();
                    }
                }

                float y = (float)Math.Abs(stacked) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
                if (valueAxis.FitToPage())
                {
                    if (stacked <= 0d)
                    {
                        y = zeroLine - y;
                    }
                    else
                    {
                        y = zeroLine + y;
                    }
                }
                else
                {
                    if (stacked <= 0d)
                    {
                        y = zeroLine + y;
                    }
                    else
                    {
                        y = zeroLine - y;
                    }
                }

                PointF point = new PointF(left, y);
                // Valued points use the same sorted insertion as gaps: before the first larger x,
                // or appended when none is larger. The list therefore stays in left-to-right
                // order, which DrawStackedBands receives.
                if (points.Count != 0)
                {
                    int position;
                    for (position = 0; position < points.Count; position++)
                    {
                        if (points[position] == null)
                        {
                            continue;
                        }
                        PointF existing = (PointF)points[position];
                        if (point.X < existing.X)
                        {
                            points.Insert(position, point);
                            break;
                        }
                    }
                    if (position == points.Count)
                    {
                        points.Add(point);
                    }
                }
                else
                {
                    points.Add(point);
                }

                // Error bars here are still indexed by category position rather than sorted
                // position, so custom plus and minus lists follow the order of the category list.
                if (current.Equals(series))
                {
                    ChartSeries4 errorBars = series.FillFormat();
                    if (errorBars != null)
                    {
                        double plus = 0d;
                        double minus = 0d;
                        switch (errorBars.Bounds())
                        {
                            case StepKind2.Custom:
                                if (errorBars.Items().Count > pointIndex)
                                {
                                    plus = errorBars.ConvertToDouble(errorBars.Items()[pointIndex]);
                                }
                                else
                                {
                                    plus = 0d;
                                }
                                if (errorBars.Values().Count > pointIndex)
                                {
                                    minus = errorBars.ConvertToDouble(errorBars.Values()[pointIndex]);
                                }
                                else
                                {
                                    minus = 0d;
                                }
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

                        float plusHeight = (float)plus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
                        float minusHeight = (float)minus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
                        errorBars.AddPoint(point, plusHeight, minusHeight);
                    }
                }
            }
            pointLists.Add(points);
        }

        DrawStackedBands(canvas, bandSeries, pointLists, baseline, isHidden, lineFormat, result, categoryAxis, plotArea);
        return result;
    }
}
