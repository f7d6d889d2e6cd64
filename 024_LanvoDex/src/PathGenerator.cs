/*
 * Converts an ordered list of outline points into a GraphicsPath3 made of closed Bezier segments,
 * one segment per contour. Points are read from the ItemList in order. On-curve and straight
 * points become line entries, and off-curve points become quadratic curves. A midpoint is
 * synthesized between two consecutive off-curve points. BuildPathSegments and SwapContourStart
 * share the contourStart field, so each contour is closed back to its own first point while the
 * following contour's first point takes over as the stored start.
 */
using System.Drawing;

internal class PathGenerator
{
    private const int Resolution = 1024;
    private readonly ItemList points;
    private PointInfo contourStart;

    public PathGenerator(int count)
    {
        // A count of zero makes this a float division by zero, which yields infinity instead of
        // throwing; a count of 2048 passes 0.5.
        points = new ItemList((float)Resolution / count);
    }

    public ItemList Points
    {
        get { return points; }
    }

    public GraphicsPath3 BuildPath()
    {
        return BuildPathSegments(true);
    }

    public GraphicsPath3 BuildPathSegments(bool flipY)
    {
        // Negating Y flips the outline vertically, and BuildPath always requests this flip.
        int sign = flipY ? -1 : 1;
        GraphicsPath3 path = new GraphicsPath3();
        BezierSegment2 segment = new BezierSegment2();

        contourStart = points.GetPoint(0);
        contourStart.SetContourStart(true);
        PointInfo previous = contourStart;
        segment.Add(new IPointList(new float[] { contourStart.GetX(), sign * contourStart.GetY() }));

        int index = 1;
        // The loop runs one step past the last index so the final contour is also brought back to
        // its stored start.
        while (index <= points.GetCount())
        {
            // At a contour end or past the last point, the stored start is returned and revisited
            // to close the contour, and the fetched point, if not null, becomes the new start.
            PointInfo current = index >= points.GetCount() || previous.IsContourEnd()
                ? SwapContourStart(points.GetPoint(index))
                : points.GetPoint(index);

            if (current.IsOnCurve() || current.IsStraight())
            {
                segment.Add(new IPointList(new float[] { current.GetX(), sign * current.GetY() }));
            }
            else
            {
                PointInfo next = index + 1 >= points.GetCount() || current.IsContourEnd()
                    ? SwapContourStart(points.GetPoint(index + 1))
                    : points.GetPoint(index + 1);

                if (next.IsOnCurve())
                {
                    segment.Add(new BezierShape(
                        new PointF((float)previous.GetX(), (float)(sign * previous.GetY())),
                        new PointF((float)current.GetX(), (float)(sign * current.GetY())),
                        new PointF((float)next.GetX(), (float)(sign * next.GetY()))));
                    previous = current;
                    current = next;
                    index++;
                }
                else
                {
                    // Two off-curve points in a row imply an on-curve midpoint: current X 100 and
                    // next X 140 give dx 20 and a middle point at X 120.
                    int dx = AngleMath.Round((next.GetX() - current.GetX()) / 2f);
                    int dy = AngleMath.Round((next.GetY() - current.GetY()) / 2f);
                    PointInfo middle = new PointInfo(dx, dy, current.GetX() + dx, current.GetY() + dy, true, false);
                    segment.Add(new BezierShape(
                        new PointF((float)previous.GetX(), (float)(sign * previous.GetY())),
                        new PointF((float)current.GetX(), (float)(sign * current.GetY())),
                        new PointF((float)middle.GetX(), (float)(sign * middle.GetY()))));
                    previous = current;
                    current = middle;
                }
            }

            // Finishing a contour seals the segment into the path and reloads current from the
            // list, so the next contour begins from its own first point.
            if (previous.IsContourEnd())
            {
                segment = CloseSegment(segment, path);
                if (index < points.GetCount())
                    current = points.GetPoint(index);
            }

            previous = current;
            index++;
        }

        if (contourStart != null)
            segment.Add(new IPointList(new float[] { contourStart.GetX(), sign * contourStart.GetY() }));

        CloseSegment(segment, path);
        return path;
    }

    private static BezierSegment2 CloseSegment(BezierSegment2 segment, GraphicsPath3 path)
    {
        segment.SetClosed(true);
        path.Add(segment);
        return new BezierSegment2();
    }

    private PointInfo SwapContourStart(PointInfo next)
    {
        PointInfo start = contourStart;
        if (next != null)
        {
            contourStart = next;
            contourStart.SetContourStart(true);
        }
        return start;
    }
}
