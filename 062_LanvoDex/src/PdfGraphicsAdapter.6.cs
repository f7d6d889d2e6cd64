using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using LanvoDex.Actions;
using LanvoDex.Graphics;


/// <summary>
/// Represents an extended PDF Graphics object that provides additional methods and properties that are an enhanced match of the <see cref="Graphics"/> class.
/// </summary>
internal partial class PdfGraphicsAdapter : IDisposable
{
    /// <summary>
    /// Converts the <see cref="Bitmap"/> object to a <see cref="PdfMask"/> object.
    /// </summary>
    /// <param name="bitmap">The <see cref="Bitmap"/> object to be converted.</param>
    /// <returns>The converted <see cref="PdfMask"/> object.</returns>
    private PdfMask ConvertBitmap(Bitmap bitmap)
    {
        PdfMask pdfMask;
        Color[] entries;
        int flags;
        PixelFormat pixelFormat = bitmap.PixelFormat;
        pdfMask = null;
        switch (pixelFormat)
        {
            case PixelFormat.Format32bppPArgb:
            case PixelFormat.Format32bppArgb:
                {
                    pdfMask = new PdfImageMask(new PdfBitmap(PdfBitmap.ExtractAlphaChannel(bitmap)));
                    break;
                }
            case PixelFormat.Format1bppIndexed:
            case PixelFormat.Format4bppIndexed:
            case PixelFormat.Format8bppIndexed:
                {
                    entries = bitmap.Palette.Entries;
                    flags = bitmap.Palette.Flags;
                    pdfMask = CreateIndexedMask(flags, bitmap, entries);
                    break;
                }
        }
        return pdfMask;
    }

    /// <summary>
    /// Converts the specified information to a <see cref="PdfMask"/> object.
    /// </summary>
    /// <param name="flags">The flags of the <see cref="ColorPalette"/> object.</param>
    /// <param name="image">The <see cref="Image"/> object to be converted.</param>
    /// <param name="entries">The entries of the <see cref="ColorPalette"/> object.</param>
    /// <returns>The converted <see cref="PdfMask"/> object.</returns>
    private PdfMask CreateIndexedMask(int flags, Image image, Color[] entries)
    {
        int alphaValue;
        PdfMask pdfMask = null;
        bool hasTransparency = false;
        int index = 0;
        int length = entries.Length;
        while (index < length)
        {
            if (flags == 1)
            {
                alphaValue = entries[index].A;
                if (alphaValue < 0xff)
                {
                    hasTransparency = true;
                }
            }
            index++;
        }
        if (hasTransparency)
        {
            pdfMask = new PdfImageMask(new PdfBitmap(PdfBitmap.CopyAlphaPerPixel(image)));
        }
        return pdfMask;
    }

