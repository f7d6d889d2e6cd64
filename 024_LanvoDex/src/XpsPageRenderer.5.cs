/*
 * Converts XPS brush and geometry markup into the PDF drawing types used for output. The radial
 * gradient builder converts the XPS origin, centre and radii. It then normalizes the gradient
 * stops and passes matching position and color arrays to both the brush and its color blend. Path
 * geometry comes either from the abbreviated figure string or from explicit figures. Explicit
 * figures have their polyline, arc, quadratic and cubic segments traced into a GDI+ path using a
 * running pen point, and the result is copied into a PDF path. Point and rectangle strings are
 * split on commas, parsed and passed through the renderer's point conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using LanvoDex.Graphics;
using System.Drawing.Drawing2D;
using LanvoDex.Exporting.XPS.Schema;

internal partial class XpsPageRenderer : IDisposable
{
    /// <summary>
    /// The XPS origin, centre and radii are converted to page points before the brush is built.
    /// </summary>
    private PdfRadialGradientBrush CreateRadialGradientBrush(RadialGradientBrush A_0)
    {
        float radiusX = this.ToPoints((double)A_0.RadiusX);
        float radiusY = this.ToPoints((double)A_0.RadiusY);
        // A zero on either axis zeroes both, so the brush never gets an ellipse with one nonzero
        // radius.
        if (radiusX == 0f || radiusY == 0f)
        {
            radiusX = radiusY = 0f;
        }

        PointF point;
        // Origin and centre arrive as text; the point written by moe is still in XPS units and is
        // converted axis by axis, and the same variables are reused for the centre.
        DashArrayParser parser = new DashArrayParser(A_0.GradientOrigin);
        parser.moe(out point);
        PointF origin = new PointF(this.ToPoints((double)point.X), this.ToPoints((double)point.Y));
        parser = new DashArrayParser(A_0.Center);
        parser.moe(out point);
        PointF center = new PointF(this.ToPoints((double)point.X), this.ToPoints((double)point.Y));

        List<object> offsets;
        List<PdfRGBColor> colors;
        // Offsets come back sorted, with end stops added at 0 and 1 where missing; the offset and
        // color lists stay index-aligned throughout.
        this.ExtractGradientStops(A_0.RadialGradientBrushGradientStops, out offsets, out colors);
        float[] positions = new float[offsets.Count];
        int index = 0;
        foreach (object offset in offsets)
        {
            // Offsets are boxed floats, so each one is turned back into a float through its string
            // form.
            positions[index] = ParseFloat(offset.ToString());
            index++;
        }

        PdfRadialGradientBrush brush = new PdfRadialGradientBrush(center, radiusX, origin, radiusY, colors.ToArray(), positions);
        // Pad extends the end colors past both ends, Repeat and Reflect turn extension off, and
        // any other spread value leaves the brush's default.
        if (A_0.SpreadMethod == SpreadMethod.Pad)
        {
            brush.Extend = PdfExtend.Both;
        }
        else if (A_0.SpreadMethod == SpreadMethod.Repeat || A_0.SpreadMethod == SpreadMethod.Reflect)
        {
            brush.Extend = PdfExtend.None;
        }

        // The blend receives the same positions and colors as the constructor, so both describe
        // the one set of stops.
        var blend = new PdfColorBlend(brush);
        blend.Positions = positions;
        blend.Colors = colors.ToArray();
        brush.InterpolationColors = blend;
        return brush;
    }

    private bool HasFilledFigures(PathGeometry A_0)
    {
        // A geometry with no figure array counts as filled, and so does an empty array; a single
        // figure with IsFilled false makes the whole geometry unfilled.
        if (A_0 == null || A_0.PathFigure == null)
        {
            return true;
        }
        foreach (PathFigure figure in A_0.PathFigure)
        {
            if (!figure.IsFilled)
            {
                return false;
            }
        }
        return true;
    }

    private PdfPath ConvertPathGeometry(PathGeometry A_0)
    {
        PdfPath path = null;
        // A null geometry yields null, while figures that produce no points yield an empty PdfPath
        // further down.
        if (A_0 == null)
        {
            return path;
        }
        // When the Figures string is present it takes precedence, and the explicit PathFigure
        // array is ignored.
        if (A_0.Figures != null)
        {
            path = this.ParsePath(A_0.Figures);
            return path;
        }
        if (A_0.PathFigure == null)
        {
            return path;
        }

        PathFigure[] figures = A_0.PathFigure;
        // All figures go into one GraphicsPath, which is disposed on both exits below, after its
        // points have been copied.
        GraphicsPath graphicsPath = new GraphicsPath();
        for (int figureIndex = 0; figureIndex < figures.Length; figureIndex++)
        {
            PathFigure figure = figures[figureIndex];
            // figurePoint is the start of the figure, and currentPoint follows the pen. Arcs that
            // collapse to a line draw from the current point and then move it to the arc end.
            PointF figurePoint = ParsePoint(figure.StartPoint);
            PointF currentPoint = figurePoint;
            object[] items = figure.Items;
            for (int itemIndex = 0; itemIndex < items.Length; itemIndex++)
            {
                object item = items[itemIndex];
                if (item is PolyLineSegment)
                {
                    PolyLineSegment polyLine = item as PolyLineSegment;
                    // Points are space-separated "x,y" pairs, and each one adds a line from the
                    // pen, so n points add n lines.
                    string[] points = polyLine.Points.Split(new char[] { ' ' });
                    foreach (string pointText in points)
                    {
                        PointF nextPoint = ParsePoint(pointText);
                        graphicsPath.AddLine(currentPoint, nextPoint);
                        currentPoint = nextPoint;
                    }
                }
                else if (item is ArcSegment)
                {
                    ArcSegment arcSegment = item as ArcSegment;
                    PointF arcPoint = ParsePoint(arcSegment.Point);
                    PointF arcSize = ParsePoint(arcSegment.Size);
                    bool sweepFlag = arcSegment.SweepDirection == SweepDirection.Counterclockwise;
                    // The pen is the arc start and the converted size supplies the two radii;
                    // sweepFlag is true only for counterclockwise sweeps.
                    List<PointF> arcPoints = this.ComputeArcBeziers(currentPoint, arcPoint, arcSize.X, arcSize.Y, (double)(float)arcSegment.RotationAngle, arcSegment.IsLargeArc, sweepFlag);
                    if (arcPoints.Count == 0)
                    {
                        // An empty result is drawn as a straight chord when stroked; either way
                        // the pen still moves to the arc end.
                        if (arcSegment.IsStroked)
                        {
                            graphicsPath.AddLine(currentPoint, arcPoint);
                        }
                        currentPoint = arcPoint;
                    }
                    else if (arcPoints.Count > 2)
                    {
                        // More than two returned points are Bezier data; they are added only when
                        // stroked, and the pen moves to the last returned point.
                        if (arcSegment.IsStroked)
                        {
                            graphicsPath.AddBeziers(arcPoints.ToArray());
                        }
                        currentPoint = arcPoints[arcPoints.Count - 1];
                        arcPoints.Clear();
                    }
                    else if (arcPoints.Count == 2)
                    {
                        // Two returned points are handled like the empty case: a stroked chord
                        // straight to the arc end.
                        if (arcSegment.IsStroked)
                        {
                            graphicsPath.AddLine(currentPoint, arcPoint);
                        }
                        currentPoint = arcPoint;
                        arcPoints.Clear();
                    }
                }
                else if (item is PolyQuadraticBezierSegment)
                {
                    PolyQuadraticBezierSegment quadraticBezier = item as PolyQuadraticBezierSegment;
                    List<PointF> quadraticPoints = new List<PointF>();
                    // PointF.Empty is (0,0), so a pen resting exactly at the origin makes the
                    // curve start from the figure start point instead.
                    if (currentPoint != PointF.Empty)
                    {
                        quadraticPoints.Add(currentPoint);
                    }
                    else
                    {
                        quadraticPoints.Add(figurePoint);
                    }
                    string[] points = quadraticBezier.Points.Split(new char[] { ' ' });
                    foreach (string pointText in points)
                    {
                        quadraticPoints.Add(ParsePoint(pointText));
                    }
                    // Each quadratic takes three points and is drawn as the equivalent cubic. The
                    // list then advances by two, so the end
                    // point starts the next curve. Leftover points that do not form a full triple
                    // are discarded.
                    while (quadraticPoints.Count > 2)
                    {
                        // Each cubic control point lies two thirds of the way from an end point
                        // toward the quadratic control point. Example: ends (0,0) and (6,0) with
                        // control (3,3) give cubic controls (2,2) and (4,2).
                        graphicsPath.AddBezier(quadraticPoints[0],
                            new PointF(quadraticPoints[0].X + (2f / 3f) * (quadraticPoints[1].X - quadraticPoints[0].X), quadraticPoints[0].Y + (2f / 3f) * (quadraticPoints[1].Y - quadraticPoints[0].Y)),
                            new PointF(quadraticPoints[2].X + (2f / 3f) * (quadraticPoints[1].X - quadraticPoints[2].X), quadraticPoints[2].Y + (2f / 3f) * (quadraticPoints[1].Y - quadraticPoints[2].Y)),
                            quadraticPoints[2]);
                        quadraticPoints.RemoveRange(0, 2);
                    }
                    // After the loop, index 0 is the end of the last drawn curve, or the pen if no
                    // full triple existed. Example: the pen plus four points gives five, two
                    // curves are drawn, and only the final end point is left.
                    currentPoint = quadraticPoints[0];
                    quadraticPoints.Clear();
                }
                else if (item is PolyBezierSegment)
                {
                    PolyBezierSegment bezier = item as PolyBezierSegment;
                    List<PointF> bezierPoints = new List<PointF>();
                    string[] points = bezier.Points.Split(new char[] { ' ' });
                    // This uses the same origin fallback as the quadratic branch.
                    if (currentPoint != PointF.Empty)
                    {
                        bezierPoints.Add(currentPoint);
                    }
                    else
                    {
                        bezierPoints.Add(figurePoint);
                    }
                    foreach (string pointText in points)
                    {
                        bezierPoints.Add(ParsePoint(pointText));
                    }
                    if (bezier.IsStroked)
                    {
                        // AddBeziers takes the start point plus three points per cubic, which the
                        // pen and the segment's points supply when the segment lists whole curves.
                        graphicsPath.AddBeziers(bezierPoints.ToArray());
                    }
                    // The pen moves to the last listed point even when the segment is not stroked.
                    currentPoint = bezierPoints[bezierPoints.Count - 1];
                    bezierPoints.Clear();
                }
            }

            if (figure.IsClosed)
            {
                // CloseFigure joins the figure back to its start; StartFigure then opens a new
                // subpath, so the next figure's first line is not connected to this one.
                graphicsPath.CloseFigure();
            }
            graphicsPath.StartFigure();
        }

        if (graphicsPath.PointCount <= 0)
        {
            graphicsPath.Dispose();
            path = new PdfPath();
            return path;
        }

        // Points and types are copied before disposal; nothing here changes the GraphicsPath fill
        // mode, so its default, Alternate, is what maps across.
        path = new PdfPath(graphicsPath.PathPoints, graphicsPath.PathTypes);
        path.FillMode = graphicsPath.FillMode == System.Drawing.Drawing2D.FillMode.Alternate ? PdfFillMode.Alternate : PdfFillMode.Winding;
        graphicsPath.Dispose();
        return path;
    }

    private PointF ParsePoint(string A_0)
    {
        // Expects "x,y", and any parts beyond the second are ignored; callers get coordinates
        // already passed through ConvertPoint.
        string[] parts = A_0.Split(new char[] { ',' });
        PointF point = new PointF(ParseFloat(parts[0]), ParseFloat(parts[1]));
        return this.ConvertPoint(point);
    }

    private RectangleF ParseRect(string A_0)
    {
        // Expects "x,y,width,height"; the width and height go through ConvertPoint as if they were
        // a point.
        string[] parts = A_0.Split(new char[] { ',' });
        var location = new PointF(ParseFloat(parts[0]), ParseFloat(parts[1]));
        var size = new PointF(ParseFloat(parts[2]), ParseFloat(parts[3]));
        location = this.ConvertPoint(location);
        size = this.ConvertPoint(size);
        var rectSize = new SizeF(size.X, size.Y);
        return new RectangleF(location, rectSize);
    }

    private void ExtractGradientStops(GradientStop[] A_0, out List<object> A_1, out List<PdfRGBColor> A_2)
    {
        // Builds parallel offset and color lists, placing each stop by offset. A new offset goes
        // to its sorted position. A second stop at the same offset goes right after the first, so
        // the color changes abruptly there. Any further stop at that offset replaces the second
        // one's color. Example: red, blue and green all at 0.5 leave offsets [0.5, 0.5] with
        // colors [red, green].
        A_1 = new List<object>();
        A_2 = new List<PdfRGBColor>();
        foreach (GradientStop stop in A_0)
        {
            float offset = (float)stop.Offset;
            PdfRGBColor color = new PdfRGBColor(this.ParseColor(stop.Color));
            // IndexOf and LastIndexOf compare boxed floats by value, so equal offsets match even
            // though each offset is boxed separately.
            int firstIndex = A_1.IndexOf(offset);
            int lastIndex = A_1.LastIndexOf(offset);
            if (firstIndex == -1)
            {
                A_1.Add(offset);
                // Sorting after each add keeps the list ordered, so the index found after the sort
                // is where the color must go to stay aligned.
                A_1.Sort();
                firstIndex = A_1.IndexOf(offset);
                A_2.Insert(firstIndex, color);
            }
            else if (firstIndex == lastIndex)
            {
                A_1.Add(offset);
                A_1.Sort();
                lastIndex = A_1.LastIndexOf(offset);
                A_2.Insert(lastIndex, color);
            }
            else
            {
                lastIndex = A_1.LastIndexOf(offset);
                A_1.RemoveAt(lastIndex);
                A_2.RemoveAt(lastIndex);
                A_1.Insert(lastIndex, offset);
                A_2.Insert(lastIndex, color);
            }
        }

        // A missing 0 stop is synthesized. Example: stops only at 0.3 and 0.8 get a 0 stop that
        // copies the 0.3 color.
        if (!A_1.Contains(0f))
        {
            if ((float)A_1[0] > 0f)
            {
                A_1.Insert(0, 0f);
                PdfRGBColor firstColor = A_2[0];
                A_2.Insert(0, firstColor);
            }

            // With stops on both sides of 0, every negative stop is dropped and replaced by one 0
            // stop colored by axbj from 0.5, the last negative color and the first positive color.
            // Example: -0.5 red, 0.5 blue become a 0 stop with that color, then 0.5 blue.
            object lastNegative = A_1.FindLast(new Predicate<object>(XpsPageRenderer.IsNegative));
            object firstPositive = A_1.Find(new Predicate<object>(XpsPageRenderer.IsPositive));
            if (lastNegative != null && firstPositive != null)
            {
                PdfRGBColor negativeColor = A_2[A_1.IndexOf(lastNegative)];
                PdfRGBColor positiveColor = A_2[A_1.IndexOf(firstPositive)];
                PdfRGBColor blended = PdfBlendBase.axbj(0.5, negativeColor, positiveColor, PdfColorSpace.RGB);
                while (lastNegative != null)
                {
                    int index = A_1.IndexOf(lastNegative);
                    A_1.RemoveAt(index);
                    A_2.RemoveAt(index);
                    lastNegative = A_1.Find(new Predicate<object>(XpsPageRenderer.IsNegative));
                }
                A_1.Insert(0, 0f);
                A_2.Insert(0, blended);
            }

            // When only negatives exist, all are dropped and a lone 0 stop takes the last listed
            // color, from the largest negative offset; the 1 stop added below copies it, giving a
            // solid fill.
            lastNegative = A_1.FindLast(new Predicate<object>(XpsPageRenderer.IsNegative));
            firstPositive = A_1.Find(new Predicate<object>(XpsPageRenderer.IsPositive));
            if (lastNegative != null && firstPositive == null)
            {
                PdfRGBColor lastColor = A_2[A_2.Count - 1];
                while (lastNegative != null)
                {
                    int index = A_1.IndexOf(lastNegative);
                    A_1.RemoveAt(index);
                    A_2.RemoveAt(index);
                    lastNegative = A_1.Find(new Predicate<object>(XpsPageRenderer.IsNegative));
                }
                A_1.Insert(0, 0f);
                A_2.Insert(0, lastColor);
            }
        }

        if (!A_1.Contains(1f))
        {
            // Mirrors the 0 end: when every offset is below 1, a 1 stop is appended that copies
            // the last color.
            if ((float)A_1[A_1.Count - 1] < 1f)
            {
                int count = A_1.Count;
                A_1.Add(1f);
                PdfRGBColor lastColor = A_2[count - 1];
                A_2.Add(lastColor);
            }

            // With stops on both sides of 1, those above 1 are dropped and a 1 stop takes the axbj
            // result from the last color below 1 and the first color above it.
            object lastBelowOne = A_1.FindLast(new Predicate<object>(XpsPageRenderer.IsBelowOne));
            object firstAboveOne = A_1.Find(new Predicate<object>(XpsPageRenderer.IsAboveOne));
            if (firstAboveOne != null && lastBelowOne != null)
            {
                PdfRGBColor belowColor = A_2[A_1.IndexOf(lastBelowOne)];
                PdfRGBColor aboveColor = A_2[A_1.IndexOf(firstAboveOne)];
                PdfRGBColor blended = PdfBlendBase.axbj(0.5, belowColor, aboveColor, PdfColorSpace.RGB);
                while (firstAboveOne != null)
                {
                    int index = A_1.IndexOf(firstAboveOne);
                    A_1.RemoveAt(index);
                    A_2.RemoveAt(index);
                    firstAboveOne = A_1.Find(new Predicate<object>(XpsPageRenderer.IsAboveOne));
                }
                A_1.Add(1f);
                A_2.Add(blended);
            }

            lastBelowOne = A_1.FindLast(new Predicate<object>(XpsPageRenderer.IsBelowOne));
            firstAboveOne = A_1.Find(new Predicate<object>(XpsPageRenderer.IsAboveOne));
            if (firstAboveOne != null && lastBelowOne == null)
            {
                PdfRGBColor firstColor = A_2[0];
                while (firstAboveOne != null)
                {
                    int index = A_1.IndexOf(firstAboveOne);
                    A_1.RemoveAt(index);
                    A_2.RemoveAt(index);
                    firstAboveOne = A_1.Find(new Predicate<object>(XpsPageRenderer.IsAboveOne));
                }
                A_1.Add(1f);
                A_2.Add(firstColor);
            }
        }
    }

    /// <summary>
    /// The comparisons are strict, so 0 and 1 themselves match none of these four predicates; every
    /// entry in the offset list is a boxed float, including the 0f and 1f literals inserted above,
    /// so the unboxing casts hold.
    /// </summary>
    private static bool IsNegative(object A_0)
    {
        var value = (float)A_0;
        if (value < 0f)
        {
            return true;
        }
        return false;
    }

    private static bool IsPositive(object A_0)
    {
        var value = (float)A_0;
        if (value > 0f)
        {
            return true;
        }
        return false;
    }

    private static bool IsBelowOne(object A_0)
    {
        var value = (float)A_0;
        if (value < 1f)
        {
            return true;
        }
        return false;
    }

    private static bool IsAboveOne(object A_0)
    {
        var value = (float)A_0;
        if (value > 1f)
        {
            return true;
        }
        return false;
    }
}
