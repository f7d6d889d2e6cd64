/*
 * Converts XPS-style brush and geometry data into PDF drawing objects. A radial gradient brush
 * becomes a PdfRadialGradientBrush: its radii, centre and origin go through ToPoints, its stops
 * are normalised by ExtractGradientStops, and its spread method picks the extend mode.
 * ConvertPathGeometry either passes a figures string to ParseSvgPath or walks each figure's
 * segments into a GraphicsPath, which is then copied into a PdfPath. ParsePoint and ParseRectangle
 * read comma-separated numbers and convert them to points. The four offset predicates let
 * ExtractGradientStops clip stops to the 0 to 1 range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;
using LanvoDex.Exporting.XPS.Schema;


internal partial class GlyphsRenderer : IDisposable
{
    /// <summary>
    /// Builds a PDF radial gradient from a radial gradient brush. Centre, origin and radii are
    /// converted to points.
    /// </summary>
    private PdfRadialGradientBrush CreateRadialGradientBrush(RadialGradientBrush radialGradientBrush)
    {
        // RadiusX is passed to the PDF brush as the width argument and RadiusY as the height
        // argument.
        float width = this.ToPoints((double)radialGradientBrush.RadiusX);
        float height = this.ToPoints((double)radialGradientBrush.RadiusY);
        // If either radius converts to zero, both are set to zero, so the brush never gets a
        // radius on one axis only.
        if (width == 0 || height == 0)
        {
            width = height = 0;
        }
        // The origin string is read into a PointF by DashArrayParser.Convert, and each coordinate
        // is then converted on its own.
        DashArrayParser pc = new DashArrayParser(radialGradientBrush.GradientOrigin);
        pc.Convert(out PointF focus);
        PointF focusPoint = new PointF(this.ToPoints((double)(focus.X)), this.ToPoints((double)(focus.Y)));

        pc = new DashArrayParser(radialGradientBrush.Center);
        pc.Convert(out PointF center);
        PointF centerPoint = new PointF(this.ToPoints((double)(center.X)), this.ToPoints((double)(center.Y)));
        List<object> positions;
        List<PdfRGBColor> colors;
        this.ExtractGradientStops(radialGradientBrush.RadialGradientBrushGradientStops, out positions, out colors);
        // Positions come back as boxed floats. Each one is turned into text and read again with
        // ParseFloat to fill the float array.
        float[] ps = new float[positions.Count];
        int index = 0;
        foreach (var position in positions)
        {
            ps[index] = this.ParseFloat(position.ToString());
            index++;
        }

        PdfRadialGradientBrush gradientBrush = new PdfRadialGradientBrush(centerPoint, width, focusPoint, height, colors.ToArray(), ps);
        // Repeat and Reflect both map to PdfExtend.None and Pad maps to Both. Any other value
        // leaves Extend as the constructor set it.
        if (radialGradientBrush.SpreadMethod == SpreadMethod.Repeat)
        {
            gradientBrush.Extend = PdfExtend.None;
        }
        else if (radialGradientBrush.SpreadMethod == SpreadMethod.Reflect)
        {
            gradientBrush.Extend = PdfExtend.None;
        }
        else if (radialGradientBrush.SpreadMethod == SpreadMethod.Pad)
        {
            gradientBrush.Extend = PdfExtend.Both;
        }
        // The same positions and colours are also placed in a colour blend tied to this brush and
        // set as its interpolation colours.
        PdfColorBlend cb = new PdfColorBlend(gradientBrush);
        cb.Positions = ps;
        cb.Colors = colors.ToArray();
        gradientBrush.InterpolationColors = cb;
        return gradientBrush;
    }

    /// <summary>
    /// Returns false as soon as any figure has IsFilled unset. A null geometry, a null figure array
    /// or an empty array all give true.
    /// </summary>
    private bool HasFilledFigure(PathGeometry pathGeometry)
    {
        if (pathGeometry == null)
            return true;
        if (pathGeometry.PathFigure != null)
        {
            var figurs = pathGeometry.PathFigure;
            foreach (PathFigure p in figurs)
            {
                if (!p.IsFilled)
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A non-null Figures string wins and goes to ParseSvgPath, so PathFigure is ignored. The
    /// result is null for a null geometry or when neither is set, and an empty PdfPath when the
    /// figures add no points.
    /// </summary>
    private PdfPath ConvertPathGeometry(PathGeometry pathGeometry)
    {
        PdfPath path = null;
        if (pathGeometry == null)
            return path;
        if (pathGeometry.Figures != null)
        {
            path = this.ParseSvgPath(pathGeometry.Figures);
            return path;
        }
        if (pathGeometry.PathFigure == null)
            return path;

        PathFigure[] figures = pathGeometry.PathFigure;
        GraphicsPath graphicsPath = new GraphicsPath();
        foreach (PathFigure figure in figures)
        {
            PointF anchorPoint = this.ParsePoint(figure.StartPoint);
            // currentPoint is the pen position inside a figure. Each segment starts from it and
            // moves it to its own end.
            PointF currentPoint = anchorPoint;
            foreach (object item in figure.Items)
            {
                if (item is PolyLineSegment)
                {
                    PolyLineSegment polyLine = item as PolyLineSegment;
                    // Points are separated by single spaces and each one is read as "x,y" by
                    // ParsePoint.
                    string[] points = polyLine.Points.Split(new char[] { ' ' });
                    foreach (string point in points)
                    {
                        PointF nextPoint = this.ParsePoint(point);
                        graphicsPath.AddLine(currentPoint, nextPoint);
                        currentPoint = nextPoint;
                    }
                }
                else if (item is ArcSegment)
                {
                    ArcSegment arc = item as ArcSegment;
                    PointF endPoint = this.ParsePoint(arc.Point);
                    // Size is read like a point: X is passed as the x radius and Y as the y
                    // radius.
                    PointF size = this.ParsePoint(arc.Size);
                    bool counterclockwise = arc.SweepDirection == SweepDirection.Counterclockwise;
                    List<PointF> beziers = this.ArcToBeziers(currentPoint, endPoint, size.X, size.Y, (float)arc.RotationAngle, arc.IsLargeArc, counterclockwise);
                    // More than two points are treated as a Bezier run, and its last point becomes
                    // the pen. Zero or two points fall back to a straight line to the arc's end.
                    // Exactly one point adds nothing and leaves the pen in place.
                    if (beziers.Count > 2)
                    {
                        // An arc that is not stroked adds nothing but still moves the pen, so the
                        // next segment starts at the arc's end.
                        if (arc.IsStroked)
                            graphicsPath.AddBeziers(beziers.ToArray());
                        currentPoint = beziers[beziers.Count - 1];
                    }
                    else if (beziers.Count == 0 || beziers.Count == 2)
                    {
                        if (arc.IsStroked)
                            graphicsPath.AddLine(currentPoint, endPoint);
                        currentPoint = endPoint;
                    }
                }
                else if (item is PolyQuadraticBezierSegment)
                {
                    PolyQuadraticBezierSegment quadratic = item as PolyQuadraticBezierSegment;
                    List<PointF> points = new List<PointF>();
                    // A pen at (0,0) equals PointF.Empty, so in that case the figure's start point
                    // is used as the first point instead.
                    if (currentPoint != PointF.Empty)
                        points.Add(currentPoint);
                    else
                        points.Add(anchorPoint);
                    string[] values = quadratic.Points.Split(new char[] { ' ' });
                    foreach (string value in values)
                    {
                        points.Add(this.ParsePoint(value));
                    }
                    // Each pass uses three points (start, control, end) and raises the control
                    // point to the two cubic control points. Removing two keeps the end as the
                    // next start. For example, 5 points give 2 curves.
                    while (points.Count > 2)
                    {
                        // Worked example: start (0,0), control (3,0), end (6,0). The first cubic
                        // control is 0 + 2/3 × 3 = 2 and the second is 6 + 2/3 × (3 − 6) = 4, so
                        // the controls are (2,0) and (4,0).
                        graphicsPath.AddBezier(points[0],
                            new PointF(points[0].X + (2f / 3f) * (points[1].X - points[0].X), points[0].Y + (2f / 3f) * (points[1].Y - points[0].Y)),
                            new PointF(points[2].X + (2f / 3f) * (points[1].X - points[2].X), points[2].Y + (2f / 3f) * (points[1].Y - points[2].Y)),
                            points[2]);
                        points.RemoveRange(0, 2);
                    }
                    // The one point left is the end of the last curve. If no curve was drawn, it
                    // is still the start.
                    currentPoint = points[0];
                }
                else if (item is PolyBezierSegment)
                {
                    PolyBezierSegment bezier = item as PolyBezierSegment;
                    List<PointF> points = new List<PointF>();
                    // GraphicsPath.AddBeziers takes the start point plus three points per curve,
                    // so the values are expected to come in threes.
                    string[] values = bezier.Points.Split(new char[] { ' ' });
                    if (currentPoint != PointF.Empty)
                        points.Add(currentPoint);
                    else
                        points.Add(anchorPoint);
                    foreach (string value in values)
                    {
                        points.Add(this.ParsePoint(value));
                    }
                    if (bezier.IsStroked)
                        graphicsPath.AddBeziers(points.ToArray());
                    currentPoint = points[points.Count - 1];
                }
            }
            // CloseFigure joins the figure back to its start. StartFigure keeps the next figure
            // from being joined to this one.
            if (figure.IsClosed)
                graphicsPath.CloseFigure();
            graphicsPath.StartFigure();
        }

        if (graphicsPath.PointCount > 0)
        {
            // The GraphicsPath keeps its default fill mode here, so this maps it to
            // PdfFillMode.Alternate.
            path = new PdfPath(graphicsPath.PathPoints, graphicsPath.PathTypes);
            path.FillMode = graphicsPath.FillMode == System.Drawing.Drawing2D.FillMode.Alternate ? PdfFillMode.Alternate : PdfFillMode.Winding;
        }
        else
        {
            path = new PdfPath();
        }
        // The GraphicsPath is disposed only after its points and types have been copied into the
        // PdfPath.
        graphicsPath.Dispose();
        return path;
    }

    private PointF ParsePoint(string srcPoints)
    {
        // Only the first two comma-separated parts are used. The point is converted as a whole
        // after parsing.
        string[] points = srcPoints.Split(new char[] { ',' });
        PointF p1 = new PointF(this.ParseFloat(points[0]), this.ParseFloat(points[1]));

        return this.ToPoints(p1);
    }

    private RectangleF ParseRectangle(string srcRectangle)
    {
        string[] rArray = srcRectangle.Split(new char[] { ',' });
        PointF p1 = new PointF(this.ParseFloat(rArray[0]), this.ParseFloat(rArray[1]));
        PointF p2 = new PointF(this.ParseFloat(rArray[2]), this.ParseFloat(rArray[3]));
        p1 = this.ToPoints(p1);
        p2 = this.ToPoints(p2);
        // The third and fourth values are converted like a point and used as the width and height,
        // not as a second corner.
        SizeF size = new SizeF(p2.X, p2.Y);
        return new RectangleF(p1, size);
    }

    /// <summary>
    /// Fills parallel lists of sorted offsets and colours, keeping at most two stops per offset. It
    /// then makes sure the list starts at 0 and ends at 1, clipping any stops that lie outside that
    /// range.
    /// </summary>
    private void ExtractGradientStops(GradientStop[] gradientStops, out List<object> positions, out List<PdfRGBColor> colors)
    {
        positions = new List<object>();
        colors = new List<PdfRGBColor>();
        // Positions holds boxed floats, so IndexOf and Contains compare them by float value.
        float pos = -1;

        PdfRGBColor lastColor = PdfRGBColor.Empty;

        foreach (GradientStop gst in gradientStops)
        {
            pos = (float)gst.Offset;
            lastColor = new PdfRGBColor(this.ParseColor(gst.Color));
            int index = positions.IndexOf(pos);
            int lastindex = positions.LastIndexOf(pos);

            // A new offset is added, the list is re-sorted, and the colour is inserted at the
            // offset's sorted index so the two lists stay aligned.
            if (index == -1)
            {
                positions.Add(pos);
                positions.Sort();
                index = positions.IndexOf(pos);
                colors.Insert(index, lastColor);
            }
            else if (index == lastindex)
            {
                positions.Add(pos);
                positions.Sort();
                lastindex = positions.LastIndexOf(pos);
                colors.Insert(lastindex, lastColor);
            }
            else
            {
                // A third or later stop at an offset replaces the later of the two. For example,
                // red, green and blue at 0.5 leave red then blue.
                lastindex = positions.LastIndexOf(pos);
                positions.RemoveAt(lastindex);
                colors.RemoveAt(lastindex);
                positions.Insert(lastindex, pos);
                colors.Insert(lastindex, lastColor);
            }
        }

        if (!positions.Contains(0f))
        {
            // If the first offset is above zero, a copy of the first colour is placed at 0 so the
            // gradient starts flat.
            if ((float)positions[0] > 0)
            {
                positions.Insert(0, 0f);
                lastColor = colors[0];
                colors.Insert(0, lastColor);
            }

            // With stops on both sides of zero, every negative stop is dropped and 0 gets an even
            // mix of the last negative and first positive colours. For example, red at -0.5 and
            // blue at 0.5 put a half red, half blue colour at 0.
            object belowZero = positions.FindLast(IsNegativeOffset);
            object aboveZero = positions.Find(IsPositiveOffset);
            if (belowZero != null && aboveZero != null)
            {
                PdfRGBColor f = colors[positions.IndexOf(belowZero)];
                PdfRGBColor l = colors[positions.IndexOf(aboveZero)];
                PdfRGBColor mix = PdfBlendBase.Blend(0.5, f, l, PdfColorSpace.RGB);
                while (belowZero != null)
                {
                    int removalIndex = positions.IndexOf(belowZero);
                    positions.RemoveAt(removalIndex);
                    colors.RemoveAt(removalIndex);
                    belowZero = positions.Find(IsNegativeOffset);
                }
                positions.Insert(0, 0f);
                colors.Insert(0, mix);
            }

            belowZero = positions.FindLast(IsNegativeOffset);
            aboveZero = positions.Find(IsPositiveOffset);
            // With only negative stops, all are dropped and the last colour is placed at 0. For
            // example, red at -1 and blue at -0.5 become blue at 0, and the step below then adds
            // blue at 1.
            if (belowZero != null && aboveZero == null)
            {
                PdfRGBColor endColor = colors[colors.Count - 1];
                while (belowZero != null)
                {
                    int removalIndex = positions.IndexOf(belowZero);
                    positions.RemoveAt(removalIndex);
                    colors.RemoveAt(removalIndex);
                    belowZero = positions.Find(IsNegativeOffset);
                }
                positions.Insert(0, 0f);
                colors.Insert(0, endColor);
            }
        }

        if (!positions.Contains(1f))
        {
            // If the last offset is below one, a copy of the last colour is added at 1.
            if ((float)positions[positions.Count - 1] < 1)
            {
                int len = positions.Count;
                positions.Add(1f);
                lastColor = colors[len - 1];
                colors.Add(lastColor);
            }

            object belowOne = positions.FindLast(IsBelowOne);
            object aboveOne = positions.Find(IsAboveOne);
            // Stops above one are dropped, and 1 gets an even mix of the last colour below one and
            // the first colour above it.
            if (aboveOne != null && belowOne != null)
            {
                PdfRGBColor f = colors[positions.IndexOf(belowOne)];
                PdfRGBColor l = colors[positions.IndexOf(aboveOne)];
                PdfRGBColor mix = PdfBlendBase.Blend(0.5, f, l, PdfColorSpace.RGB);
                while (aboveOne != null)
                {
                    int removalIndex = positions.IndexOf(aboveOne);
                    positions.RemoveAt(removalIndex);
                    colors.RemoveAt(removalIndex);
                    aboveOne = positions.Find(IsAboveOne);
                }
                positions.Add(1f);
                colors.Add(mix);
            }

            belowOne = positions.FindLast(IsBelowOne);
            aboveOne = positions.Find(IsAboveOne);
            // With no stop below one, every stop above one is dropped and the first colour is
            // placed at 1.
            if (aboveOne != null && belowOne == null)
            {
                PdfRGBColor startColor = colors[0];
                while (aboveOne != null)
                {
                    int removalIndex = positions.IndexOf(aboveOne);
                    positions.RemoveAt(removalIndex);
                    colors.RemoveAt(removalIndex);
                    aboveOne = positions.Find(IsAboveOne);
                }
                positions.Add(1f);
                colors.Add(startColor);
            }
        }
    }

    /// <summary>
    /// Each predicate unboxes its argument as a float, which matches the boxed floats that
    /// ExtractGradientStops puts in its position list.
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
