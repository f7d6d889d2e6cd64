using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Native;

/// <summary>
/// Provides GDI graphics functions
/// </summary>
internal partial class MetafilePlayer : MetafilePlayerBase
{
    /// <summary>
    /// Gets the string format from the given string
    /// </summary>
    /// <param name="text">the given string</param>
    /// <param name="metrics">the font metrics</param>
    /// <param name="origin">the start position of the text</param>
    /// <returns>the string format</returns>
    private StringFormat BuildStringFormat(string text, StringFormatState metrics, ref PointF origin)
    {
        if (text == null)
            throw new ArgumentNullException("text");

        SizeRecord textSize = new SizeRecord();
        Gdi32.GetTextExtentPoint32(GetDeviceContext().GetScratchDC(), text, text.Length, out textSize);
        float textWidth = LogicalToPageX(textSize.cx);
        TA_TEXT_ALIGN textAlign = GetDeviceContext().GetTextAlign();

        StringFormat format = StringFormat.GenericTypographic.Clone() as StringFormat;
        //Start the text at the current position
        if ((textAlign & TA_TEXT_ALIGN.TA_UPDATECP) > 0)
        {
            origin = GetTextLogicalCoordinates(GetDeviceContext().GetCurrentPosition());
        }
        TA_TEXT_ALIGN horizontalAlign = textAlign & TA_TEXT_ALIGN.TA_CENTER;
        if (horizontalAlign != TA_TEXT_ALIGN.TA_CENTER)
        {
            if (horizontalAlign == TA_TEXT_ALIGN.TA_RIGHT)
            {
                format.Alignment = StringAlignment.Far;
                origin.X -= textWidth;
            }
            else if (horizontalAlign == TA_TEXT_ALIGN.TA_LEFT)
            {
                format.Alignment = StringAlignment.Near;
            }
        }
        else
        {
            format.Alignment = StringAlignment.Center;
            origin.X -= textWidth / 2;

        }
        TA_TEXT_ALIGN verticalAlign = textAlign & TA_TEXT_ALIGN.TA_BASELINE;
        if (verticalAlign == TA_TEXT_ALIGN.TA_BASELINE)
        {
            Font baselineFont = scratchResource;
            float ascent = baselineFont.SizeInPoints / baselineFont.FontFamily.GetEmHeight(baselineFont.Style) * baselineFont.FontFamily.GetCellAscent(baselineFont.Style);
            origin.Y -= ascent + 0.5f;
            format.LineAlignment = StringAlignment.Center;
        }
        else if (verticalAlign == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            float distance = metrics.Metrics.tmHeight - metrics.Metrics.tmAscent;
            origin.Y -= distance;
            format.LineAlignment = StringAlignment.Far;
        }
        else if (verticalAlign == TA_TEXT_ALIGN.TA_TOP)
        {
            format.LineAlignment = StringAlignment.Near;
        }
        //Support drawing the RTL(Right To Left) string
        if ((textAlign & TA_TEXT_ALIGN.TA_RTLREADING) > 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        return format;
    }

    /// <summary>
    /// Draw the given string to the current path or to the graphics
    /// </summary>
    /// <param name="text">the given string</param>
    /// <param name="format">text format</param>
    /// <param name="bounds">the string positon bounds</param>
    /// <param name="metrics">the given font</param>
    /// <param name="cachedCHARPOS">the cached character positions</param>
    private void DrawText(string text, StringFormat format, RectangleF bounds, StringFormatState metrics, float[] cachedCHARPOS)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (format == null)
            throw new ArgumentNullException("format");
        Font font;
        if (scratchResource != null)
        {
            font = scratchResource;
        }
        else
        {
            font = GetDeviceContext().GetFont();
        }
        if (GetDeviceContext().IsInPath() && font != null)
        {
            GetDeviceContext().GetPath().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
            return;
        }
        if (font == null)
        {
            return;
        }
        Brush brush = new SolidBrush(GetDeviceContext().GetTextColor());
        try
        {
            if (cachedCHARPOS != null
                && format.Alignment != StringAlignment.Near
                && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
            {
                format.Alignment = StringAlignment.Far;
            }
            if (charSpacing != 0)
            {
                GetCanvas().Draw(text, font, brush, bounds, format, charSpacing);
            }
            else if (GetDeviceContext().GetCharExtra() != 0)
            {
                GetCanvas().Draw(text, font, brush, bounds, format, GetDeviceContext().GetCharExtra());
            }
            else
            {
                GetCanvas().Draw(text, font, brush, bounds, format);
            }
        }
        finally
        {
            brush.Dispose();
        }
        if (GetDeviceContext().GetCharExtra() != 0)
        {
            GetCanvas().Draw(GetDeviceContext().GetCurrentTextState());
        }
    }

    /// <summary>
    /// Gets the value of MAPPING_MODE
    /// </summary>
    private MAPPING_MODE GetMapMode()
    {
        int mapMode = Gdi32.GetMapMode(GetDeviceContext().GetScratchDC());
        return (MAPPING_MODE)mapMode;
    }

    /// <summary>
    /// Copy the given IntPtr to array, return the copied array
    /// </summary>
    /// <param name="pRecords">the source IntPtr array</param>
    /// <param name="count">the target copied array length</param>
    /// <returns>the copied array</returns>
    private byte[] CopyBitmapBytes(IntPtr pRecords, int count)
    {
        byte[] data = new byte[count];
        if (pRecords != IntPtr.Zero)
        {
            Marshal.Copy(pRecords, data, 0, count);
        }
        return data;
    }

    private void DrawBitmap(int nDepth, uint dwRop, IntPtr pDstBits, IntPtr pSrcBits, RectangleF dstBounds, RectangleF srcBounds, RASTER_CODE rasterCode, int colorMap)
    {
        Bitmap bitmap = null;

        if (nDepth > 0 && dwRop > 0 && dstBounds.Width > 0 && dstBounds.Height > 0)
        {
            bitmap = CreateBitmap(nDepth, dwRop, pDstBits, pSrcBits, colorMap);
        }
        if (dstBounds.Height > 0)
        {
            PointF originOfDstBounds = dstBounds.Location;
            if (originOfDstBounds.Y != 0)
            {
                VerticalExtent extent = new VerticalExtent(originOfDstBounds.Y, dstBounds.Height);
                GetPathTable().AddYAxis(extent);
            }
        }
        SolidBrush solidBrush = GetDeviceContext().GetBrush() as SolidBrush;
        if (solidBrush != null && solidBrush.Color.A == 0)
        {
            GetCanvas().Draw(bitmap, dstBounds, srcBounds, GraphicsUnit.Pixel);
        }
        else
        {
            GetCanvas().Draw(bitmap, GetDeviceContext().GetBrush(), dstBounds, srcBounds, (uint)rasterCode);
        }
        if (bitmap != null)
        {
            bitmap.Dispose();
        }
    }

    /// <summary>
    /// Return the angle of the rotation degree calculated by the given data.
    /// </summary>
    /// <param name="tilt">the tilt whose transform holds the sine of the angle</param>
    /// <returns>the angle of the rotation in degree</returns>
    private float ComputeTiltAngle(TiltState tilt)
    {
        double angle = tilt.Transform.m12;
        double degree = Math.Asin(angle);
        float degreeAngle = (float)(degree * 180 / Math.PI);
        return degreeAngle;
    }

}
