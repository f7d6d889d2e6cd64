/*
 * Converts a GDI+ GraphicsPath into a ClipPath holding one PathSegmentGroup per subpath, passing
 * every coordinate through graphics.ConvertUnit. The iterator walks subpaths and, inside each
 * subpath, runs of points that share one point type: a line run becomes one LineSegment, and a
 * Bezier run becomes one CurveGroup per cubic curve. Groups start unfilled and become filled when
 * their subpath is closed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathConverter
{
    internal static ClipPath ConvertPath(GraphicsPath path, EmfGraphicsBase graphics)
    {
        ClipPath result = new ClipPath();
        PathSegmentGroup group = new PathSegmentGroup();
        group.SetFilled(false);
        ((PaintTarget)result).Add((ChartPageData)group);
        GraphicsPathIterator iterator = new GraphicsPathIterator(path);

        int subpathStart;
        int subpathEnd;
        bool closed;
        while (iterator.NextSubpath(out subpathStart, out subpathEnd, out closed) > 0)
        {
            // A group that is still empty is reused for the next subpath instead of adding another
            // one.
            if (group.GetItems().Count > 0)
            {
                group = new PathSegmentGroup();
                group.SetFilled(false);
                ((PaintTarget)result).Add((ChartPageData)group);
            }

            byte type;
            int start;
            int end;
            while (iterator.NextPathType(out type, out start, out end) > 0)
            {
                // Only the first run of a group sets its start point, and that point is the
                // subpath's first point.
                if (group.GetItems() == null
                    || group.GetItems().Count == 0)
                {
                    group.SetStartPoint(new PointF(graphics.ConvertUnit(path.PathPoints[subpathStart].X), graphics.ConvertUnit(path.PathPoints[subpathStart].Y)));
                }

                // In PathPointType, 1 is Line and 3 is Bezier.
                if (type == 1)
                {
                    // Coordinates are interleaved as x, y: start 2 and end 4 give three points in
                    // six floats.
                    float[] points = new float[(end - start + 1) * 2];
                    int position = 0;
                    for (int index = start; index <= end; index++)
                    {
                        points[position++] = graphics.ConvertUnit(path.PathPoints[index].X);
                        points[position++] = graphics.ConvertUnit(path.PathPoints[index].Y);
                    }
                    LineSegment line = new LineSegment(points);
                    ((PaintTarget)group).Add((ChartPageData)line);
                }
                else if (type == 3)
                {
                    // A Bezier run must hold 3k+1 points, and each curve shares its end point with
                    // the start of the next one. Start 0 and end 6 give curves over points 0 to 3
                    // and 3 to 6, while end 5 throws.
                    if ((end - start) % 3 != 0)
                    {
                        throw new ApplicationException();
                    }
                    for (int index = start; index < end; index += 3)
                    {
                        BezierCurve curve = default(BezierCurve);
                        curve.SetStart(new PointF(graphics.ConvertUnit(path.PathPoints[index].X), graphics.ConvertUnit(path.PathPoints[index].Y)));
                        curve.SetControl1(new PointF(graphics.ConvertUnit(path.PathPoints[index + 1].X), graphics.ConvertUnit(path.PathPoints[index + 1].Y)));
                        curve.SetControl2(new PointF(graphics.ConvertUnit(path.PathPoints[index + 2].X), graphics.ConvertUnit(path.PathPoints[index + 2].Y)));
                        curve.SetEnd(new PointF(graphics.ConvertUnit(path.PathPoints[index + 3].X), graphics.ConvertUnit(path.PathPoints[index + 3].Y)));
                        CurveGroup curves = new CurveGroup();
                        curves.Add(curve);
                        ((PaintTarget)group).Add((ChartPageData)curves);
                    }
                }
                else
                {
                    // Any other point type stops the conversion, and the message ends with the
                    // type number.
                    throw new NotImplementedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("偩䕆䕕嘀婂⸳⸳启?", 5) + type.ToString());
                }

                if (closed)
                {
                    group.SetFilled(true);
                }
            }
        }
        return result;
    }
}
