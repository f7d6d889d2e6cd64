/*
 * Converts XPS path geometry and radial gradient brushes into their PDF equivalents for the glyph
 * run renderer. XPS coordinates are turned into points through ParsePoint, ParseRectangle,
 * ToPoints and PointToPoints before any PDF object is built. CreatePath walks each figure's
 * segments, tracking the pen position between segments, and collects them in a GDI+ GraphicsPath
 * whose points and point types are then copied into a PdfPath. CreateRadialBrush relies on
 * SplitGradientStops to turn XPS gradient stops into a sorted offset list and a matching color
 * list. SplitGradientStops forces the first offset to 0 and the last to 1, using the four small
 * predicates to find out-of-range offsets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;

internal partial class GlyphRunRenderer : IDisposable
{
    /// <summary>
    /// Builds a PDF radial brush from an XPS radial gradient, with origin, centre and radii
    /// converted to points and stop offsets normalised to 0–1 by SplitGradientStops.
    /// </summary>
    private PdfRadialGradientBrush CreateRadialBrush(LanvoDex.Exporting.XPS.Schema.RadialGradientBrush radialGradient)
    {
        float radiusX = this.ToPoints((double)radialGradient.RadiusX);
        float radiusY = this.ToPoints((double)radialGradient.RadiusY);
        // When either radius is zero, both radius arguments passed to the brush are zero.
        if (radiusX == 0f || radiusY == 0f)
        {
            radiusX = radiusY = 0f;
        }

        // Origin and centre each get a fresh parser over their own string, and each coordinate
        // goes through ToPoints separately.
        DashArrayParser parser = new DashArrayParser(radialGradient.GradientOrigin);
        PointF point;
        parser.mod(out point);
        PointF origin = new PointF(this.ToPoints(point.X), this.ToPoints(point.Y));
        parser = new DashArrayParser(radialGradient.Center);
        parser.mod(out point);
        PointF center = new PointF(this.ToPoints(point.X), this.ToPoints(point.Y));

        List<object> offsets;
        List<PdfRGBColor> colors;
        this.SplitGradientStops(radialGradient.RadialGradientBrushGradientStops, out offsets, out colors);
        // The offsets come back as boxed floats, so each one goes through its string form to build
        // a float array whose indexes match the colors list.
        float[] positions = new float[offsets.Count];
        int index = 0;
        foreach (object offset in offsets)
        {
            positions[index] = ParseFloat(offset.ToString());
            index++;
        }

        // Arguments go in the order centre, X radius, origin, Y radius.
        PdfRadialGradientBrush radialGradientBrush = new PdfRadialGradientBrush(center, radiusX, origin, radiusY, colors.ToArray(), positions);
        // Pad extends both ends of the gradient, while Repeat and Reflect leave Extend as None;
        // any other value keeps the brush's own default.
        if (radialGradient.SpreadMethod == LanvoDex.Exporting.XPS.Schema.SpreadMethod.Pad)
        {
            radialGradientBrush.Extend = PdfExtend.Both;
        }
        else if (radialGradient.SpreadMethod == LanvoDex.Exporting.XPS.Schema.SpreadMethod.Repeat)
        {
            radialGradientBrush.Extend = PdfExtend.None;
        }
        else if (radialGradient.SpreadMethod == LanvoDex.Exporting.XPS.Schema.SpreadMethod.Reflect)
        {
            radialGradientBrush.Extend = PdfExtend.None;
        }

        // The same positions and colors are also handed over as an interpolation blend, so both
        // places stay in step.
        PdfColorBlend blend = new PdfColorBlend(radialGradientBrush);
        blend.Positions = positions;
        blend.Colors = colors.ToArray();
        radialGradientBrush.InterpolationColors = blend;
        return radialGradientBrush;
    }

    /// <summary>
    /// Reports true for a null geometry, a null figure list or an empty one, and false as soon as
    /// any figure has IsFilled false.
    /// </summary>
    private bool HasFilledFigure(LanvoDex.Exporting.XPS.Schema.PathGeometry geometry)
    {
        bool isFilled = true;
        if (geometry == null || geometry.PathFigure == null)
        {
            return isFilled;
        }

        foreach (LanvoDex.Exporting.XPS.Schema.PathFigure pathFigure in geometry.PathFigure)
        {
            if (!pathFigure.IsFilled)
            {
                return false;
            }
        }

        return isFilled;
    }

    /// <summary>
    /// Returns null for a null geometry or for a null figure list with no Figures string; a
    /// non-null Figures string takes precedence and goes to ParsePath; figures that add no points
    /// give an empty PdfPath rather than null.
    /// </summary>
    private PdfPath CreatePath(LanvoDex.Exporting.XPS.Schema.PathGeometry geometry)
    {
        PdfPath pdfPath = null;
        if (geometry == null)
        {
            return pdfPath;
        }

        if (geometry.Figures != null)
        {
            pdfPath = this.ParsePath(geometry.Figures);
            return pdfPath;
        }

        if (geometry.PathFigure == null)
        {
            return pdfPath;
        }

        GraphicsPath graphicsPath = new GraphicsPath();
        foreach (LanvoDex.Exporting.XPS.Schema.PathFigure pathFigure in geometry.PathFigure)
        {
            PointF startPoint = ParsePoint(pathFigure.StartPoint);
            // currentPoint is the pen position, so each segment starts where the previous one
            // ended; the start point itself is never added on its own.
            PointF currentPoint = startPoint;
            foreach (object item in pathFigure.Items)
            {
                if (item is LanvoDex.Exporting.XPS.Schema.PolyLineSegment)
                {
                    LanvoDex.Exporting.XPS.Schema.PolyLineSegment polyLineSegment = item as LanvoDex.Exporting.XPS.Schema.PolyLineSegment;
                    // Points are separated by single spaces, and each parsed point is joined to
                    // the previous one by a straight line.
                    string[] points = polyLineSegment.Points.Split(new char[] { ' ' });
                    foreach (string text in points)
                    {
                        PointF point = ParsePoint(text);
                        graphicsPath.AddLine(currentPoint, point);
                        currentPoint = point;
                    }
                }
                else if (item is LanvoDex.Exporting.XPS.Schema.ArcSegment)
                {
                    LanvoDex.Exporting.XPS.Schema.ArcSegment arcSegment = item as LanvoDex.Exporting.XPS.Schema.ArcSegment;
                    PointF endPoint = ParsePoint(arcSegment.Point);
                    PointF size = ParsePoint(arcSegment.Size);
                    bool isCounterclockwise = arcSegment.SweepDirection == LanvoDex.Exporting.XPS.Schema.SweepDirection.Counterclockwise;
                    // More than two returned points are treated as a Bezier chain that starts at
                    // the current point; zero or two fall back to a straight line to the end
                    // point; a count of one adds nothing and leaves the pen where it was.
                    List<PointF> arcPoints = this.ArcToBeziers(currentPoint, endPoint, size.X, size.Y, (float)arcSegment.RotationAngle, arcSegment.IsLargeArc, isCounterclockwise);
                    if (arcPoints.Count > 2)
                    {
                        // An unstroked arc adds no geometry, but the pen still moves to the arc's
                        // end.
                        if (arcSegment.IsStroked)
                        {
                            graphicsPath.AddBeziers(arcPoints.ToArray());
                        }

                        currentPoint = arcPoints[arcPoints.Count - 1];
                    }
                    else if (arcPoints.Count == 0 || arcPoints.Count == 2)
                    {
                        if (arcSegment.IsStroked)
                        {
                            graphicsPath.AddLine(currentPoint, endPoint);
                        }

                        currentPoint = endPoint;
                    }
                }
                else if (item is LanvoDex.Exporting.XPS.Schema.PolyQuadraticBezierSegment)
                {
                    LanvoDex.Exporting.XPS.Schema.PolyQuadraticBezierSegment quadraticSegment = item as LanvoDex.Exporting.XPS.Schema.PolyQuadraticBezierSegment;
                    List<PointF> quadraticPoints = new List<PointF>();
                    // A current point equal to PointF.Empty, which is (0,0), is replaced by the
                    // figure's start point.
                    quadraticPoints.Add(currentPoint != PointF.Empty ? currentPoint : startPoint);
                    string[] points = quadraticSegment.Points.Split(new char[] { ' ' });
                    foreach (string text in points)
                    {
                        quadraticPoints.Add(ParsePoint(text));
                    }

                    // Each control and end pair becomes a cubic whose first control equals its
                    // start point. For example, [A, C1, E1, C2, E2] yields A,A,C1,E1, then leaves
                    // [E1, C2, E2] for E1,E1,C2,E2, then leaves [E2], which becomes the pen
                    // position.
                    while (quadraticPoints.Count > 2)
                    {
                        graphicsPath.AddBezier(quadraticPoints[0], quadraticPoints[0], quadraticPoints[1], quadraticPoints[2]);
                        quadraticPoints.RemoveRange(0, 2);
                    }

                    currentPoint = quadraticPoints[quadraticPoints.Count - 1];
                    quadraticPoints.Clear();
                }
                else if (item is LanvoDex.Exporting.XPS.Schema.PolyBezierSegment)
                {
                    LanvoDex.Exporting.XPS.Schema.PolyBezierSegment bezierSegment = item as LanvoDex.Exporting.XPS.Schema.PolyBezierSegment;
                    List<PointF> bezierPoints = new List<PointF>();
                    string[] points = bezierSegment.Points.Split(new char[] { ' ' });
                    // GraphicsPath.AddBeziers expects 3n+1 points, so after this start point the
                    // segment's Points must come in whole groups of control, control and end.
                    bezierPoints.Add(currentPoint != PointF.Empty ? currentPoint : startPoint);
                    foreach (string text in points)
                    {
                        bezierPoints.Add(ParsePoint(text));
                    }

                    if (bezierSegment.IsStroked)
                    {
                        graphicsPath.AddBeziers(bezierPoints.ToArray());
                    }

                    currentPoint = bezierPoints[bezierPoints.Count - 1];
                    bezierPoints.Clear();
                }
            }

            // CloseFigure joins the figure back to its start, and the StartFigure that follows
            // keeps the next figure from being joined to this one.
            if (pathFigure.IsClosed)
            {
                graphicsPath.CloseFigure();
            }

            graphicsPath.StartFigure();
        }

        if (graphicsPath.PointCount > 0)
        {
            pdfPath = new PdfPath(graphicsPath.PathPoints, graphicsPath.PathTypes);
            // The fill mode is never set on this GraphicsPath, so it holds the GDI+ default,
            // Alternate, when it is mapped here.
            pdfPath.FillMode = graphicsPath.FillMode == System.Drawing.Drawing2D.FillMode.Alternate ? PdfFillMode.Alternate : PdfFillMode.Winding;
            // The point data has already been copied into the PdfPath, so the GDI+ path can be
            // released.
            graphicsPath.Dispose();
            return pdfPath;
        }

        graphicsPath.Dispose();
        pdfPath = new PdfPath();
        return pdfPath;
    }

    /// <summary>
    /// Expects "x,y"; any further comma fields are ignored, and text with no comma throws
    /// IndexOutOfRangeException.
    /// </summary>
    private PointF ParsePoint(string text)
    {
        string[] array = text.Split(new char[] { ',' });
        PointF point = new PointF(ParseFloat(array[0]), ParseFloat(array[1]));
        return this.PointToPoints(point);
    }

    /// <summary>
    /// Reads x,y,width,height; the width and height pass through the same PointToPoints conversion
    /// as the location before becoming the size.
    /// </summary>
    private RectangleF ParseRectangle(string text)
    {
        string[] values = text.Split(new char[] { ',' });
        PointF location = new PointF(ParseFloat(values[0]), ParseFloat(values[1]));
        PointF extent = new PointF(ParseFloat(values[2]), ParseFloat(values[3]));
        location = this.PointToPoints(location);
        extent = this.PointToPoints(extent);
        SizeF size = new SizeF(extent.X, extent.Y);
        return new RectangleF(location, size);
    }

    /// <summary>
    /// Keeps positions sorted and colors parallel to them. A first stop at an offset adds one
    /// entry, a second adds a paired entry for a hard color edge, and any later one replaces the
    /// second. For example, red, green and blue all at 0.5 end as [0.5, 0.5] with [red, blue]. An
    /// empty stop array makes positions[0] throw.
    /// </summary>
    private void SplitGradientStops(LanvoDex.Exporting.XPS.Schema.GradientStop[] gradientStops, out List<object> positions, out List<PdfRGBColor> colors)
    {
        positions = new List<object>();
        colors = new List<PdfRGBColor>();
        float offset = -1f;
        PdfRGBColor color = PdfRGBColor.Empty;
        foreach (LanvoDex.Exporting.XPS.Schema.GradientStop gradientStop in gradientStops)
        {
            offset = (float)gradientStop.Offset;
            color = new PdfRGBColor(this.ParseColor(gradientStop.Color));
            // Positions holds boxed floats, and IndexOf and LastIndexOf match on the float value.
            int firstIndex = positions.IndexOf(offset);
            int lastIndex = positions.LastIndexOf(offset);
            if (firstIndex == -1)
            {
                positions.Add(offset);
                positions.Sort();
                firstIndex = positions.IndexOf(offset);
                colors.Insert(firstIndex, color);
            }
            else if (firstIndex == lastIndex)
            {
                positions.Add(offset);
                positions.Sort();
                lastIndex = positions.LastIndexOf(offset);
                colors.Insert(lastIndex, color);
            }
            else
            {
                lastIndex = positions.LastIndexOf(offset);
                positions.RemoveAt(lastIndex);
                colors.RemoveAt(lastIndex);
                positions.Insert(lastIndex, offset);
                colors.Insert(lastIndex, color);
            }
        }

        // The zero fix-up runs only when no stop sits exactly at 0. First, a list that starts
        // above 0 gets 0 prepended with the first color.
        if (!positions.Contains(0f))
        {
            if ((float)positions[0] > 0f)
            {
                positions.Insert(0, 0f);
                color = colors[0];
                colors.Insert(0, color);
            }

            object negative = positions.FindLast(IsNegative);
            object positive = positions.Find(IsPositive);
            // Stops on both sides of 0 are replaced by a single stop at 0, colored by a 0.5 blend
            // of the last negative stop and the first positive one. For example, [-0.5, 0.5, 1]
            // with colors A, B, C becomes [0, 0.5, 1] with [blend(A,B), B, C].
            if (negative != null && positive != null)
            {
                PdfRGBColor startColor = colors[positions.IndexOf(negative)];
                PdfRGBColor endColor = colors[positions.IndexOf(positive)];
                PdfRGBColor middleColor = PdfBlendBase.axax(0.5, startColor, endColor, PdfColorSpace.RGB);
                while (negative != null)
                {
                    int index = positions.IndexOf(negative);
                    positions.RemoveAt(index);
                    colors.RemoveAt(index);
                    negative = positions.Find(IsNegative);
                }

                positions.Insert(0, 0f);
                colors.Insert(0, middleColor);
            }

            negative = positions.FindLast(IsNegative);
            positive = positions.Find(IsPositive);
            // When every stop is negative, all of them are dropped and a 0 stop takes the color of
            // the last stop.
            if (negative != null && positive == null)
            {
                PdfRGBColor lastColor = colors[colors.Count - 1];
                while (negative != null)
                {
                    int index = positions.IndexOf(negative);
                    positions.RemoveAt(index);
                    colors.RemoveAt(index);
                    negative = positions.Find(IsNegative);
                }

                positions.Insert(0, 0f);
                colors.Insert(0, lastColor);
            }
        }

        // This mirrors the zero step at 1. A list ending below 1 gets 1 appended with its last
        // color; stops straddling 1 are replaced by a 1 stop with the blended color; and when all
        // stops are above 1, they become one stop at 1 with the current first color.
        if (!positions.Contains(1f))
        {
            if ((float)positions[positions.Count - 1] < 1f)
            {
                int count = positions.Count;
                positions.Add(1f);
                color = colors[count - 1];
                colors.Add(color);
            }

            object belowOne = positions.FindLast(IsBelowOne);
            object aboveOne = positions.Find(IsAboveOne);
            if (aboveOne != null && belowOne != null)
            {
                PdfRGBColor startColor = colors[positions.IndexOf(belowOne)];
                PdfRGBColor endColor = colors[positions.IndexOf(aboveOne)];
                PdfRGBColor middleColor = PdfBlendBase.axax(0.5, startColor, endColor, PdfColorSpace.RGB);
                while (aboveOne != null)
                {
                    int index = positions.IndexOf(aboveOne);
                    positions.RemoveAt(index);
                    colors.RemoveAt(index);
                    aboveOne = positions.Find(IsAboveOne);
                }

                positions.Add(1f);
                colors.Add(middleColor);
            }

            belowOne = positions.FindLast(IsBelowOne);
            aboveOne = positions.Find(IsAboveOne);
            if (aboveOne != null && belowOne == null)
            {
                PdfRGBColor firstColor = colors[0];
                while (aboveOne != null)
                {
                    int index = positions.IndexOf(aboveOne);
                    positions.RemoveAt(index);
                    colors.RemoveAt(index);
                    aboveOne = positions.Find(IsAboveOne);
                }

                positions.Add(1f);
                colors.Add(firstColor);
            }
        }
    }

    /// <summary>
    /// Like the three predicates that follow, this unboxes a float, so anything other than a boxed
    /// float in the list throws InvalidCastException.
    /// </summary>
    private static bool IsNegative(object value)
    {
        float number = (float)value;
        return number < 0f;
    }

    private static bool IsPositive(object value)
    {
        float number = (float)value;
        return number > 0f;
    }

    private static bool IsBelowOne(object value)
    {
        float number = (float)value;
        return number < 1f;
    }

    private static bool IsAboveOne(object value)
    {
        float number = (float)value;
        return number > 1f;
    }
}
