/*
 * Turns path markup strings into PdfPath objects by parsing drawing commands into a GDI+
 * GraphicsPath and copying its points, point types and fill mode into the result. ConvertPathData
 * reads commands one at a time from a DashArrayParser. It keeps the current pen point and the last
 * cubic control point as local state, so relative moves and smooth curves can build on earlier
 * commands. Elliptical arcs are passed to ArcToBeziers, which uses ComputeArcAngles to split the
 * arc into segments and SolveArcParameter to size each cubic handle. A small helper also picks and
 * clamps the indent for a text line.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Exporting.XPS.Schema;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Exporting.XPS;
using LanvoDex.General.Paper.Tiling;
using LanvoDex.Graphics.Fonts;
using System.Drawing.Imaging;
using LanvoDex.Conversion;
using LanvoDex.Exporting.XPS.Resourcedictionary;
using LanvoDex.Graphics.Interior;
using LanvoDex.Barcode;
using LanvoDex.Graphics.Layer;
using LanvoDex.Interactive.Annotation;

internal partial class GlyphRenderer : IDisposable
{
    /// <summary>
    /// Returns null for null input. Otherwise every point is passed through ConvertPoint and every
    /// single length through ConvertLength before it is added, and a path with no points comes back
    /// as an empty PdfPath.
    /// </summary>
    public PdfPath ConvertPathData(string A_0)
    {
        PathGeometry pathGeometry;

        if (A_0 == null)
        {
            return null;
        }

        // A binding expression is resolved first. When the resolved geometry has Figures text,
        // that text is parsed in place of the input; otherwise the geometry is converted directly
        // by BuildPath.
        if (A_0.Contains("{Binding "))
        {
            pathGeometry = this.ResolveResource(A_0) as PathGeometry;

            if (pathGeometry.Figures != null)
            {
                A_0 = pathGeometry.Figures;
            }
            else
            {
                return this.BuildPath(pathGeometry);
            }
        }

        A_0 = A_0.Trim();

        DashArrayParser afb = new DashArrayParser(A_0);

        afb.Read(0);

        // prevPoint is the current pen position that relative commands offset from; lastPoint is
        // where the current figure started, and a close command sends the pen back there.
        PointF prevPoint = PointF.Empty, lastPoint = PointF.Empty;

        GraphicsPath graphicsPath = new GraphicsPath();

        char prevCommand = '\0';

        // Second control point of the most recent cubic, kept so a following S/s command can
        // mirror it to get its first control point.
        PointF prevBezierCo = PointF.Empty;

        float mode, x, y;

        PointF pt1;

        List<PointF> points;

        PointF[] pointFs;

        while (true)
        {
            char command;

            if ((command = afb.ReadCommand()) == '\0')
                break;

            switch (command)
            {
                case 'F':

                    if (afb.Read(out mode))
                    {
                        // A fill value of 0 selects even-odd (Alternate) filling; any other number
                        // selects Winding.
                        graphicsPath.FillMode = mode == 0 ? FillMode.Alternate : FillMode.Winding;
                    }

                    prevCommand = command;
                    break;

                case 'M':
                case 'm':

                    // A move starts a new figure. The offset for lowercase m is added after
                    // conversion, so with the pen at (10,10) and a converted offset of (5,0) the
                    // pen moves to (15,10).
                    if (afb.Read(out pt1))
                    {
                        graphicsPath.StartFigure();

                        pt1 = this.ConvertPoint(pt1);

                        if (command == 'm')
                        {
                            pt1 = new PointF(prevPoint.X + pt1.X, prevPoint.Y + pt1.Y);
                        }

                        prevPoint = lastPoint = pt1;
                    }

                    prevCommand = command;
                    break;

                case 'L':
                case 'l':
                    // Keeps reading points until the parser fails, so "L 1,1 2,2" adds two
                    // segments, each starting where the one before it ended.
                    while (afb.Read(out pt1))
                    {
                        pt1 = this.ConvertPoint(pt1);

                        if (command == 'l')
                        {
                            pt1 = new PointF(prevPoint.X + pt1.X, prevPoint.Y + pt1.Y);
                        }

                        graphicsPath.AddLine(prevPoint, pt1);

                        prevPoint = pt1;
                    }

                    prevCommand = command;
                    break;

                case 'S':
                case 's':

                    // A smooth cubic is built from four points: the current point, a computed
                    // first control point, and the two points that were read.
                    points = new List<PointF>();

                    points.Add(prevPoint);

                    PointF[] controls = afb.ReadPoints();

                    controls[0] = this.ConvertPoint(controls[0]);

                    controls[1] = this.ConvertPoint(controls[1]);

                    if (controls.Length != 2)
                    {
                        break;
                    }

                    // After a cubic command, the first control point is the previous second
                    // control point mirrored through the pen; with the pen at (10,10) and the
                    // stored control point at (8,6) it becomes (12,14). After any other command it
                    // is the pen point itself.
                    if (prevCommand == 's' || prevCommand == 'S' || prevCommand == 'C' || prevCommand == 'c')
                    {
                        points.Add(new PointF(prevPoint.X - prevBezierCo.X + prevPoint.X,
                            prevPoint.Y - prevBezierCo.Y + prevPoint.Y));
                    }
                    else
                    {
                        points.Add(prevPoint);
                    }

                    // In relative form, both points that were read are offset from the pen
                    // position where this command started.
                    if (command == 's')
                    {
                        points.Add(new PointF(controls[0].X + prevPoint.X, controls[0].Y + prevPoint.Y));
                        points.Add(new PointF(controls[1].X + prevPoint.X, controls[1].Y + prevPoint.Y));
                    }
                    else
                    {
                        points.Add(new PointF(controls[0].X, controls[0].Y));
                        points.Add(new PointF(controls[1].X, controls[1].Y));
                    }

                    graphicsPath.AddBeziers(points.ToArray());

                    // The end point and the last control point are stored so that a chained S/s
                    // can continue smoothly.
                    prevPoint = points[points.Count - 1];

                    prevBezierCo = points[points.Count - 2];

                    points.Clear();

                    prevCommand = command;
                    break;

                case 'H':

                    // An absolute horizontal line keeps the current Y and replaces only X, after
                    // ConvertLength.
                    if (afb.Read(out x))
                    {
                        x = this.ConvertLength((double)x);

                        graphicsPath.AddLine(prevPoint, new PointF(x, prevPoint.Y));

                        prevPoint = new PointF(x, prevPoint.Y);
                    }

                    prevCommand = command;
                    break;

                case 'h':
                    // A relative horizontal line adds the converted distance to the current X; the
                    // V and v cases below do the same for Y.
                    if (afb.Read(out x))
                    {
                        x = this.ConvertLength((double)x);

                        graphicsPath.AddLine(prevPoint, new PointF(prevPoint.X + x, prevPoint.Y));

                        prevPoint = new PointF(prevPoint.X + x, prevPoint.Y);
                    }

                    prevCommand = command;
                    break;

                case 'V':

                    if (afb.Read(out y))
                    {
                        y = this.ConvertLength((double)y);

                        graphicsPath.AddLine(prevPoint, new PointF(prevPoint.X, y));

                        prevPoint = new PointF(prevPoint.X, y);
                    }

                    prevCommand = command;
                    break;

                case 'v':
                    if (afb.Read(out y))
                    {
                        y = this.ConvertLength((double)y);

                        graphicsPath.AddLine(prevPoint, new PointF(prevPoint.X, prevPoint.Y + y));

                        prevPoint = new PointF(prevPoint.X, prevPoint.Y + y);
                    }

                    prevCommand = command;
                    break;

                case 'A':
                case 'a':

                    // Arc data is read in this order: radii, rotation in degrees, large-arc flag,
                    // sweep flag, end point. The radii also go through ConvertPoint.
                    if (afb.Read(out pt1))
                    {
                        float rotation, largeArc, sweep;
                        PointF endPoint;
                        afb.Read(out rotation);
                        afb.Read(out largeArc);
                        afb.Read(out sweep);
                        afb.Read(out endPoint);

                        pt1 = this.ConvertPoint(pt1);

                        endPoint = this.ConvertPoint(endPoint);

                        if (command == 'a')
                        {
                            endPoint = new PointF(prevPoint.X + endPoint.X, prevPoint.Y + endPoint.Y);
                        }

                        // Large-arc counts as set only when its value is exactly 1. The last
                        // argument is true whenever the sweep value is not 1, which makes
                        // ArcToBeziers run the arc in the negative angle direction.
                        List<PointF> arc = this.ArcToBeziers(prevPoint, endPoint, pt1.X,
                            pt1.Y, rotation, (largeArc == 1d), (sweep != 1d));

                        if (arc.Count == 0)
                        {
                            graphicsPath.AddLine(prevPoint, endPoint);
                            prevPoint = endPoint;
                        }

                        // The returned list holds the start point followed by groups of three
                        // Bezier points, and its last point is the exact end point, so it also
                        // becomes the new pen position.
                        graphicsPath.AddBeziers(arc.ToArray());

                        prevPoint = arc[arc.Count - 1];

                        arc.Clear();
                    }

                    prevCommand = command;
                    break;

                case 'C':
                case 'c':

                    // Gathers every point group the parser still yields. Relative offsets are all
                    // taken from the pen position at the start of the command, because prevPoint
                    // is not changed inside the loop.
                    points = new List<PointF>();

                    points.Add(prevPoint);

                    while (afb.Read(out pointFs))
                    {
                        foreach (var point in pointFs)
                        {
                            if (command == 'c')
                            {
                                var re = this.ConvertPoint(point);
                                points.Add(new PointF(prevPoint.X + re.X, prevPoint.Y + re.Y));
                            }
                            else
                            {
                                points.Add(this.ConvertPoint(point));
                            }
                        }
                    }

                    // AddBeziers needs 3n+1 points. Seven points give two curves; a count such as
                    // six does not fit, so the points are drawn as straight line segments instead.
                    if ((points.Count - 1) % 3 != 0)
                    {
                        graphicsPath.AddLines(points.ToArray());
                    }
                    else
                    {
                        graphicsPath.AddBeziers(points.ToArray());
                    }

                    prevPoint = points[points.Count - 1];

                    prevBezierCo = points[points.Count - 2];

                    points.Clear();

                    prevCommand = command;
                    break;

                case 'Z':
                case 'z':
                    // A close command at the end of the data closes every open figure. Elsewhere
                    // it closes only the current figure and moves the pen back to that figure's
                    // start point.
                    if (afb.IsAtEnd())
                    {
                        graphicsPath.CloseAllFigures();
                    }
                    else
                    {
                        graphicsPath.CloseFigure();

                        prevPoint = lastPoint;

                        prevCommand = command;
                    }

                    break;

                default:
                    break;
            }
        }

        if (graphicsPath.PathData.Points.LongLength <= 0)
        {
            return new PdfPath();
        }

        PdfPath path = new PdfPath(graphicsPath.PathPoints, graphicsPath.PathTypes);

        path.FillMode = graphicsPath.FillMode == FillMode.Alternate ? PdfFillMode.Alternate : PdfFillMode.Winding;

        return path;
    }

    /// <summary>
    /// Converts an endpoint-form elliptical arc into cubic Bezier points. The half chord is rotated
    /// by minus the rotation and divided by the radii, which moves the problem onto a unit circle.
    /// There the center and the start and end vectors v1 and v2 are found. A matrix then scales by
    /// the radii, rotates, and moves to the midpoint plus the center offset, mapping the generated
    /// points back to page space.
    /// </summary>
    private List<PointF> ArcToBeziers(PointF A_0, PointF A_1, float A_2,
        float A_3, double A_4, bool A_5, bool A_6)
    {
        List<PointF> pointFs = new List<PointF>();

        pointFs.Add(A_0);

        bool isRoot = false;

        double x = (A_1.X - A_0.X) / 2f;

        double y = (A_1.Y - A_0.Y) / 2f;

        PointF prime = new PointF(A_1.X - A_0.X, A_1.Y - A_0.Y);

        double inSqrt = (Math.Sqrt(prime.X * prime.X + prime.Y * prime.Y)) / 2;

        A_4 = -A_4 * (Math.PI / 180);

        double cos = Math.Cos(A_4);

        double sin = Math.Sin(A_4);

        double X1 = x * cos - y * sin;

        y = x * sin + y * cos;

        x = X1;

        x /= A_2;

        y /= A_3;

        inSqrt = x * x + y * y;

        double cx, cy;

        // When the scaled half chord is longer than 1, the radii cannot reach the end point. They
        // are enlarged by its length, and the center is placed at the chord midpoint.
        if (inSqrt > 1)
        {
            X1 = Math.Sqrt(inSqrt);

            A_2 *= (float)X1;

            A_3 *= (float)X1;

            cx = cy = 0;

            isRoot = true;

            x /= X1;

            y /= X1;
        }
        else
        {
            // Otherwise the center lies on the chord's perpendicular at sqrt((1-d)/d) times the
            // half-chord vector, and the side depends on whether the large-arc and sweep flags are
            // equal. For a chord from (0,0) to (2,0) with radii 1, d is 1, the factor is 0, and
            // the center is the midpoint, giving v1 (-1,0) and v2 (1,0).
            X1 = Math.Sqrt((1 - inSqrt) / inSqrt);

            if (A_5 != A_6)
            {
                cx = X1 * y;

                cy = -X1 * x;
            }
            else
            {
                cx = -X1 * y;

                cy = X1 * x;
            }
        }

        PointF v1 = new PointF((float)(-x - cx), (float)(-y - cy));

        PointF v2 = new PointF((float)(x - cx), (float)(y - cy));

        double offsetX = isRoot ? 0 : cos * A_2 * cx + sin * A_2 * cy;

        double offsetY = isRoot ? 0 : -sin * A_3 * cx + cos * A_3 * cy;

        Matrix matrix = new Matrix(Convert.ToSingle(cos) * A_2, Convert.ToSingle(-sin) *
            A_2, Convert.ToSingle(sin) * A_3, Convert.ToSingle(cos) * A_3,
            Convert.ToSingle(offsetX) + (A_1.X + A_0.X) / 2f, Convert.ToSingle(offsetY) + (A_1.Y + A_0.Y) / 2f);

        double startAngle, endAngle;

        int segmentsNum;

        this.ComputeArcAngles(v1, v2, A_5, A_6, out startAngle, out endAngle, out segmentsNum);

        // ComputeArcAngles returns the cosine of the per-segment angle, so this gives that
        // segment's handle length. The sign is set by the sweep direction.
        double sweepAngle = this.SolveArcParameter(startAngle, 1d);

        if (A_6)
        {
            sweepAngle = -sweepAngle;
        }

        PointF handle = new PointF((float)(-sweepAngle) * v1.Y, (float)sweepAngle * v1.X);

        PointF nextHandle, startPoint, endPoint, midPoint;

        PointF[] points;

        // Start and end points that coincide make d zero, which makes cx and cy NaN. In that case
        // no curve points are generated, and only the start and end points are returned.
        if (!(double.IsNaN(cx) && double.IsNaN(cy)))
        {
            // Each pass rotates v1 by one segment angle (cosine in startAngle, sine in endAngle)
            // to get the next point on the unit circle. Its control points are v1 plus the current
            // handle and the new point minus the next handle, where each handle is the radius
            // turned 90 degrees and scaled.
            for (int i = 1; i < segmentsNum; i++)
            {
                endPoint = new PointF((float)(v1.X * startAngle - v1.Y * endAngle),
                    (float)(v1.X * endAngle + v1.Y * startAngle));

                nextHandle = new PointF((float)(-sweepAngle) * endPoint.Y, (float)sweepAngle * endPoint.X);

                startPoint = new PointF(v1.X + handle.X, v1.Y + handle.Y);

                midPoint = new PointF(endPoint.X - nextHandle.X, endPoint.Y - nextHandle.Y);

                points = new PointF[3] { startPoint, midPoint, endPoint };

                matrix.TransformPoints(points);

                pointFs.AddRange(points);

                v1 = endPoint;

                handle = nextHandle;
            }

            // The last segment is aimed at v2. Only its two control points are transformed, and
            // A_1 itself is added as the end point, so the curve ends exactly on the requested
            // point.
            nextHandle = new PointF((float)(-sweepAngle) * v2.Y, (float)sweepAngle * v2.X);

            startPoint = new PointF(v1.X + handle.X, v1.Y + handle.Y);

            midPoint = new PointF(v2.X - nextHandle.X, v2.Y - nextHandle.Y);

            points = new PointF[2] { startPoint, midPoint };

            matrix.TransformPoints(points);

            pointFs.AddRange(points);
        }

        pointFs.Add(new PointF(A_1.X, A_1.Y));

        matrix.Dispose();

        return pointFs;
    }

    /// <summary>
    /// Sets the segment count and the cosine and sine of each segment's angle from the dot and
    /// cross products of the unit vectors v1 and v2. Arcs with a non-negative dot product (at most
    /// 90 degrees) use 1 segment, or 4 when the large-arc flag is set; wider arcs use 2, or 3 with
    /// large-arc.
    /// </summary>
    private void ComputeArcAngles(PointF A_0, PointF A_1, bool A_2, bool A_3, out double A_4,
        out double A_5, out int A_6)
    {
        double startAngle;

        A_4 = A_0.X * A_1.X + A_0.Y * A_1.Y;

        A_5 = A_0.X * A_1.Y - A_0.Y * A_1.X;

        if (A_4 >= 0)
        {
            // Because both vectors lie on the unit circle, the dot and cross products already are
            // the cosine and sine of the whole angle, so the single-segment case returns them
            // unchanged.
            if (!A_2)
            {
                A_6 = 1;

                return;
            }

            A_6 = 4;
        }
        else
        {
            A_6 = A_2 ? 3 : 2;
        }

        startAngle = Math.Atan2(A_5, A_4);

        // The total angle is forced to be negative when A_3 is set and positive otherwise. For v1
        // (-1,0) and v2 (1,0), atan2 gives pi; with A_3 this becomes -pi, and with two segments
        // each step is -pi/2.
        if (A_3)
        {
            if (startAngle > 0)
            {
                startAngle -= 2 * Math.PI;
            }
        }
        else if (startAngle < 0)
        {
            startAngle += 2 * Math.PI;
        }

        startAngle /= A_6;

        A_4 = Math.Cos(startAngle);

        A_5 = Math.Sin(startAngle);
    }

    /// <summary>
    /// With A_0 as cos(t) and A_1 as 1, tangent becomes cos^2(t/2) and constant becomes sin^2(t/2).
    /// The result is 4(1-cos(t/2))/(3 sin(t/2)), the cubic handle length for a circular arc of
    /// angle t; a quarter turn gives about 0.5523. It returns 0 for a negative tangent, a
    /// non-positive constant, or a negligible numerator.
    /// </summary>
    private double SolveArcParameter(double A_0, double A_1)
    {
        double a = A_1 * A_1;

        double b = 0, constant;

        double tangent = (a + A_0) / 2;

        if (tangent < 0)
        {
            return b;
        }

        constant = a - tangent;

        if (constant <= 0)
        {
            return b;
        }

        constant = Math.Sqrt(constant);

        tangent = Math.Sqrt(tangent);

        b = 4 * (A_1 - tangent) / 3;

        if (b <= constant * 0.000001)
        {
            return 0;
        }

        b = 4 * (A_1 - tangent) / constant / 3;

        return b;
    }

    private void DoNothing()
    {
    }

    /// <summary>
    /// Uses the first-line indent when A_2 is true and the paragraph indent otherwise, and 0 when
    /// no format is given. A positive width caps the value, so an indent of 30 with a width of 20
    /// gives 20; a width of 0 or less leaves it uncapped.
    /// </summary>
    private float GetLineIndent(PdfStringFormat A_0, SizeF A_1, bool A_2)
    {
        float num = 0;

        if (A_0 != null)
        {
            if (A_2)
            {
                num = A_0.FirstLineIndent;
            }
            else
            {
                num = A_0.ParagraphIndent;
            }
        }

        if (A_1.Width > 0)
        {
            num = Math.Min(A_1.Width, num);
        }

        return num;
    }
}
