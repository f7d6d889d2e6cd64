/*
 * Plays back metafile text and bitmap drawing onto a renderer, reading drawing state (device
 * context, alignment, colors, brush, path, transform) from the canvas. CreateStringFormat measures
 * the text, turns the canvas text-alignment flags into a StringFormat and moves the caller's
 * origin to match, and DrawText then either adds the string to an open path or fills it in the
 * text color, rotated by the escapement or the canvas text angle. DrawImage builds a bitmap from
 * DIB data and draws it plainly or through the current brush and raster code. The remaining
 * helpers read the map mode, copy unmanaged bytes and turn a sine into degrees.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Native;
partial class EmfRecordPlayer : MetafileRecordBase
{
    /// <summary>
    /// Null text throws ArgumentNullException. The width comes from GetTextExtentPoint32 on the
    /// canvas device context and is passed through TransformWidth. The origin is changed in place:
    /// it is replaced by the current position when TA_UPDATECP is set, then shifted for the
    /// vertical and horizontal alignment.
    /// </summary>
    StringFormat CreateStringFormat(string text, PageBox box,
        ref PointF origin)
    {
        SizeRecord size; StringFormat format; TA_TEXT_ALIGN align; Font font; float width, offset, ascent;
        if (text != null)
        {
            GdiNative.GetTextExtentPoint32(GetCanvas().GetHdc(), text, text.Length,
                out size);
            width = TransformWidth((float)size.Width);
            align = GetCanvas().GetTextAlign();
            // Only this clone is changed below, so the shared typographic defaults are never
            // altered.
            format = (StringFormat)StringFormat.GenericTypographic.Clone();
            if((align & TA_TEXT_ALIGN.TA_UPDATECP) == TA_TEXT_ALIGN.TA_UPDATECP)
            {
                origin = ToLogicalPoint(GetCanvas().GetCurrentPosition());
            }
            // GDI defines TA_TOP as zero, so only the bits under the TA_BASELINE mask are
            // compared, and TA_TOP matches only when neither bit is set.
            TA_TEXT_ALIGN vertical = align & TA_TEXT_ALIGN.TA_BASELINE;
            if(vertical == TA_TEXT_ALIGN.TA_BASELINE)
            {
                font = CurrentFont;
                // The ascent is in points: for a 12-point font with an em height of 2000 and a
                // cell ascent of 1600 it is 12 / 2000 * 1600 = 9.6, so origin.Y moves up by 10.1.
                ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style)
                        *font.FontFamily.GetCellAscent(font.Style);
                origin.Y -= ascent + 0.5f;
                format.LineAlignment = StringAlignment.Center;
            }
            else if(vertical == TA_TEXT_ALIGN.TA_BOTTOM)
            {
                // For bottom alignment the origin rises by the full box height.
                offset = box.Bounds.Bottom - box.Bounds.Top;
                origin.Y -= offset;
                format.LineAlignment = StringAlignment.Far;
            }
            else if(vertical == TA_TEXT_ALIGN.TA_TOP)
            {
                format.LineAlignment = StringAlignment.Near;
            }
            // The horizontal bits are isolated the same way, with TA_LEFT as the zero value.
            TA_TEXT_ALIGN horizontal = align & TA_TEXT_ALIGN.TA_CENTER;
            if(horizontal == TA_TEXT_ALIGN.TA_CENTER)
            {
                format.Alignment = StringAlignment.Center;
                // With a measured width of 40, a centred origin moves 20 units left.
                origin.X -= width / 2f;
            }
            else if(horizontal == TA_TEXT_ALIGN.TA_RIGHT)
            {
                format.Alignment = StringAlignment.Far;
                origin.X -= width;
            }
            else if(horizontal == TA_TEXT_ALIGN.TA_LEFT)
            {
                format.Alignment = StringAlignment.Near;
            }
            if((align & TA_TEXT_ALIGN.TA_RTLREADING)
                == TA_TEXT_ALIGN.TA_RTLREADING)
            {
                format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }
        }
        else
        {
            throw new ArgumentNullException(nameof(text));
        }
        return format;
    }
    /// <summary>
    /// Null text or format throws ArgumentNullException. The font falls back from CurrentFont to
    /// the canvas font. With a path open, only the string outline is added at the bounds' top-left
    /// corner and nothing is painted. Without any font, nothing is drawn.
    /// </summary>
    void DrawText(string text, StringFormat format,
        RectangleF bounds, PageBox box, float[] advances)
    {
        Font font; Brush brush = null;
        if(text == null)
        {
            throw new ArgumentNullException(nameof(text));
        }
        if(format == null)
        {
            throw new ArgumentNullException(nameof(format));
        }
        if(CurrentFont == null) font = GetCanvas().GetFont(); else font = CurrentFont;
        if(GetCanvas().IsPathOpen())
        {
            if(font != null)
            {
                GetCanvas().GetPath().AddString(text, font.FontFamily,
                    (int)font.Style, font.SizeInPoints,
                    bounds.Location, format);
            }
            return;
        }
        if(font == null)
        {
            return;
        }
        // A new brush is made on each call and disposed in the finally block, even if drawing
        // throws.
        brush = new SolidBrush(GetCanvas().GetTextColor());
        try
        {
            RectangleF layout = bounds;
            if(advances != null && format.Alignment != StringAlignment.Near
                && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
            {
                // The per-glyph advances are summed to get the width the text actually takes up.
                float total = 0f;
                for(int index = 0; index < advances.Length; ++index)
                {
                    total += advances[index];
                }
                bool rightToLeft = (format.FormatFlags
                    & StringFormatFlags.DirectionRightToLeft) != 0;
                if(format.Alignment == StringAlignment.Center)
                {
                    // A layout width of 100 with a total of 60 moves the layout 20 units right.
                    layout.X += (layout.Width - total) / 2f;
                    format.Alignment = StringAlignment.Near;
                }
                else if(rightToLeft
                    ? format.Alignment == StringAlignment.Near
                    : format.Alignment == StringAlignment.Far)
                {
                    layout.X += layout.Width - total;
                }
                format.Alignment = rightToLeft
                    ? StringAlignment.Far : StringAlignment.Near;
            }
            // The escapement angle takes precedence over the canvas text angle, and a zero canvas
            // angle takes the unrotated overload.
            if(EscapementAngle != 0f)
            {
                GetRenderer().DrawString(text, font, brush, layout, format,
                    EscapementAngle);
            }
            else if(GetCanvas().GetTextAngle() == 0f)
            {
                GetRenderer().DrawString(text, font, brush, layout, format);
            }
            else
            {
                GetRenderer().DrawString(text, font, brush, layout, format,
                    GetCanvas().GetTextAngle());
            }
        }
        finally
        {
            if(brush != null)
            {
                brush.Dispose();
            }
        }
        // The canvas transform is reapplied whenever the canvas text angle is non-zero, even if
        // the escapement angle was the one used.
        if(GetCanvas().GetTextAngle() != 0f)
        {
            GetRenderer().SetTransform(GetCanvas().GetTransform());
        }
    }
    MAPPING_MODE GetMappingMode()
    {
        // The raw result is cast without checking it; GetMapMode returns zero on failure.
        int mode = GdiNative.GetMapMode(GetCanvas().GetHdc());
        return (MAPPING_MODE)mode;
    }
    /// <summary>
    /// A zero source pointer yields a zero-filled array of the requested length, and a negative
    /// length throws OverflowException when the array is created.
    /// </summary>
    byte[] CopyBytes(IntPtr source, int length)
    {
        byte[] bytes = new byte[length];
        if(source != IntPtr.Zero)
        {
            Marshal.Copy(source, bytes, 0, length);
        }
        return bytes;
    }
    /// <summary>
    /// A bitmap is made only for positive dimensions and a non-empty destination; otherwise a null
    /// image is still passed to the renderer. A fully transparent solid brush selects the plain
    /// pixel draw, and any other brush goes through the brush and raster-code overload.
    /// </summary>
    void DrawImage(int biWidth, uint biHeight, IntPtr bmBits,
        IntPtr pBmi, RectangleF destination, RectangleF source,
        RASTER_CODE rasterCode, int DIB_RGB_COLORS)
    {
        Image image = null;
        if(biWidth > 0 && (biHeight > 0)
            && destination.Width > 0f && destination.Height > 0f)
        {
            image = CreateDibBitmap(biWidth, biHeight, bmBits, pBmi,
                DIB_RGB_COLORS);
        }
        // The vertical span of the destination, e.g. Y 50 with height 20, is recorded in the brush
        // state only when the height is positive and Y is non-zero.
        if(destination.Height > 0f && destination.Location.Y != 0f)
        {
            PointF location = destination.Location;
            FloatRange range = new FloatRange(location.Y, destination.Height);
            GetBrushState().AddRange(range);
        }
        if(GetCanvas().GetBrush() is SolidBrush)
        {
            Color color = (GetCanvas().GetBrush() as SolidBrush).Color;
            if(color.A == 0)
            {
                GetRenderer().DrawImage(image, destination, source, GraphicsUnit.Pixel);
            }
            else
            {
                GetRenderer().DrawImage(image, GetCanvas().GetBrush(), destination, source, (uint)rasterCode);
            }
        }
        else
        {
            GetRenderer().DrawImage(image, GetCanvas().GetBrush(), destination, source, (uint)rasterCode);
        }
        if(image != null)
        {
            image.Dispose();
        }
    }
    float GetAngleDegrees(RotationInfo rotation)
    {
        // Asin returns only -90 to 90 degrees, so a sine of 0.5 gives 30 for both 30 and 150
        // degrees, and a sine outside -1 to 1 gives NaN.
        return (float)(Math.Asin(rotation.Direction.Sin) * 180.0 / Math.PI);
    }
}
