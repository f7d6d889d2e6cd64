/*
 * Builds the screen points for one series on a percent-stacked chart, where each point shows that
 * series' share of the total at its category. It maps every category to an x position across the
 * bounds and every running sum to a height relative to a zero line. It builds one band for the
 * series directly below it in the same axis group and one for the series itself. It records
 * error-bar extents for the requested series only, then passes both bands to DrawStackedBands.
 * Date category axes go to BuildPlotPoints instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartPointBuilder
{
    /// <summary>
    /// Returns an empty list when fewer than two points exist, because a band needs at least two x
    /// positions.
    /// </summary>
    internal static ArrayList BuildPointList(Canvas canvas, PagePreview preview, ChartSeries2 series, Rectangle bounds, float baseline, int pointCount)
    {
        ArrayList result = new ArrayList();
        if (pointCount < 2)
        {
            return result;
        }
        // The series' axis group picks which pair of axes supplies the category and value scales;
        // the same group filters the stacked series below.
        AxisKind axisKind = series.Visibility();
        PatternKind2 pattern = PatternKind2.PercentStacked;
        LogarithmicAxis categoryAxis;
        LogarithmicAxis valueAxis;
        if (axisKind != AxisKind.Secondary)
        {
            categoryAxis = preview.VerticalBar();
            valueAxis = preview.RulerLeftHost();
        }
        else
        {
            categoryAxis = preview.HorizontalBar();
            valueAxis = preview.RulerTopHost();
        }
        if (categoryAxis.Orientation() == Orientation2.Date)
        {
            return BuildPlotPoints(canvas, preview, series, bounds, baseline, axisKind);
        }
        // The zero line sits LeftMargin/(LeftMargin-BottomMargin) of the height from the bottom or
        // the top, depending on FitToPage. For example, with 100 and -50 that is two thirds of the
        // height.
        float origin = 0f;
        if (valueAxis.FitToPage())
        {
            origin = bounds.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        }
        else
        {
            origin = bounds.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        }
        SegmentCollection segments = preview.PageListHost();
        int count = segments.Count;
        valueAxis.BottomMargin();
        valueAxis.LeftMargin();
        bool hidden = series.IsHidden();
        LineFormat lineFormat = series.LineFormat();
        int divisions = 0;
        int categoryCount = pointCount;
        if (categoryAxis.isSelectable)
        {
            categoryCount = (int)categoryAxis.LeftMargin();
        }
        // Between-category placement (or printing) gives each category a full slot; otherwise
        // points sit on the edges, so n categories need n-1 gaps, at least one. For example, 5
        // categories across 400 pixels give a step of 80, or 100 between categories.
        if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
        {
            divisions = categoryCount;
        }
        else
        {
            divisions = categoryCount - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }
        double step = (double)bounds.Width / (double)divisions;
        ArrayList bands = new ArrayList();
        // Holds every series of this axis group with the percent-stacked pattern; their values
        // form the running sums and the per-point totals.
        IList stackedSeries = segments.FilterByKeyAndMarkers(axisKind, new PatternKind2[] { pattern });
        ArrayList drawnSeries = new ArrayList();
        int seriesPosition = segments.IndexOfFiltered(series, axisKind, new PatternKind2[] { pattern });
        ChartSeries2 previous = null;
        if (seriesPosition > 0)
        {
            previous = segments.GetFilteredAt(seriesPosition - 1, axisKind, new PatternKind2[] { pattern });
        }
        // The band of the series directly below is built first, so that gaps in this series can
        // reuse its points.
        if (previous != null)
        {
            drawnSeries.Add(previous);
        }
        drawnSeries.Add(series);
        for (int seriesIndex = 0; seriesIndex < drawnSeries.Count; seriesIndex++)
        {
            ChartSeries2 current = (ChartSeries2)drawnSeries[seriesIndex];
            int currentPosition = segments.IndexOfFiltered(current, axisKind, new PatternKind2[] { pattern });
            int segmentIndex = current.SeriesIndex();
            ArrayList points = new ArrayList();
            SampleCollection2 samples = segments.SegmentAt(segmentIndex).Points();
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                LayoutNode sample = samples.GetSample(pointIndex);
                // For example, with a step of 100, point 2 starts at 201 and moves to 251 when
                // placed between categories. It is then offset from the left edge, or mirrored
                // from the right edge when the category axis has FitToPage set.
                double x = (float)step * pointIndex + 1f;
                if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
                {
                    x += (float)(step / 2d);
                }
                if (categoryAxis.FitToPage())
                {
                    x = bounds.X + bounds.Width - x;
                }
                else
                {
                    x = bounds.X + x;
                }
                // For a missing value, the point is copied from the nearest earlier band at this
                // index. The first band falls back to the baseline, so it keeps one entry per
                // index, which later bands rely on.
                if (sample == null)
                {
                    int lower = seriesIndex;
                    while (lower > 0)
                    {
                        if (((ArrayList)bands[lower - 1])[pointIndex] != null)
                        {
                            points.Add((PointF)((ArrayList)bands[lower - 1])[pointIndex]);
                            break;
                        }
                        lower--;
                    }
                    if (seriesIndex == 0)
                    {
                        points.Add(new PointF((float)x, baseline));
                    }
                    continue;
                }
                double value = sample.GetWidthValue();
                double cumulative = value;
                double total = 0d;
                // The running sum adds the values of the series stacked before this one, and the
                // total adds the absolute values of all of them. For example, with 20 below and 30
                // here, the running sum is 50 and the total is 50, which gives 100%.
                for (int k = 0; k < currentPosition; k++)
                {
                    LayoutNode below = ((ChartSeries2)stackedSeries[k]).Points().GetSample(pointIndex);
                    if (below != null)
                    {
                        cumulative += below.GetWidthValue();
                    }
                }
                for (int k = 0; k < stackedSeries.Count; k++)
                {
                    LayoutNode item = ((ChartSeries2)stackedSeries[k]).Points().GetSample(pointIndex);
                    if (item != null)
                    {
                        total += Math.Abs(item.GetWidthValue());
                    }
                }
                float y = 0f;
                // When the total is zero, the height stays 0 and the point sits on the zero line.
                // Otherwise the percent is scaled by the axis range. For example, 100% with a
                // range of 100 and a height of 200 gives 200 pixels.
                if (total != 0d)
                {
                    y = (float)Math.Abs(cumulative) * 100f / (float)total / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                }
                // Non-positive sums are drawn on the opposite side of the zero line from positive
                // ones, and FitToPage swaps which side is which.
                if (valueAxis.FitToPage())
                {
                    if (cumulative <= 0d)
                    {
                        y = origin - y;
                    }
                    else
                    {
                        y = origin + y;
                    }
                }
                else
                {
                    if (cumulative <= 0d)
                    {
                        y = origin + y;
                    }
                    else
                    {
                        y = origin - y;
                    }
                }
                PointF point = new PointF((float)x, y);
                points.Add(point);
                // Error bars are collected only for the requested series, not for the band below
                // it.
                if (current.Equals(series))
                {
                    ChartSeries4 errorBars = series.FillFormat();
                    if (errorBars != null)
                    {
                        double minus = 0d;
                        double plus = 0d;
                        switch (errorBars.Bounds())
                        {
                            // Custom error bars take minus and plus from separate lists by point
                            // index, and use 0 when a list is too short. Percent error bars use
                            // Weight percent of the absolute value.
                            case StepKind2.Custom:
                                if (errorBars.Items().Count > pointIndex)
                                {
                                    minus = errorBars.ConvertToDouble(errorBars.Items()[pointIndex]);
                                }
                                else
                                {
                                    minus = 0d;
                                }
                                if (errorBars.Values().Count > pointIndex)
                                {
                                    plus = errorBars.ConvertToDouble(errorBars.Values()[pointIndex]);
                                }
                                else
                                {
                                    plus = 0d;
                                }
                                break;
                            case StepKind2.Fixed:
                                minus = errorBars.Weight();
                                plus = minus;
                                break;
                            case StepKind2.Percent:
                                minus = errorBars.Weight() * Math.Abs(value) / 100d;
                                plus = minus;
                                break;
                        }
                        // The error bars are converted to percent of the total and then to pixels.
                        // For example, Percent 10 on a value of 20 gives 2; with a total of 50
                        // that is 4%, which is 8 pixels with a range of 100 and a height of 200.
                        plus = total != 0d ? plus * 100d / total : 0d;
                        minus = total != 0d ? minus * 100d / total : 0d;
                        float minusHeight = (float)minus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                        float plusHeight = (float)plus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
                        errorBars.AddPoint(point, minusHeight, plusHeight);
                    }
                }
            }
            bands.Add(points);
        }
        // The band below (when present) and this series' band go in the same order as drawnSeries,
        // together with result, which is returned after the call.
        DrawStackedBands(canvas, drawnSeries, bands, baseline, hidden, lineFormat, result, categoryAxis, bounds);
        return result;
    }
}
