/*
 * Turns GDI text and raster records into drawing on the page canvas, reading state from the device
 * context. CreateStringFormat maps the DC's text-align flags to a StringFormat and shifts the
 * caller's origin to match. DrawString paints text with such a format, or adds it to an open path
 * instead. DrawRasterImage builds a bitmap from unmanaged pointers, records its vertical span and
 * draws it with or without the DC brush.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class GdiPageRenderer : MetafilePlayerBase
{
    /// <summary>
    /// GDI flag meaning text starts at the DC's current position, not at the given origin.
    /// </summary>
    private const int UpdateCurrentPosition = 1;

    private const int RightToLeftReading = 256;

    /// <summary>
    /// Adjusts origin in place to match the DC alignment and returns a new format that the caller
    /// owns. The width used for horizontal shifts comes from GetTextExtentPoint32 on the DC, scaled
    /// to page units.
    /// </summary>
    private StringFormat CreateStringFormat(string text, LineMetrics metrics, ref PointF origin)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.ResolveString("", 16));
        }
        TextExtent extent;
        GdiNative.GetTextExtentPoint32(this.DeviceContext().GetHdc(), text, text.Length, out extent);
        float textWidth = this.ScaleToPage(extent.Width);
        TA_TEXT_ALIGN align = this.DeviceContext().GetTextAlign();
        // Cloned so that the changes below touch a private copy, not the object GenericTypographic
        // returned.
        StringFormat format = StringFormat.GenericTypographic.Clone() as StringFormat;
        if (((int) align & UpdateCurrentPosition) != 0)
        {
            origin = this.ConvertPointToDevice(this.DeviceContext().GetCurrentPosition());
        }
        // Zero in this field means left alignment. For example, a 40-unit-wide string moves
        // origin.X by 20 when centred and by 40 when right-aligned.
        TA_TEXT_ALIGN horizontal = align & TA_TEXT_ALIGN.TA_CENTER;
        if (horizontal == TA_TEXT_ALIGN.TA_CENTER)
        {
            format.Alignment = StringAlignment.Center;
            origin.X -= textWidth / 2f;
        }
        else if (horizontal == TA_TEXT_ALIGN.TA_RIGHT)
        {
            format.Alignment = StringAlignment.Far;
            origin.X -= textWidth;
        }
        else if (horizontal == 0)
        {
            format.Alignment = StringAlignment.Near;
        }
        TA_TEXT_ALIGN vertical = align & TA_TEXT_ALIGN.TA_BASELINE;
        if (vertical == TA_TEXT_ALIGN.TA_BASELINE)
        {
            Font font = this.CurrentFont;
            // Ascent in points from the font's design metrics. For example, 12 pt with em height
            // 2048 and cell ascent 1854 gives 12/2048*1854 = 10.86, plus 0.5 = 11.36.
            float ascent = ((font.SizeInPoints / ((float) font.FontFamily.GetEmHeight(font.Style))) * ((float) font.FontFamily.GetCellAscent(font.Style))) + 0.5f;
            origin.Y -= ascent;
            format.LineAlignment = StringAlignment.Center;
        }
        else if (vertical == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            float descent = metrics.Metrics.Height - metrics.Metrics.Ascent;
            origin.Y -= descent;
            format.LineAlignment = StringAlignment.Far;
        }
        else if (vertical == 0)
        {
            format.LineAlignment = StringAlignment.Near;
        }
        if (((int) align & RightToLeftReading) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        return format;
    }

    /// <summary>
    /// Uses the current font, else the DC font. With an open path the string is only added to the
    /// path, and with no font nothing is drawn.
    /// </summary>
    private void DrawString(string text, StringFormat format, RectangleF bounds, LineMetrics metrics, float[] advances)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.ResolveString("", 7));
        }
        if (format == null)
        {
            throw new ArgumentNullException(PdfNamedAction.ResolveString("", 7));
        }
        Font font;
        if (this.CurrentFont != null)
        {
            font = this.CurrentFont;
        }
        else
        {
            font = this.DeviceContext().GetFont();
        }
        if (this.DeviceContext().IsPathOpen())
        {
            if (font != null)
            {
                this.DeviceContext().GetPath().AddString(text, font.FontFamily, (int) font.Style, font.SizeInPoints, bounds.Location, format);
            }
            return;
        }
        if (font == null)
        {
            return;
        }
        Brush brush = new SolidBrush(this.DeviceContext().GetTextColor());
        try
        {
            // Switches centred right-to-left text to far alignment, which changes the caller's
            // format object.
            if ((advances != null) && (format.Alignment == StringAlignment.Center) && ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0))
            {
                format.Alignment = StringAlignment.Far;
            }
            // A non-zero text angle takes precedence over character extra spacing.
            if (this.TextAngle != 0f)
            {
                this.Canvas().Draw(text, font, brush, bounds, format, this.TextAngle);
            }
            else if (this.DeviceContext().GetCharacterExtra() != 0f)
            {
                this.Canvas().Draw(text, font, brush, bounds, format, this.DeviceContext().GetCharacterExtra());
            }
            else
            {
                this.Canvas().Draw(text, font, brush, bounds, format);
            }
        }
        finally
        {
            if (brush != null)
            {
                brush.Dispose();
            }
        }
        if (this.DeviceContext().GetCharacterExtra() != 0f)
        {
            this.Canvas().Draw(this.DeviceContext().GetPen());
        }
    }

    private MAPPING_MODE GetMappingMode()
    {
        return (MAPPING_MODE) GdiNative.GetMapMode(this.DeviceContext().GetHdc());
    }

    /// <summary>
    /// A null source yields a zero-filled array of the given length, and a negative length makes
    /// the allocation throw.
    /// </summary>
    private byte[] ReadUnmanagedBytes(nint source, int length)
    {
        byte[] buffer = new byte[length];
        if (source != IntPtr.Zero)
        {
            Marshal.Copy(source, buffer, 0, length);
        }
        return buffer;
    }

    /// <summary>
    /// A bitmap is built only when the header, bits and destination sizes are all positive;
    /// otherwise image stays null and is still passed to the draw call.
    /// </summary>
    private void DrawRasterImage(int headerSize, uint bitsSize, nint header, nint bits, RectangleF destination, RectangleF source, RASTER_CODE rasterOperation, int usage)
    {
        Bitmap image = null;
        if ((headerSize > 0) && (bitsSize > 0) && (destination.Width > 0f) && (destination.Height > 0f))
        {
            image = this.CreateBitmap(headerSize, bitsSize, header, bits, usage);
        }
        if (destination.Height > 0f)
        {
            PointF location = destination.Location;
            if (location.Y != 0f)
            {
                VerticalSpan span = new VerticalSpan(destination.Location.Y, destination.Height);
                this.BrushState().AddSpan(span);
            }
        }
        // With a fully transparent solid DC brush the image is drawn without the raster operation.
        if ((this.DeviceContext().GetBrush() is SolidBrush) && ((this.DeviceContext().GetBrush() as SolidBrush).Color.A == 0))
        {
            this.Canvas().Draw(image, destination, source, GraphicsUnit.Pixel);
        }
        else
        {
            this.Canvas().Draw(image, this.DeviceContext().GetBrush(), destination, source, (uint) rasterOperation);
        }
        if (image != null)
        {
            image.Dispose();
        }
    }

    /// <summary>
    /// Only Y is used, so results lie between -90 and 90. For example, Y = 0.5 gives 30 degrees,
    /// and Y outside -1..1 gives NaN.
    /// </summary>
    private float GetAngleDegrees(RotationInfo rotation)
    {
        return (float) ((Math.Asin(rotation.Direction.Y) * 180.0) / 3.1415926535897931);
    }
}
