/*
 * Converts System.Drawing pens, brushes, string formats, colors, enum values and matrices into
 * their LanvoDex PDF counterparts, and draws line-end decorations and small hatch tiles onto a
 * PdfCanvas. Pen and brush conversion also sets the canvas transparency as a side effect, so it
 * must happen before the returned object is used for drawing. That transparency comes from the
 * stored stroke opacity, fill opacity and blend mode when OptimizeTransparency() is true, and
 * otherwise from the opacity reported for the converted pen or brush. The enum mappers fall back
 * to a fixed default for any value they do not list.
 */
#region Using directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;

#endregion

internal partial class BrushConverter : IDisposable
{
    /// <summary>
    /// Returns a new array of the same length. Each entry is filled through a conversion from Color
    /// to PdfRGBColor. An empty input gives an empty array, and a null input throws at
    /// Colors.Length.
    /// </summary>
    internal static PdfRGBColor[] ToPdfColors(Color[] Colors)
    {
        int length = Colors.Length;
        PdfRGBColor[] pdfColors = new PdfRGBColor[length];
        for (int i = 0; i < length; ++i)
        {
            Color color = Colors[i];
            pdfColors[i] = color;
        }
        return pdfColors;
    }

    /// <summary>
    /// Underline is cleared before the switch, so Bold|Underline still gives "/Bold". Strikeout is
    /// not cleared, so any style that includes it, and Regular, return an empty string.
    /// </summary>
    internal string GetFontStyleName(FontStyle fontstyle)
    {
        FontStyle flags = fontstyle;
        flags &= ~FontStyle.Underline;
        switch (flags)
        {
            case FontStyle.Italic:
                return "/Italic";
            case FontStyle.Bold:
                return "/Bold";
            case FontStyle.Bold | FontStyle.Italic:
                return "/Italic /Bold";
            default:
                return string.Empty;
        }
    }

    #region Private Routines
    /// <summary>
    /// Falls back to a new solid brush in the pen's color when the pen has no brush.
    /// </summary>
    private PdfBrush GetPenBrush(PdfPen pen)
    {
        PdfBrush brush = pen.Brush;
        if (brush == null)
        {
            brush = new PdfSolidBrush(pen.Color);
        }
        return brush;
    }

    private PdfPen CreatePdfPen(PdfBrush brush, float lineWidth)
    {
        // The width is divided by 60, so a lineWidth of 120 gives a pen width of 2.
        return new PdfPen(brush, lineWidth / 60f);
    }

