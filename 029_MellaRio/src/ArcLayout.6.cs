/*
 * Builds the stacked outlines and label anchors for a chart whose category axis is not vertical,
 * and hands both on to drawing; a vertical category axis goes to the other aneg overload instead.
 * It first derives a zero line, a per-category step and a bar width from the plot area. It then
 * builds a base row of outlines at the baseline, and one row per series whose heights are running
 * sums of absolute values. Each row is labelled against the row before it. Rows and the per-series
 * points go to aneg, and the collected labels go to ComputeBorderPoint.alho.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ArcLayout
{
    internal static void BuildCurves(Canvas context, PlotContext plot, float baseline, double offset, int pointCount, bool percentStacked)
    {
        // Fewer than two points draws nothing, and neither aneg nor alho is called.
        if (pointCount < 2)
        {
            return;
        }

        ItemList items = plot.rfm();
        AxisScale valueAxis = plot.rfo();
        AxisScale categoryAxis = plot.rfh();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation.Vertical)
        {
            aneg(context, plot, baseline, offset, percentStacked);
            return;
        }

        float widthRatio = plot.__n535fa30d7e25dd8a49f15367() / 100f;
        float gapRatio = plot.__nc2356069e9d1e79ca9243781() / 100f;
        float zeroLine;
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            // With aumi 400, auml 300 and axis bounds 75 and -25, the ratio is 0.75, so this
            // branch gives 175 and the else branch gives 100 + 225 = 325.
            zeroLine = (float)plot.rfs().aumi() - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plot.rfs().auml();
        }
        else
        {
            zeroLine = (float)(plot.rfs().aumi() - plot.rfs().auml()) + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plot.rfs().auml();
        }

        ArrayList labels = new ArrayList();
        // When either flag is set, points sit in the middle of their slots, so there are as many
        // segments as points. Otherwise the first and last points sit on the edges, which leaves
        // one segment fewer.
        bool betweenTicks = categoryAxis.__n5feceb66ffc86f38d952786c() || plot.__n624b60c58c9d8bfb6ff1886c();
        int segmentCount = betweenTicks ? pointCount : pointCount - 1;
        if (segmentCount == 0)
        {
            segmentCount = 1;
        }

        float step = plot.rfs().aumj() / segmentCount;
        // With aumj 600, four centred points, a width ratio of 0.8 and a gap ratio of 0.5: step =
        // 150 and barWidth = 150 * 0.8 / 1.5 = 80.
        float barWidth = step * widthRatio / (1f + gapRatio);

        // The rows list holds the base row first and then one row per series in order; each series
        // row is built against the one stored before it.
        ArrayList rows = new ArrayList();
        ArrayList baseRow = new ArrayList();
        for (int x = 0; x < pointCount; x++)
        {
            float position = plot.rfs().aumh() + step * x;
            if (betweenTicks)
            {
                position += step / 2f;
            }
            PointF[] border = CreateBorderPoints(plot, position, barWidth, baseline, context);
            baseRow.Add(border);
        }
        rows.Add(baseRow);

        IList series = items.adgm();
        // For each series, this keeps the last non-empty point met while walking the categories.
        DataPoint3[] seriesPoints = new DataPoint3[series.Count];
        ArrayList previousRow = null;
        for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++)
        {
            Cell3 cell = (Cell3)series[seriesIndex];
            int seriesId = cell.aqbt();
            ChannelSet points = cell.aqbf();
            ArrayList row = new ArrayList();
            if (seriesIndex == 0)
            {
                previousRow = baseRow;
            }

            for (int index = 0; index < pointCount; index++)
            {
                float position = plot.rfs().aumh() + step * index;
                if (betweenTicks)
                {
                    position += step / 2f;
                }

                // A set category-axis flag walks the data in reverse; with four points, index 0
                // reads point 3.
                int pointIndex = categoryAxis.__n2c624232cdd221771294dfbb() ? pointCount - 1 - index : index;
                DataPoint3 point = points.iss(pointIndex);
                double sum = 0d;
                double total = 0d;
                // A series' own value counts only if its point is non-empty, but any non-null
                // point from an earlier series adds to the running sum.
                if (point != null && !point.__n5feceb66ffc86f38d952786c())
                {
                    seriesPoints[seriesIndex] = point;
                    sum = Math.Abs(point.__n8527a891e224136950ff32ca());
                    for (int k = 0; k < seriesIndex; k++)
                    {
                        DataPoint3 below = ((Cell3)series[k]).aqbf().iss(pointIndex);
                        if (below != null)
                        {
                            sum += Math.Abs(below.__n8527a891e224136950ff32ca());
                        }
                    }
                }

                for (int k = 0; k < series.Count; k++)
                {
                    DataPoint3 other = ((Cell3)series[k]).aqbf().iss(pointIndex);
                    if (other != null)
                    {
                        total += Math.Abs(other.__n8527a891e224136950ff32ca());
                    }
                }

                float height;
                if (percentStacked)
                {
                    if (total == 0d)
                    {
                        // With a zero total, the outline sits on the zero line and no label is
                        // collected.
                        row.Add(CreateBorderPoints(plot, position, barWidth, zeroLine, context));
                        continue;
                    }
                    // With sum 30, total 120, an axis range of 100 and auml 300, the height is 30
                    // * 100 / 120 / 100 * 300 = 75.
                    height = (float)sum * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plot.rfs().auml();
                }
                else
                {
                    height = (float)sum / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plot.rfs().auml();
                }

                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    height = -height;
                }

                PointF[] outline = CreateBorderPoints(plot, position, barWidth, zeroLine - height, context);
                row.Add(outline);

                // Empty points still get an outline, which keeps each row as long as pointCount.
                // They get no label, and on the last index this skip also drops the series-level
                // centre label.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }

                // A set aqci suppresses point labels. The count check keeps previousRow[index] in
                // range.
                if (!cell.aqci() && previousRow.Count > index)
                {
                    PointF labelPoint = new PointF(0f, 0f);
                    PointF[] belowOutline = (PointF[])previousRow[index];
                    // The angle picks which outline corner anchors the label. The label sits
                    // halfway down between this series' edge and the edge of the row below.
                    if (plot.__n785f3ec7eb32f30b90cd0fcf() < 90 || plot.__n785f3ec7eb32f30b90cd0fcf() >= 270)
                    {
                        labelPoint.X = outline[0].X;
                        labelPoint.Y = (belowOutline[0].Y + outline[0].Y) / 2f;
                    }
                    else
                    {
                        labelPoint.X = outline[1].X;
                        labelPoint.Y = (belowOutline[1].Y + outline[1].Y) / 2f;
                    }
                    labels.Add(new object[] { seriesId, pointIndex, labelPoint });
                }

                // After the last category, a centre label is placed at the average of four corners
                // taken from the middle columns of this row and the row below. For odd counts the
                // middle column is skipped; with three points, columns 0 and 2 are used.
                if (index == pointCount - 1)
                {
                    PointF[] left = (PointF[])row[pointCount / 2 - 1];
                    PointF[] right = (PointF[])row[pointCount / 2];
                    PointF[] leftBelow = (PointF[])previousRow[pointCount / 2 - 1];
                    PointF[] rightBelow = (PointF[])previousRow[pointCount / 2];
                    if (pointCount % 2 != 0)
                    {
                        right = (PointF[])row[pointCount / 2 + 1];
                        rightBelow = (PointF[])previousRow[pointCount / 2 + 1];
                    }

                    PointF center = new PointF(0f, 0f);
                    if (plot.__n785f3ec7eb32f30b90cd0fcf() < 90 || plot.__n785f3ec7eb32f30b90cd0fcf() >= 270)
                    {
                        center.X = (left[0].X + leftBelow[0].X + right[0].X + rightBelow[0].X) / 4f;
                        center.Y = (left[0].Y + leftBelow[0].Y + right[0].Y + rightBelow[0].Y) / 4f;
                    }
                    else
                    {
                        center.X = (left[1].X + leftBelow[1].X + right[1].X + rightBelow[1].X) / 4f;
                        center.Y = (left[1].Y + leftBelow[1].Y + right[1].Y + rightBelow[1].Y) / 4f;
                    }
                    // Zero stands in the point slot, marking this entry as the series-level label
                    // rather than a point label.
                    labels.Add(new object[] { seriesId, 0, center });
                }
            }

            rows.Add(row);
            previousRow = row;
        }

        // The rows have to be complete before drawing. Labels are passed on afterwards, so they
        // follow the outlines.
        aneg(context, plot, seriesPoints, (IList)rows);
        ComputeBorderPoint.alho(context, plot, labels);
    }
}
