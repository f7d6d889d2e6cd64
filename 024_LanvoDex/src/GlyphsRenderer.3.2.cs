/*
 * Converts XPS path geometry text into PdfPath objects. ParsePath takes an abbreviated geometry
 * string, or the Figures text of an inline PathGeometry element, and reads one command letter at a
 * time into a GDI+ GraphicsPath. Lines and cubic curves go straight into the path, while
 * elliptical arcs are first turned into Bézier control points by ArcToBeziers, which uses
 * ComputeArcAngles and ComputeEllipticIntegral. Locals carry the current point, figure start,
 * previous command and previous control point from one command to the next. Two small helpers read
 * integers from semicolon-separated groups and choose a first-line indent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;
using LanvoDex.Exporting.XPS.Schema;

internal partial class GlyphsRenderer : IDisposable
{
    /// <summary>
    /// Each ';' segment yields one int. Text up to a closing ')' is dropped when a '(' comes before
    /// it, and then only the part before the first ',' is parsed. For example, "(1:2)5,3;7" gives
    /// [5, 7]. The array length always equals the number of segments, so an empty segment such as a
    /// trailing ';' still occupies a slot holding 0.
    /// </summary>
    private int[] ParseGroupValues(string segData)
    {
        string[] strPoints = null;
        strPoints = segData.Split(new char[] { ';' });
        int count = strPoints.Length;
        int[] points = new int[count];

        string segPair;
        int positonA;
        int positonP;
        int pointType = 0;
        int i;
        string[] strPointsXY;
        for (i = 0; i < strPoints.Length; i++)
        {
            if (!string.IsNullOrEmpty(strPoints[i]))
            {
                positonA = strPoints[i].IndexOf('(');
                positonP = strPoints[i].IndexOf(')');
                segPair = (strPoints[i]);
                if (positonA >= 0 && positonP > positonA)
                {
                    segPair = segPair.Substring(positonP + 1, segPair.Length - positonP - 1);
                }
                strPointsXY = segPair.Split(new char[] { ',' });

                // TryParse writes 0 to pointType when parsing fails, so an unreadable entry stores
                // 0 rather than the previous segment's value.
                Int32.TryParse(strPointsXY[0], out pointType);

                points[i] = pointType;
            }
        }
        return points;
    }

    public PdfPath ParsePath(string pathDescription)
    {
        // A null description yields null, while text that produces no usable points yields an
        // empty PdfPath at the end.
        if (pathDescription == null)
        {
            return null;
        }

        if (pathDescription.Contains(
@"<PathGeometry xmlns=""http://schemas.microsoft.com/xps/2005/06"""))
        {
            // If the element has Figures, that text is parsed below as abbreviated syntax.
            // Otherwise ConvertPathGeometry builds the result from the element's own structure.
            PathGeometry schemaPath = LoadResource(pathDescription) as PathGeometry;
            if (schemaPath.Figures != null)
            {
                pathDescription = schemaPath.Figures;
            }
            else
            {
                return ConvertPathGeometry(schemaPath);
            }
        }

        pathDescription = pathDescription.Trim();
        DashArrayParser point = new DashArrayParser(pathDescription);
        point.GetNextChar(false);
        PointF lastPoint = PointF.Empty;
        PointF lastFigurePoint = PointF.Empty;
        GraphicsPath currentPath = new GraphicsPath();
        // The previous command letter lets 'S' decide whether to reflect the last control point or
        // start from the current point.
        char pathCommand = '\0';
        PointF modifierLastControlPoint = PointF.Empty;
        char c;
        while ((c = point.GetPathSegmentCharacter()) != '\0')
        {
            switch (c)
            {
                case 'F':
                    {
                        Single fillModifier = 0;
                        if (point.GetFloat(out fillModifier))
                        {
                            // F0 selects even-odd (Alternate) filling, and any other number
                            // selects nonzero (Winding).
                            currentPath.FillMode = (fillModifier == 0) ? FillMode.Alternate : FillMode.Winding;
                        }
                        pathCommand = c;
                        break;
                    }
                case 'M':
                case 'm':
                    {
                        PointF pointSet;
                        if (point.GetPoints(out pointSet))
                        {
                            // StartFigure opens a new subpath, so the next segment is not joined
                            // to the previous figure.
                            currentPath.StartFigure();
                            pointSet = ConvertPoint(pointSet);
                            if (c == 'm')
                            {
                                pointSet = new PointF(lastPoint.X + pointSet.X, lastPoint.Y + pointSet.Y);
                            }
                            // The figure start is remembered so that 'Z' can move the current
                            // point back to it.
                            lastFigurePoint = lastPoint = pointSet;
                            pathCommand = c;
                        }
                        else
                        {
                            pathCommand = c;
                        }
                    }
                    break;
                case 'L':
                case 'l':
                    {
                        PointF linePoint;
                        // One 'L' may be followed by several points. For example, "L 1,1 2,2" adds
                        // two connected segments, each starting where the last one ended.
                        while (point.GetPoints(out linePoint))
                        {
                            linePoint = ConvertPoint(linePoint);
                            if (c == 'l')
                            {
                                linePoint = new PointF(lastPoint.X + linePoint.X, lastPoint.Y + linePoint.Y);
                            }
                            currentPath.AddLine(lastPoint, linePoint);
                            lastPoint = linePoint;
                        }
                        pathCommand = c;
                    }
                    break;
                case 'S':
                case 's':
                    {
                        List<PointF> line_points = new List<PointF>();
                        line_points.Add(lastPoint);
                        PointF[] pointSets = point.GetPointsArray();
                        // Exactly one control point and one end point are expected. Any other
                        // count skips the command without changing the current point or the
                        // recorded previous command.
                        if (pointSets.Length != 2)
                        {
                            break;
                        }
                        pointSets[0] = ConvertPoint(pointSets[0]);
                        pointSets[1] = ConvertPoint(pointSets[1]);

                        if (pathCommand == 's' || pathCommand == 'S' || pathCommand == 'C' || pathCommand == 'c')
                        {
                            // The first control point mirrors the previous curve's second control
                            // point through the current point (2·last − control). For example,
                            // last (10,10) and control (8,6) give (12,14).
                            line_points.Add(new PointF(
                                lastPoint.X - modifierLastControlPoint.X + lastPoint.X,
                                lastPoint.Y - modifierLastControlPoint.Y + lastPoint.Y));
                        }
                        else
                        {
                            // When the previous command was not a curve, the first control point
                            // coincides with the current point.
                            line_points.Add(lastPoint);
                        }
                        if (c == 's')
                        {
                            line_points.Add(new PointF(pointSets[0].X + lastPoint.X, pointSets[0].Y + lastPoint.Y));
                            line_points.Add(new PointF(pointSets[1].X + lastPoint.X, pointSets[1].Y + lastPoint.Y));
                        }
                        else
                        {
                            line_points.Add(new PointF(pointSets[0].X, pointSets[0].Y));
                            line_points.Add(new PointF(pointSets[1].X, pointSets[1].Y));
                        }
                        currentPath.AddBeziers(line_points.ToArray());
                        lastPoint = line_points[line_points.Count - 1];
                        // The second control point is kept so that a following 'S' can reflect it.
                        modifierLastControlPoint = line_points[line_points.Count - 2];
                        line_points.Clear();
                        pathCommand = c;
                    }
                    break;
                case 'C':
                case 'c':
                    {
                        List<PointF> bezierPoints = new List<PointF>();
                        bezierPoints.Add(lastPoint);
                        PointF[] pointsArray = null;
                        // Every point pair after a single 'C' is collected, so several cubic
                        // curves can share one command letter.
                        while (point.GetPoints(out pointsArray))
                        {
                            foreach (PointF curvePoint in pointsArray)
                            {
                                if (c == 'c')
                                {
                                    PointF converted = ConvertPoint(curvePoint);
                                    bezierPoints.Add(new PointF(lastPoint.X + converted.X, lastPoint.Y + converted.Y));
                                }
                                else
                                {
                                    bezierPoints.Add(ConvertPoint(curvePoint));
                                }
                            }
                        }
                        // AddBeziers needs the start point plus three points per curve. For
                        // example, 7 points make two curves, while 6 points are drawn as a
                        // straight polyline instead.
                        if ((bezierPoints.Count - 1) % 3 != 0)
                        {
                            currentPath.AddLines(bezierPoints.ToArray());
                        }
                        else
                        {
                            currentPath.AddBeziers(bezierPoints.ToArray());
                        }
                        lastPoint = bezierPoints[bezierPoints.Count - 1];
                        // The second-to-last point is the final curve's second control point,
                        // which a following 'S' reflects.
                        modifierLastControlPoint = bezierPoints[bezierPoints.Count - 2];
                        bezierPoints.Clear();
                        pathCommand = c;
                    }
                    break;
                case 'H':
                    {
                        float num;
                        if (point.GetFloat(out num))
                        {
                            // Only the single new coordinate is converted with PixelsToPoints,
                            // because the other axis reuses the already converted current point.
                            float x = PixelsToPoints(num);
                            currentPath.AddLine(lastPoint, new PointF(x, lastPoint.Y));
                            lastPoint = new PointF(x, lastPoint.Y);
                        }
                        pathCommand = c;
                    }
                    break;
                case 'V':
                    {
                        float num;
                        if (point.GetFloat(out num))
                        {
                            float y = PixelsToPoints(num);
                            currentPath.AddLine(lastPoint, new PointF(lastPoint.X, y));
                            lastPoint = new PointF(lastPoint.X, y);
                        }
                        pathCommand = c;
                    }
                    break;
                case 'h':
                    {
                        float num;
                        if (point.GetFloat(out num))
                        {
                            float x = PixelsToPoints(num);
                            // Relative forms add the converted offset to the current coordinate,
                            // and each command reads one value only.
                            currentPath.AddLine(lastPoint, new PointF(lastPoint.X + x, lastPoint.Y));
                            lastPoint = new PointF(lastPoint.X + x, lastPoint.Y);
                        }
                        pathCommand = c;
                    }
                    break;
                case 'v':
                    {
                        float num;
                        if (point.GetFloat(out num))
                        {
                            float y = PixelsToPoints(num);
                            currentPath.AddLine(lastPoint, new PointF(lastPoint.X, lastPoint.Y + y));
                            lastPoint = new PointF(lastPoint.X, lastPoint.Y + y);
                        }
                        pathCommand = c;
                    }
                    break;
                case 'a':
                case 'A':
                    {
                        PointF radius;
                        if (point.GetPoints(out radius))
                        {
                            // The arc arguments are read in this order: radii, rotation angle in
                            // degrees, large-arc flag, sweep flag and end point.
                            float angle = 0, largeArcFlag = 0, sweepFlag = 0;
                            PointF arg;
                            point.GetFloat(out angle);
                            point.GetFloat(out largeArcFlag);
                            point.GetFloat(out sweepFlag);
                            point.GetPoints(out arg);

                            radius = ConvertPoint(radius);
                            arg = ConvertPoint(arg);
                            if (c == 'a')
                            {
                                arg = new PointF(lastPoint.X + arg.X, lastPoint.Y + arg.Y);
                            }
                            // The large-arc flag counts only when it equals exactly 1, and the
                            // sweep flag is passed inverted (true unless it is 1).
                            List<PointF> arcPoints = ArcToBeziers(lastPoint, arg, radius.X, radius.Y, angle, (largeArcFlag == 1), (sweepFlag != 1));
                            if (arcPoints.Count == 0)
                            {
                                currentPath.AddLine(lastPoint, arg);
                                lastPoint = arg;
                            }
                            else
                            {
                                // The returned list starts with the current point and adds three
                                // points per curve, which matches the count AddBeziers expects.
                                currentPath.AddBeziers(arcPoints.ToArray());
                                lastPoint = arcPoints[arcPoints.Count - 1];
                                arcPoints.Clear();
                            }
                        }
                        pathCommand = c;
                    }
                    break;
                case 'Z':
                case 'z':
                    // At the end of the data, every open figure is closed. Otherwise only the
                    // current figure is closed, and the current point returns to the figure start
                    // so that later relative commands measure from it.
                    if (point.IsEnd())
                    {
                        currentPath.CloseAllFigures();
                    }
                    else
                    {
                        currentPath.CloseFigure();
                        lastPoint = lastFigurePoint;
                        pathCommand = c;
                    }
                    break;
                default:
                    break;
            }
        }

        // A PdfPath with points is produced only when the path has points and ValidatePoints
        // accepts them, and the GDI+ fill mode is carried over.
        if (currentPath.PathData.Points.LongLength > 0 && ValidatePoints(currentPath.PathData.Points))
        {
            return new PdfPath(currentPath.PathPoints, currentPath.PathTypes)
            {
                FillMode = currentPath.FillMode == FillMode.Alternate ? PdfFillMode.Alternate : PdfFillMode.Winding
            };
        }
        else
        {
            return new PdfPath();
        }
    }

    /// <summary>
    /// Converts an endpoint-parameterised elliptical arc into cubic Bézier points. The half-chord
    /// is rotated by the negated angle and divided by the radii, so the ellipse becomes a unit
    /// circle. The arc is built there and then mapped back with a matrix. The result is the start
    /// point, then three points per segment, with the exact end point last.
    /// </summary>
    private List<PointF> ArcToBeziers(PointF start, PointF end, Single rw, Single rh, double angle, bool largeArc, bool sweep)
    {
        List<PointF> ctrlPoints = new List<PointF>();
        ctrlPoints.Add(start);
        bool fS = false;
        double w = (end.X - start.X) / 2f;
        double h = (end.Y - start.Y) / 2f;
        angle = -angle * Math.PI / 180.0;

        double koseCos = Math.Cos(angle);
        double koseSin = Math.Sin(angle);
        double t = w * koseCos - h * koseSin;
        h = w * koseSin + h * koseCos;
        w = t;

        w /= rw;
        h /= rh;
        // l is the squared half-chord length in unit-circle space. A value above 1 means the radii
        // are too small to reach the end point.
        double l = w * w + h * h;

        double ctrlCenterX;
        double ctrlCenterY;
        if (l > 1)
        {
            // The radii are enlarged by √l so that the chord becomes a diameter. The centre then
            // lies at the chord midpoint, which is why the centre offset and radS/radT are zero.
            t = Math.Sqrt(l);
            rw *= (Single)t;
            rh *= (Single)t;
            ctrlCenterX = ctrlCenterY = 0;
            fS = true;
            w /= t;
            h /= t;
        }
        else
        {
            // The centre sits on the perpendicular to the chord at distance t·√l. For example, l =
            // 0.25 gives t = √3 ≈ 1.732, and largeArc versus sweep chooses the side.
            t = Math.Sqrt((1 - l) / l);
            if (largeArc != sweep)
            {
                ctrlCenterX = t * h;
                ctrlCenterY = -t * w;
            }
            else
            {
                ctrlCenterX = -t * h;
                ctrlCenterY = t * w;
            }
        }

        // n and s are the start and end points relative to the centre. Both have length 1, because
        // l + t²·l = 1.
        PointF n = new PointF((float)(-w - ctrlCenterX), (float)(-h - ctrlCenterY));
        PointF s = new PointF((float)(w - ctrlCenterX), (float)(h - ctrlCenterY));

        double radS = fS ? 0 : koseCos * rw * ctrlCenterX + koseSin * rw * ctrlCenterY;
        double radT = fS ? 0 : -koseSin * rh * ctrlCenterX + koseCos * rh * ctrlCenterY;

        // The matrix scales by the radii, undoes the rotation and translates to the chord midpoint
        // plus the rotated centre offset. Unit-circle points therefore land in path coordinates.
        System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix((float)koseCos * rw, (float)(-koseSin) * rw,
            (float)koseSin * rh, (float)koseCos * rh, (float)radS + (end.X + start.X) / 2f, (float)radT + (end.Y + start.Y) / 2f);

        double v, w1;
        int len;
        ComputeArcAngles(n, s, largeArc, sweep, out v, out w1, out len);

        // eta equals 4/3·tan(θ/4) for the per-segment angle θ, which is the control-arm length of
        // a unit-circle Bézier. For 90° it is about 0.5523, and its sign follows the sweep
        // direction.
        double eta = ComputeEllipticIntegral(v, 1d);
        if (sweep)
        {
            eta = -eta;
        }

        PointF tangent = new PointF((float)(-eta) * n.Y, (float)eta * n.X);

        if (!double.IsNaN(ctrlCenterX) || !double.IsNaN(ctrlCenterY))
        {
            for (int i = 1; i < len; i++)
            {
                // x is n rotated by the segment angle, using the cosine v and sine w1.
                PointF x = new PointF((float)(n.X * v - n.Y * w1), (float)(n.X * w1 + n.Y * v));

                PointF y = new PointF((float)(-eta) * x.Y, (float)eta * x.X);

                // The control points sit on the tangents at both ends: n plus its rotated tangent,
                // and x minus the tangent at x.
                PointF controlPoint1 = new PointF(n.X + tangent.X, n.Y + tangent.Y);

                PointF controlPoint2 = new PointF(x.X - y.X, x.Y - y.Y);

                PointF[] transformedPoints = new PointF[] { controlPoint1, controlPoint2, x };
                m.TransformPoints(transformedPoints);
                ctrlPoints.AddRange(transformedPoints);

                n = x;
                tangent = y;
            }
            // The last segment ends at s itself rather than at another rotation of n, and the
            // exact end point is appended unchanged.
            PointF lastTangent = new PointF((float)(-eta) * s.Y, (float)eta * s.X);
            PointF[] points2 = new PointF[]
            {
                new PointF(n.X + tangent.X, n.Y + tangent.Y),
                new PointF(s.X - lastTangent.X, s.Y - lastTangent.Y)
            };
            m.TransformPoints(points2);
            ctrlPoints.AddRange(points2);
        }
        ctrlPoints.Add(new PointF(end.X, end.Y));
        m.Dispose();
        return ctrlPoints;
    }

    /// <summary>
    /// Uses the dot product (k) and cross product (y) of the two unit vectors to choose a segment
    /// count. A non-negative dot product gives 1 segment for a small arc or 4 for a large one, and
    /// a negative dot product gives 2 or 3. With 1 segment, k and y are returned as the cosine and
    /// sine of the whole angle.
    /// </summary>
    private void ComputeArcAngles(PointF pt1, PointF pt2, bool largeArc, bool sweep, out double k, out double y, out int n)
    {
        k = pt1.X * pt2.X + pt1.Y * pt2.Y;
        y = pt1.X * pt2.Y - pt1.Y * pt2.X;
        if (k >= 0)
        {
            if (!largeArc)
            {
                n = 1;
                return;
            }
            n = 4;
        }
        else
        {
            n = largeArc ? 3 : 2;
        }
        // The angle is moved into (−2π, 0] for sweep or [0, 2π) otherwise, then split evenly. For
        // example, 3π/2 over 3 segments gives k = 0 and y = 1.
        double angle = Math.Atan2(y, k);
        if (sweep)
        {
            if (angle > 0)
            {
                angle -= 2 * Math.PI;
            }
        }
        else if (angle < 0)
        {
            angle += 2 * Math.PI;
        }
        angle /= n;
        k = Math.Cos(angle);
        y = Math.Sin(angle);
    }

    /// <summary>
    /// For a radius of 1, num2 becomes cos²(θ/2) and diff becomes sin²(θ/2), so the result is
    /// 4/3·(1 − cos(θ/2))/sin(θ/2), which equals 4/3·tan(θ/4). Out-of-range inputs return 0, and a
    /// tiny numerator is flushed to 0.
    /// </summary>
    private double ComputeEllipticIntegral(double cosAngle, double radius)
    {
        double num;
        double num1;
        double num2;
        double diff;
        num = radius * radius;
        num1 = 0;
        num2 = (num + cosAngle) / 2;
        if (num2 < 0)
        {
            return num1;
        }
        diff = num - num2;
        if (diff <= 0)
        {
            return num1;
        }
        diff = Math.Sqrt(diff);
        num2 = Math.Sqrt(num2);
        num1 = 4 * (radius - num2) / 3;
        if (num1 <= diff * 1E-06)
        {
            num1 = 0;
        }
        else
        {
            num1 = 4 * (radius - num2) / diff / 3;
        }
        return num1;
    }

    private void ResetState()
    {
    }

    /// <summary>
    /// Text uses the first-line indent and other content uses the paragraph indent, and a null
    /// format gives 0. A positive width caps the result; for example, a width of 50 with an indent
    /// of 80 gives 50.
    /// </summary>
    private float GetFirstLineIndent(PdfStringFormat format, SizeF size, bool isText)
    {
        float width = 0;
        if (format != null)
        {
            if (isText)
            {
                width = format.FirstLineIndent;
            }
            else
            {
                width = format.ParagraphIndent;
            }
            if (size.Width > 0f)
            {
                width = Math.Min(size.Width, width);
            }
        }
        return width;
    }
}
