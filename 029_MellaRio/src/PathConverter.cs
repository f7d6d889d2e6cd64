using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathConverter
{
    internal static ClipPath ConvertPath(GraphicsPath path, EmfGraphicsBase graphics)
    {
        ClipPath result = new ClipPath();
        PathSegmentGroup group = new PathSegmentGroup();
        group.__nad57366865126e55649ecb23(false);
        ((PaintTarget)result).Add((DrawingElement)group);
        GraphicsPathIterator iterator = new GraphicsPathIterator(path);

        int subpathStart;
        int subpathEnd;
        bool closed;
        while (iterator.NextSubpath(out subpathStart, out subpathEnd, out closed) > 0)
        {
            if (group.__n16dc368a89b428b248548431())
            {
                group = new PathSegmentGroup();
                group.__nad57366865126e55649ecb23(false);
                ((PaintTarget)result).Add((DrawingElement)group);
            }

            byte type;
            int start;
            int end;
            while (iterator.NextPathType(out type, out start, out end) > 0)
            {
                if (((PaintTarget)group).GetItems() == null
                    || ((PaintTarget)group).GetItems().Count == 0)
                {
                    group.__nad57366865126e55649ecb23(new PointF(graphics.igb(path.PathPoints[subpathStart].X), graphics.igb(path.PathPoints[subpathStart].Y)));
                }

                if (type == 1)
                {
                    float[] points = new float[(end - start + 1) * 2];
                    int position = 0;
                    for (int index = start; index <= end; index++)
                    {
                        points[position++] = graphics.igb(path.PathPoints[index].X);
                        points[position++] = graphics.igb(path.PathPoints[index].Y);
                    }
                    LineSegment line = new LineSegment(points);
                    ((PaintTarget)group).Add((DrawingElement)line);
                }
                else if (type == 3)
                {
                    if ((end - start) % 3 != 0)
                    {
                        throw new ApplicationException();
                    }
                    for (int index = start; index < end; index += 3)
                    {
                        BezierCurve curve = default(BezierCurve);
                        curve.__nef2d127de37b942baad06145(new PointF(graphics.igb(path.PathPoints[index].X), graphics.igb(path.PathPoints[index].Y)));
                        curve.__n7902699be42c8a8e46fbbb45(new PointF(graphics.igb(path.PathPoints[index + 1].X), graphics.igb(path.PathPoints[index + 1].Y)));
                        curve.__ne7f6c011776e8db7cd330b54(new PointF(graphics.igb(path.PathPoints[index + 2].X), graphics.igb(path.PathPoints[index + 2].Y)));
                        curve.__n4b227777d4dd1fc61c6f884f(new PointF(graphics.igb(path.PathPoints[index + 3].X), graphics.igb(path.PathPoints[index + 3].Y)));
                        CurveGroup curves = new CurveGroup();
                        curves.__nad57366865126e55649ecb23(curve);
                        ((PaintTarget)group).Add((DrawingElement)curves);
                    }
                }
                else
                {
                    throw new NotImplementedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("偩䕆䕕嘀婂⸳⸳启?", 5) + type.ToString());
                }

                if (closed)
                {
                    group.__nad57366865126e55649ecb23(true);
                }
            }
        }
        return result;
    }
}
