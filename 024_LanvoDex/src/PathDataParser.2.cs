/*
 * Turns path command strings into GDI+ GraphicsPath figures and wraps the result as a PdfPath
 * whose fill mode follows the parsed fill rule. ParsePath walks the commands one at a time,
 * keeping the current point, the figure start point, the previous command letter and the last
 * second control point so that relative, closing and smooth-curve commands can be resolved.
 * Elliptical arcs go through ArcToBeziers, which uses ComputeArcAngles to split the arc into one
 * to four steps and ComputeArcTerm to size each cubic handle. ParseIndexList reads a
 * semicolon-separated integer list, and ComputeLineIndent picks and clamps a text indent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;

internal partial class PathDataParser : IDisposable
{
    /// <summary>
    /// Splits on ';' and returns one integer per piece, so the array length counts empty pieces
    /// too; for example "(1)5,2;7" traces to [5, 7], and "3;" gives [3, 0] because the empty
    /// trailing piece is skipped and its slot keeps 0.
    /// </summary>
    private int[] ParseIndexList(string clrSetting)
    {
        string[] strs = clrSetting.Split(';');

        int num = strs.Length;

        int[] clrs = new int[num];

        int endIndex = 0, j = 0, i = 0;

        string s = string.Empty;

        int x = 0;

        for (i = 0; i < strs.Length; i++)
        {
            // Skipped entries leave their slot at the array's default of 0 instead of shrinking
            // the result.
            if (string.IsNullOrEmpty(strs[i]))
                continue;

            endIndex = strs[i].IndexOf('(');
            j = strs[i].IndexOf(')');
            s = strs[i];
            // Drops a parenthesised prefix only when '(' comes before ')', keeping whatever
            // follows the ')'.
            if (endIndex >= 0 && j > endIndex)
            {
                s = s.Substring(j + 1, s.Length - j - 1);
            }
            string[] arr = s.Split(',');
            // Only the text before the first comma counts, and a failed parse stores 0 because
            // TryParse sets x to 0 on failure.
            Int32.TryParse(arr[0], out x);
            clrs[i] = x;
        }
        return clrs;
    }

    /// <summary>
    /// Returns null for null input and an empty PdfPath when nothing is drawn or any point is
    /// non-finite; otherwise every GraphicsPath point and type is copied into the PdfPath.
    /// </summary>
    public PdfPath ParsePath(string pathcommands)
    {
        if (pathcommands == null)
            return null;

        // A string containing "Figures" is looked up with FindResource as a PathGeometry, and its
        // Figures text is parsed in its place; a geometry without Figures text is handed to
        // ConvertPathGeometry.
        if (pathcommands.Contains("Figures"))
        {
            PathGeometry pg = FindResource(pathcommands) as PathGeometry;
            if (pg.Figures != null)
            {
                pathcommands = pg.Figures;
            }
            else
            {
                return ConvertPathGeometry(pg);
            }
        }

        pathcommands = pathcommands.Trim();
        DashArrayParser pathSegment = new DashArrayParser(pathcommands);
        pathSegment.lvs(0);
        PointF currentPt = PointF.Empty;
        PointF startPt = PointF.Empty;
        GraphicsPath path = new GraphicsPath();
        // Holds the previous command letter, which the smooth-curve case reads to decide whether
        // to reflect lastCP2.
        char cmd = '\0';
        // Second control point of the last cubic, kept so that a following S or s can mirror it
        // about the current point.
        PointF lastCP2 = PointF.Empty;
        char next;

        // The loop ends when lvt returns '\0'; letters with no case here are passed over without
        // changing any state.
        while ((next = pathSegment.lvt()) != '\0')
        {
            switch (next)
            {
                // Fill rule command
                case 'F':
                    {
                        float fillRuleCmd;
                        // Fill rule 0 selects Alternate (even-odd) and any other value selects
                        // Winding, which is mapped to PdfFillMode at the end.
                        if (pathSegment.lvs(out fillRuleCmd))
                            path.FillMode = fillRuleCmd == 0 ? FillMode.Alternate : FillMode.Winding;
                        cmd = next;
                        break;
                    }

                // Start Figure
                case 'M':
                case 'm':
                    {
                        PointF newFigure;
                        if (pathSegment.lvs(out newFigure))
                        {
                            // StartFigure keeps the new figure from joining the previous one, and
                            // startPt is recorded so that Z can return to it.
                            path.StartFigure();
                            newFigure = ConvertPoint(newFigure);
                            // A lowercase m is offset from the current point, which is
                            // PointF.Empty (0,0) when it is the first command.
                            if (next == 'm')
                                newFigure = new PointF(currentPt.X + newFigure.X, currentPt.Y + newFigure.Y);
                            startPt = currentPt = newFigure;
                        }
                        cmd = next;
                        break;
                    }

                // Close Figure
                case 'Z':
                case 'z':
                    {
                        // When lvp returns true, every figure is closed and neither currentPt nor
                        // cmd is updated.
                        if (pathSegment.lvp())
                        {
                            path.CloseAllFigures();
                            break;
                        }
                        path.CloseFigure();
                        // Closing a figure moves the pen back to the figure's start, so relative
                        // commands after Z measure from there.
                        currentPt = startPt;
                        cmd = next;
                        break;
                    }

                // Line command
                case 'l':
                case 'L':
                    {
                        PointF linePt;

                        // The loop consumes every coordinate pair that follows, and because
                        // currentPt moves after each line, each relative pair is measured from the
                        // previous line's end.
                        while (pathSegment.lvs(out linePt))
                        {
                            linePt = ConvertPoint(linePt);
                            if (next == 'l')
                                linePt = new PointF(currentPt.X + linePt.X, currentPt.Y + linePt.Y);
                            path.AddLine(currentPt, linePt);
                            currentPt = linePt;
                        }
                        cmd = next;
                        break;
                    }

                // Horizontal line command
                case 'H':
                    {
                        float lineX;
                        if (pathSegment.lvs(out lineX))
                        {
                            // Horizontal and vertical values are scaled with DipToPoints on one
                            // axis, whereas the other cases pass points through ConvertPoint.
                            float x = DipToPoints((double)lineX);
                            path.AddLine(currentPt, new PointF(x, currentPt.Y));
                            currentPt = new PointF(x, currentPt.Y);
                        }
                        cmd = next;
                        break;
                    }

                // Relative horizontal line command
                case 'h':
                    {
                        float lineX;
                        if (pathSegment.lvs(out lineX))
                        {
                            float x = DipToPoints((double)lineX);
                            path.AddLine(currentPt, new PointF(currentPt.X + x, currentPt.Y));
                            currentPt = new PointF(currentPt.X + x, currentPt.Y);
                        }
                        cmd = next;
                        break;
                    }

                // Vertical line command
                case 'V':
                    {
                        float lineY;
                        if (pathSegment.lvs(out lineY))
                        {
                            float y = DipToPoints((double)lineY);
                            path.AddLine(currentPt, new PointF(currentPt.X, y));
                            currentPt = new PointF(currentPt.X, y);
                        }
                        cmd = next;
                        break;
                    }

                // Relative vertical line command
                case 'v':
                    {
                        float lineY;
                        if (pathSegment.lvs(out lineY))
                        {
                            float y = DipToPoints((double)lineY);
                            path.AddLine(currentPt, new PointF(currentPt.X, currentPt.Y + y));
                            currentPt = new PointF(currentPt.X, currentPt.Y + y);
                        }
                        cmd = next;
                        break;
                    }

                // Arc command
                case 'A':
                case 'a':
                    {
                        PointF arcSize;
                        if (pathSegment.lvs(out arcSize))
                        {
                            List<PointF> arcPoints;
                            float arcRotate;
                            float arcLarge;
                            float arcSweep;
                            PointF endPoint;
                            // After the radius pair, the reads follow the arc syntax order:
                            // rotation, large-arc flag, sweep flag, then end point.
                            pathSegment.lvs(out arcRotate);
                            pathSegment.lvs(out arcLarge);
                            pathSegment.lvs(out arcSweep);
                            pathSegment.lvs(out endPoint);
                            arcSize = ConvertPoint(arcSize);
                            endPoint = ConvertPoint(endPoint);
                            if (next == 'a')
                                endPoint = new PointF(currentPt.X + endPoint.X, currentPt.Y + endPoint.Y);
                            // Only a large-arc flag of exactly 1 counts as large, and the sweep
                            // argument is true when the sweep flag is anything other than 1, so
                            // flag 1 arrives as false.
                            arcPoints = ArcToBeziers(currentPt, endPoint, arcSize.X, arcSize.Y, arcRotate, arcLarge == 1, arcSweep != 1);
                            if (arcPoints.Count == 0)
                            {
                                path.AddLine(currentPt, endPoint);
                                currentPt = endPoint;
                            }
                            path.AddBeziers(arcPoints.ToArray());
                            currentPt = arcPoints[arcPoints.Count - 1];
                            arcPoints.Clear();
                        }
                        cmd = next;
                        break;
                    }

                // Bezier commend
                case 'C':
                case 'c':
                    {
                        // The list starts with the current point, so n complete segments give 3n +
                        // 1 points, which AddBeziers needs.
                        List<PointF> curvePoints = new List<PointF>();
                        curvePoints.Add(currentPt);
                        PointF[] targetCurvePoints;
                        while (pathSegment.lvs(out targetCurvePoints))
                        {
                            foreach (PointF point in targetCurvePoints)
                            {
                                // Relative control and end points are all offset from the point
                                // where the command began, since currentPt is not moved until
                                // every pair has been read.
                                if (next == 'c')
                                {
                                    PointF point1 = ConvertPoint(point);
                                    curvePoints.Add(new PointF(currentPt.X + point1.X, currentPt.Y + point1.Y));
                                }
                                else
                                {
                                    curvePoints.Add(ConvertPoint(point));
                                }
                            }
                        }

                        // Counts that do not make whole cubic segments, such as 1 + 4 points, are
                        // drawn as a polyline through the same points instead.
                        if ((curvePoints.Count - 1) % 3 == 0)
                        {
                            path.AddBeziers(curvePoints.ToArray());
                        }
                        else
                        {
                            path.AddLines(curvePoints.ToArray());
                        }
                        currentPt = curvePoints[curvePoints.Count - 1];
                        // The second to last entry is the final control point, stored for a
                        // possible smooth curve that follows.
                        lastCP2 = curvePoints[curvePoints.Count - 2];
                        curvePoints.Clear();
                        cmd = next;
                        break;
                    }

                // Smooth bezier commend
                case 'S':
                case 's':
                    {
                        List<PointF> curvePoints = new List<PointF>();
                        curvePoints.Add(currentPt);
                        PointF[] targetCurvePoints = pathSegment.lvv();
                        targetCurvePoints[0] = ConvertPoint(targetCurvePoints[0]);
                        targetCurvePoints[1] = ConvertPoint(targetCurvePoints[1]);
                        if (targetCurvePoints.Length != 2)
                            break;

                        // After a cubic command the first control point mirrors lastCP2 through
                        // currentPt, 2 × current − lastCP2; for example current (10,10) and
                        // lastCP2 (8,6) give (12,14). After any other command it equals currentPt.
                        switch (cmd)
                        {
                            case 'S':
                            case 's':
                            case 'C':
                            case 'c':
                                PointF point1 = new PointF(currentPt.X - lastCP2.X + currentPt.X, currentPt.Y - lastCP2.Y + currentPt.Y);
                                curvePoints.Add(point1);
                                break;

                            default:
                                curvePoints.Add(currentPt);
                                break;
                        }

                        // In the relative form both the control point and the end point are offset
                        // from the curve's start.
                        if (next == 's')
                        {
                            curvePoints.Add(new PointF(targetCurvePoints[0].X + currentPt.X, targetCurvePoints[0].Y + currentPt.Y));
                            curvePoints.Add(new PointF(targetCurvePoints[1].X + currentPt.X, targetCurvePoints[1].Y + currentPt.Y));
                        }
                        else
                        {
                            curvePoints.Add(new PointF(targetCurvePoints[0].X, targetCurvePoints[0].Y));
                            curvePoints.Add(new PointF(targetCurvePoints[1].X, targetCurvePoints[1].Y));
                        }

                        path.AddBeziers(curvePoints.ToArray());
                        currentPt = curvePoints[curvePoints.Count - 1];

                        lastCP2 = curvePoints[curvePoints.Count - 2];
                        curvePoints.Clear();
                        cmd = next;
                        break;
                    }
            }
        }

        PdfPath pdfPath;
        // Paths with no points, or with NaN or infinite coordinates as judged by
        // AreAllPointsFinite, come back as an empty PdfPath.
        if (path.PathData.Points.LongLength > 0)
        {
            if (!AreAllPointsFinite(path.PathData.Points))
            {
                return new PdfPath();
            }
            pdfPath = new PdfPath(path.PathPoints, path.PathTypes);
        }
        else
        {
            return new PdfPath();
        }

        pdfPath.FillMode = (path.FillMode == FillMode.Winding) ? PdfFillMode.Winding : PdfFillMode.Alternate;
        return pdfPath;
    }

    // Get arc points
    private List<PointF> ArcToBeziers(PointF start, PointF end, float radiusX, float radiusY, double angle, bool isLargeArc, bool sweepDirection)
    {
        // The returned list runs start, control, control, end for each step, giving 3 × segments +
        // 1 points; the last point is the exact given end, not a transformed one.
        List<PointF> points = new List<PointF>();
        points.Add(start);

        bool isScaled = false;

        // The half-chord vector from the chord midpoint to the end point is rotated by minus the
        // ellipse rotation, then divided by the radii, which places the endpoints on a unit
        // circle.
        double xx = (end.X - start.X) / 2f;
        double yy = (end.Y - start.Y) / 2f;

        angle = -angle * (Math.PI / 180.0);
        double cosValue = Math.Cos(angle);
        double sinValue = Math.Sin(angle);
        double temp = xx * cosValue - yy * sinValue;

        yy = xx * sinValue + yy * cosValue;
        xx = temp;
        xx = xx / radiusX;
        yy = yy / radiusY;

        double validateValue = xx * xx + yy * yy;
        double factor;
        double cX;
        double cY;

        // A squared length above 1 means the radii cannot reach both endpoints, so both radii grow
        // by its square root, the centre becomes the chord midpoint and the two endpoints end up
        // diametrically opposite.
        if (validateValue > 1)
        {
            factor = Math.Sqrt(validateValue);
            radiusX *= (float)factor;
            radiusY *= (float)factor;
            cX = cY = 0;
            isScaled = true;
            xx = xx / factor;
            yy = yy / factor;
        }
        else
        {
            // Otherwise the centre sits on the chord's perpendicular at factor × half-chord
            // length; coincident endpoints make validateValue 0, factor infinite and cX and cY
            // NaN.
            factor = Math.Sqrt((1 - validateValue) / validateValue);
            // The large-arc and sweep flags together pick which side of the chord the centre lies
            // on, so that one of the two possible circles gives the requested arc.
            if (isLargeArc != sweepDirection)
            {
                cX = factor * yy;
                cY = -factor * xx;
            }
            else
            {
                cX = -factor * yy;
                cY = factor * xx;
            }
        }

        // Both vectors run from the unit-circle centre to the start and end points, and their
        // length works out to exactly 1, since validateValue × (1 + factor²) = 1.
        PointF startVector = new PointF((float)(-xx - cX), (float)(-yy - cY));
        PointF endVector = new PointF((float)(xx - cX), (float)(yy - cY));
        // The centre offset in page space; it is zero in the scaled case because the centre is
        // then the chord midpoint.
        double offsetX = isScaled ? 0 : cosValue * radiusX * cX + sinValue * radiusX * cY;
        double offsetY = isScaled ? 0 : -sinValue * radiusY * cX + cosValue * radiusY * cY;

        // Maps unit-circle coordinates back to page space by scaling with the radii, undoing the
        // rotation and translating to the chord midpoint plus the centre offset.
        System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix(
            (float)cosValue * radiusX, (float)(-sinValue) * radiusX,
            (float)sinValue * radiusY, (float)cosValue * radiusY,
            (float)offsetX + (end.X + start.X) / 2f, (float)offsetY + (end.Y + start.Y) / 2f);

        double cosStep;
        double sinStep;
        int segments;
        // Gives the cosine and sine of one equal angular step and the number of steps, from one to
        // four.
        ComputeArcAngles(startVector, endVector, isLargeArc, sweepDirection, out cosStep, out sinStep, out segments);
        // Unit handle length for one step, 4/3 × tan(step/4); a 90 degree step gives about 0.5523.
        double handle = ComputeArcTerm(cosStep, 1d);
        // The handles point along (−y, x), the counterclockwise tangent, so they are reversed when
        // the steps run the other way.
        if (sweepDirection)
        {
            handle = -handle;
        }

        PointF startHandle = new PointF((float)(-handle) * startVector.Y, (float)handle * startVector.X);

        // Points are generated unless both cX and cY are NaN, as with coincident endpoints, in
        // which case only start and end are returned.
        if (!double.IsNaN(cX) || !double.IsNaN(cY))
        {
            PointF[] ptfs;
            for (int i = 1; i < segments; i++)
            {
                // Each step rotates the previous vector by the step angle, so after i steps
                // startVector has turned i × step from the arc start.
                PointF item = new PointF((float)(startVector.X * cosStep - startVector.Y * sinStep), (float)(startVector.X * sinStep + startVector.Y * cosStep));
                PointF endHandle = new PointF((float)(-handle) * item.Y, (float)handle * item.X);
                PointF point3 = new PointF((float)(startVector.X + startHandle.X), (float)(startVector.Y + startHandle.Y));
                PointF point4 = new PointF((float)(item.X - endHandle.X), (float)(item.Y - endHandle.Y));
                ptfs = new PointF[] { point3, point4, item };
                m.TransformPoints(ptfs);
                points.AddRange(ptfs);
                startVector = item;
                startHandle = endHandle;
            }

            // The last step ends at endVector itself, so only its two control points are added
            // before the exact end point.
            PointF lastHandle = new PointF((float)(-handle) * endVector.Y, (float)handle * endVector.X);
            PointF lastPoint1 = new PointF((float)(startVector.X + startHandle.X), (float)(startVector.Y + startHandle.Y));
            PointF lastPoint2 = new PointF((float)(endVector.X - lastHandle.X), (float)(endVector.Y - lastHandle.Y));
            ptfs = new PointF[] { lastPoint1, lastPoint2 };
            m.TransformPoints(ptfs);
            points.AddRange(ptfs);
        }

        points.Add(new PointF(end.X, end.Y));
        m.Dispose();
        return points;
    }

    /// <summary>
    /// Uses the dot and cross products of the two unit vectors as the cosine and sine of the angle
    /// between them, so each step stays within 90 degrees.
    /// </summary>
    private void ComputeArcAngles(PointF startVector, PointF endVector, bool isLargeArc, bool sweepDirection, out double cosValue, out double sinValue, out int segments)
    {
        cosValue = startVector.X * endVector.X + startVector.Y * endVector.Y;
        sinValue = startVector.X * endVector.Y - startVector.Y * endVector.X;

        // A small arc of at most 90 degrees is drawn as one step, and the full angle's cosine and
        // sine are returned as is; for example (1,0) to (0,1) gives cos 0, sin 1, one segment.
        if (cosValue >= 0)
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
            segments = isLargeArc ? 3 : 2;
        }

        // The angle is forced negative when sweepDirection is true and positive otherwise, so that
        // a large arc takes the long way round, up to a full turn.
        double arcAngle = Math.Atan2(sinValue, cosValue);
        if (sweepDirection)
        {
            if (arcAngle > 0)
                arcAngle -= 2 * Math.PI;
        }
        else
        {
            if (arcAngle < 0)
                arcAngle += 2 * Math.PI;
        }

        // The angle is divided evenly, for example 270 degrees over 3 steps gives 90 degrees each.
        arcAngle /= segments;
        cosValue = Math.Cos(arcAngle);
        sinValue = Math.Sin(arcAngle);
    }

    /// <summary>
    /// Computes the handle length 4 × (r − √h) / (3 × √(r² − h)) with h = (r² + cos)/2; with r = 1
    /// this is 4/3 × tan(θ/4) for step angle θ.
    /// </summary>
    private double ComputeArcTerm(double cosValue, double radius)
    {
        double radiusSquare = radius * radius;
        double result = 0;
        double half = (radiusSquare + cosValue) / 2;
        // Returns 0 for a cosine below −1 and for a zero step angle, where the distance term
        // vanishes.
        if (half < 0)
            return result;

        double distance = radiusSquare - half;
        if (distance <= 0)
            return result;

        distance = Math.Sqrt(distance);
        half = Math.Sqrt(half);
        result = 4 * (radius - half) / 3;
        // A handle that is negligible next to the half-chord, below one millionth of it, is
        // returned as 0.
        if (result <= distance * 1e-06)
        {
            result = 0;
            return result;
        }

        result = 4 * (radius - half) / distance / 3;
        return result;
    }

    private void ResetState()
    {
    }

    /// <summary>
    /// Right-to-left text uses FirstLineIndent and other text uses ParagraphIndent, and a null
    /// format gives 0.
    /// </summary>
    private float ComputeLineIndent(PdfStringFormat sf, SizeF layoutSize, bool isRtl)
    {
        float indent = 0;

        if (sf != null)
        {
            if (isRtl)
            {
                indent = sf.FirstLineIndent;
            }
            else
            {
                indent = sf.ParagraphIndent;
            }

            // A positive layout width caps the indent, so width 50 with indent 80 gives 50; a
            // width of zero or less leaves the indent unclamped.
            if (layoutSize.Width > 0)
            {
                indent = Math.Min(layoutSize.Width, indent);
            }
        }
        return indent;
    }
}
