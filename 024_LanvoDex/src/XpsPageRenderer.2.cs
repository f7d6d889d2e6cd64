/*
 * Turns XPS path markup into PdfPath objects by reading the path mini-language one command at a
 * time and building a GDI+ GraphicsPath, then copying its points and point types out once every
 * coordinate is finite. Elliptical arc commands go through ComputeArcBeziers, which maps the arc
 * onto a unit circle, asks ComputeArcAngles how many pieces of at most a quarter turn to use,
 * sizes the control points with ComputeArcParameter, and maps the curves back with a matrix.
 * ParseGroupValues reads one integer from each semicolon-separated group, and GetLineIndent picks
 * a first-line or paragraph indent capped by the available width.
 */
using System;
using LanvoDex.Exporting.XPS.Schema;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using LanvoDex.Graphics;

internal partial class XpsPageRenderer : IDisposable
{
    /// <summary>
    /// Returns one integer per ';' entry, so the array length equals the number of entries. Empty
    /// entries stay 0, and any entry whose first field fails to parse also yields 0, because
    /// int.TryParse writes 0 on failure. Example: "(1,2)5,6;;7" gives [5, 0, 7].
    /// </summary>
    private int[] ParseGroupValues(string str)
    {
        int m, i, start, end, count;
        string[] miterLimitArray;
        string[] temp;
        string s;
        miterLimitArray = str.Split(';');
        count = miterLimitArray.Length;
        int[] miterLimits = new int[count];
        m = 0;
        start = 0;
        end = 0;
        i = 0;

        while (i < miterLimitArray.Length)
        {
            if (String.IsNullOrEmpty(miterLimitArray[i]))
            {
                i++;
                continue;
            }

            start = miterLimitArray[i].IndexOf('(');
            end = miterLimitArray[i].IndexOf(')');
            s = miterLimitArray[i];
            // Text up to and including the first ')' is dropped only when a '(' comes before it,
            // so "(1,2)5" is read from "5" while a lone ")" is left as is.
            if (start >= 0 && end > start)
            {
                s = s.Substring(end + 1, s.Length - end - 1);
            }
            temp = s.Split(',');
            int.TryParse(temp[0], out m);
            miterLimits[i] = m;
            i++;
        }

        return miterLimits;
    }

