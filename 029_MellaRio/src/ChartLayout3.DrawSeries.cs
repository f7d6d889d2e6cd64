/*
 * Draws each data series as rows of horizontal segments, one row per category, and queues a data
 * label for each segment. DrawSeries returns early for fewer than two categories and hands off to
 * SubdivideSegment when the X axis reports a vertical primary scale. Otherwise it splits
 * ShadowSize() into two range pairs, and each pair picks the order in which series and rows are
 * visited. For each series it builds start and end edge arrays in a shared list, passes them with
 * the series' last non-empty point to PaintSeriesSegments, and then passes the queued labels to
 * LabelLayout.ApplyLabelPositions. Both lists are cleared after each series.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal partial struct ChartLayout3
{
    /// <summary>
    /// verDivideNum is the number of category rows. startAngle and interval_0 are only passed
    /// through to LabelLayout.BuildEdgePoints, and axisMaxValue is the value that maps to a
    /// zero-length segment.
    /// </summary>
    internal static void DrawSeries(Canvas sheet, ChartView chart, float startAngle, double axisMaxValue, int verDivideNum)
    {
        // With fewer than two rows nothing is drawn.
        if (verDivideNum < 2)
            return;
        ElementList serieCol = chart.GetDataSeries();
        int serieCol_count = serieCol.Count;

        ChartLayout ChartAxes = chart.GetTitleBox();
        ChartLayout XaxisModel = chart.GetXAxis();
        // The vertical case is drawn entirely by SubdivideSegment, so none of the row layout below
        // applies to it.
        if (XaxisModel.PrimaryScale() == Orientation2.Vertical)
        {
            SubdivideSegment(sheet, chart, startAngle, axisMaxValue);
            return;
        }

        // Zoom percentages become factors, so 100 gives 1.0.
        float zoomX = chart.ZoomWidth() / 100f;
        float zoomY = chart.ZoomHeight() / 100f;
        System.Collections.ArrayList labelInfos = new System.Collections.ArrayList();
        int divideCount = 0;
        // In between-categories mode (or when printing), each row sits in the middle of its own
        // band, so the margin is split into verDivideNum bands. Otherwise rows sit on the band
        // edges, so there is one band fewer. Example: margin 300 and 4 rows gives 75 per band
        // between categories and 100 per band otherwise.
        bool betweenCategories = XaxisModel.IsBetweenCategories() || chart.IsPrinting();
        if (betweenCategories)
        {
            divideCount = verDivideNum;
        }
        else
        {
            divideCount = verDivideNum - 1;
            if (divideCount == 0)
                divideCount = 1;
        }

        float interSpaceY = chart.GetGridStyle().Margin() / divideCount;
        float interval_0 = 0f;
        // Example: with band spacing 100 and both zooms at 100%, this is 100 * 1 / (1 + 1) = 50.
        interval_0 = interSpaceY * zoomX / (1f + zoomY);
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        // Series are read from a sorted copy, so reordering them here leaves the chart's own
        // collection alone.
        System.Collections.IList axisLabelCol = serieCol.SortedCopy();

        // ShadowSize() in [0,90) or [180,270) takes this branch, and [90,180) or [270,360) takes
        // the next one. Any value outside 0 to 360 matches neither branch, so nothing is drawn.
        if ((chart.ShadowSize() >= 0 && chart.ShadowSize() < 90) || (chart.ShadowSize() >= 180 && chart.ShadowSize() < 270))
        {
            for (int i = 0; i < axisLabelCol.Count; i++)
            {
                // Series are visited from last to first. The flip for [180,270) turns that back
                // into first to last, and a true FitToPage() on the data labels flips the order
                // once more.
                int index = axisLabelCol.Count - 1 - i;
                if (chart.ShadowSize() >= 180 && chart.ShadowSize() < 270)
                {
                    index = axisLabelCol.Count - 1 - index;
                }
                if (chart.GetDataLabels().FitToPage())
                {
                    index = axisLabelCol.Count - 1 - index;
                }
                ChartSeriesGroup label = (ChartSeriesGroup)axisLabelCol[index];
                int number = label.GetIndex();
                SampleCollection xPointArray = label.GetPoints();
                ShapeElement axisUnit = null;
                // Every series walks all verDivideNum rows, even when its points are missing, so
                // the segment list always gets one start/end pair per row.
                for (int unitNum = 0; unitNum < verDivideNum; unitNum++)
                {
                    int position = unitNum;
                    if (chart.ShadowSize() >= 180 && chart.ShadowSize() < 270)
                    {
                        position = verDivideNum - 1 - position;
                    }
                    // Example: with top 20, spacing 100 and row 2, posY is 220. In
                    // between-categories mode it is 270, the band centre.
                    float posY = interSpaceY * position;
                    posY = chart.GetGridStyle().GetTop() + posY;
                    if (betweenCategories)
                    {
                        posY += interSpaceY / 2f;
                    }
                    // Row position and point index are separate: with X axis FitToPage(), row 0
                    // shows the last point.
                    int pointIndex = position;
                    if (XaxisModel.FitToPage())
                    {
                        pointIndex = verDivideNum - 1 - position;
                    }
                    ShapeElement point = xPointArray.GetPoint(pointIndex);
                    double pointValue = 0d;
                    // Missing or pinned points count as value 0 and don't replace axisUnit.
                    // axisUnit therefore ends as the last non-empty point of the series, or null
                    // if there is none.
                    if (point != null && !point.GetIsPinned())
                    {
                        pointValue = point.GetWidthValue();
                        axisUnit = point;
                    }
                    // Segment length is measured down from axisMaxValue. Example: max 100, value
                    // 40, a LeftMargin minus BottomMargin of 100 and OffsetY 200 give (100 - 40) /
                    // 100 * 200 = 120. A true FitToPage() on the title box makes it grow the other
                    // way.
                    float posX = (float)(axisMaxValue - pointValue) / (float)(ChartAxes.LeftMargin() - ChartAxes.BottomMargin()) * chart.GetGridStyle().OffsetY();
                    if (ChartAxes.FitToPage())
                    {
                        posX = -posX;
                    }
                    // The series index is passed one-based together with the series count.
                    PointF[] start = LabelLayout.BuildEdgePoints(sheet, chart, startAngle, 0f, posY, interval_0, number + 1, axisLabelCol.Count);
                    arrayList.Add(start);
                    PointF[] end = LabelLayout.BuildEdgePoints(sheet, chart, startAngle, posX, posY, interval_0, number + 1, axisLabelCol.Count);
                    arrayList.Add(end);
                    // Each point adds a start and an end entry; empty points add nothing more,
                    // so the list keeps two entries per point.
                    if (point == null || point.GetIsPinned())
                    {
                    }
                    else if (label.HasVisibleSeries())
                    {
                        // A series with visible-series set gets one label, not one per row. It is
                        // added only while handling point index 0, and only if that point is
                        // non-empty, but it is placed on the middle row.
                        if (pointIndex == 0)
                        {
                            float middleY = 0;
                            middleY = chart.GetGridStyle().Margin() / 2f;
                            middleY = chart.GetGridStyle().GetTop() + middleY;
                            double middleValue = 0d;
                            // For an odd row count the middle point's value is used, for example
                            // point 2 of 5. For an even count the two central values are averaged,
                            // for example points 2 and 1 of 4. Missing middle points count as 0.
                            if (verDivideNum % 2 != 0)
                            {
                                ShapeElement oneUnitStart = xPointArray.GetPoint(verDivideNum / 2);
                                middleValue = oneUnitStart != null ? oneUnitStart.GetWidthValue() : 0d;
                            }
                            else
                            {
                                ShapeElement frontUnitAxisPoint = xPointArray.GetPoint(verDivideNum / 2);
                                ShapeElement behindUnitAxisPoint = xPointArray.GetPoint(verDivideNum / 2 - 1);
                                middleValue = ((frontUnitAxisPoint != null ? frontUnitAxisPoint.GetWidthValue() : 0d) + (behindUnitAxisPoint != null ? behindUnitAxisPoint.GetWidthValue() : 0d)) / 2d;
                            }
                            float middleX = (float)(axisMaxValue - middleValue) / (float)(ChartAxes.LeftMargin() - ChartAxes.BottomMargin()) * chart.GetGridStyle().OffsetY();
                            if (ChartAxes.FitToPage())
                            {
                                middleX = -middleX;
                            }
                            PointF[] middleStart = LabelLayout.BuildEdgePoints(sheet, chart, startAngle, 0f, middleY, interval_0, number + 1, axisLabelCol.Count);
                            PointF[] middleEnd = LabelLayout.BuildEdgePoints(sheet, chart, startAngle, middleX, middleY, interval_0, number + 1, axisLabelCol.Count);
                            PointF labelPoint = new PointF(0f, 0f);
                            // The label sits halfway along the segment. It uses the first edge
                            // point when ShadowSize() is below 90 or at least 270, and the second
                            // edge point otherwise.
                            if (chart.ShadowSize() < 90 || chart.ShadowSize() >= 270)
                            {
                                labelPoint.X = (middleStart[0].X + middleEnd[0].X) / 2f;
                                labelPoint.Y = (middleStart[0].Y + middleEnd[0].Y) / 2f;
                            }
                            else
                            {
                                labelPoint.X = (middleStart[1].X + middleEnd[1].X) / 2f;
                                labelPoint.Y = (middleStart[1].Y + middleEnd[1].Y) / 2f;
                            }
                            // Each label entry is an object array of series index, point index and
                            // position, which is the layout read by ApplyLabelPositions.
                            labelInfos.Add(new object[] { number, pointIndex, labelPoint });
                        }
                    }
                    else
                    {
                        // Without visible-series set, every non-empty point gets its own label at
                        // the midpoint of its own segment.
                        PointF labelPoint = new PointF(0f, 0f);
                        if (chart.ShadowSize() < 90 || chart.ShadowSize() >= 270)
                        {
                            labelPoint.X = (start[0].X + end[0].X) / 2f;
                            labelPoint.Y = (start[0].Y + end[0].Y) / 2f;
                        }
                        else
                        {
                            labelPoint.X = (start[1].X + end[1].X) / 2f;
                            labelPoint.Y = (start[1].Y + end[1].Y) / 2f;
                        }
                        labelInfos.Add(new object[] { number, pointIndex, labelPoint });
                    }
                }
                // Segments are painted and labels applied once per series, after all its rows.
                // Clearing both lists afterwards keeps one series' entries out of the next.
                PaintSeriesSegments(sheet, chart, axisUnit, arrayList);
                arrayList.Clear();
                LabelLayout.ApplyLabelPositions(sheet, chart, labelInfos);
                labelInfos.Clear();
            }
            return;
        }

        // Series run first to last here. They are reversed for [270,360), and a true FitToPage()
        // on the data labels flips them again.
        if ((chart.ShadowSize() >= 90 && chart.ShadowSize() < 180) || (chart.ShadowSize() >= 270 && chart.ShadowSize() < 360))
        {
            for (int i = 0; i < axisLabelCol.Count; i++)
            {
                int index = i;
                if (chart.ShadowSize() >= 270 && chart.ShadowSize() < 360)
                {
                    index = axisLabelCol.Count - 1 - index;
                }
                if (chart.GetDataLabels().FitToPage())
                {
                    index = axisLabelCol.Count - 1 - index;
                }
                ChartSeriesGroup label = (ChartSeriesGroup)axisLabelCol[index];
                int number = label.GetIndex();
                SampleCollection xPointArray = label.GetPoints();
                ShapeElement axisUnit = null;
                for (int unitNum = 0; unitNum < verDivideNum; unitNum++)
                {
                    int position = unitNum;
                    // Rows are reversed only for [270,360). In the other range of this branch they
                    // run top to bottom.
                    if (chart.ShadowSize() >= 270 && chart.ShadowSize() < 360)
                    {
                        position = verDivideNum - 1 - position;
                    }
                    float posY = interSpaceY * position;
                    posY = chart.GetGridStyle().GetTop() + posY;
                    if (betweenCategories)
                    {
                        posY += interSpaceY / 2f;
                    }
                    // The X axis FitToPage() flip works the same way as in the first branch.
                    int pointIndex = position;
                    if (XaxisModel.FitToPage())
                    {
                        pointIndex = verDivideNum - 1 - position;
                    }
                    ShapeElement point = xPointArray.GetPoint(pointIndex);
                    // As in the loop above, a missing or empty point keeps value 0.
                    double pointValue = 0d;
                    if (point != null && !point.GetIsPinned())
                    {
                        pointValue = point.GetWidthValue();
                        axisUnit = point;
                    }
                    float posX = (float)(axisMaxValue - pointValue) / (float)(ChartAxes.LeftMargin() - ChartAxes.BottomMargin()) * chart.GetGridStyle().OffsetY();
                    if (ChartAxes.FitToPage())
                    {
                        posX = -posX;
                    }
                    PointF[] start = LabelLayout.BuildEdgePoints(sheet, chart, startAngle, 0f, posY, interval_0, number + 1, axisLabelCol.Count);
                    arrayList.Add(start);
                    PointF[] end = LabelLayout.BuildEdgePoints(sheet, chart, startAngle, posX, posY, interval_0, number + 1, axisLabelCol.Count);
                    arrayList.Add(end);
                    if (point == null || point.GetIsPinned())
                    {
                    }
                    else if (label.HasVisibleSeries())
                    {
                        // The single middle-row label follows the same rule as the first branch:
                        // it is emitted only while handling a non-empty point index 0.
                        if (pointIndex == 0)
                        {
                            float middleY = 0;
                            middleY = chart.GetGridStyle().Margin() / 2f;
                            middleY = chart.GetGridStyle().GetTop() + middleY;
                            double middleValue = 0d;
                            if (verDivideNum % 2 != 0)
                            {
                                ShapeElement oneUnitStart = xPointArray.GetPoint(verDivideNum / 2);
                                middleValue = oneUnitStart != null ? oneUnitStart.GetWidthValue() : 0d;
                            }
                            else
                            {
                                ShapeElement frontUnitAxisPoint = xPointArray.GetPoint(verDivideNum / 2);
                                ShapeElement behindUnitAxisPoint = xPointArray.GetPoint(verDivideNum / 2 - 1);
                                middleValue = ((frontUnitAxisPoint != null ? frontUnitAxisPoint.GetWidthValue() : 0d) + (behindUnitAxisPoint != null ? behindUnitAxisPoint.GetWidthValue() : 0d)) / 2d;
                            }
                            float middleX = (float)(axisMaxValue - middleValue) / (float)(ChartAxes.LeftMargin() - ChartAxes.BottomMargin()) * chart.GetGridStyle().OffsetY();
                            if (ChartAxes.FitToPage())
                            {
                                middleX = -middleX;
                            }
                            PointF[] middleStart = LabelLayout.BuildEdgePoints(sheet, chart, startAngle, 0f, middleY, interval_0, number + 1, axisLabelCol.Count);
                            PointF[] middleEnd = LabelLayout.BuildEdgePoints(sheet, chart, startAngle, middleX, middleY, interval_0, number + 1, axisLabelCol.Count);
                            PointF labelPoint = new PointF(0f, 0f);
                            // In this branch [90,180) uses the second edge point and [270,360)
                            // uses the first.
                            if (chart.ShadowSize() < 90 || chart.ShadowSize() >= 270)
                            {
                                labelPoint.X = (middleStart[0].X + middleEnd[0].X) / 2f;
                                labelPoint.Y = (middleStart[0].Y + middleEnd[0].Y) / 2f;
                            }
                            else
                            {
                                labelPoint.X = (middleStart[1].X + middleEnd[1].X) / 2f;
                                labelPoint.Y = (middleStart[1].Y + middleEnd[1].Y) / 2f;
                            }
                            labelInfos.Add(new object[] { number, pointIndex, labelPoint });
                        }
                    }
                    else
                    {
                        PointF labelPoint = new PointF(0f, 0f);
                        if (chart.ShadowSize() < 90 || chart.ShadowSize() >= 270)
                        {
                            labelPoint.X = (start[0].X + end[0].X) / 2f;
                            labelPoint.Y = (start[0].Y + end[0].Y) / 2f;
                        }
                        else
                        {
                            labelPoint.X = (start[1].X + end[1].X) / 2f;
                            labelPoint.Y = (start[1].Y + end[1].Y) / 2f;
                        }
                        labelInfos.Add(new object[] { number, pointIndex, labelPoint });
                    }
                }
                // This is the same per-series paint, label and clear sequence as in the first
                // branch.
                PaintSeriesSegments(sheet, chart, axisUnit, arrayList);
                arrayList.Clear();
                LabelLayout.ApplyLabelPositions(sheet, chart, labelInfos);
                labelInfos.Clear();
            }
        }
    }
}
