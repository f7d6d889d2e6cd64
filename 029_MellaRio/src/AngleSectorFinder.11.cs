/*
 * Helpers for laying out pie data labels: they sort label index lists by label position, group
 * points whose label bounds touch, measure how far one rectangle sticks out of another, turn
 * values into sweep angles, and measure a drawn pie slice. They also adjust a percent table when
 * its percents don't sum to 100%. The methods share no state. ClusterRectangles passes to
 * ClusterByOverlap, which uses RectanglesTouch and ContainsAll, and MeasureGap and GetPieBounds
 * convert integer rectangles before delegating.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct AngleSectorFinder
{
    /// <summary>
    /// Quicksort-style sort, in place, of a range of point indices by their label Position. It
    /// returns untouched when the range has fewer than two items or start or end is at or past
    /// Count. Items that go before the pivot are moved to the front of the range in reverse order
    /// of discovery.
    /// </summary>
    private static void SortSegment(DataSeries2 series, ArrayList labelsList, int start, int end, bool ascending)
    {
        if (end >= labelsList.Count || start >= labelsList.Count || end <= start)
            return;

        LabelElement pivot = series.GetPoints().GetPoint((int)labelsList[start]).GetLabel();
        int moved = 0;

        for (int i = start + 1; i <= end; i++)
        {
            LabelElement current = series.GetPoints().GetPoint((int)labelsList[i]).GetLabel();
            bool goesBefore = ascending
                ? current.Position < pivot.Position
                : current.Position > pivot.Position;

            if (goesBefore)
            {
                // Inserting at start shifts item i to i+1, so that slot is removed next. With
                // positions [5,2,8,1] the list becomes [1,2,5,8] and moved=2, so the pivot lands
                // at start+moved.
                labelsList.Insert(start, labelsList[i]);
                labelsList.RemoveAt(i + 1);
                moved++;
            }
        }

        // The pivot now sits at start+moved and is left out of both recursive ranges.
        SortSegment(series, labelsList, start, start + moved - 1, ascending);
        SortSegment(series, labelsList, start + moved + 1, end, ascending);
    }

    //"true" means the rectangles touch or overlap
    private static bool RectanglesTouch(RectangleF r1, RectangleF r2, float epsilon)
    {
        r1 = new RectangleF(r1.X, r1.Y, r1.Width, r1.Height);
        r2 = new RectangleF(r2.X, r2.Y, r2.Width, r2.Height);

        // Only r1 is checked for zero size, so a zero-sized r2 can still touch a non-empty r1.
        if (r1.Width == 0f || r1.Height == 0f)
            return false;

        // Each side grows by epsilon/2, so rectangles up to epsilon apart count as touching.
        r1.Inflate(epsilon / 2f, epsilon / 2f);
        r2.Inflate(epsilon / 2f, epsilon / 2f);

        // The second pass swaps the rectangles so both orders of the test are tried.
        for (int pass = 0; pass < 2; pass++)
        {
            bool sharesColumn = r2.Left <= r1.Right && r2.Right >= r1.Left;

            if (sharesColumn)
            {
                if (r2.Bottom >= r1.Top && r2.Top <= r1.Bottom)
                    return true;
                if (r2.Top >= r1.Top && r2.Top <= r1.Bottom)
                    return true;
            }

            RectangleF swap = r1;
            r1 = r2;
            r2 = swap;
        }

        return false;
    }

    private static ArrayList ClusterRectangles(DataSeries2 series, Rectangle area)
    {
        return ClusterByOverlap(series, GeometryHelper2.ToRectangleF(area));
    }

    private static ArrayList ClusterByOverlap(DataSeries2 series, RectangleF area)
    {
        float epsilon = BaseScale;
        PointCollection points = series.GetPoints();
        ArrayList groups = new ArrayList();

        for (int index = 0; index < points.Count; index++)
        {
            // Only points whose label mode is Default start a group.
            if (points[index].GetDataLabel().GetMode() != DataLabelMode.Default)
                continue;

            ArrayList group = new ArrayList();
            bool touched = false;

            for (int other = 0; other < points.Count; other++)
            {
                if (index == other)
                    continue;

                if (!RectanglesTouch(points.GetPoint(index).GetLabel().Bounds, points.GetPoint(other).GetLabel().Bounds, epsilon))
                    continue;

                // A touch with a non-Default neighbour still makes a group, but that neighbour
                // isn't added, so a group may hold only the index itself.
                touched = true;
                if (points[other].GetDataLabel().GetMode() == DataLabelMode.Default)
                    group.Add(other);
            }

            if (touched)
            {
                group.Add(index);
                // Sorting gives groups with the same members the same order.
                group.Sort();
                groups.Add(group);
            }
        }

        //drop groups that are contained in another group
        for (int l = 0; l < groups.Count; l++)
        {
            ArrayList current = (ArrayList)groups[l];
            for (int o = l + 1; o < groups.Count; o++)
            {
                ArrayList next = (ArrayList)groups[o];
                if (current.Count > next.Count)
                {
                    if (ContainsAll(next, current))
                    {
                        groups.RemoveAt(o);
                        o--;
                    }
                }
                else if (ContainsAll(current, next))
                {
                    // The current group is a subset of a group that is the same size or larger, so
                    // it is dropped. Equal groups therefore keep only the later copy.
                    groups.RemoveAt(l);
                    l--;
                    break;
                }
            }
        }

        return groups;
    }

    /// <summary>
    /// Returns true when every element of items is in container, and also when items is empty.
    /// </summary>
    private static bool ContainsAll(ArrayList items, ArrayList container)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (!container.Contains(items[i]))
                return false;
        }
        return true;
    }

    private static void MeasureGap(Rectangle outer, RectangleF inner, ref float gap)
    {
        MeasureEdgeGap(GeometryHelper2.ToRectangleF(outer), inner, ref gap);
    }

    /// <summary>
    /// Raises gap to the largest distance inner extends past any edge of outer, and never lowers
    /// it. With outer (0,0,100,100), inner at X=-5, Y=10, 20 wide and 120 tall, left is 5 and
    /// bottom is 30, so gap becomes at least 30.
    /// </summary>
    private static void MeasureEdgeGap(RectangleF outer, RectangleF inner, ref float gap)
    {
        if (inner.Left < outer.Left)
        {
            float left = outer.Left - inner.Left;
            if (left > gap)
                gap = left;
        }

        if (inner.Top < outer.Top)
        {
            float top = outer.Top - inner.Top;
            if (top > gap)
                gap = top;
        }

        if (inner.Right > outer.Right)
        {
            float right = inner.Right - outer.Right;
            if (right > gap)
                gap = right;
        }

        if (inner.Bottom > outer.Bottom)
        {
            float bottom = inner.Bottom - outer.Bottom;
            if (bottom > gap)
                gap = bottom;
        }
    }

    private static double AngleFraction(double value, double total)
    {
        if (total == 0d)
            return 0d;
        // The sign of value is dropped. For example, 25 of 100 gives 90 degrees.
        return Math.Abs(value) / total * 360d;
    }

    internal static RectangleF GetPieBounds(Rectangle bounds, double startAngle, double sweepAngle)
    {
        RectangleF rect = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        return GetPieOutline(rect, startAngle, sweepAngle);
    }

    internal static RectangleF GetPieOutline(RectangleF bounds, double startAngle, double sweepAngle)
    {
        using (GraphicsPath path = new GraphicsPath())
        using (Pen pen = new Pen(Color.Black, 1f))
        {
            path.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, (float)startAngle, (float)sweepAngle);
            // Widening with a 1-unit pen makes the measured bounds include the stroke around the
            // slice.
            path.Widen(pen);
            return ImageUtil.GetBounds(path);
        }
    }

    /// <summary>
    /// Works only when rowIndex is the last row, and changes the table in place. Column 1 holds a
    /// percent with one trailing character, and column 2 holds an error. Column 0 is lowered where
    /// the percents sum above 1, or raised where they sum below 1.
    /// </summary>
    internal static string[,] InterpolatePercentTable(int rowIndex, string[,] table, int decimals)
    {
        if (rowIndex + 1 != table.GetLength(0))
            return table;

        double percentSum = 0d;
        double largestNegative = double.NegativeInfinity;
        double smallestPositive = double.PositiveInfinity;
        double adjustment = 0d;

        // For decimals 1 the adjustment is 0.005, and for 3 it is 0.0005. For 0 or 2 it stays 0,
        // so no values change.
        if (decimals == 1)
            adjustment = 5d * Math.Pow(10d, (double)(-decimals - 2));
        else if (decimals > 2)
            adjustment = 5d * Math.Pow(10d, (double)(-decimals - 1));

        for (int e = 0; e < table.GetLength(0); e++)
        {
            // Drops the last character, for example "25%" to 25, then adds 0.25 to the sum.
            percentSum += Convert.ToDouble(table[e, 1].Substring(0, table[e, 1].Length - 1)) / 100d;

            double error = Convert.ToDouble(table[e, 2]);
            if (error > largestNegative && error < 0d)
                largestNegative = Convert.ToDouble(table[e, 2]);

            error = Convert.ToDouble(table[e, 2]);
            if (error < smallestPositive && error >= 0d)
                smallestPositive = Convert.ToDouble(table[e, 2]);
        }

        // Every row whose error equals the chosen extreme is adjusted. When no negative error
        // exists, largestNegative stays at negative infinity and no row matches.
        if (percentSum > 1d)
        {
            for (int g = 0; g < table.GetLength(0); g++)
            {
                if (Convert.ToDouble(table[g, 2]) != smallestPositive)
                    continue;

                double value = Convert.ToDouble(table[g, 0]);
                table[g, 0] = (value - adjustment).ToString();
            }
        }
        else if (percentSum < 1d)
        {
            for (int i = 0; i < table.GetLength(0); i++)
            {
                if (Convert.ToDouble(table[i, 2]) != largestNegative)
                    continue;

                double value = Convert.ToDouble(table[i, 0]);
                table[i, 0] = (value + adjustment).ToString();
            }
        }

        return table;
    }
}