    private PdfBrush ConvertHatchBrush(HatchBrush hatchBrush, out float alpha)
    {
        HatchStyle hatchStyle;
        Color foregroundColor = hatchBrush.ForegroundColor;
        Color backgroundColor = hatchBrush.BackgroundColor;
        SizeF size = new SizeF(8f, 8f);
        PdfTilingBrush brush = new PdfTilingBrush(size);
        PdfCanvas graphics = brush.Graphics;
        PdfPen pdfPen = new PdfPen((PdfRGBColor)foregroundColor, 1f);
        alpha = ((float)foregroundColor.A) / 255f;
        if (!backgroundColor.IsEmpty && (backgroundColor.A != 0))
        {
            graphics.DrawRectangle(new PdfSolidBrush((PdfRGBColor)backgroundColor), new RectangleF(PointF.Empty, size));
        }
        hatchStyle = hatchBrush.HatchStyle;
        switch (hatchStyle)
        {
            case HatchStyle.Horizontal:
            case HatchStyle.LightHorizontal:
                DrawHorizontalRules(graphics, pdfPen, size);
                break;

            case HatchStyle.ForwardDiagonal:
                DrawBackslashMarks(graphics, pdfPen, size);
                break;

            case HatchStyle.BackwardDiagonal:
                DrawDiagonalMarks(graphics, pdfPen, size);
                break;

            case HatchStyle.Cross:
                DrawCenterCross(graphics, pdfPen, size);
                break;

            case HatchStyle.DiagonalCross:
                DrawBackslashMarks(graphics, pdfPen, size);
                DrawDiagonalMarks(graphics, pdfPen, size);
                break;

            case HatchStyle.LightDownwardDiagonal:
                DrawDiagonalGrid(graphics, pdfPen, size);
                break;

            case HatchStyle.LightUpwardDiagonal:
                DrawDiamondMarks(graphics, pdfPen, size);
                break;

            case HatchStyle.DarkDownwardDiagonal:
                pdfPen.Width = 2f;
                DrawDiagonalGrid(graphics, pdfPen, size);
                break;

            case HatchStyle.DarkUpwardDiagonal:
                pdfPen.Width = 2f;
                DrawDiamondMarks(graphics, pdfPen, size);
                break;

            case HatchStyle.LightVertical:
                DrawVerticalRules(graphics, pdfPen, size);
                break;

            case HatchStyle.DarkVertical:
                pdfPen.Width = 2f;
                DrawVerticalRules(graphics, pdfPen, size);
                break;

            case HatchStyle.DarkHorizontal:
                pdfPen.Width = 2f;
                DrawHorizontalRules(graphics, pdfPen, size);
                break;

            case HatchStyle.DashedDownwardDiagonal:
                pdfPen.DashStyle = PdfDashStyle.Dash;
                DrawDiagonalGrid(graphics, pdfPen, size);
                break;

            case HatchStyle.DashedUpwardDiagonal:
                pdfPen.DashStyle = PdfDashStyle.Dash;
                DrawDiamondMarks(graphics, pdfPen, size);
                break;

            case HatchStyle.DashedHorizontal:
                pdfPen.DashStyle = PdfDashStyle.Dash;
                DrawHorizontalRules(graphics, pdfPen, size);
                break;

            case HatchStyle.DashedVertical:
                pdfPen.DashStyle = PdfDashStyle.Dash;
                DrawVerticalRules(graphics, pdfPen, size);
                break;

            case HatchStyle.DiagonalBrick:
                DrawBackslashMarks(graphics, pdfPen, size);
                DrawCenterDiagonal(graphics, pdfPen, size);
                break;

            case HatchStyle.HorizontalBrick:
                DrawBoxFrame(graphics, pdfPen, size);
                break;

            case HatchStyle.Weave:
                DrawIconStrokes(graphics, pdfPen, size);
                break;

            case HatchStyle.DottedGrid:
                pdfPen.DashStyle = PdfDashStyle.Dot;
                DrawCenterCross(graphics, pdfPen, size);
                break;

            case HatchStyle.DottedDiamond:
                pdfPen.DashStyle = PdfDashStyle.Dot;
                DrawBackslashMarks(graphics, pdfPen, size);
                DrawDiagonalMarks(graphics, pdfPen, size);
                break;

            case HatchStyle.LargeCheckerBoard:
                FillTiledPattern(graphics, pdfPen, size, 4);
                break;

            case HatchStyle.LargeConfetti:
            case HatchStyle.Divot:
                break;

            case HatchStyle.Vertical:
            case HatchStyle.Percent05:
            case HatchStyle.Percent10:
            case HatchStyle.Percent20:
            case HatchStyle.Percent25:
            case HatchStyle.Percent30:
            case HatchStyle.Percent40:
            case HatchStyle.Percent50:
            case HatchStyle.Percent60:
            case HatchStyle.Percent70:
            case HatchStyle.Percent75:
            case HatchStyle.Percent80:
            case HatchStyle.Percent90:
            case HatchStyle.WideDownwardDiagonal:
            case HatchStyle.WideUpwardDiagonal:
            case HatchStyle.NarrowVertical:
            case HatchStyle.NarrowHorizontal:
            case HatchStyle.SmallConfetti:
            case HatchStyle.ZigZag:
            case HatchStyle.Wave:
            case HatchStyle.Plaid:
            case HatchStyle.Shingle:
            case HatchStyle.Trellis:
            case HatchStyle.Sphere:
            case HatchStyle.SmallGrid:
            case HatchStyle.SmallCheckerBoard:
            case HatchStyle.OutlinedDiamond:
            case HatchStyle.SolidDiamond:
            default:
                alpha = 0.5f;
                brush = null;
                break;
        }
        if (brush != null)
        {
            return brush;
        }
        return new PdfSolidBrush((PdfRGBColor)foregroundColor);
    }

    /// <summary>
    /// Converts a <see cref="Color"/> array to a <see cref="PdfRGBColor"/> array.
    /// </summary>
    /// <param name="colors">The <see cref="Color"/> array to be converted.</param>
    /// <returns>The converted <see cref="PdfRGBColor"/> array.</returns>
    internal static PdfRGBColor[] ConvertPalette(Color[] colors)
    {
        int length = colors.Length;
        PdfRGBColor[] colorArray = new PdfRGBColor[length];
        int index = 0;
        while (index < length)
        {
            Color color = colors[index];
            colorArray[index] = (PdfRGBColor)color;
            index++;
        }
        return colorArray;
    }

