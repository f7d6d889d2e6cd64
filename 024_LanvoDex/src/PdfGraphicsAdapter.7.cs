/*
 * Converts GDI+ drawing values (colors, font styles, string formats, pens, brushes, line caps,
 * joins, dash styles and matrices) into their Pdf counterparts, and draws line-end caps and small
 * pattern tiles on a PdfCanvas. ToPdfPen and ToPdfBrush call ConvertPen or ConvertBrush and then
 * push transparency to the canvas returned by GetCanvas(). When HasStoredTransparency reports
 * true, the stored pen alpha, brush alpha and blend mode are used instead of the converted alpha.
 * DrawLineEnd saves the canvas state, moves and rotates the origin to one end of a line, strokes
 * the scaled cap path through DrawPath2 and then restores the state. The static Draw*Marker
 * helpers each stroke one tile of a given size with a PdfPen.
 */
#region 命名空间

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;

#endregion

internal partial class PdfGraphicsAdapter : IDisposable
{
    #region 转换方法

    /// <summary>
    /// Copies the array element by element into a new array of the same length, so an empty input
    /// gives an empty result.
    /// </summary>
    internal static PdfRGBColor[] ToPdfRgbColors(Color[] colors)
    {
        int num = colors.Length;
        PdfRGBColor[] result = new PdfRGBColor[num];

        for (int i = 0; i < num; ++i)
        {
            // Relies on an implicit conversion from System.Drawing.Color to PdfRGBColor.
            result[i] = colors[i];
        }

        return result;
    }

    /// <summary>
    /// Gets the style suffix for a GDI+ FontStyle.
    /// </summary>
    /// <param name="style"></param>
    /// <returns></returns>
    internal string GetFontStyleAction(FontStyle style)
    {
        // Underline is masked out first, so Bold|Underline still matches the Bold case; Strikeout
        // is not masked, so Bold|Strikeout falls to the default case and returns an empty suffix,
        // as Regular does.
        style = style & ~(FontStyle.Underline);
        FontStyle flag = style;
        switch (flag)
        {
            case FontStyle.Bold:
                {
                    return "," + value_778;
                }

            case FontStyle.Italic:
                {
                    return "," + value_777;
                }

            case FontStyle.Bold | FontStyle.Italic:
                {
                    return "," + value_779;
                }

            default:
                {
                    break;
                }
        }

        return String.Empty;
    }

    /// <summary>
    /// Gets the brush of a PdfPen.
    /// </summary>
    /// <param name="pen"></param>
    /// <returns></returns>
    private PdfBrush GetBrushFromPen(PdfPen pen)
    {
        // When the pen has no brush, each call creates a new solid brush in the pen's color.
        return (pen.Brush != null)
            ? pen.Brush
            : new PdfSolidBrush(pen.Color);
    }

    /// <summary>
    /// Creates a PdfPen from a PdfBrush and a width.
    /// </summary>
    /// <param name="brush"></param>
    /// <param name="width"></param>
    /// <returns></returns>
    private PdfPen CreatePen(PdfBrush brush, float width)
    {
        // The width is divided by 60, so a width of 120 gives a PdfPen of width 2.
        return new PdfPen(brush, width / 60f);
    }

