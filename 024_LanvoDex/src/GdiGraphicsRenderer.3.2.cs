/*
 * Helpers for a GDI-backed renderer: they read integers from byte buffers, turn native point and
 * matrix structures into GDI+ types, build images and bitmap handles from DIB memory, and carry
 * GDI text alignment over to GDI+ string drawing. Most of them query or change the device context
 * returned by DeviceContext(), and the text helpers also read the kxz font. CreateStringFormat
 * turns the device context's text-align flags into a StringFormat and a shifted origin, and
 * DrawString takes such a format and renders text or adds it to a path. The DIB helpers share one
 * offset rule: the offset is first reduced by two GraphicsBase.kxb units and must not go below
 * zero.
 */
using System;

internal partial class GdiGraphicsRenderer : GraphicsBase
{
    /// <summary>
    /// Reads a 32-bit or a 16-bit integer at offset using BitConverter's machine byte order, then
    /// advances offset by GraphicsBase.kxb or GraphicsBase.kxc. A 16-bit value is sign-extended, so
    /// the bytes FF FF give -1. An offset that leaves too few bytes makes BitConverter throw, and
    /// offset is left unchanged in that case.
    /// </summary>
    private int ReadInt(byte[] data, ref int offset, bool isInt32)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }

        int value;
        if (isInt32)
        {
            value = System.BitConverter.ToInt32(data, offset);
        }
        else
        {
            value = System.BitConverter.ToInt16(data, offset);
        }

        offset += (isInt32 ? GraphicsBase.kxb : GraphicsBase.kxc);
        return value;
    }

    /// <summary>
    /// A result of zero or less from GetGraphicsMode is treated as a failed query, and the mode is
    /// then left as it is. Otherwise the context is switched to mode 2, GM_ADVANCED in Win32,
    /// unless it is already in that mode; GDI needs advanced mode for world transforms.
    /// </summary>
    private void EnsureAdvancedGraphicsMode()
    {
        int mode = GdiNative.GetGraphicsMode(DeviceContext().upv());
        if (mode <= 0)
        {
            return;
        }

        LanvoDex.Native.GM_GraphicsMode graphicsMode = (LanvoDex.Native.GM_GraphicsMode)mode;
        if (graphicsMode == LanvoDex.Native.GM_GraphicsMode.GM_ADVANCED)
        {
            return;
        }

        GdiNative.SetGraphicsMode(DeviceContext().upv(), 2);
    }

    /// <summary>
    /// Each point goes through aehw and then __n6b86b273ff34fce19d6b804e. An empty input gives an
    /// empty result, and a null input throws.
    /// </summary>
    private System.Drawing.PointF[] ConvertIntPoints(NativeIntPoint[] points)
    {
        if (points == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }

        System.Drawing.PointF[] result = new System.Drawing.PointF[points.Length];
        int count = points.Length;
        for (int index = 0; index < count; index++)
        {
            result[index] = __n6b86b273ff34fce19d6b804e(NativeIntPoint.aehw(points[index]));
        }

        return result;
    }

    /// <summary>
    /// The extra __n6b86b273ff34fce19d6b804e step applies only when the device context's uqa()
    /// width exceeds 1 and the array has more than 1360 points. For example, 2000 points with width
    /// 2 all take that path, while 1000 points are returned as aehs gives them. The condition does
    /// not depend on the index, so every element of one call takes the same branch.
    /// </summary>
    private System.Drawing.PointF[] ConvertPoints(NativePoint[] points)
    {
        if (points == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }

        System.Drawing.PointF[] result = new System.Drawing.PointF[points.Length];
        int count = points.Length;
        for (int index = 0; index < count; index++)
        {
            if (DeviceContext().uqa().Width > 1f && points.Length > 1360)
            {
                result[index] = __n6b86b273ff34fce19d6b804e(NativePoint.aehs(points[index]));
            }
            else
            {
                result[index] = NativePoint.aehs(points[index]);
            }
        }

        return result;
    }

    /// <summary>
    /// Builds each NativePoint from a point's aeht and aehu fields cast to int, keeping the input's
    /// order and length.
    /// </summary>
    private NativePoint[] ToNativePoints(NativeIntPoint[] points)
    {
        if (points == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }

        NativePoint[] result = new NativePoint[points.Length];
        int count = points.Length;
        for (int index = 0; index < count; index++)
        {
            NativeIntPoint point = points[index];
            result[index] = new NativePoint((int)point.aeht, (int)point.aehu);
        }

        return result;
    }

    /// <summary>
    /// The result is one element longer than the input. Element 0 holds the device context's uqe()
    /// value converted by __n6b86b273ff34fce19d6b804e, and the input points follow unchanged, so
    /// three points become four.
    /// </summary>
    private System.Drawing.PointF[] PrependCurrentPosition(System.Drawing.PointF[] points)
    {
        if (points == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }

        DeviceContext().uqe();
        System.Drawing.PointF[] result = new System.Drawing.PointF[points.Length + 1];
        result[0] = __n6b86b273ff34fce19d6b804e(DeviceContext().uqe());
        System.Array.Copy((System.Array)points, 0, (System.Array)result, 1, points.Length);

        return result;
    }

    /// <summary>
    /// The six NativeMatrix fields map in order to the GDI+ Matrix arguments m11, m12, m21, m22, dx
    /// and dy. The caller owns the returned Matrix and must dispose it.
    /// </summary>
    private System.Drawing.Drawing2D.Matrix ToMatrix(NativeMatrix nativeMatrix)
    {
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(nativeMatrix.aegq, nativeMatrix.aegr, nativeMatrix.aegs, nativeMatrix.aegt, nativeMatrix.aegu, nativeMatrix.aegv);

        return matrix;
    }

    /// <summary>
    /// Returns the direction from (x1,y1) to (x2,y2) in degrees within [0, 360), found with the arc
    /// cosine of dx over the length. A zero-length segment returns 0. For example, (0,0) to (1,-1)
    /// gives acos(0.707), which is 45; because y2 &lt; y1 the sign is flipped to -45, and the
    /// result is stored as 315.
    /// </summary>
    private float GetAngle(float x1, float y1, float x2, float y2)
    {
        double length = System.Math.Sqrt(System.Math.Pow((double)(x2 - x1), 2.0) + System.Math.Pow((double)(y2 - y1), 2.0));
        float angle = 0f;
        if (length == 0.0)
        {
            return angle;
        }

        double cosine = (x2 - x1) / length;
        float radians = (float)System.Math.Acos(cosine);
        angle = (float)(radians / System.Math.PI * 180.0);
        if (y2 < y1)
        {
            angle = -angle;
        }

        if (angle < 0f)
        {
            angle = 360f + angle;
        }

        return angle;
    }

    /// <summary>
    /// Both radial points of ArcTo are set to point, so GDI ends the arc where the ray from the
    /// rectangle's centre through point meets the ellipse. The uqe() value read after the call is
    /// returned. The value read before the call is passed back to upx, so the context's position is
    /// set back after ArcTo has moved it.
    /// </summary>
    private System.Drawing.PointF ArcToPoint(System.Drawing.Rectangle bounds, System.Drawing.Point point)
    {
        System.Drawing.PointF pointF = DeviceContext().uqe();
        GdiNative.ArcTo(DeviceContext().upv(), bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, point.X, point.Y, point.X, point.Y);
        System.Drawing.PointF pointF2 = DeviceContext().uqe();
        DeviceContext().upx(pointF);

        return pointF2;
    }

    /// <summary>
    /// Copies size bytes from data plus the adjusted offset into a 32bpp premultiplied ARGB bitmap
    /// of record.aemj by record.aemk pixels. At most |stride| times height bytes are written. For
    /// example, 10x4 pixels with stride 40 take 160 bytes even when size is 200. Rotate180FlipX
    /// equals a vertical flip, which turns DIB rows from bottom-up to top-down. The MemoryStream
    /// stays open because an Image from FromStream needs its stream for as long as the image lives.
    /// </summary>
    private System.Drawing.Image CreateImageFromDib(int offset, uint size, System.IntPtr data, System.IntPtr header, BitmapRecord record, int usage)
    {
        offset -= 2 * GraphicsBase.kxb;
        if (offset < 0)
        {
            throw new System.ArgumentOutOfRangeException("offset");
        }

        System.IntPtr intPtr = new System.IntPtr(data.ToInt64() + offset);
        byte[] array = new byte[(long)size];
        System.Runtime.InteropServices.Marshal.Copy(intPtr, array, 0, array.Length);
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(record.aemj, record.aemk, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
        System.Drawing.Imaging.BitmapData bitmapdata = new System.Drawing.Imaging.BitmapData();
        System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(0, 0, record.aemj, record.aemk);
        bitmap.LockBits(rectangle, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, bitmapdata);
        long bitmapBytes = (long)System.Math.Abs(bitmapdata.Stride) * record.aemk;
        int copyLength = (int)System.Math.Min((long)array.Length, bitmapBytes);
        System.Runtime.InteropServices.Marshal.Copy(array, 0, bitmapdata.Scan0, copyLength);
        bitmap.UnlockBits(bitmapdata);
        bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        bitmap.Save((System.IO.Stream)memoryStream, System.Drawing.Imaging.ImageFormat.Png);
        bitmap.Dispose();
        System.Drawing.Image image = System.Drawing.Image.FromStream((System.IO.Stream)memoryStream);

        return image;
    }

    /// <summary>
    /// Returns null when CreateDIBitmap fails. Flag 4 is CBM_INIT, so the copied bytes fill the new
    /// bitmap, and header serves as both the info header and the bitmap info. FromHbitmap copies
    /// the pixels into GDI+, so the GDI handle can be deleted once the clone is made.
    /// </summary>
    private System.Drawing.Bitmap CreateBitmapFromDib(int offset, uint size, System.IntPtr data, System.IntPtr header, int usage)
    {
        offset -= 2 * GraphicsBase.kxb;
        if (offset < 0)
        {
            throw new System.ArgumentOutOfRangeException("offset");
        }

        System.IntPtr intPtr = new System.IntPtr(data.ToInt64() + offset);
        byte[] array = new byte[(long)size];
        System.Runtime.InteropServices.Marshal.Copy(intPtr, array, 0, array.Length);
        System.IntPtr intPtr2 = GdiNative.CreateDIBitmap(DeviceContext().upv(), header, 4u, array, header, (uint)usage);
        System.Drawing.Bitmap bitmap = null;

        if (intPtr2 != System.IntPtr.Zero)
        {
            bitmap = System.Drawing.Image.FromHbitmap(intPtr2);
            bitmap = bitmap.Clone() as System.Drawing.Bitmap;
        }

        GdiNative.DeleteObject(intPtr2);

        return bitmap;
    }

    /// <summary>
    /// Takes the same steps as CreateBitmapFromDib but returns the raw GDI bitmap handle, which may
    /// be zero on failure. The caller owns a non-zero handle and must free it with DeleteObject.
    /// </summary>
    private System.IntPtr CreateDibHandle(int offset, uint size, System.IntPtr data, System.IntPtr header, int usage)
    {
        offset -= 2 * GraphicsBase.kxb;
        if (offset < 0)
        {
            throw new System.ArgumentOutOfRangeException("offset");
        }

        System.IntPtr intPtr = new System.IntPtr(data.ToInt64() + offset);
        byte[] array = new byte[(long)size];
        System.Runtime.InteropServices.Marshal.Copy(intPtr, array, 0, array.Length);
        System.IntPtr intPtr2 = GdiNative.CreateDIBitmap(DeviceContext().upv(), header, 4u, array, header, (uint)usage);

        return intPtr2;
    }

    /// <summary>
    /// Takes the absolute value both before and after kyf, so the result is never negative. For
    /// example, -3 is passed to kyf as 3.
    /// </summary>
    private float ScaleLength(float length)
    {
        length = System.Math.Abs(length);
        float num = kyf(length);
        float num2 = System.Math.Abs(num);

        return num2;
    }

    /// <summary>
    /// ToHfont creates a GDI font handle, which is selected into a temporary 1x1 bitmap's DC.
    /// GdiNative.ehd is first called with size 0 and a null buffer to get the needed size, then
    /// again with an unmanaged buffer of that size. If either call returns 0, the default
    /// FontHandle is returned. The buffer is freed before the GDI font is deleted.
    /// </summary>
    private FontHandle GetLogicalFont(System.Drawing.Font font)
    {
        if (font == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        FontHandle result = default(FontHandle);
        System.IntPtr fontHandle = font.ToHfont();
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1);

        try
        {
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage((System.Drawing.Image)bitmap))
            {
                System.IntPtr hdc = graphics.GetHdc();
                System.IntPtr previousFont = GdiNative.SelectObject(hdc, fontHandle);
                int size = GdiNative.ehd(hdc, 0, System.IntPtr.Zero);

                if (size != 0)
                {
                    System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
                    size = GdiNative.ehd(hdc, size, buffer);
                    if (size != 0)
                    {
                        result = (FontHandle)__n5feceb66ffc86f38d952786c(buffer, typeof(FontHandle));
                    }

                    System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
                }

                GdiNative.SelectObject(DeviceContext().upv(), previousFont);
                GdiNative.DeleteObject(fontHandle);
                graphics.ReleaseHdc(hdc);
            }
        }
        finally
        {
            if (bitmap != null)
            {
                ((System.IDisposable)bitmap).Dispose();
            }
        }

        return result;
    }

    /// <summary>
    /// The text width from GetTextExtentPoint32 is passed through kyd before it is used to shift
    /// origin.
    /// </summary>
    private System.Drawing.StringFormat CreateStringFormat(string text, FontHandle fontMetrics, ref System.Drawing.PointF origin)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }

        NativeTextExtent extent = default(NativeTextExtent);
        GdiNative.GetTextExtentPoint32(DeviceContext().upv(), text, text.Length, out extent);
        float width = kyd((float)extent.aeil);
        LanvoDex.Native.TA_TEXT_ALIGN textAlign = DeviceContext().uqh();
        System.Drawing.StringFormat stringFormat = System.Drawing.StringFormat.GenericTypographic.Clone() as System.Drawing.StringFormat;

        // With TA_UPDATECP set, the caller's origin is replaced by the device context's converted
        // uqe() value.
        if ((textAlign & LanvoDex.Native.TA_TEXT_ALIGN.TA_UPDATECP) != 0)
        {
            origin = __n6b86b273ff34fce19d6b804e(DeviceContext().uqe());
        }

        // The Windows TA_CENTER value contains the TA_RIGHT bit, so the masked value is compared
        // for equality rather than tested bit by bit. A centred 40-unit-wide string moves origin.X
        // left by 20.
        LanvoDex.Native.TA_TEXT_ALIGN horizontal = textAlign & LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER;
        if (horizontal == LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER)
        {
            stringFormat.Alignment = System.Drawing.StringAlignment.Center;
            origin.X -= width / 2f;
        }
        else if (horizontal == LanvoDex.Native.TA_TEXT_ALIGN.TA_RIGHT)
        {
            stringFormat.Alignment = System.Drawing.StringAlignment.Far;
            origin.X -= width;
        }
        else if (horizontal == LanvoDex.Native.TA_TEXT_ALIGN.TA_LEFT)
        {
            stringFormat.Alignment = System.Drawing.StringAlignment.Near;
        }

        // For baseline alignment, the ascent in points is SizeInPoints divided by the em height
        // and multiplied by the cell ascent. A 12-point font with em 2048 and ascent 1854 gives
        // about 10.86, so origin.Y moves up by about 11.36.
        LanvoDex.Native.TA_TEXT_ALIGN vertical = textAlign & LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE;
        if (vertical == LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE)
        {
            System.Drawing.Font currentFont = kxz;
            float ascent = currentFont.SizeInPoints / currentFont.FontFamily.GetEmHeight(currentFont.Style) * currentFont.FontFamily.GetCellAscent(currentFont.Style);
            origin.Y -= ascent + 0.5f;
            stringFormat.LineAlignment = System.Drawing.StringAlignment.Center;
        }
        else if (vertical == LanvoDex.Native.TA_TEXT_ALIGN.TA_BOTTOM)
        {
            float offset = fontMetrics.aers.aeie - fontMetrics.aers.aeig;
            origin.Y -= offset;
            stringFormat.LineAlignment = System.Drawing.StringAlignment.Far;
        }
        else if (vertical == LanvoDex.Native.TA_TEXT_ALIGN.TA_TOP)
        {
            stringFormat.LineAlignment = System.Drawing.StringAlignment.Near;
        }

        if ((textAlign & LanvoDex.Native.TA_TEXT_ALIGN.TA_RTLREADING) != 0)
        {
            stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
        }

        return stringFormat;
    }

    /// <summary>
    /// When kxz is null, the font comes from the device context's upy(). If uqf() is true, the text
    /// is added to the uqb() path and nothing is drawn, so no brush is made.
    /// </summary>
    private void DrawString(string text, System.Drawing.StringFormat format, System.Drawing.RectangleF bounds, FontHandle fontMetrics, float[] characterWidths)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        if (format == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        System.Drawing.Font font;
        if (kxz == null)
        {
            font = DeviceContext().upy();
        }
        else
        {
            font = kxz;
        }

        if (DeviceContext().uqf() && font != null)
        {
            DeviceContext().uqb().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
            return;
        }

        if (font == null)
        {
            return;
        }

        System.Drawing.Brush brush = new System.Drawing.SolidBrush(DeviceContext().uqi());
        try
        {
            System.Drawing.RectangleF drawBounds = bounds;
            bool rightToLeft = (format.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0;

            // This block runs only when character widths are given, the alignment is not Near and
            // the right-to-left flag is set. It sums the widths to place the text itself. For
            // example, bounds 100 wide with widths summing to 60 shift X by 20 in the centred
            // case.
            if (characterWidths != null && format.Alignment != System.Drawing.StringAlignment.Near && rightToLeft)
            {
                float totalWidth = 0f;
                for (int index = 0; index < characterWidths.Length; index++)
                {
                    totalWidth += characterWidths[index];
                }

                if (format.Alignment == System.Drawing.StringAlignment.Center)
                {
                    drawBounds.X += (drawBounds.Width - totalWidth) / 2f;
                    format.Alignment = System.Drawing.StringAlignment.Near;
                }
                else
                {
                    bool alignToEnd;
                    if ((format.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0)
                    {
                        alignToEnd = format.Alignment == System.Drawing.StringAlignment.Near;
                    }
                    else
                    {
                        alignToEnd = format.Alignment == System.Drawing.StringAlignment.Far;
                    }

                    if (alignToEnd)
                    {
                        drawBounds.X += drawBounds.Width - totalWidth;
                    }
                }

                if ((format.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    format.Alignment = System.Drawing.StringAlignment.Far;
                }
                else
                {
                    format.Alignment = System.Drawing.StringAlignment.Near;
                }
            }

            // A non-zero kxy takes precedence over the device context's uqn() value. A zero uqn()
            // selects the psr overload without that extra argument.
            if (kxy != 0f)
            {
                kxm().psr(text, font, brush, drawBounds, format, kxy);
            }
            else if (DeviceContext().uqn() == 0f)
            {
                kxm().psr(text, font, brush, drawBounds, format);
            }
            else
            {
                kxm().psr(text, font, brush, drawBounds, format, DeviceContext().uqn());
            }
        }
        finally
        {
            // The brush is disposed even if a psr call throws.
            if (brush != null)
            {
                ((System.IDisposable)brush).Dispose();
            }
        }

        // This follow-up psr call with upw() runs only after drawing and only when uqn() is
        // non-zero. The early path-building return skips it.
        if (DeviceContext().uqn() != 0f)
        {
            kxm().psr(DeviceContext().upw());
        }
    }

    /// <summary>
    /// The raw GetMapMode result is cast directly, so a zero from a failed call is also cast to the
    /// enum.
    /// </summary>
    private LanvoDex.Native.MAPPING_MODE GetMappingMode()
    {
        int mapMode = GdiNative.GetMapMode(DeviceContext().upv());

        return (LanvoDex.Native.MAPPING_MODE)mapMode;
    }

    /// <summary>
    /// A zero source pointer gives a zero-filled array of the requested length instead of an error.
    /// A negative length throws when the array is created.
    /// </summary>
    private byte[] CopyBytes(System.IntPtr source, int length)
    {
        byte[] result = new byte[length];
        if (source != System.IntPtr.Zero)
        {
            System.Runtime.InteropServices.Marshal.Copy(source, result, 0, length);
        }

        return result;
    }
}