    /// <summary>
    /// Returns null for null input and an empty PdfPath when the markup gives no points or gives
    /// any non-finite point. Relative commands add their converted offsets to origin, the current
    /// point, which every drawing command updates.
    /// </summary>
    public PdfPath ParsePath(string pathFigures)
    {
        if (pathFigures == null)
        {
            return null;
        }

        // Markup holding "Figures=" is looked up as a resource: its Figures string is parsed below
        // when present, otherwise the geometry object is converted directly.
        if (pathFigures.Contains("Figures="))
        {
            PathGeometry pathGeometry = FindResourceByKey(pathFigures) as PathGeometry;
            if (pathGeometry.Figures != null)
            {
                pathFigures = pathGeometry.Figures;
            }
            else
            {
                return ConvertPathGeometry(pathGeometry);
            }
        }
        pathFigures = pathFigures.Trim();

        DashArrayParser reader = new DashArrayParser(pathFigures);
        // The reader is started with mob(0) before commands are pulled; moc() returns the next
        // command character and 0 ends the loop.
        reader.mob(0);
        PointF startPoint = PointF.Empty;
        PointF lastPoint = PointF.Empty;
        GraphicsPath path = new GraphicsPath();
        char lastCommand = '\0';
        PointF origin = PointF.Empty;
        char command;
        PointF point, point2;
        List<PointF> arrPointList = null;
        float paramze, x, y, x0, y0, x1, x2, x3;
        PointF[] arrList;
        PointF[] arrayPointsf;

        while ((command = reader.moc()) != 0)
        {
            switch (command)
            {
                // A fill value of 0 selects even-odd (Alternate) filling; any other number selects
                // nonzero Winding.
                case 'F':
                    if (reader.moe(out paramze))
                    {
                        path.FillMode = paramze == 0 ? FillMode.Alternate
                            : FillMode.Winding;
                    }
                    lastCommand = command;
                    break;
                case 'm': case 'M':
                    if (reader.moe(out point))
                    {
                        path.StartFigure();

                        // The point is converted before a relative move adds origin, so relative
                        // offsets go through ConvertPoint as well.
                        point = ConvertPoint(point);

                        if (command == 'm')
                        {
                            point = new PointF(origin.X + point.X,
                                origin.Y + point.Y);
                        }
                        // startPoint records where the figure began so that a later close command
                        // can return origin to it.
                        startPoint = origin = point;
                        lastCommand = command;
                    }
                    else 
                    {
                        lastCommand = command; 
                    }

                    break;
                case 'l': case 'L':
                    // The loop reads points until moe fails, so one 'L' can draw a polyline, each
                    // segment starting where the last one ended.
                    while (reader.moe(out point))
                    {
                        point = ConvertPoint(point);

                        if (command == 'l')
                        {
                            point = new PointF(origin.X + point.X,
                                origin.Y + point.Y);
                        }
                        path.AddLine(origin, point);
                        origin = point;
                    }
                    lastCommand = command;

                    break;
                // Smooth cubic: the first control point is the reflection of the previous curve's
                // last control point through the current point, or the current point itself when
                // the previous command was not a cubic. Example: origin (10,10) and lastPoint
                // (6,8) give (14,12).
                case 's':
                case 'S':
                    arrPointList = new List<PointF>();
                    arrPointList.Add(origin);
                    arrList = reader.mof();
                    arrList[0] = ConvertPoint(arrList[0]);
                    arrList[1] = ConvertPoint(arrList[1]);

                    if (arrList.Length != 2)
                    {
                        break;
                    }

                    // lastPoint is only kept up to date by the cubic branches, so the reflection
                    // is used only right after 's', 'S', 'c' or 'C'.
                    if (lastCommand == 's' || lastCommand == 'S' ||
                        lastCommand == 'C' || lastCommand == 'c')
                    {
                        arrPointList.Add(new PointF(
                            origin.X - lastPoint.X + origin.X,
                            origin.Y - lastPoint.Y + origin.Y));
                    }
                    else
                    {
                        arrPointList.Add(origin);
                    }

                    if (command == 's')
                    {
                        arrPointList.Add(new System.Drawing.PointF(
                            arrList[0].X + origin.X, arrList[0].Y + origin.Y));
                        arrPointList.Add(new System.Drawing.PointF(
                            arrList[1].X + origin.X, arrList[1].Y + origin.Y));
                    }
                    else
                    {
                        arrPointList.Add(new System.Drawing.PointF(
                            arrList[0].X, arrList[0].Y));
                        arrPointList.Add(new System.Drawing.PointF(
                            arrList[1].X, arrList[1].Y));
                    }

                    // The four points origin, first control, second control and end form one
                    // Bezier segment; the second control is kept in lastPoint for a following
                    // smooth curve.
                    path.AddBeziers(arrPointList.ToArray());
                    origin = arrPointList[arrPointList.Count - 1];
                    lastPoint = arrPointList[arrPointList.Count - 2];
                    arrPointList.Clear();
                    lastCommand = command;
                    break;
                case 'C':
                case 'c':
                    arrPointList = new List<PointF>();
                    arrPointList.Add(origin);
                    // Every point read belongs to one run; relative offsets are all taken from the
                    // origin held when the command began, since origin changes only after the
                    // loop.
                    while (reader.moe(out arrayPointsf))
                    {
                        for (int i = 0; i < arrayPointsf.Length; i++)
                        {
                            PointF p0 = arrayPointsf[i];
                            if (command == 'c')
                            {
                                PointF converted = ConvertPoint(p0);
                                arrPointList.Add(new PointF(origin.X + converted.X, origin.Y + converted.Y));
                            }
                            else
                            {
                                arrPointList.Add(ConvertPoint(p0));
                            }
                        }
                    }

                    // AddBeziers needs 3n+1 points, so a point count that doesn't fit that pattern
                    // is drawn as straight lines.
                    if ((arrPointList.Count - 1) % 3 != 0)
                    {
                        path.AddLines(arrPointList.ToArray());
                    }
                    else
                    {
                        path.AddBeziers(arrPointList.ToArray());
                    }
                    origin = arrPointList[arrPointList.Count - 1];
                    // The second-to-last point is the last control point, which a following 's' or
                    // 'S' reflects.
                    lastPoint = arrPointList[arrPointList.Count - 2];
                    arrPointList.Clear();
                    lastCommand = command;
                    break;
                case 'H':
                    if (reader.moe(out paramze))
                    {
                        // Only the x value is converted through ToPoints; y is kept from the
                        // current point.
                        x = ToPoints(paramze);

                        // A horizontal line to absolute x keeps the current y. Example: origin
                        // (5,7) and x 20 add a line to (20,7).
                        path.AddLine(origin, new PointF(x, origin.Y));
                        origin = new PointF(x, origin.Y);
                        lastCommand = command;
                    }
                    else
                    {
                        lastCommand = command;
                    }
                    break;
                case 'h':
                    if (reader.moe(out paramze))
                    {
                        // The relative form adds the converted length to the current x instead of
                        // replacing it.
                        x0 = ToPoints(paramze);
                        path.AddLine(origin, new PointF(origin.X + x0, origin.Y));
                        origin = new PointF(origin.X + x0, origin.Y);
                        lastCommand = command;
                    }
                    else
                    {
                        lastCommand = command;
                    }
                    break;
                case 'V':
                    if (reader.moe(out paramze))
                    {
                        // A vertical line to absolute y keeps the current x; only y is converted
                        // through ToPoints.
                        y = ToPoints(paramze);

                        path.AddLine(origin, new PointF(origin.X, y));
                        origin = new PointF(origin.X, y);
                        lastCommand = command;
                    }
                    else
                    {
                        lastCommand = command;
                    }
                    break;
                case 'v':
                    if (reader.moe(out paramze))
                    {
                        // The relative form adds the converted length to the current y.
                        y0 = ToPoints(paramze);
                        path.AddLine(origin, new PointF(origin.X, origin.Y + y0));
                        origin = new PointF(origin.X, origin.Y + y0);
                        lastCommand = command;
                    }
                    else
                    {
                        lastCommand = command;
                    }
                    break;
                case 'A': case 'a':
                    // The arc arguments are read in order: size, rotation angle in degrees,
                    // large-arc value, sweep value, end point. Only size and end point are
                    // converted; the rotation is passed in degrees.
                    if (reader.moe(out point))
                    {
                        reader.moe(out x1);
                        reader.moe(out x2);
                        reader.moe(out x3);
                        reader.moe(out point2);
                        point = ConvertPoint(point);
                        point2 = ConvertPoint(point2);
                        if (command == 'a')
                        {
                            point2 = new PointF(origin.X + point2.X, origin.Y + point2.Y);
                        }

                        // A large-arc value of exactly 1 selects the large arc. isSweepFlagSet
                        // gets true for any sweep value other than 1, and that choice decides the
                        // arc's direction and which center is used.
                        arrPointList = ComputeArcBeziers(origin, point2, point.X,
                            point.Y, x1, x2 == 1, x3 != 1);

                        switch (arrPointList.Count)
                        {
                            case 0:
                                path.AddLine(origin, point2);
                                origin = point2;
                                break;
                            default:
                                path.AddBeziers(arrPointList.ToArray());
                                origin = arrPointList[arrPointList.Count - 1];
                                arrPointList.Clear();
                                break;
                        }
                        lastCommand = command;
                    }
                    else
                    {
                        lastCommand = command;
                    }
                    break;
                case 'z': case 'Z':
                    // Closing depends on mnz(): when it returns true every open figure is closed
                    // and origin is left as is; otherwise only the current figure is closed and
                    // origin goes back to the figure's start.
                    if (reader.mnz())
                    {
                        path.CloseAllFigures();
                    }
                    else
                    {
                        path.CloseFigure();
                        origin = startPoint;
                        lastCommand = command;
                    }
                    break;
                default:
                    break;
            }
        }
        // Points are copied out only when they are all finite, since a degenerate arc or
        // conversion could leave NaN or infinite values.
        if (path.PathData.Points.LongLength > 0 && AllPointsFinite(path.PathData.Points))
        {
            PdfPath retPath = new PdfPath(path.PathPoints, path.PathTypes);
            retPath.FillMode = path.FillMode == FillMode.Alternate ? LanvoDex.Graphics.PdfFillMode.Alternate : LanvoDex.Graphics.PdfFillMode.Winding;
            return retPath;
        }
        else
        {
            return new PdfPath();
        }
    }