    /// <summary>
    /// Retrieves a string of PDF by a specified <see cref="FontStyle"/> of the specified font.
    /// </summary>
    /// <param name="fontStyle">The specified <see cref="FontStyle"/> of the specified font.</param>
    /// <returns>The string of PDF.</returns>
    internal string GetFontStyleName(FontStyle fontStyle)
    {
        string str;
        FontStyle style = fontStyle & ~FontStyle.Underline;
        switch (style)
        {
            case FontStyle.Bold:
                str = PdfNamedAction.DecryptString("", 12);
                break;

            case FontStyle.Italic:
                str = PdfNamedAction.DecryptString("", 12);
                break;

            case (FontStyle.Bold | FontStyle.Italic):
                str = PdfNamedAction.DecryptString("", 12);
                break;

            default:
                return String.Empty;
        }
        return str;
    }

    /// <summary>
    /// Gets the brush of the <see cref="PdfPen"/> object, or a solid brush of its color when it has none.
    /// </summary>
    /// <param name="pdfPen">The <see cref="PdfPen"/> object.</param>
    /// <returns>The brush of the pen.</returns>
    private PdfBrush GetPenBrush(PdfPen pdfPen)
    {
        PdfBrush brush = pdfPen.Brush;
        if (brush == null)
        {
            brush = new PdfSolidBrush(pdfPen.Color);
        }
        return brush;
    }

    /// <summary>
    /// Converts the <see cref="PdfBrush"/> object to a <see cref="PdfPen"/> object.
    /// </summary>
    /// <param name="brush">The <see cref="PdfBrush"/> object to be converted.</param>
    /// <param name="width">The width.</param>
    /// <returns>The converted <see cref="PdfPen"/> object.</returns>
    private PdfPen CreatePen(PdfBrush brush, float width)
    {
        return new PdfPen(brush, width / 60f);
    }

