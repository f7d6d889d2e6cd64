/*
 * Measures runs of dark and light pixels in a grayscale image, counting a pixel as dark when its
 * value is below 128. StepToNeighbor walks from a point in one of four directions to the last
 * pixel of the same class, and ComputeCentroid and MeasureCost build on it. ComputeCentroid takes
 * the midpoint of the same-class span through an edge's anchor. MeasureCost traces rays out from
 * just past that span and averages their leading run lengths into a size estimate. NormalizeRows
 * then rewrites raw run lengths as whole multiples of such a size, in place.
 */
using System.Drawing;

internal partial class BarcodeLayout
{
    private static float CellWidth;
    private static float CellHeight;
    private static int MinRunLength;
    private BitGrid cache;
    private FormatInformation context;
    private int selectedIndex = -1;

    internal BarcodeLayout ()
    {
    }

    /// <summary>
    /// The bounds are exclusive on every side, so a point lying exactly on area.Left or area.Top
    /// counts as outside.
    /// </summary>
    private static bool ContainsPoint (Point point, Rectangle area)
    {
        return point.X > area.Left && point.X < area.Right && point.Y > area.Top && point.Y < area.Bottom;
    }

    private static RunList TraceSegment (Point from, Point to, GrayImage image)
    {
        // A count of -1 tells TraceSegmentLimited to take the count from the segment element
        // itself.
        return TraceSegmentLimited (from, to, -1, image);
    }

    private static RunList TraceSegmentLimited (Point from, Point to, int count, GrayImage image)
    {
        int x1 = from.X;
        int x2 = to.X;
        int y1 = from.Y;
        int y2 = to.Y;
        // Only the start is clamped from below and only the end from above, so a start past the
        // right or bottom edge is passed through unchanged.
        if (x1 < 0)
        {
            x1 = 0;
        }
        if (y1 < 0)
        {
            y1 = 0;
        }
        if (y2 >= image.GetHeight ())
        {
            y2 = image.GetHeight () - 1;
        }
        if (x2 >= image.GetWidth ())
        {
            x2 = image.GetWidth () - 1;
        }
        Document2 element = new ShapeElement (x1, y1, x2, y2, image, null, null);
        if (count < 0)
        {
            count = element.GetValue ();
        }
        return element.ComputeRow (count);
    }

    /// <summary>
    /// By the switches, Slot0 walks left, Slot1 up, Slot2 right and Slot3 down. The result is the
    /// last pixel that still matches the start's dark or light class. For example, starting dark at
    /// x=10 and walking left over light x=7 tests 10, 9, 8 and 7, and returns x=8.
    /// </summary>
    private static Point StepToNeighbor (Point start, GrayImage image, Corner corner)
    {
        int startValue = image.GetPixel (start.X, start.Y) < 128 ? 0 : 255;
        int position = 0;
        int limit = 0;
        switch (corner)
        {
            case Corner.Slot0:
                limit = image.GetBounds ().Left;
                position = start.X;
                break;
            case Corner.Slot1:
                limit = image.GetBounds ().Top;
                position = start.Y;
                break;
            case Corner.Slot2:
                limit = image.GetBounds ().Right;
                position = start.X;
                break;
            case Corner.Slot3:
                limit = image.GetBounds ().Bottom;
                position = start.Y;
                break;
        }
        // The loop begins at the start pixel itself, which always matches. When position reaches
        // the limit the loop ends before testing it, so the Left or Top pixel is never checked.
        while (position != limit)
        {
            int x = 0;
            int y = 0;
            int step = 0;
            switch (corner)
            {
                case Corner.Slot0:
                    step = -1;
                    x = position;
                    y = start.Y;
                    break;
                case Corner.Slot1:
                    step = -1;
                    x = start.X;
                    y = position;
                    break;
                case Corner.Slot2:
                    step = 1;
                    x = position;
                    y = start.Y;
                    break;
                case Corner.Slot3:
                    step = 1;
                    x = start.X;
                    y = position;
                    break;
            }
            int value = image.GetPixel (x, y) < 128 ? 0 : 255;
            if (value != startValue)
            {
                switch (corner)
                {
                    case Corner.Slot0:
                        return new Point (x + 1, y);
                    case Corner.Slot1:
                        return new Point (x, y + 1);
                    case Corner.Slot2:
                        return new Point (x - 1, y);
                    case Corner.Slot3:
                        return new Point (x, y - 1);
                }
            }
            position += step;
        }
        // Reaching the limit without a change returns the last pixel inside the image in the
        // stepped direction.
        switch (corner)
        {
            case Corner.Slot0:
                return new Point (image.GetBounds ().Left, start.Y);
            case Corner.Slot1:
                return new Point (start.X, image.GetBounds ().Top);
            case Corner.Slot2:
                return new Point (image.GetBounds ().Right - 1, start.Y);
            case Corner.Slot3:
                return new Point (start.X, image.GetBounds ().Bottom - 1);
        }
        // This is reached only for a corner value outside the four handled slots.
        return start;
    }