    /// <summary>
    /// Returns start point, Bezier control and end points, and end point, with 3n+1 points in all
    /// for n pieces, ready for AddBeziers. The half vector between the endpoints is rotated by the
    /// negative angle and divided by the radii, putting the arc on a unit circle centered at the
    /// origin.
    /// </summary>
    private List<PointF> ComputeArcBeziers(PointF startPoint, PointF endPoint, float radiusX, float radiusY,
       double rotationAngle, bool isLargeArcFlag, bool isSweepFlagSet)
    {
        List<PointF> list = new List<PointF>();
        list.Add(startPoint);
        bool flag = false;
        double tempx = (endPoint.X - startPoint.X) / 2;
        double tempy = (endPoint.Y - startPoint.Y) / 2;
        rotationAngle = -rotationAngle * (Math.PI / 180);

        double radCos = Math.Cos(rotationAngle);
        double radSin = Math.Sin(rotationAngle);
        double rad1 = tempx * radCos - tempy * radSin;
        tempy = tempx * radSin + tempy * radCos;
        tempx = rad1;
        tempx /= radiusX;
        tempy /= radiusY;
        double lengthSquared = tempx * tempx + tempy * tempy;
        double val;
        double centerX, centerY;

        // If the scaled half vector is longer than 1 the radii can't span the endpoints, so both
        // radii grow by its length and the center is the midpoint. Example: lengthSquared 4
        // doubles the radii and halves tempx and tempy.
        if (lengthSquared > 1.0)
        {
            val = Math.Sqrt(lengthSquared);
            radiusX *= (float)val;
            radiusY *= (float)val;
            centerX = centerY = 0.0;
            flag = true;
            tempx /= val;
            tempy /= val;
        }
        else
        {
            // Otherwise the center lies along the perpendicular of the half vector, at distance
            // sqrt((1 - L) / L), and the two flags choose which side. When start equals end, L is
            // 0, the distance is infinite and infinity times zero leaves the center as NaN.
            val = Math.Sqrt((1.0 - lengthSquared) / lengthSquared);
            if (isLargeArcFlag != isSweepFlagSet)
            {
                centerX = val * tempy;
                centerY = -val * tempx;
            }
            else
            {
                centerX = -val * tempy;
                centerY = val * tempx;
            }
        }

        // Start and end relative to the center have unit length in both cases: the perpendicular
        // center offset and the half vector add up in squares to 1.
        PointF point0 = new PointF((float)(-tempx - centerX), (float)(-tempy - centerY));
        PointF point1 = new PointF((float)(tempx - centerX), (float)(tempy - centerY));

        double offsetX = flag ? 0.0 : radCos * radiusX * centerX + radSin * radiusX * centerY;
        double offsetY = flag ? 0.0 : -radSin * radiusY * centerX + radCos * radiusY * centerY;

        // The matrix scales the unit circle by the radii, rotates it back and moves it to the
        // midpoint of the endpoints plus the center offset.
        System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix(
            (float)radCos * radiusX, (float)(-radSin) * radiusX,
            (float)radSin * radiusY, (float)radCos * radiusY,
            (float)offsetX + (endPoint.X + startPoint.X) / 2f, (float)offsetY + (endPoint.Y + startPoint.Y) / 2f);

        double cosArc, sinArc;
        int num;
        ComputeArcAngles(point0, point1, isLargeArcFlag, isSweepFlagSet, out cosArc, out sinArc, out num);
        // For a unit radius this yields the usual circle handle length 4/3 * tan(theta/4) for one
        // piece's angle theta; its sign is flipped to match the sweep direction.
        double distance = ComputeArcParameter(cosArc, 1.0);
        if (isSweepFlagSet)
        {
            distance = -distance;
        }

        // Control points run along the tangent, which is the radius vector (x, y) turned to (-y,
        // x) and scaled by the handle length.
        PointF control = new PointF((float)(-distance) * point0.Y, (float)distance * point0.X);
        PointF point2;
        PointF point3;
        PointF next;
        PointF nextControl;
        PointF[] array;

        // A NaN center comes from coincident endpoints; a single start-to-end pair is returned,
        // which callers draw as a line.
        if (double.IsNaN(centerX) && double.IsNaN(centerY))
        {
            list.Add(new PointF(endPoint.X, endPoint.Y));
            m.Dispose();
            return list;
        }

        for (int piece = 1; piece < num; piece++)
        {
            // Each piece turns the previous end point by the piece angle through a plain 2D
            // rotation with cosArc and sinArc.
            next = new PointF((float)(point0.X * cosArc - point0.Y * sinArc), (float)(point0.X * sinArc + point0.Y * cosArc));
            nextControl = new PointF((float)(-distance) * next.Y, (float)distance * next.X);
            point2 = new PointF((float)(point0.X + control.X), (float)(point0.Y + control.Y));
            point3 = new PointF((float)(next.X - nextControl.X), (float)(next.Y - nextControl.Y));
            array = new PointF[] { point2, point3, next };
            m.TransformPoints(array);
            list.AddRange(array);
            point0 = next;
            control = nextControl;
        }

        // The last piece aims at point1 itself and ends at the exact endPoint, so rounding drift
        // from the turns doesn't move the arc's end.
        nextControl = new PointF((float)(-distance) * point1.Y, (float)distance * point1.X);
        point2 = new PointF((float)(point0.X + control.X), (float)(point0.Y + control.Y));
        point3 = new PointF((float)(point1.X - nextControl.X), (float)(point1.Y - nextControl.Y));
        array = new PointF[] { point2, point3 };
        m.TransformPoints(array);
        list.AddRange(array);

        list.Add(new PointF(endPoint.X, endPoint.Y));
        m.Dispose();
        return list;
    }

