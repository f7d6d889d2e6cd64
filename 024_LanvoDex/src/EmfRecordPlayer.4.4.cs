/*
 * Turns the device context's text alignment flags into a GDI+ StringFormat and an adjusted drawing
 * origin, draws text either into the open path or onto the surface, and draws bitmaps either
 * directly or through a raster operation. All of these methods read shared state from
 * GetDeviceContext(): font, colours, alignment, spacing, fill brush and the open path.
 * CreateTextFormat moves the caller's position through its ref parameter, and DrawTextString
 * consumes a StringFormat of the kind it builds.
 */
using System;
using System.Drawing;

internal partial class EmfRecordPlayer : ByteSizes
{
    /// <summary>
    /// Measures the text with GDI on the device context's handle, then moves the position so GDI+
    /// draws at the spot GDI alignment would use.
    /// </summary>
    private System.Drawing.StringFormat CreateTextFormat(string text, TextLayout layout, ref System.Drawing.PointF position)
    {
        if (text == null)
            throw new System.ArgumentNullException("textOut");
        SizeRecord calculatedSize;
        GdiFunctions.GetTextExtentPoint32(GetDeviceContext().Handle, text, text.Length, out calculatedSize);
        // GetTextExtentPoint32 reports logical units, so the width is transformed into the same
        // space as position before it is used to shift X.
        float calculatedWidth = TransformWidth((float)calculatedSize.Width);
        LanvoDex.Native.TA_TEXT_ALIGN textAlign = GetDeviceContext().TextAlign;
        // The clone keeps the alignment changes below off the shared GenericTypographic instance.
        System.Drawing.StringFormat format = System.Drawing.StringFormat.GenericTypographic.Clone() as System.Drawing.StringFormat;
        if ((textAlign & LanvoDex.Native.TA_TEXT_ALIGN.TA_UPDATECP) > 0)
        {
            // With update-current-position set, the caller's position is ignored and replaced by
            // the transformed current position.
            position = TransformPoint(GetDeviceContext().CurrentPosition);
        }

        // Masking with TA_CENTER keeps only the horizontal alignment field, because in GDI
        // TA_CENTER covers both horizontal bits.
        LanvoDex.Native.TA_TEXT_ALIGN render_TA_Horizontal = (textAlign & LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER);
        if (render_TA_Horizontal == LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER)
        {
            format.Alignment = System.Drawing.StringAlignment.Center;
            // For example, at X = 100 with a width of 40, centring moves X to 80 and right
            // alignment moves it to 60.
            position.X = position.X - calculatedWidth / 2;
        }
        else if (render_TA_Horizontal == LanvoDex.Native.TA_TEXT_ALIGN.TA_RIGHT)
        {
            format.Alignment = System.Drawing.StringAlignment.Far;
            position.X = position.X - calculatedWidth;
        }
        else if (render_TA_Horizontal == LanvoDex.Native.TA_TEXT_ALIGN.TA_LEFT)
        {
            format.Alignment = System.Drawing.StringAlignment.Near;
        }

        // Masking with TA_BASELINE keeps only the vertical alignment field, which is checked for
        // baseline, bottom or top.
        LanvoDex.Native.TA_TEXT_ALIGN render_TA_BaseLine = (textAlign & LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE);
        if ((render_TA_BaseLine == LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE))
        {
            System.Drawing.Font curFont = CurrentFont;
            // The ascent in points is the size divided by the em height, times the cell ascent.
            // For example, 12 pt with an em of 2048 and an ascent of 1854 gives about 10.86.
            float ascent = curFont.SizeInPoints / curFont.FontFamily.GetEmHeight(curFont.Style) * curFont.FontFamily.GetCellAscent(curFont.Style);
            position.Y -= ascent + 0.5f;

            format.LineAlignment = System.Drawing.StringAlignment.Center;
        }
        else if (render_TA_BaseLine == LanvoDex.Native.TA_TEXT_ALIGN.TA_BOTTOM)
        {
            float descent;

            descent = layout.Bounds.Height - layout.Bounds.Descent;
            position.Y -= descent;
            format.LineAlignment = System.Drawing.StringAlignment.Far;
        }
        else if (render_TA_BaseLine == LanvoDex.Native.TA_TEXT_ALIGN.TA_TOP)
        {
            format.LineAlignment = System.Drawing.StringAlignment.Near;
        }

        if ((textAlign & LanvoDex.Native.TA_TEXT_ALIGN.TA_RTLREADING) > 0)
        {
            format.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
        }
        return format;
    }

