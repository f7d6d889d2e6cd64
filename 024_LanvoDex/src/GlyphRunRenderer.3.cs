using System;
using System.Drawing;
using System.Collections.Generic;
using LanvoDex.Graphics;
using System.Drawing.Drawing2D;
using LanvoDex.Exporting.XPS.Schema;
using Matrix = System.Drawing.Drawing2D.Matrix;

internal partial class GlyphRunRenderer : IDisposable
{
    #region Methods

    /// <summary>
    /// Splits the semicolon-separated list and returns one integer per entry, taking the text after
    /// a closing parenthesis when a parenthesised prefix comes first, then keeping only the part
    /// before the first comma. For example "12;(1:2)5,3;" becomes [12, 5, 0].
    /// </summary>
    private int[] ParseIndexList(string p1)
    {
        var result = p1.Split(';');  int i = result.Length;

        string temp;
        // The array is sized by the raw split count, so empty entries still hold a slot and keep
        // the default 0 at their position instead of being removed.
        var arr = new int[i];
        int kv = 0, fd = 0;
        string[] arrTemp;
        for (int j = 0; j < result.Length; j++)
        {
            if (string.IsNullOrEmpty(result[j]))
            {
                continue;
            }
            kv = result[j].IndexOf('(');  fd = result[j].IndexOf(')');  temp = result[j];
            // A prefix is stripped only when '(' appears before ')'; a lone or reversed bracket
            // leaves the entry untouched.
            if (kv >= 0 && fd > kv)
            {
                temp = temp.Substring(fd + 1, temp.Length - fd - 1);
            }

            arrTemp = temp.Split(',');
            // Text that does not parse leaves tempInt at 0, so bad entries read as 0 rather than
            // raising an error.
            int tempInt = 0;  int.TryParse(arrTemp[0], out tempInt);  arr[j] = tempInt;
        }
        return arr;
    }

