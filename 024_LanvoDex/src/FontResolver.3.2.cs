/*
 * Draws text and filled shapes onto the PDF graphics object returned by wvh(), after converting
 * System.Drawing brushes, fonts and string formats into their Pdf counterparts. Each text method
 * checks its arguments, calls FlushPending, converts brush, format and font, asks GetFitScale for
 * a horizontal squeeze factor, then draws either at an aligned point or inside a rectangle, and
 * finishes with Reset. Point layouts get their position from AlignTextLocation, which offsets the
 * rectangle origin by the requested alignment. Fonts reporting IsSimulateBold are drawn with an
 * extra pen from CreatePen alongside the brush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;

internal partial class FontResolver : IDisposable
{
    /// <summary>
    /// Draws text with no caller format; only a fit scale other than 1 produces a format, holding
    /// nothing but the HorizontalScalingFactor.
    /// </summary>
    public void DrawText(string text, Font font, Brush brush, RectangleF layoutRectangle)
    {
        if (text == null)
        {
            throw new ArgumentNullException("text");
        }
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }
        if (brush == null)
        {
            throw new ArgumentNullException("brush");
        }
        // FlushPending here and Reset at the end bracket every text draw in this file, so keep the
        // pair together when the body changes.
        FlushPending();
        PdfBrush pdfBrush = ToPdfBrush(brush);
        PdfFontBase pdfFont = CreateFont(text, font);
        SizeF fitSize;
        // fitSize receives the measured text size that the alignment code uses below; a scale of
        // exactly 1 means no squeeze is applied.
        float scale = GetFitScale(text, pdfFont, layoutRectangle, out fitSize, (PdfStringFormat)null);
        if (scale != 1f)
        {
            PdfStringFormat format = new PdfStringFormat();
            // The factor is a percentage, so a scale of 0.8 becomes 80.
            format.HorizontalScalingFactor = scale * 100f;
            // The box is widened by the inverse of the squeeze: a 200 wide box at scale 0.8
            // becomes 250, and 250 units drawn at 80 percent span 200.
            layoutRectangle.Width /= scale;
            // A rectangle with zero width and zero height means draw at a point rather than lay
            // out inside a box.
            if (layoutRectangle.Width == 0f && layoutRectangle.Height == 0f)
            {
                PointF location = AlignTextLocation(layoutRectangle.Location, layoutRectangle.Size, fitSize, format, 0f);
                if (pdfFont.IsSimulateBold)
                {
                    wvh().DrawString(text, pdfFont, CreatePen(pdfBrush, pdfFont.Size), pdfBrush, location, format);
                }
                else
                {
                    wvh().DrawString(text, pdfFont, pdfBrush, location, format);
                }
            }
            else
            {
                if (layoutRectangle.Height == 0f)
                {
                    // With a width but no height, the GDI font height is used so the layout
                    // rectangle does not collapse to zero height.
                    layoutRectangle.Height = (float)font.Height;
                }
                if (pdfFont.IsSimulateBold)
                {
                    wvh().DrawString(text, pdfFont, CreatePen(pdfBrush, pdfFont.Size), pdfBrush, layoutRectangle, format);
                }
                else
                {
                    wvh().DrawString(text, pdfFont, pdfBrush, layoutRectangle, format);
                }
            }
        }
        else
        {
            if (layoutRectangle.Width == 0f && layoutRectangle.Height == 0f)
            {
                // The fresh format only supplies alignment values to AlignTextLocation; the draw
                // call itself passes no format.
                PointF location = AlignTextLocation(layoutRectangle.Location, layoutRectangle.Size, fitSize, new PdfStringFormat(), 0f);
                if (pdfFont.IsSimulateBold)
                {
                    wvh().DrawString(text, pdfFont, CreatePen(pdfBrush, pdfFont.Size), pdfBrush, location);
                }
                else
                {
                    wvh().DrawString(text, pdfFont, pdfBrush, location);
                }
            }
            else
            {
                if (layoutRectangle.Height == 0f)
                {
                    layoutRectangle.Height = (float)font.Height;
                }
                if (pdfFont.IsSimulateBold)
                {
                    wvh().DrawString(text, pdfFont, CreatePen(pdfBrush, pdfFont.Size), pdfBrush, layoutRectangle, (PdfStringFormat)null);
                }
                else
                {
                    wvh().DrawString(text, pdfFont, pdfBrush, layoutRectangle);
                }
            }
        }
        Reset();
    }

    /// <summary>
    /// Like DrawText but honours the caller's StringFormat, and may add character spacing so text
    /// shorter than the box is spread across it.
    /// </summary>
    public void DrawTextWithFormat(string text, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format)
    {
        if (text == null)
        {
            throw new ArgumentNullException("text");
        }
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }
        if (brush == null)
        {
            throw new ArgumentNullException("brush");
        }
        if (format == null)
        {
            throw new ArgumentNullException("stringFormat");
        }
        FlushPending();
        PdfBrush pdfBrush = ToPdfBrush(brush);
        PdfStringFormat pdfFormat = ToPdfStringFormat(format);
        PdfFontBase pdfFont = CreateFont(text, font);
        SizeF fitSize = layoutRectangle.Size;
        float scale = 1f;
        scale = GetFitScale(text, pdfFont, layoutRectangle, out fitSize, pdfFormat);
        if (scale != 1f)
        {
            // This check covers ToPdfStringFormat returning null, so the scale always has a format
            // to be stored on.
            if (pdfFormat == null)
            {
                pdfFormat = new PdfStringFormat();
            }
            pdfFormat.HorizontalScalingFactor = scale * 100f;
        }
        StringFormatFlags flags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
        bool singleLine = false;
        // Single-line mode needs NoWrap, LineLimit and NoClip all set together, no trimming, and
        // Near alignment on both axes; the text is then drawn at a point instead of in a
        // rectangle.
        if ((format.FormatFlags & flags) == flags
            && format.Trimming == StringTrimming.None
            && format.Alignment == StringAlignment.Near)
        {
            singleLine = format.LineAlignment == StringAlignment.Near;
        }
        // The slack between box and text is shared across characters: a box of 200 with text
        // measuring 150 and 10 characters gives a spacing of 5. Single characters are left alone.
        if (layoutRectangle.Width > pdfFont.MeasureString(text, pdfFormat).Width && text.Length > 1)
        {
            char[] chars = TextSpacingHelper.pjo;
            TextSpacingHelper.pjw(text, chars);
            float spacing = 0f;
            SizeF measured = pdfFont.MeasureString(text, pdfFormat);
            float textWidth = measured.Width;
            float remaining = layoutRectangle.Width - textWidth;
            spacing = remaining / text.Length;
            pdfFormat.CharacterSpacing = spacing;
        }
        if ((layoutRectangle.Width == 0f && layoutRectangle.Height == 0f) || singleLine)
        {
            PointF location = AlignTextLocation(layoutRectangle.Location, layoutRectangle.Size, fitSize, pdfFormat, 0f);
            if (pdfFont.IsSimulateBold)
            {
                wvh().DrawString(text, pdfFont, CreatePen(pdfBrush, pdfFont.Size), pdfBrush, location.X, location.Y, pdfFormat);
            }
            else
            {
                wvh().DrawString(text, pdfFont, pdfBrush, location, pdfFormat);
            }
        }
        else
        {
            // Here the width is rescaled only on the rectangle path; a zero width then takes the
            // measured width, otherwise a zero height takes the measured height.
            layoutRectangle.Width /= scale;
            if (layoutRectangle.Width == 0f)
            {
                layoutRectangle.Width = fitSize.Width;
            }
            else if (layoutRectangle.Height == 0f)
            {
                layoutRectangle.Height = fitSize.Height;
            }
            // Nothing is drawn if the width is still not positive, for example when the measured
            // width was zero.
            if (layoutRectangle.Width > 0f)
            {
                if (pdfFont.IsSimulateBold)
                {
                    wvh().DrawString(text, pdfFont, CreatePen(pdfBrush, pdfFont.Size), pdfBrush, layoutRectangle, pdfFormat);
                }
                else
                {
                    wvh().DrawString(text, pdfFont, pdfBrush, layoutRectangle, pdfFormat);
                }
            }
        }
        Reset();
    }

    /// <summary>
    /// Draws text rotated by angle degrees about its aligned start point by saving the graphics
    /// state, translating to that point, rotating, drawing at the new origin and restoring.
    /// </summary>
    public void DrawRotatedText(string text, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format, float angle)
    {
        if (text == null)
        {
            throw new ArgumentNullException("text");
        }
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }
        if (brush == null)
        {
            throw new ArgumentNullException("brush");
        }
        if (format == null)
        {
            throw new ArgumentNullException("stringFormat");
        }
        FlushPending();
        PdfBrush pdfBrush = ToPdfBrush(brush);
        PdfStringFormat pdfFormat = ToPdfStringFormat(format);
        PdfFontBase pdfFont = CreateFont(text, font);
        SizeF fitSize = layoutRectangle.Size;
        float scale = 1f;
        scale = GetFitScale(text, pdfFont, layoutRectangle, out fitSize, pdfFormat);
        if (scale != 1f)
        {
            if (pdfFormat == null)
            {
                pdfFormat = new PdfStringFormat();
            }
            pdfFormat.HorizontalScalingFactor = scale * 100f;
        }
        StringFormatFlags flags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
        bool singleLine = false;
        if ((format.FormatFlags & flags) == flags
            && format.Trimming == StringTrimming.None
            && format.Alignment == StringAlignment.Near)
        {
            singleLine = format.LineAlignment == StringAlignment.Near;
        }
        // Here spacing is added only when the text holds white space, since Split with a null
        // separator splits on white space; the slack is still divided by the full character count.
        if (layoutRectangle.Width > pdfFont.MeasureString(text, pdfFormat).Width && text.Split((char[])null).Length > 1)
        {
            char[] chars = TextSpacingHelper.pjo;
            TextSpacingHelper.pjw(text, chars);
            float spacing = 0f;
            SizeF measured = pdfFont.MeasureString(text, pdfFormat);
            float textWidth = measured.Width;
            float remaining = layoutRectangle.Width - textWidth;
            spacing = remaining / text.Length;
            pdfFormat.CharacterSpacing = spacing;
        }
        if ((layoutRectangle.Width == 0f && layoutRectangle.Height == 0f) || singleLine)
        {
            PointF location = AlignTextLocation(layoutRectangle.Location, layoutRectangle.Size, fitSize, pdfFormat, 0f);
            if (wvq())
            {
                pdfFormat.RightToLeft = false;
            }
            // Save and Restore must stay paired so the translation and rotation do not carry over
            // into later drawing.
            wvh().Save();
            wvh().TranslateTransform(location.X, location.Y);
            wvh().RotateTransform(angle);
            if (pdfFont.IsSimulateBold)
            {
                wvh().DrawString(text, pdfFont, CreatePen(pdfBrush, pdfFont.Size), pdfBrush, PointF.Empty);
            }
            else
            {
                wvh().DrawString(text, pdfFont, pdfBrush, PointF.Empty);
            }
            wvh().Restore();
        }
        else
        {
            layoutRectangle.Width /= scale;
            if (layoutRectangle.Width == 0f)
            {
                layoutRectangle.Width = fitSize.Width;
            }
            else if (layoutRectangle.Height == 0f)
            {
                layoutRectangle.Height = fitSize.Height;
            }
            // The angle is passed so that AlignTextLocation can skip vertical centring when it is
            // exactly -90.
            PointF location = AlignTextLocation(layoutRectangle.Location, layoutRectangle.Size, fitSize, pdfFormat, angle);
            // Angles below -180 are folded by adding 180, so -270 becomes -90; the check runs
            // after alignment, which sees the unfolded angle.
            if (angle < 0f && -angle > 180f)
            {
                angle = 180f + angle;
            }
            if (layoutRectangle.Width > 0f)
            {
                wvh().Save();
                wvh().TranslateTransform(location.X, location.Y);
                wvh().RotateTransform(angle);
                if (pdfFont.IsSimulateBold)
                {
                    wvh().DrawString(text, pdfFont, CreatePen(pdfBrush, pdfFont.Size), pdfBrush, PointF.Empty);
                }
                else
                {
                    wvh().DrawString(text, pdfFont, pdfBrush, PointF.Empty);
                }
                wvh().Restore();
            }
        }
        Reset();
    }

    /// <summary>
    /// Offsets the rectangle origin by alignment. Center adds half the box width; Right adds the
    /// free width only when the box is wider than the text, so a box of 100 with text of 60 adds
    /// 40. Middle adds half the box height unless angle is exactly -90, and Bottom adds the free
    /// height when positive. Any other alignment leaves that coordinate at the origin.
    /// </summary>
    private PointF AlignTextLocation(PointF location, SizeF bounds, SizeF textSize, PdfStringFormat format, float angle)
    {
        PointF result = location;
        switch (format.Alignment)
        {
            case PdfTextAlignment.Center:
                result.X += bounds.Width / 2f;
                break;
            case PdfTextAlignment.Right:
                if (bounds.Width > textSize.Width)
                {
                    result.X += bounds.Width - textSize.Width;
                }
                break;
        }
        switch (format.LineAlignment)
        {
            case PdfVerticalAlignment.Middle:
                if (angle != -90f)
                {
                    result.Y += bounds.Height / 2f;
                }
                break;
            case PdfVerticalAlignment.Bottom:
                if (bounds.Height > textSize.Height)
                {
                    result.Y += bounds.Height - textSize.Height;
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Restores the PDF state recorded for this container, if any, ends the container on wvi(),
    /// then marks the clip dirty and reapplies the clip from wvk() through IntersectClipRegion.
    /// </summary>
    public void EndGraphicsContainer(GraphicsContainer container)
    {
        if (container == null)
        {
            throw new ArgumentNullException("state");
        }
        wvh().ceh("EndContainer");
        // The as cast gives null when the stored entry is not a PdfGraphicsState, in which case no
        // PDF state is restored.
        PdfGraphicsState state = savedStates[container] as PdfGraphicsState;
        if (state != null)
        {
            wvh().Restore(state);
        }
        wvi().EndContainer(container);
        this.clipDirty = true;
        this.disposed = true;
        this.isDisposed = true;
        this.IntersectClipRegion(this.wvk());
    }

    /// <summary>
    /// Fills the polygon with the converted brush; unlike the ellipse and text methods, no
    /// FlushPending and Reset pair surrounds this draw.
    /// </summary>
    public void DrawFilledPolygon(Brush brush, PointF[] points, FillMode fillMode, float tension)
    {
        if (brush == null)
        {
            throw new ArgumentNullException("brush");
        }
        PdfBrush pdfBrush = this.ToPdfBrush(brush);
        wvh().DrawPolygon(pdfBrush, points);
    }

    /// <summary>
    /// Fills the ellipse bounded by rectangle, bracketed by FlushPending and Reset in the same way
    /// as the text methods.
    /// </summary>
    public void DrawFilledEllipse(Brush brush, RectangleF rectangle)
    {
        if (brush == null)
        {
            throw new ArgumentNullException("brush");
        }
        this.FlushPending();
        PdfBrush pdfBrush = this.ToPdfBrush(brush);
        wvh().DrawEllipse(pdfBrush, rectangle);
        Reset();
    }
}