    /// <summary>
    /// A null format returns null. Otherwise the flags and both alignments are traced to the
    /// canvas, and then a new PdfStringFormat is built from them.
    /// </summary>
    private PdfStringFormat ToPdfStringFormat(StringFormat format)
    {
        PdfStringFormat result = null;
        if (format != null)
        {
            float firstTabOffset;
            // FormatFlags is written twice, once as its enum name and once as its integer value.
            this.GetCanvas().WriteTrace(string.Concat(new object[] { "DirectionVertical,", format.FormatFlags, ",DirectionRightToLeft,", (int)format.FormatFlags, "" }));
            this.GetCanvas().WriteTrace(string.Concat((object)"Center,", (object)format.Alignment));
            this.GetCanvas().WriteTrace(string.Concat((object)"Center,", (object)format.LineAlignment));
            result = new PdfStringFormat();
            result.LineLimit = false;
            result.Alignment = ToTextAlignment(format.Alignment);
            result.LineAlignment = ToVerticalAlignment(format.LineAlignment);
            format.GetTabStops(out firstTabOffset);
            result.NoClip = true;
            // Only the DirectionRightToLeft flag is read for text direction.
            result.RightToLeft = ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0);
            // NoClip was set to true just above, so this branch always runs and LineLimit stays
            // false.
            if (result.NoClip)
            {
                result.LineLimit = false;
            }
            result.WordWrap = this.ToWordWrapType(format.FormatFlags);
        }
        return result;
    }
    /// <summary>
    /// Only NoWrap is checked: with it set the result is None, otherwise Word. All other flags are
    /// ignored.
    /// </summary>
    private PdfWordWrapType ToWordWrapType(StringFormatFlags flags)
    {
        PdfWordWrapType type = PdfWordWrapType.Word;
        if ((flags & StringFormatFlags.NoWrap) != 0)
        {
            type = PdfWordWrapType.None;
        }
        return type;
    }
    /// <summary>
    /// Near, Center and Far map to Top, Middle and Bottom. Any other value falls back to Middle.
    /// </summary>
    internal static PdfVerticalAlignment ToVerticalAlignment(StringAlignment align)
    {
        PdfVerticalAlignment middle = PdfVerticalAlignment.Middle;
        switch (align)
        {
            case StringAlignment.Near:
                return PdfVerticalAlignment.Top;
            case StringAlignment.Center:
                return PdfVerticalAlignment.Middle;
            case StringAlignment.Far:
                return PdfVerticalAlignment.Bottom;
        }
        return middle;
    }
    /// <summary>
    /// Near, Center and Far map to Left, Center and Right whatever the text direction. Any other
    /// value falls back to Left.
    /// </summary>
    internal static PdfTextAlignment ToTextAlignment(StringAlignment align)
    {
        PdfTextAlignment left = PdfTextAlignment.Left;
        switch (align)
        {
            case StringAlignment.Near:
                return PdfTextAlignment.Left;
            case StringAlignment.Center:
                return PdfTextAlignment.Center;
            case StringAlignment.Far:
                return PdfTextAlignment.Right;
        }
        return left;
    }
    private PdfPen ToPdfPen(Pen pen)
    {
        return this.ToPdfPenWithOpacity(pen, false);
    }
    /// <summary>
    /// ConvertPen reports the pen's transparency through the out parameter.
    /// </summary>
    private PdfPen ToPdfPenWithOpacity(Pen pen, bool isBrushOpacitySupplied)
    {
        float transparency;
        PdfPen result = this.ConvertPen(pen, out transparency, isBrushOpacitySupplied);
        // At exactly zero, the converted pen is dropped and a fresh white pen is returned without
        // touching the canvas transparency.
        if (transparency == 0f)
        {
            PdfPen result2 = new PdfPen(PdfBrushes.White);
            return result2;
        }
        // The optimized path uses the stored stroke and fill opacities and blend mode. The other
        // path applies the pen's own transparency to both stroke and fill with Normal blending.
        if (this.OptimizeTransparency())
        {
            this.GetCanvas().SetTransparency(this.GetStrokeOpacity(), this.GetFillOpacity(), this.GetBlendMode());
        }
        else
        {
            this.GetCanvas().SetTransparency(transparency, transparency, PdfBlendMode.Normal);
        }
        return result;
    }
    /// <summary>
    /// Chooses the transparency the same way as the pen path but has no zero check, so the brush is
    /// returned even when its opacity is 0.
    /// </summary>
    private PdfBrush ToPdfBrush(Brush brush)
    {
        float opacity;
        PdfBlendMode blendMode = PdfBlendMode.Normal;
        PdfBrush result = this.ToPdfBrush(brush, out opacity);
        if (!this.OptimizeTransparency())
        {
            this.GetCanvas().SetTransparency(opacity, opacity, blendMode);
            return result;
        }
        this.GetCanvas().SetTransparency(this.GetStrokeOpacity(), this.GetFillOpacity(), this.GetBlendMode());
        return result;
    }
    private void ResetState()
    {
    }
    /// <summary>
    /// Only sets isContainerClosed. Nothing else is released in this body.
    /// </summary>
    private void Dispose2()
    {
        this.isContainerClosed = true;
    }
    /// <summary>
    /// Draws the dec_points shape at one end of the polyline, scaled by the pen width; null
    /// dec_points draws nothing. With reverse set, the first segment is used and the shape sits at
    /// line_points[0]; otherwise it sits at the last point. line_points needs at least two entries.
    /// </summary>
    private void DrawLineEnds(Pen pen, PointF[] line_points, PointF[] dec_points, bool reverse)
    {
        if (dec_points == null)
        {
            return;
        }
        PointF point;
        PointF point2;
        if (reverse)
        {
            point = line_points[1];
            point2 = line_points[0];
        }
        else
        {
            point = line_points[line_points.Length - 2];
            point2 = line_points[line_points.Length - 1];
        }
        float num = point.X - point2.X;
        float num2 = point.Y - point2.Y;
        float num3 = (float)Math.Sqrt((double)(num * num + num2 * num2));
        // The slope's arctangent only covers half a turn, so the angle is moved by pi when the
        // direction's X component is negative. Example: from (0,0) to an end at (10,0), num is
        // -10, so the angle becomes pi and the rotation is 180 + 90 = 270 degrees.
        float num4 = num2 / num;
        float num5 = (float)Math.Atan((double)num4);
        float num6 = num / num3;
        if (num6 < 0f)
        {
            num5 += 3.1415927f;
        }
        // Saving first and restoring last keeps the translation and rotation from reaching later
        // drawing. Translating before rotating makes the rotation turn around the line end.
        PdfGraphicsState state = this.GetCanvas().Save();
        this.GetCanvas().TranslateTransform(point2.X, point2.Y);
        this.GetCanvas().RotateTransform((float)((double)num5 * 180.0 / 3.1415926535897931) + 90f);
        PointF[] array = new PointF[dec_points.Length];
        GraphicsPath path = new GraphicsPath();
        // X is scaled by half the pen width and Y by the full width. For a width of 4, a point
        // (1,1) becomes (2,4), and the shape is then stroked at width 2.
        float num7 = pen.Width / 2f;
        array[0].X = dec_points[0].X * (pen.Width - num7);
        array[0].Y = dec_points[0].Y * pen.Width;
        int i = 1;
        while (i < dec_points.Length)
        {
            array[i].X = dec_points[i].X * (pen.Width - num7);
            array[i].Y = dec_points[i].Y * pen.Width;
            // Each segment joins consecutive scaled points, so a single-point shape leaves the
            // path empty.
            path.AddLine(array[i - 1], array[i]);
            i++;
        }
        // This sets Width on the caller's Pen object itself, so the halved width remains after the
        // method returns.
        pen.Width = num7;
        this.StrokePath(pen, path);
        this.GetCanvas().Restore(state);
    }
    /// <summary>
    /// Returns true when every point has the same X, or every point has the same Y, or every
    /// segment after the first has the same slope as the first one. Example: (0,0), (1,1), (2,2)
    /// have slopes 1 and 1, so the result is true. At least two points are needed, and exactly two
    /// points with different X and Y give false.
    /// </summary>
    private bool IsInsidePolygon(PointF[] dec_points)
    {
        int length = dec_points.Length;
        float num = dec_points[0].X;
        bool result = false;
        for (int num2 = 1; num2 < length; num2++)
        {
            result = false;
            if (dec_points[num2].X != num)
            {
                break;
            }
            result = true;
        }
        if (result)
        {
            return true;
        }
        num = dec_points[0].Y;
        result = false;
        for (int num4 = 1; num4 < length; num4++)
        {
            result = false;
            if (dec_points[num4].Y != num)
            {
                break;
            }
            result = true;
        }
        if (result)
        {
            return true;
        }
        float num5 = dec_points[1].X - dec_points[0].X;
        float num6 = dec_points[1].Y - dec_points[0].Y;
        float num7 = num6 / num5;
        for (int num8 = 2; num8 < length; num8++)
        {
            num5 = dec_points[num8].X - dec_points[num8 - 1].X;
            num6 = dec_points[num8].Y - dec_points[num8 - 1].Y;
            float num9 = num6 / num5;
            result = false;
            // The tolerance is float.Epsilon, so the slopes must match almost exactly.
            if (Math.Abs(num7 - num9) > float.Epsilon)
            {
                return result;
            }
            result = true;
        }
        return result;
    }

    #endregion

    /// <summary>
    /// Flat, Square and Round map directly. Every other GDI+ cap, such as Triangle or the anchor
    /// caps, becomes Flat.
    /// </summary>
    internal static PdfLineCap ToLineCap(LineCap cap)
    {
        PdfLineCap flat = PdfLineCap.Flat;
        switch (cap)
        {
            case LineCap.Flat:
                return PdfLineCap.Flat;
            case LineCap.Square:
                return PdfLineCap.Square;
            case LineCap.Round:
                return PdfLineCap.Round;
        }
        return flat;
    }

    /// <summary>
    /// MiterClipped has no separate PDF join here and becomes Miter, as does any unlisted value.
    /// </summary>
    internal static PdfLineJoin ToLineJoin(LineJoin join)
    {
        PdfLineJoin miter = PdfLineJoin.Miter;
        switch (join)
        {
            case LineJoin.Miter:
                return PdfLineJoin.Miter;
            case LineJoin.Bevel:
                return PdfLineJoin.Bevel;
            case LineJoin.Round:
                return PdfLineJoin.Round;
            case LineJoin.MiterClipped:
                return PdfLineJoin.Miter;
        }
        return miter;
    }

    /// <summary>
    /// All six GDI+ dash styles map one to one. Any undefined value becomes Solid.
    /// </summary>
    internal static PdfDashStyle ToDashStyle(DashStyle style)
    {
        PdfDashStyle solid = PdfDashStyle.Solid;
        switch (style)
        {
            case DashStyle.Solid:
                return PdfDashStyle.Solid;
            case DashStyle.Dash:
                return PdfDashStyle.Dash;
            case DashStyle.Dot:
                return PdfDashStyle.Dot;
            case DashStyle.DashDot:
                return PdfDashStyle.DashDot;
            case DashStyle.DashDotDot:
                return PdfDashStyle.DashDotDot;
            case DashStyle.Custom:
                return PdfDashStyle.Custom;
        }
        return solid;
    }

    /// <summary>
    /// The GDI+ matrix is copied into source and placed between two Scale(1, -1) steps, so a Y-axis
    /// flip is applied on both sides of it.
    /// </summary>
    private static TransformMatrix CreateFlippedMatrix(Matrix matrix)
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
    /// Same as CreateFlippedMatrix, except that the first step is Scale(height, -height). A height
    /// of 10 therefore also scales the result by 10.
    /// </summary>
    private static TransformMatrix CreateScaledMatrix(Matrix matrix, float height)
    {
        TransformMatrix result = new TransformMatrix();
        TransformMatrix source = new TransformMatrix();
        source.Multiply(matrix);
        result.Scale(height, -height);
        result.Multiply(source);
        result.Scale(1f, -1f);
        return result;
    }

    /// <summary>
    /// For an 8x8 tile, this draws a vertical line at x=4 and a horizontal line at y=4, each
    /// spanning the tile.
    /// </summary>
    private static void DrawPlusMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        float halfWidth = size.Width / 2f;
        float halfHeight = size.Height / 2f;
        canvas.DrawLine(pen, halfWidth, 0f, halfWidth, size.Height);
        canvas.DrawLine(pen, 0f, halfHeight, size.Width, halfHeight);
    }

    /// <summary>
    /// The main line runs from the top-right corner to the bottom-left one. The two short segments,
    /// centred on (0,0) and (width,height), cover the corners that line does not reach.
    /// </summary>
    private static void DrawDiagonalSlash(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        canvas.DrawLine(pen, size.Width, 0f, 0f, size.Height);
        canvas.DrawLine(pen, -1f, 1f, 1f, -1f);
        canvas.DrawLine(pen, size.Width - 1f, size.Height + 1f, size.Width + 1f, size.Height - 1f);
    }

    /// <summary>
    /// Draws one top-left to bottom-right diagonal, plus short segments that run one unit past each
    /// of its ends along the same direction.
    /// </summary>
    private static void DrawDiagonalCross(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        canvas.DrawLine(pen, 0f, 0f, size.Width, size.Height);
        canvas.DrawLine(pen, -1f, -1f, 1f, 1f);
        canvas.DrawLine(pen, size.Width - 1f, size.Height - 1f, size.Width + 1f, size.Height + 1f);
    }

    /// <summary>
    /// The lines sit at y = 0, half the height and the full height, each spanning the width.
    /// </summary>
    private static void DrawHorizontalLines(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        float top = 0f;
        float middle = size.Height / 2f;
        float bottom = size.Height;
        canvas.DrawLine(pen, 0f, top, size.Width, top);
        canvas.DrawLine(pen, 0f, middle, size.Width, middle);
        canvas.DrawLine(pen, 0f, bottom, size.Width, bottom);
    }

    /// <summary>
    /// The X positions are taken from size.Height, so an 8x8 tile gets lines at x=0, 4 and 8.
    /// </summary>
    private static void DrawVerticalLines(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        float left = 0f;
        float middle = size.Height / 2f;
        float right = size.Height;
        canvas.DrawLine(pen, left, 0f, left, size.Height);
        canvas.DrawLine(pen, middle, 0f, middle, size.Height);
        canvas.DrawLine(pen, right, 0f, right, size.Height);
    }

    /// <summary>
    /// For an 8x8 tile, this draws the main diagonal plus the parallels (0,4)-(4,8) and
    /// (4,0)-(8,4), and then the corner extensions.
    /// </summary>
    private static void DrawDiagonalHatch(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        float aaa = size.Height / 2f;
        float nf = size.Width / 2f;
        canvas.DrawLine(pen, 0f, 0f, size.Width, size.Height);
        canvas.DrawLine(pen, 0f, aaa, nf, size.Height);
        canvas.DrawLine(pen, nf, 0f, size.Width, aaa);
        canvas.DrawLine(pen, -1f, -1f, 1f, 1f);
        canvas.DrawLine(pen, size.Width - 1f, size.Height - 1f, size.Width + 1f, size.Height + 1f);
    }

    /// <summary>
    /// Ignores size and draws at fixed coordinates between 0 and 9. The -0.5 translation is not
    /// undone, so it stays on the canvas after the method returns.
    /// </summary>
    private void DrawGlyphLines(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        canvas.TranslateTransform(-0.5f, -0.5f);
        canvas.DrawLine(pen, new PointF(0f, 0f), new PointF(0.5f, 0.5f));
        canvas.DrawLine(pen, new PointF(0f, 1f), new PointF(1f, 0f));
        canvas.DrawLine(pen, new PointF(0f, 5f), new PointF(5f, 0f));
        canvas.DrawLine(pen, new PointF(0f, 4f), new PointF(5f, 9f));
        canvas.DrawLine(pen, new PointF(2.5f, 2.5f), new PointF(9f, 9f));
        canvas.DrawLine(pen, new PointF(4f, 0f), new PointF(6.5f, 2.5f));
        // This point lies on the x+y=9 line, 0.5 units from (6.5,2.5) (0.354 along each axis). The
        // segment to (9,0) therefore stops short of where the previous segment ends.
        canvas.DrawLine(pen, new PointF((float)(6.5 - Math.Sqrt(0.125)), (float)(2.5 + Math.Sqrt(0.125))), new PointF(9f, 0f));
        canvas.DrawLine(pen, new PointF(6.5f, 6.5f), new PointF(9f, 4f));
        canvas.DrawLine(pen, new PointF(2.5f, 6.5f), new PointF(0.5f, 8.5f));
    }

    /// <summary>
    /// For an 8x8 tile, this draws the anti-diagonal plus the parallels (0,4)-(4,0) and
    /// (4,8)-(8,4), and then short segments over the top-left and bottom-right corners.
    /// </summary>
    private static void DrawCrossArrows(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        float halfHeight = size.Height / 2f;
        float halfWidth = size.Width / 2f;
        canvas.DrawLine(pen, size.Width, 0f, 0f, size.Height);
        canvas.DrawLine(pen, 0f, halfHeight, halfWidth, 0f);
        canvas.DrawLine(pen, halfWidth, size.Height, size.Width, halfHeight);
        canvas.DrawLine(pen, -1f, 1f, 1f, -1f);
        canvas.DrawLine(pen, size.Width - 1f, size.Height + 1f, size.Width + 1f, size.Height - 1f);
    }

    /// <summary>
    /// Draws a single segment from the tile centre to the bottom-right corner, for example
    /// (4,4)-(8,8) in an 8x8 tile.
    /// </summary>
    private static void DrawHalfDiagonal(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        float num10 = size.Width / 2f;
        float num11 = size.Height / 2f;
        canvas.DrawLine(pen, num10, num11, size.Width, size.Height);
    }
}