    /// <summary>
    /// Reads a path mini-language one command letter at a time and builds a GraphicsPath.
    /// Upper-case letters use absolute coordinates and lower-case letters add offsets to the
    /// current point. The finished path is returned as a PdfPath with its fill mode copied over.
    /// </summary>
    public PdfPath ParsePath(string figures)
    {
        if (figures == null)
        {
            return null;
        }
        // Markup that embeds a PathGeometry is resolved first; its Figures string is parsed as
        // usual, and when it has no Figures the geometry is converted directly.
        if (figures.Contains("<PathGeometry"))
        {
            var geometry = this.ResolveResourceReference(figures) as PathGeometry;
            if (geometry.Figures != null)
            {
                figures = geometry.Figures;
            }
            else
            {
                return this.CreatePath(geometry);
            }
        }

        figures = figures.Trim();
        DashArrayParser modifier = new DashArrayParser(figures);
        modifier.MovePosition(0);
        // tmp tracks the current point, startPoint is where the current figure began (restored by
        // Z), length remembers the previous command letter and oneSeries the last Bezier control
        // point; S uses the last two.
        PointF tmp = PointF.Empty;
        PointF startPoint = PointF.Empty;
        GraphicsPath path = new GraphicsPath();
        char length = '\0'; PointF oneSeries = PointF.Empty;
        char tmpChar;
        while ((tmpChar = modifier.GetCurrentChar()) != '\0')
        {
            PointF value;
            float dnum;
            List<PointF> points;
            PointF[] tempResult;
            switch (tmpChar)
            {
                case 'F':
                    if (modifier.ModifyNumberReturnByRef(out dnum))
                    {
                        // A fill value of 0 selects even-odd (Alternate) filling and any other
                        // number selects nonzero (Winding).
                        path.FillMode = dnum == 0f ? FillMode.Alternate : FillMode.Winding;
                    }
                    length = tmpChar;
                    break;

                case 'M':
                case 'm':
                    if (modifier.ModifyPointFReturnByRef(out value))
                    {
                        path.StartFigure();
                        // Coordinates pass through PointToPoints before a relative offset is
                        // added, so offsets are applied in the same converted units as tmp.
                        value = this.PointToPoints(value);
                        if (tmpChar == 'm')
                        {
                            value = new PointF(tmp.X + value.X, tmp.Y + value.Y);
                        }
                        tmp = startPoint = value;
                    }
                    length = tmpChar;
                    break;

                case 'L':
                case 'l':
                    // Several points may follow one L, and each point draws a segment from the
                    // previous one.
                    while (modifier.ModifyPointFReturnByRef(out value))
                    {
                        value = this.PointToPoints(value);
                        if (tmpChar == 'l')
                        {
                            value = new PointF(tmp.X + value.X, tmp.Y + value.Y);
                        }
                        path.AddLine(tmp, value); tmp = value;
                    }
                    length = tmpChar;
                    break;

                case 'H':
                case 'h':
                    if (modifier.ModifyNumberReturnByRef(out dnum))
                    {
                        float x = this.ToPoints(dnum);
                        if (tmpChar == 'h')
                        {
                            x = tmp.X + x;
                        }
                        path.AddLine(tmp, new PointF(x, tmp.Y));
                        tmp = new PointF(x, tmp.Y);
                    }
                    length = tmpChar;
                    break;

                case 'V':
                case 'v':
                    if (modifier.ModifyNumberReturnByRef(out dnum))
                    {
                        float y = this.ToPoints(dnum);
                        if (tmpChar == 'v')
                        {
                            y = tmp.Y + y;
                        }
                        path.AddLine(tmp, new PointF(tmp.X, y));
                        tmp = new PointF(tmp.X, y);
                    }
                    length = tmpChar;
                    break;

                case 'C':
                case 'c':
                    // The current point is put first so the list has the 3n+1 layout AddBeziers
                    // needs. One control-control-end triple gives 4 points and (4-1)%3 == 0, so
                    // curves are drawn; any other count is drawn as straight lines instead.
                    points = new List<PointF>();
                    points.Add(tmp);
                    while (modifier.ModifyPointFReturnByRef(out tempResult))
                    {
                        foreach (PointF point in tempResult)
                        {
                            value = this.PointToPoints(point);
                            if (tmpChar == 'c')
                            {
                                value = new PointF(tmp.X + value.X, tmp.Y + value.Y);
                            }
                            points.Add(value);
                        }
                    }
                    if ((points.Count - 1) % 3 == 0)
                    {
                        path.AddBeziers(points.ToArray());
                    }
                    else
                    {
                        path.AddLines(points.ToArray());
                    }
                    tmp = points[points.Count - 1];
                    // The second-to-last point is the last control point, kept so a following S
                    // command can reflect it.
                    oneSeries = points[points.Count - 2];
                    points.Clear();
                    length = tmpChar;
                    break;

                case 'S':
                case 's':
                    points = new List<PointF>();
                    points.Add(tmp);
                    tempResult = modifier.ModifyPointFReturnByRef();
                    tempResult[0] = this.PointToPoints(tempResult[0]);
                    tempResult[1] = this.PointToPoints(tempResult[1]);
                    if (tempResult.Length == 2)
                    {
                        // After a curve command, the first control point is the previous control
                        // point reflected through the current point, 2*tmp - oneSeries. For
                        // example tmp (10,10) and oneSeries (8,6) give (12,14). After any other
                        // command the current point itself is used.
                        if (length == 's' || length == 'S' || length == 'C' || length == 'c')
                        {
                            points.Add(new PointF(tmp.X - oneSeries.X + tmp.X, tmp.Y - oneSeries.Y + tmp.Y));
                        }
                        else
                        {
                            points.Add(tmp);
                        }
                        if (tmpChar == 's')
                        {
                            points.Add(new PointF(tempResult[0].X + tmp.X, tempResult[0].Y + tmp.Y));
                            points.Add(new PointF(tempResult[1].X + tmp.X, tempResult[1].Y + tmp.Y));
                        }
                        else
                        {
                            points.Add(new PointF(tempResult[0].X, tempResult[0].Y));
                            points.Add(new PointF(tempResult[1].X, tempResult[1].Y));
                        }
                        path.AddBeziers(points.ToArray());
                        tmp = points[points.Count - 1];
                        oneSeries = points[points.Count - 2];
                        points.Clear();
                        length = tmpChar;
                    }
                    break;

                case 'A':
                case 'a':
                    // Process elliptical arc command
                    if (modifier.ModifyPointFReturnByRef(out value))
                    {
                        float rotation, largeArc, sweep;
                        PointF oneSeries1;
                        modifier.ModifyNumberReturnByRef(out rotation);
                        modifier.ModifyNumberReturnByRef(out largeArc);
                        modifier.ModifyNumberReturnByRef(out sweep);
                        modifier.ModifyPointFReturnByRef(out oneSeries1);

                        value = this.PointToPoints(value);
                        oneSeries1 = this.PointToPoints(oneSeries1);
                        if (tmpChar == 'a')
                        {
                            oneSeries1 = new PointF(tmp.X + oneSeries1.X, tmp.Y + oneSeries1.Y);
                        }
                        // The arc is large only when the flag is exactly 1, and it is treated as
                        // clockwise whenever the sweep flag is not 1.
                        List<PointF> path3P = ArcToBeziers(tmp, oneSeries1, value.X, value.Y, rotation, largeArc == 1, sweep != 1);

                        if (path3P.Count == 0)
                        {
                            path.AddLine(tmp, oneSeries1);
                            tmp = oneSeries1;
                        }
                        else
                        {
                            path.AddBeziers(path3P.ToArray());
                            tmp = path3P[path3P.Count - 1];
                            path3P.Clear();
                        }
                    }
                    length = tmpChar;
                    break;

                case 'z':
                case 'Z':
                    // When ModifyStringPosition returns false, only the current figure is closed
                    // and the current point returns to the figure's start. Otherwise every open
                    // figure is closed.
                    if (!modifier.ModifyStringPosition())
                    {
                        path.CloseFigure();
                        tmp = startPoint; length = tmpChar;
                    }
                    else
                    {
                        path.CloseAllFigures();
                    }
                    break;
            }
        }

        // An empty path, or one whose points fail ArePointsInRange, yields an empty PdfPath
        // instead of the parsed geometry.
        if (path.PathData.Points.LongLength > 0 && this.ArePointsInRange(path.PathData.Points))
        {
            PdfPath pdfPath = new PdfPath(path.PathPoints, path.PathTypes);
            pdfPath.FillMode = path.FillMode == FillMode.Alternate ? PdfFillMode.Alternate : PdfFillMode.Winding;
            return pdfPath;
        }
        else
            return new PdfPath();
    }

