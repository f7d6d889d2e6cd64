/*
 * Converts XPS markup strings into values the PDF export uses. ParseGlyphIndices turns a
 * semicolon-separated glyph list into integers, and CreatePath reads path command data into a
 * System.Drawing GraphicsPath and returns it as a PdfPath. Every path coordinate goes through
 * ToPoints before use, and elliptical arcs are handed to ArcToBeziers, which relies on
 * GetArcSegments and GetBezierHandleLength to approximate the arc with cubic Bézier curves. While
 * reading commands, CreatePath carries the current point, figure start, previous command and last
 * control point across commands, so relative and smooth-curve commands build on earlier segments.
 */
using System.Collections.Generic;

internal partial class XpsPageRenderer : System.IDisposable
{
    /// <summary>
    /// Produces one integer per semicolon-separated entry, at the same position. Text up to a ')'
    /// that follows a '(' is dropped, and only the part before the first comma is parsed. Example:
    /// "(1:2)12,5;;7" splits into "(1:2)12,5", "" and "7"; the first loses "(1:2)" to become
    /// "12,5", then "12", so the result is [12, 0, 7].
    /// </summary>
    private int[] ParseGlyphIndices(string indices)
    {
        string entry = default;
        string[] entries = indices.Split(new char[]
        {
            ';'
        });
        int count = entries.Length;
        // Sized to the number of entries, empty ones included, so each index stays aligned with
        // its position in the string; empty entries keep the default 0.
        int[] result = new int[count];
        int value = 0;
        int openIndex = 0;
        int closeIndex = 0;
        for (int i = 0; i < entries.Length; i++)
        {
            if (!string.IsNullOrEmpty(entries[i]))
            {
                openIndex = entries[i].IndexOf('(');
                closeIndex = entries[i].IndexOf(')');
                entry = entries[i];
                // The prefix is removed only when '(' comes before ')'; otherwise the whole entry
                // is parsed as it stands.
                if (openIndex >= 0 && closeIndex > openIndex)
                {
                    entry = entry.Substring(closeIndex + 1, entry.Length - closeIndex - 1);
                }
                string[] parts = entry.Split(new char[]
                {
                    ','
                });
                // TryParse sets value to 0 when parsing fails, so an entry that is not a number
                // yields 0 instead of throwing or reusing the previous entry's value.
                int.TryParse(parts[0], out value);
                result[i] = value;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns null for null data. Otherwise it returns a PdfPath, which is empty when no points
    /// were produced or ValidatePoints rejects them.
    /// </summary>
    public LanvoDex.Graphics.PdfPath CreatePath(string data)
    {
        if (data == null)
        {
            return null;
        }
        // Data containing the marker returned by PdfNamedAction.b is looked up with FindResource.
        // The geometry's Figures text then replaces data, and a geometry with no Figures text goes
        // to ConvertPathGeometry instead.
        if (data.Contains(LanvoDex.Actions.PdfNamedAction.b("", 5)))
        {
            LanvoDex.Exporting.XPS.Schema.PathGeometry pathGeometry = FindResource(data) as LanvoDex.Exporting.XPS.Schema.PathGeometry;
            if (pathGeometry.Figures != null)
            {
                data = pathGeometry.Figures;
            }
            else
            {
                return this.ConvertPathGeometry(pathGeometry);
            }
        }
        data = data.Trim();
        DashArrayParser parser = new DashArrayParser(data);
        parser.ᜀ(0);
        System.Drawing.PointF current = System.Drawing.PointF.Empty;
        System.Drawing.PointF figureStart = System.Drawing.PointF.Empty;
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        // previous records the last command handled. Only the S/s case reads it, to decide whether
        // the earlier curve's control point can be reflected.
        char previous = '\0';
        System.Drawing.PointF lastControl = System.Drawing.PointF.Empty;
        char command;
        // Commands are read until the call returns '\0'. Characters with no case fall to default
        // and are ignored.
        while ((command = parser.ᜄ()) != 0)
        {
            switch (command)
            {
                case 'F':
                    {
                        float fill;
                        if (parser.ᜀ(out fill))
                        {
                            // A value of 0 selects Alternate (even-odd) filling, and any other
                            // value selects Winding (nonzero).
                            graphicsPath.FillMode = (fill == 0f) ? System.Drawing.Drawing2D.FillMode.Alternate : System.Drawing.Drawing2D.FillMode.Winding;
                        }
                        previous = command;
                        break;
                    }
                case 'M':
                case 'm':
                    {
                        System.Drawing.PointF point;
                        if (parser.ᜀ(out point))
                        {
                            // StartFigure keeps the new subpath from being joined to the previous
                            // one by a connecting line.
                            graphicsPath.StartFigure();
                            // The offset is converted by ToPoints before current is added, because
                            // current already holds converted coordinates.
                            point = this.ToPoints(point);
                            if (command == 'm')
                            {
                                point = new System.Drawing.PointF(current.X + point.X, current.Y + point.Y);
                            }
                            // figureStart is kept so that Z can move the current point back to
                            // where this figure began.
                            figureStart = (current = point);
                        }
                        previous = command;
                        break;
                    }
                case 'L':
                case 'l':
                    {
                        System.Drawing.PointF point;
                        // Each point the call yields adds a segment chained from the current
                        // point, so one L command can carry several points.
                        while (parser.ᜀ(out point))
                        {
                            point = this.ToPoints(point);
                            if (command == 'l')
                            {
                                point = new System.Drawing.PointF(current.X + point.X, current.Y + point.Y);
                            }
                            graphicsPath.AddLine(current, point);
                            current = point;
                        }
                        previous = command;
                        break;
                    }
                case 'H':
                    {
                        float x;
                        if (parser.ᜀ(out x))
                        {
                            // H changes only x and keeps the current y; V below does the same for
                            // y.
                            float absoluteX = this.ToPoints((double)x);
                            graphicsPath.AddLine(current, new System.Drawing.PointF(absoluteX, current.Y));
                            current = new System.Drawing.PointF(absoluteX, current.Y);
                        }
                        previous = command;
                        break;
                    }
                case 'h':
                    {
                        float x;
                        if (parser.ᜀ(out x))
                        {
                            float offsetX = this.ToPoints((double)x);
                            graphicsPath.AddLine(current, new System.Drawing.PointF(current.X + offsetX, current.Y));
                            current = new System.Drawing.PointF(current.X + offsetX, current.Y);
                        }
                        previous = command;
                        break;
                    }
                case 'V':
                    {
                        float y;
                        if (parser.ᜀ(out y))
                        {
                            float absoluteY = this.ToPoints((double)y);
                            graphicsPath.AddLine(current, new System.Drawing.PointF(current.X, absoluteY));
                            current = new System.Drawing.PointF(current.X, absoluteY);
                        }
                        previous = command;
                        break;
                    }
                case 'v':
                    {
                        float y;
                        if (parser.ᜀ(out y))
                        {
                            float offsetY = this.ToPoints((double)y);
                            graphicsPath.AddLine(current, new System.Drawing.PointF(current.X, current.Y + offsetY));
                            current = new System.Drawing.PointF(current.X, current.Y + offsetY);
                        }
                        previous = command;
                        break;
                    }
                case 'C':
                case 'c':
                    {
                        // The list starts with the current point because AddBeziers expects a
                        // start point followed by three points per curve.
                        List<System.Drawing.PointF> list = new List<System.Drawing.PointF>();
                        list.Add(current);
                        System.Drawing.PointF[] segment = null;
                        while (parser.ᜀ(out segment))
                        {
                            for (int i = 0; i < segment.Length; i++)
                            {
                                System.Drawing.PointF point = segment[i];
                                if (command != 'c')
                                {
                                    list.Add(this.ToPoints(point));
                                }
                                else
                                {
                                    System.Drawing.PointF relative = this.ToPoints(point);
                                    // current is not updated inside this loop, so every relative
                                    // point in one c command is offset from the point where the
                                    // command began.
                                    list.Add(new System.Drawing.PointF(current.X + relative.X, current.Y + relative.Y));
                                }
                            }
                        }
                        // A point count of 1 + 3n makes n complete Béziers. Any other count is
                        // drawn as a polyline instead, so 4 points give one curve and 6 points
                        // give five straight lines.
                        if ((list.Count - 1) % 3 != 0)
                        {
                            graphicsPath.AddLines(list.ToArray());
                        }
                        else
                        {
                            graphicsPath.AddBeziers(list.ToArray());
                        }
                        current = list[list.Count - 1];
                        // The second control point of the final curve is kept so that a following
                        // S/s can reflect it.
                        lastControl = list[list.Count - 2];
                        list.Clear();
                        previous = command;
                        break;
                    }
                case 'S':
                case 's':
                    {
                        List<System.Drawing.PointF> list = new List<System.Drawing.PointF>();
                        list.Add(current);
                        System.Drawing.PointF[] controls = parser.ᜆ();
                        controls[0] = this.ToPoints(controls[0]);
                        controls[1] = this.ToPoints(controls[1]);
                        if (controls.Length != 2)
                        {
                            break;
                        }
                        // After a curve, the first control point is the reflection of lastControl
                        // through current, 2·current − lastControl. For example, current (10,10)
                        // and lastControl (8,6) give (12,14). After any other command, the current
                        // point itself is used.
                        if (previous == 's' || previous == 'S' || previous == 'C' || previous == 'c')
                        {
                            list.Add(new System.Drawing.PointF(current.X - lastControl.X + current.X, current.Y - lastControl.Y + current.Y));
                        }
                        else
                        {
                            list.Add(current);
                        }
                        if (command != 's')
                        {
                            list.Add(new System.Drawing.PointF(controls[0].X, controls[0].Y));
                            list.Add(new System.Drawing.PointF(controls[1].X, controls[1].Y));
                        }
                        else
                        {
                            // For s, both points are offsets from the current point.
                            list.Add(new System.Drawing.PointF(controls[0].X + current.X, controls[0].Y + current.Y));
                            list.Add(new System.Drawing.PointF(controls[1].X + current.X, controls[1].Y + current.Y));
                        }
                        // The list holds exactly four points: start, first control, second control
                        // and end, which is one Bézier.
                        graphicsPath.AddBeziers(list.ToArray());
                        current = list[list.Count - 1];
                        // list[2] is the explicit control point, which becomes the one reflected
                        // by the next smooth curve.
                        lastControl = list[list.Count - 2];
                        list.Clear();
                        previous = command;
                        break;
                    }
                case 'A':
                case 'a':
                    {
                        System.Drawing.PointF radii;
                        if (parser.ᜀ(out radii))
                        {
                            float rotation;
                            float largeArc;
                            float sweep;
                            System.Drawing.PointF end;
                            // Rotation in degrees, the large-arc flag, the sweep flag and the end
                            // point are read in that order after the radii.
                            parser.ᜀ(out rotation);
                            parser.ᜀ(out largeArc);
                            parser.ᜀ(out sweep);
                            parser.ᜀ(out end);
                            radii = this.ToPoints(radii);
                            end = this.ToPoints(end);
                            if (command == 'a')
                            {
                                end = new System.Drawing.PointF(current.X + end.X, current.Y + end.Y);
                            }
                            // The large-arc flag counts only when it equals 1. The sweepFlag
                            // argument is true when the parsed sweep value is anything other than
                            // 1.
                            List<System.Drawing.PointF> arcPoints = this.ArcToBeziers(current, end, radii.X, radii.Y, rotation, largeArc == 1d, sweep != 1d);
                            if (arcPoints.Count == 0)
                            {
                                graphicsPath.AddLine(current, end);
                                current = end;
                            }
                            graphicsPath.AddBeziers(arcPoints.ToArray());
                            // The last point of the list is always the end point, because
                            // ArcToBeziers appends it explicitly.
                            current = arcPoints[arcPoints.Count - 1];
                            arcPoints.Clear();
                        }
                        previous = command;
                        break;
                    }
                case 'Z':
                case 'z':
                    {
                        // The branch depends on the call's result. One side closes every open
                        // figure; the other closes only the current figure and returns the current
                        // point to its start.
                        if (parser.ᜂ())
                        {
                            graphicsPath.CloseAllFigures();
                        }
                        else
                        {
                            graphicsPath.CloseFigure();
                            current = figureStart;
                            previous = command;
                        }
                        break;
                    }
                default:
                    break;
            }
        }
        // The point data is checked before a PdfPath is built, and the GDI+ fill mode is mapped to
        // the matching PdfFillMode.
        if (graphicsPath.PathData.Points.Length > 0 && this.ValidatePoints(graphicsPath.PathData.Points))
        {
            return new LanvoDex.Graphics.PdfPath(graphicsPath.PathPoints, graphicsPath.PathTypes)
            {
                FillMode = ((graphicsPath.FillMode == System.Drawing.Drawing2D.FillMode.Alternate) ? LanvoDex.Graphics.PdfFillMode.Alternate : LanvoDex.Graphics.PdfFillMode.Winding)
            };
        }
        return new LanvoDex.Graphics.PdfPath();
    }

    /// <summary>
    /// Converts an endpoint-form elliptical arc to center form. Half the chord is rotated by −angle
    /// and divided by the radii, which makes the ellipse a unit circle. The unit-circle center is
    /// then chosen, the arc is split into short Bézier segments, and a matrix maps them back to
    /// page space. The list holds start, three points per segment, and end.
    /// </summary>
    private List<System.Drawing.PointF> ArcToBeziers(System.Drawing.PointF start, System.Drawing.PointF end, float radiusX, float radiusY, double angle, bool isLargeArc, bool sweepFlag)
    {
        List<System.Drawing.PointF> list = new List<System.Drawing.PointF>();
        list.Add(start);
        bool radiiScaled = false;
        double halfX = (end.X - start.X) / 2f;
        double halfY = (end.Y - start.Y) / 2f;
        // Converts degrees to radians, negated so that the rotation undoes the ellipse's tilt.
        angle = -angle * 0.017453292519943295;
        double cos = System.Math.Cos(angle);
        double sin = System.Math.Sin(angle);
        double rotatedX = halfX * cos - halfY * sin;
        halfY = halfX * sin + halfY * cos;
        halfX = rotatedX;
        halfX /= radiusX;
        halfY /= radiusY;
        double lengthSquared = halfX * halfX + halfY * halfY;
        double centerX;
        double centerY;
        // A chord too long for the radii means no ellipse fits, so the radii are scaled up until
        // the chord is a diameter and the center is the midpoint. Example: start (0,0), end (4,0)
        // and radii 1 give halfX = 2 and lengthSquared = 4, so scale = 2, the radii become 2 and
        // halfX becomes 1.
        if (lengthSquared > 1d)
        {
            double scale = System.Math.Sqrt(lengthSquared);
            radiusX *= (float)scale;
            radiusY *= (float)scale;
            centerX = (centerY = 0d);
            radiiScaled = true;
            halfX /= scale;
            halfY /= scale;
        }
        else
        {
            // The center's distance from the midpoint in unit space, placed perpendicular to the
            // chord on the side the two flags select. Example: start (0,0), end (2,0) and radii 2
            // give halfX = 0.5 and lengthSquared = 0.25, so scale = √3. With flags that differ,
            // the center is (0, −0.866), which is at distance 1 from (−0.5, 0).
            double scale = System.Math.Sqrt((1d - lengthSquared) / lengthSquared);
            if (isLargeArc != sweepFlag)
            {
                centerX = scale * halfY;
                centerY = -scale * halfX;
            }
            else
            {
                centerX = -scale * halfY;
                centerY = scale * halfX;
            }
        }
        // These are vectors from the unit-circle center to the start and end points, both of
        // length 1.
        System.Drawing.PointF startVector = new System.Drawing.PointF((float)(-halfX - centerX), (float)(-halfY - centerY));
        System.Drawing.PointF endVector = new System.Drawing.PointF((float)(halfX - centerX), (float)(halfY - centerY));
        // Places the center relative to the chord midpoint in page space. It is zero when the
        // radii were scaled, because the center is then the midpoint.
        double offsetX = radiiScaled ? 0d : cos * radiusX * centerX + sin * radiusX * centerY;
        double offsetY = radiiScaled ? 0d : -sin * radiusY * centerX + cos * radiusY * centerY;
        // The linear part scales by the radii and rotates back. The translation moves to the chord
        // midpoint plus the center offset.
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix((float)cos * radiusX, (float)(-sin) * radiusX, (float)sin * radiusY, (float)cos * radiusY, (float)offsetX + (end.X + start.X) / 2f, (float)offsetY + (end.Y + start.Y) / 2f);
        double stepCos;
        double stepSin;
        int segments;
        this.GetArcSegments(startVector, endVector, isLargeArc, sweepFlag, out stepCos, out stepSin, out segments);
        // Handle length for one segment's step angle on a unit circle.
        double handle = this.GetBezierHandleLength(stepCos, 1d);
        // The sign is flipped so the handles follow the arc in the direction set by sweepFlag,
        // which matches the sign of the step angle from GetArcSegments.
        if (sweepFlag)
        {
            handle = -handle;
        }
        // The start tangent is the radius vector turned a quarter turn and scaled by the handle
        // length.
        System.Drawing.PointF startHandle = new System.Drawing.PointF((float)(-handle) * startVector.Y, (float)handle * startVector.X);
        // When start equals end, lengthSquared is 0, and infinity times zero makes both center
        // coordinates NaN. No curve points are then added, and the list holds only start and end.
        if (!double.IsNaN(centerX) || !double.IsNaN(centerY))
        {
            // segments − 1 curves each rotate the vector by the step angle. The final curve is
            // built separately so it ends exactly on endVector.
            for (int i = 1; i < segments; i++)
            {
                System.Drawing.PointF next = new System.Drawing.PointF((float)(startVector.X * stepCos - startVector.Y * stepSin), (float)(startVector.X * stepSin + startVector.Y * stepCos));
                System.Drawing.PointF endHandle = new System.Drawing.PointF((float)(-handle) * next.Y, (float)handle * next.X);
                // First control is the start plus its handle, second control is the next point
                // minus its handle, and the next point is the curve's end.
                System.Drawing.PointF[] points = new System.Drawing.PointF[]
                {
                    new System.Drawing.PointF((float)(startVector.X + startHandle.X), (float)(startVector.Y + startHandle.Y)),
                    new System.Drawing.PointF((float)(next.X - endHandle.X), (float)(next.Y - endHandle.Y)),
                    next
                };
                matrix.TransformPoints(points);
                list.AddRange(points);
                startVector = next;
                startHandle = endHandle;
            }
            // Only the two control points of the final curve are added; the exact end point is
            // appended after the loop.
            System.Drawing.PointF lastHandle = new System.Drawing.PointF((float)(-handle) * endVector.Y, (float)handle * endVector.X);
            System.Drawing.PointF[] lastPoints = new System.Drawing.PointF[]
            {
                new System.Drawing.PointF((float)(startVector.X + startHandle.X), (float)(startVector.Y + startHandle.Y)),
                new System.Drawing.PointF((float)(endVector.X - lastHandle.X), (float)(endVector.Y - lastHandle.Y))
            };
            matrix.TransformPoints(lastPoints);
            list.AddRange(lastPoints);
        }
        list.Add(new System.Drawing.PointF(end.X, end.Y));
        matrix.Dispose();
        return list;
    }

    /// <summary>
    /// Because both vectors have length 1, the dot and cross products are the cosine and sine of
    /// the angle between them. The segment count keeps each piece within a quarter turn: 1 for a
    /// small arc up to 90°, 2 for a small obtuse arc, 3 for a large arc with an obtuse angle, and 4
    /// for a large arc with an acute angle. With a single segment the early return leaves the full
    /// angle's cosine and sine as the step.
    /// </summary>
    private void GetArcSegments(System.Drawing.PointF startVector, System.Drawing.PointF endVector, bool isLargeArc, bool sweepFlag, out double cos, out double sin, out int segments)
    {
        cos = startVector.X * endVector.X + startVector.Y * endVector.Y;
        sin = startVector.X * endVector.Y - startVector.Y * endVector.X;
        if (cos >= 0d)
        {
            if (!isLargeArc)
            {
                segments = 1;
                return;
            }
            segments = 4;
        }
        else
        {
            if (!isLargeArc)
            {
                segments = 2;
            }
            else
            {
                segments = 3;
            }
        }
        // Atan2 gives the signed angle in (−π, π]. sweepFlag forces it negative and otherwise it
        // is forced positive, adding or subtracting 2π to go the long way round. Example: −π/2
        // without sweepFlag becomes 3π/2, which 4 segments split into steps of 3π/8.
        double angle = System.Math.Atan2(sin, cos);
        if (sweepFlag)
        {
            if (angle > 0d)
            {
                angle -= 6.283185307179586;
            }
        }
        else
        {
            if (angle < 0d)
            {
                angle += 6.283185307179586;
            }
        }
        // The returned cosine and sine are those of one segment's step angle, not of the whole
        // arc.
        angle /= segments;
        cos = System.Math.Cos(angle);
        sin = System.Math.Sin(angle);
    }

    /// <summary>
    /// Computes 4/3·(1 − cos(θ/2))/sin(θ/2), using half-angle identities on cosAngle = cos θ.
    /// Example: a 90° step gives cos θ = 0 and both half values ≈ 0.7071, so the length is ≈
    /// 0.5523, which places the handles about 0.55 radius from each end point.
    /// </summary>
    private double GetBezierHandleLength(double cosAngle, double radius)
    {
        double radiusSquared = radius * radius;
        double length = 0d;
        double cosHalfSquared = (radiusSquared + cosAngle) / 2d;
        // Both squared halves must be positive; a zero step angle (cos θ = 1) or an out-of-range
        // cosine returns 0.
        if (cosHalfSquared < 0d)
        {
            return length;
        }
        double sinHalfSquared = radiusSquared - cosHalfSquared;
        if (sinHalfSquared <= 0d)
        {
            return length;
        }
        double sinHalf = System.Math.Sqrt(sinHalfSquared);
        double cosHalf = System.Math.Sqrt(cosHalfSquared);
        length = 4d * (radius - cosHalf) / 3d;
        // When the numerator is negligible next to sinHalf, the handles are set to 0, so an almost
        // flat segment gets zero handles instead of an unstable quotient.
        if (length <= sinHalf * 1e-06)
        {
            length = 0d;
        }
        else
        {
            length = 4d * (radius - cosHalf) / sinHalf / 3d;
        }
        return length;
    }
}
