/*
 * Draws text and builds images for the GDI-backed painter. Text goes into the open path when there
 * is one; otherwise it goes through the renderer with a brush in the surface text colour, rotated
 * by TextAngle or the font escapement. BuildStringFormat turns the device context's text-alignment
 * flags into a StringFormat and moves the anchor point to match. CreateFontHandle reads outline
 * text metrics through a scratch device context. DIB data in unmanaged memory becomes a GDI+
 * Image, a Bitmap or a raw bitmap handle.
 */
using System;
using LanvoDex.Native;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

internal partial class GdiTextPainter : GraphicsRenderBase
{
    #region private util function
    /// <summary>
    /// dx holds per-character advances; only their sum is used, to place right-to-left text that is
    /// centred or far-aligned.
    /// </summary>
    private void DrawTextLine(string sValue, StringFormat pStringFormat, RectangleF rect, FontHandle2 fontHandle, float[] dx)
    {
        if (sValue == null)
        {
            throw new ArgumentNullException("sValue");
        }
        if (pStringFormat == null)
        {
            throw new ArgumentNullException("pStringFormat");
        }
        Font pFont;
        // The painter's own CurrentFont wins; the surface font is only a fallback.
        if (this.CurrentFont == null)
        {
            pFont = this.Surface().GetFont();
        }
        else
        {
            pFont = this.CurrentFont;
        }
        // With a path open, the string is added as outlines and nothing is painted; this branch
        // returns before dx alignment or rotation are applied.
        if (this.Surface().IsPathOpen() && pFont != null)
        {
            this.Surface().GetPath().AddString(sValue, pFont.FontFamily, (int)pFont.Style, pFont.SizeInPoints, rect.Location, pStringFormat);
            return;
        }
        // When neither source supplies a font, nothing is drawn.
        if (pFont == null)
        {
            return;
        }
        Brush SolidBrush = new SolidBrush(this.Surface().GetTextColor());
        try
        {
            RectangleF location = rect;
            if (dx != null
                && pStringFormat.Alignment != StringAlignment.Near
                && (pStringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
            {
                // Summing the advances gives the laid-out width; for example, advances of 10, 20
                // and 30 total 60.
                float dxStringTotalLength = 0.0f;
                for (int i = 0; i < dx.Length; i++)
                {
                    float dxtemp = (float)(dx[i]);
                    dxStringTotalLength += dxtemp;
                }
                if (pStringFormat.Alignment == StringAlignment.Center)
                {
                    // With a box 100 wide and a total of 60, the left edge moves right by 20, so
                    // the width defined by the advances sits centred.
                    location.X += (location.Width - dxStringTotalLength) / 2.0f;
                    pStringFormat.Alignment = StringAlignment.Near;
                }
                else
                {
                    bool isRightFlag;
                    if ((pStringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                    {
                        isRightFlag = pStringFormat.Alignment == StringAlignment.Near;
                    }
                    else
                    {
                        isRightFlag = pStringFormat.Alignment == StringAlignment.Far;
                    }
                    if (isRightFlag)
                    {
                        location.X += location.Width - dxStringTotalLength;
                    }
                }
                // This block is only entered under the right-to-left flag, so alignment ends as
                // Far; the change is made on the caller's StringFormat object and stays there
                // after the call.
                if ((pStringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    pStringFormat.Alignment = StringAlignment.Far;
                }
                else
                {
                    pStringFormat.Alignment = StringAlignment.Near;
                }
            }
            // Rotation precedence: an explicit TextAngle first, then the surface font escapement,
            // otherwise unrotated drawing.
            if (this.TextAngle != 0f)
            {
                this.Renderer().DrawString(sValue, pFont, SolidBrush, location, pStringFormat, this.TextAngle);
            }
            else if (this.Surface().GetFontEscapement() != 0f)
            {
                this.Renderer().DrawString(sValue, pFont, SolidBrush, location, pStringFormat, this.Surface().GetFontEscapement());
            }
            else
            {
                this.Renderer().DrawString(sValue, pFont, SolidBrush, location, pStringFormat);
            }
        }
        finally
        {
            // The brush is disposed in finally, so a throwing DrawString does not leave it
            // undisposed.
            if (SolidBrush != null)
            {
                SolidBrush.Dispose();
            }
        }
        // After escapement drawing, the renderer transform is reloaded from the surface transform;
        // this also runs when TextAngle took precedence.
        if (this.Surface().GetFontEscapement() != 0f)
        {
            this.Renderer().SetTransform(this.Surface().GetTransform());
        }
    }

    private MAPPING_MODE GetMappingMode()
    {
        int iReturn = GdiNative.GetMapMode(this.Surface().GetHdc());
        // The raw GetMapMode result is cast without a check, so a failed call's 0 is passed on as
        // is.
        return (MAPPING_MODE)iReturn;
    }
    private byte[] ReadBitmapBytes(IntPtr pValue, int iLength)
    {
        // A zero pointer yields a zero-filled array of the requested length; a negative length
        // throws when the array is created.
        byte[] value = new byte[iLength];
        if (pValue != IntPtr.Zero)
        {
            Marshal.Copy(pValue, value, 0, iLength);
        }
        return value;
    }
    #endregion

    #region device dependent function
    #region first section
    private Image CreateImageFromBits(int iOffset, uint iSize, IntPtr pData, IntPtr pBits, BitmapSize bmpInfo, int iUsage)
    {
        // The effective source address is pData + iOffset − 2·Int32Length, so iOffset is counted
        // from a point two Int32 fields past pData.
        iOffset = iOffset - 2 * GraphicsRenderBase.Int32Length;
        IntPtr tempPtr = new IntPtr((long)pData + iOffset);
        byte[] bmiBuffer = new byte[(long)iSize];
        Marshal.Copy(tempPtr, bmiBuffer, 0, bmiBuffer.Length);
        Bitmap bmDib = new Bitmap(bmpInfo.bmWidth, bmpInfo.bmHeight, PixelFormat.Format32bppPArgb);
        BitmapData data = new BitmapData();
        Rectangle rec = new Rectangle(0, 0, bmpInfo.bmWidth, bmpInfo.bmHeight);
        bmDib.LockBits(rec, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, data);
        // The copy is capped at the locked pixel area; for example, a 10×2 bitmap with a 40-byte
        // stride takes at most 80 bytes even from a 100-byte buffer.
        int copyLength = Math.Min(bmiBuffer.Length, Math.Abs(data.Stride) * data.Height);
        Marshal.Copy(bmiBuffer, 0, data.Scan0, copyLength);
        bmDib.UnlockBits(data);
        // Rotate180FlipX equals a vertical flip, which reverses the row order of the copied
        // pixels.
        bmDib.RotateFlip(RotateFlipType.Rotate180FlipX);
        MemoryStream msDib = new MemoryStream();
        bmDib.Save(msDib, ImageFormat.Png);
        bmDib.Dispose();
        // The PNG round trip yields an Image separate from the disposed bmDib; msDib stays open
        // because Image.FromStream needs its stream for the image's lifetime.
        Image drawDib = Image.FromStream(msDib);
        return drawDib;
    }

    private Bitmap CreateBitmapFromBits(int iOffset, uint iSize, IntPtr pData, IntPtr pBits, int iUsage)
    {
        iOffset = iOffset - 2 * GraphicsRenderBase.Int32Length;
        IntPtr tempPtr = new IntPtr((long)pData + iOffset);
        byte[] bmiBuffer = new byte[(long)iSize];


        Marshal.Copy(tempPtr, bmiBuffer, 0, bmiBuffer.Length);
        // 4 = CBM_INIT
        IntPtr hBitmap = GdiNative.CreateDIBitmap(this.Surface().GetHdc(),
                        pBits,
                        4u,
                        bmiBuffer,
                        pBits,
                        (uint)iUsage);

        Bitmap bmp = null;
        if (hBitmap != IntPtr.Zero)
        {
            bmp = System.Drawing.Image.FromHbitmap(hBitmap);
            bmp = bmp.Clone() as Bitmap;
        }

        // The GDI handle is released on every path; the Bitmap built by FromHbitmap does not
        // depend on it, and null is returned when creation failed.
        GdiNative.DeleteObject(hBitmap);
        return bmp;
    }

    private IntPtr CreateDibHandle(int iOffset, uint iSize, IntPtr pData, IntPtr pBits, int iUsage)
    {
        iOffset = iOffset - 2 * GraphicsRenderBase.Int32Length;
        IntPtr tempPtr = new IntPtr((long)pData + iOffset);
        byte[] bmiBuffer = new byte[(long)iSize];
        Marshal.Copy(tempPtr, bmiBuffer, 0, bmiBuffer.Length);
        // 4 = CBM_INIT
        IntPtr hBitmap = GdiNative.CreateDIBitmap(this.Surface().GetHdc(),
                        pBits,
                        4u,
                        bmiBuffer,
                        pBits,
                        (uint)iUsage);
        // The caller owns this handle and must release it with DeleteObject.
        return hBitmap;
    }
    #endregion

    private float GetAbsoluteScale(float fValue)
    {
        // The sign is dropped on both sides of the conversion, so GDI heights of -12 and 12 give
        // the same positive device size.
        fValue = Math.Abs(fValue);
        float result = this.ToDeviceHeight(fValue);
        return (float)(Math.Abs(result));
    }
    private FontHandle2 CreateFontHandle(Font f)
    {
        if (f == null)
        {
            throw new ArgumentNullException("f");
        }
        // Stays default, with all fields zero, if either GetOutlineTextMetrics call returns 0, as
        // for a font without outline metrics.
        FontHandle2 py = default(FontHandle2);
        IntPtr ptr = f.ToHfont();
        Bitmap bm = new Bitmap(1, 1);
        try
        {
            using (Graphics grfx = Graphics.FromImage(bm))
            {
                IntPtr fontSurface = grfx.GetHdc();
                IntPtr originalSurface = GdiNative.SelectObject(fontSurface, ptr);
                // Two-call pattern: a null buffer returns the required size, and the second call
                // fills a buffer of that size.
                int nSize = GdiNative.GetOutlineTextMetrics(fontSurface, 0, IntPtr.Zero);
                if (nSize != 0)
                {
                    IntPtr pTemp = Marshal.AllocHGlobal(nSize);
                    nSize = GdiNative.GetOutlineTextMetrics(fontSurface, nSize, pTemp);
                    if (nSize != 0)
                    {
                        py = (FontHandle2)this.ReadStructure(pTemp, typeof(FontHandle2));
                    }
                    Marshal.FreeHGlobal(pTemp);
                }
                // The original font is reselected before the HFONT is deleted, and the HDC is
                // released before the Graphics is disposed.
                GdiNative.SelectObject(fontSurface, originalSurface);
                GdiNative.DeleteObject(ptr);
                grfx.ReleaseHdc(fontSurface);
            }
        }
        finally
        {
            if (bm != null)
                bm.Dispose();
        }
        return py;
    }
    private StringFormat BuildStringFormat(string sValue, FontHandle2 py, ref PointF point)
    {
        if (sValue == null)
        {
            throw new ArgumentNullException("sValue");
        }
        TextExtent size;
        GdiNative.GetTextExtentPoint32(this.Surface().GetHdc(), sValue, sValue.Length, out size);
        // GetTextExtentPoint32 measures in logical units of the surface DC; the width is converted
        // to device units so it can shift the anchor.
        float XDis = this.ToDeviceWidth((float)size.cx);
        TA_TEXT_ALIGN TTA = this.Surface().GetTextAlign();
        // A clone, so alignment changes never touch the shared GenericTypographic instance.
        StringFormat sf = StringFormat.GenericTypographic.Clone() as StringFormat;
        if ((TTA & TA_TEXT_ALIGN.TA_UPDATECP) > 0)
        {
            // Under TA_UPDATECP the text starts at the current position, replacing the point
            // passed in.
            point = this.ToDevicePoint(this.Surface().GetCurrentPosition());
        }
        // Masking with TA_CENTER (6) isolates the horizontal bits: 0 left, 2 right, 6 centre. For
        // example, anchor X 100 and width 40 become 80 for centre and 60 for right, making the
        // point the text's left edge.
        TA_TEXT_ALIGN TTAH = TTA & TA_TEXT_ALIGN.TA_CENTER;
        if (TTAH == TA_TEXT_ALIGN.TA_CENTER)
        {
            sf.Alignment = StringAlignment.Center;
            point.X = point.X - XDis / 2;
        }
        else if (TTAH == TA_TEXT_ALIGN.TA_RIGHT)
        {
            sf.Alignment = StringAlignment.Far;
            point.X = point.X - XDis;
        }
        else if (TTAH == TA_TEXT_ALIGN.TA_LEFT)
        {
            sf.Alignment = StringAlignment.Near;
        }
        // Masking with TA_BASELINE (24) isolates the vertical bits: 0 top, 8 bottom, 24 baseline.
        TA_TEXT_ALIGN TTAV = TTA & TA_TEXT_ALIGN.TA_BASELINE;
        if (TTAV == TA_TEXT_ALIGN.TA_BASELINE)
        {
            Font f = this.CurrentFont;
            // Ascent in points, scaled from design units; for example, 12pt with em height 2000
            // and cell ascent 1500 gives 9, so Y moves up by 9.5.
            float ascent = f.SizeInPoints / f.FontFamily.GetEmHeight(f.Style) * f.FontFamily.GetCellAscent(f.Style);
            point.Y = point.Y - (ascent + 0.5f);
            sf.LineAlignment = StringAlignment.Center;
        }
        else if (TTAV == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            // The ascent comes from the metrics in py, tmHeight minus tmDescent, rather than from
            // the GDI+ font.
            float yDown = py.otmTextMetrics.tmHeight - py.otmTextMetrics.tmDescent;
            point.Y = point.Y - yDown;
            sf.LineAlignment = StringAlignment.Far;
        }
        else if (TTAV == TA_TEXT_ALIGN.TA_TOP)
        {
            sf.LineAlignment = StringAlignment.Near;
        }
        if ((TTA & TA_TEXT_ALIGN.TA_RTLREADING) > 0)
        {
            // DrawTextLine checks this flag when it positions text with per-character advances.
            sf.FormatFlags = sf.FormatFlags | StringFormatFlags.DirectionRightToLeft;
        }
        return sf;
    }
    #endregion
}