    /// <summary>
    /// Convert from GDI+ StringFormat to PdfStringFormat.
    /// </summary>
    /// <param name="format"></param>
    /// <returns></returns>
    private PdfStringFormat ToPdfStringFormat(StringFormat format)
    {
        // A null format returns null, so callers get no PdfStringFormat in that case.
        PdfStringFormat result = null;

        if (format != null)
        {
            // Writes the flags (both as a name and as an int), the alignment and the line
            // alignment into the canvas output as comments before converting them.
            GetCanvas().WriteComment(string.Concat(value_780, format.FormatFlags, value_780, (int)format.FormatFlags, value_780));
            GetCanvas().WriteComment(value_780 + format.Alignment);
            GetCanvas().WriteComment(value_780 + format.LineAlignment);
            result = new PdfStringFormat();
            result.LineLimit = false;
            result.Alignment = ToPdfTextAlignment(format.Alignment);
            result.LineAlignment = ToPdfVerticalAlignment(format.LineAlignment);
            float first;
            format.GetTabStops(out first);
            // NoClip is set just before the check below, so that branch runs and LineLimit stays
            // false.
            result.NoClip = true;
            // Right-to-left only when the DirectionRightToLeft bit is present in the flags.
            result.RightToLeft = (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;
            if (result.NoClip)
            {
                result.LineLimit = false;
            }
            result.WordWrap = this.ToPdfWordWrapType(format.FormatFlags);
        }

        return result;
    }

    /// <summary>
    /// Convert from GDI+ StringFormatFlags to PdfWordWrapType
    /// </summary>
    /// <param name="flags"></param>
    /// <returns></returns>
    private PdfWordWrapType ToPdfWordWrapType(StringFormatFlags flags)
    {
        // A bitwise test, so any flag set that contains NoWrap, such as NoWrap|LineLimit, gives
        // None; every other combination gives word wrapping.
        if ((flags & StringFormatFlags.NoWrap) > 0)
        {
            return PdfWordWrapType.None;
        }

        return PdfWordWrapType.Word;
    }

    /// <summary>
    /// Convert from GDI+ StringAlignment to PdfVerticalAlignment.
    /// </summary>
    /// <param name="alignment"></param>
    /// <returns></returns>
    internal static PdfVerticalAlignment ToPdfVerticalAlignment(StringAlignment alignment)
    {
        // Near maps to Top, Center to Middle and Far to Bottom; a value outside these keeps the
        // Middle default.
        PdfVerticalAlignment result = PdfVerticalAlignment.Middle;

        switch (alignment)
        {
            case StringAlignment.Near:
                {
                    result = PdfVerticalAlignment.Top;
                    break;
                }

            case StringAlignment.Center:
                {
                    result = PdfVerticalAlignment.Middle;
                    break;
                }

            case StringAlignment.Far:
                {
                    result = PdfVerticalAlignment.Bottom;
                    break;
                }
        }

        return result;
    }

    /// <summary>
    /// Convert from GDI+ StringAlignment to PdfTextAlignment.
    /// </summary>
    /// <param name="alignment"></param>
    /// <returns></returns>
    internal static PdfTextAlignment ToPdfTextAlignment(StringAlignment alignment)
    {
        // Near maps to Left, Center to Center and Far to Right; any other value keeps Left.
        PdfTextAlignment result = PdfTextAlignment.Left;

        switch (alignment)
        {
            case StringAlignment.Near:
                {
                    result = PdfTextAlignment.Left;
                    break;
                }

            case StringAlignment.Center:
                {
                    result = PdfTextAlignment.Center;
                    break;
                }

            case StringAlignment.Far:
                {
                    result = PdfTextAlignment.Right;
                    break;
                }
        }

        return result;
    }

    /// <summary>
    /// Convert from GDI+ Pen to PDFPen.
    /// </summary>
    /// <param name="pen"></param>
    /// <returns></returns>
    private PdfPen ToPdfPen(Pen pen)
    {
        // Passes false as the flag, which goes on to ConvertPen.
        return ToPdfPen(pen, false);
    }

    private PdfPen ToPdfPen(Pen pen, bool flag)
    {
        float alpha;
        PdfPen result = ConvertPen(pen, out alpha, flag);
        // A nonzero alpha keeps the converted pen and sets canvas transparency, using the same
        // alpha for stroke and fill with Normal blending unless stored values exist.
        if (alpha != 0f)
        {
            if (HasStoredTransparency())
                GetCanvas().SetTransparency(GetStoredPenAlpha(), GetStoredBrushAlpha(), GetStoredBlendMode());
            else
                GetCanvas().SetTransparency(alpha, alpha, PdfBlendMode.Normal);
        }
        else
        {
            // A zero alpha sets no transparency and replaces the converted pen with one on a white
            // brush.
            result = new PdfPen(PdfBrushes.White);
        }
        return result;
    }

    /// <summary>
    /// Convert from GDI+ Brush to PdfBrush
    /// </summary>
    /// <param name="brush"></param>
    /// <returns></returns>
    private PdfBrush ToPdfBrush(Brush brush)
    {
        float alpha;
        PdfBlendMode blendMode = PdfBlendMode.Normal;
        PdfBrush result = ConvertBrush(brush, out alpha);
        // Unlike ToPdfPen, transparency is set here even when alpha is zero, and the converted
        // brush is always returned.
        if (HasStoredTransparency())
            GetCanvas().SetTransparency(GetStoredPenAlpha(), GetStoredBrushAlpha(), GetStoredBlendMode());
        else
            GetCanvas().SetTransparency(alpha, alpha, blendMode);
        return result;
    }

    #endregion

    #region 变形的那5个地方
    private void ResetState()
    {
    }

    private void MarkDisposed()
    {
        // Only sets the isDisposed2 flag; nothing is released here.
        isDisposed2 = true;
    }

    private void DrawLineEnd(Pen pen, PointF[] linePoints, PointF[] capPoints, bool atStart)
    {
        // A null cap draws nothing and returns before the canvas state is saved, so no Restore is
        // needed.
        if (capPoints == null)
            return;

        // Restore below undoes only canvas state such as the translation and rotation; the
        // pen.Width change made later stays on the passed Pen.
        PdfGraphicsState currState = GetCanvas().Save();
        PointF endPoint, startPoint;
        // At the start, the direction runs from the second point to the first; at the end, from
        // the next-to-last point to the last. Either way linePoints needs at least two points.
        if (atStart)
        {
            startPoint = linePoints[1];
            endPoint = linePoints[0];
        }
        else
        {
            startPoint = linePoints[linePoints.Length - 2];
            endPoint = linePoints[linePoints.Length - 1];
        }

        // Example: start (0,0), end (10,0) gives dx -10, dy 0 and distance 10; the slope is -0, so
        // Atan gives 0, then the cosine -1 adds π and the rotation below becomes 270 degrees.
        float dx = startPoint.X - endPoint.X;
        float dy = startPoint.Y - endPoint.Y;
        float distance = (float)Math.Sqrt((dx * dx) + (dy * dy));
        // When dx is 0 the slope is infinite and Atan returns ±π/2, so vertical segments still get
        // an angle; their cosine of 0 adds nothing.
        float slope = dy / dx;
        float angle = (float)Math.Atan(slope);
        float cosine = dx / distance;
        if (cosine < 0)
            angle += (float)Math.PI;

        GetCanvas().TranslateTransform(endPoint.X, endPoint.Y);
        // Converts radians to degrees and adds a quarter turn, so an angle of π becomes 270
        // degrees.
        GetCanvas().RotateTransform((float)(angle * 180 / Math.PI) + 90);
        PointF[] p = new PointF[capPoints.Length];

        GraphicsPath path = new GraphicsPath();
        // Cap X values are scaled by half the pen width and Y values by the full width: width 4
        // turns cap point (1,1) into (2,4).
        float halfWidth = pen.Width / 2f;
        p[0].X = (capPoints[0].X * (pen.Width - halfWidth));
        p[0].Y = (capPoints[0].Y * pen.Width);
        // Each step adds a segment from the previous scaled point to this one, so a cap with a
        // single point adds no lines.
        for (int i = 1; i < capPoints.Length; i++)
        {
            p[i].X = (capPoints[i].X * (pen.Width - halfWidth));
            p[i].Y = (capPoints[i].Y * pen.Width);
            path.AddLine(p[i - 1], p[i]);
        }
        // The path is stroked with half the original width.
        pen.Width = halfWidth;
        DrawPath2(pen, path);
        GetCanvas().Restore(currState);
    }

    /// <summary>
    /// Returns true when all points share one X, when all share one Y, or when every segment after
    /// the first has the first segment's slope. Example: (0,0),(1,2),(2,4) gives slopes 2 and 2, so
    /// true; two points differing in both X and Y give false, because the slope loop does not run.
    /// </summary>
    private bool IsPointInPolygon(PointF[] points)
    {
        int num = points.Length;
        float xa = points[0].X;
        bool result = false;

        for (int i = 1; i < num; ++i)
        {
            // Reset on each pass so that a break leaves false and only a full pass leaves true.
            result = false;
            if (xa != points[i].X)
            {
                break;
            }
            result = true;
        }

        if (!result)
        {
            float ya = points[0].Y;

            for (int k = 1; k < num; ++k)
            {
                result = false;
                if (ya != points[k].Y)
                {
                    break;
                }
                result = true;
            }
        }

        if (!result)
        {
            float deltaX = points[1].X - points[0].X;
            float deltaY = points[1].Y - points[0].Y;
            float firstSlope = deltaY / deltaX;

            for (int j = 2; j < num; ++j)
            {
                deltaX = points[j].X - points[j - 1].X;
                deltaY = points[j].Y - points[j - 1].Y;
                float slope = deltaY / deltaX;
                result = false;
                // float.Epsilon is the smallest positive float, so this comparison amounts to
                // exact equality of the slopes.
                if (Math.Abs(firstSlope - slope) > float.Epsilon)
                {
                    break;
                }
                result = true;
            }
        }

        return result;
    }
    #endregion

    #region 变形相关的
    internal static PdfLineCap ToPdfLineCap(LineCap cap)
    {
        // Round, Square and Flat map directly; every other LineCap value keeps Flat.
        PdfLineCap result = PdfLineCap.Flat;
        LineCap flag = cap;
        switch (flag)
        {
            case LineCap.Round:
                {
                    result = PdfLineCap.Round;
                    break;
                }

            case LineCap.Square:
                {
                    result = PdfLineCap.Square;
                    break;
                }

            case LineCap.Flat:
                {
                    result = PdfLineCap.Flat;
                    break;
                }
        }
        return result;
    }

    internal static PdfLineJoin ToPdfLineJoin(LineJoin join)
    {
        // Round and Bevel map directly; Miter and every other value, including MiterClipped, give
        // Miter.
        PdfLineJoin lineJoin = PdfLineJoin.Miter;
        LineJoin flag = join;

        switch (flag)
        {
            case LineJoin.Round:
                {
                    lineJoin = PdfLineJoin.Round;
                    break;
                }

            case LineJoin.Bevel:
                {
                    lineJoin = PdfLineJoin.Bevel;
                    break;
                }

            default:
                {
                    lineJoin = PdfLineJoin.Miter;
                    break;
                }
        }

        return lineJoin;
    }

    internal static PdfDashStyle ToPdfDashStyle(DashStyle style)
    {
        // Each listed DashStyle maps to the PdfDashStyle of the same name; any other value keeps
        // Solid.
        PdfDashStyle result = PdfDashStyle.Solid;
        DashStyle flag = style;
        switch (flag)
        {
            case DashStyle.Solid:
                {
                    result = PdfDashStyle.Solid;
                    break;
                }

            case DashStyle.Dash:
                {
                    result = PdfDashStyle.Dash;
                    break;
                }

            case DashStyle.Dot:
                {
                    result = PdfDashStyle.Dot;
                    break;
                }

            case DashStyle.DashDot:
                {
                    result = PdfDashStyle.DashDot;
                    break;
                }

            case DashStyle.DashDotDot:
                {
                    result = PdfDashStyle.DashDotDot;
                    break;
                }

            case DashStyle.Custom:
                {
                    result = PdfDashStyle.Custom;
                    break;
                }
        }

        return result;
    }

    /// <summary>
    /// Scales Y by -1, multiplies by a copy of the GDI+ matrix and scales Y by -1 again, in that
    /// call order, wrapping the matrix between two vertical flips.
    /// </summary>
    private static TransformMatrix CreateFlipMatrix(Matrix matrix)
    {
        TransformMatrix result = new TransformMatrix();
        TransformMatrix source = new TransformMatrix();
        source.Multiply(matrix);
        result.Scale(1f, -1f);
        result.Multiply(source);
        result.Scale(1f, -1f);
        return result;
    }

    /// <summary>
    /// Same as the overload above except that the first scale is (zoom, -zoom), so zoom 2 also
    /// doubles both axes.
    /// </summary>
    private static TransformMatrix CreateFlipMatrix(Matrix matrix, float zoom)
    {
        TransformMatrix result = new TransformMatrix();
        TransformMatrix source = new TransformMatrix();
        source.Multiply(matrix);
        result.Scale(zoom, -zoom);
        result.Multiply(source);
        result.Scale(1f, -1f);
        return result;
    }
    #endregion
    #region 绘制样式
    /// <summary>
    /// One vertical and one horizontal line through the tile's centre; an 8×8 tile gets lines at
    /// x=4 and y=4.
    /// </summary>
    private static void DrawPlusMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        float hh = size.Width / 2f;
        float vv = size.Height / 2f;
        // inner
        canvas.DrawLine(pen, hh, 0f, hh, size.Height);
        canvas.DrawLine(pen, 0f, vv, size.Width, vv);
    }