    /// <summary>
    /// Because both vectors have unit length, their dot and cross products are the cosine and sine
    /// of the angle between them. The piece count keeps every piece at a quarter turn or less: 1
    /// for a small arc up to 90 degrees, 2 for 90 to 180, 3 for a large arc of 180 to 270, and 4
    /// beyond that.
    /// </summary>
    private void ComputeArcAngles(PointF startPoint, PointF endPoint, bool isLargeArc, bool isSweepFlagSet,
        out double cosArc, out double sinArc, out int pieces)
    {
        double angle;
        cosArc = startPoint.X * endPoint.X + startPoint.Y * endPoint.Y;
        sinArc = startPoint.X * endPoint.Y - startPoint.Y * endPoint.X;

        if (cosArc >= 0.0)
        {
            if (!isLargeArc)
            {
                // The one-piece case returns the raw cosine and sine, which already describe the
                // whole angle.
                pieces = 1;
                return;
            }
            pieces = 4;
        }
        else if (isLargeArc)
        {
            pieces = 3;
        }
        else
        {
            pieces = 2;
        }

        // The angle is turned negative for a set sweep flag and positive otherwise, so it runs the
        // chosen way around before being split.
        angle = Math.Atan2(sinArc, cosArc);
        if (isSweepFlagSet)
        {
            if (angle > 0.0)
            {
                angle -= Math.PI * 2;
            }
        }
        else
        {
            if (angle < 0.0)
            {
                angle += Math.PI * 2;
            }
        }

        angle /= pieces;
        cosArc = Math.Cos(angle);
        sinArc = Math.Sin(angle);
    }

