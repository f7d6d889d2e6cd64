/*
 * Turns parsed path nodes into drawing objects. ResolveEntries folds two length properties into an
 * offset string on the node, builds a path with ParsePath, optionally applies a ResolveStyle
 * result, then styles the path and hands it to the content stream. ApplyPathEntry parses a
 * transform property into a Matrix3 and applies it to a GraphicsPath2 or CurvePath element.
 * ConvertPathCommand turns one curve command into a BezierCurve wrapped in an ArcSegment,
 * recording its points in the segment's Extras so a following smooth command can reflect the
 * previous control point.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class PathDataParser
{
    /// <summary>
    /// Builds one path from node and adds it to stream; size and flag are passed on to ParsePath,
    /// ResolveStyle and ApplyStyle.
    /// </summary>
    internal void ResolveEntries(ContentNode node, ContentStream2 stream, SizeF size, bool flag)
    {
        // Both coordinates start at zero, so if only one of the two length properties is present
        // the other contributes 0 to the offset string.
        float x = 0f;
        float y = 0f;
        GraphicsPath2 path;
        string offset;
        int key = 8;

        // Any exception from parsing, styling or adding is caught and discarded, so a failing node
        // adds nothing to the stream and the caller is not told.
        try
        {
            offset = "";
            if (node.Properties.ContainsKey(PdfNamedAction.b("", key)) || node.Properties.ContainsKey(PdfNamedAction.b("", key)))
            {
                x = 0f;
                y = 0f;

                if (node.Properties.ContainsKey(PdfNamedAction.b("", key)))
                {
                    // ParseLength receives the raw property text, a key name and the node; the
                    // float it returns becomes x.
                    x = this.ParseLength(node.Properties[PdfNamedAction.b("", key)].ToString(), PdfNamedAction.b("", key), node);
                }
                if (node.Properties.ContainsKey(PdfNamedAction.b("", key)))
                {
                    y = this.ParseLength(node.Properties[PdfNamedAction.b("", key)].ToString(), PdfNamedAction.b("", key), node);
                }

                // The offset text joins three fixed pieces with the default string forms of x and
                // y; for example, x = 5 and y absent gives the pieces around "5" and "0".
                offset = PdfNamedAction.b("", key) + x.ToString() + PdfNamedAction.b("", key) + y.ToString() + PdfNamedAction.b("", key);

                // A missing property is created with the offset, an existing one gets the offset
                // appended, so earlier content is kept ahead of it.
                if (!node.Properties.ContainsKey(PdfNamedAction.b("", key)))
                {
                    node.Properties.Add(PdfNamedAction.b("", key), offset);
                }
                else
                {
                    node.Properties[PdfNamedAction.b("", key)] += offset;
                }
            }

            // The offset property is written before this call so that ParsePath, which receives
            // the node, is called after the node has been updated.
            path = this.ParsePath(node, size, flag);

            if (node.Properties.ContainsKey(PdfNamedAction.b("", key)) || node.Properties.ContainsKey(PdfNamedAction.b("", key)))
            {
                // ResolveStyle's result goes to the path's hyi only when one of the checked
                // properties exists; otherwise the path keeps whatever ParsePath produced.
                path.hyi(this.ResolveStyle(size, node));
            }

            // Styling runs after the optional hyi call and before the path is handed to
            // stream.hxz, so the stream receives the finished path.
            this.ApplyStyle(path, node, size, stream);
            stream.hxz(path);
        }
        catch (Exception)
        {
        }
    }

    private void ApplyPathEntry(ContentNode node, ContentElement element, SizeF size)
    {
        int key = 16;
        // The property text is parsed with the available size into values that MatrixConverter.ufi
        // turns into the matrix applied below.
        Matrix3 matrix = MatrixConverter.ufi(this.ParseTransformValues(node.Properties[PdfNamedAction.b("", key)].ToString(), size));

        GraphicsPath2 path = element as GraphicsPath2;
        if (path != null)
        {
            // When Matrix3.ahbz holds for the path's existing member and null, the new matrix goes
            // to that member's ahcb; otherwise it is passed to hyi on the path itself.
            if (Matrix3.ahbz(path.__nd4735e3a265e16eee03f5971(), null))
            {
                path.__nd4735e3a265e16eee03f5971().ahcb(matrix);
            }
            else
            {
                path.hyi(matrix);
            }
            // Returning here keeps a GraphicsPath2 from also being tested as a CurvePath; elements
            // of neither type are left unchanged.
            return;
        }

        CurvePath curve = element as CurvePath;
        if (curve != null)
        {
            curve.nbr(matrix);
        }
    }

    /// <summary>
    /// Fills points as start, first control, second control, end, and appends the values it
    /// computed to segment.Extras. A command matching no branch leaves all eight values at zero, so
    /// the curve sits at the origin.
    /// </summary>
    private ArcSegment ConvertPathCommand(ContentNode node, ref PathSegment segment, PathSegment previous, bool flag, float currentX, float currentY)
    {
        float[] quadPoints;
        float[] smoothPoints;
        float[] points = new float[8];

        // The previous command's integer value is checked against these lists to decide whether a
        // smooth command can reflect its control point.
        ArrayList cubicCommands = new ArrayList(new int[] { 9, 10, 11, 12 });
        ArrayList quadraticCommands = new ArrayList(new int[] { 13, 14, 15, 16 });

        if (segment.Command == PathCommand.CurveToAbsolute || segment.Command == PathCommand.CurveToRelative)
        {
            points[0] = currentX;
            points[1] = currentY;

            // Relative x offsets are added to currentX but y offsets are subtracted from currentY;
            // with current (10, 20) and offsets (5, 5), the first control becomes (15, 15).
            if (segment.Command == PathCommand.CurveToRelative)
            {
                points[2] = currentX + Convert.ToSingle(segment.Parameters[0]);
                points[3] = currentY - Convert.ToSingle(segment.Parameters[1]);
                points[4] = currentX + Convert.ToSingle(segment.Parameters[2]);
                points[5] = currentY - Convert.ToSingle(segment.Parameters[3]);
                points[6] = currentX + Convert.ToSingle(segment.Parameters[4]);
                points[7] = currentY - Convert.ToSingle(segment.Parameters[5]);
            }
            else
            {
                points[2] = Convert.ToSingle(segment.Parameters[0]);
                points[3] = Convert.ToSingle(segment.Parameters[1]);
                points[4] = Convert.ToSingle(segment.Parameters[2]);
                points[5] = Convert.ToSingle(segment.Parameters[3]);
                points[6] = Convert.ToSingle(segment.Parameters[4]);
                points[7] = Convert.ToSingle(segment.Parameters[5]);
            }

            for (int index = 0; index < points.Length; index++)
            {
                float value = points[index];
                // Extras is keyed by its running count, so these eight values follow any already
                // stored and a later segment finds the end point at Count-2 and Count-1.
                segment.Extras.Add(segment.Extras.Count, value);
            }
        }
        else if (segment.Command == PathCommand.SmoothCurveToAbsolute || segment.Command == PathCommand.SmoothCurveToRelative)
        {
            if (cubicCommands.Contains((int)previous.Command))
            {
                points[0] = currentX;
                points[1] = currentY;
                // After an earlier cubic segment, its last four stored values are its second
                // control and end point; MirrorPoint's result from those two points becomes this
                // curve's first control.
                PointF control = this.MirrorPoint(new PointF(Convert.ToSingle(previous.Extras[previous.Extras.Count - 4]), Convert.ToSingle(previous.Extras[previous.Extras.Count - 3])), new PointF(Convert.ToSingle(previous.Extras[previous.Extras.Count - 2]), Convert.ToSingle(previous.Extras[previous.Extras.Count - 1])));
                points[2] = control.X;
                points[3] = control.Y;
            }
            else
            {
                // With no cubic predecessor, the first control coincides with the current point.
                points[0] = currentX;
                points[1] = currentY;
                points[2] = currentX;
                points[3] = currentY;
            }

            if (segment.Command == PathCommand.SmoothCurveToRelative)
            {
                points[4] = currentX + Convert.ToSingle(segment.Parameters[0]);
                points[5] = currentY - Convert.ToSingle(segment.Parameters[1]);
                points[6] = currentX + Convert.ToSingle(segment.Parameters[2]);
                points[7] = currentY - Convert.ToSingle(segment.Parameters[3]);
            }
            else
            {
                points[4] = Convert.ToSingle(segment.Parameters[0]);
                points[5] = Convert.ToSingle(segment.Parameters[1]);
                points[6] = Convert.ToSingle(segment.Parameters[2]);
                points[7] = Convert.ToSingle(segment.Parameters[3]);
            }

            for (int index = 0; index < points.Length; index++)
            {
                float value = points[index];
                segment.Extras.Add(segment.Extras.Count, value);
            }
        }
        else if (segment.Command == PathCommand.QuadraticCurveToAbsolute || segment.Command == PathCommand.QuadraticCurveToRelative)
        {
            quadPoints = new float[6];
            quadPoints[0] = currentX;
            quadPoints[1] = currentY;

            if (segment.Command == PathCommand.QuadraticCurveToRelative)
            {
                quadPoints[2] = currentX + Convert.ToSingle(segment.Parameters[0]);
                quadPoints[3] = currentY - Convert.ToSingle(segment.Parameters[1]);
                quadPoints[4] = currentX + Convert.ToSingle(segment.Parameters[2]);
                quadPoints[5] = currentY - Convert.ToSingle(segment.Parameters[3]);
            }
            else
            {
                quadPoints[2] = Convert.ToSingle(segment.Parameters[0]);
                quadPoints[3] = Convert.ToSingle(segment.Parameters[1]);
                quadPoints[4] = Convert.ToSingle(segment.Parameters[2]);
                quadPoints[5] = Convert.ToSingle(segment.Parameters[3]);
            }

            // points is replaced by ArcGeometry.hrx's result, which must hold at least eight
            // values because the curve below reads indices 0 to 7.
            points = ArcGeometry.hrx(quadPoints);

            // Only the six quadratic values are stored, not hrx's result, so a later smooth
            // quadratic finds this control point at Count-4 and Count-3.
            for (int index = 0; index < quadPoints.Length; index++)
            {
                float value = quadPoints[index];
                segment.Extras.Add(segment.Extras.Count, value);
            }
        }
        else if (segment.Command == PathCommand.SmoothQuadraticCurveToAbsolute || segment.Command == PathCommand.SmoothQuadraticCurveToRelative)
        {
            smoothPoints = new float[6];

            if (quadraticCommands.Contains((int)previous.Command))
            {
                smoothPoints[0] = currentX;
                smoothPoints[1] = currentY;
                // The previous quadratic control at Count-4 and Count-3 is passed to MirrorPoint
                // together with the current point, which is that curve's end.
                PointF control = this.MirrorPoint(new PointF(Convert.ToSingle(previous.Extras[previous.Extras.Count - 4]), Convert.ToSingle(previous.Extras[previous.Extras.Count - 3])), new PointF(currentX, currentY));
                smoothPoints[2] = control.X;
                smoothPoints[3] = control.Y;
            }
            else
            {
                smoothPoints[0] = currentX;
                smoothPoints[1] = currentY;
                smoothPoints[2] = currentX;
                smoothPoints[3] = currentY;
            }

            if (segment.Command == PathCommand.SmoothQuadraticCurveToRelative)
            {
                smoothPoints[4] = currentX + Convert.ToSingle(segment.Parameters[0]);
                smoothPoints[5] = currentY - Convert.ToSingle(segment.Parameters[1]);
            }
            else
            {
                smoothPoints[4] = Convert.ToSingle(segment.Parameters[0]);
                smoothPoints[5] = Convert.ToSingle(segment.Parameters[1]);
            }

            points = ArcGeometry.hrx(smoothPoints);

            for (int index = 0; index < smoothPoints.Length; index++)
            {
                float value = smoothPoints[index];
                segment.Extras.Add(segment.Extras.Count, value);
            }
        }

        BezierCurve curve = default(BezierCurve);
        curve.anvm(new PointF(points[0], points[1]));
        curve.anvo(new PointF(points[2], points[3]));
        curve.anvl(new PointF(points[4], points[5]));
        curve.anvp(new PointF(points[6], points[7]));
        ArcSegment result = new ArcSegment(curve);

        return result;
    }

    /// <summary>
    /// Inclusive test on both edges: with xjx = 10 and xjz = 5, any x from 10 through 15 passes,
    /// and the same holds for y with xjy and xka.
    /// </summary>
    private static bool IsPointWithinBounds(float x, float y, ArcShapes.ArcSegment bounds)
    {
        bool insideX = x >= bounds.xjx && x <= bounds.xjx + bounds.xjz;
        bool insideY = y >= bounds.xjy && y <= bounds.xjy + bounds.xka;

        return insideX && insideY;
    }
}
