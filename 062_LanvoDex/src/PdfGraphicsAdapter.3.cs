/*
 * Renders GDI+ style text and filled-shape calls onto a PDF canvas. Each public method checks its
 * arguments and converts the System.Drawing brush, font and string format into PDF counterparts
 * through ConvertBrush, WrapFont and ConvertStringFormat. It then issues the matching Canvas()
 * call. The three text methods follow one path: MeasureString returns a horizontal scale factor
 * and the measured text size, the layout rectangle is adjusted by that factor, and the code draws
 * either at a point placed by AlignLocation or into a rectangle. Most methods wrap their canvas
 * work in Save() and Restore(). RestoreContainer resynchronises the PDF state with a GDI+
 * container when that container ends.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;

internal partial class PdfGraphicsAdapter : IDisposable
{
    /// <summary>
    /// Draws text into a layout rectangle without a caller format. A rectangle of zero width and
    /// zero height means "draw at its location" rather than "draw into a box". When the font is
    /// marked IsSimulateBold, the overload that takes both a pen and the brush is used; the pen is
    /// built from the brush and the font size.
    /// </summary>
    public void DrawString3(string text, Font font, Brush brush, RectangleF layoutRectangle)
    {
        PdfBrush pdfBrush = null;
        PdfFontBase pdfFontBase = null;
        SizeF textSize = default(SizeF);
        float scale = 0f;
        PdfStringFormat pdfStringFormat = null;
        PointF location = default(PointF);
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

        // Save and Restore at the end bracket everything drawn here. An exception thrown between
        // them would leave the pairing unbalanced.
        Save();
        pdfBrush = ConvertBrush(brush);
        pdfFontBase = WrapFont(text, font);
        // Passing null as the format means measurement uses default PDF format settings. The
        // returned factor is 1 when no horizontal scaling is applied.
        scale = MeasureString(text, pdfFontBase, layoutRectangle, out textSize, null);
        if (scale != 1f)
        {
            // A format is only created when scaling is needed. The unscaled branches below use the
            // format-less overloads, except the bold rectangle case.
            pdfStringFormat = new PdfStringFormat();
            // The factor becomes a percentage, for example 0.8 becomes 80.
            pdfStringFormat.HorizontalScalingFactor = scale * 100f;
            // Widening the box by the inverse factor offsets the horizontal compression, for
            // example width 100 with factor 0.8 becomes 125.
            layoutRectangle.Width /= scale;
            if (layoutRectangle.Width == 0f && layoutRectangle.Height == 0f)
            {
                location = AlignLocation(layoutRectangle.Location, layoutRectangle.Size, textSize, pdfStringFormat);
                if (!pdfFontBase.IsSimulateBold)
                {
                    Canvas().DrawString(text, pdfFontBase, pdfBrush, location, pdfStringFormat);
                }
                else
                {
                    Canvas().DrawString(text, pdfFontBase, CreatePen(pdfBrush, pdfFontBase.Size), pdfBrush, location, pdfStringFormat);
                }
            }
            else
            {
                if (layoutRectangle.Height == 0f)
                {
                    // A zero height with a non-zero width gets one line of the GDI+ font height,
                    // so the box is not empty vertically.
                    layoutRectangle.Height = font.Height;
                }

                if (!pdfFontBase.IsSimulateBold)
                {
                    Canvas().DrawString(text, pdfFontBase, pdfBrush, layoutRectangle, pdfStringFormat);
                }
                else
                {
                    Canvas().DrawString(text, pdfFontBase, CreatePen(pdfBrush, pdfFontBase.Size), pdfBrush, layoutRectangle, pdfStringFormat);
                }
            }
        }
        else if (layoutRectangle.Width == 0f && layoutRectangle.Height == 0f)
        {
            // A fresh default format is passed only to read its alignment for positioning; it is
            // not handed to the draw call.
            location = AlignLocation(layoutRectangle.Location, layoutRectangle.Size, textSize, new PdfStringFormat());
            if (!pdfFontBase.IsSimulateBold)
            {
                Canvas().DrawString(text, pdfFontBase, pdfBrush, location);
            }
            else
            {
                Canvas().DrawString(text, pdfFontBase, CreatePen(pdfBrush, pdfFontBase.Size), pdfBrush, location);
            }
        }
        else
        {
            if (layoutRectangle.Height == 0f)
            {
                layoutRectangle.Height = font.Height;
            }

            if (!pdfFontBase.IsSimulateBold)
            {
                Canvas().DrawString(text, pdfFontBase, pdfBrush, layoutRectangle);
            }
            else
            {
                Canvas().DrawString(text, pdfFontBase, CreatePen(pdfBrush, pdfFontBase.Size), pdfBrush, layoutRectangle, pdfStringFormat);
            }
        }

        Restore();
    }

    /// <summary>
    /// Same flow as DrawString3, but honours a caller StringFormat. It also decides between point
    /// drawing and box drawing from the format's flags and alignment, and can spread extra width as
    /// character spacing.
    /// </summary>
    public void DrawString2(string text, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format)
    {
        PdfBrush pdfBrush = null;
        PdfStringFormat pdfStringFormat = null;
        PdfFontBase pdfFontBase = null;
        SizeF textSize = default(SizeF);
        float scale = 0f;
        StringFormatFlags stringFormatFlags = default(StringFormatFlags);
        bool drawAtPoint = false;
        PointF location = default(PointF);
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
            // The parameter name reported in the exception is "strFormat", not "format".
            throw new ArgumentNullException("strFormat");
        }

        Save();
        pdfBrush = ConvertBrush(brush);
        pdfStringFormat = ConvertStringFormat(format);
        pdfFontBase = WrapFont(text, font);
        // These assignments are overwritten by the MeasureString call, which sets both textSize
        // through its out parameter and scale.
        textSize = layoutRectangle.Size;
        scale = 1f;
        scale = MeasureString(text, pdfFontBase, layoutRectangle, out textSize, pdfStringFormat);
        if (scale != 1f)
        {
            // ConvertStringFormat may return null, so a format is created here before the scaling
            // factor is set.
            if (pdfStringFormat == null)
            {
                pdfStringFormat = new PdfStringFormat();
            }

            pdfStringFormat.HorizontalScalingFactor = scale * 100f;
        }

        // GDI+ text laid out with NoWrap, LineLimit and NoClip, no trimming and near/near
        // alignment behaves like text drawn at a point. All four conditions must hold before the
        // rectangle is ignored.
        stringFormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
        drawAtPoint = (format.FormatFlags & stringFormatFlags) == stringFormatFlags
            && format.Trimming == StringTrimming.None
            && format.Alignment == StringAlignment.Near
            && format.LineAlignment == StringAlignment.Near;
        // Extra spacing is only added when the box is wider than the measured text and the text
        // splits on whitespace into more than one piece. A single word is never stretched.
        if (layoutRectangle.Width > pdfFontBase.MeasureString(text, pdfStringFormat).Width && text.Split((char[])null).Length > 1)
        {
            // The index returned here is not used by the spacing calculation.
            TextScanner.IndexOfAnyChar(text, TextScanner.WhitespaceChars);
            float textWidth = pdfFontBase.MeasureString(text, pdfStringFormat).Width;
            // The surplus width is divided by the character count rather than the gap count, for
            // example box 200, text 150 and 10 characters gives 5 per character.
            pdfStringFormat.CharacterSpacing = (layoutRectangle.Width - textWidth) / text.Length;
        }

        if ((layoutRectangle.Width == 0f && layoutRectangle.Height == 0f) || drawAtPoint)
        {
            // Point drawing also happens when the rectangle is empty; AlignLocation then adds
            // nothing for size because boundsSize is zero.
            location = AlignLocation(layoutRectangle.Location, layoutRectangle.Size, textSize, pdfStringFormat);
            if (!pdfFontBase.IsSimulateBold)
            {
                Canvas().DrawString(text, pdfFontBase, pdfBrush, location, pdfStringFormat);
            }
            else
            {
                Canvas().DrawString(text, pdfFontBase, CreatePen(pdfBrush, pdfFontBase.Size), pdfBrush, location.X, location.Y, pdfStringFormat);
            }
        }
        else
        {
            // As in DrawString3, the width is stretched by the inverse of the scale factor. When
            // scale is 1 the width is unchanged.
            layoutRectangle.Width /= scale;
            if (layoutRectangle.Width == 0f)
            {
                // A zero width takes the measured text width. The height fix-up runs only when the
                // width was non-zero, so a box of zero width and non-zero height keeps its height.
                layoutRectangle.Width = textSize.Width;
            }
            else if (layoutRectangle.Height == 0f)
            {
                layoutRectangle.Height = textSize.Height;
            }

            // A negative width after adjustment skips drawing entirely, but Restore still runs.
            if (layoutRectangle.Width > 0f)
            {
                if (!pdfFontBase.IsSimulateBold)
                {
                    Canvas().DrawString(text, pdfFontBase, pdfBrush, layoutRectangle, pdfStringFormat);
                }
                else
                {
                    Canvas().DrawString(text, pdfFontBase, CreatePen(pdfBrush, pdfFontBase.Size), pdfBrush, layoutRectangle, pdfStringFormat);
                }
            }
        }

        Restore();
    }

    /// <summary>
    /// Text drawn rotated by angle degrees. The canvas is translated to the aligned location and
    /// rotated there, so the string is drawn at the origin of the rotated space. Measurement,
    /// scaling and spacing match DrawString2.
    /// </summary>
    public void DrawRotatedString(string text, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format, float angle)
    {
        PdfBrush pdfBrush = null;
        PdfStringFormat pdfStringFormat = null;
        PdfFontBase pdfFontBase = null;
        SizeF textSize = default(SizeF);
        float scale = 0f;
        StringFormatFlags stringFormatFlags = default(StringFormatFlags);
        bool drawAtPoint = false;
        PointF location = default(PointF);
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
            throw new ArgumentNullException("strFormat");
        }

        Save();
        pdfBrush = ConvertBrush(brush);
        pdfStringFormat = ConvertStringFormat(format);
        pdfFontBase = WrapFont(text, font);
        textSize = layoutRectangle.Size;
        scale = 1f;
        scale = MeasureString(text, pdfFontBase, layoutRectangle, out textSize, pdfStringFormat);
        if (scale != 1f)
        {
            if (pdfStringFormat == null)
            {
                pdfStringFormat = new PdfStringFormat();
            }

            pdfStringFormat.HorizontalScalingFactor = scale * 100f;
        }

        stringFormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
        drawAtPoint = (format.FormatFlags & stringFormatFlags) == stringFormatFlags
            && format.Trimming == StringTrimming.None
            && format.Alignment == StringAlignment.Near
            && format.LineAlignment == StringAlignment.Near;
        if (layoutRectangle.Width > pdfFontBase.MeasureString(text, pdfStringFormat).Width && text.Split((char[])null).Length > 1)
        {
            TextScanner.IndexOfAnyChar(text, TextScanner.WhitespaceChars);
            float textWidth = pdfFontBase.MeasureString(text, pdfStringFormat).Width;
            pdfStringFormat.CharacterSpacing = (layoutRectangle.Width - textWidth) / text.Length;
        }

        if ((layoutRectangle.Width == 0f && layoutRectangle.Height == 0f) || drawAtPoint)
        {
            location = AlignLocation(layoutRectangle.Location, layoutRectangle.Size, textSize, pdfStringFormat);
            // When IsBuffered() is true, right-to-left is switched off on the format before
            // drawing.
            if (IsBuffered())
            {
                pdfStringFormat.RightToLeft = false;
            }

            // The inner canvas Save/Restore limits the translate and rotate to this one string.
            // The outer Save/Restore still covers brush state.
            Canvas().Save();
            Canvas().TranslateTransform(location.X, location.Y);
            Canvas().RotateTransform(angle);
            if (!pdfFontBase.IsSimulateBold)
            {
                // Drawing at PointF.Empty without the format means alignment takes effect only
                // through the location computed above.
                Canvas().DrawString(text, pdfFontBase, pdfBrush, PointF.Empty);
            }
            else
            {
                Canvas().DrawString(text, pdfFontBase, CreatePen(pdfBrush, pdfFontBase.Size), pdfBrush, PointF.Empty);
            }

            Canvas().Restore();
        }
        else
        {
            layoutRectangle.Width /= scale;
            if (layoutRectangle.Width == 0f)
            {
                layoutRectangle.Width = textSize.Width;
            }
            else if (layoutRectangle.Height == 0f)
            {
                layoutRectangle.Height = textSize.Height;
            }

            // In the box branch the rectangle is reduced to an aligned anchor point too, so the
            // rotated text is not laid out or wrapped inside the box.
            location = AlignLocation(layoutRectangle.Location, layoutRectangle.Size, textSize, pdfStringFormat);
            if (angle < 0f && -angle > 180f)
            {
                // Angles below -180 are shifted by 180, for example -200 becomes -20. Angles from
                // -180 up to any positive value are used as given.
                angle = 180f + angle;
            }

            if (layoutRectangle.Width > 0f)
            {
                Canvas().Save();
                Canvas().TranslateTransform(location.X, location.Y);
                Canvas().RotateTransform(angle);
                if (!pdfFontBase.IsSimulateBold)
                {
                    Canvas().DrawString(text, pdfFontBase, pdfBrush, PointF.Empty);
                }
                else
                {
                    Canvas().DrawString(text, pdfFontBase, CreatePen(pdfBrush, pdfFontBase.Size), pdfBrush, PointF.Empty);
                }

                Canvas().Restore();
            }
        }

        Restore();
    }

    /// <summary>
    /// Shifts a top-left point inside a box according to the format's horizontal and vertical
    /// alignment and returns the shifted copy. Left and top alignments, and any other values, leave
    /// the point unchanged.
    /// </summary>
    private PointF AlignLocation(PointF location, SizeF boundsSize, SizeF textSize, PdfStringFormat format)
    {
        PointF result = location;
        switch (format.Alignment)
        {
            case PdfTextAlignment.Center:
                // Center moves by half the box width, not by half the difference from the text
                // width, for example box 100 gives X + 50.
                result.X += boundsSize.Width / 2f;
                break;
            case PdfTextAlignment.Right:
                // Right shifts by the spare width only when the text fits, for example box 100 and
                // text 60 gives X + 40. Wider text keeps the original X.
                if (boundsSize.Width > textSize.Width)
                {
                    result.X += boundsSize.Width - textSize.Width;
                }

                break;
        }

        switch (format.LineAlignment)
        {
            case PdfVerticalAlignment.Middle:
                // Middle moves by half the box height, mirroring the Center case.
                result.Y += boundsSize.Height / 2f;
                break;
            case PdfVerticalAlignment.Bottom:
                if (boundsSize.Height > textSize.Height)
                {
                    result.Y += boundsSize.Height - textSize.Height;
                }

                break;
        }

        return result;
    }

    /// <summary>
    /// Ends a GDI+ graphics container and brings the PDF canvas back to the state saved for that
    /// container.
    /// </summary>
    public void RestoreContainer(GraphicsContainer container)
    {
        PdfGraphicsState pdfGraphicsState = null;
        if (container == null)
        {
            throw new ArgumentNullException("container");
        }

        Canvas().AssertGraphicsState("container");
        // The "as" cast yields null when the stored entry is not a PdfGraphicsState, and then only
        // the GDI+ side is ended.
        pdfGraphicsState = (savedStates[container] as PdfGraphicsState);
        if (pdfGraphicsState != null)
        {
            Canvas().Restore(pdfGraphicsState);
        }

        Graphics().EndContainer(container);
        // Marking clip, brush and pending save as changed makes later drawing rebuild those PDF
        // states instead of trusting values cached before the restore.
        clipChanged = true;
        brushDirty = true;
        hasPendingSave = true;
        // Re-assigning the current transform to itself pushes the GDI+ transform, as it is after
        // EndContainer, back onto the PDF canvas.
        Transform(Transform());
    }

    /// <summary>
    /// Fills a polygon with the converted brush. The fillMode and tension arguments are not passed
    /// to the canvas, and no Save/Restore surrounds the call.
    /// </summary>
    public void FillPolygon(Brush brush, PointF[] points, FillMode fillMode, float tension)
    {
        PdfBrush pdfBrush = null;
        if (brush == null)
        {
            throw new ArgumentNullException("brush");
        }

        pdfBrush = ConvertBrush(brush);
        Canvas().DrawPolygon(pdfBrush, points);
    }

    public void FillEllipse(Brush brush, RectangleF rect)
    {
        PdfBrush pdfBrush = null;
        if (brush == null)
        {
            throw new ArgumentNullException("brush");
        }

        Save();
        pdfBrush = ConvertBrush(brush);
        Canvas().DrawEllipse(pdfBrush, rect);
        Restore();
    }

    public void FillPath(Brush brush, GraphicsPath path)
    {
        PdfBrush pdfBrush = null;
        PdfPath pdfPath = null;
        if (brush == null)
        {
            throw new ArgumentNullException("brush");
        }

        if (path == null)
        {
            throw new ArgumentNullException("path");
        }

        Save();
        pdfBrush = ConvertBrush(brush);
        // The GDI+ path is rebuilt from its point and type arrays, so the PDF path follows the
        // same segments and subpaths as the GDI+ path.
        pdfPath = new PdfPath(path.PathPoints, path.PathTypes);
        Canvas().DrawPath(pdfBrush, pdfPath);
        Restore();
    }

    public void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
        PdfBrush pdfBrush = null;
        RectangleF rect = default(RectangleF);
        if (brush == null)
        {
            throw new ArgumentNullException("brush");
        }

        Save();
        // The loose coordinates are packed into a bounding rectangle; the angles go unchanged to
        // the canvas pie call.
        rect = new RectangleF(x, y, width, height);
        pdfBrush = ConvertBrush(brush);
        Canvas().DrawPie(pdfBrush, rect, startAngle, sweepAngle);
        Restore();
    }

    /// <summary>
    /// Unlike the four-argument overload, this one checks points for null and brackets the fill
    /// with Save and Restore.
    /// </summary>
    public void FillPolygon(Brush brush, PointF[] points)
    {
        PdfBrush pdfBrush = null;
        if (brush == null)
        {
            throw new ArgumentNullException("brush");
        }

        if (points == null)
        {
            throw new ArgumentNullException("points");
        }

        Save();
        pdfBrush = ConvertBrush(brush);
        Canvas().DrawPolygon(pdfBrush, points);
        Restore();
    }
}