    #region Calculate Arc
    /// <summary>
    /// Approximates an elliptical arc with cubic Bezier segments.
    /// </summary>
    /// <param name="start">Start point</param>
    /// <param name="stop">Stop point</param>
    /// <param name="radiusX">Horizontal radius</param>
    /// <param name="radiusY">Vertical radius</param>
    /// <param name="rotationAngle">Rotation angle in degrees</param>
    /// <param name="isLargeArc">Large or non large</param>
    /// <param name="isClockwise">Sweep direction</param>
    /// <returns>The start point followed by the Bezier points, ending at the stop point</returns>
    private List<PointF> ArcToBeziers(PointF start, PointF stop, float radiusX, float radiusY, double rotationAngle, bool isLargeArc, bool isClockwise)
    {
        List<PointF> p = new List<PointF>();
        p.Add(start);
        bool isScaled = false;
        // rx and ry start as half the chord vector. They are rotated by minus the rotation angle
        // and divided by the radii, which maps the ellipse problem onto a unit circle.
        double rx = (stop.X - start.X) / 2f, ry = (stop.Y - start.Y) / 2f;
        double estimatedAngle = -rotationAngle * (Math.PI / 180);
        double cosAngle = Math.Cos(estimatedAngle);
        double sinAngle = Math.Sin(estimatedAngle);
        double rxP = rx * cosAngle - ry * sinAngle;
        ry = rx * sinAngle + ry * cosAngle; rx = rxP;

        rx /= radiusX;
        ry /= radiusY;

        // lamada is the squared length of the scaled half-chord. A value above 1 means the radii
        // are too small to reach both endpoints.
        double lamada = rx * rx + ry * ry;

        double a, d;
        if (lamada > 1)
        {
            // Too-small radii are scaled up by sqrt(lamada) so the chord becomes a diameter: the
            // center sits at the chord midpoint (a = d = 0) and the normalised half-chord has
            // length 1.
            double lamadaSqrt = Math.Sqrt(lamada);
            radiusX *= (float)lamadaSqrt; radiusY *= (float)lamadaSqrt;
            a = d = 0; isScaled = true;
            rx /= lamadaSqrt; ry /= lamadaSqrt;
        }
        else
        {
            // The center is offset perpendicular to the chord by sqrt((1-lamada)/lamada); for
            // lamada 0.25 that is sqrt(3). The flags pick which side, so mismatched large-arc and
            // clockwise flags take one side and matching flags the other.
            double factor = Math.Sqrt((1 - lamada) / lamada);
            if (isLargeArc != isClockwise)
            {
                a = factor * ry; d = -factor * rx;
            }
            else
            {
                a = -factor * ry; d = factor * rx;
            }
        }
        // Start and end are expressed relative to the circle center in unit-circle space, which is
        // what ComputeArcAngles and the handle math expect.
        PointF startTemp = new PointF((float)(-rx - a), (float)(-ry - d));
        PointF terminalTemp = new PointF((float)(rx - a), (float)(ry - d));
        double centerX = isScaled ? 0 : cosAngle * radiusX * a + sinAngle * radiusX * d;
        double centerY = isScaled ? 0 : -sinAngle * radiusY * a + cosAngle * radiusY * d;
        // This matrix maps unit-circle points back to page space. It scales by the radii and
        // rotates, then translates to the chord midpoint plus the center offset.
        var estimatedMatrix = new Matrix((float)cosAngle * radiusX, -(float)sinAngle * radiusX, (float)sinAngle * radiusY, (float)cosAngle * radiusY, (float)centerX + (stop.X + start.X) / 2f, (float)centerY + (stop.Y + start.Y) / 2f);

        double cosStep, sinStep;
        int arcCount;
        ComputeArcAngles(startTemp, terminalTemp, isLargeArc, isClockwise, out cosStep, out sinStep, out arcCount);
        // With 1 as the second argument this yields 4/3·tan(θ/4), where θ is the per-segment
        // angle: the standard handle length for a cubic Bezier that approximates a circular arc.
        // The sign is flipped for clockwise sweeps.
        double handleFactor = SolveCubicRoot(cosStep, 1);
        if (isClockwise)
        {
            handleFactor = -handleFactor;
        }
        // A handle is the point's radius vector turned a quarter turn (-y, x) and scaled, which
        // makes it tangent to the circle at that point.
        PointF handle = new PointF(-(float)handleFactor * startTemp.Y, (float)handleFactor * startTemp.X);
        if (!double.IsNaN(a) || !double.IsNaN(d))
        {
            // Each pass rotates the previous point by the step angle and emits two handles plus
            // the new anchor. All but the last segment are produced this way.
            for (int i = 1; i < arcCount; i++)
            {
                PointF next = new PointF((float)(startTemp.X * cosStep - startTemp.Y * sinStep), (float)(startTemp.X * sinStep + startTemp.Y * cosStep));
                PointF nextHandle = new PointF(-(float)handleFactor * next.Y, (float)handleFactor * next.X);
                PointF[] tempResult = new PointF[] { new PointF(startTemp.X + handle.X, startTemp.Y + handle.Y), new PointF(next.X - nextHandle.X, next.Y - nextHandle.Y), next };
                estimatedMatrix.TransformPoints(tempResult);
                p.AddRange(tempResult);
                startTemp = next; handle = nextHandle;
            }
            // The last segment aims at terminalTemp, and the exact stop point is appended
            // afterwards rather than a transformed point. That gives 1 + 3·arcCount points in
            // total.
            PointF endHandle = new PointF(-(float)handleFactor * terminalTemp.Y, (float)handleFactor * terminalTemp.X);
            PointF[] lastResult = new PointF[] { new PointF(startTemp.X + handle.X, startTemp.Y + handle.Y), new PointF(terminalTemp.X - endHandle.X, terminalTemp.Y - endHandle.Y) };
            estimatedMatrix.TransformPoints(lastResult);
            p.AddRange(lastResult);
        }
        p.Add(new PointF(stop.X, stop.Y));
        estimatedMatrix.Dispose();
        return p;
    }

