/*
 * Translates GDI-style text and bitmap drawing into System.Drawing calls on the surface returned
 * by Surface(). CreateStringFormat reads the text alignment flags from the device context, builds
 * a StringFormat and moves the origin passed by ref, so that GDI's reference point (current
 * position, baseline, bottom, center or right edge) lines up with GDI+ layout. DrawTextLine takes
 * such a format and either adds the text to a path or fills it with a solid brush through
 * pks().xbs. DrawImageRegion builds a bitmap from header and bits pointers and picks an xbs
 * overload based on the current brush. The remaining helpers read the map mode, copy unmanaged
 * bytes and turn a sine into degrees.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using LanvoDex.Native;

partial class EmfRecordPlayer : EmfRecordBase
{
    private System.Drawing.StringFormat CreateStringFormat(string text, TextLine line,
        ref System.Drawing.PointF origin)
    {
        float textWidth = 0;
        TA_TEXT_ALIGN textAlign = 0;
        System.Drawing.StringFormat retVal = null;
        TA_TEXT_ALIGN textAlignV, textAlignH;

        if (text == null)
        {
            throw new ArgumentNullException("text");
        }

        SizeData size = new SizeData();
        // The string is measured in the device context from Surface().adtu(). The width field is
        // passed through plj and is used only for the horizontal shifts below.
        GdiNative.GetTextExtentPoint32(Surface().adtu(), text, text.Length, out size);

        textWidth = plj(size.aqxg);
        textAlign = Surface().adug();
        // The copy is changed below and may be changed again by DrawTextLine, so the caller gets
        // an instance of its own.
        retVal = System.Drawing.StringFormat.GenericTypographic.Clone() as System.Drawing.StringFormat;

        // With TA_UPDATECP, GDI draws at the current position instead of the given point. The
        // origin is therefore replaced by that position, converted through ToDevicePoint.
        if ((textAlign & TA_TEXT_ALIGN.TA_UPDATECP) > 0)
        {
            origin = ToDevicePoint(Surface().adud());
        }

        // In GDI the TA_BASELINE bits (24) contain TA_BOTTOM (8), so this mask yields exactly
        // TA_TOP (0), TA_BOTTOM or TA_BASELINE.
        textAlignV = textAlign & (TA_TEXT_ALIGN.TA_BASELINE);
        if (textAlignV == TA_TEXT_ALIGN.TA_BASELINE)
        {
            System.Drawing.Font font = plf;
            // Ascent in points is the size scaled by cell ascent over em height. For example, 12
            // pt with em height 2048 and ascent 1854 gives about 10.86, so Y moves up by about
            // 11.36.
            float ascent = (font.SizeInPoints
                / font.FontFamily.GetEmHeight(font.Style)
                * font.FontFamily.GetCellAscent(font.Style));

            origin.Y -= (ascent + 0.5f);
            retVal.LineAlignment = System.Drawing.StringAlignment.Center;
        }
        else if (textAlignV == TA_TEXT_ALIGN.TA_BOTTOM)
        { // bottom
            // The upward shift is the difference of two fields of line.argn, and it is paired with
            // Far line alignment.
            float descent = line.argn.aqwz - line.argn.aqxb;
            origin.Y -= descent;
            retVal.LineAlignment = System.Drawing.StringAlignment.Far;
        }
        else if (textAlignV == TA_TEXT_ALIGN.TA_TOP)
        { // top
            retVal.LineAlignment = System.Drawing.StringAlignment.Near;
        }

        // Masking with TA_CENTER (6) yields TA_LEFT (0), TA_RIGHT (2) or TA_CENTER itself.
        textAlignH = textAlign & (TA_TEXT_ALIGN.TA_CENTER);
        if (textAlignH == TA_TEXT_ALIGN.TA_LEFT)
        { // left
            retVal.Alignment = System.Drawing.StringAlignment.Near;
        }
        else if (textAlignH == TA_TEXT_ALIGN.TA_CENTER)
        { // center
            retVal.Alignment = System.Drawing.StringAlignment.Center;
            // For example, a textWidth of 80 moves X left by 40.
            origin.X -= (textWidth / 2);
        }
        else if (textAlignH == TA_TEXT_ALIGN.TA_RIGHT)
        { // right
            retVal.Alignment = System.Drawing.StringAlignment.Far;
            origin.X -= (textWidth);
        }

        if ((textAlign & TA_TEXT_ALIGN.TA_RTLREADING) > 0)
        {
            retVal.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
        }

        return retVal;
    }

    private void DrawTextLine(string text, System.Drawing.StringFormat format
        , System.Drawing.RectangleF rect
        , TextLine line, float[] widths)
    {
        System.Drawing.Font font = null;
        System.Drawing.Brush brush = null;

        if (text == null)
        {
            throw new ArgumentNullException("text");
        }

        if (format == null)
        {
            throw new ArgumentNullException("stringF");
        }

        // The font falls back to Surface().adtx() when plf is null. If both are null, the method
        // draws nothing.
        if (plf == null)
        {
            font = Surface().adtx();
        }
        else
        {
            font = plf;
        }
        // When Surface().adue() is true, the text goes into the path from Surface().adua() as
        // outlines instead of being painted. The early return skips the brush fill.
        if (Surface().adue() && font != null)
        {
            Surface().adua().AddString(text, font.FontFamily
                , (int)font.Style
                , font.SizeInPoints
                , rect.Location
                , format
                );
            return;
        }
        if (font != null)
        {
            try
            {
                //fill
                brush = new System.Drawing.SolidBrush(Surface().aduh());

                // This applies only to right-to-left text that has widths supplied and alignment
                // other than Near; such text is forced to Far.
                if (widths != null
                    && format.Alignment != System.Drawing.StringAlignment.Near
                    && (format.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    format.Alignment = System.Drawing.StringAlignment.Far;
                }

                // The xbs overload is chosen with ple taking precedence, then a nonzero
                // Surface().adum(), otherwise the overload without that argument.
                if (ple != 0)
                {
                    pks().xbs(text, font, brush, rect, format, ple);
                }
                else if (Surface().adum() != 0)
                {
                    pks().xbs(text, font, brush, rect, format, Surface().adum());
                }
                else
                {
                    pks().xbs(text, font, brush, rect, format);
                }
            }
            finally
            {
                // The finally block disposes the brush even when drawing throws.
                if (brush != null)
                {
                    brush.Dispose();
                }
            }

            // This second call happens only after a successful fill, and only when adum() is
            // nonzero.
            if (Surface().adum() != 0)
            {
                pks().xbs(Surface().adtv());
            }
        }
    }

    private MAPPING_MODE GetMappingMode()
    {
        // GetMapMode returns 0 on failure. That value is cast to MAPPING_MODE unchanged.
        int mapMode = GdiNative.GetMapMode(Surface().adtu());
        return (MAPPING_MODE)mapMode;
    }

    private byte[] ReadBytes(IntPtr source, int length)
    {
        // If source is IntPtr.Zero, a zero-filled array of the requested length is returned. A
        // negative length throws when the array is allocated.
        byte[] retVal = new byte[length];
        if (source != IntPtr.Zero)
        {
            Marshal.Copy(source, retVal, 0, length);
        }

        return retVal;
    }

    private void DrawImageRegion(int headerSize
        , uint bitsSize, IntPtr headerPtr, IntPtr bitsPtr
        , System.Drawing.RectangleF destRect
        , System.Drawing.RectangleF srcRect, RASTER_CODE rasterCode
        , int colorUsage)
    {
        System.Drawing.Bitmap bitmap = null;

        // The bitmap is built only when both sizes are positive and the destination has a positive
        // area. Otherwise it stays null and is still passed to xbs below.
        if ((headerSize > 0)
            && (bitsSize > 0)
            && (destRect.Width > 0)
            && (destRect.Height > 0))
        {
            bitmap = __n4fc82b26aecb47d2868c4efb(headerSize, bitsSize, headerPtr, bitsPtr, colorUsage);
        }

        // Transform().sxm receives a span made from the destination's Y and height, but only when
        // the height is positive and Y is nonzero.
        if (destRect.Height > 0)
        {
            System.Drawing.PointF location = destRect.Location;
            if (location.Y != 0)
            {
                System.Drawing.PointF dstPT = destRect.Location;
                LocationSpan dstPos = new LocationSpan(dstPT.Y, destRect.Height);
                Transform().sxm(dstPos);
            }
        }

        // A solid brush with alpha 0 selects the overload that takes neither brush nor raster
        // code. Any other brush is passed together with the raster code cast to uint.
        if (Surface().adty() is System.Drawing.SolidBrush
            && (Surface().adty() as System.Drawing.SolidBrush).Color.A == 0)
        {
            pks().xbs(bitmap, destRect, srcRect, System.Drawing.GraphicsUnit.Pixel);
        }
        else
        {
            pks().xbs(bitmap, Surface().adty(), destRect, srcRect, (uint)rasterCode);
        }

        if (bitmap != null)
        {
            bitmap.Dispose();
        }
    }

    private float GetArcSineDegrees(RotationSource source)
    {
        float sine = source.aqvj.aqvm;
        double angle = (double)(sine);
        double val = System.Math.Asin(angle);
        // Asin returns radians in [-π/2, π/2], which are converted to degrees: a sine of 0.5 gives
        // 30. A sine outside [-1, 1] yields NaN.
        float retVal = (float)(val * 180 / System.Math.PI);
        return retVal;
    }
}
