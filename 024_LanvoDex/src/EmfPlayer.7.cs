/*
 * Draws metafile text and bitmap records through System.Drawing, using the GDI state that
 * CurrentContext() returns. ComputeStringFormat reads the context's text-alignment flags and
 * measures the string with GetTextExtentPoint32. It returns a StringFormat and moves the caller's
 * origin by reference. DrawFormattedString takes such a format and either adds the text to a path
 * or paints it with a solid brush. DrawBitmap builds a bitmap from a DIB header and bits and draws
 * it; the other helpers read the mapping mode, copy unmanaged bytes and turn a transform record's
 * sine into degrees.
 */
using System;

internal partial class EmfPlayer
    : MetafilePlayerBase
{
    private System.Drawing.StringFormat ComputeStringFormat(string text, FontHandle fontHandle, ref System.Drawing.PointF origin)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        IntSize extent = new IntSize();
        // The extent comes back in logical units, and only its aqqi member is converted to a
        // device width for the alignment shifts below.
        GdiNative.GetTextExtentPoint32(CurrentContext().adni(), text, text.Length, out extent);
        float textWidth = LogicalToDeviceWidth(extent.aqqi);
        LanvoDex.Native.TA_TEXT_ALIGN textAlign = CurrentContext().adnu();
        // The flags and alignments set below go on a clone, a separate object from the one
        // GenericTypographic returns.
        System.Drawing.StringFormat format = System.Drawing.StringFormat.GenericTypographic.Clone() as System.Drawing.StringFormat;
        // With TA_UPDATECP set, the origin passed in is discarded and replaced by the adnr() point
        // converted to device coordinates.
        if ((textAlign & LanvoDex.Native.TA_TEXT_ALIGN.TA_UPDATECP) > 0)
        {
            origin = LogicalToDevicePoint(CurrentContext().adnr());
        }
        // In GDI the TA_CENTER value contains the TA_RIGHT bit, so this mask keeps both horizontal
        // bits and each branch compares the whole result; TA_LEFT is the zero case.
        LanvoDex.Native.TA_TEXT_ALIGN horizontal = textAlign & LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER;
        if (horizontal == LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER)
        {
            format.Alignment = System.Drawing.StringAlignment.Center;
            // For a width of 40, X moves left by 20, so the text centres on the original point.
            origin.X -= textWidth / 2f;
        }
        else if (horizontal == LanvoDex.Native.TA_TEXT_ALIGN.TA_RIGHT)
        {
            format.Alignment = System.Drawing.StringAlignment.Far;
            origin.X -= textWidth;
        }
        else if (horizontal == LanvoDex.Native.TA_TEXT_ALIGN.TA_LEFT)
        {
            format.Alignment = System.Drawing.StringAlignment.Near;
        }
        // TA_BASELINE likewise contains the TA_BOTTOM bit, and TA_TOP is zero.
        LanvoDex.Native.TA_TEXT_ALIGN vertical = textAlign & LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE;
        if (vertical == LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE)
        {
            System.Drawing.Font font = pgp;
            // For a 12-point font with em height 2048 and cell ascent 1854, this gives about
            // 10.86. Adding the half point below makes the shift about 11.36.
            float ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
            // When adoa() gives -90, the shift goes to X instead of Y.
            if (CurrentContext().adoa() != -90f)
            {
                origin.Y -= ascent + 0.5f;
            }
            else
            {
                origin.X -= ascent + 0.5f;
            }
            format.LineAlignment = System.Drawing.StringAlignment.Center;
        }
        else if (vertical == LanvoDex.Native.TA_TEXT_ALIGN.TA_BOTTOM)
        {
            float descent = fontHandle.aqzp.aqqb - fontHandle.aqzp.aqqd;
            origin.Y -= descent;
            format.LineAlignment = System.Drawing.StringAlignment.Far;
        }
        else if (vertical == LanvoDex.Native.TA_TEXT_ALIGN.TA_TOP)
        {
            format.LineAlignment = System.Drawing.StringAlignment.Near;
        }
        if ((textAlign & LanvoDex.Native.TA_TEXT_ALIGN.TA_RTLREADING) > 0)
        {
            format.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
        }
        return format;
    }
    private void DrawFormattedString(string text, System.Drawing.StringFormat format, System.Drawing.RectangleF bounds, FontHandle fontHandle, float[] widths)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        if (format == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        System.Drawing.Font font;
        if (pgp != null)
        {
            if (pgp.Bold && pgp.Name == LanvoDex.Actions.PdfNamedAction.b("", 17))
            {
                font = new System.Drawing.Font(LanvoDex.Actions.PdfNamedAction.b("", 17), pgp.Size, System.Drawing.FontStyle.Bold);
            }
            else
            {
                font = pgp;
            }
        }
        else
        {
            font = CurrentContext().adnl();
        }
        // When adns() is true, the text is only added to the adno() path, so no brush is created;
        // a null font falls through to the return below.
        if (CurrentContext().adns() && font != null)
        {
            CurrentContext().adno().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
            return;
        }
        if (font == null)
        {
            return;
        }
        // The finally block disposes the brush even if a draw call throws.
        System.Drawing.Brush brush = new System.Drawing.SolidBrush(CurrentContext().adnv());
        try
        {
            if (widths != null)
            {
                System.Drawing.RectangleF layout = bounds;
                // This block rewrites Alignment on the format object the caller passed in.
                if (format.Alignment != System.Drawing.StringAlignment.Near && (format.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    // Widths of 10, 12 and 8 sum to 30; with a layout 100 wide, centring moves X
                    // by 35.
                    float totalWidth = 0f;
                    foreach (float width in widths)
                    {
                        totalWidth += width;
                    }
                    if (format.Alignment == System.Drawing.StringAlignment.Center)
                    {
                        layout.X += (layout.Width - totalWidth) / 2f;
                        format.Alignment = System.Drawing.StringAlignment.Near;
                    }
                    else
                    {
                        bool flush = (format.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0
                            ? format.Alignment == System.Drawing.StringAlignment.Near
                            : format.Alignment == System.Drawing.StringAlignment.Far;
                        if (flush)
                        {
                            layout.X += layout.Width - totalWidth;
                        }
                    }
                    format.Alignment = (format.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0
                        ? System.Drawing.StringAlignment.Far
                        : System.Drawing.StringAlignment.Near;
                }
            }
            // A nonzero pgo is passed as the extra argument. Otherwise adoa() is passed, but only
            // when it is nonzero.
            if (pgo != 0f)
            {
                pgc().wve(text, font, brush, bounds, format, pgo);
            }
            else if (CurrentContext().adoa() == 0f)
            {
                pgc().wve(text, font, brush, bounds, format);
            }
            else
            {
                pgc().wve(text, font, brush, bounds, format, CurrentContext().adoa());
            }
        }
        finally
        {
            if (brush != null)
            {
                brush.Dispose();
            }
        }
        if (CurrentContext().adoa() != 0f)
        {
            pgc().wve(CurrentContext().adnj());
        }
    }
    private LanvoDex.Native.MAPPING_MODE GetMappingMode()
    {
        int mode = GdiNative.GetMapMode(CurrentContext().adni());
        // The cast is unchecked, so the zero that GetMapMode returns on failure comes back as enum
        // value 0.
        return (LanvoDex.Native.MAPPING_MODE)mode;
    }
    private byte[] ReadBytes(nint source, int length)
    {
        // A zero source yields a zero-filled buffer of the requested length; a negative length
        // throws when the array is created.
        byte[] buffer = new byte[length];
        if (source != System.IntPtr.Zero)
        {
            System.Runtime.InteropServices.Marshal.Copy(source, buffer, 0, length);
        }
        return buffer;
    }
    private void DrawBitmap(int headerSize, uint bitsSize, nint header, nint bits, System.Drawing.RectangleF destination, System.Drawing.RectangleF source, LanvoDex.Native.RASTER_CODE rasterCode, int usage)
    {
        System.Drawing.Bitmap bitmap = null;
        // The bitmap is built only when both sizes are positive and the destination has area;
        // otherwise null reaches the draw call.
        if (headerSize > 0 && bitsSize > 0u && destination.Width > 0f && destination.Height > 0f)
        {
            bitmap = CreateBitmapFromDib(headerSize, bitsSize, header, bits, usage);
        }
        if (destination.Height > 0f && destination.Location.Y != 0f)
        {
            System.Drawing.PointF location = destination.Location;
            VerticalRange range = new VerticalRange(location.Y, destination.Height);
            ResolveFont().ssw(range);
        }
        // A solid brush with alpha 0 selects the overload that draws in pixel units without a
        // brush or raster code. Any other brush, null included, goes with the raster code.
        if (CurrentContext().adnm() is System.Drawing.SolidBrush && (CurrentContext().adnm() as System.Drawing.SolidBrush).Color.A == 0)
        {
            pgc().wve(bitmap, destination, source, System.Drawing.GraphicsUnit.Pixel);
        }
        else
        {
            pgc().wve(bitmap, CurrentContext().adnm(), destination, source, (uint)rasterCode);
        }
        if (bitmap != null)
        {
            bitmap.Dispose();
        }
    }
    private float ComputeAngleDegrees(ModifyTransformRecord record)
    {
        float sine = record.aqol.aqoo;
        double value = (double)sine;
        // Asin keeps the result within -90..90 degrees, e.g. a sine of 0.5 gives 30; a value
        // outside -1..1 gives NaN.
        double radians = System.Math.Asin(value);
        float degrees = (float)(radians * 180d / System.Math.PI);
        return degrees;
    }
}