    /// <summary>
    /// The font falls back to the device context's font when CurrentFont is null. Nothing is drawn
    /// when both are null.
    /// </summary>
    private void DrawTextString(string text, System.Drawing.StringFormat format, System.Drawing.RectangleF layoutRect, TextLayout layout, float[] characterWidths)
    {
        if (text == null)
            throw new System.ArgumentNullException("textOut");
        if (format == null)
            throw new System.ArgumentNullException("textOut");
        System.Drawing.Font font;
        if (CurrentFont == null)
            font = GetDeviceContext().Font;
        else
            font = CurrentFont;

        // While a path is open, the text only becomes path geometry and no brush is used.
        if (GetDeviceContext().IsPathOpen && font != null)
        {
            GetDeviceContext().Path.AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, layoutRect.Location, format);
            return;
        }
        if (font == null)
            return;

        // A new brush in the current text colour is made on each call and disposed in the finally
        // block, even if drawing throws.
        System.Drawing.Brush pen = new System.Drawing.SolidBrush(GetDeviceContext().TextColor);
        try
        {
            if (characterWidths != null && format.Alignment != System.Drawing.StringAlignment.Near && (format.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0)
            {
                format.Alignment = System.Drawing.StringAlignment.Far;
            }

            // CharacterExtra takes precedence over the device context's character spacing. Plain
            // DrawString is used only when both are zero.
            if (CharacterExtra != 0f)
                GetSurface().DrawString(text, font, pen, layoutRect, format, CharacterExtra);
            else if (GetDeviceContext().CharacterSpacing == 0.0f)
                GetSurface().DrawString(text, font, pen, layoutRect, format);
            else
                GetSurface().DrawString(text, font, pen, layoutRect, format, GetDeviceContext().CharacterSpacing);
        }
        finally
        {
            if (pen != null)
                pen.Dispose();
        }

        // After drawing with character spacing, the device context's state is applied to the
        // surface again.
        if (GetDeviceContext().CharacterSpacing != 0.0f)
            GetSurface().ApplyState(GetDeviceContext().State);
    }

    private LanvoDex.Native.MAPPING_MODE GetMappingMode()
    {
        return (LanvoDex.Native.MAPPING_MODE)GdiFunctions.GetMapMode(GetDeviceContext().Handle);
    }

    private byte[] ToByteArray(System.IntPtr source, int length)
    {
        // The returned array is zero-filled when source is IntPtr.Zero, so callers always get
        // length bytes.
        byte[] bmpBits = new byte[length];
        if (source != System.IntPtr.Zero)
        {
            System.Runtime.InteropServices.Marshal.Copy(source, bmpBits, 0, length);
        }
        return bmpBits;
    }

    private void DrawBitmap(int width, uint height, System.IntPtr bitmapInfo, System.IntPtr bits, System.Drawing.RectangleF destRect, System.Drawing.RectangleF srcRect, LanvoDex.Native.RASTER_CODE rasterCode, int colorUsage)
    {
        System.Drawing.Bitmap bitmap = null;
        // The bitmap is built only for positive source and destination sizes. Otherwise null is
        // passed on to the drawing calls below.
        if (width > 0 && height > 0 && destRect.Width > 0 && destRect.Height > 0)
        {
            bitmap = CreateBitmap(width, height, bitmapInfo, bits, colorUsage);
        }

        // Records the destination's vertical span in the pen table when the height is positive and
        // Y is nonzero.
        if (destRect.Height > 0 && destRect.Location.Y != 0f)
        {
            PointF location = destRect.Location;
            BoundsRect locationDesc = new BoundsRect(location.Y, destRect.Height);
            GetPenTable().Add(locationDesc);
        }

        // A fully transparent solid fill brush makes the image draw as is. Any other brush goes
        // through DrawModifiedImg with the raster code.
        if ((GetDeviceContext().FillBrush is SolidBrush) && (GetDeviceContext().FillBrush as SolidBrush).Color.A == 0)
        {
            GetSurface().DrawImage(bitmap, destRect, srcRect, System.Drawing.GraphicsUnit.Pixel);
        }
        else
        {
            GetSurface().DrawModifiedImg(bitmap, GetDeviceContext().FillBrush, destRect, srcRect, (uint)rasterCode);
        }

        if (bitmap != null)
        {
            bitmap.Dispose();
        }
    }

    private float GetArcSineDegrees(RotationInfo rotation)
    {
        // Asin returns a value from -90 to 90 degrees: a sine of 0.5 gives 30, so 150 degrees
        // cannot be told apart from 30.
        float calculatedDegree = (float)(Math.Asin((double)rotation.Matrix.Sine) * 180 / Math.PI);
        return calculatedDegree;
    }

}
