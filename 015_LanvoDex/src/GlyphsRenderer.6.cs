/*
 * Turns XPS geometry, gradient and resource markup into data for PDF drawing. ConvertPathGeometry
 * walks each figure's segments, parses coordinate strings through ParsePoint (which applies
 * ToPoints) and adds lines and Bezier curves to a GraphicsPath, which it then copies into a
 * PdfPath. BuildGradientStops produces two parallel lists, offsets and colors, that stay
 * index-aligned through every insert and removal, and clamps the stops to the 0..1 range.
 * ResolveResource looks up a StaticResource key in the current canvas, then its ancestors, then
 * the fixed page, using the renderer's shared page, fixedPage and CurrentCanvas state.
 */
using LanvoDex.Exporting.XPS.Schema;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;
using LanvoDex;

internal partial class GlyphsRenderer : IDisposable
{
    /// <summary>
    /// Returns false as soon as any figure has IsFilled false, and true otherwise, including when
    /// the geometry or its figure array is null.
    /// </summary>
    private bool HasFilledFigure(PathGeometry A_0)
    {
        if (A_0 != null && A_0.PathFigure != null)
        {
            foreach (PathFigure pathFigure in A_0.PathFigure)
            {
                if (!pathFigure.IsFilled)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns null for a null geometry or one with neither Figures nor PathFigure. A Figures
    /// string takes precedence and is handed to BuildPath; otherwise the figure elements are traced
    /// here.
    /// </summary>
    private PdfPath ConvertPathGeometry(PathGeometry A_0)
    {
        PdfPath result = null;
        if (A_0 != null)
        {
            if (A_0.Figures != null)
            {
                result = this.BuildPath(A_0.Figures);
            }
            else if (A_0.PathFigure != null)
            {
                // One GraphicsPath collects every figure, and its points and point types become
                // the PdfPath, so it is disposed once they have been copied.
                GraphicsPath graphicsPath = new GraphicsPath();
                PathFigure[] pathFigure = A_0.PathFigure;
                for (int i = 0; i < pathFigure.Length; i++)
                {
                    PathFigure pathFigure2 = pathFigure[i];
                    // The current point starts at the figure's StartPoint, and every segment draws
                    // from it and then moves it to the segment's last point.
                    PointF pointF = this.ParsePoint(pathFigure2.StartPoint);
                    PointF point = pointF;
                    object[] items = pathFigure2.Items;
                    for (int j = 0; j < items.Length; j++)
                    {
                        object obj = items[j];
                        if (obj is PolyLineSegment)
                        {
                            PolyLineSegment polyLineSegment = obj as PolyLineSegment;
                            // Points are separated by single spaces and each one is "x,y". For
                            // example, "1,2 3,4" adds lines from the current point to (1,2) and
                            // from (1,2) to (3,4). These lines are added whether or not the
                            // segment is stroked.
                            string[] array3 = polyLineSegment.Points.Split(new char[]
                            {
                                ' '
                            });
                            string[] array4 = array3;
                            for (int m = 0; m < array4.Length; m++)
                            {
                                string point4 = array4[m];
                                PointF pointF4 = this.ParsePoint(point4);
                                graphicsPath.AddLine(point, pointF4);
                                point = pointF4;
                            }
                        }
                        else if (obj is ArcSegment)
                        {
                            ArcSegment arcSegment = obj as ArcSegment;
                            PointF pointF2 = this.ParsePoint(arcSegment.Point);
                            // Size is parsed as a point, so both radii pass through ToPoints just
                            // like the coordinates.
                            PointF pointF3 = this.ParsePoint(arcSegment.Size);
                            bool flag = false;
                            if (arcSegment.SweepDirection == SweepDirection.Counterclockwise)
                            {
                                flag = true;
                            }
                            // A Counterclockwise sweep is passed to ArcToCurves as true. The angle
                            // is narrowed to float before being widened back to double.
                            List<PointF> list3 = this.ArcToCurves(point, pointF2, pointF3.X, pointF3.Y, (double)(float)arcSegment.RotationAngle, arcSegment.IsLargeArc, flag);
                            // More than two points are treated as Bezier control data. A result of
                            // two points or none becomes a straight line to the arc's end point,
                            // and the current point still moves there when the segment is not
                            // stroked.
                            if (list3.Count > 2)
                            {
                                if (arcSegment.IsStroked)
                                {
                                    graphicsPath.AddBeziers(list3.ToArray());
                                }
                                point = list3[list3.Count - 1];
                                list3.Clear();
                            }
                            else if (list3.Count == 2 || list3.Count == 0)
                            {
                                if (arcSegment.IsStroked)
                                {
                                    graphicsPath.AddLine(point, pointF2);
                                }
                                point = pointF2;
                                list3.Clear();
                            }
                        }
                        else if (obj is PolyQuadraticBezierSegment)
                        {
                            PolyQuadraticBezierSegment polyQuadraticBezierSegment = obj as PolyQuadraticBezierSegment;
                            List<PointF> list2 = new List<PointF>();
                            // When the current point equals PointF.Empty, that is (0,0), the
                            // figure's start point is used as the first point instead.
                            if (point != PointF.Empty)
                            {
                                list2.Add(point);
                            }
                            else
                            {
                                list2.Add(pointF);
                            }
                            string[] array2 = polyQuadraticBezierSegment.Points.Split(new char[]
                            {
                                ' '
                            });
                            for (int l = 0; l < array2.Length; l++)
                            {
                                string point3 = array2[l];
                                list2.Add(this.ParsePoint(point3));
                            }
                            // Each quadratic piece P0, Q, P2 becomes a cubic with controls
                            // P0+2/3(Q−P0) and P2+2/3(Q−P2). For example, (0,0),(3,3),(6,0) gives
                            // controls (2,2) and (4,2). RemoveRange keeps P2 as the start of the
                            // next piece, and any unpaired point left at the end is dropped.
                            while (list2.Count > 2)
                            {
                                graphicsPath.AddBezier(list2[0],
                                    new PointF(list2[0].X + (2f / 3f) * (list2[1].X - list2[0].X), list2[0].Y + (2f / 3f) * (list2[1].Y - list2[0].Y)),
                                    new PointF(list2[2].X + (2f / 3f) * (list2[1].X - list2[2].X), list2[2].Y + (2f / 3f) * (list2[1].Y - list2[2].Y)),
                                    list2[2]);
                                list2.RemoveRange(0, 2);
                            }
                            // After the loop, list2[0] is the last endpoint consumed, or the start
                            // point when fewer than two points were parsed.
                            point = list2[0];
                            list2.Clear();
                        }
                        else if (obj is PolyBezierSegment)
                        {
                            PolyBezierSegment polyBezierSegment = obj as PolyBezierSegment;
                            List<PointF> list = new List<PointF>();
                            string[] array = polyBezierSegment.Points.Split(new char[]
                            {
                                ' '
                            });
                            // AddBeziers needs the start point followed by three points for each
                            // curve, so the current point is placed first.
                            if (point != PointF.Empty)
                            {
                                list.Add(point);
                            }
                            else
                            {
                                list.Add(pointF);
                            }
                            for (int k = 0; k < array.Length; k++)
                            {
                                string point2 = array[k];
                                list.Add(this.ParsePoint(point2));
                            }
                            if (polyBezierSegment.IsStroked)
                            {
                                graphicsPath.AddBeziers(list.ToArray());
                            }
                            point = list[list.Count - 1];
                            list.Clear();
                        }
                    }
                    if (pathFigure2.IsClosed)
                    {
                        graphicsPath.CloseFigure();
                    }
                    // StartFigure keeps the next figure from joining onto this one. The current
                    // point is reset, and the next figure reassigns it from its own StartPoint.
                    graphicsPath.StartFigure();
                    point = PointF.Empty;
                }
                if (graphicsPath.PointCount > 0)
                {
                    result = new PdfPath(graphicsPath.PathPoints, graphicsPath.PathTypes);
                    // The GraphicsPath here keeps its default Alternate fill mode, so the PdfPath
                    // gets Alternate.
                    result.FillMode = graphicsPath.FillMode == FillMode.Alternate ? PdfFillMode.Alternate : PdfFillMode.Winding;
                }
                else
                {
                    // A geometry whose figures produced no points yields an empty PdfPath rather
                    // than null.
                    result = new PdfPath();
                }
                graphicsPath.Dispose();
            }
        }
        return result;
    }

    /// <summary>
    /// Expects at least "x,y"; fewer than two comma-separated parts throws. The parsed point is
    /// converted through ToPoints.
    /// </summary>
    private PointF ParsePoint(string A_0)
    {
        string[] array = A_0.Split(new char[]
        {
            ','
        });
        PointF pointF = new PointF(this.ParseFloat(array[0]), this.ParseFloat(array[1]));
        return this.ToPoints(pointF);
    }

    /// <summary>
    /// Expects "x,y,w,h". Width and height are converted through ToPoints as if they were a point
    /// and then used as the size.
    /// </summary>
    private RectangleF ParseRect(string A_0)
    {
        string[] array = A_0.Split(new char[]
        {
            ','
        });
        PointF pointF = new PointF(this.ParseFloat(array[0]), this.ParseFloat(array[1]));
        PointF pointF2 = new PointF(this.ParseFloat(array[2]), this.ParseFloat(array[3]));
        pointF = this.ToPoints(pointF);
        pointF2 = this.ToPoints(pointF2);
        SizeF size = new SizeF(pointF2.X, pointF2.Y);
        return new RectangleF(pointF, size);
    }

    /// <summary>
    /// A_1 receives boxed float offsets in sorted order and A_2 the color at the same index. At
    /// least one stop is required, because A_1[0] is read directly below.
    /// </summary>
    private void BuildGradientStops(GradientStop[] A_0, out List<object> A_1, out List<PdfRGBColor> A_2)
    {
        A_1 = new List<object>();
        A_2 = new List<PdfRGBColor>();
        float num = -1f;
        PdfRGBColor empty = PdfRGBColor.Empty;
        foreach (GradientStop gradientStop in A_0)
        {
            num = (float)gradientStop.Offset;
            empty = new PdfRGBColor(this.ParseColor(gradientStop.Color));
            // A new offset is sorted in and its color goes at its index. A second stop at the same
            // offset goes after the first, and any further stop replaces the second. For example,
            // stops A, B, C all at 0.5 leave offsets [0.5, 0.5] with colors [A, C].
            int num2 = A_1.IndexOf(num);
            int num3 = A_1.LastIndexOf(num);
            if (num2 == -1)
            {
                A_1.Add(num);
                A_1.Sort();
                num2 = A_1.IndexOf(num);
                A_2.Insert(num2, empty);
            }
            else if (num2 == num3)
            {
                A_1.Add(num);
                A_1.Sort();
                num3 = A_1.LastIndexOf(num);
                A_2.Insert(num3, empty);
            }
            else
            {
                num3 = A_1.LastIndexOf(num);
                A_1.RemoveAt(num3);
                A_2.RemoveAt(num3);
                A_1.Insert(num3, num);
                A_2.Insert(num3, empty);
            }
        }
        // When no stop sits exactly at 0, the first offset above 0 has its color extended back to
        // 0.
        if (!A_1.Contains(0f))
        {
            if ((float)A_1[0] > 0f)
            {
                A_1.Insert(0, 0f);
                empty = A_2[0];
                A_2.Insert(0, empty);
            }
            // The sort puts FindLast on the negative offset nearest 0 and Find on the first
            // positive offset. When both exist, every negative stop is removed, and a stop at 0
            // gets the color PdfBlendBase.bzz returns for 0.5 and those two neighbours.
            object gradientOriginOne = A_1.FindLast(new Predicate<object>(GlyphsRenderer.IsBelowZero));
            object obj = A_1.Find(new Predicate<object>(GlyphsRenderer.IsAboveZero));
            if (gradientOriginOne != null && obj != null)
            {
                PdfRGBColor gradientOriginOne2 = A_2[A_1.IndexOf(gradientOriginOne)];
                PdfRGBColor gradientOriginTwo = A_2[A_1.IndexOf(obj)];
                PdfRGBColor left = PdfBlendBase.bzz(0.5, gradientOriginOne2, gradientOriginTwo, PdfColorSpace.RGB);
                while (gradientOriginOne != null)
                {
                    int index = A_1.IndexOf(gradientOriginOne);
                    A_1.RemoveAt(index);
                    A_2.RemoveAt(index);
                    gradientOriginOne = A_1.Find(new Predicate<object>(GlyphsRenderer.IsBelowZero));
                }
                A_1.Insert(0, 0f);
                A_2.Insert(0, left);
            }
            gradientOriginOne = A_1.FindLast(new Predicate<object>(GlyphsRenderer.IsBelowZero));
            obj = A_1.Find(new Predicate<object>(GlyphsRenderer.IsAboveZero));
            // When all offsets are negative, they are all removed and one stop at 0 keeps the
            // color that was last in A_2. For example, (−0.5, A) and (−0.2, B) become a single
            // stop (0, B).
            if (gradientOriginOne != null && obj == null)
            {
                PdfRGBColor lastColor = A_2[A_2.Count - 1];
                while (gradientOriginOne != null)
                {
                    int index2 = A_1.IndexOf(gradientOriginOne);
                    A_1.RemoveAt(index2);
                    A_2.RemoveAt(index2);
                    gradientOriginOne = A_1.Find(new Predicate<object>(GlyphsRenderer.IsBelowZero));
                }
                A_1.Insert(0, 0f);
                A_2.Insert(0, lastColor);
            }
        }
        // Mirrors the 0 handling at 1. A last offset below 1 is extended to 1 with its color, and
        // stops beyond 1 are removed. For example, after the 0 step, [0 X, 0.5 blue, 1.5 green]
        // becomes [0 X, 0.5 blue, 1 Y], where Y is bzz of blue and green at 0.5.
        if (!A_1.Contains(1f))
        {
            if ((float)A_1[A_1.Count - 1] < 1f)
            {
                int count = A_1.Count;
                A_1.Add(1f);
                PdfRGBColor item = A_2[count - 1];
                A_2.Add(item);
            }
            object o = A_1.FindLast(new Predicate<object>(GlyphsRenderer.IsBelowOne));
            object o2 = A_1.Find(new Predicate<object>(GlyphsRenderer.IsAboveOne));
            if (o2 != null && o != null)
            {
                PdfRGBColor gradientOriginTwo2 = A_2[A_1.IndexOf(o)];
                PdfRGBColor gradientOriginOne3 = A_2[A_1.IndexOf(o2)];
                PdfRGBColor right = PdfBlendBase.bzz(0.5, gradientOriginTwo2, gradientOriginOne3, PdfColorSpace.RGB);
                while (o2 != null)
                {
                    int index3 = A_1.IndexOf(o2);
                    A_1.RemoveAt(index3);
                    A_2.RemoveAt(index3);
                    o2 = A_1.Find(new Predicate<object>(GlyphsRenderer.IsAboveOne));
                }
                A_1.Add(1f);
                A_2.Add(right);
            }
            o = A_1.FindLast(new Predicate<object>(GlyphsRenderer.IsBelowOne));
            o2 = A_1.Find(new Predicate<object>(GlyphsRenderer.IsAboveOne));
            if (o2 != null && o == null)
            {
                PdfRGBColor firstColor = A_2[0];
                while (o2 != null)
                {
                    int index4 = A_1.IndexOf(o2);
                    A_1.RemoveAt(index4);
                    A_2.RemoveAt(index4);
                    o2 = A_1.Find(new Predicate<object>(GlyphsRenderer.IsAboveOne));
                }
                A_1.Add(1f);
                A_2.Add(firstColor);
            }
        }
    }

    /// <summary>
    /// These predicates unbox their argument as float, so they only work on the float offsets
    /// stored in A_1.
    /// </summary>
    private static bool IsBelowZero(object A_0)
    {
        float num = (float)A_0;
        return num < 0f;
    }

    private static bool IsAboveZero(object A_0)
    {
        float num = (float)A_0;
        return num > 0f;
    }

    private static bool IsBelowOne(object A_0)
    {
        float num = (float)A_0;
        return num < 1f;
    }

    private static bool IsAboveOne(object A_0)
    {
        float num = (float)A_0;
        return num > 1f;
    }

    /// <summary>
    /// Returns null when the key is found nowhere.
    /// </summary>
    private object ResolveResource(string A_0)
    {
        // Strips braces and the "StaticResource " prefix, so "{StaticResource Brush1}" becomes
        // "Brush1".
        A_0 = A_0.Trim(new char[]
        {
            '{',
            '}'
        }).Replace("StaticResource ", string.Empty);
        object result = null;
        page.Section.Parent.IndexOf(page.Section);
        object[] item = null;
        // The current canvas's resources are searched first, with result coming from wna called
        // with the resource array and the key.
        if (this.CurrentCanvas != null)
        {
            item = this.wna(this.CurrentCanvas.CanvasResources);
            result = this.wna(item, A_0);
        }
        if (this.CurrentCanvas != null && result == null)
        {
            LanvoDex.Exporting.XPS.Schema.Canvas canvas = this.CurrentCanvas;
            // Walks up through arlc, casting each parent to Canvas, until the key is found or
            // there is no parent.
            while (result == null && canvas.arlc != null)
            {
                canvas = canvas.arlc as LanvoDex.Exporting.XPS.Schema.Canvas;
                item = this.wna(canvas.CanvasResources);
                result = this.wna(item, A_0);
            }
        }
        // Page-level resources are searched only while item is null, which holds when there is no
        // current canvas or when wna returned null for the last canvas searched.
        if (item == null && this.fixedPage.FixedPageResources != null)
        {
            item = this.wna(this.fixedPage.FixedPageResources);
            result = this.wna(item, A_0);
        }
        return result;
    }
}
