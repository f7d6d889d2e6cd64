/*
 * Turns XPS schema path geometry and radial gradient brushes into PDF drawing objects for
 * ShapeDrawer. ConvertPathGeometry walks each figure's segments into a GDI+ GraphicsPath, then
 * copies its points and point types into a PdfPath. ConvertRadialGradientBrush parses the center,
 * origin and radii, then uses SplitGradientStops to sort the stops, limit duplicates and pin them
 * to 0 and 1. It builds a PdfRadialGradientBrush and a matching color blend from the result.
 * Coordinates from strings pass through ParsePoint or ParseRectangle, which apply ToPoints.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Graphics;
using LanvoDex.Exporting.XPS.Schema;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ShapeDrawer
{
    /// <summary>
    /// Creates the radial gradient brush.
    /// </summary>
    /// <param name="brush">The brush.</param>
    /// <returns></returns>
    private PdfRadialGradientBrush ConvertRadialGradientBrush(LanvoDex.Exporting.XPS.Schema.RadialGradientBrush brush)
    {
        // The radii, origin and center are all passed through ToPoints, like the coordinates that
        // ParsePoint returns.
        float rx = ToPoints(brush.RadiusX);
        float ry = ToPoints(brush.RadiusY);
        PointF gradientOrigin, center;
        PdfRadialGradientBrush radialBrush = null;
        List<object> gradientStops;
        List<PdfRGBColor> colors;
        // GradientOrigin and Center are strings read by DashArrayParser.GetWpfPoint, with one
        // parser per string, and each coordinate is then converted on its own.
        DashArrayParser d = new DashArrayParser(brush.GradientOrigin);
        PointF gradpnt;
        d.GetWpfPoint(out gradpnt);
        gradientOrigin = new PointF(ToPoints(gradpnt.X), ToPoints(gradpnt.Y));
        d = new DashArrayParser(brush.Center);
        d.GetWpfPoint(out gradpnt);
        center = new PointF(ToPoints(gradpnt.X), ToPoints(gradpnt.Y));

        // SplitGradientStops returns offsets as boxed floats in ascending order, with colors
        // aligned index for index; the loop turns them into the float array shared by the
        // constructor and the blend.
        SplitGradientStops(brush.RadialGradientBrushGradientStops, out gradientStops, out colors);
        float[] offsets = new float[gradientStops.Count];
        int i = 0;
        foreach (object offset in gradientStops)
        {
            offsets[i] = ParseFloat(offset.ToString());
            i++;
        }
        // A zero radius on either axis collapses both radii to zero.
        if (rx == 0 || ry == 0)
            rx = ry = 0;

        radialBrush = new PdfRadialGradientBrush(center, rx, gradientOrigin, ry, colors.ToArray(), offsets);
        // Reflect and Repeat both map to no extension and Pad maps to extension at both ends; any
        // other value keeps whatever Extend the brush starts with.
        switch (brush.SpreadMethod)
        {
            case SpreadMethod.Reflect:
            case SpreadMethod.Repeat:
                radialBrush.Extend = PdfExtend.None;
                break;
            case SpreadMethod.Pad:
                radialBrush.Extend = PdfExtend.Both;
                break;
            default:
                break;
        }
        // The offsets and colors given to the constructor are set again as InterpolationColors, so
        // the brush and its blend list the same stops.
        PdfColorBlend blend = new PdfColorBlend(radialBrush);
        blend.Positions = offsets;
        blend.Colors = colors.ToArray();
        radialBrush.InterpolationColors = blend;
        return radialBrush;
    }
    /// <summary>
    /// Checks whether every figure of the path geometry is filled.
    /// </summary>
    /// <param name="pathGeometry">The path geometry.</param>
    /// <returns></returns>
    private bool HasFilledFigure(PathGeometry pathGeometry)
    {
        // A null geometry, a null figure array or an empty array all count as filled.
        bool effectiveFill = true;
        if (pathGeometry == null || pathGeometry.PathFigure == null)
            return effectiveFill;
        PathFigure[] figures;
        figures = pathGeometry.PathFigure;

        // The first figure with IsFilled false ends the scan with false, so true comes back only
        // when no figure opts out.
        foreach (PathFigure figure in figures)
        {
            if (!figure.IsFilled)
            {
                return figure.IsFilled;
            }
        }
        return effectiveFill;
    }
    /// <summary>
    /// Converts the path geometry data to path.
    /// </summary>
    /// <param name="pathGeometry">The path geometry.</param>
    /// <returns></returns>
    private PdfPath ConvertPathGeometry(PathGeometry pathGeometry)
    {
        PdfPath path = null;
        PathFigure[] pathFigures;
        PathFigure pathFigure;
        System.Drawing.Drawing2D.GraphicsPath data;
        PointF startPoint = System.Drawing.PointF.Empty;
        PointF currentPoint;
        // Null comes back only when there is no geometry, or when neither Figures nor PathFigure
        // is set. Once figures are walked, an empty result is an empty PdfPath rather than null.
        if (pathGeometry == null)
            return path;
        // When the Figures string is set it takes precedence, the PathFigure array is ignored, and
        // ParsePathFigures builds the whole path.
        if (pathGeometry.Figures != null)
        {
            path = ParsePathFigures(pathGeometry.Figures);
            return path;
        }
        if (pathGeometry.PathFigure == null)
            return path;
        pathFigures = pathGeometry.PathFigure;
        data = new System.Drawing.Drawing2D.GraphicsPath();
        for (int i = 0; i < pathFigures.Length; i++)
        {
            pathFigure = pathFigures[i];
            // Each figure restarts the pen at its own StartPoint, and no line joins it to where
            // the previous figure ended.
            startPoint = ParsePoint(pathFigure.StartPoint);
            currentPoint = startPoint;
            foreach (object item in pathFigure.Items)
            {
                // Polyline points are space-separated "x,y" pairs. Each one adds a line from the
                // current point and becomes the new current point, and IsStroked is not checked
                // here.
                if (item is PolyLineSegment)
                {
                    PolyLineSegment polyLine = item as PolyLineSegment;
                    string[] points = polyLine.Points.Split(' ');
                    foreach (var point in points)
                    {
                        PointF polyPoint = ParsePoint(point);
                        data.AddLine(currentPoint, polyPoint);
                        currentPoint = polyPoint;
                    }
                }
                else if (item is PolyBezierSegment)
                {
                    PolyBezierSegment bezierSegment = item as PolyBezierSegment;
                    List<PointF> pathPoints = new List<PointF>();
                    string[] points = bezierSegment.Points.Split(' ');
                    // A current point equal to PointF.Empty, which is (0,0), is replaced by the
                    // figure's start point before it leads the point list.
                    if (currentPoint != System.Drawing.PointF.Empty)
                        pathPoints.Add(currentPoint);
                    else
                        pathPoints.Add(startPoint);
                    foreach (var value in points)
                    {
                        pathPoints.Add(ParsePoint(value));
                    }
                    // The list is the current point followed by the parsed points, so three points
                    // per cubic give the 1+3n layout AddBeziers takes. An unstroked segment adds
                    // nothing but still moves the current point to its last point.
                    if (bezierSegment.IsStroked)
                        data.AddBeziers(pathPoints.ToArray());
                    currentPoint = pathPoints[pathPoints.Count - 1];
                    pathPoints.Clear();
                }
                else if (item is PolyQuadraticBezierSegment)
                {
                    PolyQuadraticBezierSegment bezierSegment = item as PolyQuadraticBezierSegment;
                    List<PointF> pathPoints = new List<PointF>();
                    if (currentPoint != System.Drawing.PointF.Empty)
                        pathPoints.Add(currentPoint);
                    else
                        pathPoints.Add(startPoint);
                    string[] points = bezierSegment.Points.Split(' ');
                    foreach (var value in points)
                    {
                        pathPoints.Add(ParsePoint(value));
                    }
                    // Each pass uses one control point and one end point, and removing two leaves
                    // that end as the next start. For example, (0,0),(3,3),(6,0) gives cubic
                    // control points (2,2) and (4,2).
                    while (pathPoints.Count > 2)
                    {
                        // Each quadratic pair is emitted as a cubic curve whose control points
                        // lie two thirds of the way from each end toward the quadratic control.
                        data.AddBezier(pathPoints[0],
                            new PointF(pathPoints[0].X + (2f / 3f) * (pathPoints[1].X - pathPoints[0].X), pathPoints[0].Y + (2f / 3f) * (pathPoints[1].Y - pathPoints[0].Y)),
                            new PointF(pathPoints[2].X + (2f / 3f) * (pathPoints[1].X - pathPoints[2].X), pathPoints[2].Y + (2f / 3f) * (pathPoints[1].Y - pathPoints[2].Y)),
                            pathPoints[2]);
                        pathPoints.RemoveRange(0, 2);
                    }
                    // One or two points remain after the loop; the first is the last end point
                    // drawn, or the start itself when no pair was complete. Quadratic segments are
                    // added whether or not they are stroked.
                    currentPoint = pathPoints[0];
                    pathPoints.Clear();
                }
                else if (item is ArcSegment)
                {
                    ArcSegment arc = item as ArcSegment;
                    bool largeArcFlag = false;
                    PointF end = ParsePoint(arc.Point);
                    // Size is parsed as a point, so its width and height go through ToPoints and
                    // become the X and Y radii.
                    PointF radius = ParsePoint(arc.Size);


                    // The last argument to EllipseToBezier is true only for a counterclockwise
                    // sweep; IsLargeArc is passed separately just before it.
                    if (arc.SweepDirection == SweepDirection.Counterclockwise)
                    {
                        largeArcFlag = true;
                    }
                    List<PointF> pathPoints = EllipseToBezier(currentPoint, end, radius.X, radius.Y, (float)(arc.RotationAngle), arc.IsLargeArc, largeArcFlag);
                    // More than two points from EllipseToBezier are drawn as cubics, and zero or
                    // two fall back to a straight line to the end point. Exactly one point matches
                    // neither branch and leaves both the path and the current point unchanged.
                    if (pathPoints.Count > 2)
                    {
                        if (arc.IsStroked)
                            data.AddBeziers(pathPoints.ToArray());
                        currentPoint = pathPoints[pathPoints.Count - 1];
                        pathPoints.Clear();
                    }
                    else if (pathPoints.Count == 0 || pathPoints.Count == 2)
                    {
                        if (arc.IsStroked)
                            data.AddLine(currentPoint, end);
                        // The straight-line case moves the pen to the arc's end point.
                        currentPoint = end;
                        pathPoints.Clear();
                    }
                }
            }
            // A closed figure gets CloseFigure before the next StartFigure, while an open one only
            // starts a new figure. The currentPoint reset is overwritten by the next figure's
            // StartPoint.
            if (pathFigure.IsClosed)
            {
                data.CloseFigure();
                data.StartFigure();
                currentPoint = System.Drawing.PointF.Empty;
            }
            else
            {
                data.StartFigure();
                currentPoint = System.Drawing.PointF.Empty;

            }
        }
        // The GraphicsPath fill mode, Alternate unless it is changed, selects the PDF fill rule.
        if (data.PointCount > 0)
        {
            path = new PdfPath(data.PathPoints, data.PathTypes);
            if (data.FillMode == System.Drawing.Drawing2D.FillMode.Alternate)
                path.FillMode = PdfFillMode.Alternate;
            else
                path.FillMode = PdfFillMode.Winding;
        }
        else
        {
            path = new PdfPath();
        }
        // The GraphicsPath is disposed only after its points and types have gone into the PdfPath.
        data.Dispose();
        return path;
    }
    /// <summary>
    /// Gets the struct data from string.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns></returns>
    private PointF ParsePoint(string data)
    {
        // The string must be "x,y"; parts after the second are ignored, and fewer than two parts
        // throw IndexOutOfRangeException. For example, "10,20" becomes ToPoints applied to
        // (10,20).
        string[] value3 = data.Split(',');
        PointF point1 = new PointF(ParseFloat(value3[0]), ParseFloat(value3[1]));
        return ToPoints(point1);
    }

    /// <summary>
    /// Gets the struct data from string.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns></returns>
    private RectangleF ParseRectangle(string data)
    {
        // The string must be "x,y,width,height", and fewer than four parts throw. Position and
        // size are each converted as points through ToPoints.
        string[] value = data.Split(',');
        PointF point = new PointF(ParseFloat(value[0]), ParseFloat(value[1]));
        PointF size = new PointF(ParseFloat(value[2]), ParseFloat(value[3]));
        point = ToPoints(point);
        size = ToPoints(size);
        SizeF sizeF = new SizeF(size.X, size.Y);
        System.Drawing.RectangleF rect = new RectangleF(point, sizeF);
        return rect;
    }
    #region HelperData

    /// <summary>
    /// Gradients the get colors and offsets.
    /// </summary>
    /// <param name="stops">The stops.</param>
    /// <param name="offsets">The offsets.</param>
    /// <param name="colors">The colors.</param>
    private void SplitGradientStops(GradientStop[] stops, out List<object> offsets, out List<PdfRGBColor> colors)
    {
        // Offsets are kept as boxed floats in a List<object>, so Find and FindLast can return null
        // when nothing matches. Colors stay aligned index for index with offsets.
        offsets = new List<object>();
        colors = new List<PdfRGBColor>();
        float lastOffset = -1;
        PdfRGBColor lastColor = PdfRGBColor.Empty;
        foreach (GradientStop stop in stops)
        {
            lastOffset = (float)stop.Offset;
            lastColor = new PdfRGBColor(ParseColor(stop.Color));
            // An offset is kept at most twice. A new offset goes to its sorted place, a second
            // copy goes after the first, and a later copy replaces the second copy's color. For
            // example, 0.5 red, 0.5 green, 0.5 blue leaves 0.5 red then 0.5 blue.
            int firstMatch = offsets.IndexOf(lastOffset);
            int lastMatch = offsets.LastIndexOf(lastOffset);

            if (firstMatch == -1)
            {
                offsets.Add(lastOffset);
                offsets.Sort();
                firstMatch = offsets.IndexOf(lastOffset);
                colors.Insert(firstMatch, lastColor);
            }
            else if (firstMatch == lastMatch)
            {
                offsets.Add(lastOffset);
                offsets.Sort();
                lastMatch = offsets.LastIndexOf(lastOffset);
                colors.Insert(lastMatch, lastColor);
            }
            else
            {
                lastMatch = offsets.LastIndexOf(lastOffset);
                offsets.RemoveAt(lastMatch);
                colors.RemoveAt(lastMatch);
                offsets.Insert(lastMatch, lastOffset);
                colors.Insert(lastMatch, lastColor);
            }
        }
        object negative;
        object positive;

        // This block runs only when no stop sits exactly at 0, so with a 0 stop any negative
        // offsets remain. An empty stop array throws at offsets[0].
        if (!offsets.Contains(0f))
        {
            // When the first offset is above 0, a 0 stop is added that copies the first stop's
            // color.
            if ((float)offsets[0] > 0)
            {
                offsets.Insert(0, 0f);
                lastColor = colors[0];
                colors.Insert(0, lastColor);
            }
            // When offsets lie on both sides of 0, every negative offset is dropped. A new 0 stop
            // takes the 0.5 blend of the largest negative and smallest positive stop, whatever
            // their distances from 0. Example: -0.5 red and 0.5 blue become 0 at the red-blue mix,
            // then 0.5 blue.
            negative = offsets.FindLast(IsNegativeOffset);
            positive = offsets.Find(IsPositiveOffset);
            if (negative != null && positive != null)
            {
                PdfRGBColor negativeColor = colors[offsets.IndexOf(negative)];
                PdfRGBColor positiveColor = colors[offsets.IndexOf(positive)];
                PdfRGBColor middlecolor = PdfBlendBase.Interpolate(0.5, negativeColor, positiveColor, PdfColorSpace.RGB);
                while (negative != null)
                {
                    int index = offsets.IndexOf(negative);
                    offsets.RemoveAt(index);
                    colors.RemoveAt(index);
                    negative = offsets.Find(IsNegativeOffset);
                }
                offsets.Insert(0, 0f);
                colors.Insert(0, middlecolor);
            }
            negative = offsets.FindLast(IsNegativeOffset);
            positive = offsets.Find(IsPositiveOffset);
            // When only negatives are left, all are removed and one 0 stop takes the last color,
            // which belongs to the stop closest to 0. The 1 stop added below then copies that
            // color too.
            if (negative != null && positive == null)
            {
                PdfRGBColor endColor = colors[colors.Count - 1];
                while (negative != null)
                {
                    int index = offsets.IndexOf(negative);
                    offsets.RemoveAt(index);
                    colors.RemoveAt(index);
                    negative = offsets.Find(IsNegativeOffset);
                }
                offsets.Insert(0, 0f);
                colors.Insert(0, endColor);
            }
        }
        // An exact stop at 1 ends the method, so the trimming below runs only when no stop sits at
        // 1.
        if (offsets.Contains(1f))
            return;

        // The new 1 stop repeats the color of the stop before it. colors[offsets.Count - 2] is
        // that color because offsets has just grown by one and colors has not.
        if ((float)offsets[offsets.Count - 1] < 1)
        {
            offsets.Add(1f);
            lastColor = colors[offsets.Count - 2];
            colors.Add(lastColor);
        }
        // When both IsBelowOne and IsAboveOne find a match, all IsAboveOne matches are removed. A
        // 1 stop then takes the 0.5 blend of the last IsBelowOne match and the first IsAboveOne
        // match.
        object below = offsets.FindLast(IsBelowOne);
        object above = offsets.Find(IsAboveOne);
        if (above != null && below != null)
        {
            PdfRGBColor belowColor = colors[offsets.IndexOf(below)];
            PdfRGBColor aboveColor = colors[offsets.IndexOf(above)];
            PdfRGBColor middlecolor1 = PdfBlendBase.Interpolate(0.5, belowColor, aboveColor, PdfColorSpace.RGB);
            while (above != null)
            {
                int index = offsets.IndexOf(above);
                offsets.RemoveAt(index);
                colors.RemoveAt(index);
                above = offsets.Find(IsAboveOne);
            }
            offsets.Add(1f);
            colors.Add(middlecolor1);
        }
        below = offsets.FindLast(IsBelowOne);
        above = offsets.Find(IsAboveOne);
        // When no offset matches IsBelowOne, the removed offsets are replaced by a 1 stop that
        // uses the first color in the list.
        if (above != null && below == null)
        {
            PdfRGBColor first = colors[0];
            while (above != null)
            {
                int index = offsets.IndexOf(above);
                offsets.RemoveAt(index);
                colors.RemoveAt(index);
                above = offsets.Find(IsAboveOne);
            }
            offsets.Add(1f);
            colors.Add(first);
        }
    }

    /// <summary>
    /// Determines whether the offset is negative.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <returns></returns>
    private static bool IsNegativeOffset(object offset)
    {
        // Offsets are boxed floats, and unboxing anything else throws InvalidCastException.
        float value = (float)offset;
        if (value < 0f)
            return true;
        return false;
    }

    /// <summary>
    /// Determines whether the offset is positive.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <returns></returns>
    private static bool IsPositiveOffset(object offset)
    {
        // Zero fails both this test and IsNegativeOffset, so a 0 stop never counts on either side
        // of the check for offsets around 0.
        float value = (float)offset;
        if (value > 0f)
            return true;
        return false;
    }
    #endregion
}
