/*
 * Renders text and bitmap records of a played-back metafile onto the drawing context, reading GDI
 * state such as text alignment, colors, brush, mapping mode and character spacing from the device
 * context. BuildStringFormat measures a string with the native handle and shifts the draw position
 * to match the alignment flags, and DrawTextLine then either adds the string to the clip path or
 * paints it with the text color. DrawBitmap builds an image from native bits and draws it with or
 * without the raster operation, depending on the selected brush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Native;
using LanvoDex.Actions;

internal partial class EmfRecordPlayer : GraphicsRendererBase
{
    /// <summary>
    /// Builds the string format for the text and moves its position according to the current text alignment.
    /// </summary>
    /// <param name="text">Specifies the text string to be measured.</param>
    /// <param name="fontInfo">Metrics of the font used for the text.</param>
    /// <param name="newPosition">Location of the text, adjusted to the alignment.</param>
    /// <returns>The StringFormat for the text.</returns>
    private StringFormat BuildStringFormat(String text, FontMetricsInfo fontInfo, ref PointF newPosition)
    {
        StringFormat strFormat;

        if (text == null)
            throw new ArgumentNullException(PdfNamedAction.b("画㰗㙙잛等惝ᜟᚡ攣", 17));

        IntSize ret = new IntSize();
        // The width comes back in page units, so it is scaled to document X before it is used to
        // shift the position horizontally.
        GdiNative.GetTextExtentPoint32(DeviceContext().GetHdc(), text, text.Length, out ret);
        // Retrieves text metrics
        float textWidth = ScalePageToDocumentX((float)ret.Width);
        TA_TEXT_ALIGN align = DeviceContext().GetTextAlign();
        // Cloning gives the method its own instance to set alignment and flags on; the caller
        // receives and owns it.
        strFormat = StringFormat.GenericTypographic.Clone() as StringFormat;

        // With TA_UPDATECP set, the passed position is discarded and the device context's current
        // position, transformed to device space, is used instead.
        if ((align & TA_TEXT_ALIGN.TA_UPDATECP) > 0)
        {
            newPosition = TransformPointToDevice(DeviceContext().GetCurrentPosition());
        }

        // Masking with the combined baseline bits leaves exactly one of top, bottom or baseline,
        // so at most one branch below matches.
        TA_TEXT_ALIGN vertAlign = align & TA_TEXT_ALIGN.TA_BASELINE;
        if (vertAlign == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            float offset = fontInfo.Metrics.Height - fontInfo.Metrics.Descent;
            newPosition.Y -= offset;
            strFormat.LineAlignment = StringAlignment.Far;
        }
        else if (vertAlign == TA_TEXT_ALIGN.TA_TOP)
        {
            strFormat.LineAlignment = StringAlignment.Near;
        }
        else if (vertAlign == TA_TEXT_ALIGN.TA_BASELINE)
        {
            Font aFont = Font;
            // The ascent in points is size divided by em height times cell ascent, e.g. 12pt with
            // em 2048 and ascent 1854 gives about 10.86, so Y moves up about 11.36 including the
            // half-point offset; this uses the Font property, not fontInfo.
            float lineSpace = (aFont.SizeInPoints /
               aFont.FontFamily.GetEmHeight(aFont.Style)) *
               aFont.FontFamily.GetCellAscent(aFont.Style);
            newPosition.Y -= lineSpace + 0.5f;
            strFormat.LineAlignment = StringAlignment.Center;

        }

        // The same masking idea: the center bits yield left, right or center. With center and a
        // width of 40, X moves left by 20.
        TA_TEXT_ALIGN horzAlign = align & TA_TEXT_ALIGN.TA_CENTER;
        if (horzAlign == TA_TEXT_ALIGN.TA_CENTER)
        {
            strFormat.Alignment = StringAlignment.Center;
            // Center the x.y position
            newPosition.X -= textWidth / 2;
        }
        else if (horzAlign == TA_TEXT_ALIGN.TA_RIGHT)
        {
            strFormat.Alignment = StringAlignment.Far;
            newPosition.X -= textWidth;
        }
        else if (horzAlign == TA_TEXT_ALIGN.TA_LEFT)
        {
            strFormat.Alignment = StringAlignment.Near;
        }

        if ((align & TA_TEXT_ALIGN.TA_RTLREADING) > 0)
        {
            strFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        return strFormat;
    }
    /// <summary>
    /// Writes a character string at the specified location, using the 
    /// currently selected font, background color, and text color.
    /// </summary>
    /// <param name="text">Pointer to the character buffer containing the characters to be drawn.</param>
    /// <param name="stringFormat">Font format </param>
    /// <param name="rect">Logical rectangle where output is formatted.</param>
    /// <param name="fontInfo">Metrics of the font used for the text.</param>
    /// <param name="array">Character widths, or null.</param>
    private void DrawTextLine(string text, StringFormat stringFormat,
                   RectangleF rect, FontMetricsInfo fontInfo, float[] array)
    {
        if (text == null)
            throw new ArgumentNullException(PdfNamedAction.b("画㰗㙙잛等惝ᜟᚡ攣", 14));
        if (stringFormat == null)
            throw new ArgumentNullException(PdfNamedAction.b("画㰗㙙잛等惝ᜟᚡ攣", 14));

        Font font;
        // The renderer's own Font takes precedence over the font selected in the device context.
        if (Font != null)
            font = Font;
        else
            font = DeviceContext().GetFont();

        // While a text clip is active the string is added to the clip path as outlines and nothing
        // is painted.
        if (DeviceContext().IsTextClip() && font != null)
        {
            DeviceContext().GetPath().AddString(text, font.FontFamily, (int)font.Style,
                font.SizeInPoints, rect.Location, stringFormat);
            return;
        }
        if (font == null)
            return;

        Brush lobjBrush = new SolidBrush(DeviceContext().GetTextColor());
        try
        {
            // This changes the caller's StringFormat: with a widths array, right-to-left text that
            // is not near-aligned is forced to far alignment.
            if (array != null && stringFormat.Alignment != StringAlignment.Near &&
                (stringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
            {
                stringFormat.Alignment = StringAlignment.Far;
            }

            // SpaceBetSingleChar wins over the device context's character spacing; the plain
            // overload is used only when both are zero.
            if (SpaceBetSingleChar != 0)
            {
                Context.DrawString(text, font, lobjBrush, rect, stringFormat, SpaceBetSingleChar);
            }
            else if (DeviceContext().GetCharacterSpacing() != 0)
            {
                Context.DrawString(text, font, lobjBrush, rect, stringFormat, DeviceContext().GetCharacterSpacing());
            }
            else
            {
                Context.DrawString(text, font, lobjBrush, rect, stringFormat);
            }
        }
        finally
        {
            if (lobjBrush != null)
                lobjBrush.Dispose();
        }

        // After any draw while the device context has non-zero spacing, its stored state is
        // applied back to the drawing context.
        if (DeviceContext().GetCharacterSpacing() != 0)
        {
            Context.ApplyState(DeviceContext().GetState());
        }
    }

    /// <summary>
    /// Gets the current mapping mode.
    /// </summary>
    /// <returns>The mapping mode of the device context.</returns>
    private MAPPING_MODE GetMappingMode()
    {
        int ret = GdiNative.GetMapMode(DeviceContext().GetHdc());
        return (MAPPING_MODE)ret;
    }

    private byte[] CopyBytesFromPointer(IntPtr ptr, int size)
    {
        byte[] bits = new byte[size];
        // A zero pointer yields an all-zero array of the requested length instead of a copy.
        if (ptr != IntPtr.Zero)
        {
            Marshal.Copy(ptr, bits, 0, size);
        }
        return bits;
    }

    private void DrawBitmap(int bmpWidth, uint bmpHeight, IntPtr bmpMem, IntPtr lpbmi,
            RectangleF destRect, RectangleF srcRect, RASTER_CODE dwRop, int alpha)
    {
        Bitmap image = null;
        // The image is built only when both the bitmap and the destination have positive sizes.
        if (bmpWidth > 0 && bmpHeight > 0 && destRect.Width > 0 && destRect.Height > 0)
        {
            image = CreateBitmap(bmpWidth, bmpHeight, bmpMem, lpbmi, alpha);
        }
        if (destRect.Height > 0)
        {
            PointF location = destRect.Location;
            // A vertical span is recorded only for destinations with positive height whose top is
            // not at Y = 0.
            if (location.Y != 0)
            {
                PointF point = destRect.Location;
                VerticalSpan span = new VerticalSpan(point.Y, destRect.Height);
                this.BrushState.AddSpan(span);
            }
        }
        if (DeviceContext().GetBrush() is SolidBrush)
        {
            Color bcolor = (DeviceContext().GetBrush() as SolidBrush).Color;
            // A fully transparent solid brush draws the image plainly, without the brush or the
            // raster operation.
            if (bcolor.A == 0)
            {
                Context.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
            }
            else
            {
                Context.DrawImage(image, DeviceContext().GetBrush(), destRect, srcRect, (uint)dwRop);
            }
        }
        else
        {
            Context.DrawImage(image, DeviceContext().GetBrush(), destRect, srcRect, (uint)dwRop);
        }
        if (image != null)
            image.Dispose();
    }

    private float ComputeAngleDegrees(MwtRecord record)
    {
        double asin;
        float erg;
        // Only M12 is read; its arc sine in degrees is the rotation, e.g. M12 = 0.5 gives 30, and
        // the result always lies between -90 and 90.
        asin = System.Math.Asin((double)record.Transform.M12);
        erg = (float)(asin * 180 / System.Math.PI);
        return erg;
    }
}
