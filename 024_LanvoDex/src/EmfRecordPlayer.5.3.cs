/*
 * Turns the device context's text and bitmap state into renderer calls. BuildTextFormat shifts the
 * caller's origin by the measured text width or font ascent and returns a StringFormat, which
 * DrawText then uses to add the text to an open path or to paint it, possibly rotated. DrawImage
 * builds a bitmap from unmanaged header and pixel pointers and chooses a draw call based on the
 * current brush. The smaller helpers read the map mode, copy unmanaged bytes and turn a direction
 * into degrees.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : EmfPlayerBase
{
    private StringFormat BuildTextFormat(string text, FontMetrics metrics, ref PointF origin)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        GlyphExtent extent = default(GlyphExtent);
        // The extent comes back in device units and is converted with ToWorldWidth, so the
        // horizontal shifts below are in the same units as origin.
        GdiNative.GetTextExtentPoint32(GetDeviceContext().GetHandle(), text, text.Length, out extent);
        float width = ToWorldWidth((float)extent.Width);
        TA_TEXT_ALIGN textAlign = GetDeviceContext().GetTextAlign();
        StringFormat stringFormat = StringFormat.GenericTypographic.Clone() as StringFormat;
        // With TA_UPDATECP set, the passed origin is discarded and replaced by the context's
        // transformed current position; the caller sees this through the ref parameter.
        if ((textAlign & TA_TEXT_ALIGN.TA_UPDATECP) != 0)
        {
            origin = TransformPoint(GetDeviceContext().GetCurrentPosition());
        }
        // Only exact matches of the masked bits pick a case, and any other value leaves the
        // alignment and origin.X unchanged. For example, centered text 100 units wide moves
        // origin.X left by 50.
        TA_TEXT_ALIGN horizontal = textAlign & TA_TEXT_ALIGN.TA_CENTER;
        if (horizontal == TA_TEXT_ALIGN.TA_CENTER)
        {
            stringFormat.Alignment = StringAlignment.Center;
            origin.X -= width / 2f;
        }
        else if (horizontal == TA_TEXT_ALIGN.TA_RIGHT)
        {
            stringFormat.Alignment = StringAlignment.Far;
            origin.X -= width;
        }
        else if (horizontal == TA_TEXT_ALIGN.TA_LEFT)
        {
            stringFormat.Alignment = StringAlignment.Near;
        }
        TA_TEXT_ALIGN vertical = textAlign & TA_TEXT_ALIGN.TA_BASELINE;
        if (vertical == TA_TEXT_ALIGN.TA_BASELINE)
        {
            Font font = CurrentFont;
            float emHeight = font.FontFamily.GetEmHeight(font.Style);
            float cellAscent = font.FontFamily.GetCellAscent(font.Style);
            // The ascent is scaled from design units to points. For example, 12 pt with an em
            // height of 2048 and a cell ascent of 1854 gives about 10.86, so origin.Y moves up by
            // about 11.36.
            float ascent = font.SizeInPoints / emHeight * cellAscent;
            origin.Y -= ascent + 0.5f;
            stringFormat.LineAlignment = StringAlignment.Center;
        }
        else if (vertical == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            // This moves the origin up by the text height minus the descent, taken from the
            // metrics passed in rather than from CurrentFont.
            float offset = metrics.TextMetric.Height - metrics.TextMetric.Descent;
            origin.Y -= offset;
            stringFormat.LineAlignment = StringAlignment.Far;
        }
        else if (vertical == TA_TEXT_ALIGN.TA_TOP)
        {
            stringFormat.LineAlignment = StringAlignment.Near;
        }
        if ((textAlign & TA_TEXT_ALIGN.TA_RTLREADING) != 0)
        {
            stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        return stringFormat;
    }

    private void DrawText(string text, StringFormat format, RectangleF bounds, FontMetrics metrics, float[] advances)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        if (format == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        // CurrentFont is used when it is set, and the context's font otherwise.
        Font font = CurrentFont != null ? CurrentFont : GetDeviceContext().GetFont();
        // While a path is open, the text becomes path outlines and nothing is painted.
        if (GetDeviceContext().IsPathOpen() && font != null)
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
            // When advances are given, right-to-left text that is not near-aligned is forced to
            // far alignment.
            if (advances != null
                && format.Alignment != StringAlignment.Near
                && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
            {
                format.Alignment = StringAlignment.Far;
            }
            // TextAngle is checked before the context's escapement, so a nonzero TextAngle wins.
            if (TextAngle != 0f)
            {
                GetRenderer().DrawString(text, font, brush, bounds, format, TextAngle);
            }
            else if (GetDeviceContext().GetEscapement() != 0f)
            {
                GetRenderer().DrawString(text, font, brush, bounds, format, GetDeviceContext().GetEscapement());
            }
            else
            {
                GetRenderer().DrawString(text, font, brush, bounds, format);
            }
        }
        finally
        {
            if (brush != null)
            {
                ((IDisposable)brush).Dispose();
            }
        }
        // After a draw with a nonzero escapement, the renderer's transform is set back from the
        // device context.
        if (GetDeviceContext().GetEscapement() != 0f)
        {
            GetRenderer().SetTransform(GetDeviceContext().GetTransform());
        }
    }

    private MAPPING_MODE GetMappingMode()
    {
        int mapMode = GdiNative.GetMapMode(GetDeviceContext().GetHandle());
        return (MAPPING_MODE)mapMode;
    }

    private byte[] ReadBytes(IntPtr source, int length)
    {
        byte[] array = new byte[length];
        // For a zero pointer, a zero-filled array of the requested length is returned. A negative
        // length fails when the array is created.
        if (source != IntPtr.Zero)
        {
            Marshal.Copy(source, array, 0, length);
        }
        return array;
    }

    private void DrawImage(int infoSize, uint bitsSize, IntPtr info, IntPtr bits, RectangleF destination, RectangleF source, RASTER_CODE rasterOperation, int colorUsage)
    {
        Bitmap bitmap = null;
        // A bitmap is built only when both sizes and both destination dimensions are positive;
        // otherwise bitmap stays null and is still handed to the renderer below.
        if (infoSize > 0 && bitsSize > 0u && destination.Width > 0f && destination.Height > 0f)
        {
            bitmap = CreateBitmap(infoSize, bitsSize, info, bits, colorUsage);
        }
        if (destination.Height > 0f)
        {
            PointF location = destination.Location;
            if (location.Y != 0f)
            {
                // A vertical span is recorded for any positive-height destination whose top is not
                // zero.
                FloatSpan span = new FloatSpan(destination.Location.Y, destination.Height);
                GetBrushResource().AddSpan(span);
            }
        }
        SolidBrush solidBrush = GetDeviceContext().GetBrush() as SolidBrush;
        // A fully transparent solid brush gives a plain draw that ignores the raster operation;
        // any other brush is passed along with the raster code.
        if (solidBrush != null && solidBrush.Color.A == 0)
        {
            GetRenderer().DrawImage(bitmap, destination, source, GraphicsUnit.Pixel);
        }
        else
        {
            GetRenderer().DrawImage(bitmap, GetDeviceContext().GetBrush(), destination, source, (uint)rasterOperation);
        }
        if (bitmap != null)
        {
            bitmap.Dispose();
        }
    }

    private float GetAngleDegrees(AngleInfo angle)
    {
        float sine = angle.Direction.Y;
        // Only the Y component is used, so the result lies between -90 and 90. For example, Y =
        // 0.5 gives 30 degrees, and values outside [-1, 1] give NaN.
        return (float)(Math.Asin(sine) * 180.0 / Math.PI);
    }
}
