/*
 * Builds bar polygons and label anchors for each series on a plot whose category axis is not
 * vertical, then draws each series and passes its labels on. For every cell, each category slot
 * gets an inner polygon at zero length and an outer polygon whose length scales with the gap
 * between baseValue and the point's value. The polygon and label lists are shared across
 * iterations and are cleared after each series is drawn, so nothing carries from one series to the
 * next. Vertical category axes go to RenderSegments instead.
 */
using System.Collections;
using System.Drawing;

internal partial struct ArcLayout
{
    internal static void BuildContourPoints(Canvas context, PlotContext plot, float depth, double baseValue, int pointCount)
    {
        // Fewer than two points draw nothing.
        if (pointCount < 2)
        {
            return;
        }

        ItemList seriesList = plot.rfm();
        AxisScale valueAxis = plot.rfo();
        AxisScale categoryAxis = plot.rfh();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation.Vertical)
        {
            RenderSegments(context, plot, depth, baseValue);
            return;
        }

        float widthRatio = plot.__n535fa30d7e25dd8a49f15367() / 100f;
        float gapRatio = plot.__nc2356069e9d1e79ca9243781() / 100f;
        ArrayList labels = new ArrayList();
        bool centered = categoryAxis.__n5feceb66ffc86f38d952786c() || plot.__n624b60c58c9d8bfb6ff1886c();
        // Centered points each occupy a slot; otherwise points sit on slot boundaries, so 5 points
        // give 4 slots.
        int slotCount = centered ? pointCount : pointCount - 1;
        if (slotCount == 0)
        {
            slotCount = 1;
        }

        float slotHeight = plot.rfs().aumj() / slotCount;
        // For example, slotHeight 40, width 80 and gap 25 give 40 * 0.8 / 1.25 = 25.6.
        float thickness = slotHeight * widthRatio / (1f + gapRatio);
        ArrayList polygons = new ArrayList();
        IList cells = seriesList.adgm();

        var rotation = plot.__n785f3ec7eb32f30b90cd0fcf();
        // A rotation outside 0 to 359 returns before anything is drawn.
        if (rotation < 0 || rotation >= 360)
        {
            return;
        }

        // Rotations below 90 or from 270 up reverse the series order and take corner 0 for
        // anchors. Rotations from 180 up reverse the slot order.
        bool reverseCells = rotation < 90 || rotation >= 270;
        bool reverseSlots = rotation >= 180;
        int corner = (rotation < 90 || rotation >= 270) ? 0 : 1;
        float valueRange = (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4());

        for (int seriesIndex = 0; seriesIndex < cells.Count; seriesIndex++)
        {
            int cellIndex = reverseCells ? cells.Count - 1 - seriesIndex : seriesIndex;
            // This flag reverses the index again, so it cancels reverseCells when both apply.
            if (plot.rfq().__n2c624232cdd221771294dfbb())
            {
                cellIndex = cells.Count - 1 - cellIndex;
            }

            Cell3 cell = (Cell3)cells[cellIndex];
            int seriesOrder = cell.aqbt();
            ChannelSet points = cell.aqbf();
            DataPoint3 lastPoint = null;

            for (int slot = 0; slot < pointCount; slot++)
            {
                int position = reverseSlots ? pointCount - 1 - slot : slot;
                float offset = plot.rfs().aumh() + slotHeight * position;
                if (centered)
                {
                    offset += slotHeight / 2f;
                }

                // position sets where the slot is drawn, and pointIndex sets which data point
                // fills it.
                int pointIndex = categoryAxis.__n2c624232cdd221771294dfbb() ? pointCount - 1 - position : position;
                DataPoint3 point = points.iss(pointIndex);
                bool hasValue = point != null && !point.__n5feceb66ffc86f38d952786c();
                double value = 0d;
                if (hasValue)
                {
                    value = point.__n8527a891e224136950ff32ca();
                    lastPoint = point;
                }

                // For example, baseValue 0, value 50, valueRange 100 and auml 200 give -100.
                float length = (float)(baseValue - value) / valueRange * plot.rfs().auml();
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    length = -length;
                }

                PointF[] inner = ComputeBorderPoint.alho(context, plot, depth, 0f, offset, thickness, seriesOrder + 1, cells.Count);
                polygons.Add(inner);
                PointF[] outer = ComputeBorderPoint.alho(context, plot, depth, length, offset, thickness, seriesOrder + 1, cells.Count);
                polygons.Add(outer);

                // A missing value still adds both polygons, followed by a null marker, and gets no
                // label.
                if (!hasValue)
                {
                    polygons.Add(null);
                    continue;
                }

                PointF[] anchorInner = inner;
                PointF[] anchorOuter = outer;
                // For these cells only pointIndex 0 gets a label. It is anchored at the plot's
                // middle, using the centre value: with an odd count it is the centre point, and
                // with 4 points it is the average of indices 2 and 1.
                if (cell.aqci())
                {
                    if (pointIndex != 0)
                    {
                        continue;
                    }

                    float middle = plot.rfs().aumh() + plot.rfs().aumj() / 2f;
                    double middleValue;
                    if (pointCount % 2 != 0)
                    {
                        middleValue = ValueOrZero(points.iss(pointCount / 2));
                    }
                    else
                    {
                        middleValue = (ValueOrZero(points.iss(pointCount / 2)) + ValueOrZero(points.iss(pointCount / 2 - 1))) / 2d;
                    }

                    float middleLength = (float)(baseValue - middleValue) / valueRange * plot.rfs().auml();
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        middleLength = -middleLength;
                    }

                    anchorInner = ComputeBorderPoint.alho(context, plot, depth, 0f, middle, thickness, seriesOrder + 1, cells.Count);
                    anchorOuter = ComputeBorderPoint.alho(context, plot, depth, middleLength, middle, thickness, seriesOrder + 1, cells.Count);
                }

                // The anchor is the midpoint between the chosen corner of the inner polygon and
                // the same corner of the outer one.
                PointF anchor = new PointF(
                    (anchorInner[corner].X + anchorOuter[corner].X) / 2f,
                    (anchorInner[corner].Y + anchorOuter[corner].Y) / 2f);
                labels.Add(new object[] { seriesOrder, pointIndex, anchor });
            }

            // lastPoint is the last point with a value in slot order, or null if the series had
            // none.
            DrawPolygons(context, plot, lastPoint, polygons);
            polygons.Clear();
            ComputeBorderPoint.alho(context, plot, labels);
            labels.Clear();
        }
    }

    /// <summary>
    /// Treats a null point as zero, so the middle-value average above still works when a centre
    /// point is absent.
    /// </summary>
    private static double ValueOrZero(DataPoint3 point)
    {
        return point != null ? point.__n8527a891e224136950ff32ca() : 0d;
    }
}
