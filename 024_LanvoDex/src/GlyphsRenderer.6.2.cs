/*
 * Converts XPS drawing markup into the PDF drawing objects used by the renderer. Figure-based path
 * geometry is rebuilt point by point in a GDI+ GraphicsPath, which is then copied into a PdfPath.
 * Text coordinates are read by ParsePoint and ParseRectangle and pass through ConvertPoint.
 * Gradient stops become parallel offset and color lists that are sorted and clamped to the 0 to 1
 * range. Resource keys are looked up from the current canvas through its ancestors and then in the
 * fixed page resources.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;

internal partial class GlyphsRenderer : IDisposable
{
    /// <summary>
    /// Gets whether every figure of the path geometry is filled.
    /// </summary>
    /// <param name="geometry">The path geometry to test.</param>
    /// <returns>False if any figure is not filled; otherwise true.</returns>
    private bool HasFilledFigures(PathGeometry geometry)
    {
        // A missing geometry or figure list counts as filled, so callers fill by default when
        // nothing says otherwise.
        if (geometry == null || geometry.PathFigure == null)
        {
            return true;
        }
        foreach (PathFigure pathFigure in geometry.PathFigure)
        {
            if (!pathFigure.IsFilled)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Converts path geometry to a PDF path.
    /// </summary>
    /// <param name="geometry">The path geometry to convert.</param>
    /// <returns>The converted PDF path, or null if there is no geometry.</returns>
    private PdfPath ConvertPathGeometry(PathGeometry geometry)
    {
        PdfPath result = null;
        if (geometry == null)
        {
            return result;
        }
        // The Figures text form wins over the PathFigure elements; when both are present, the
        // elements are never read.
        if (geometry.Figures != null)
        {
            result = this.ParsePath(geometry.Figures);
            return result;
        }
        if (geometry.PathFigure == null)
        {
            return result;
        }
        // The path is disposed at the end, after its points and types have been copied into the
        // result.
        GraphicsPath path = new GraphicsPath();
        foreach (PathFigure pathFigure in geometry.PathFigure)
        {
            PointF startPoint = this.ParsePoint(pathFigure.StartPoint);
            // pointF is the current point; each segment starts from it and leaves it at its own
            // end point.
            PointF pointF = startPoint;
            object[] items = pathFigure.Items;
            for (int j = 0; j < items.Length; j++)
            {
                object obj = items[j];
                if (obj is PolyLineSegment)
                {
                    PolyLineSegment polyLineSegment = obj as PolyLineSegment;
                    // Each space-separated token must be an "x,y" pair that ParsePoint can read;
                    // lines are added whether or not the segment is stroked.
                    string[] array3 = polyLineSegment.Points.Split(new char[]
                    {
                        ' '
                    });
                    string[] array4 = array3;
                    for (int l = 0; l < array4.Length; l++)
                    {
                        string text2 = array4[l];
                        PointF pointF3 = this.ParsePoint(text2);
                        path.AddLine(pointF, pointF3);
                        pointF = pointF3;
                    }
                }
                else if (obj is ArcSegment)
                {
                    ArcSegment arcSegment = obj as ArcSegment;
                    PointF pointF2 = this.ParsePoint(arcSegment.Point);
                    PointF size = this.ParsePoint(arcSegment.Size);
                    bool isCounterClockwise = arcSegment.SweepDirection == SweepDirection.Counterclockwise;
                    List<PointF> list = this.ArcToBeziers(pointF, pointF2, size.X, size.Y, (float)arcSegment.RotationAngle, arcSegment.IsLargeArc, isCounterClockwise);
                    // The segment's outcome depends on how many points ArcToBeziers returns. With
                    // none, the arc becomes a straight line to the end point. With more than two,
                    // they form Bezier curves and the last one becomes the current point. With
                    // exactly two, a straight line is drawn.
                    if (list.Count == 0)
                    {
                        if (arcSegment.IsStroked)
                        {
                            path.AddLine(pointF, pointF2);
                        }
                        pointF = pointF2;
                    }
                    else if (list.Count > 2)
                    {
                        if (arcSegment.IsStroked)
                        {
                            path.AddBeziers(list.ToArray());
                        }
                        pointF = list[list.Count - 1];
                        list.Clear();
                    }
                    else if (list.Count == 2)
                    {
                        if (arcSegment.IsStroked)
                        {
                            path.AddLine(pointF, pointF2);
                        }
                        pointF = pointF2;
                        list.Clear();
                    }
                }
                else if (obj is PolyQuadraticBezierSegment)
                {
                    PolyQuadraticBezierSegment polyQuadraticBezierSegment = obj as PolyQuadraticBezierSegment;
                    List<PointF> list3 = new List<PointF>();
                    // The current point is used when it is not PointF.Empty (0,0); otherwise the
                    // figure start is used, and the two are equal for the first segment.
                    if (pointF != PointF.Empty)
                    {
                        list3.Add(pointF);
                    }
                    else
                    {
                        list3.Add(startPoint);
                    }
                    string[] array5 = polyQuadraticBezierSegment.Points.Split(new char[]
                    {
                        ' '
                    });
                    string[] array6 = array5;
                    for (int m = 0; m < array6.Length; m++)
                    {
                        string pointText = array6[m];
                        list3.Add(this.ParsePoint(pointText));
                    }
                    // Each quadratic takes a control point and an end point and is raised to a
                    // cubic with control points two thirds of the way toward the quadratic
                    // control. For example, start (0,0), control (3,3) and end (6,0) give cubic
                    // controls (2,2) and (4,2).
                    while (list3.Count > 2)
                    {
                        path.AddBezier(list3[0],
                            new PointF(list3[0].X + (2f / 3f) * (list3[1].X - list3[0].X), list3[0].Y + (2f / 3f) * (list3[1].Y - list3[0].Y)),
                            new PointF(list3[2].X + (2f / 3f) * (list3[1].X - list3[2].X), list3[2].Y + (2f / 3f) * (list3[1].Y - list3[2].Y)),
                            list3[2]);
                        // Removing only two points keeps the end point at index 0, so it becomes
                        // the start of the next quadratic; curves are added whether or not the
                        // segment is stroked.
                        list3.RemoveRange(0, 2);
                    }
                    pointF = list3[0];
                    list3.Clear();
                }
                else if (obj is PolyBezierSegment)
                {
                    PolyBezierSegment polyBezierSegment = obj as PolyBezierSegment;
                    List<PointF> list2 = new List<PointF>();
                    string[] array = polyBezierSegment.Points.Split(new char[]
                    {
                        ' '
                    });
                    // The start point goes first, so the list holds it plus three points per
                    // cubic, as AddBeziers expects.
                    if (pointF != PointF.Empty)
                    {
                        list2.Add(pointF);
                    }
                    else
                    {
                        list2.Add(startPoint);
                    }
                    string[] array2 = array;
                    for (int k = 0; k < array2.Length; k++)
                    {
                        string text = array2[k];
                        list2.Add(this.ParsePoint(text));
                    }
                    // An unstroked segment still moves the current point to its last point.
                    if (polyBezierSegment.IsStroked)
                    {
                        path.AddBeziers(list2.ToArray());
                    }
                    pointF = list2[list2.Count - 1];
                    list2.Clear();
                }
            }

            // StartFigure runs in both branches so that the next XPS figure begins a new subpath
            // instead of joining this one.
            if (pathFigure.IsClosed)
            {
                path.CloseFigure();
                path.StartFigure();
            }
            else
            {
                path.StartFigure();
            }
        }
        if (path.PointCount > 0)
        {
            // Only the two GraphicsPath fill modes are mapped; a path built here keeps the
            // GraphicsPath default of Alternate unless it is changed.
            result = new PdfPath(path.PathPoints, path.PathTypes)
            {
                FillMode = ((path.FillMode == System.Drawing.Drawing2D.FillMode.Alternate) ? PdfFillMode.Alternate : PdfFillMode.Winding)
            };
        }
        else
        {
            // A geometry with figures but no points yields an empty PdfPath rather than null, so
            // callers can tell it apart from a missing geometry.
            result = new PdfPath();
        }
        path.Dispose();
        return result;
    }

    /// <summary>
    /// Parses an "x,y" string into a converted point.
    /// </summary>
    /// <param name="text">The point text.</param>
    /// <returns>The converted point.</returns>
    private PointF ParsePoint(string text)
    {
        // Text with fewer than two comma parts makes the index of the second part fail, and any
        // extra parts are ignored.
        string[] array = text.Split(new char[]
        {
            ','
        });
        return this.ConvertPoint(new PointF(this.ParseFloat(array[0]), this.ParseFloat(array[1])));
    }

    /// <summary>
    /// Parses an "x,y,width,height" string into a converted rectangle.
    /// </summary>
    /// <param name="text">The rectangle text.</param>
    /// <returns>The converted rectangle.</returns>
    private RectangleF ParseRectangle(string text)
    {
        string[] array = text.Split(new char[]
        {
            ','
        });
        PointF a = new PointF(this.ParseFloat(array[0]), this.ParseFloat(array[1]));
        PointF pointF = new PointF(this.ParseFloat(array[2]), this.ParseFloat(array[3]));
        // Width and height go through the same ConvertPoint as the corner, so whatever mapping it
        // applies also acts on the size.
        a = this.ConvertPoint(a);
        pointF = this.ConvertPoint(pointF);
        return new RectangleF(a, new SizeF(pointF.X, pointF.Y));
    }

    /// <summary>
    /// Converts XPS gradient stops to sorted positions and colors in the range from 0 to 1.
    /// </summary>
    /// <param name="gradientStops">The XPS gradient stops.</param>
    /// <param name="offsets">The converted gradient stops positions.</param>
    /// <param name="colors">The converted gradient stops colors.</param>
    private void ConvertGradientStops(GradientStop[] gradientStops, out List<object> offsets, out List<PdfRGBColor> colors)
    {
        // Offsets are stored as boxed floats, so Sort, IndexOf and Contains compare them through
        // float equality and ordering.
        offsets = new List<object>();
        colors = new List<PdfRGBColor>();
        float num = -1f;
        PdfRGBColor pdfRGBColor = PdfRGBColor.Empty;
        GradientStop[] array = gradientStops;
        for (int i = 0; i < array.Length; i++)
        {
            GradientStop gradientStop = array[i];
            num = (float)gradientStop.Offset;
            pdfRGBColor = new PdfRGBColor(this.ParseColor(gradientStop.Color));
            // Comparing the first and last index tells whether the offset is new, present once or
            // already present twice.
            int num2 = offsets.IndexOf(num);
            int num3 = offsets.LastIndexOf(num);
            if (num2 == -1)
            {
                // For a new offset, the color is inserted at the offset's sorted index so that
                // both lists stay aligned.
                offsets.Add(num);
                offsets.Sort();
                num2 = offsets.IndexOf(num);
                colors.Insert(num2, pdfRGBColor);
            }
            else if (num2 == num3)
            {
                // A second stop at the same offset is kept after the first, which allows a hard
                // color step.
                offsets.Add(num);
                offsets.Sort();
                num3 = offsets.LastIndexOf(num);
                colors.Insert(num3, pdfRGBColor);
            }
            else
            {
                // A third or later stop at an offset replaces the color of the last copy, so at
                // most two stops share an offset. For example, 0.5 red, 0.5 green and 0.5 blue
                // leave offsets [0.5, 0.5] with colors [red, blue].
                num3 = offsets.LastIndexOf(num);
                offsets.RemoveAt(num3);
                colors.RemoveAt(num3);
                offsets.Insert(num3, num);
                colors.Insert(num3, pdfRGBColor);
            }
        }
        if (!offsets.Contains(0f))
        {
            // An empty stop array makes this index fail. When every offset is positive, the first
            // color is repeated at 0.
            if ((float)offsets[0] > 0f)
            {
                offsets.Insert(0, 0f);
                pdfRGBColor = colors[0];
                colors.Insert(0, pdfRGBColor);
            }
            object obj = offsets.FindLast(IsNegativeOffset);
            object obj2 = offsets.Find(IsPositiveOffset);
            // When stops lie on both sides of 0, the stops below 0 are replaced by a single stop
            // at 0. Its color is PdfBlendBase.bzn at weight 0.5 of the last negative color and the
            // first positive color, whatever their distances from 0. For example, -0.5 red and 0.5
            // blue give 0 with the blended color, then 0.5 blue.
            if (obj != null && obj2 != null)
            {
                PdfRGBColor color = colors[offsets.IndexOf(obj)];
                PdfRGBColor color2 = colors[offsets.IndexOf(obj2)];
                PdfRGBColor pdfRGBColor2 = PdfBlendBase.bzn(0.5, color, color2, PdfColorSpace.RGB);
                while (obj != null)
                {
                    int num4 = offsets.IndexOf(obj);
                    offsets.RemoveAt(num4);
                    colors.RemoveAt(num4);
                    obj = offsets.Find(IsNegativeOffset);
                }
                offsets.Insert(0, 0f);
                colors.Insert(0, pdfRGBColor2);
            }
            obj = offsets.FindLast(IsNegativeOffset);
            obj2 = offsets.Find(IsPositiveOffset);
            // When every offset is negative, the color of the last stop, which is the one nearest
            // 0, is kept at 0 and the negatives are dropped.
            if (obj != null && obj2 == null)
            {
                PdfRGBColor color5 = colors[colors.Count - 1];
                while (obj != null)
                {
                    int num5 = offsets.IndexOf(obj);
                    offsets.RemoveAt(num5);
                    colors.RemoveAt(num5);
                    obj = offsets.Find(IsNegativeOffset);
                }
                offsets.Insert(0, 0f);
                colors.Insert(0, color5);
            }
        }
        if (!offsets.Contains(1f))
        {
            // Mirrors the handling at 0. When all offsets are below 1, the last color is repeated
            // at 1.
            if ((float)offsets[offsets.Count - 1] < 1f)
            {
                int count = offsets.Count;
                offsets.Add(1f);
                pdfRGBColor = colors[count - 1];
                colors.Add(pdfRGBColor);
            }
            object obj3 = offsets.FindLast(IsOffsetBelowOne);
            object obj4 = offsets.Find(IsOffsetAboveOne);
            // Offsets above 1 that follow some offset below 1 are replaced by a single stop at 1,
            // whose color is the 0.5 blend of the last color below 1 and the first color above 1.
            if (obj4 != null && obj3 != null)
            {
                PdfRGBColor color3 = colors[offsets.IndexOf(obj3)];
                PdfRGBColor color4 = colors[offsets.IndexOf(obj4)];
                PdfRGBColor pdfRGBColor3 = PdfBlendBase.bzn(0.5, color3, color4, PdfColorSpace.RGB);
                while (obj4 != null)
                {
                    int num6 = offsets.IndexOf(obj4);
                    offsets.RemoveAt(num6);
                    colors.RemoveAt(num6);
                    obj4 = offsets.Find(IsOffsetAboveOne);
                }
                offsets.Add(1f);
                colors.Add(pdfRGBColor3);
            }
            obj3 = offsets.FindLast(IsOffsetBelowOne);
            obj4 = offsets.Find(IsOffsetAboveOne);
            // This case is reached only when no offset lies below 1, meaning the earlier steps
            // left offsets only above 1. The first color, which belongs to the stop nearest 1, is
            // kept at 1.
            if (obj4 != null && obj3 == null)
            {
                PdfRGBColor color6 = colors[0];
                while (obj4 != null)
                {
                    int num7 = offsets.IndexOf(obj4);
                    offsets.RemoveAt(num7);
                    colors.RemoveAt(num7);
                    obj4 = offsets.Find(IsOffsetAboveOne);
                }
                offsets.Add(1f);
                colors.Add(color6);
            }
        }
    }

    /// <summary>
    /// Gets whether the value is negative.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns>Whether the value is negative.</returns>
    private static bool IsNegativeOffset(object value)
    {
        // The value must be a boxed float; a boxed double or any other type makes the unboxing
        // cast throw.
        return (float)value < 0f;
    }

    /// <summary>
    /// Gets whether the value is positive.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns>Whether the value is positive.</returns>
    private static bool IsPositiveOffset(object value)
    {
        return (float)value > 0f;
    }

    /// <summary>
    /// Gets whether the value is less than one.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns>Whether the value is less than one.</returns>
    private static bool IsOffsetBelowOne(object value)
    {
        return (float)value < 1f;
    }

    /// <summary>
    /// Gets whether the value is greater than one.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns>Whether the value is greater than one.</returns>
    private static bool IsOffsetAboveOne(object value)
    {
        return (float)value > 1f;
    }

    /// <summary>
    /// Finds the resource with the given key in the current canvas, its parent canvases or the page.
    /// </summary>
    /// <param name="key">The resource key.</param>
    /// <returns>The resource with the given key, or null.</returns>
    private object LoadResource(string key)
    {
        // Curly braces are trimmed from both ends of the key and every occurrence of SR.eh is
        // removed before searching.
        key = key.Trim(new char[]
        {
            '{',
            '}'
        }).Replace(SR.eh, string.Empty);
        object result = null;
        this.page.Section.Parent.IndexOf(this.page.Section);
        object[] anies = null;
        if (this.currentCanvas != null)
        {
            anies = this.GetResourceItems(this.currentCanvas.CanvasResources);
            result = this.FindResourceByKey(anies, key);
        }
        // Ancestors are searched nearest first through arph, and the first match wins. Each step
        // casts arph to Canvas, so the walk assumes every ancestor in the chain is a Canvas.
        if (this.currentCanvas != null && result == null)
        {
            Canvas canvas = this.currentCanvas;
            while (canvas.arph != null)
            {
                canvas = (canvas.arph as Canvas);
                anies = this.GetResourceItems(canvas.CanvasResources);
                result = this.FindResourceByKey(anies, key);
                if (result != null)
                {
                    break;
                }
            }
        }
        // The page resources are searched only while anies is still null. Whether that happens
        // depends on the last GetResourceItems result, not on whether a resource was found.
        if (anies == null && this.fixedPage.FixedPageResources != null)
        {
            anies = this.GetResourceItems(this.fixedPage.FixedPageResources);
            result = this.FindResourceByKey(anies, key);
        }
        return result;
    }
}
