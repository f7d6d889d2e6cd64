/*
 * Turns the raw values of Windows metafile records into System.Drawing values and plays them on a
 * native GDI device context. It reads integers from record bytes, converts point arrays and
 * matrices, computes arc angles and end points, and builds images from device-independent bitmap
 * data. For text, it fetches font metrics through a temporary device context, builds a
 * StringFormat and moved origin from the text-alignment flags, and then either draws the text or
 * adds it to a path. Most helpers reach native state through GetDeviceContext(), whose aaxm()
 * value is the handle passed to every GdiInterop call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;

partial class EmfRecordPlayer : GdiRecordBase
{
    /// <summary>
    /// Reads a signed 32-bit or 16-bit little-endian value at offset, then advances offset by
    /// GdiRecordBase.oif for 32-bit reads or oig for 16-bit reads, so repeated calls walk through a
    /// record in order. 16-bit values are sign-extended, so 0xFFFF reads as -1.
    /// </summary>
    private int ReadIntAt(byte[] data, ref int offset, bool isInt32)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        int result;
        if (isInt32)
        {
            result = BitConverter.ToInt32(data, offset);
        }
        else
        {
            result = (int)BitConverter.ToInt16(data, offset);
        }
        offset += (isInt32 ? GdiRecordBase.oif : GdiRecordBase.oig);
        return result;
    }
    private void EnsureAdvancedGraphicsMode()
    {
        // GetGraphicsMode returns 0 on failure, so the mode > 0 test skips a failed query. Mode 2
        // (GM_ADVANCED) is needed before GDI will honour world transforms.
        int mode = GdiInterop.GetGraphicsMode(GetDeviceContext().aaxm());
        if (mode > 0 && (LanvoDex.Native.GM_GraphicsMode)mode != LanvoDex.Native.GM_GraphicsMode.GM_ADVANCED)
        {
            GdiInterop.SetGraphicsMode(GetDeviceContext().aaxm(), 2);
        }
    }
    private System.Drawing.PointF[] ConvertToPointFs(GdiPointData[] points)
    {
        System.Drawing.PointF[] array;
        if (points != null)
        {
            array = new PointF[(int)points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                // Each point is first converted with GdiPointData.amhk and then mapped through
                // ToDevicePoint, so the output has the same length and order as the input.
                array[i] = this.ToDevicePoint(GdiPointData.amhk(points[i]));
            }
            return array;
        }
        throw new ArgumentNullException(PdfNamedAction.b("", 6));
    }
    private System.Drawing.PointF[] TransformPoints(NativePoint[] points)
    {
        System.Drawing.PointF[] array;
        if (points != null)
        {
            array = new PointF[(int)points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                // Points go through ToDevicePoint only when aaxr().Width exceeds 1 and the array
                // holds more than 1360 points. Otherwise amhg's result is kept as is.
                if (this.GetDeviceContext().aaxr().Width > 1f && points.Length > 1360)
                {
                    array[i] = this.ToDevicePoint(NativePoint.amhg(points[i]));
                }
                else
                {
                    array[i] = NativePoint.amhg(points[i]);
                }
            }
            return array;
        }
        throw new ArgumentNullException(PdfNamedAction.b("", 17));
    }
    private NativePoint[] ToNativePoints(GdiPointData[] points)
    {
        NativePoint[] array;
        if (points != null)
        {
            array = new NativePoint[(int)points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                GdiPointData point = points[i];
                // Copies amhh and amhi into NativePoint with int casts, index for index.
                array[i] = new NativePoint((int)point.amhh, (int)point.amhi);
            }
            return array;
        }
        throw new ArgumentNullException(PdfNamedAction.b("", 4));
    }
    private System.Drawing.PointF[] PrependCurrentPoint(System.Drawing.PointF[] points)
    {
        System.Drawing.PointF[] array;
        if (points != null)
        {
            this.GetDeviceContext().aaxv();
            // The result is one element longer than the input: slot 0 holds the device-mapped
            // aaxv() point and the inputs follow from slot 1. For example, 3 points give 4.
            array = new PointF[points.Length + 1];
            array[0] = this.ToDevicePoint(this.GetDeviceContext().aaxv());
            Array.Copy(points, 0, array, 1, (int)points.Length);
            return array;
        }
        throw new ArgumentNullException(PdfNamedAction.b("", 4));
    }
    private System.Drawing.Drawing2D.Matrix ToGdiMatrix(MatrixData data)
    {
        // Arguments follow System.Drawing's Matrix(m11, m12, m21, m22, dx, dy) order.
        System.Drawing.Drawing2D.Matrix matrix = new Matrix(data.amge, data.amgf, data.amgg, data.amgh, data.amgi, data.amgj);
        return matrix;
    }
    /// <summary>
    /// Returns the direction from (x1,y1) to (x2,y2) in degrees, in the range [0, 360). Coincident
    /// points return 0. Example: (0,0)→(1,1) gives acos(0.7071) = 45. (0,0)→(1,-1) also gives 45,
    /// but because y2 &lt; y1 it becomes -45, which wraps to 315.
    /// </summary>
    private float GetArcAngle(float x1, float y1, float x2, float y2)
    {
        float result;
        double num = Math.Sqrt(Math.Pow((double)(x2 - x1), 2.0) + Math.Pow((double)(y2 - y1), 2.0));
        float num2 = 0f;
        if (num == 0.0)
        {
            result = num2;
        }
        else
        {
            double d = (double)(x2 - x1) / num;
            float num3 = (float)Math.Acos(d);
            num2 = (float)((double)num3 / 3.141592653589793 * 180.0);
            if (y2 < y1)
            {
                num2 = -num2;
            }
            if (num2 >= 0f)
            {
                result = num2;
            }
            else
            {
                result = 360f + num2;
            }
        }
        return result;
    }
    private System.Drawing.PointF ArcEndPoint(System.Drawing.Rectangle bounds, System.Drawing.Point end)
    {
        System.Drawing.PointF pointF = this.GetDeviceContext().aaxv();
        // Passing end as both radial points makes the native ArcTo start and end on the same
        // radial. The aaxv() value read after the call is the result, and the earlier value is
        // handed back to aaxo.
        GdiInterop.ArcTo(this.GetDeviceContext().aaxm(), bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, end.X, end.Y, end.X, end.Y);
        System.Drawing.PointF result = this.GetDeviceContext().aaxv();
        this.GetDeviceContext().aaxo(pointF);
        return result;
    }
    private System.Drawing.Image CreateImageFromDib(int offset, uint byteCount, IntPtr record, IntPtr infoPtr, BitmapInfo info, int usage)
    {
        // The offset is reduced by two oif units before it is added to the record pointer. Exactly
        // byteCount bytes are then copied from that address.
        offset -= 2 * GdiRecordBase.oif;
        IntPtr ptr = new IntPtr(record.ToInt64() + (long)offset);
        byte[] array = new byte[(ulong)byteCount];
        Marshal.Copy(ptr, array, 0, array.Length);
        System.Drawing.Bitmap image = new System.Drawing.Bitmap(info.amlx, info.amly, PixelFormat.Format32bppPArgb);
        System.Drawing.Imaging.BitmapData bitmapdata = new System.Drawing.Imaging.BitmapData();
        System.Drawing.Rectangle rect = new Rectangle(0, 0, info.amlx, info.amly);
        image.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bitmapdata);
        // Copies at most |stride| × height bytes, so pixel data longer than the locked bitmap is
        // cut off and shorter data leaves the remaining rows untouched.
        Marshal.Copy(array, 0, bitmapdata.Scan0, Math.Min(array.Length, Math.Abs(bitmapdata.Stride) * bitmapdata.Height));
        image.UnlockBits(bitmapdata);
        // Rotate180FlipX equals a vertical flip, which turns bottom-up DIB row order into top-down
        // order.
        image.RotateFlip(RotateFlipType.Rotate180FlipX);
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        // Round-tripping through PNG yields an image that does not depend on the disposed bitmap.
        // Image.FromStream needs its stream to stay open for the image's lifetime, so the stream
        // is not disposed here.
        image.Save(stream, ImageFormat.Png);
        image.Dispose();
        System.Drawing.Image result = Image.FromStream(stream);
        return result;
    }
    private System.Drawing.Bitmap CreateBitmapFromDib(int offset, uint byteCount, IntPtr record, IntPtr infoPtr, int usage)
    {
        offset -= 2 * GdiRecordBase.oif;
        IntPtr ptr = new IntPtr(record.ToInt64() + (long)offset);
        byte[] array = new byte[(ulong)byteCount];
        Marshal.Copy(ptr, array, 0, array.Length);
        // Flag 4 is CBM_INIT, which makes CreateDIBitmap fill the new bitmap from the copied bits,
        // using usage to interpret the colour table.
        IntPtr intPtr = GdiInterop.CreateDIBitmap(GetDeviceContext().aaxm(), infoPtr, 4u, array, infoPtr, (uint)usage);
        System.Drawing.Bitmap bitmap = null;
        if (intPtr != IntPtr.Zero)
        {
            // FromHbitmap copies the GDI bitmap, so the native handle can be deleted below. The
            // bitmap stays null if creation failed.
            bitmap = Image.FromHbitmap(intPtr);
            bitmap = (bitmap.Clone() as Bitmap);
        }
        GdiInterop.DeleteObject(intPtr);
        return bitmap;
    }
    private IntPtr CreateDibHandle(int offset, uint byteCount, IntPtr record, IntPtr infoPtr, int usage)
    {
        offset -= 2 * GdiRecordBase.oif;
        IntPtr ptr = new IntPtr(record.ToInt64() + (long)offset);
        byte[] array = new byte[(ulong)byteCount];
        Marshal.Copy(ptr, array, 0, array.Length);
        // Same copy as CreateBitmapFromDib, but the raw bitmap handle is returned, and the caller
        // must release it with DeleteObject.
        return GdiInterop.CreateDIBitmap(GetDeviceContext().aaxm(), infoPtr, 4u, array, infoPtr, (uint)usage);
    }
    private float GetAbsoluteLength(float length)
    {
        // The absolute value is taken both before and after ToDeviceHeight, so a flipped mapping
        // still gives a positive size. For example, -12 that maps to -9 returns 9.
        length = Math.Abs(length);
        float f = ToDeviceHeight((float)length);
        float result = Math.Abs(f);
        return result;
    }
    private FontHandle CreateFontHandle(System.Drawing.Font font)
    {
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        FontHandle result = default(FontHandle);
        // ToHfont creates a native font, which is selected into the device context of a 1×1 bitmap
        // only to query metrics through gmc.
        IntPtr hFont = font.ToHfont();
        using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
        {
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                IntPtr hdc = graphics.GetHdc();
                IntPtr oldFont = GdiInterop.SelectObject(hdc, hFont);
                // gmc is called first with size 0 and no buffer to get a byte count, then again
                // with a buffer of that size. If either call returns 0, the default FontHandle is
                // returned.
                int size = GdiInterop.gmc(hdc, 0, IntPtr.Zero);
                if (size != 0)
                {
                    IntPtr buffer = Marshal.AllocHGlobal(size);
                    size = GdiInterop.gmc(hdc, size, buffer);
                    if (size != 0)
                    {
                        result = (FontHandle)this.ReadStructure(buffer, typeof(FontHandle));
                    }
                    Marshal.FreeHGlobal(buffer);
                }
                // The old font is reselected before hFont is deleted, because GDI should not
                // delete an object that is still selected into a device context.
                GdiInterop.SelectObject(hdc, oldFont);
                GdiInterop.DeleteObject(hFont);
                graphics.ReleaseHdc(hdc);
            }
        }
        return result;
    }
    private System.Drawing.StringFormat CreateStringFormat(string text, FontHandle metrics, ref System.Drawing.PointF location)
    {
        System.Drawing.StringFormat result = null;
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        SizeValue size;
        // Text width is measured in logical units on the playback context and then converted to
        // device width, so alignment shifts use device units.
        GdiInterop.GetTextExtentPoint32(this.GetDeviceContext().aaxm(), text, text.Length, out size);
        float num = this.ToDeviceWidth((float)size.amhz);
        LanvoDex.Native.TA_TEXT_ALIGN alignMode = this.GetDeviceContext().aaxy();
        // A clone is used so that setting alignment and flags does not change the shared
        // GenericTypographic instance.
        result = (StringFormat.GenericTypographic.Clone() as System.Drawing.StringFormat);
        if ((int)(alignMode & LanvoDex.Native.TA_TEXT_ALIGN.TA_UPDATECP) > 0)
        {
            location = this.ToDevicePoint(this.GetDeviceContext().aaxv());
        }
        // Masking with TA_CENTER (6) gives 0 for left, 2 for right, or 6 for center. With a width
        // of 40, center moves X left by 20 and right moves it by 40.
        LanvoDex.Native.TA_TEXT_ALIGN horizontalAlign = alignMode & LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER;
        // Masking with TA_BASELINE (24) gives 0 for top, 8 for bottom, or 24 for baseline.
        LanvoDex.Native.TA_TEXT_ALIGN verticalAlign = alignMode & LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE;
        if ((int)(alignMode & LanvoDex.Native.TA_TEXT_ALIGN.TA_RTLREADING) > 0)
        {
            result.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        if (horizontalAlign == LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER)
        {
            result.Alignment = StringAlignment.Center;
            location.X -= num / 2f;
        }
        else if (horizontalAlign == LanvoDex.Native.TA_TEXT_ALIGN.TA_RIGHT)
        {
            result.Alignment = StringAlignment.Far;
            location.X -= num;
        }
        else if (horizontalAlign == 0)
        {
            result.Alignment = StringAlignment.Near;
        }
        if (verticalAlign == LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE)
        {
            Font font = this.brush;
            // The ascent in points is SizeInPoints / EmHeight × CellAscent. A 12pt font with
            // EmHeight 2048 and CellAscent 1854 gives about 10.86, so Y moves up by about 11.36.
            float num3 = font.SizeInPoints / (float)font.FontFamily.GetEmHeight(font.Style)
                * (float)font.FontFamily.GetCellAscent(font.Style);
            location.Y -= num3 + 0.5f;
            result.LineAlignment = StringAlignment.Center;
        }
        else if (verticalAlign == LanvoDex.Native.TA_TEXT_ALIGN.TA_BOTTOM)
        {
            // For bottom alignment, Y moves up by amrg.amhs minus amrg.amhu from the fetched
            // metrics.
            float num2 = (float)(metrics.amrg.amhs - metrics.amrg.amhu);
            location.Y -= num2;
            result.LineAlignment = StringAlignment.Far;
        }
        else if (verticalAlign == 0)
        {
            result.LineAlignment = StringAlignment.Near;
        }
        return result;
    }
    private void DrawTextRun(string text, System.Drawing.StringFormat format, System.Drawing.RectangleF bounds, FontHandle metrics, float[] advances)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        if (format == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        // Uses the Font held in the brush field and falls back to aaxp() when that field is null.
        System.Drawing.Font font = this.brush;
        if (this.brush == null)
        {
            font = this.GetDeviceContext().aaxp();
        }
        // When aaxw() is true, the text is added to the aaxs() path and nothing is painted. If no
        // font is available, the method returns without drawing.
        if (this.GetDeviceContext().aaxw() && font != null)
        {
            this.GetDeviceContext().aaxs().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
            return;
        }
        if (font == null)
        {
            return;
        }
        System.Drawing.Brush textBrush = new SolidBrush(this.GetDeviceContext().aaxz());
        try
        {
            // Right-to-left text with explicit advances and center or right alignment is forced to
            // Far alignment.
            if (advances != null && format.Alignment != StringAlignment.Near
                && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
            {
                format.Alignment = StringAlignment.Far;
            }
            // A nonzero savedTransform takes precedence over aaye(), and each is passed as the
            // extra argument to uza. With both zero, the plain overload is used.
            if (this.savedTransform != 0f)
            {
                this.oiq().uza(text, font, textBrush, bounds, format, this.savedTransform);
            }
            else if (this.GetDeviceContext().aaye() != 0f)
            {
                this.oiq().uza(text, font, textBrush, bounds, format, this.GetDeviceContext().aaye());
            }
            else
            {
                this.oiq().uza(text, font, textBrush, bounds, format);
            }
        }
        finally
        {
            textBrush.Dispose();
        }
        // After drawing with a nonzero aaye(), uza is called with aaxn().
        if (this.GetDeviceContext().aaye() != 0f)
        {
            this.oiq().uza(this.GetDeviceContext().aaxn());
        }
    }
    private LanvoDex.Native.MAPPING_MODE GetMappingMode()
    {
        int mapMode = GdiInterop.GetMapMode(GetDeviceContext().aaxm());
        return (LanvoDex.Native.MAPPING_MODE)mapMode;
    }
    private byte[] ReadBytesFromHandle(IntPtr handle, int length)
    {
        // A zero handle yields a zero-filled array of the requested length, and a negative length
        // throws when the array is allocated.
        byte[] array = new byte[length];
        if (handle != IntPtr.Zero)
        {
            Marshal.Copy(handle, array, 0, length);
        }
        return array;
    }
}
