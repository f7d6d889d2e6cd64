internal partial class GdiTextRenderer : GdiRendererBase
{
    /// <summary>
    /// Queries the device context's graphics mode and switches it to GDI's advanced mode, which GDI
    /// requires before world transforms take effect. The raw value 2 passed to SetGraphicsMode is
    /// GM_ADVANCED. It is only set when the current mode differs.
    /// </summary>
    private void EnableAdvancedGraphicsMode() {
        LanvoDex.Native.GM_GraphicsMode gm_GraphicsMode = default(LanvoDex.Native.GM_GraphicsMode);
        int graphicsMode = GdiNative.GetGraphicsMode(this.GetDeviceContext().GetHandle());
        // A zero or negative result means the query failed, so the mode is left unchanged rather
        // than forced.
        if (graphicsMode <= 0)
        {
            return;
        }
        gm_GraphicsMode = (LanvoDex.Native.GM_GraphicsMode)graphicsMode;
        if (gm_GraphicsMode != LanvoDex.Native.GM_GraphicsMode.GM_ADVANCED)
        {
            GdiNative.SetGraphicsMode(this.GetDeviceContext().GetHandle(), 2);
        }
    }
    /// <summary>
    /// Maps each source point through SourcePoint.ToPointF and then ToDevicePoint, keeping the
    /// input order. A null array throws. An empty array yields an empty result.
    /// </summary>
    private System.Drawing.PointF[] ConvertPointsRecursive(SourcePoint[] A_0)
    {
        System.Drawing.PointF[] result = default(System.Drawing.PointF[]);
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        result = new System.Drawing.PointF[A_0.Length];
        for (int i = 0; i < A_0.Length; i++)
        {
            result[i] = this.ToDevicePoint(SourcePoint.ToPointF(A_0[i]));
        }
        return result;
    }
    /// <summary>
    /// Has three paths. Arrays of up to 1360 points are copied without transformation. So are
    /// arrays of any length when the window scale width is at most 1. Only longer arrays with a
    /// window scale width above 1 go through ToDevicePoint. For example, 1361 points at scale width
    /// 2 are transformed, while 1360 points at the same scale are not.
    /// </summary>
    private System.Drawing.PointF[] ToPointFArray(DevicePoint[] A_0)
    {
        System.Drawing.PointF[] result = default(System.Drawing.PointF[]);
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        // A length of exactly 1360 still takes this plain-copy branch; 1361 falls through to the
        // scale check.
        if (A_0.Length <= 1360)
        {
            result = new System.Drawing.PointF[A_0.Length];
            for (int i = 0; i < A_0.Length; i++)
            {
                result[i] = DevicePoint.ToPointF(A_0[i]);
            }
            return result;
        }
        if (this.GetDeviceContext().GetWindowScale().Width <= 1f)
        {
            result = new System.Drawing.PointF[A_0.Length];
            for (int i = 0; i < A_0.Length; i++)
            {
                result[i] = DevicePoint.ToPointF(A_0[i]);
            }
            return result;
        }
        result = new System.Drawing.PointF[A_0.Length];
        for (int i = 0; i < A_0.Length; i++)
        {
            result[i] = this.ToDevicePoint(DevicePoint.ToPointF(A_0[i]));
        }
        return result;
    }
    /// <summary>
    /// Converts each source point to a DevicePoint through (int) casts. Any fractional part is
    /// dropped rather than rounded.
    /// </summary>
    private DevicePoint[] ToPointStructs(SourcePoint[] A_0)
    {
        DevicePoint[] result = default(DevicePoint[]);
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
        result = new DevicePoint[A_0.Length];
        for (int i = 0; i < A_0.Length; i++)
        {
            SourcePoint val = A_0[i];
            result[i] = new DevicePoint((int)val.X, (int)val.Y);
        }
        return result;
    }
    /// <summary>
    /// Returns an array one element longer than the input, so 3 points in gives 4 out. Slot 0 holds
    /// the device context's current position mapped through ToDevicePoint. The input points follow
    /// from index 1 and are copied as they are, without mapping.
    /// </summary>
    private System.Drawing.PointF[] PrependCurrentPoint(System.Drawing.PointF[] A_0)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        this.GetDeviceContext().GetCurrentPosition();
        System.Drawing.PointF[] array = new System.Drawing.PointF[A_0.Length + 1];
        array[0] = this.ToDevicePoint(this.GetDeviceContext().GetCurrentPosition());
        System.Array.Copy((System.Array)A_0, 0, (System.Array)array, 1, A_0.Length);
        return array;
    }
    /// <summary>
    /// Passes the six elements in the Matrix constructor's order: M11, M12, M21, M22, Dx, Dy.
    /// </summary>
    private System.Drawing.Drawing2D.Matrix CreateMatrix(MatrixElements A_0)
    {
        return new System.Drawing.Drawing2D.Matrix(A_0.M11, A_0.M12, A_0.M21, A_0.M22, A_0.Dx, A_0.Dy);
    }
    /// <summary>
    /// Returns the direction in degrees from (A_0, A_1) to (A_2, A_3), in the range 0 to below 360.
    /// Acos of the normalised x difference gives 0 to 180. The result is negated when y decreases,
    /// and negatives are wrapped by adding 360. Example: (0,0) to (0,-1) gives acos(0) = 90, then
    /// -90, then 270. Coincident points return 0.
    /// </summary>
    private float ComputeAngle(float A_0, float A_1, float A_2, float A_3)
    {
        double num = System.Math.Sqrt(System.Math.Pow((double)(A_2 - A_0), 2.0) + System.Math.Pow((double)(A_3 - A_1), 2.0));
        float num2 = 0f;
        // A zero length would divide by zero below, so that case returns 0 instead.
        if (num != 0.0)
        {
            double num3 = (double)(A_2 - A_0) / num;
            float num4 = (float)System.Math.Acos(num3);
            // Converts radians to degrees, because the constant is pi.
            num2 = (float)((double)num4 / 3.1415926535897931 * 180.0);
            if (A_3 < A_1)
            {
                num2 = 0f - num2;
            }
            if (num2 < 0f)
            {
                num2 = 360f + num2;
            }
        }
        else
        {
            num2 = 0f;
        }
        return num2;
    }
    /// <summary>
    /// ArcTo draws a line from the current position to the arc start, then draws the arc. It passes
    /// the same point as both radial endpoints. GDI leaves the current position at the arc's end,
    /// which is read back and returned. The position saved beforehand is then restored on the
    /// device context object, so later drawing continues from the earlier point.
    /// </summary>
    private System.Drawing.PointF DrawArcToPoint(System.Drawing.Rectangle A_0, System.Drawing.Point A_1)
    {
        System.Drawing.PointF point = this.GetDeviceContext().GetCurrentPosition();
        GdiNative.ArcTo(this.GetDeviceContext().GetHandle(), A_0.Left, A_0.Top, A_0.Right, A_0.Bottom, A_1.X, A_1.Y, A_1.X, A_1.Y);
        System.Drawing.PointF point2 = this.GetDeviceContext().GetCurrentPosition();
        this.GetDeviceContext().SetCurrentPosition(point);
        return point2;
    }
    private System.Drawing.Image CreateImageFromBuffer(int A_0, uint A_1, System.IntPtr A_2, nint A_3, ImageHeader A_4, int A_5)
    {
        // Moves the offset back by two int sizes before adding it to the base pointer. With a
        // 4-byte int, an offset of 100 becomes 92.
        A_0 -= 2 * GdiRendererBase.IntByteCount;
        System.IntPtr intPtr = new System.IntPtr(A_2.ToInt64() + A_0);
        // A_1 bytes are copied from unmanaged memory into a managed buffer before any bitmap is
        // built.
        byte[] array = new byte[(long)A_1];
        System.Runtime.InteropServices.Marshal.Copy(intPtr, array, 0, array.Length);
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(A_4.Width, A_4.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
        System.Drawing.Imaging.BitmapData bitmapData = new System.Drawing.Imaging.BitmapData();
        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, A_4.Width, A_4.Height);
        bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, bitmapData);
        // Math.Abs lets a negative stride still count as a row size. Min caps the copy at the
        // smaller of the buffer and the locked area. For a 100x50 bitmap with stride 400, at most
        // 20000 bytes are written; a shorter buffer leaves the remaining rows unwritten.
        System.Runtime.InteropServices.Marshal.Copy(array, 0, bitmapData.Scan0, System.Math.Min(array.Length, System.Math.Abs(bitmapData.Stride) * bitmapData.Height));
        bitmap.UnlockBits(bitmapData);
        // Rotate180FlipX amounts to a vertical flip, reversing the row order of the copied pixels.
        bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        // The pixels are encoded as PNG into memory and reloaded with Image.FromStream, so the
        // returned image does not depend on the bitmap disposed just below.
        bitmap.Save((System.IO.Stream)memoryStream, System.Drawing.Imaging.ImageFormat.Png);
        bitmap.Dispose();
        System.Drawing.Image result = System.Drawing.Image.FromStream((System.IO.Stream)memoryStream);
        return result;
    }
    /// <summary>
    /// Copies A_1 bytes from the same adjusted offset as the method above. It then builds a GDI
    /// bitmap with CreateDIBitmap, using A_3 for both header arguments and A_4 as the usage value.
    /// On success it wraps that bitmap as a managed Bitmap; if creation failed, the result is null.
    /// </summary>
    private System.Drawing.Bitmap CreateBitmapFromDib(int A_0, uint A_1, System.IntPtr A_2, nint A_3, int A_4)
    {
        System.Drawing.Bitmap result = default(System.Drawing.Bitmap);
        A_0 -= 2 * GdiRendererBase.IntByteCount;
        System.IntPtr intPtr = new System.IntPtr(A_2.ToInt64() + A_0);
        byte[] array = new byte[(long)A_1];
        System.Runtime.InteropServices.Marshal.Copy(intPtr, array, 0, array.Length);
        System.IntPtr intPtr2 = GdiNative.CreateDIBitmap(this.GetDeviceContext().GetHandle(), A_3, 4u, array, A_3, (uint)A_4);
        if (intPtr2 != System.IntPtr.Zero)
        {
            result = System.Drawing.Image.FromHbitmap(intPtr2);
            result = result.Clone() as System.Drawing.Bitmap;
        }
        // Deletes the GDI bitmap after the managed copy exists, so the returned Bitmap does not
        // hold the native handle.
        GdiNative.DeleteObject(intPtr2);
        return result;
    }
    /// <summary>
    /// Follows the same offset and copy steps but returns the raw GDI bitmap handle. It is zero
    /// when creation failed. The handle is not deleted here, so the caller owns it.
    /// </summary>
    private nint CreateDibHandle(int A_0, uint A_1, System.IntPtr A_2, nint A_3, int A_4)
    {
        A_0 -= 2 * GdiRendererBase.IntByteCount;
        System.IntPtr intPtr = new System.IntPtr(A_2.ToInt64() + A_0);
        byte[] array = new byte[(long)A_1];
        System.Runtime.InteropServices.Marshal.Copy(intPtr, array, 0, array.Length);
        nint result = GdiNative.CreateDIBitmap(this.GetDeviceContext().GetHandle(), A_3, 4u, array, A_3, (uint)A_4);
        return result;
    }
    /// <summary>
    /// Takes the absolute value before and after ToDeviceHeight, so the result is never negative
    /// even if the mapping flips sign. Example: -12 becomes 12, and if the mapping yields -6, the
    /// result is 6.
    /// </summary>
    private float GetAbsoluteLength(float A_0)
    {
        A_0 = System.Math.Abs(A_0);
        float num = this.ToDeviceHeight(A_0);
        float result = System.Math.Abs(num);
        return result;
    }
    /// <summary>
    /// Selects the font's HFONT into a throwaway 1x1 bitmap's device context to read its outline
    /// text metrics. If either metrics call returns 0, the default FontHandle2 is returned.
    /// </summary>
    private FontHandle2 GetLogicalFont(System.Drawing.Font A_0)
    {
        FontHandle2 result = default(FontHandle2);
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        result = default(FontHandle2);
        nint nint0 = A_0.ToHfont();
        using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
        {
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage((System.Drawing.Image)bitmap))
            {
                System.IntPtr hdc = graphics.GetHdc();
                System.IntPtr intPtr = GdiNative.SelectObject(hdc, nint0);
                // Passing a zero size and null buffer asks only for the required byte count, which
                // sizes the allocation for the second call.
                int num = GdiNative.GetOutlineTextMetrics(hdc, 0, System.IntPtr.Zero);
                if (num != 0)
                {
                    System.IntPtr intPtr2 = System.Runtime.InteropServices.Marshal.AllocHGlobal(num);
                    num = GdiNative.GetOutlineTextMetrics(hdc, num, intPtr2);
                    if (num != 0)
                    {
                        result = (FontHandle2)this.ReadStruct(intPtr2, typeof(FontHandle2));
                    }
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(intPtr2);
                }
                // The previous object is reselected before the HFONT is deleted, because GDI
                // should not delete an object still selected into a device context.
                GdiNative.SelectObject(hdc, intPtr);
                GdiNative.DeleteObject(nint0);
                graphics.ReleaseHdc(hdc);
            }
        }
        return result;
    }
    /// <summary>
    /// Builds a typographic StringFormat and shifts the origin A_2 to match the device context's
    /// text alignment. The text width is measured with GetTextExtentPoint32 and converted through
    /// ToDeviceWidth. The format is a clone, so the shared GenericTypographic instance is never
    /// modified.
    /// </summary>
    private System.Drawing.StringFormat CreateStringFormat(string A_0, FontHandle2 A_1, ref System.Drawing.PointF A_2)
    {
        System.Drawing.StringFormat result = default(System.Drawing.StringFormat);
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        TextSize val = default(TextSize);
        GdiNative.GetTextExtentPoint32(this.GetDeviceContext().GetHandle(), A_0, A_0.Length, out val);
        float num = this.ToDeviceWidth((float)val.Width);
        LanvoDex.Native.TA_TEXT_ALIGN tA_TEXT_ALIGN = this.GetDeviceContext().GetTextAlign();
        result = System.Drawing.StringFormat.GenericTypographic.Clone() as System.Drawing.StringFormat;
        // Bit value 1 is GDI's TA_UPDATECP, under which text starts at the current position, so
        // the passed origin is replaced by it.
        if (((int)tA_TEXT_ALIGN & 1) > 0)
        {
            A_2 = this.ToDevicePoint(this.GetDeviceContext().GetCurrentPosition());
        }
        // Masking with TA_CENTER's bits keeps the whole horizontal field, which separates right
        // from center. Example: with a width of 80 and centered text, X 200 becomes 160.
        LanvoDex.Native.TA_TEXT_ALIGN tA_TEXT_ALIGN2 = tA_TEXT_ALIGN & LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER;
        if (tA_TEXT_ALIGN2 == LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER)
        {
            result.Alignment = System.Drawing.StringAlignment.Center;
            A_2.X -= num / 2f;
        }
        else if (tA_TEXT_ALIGN2 == LanvoDex.Native.TA_TEXT_ALIGN.TA_RIGHT)
        {
            result.Alignment = System.Drawing.StringAlignment.Far;
            A_2.X -= num;
        }
        else if (tA_TEXT_ALIGN2 == 0)
        {
            result.Alignment = System.Drawing.StringAlignment.Near;
        }
        LanvoDex.Native.TA_TEXT_ALIGN tA_TEXT_ALIGN3 = tA_TEXT_ALIGN & LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE;
        if (tA_TEXT_ALIGN3 == LanvoDex.Native.TA_TEXT_ALIGN.TA_BOTTOM)
        {
            // For bottom alignment the origin moves up by height minus descent.
            float num2 = A_1.TextMetric.Height - A_1.TextMetric.Descent;
            A_2.Y -= num2;
            result.LineAlignment = System.Drawing.StringAlignment.Far;
        }
        else if (tA_TEXT_ALIGN3 == LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE)
        {
            System.Drawing.Font font = this.cachedFont;
            // Computes the ascent in points as SizeInPoints / EmHeight * CellAscent. For 12 pt, an
            // em of 2048 and an ascent of 1854, this is about 10.86, and Y then drops by about
            // 11.36 including the extra 0.5.
            float num3 = font.SizeInPoints / (float)font.FontFamily.GetEmHeight(font.Style) * (float)font.FontFamily.GetCellAscent(font.Style);
            A_2.Y -= num3 + 0.5f;
            result.LineAlignment = System.Drawing.StringAlignment.Center;
        }
        else if (tA_TEXT_ALIGN3 == 0)
        {
            result.LineAlignment = System.Drawing.StringAlignment.Near;
        }
        if ((tA_TEXT_ALIGN & LanvoDex.Native.TA_TEXT_ALIGN.TA_RTLREADING) == LanvoDex.Native.TA_TEXT_ALIGN.TA_RTLREADING)
        {
            result.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
        }
        return result;
    }
    /// <summary>
    /// Uses the cached font if set, otherwise the device context's font. While a path is open, the
    /// text is added to the path at the rectangle's location instead of being drawn. With no font,
    /// nothing happens.
    /// </summary>
    private void DrawGlyphText(string A_0, System.Drawing.StringFormat A_1, System.Drawing.RectangleF A_2, FontHandle2 A_3, float[] A_4)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        if (A_1 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        System.Drawing.Font font = default(System.Drawing.Font);
        if (this.cachedFont != null)
        {
            font = this.cachedFont;
        }
        else
        {
            font = this.GetDeviceContext().GetFont();
        }
        if (this.GetDeviceContext().IsPathOpen() && font != null)
        {
            this.GetDeviceContext().GetPath().AddString(A_0, font.FontFamily, (int)font.Style, font.SizeInPoints, A_2.Location, A_1);
            return;
        }
        if (font == null)
        {
            return;
        }
        using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(this.GetDeviceContext().GetTextColor()))
        {
            // When A_4 is given, right-to-left text aligned Center or Far is forced to Far. This
            // changes the caller's StringFormat object.
            if (A_4 != null && A_1.Alignment != System.Drawing.StringAlignment.Near && (A_1.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0)
            {
                A_1.Alignment = System.Drawing.StringAlignment.Far;
            }
            // A nonzero glyphSpacing takes priority, then a nonzero character extra; otherwise the
            // plain overload is used.
            if (this.glyphSpacing != 0f)
            {
                this.GetGraphics().DrawString(A_0, font, brush, A_2, A_1, this.glyphSpacing);
            }
            else if (this.GetDeviceContext().GetCharacterExtra() == 0f)
            {
                this.GetGraphics().DrawString(A_0, font, brush, A_2, A_1);
            }
            else
            {
                this.GetGraphics().DrawString(A_0, font, brush, A_2, A_1, this.GetDeviceContext().GetCharacterExtra());
            }
        }
        // The Graphics transform is reset from the device context whenever character extra is
        // nonzero, even when glyphSpacing was the value used.
        if (this.GetDeviceContext().GetCharacterExtra() != 0f)
        {
            this.GetGraphics().SetTransform(this.GetDeviceContext().GetTransform());
        }
    }
    private LanvoDex.Native.MAPPING_MODE GetMappingMode()
    {
        // Returns GetMapMode's raw result as the enum. A failed call gives 0, which matches none
        // of GDI's mapping modes.
        return (LanvoDex.Native.MAPPING_MODE)GdiNative.GetMapMode(this.GetDeviceContext().GetHandle());
    }
    /// <summary>
    /// Always returns an array of A_1 bytes. For a zero pointer it stays zero-filled. A negative
    /// A_1 throws when the array is allocated.
    /// </summary>
    private byte[] CopyUnmanagedBytes(nint A_0, int A_1)
    {
        byte[] array = new byte[A_1];
        if (A_0 != System.IntPtr.Zero)
        {
            System.Runtime.InteropServices.Marshal.Copy(A_0, array, 0, A_1);
        }
        return array;
    }
}
