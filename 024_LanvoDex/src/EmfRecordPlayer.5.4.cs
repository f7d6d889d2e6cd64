/*
 * Works out where and how a text string or a bitmap is drawn from the device context's current
 * state, then draws it on the graphics target. CreateStringFormat reads the device context's
 * text-align flags and text extent to build a StringFormat and to shift the caller's location;
 * DrawText then draws with that format. DrawText either adds the string to an open path or draws
 * it with a brush. DrawImage builds a bitmap from raw bits and picks a DrawImage overload based on
 * the current brush. The remaining helpers read the map mode, copy unmanaged bytes and get an
 * angle from a transform.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : EmfRecordPlayerBase
{
    /// <summary>
    /// The location is passed by ref and is shifted in place to match the alignment flags, so
    /// callers must use the updated point. When TA_UPDATECP is set, the location is first replaced
    /// by the device context's current position.
    /// </summary>
    private StringFormat CreateStringFormat(string strValue, TextFormatInfo assistant, 
        ref PointF location)
    {
        StringFormat format;
        
        if (strValue == null)
        {
            throw new ArgumentNullException("hDC");
        }
        SizeData size = new SizeData();
        // The measured width is converted to device units and is used only for horizontal
        // alignment below.
        GdiNative.GetTextExtentPoint32(GetDeviceContext().GetHdc(), strValue, strValue.Length, out size);
        float strWidth = ToDeviceWidth((float)size.Width);
        TA_TEXT_ALIGN fMode = GetDeviceContext().GetTextAlign();
        format = StringFormat.GenericTypographic.Clone() as StringFormat; 

        if ((fMode & TA_TEXT_ALIGN.TA_UPDATECP) > 0)
        {
            location = ToPagePoint(GetDeviceContext().GetCurrentPosition());
        }

        // Masking with TA_BASELINE keeps only the vertical alignment bits, so the cases are
        // baseline, bottom or anything else, which is treated as top.
        switch (fMode & TA_TEXT_ALIGN.TA_BASELINE)
        {
            case TA_TEXT_ALIGN.TA_BASELINE:
                format.LineAlignment = StringAlignment.Center;
                Font font = this.stateHolder;
                // Gives the cell ascent in points: for a 12 pt font with em height 2048 and ascent
                // 1854, 12 / 2048 * 1854 ≈ 10.86, so Y moves up by about 11.36 once the 0.5 is
                // added.
                float baselineAsOffset = font.SizeInPoints / 
                    font.FontFamily.GetEmHeight(font.Style) * 
                    font.FontFamily.GetCellAscent(font.Style);
                location.Y -= (baselineAsOffset + 0.5f);
                break;
            case TA_TEXT_ALIGN.TA_BOTTOM:
                float baselineOffset = assistant.Metrics.Ascent - assistant.Metrics.Descent;
                location.Y -= baselineOffset;
                format.LineAlignment = StringAlignment.Far;
                break;
            default:
                format.LineAlignment = StringAlignment.Near;
                break;
        }

        // Masking with TA_CENTER keeps the horizontal bits. For a 100-unit-wide string, centre
        // moves X left by 50 and right moves it left by 100; left leaves X unchanged.
        TA_TEXT_ALIGN hMode = fMode & TA_TEXT_ALIGN.TA_CENTER;
        switch (hMode)
        {
            case TA_TEXT_ALIGN.TA_CENTER:
                format.Alignment = StringAlignment.Center;
                location.X -= strWidth / 2;
                break;
            case TA_TEXT_ALIGN.TA_RIGHT:
                format.Alignment = StringAlignment.Far;
                location.X -= strWidth;
                break;
            default:
                format.Alignment = StringAlignment.Near;
                break;
        }
        
        if((fMode & TA_TEXT_ALIGN.TA_RTLREADING) > 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        return format;
    }

    /// <summary>
    /// When a path is open, the text becomes path geometry at the rectangle's top-left corner and
    /// nothing is painted. If no font can be found, nothing happens.
    /// </summary>
    private void DrawText(string strValue, StringFormat format, 
        RectangleF location, TextFormatInfo assistant, float[] glyphWidths)
    {
        if (strValue == null)
        {
            throw new ArgumentNullException("dc");
        }
        if (format == null)
        {
            throw new ArgumentNullException("dc");
        }
        Font font = this.stateHolder;
        if (font == null)
        {
            font = GetDeviceContext().GetFont();
        }
        if (GetDeviceContext().IsPathOpen() && font != null)
        {
            GetDeviceContext().GetPath().AddString(strValue, font.FontFamily, (int)font.Style,
                font.SizeInPoints, location.Location, format);
            return;
        }
        if (font == null)
        {
            return;
        }
        Brush textBrush = new SolidBrush(GetDeviceContext().GetTextColor());
        
        try
        {
            // With glyph widths supplied on right-to-left text, both centre and far alignment
            // become far. This changes the caller's format object.
            if (glyphWidths != null && format.Alignment != StringAlignment.Near &&
                (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
            {
                format.Alignment = StringAlignment.Far;
            }
            // A nonzero worldTransformHolder takes priority over character spacing; only one of
            // the three DrawString calls runs.
            if (this.worldTransformHolder != 0.0f)
            {
                GetGraphics().DrawString(strValue, font, textBrush, 
                    location, format, this.worldTransformHolder);
            }
            else if (GetDeviceContext().GetCharacterSpacing() != 0.0f)
            {
                GetGraphics().DrawString(strValue, font, textBrush, 
                    location, format, GetDeviceContext().GetCharacterSpacing());
            }
            else
            {
                GetGraphics().DrawString(strValue, font, textBrush, location, format);
            }
        }
        finally
        {
            textBrush.Dispose();
        }
        // Runs whenever character spacing is nonzero, even when the worldTransformHolder branch
        // did the drawing, and resets the graphics' world transform from the device context.
        if (GetDeviceContext().GetCharacterSpacing() != 0.0f)
        {
            GetGraphics().SetWorldTransform(GetDeviceContext().GetWorldTransform());
        }
    }

    private MAPPING_MODE GetMappingMode()
    {
        return (MAPPING_MODE)GdiNative.GetMapMode(GetDeviceContext().GetHdc());
    }

    /// <summary>
    /// Always returns an array of the requested length; a zero pointer yields all zeros instead of
    /// a copy.
    /// </summary>
    private byte[] ReadBytes(IntPtr pointer, int length)
    {
        byte[] result = new byte[length];
        if (pointer != IntPtr.Zero)
        {
            Marshal.Copy(pointer, result, 0, length);
        }
        return result;
    }

    private void DrawImage(int width, uint height, IntPtr srcDevBits, 
        IntPtr bitsInfo, RectangleF rect,
        RectangleF srcRect, RASTER_CODE raterCode, int bufferStride)
    {
        Bitmap img = null;
        // A bitmap is built only when the source and destination sizes are all positive; otherwise
        // img stays null.
        if (width > 0 && height > 0 &&
            rect.Width > 0 && rect.Height > 0)
        {
            img = MakeImage(width, height, srcDevBits, bitsInfo, bufferStride);
        }
        // Records the destination's vertical span with the brush holder unless the rectangle has
        // no height or starts at Y = 0.
        if (rect.Height > 0 && rect.Location.Y != 0)
        {
            VerticalRange br = new VerticalRange(rect.Location.Y, rect.Height);
            GetBrushHolder().Add(br);
        }
        if (GetDeviceContext().GetBrush() is SolidBrush)
        {
            Color brushColor = (GetDeviceContext().GetBrush() as SolidBrush).Color;
            // A fully transparent solid brush takes the plain pixel overload, which ignores the
            // raster code; any other brush is passed with the raster code.
            if (brushColor.A != 0)
            {
                GetGraphics().DrawImage((Image)img, GetDeviceContext().GetBrush(), rect, srcRect, (uint)raterCode);
            }
            else
            {
                GetGraphics().DrawImage((Image)img, rect, srcRect, GraphicsUnit.Pixel);
            }
        }
        else
        {
            GetGraphics().DrawImage((Image)img, GetDeviceContext().GetBrush(), rect, srcRect, (uint)raterCode);
        }
        if (img != null)
        {
            img.Dispose();
        }
    }

    /// <summary>
    /// Treats matrix.ma as a sine, so the result lies between -90 and 90 degrees, for example 0.5
    /// gives 30. A value outside -1 to 1 gives NaN.
    /// </summary>
    private float ComputeRotationAngle(WorldTransform ctm)
    {
        float sin = ctm.matrix.ma;
        double radian = Math.Asin(sin);
        float angle = (float)(radian * 180.0 / Math.PI);
        return angle;
    }
}
