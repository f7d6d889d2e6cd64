/*
 * Converts path data strings into PdfPath objects. ParseSvgPath walks a stream of command letters
 * (fill rule, move, line, cubic and smooth cubic, horizontal and vertical, elliptical arc, close)
 * into a GDI+ GraphicsPath. While it does so it tracks the current point, the start of the figure,
 * the previous command and the previous control point. Each elliptical arc becomes a chain of
 * cubic Béziers in ArcToBeziers, which uses ComputeArcAngles to split the sweep into one to four
 * equal steps and ComputeEllipseIntegral to size the handles. ParseSegmentCounts is separate: it
 * reads the leading integer of each semicolon-separated entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using PathGeometry = LanvoDex.Exporting.XPS.Schema.PathGeometry;

internal partial class GlyphsRenderer : IDisposable
{
    /// <summary>
    /// Returns one slot per ';'-separated entry, so empty entries keep 0. If an entry has a '('
    /// followed later by a ')', only the text after the ')' is kept. Its first comma-separated
    /// value is then parsed. For example "(1,2)5,7;;3" gives [5, 0, 3]: the first entry becomes
    /// "5,7", so 5; the empty one is skipped; the last is 3.
    /// </summary>
    private int[] ParseSegmentCounts(string data)
    {
        string text = data;
        string[] parts = text.Split(';');
        int count = parts.Length;
        int[] result = new int[count];
        int value = 0;
        int openIndex = 0;
        int closeIndex = 0;
        for (int i = 0; i < parts.Length; i++)
        {
            if (String.IsNullOrEmpty(parts[i]))
            {
                continue;
            }
            openIndex = parts[i].IndexOf('(');
            closeIndex = parts[i].IndexOf(')');
            text = parts[i];
            if (openIndex >= 0 && closeIndex > openIndex)
            {
                text = text.Substring(closeIndex + 1, text.Length - closeIndex - 1);
            }
            string[] values = text.Split(',');
            // TryParse writes 0 into value when parsing fails, so an unparsable entry stores 0
            // rather than the previous entry's number.
            int.TryParse(values[0], out value);
            result[i] = value;
        }
        return result;
    }

    /// <summary>
    /// Returns null for null input. If the text contains the string returned by PdfNamedAction.b,
    /// it is looked up as a PathGeometry resource. A geometry without Figures text goes to
    /// ConvertPathGeometry; otherwise its Figures text is parsed as path data below.
    /// </summary>
    public PdfPath ParseSvgPath(string data)
    {
        if (data == null)
        {
            return null;
        }
        if (data.Contains(PdfNamedAction.b("", 13)))
        {
            PathGeometry pathGeometry = this.LookupResource(data) as PathGeometry;
            if (pathGeometry.Figures == null)
            {
                return this.ConvertPathGeometry(pathGeometry);
            }
            data = pathGeometry.Figures;
        }
        data = data.Trim();
        DashArrayParser parser = new DashArrayParser(data);
        parser.ᜀ(0);
        // current is the pen position in point units, and figureStart is where the last move
        // began, so a close can return there. lastCommand and lastControl let a smooth curve
        // mirror the previous curve's second handle.
        PointF current = PointF.Empty;
        PointF figureStart = PointF.Empty;
        GraphicsPath graphicsPath = new GraphicsPath();
        char lastCommand = '\0';
        PointF lastControl = PointF.Empty;
        char command;
        // Runs until the parser's ᜄ call yields '\0'. Each case records its letter in lastCommand
        // so the next command can check it.
        while ((command = parser.ᜄ()) != '\0')
        {
            switch (command)
            {
                case 'F':
                {
                    float fillRule;
                    if (parser.ᜀ(out fillRule))
                    {
                        // A value of 0 selects even-odd (Alternate) filling and any other number
                        // selects nonzero (Winding). The mode only changes when a number follows
                        // the letter.
                        graphicsPath.FillMode = (fillRule == 0f) ? FillMode.Alternate : FillMode.Winding;
                    }
                    lastCommand = command;
                    break;
                }
                case 'M':
                case 'm':
                {
                    PointF point;
                    if (parser.ᜀ(out point))
                    {
                        // StartFigure keeps the new subpath from being joined to the previous one.
                        // ToPoints scales the raw value first, so a relative offset is scaled
                        // before it is added to the already-scaled current point.
                        graphicsPath.StartFigure();
                        point = this.ToPoints(point);
                        if (command == 'm')
                        {
                            point = new PointF(current.X + point.X, current.Y + point.Y);
                        }
                        current = (figureStart = point);
                    }
                    lastCommand = command;
                    break;
                }
                case 'L':
                case 'l':
                {
                    PointF point;
                    // Consumes points for as long as they parse. Each relative point is offset
                    // from the point just reached, so "l 10,0 0,10" from (0,0) draws to (10,0) and
                    // then to (10,10).
                    while (parser.ᜀ(out point))
                    {
                        point = this.ToPoints(point);
                        if (command == 'l')
                        {
                            point = new PointF(current.X + point.X, current.Y + point.Y);
                        }
                        graphicsPath.AddLine(current, point);
                        current = point;
                    }
                    lastCommand = command;
                    break;
                }
                case 'S':
                case 's':
                {
                    List<PointF> list = new List<PointF>();
                    list.Add(current);
                    PointF[] points = parser.ᜆ();
                    points[0] = this.ToPoints(points[0]);
                    points[1] = this.ToPoints(points[1]);
                    if (points.Length != 2)
                    {
                        break;
                    }
                    // After a cubic or smooth cubic, the first handle is the reflection of the
                    // previous second handle about the current point: current (10,10) with
                    // lastControl (6,8) gives (14,12). After any other command, the handle sits on
                    // the current point.
                    if (lastCommand == 's' || lastCommand == 'S' || lastCommand == 'C' || lastCommand == 'c')
                    {
                        list.Add(new PointF(current.X - lastControl.X + current.X, current.Y - lastControl.Y + current.Y));
                    }
                    else
                    {
                        list.Add(current);
                    }
                    if (command == 's')
                    {
                        list.Add(new PointF(points[0].X + current.X, points[0].Y + current.Y));
                        list.Add(new PointF(points[1].X + current.X, points[1].Y + current.Y));
                    }
                    else
                    {
                        list.Add(new PointF(points[0].X, points[0].Y));
                        list.Add(new PointF(points[1].X, points[1].Y));
                    }
                    // The list holds exactly start, handle, handle, end, which is one cubic. A
                    // lowercase s offsets both given points from the current point.
                    graphicsPath.AddBeziers(list.ToArray());
                    current = list[list.Count - 1];
                    // The second handle is kept so a following S or s can mirror it.
                    lastControl = list[list.Count - 2];
                    list.Clear();
                    lastCommand = command;
                    break;
                }
                case 'C':
                case 'c':
                {
                    List<PointF> list = new List<PointF>();
                    list.Add(current);
                    PointF[] points = null;
                    // Gathers every point group that parses into one list, starting from the
                    // current point.
                    while (parser.ᜀ(out points))
                    {
                        for (int i = 0; i < points.Length; i++)
                        {
                            PointF point = points[i];
                            if (command == 'c')
                            {
                                PointF offset = this.ToPoints(point);
                                list.Add(new PointF(current.X + offset.X, current.Y + offset.Y));
                            }
                            else
                            {
                                list.Add(this.ToPoints(point));
                            }
                        }
                    }
                    // AddBeziers needs 3n+1 points. With 7 points (two curves) they are added as
                    // Béziers; with 5, (5-1)%3 is 1, so the points are joined by straight lines
                    // instead.
                    if ((list.Count - 1) % 3 != 0)
                    {
                        graphicsPath.AddLines(list.ToArray());
                    }
                    else
                    {
                        graphicsPath.AddBeziers(list.ToArray());
                    }
                    current = list[list.Count - 1];
                    lastControl = list[list.Count - 2];
                    list.Clear();
                    lastCommand = command;
                    break;
                }
                case 'H':
                {
                    float value;
                    if (parser.ᜀ(out value))
                    {
                        // H sets an absolute x and keeps y. The h case below adds the scaled value
                        // to the current x instead.
                        float x = this.ToPoints((double)value);
                        graphicsPath.AddLine(current, new PointF(x, current.Y));
                        current = new PointF(x, current.Y);
                    }
                    lastCommand = command;
                    break;
                }
                case 'h':
                {
                    float value;
                    if (parser.ᜀ(out value))
                    {
                        float dx = this.ToPoints((double)value);
                        graphicsPath.AddLine(current, new PointF(current.X + dx, current.Y));
                        current = new PointF(current.X + dx, current.Y);
                    }
                    lastCommand = command;
                    break;
                }
                case 'V':
                {
                    float value;
                    if (parser.ᜀ(out value))
                    {
                        // V sets an absolute y and keeps x; v adds the scaled offset to the
                        // current y.
                        float y = this.ToPoints((double)value);
                        graphicsPath.AddLine(current, new PointF(current.X, y));
                        current = new PointF(current.X, y);
                    }
                    lastCommand = command;
                    break;
                }
                case 'v':
                {
                    float value;
                    if (parser.ᜀ(out value))
                    {
                        float dy = this.ToPoints((double)value);
                        graphicsPath.AddLine(current, new PointF(current.X, current.Y + dy));
                        current = new PointF(current.X, current.Y + dy);
                    }
                    lastCommand = command;
                    break;
                }
                case 'A':
                case 'a':
                {
                    PointF radius;
                    if (parser.ᜀ(out radius))
                    {
                        float rotation;
                        float largeArc;
                        float sweep;
                        PointF endPoint;
                        // Values are read in the order radii, rotation, large-arc flag, sweep
                        // flag, end point. Only the radii and the end point go through ToPoints;
                        // the rotation stays in degrees.
                        parser.ᜀ(out rotation);
                        parser.ᜀ(out largeArc);
                        parser.ᜀ(out sweep);
                        parser.ᜀ(out endPoint);
                        radius = this.ToPoints(radius);
                        endPoint = this.ToPoints(endPoint);
                        if (command == 'a')
                        {
                            endPoint = new PointF(current.X + endPoint.X, current.Y + endPoint.Y);
                        }
                        // The large-arc flag counts as set only when it equals exactly 1.
                        // ArcToBeziers always returns the start and end points, so its last point
                        // is the arc's end.
                        List<PointF> list = this.ArcToBeziers(current, endPoint, radius.X, radius.Y, (double)rotation, largeArc == 1f, sweep != 1f);
                        if (list.Count == 0)
                        {
                            graphicsPath.AddLine(current, endPoint);
                            current = endPoint;
                        }
                        else
                        {
                            graphicsPath.AddBeziers(list.ToArray());
                            current = list[list.Count - 1];
                            list.Clear();
                        }
                    }
                    lastCommand = command;
                    break;
                }
                case 'Z':
                case 'z':
                {
                    // When the parser's ᜂ check is false, only the current figure is closed and
                    // the pen returns to figureStart. Otherwise every open figure is closed and
                    // the pen and lastCommand are left unchanged.
                    if (!parser.ᜂ())
                    {
                        graphicsPath.CloseFigure();
                        current = figureStart;
                        lastCommand = command;
                    }
                    else
                    {
                        graphicsPath.CloseAllFigures();
                    }
                    break;
                }
            }
        }
        // A path with no points, or one that fails HasFinitePoints, yields an empty PdfPath
        // instead of passing its coordinates on.
        if (graphicsPath.PathData.Points.LongLength <= 0L || !this.HasFinitePoints(graphicsPath.PathData.Points))
        {
            return new PdfPath();
        }
        PdfPath pdfPath = new PdfPath(graphicsPath.PathPoints, graphicsPath.PathTypes);
        pdfPath.FillMode = (graphicsPath.FillMode != FillMode.Alternate) ? PdfFillMode.Winding : PdfFillMode.Alternate;
        return pdfPath;
    }

    /// <summary>
    /// Converts endpoint arc parameters to a center form on a unit circle, then maps that circle
    /// onto the ellipse with a matrix. The result is start, then three points (handle, handle,
    /// point) per segment, then end, so its count is 3·segments+1, which AddBeziers accepts.
    /// </summary>
    private List<PointF> ArcToBeziers(PointF start, PointF end, float radiusX, float radiusY, double rotation, bool largeArc, bool sweep)
    {
        List<PointF> list = new List<PointF>();
        list.Add(start);
        bool scaled = false;
        double halfDx = (end.X - start.X) / 2f;
        double halfDy = (end.Y - start.Y) / 2f;
        PointF delta = new PointF(end.X - start.X, end.Y - start.Y);
        double lambda = Math.Sqrt((double)(delta.X * delta.X + delta.Y * delta.Y)) / 2.0;
        // Converts degrees to radians and negates the angle, so the half-chord is rotated into the
        // ellipse's unrotated frame before it is divided by the radii.
        rotation = -rotation * 0.017453292519943295;
        double cos = Math.Cos(rotation);
        double sin = Math.Sin(rotation);
        double factor = halfDx * cos - halfDy * sin;
        halfDy = halfDx * sin + halfDy * cos;
        halfDx = factor;
        halfDx /= radiusX;
        halfDy /= radiusY;
        // lambda is the squared length of the normalized half-chord. From (0,0) to (10,0) with
        // both radii 5 it is exactly 1, so the center is the chord's midpoint.
        lambda = halfDx * halfDx + halfDy * halfDy;
        double centerX;
        double centerY;
        if (lambda > 1.0)
        {
            // With radii too small to reach the end point, both radii grow by sqrt(lambda). With
            // radii 2.5, lambda is 4 and the radii become 5. The center then falls on the chord's
            // midpoint, so no center offset is used.
            factor = Math.Sqrt(lambda);
            radiusX *= (float)factor;
            radiusY *= (float)factor;
            centerX = (centerY = 0.0);
            scaled = true;
            halfDx /= factor;
            halfDy /= factor;
        }
        else
        {
            // The center lies off the chord midpoint along its perpendicular, and the largeArc and
            // sweep flags pick the side. If start equals end, lambda is 0, the factor becomes
            // infinite and both center coordinates come out NaN. The loop below is then skipped
            // and only start and end are returned.
            factor = Math.Sqrt((1.0 - lambda) / lambda);
            if (largeArc != sweep)
            {
                centerX = factor * halfDy;
                centerY = -factor * halfDx;
            }
            else
            {
                centerX = -factor * halfDy;
                centerY = factor * halfDx;
            }
        }
        // from and to are the start and end as unit vectors measured from the circle's center.
        PointF from = new PointF((float)(-halfDx - centerX), (float)(-halfDy - centerY));
        PointF to = new PointF((float)(halfDx - centerX), (float)(halfDy - centerY));
        // The center is rotated and scaled back into page space and then added to the chord
        // midpoint to form the matrix translation.
        double offsetX = scaled ? 0.0 : (cos * radiusX * centerX + sin * radiusX * centerY);
        double offsetY = scaled ? 0.0 : (-sin * radiusY * centerX + cos * radiusY * centerY);
        // The matrix scales unit-circle coordinates by the radii, rotates them by the arc's angle
        // and moves them onto the ellipse's center.
        Matrix matrix = new Matrix((float)cos * radiusX, (float)(-sin) * radiusX, (float)sin * radiusY, (float)cos * radiusY, (float)offsetX + (end.X + start.X) / 2f, (float)offsetY + (end.Y + start.Y) / 2f);
        double stepCos;
        double stepSin;
        int segments;
        this.ComputeArcAngles(from, to, largeArc, sweep, out stepCos, out stepSin, out segments);
        double kappa = this.ComputeEllipseIntegral(stepCos, 1.0);
        if (sweep)
        {
            kappa = -kappa;
        }
        // A handle at a circle point runs along the tangent, which is (-y, x) scaled by kappa.
        // Negating kappa for the sweep case turns the handles to match the opposite direction of
        // travel.
        PointF control = new PointF((float)(-kappa) * from.Y, (float)kappa * from.X);
        if (!double.IsNaN(centerX) || !double.IsNaN(centerY))
        {
            PointF nextControl;
            PointF[] points;
            for (int i = 1; i < segments; i++)
            {
                // Rotates the current unit vector by one step angle to get the next segment's end
                // point.
                PointF next = new PointF((float)(from.X * stepCos - from.Y * stepSin), (float)(from.X * stepSin + from.Y * stepCos));
                nextControl = new PointF((float)(-kappa) * next.Y, (float)kappa * next.X);
                points = new PointF[]
                {
                    new PointF(from.X + control.X, from.Y + control.Y),
                    new PointF(next.X - nextControl.X, next.Y - nextControl.Y),
                    next
                };
                matrix.TransformPoints(points);
                list.AddRange(points);
                from = next;
                control = nextControl;
            }
            // The last segment ends at to. Its end point is not added here because end is appended
            // exactly afterwards.
            nextControl = new PointF((float)(-kappa) * to.Y, (float)kappa * to.X);
            points = new PointF[]
            {
                new PointF(from.X + control.X, from.Y + control.Y),
                new PointF(to.X - nextControl.X, to.Y - nextControl.Y)
            };
            matrix.TransformPoints(points);
            list.AddRange(points);
        }
        list.Add(new PointF(end.X, end.Y));
        matrix.Dispose();
        return list;
    }

    /// <summary>
    /// For unit vectors, the dot and cross products of from and to are the cosine and sine of the
    /// angle between them. A short arc of at most 90° uses them directly as one step. Otherwise the
    /// arc is split into 2, 3 or 4 steps.
    /// </summary>
    private void ComputeArcAngles(PointF from, PointF to, bool largeArc, bool sweep, out double stepCos, out double stepSin, out int segments)
    {
        stepCos = (double)(from.X * to.X + from.Y * to.Y);
        stepSin = (double)(from.X * to.Y - from.Y * to.X);
        if (stepCos >= 0.0)
        {
            if (!largeArc)
            {
                segments = 1;
                return;
            }
            segments = 4;
        }
        else
        {
            segments = largeArc ? 3 : 2;
        }
        // The angle is pushed negative for sweep and positive otherwise, so it covers the chosen
        // direction. From (1,0) to (0,1) with largeArc and sweep, π/2 becomes -3π/2, which over 4
        // steps is -3π/8 each.
        double angle = Math.Atan2(stepSin, stepCos);
        if (sweep)
        {
            if (angle > 0.0)
            {
                angle -= 6.2831853071795862;
            }
        }
        else
        {
            if (angle < 0.0)
            {
                angle += 6.2831853071795862;
            }
        }
        angle /= (double)segments;
        stepCos = Math.Cos(angle);
        stepSin = Math.Sin(angle);
    }

    /// <summary>
    /// With radius 1 and c the cosine of a step angle θ, mid is cos²(θ/2) and chord is sin²(θ/2),
    /// giving the handle length 4(1−cos(θ/2))/(3·sin(θ/2)). For θ = 90°, c = 0 gives about 0.5523.
    /// A zero angle, or a handle that is negligible next to the chord, returns 0.
    /// </summary>
    private double ComputeEllipseIntegral(double cosAngle, double radius)
    {
        double radiusSquared = radius * radius;
        double result = 0.0;
        double mid = (radiusSquared + cosAngle) / 2.0;
        if (mid < 0.0)
        {
            return result;
        }
        double chord = radiusSquared - mid;
        if (chord <= 0.0)
        {
            return result;
        }
        chord = Math.Sqrt(chord);
        mid = Math.Sqrt(mid);
        result = 4.0 * (radius - mid) / 3.0;
        if (result <= chord * 1E-06)
        {
            result = 0.0;
        }
        else
        {
            result = 4.0 * (radius - mid) / chord / 3.0;
        }
        return result;
    }

    private void ResetState()
    {
    }
}
