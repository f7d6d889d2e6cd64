/*
 * Draws a 3D column-style chart whose categories are integer values that the AxisGridPainter
 * helpers truncate and count into horizontal slots, and places a data label on each drawn point.
 * PlaceNodes picks the series and category order from the view angle returned by
 * renderer.Padding() and from the axis reversal flags. For each point it computes an x position
 * and a scaled height, gets corner points from ComputeArcPoints, and hands each series' groups and
 * label anchors to DrawPointGroups and then DrawLabels. InsertSorted, GetOffsetPoint and
 * ComputeLabelPoint are ordering and label-anchor helpers, and DrawLabels measures, positions and
 * draws each label.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    /// <summary>
    /// depth is passed through to ComputeArcPoints, and baseValue is the axis value at which a
    /// point's height is zero.
    /// </summary>
    private static void PlaceNodes(Canvas context, PageRenderer2 renderer, float depth, double baseValue)
    {
        SegmentCollection collection = renderer.Sheets();
        AxisScale3 valueAxis = renderer.TopMargin();
        AxisScale3 categoryAxis = renderer.LeftMargin();
        AxisScale3 seriesAxis = renderer.CenterMargin();
        // CellWidth and CellHeight are read as percentages, so a value of 80 becomes 0.8.
        float widthRatio = renderer.CellWidth() / 100f;
        float heightRatio = renderer.CellHeight() / 100f;
        ArrayList labels = new ArrayList();
        ScaleInfo scale = categoryAxis.GetScaleInfo();
        int minimum = (int)categoryAxis.Minimum();
        int maximum = (int)categoryAxis.Maximum();
        // When this is true, one extra slot is reserved and every x is moved to the middle of its
        // slot instead of its left edge.
        bool between = categoryAxis.CrossesBetween() || renderer.IsLayoutDirty();

        int slots;
        if (between)
        {
            // For example, a count of 11 between the minimum and maximum gives 12 slots here.
            slots = AxisGridPainter.CountMonthsBetween(scale, maximum, minimum, renderer.IsPrintable()) + 1;
        }
        else
        {
            slots = AxisGridPainter.CountMonthsBetween(scale, maximum, minimum, renderer.IsPrintable());
            // Forcing at least one slot keeps the division below from dividing by zero when the
            // minimum and maximum fall in the same unit.
            if (slots == 0)
            {
                slots = 1;
            }
        }

        float slotWidth = renderer.HeaderStyle().Width() / slots;
        // Example: slotWidth 50, widthRatio 0.8 and heightRatio 0.25 give 50 * 0.8 / 1.25 = 32.
        float barWidth = slotWidth * widthRatio / (1f + heightRatio);
        ArrayList groups = new ArrayList();
        IList seriesList = collection.Series();
        ArrayList categories = LayoutSolver.CollectNodes(renderer.Sheets().Categories(), renderer.IsPrintable());
        int categoryCount = categories.Count;
        int angle = renderer.Padding();

        // Angles in [0,90) and [180,270) take this branch, and [90,180) and [270,360) take the
        // next one, so an angle outside 0–359 draws nothing.
        if ((angle >= 0 && angle < 90) || (angle >= 180 && angle < 270))
        {
            for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++)
            {
                // The default order is last series first. Angles in [180,270) flip it back, and a
                // reversed series axis flips it again. With 3 series, step 0 gives 2, or 0 at
                // 200°, or 2 at 200° with a reversed axis.
                int seriesIndex = seriesList.Count - 1 - seriesStep;
                if (angle >= 180 && angle < 270)
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                if (seriesAxis.IsReversed())
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }

                DataSeries2 series = (DataSeries2)seriesList[seriesIndex];
                int order = series.Index();
                PointCollection points = series.Points();

                for (int step = 0; step < categoryCount; step++)
                {
                    int categoryIndex = step;
                    if (angle >= 180 && angle < 270)
                    {
                        categoryIndex = categoryCount - 1 - categoryIndex;
                    }

                    // Categories pass through ToString and int.Parse, so any category text that is
                    // not an integer throws here.
                    int category = int.Parse(categories[categoryIndex].ToString());
                    category = AxisGridPainter.TruncateDate(scale, category, renderer.IsPrintable());
                    // The slot number is the count from the axis minimum to the truncated
                    // category, and x becomes the header's left edge plus that many slot widths.
                    int offset = AxisGridPainter.CountMonthsBetween(scale, category, (int)categoryAxis.Minimum(), renderer.IsPrintable());
                    float x = renderer.HeaderStyle().Left() + slotWidth * offset;
                    if (between)
                    {
                        x += slotWidth / 2f;
                    }

                    // With a reversed category axis, the point comes from the mirrored end of the
                    // collection, while x still follows categoryIndex.
                    int pointIndex = categoryIndex;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - categoryIndex;
                    }

                    DataPoint point = points.GetPoint(pointIndex);
                    // A null placeholder is added so that groups stays aligned with the
                    // categories. The second branch skips such points without a placeholder.
                    if (point == null || point.IsEmpty())
                    {
                        groups.Add(null);
                        continue;
                    }

                    double value = valueAxis.ToAxisValue(point.Value());
                    // Example: baseValue 0, value 50, an axis range of 100 and a header height of
                    // 200 give -100. The height is negative for values above the base.
                    float height = (float)(baseValue - value) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * renderer.HeaderStyle().Height();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }

                    object[] group = new object[2];
                    group[0] = point;
                    // The group pairs the DataPoint with the PointF array returned by
                    // ComputeArcPoints. The 1-based series order and the series count are passed
                    // along with it.
                    group[1] = ComputeArcPoints(context, renderer, depth, height, x, barWidth, order + 1, seriesList.Count);
                    groups.Add(group);

                    // The label anchor is corner 0 of the computed points, or corner 1 for angles
                    // in [90,270). In this branch only [180,270) reaches corner 1.
                    int corner = 0;
                    if (angle >= 90 && angle < 270)
                    {
                        corner = 1;
                    }
                    // These entries have three items, so DrawLabels centres each label on its
                    // anchor.
                    labels.Add(new object[] { order, pointIndex, ((PointF[])group[1])[corner] });
                }

                // Groups and labels are drawn and cleared once per series. Each series is
                // therefore finished, with its labels drawn after its groups, before the next
                // series starts.
                DrawPointGroups(context, renderer, groups);
                groups.Clear();
                DrawLabels(context, renderer, labels);
                labels.Clear();
            }
        }
        else if ((angle >= 90 && angle < 180) || (angle >= 270 && angle < 360))
        {
            for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++)
            {
                // This branch starts from the first series. Angles in [270,360) and a reversed
                // series axis each mirror that order.
                int seriesIndex = seriesStep;
                if (angle >= 270 && angle < 360)
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                if (seriesAxis.IsReversed())
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }

                DataSeries2 series = (DataSeries2)seriesList[seriesIndex];
                int order = series.Index();
                PointCollection points = series.Points();

                for (int step = 0; step < categoryCount; step++)
                {
                    int categoryIndex = step;
                    if (angle >= 270 && angle < 360)
                    {
                        categoryIndex = categoryCount - 1 - categoryIndex;
                    }

                    int category = int.Parse(categories[categoryIndex].ToString());
                    category = AxisGridPainter.TruncateDate(scale, category, renderer.IsPrintable());
                    int offset = AxisGridPainter.CountMonthsBetween(scale, category, (int)categoryAxis.Minimum(), renderer.IsPrintable());
                    float x = renderer.HeaderStyle().Left() + slotWidth * offset;
                    if (between)
                    {
                        x += slotWidth / 2f;
                    }

                    int pointIndex = categoryIndex;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - categoryIndex;
                    }

                    DataPoint point = points.GetPoint(pointIndex);
                    if (point == null || point.IsEmpty())
                    {
                        // Unlike the first branch, an empty point leaves no null entry in groups.
                        continue;
                    }

                    double value = valueAxis.ToAxisValue(point.Value());
                    float height = (float)(baseValue - value) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * renderer.HeaderStyle().Height();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }

                    object[] group = new object[2];
                    group[0] = point;
                    group[1] = ComputeArcPoints(context, renderer, depth, height, x, barWidth, order + 1, seriesList.Count);
                    groups.Add(group);

                    int corner = 0;
                    if (angle >= 90 && angle < 270)
                    {
                        corner = 1;
                    }
                    labels.Add(new object[] { order, pointIndex, ((PointF[])group[1])[corner] });
                }

                DrawPointGroups(context, renderer, groups);
                groups.Clear();
                DrawLabels(context, renderer, labels);
                labels.Clear();
            }
        }
    }

    /// <summary>
    /// Keeps entries ordered by a key of entry[2] + entry[3] rounded by adding 0.5 and truncating.
    /// The list is ascending when renderer.Gap() is negative and descending otherwise. Both items
    /// must be boxed floats, or the casts throw.
    /// </summary>
    private static void InsertSorted(double value, object[] entry, ArrayList entries, AxisScale3 axis)
    {
        PageRenderer2 renderer = axis.Owner();
        int position = (int)((float)entry[2] + (float)entry[3] + 0.5);
        if (entries.Count == 0)
        {
            entries.Add(entry);
            return;
        }

        for (int index = 0; index < entries.Count; index++)
        {
            object[] current = (object[])entries[index];
            int currentPosition = (int)((float)current[2] + (float)current[3] + 0.5);
            bool before;
            // Example with Gap negative: existing keys [10, 20] and a new key of 15 give an insert
            // at index 1.
            if (renderer.Gap() < 0)
            {
                if (position < currentPosition)
                {
                    entries.Insert(index, entry);
                    return;
                }
                if (position == currentPosition)
                {
                    // On an equal key, the sign of value decides whether the entry goes before or
                    // after the match. A reversed axis swaps the rule, and value 0 always goes
                    // after.
                    if (axis.IsReversed())
                    {
                        before = value < 0d;
                    }
                    else
                    {
                        before = value > 0d;
                    }
                    entries.Insert(before ? index : index + 1, entry);
                    return;
                }
            }
            else
            {
                if (position > currentPosition)
                {
                    entries.Insert(index, entry);
                    return;
                }
                if (position == currentPosition)
                {
                    if (axis.IsReversed())
                    {
                        before = value > 0d;
                    }
                    else
                    {
                        before = value < 0d;
                    }
                    entries.Insert(before ? index : index + 1, entry);
                    return;
                }
            }

            // If no earlier slot matched, the entry is appended after the last item.
            if (index == entries.Count - 1)
            {
                entries.Add(entry);
                return;
            }
        }
    }

    /// <summary>
    /// Shifts position to the centre of an element of the given size. The horizontal distance is
    /// taken as twice the gap to the header's centre x, and corner 0 or 1 is picked by the side.
    /// The point is then moved vertically by a padding-based amount.
    /// </summary>
    private static PointF GetOffsetPoint(PageRenderer2 renderer, float position, float size, float extent, float baseY, float offset, bool above)
    {
        float half = size / 2f;
        float center = renderer.HeaderStyle().CenterX();
        position += half;
        PointF point = PointF.Empty;
        float distance;
        if (position <= center)
        {
            distance = 2f * (center - position);
            point = GetCornerPoint(renderer, baseY + offset, distance, extent, 0);
        }
        else
        {
            distance = 2f * (position - center);
            point = GetCornerPoint(renderer, baseY + offset, distance, extent, 1);
        }

        // For example, a CellTextRenderer.Padding of 2 moves the point by 5, upward when above is
        // set and downward otherwise.
        float shift = 2 * CellTextRenderer.Padding + 1;
        if (above)
        {
            point.Y -= shift;
        }
        else
        {
            point.Y += shift;
        }
        return point;
    }

    internal static PointF ComputeLabelPoint(PageRenderer2 renderer, float position, float size, float extent, float baseY, float offset)
    {
        // The angle divided by 45 gives an octant. Case 8 covers an angle of exactly 360, and
        // octants outside 0–8 keep shift 0 and side 0.
        int octant = renderer.Padding() / 45;
        float shift = 0f;
        int side = 0;
        switch (octant)
        {
            case 0:
            case 8:
                shift = size / 2f;
                break;
            case 1:
            case 2:
                // Octants 1 and 2 measure from the element's far edge and zero the extent. Octants
                // 5 and 6 measure from its near edge and also zero it.
                shift = size;
                extent = 0f;
                break;
            case 3:
                shift = size / 2f;
                side = 1;
                break;
            case 4:
                shift = size / 2f;
                side = 2;
                break;
            case 5:
            case 6:
                shift = 0f;
                extent = 0f;
                break;
            case 7:
                shift = size / 2f;
                break;
        }

        float center = renderer.HeaderStyle().CenterX();
        position += shift;
        float distance;
        int corner;
        if (position <= center)
        {
            distance = 2f * (center - position);
            // Octants 3 and 4 set side, which selects corners 3 and 2 in place of 0 and 1.
            corner = side != 0 ? 3 : 0;
        }
        else
        {
            distance = 2f * (position - center);
            corner = side != 0 ? 2 : 1;
        }
        // Unlike GetOffsetPoint, only half of the offset is added to baseY here.
        return GetCornerPoint(renderer, baseY + offset / 2f, distance, extent, corner);
    }

    /// <summary>
    /// Each entry holds a series index, a point index, a PointF anchor, and optionally a bool that
    /// is read only when the entry has exactly four items.
    /// </summary>
    internal static void DrawLabels(Canvas context, PageRenderer2 renderer, ArrayList labels)
    {
        SegmentCollection collection = renderer.Sheets();
        for (int index = 0; index < labels.Count; index++)
        {
            object[] entry = (object[])labels[index];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            PointF anchor = (PointF)entry[2];
            bool placed = false;
            bool above = false;
            if (entry.Length == 4)
            {
                placed = true;
                above = (bool)entry[3];
            }

            LabelElement label = collection.GetSeries(seriesIndex).Points().GetPoint(pointIndex).Label();
            // The measure uses the header width, truncated to an int, as its width limit.
            SizeF size = CellTextRenderer.MeasureCellContent(context, renderer.LeftMargin(), collection, seriesIndex, pointIndex, (int)renderer.HeaderStyle().Width());
            float left = anchor.X - size.Width / 2f;
            float top = anchor.Y - size.Height / 2f;
            // With the flag, the label is centred horizontally only. When above is set it sits
            // with its bottom edge on the anchor, otherwise with its top edge on the anchor.
            if (placed)
            {
                if (above)
                {
                    top = anchor.Y - size.Height;
                }
                else
                {
                    top = anchor.Y;
                }
            }

            // The bounds are converted to pixels and Update is called before TextBounds is read
            // for drawing.
            label.Layout().Bounds = new Rectangle(GeometryHelper2.ToPixel(left), GeometryHelper2.ToPixel(top), GeometryHelper2.ToPixelSize(size.Width), GeometryHelper2.ToPixelSize(size.Height));
            label.Layout().Update();
            CellTextRenderer.DrawCellText(context, renderer.LeftMargin(), collection, seriesIndex, pointIndex, label.Layout().TextBounds);
        }
    }
}
