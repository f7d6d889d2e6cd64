/*
 * Converts XPS path geometry and radial gradient brushes into PDF path and brush objects, turning
 * DIP values into points on the way. ConvertPathGeometry either hands a figures string to
 * ParsePath or walks each figure's segments, adding lines and Bezier curves to a GDI+ GraphicsPath
 * that tracks a current point, then copies its points and types into a PdfPath.
 * ConvertRadialGradient reads center, origin and radii, then relies on SplitGradientStops to build
 * parallel offset and color lists. SplitGradientStops keeps those lists sorted and aligned, allows
 * at most two stops per offset, and folds stops outside 0 to 1 back onto the ends. ParsePoint and
 * ParseRectangle read comma-separated numbers and pass them through ConvertPoint.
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
    /// Builds a PDF radial gradient from an XPS radial brush. Origin, center and radii are converted
    /// from DIPs to points. Stop offsets come back from SplitGradientStops sorted and clamped to
    /// cover 0 and 1.
    /// </summary>
    private PdfRadialGradientBrush ConvertRadialGradient(RadialGradientBrush radialGradientBrush)
    {
        var x = this.DipToPoints(radialGradientBrush.RadiusX);
        var y = this.DipToPoints(radialGradientBrush.RadiusY);

        // A zero radius on either axis sets both radii to zero, so the brush never gets one zero
        // and one nonzero radius.
        if ((x == 0) || (y == 0))
        {
            x = y = 0;
        }

        // The origin string is read into a point by DashArrayParser, and each coordinate is
        // converted from DIPs; the result becomes the focus argument of the brush.
        var origin = new DashArrayParser(
            radialGradientBrush.GradientOrigin);
        origin.lvs(out PointF originPoint);
        PointF focus = new PointF(
            this.DipToPoints(originPoint.X),
            this.DipToPoints(originPoint.Y));
        var centerParser = new DashArrayParser(
            radialGradientBrush.Center);
        centerParser.lvs(out PointF centerPoint);
        PointF center = new PointF(
            this.DipToPoints(centerPoint.X),
            this.DipToPoints(centerPoint.Y));
        List<object> gradientOffset;
        List<PdfRGBColor> colors;
        // The two out lists are parallel: gradientOffset[k] is the offset for colors[k], and
        // SplitGradientStops keeps that pairing through every insert and removal.
        this.SplitGradientStops(
            radialGradientBrush.RadialGradientBrushGradientStops,
            out gradientOffset,
            out colors);
        // Offsets are held as boxed floats, so each one is turned back into a float through its
        // string form.
        var position = new float[gradientOffset.Count];
        var index = 0;

        foreach (object offset in
            gradientOffset)
        {
            position[index] = ParseFloat(
                offset.ToString());

            ++index;
        }

        // Constructor argument order is center, horizontal radius, focus, vertical radius, then
        // colors and positions of equal length.
        var brush = new PdfRadialGradientBrush(
            center,
            x,
            focus,
            y,
            colors.ToArray(),
            position);

        // Pad extends the end colors past both ends; Repeat and Reflect both map to no extension,
        // and any other SpreadMethod value leaves Extend as the constructor set it.
        if (radialGradientBrush.SpreadMethod ==
            SpreadMethod.Pad)
        {
            brush.Extend = PdfExtend.Both;
        }
        else if (radialGradientBrush.SpreadMethod ==
            SpreadMethod.Repeat)
        {
            brush.Extend = PdfExtend.None;
        }
        else if (radialGradientBrush.SpreadMethod ==
            SpreadMethod.Reflect)
        {
            brush.Extend = PdfExtend.None;
        }

        // The blend is given the same position array instance as the brush and a second array
        // built from the colors list.
        var colorBlend = new PdfColorBlend(brush)
        {
            Positions = position,
            Colors = colors.ToArray()
        };

        brush.InterpolationColors = colorBlend;

        return brush;
    }

    /// <summary>
    /// Returns true for a null geometry, a null figure array or an empty one; it returns false as
    /// soon as any figure has IsFilled set to false.
    /// </summary>
    private bool HasFilledFigure(PathGeometry geometry)
    {
        var result = true;

        if (geometry == null)
        {
            return result;
        }

        if (geometry.PathFigure == null)
        {
            return result;
        }

        PathFigure[] pathFigures = geometry.PathFigure;
        foreach (PathFigure pathFigure in pathFigures)
        {
            if (!pathFigure.IsFilled)
            {
                result = pathFigure.IsFilled;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// A non-null Figures string takes precedence and its ParsePath result is returned unchanged;
    /// only when it is null are the PathFigure objects walked, and a null geometry or null figure
    /// array yields null.
    /// </summary>
    private PdfPath ConvertPathGeometry(PathGeometry pathGeometry)
    {
        PdfPath pdfPath = null;

        if (pathGeometry == null)
        {
            return pdfPath;
        }

        if (pathGeometry.Figures != null)
        {
            pdfPath = ParsePath(pathGeometry.Figures);
            return pdfPath;
        }

        if (pathGeometry.PathFigure == null)
        {
            return pdfPath;
        }

        var pathFigures = pathGeometry.PathFigure;
        GraphicsPath gpath = new GraphicsPath();
        foreach (PathFigure pathFigure in
            pathFigures)
        {
            // startPoint is the current point: each segment draws from it and then moves it to the
            // segment's last point, starting at the figure's own start point.
            PointF pathStartPoint = this.ParsePoint(
                pathFigure.StartPoint);
            PointF startPoint = pathStartPoint;

            foreach (var item in
                pathFigure.Items)
            {
                switch (item)
                {
                    case PolyLineSegment polyLineSegment:
                        // Points are separated by single spaces and each one is an "x,y" pair read
                        // by ParsePoint; each pair adds one line from the current point, so n
                        // pairs add n lines.
                        string[] points =
                            polyLineSegment.Points.Split(' ');
                        foreach (var point in
                            points)
                        {
                            PointF endPoint = this.ParsePoint(
                                point);

                            gpath.AddLine(
                                startPoint,
                                endPoint);

                            startPoint = endPoint;
                        }

                        break;
                    case ArcSegment arcSegment:
                        var endPoint_1 = this.ParsePoint(
                            arcSegment.Point);
                        // Size is read through ParsePoint, so the radii pass through the same
                        // ConvertPoint transform as coordinates before reaching ArcToBeziers.
                        var size = this.ParsePoint(
                            arcSegment.Size);
                        var isClockwise = false;
                        if (arcSegment.SweepDirection ==
                            SweepDirection.Counterclockwise)
                        {
                            isClockwise = true;
                        }

                        var arcPoints = this.ArcToBeziers(
                            startPoint,
                            endPoint_1,
                            size.X,
                            size.Y,
                            (float)arcSegment
                                  .RotationAngle,
                            arcSegment.IsLargeArc,
                            isClockwise);

                        // More than two points means Bezier data whose last point becomes the new
                        // current point. Two points or none means a straight line from the
                        // current point to the arc's end, which becomes the current point.
                        if (arcPoints.Count > 2)
                        {
                            // An unstroked arc adds nothing to the path but still moves the
                            // current point; a result of exactly one point matches neither branch,
                            // leaving the current point unchanged.
                            if (arcSegment.IsStroked)
                            {
                                gpath.AddBeziers(arcPoints.ToArray());
                            }

                            startPoint = arcPoints[
                                arcPoints.Count - 1];
                            arcPoints.Clear();
                        }
                        else if (arcPoints.Count == 2 ||
                            arcPoints.Count == 0)
                        {
                            if (arcSegment.IsStroked)
                            {
                                gpath.AddLine(
                                    startPoint,
                                    endPoint_1);
                            }

                            startPoint = endPoint_1;
                            arcPoints.Clear();
                        }

                        break;
                    case PolyQuadraticBezierSegment polyQuadraticBezierSegment:
                        var points_2 = new List<PointF>();
                        // The seed point is the current point, or the figure start when the
                        // current point equals PointF.Empty, so a current point of exactly (0,0)
                        // is replaced by the figure start.
                        if (startPoint != PointF.Empty)
                        {
                            points_2.Add(startPoint);
                        }
                        else
                        {
                            points_2.Add(pathStartPoint);
                        }

                        string[] pointStrings1 =
                            polyQuadraticBezierSegment.Points.Split(' ');
                        foreach (string pointString in
                            pointStrings1)
                        {
                            PointF bezierP = this.ParsePoint(
                                pointString);

                            points_2.Add(bezierP);
                        }

                        // Each pass takes anchor, control and end, raises the quadratic control
                        // point to two cubic control points, then drops two points so the end
                        // becomes the next anchor. For example, [s,a,b,c,d] draws s to b through
                        // a and then b to d through c, leaving [d].
                        while (points_2.Count > 2)
                        {
                            // Each cubic control lies two thirds of the way from an end toward the
                            // quadratic control; with anchor (0,0), control (3,3) and end (6,0)
                            // the cubic controls are (2,2) and (4,2).
                            gpath.AddBezier(
                                points_2[0],
                                new PointF(
                                    points_2[0].X + (2f / 3f) * (points_2[1].X - points_2[0].X),
                                    points_2[0].Y + (2f / 3f) * (points_2[1].Y - points_2[0].Y)),
                                new PointF(
                                    points_2[2].X + (2f / 3f) * (points_2[1].X - points_2[2].X),
                                    points_2[2].Y + (2f / 3f) * (points_2[1].Y - points_2[2].Y)),
                                points_2[2]);

                            points_2.RemoveRange(
                                0,
                                2);
                        }

                        // With an odd number of parsed points the last one is left unused:
                        // [s,a,b,c] draws s to b, stops at [b,c], and the current point becomes b.
                        startPoint = points_2[0];
                        points_2.Clear();

                        break;
                    case PolyBezierSegment polyBezierSegment:
                        var points_1 = new List<PointF>();

                        string[] pointStrings =
                            polyBezierSegment.Points.Split(' ');
                        // The seed uses the same fallback as the quadratic case, and
                        // GraphicsPath.AddBeziers expects this seed followed by three points per
                        // curve.
                        if (startPoint != PointF.Empty)
                        {
                            points_1.Add(startPoint);
                        }
                        else
                        {
                            points_1.Add(pathStartPoint);
                        }

                        foreach (string pointString in
                            pointStrings)
                        {
                            PointF bezierP = this.ParsePoint(
                                pointString);

                            points_1.Add(bezierP);
                        }

                        if (polyBezierSegment.IsStroked)
                        {
                            gpath.AddBeziers(points_1.ToArray());
                        }

                        // The current point moves to the last parsed point even when the segment
                        // is not stroked.
                        startPoint = points_1[points_1.Count - 1];
                        points_1.Clear();

                        break;
                }
            }

            // Both branches start a new figure so the next figure's first segment does not join
            // the previous one; a closed figure is first closed back to its start.
            if (pathFigure.IsClosed)
            {
                gpath.CloseFigure();
                gpath.StartFigure();
            }
            else
            {
                gpath.StartFigure();
            }
        }

        // The GraphicsPath is created with the default Alternate fill mode and is not changed
        // here, so the mapping gives Alternate; an empty path yields an empty PdfPath rather than
        // null.
        if (gpath.PointCount > 0)
        {
            pdfPath = new PdfPath(gpath.PathPoints, gpath.PathTypes)
            {
                FillMode = gpath.FillMode == FillMode.Alternate
                    ? PdfFillMode.Alternate
                    : PdfFillMode.Winding
            };
        }
        else
        {
            pdfPath = new PdfPath();
        }

        // PathPoints and PathTypes were already copied out into the PdfPath, so the GraphicsPath
        // can be released.
        gpath.Dispose();

        return pdfPath;
    }

    /// <summary>
    /// Expects "x,y"; fields after the second are ignored, and fewer than two fields make the array
    /// index throw.
    /// </summary>
    private PointF ParsePoint(string value)
    {
        string[] xy = value.Split(',');
        var point = new PointF(
            ParseFloat(xy[0]),
            ParseFloat(xy[1]));

        point = this.ConvertPoint(point);

        return point;
    }

    /// <summary>
    /// Expects "x,y,w,h"; width and height go through ConvertPoint like a point before they become
    /// the size, so they get the same transform as the origin.
    /// </summary>
    private RectangleF ParseRectangle(string value)
    {
        string[] xywh = value.Split(',');
        var sp = new PointF(
            ParseFloat(xywh[0]),
            ParseFloat(xywh[1]));
        PointF ep = new PointF(
            ParseFloat(xywh[2]),
            ParseFloat(xywh[3]));

        sp = this.ConvertPoint(sp);
        ep = this.ConvertPoint(ep);

        var size = new SizeF(
            ep.X,
            ep.Y);

        var rect = new RectangleF(
            sp,
            size);

        return rect;
    }

    /// <summary>
    /// Fills two parallel lists sorted by offset and then makes sure offsets 0 and 1 exist, merging
    /// stops that fall outside that range into the end values.
    /// </summary>
    private void SplitGradientStops(
        GradientStop[] gradientStops,
        out List<object> gradientOffset,
        out List<PdfRGBColor> colors)
    {
        gradientOffset = new List<object>();
        colors = new List<PdfRGBColor>();

        foreach (GradientStop stop in
            gradientStops)
        {
            var offset = (float)stop.Offset;
            var color = new PdfRGBColor(
                this.ParseColor(stop.Color));

            // Boxed floats compare by value here, so i and j find the first and last stops already
            // holding this offset.
            int i = gradientOffset.IndexOf(offset);
            var j = gradientOffset.LastIndexOf(offset);

            // For a new offset, sorting after the add and inserting the color at the offset's
            // sorted index keeps both lists aligned.
            if (i == -1)
            {
                gradientOffset.Add(offset);
                gradientOffset.Sort();
                i = gradientOffset.IndexOf(offset);
                colors.Insert(i, color);
                continue;
            }

            // A second stop at the same offset goes after the first; a third or later one only
            // replaces the color of that second stop, so red, blue, green at 0.5 leave red then
            // green.
            if (i == j)
            {
                gradientOffset.Add(offset);
                gradientOffset.Sort();
                j = gradientOffset.LastIndexOf(offset);
                colors.Insert(j, color);
                continue;
            }

            colors[j] = color;
        }

        // An empty stop array reaches gradientOffset[0] with an empty list and throws.
        if (!gradientOffset.Contains(0f))
        {
            // Offsets starting above zero get a 0 stop with the first color, e.g. [0.3 red]
            // becomes [0 red, 0.3 red].
            if ((float)gradientOffset[0] > 0f)
            {
                gradientOffset.Insert(
                    0,
                    0f);
                colors.Insert(
                    0,
                    colors[0]);
            }

            object negative = gradientOffset.FindLast(IsNegativeOffset);
            object positive = gradientOffset.Find(IsPositiveOffset);
            // When offsets straddle zero, every negative stop is removed and a 0 stop takes the
            // color chx returns for 0.5 between the last negative color and the first positive
            // color; [-0.5 red, 0.5 blue] becomes [0 mix, 0.5 blue].
            if (negative != null && positive != null)
            {
                var blendColor = PdfBlendBase
                   .chx(
                       0.5,
                       colors[gradientOffset.IndexOf(negative)],
                       colors[gradientOffset.IndexOf(positive)],
                       PdfColorSpace.RGB);

                while (negative != null)
                {
                    var index = gradientOffset.IndexOf(negative);
                    gradientOffset.RemoveAt(index);
                    colors.RemoveAt(index);
                    negative = gradientOffset.Find(IsNegativeOffset);
                }

                gradientOffset.Insert(0, 0f);
                colors.Insert(0, blendColor);
            }

            negative = gradientOffset.FindLast(IsNegativeOffset);
            positive = gradientOffset.Find(IsPositiveOffset);
            // When all offsets are negative, they are all removed and one 0 stop keeps the color
            // of the highest one; [-1 red, -0.2 blue] becomes [0 blue], and the block below then
            // adds 1 blue.
            if (negative != null && positive == null)
            {
                var lastColor = colors[colors.Count - 1];

                while (negative != null)
                {
                    var index = gradientOffset.IndexOf(negative);
                    gradientOffset.RemoveAt(index);
                    colors.RemoveAt(index);
                    negative = gradientOffset.Find(IsNegativeOffset);
                }

                gradientOffset.Insert(0, 0f);
                colors.Insert(0, lastColor);
            }
        }

        if (!gradientOffset.Contains(1f))
        {
            // After the zero handling a 0 offset is present, so a last offset below one gets a 1
            // stop repeating the last color.
            if ((float)gradientOffset[gradientOffset.Count - 1] < 1f)
            {
                var count = gradientOffset.Count;
                gradientOffset.Add(1f);
                colors.Add(colors[count - 1]);
            }

            object belowOne = gradientOffset.FindLast(IsBelowOne);
            object aboveOne = gradientOffset.Find(IsAboveOne);
            // Offsets above one are removed, and a 1 stop takes the color chx returns for 0.5
            // between the last stop below one and the first stop above it; [0 red, 2 blue] becomes
            // [0 red, 1 mix].
            if (aboveOne != null && belowOne != null)
            {
                var blendColor = PdfBlendBase
                   .chx(
                       0.5,
                       colors[gradientOffset.IndexOf(belowOne)],
                       colors[gradientOffset.IndexOf(aboveOne)],
                       PdfColorSpace.RGB);

                while (aboveOne != null)
                {
                    var index = gradientOffset.IndexOf(aboveOne);
                    gradientOffset.RemoveAt(index);
                    colors.RemoveAt(index);
                    aboveOne = gradientOffset.Find(IsAboveOne);
                }

                gradientOffset.Add(1f);
                colors.Add(blendColor);
            }

            belowOne = gradientOffset.FindLast(IsBelowOne);
            aboveOne = gradientOffset.Find(IsAboveOne);
            if (aboveOne != null && belowOne == null)
            {
                var firstColor = colors[0];

                while (aboveOne != null)
                {
                    var index = gradientOffset.IndexOf(aboveOne);
                    gradientOffset.RemoveAt(index);
                    colors.RemoveAt(index);
                    aboveOne = gradientOffset.Find(IsAboveOne);
                }

                gradientOffset.Add(1f);
                colors.Add(firstColor);
            }
        }
    }

    /// <summary>
    /// The four predicates serve List.Find and FindLast and unbox the stored value as a float,
    /// which matches what SplitGradientStops adds to the list.
    /// </summary>
    private static bool IsNegativeOffset(object offset)
    {
        return (float)offset < 0f;
    }

    private static bool IsPositiveOffset(object offset)
    {
        return (float)offset > 0f;
    }

    private static bool IsBelowOne(object offset)
    {
        return (float)offset < 1f;
    }

    private static bool IsAboveOne(object offset)
    {
        return (float)offset > 1f;
    }
}