    /// <summary>
    /// The dot and cross products of the two vectors give the cosine and sine of the angle between
    /// them when both have unit length. The arc is then split into as many pieces as needed to keep
    /// each piece within 90 degrees.
    /// </summary>
    private void ComputeArcAngles(
        PointF bp1,
        PointF bp2,
        bool isLargeArc,
        bool isClockwise,
        out double arcCos,
        out double arcSin,
        out int arcPathCount)
    {
        arcCos = bp1.X * bp2.X + bp1.Y * bp2.Y;
        arcSin = bp1.X * bp2.Y - bp1.Y * bp2.X;
        // Dot >= 0 means the vectors are at most 90 degrees apart, so a small arc needs one piece
        // and a large arc (270 degrees or more) needs four. Otherwise a small arc needs two pieces
        // and a large arc three.
        if (arcCos >= 0)
        {
            if (!isLargeArc)
            {
                arcPathCount = 1;
                // On this early return the raw dot and cross products serve directly as the step's
                // cosine and sine.
                return;
            }
            arcPathCount = 4;
        }
        else
        {
            arcPathCount = isLargeArc ? 3 : 2;
        }
        double angle = Math.Atan2(arcSin, arcCos);
        // Atan2 gives a signed angle in (-π, π]; it is forced negative for clockwise and positive
        // otherwise. For example, a 120-degree counterclockwise small arc becomes two steps of 60
        // degrees.
        if (isClockwise)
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
        angle /= arcPathCount;
        arcCos = Math.Cos(angle);
        arcSin = Math.Sin(angle);
    }

