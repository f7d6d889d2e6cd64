/*
 * Turns GDI-style text and bitmap drawing into calls on a canvas, reading settings from the
 * current device context. GetStringFormat measures the text with GDI, reads the context's
 * text-alignment flags, and returns a copied typographic StringFormat while moving the caller's
 * point by ref to match. DrawString takes a format and either adds the text to an open path or
 * paints it with the context's text color and spacing. DrawBitmap builds a bitmap from DIB header
 * and bit pointers, records its vertical span in the brush cache, and draws it with or without a
 * raster operation. Smaller helpers read the mapping mode, copy unmanaged bytes and turn a slope
 * vector into degrees.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.ColorSpace;
using LanvoDex.Native;

internal partial class EmfRecordRenderer : DataSizes
{
    private StringFormat GetStringFormat(string text, FontHandle fontHandle, ref PointF point)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfICCColor.b("是收也任及盬䈮⥯㙱\u3572㥳扵告百\u05c8籊Ҿᆬᭆ㹀筂々\u07c4༆ӈ", 10));
        }
        SizeRecord size;
        // The GDI extent is in logical units, so the width is converted to device units before the
        // point is shifted by it.
        GdiNative.GetTextExtentPoint32(GetDeviceContext().GetHdc(), text, text.Length, out size);
        float width = LogicalToDeviceWidth(size.Width);
        TA_TEXT_ALIGN textAlign = GetDeviceContext().GetTextAlign();
        // A clone is taken so that changing its alignment and flags leaves the shared
        // GenericTypographic instance untouched.
        StringFormat result = StringFormat.GenericTypographic.Clone() as StringFormat;
        if ((textAlign & TA_TEXT_ALIGN.TA_UPDATECP) != 0)
        {
            // With update-current-position set, the given point is replaced by the context's
            // current position, so the incoming value is ignored.
            point = TransformPoint(GetDeviceContext().GetCurrentPosition());
        }
        TA_TEXT_ALIGN horizontalAlign = textAlign & TA_TEXT_ALIGN.TA_CENTER;
        if (horizontalAlign == TA_TEXT_ALIGN.TA_CENTER)
        {
            result.Alignment = StringAlignment.Center;
            // Moves the anchor left by half the measured width; for example, a width of 40 moves X
            // left by 20.
            point.X -= width / 2f;
        }
        else if (horizontalAlign == TA_TEXT_ALIGN.TA_RIGHT)
        {
            result.Alignment = StringAlignment.Far;
            point.X -= width;
        }
        else if (horizontalAlign == TA_TEXT_ALIGN.TA_LEFT)
        {
            result.Alignment = StringAlignment.Near;
        }
        TA_TEXT_ALIGN verticalAlign = textAlign & TA_TEXT_ALIGN.TA_BASELINE;
        if (verticalAlign == TA_TEXT_ALIGN.TA_BASELINE)
        {
            Font font = currentFont;
            // Ascent in points is the size scaled by cell ascent over em height; for example, 12
            // points with em 2048 and ascent 1854 gives about 10.86, and then 0.5 more is taken
            // off Y.
            float ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
            point.Y -= ascent + 0.5f;
            result.LineAlignment = StringAlignment.Center;
        }
        else if (verticalAlign == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            // The bottom case uses the font handle's metrics, where height minus ascent gives the
            // descent, rather than the font's family metrics.
            float descent = fontHandle.Metrics.Height - fontHandle.Metrics.Ascent;
            point.Y -= descent;
            result.LineAlignment = StringAlignment.Far;
        }
        else if (verticalAlign == TA_TEXT_ALIGN.TA_TOP)
        {
            result.LineAlignment = StringAlignment.Near;
        }
        if ((textAlign & TA_TEXT_ALIGN.TA_RTLREADING) != 0)
        {
            result.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        return result;
    }

    private void DrawString(string text, StringFormat format, RectangleF bounds, FontHandle fontHandle, float[] characterWidths)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfICCColor.b("", 16));
        }
        if (format == null)
        {
            throw new ArgumentNullException(PdfICCColor.b("", 16));
        }
        // Falls back to the device context's font when no current font is set.
        Font font = currentFont != null ? currentFont : GetDeviceContext().GetFont();
        if (GetDeviceContext().IsPathOpen() && font != null)
        {
            // While a path is open, the text becomes an outline in that path and nothing is
            // painted.
            GetDeviceContext().GetPath().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
            return;
        }
        // With no font at all, nothing is drawn, and the graphics state is not reapplied.
        if (font == null)
        {
            return;
        }
        using (Brush brush = new SolidBrush(GetDeviceContext().GetTextColor()))
        {
            RectangleF layoutBounds = bounds;
            if (characterWidths != null)
            {
                bool rightToLeft = (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;
                if (format.Alignment != StringAlignment.Near && rightToLeft)
                {
                    float totalWidth = 0f;
                    foreach (float characterWidth in characterWidths)
                    {
                        totalWidth += characterWidth;
                    }
                    if (format.Alignment == StringAlignment.Center)
                    {
                        // The leftover width (bounds width minus the summed character widths) is
                        // split in half to centre the run manually.
                        layoutBounds.X += (layoutBounds.Width - totalWidth) / 2f;
                        format.Alignment = StringAlignment.Near;
                    }
                    else
                    {
                        bool alignToEnd = rightToLeft
                            ? format.Alignment == StringAlignment.Near
                            : format.Alignment == StringAlignment.Far;
                        if (alignToEnd)
                        {
                            layoutBounds.X += layoutBounds.Width - totalWidth;
                        }
                    }
                    // Because this branch only runs for right-to-left text, the alignment ends up
                    // as Far.
                    format.Alignment = rightToLeft ? StringAlignment.Far : StringAlignment.Near;
                }
            }
            // Text spacing takes precedence, and the device context's character extra is used only
            // when text spacing is zero.
            if (textSpacing != 0f)
            {
                GetCanvas().DrawString(text, font, brush, layoutBounds, format, textSpacing);
            }
            else if (GetDeviceContext().GetCharacterExtra() != 0f)
            {
                GetCanvas().DrawString(text, font, brush, layoutBounds, format, GetDeviceContext().GetCharacterExtra());
            }
            else
            {
                GetCanvas().DrawString(text, font, brush, layoutBounds, format);
            }
        }
        if (GetDeviceContext().GetCharacterExtra() != 0f)
        {
            // After drawing with character extra, the device context's graphics state is applied
            // to the canvas again.
            GetCanvas().ApplyState(GetDeviceContext().GetGraphicsState());
        }
    }

    private MAPPING_MODE GetMappingMode()
    {
        int mappingMode = GdiNative.GetMapMode(GetDeviceContext().GetHdc());
        return (MAPPING_MODE)mappingMode;
    }

    private byte[] ReadBytes(IntPtr pointer, int length)
    {
        // A zero pointer yields a zero-filled array of the requested length, and a negative length
        // throws an OverflowException.
        byte[] result = new byte[length];
        if (pointer != IntPtr.Zero)
        {
            Marshal.Copy(pointer, result, 0, length);
        }
        return result;
    }

    private void DrawBitmap(int headerSize, uint bitsSize, IntPtr headerPointer, IntPtr bitsPointer, RectangleF destination, RectangleF source, RASTER_CODE rasterOperation, int colorUsage)
    {
        Bitmap bitmap = null;
        // A bitmap is built only when both the header and the bits are non-empty and the
        // destination has positive width and height, so otherwise bitmap stays null.
        if (headerSize > 0 && bitsSize > 0u && destination.Width > 0f && destination.Height > 0f)
        {
            bitmap = CreateBitmapFromDib(headerSize, bitsSize, headerPointer, bitsPointer, colorUsage);
        }
        // A destination whose top is at Y zero records no interval.
        if (destination.Height > 0f && destination.Location.Y != 0f)
        {
            PointF location = destination.Location;
            Interval interval = new Interval(location.Y, destination.Height);
            GetBrushCache().AddInterval(interval);
        }
        SolidBrush solidBrush = GetDeviceContext().GetBrush() as SolidBrush;
        // A solid brush with zero alpha takes the plain draw, and any other brush is passed with
        // the raster code.
        if (solidBrush != null && solidBrush.Color.A == 0)
        {
            GetCanvas().DrawImage(bitmap, destination, source, GraphicsUnit.Pixel);
        }
        else
        {
            GetCanvas().DrawImage(bitmap, GetDeviceContext().GetBrush(), destination, source, (uint)rasterOperation);
        }
        if (bitmap != null)
        {
            bitmap.Dispose();
        }
    }

    private float ComputeAngle(GlyphSlope slope)
    {
        float sine = slope.Vector.Y;
        double value = sine;
        // Asin gives the angle from the vertical component; for example, Y = 0.5 gives 30 degrees,
        // and values outside -1 to 1 give NaN.
        double radians = Math.Asin(value);
        float degrees = (float)(radians * 180.0 / Math.PI);
        return degrees;
    }
}
