/*
 * Lays out a stepped or subdivided series chart, horizontal category axis only, by turning each
 * category of each series into a pair of projected points, a base at height zero and a top at the
 * value's height, and collecting data-label anchors along the way. The view angle from ShadowSize
 * picks the order in which series and categories are walked, so that drawing happens back to
 * front. After each series, its point pairs go to SubdividePoints and its labels to
 * BarChartLayout.DrawNodes. Both lists are then cleared, so no state carries from one series to
 * the next.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartPointBuilder
{
    /// <summary>
    /// count is the number of categories per series; depth and crossValue are passed on to the
    /// point builder and used as the baseline of every height.
    /// </summary>
    internal static void DrawSubdivided(Canvas canvas, PagePreview preview, float depth, double crossValue, int count)
    {
        // With fewer than two categories there is no span to subdivide, so nothing is drawn.
        if (count < 2)
        {
            return;
        }
        SegmentCollection segments = preview.PageListHost();
        LogarithmicAxis valueAxis = preview.RulerTopHost();
        LogarithmicAxis categoryAxis = preview.HorizontalBar();
        // A vertical category axis is handed to RenderRecursive with the same arguments, and this
        // method does no layout of its own.
        if (categoryAxis.Orientation() == Orientation2.Vertical)
        {
            RenderRecursive(canvas, preview, depth, crossValue);
            return;
        }
        // Both settings are percentages, so a ZoomWidth of 150 gives a gapRatio of 1.5.
        float gapRatio = preview.ZoomWidth() / 100f;
        float overlapRatio = preview.ZoomHeight() / 100f;
        ArrayList labels = new ArrayList();
        // Printing forces the between-categories layout, in which each category gets its own cell
        // instead of sitting on a tick.
        bool between = categoryAxis.IsBetweenCategories() || preview.IsPrinting();
        int divisions;
        if (between)
        {
            divisions = count;
        }
        else
        {
            divisions = count - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }
        // Example: a band width of 300 with count 4 gives step 100 on ticks (3 divisions) or 75
        // between categories (4 divisions).
        float step = preview.HeaderBandHost().Width() / divisions;
        // Example: step 100, gapRatio 1.5 and overlapRatio 0.5 give barWidth 100 * 1.5 / 1.5 =
        // 100.
        float barWidth = step * gapRatio / (1f + overlapRatio);
        ArrayList points = new ArrayList();
        IList seriesList = segments.GetSortedCopy();
        double angle = preview.ShadowSize();
        // Selects which element of each projected point array anchors labels: index 0 for angles
        // below 90 or from 270 up, index 1 for angles from 90 to below 270.
        int side = (angle < 90 || angle >= 270) ? 0 : 1;

        // The two branches share one loop body and differ only in traversal order. This one covers
        // [0,90) and [180,270), and the next covers the other two quadrants. An angle outside
        // [0,360) matches neither, so nothing is drawn.
        if ((angle >= 0 && angle < 90) || (angle >= 180 && angle < 270))
        {
            for (int t = 0; t < seriesList.Count; t++)
            {
                // Below 90 degrees series are walked last to first; from 180 the second mirror
                // restores first to last.
                int seriesPos = seriesList.Count - 1 - t;
                if (angle >= 180)
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                // A set FitToPage on the corner bar mirrors the series order once more, on top of
                // the angle rule.
                if (preview.CornerBarHost().FitToPage())
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                ChartSeries2 series = (ChartSeries2)seriesList[seriesPos];
                int seriesIndex = series.SeriesIndex();
                SampleCollection2 samples = series.Points();
                LayoutNode lastNode = null;
                for (int category = 0; category < count; category++)
                {
                    // From 180 degrees categories are walked right to left, so the x position runs
                    // in reverse.
                    int slot = category;
                    if (angle >= 180)
                    {
                        slot = count - 1 - slot;
                    }
                    // Example: with step 100, slot 2 sits at Left + 200. In the between layout
                    // with step 75 it sits at Left + 150 + 37.5.
                    float x = preview.HeaderBandHost().Left() + step * slot;
                    if (between)
                    {
                        x += step / 2f;
                    }
                    int sampleIndex = slot;
                    // A set FitToPage on the category axis mirrors which sample is read, while x
                    // stays tied to the slot.
                    if (categoryAxis.FitToPage())
                    {
                        sampleIndex = count - 1 - slot;
                    }
                    LayoutNode node = samples.GetSample(sampleIndex);
                    double value = 0d;
                    // lastNode ends as the last non-blank sample met in walk order, and it is what
                    // SubdividePoints receives.
                    if (node != null && !node.GetIsExpanded())
                    {
                        value = node.GetWidthValue();
                        lastNode = node;
                    }
                    // Height is the offset from crossValue scaled to the band. Example: crossValue
                    // 0, value 50, margins 100 and 0, and Inset 200 give -100. A set FitToPage on
                    // the value axis flips the sign.
                    float height = (float)(crossValue - value) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
                    if (valueAxis.FitToPage())
                    {
                        height = -height;
                    }
                    // seriesIndex + 1 and the series count are passed so the builder can place
                    // this series in its depth slot.
                    PointF[] basePoints = BarChartLayout.BuildLabelPoints(canvas, preview, depth, 0f, x, barWidth, seriesIndex + 1, seriesList.Count);
                    points.Add(basePoints);
                    PointF[] topPoints = BarChartLayout.BuildLabelPoints(canvas, preview, depth, height, x, barWidth, seriesIndex + 1, seriesList.Count);
                    points.Add(topPoints);
                    // Blank or missing samples add only their base and top, like every other
                    // sample, so the list keeps two entries per category.
                    if (node == null || node.GetIsExpanded())
                    {
                    }
                    else if (series.AllFormatsDefault())
                    {
                        // For a series whose formats are all default, only the sample at index 0
                        // adds a label, and that label is placed at the band's horizontal centre
                        // at the height of the median sample value.
                        if (sampleIndex == 0)
                        {
                            float center = preview.HeaderBandHost().Left() + preview.HeaderBandHost().Width() / 2f;
                            double middleValue;
                            // Example: count 5 reads sample 2. Count 4 averages samples 2 and 1. A
                            // missing sample counts as 0.
                            if (count % 2 != 0)
                            {
                                LayoutNode middle = samples.GetSample(count / 2);
                                middleValue = middle != null ? middle.GetWidthValue() : 0d;
                            }
                            else
                            {
                                LayoutNode upper = samples.GetSample(count / 2);
                                LayoutNode lower = samples.GetSample(count / 2 - 1);
                                middleValue = ((upper != null ? upper.GetWidthValue() : 0d) + (lower != null ? lower.GetWidthValue() : 0d)) / 2d;
                            }
                            float middleHeight = (float)(crossValue - middleValue) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
                            if (valueAxis.FitToPage())
                            {
                                middleHeight = -middleHeight;
                            }
                            PointF[] centerBase = BarChartLayout.BuildLabelPoints(canvas, preview, depth, 0f, center, barWidth, seriesIndex + 1, seriesList.Count);
                            PointF[] centerTop = BarChartLayout.BuildLabelPoints(canvas, preview, depth, middleHeight, center, barWidth, seriesIndex + 1, seriesList.Count);
                            // The label sits halfway between the base and top points of the chosen
                            // side.
                            PointF labelPoint = new PointF((centerBase[side].X + centerTop[side].X) / 2f, (centerBase[side].Y + centerTop[side].Y) / 2f);
                            labels.Add(new object[] { seriesIndex, sampleIndex, labelPoint });
                        }
                    }
                    else
                    {
                        // Series with non-default formats label each non-blank sample at the
                        // midpoint of its own base and top.
                        PointF labelPoint = new PointF((basePoints[side].X + topPoints[side].X) / 2f, (basePoints[side].Y + topPoints[side].Y) / 2f);
                        labels.Add(new object[] { seriesIndex, sampleIndex, labelPoint });
                    }
                }
                // Points and labels are flushed and cleared per series, so each SubdividePoints
                // call sees exactly 2 * count arrays for one series.
                SubdividePoints(canvas, preview, lastNode, points);
                points.Clear();
                BarChartLayout.DrawNodes(canvas, preview, labels);
                labels.Clear();
            }
        }
        else if ((angle >= 90 && angle < 180) || (angle >= 270 && angle < 360))
        {
            // This branch covers [90,180) and [270,360). Below 270 series are walked first to
            // last, and from 270 they are reversed, before the corner-bar mirror is applied.
            for (int t = 0; t < seriesList.Count; t++)
            {
                int seriesPos = t;
                if (angle >= 270)
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                if (preview.CornerBarHost().FitToPage())
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                ChartSeries2 series = (ChartSeries2)seriesList[seriesPos];
                int seriesIndex = series.SeriesIndex();
                SampleCollection2 samples = series.Points();
                LayoutNode lastNode = null;
                for (int category = 0; category < count; category++)
                {
                    int slot = category;
                    // From 270 degrees categories are walked right to left. Between 90 and 180
                    // they are walked left to right.
                    if (angle >= 270)
                    {
                        slot = count - 1 - slot;
                    }
                    float x = preview.HeaderBandHost().Left() + step * slot;
                    if (between)
                    {
                        x += step / 2f;
                    }
                    int sampleIndex = slot;
                    if (categoryAxis.FitToPage())
                    {
                        sampleIndex = count - 1 - slot;
                    }
                    LayoutNode node = samples.GetSample(sampleIndex);
                    // As in the branch above, a blank node keeps value 0.
                    double value = 0d;
                    if (node != null && !node.GetIsExpanded())
                    {
                        value = node.GetWidthValue();
                        lastNode = node;
                    }
                    float height = (float)(crossValue - value) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
                    if (valueAxis.FitToPage())
                    {
                        height = -height;
                    }
                    PointF[] basePoints = BarChartLayout.BuildLabelPoints(canvas, preview, depth, 0f, x, barWidth, seriesIndex + 1, seriesList.Count);
                    points.Add(basePoints);
                    PointF[] topPoints = BarChartLayout.BuildLabelPoints(canvas, preview, depth, height, x, barWidth, seriesIndex + 1, seriesList.Count);
                    points.Add(topPoints);
                    if (node == null || node.GetIsExpanded())
                    {
                    }
                    else if (series.AllFormatsDefault())
                    {
                        if (sampleIndex == 0)
                        {
                            float center = preview.HeaderBandHost().Left() + preview.HeaderBandHost().Width() / 2f;
                            double middleValue;
                            if (count % 2 != 0)
                            {
                                LayoutNode middle = samples.GetSample(count / 2);
                                middleValue = middle != null ? middle.GetWidthValue() : 0d;
                            }
                            else
                            {
                                LayoutNode upper = samples.GetSample(count / 2);
                                LayoutNode lower = samples.GetSample(count / 2 - 1);
                                middleValue = ((upper != null ? upper.GetWidthValue() : 0d) + (lower != null ? lower.GetWidthValue() : 0d)) / 2d;
                            }
                            float middleHeight = (float)(crossValue - middleValue) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
                            if (valueAxis.FitToPage())
                            {
                                middleHeight = -middleHeight;
                            }
                            PointF[] centerBase = BarChartLayout.BuildLabelPoints(canvas, preview, depth, 0f, center, barWidth, seriesIndex + 1, seriesList.Count);
                            PointF[] centerTop = BarChartLayout.BuildLabelPoints(canvas, preview, depth, middleHeight, center, barWidth, seriesIndex + 1, seriesList.Count);
                            PointF labelPoint = new PointF((centerBase[side].X + centerTop[side].X) / 2f, (centerBase[side].Y + centerTop[side].Y) / 2f);
                            labels.Add(new object[] { seriesIndex, sampleIndex, labelPoint });
                        }
                    }
                    else
                    {
                        PointF labelPoint = new PointF((basePoints[side].X + topPoints[side].X) / 2f, (basePoints[side].Y + topPoints[side].Y) / 2f);
                        labels.Add(new object[] { seriesIndex, sampleIndex, labelPoint });
                    }
                }
                // As in the first branch, the series' point pairs and labels are drawn and cleared
                // before the next series starts.
                SubdividePoints(canvas, preview, lastNode, points);
                points.Clear();
                BarChartLayout.DrawNodes(canvas, preview, labels);
                labels.Clear();
            }
        }
    }
}