    /// <summary>
    /// With p = cos θ and p_2 = 1, m becomes cos²(θ/2) and g becomes sin²(θ/2), and the result is
    /// 4(1 - cos(θ/2)) / (3 sin(θ/2)). Degenerate inputs return 0.
    /// </summary>
    private double SolveCubicRoot(double p, double p_2)
    {
        double e = (p_2 * p_2);
        double free = 0;
        double m = (e + p) / 2;
        if (m < 0)
            return free;
        double g = e - m;
        if (g <= 0)
            return free;
        g = Math.Sqrt(g);
        m = Math.Sqrt(m);
        free = 4.0 * (p_2 - m) / 3;
        // A numerator that is negligible next to g returns 0 instead of dividing by a tiny value.
        if (free <= g * 0.000001)
        {
            return 0;
        }
        free = 4.0 * (p_2 - m) / g / 3;
        return free;
    }

    private void NoOp()
    {
        return;
    }

    /// <summary>
    /// Chooses the first-line indent when p is true and the paragraph indent otherwise, then clamps
    /// it to a positive layout width. For example, width 100 and indent 150 give 100. A null format
    /// gives 0.
    /// </summary>
    private float ComputeFirstLineIndent(PdfStringFormat format, SizeF layoutArea, bool p)
    {
        float firstLineIndent = 0f;
        if (format != null)
        {
            if (p)
            {
                firstLineIndent = format.FirstLineIndent;
            }
            else
            {
                firstLineIndent = format.ParagraphIndent;
            }
            if (layoutArea.Width > 0)
            {
                firstLineIndent = Math.Min(layoutArea.Width, firstLineIndent);
            }
        }
        return firstLineIndent;
    }
    #endregion

    #endregion
}