    /// <summary>
    /// cosHalf and sinHalf start as the squares of the half angle's cosine and sine, through the
    /// identity cos^2(t/2) = (1 + cos t) / 2. Example: a 90-degree piece gives 0.5 for both, a
    /// square root of 0.7071, and a result of about 0.5523.
    /// </summary>
    private double ComputeArcParameter(double cosArc, double radius)
    {
        double radiusSquared = radius * radius;
        double result = 0.0;
        double cosHalf = (radiusSquared + cosArc) / 2;

        if (cosHalf < 0.0)
        {
            return result;
        }

        double sinHalf = radiusSquared - cosHalf;
        if (sinHalf <= 0.0)
        {
            return result;
        }

        sinHalf = Math.Sqrt(sinHalf);
        cosHalf = Math.Sqrt(cosHalf);
        result = 4 * (radius - cosHalf) / 3;

        // A handle length that is tiny next to the half-angle sine is treated as 0, which keeps
        // near-zero pieces from dividing by almost nothing.
        if (result <= sinHalf * 1e-06)
        {
            result = 0.0;
        }
        else
        {
            result = 4 * (radius - cosHalf) / sinHalf / 3;
        }
        return result;
    }

    private void ResetState()
    {
    }

    /// <summary>
    /// Returns 0 when there is no format. Otherwise it picks the first-line indent when indents is
    /// true and the paragraph indent when it is false, capped at vector.Width when that width is
    /// positive. Example: width 50 and indent 80 give 50.
    /// </summary>
    private float GetLineIndent(PdfStringFormat Format, SizeF vector, bool indents)
    {
        float indentSize = 0.0f;

        if (Format == null)
        {
            return indentSize;
        }

        if (indents)
        {
            indentSize = Format.FirstLineIndent;
        }
        else
        {
            indentSize = Format.ParagraphIndent;
        }

        if (vector.Width > 0)
        {
            indentSize = Math.Min(
                vector.Width, indentSize);
        }

        return indentSize;
    }
}
