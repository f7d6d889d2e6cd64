/*
 * Draws the bars of a category chart for the current rotation angle. A time-oriented category axis
 * is handed to PlaceNodes instead. Otherwise the plot width is split into equal slots, and each
 * point's value becomes a height measured from the base value. ComputeArcPoints turns that height
 * into corner points, and each series' bars go to DrawPointGroups and its labels to DrawLabels.
 * The angle decides the order of series and categories, and both buffers are cleared after each
 * series so no series is drawn twice.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    /// <summary>
    /// Lays out the bars of every series in drawing order for the current rotation and draws them with their labels.
    /// </summary>
    internal static void Flatten(Canvas context, PageRenderer2 renderer, float depth, double baseValue, int categoryCount)
    {
        SegmentCollection sheets = renderer.Sheets();
        AxisScale3 valueAxis = renderer.TopMargin();
        AxisScale3 categoryAxis = renderer.LeftMargin();

        if (categoryAxis.Orientation() == Orientation2.Time)
        {
            PlaceNodes(context, renderer, depth, baseValue);
            return;
        }

        // Both renderer values are read as percentages, so 150 becomes 1.5.
        float gapRatio = renderer.CellWidth() / 100f;
        float overlapRatio = renderer.CellHeight() / 100f;
        ArrayList labels = new ArrayList();

        // On a logarithmic axis the maximum, minimum and base are all converted to log space, so
        // the height ratio below stays linear in that space.
        double maximum = valueAxis.IsLogarithmic() ? valueAxis.ToLogValue(valueAxis.Maximum()) : valueAxis.Maximum();
        double minimum = valueAxis.IsLogarithmic() ? valueAxis.ToLogValue(valueAxis.Minimum()) : valueAxis.Minimum();
        baseValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogValue(baseValue) : baseValue;

        // When true, each category gets its own slot and the bar sits at the slot centre.
        // Otherwise categories fall on slot boundaries, giving one slot fewer than categories.
        bool betweenCategories = categoryAxis.IsCrossBetween() || renderer.IsLayoutDirty();

        int slotCount;
        if (betweenCategories)
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            // A single category would leave zero slots and divide by zero below, so one slot is
            // used instead.
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // For example, a 400-wide plot with 5 categories gives 80 per slot when between
        // categories, or 100 per slot over 4 slots otherwise.
        float slotWidth = renderer.HeaderStyle().GetWidth() / slotCount;
        // With slotWidth 80, gapRatio 1.5 and overlapRatio 0.5, barDepth is 80 * 1.5 / 1.5 = 80.
        float barDepth = slotWidth * gapRatio / (1f + overlapRatio);
        ArrayList pending = new ArrayList();
        IList series = sheets.GetItems();

        var angle = renderer.Padding();

        // Angles below 0 or at or above 360 match neither branch, so nothing is drawn for them.
        if ((angle >= 0 && angle < 90) || (angle >= 180 && angle < 270))
        {
            for (int x = 0; x < series.Count; x++)
            {
                // Series run last to first here; the 180–270 range and a reversed depth axis each
                // flip that order again. For example, with 3 series at angle 200, x = 0 gives 2
                // and then 0.
                int seriesIndex = series.Count - 1 - x;
                if (angle >= 180 && angle < 270)
                {
                    seriesIndex = series.Count - 1 - seriesIndex;
                }
                if (renderer.CenterMargin().IsReversed())
                {
                    seriesIndex = series.Count - 1 - seriesIndex;
                }

                DataSeries2 current = (DataSeries2)series[seriesIndex];
                int order = current.GetIndex();
                PointCollection points = current.GetPoints();

                for (int category = 0; category < categoryCount; category++)
                {
                    int slot = category;
                    // Between 180 and 270 the slots are walked right to left.
                    if (angle >= 180 && angle < 270)
                    {
                        slot = categoryCount - 1 - slot;
                    }

                    float position = slotWidth * slot;
                    // Slot 2 with width 80 and plot X 50 gives 210, or 250 after the half-slot
                    // shift.
                    position = renderer.HeaderStyle().GetX() + position;
                    if (betweenCategories)
                    {
                        position += slotWidth / 2f;
                    }

                    int pointIndex = slot;
                    // A reversed category axis mirrors which point is read, separately from the
                    // slot mirroring, so both flips can cancel.
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - slot;
                    }

                    DataPoint point = points.GetPoint(pointIndex);
                    if (point == null || point.IsEmpty())
                    {
                        // An empty point still adds a null entry to pending in this branch.
                        pending.Add(null);
                        continue;
                    }

                    double value = valueAxis.ToAxisValue(point.GetValue());
                    // The value's distance below the base is scaled by the plot height over the
                    // axis range. With base 0, value 25, range 0–100 and height 200, the result is
                    // -50. A reversed value axis flips the sign.
                    float height = (float)(baseValue - value) / (float)(maximum - minimum) * renderer.HeaderStyle().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }

                    object[] entry = new object[2];
                    entry[0] = point;
                    // ComputeArcPoints receives the series order counted from 1 and the total
                    // series count along with the bar geometry.
                    entry[1] = ComputeArcPoints(context, renderer, depth, height, position, barDepth, order + 1, series.Count);
                    pending.Add(entry);

                    int corner = 0;
                    // In this branch the test holds only between 180 and 270, so the label anchors
                    // on element 1 of the corner points.
                    if (angle >= 90 && angle < 270)
                    {
                        corner = 1;
                    }

                    // Each label record holds the series order, the point index and the anchor
                    // point.
                    object[] label = new object[3];
                    label[0] = order;
                    label[1] = pointIndex;
                    label[2] = ((PointF[])entry[1])[corner];
                    labels.Add(label);
                }

                // Each series is drawn and cleared before the next one starts, so bars and labels
                // are layered series by series.
                DrawPointGroups(context, renderer, pending);
                pending.Clear();
                DrawLabels(context, renderer, labels);
                labels.Clear();
            }
            return;
        }

        if ((angle >= 90 && angle < 180) || (angle >= 270 && angle < 360))
        {
            // Series run first to last here, reversed for 270–360 and flipped again by a reversed
            // depth axis.
            for (int index = 0; index < series.Count; index++)
            {
                int seriesIndex = index;
                if (angle >= 270 && angle < 360)
                {
                    seriesIndex = series.Count - 1 - seriesIndex;
                }
                if (renderer.CenterMargin().IsReversed())
                {
                    seriesIndex = series.Count - 1 - seriesIndex;
                }

                DataSeries2 current = (DataSeries2)series[seriesIndex];
                int order = current.GetIndex();
                PointCollection points = current.GetPoints();

                for (int category = 0; category < categoryCount; category++)
                {
                    int slot = category;
                    if (angle >= 270 && angle < 360)
                    {
                        slot = categoryCount - 1 - slot;
                    }

                    float position = slotWidth * slot;
                    position = renderer.HeaderStyle().GetX() + position;
                    if (betweenCategories)
                    {
                        position += slotWidth / 2f;
                    }

                    int pointIndex = slot;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - slot;
                    }

                    DataPoint point = points.GetPoint(pointIndex);
                    if (point == null || point.IsEmpty())
                    {
                        // Unlike the first branch, an empty point is skipped without adding a
                        // placeholder.
                        continue;
                    }

                    double value = valueAxis.ToAxisValue(point.GetValue());
                    float height = (float)(baseValue - value) / (float)(maximum - minimum) * renderer.HeaderStyle().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }

                    object[] entry = new object[2];
                    entry[0] = point;
                    entry[1] = ComputeArcPoints(context, renderer, depth, height, position, barDepth, order + 1, series.Count);
                    pending.Add(entry);

                    int corner = 0;
                    // In this branch the test holds only between 90 and 180, so the label uses
                    // corner 1 there and corner 0 for 270–360.
                    if (angle >= 90 && angle < 270)
                    {
                        corner = 1;
                    }

                    object[] label = new object[3];
                    label[0] = order;
                    label[1] = pointIndex;
                    label[2] = ((PointF[])entry[1])[corner];
                    labels.Add(label);
                }

                DrawPointGroups(context, renderer, pending);
                pending.Clear();
                DrawLabels(context, renderer, labels);
                labels.Clear();
            }
        }
    }
}
