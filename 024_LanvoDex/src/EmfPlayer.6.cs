/*
 * Converts between logical and device coordinates for the player and decodes raw metafile record
 * data. Every coordinate helper ends in LogicalToDevicePoint or DeviceToLogicalPoint, which pass
 * one truncated point through GDI LPtoDP or DPtoLP on the current context. Results therefore
 * depend on that context's mapping state at the moment of the call. The reader methods pull
 * integers, rectangles and point lists from a byte array while advancing a shared ref offset, so
 * callers must chain them in the order of the record's fields. The remaining helpers build GDI+
 * matrices, arc angles, bitmaps from DIB bytes and font metrics.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class EmfPlayer : MetafilePlayerBase
{
    /// <summary>
    /// Walks the public fields of target's type in declaration order and reads each one
    /// sequentially from source, advancing the pointer by the marshalled size of what it read. An
    /// array field takes its length from the most recent uint field read before it. For example, a
    /// uint of 3 followed by an array field reads three consecutive elements. If no uint precedes
    /// an array field, count is 0 and the array is empty.
    /// </summary>
    private System.ValueType FillStructFromPointer(System.IntPtr source, System.ValueType target)
    {
        // Boxing target here lets FieldInfo.SetValue mutate this one boxed copy; setting fields on
        // the unboxed parameter would be lost.
        object obj = target;
        System.Type type = target.GetType();
        System.IntPtr intPtr = new System.IntPtr(source.ToInt64());
        System.Reflection.FieldInfo[] fields = type.GetFields();
        uint count = 0u;
        for (int i = 0; i < fields.Length; i++)
        {
            System.Reflection.FieldInfo fieldInfo = fields[i];
            System.Type fieldType = fieldInfo.FieldType;
            if (fieldType.IsArray)
            {
                System.Type elementType = fieldType.GetElementType();
                int elementSize = System.Runtime.InteropServices.Marshal.SizeOf(elementType);
                System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
                // Each element is marshalled separately and the pointer advances by the element's
                // marshalled size, so the elements must be packed contiguously in memory.
                for (long index = 0L; index < (long)((ulong)count); index += 1L)
                {
                    object element = null;
                    element = System.Runtime.InteropServices.Marshal.PtrToStructure(intPtr, elementType);
                    arrayList.Add(element);
                    intPtr = new System.IntPtr(intPtr.ToInt64() + elementSize);
                }
                System.Array value = arrayList.ToArray(elementType);
                fieldInfo.SetValue(obj, value, System.Reflection.BindingFlags.Instance, null, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                object fieldValue = System.Runtime.InteropServices.Marshal.PtrToStructure(intPtr, fieldType);
                fieldInfo.SetValue(obj, fieldValue, System.Reflection.BindingFlags.Public, null, System.Globalization.CultureInfo.InvariantCulture);
                // Remembers every uint field's value so that a following array field knows how
                // many elements to read.
                if (fieldType == typeof(uint))
                {
                    count = (uint)fieldValue;
                }
                int fieldSize = System.Runtime.InteropServices.Marshal.SizeOf(fieldType);
                intPtr = new System.IntPtr(intPtr.ToInt64() + fieldSize);
            }
        }
        return (System.ValueType)obj;
    }

    /// <summary>
    /// Truncates toward zero before conversion, so fractional logical coordinates are dropped. For
    /// example, 3.9 and -3.9 become 3 and -3. The result is always a whole-number point.
    /// </summary>
    private System.Drawing.PointF LogicalToDevicePoint(System.Drawing.PointF logicalPoint)
    {
        System.Drawing.Point point = System.Drawing.Point.Truncate(logicalPoint);
        NativePoint[] array = new NativePoint[]
        {
            NativePoint.aqpp(point)
        };
        GdiNative.LPtoDP(this.CurrentContext().adni(), array, 1);
        point = NativePoint.aqpo(array[0]);
        return point;
    }

    public System.Drawing.RectangleF LogicalToDeviceRectangle(System.Drawing.RectangleF logicalRectangle)
    {
        System.Drawing.RectangleF empty = System.Drawing.RectangleF.Empty;
        empty.Location = this.LogicalToDevicePoint(logicalRectangle.Location);
        empty.Width = this.LogicalToDeviceWidth(logicalRectangle.Width);
        empty.Height = this.LogicalToDeviceHeight(logicalRectangle.Height);
        return empty;
    }

    /// <summary>
    /// Converts the point (value, value) and keeps only X, so only the horizontal mapping matters.
    /// LogicalToDeviceY mirrors this and keeps Y.
    /// </summary>
    private float LogicalToDeviceX(float value)
    {
        System.Drawing.Point point = new System.Drawing.Point((int)value, (int)value);
        NativePoint[] array = new NativePoint[]
        {
            NativePoint.aqpp(point)
        };
        GdiNative.LPtoDP(this.CurrentContext().adni(), array, 1);
        point = NativePoint.aqpo(array[0]);
        return (float)point.X;
    }

    private float LogicalToDeviceY(float value)
    {
        System.Drawing.Point point = new System.Drawing.Point((int)value, (int)value);
        NativePoint[] array = new NativePoint[]
        {
            NativePoint.aqpp(point)
        };
        GdiNative.LPtoDP(this.CurrentContext().adni(), array, 1);
        point = NativePoint.aqpo(array[0]);
        return (float)point.Y;
    }

    /// <summary>
    /// Subtracting the converted origin cancels any translation in the mapping and leaves only the
    /// scale. For example, with an x offset of 100 and a scale of 2, a width of 5 maps to 110 - 100
    /// = 10. Because the points are truncated first, a width of 2.7 is treated as 2.
    /// </summary>
    private float LogicalToDeviceWidth(float width)
    {
        System.Drawing.PointF pointF = new System.Drawing.PointF(width, width);
        System.Drawing.PointF converted = this.LogicalToDevicePoint(pointF);
        System.Drawing.PointF origin = this.LogicalToDevicePoint(System.Drawing.PointF.Empty);
        float result = converted.X - origin.X;
        return result;
    }

    private float LogicalToDeviceHeight(float height)
    {
        System.Drawing.PointF pointF = new System.Drawing.PointF(height, height);
        System.Drawing.PointF converted = this.LogicalToDevicePoint(pointF);
        System.Drawing.PointF origin = this.LogicalToDevicePoint(System.Drawing.PointF.Empty);
        float result = converted.Y - origin.Y;
        return result;
    }

    private System.Drawing.PointF DeviceToLogicalPoint(System.Drawing.PointF devicePoint)
    {
        System.Drawing.Point point = System.Drawing.Point.Truncate(devicePoint);
        NativePoint[] array = new NativePoint[]
        {
            NativePoint.aqpp(point)
        };
        GdiNative.DPtoLP(this.CurrentContext().adni(), array, 1);
        point = NativePoint.aqpo(array[0]);
        return point;
    }

    /// <summary>
    /// Reverse of LogicalToDeviceWidth: converts (width, width) and the origin with DPtoLP and
    /// takes the X difference, so offsets cancel.
    /// </summary>
    private float DeviceToLogicalWidth(float width)
    {
        System.Drawing.PointF pointF = new System.Drawing.PointF(width, width);
        System.Drawing.PointF converted = this.DeviceToLogicalPoint(pointF);
        System.Drawing.PointF origin = this.DeviceToLogicalPoint(System.Drawing.PointF.Empty);
        float result = converted.X - origin.X;
        return result;
    }

    private float DeviceToLogicalHeight(float height)
    {
        System.Drawing.PointF pointF = new System.Drawing.PointF(height, height);
        System.Drawing.PointF converted = this.DeviceToLogicalPoint(pointF);
        System.Drawing.PointF origin = this.DeviceToLogicalPoint(System.Drawing.PointF.Empty);
        float result = converted.Y - origin.Y;
        return result;
    }

    /// <summary>
    /// The location is mapped as a point, while width and height are mapped as distances, so the
    /// size does not pick up the mapping's offset.
    /// </summary>
    private System.Drawing.RectangleF DeviceToLogicalRectangle(System.Drawing.RectangleF deviceRectangle)
    {
        System.Drawing.RectangleF empty = System.Drawing.RectangleF.Empty;
        empty.Location = this.DeviceToLogicalPoint(deviceRectangle.Location);
        empty.Width = this.DeviceToLogicalWidth(deviceRectangle.Width);
        empty.Height = this.DeviceToLogicalHeight(deviceRectangle.Height);
        return empty;
    }

    /// <summary>
    /// Reads four consecutive 32-bit values as left, top, right, bottom. The offset advances by pfr
    /// after each value, so it ends four steps past where it began.
    /// </summary>
    private GeometryConverter ReadIntRect(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\u0808\u0808\u0808\u0808 \u0808", 14));
        }
        int size = MetafilePlayerBase.pfr;
        int left = System.BitConverter.ToInt32(data, offset);
        offset += size;
        int top = System.BitConverter.ToInt32(data, offset);
        offset += size;
        int right = System.BitConverter.ToInt32(data, offset);
        offset += size;
        int bottom = System.BitConverter.ToInt32(data, offset);
        offset += size;
        return new GeometryConverter(left, top, right, bottom);
    }

    /// <summary>
    /// Reads count 32-bit values starting at offset and leaves offset just past the last one. A
    /// count of 0 returns an empty array and leaves offset unchanged.
    /// </summary>
    private int[] ReadIntArray(byte[] data, int count, ref int offset)
    {
        int[] array;
        if (data != null)
        {
            array = new int[count];
            for (int i = 0; i < count; i++)
            {
                int value = System.BitConverter.ToInt32(data, offset);
                offset += MetafilePlayerBase.pfr;
                array[i] = value;
            }
            return array;
        }
        throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\u0808\u0808        \u0808\u0808\u0808\u0808\u0808", 18));
    }

    /// <summary>
    /// Reads count x,y pairs, either as 16-bit values (isWide false) or as 32-bit values. The
    /// 16-bit points are always mapped to device space. The 32-bit points are mapped only when the
    /// context's adnn() width exceeds 1 and there are more than 1360 points; otherwise they are
    /// kept as read.
    /// </summary>
    private System.Drawing.Point[] ReadPointArray(byte[] data, int count, ref int offset, bool isWide)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\u0808\u0808\u0808 \u0809\u0808\u0809", 19));
        }
        System.Drawing.Point[] array = new System.Drawing.Point[count];
        for (int i = 0; i < count; i++)
        {
            int x = this.ReadIntegerValue(data, ref offset, isWide);
            int y = this.ReadIntegerValue(data, ref offset, isWide);
            System.Drawing.Point point = new System.Drawing.Point(x, y);
            if (!isWide)
            {
                array[i] = System.Drawing.Point.Truncate(this.LogicalToDevicePoint(point));
            }
            else if (this.CurrentContext().adnn().Width > 1f && count > 1360)
            {
                array[i] = System.Drawing.Point.Truncate(this.LogicalToDevicePoint(point));
            }
            else
            {
                array[i] = System.Drawing.Point.Truncate(point);
            }
        }
        return array;
    }

    /// <summary>
    /// A 16-bit read is sign-extended to int, and offset advances by pfs for 16-bit reads or pfr
    /// for 32-bit reads.
    /// </summary>
    private int ReadIntegerValue(byte[] data, ref int offset, bool isWide)
    {
        int result;
        if (data != null)
        {
            int value = isWide ? System.BitConverter.ToInt32(data, offset) : System.BitConverter.ToInt16(data, offset);
            result = value;
            offset += (isWide ? MetafilePlayerBase.pfr : MetafilePlayerBase.pfs);
            return result;
        }
        throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\u0808\u0808      \u0808\u0808\u0808\u0808", 7));
    }

    /// <summary>
    /// GetGraphicsMode returns 0 on failure, so the mode is changed only when a valid non-advanced
    /// mode was reported, in which case it requests mode 2.
    /// </summary>
    private void EnsureAdvancedGraphicsMode()
    {
        int mode = GdiNative.GetGraphicsMode(this.CurrentContext().adni());
        if (mode > 0)
        {
            LanvoDex.Native.GM_GraphicsMode gM_GraphicsMode = (LanvoDex.Native.GM_GraphicsMode)mode;
            if (gM_GraphicsMode != LanvoDex.Native.GM_GraphicsMode.GM_ADVANCED)
            {
                GdiNative.SetGraphicsMode(this.CurrentContext().adni(), 2);
            }
        }
    }

    private System.Drawing.PointF[] ToDevicePointFs(NativePointData[] points)
    {
        if (points != null)
        {
            System.Drawing.PointF[] array = new System.Drawing.PointF[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                array[i] = this.LogicalToDevicePoint(NativePointData.aqpt(points[i]));
            }
            return array;
        }
        throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\u0808\u0808     \u0808", 1));
    }

    /// <summary>
    /// Copies each point unchanged unless the same condition as the wide path of ReadPointArray
    /// holds: the adnn() width exceeds 1 and there are more than 1360 points. In that case each
    /// point is passed through LogicalToDevicePoint.
    /// </summary>
    private System.Drawing.PointF[] ToLogicalPointFs(NativePoint[] points)
    {
        if (points != null)
        {
            System.Drawing.PointF[] array = new System.Drawing.PointF[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                if (this.CurrentContext().adnn().Width > 1f && points.Length > 1360)
                {
                    array[i] = this.LogicalToDevicePoint(NativePoint.aqpp(points[i]));
                }
                else
                {
                    array[i] = NativePoint.aqpp(points[i]);
                }
            }
            return array;
        }
        throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\u0808\u0808\u0808\u0808\f\u0808\r", 18));
    }

    /// <summary>
    /// Builds native points by casting each entry's aqpq and aqpr to int.
    /// </summary>
    private NativePoint[] ToNativePoints(NativePointData[] points)
    {
        if (points != null)
        {
            NativePoint[] array = new NativePoint[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                NativePointData item = points[i];
                array[i] = new NativePoint((int)item.aqpq, (int)item.aqpr);
            }
            return array;
        }
        throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\u0808\u0808     \n", 11));
    }

    /// <summary>
    /// Returns a new array one longer than points, with the context's adnr() point, converted to
    /// device space, at index 0 and the input copied unchanged after it.
    /// </summary>
    private System.Drawing.PointF[] PrependCurrentPoint(System.Drawing.PointF[] points)
    {
        System.Drawing.PointF[] array;
        if (points != null)
        {
            this.CurrentContext().adnr();
            array = new System.Drawing.PointF[points.Length + 1];
            array[0] = this.LogicalToDevicePoint(this.CurrentContext().adnr());
            System.Array.Copy(points, 0, array, 1, points.Length);
            return array;
        }
        throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\u0808\u0808\u0808\u0808\n\u0808\u000b", 15));
    }

    /// <summary>
    /// The six values map in order to the Matrix constructor's m11, m12, m21, m22, dx and dy.
    /// </summary>
    private System.Drawing.Drawing2D.Matrix ToMatrix(NativeMatrixData matrixData)
    {
        System.Drawing.Drawing2D.Matrix result = new System.Drawing.Drawing2D.Matrix(matrixData.aqon, matrixData.aqoo, matrixData.aqop, matrixData.aqoq, matrixData.aqor, matrixData.aqos);
        return result;
    }

    /// <summary>
    /// Returns the direction from (x1,y1) to (x2,y2) in degrees within [0, 360). Acos of the
    /// normalised x difference gives 0 to 180 degrees, and the sign comes from comparing y. For
    /// example, (0,0) to (0,-1) gives 90, negated to -90, then 270. Coincident points return 0.
    /// </summary>
    private float ComputeArcAngle(float x1, float y1, float x2, float y2)
    {
        double length = System.Math.Sqrt(System.Math.Pow(x2 - x1, 2.0) + System.Math.Pow(y2 - y1, 2.0));
        float angle = 0f;
        if (length != 0.0)
        {
            double cosine = (x2 - x1) / length;
            float radians = (float)System.Math.Acos(cosine);
            angle = (float)((double)radians / 3.1415926535897931 * 180.0);
            if (y2 < y1)
            {
                angle = -angle;
            }
            if (angle < 0f)
            {
                angle = 360f + angle;
            }
        }
        return angle;
    }

    /// <summary>
    /// Runs GDI ArcTo with both radials aimed at endPoint, reads the adnr() point afterwards, and
    /// then restores the earlier adnr() point with adnk. The caller receives the arc's end position
    /// while the context's stored point stays unchanged.
    /// </summary>
    private System.Drawing.PointF ArcToAndGetPoint(System.Drawing.Rectangle bounds, System.Drawing.Point endPoint)
    {
        System.Drawing.PointF previous = this.CurrentContext().adnr();
        GdiNative.ArcTo(this.CurrentContext().adni(), bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, endPoint.X, endPoint.Y, endPoint.X, endPoint.Y);
        System.Drawing.PointF current = this.CurrentContext().adnr();
        this.CurrentContext().adnk(previous);
        return current;
    }

    /// <summary>
    /// Copies byteCount bytes starting two pfr steps before offset from the record memory into a
    /// 32bppPArgb bitmap of size aqug by aquh. At most stride times height bytes are copied, so
    /// surplus data is ignored.
    /// </summary>
    private System.Drawing.Image CreateImageFromDib(int offset, uint byteCount, System.IntPtr recordPointer, IntPtr headerPointer, DeviceSizeRecord size, int usage)
    {
        offset -= 2 * MetafilePlayerBase.pfr;
        IntPtr intPtr = new System.IntPtr(recordPointer.ToInt64() + offset);
        byte[] array = new byte[(long)byteCount];
        System.Runtime.InteropServices.Marshal.Copy(intPtr, array, 0, array.Length);
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(size.aqug, size.aquh, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
        System.Drawing.Imaging.BitmapData bitmapData = new System.Drawing.Imaging.BitmapData();
        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, size.aqug, size.aquh);
        bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, bitmapData);
        System.Runtime.InteropServices.Marshal.Copy(array, 0, bitmapData.Scan0, System.Math.Min(array.Length, System.Math.Abs(bitmapData.Stride) * bitmapData.Height));
        bitmap.UnlockBits(bitmapData);
        // Rotate180FlipX equals a vertical flip, turning bottom-up DIB rows into top-down image
        // order.
        bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        // Re-encoding as PNG and reloading yields an image independent of the disposed bitmap. The
        // memory stream is left open, since Image.FromStream needs its stream for the image's
        // lifetime.
        bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
        bitmap.Dispose();
        System.Drawing.Image result = System.Drawing.Image.FromStream(memoryStream);
        return result;
    }

    private System.Drawing.Bitmap CreateBitmapFromDib(int offset, uint byteCount, System.IntPtr recordPointer, IntPtr headerPointer, int usage)
    {
        System.Drawing.Bitmap result = default;
        offset -= 2 * MetafilePlayerBase.pfr;
        IntPtr intPtr = new System.IntPtr(recordPointer.ToInt64() + offset);
        byte[] array = new byte[(long)byteCount];
        System.Runtime.InteropServices.Marshal.Copy(intPtr, array, 0, array.Length);
        // Flag 4u asks CreateDIBitmap to initialise the bitmap from the copied bytes, using
        // headerPointer for the header and usage for the colour-table interpretation.
        IntPtr bitmapHandle = GdiNative.CreateDIBitmap(this.CurrentContext().adni(), headerPointer, 4u, array, headerPointer, (uint)usage);
        if (bitmapHandle != System.IntPtr.Zero)
        {
            // The bitmap is cloned before the GDI handle is deleted below, so the returned Bitmap
            // does not depend on that handle. When creation fails, null is returned.
            result = System.Drawing.Image.FromHbitmap(bitmapHandle);
            result = (result.Clone() as System.Drawing.Bitmap);
        }
        else
        {
            result = null;
        }
        GdiNative.DeleteObject(bitmapHandle);
        return result;
    }

    /// <summary>
    /// Same copy and CreateDIBitmap call as CreateBitmapFromDib, but returns the raw GDI handle.
    /// Nothing here deletes it, so the caller is responsible for DeleteObject.
    /// </summary>
    private IntPtr CreateDibBitmapHandle(int offset, uint byteCount, System.IntPtr recordPointer, IntPtr headerPointer, int usage)
    {
        offset -= 2 * MetafilePlayerBase.pfr;
        IntPtr intPtr = new System.IntPtr(recordPointer.ToInt64() + offset);
        byte[] array = new byte[(long)byteCount];
        System.Runtime.InteropServices.Marshal.Copy(intPtr, array, 0, array.Length);
        IntPtr result = GdiNative.CreateDIBitmap(this.CurrentContext().adni(), headerPointer, 4u, array, headerPointer, (uint)usage);
        return result;
    }

    /// <summary>
    /// Takes absolute values before and after conversion so that flipped axes still give a positive
    /// size. For example, if the y axis is scaled by -2, a height of -10 becomes 10, then -20, then
    /// 20.
    /// </summary>
    private float AbsoluteHeight(float height)
    {
        height = System.Math.Abs(height);
        float deviceHeight = this.LogicalToDeviceHeight(height);
        float result = System.Math.Abs(deviceHeight);
        return result;
    }

    /// <summary>
    /// Selects the font into the device context of a temporary 1x1 bitmap and queries gtc twice:
    /// first with a zero size to learn the buffer length, then into an allocated buffer that
    /// ReadStructure turns into a FontHandle. If either query returns 0, the default FontHandle is
    /// returned.
    /// </summary>
    private FontHandle GetFontMetrics(System.Drawing.Font font)
    {
        if (font == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\u0808\u0808\u0808\u0808\u0808\u0808\u0808", 7));
        }
        FontHandle metrics = default(FontHandle);
        IntPtr hgdiobj = font.ToHfont();
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1);
        try
        {
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
            try
            {
                IntPtr hdc = graphics.GetHdc();
                IntPtr previousObject = GdiNative.SelectObject(hdc, hgdiobj);
                int size = GdiNative.gtc(hdc, 0, System.IntPtr.Zero);
                if (size != 0)
                {
                    IntPtr buffer = Marshal.AllocHGlobal(size);
                    size = GdiNative.gtc(hdc, size, buffer);
                    if (size != 0)
                    {
                        metrics = (FontHandle)this.ReadStructure(buffer, typeof(FontHandle));
                    }
                    Marshal.FreeHGlobal(buffer);
                }
                // The previous object is selected back before the font handle from ToHfont is
                // deleted and the HDC released, because a font still selected into a DC should not
                // be deleted.
                GdiNative.SelectObject(hdc, previousObject);
                GdiNative.DeleteObject(hgdiobj);
                graphics.ReleaseHdc(hdc);
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }
        }
        finally
        {
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
        }
        return metrics;
    }
}
