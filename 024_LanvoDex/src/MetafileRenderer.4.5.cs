using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class MetafileRenderer : MetafileRecordBase
{
    /// <summary>
    /// Builds the string format for the text alignment of the device context and moves the origin to match it.
    /// </summary>
    /// <param name="text">The string whose text alignment is computed.</param>
    /// <param name="line">The line information holding the font metrics of the text.</param>
    /// <param name="origin">The point where the given string is going to be rendered; it is adjusted to the alignment.</param>
    private StringFormat ComputeStringFormat(string text, TextLineInfo line, ref PointF origin)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 15));
        }
        PointL size;
        GdiNative.GetTextExtentPoint32(GetDeviceContext().GetHandle(), text, text.Length, out size);
        float width = TransformWidth((float)size.X);
        TA_TEXT_ALIGN align = GetDeviceContext().GetTextAlign();
        StringFormat format = StringFormat.GenericTypographic.Clone() as StringFormat;

        if ((align & TA_TEXT_ALIGN.TA_UPDATECP) != 0)
        {
            origin = TransformPoint(GetDeviceContext().GetCurrentPosition());
        }

        TA_TEXT_ALIGN horizontal = align & TA_TEXT_ALIGN.TA_CENTER;
        if (horizontal == TA_TEXT_ALIGN.TA_CENTER)
        {
            format.Alignment = StringAlignment.Center;
            origin.X -= width / 2f;
        }
        else if (horizontal == TA_TEXT_ALIGN.TA_RIGHT)
        {
            format.Alignment = StringAlignment.Far;
            origin.X -= width;
        }
        else if (horizontal == TA_TEXT_ALIGN.TA_LEFT)
        {
            format.Alignment = StringAlignment.Near;
        }

        TA_TEXT_ALIGN vertical = align & TA_TEXT_ALIGN.TA_BASELINE;
        if (vertical == TA_TEXT_ALIGN.TA_BASELINE)
        {
            Font font = CurrentFont;
            float ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
            origin.Y -= ascent + 0.5f;
            format.LineAlignment = StringAlignment.Center;
        }
        else if (vertical == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            float offset = line.Metrics.Height - line.Metrics.Descent;
            origin.Y -= offset;
            format.LineAlignment = StringAlignment.Far;
        }
        else if (vertical == TA_TEXT_ALIGN.TA_TOP)
        {
            format.LineAlignment = StringAlignment.Near;
        }

        if ((align & TA_TEXT_ALIGN.TA_RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        return format;
    }

    /// <summary>
    /// Draws the given string with the current font and text color, or adds it to the open path.
    /// </summary>
    /// <param name="text">The string to be drawn.</param>
    /// <param name="format">The string format used to lay out the text.</param>
    /// <param name="bounds">The rectangle in which the text is drawn.</param>
    /// <param name="line">The line information of the text.</param>
    /// <param name="charWidths">The widths of the characters, or null.</param>
    private void DrawAlignedText(string text, StringFormat format, RectangleF bounds, TextLineInfo line, float[] charWidths)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 5));
        }
        if (format == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 5));
        }
        Font font = CurrentFont != null ? CurrentFont : GetDeviceContext().GetFont();

        if (GetDeviceContext().IsPathOpen() && font != null)
        {
            GetDeviceContext().GetPath().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
            return;
        }
        if (font == null)
        {
            return;
        }

        using (Brush brush = new SolidBrush(GetDeviceContext().GetTextColor()))
        {
            RectangleF layout = bounds;
            if (charWidths != null
                && format.Alignment != StringAlignment.Near
                && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
            {
                if (format.Alignment == StringAlignment.Center)
                {
                    float totalWidth = 0f;
                    foreach (float width in charWidths)
                    {
                        totalWidth += width;
                    }
                    layout.X += (layout.Width - totalWidth) / 2f;
                }
                format.Alignment = StringAlignment.Far;
            }

            if (TextAngle != 0f)
            {
                GetGraphics().Render(text, font, brush, layout, format, TextAngle);
            }
            else if (GetDeviceContext().GetEscapement() != 0f)
            {
                GetGraphics().Render(text, font, brush, layout, format, GetDeviceContext().GetEscapement());
            }
            else
            {
                GetGraphics().Render(text, font, brush, layout, format);
            }
        }

        if (GetDeviceContext().GetEscapement() != 0f)
        {
            GetGraphics().Render(GetDeviceContext().GetGraphicsState());
        }
    }

    /// <summary>
    /// Gets the mapping mode used in the device context.
    /// </summary>
    private MAPPING_MODE GetMappingMode()
    {
        int mode = GdiNative.GetMapMode(GetDeviceContext().GetHandle());
        return (MAPPING_MODE)mode;
    }

    /// <summary>
    /// Copies a block of native memory into managed memory.
    /// </summary>
    /// <param name="nativeMemoryBlock">The pointer to the native memory.</param>
    /// <param name="size">The size of the data block that is copied from native memory.</param>
    /// <returns>Returns a byte array with the values from native memory; it stays zeroed when the pointer is null.</returns>
    private byte[] ReadBytes(IntPtr nativeMemoryBlock, int size)
    {
        byte[] data = new byte[size];
        if (nativeMemoryBlock != IntPtr.Zero)
        {
            Marshal.Copy(nativeMemoryBlock, data, 0, size);
        }
        return data;
    }

    /// <summary>
    /// Draws the given device independent bitmap.
    /// </summary>
    /// <param name="width">The width of the image to be drawn.</param>
    /// <param name="height">The height of the image to be drawn.</param>
    /// <param name="imageBits">The pointer to the native memory where the image bits are stored.</param>
    /// <param name="bitmapInfo">The pointer to the BITMAPINFO structure in native memory.</param>
    /// <param name="bounds">The rectangle in which the image is drawn.</param>
    /// <param name="source">The rectangle that represents the part of the image that is drawn.</param>
    /// <param name="rasterOperation">The raster operation used to combine the image with the brush.</param>
    /// <param name="imageUsage">Indicates how the colors of the image are stored.</param>
    private void DrawBitmap(int width, uint height, IntPtr imageBits, IntPtr bitmapInfo, RectangleF bounds, RectangleF source, RASTER_CODE rasterOperation, int imageUsage)
    {
        Bitmap bitmap = null;
        if (width > 0 && height > 0u && bounds.Width > 0f && bounds.Height > 0f)
        {
            bitmap = CreateBitmap(width, height, imageBits, bitmapInfo, imageUsage);
        }

        if (bounds.Height > 0f && bounds.Location.Y != 0f)
        {
            VerticalSpan span = new VerticalSpan(bounds.Location.Y, bounds.Height);
            GetBrush().AddSpan(span);
        }

        bool transparent = false;
        if (GetDeviceContext().GetCurrentBrush() is SolidBrush)
        {
            Color color = (GetDeviceContext().GetCurrentBrush() as SolidBrush).Color;
            transparent = color.A == 0;
        }

        if (transparent)
        {
            GetGraphics().Render(bitmap, bounds, source, GraphicsUnit.Pixel);
        }
        else
        {
            GetGraphics().Render(bitmap, GetDeviceContext().GetCurrentBrush(), bounds, source, (uint)rasterOperation);
        }

        if (bitmap != null)
        {
            bitmap.Dispose();
        }
    }

    /// <summary>
    /// Gets the text rotation angle, in degrees, of the given glyph transform.
    /// </summary>
    private float GetRotationAngle(GlyphTransform transform)
    {
        double sine = transform.Matrix.M12;
        return (float)(Math.Asin(sine) * 180d / Math.PI);
    }
}