    private static Point ComputeCentroid (Edge edge, GrayImage image)
    {
        Point top = StepToNeighbor (edge.GetAnchor (), image, Corner.Slot1);
        Point bottom = StepToNeighbor (edge.GetAnchor (), image, Corner.Slot3);
        Point left = StepToNeighbor (edge.GetAnchor (), image, Corner.Slot0);
        Point right = StepToNeighbor (edge.GetAnchor (), image, Corner.Slot2);
        // Integer division truncates toward the left or top. For left.X=4 and right.X=9, the
        // centre is 4+5/2=6.
        return new Point (left.X + (right.X - left.X) / 2, top.Y + (bottom.Y - top.Y) / 2);
    }

    private static float MeasureCost (Point start, GrayImage image)
    {
        Point top = StepToNeighbor (start, image, Corner.Slot1);
        // Each found point is pushed one pixel further so the ray begins on the first pixel of the
        // other class, not inside the starting span.
        top.Y -= 1;
        Point bottom = StepToNeighbor (start, image, Corner.Slot3);
        bottom.Y += 1;
        Point left = StepToNeighbor (start, image, Corner.Slot0);
        left.X -= 1;
        Point right = StepToNeighbor (start, image, Corner.Slot2);
        right.X += 1;
        // The four rays run from those points to the image edges: up to y=0, down to the bounds'
        // Bottom, left to x=0 and right to the bounds' Right.
        ShapeElement upElement = new ShapeElement (top.X, top.Y, top.X, 0, image, null, null);
        ShapeElement downElement = new ShapeElement (bottom.X, bottom.Y, bottom.X, image.GetBounds ().Bottom, image, null, null);
        ShapeElement leftElement = new ShapeElement (left.X, left.Y, 0, left.Y, image, null, null);
        ShapeElement rightElement = new ShapeElement (right.X, right.Y, image.GetBounds ().Right, left.Y, image, null, null);
        RunList upRuns = upElement.ComputeRow (upElement.GetValue ());
        RunList downRuns = downElement.ComputeRow (downElement.GetValue ());
        RunList leftRuns = leftElement.ComputeRow (leftElement.GetValue ());
        RunList rightRuns = rightElement.ComputeRow (rightElement.GetValue ());
        float upAverage;
        // A direction needs more than three runs before its first three are averaged. Otherwise it
        // scores 0 and is left out of the final mean below.
        if (upRuns.Count > 3)
        {
            upAverage = (upRuns.GetItem (0) + upRuns.GetItem (1) + upRuns.GetItem (2)) / 3f;
        }
        else
        {
            upAverage = 0f;
        }
        float downAverage;
        if (downRuns.Count > 3)
        {
            downAverage = (downRuns.GetItem (0) + downRuns.GetItem (1) + downRuns.GetItem (2)) / 3f;
        }
        else
        {
            downAverage = 0f;
        }
        float leftAverage;
        if (leftRuns.Count > 3)
        {
            leftAverage = (leftRuns.GetItem (0) + leftRuns.GetItem (1) + leftRuns.GetItem (2)) / 3f;
        }
        else
        {
            leftAverage = 0f;
        }
        float rightAverage;
        if (rightRuns.Count > 3)
        {
            rightAverage = (rightRuns.GetItem (0) + rightRuns.GetItem (1) + rightRuns.GetItem (2)) / 3f;
        }
        else
        {
            rightAverage = 0f;
        }
        int used = 0;
        if (upAverage > 0f)
        {
            used++;
        }
        if (downAverage > 0f)
        {
            used++;
        }
        if (leftAverage > 0f)
        {
            used++;
        }
        if (rightAverage > 0f)
        {
            used++;
        }
        // Returning 0 here when every direction failed avoids dividing by zero. As an example,
        // averages of 5, 6, 0 and 4 give used=3 and (5+6+0+4)/3=5.
        if (used == 0)
        {
            return 0f;
        }
        return (upAverage + downAverage + leftAverage + rightAverage) / (float)used;
    }

    /// <summary>
    /// Each length is divided by moduleSize and rounded, with an exact half rounding down. Any run
    /// shorter than one unit becomes 1, so no run is ever set to 0. With moduleSize 4, a length of
    /// 10 gives 2.5 and becomes 2, a length of 11 gives 2.75 and becomes 3, and a length of 3
    /// becomes 1.
    /// </summary>
    private static void NormalizeRows (RunList runs, float moduleSize)
    {
        for (int i = 0; i < runs.Count; i++)
        {
            int length = runs.GetItem (i);
            float ratio = length / moduleSize;
            int whole = (int)(length / moduleSize);
            if (ratio >= 1f)
            {
                float fraction = ratio - (float)whole;
                if (fraction <= 0.5)
                {
                    runs.SetItem (i, whole);
                }
                else
                {
                    runs.SetItem (i, whole + 1);
                }
            }
            else
            {
                runs.SetItem (i, 1);
            }
        }
    }
}
