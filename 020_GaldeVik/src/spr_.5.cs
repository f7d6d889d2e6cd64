/*
 * Fits a shared orientation and a bounding outline to groups of laid-out items inside a
 * width-by-height area. The group-list method runs only the angle refinement on each group: it
 * folds each item's Weight2 and MinValue into a group angle, re-aligns the items to that angle,
 * then may snap the angle to the perpendicular of a run of item corners along the left or top
 * border. ᜁ reads the group's Weight2, then re-aligns and sorts the items. It picks the outermost
 * item edges by where they cross those borders, intersects them into four corner points and
 * derives MinValue and MaxValue. Both methods sort group.Items in place and rewrite the items'
 * edges, so running the refinement first lets ᜁ build the outline on the refined angle.
 */
using System;
using System.Collections;


using System.Drawing;

using System.Drawing.Design;

using System.Drawing.Drawing2D;





using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;

using System.Security.Permissions;

using System.Security.Cryptography;


using System.Web;

using System.Windows.Forms;

using System.Windows.Forms.Design;


using System.Xml.Serialization;

using System.Resources;


internal class sprᤷ
{
    /// <summary>
    /// Calls only the MarginNode overload of ᜀ (the angle refinement) for each group, not ᜁ. Every
    /// element must be a MarginNode, or the foreach cast throws.
    /// </summary>
    public static void ᜀ(ArrayList groups, int width, int height)
    {
        foreach (MarginNode group in groups)
        {
            ᜀ(group, width, height);
        }
    }

    /// <summary>
    /// Needs group.Weight2 to be set beforehand. With no items it returns at once and leaves every
    /// group field untouched.
    /// </summary>
    public static void ᜁ(MarginNode group, int width, int height)
    {
        if (group.Items.Count < 1)
        {
            return;
        }

        // The left and top borders of the area are reference lines: each item edge is ranked by
        // where it crosses one of them.
        LineVector leftBorder = new LineVector(new Point(0, 0), new Point(0, height - 1));
        LineVector topBorder = new LineVector(new Point(0, 0), new Point(width - 1, 0));
        // Sentinels of ±1e9 let any ordinary crossing replace them on the first comparison.
        PointF minLeft = new PointF(1E+09f, 1E+09f);
        PointF maxLeft = new PointF(-1E+09f, -1E+09f);
        PointF minTop = new PointF(1E+09f, 1E+09f);
        PointF maxTop = new PointF(-1E+09f, -1E+09f);

        // Re-aligns each item to the group angle before ranking, so all the edges compared below
        // share one orientation.
        foreach (LayoutNode line in group.Items)
        {
            ShapeOutlines.AlignToEdge(line, group.Weight2, width, height);
            ShapeOutlines.ProjectCorners(line, group.Weight2, width, height);
        }

        // Sorting decides which item is Items[0]. Its edges are the fallback for any edge kind
        // that no item gets to replace below.
        group.Items.Sort();
        group.BottomEdge = ((LayoutNode)group.Items[0]).BottomEdge;
        group.TopEdge = ((LayoutNode)group.Items[0]).TopEdge;
        group.LeftEdge = ((LayoutNode)group.Items[0]).LeftEdge;
        group.RightEdge = ((LayoutNode)group.Items[0]).RightEdge;

        // TopEdge keeps the smallest Y on the left border and RightEdge the largest. BottomEdge
        // keeps the smallest X on the top border and LeftEdge the largest. The strict comparisons
        // keep the earlier item on ties.
        foreach (LayoutNode line in group.Items)
        {
            PointF crossing;
            if (GeometryUtils.TryIntersect(line.TopEdge, leftBorder, out crossing) && crossing.Y < minLeft.Y)
            {
                minLeft = crossing;
                group.TopEdge = line.TopEdge;
            }
            if (GeometryUtils.TryIntersect(line.RightEdge, leftBorder, out crossing) && maxLeft.Y < crossing.Y)
            {
                maxLeft = crossing;
                group.RightEdge = line.RightEdge;
            }
            if (GeometryUtils.TryIntersect(line.BottomEdge, topBorder, out crossing) && crossing.X < minTop.X)
            {
                minTop = crossing;
                group.BottomEdge = line.BottomEdge;
            }
            if (GeometryUtils.TryIntersect(line.LeftEdge, topBorder, out crossing) && maxTop.X < crossing.X)
            {
                maxTop = crossing;
                group.LeftEdge = line.LeftEdge;
            }
        }

        // Origin2 lies on both TopEdge and BottomEdge and is the start point for both distances
        // below. Center is on TopEdge and Anchor is on BottomEdge.
        GeometryUtils.TryIntersect(group.TopEdge, group.BottomEdge, out group.Origin2);
        GeometryUtils.TryIntersect(group.TopEdge, group.LeftEdge, out group.Center);
        GeometryUtils.TryIntersect(group.RightEdge, group.BottomEdge, out group.Anchor);
        GeometryUtils.TryIntersect(group.RightEdge, group.LeftEdge, out group.Offset);

        // Above π/4 either way, MinValue is measured along BottomEdge (Origin2 to Anchor);
        // otherwise it is measured along TopEdge (Origin2 to Center). For example, Weight2 = 1.0
        // exceeds 0.785, so MinValue = |Origin2 − Anchor|.
        if (Math.PI / 4.0 < Math.Abs(group.Weight2))
        {
            group.MinValue = GeometryUtils.Distance(group.Origin2, group.Anchor);
            group.MaxValue = GeometryUtils.Distance(group.Origin2, group.Center);
            return;
        }
        group.MinValue = GeometryUtils.Distance(group.Origin2, group.Center);
        group.MaxValue = GeometryUtils.Distance(group.Origin2, group.Anchor);
    }