    /// <summary>
    /// An anti-diagonal from the top-right to the bottom-left, plus two 2-unit segments in the same
    /// direction crossing the top-left and bottom-right corners.
    /// </summary>
    private static void DrawCornerCross(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        // innner
        canvas.DrawLine(pen, size.Width, 0f, 0f, size.Height);
        canvas.DrawLine(pen, -1, 1, 1, -1);

        canvas.DrawLine(pen, size.Width - 1, size.Height + 1, size.Width + 1, size.Height - 1);
    }

    /// <summary>
    /// The main diagonal from (0,0) to (Width,Height), plus two short parallel segments that cross
    /// those two corners.
    /// </summary>
    private static void DrawDiagonalCross(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        // innner
        canvas.DrawLine(pen, 0f, 0f, size.Width, size.Height);
        canvas.DrawLine(pen, -1f, -1f, 1f, 1f);

        canvas.DrawLine(pen, size.Width - 1f, size.Height - 1f, size.Width + 1f, size.Height + 1f);
    }

    /// <summary>
    /// Three full-width lines at the top, middle and bottom; for a height of 8 they lie at y=0, 4
    /// and 8.
    /// </summary>
    private static void DrawHorizontalLines(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        float v1 = 0;
        float v2 = size.Height / 2f;
        float v3 = size.Height;
        // up
        canvas.DrawLine(pen, 0, v1, size.Width, v1);
        // innner
        canvas.DrawLine(pen, 0f, v2, size.Width, v2);
        // down
        canvas.DrawLine(pen, 0f, v3, size.Width , v3);
    }

