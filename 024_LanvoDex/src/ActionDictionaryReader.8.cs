/*
 * Turns a parsed node into chart geometry. BuildPathCommands reads two length entries from the
 * node's iqz table and writes them back into the table as a formatted string. It then builds a
 * ChartPath, boxes and styles it, and adds it to the layout. BuildCurveSegment converts one
 * curve-type PathSegment into a four-point BezierCurve2, resolving relative coordinates and
 * smooth-command reflections from the previous segment, and records the computed values in the
 * segment's aako table for later segments to read. AppendElement applies a parsed transform to a
 * path or figure, and IsWithinBounds tests a point against an arc segment's rectangle.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class ActionDictionaryReader
{
    internal void BuildPathCommands(PdfDictionary3 node, LayoutNode layout, SizeF size, bool flag)
    {
        // Any exception raised in these steps is caught and discarded, so the method returns
        // normally; any entry already written to node.iqz stays in place.
        try
        {
            string offset = "";
            if (node.iqz.ContainsKey(PdfNamedAction.b("", 11)) || node.iqz.ContainsKey(PdfNamedAction.b("", 11)))
            {
                // Each coordinate defaults to 0 when its own entry is absent, so a single present
                // entry still yields a full offset string.
                float x = 0f;
                float y = 0f;
                if (node.iqz.ContainsKey(PdfNamedAction.b("", 11)))
                {
                    x = ParseLength(node.iqz[PdfNamedAction.b("", 11)].ToString(), PdfNamedAction.b("", 11), node);
                }
                if (node.iqz.ContainsKey(PdfNamedAction.b("", 11)))
                {
                    y = ParseLength(node.iqz[PdfNamedAction.b("", 11)].ToString(), PdfNamedAction.b("", 11), node);
                }
                // The offset string places x and y between three fixed pieces; x.ToString() and
                // y.ToString() use the current culture's number format.
                offset = PdfNamedAction.b("", 11) + x.ToString() + PdfNamedAction.b("", 11) + y.ToString() + PdfNamedAction.b("", 11);
                // An existing entry gets the offset appended to its text rather than replaced,
                // otherwise a new entry is added. This happens before BuildPath, which receives
                // the same node.
                if (node.iqz.ContainsKey(PdfNamedAction.b("", 11)))
                {
                    node.iqz[PdfNamedAction.b("", 11)] = string.Concat(node.iqz[PdfNamedAction.b("", 11)], offset);
                }
                else
                {
                    node.iqz.Add(PdfNamedAction.b("", 11), offset);
                }
            }

            ChartPath path = BuildPath(node, size, flag);
            if (node.iqz.ContainsKey(PdfNamedAction.b("", 11)) || node.iqz.ContainsKey(PdfNamedAction.b("", 11)))
            {
                // izx receives a box from BuildBox only when one of the two checked keys is
                // present.
                path.izx(BuildBox(size, node));
            }
            ApplyStyle(path, node, size, layout);
            // Styling is applied before the path is passed to the layout.
            layout.__n454f63ac30c8322997ef025e((ChartElement)path);
        }
        catch (Exception)
        {
        }
    }

    private void AppendElement(PdfDictionary3 node, ChartElement element, SizeF size)
    {
        // The entry is read directly, without a ContainsKey check, and ParseTransform receives
        // size along with its text.
        TransformMatrix matrix = MatrixFactory.wuc(ParseTransform(node.iqz[PdfNamedAction.b("", 3)].ToString(), size));
        ChartPath path = element as ChartPath;
        if (null != path)
        {
            // When alhv(path.Primary(), null) is true, the matrix goes to Primary() through alhx;
            // otherwise the path itself takes it through jab.
            if (TransformMatrix.alhv(path.Primary(), null))
            {
                path.Primary().alhx(matrix);
            }
            else
            {
                path.jab(matrix);
            }
        }
        else
        {
            // Elements that are neither ChartPath nor PathFigure2 are left untouched.
            PathFigure2 figure = element as PathFigure2;
            if (null != figure)
            {
                figure.olh(matrix);
            }
        }
    }

    private BezierCommand BuildCurveSegment(PdfDictionary3 node, ref PathSegment current, PathSegment previous, bool flag, float x, float y)
    {
        // points holds the start, two control points and end as x,y pairs; a command matching no
        // branch leaves every value at 0, so the curve collapses to (0,0).
        float[] points = new float[8];
        // These lists hold PathCommand values as ints and are tested against the previous
        // segment's command to decide whether reflection applies.
        ArrayList cubicCommands = new ArrayList(new int[] { 9, 10, 11, 12 });
        ArrayList quadraticCommands = new ArrayList(new int[] { 13, 14, 15, 16 });

        if (current.aakm == PathCommand.CurveToAbsolute || current.aakm == PathCommand.CurveToRelative)
        {
            points[0] = x;
            points[1] = y;
            // Relative offsets are added to x but subtracted from y. For example, x=10, y=20,
            // aakn[0]=1 and aakn[1]=2 give the first control point (11, 18).
            if (current.aakm == PathCommand.CurveToRelative)
            {
                points[2] = x + (float)current.aakn[0];
                points[3] = y - (float)current.aakn[1];
                points[4] = x + (float)current.aakn[2];
                points[5] = y - (float)current.aakn[3];
                points[6] = x + (float)current.aakn[4];
                points[7] = y - (float)current.aakn[5];
            }
            else
            {
                points[2] = (float)current.aakn[0];
                points[3] = (float)current.aakn[1];
                points[4] = (float)current.aakn[2];
                points[5] = (float)current.aakn[3];
                points[6] = (float)current.aakn[4];
                points[7] = (float)current.aakn[5];
            }
            foreach (float value in points)
            {
                // Values are appended to aako keyed by its running count, so later segments can
                // read the last pairs at Count-4 through Count-1.
                current.aako.Add(current.aako.Count, value);
            }
        }
        else if (current.aakm == PathCommand.SmoothCurveToAbsolute || current.aakm == PathCommand.SmoothCurveToRelative)
        {
            // The previous segment's aako must hold at least four values. Its pair at Count-4,
            // Count-3 and its last pair at Count-2, Count-1 are passed to ReflectPoint to form the
            // first control point.
            if (cubicCommands.Contains((int)previous.aakm))
            {
                points[0] = x;
                points[1] = y;
                PointF reflected = ReflectPoint(
                    new PointF((float)previous.aako[previous.aako.Count - 4], (float)previous.aako[previous.aako.Count - 3]),
                    new PointF((float)previous.aako[previous.aako.Count - 2], (float)previous.aako[previous.aako.Count - 1]));
                points[2] = reflected.X;
                points[3] = reflected.Y;
            }
            else
            {
                // Without a matching previous command, the first control point equals the current
                // point.
                points[0] = x;
                points[1] = y;
                points[2] = x;
                points[3] = y;
            }
            if (current.aakm == PathCommand.SmoothCurveToRelative)
            {
                points[4] = x + (float)current.aakn[0];
                points[5] = y - (float)current.aakn[1];
                points[6] = x + (float)current.aakn[2];
                points[7] = y - (float)current.aakn[3];
            }
            else
            {
                points[4] = (float)current.aakn[0];
                points[5] = (float)current.aakn[1];
                points[6] = (float)current.aakn[2];
                points[7] = (float)current.aakn[3];
            }
            foreach (float value in points)
            {
                current.aako.Add(current.aako.Count, value);
            }
        }
        else if (current.aakm == PathCommand.QuadraticCurveToAbsolute || current.aakm == PathCommand.QuadraticCurveToRelative)
        {
            float[] quadratic = new float[6];
            quadratic[0] = x;
            quadratic[1] = y;
            if (current.aakm == PathCommand.QuadraticCurveToRelative)
            {
                quadratic[2] = x + (float)current.aakn[0];
                quadratic[3] = y - (float)current.aakn[1];
                quadratic[4] = x + (float)current.aakn[2];
                quadratic[5] = y - (float)current.aakn[3];
            }
            else
            {
                quadratic[2] = (float)current.aakn[0];
                quadratic[3] = (float)current.aakn[1];
                quadratic[4] = (float)current.aakn[2];
                quadratic[5] = (float)current.aakn[3];
            }
            // points is replaced by ArrayUtil.itm's result, which must hold at least eight values
            // because the curve reads indexes 0 to 7; only the six quadratic values are stored in
            // aako.
            points = ArrayUtil.itm(quadratic);
            foreach (float value in quadratic)
            {
                current.aako.Add(current.aako.Count, value);
            }
        }
        else if (current.aakm == PathCommand.SmoothQuadraticCurveToAbsolute || current.aakm == PathCommand.SmoothQuadraticCurveToRelative)
        {
            float[] quadratic = new float[6];
            // Here the reflection pivots on the current point (x, y) rather than on the previous
            // segment's last pair.
            if (quadraticCommands.Contains((int)previous.aakm))
            {
                quadratic[0] = x;
                quadratic[1] = y;
                PointF reflected = ReflectPoint(
                    new PointF((float)previous.aako[previous.aako.Count - 4], (float)previous.aako[previous.aako.Count - 3]),
                    new PointF(x, y));
                quadratic[2] = reflected.X;
                quadratic[3] = reflected.Y;
            }
            else
            {
                quadratic[0] = x;
                quadratic[1] = y;
                quadratic[2] = x;
                quadratic[3] = y;
            }
            if (current.aakm == PathCommand.SmoothQuadraticCurveToRelative)
            {
                quadratic[4] = x + (float)current.aakn[0];
                quadratic[5] = y - (float)current.aakn[1];
            }
            else
            {
                quadratic[4] = (float)current.aakn[0];
                quadratic[5] = (float)current.aakn[1];
            }
            points = ArrayUtil.itm(quadratic);
            foreach (float value in quadratic)
            {
                current.aako.Add(current.aako.Count, value);
            }
        }

        BezierCurve2 curve = default(BezierCurve2);
        curve.aszv(new PointF(points[0], points[1]));
        curve.aszx(new PointF(points[2], points[3]));
        curve.aszy(new PointF(points[4], points[5]));
        curve.aszw(new PointF(points[6], points[7]));
        return new BezierCommand(curve);
    }

    private static bool IsWithinBounds(float x, float y, ArcSegments.ArcSegment2 segment)
    {
        // Both edges are inclusive. With aalr=5 and aalt=10, any x from 5 to 15 passes, and y is
        // tested the same way against aals and aalu.
        bool insideX = x >= segment.aalr && x <= segment.aalr + segment.aalt;
        bool insideY = y >= segment.aals && y <= segment.aals + segment.aalu;
        return insideX && insideY;
    }
}
