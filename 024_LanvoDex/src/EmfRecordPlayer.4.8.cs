/*
 * Text and bitmap helpers for the EMF record player. CreateStringFormat reads the device context's
 * GDI text-alignment flags and measures the text with GetTextExtentPoint32. It returns a
 * StringFormat and moves the caller's reference point to match. DrawGlyphRun draws the string with
 * such a format through the renderer, or adds it to the path when one is open. DrawBitmapRegion
 * builds a bitmap from the DIB pointers, records its vertical span in the palette table, and draws
 * it with or without the raster operation depending on the current brush. The remaining helpers
 * read the map mode, copy unmanaged bytes and turn a skew matrix into degrees.
 */
using System;
using System.Resources;
using LanvoDex.Native;
using System.Drawing.Imaging;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
internal partial class EmfRecordPlayer : GdiPlayerBase
{
    // 辅助函数（返回自动设置好 flags 的 StringFormat）
    private StringFormat CreateStringFormat(string text, FontHandle fontHandle, ref PointF pt)
    {
        // Null text is rejected before any GDI call is made.
        if (text == null)
        {
            throw new ArgumentNullException("");
        }

        // 计算文本宽度
        SizeValue size = new SizeValue();
        // The extent comes from the DC's own HDC and selected font. It is scaled once and used
        // only for the horizontal shifts below.
        GdiApi.GetTextExtentPoint32(this.DeviceContext().GetHdc(), text, text.Length, out size);
        float width = this.ScaleLogicalWidth((float)size.Width);

        // 设置文本定位
        TA_TEXT_ALIGN textAlign = this.DeviceContext().GetTextAlign();
        // The copy is the object that is changed and returned, so the alignment and flags set here
        // stay with this call's format.
        StringFormat format = StringFormat.GenericTypographic.Clone() as StringFormat;  // clone it!
        // With TA_UPDATECP the point passed in is ignored and replaced by the DC's current
        // position, converted to device coordinates.
        if ((textAlign & TA_TEXT_ALIGN.TA_UPDATECP) != 0)
        {
            pt = this.ConvertToDevicePoint(this.DeviceContext().GetCurrentPosition());
        }
        // TA_CENTER's bits include TA_RIGHT's, and TA_BASELINE's include TA_BOTTOM's, so each mask
        // gives exactly one of its three options.
        TA_TEXT_ALIGN horizontalAlign = textAlign & TA_TEXT_ALIGN.TA_CENTER;  // TA_LEFT, TA_CENTER, TA_RIGHT
        TA_TEXT_ALIGN verticalAlign = textAlign & TA_TEXT_ALIGN.TA_BASELINE;  // TA_TOP, TA_BASELINE, TA_BOTTOM
        switch (verticalAlign)
        {
            case TA_TEXT_ALIGN.TA_TOP:
                format.LineAlignment = StringAlignment.Near;
                break;
            case TA_TEXT_ALIGN.TA_BOTTOM:
                // Height minus Descent is the ascent in the handle's metrics. For example, Height
                // 16 and Descent 4 move pt.Y up by 12.
                float dy = fontHandle.Metrics.Height - fontHandle.Metrics.Descent;
                pt.Y -= dy;  // 调整文本y坐标到文本的baseline上
                format.LineAlignment = StringAlignment.Far;
                break;
            case TA_TEXT_ALIGN.TA_BASELINE:
                // ascent是指baseline到该行文字顶端的距离
                System.Drawing.Font gdiFont = this.currentFont;
                // The ascent in points is SizeInPoints times cell ascent divided by em height. For
                // example, 12pt with em 2048 and ascent 1854 gives about 10.86, so pt.Y drops by
                // about 11.36.
                float ascent = gdiFont.SizeInPoints / gdiFont.FontFamily.GetEmHeight(gdiFont.Style) * gdiFont.FontFamily.GetCellAscent(gdiFont.Style);
                pt.Y -= ascent + 0.5f;  // 调整文本 y 坐标到文本的baseline上
                format.LineAlignment = StringAlignment.Center;
                break;
        }

        switch (horizontalAlign)
        {
            case TA_TEXT_ALIGN.TA_LEFT:
                format.Alignment = StringAlignment.Near;
                break;
            case TA_TEXT_ALIGN.TA_CENTER:
                format.Alignment = StringAlignment.Center;
                // For example, a width of 40 moves pt.X 20 units left.
                pt.X -= width / 2;   // 调整文本 x 坐标让文本中线正好在逻辑坐标上
                break;
            case TA_TEXT_ALIGN.TA_RIGHT:
                format.Alignment = StringAlignment.Far;
                pt.X -= width;       // 调整文本 x 坐标让文本右端正好在逻辑坐标上
                break;
        }

        if ((textAlign & TA_TEXT_ALIGN.TA_RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        return format;
    }
    private void DrawGlyphRun(string text, StringFormat format, System.Drawing.RectangleF rect, FontHandle fontHandle, float[] arrInputWidth)
    {
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        if (format == null)
        {
            throw new ArgumentNullException("");
        }
        // If no current font is set, the DC's font is used instead.
        System.Drawing.Font gdiFont = this.currentFont;
        if (gdiFont == null)
        {
            gdiFont = this.DeviceContext().GetFont();
        }
        // While a path is open, the text becomes outlines in that path instead of being painted,
        // and no brush is used.
        if (this.DeviceContext().IsPathOpen() && gdiFont != null)
        {
            this.DeviceContext().GetPath().AddString(text, gdiFont.FontFamily, (int)gdiFont.Style, gdiFont.SizeInPoints, rect.Location, format);
            return;
        }
        // With no font from either source, nothing is drawn.
        if (gdiFont == null)
        {
            return;
        }
        using (System.Drawing.Brush textBrush = new SolidBrush(this.DeviceContext().GetTextColor()))
        {
            System.Drawing.RectangleF layoutRect = rect;
            // This applies only with per-character widths, right-to-left text and non-Near
            // alignment. For Center, the left edge moves by half the unused width: width 100 with
            // widths summing to 60 gives X += 20. Alignment is then forced to Far on the caller's
            // format object.
            if (arrInputWidth != null
                && format.Alignment != StringAlignment.Near
                && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
            {
                float totalWidth = 0f;
                foreach (float charWidth in arrInputWidth)
                {
                    totalWidth += charWidth;
                }
                if (format.Alignment == StringAlignment.Center)
                {
                    layoutRect.X += (layoutRect.Width - totalWidth) / 2f;
                }
                format.Alignment = StringAlignment.Far;
            }

            // Spacing precedence is the player's textSpacing first, then the DC's character extra,
            // then plain drawing.
            if (this.textSpacing != 0f)
            {
                this.Renderer().DrawString(text, gdiFont, textBrush, layoutRect, format, this.textSpacing);
            }
            else if (this.DeviceContext().GetCharacterExtra() != 0f)
            {
                this.Renderer().DrawString(text, gdiFont, textBrush, layoutRect, format, this.DeviceContext().GetCharacterExtra());
            }
            else
            {
                this.Renderer().DrawString(text, gdiFont, textBrush, layoutRect, format);
            }
        }
        // After drawing with character extra, the renderer is resynchronised with the DC state.
        if (this.DeviceContext().GetCharacterExtra() != 0f)
        {
            this.Renderer().ApplyState(this.DeviceContext().GetState());
        }
    }

    private void DrawBitmapRegion(int nWidth,
                                  uint bitsLength,
                                  IntPtr imageBitsStart,
                                  IntPtr bitmapInfoHeaderStart,
                                  System.Drawing.RectangleF destDimensions,
                                  System.Drawing.RectangleF srcDimensions,
                                  RASTER_CODE rasterOperation,
                                  int nHeight)
    {
        System.Drawing.Bitmap bm = null;

        // A bitmap is built only when the source and destination sizes are positive; otherwise bm
        // stays null.
        if (nWidth > 0 && bitsLength > 0 && destDimensions.Width > 0 && destDimensions.Height > 0)
        {
            bm = CreateBitmap(nWidth, bitsLength, imageBitsStart, bitmapInfoHeaderStart, nHeight);
        }

        // The vertical span is recorded only when the height is positive and the top is not zero.
        if (destDimensions.Height > 0 && destDimensions.Location.Y != 0)
        {
            this.PaletteTable().Add(new FloatRange(destDimensions.Location.Y, destDimensions.Height));
        }

        System.Drawing.SolidBrush solidBrush = DeviceContext().GetBrush() as System.Drawing.SolidBrush;
        // A fully transparent solid brush selects the plain image draw, which skips the raster
        // operation. Any other brush is passed with the raster code.
        if (solidBrush != null && solidBrush.Color.A == 0)
        {
            Renderer().DrawImage(bm, destDimensions, srcDimensions, System.Drawing.GraphicsUnit.Pixel);
        }
        else
        {
            Renderer().DrawImage(bm, DeviceContext().GetBrush(), destDimensions, srcDimensions, (uint)rasterOperation);
        }
        // The bitmap is created here, so it is disposed here after drawing.
        if (bm != null)
        {
            bm.Dispose();
        }
    }

    private MAPPING_MODE GetMappingMode()
    {
        // The map mode is queried from the HDC on every call, with no caching.
        return (MAPPING_MODE)GdiApi.GetMapMode(DeviceContext().GetHdc());
    }
    private byte[] CopyUnmanagedBytes(IntPtr ptr, int num)
    {
        // The buffer always has num bytes. A zero pointer yields an all-zero array without
        // copying, and a negative num throws when the array is allocated.
        byte[] buffer = new byte[num];
        if (ptr != IntPtr.Zero)
        {
            Marshal.Copy(ptr, buffer, 0, num);
        }
        return buffer;
    }

    private float ComputeSkewAngle(SkewTransform skew)
    {
        // The angle is the arcsine of M12 converted to degrees; M12 = 0.5 gives 30.
        return (float)(System.Math.Asin(skew.Matrix.M12) * 180 / System.Math.PI);
    }
}