    /// <summary>
    /// Three full-height lines whose X positions are taken from size.Height: 0, half the height and
    /// the height.
    /// </summary>
    private static void DrawVerticalLines(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        float h1 = 0f;
        float h2 = size.Height / 2f;
        float h3 = size.Height ;
        // left
        canvas.DrawLine(pen, h1, 0, h1, size.Height);
        // innner
        canvas.DrawLine(pen, h2, 0f, h2, size.Height);
        // right
        canvas.DrawLine(pen, h3, 0f, h3 , size.Height);
    }

    /// <summary>
    /// The main diagonal, two half-length parallels offset by half a tile, and two corner stubs; an
    /// 8×8 tile gets (0,4)-(4,8) and (4,0)-(8,4).
    /// </summary>
    private static void DrawDiagonalMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        float o1 = size.Height / 2f;
        float o2 = size.Width / 2f;
        // innner 1
        canvas.DrawLine(pen, 0f, 0f, size.Width, size.Height);
        // innner 2
        canvas.DrawLine(pen, 0f, o1, o2, size.Height);
        // innner 3
        canvas.DrawLine(pen, o2, 0, size.Width , o1);
        // innner 4
        canvas.DrawLine(pen, -1, -1, 1, 1);
        // innner 5
        canvas.DrawLine(pen, size.Width - 1, size.Height - 1, size.Width + 1, size.Height + 1);
    }

    /// <summary>
    /// Ignores size and draws at fixed coordinates between 0 and 9 after shifting the origin by
    /// (-0.5,-0.5); the shift is not undone here, so it stays on the canvas after return.
    /// </summary>
    private void DrawHatchMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        canvas.TranslateTransform(-0.5f, -0.5f);
        canvas.DrawLine(pen, new PointF(0f, 0f), new PointF(0.5f, 0.5f));
        canvas.DrawLine(pen, new PointF(0f, 1f), new PointF(1f, 0f));
        canvas.DrawLine(pen, new PointF(0f, 5f), new PointF(5f, 0f));
        canvas.DrawLine(pen, new PointF(0f, 4f), new PointF(5f, 9f));
        canvas.DrawLine(pen, new PointF(2.5f, 2.5f), new PointF(9f, 9f));
        canvas.DrawLine(pen, new PointF(4f, 0f), new PointF(6.5f, 2.5f));
        // The start point is offset from (6.5,2.5) by √0.125 ≈ 0.354 on each axis, which is 0.5
        // along the diagonal.
        canvas.DrawLine(pen, new PointF((float)(6.5 - Math.Sqrt(0.125)), (float)(2.5 + Math.Sqrt(0.125))), new PointF(9f, 0f));
        canvas.DrawLine(pen, new PointF(6.5f, 6.5f), new PointF(9f, 4f));
        canvas.DrawLine(pen, new PointF(2.5f, 6.5f), new PointF(0.5f, 8.5f));
    }

    /// <summary>
    /// The anti-diagonal, two half-length parallels and two corner stubs; an 8×8 tile gets
    /// (0,4)-(4,0) and (4,8)-(8,4).
    /// </summary>
    private static void DrawChevronMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        float num = size.Height / 2f;
        float num2 = size.Width / 2f;
        canvas.DrawLine(pen, size.Width, 0f, 0f, size.Height);
        canvas.DrawLine(pen, 0f, num, num2, 0f);
        canvas.DrawLine(pen, num2, size.Height, size.Width, num);
        canvas.DrawLine(pen, -1, 1, 1, -1);
        canvas.DrawLine(pen, size.Width - 1, size.Height + 1, size.Width + 1, size.Height - 1);
    }
    #endregion
}