    /// <summary>
    /// Rebuilds group.Weight2 and group.LeftMargin from the items. With two or more items, it may
    /// then snap Weight2 to the direction of a run of aligned corners.
    /// </summary>
    public static void ᜀ(MarginNode group, int width, int height)
    {
        // tolerance caps the per-step slack when chaining border crossings. maxDeviation is the
        // largest angle difference for which a snapped angle is accepted.
        int tolerance = 5;
        double maxDeviation = 0.2617993877991494;
        // Starting from zero makes the result depend only on these items, not on values left over
        // from an earlier call.
        group.Weight2 = 0.0;
        group.LeftMargin = 0.0;

        foreach (LayoutNode line in group.Items)
        {
            double angle = 0.0;
            double weight = 0.0;
            // The running pair is passed back in, so each successful call builds on the earlier
            // ones. A failed call leaves the pair as it was.
            if (GeometryUtils.TryGetCircleTangent(line.Weight2, line.MinValue, group.Weight2, group.LeftMargin, Math.PI, out angle, out weight))
            {
                group.Weight2 = angle;
                group.LeftMargin = weight;
            }
        }

        // A single item gives no run to fit, so the accumulated angle is kept as is.
        if (group.Items.Count < 2)
        {
            return;
        }

        LineVector leftBorder = new LineVector(new Point(0, 0), new Point(0, height - 1));
        LineVector topBorder = new LineVector(new Point(0, 0), new Point(width - 1, 0));

        // Items are re-aligned to the new angle and then sorted. The sorted order is the order in
        // which the sweeps below build their runs.
        foreach (LayoutNode line in group.Items)
        {
            ShapeOutlines.AlignToEdge(line, group.Weight2, width, height);
            ShapeOutlines.ProjectCorners(line, group.Weight2, width, height);
        }

        group.Items.Sort();

        // For angles over π/4, edges are ranked by Y where they cross the left border; otherwise
        // they are ranked by X on the top border. The two branches mirror each other.
        if (Math.PI / 4.0 < Math.Abs(group.Weight2))
        {
            Point crossing;

            // -1000000 marks a missing crossing. minY starts at the first item's own crossing, so
            // when the loop compares that item with itself it takes the extending branch.
            int minY = -1000000;
            LayoutNode minFirst = (LayoutNode)group.Items[0];
            LayoutNode minLast = (LayoutNode)group.Items[0];
            if (GeometryUtils.TryIntersect(minFirst.TopEdge, leftBorder, out crossing))
            {
                minY = crossing.Y;
            }
            foreach (LayoutNode line in group.Items)
            {
                int y = -1000000;
                // slack is min(5, MinValue of the run's first item), so a first item with MinValue
                // below 1 makes the slack 0.
                int slack = Math.Min(tolerance, (int)minFirst.MinValue);
                if (GeometryUtils.TryIntersect(line.TopEdge, leftBorder, out crossing))
                {
                    y = crossing.Y;
                }
                // A crossing at least slack lower than the last one starts a new run. Example with
                // slack 5 and minY 100: y = 94 passes (94 + 5 = 99 <= 100), so this line becomes
                // both minFirst and minLast, and minY becomes 94.
                if (y + slack <= minY && y < minY)
                {
                    minFirst = line;
                    minLast = line;
                    minY = y;
                }
                else if (minY + slack > y || minY >= y)
                {
                    // A crossing within slack of the last one extends the run and becomes the new
                    // reference, so the run may drift gradually. Continuing the example, y = 97
                    // with minY 94 extends the run, while y = 110 with minY 97 fails both tests
                    // and is skipped.
                    minLast = line;
                    minY = y;
                }
            }

            // Mirror sweep on RightEdge crossings: a run starts on a jump of at least slack to a
            // larger Y.
            int maxY = -1000000;
            LayoutNode maxFirst = (LayoutNode)group.Items[0];
            LayoutNode maxLast = (LayoutNode)group.Items[0];
            if (GeometryUtils.TryIntersect(maxFirst.RightEdge, leftBorder, out crossing))
            {
                maxY = crossing.Y;
            }
            foreach (LayoutNode line in group.Items)
            {
                int y = -1000000;
                int slack = Math.Min(tolerance, (int)maxFirst.MinValue);
                if (GeometryUtils.TryIntersect(line.RightEdge, leftBorder, out crossing))
                {
                    y = crossing.Y;
                }
                if (maxY + slack <= y && maxY < y)
                {
                    maxFirst = line;
                    maxLast = line;
                    maxY = y;
                }
                else if (y + slack > maxY || y >= maxY)
                {
                    maxLast = line;
                    maxY = y;
                }
            }

            // Each run becomes a segment from a corner of its first item to a corner of its last.
            // The perpendicular of the segment's angle is a candidate group angle.
            LineVector firstLine = new LineVector(minFirst.Origin2, minLast.Center);
            LineVector secondLine = new LineVector(maxFirst.Anchor, maxLast.Offset);
            double firstAngle = GeometryUtils.PerpendicularAngle(firstLine.Angle);
            double secondAngle = GeometryUtils.PerpendicularAngle(secondLine.Angle);
            double firstDelta = GeometryUtils.AngleDifference(group.Weight2, firstAngle);
            double secondDelta = GeometryUtils.AngleDifference(group.Weight2, secondAngle);
            // The candidate closer to the current angle wins if it is within maxDeviation, and
            // equal differences pick the second one. If both are too far away, Weight2 keeps its
            // accumulated value.
            if (Math.Min(firstDelta, secondDelta) <= maxDeviation)
            {
                if (firstDelta < secondDelta)
                {
                    group.Weight2 = firstAngle;
                }
                else
                {
                    group.Weight2 = secondAngle;
                }
            }
        }
        else
        {
            // Same procedure on the top border: BottomEdge crossings give the min run and LeftEdge
            // crossings give the max run, both ranked by X.
            Point crossing;

            int minX = -1000000;
            LayoutNode minFirst = (LayoutNode)group.Items[0];
            LayoutNode minLast = (LayoutNode)group.Items[0];
            if (GeometryUtils.TryIntersect(minFirst.BottomEdge, topBorder, out crossing))
            {
                minX = crossing.X;
            }
            foreach (LayoutNode line in group.Items)
            {
                int x = -1000000;
                int slack = Math.Min(tolerance, (int)minFirst.MinValue);
                if (GeometryUtils.TryIntersect(line.BottomEdge, topBorder, out crossing))
                {
                    x = crossing.X;
                }
                if (x + slack <= minX && x < minX)
                {
                    minFirst = line;
                    minLast = line;
                    minX = x;
                }
                else if (minX + slack > x || minX >= x)
                {
                    minLast = line;
                    minX = x;
                }
            }

            int maxX = -1000000;
            LayoutNode maxFirst = (LayoutNode)group.Items[0];
            LayoutNode maxLast = (LayoutNode)group.Items[0];
            if (GeometryUtils.TryIntersect(maxFirst.LeftEdge, topBorder, out crossing))
            {
                maxX = crossing.X;
            }
            foreach (LayoutNode line in group.Items)
            {
                int x = -1000000;
                int slack = Math.Min(tolerance, (int)maxFirst.MinValue);
                if (GeometryUtils.TryIntersect(line.LeftEdge, topBorder, out crossing))
                {
                    x = crossing.X;
                }
                if (maxX + slack <= x && maxX < x)
                {
                    maxFirst = line;
                    maxLast = line;
                    maxX = x;
                }
                else if (x + slack > maxX || x >= maxX)
                {
                    maxLast = line;
                    maxX = x;
                }
            }

            // The corner pairs differ from the steep branch: the segments run from Origin2 to
            // Anchor and from Center to Offset.
            LineVector firstLine = new LineVector(minFirst.Origin2, minLast.Anchor);
            LineVector secondLine = new LineVector(maxFirst.Center, maxLast.Offset);
            double firstAngle = GeometryUtils.PerpendicularAngle(firstLine.Angle);
            double secondAngle = GeometryUtils.PerpendicularAngle(secondLine.Angle);
            double firstDelta = GeometryUtils.AngleDifference(group.Weight2, firstAngle);
            double secondDelta = GeometryUtils.AngleDifference(group.Weight2, secondAngle);
            if (Math.Min(firstDelta, secondDelta) <= maxDeviation)
            {
                if (firstDelta < secondDelta)
                {
                    group.Weight2 = firstAngle;
                }
                else
                {
                    group.Weight2 = secondAngle;
                }
            }
        }
    }
}