    /// <summary>
    /// Converts the <see cref="StringFormat"/> object to a <see cref="PdfStringFormat"/> object.
    /// </summary>
    /// <param name="stringFormat">The <see cref="StringFormat"/> object to be converted.</param>
    /// <returns>The converted <see cref="PdfStringFormat"/> object.</returns>
    private PdfStringFormat ConvertStringFormat(StringFormat stringFormat)
    {
        if (stringFormat != null)
        {
            Canvas().ShowText(string.Concat(new object[] { PdfNamedAction.DecryptString("", 7), stringFormat.FormatFlags, PdfNamedAction.DecryptString("", 7), (int)stringFormat.FormatFlags, PdfNamedAction.DecryptString("", 7) }));
            Canvas().ShowText(PdfNamedAction.DecryptString("", 7) + stringFormat.Alignment);
            Canvas().ShowText(PdfNamedAction.DecryptString("", 7) + stringFormat.LineAlignment);
            PdfStringFormat format = new PdfStringFormat();
            format.LineLimit = false;
            format.Alignment = ConvertTextAlignment(stringFormat.Alignment);
            format.LineAlignment = ConvertVerticalAlignment(stringFormat.LineAlignment);
            float[] tabStops = stringFormat.GetTabStops(out float tabOffset);
            format.NoClip = true;
            format.RightToLeft = (stringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;
            if (format.NoClip)
            {
                format.LineLimit = false;
            }
            format.WordWrap = ConvertWordWrap(stringFormat.FormatFlags);
            return format;
        }
        return null;
    }

    /// <summary>
    /// Transforms the <see cref="StringFormatFlags"/> to the <see cref="PdfWordWrapType"/>.
    /// </summary>
    /// <param name="flags">The <see cref="StringFormatFlags"/> to be transformed.</param>
    /// <returns>The transformed <see cref="PdfWordWrapType"/>.</returns>
    private PdfWordWrapType ConvertWordWrap(StringFormatFlags flags)
    {
        PdfWordWrapType type = PdfWordWrapType.Word;
        if ((flags & StringFormatFlags.NoWrap) != 0)
        {
            return PdfWordWrapType.None;
        }
        return type;
    }

    /// <summary>
    /// Transforms the vertical alignment for PDF.
    /// </summary>
    /// <param name="stringAlignment">The vertical alignment to transform.</param>
    /// <returns>The transformed vertical alignment.</returns>
    internal static PdfVerticalAlignment ConvertVerticalAlignment(StringAlignment stringAlignment)
    {
        PdfVerticalAlignment alignment;
        switch (stringAlignment)
        {
            case StringAlignment.Near:
                alignment = PdfVerticalAlignment.Top;
                break;

            case StringAlignment.Center:
                alignment = PdfVerticalAlignment.Middle;
                break;

            case StringAlignment.Far:
                alignment = PdfVerticalAlignment.Bottom;
                break;

            default:
                alignment = PdfVerticalAlignment.Middle;
                break;
        }
        return alignment;
    }

    /// <summary>
    /// Transforms the horizontal alignment for PDF.
    /// </summary>
    /// <param name="stringAlignment">The horizontal alignment to transform.</param>
    /// <returns>The transformed horizontal alignment.</returns>
    internal static PdfTextAlignment ConvertTextAlignment(StringAlignment stringAlignment)
    {
        PdfTextAlignment alignment;
        switch (stringAlignment)
        {
            case StringAlignment.Near:
                alignment = PdfTextAlignment.Left;
                break;

            case StringAlignment.Center:
                alignment = PdfTextAlignment.Center;
                break;

            case StringAlignment.Far:
                alignment = PdfTextAlignment.Right;
                break;

            default:
                alignment = PdfTextAlignment.Left;
                break;
        }
        return alignment;
    }

    private PdfPen ConvertPen(Pen pen)
    {
        return ConvertPenWithFlag(pen, false);
    }

    /// <summary>
    /// Converts the <see cref="Pen"/> object to a <see cref="PdfPen"/> object.
    /// </summary>
    /// <param name="pen">The <see cref="Pen"/> object to be converted.</param>
    /// <param name="checkBrush">The flag passed on to the pen conversion.</param>
    /// <returns>The converted <see cref="PdfPen"/> object.</returns>
    private PdfPen ConvertPenWithFlag(Pen pen, bool checkBrush)
    {
        float alpha;
        PdfPen pdfPen = this.ToPdfPen(pen, out alpha, checkBrush);
        if (alpha == 0f)
        {
            pdfPen = new PdfPen(PdfBrushes.White);
        }
        else if (IsClipped())
        {
            Canvas().SetTransparency(ScaleX(), ScaleY(), BlendMode());
        }
        else
        {
            Canvas().SetTransparency(alpha, alpha, PdfBlendMode.Normal);
        }
        return pdfPen;
    }

    /// <summary>
    /// Converts the <see cref="Brush"/> object to a <see cref="PdfBrush"/> object.
    /// </summary>
    /// <param name="brush">The <see cref="Brush"/> object to be converted.</param>
    /// <returns>The converted <see cref="PdfBrush"/> object.</returns>
    private PdfBrush ConvertBrush(Brush brush)
    {
        float alpha;
        PdfBlendMode blendMode = PdfBlendMode.Normal;
        PdfBrush pdfBrush = this.ToPdfBrush(brush, out alpha);
        if (IsClipped())
        {
            Canvas().SetTransparency(ScaleX(), ScaleY(), BlendMode());
        }
        else
        {
            Canvas().SetTransparency(alpha, alpha, blendMode);
        }
        return pdfBrush;
    }

    private void ResetState()
    {
    }

    private void Dispose2()
    {
        this.hasPendingSave = true;
    }

    private void DrawLineCap(Pen pen, PointF[] points, PointF[] capPoints, bool isStart)
    {
        if (capPoints == null)
        {
            return;
        }
        PdfGraphicsState state = Canvas().Save();
        PointF previousPoint = PointF.Empty;
        PointF endPoint = PointF.Empty;
        if (isStart)
        {
            previousPoint = points[1];
            endPoint = points[0];
        }
        else
        {
            previousPoint = points[points.Length - 2];
            endPoint = points[points.Length - 1];
        }
        float dx = previousPoint.X - endPoint.X;
        float dy = previousPoint.Y - endPoint.Y;
        float length = (float)Math.Sqrt((double)((dx * dx) + (dy * dy)));
        float slope = dy / dx;
        float angle = (float)Math.Atan((double)slope);
        float cosine = dx / length;
        if (cosine < 0f)
        {
            angle += 3.1415927f;
        }
        Canvas().TranslateTransform(endPoint.X, endPoint.Y);
        Canvas().RotateTransform((float)((angle * 180.0) / 3.1415926535897931) + 90f);
        PointF[] pointArray = new PointF[capPoints.Length];
        GraphicsPath path = new GraphicsPath();
        float halfWidth = pen.Width / 2f;
        pointArray[0].X = capPoints[0].X * (pen.Width - halfWidth);
        pointArray[0].Y = capPoints[0].Y * pen.Width;
        for (int index = 1; index < capPoints.Length; index++)
        {
            pointArray[index].X = capPoints[index].X * (pen.Width - halfWidth);
            pointArray[index].Y = capPoints[index].Y * pen.Width;
            path.AddLine(pointArray[index - 1], pointArray[index]);
        }
        pen.Width = halfWidth;
        this.DrawPath2(pen, path);
        Canvas().Restore(state);
    }
}
