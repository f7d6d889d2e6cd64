/*
 * Helpers for replaying metafile records against a GDI device context. They read 16- or 32-bit
 * integers, rectangles and point lists from a record's byte buffer while advancing an offset the
 * caller holds. They also convert points and sizes between logical and device space, and build
 * bitmaps from pixel data at an offset in unmanaged memory. Every conversion goes through the
 * handle from GetDeviceContext().adnu(), so results depend on the mapping and graphics mode the
 * context has at the time of the call. Readers take the offset by ref, so calls must follow the
 * record's field order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

internal partial class MetafileRecordPlayer : MetafileRendererBase
{
    private PointF ToLogicalPoint(PointF A_0)
    {
        // Truncation to integers happens before the GDI call, so fractions are lost: (3.9, -2.5)
        // is converted as (3, -2).
        Point point = Point.Truncate(A_0);
        NativePoint[] array = new NativePoint[1] { NativePoint.aqpn(point) };
        GdiNative.DPtoLP(GetDeviceContext().adnu(), array, 1);
        point = NativePoint.aqpm(array[0]);
        return point;
    }

    private float ToLogicalWidth(float A_0)
    {
        PointF pt = new PointF(A_0, A_0);
        PointF pointF = ToLogicalPoint(pt);
        PointF pointF2 = ToLogicalPoint(PointF.Empty);
        // Converting (w, w) and subtracting the converted origin cancels the mapping's offset and
        // keeps only its scale; with an offset of 10 and scale 1, a width of 5 gives 15 - 10 = 5.
        float num = pointF.X - pointF2.X;
        return num;
    }

    private float ToLogicalHeight(float A_0)
    {
        PointF pt = new PointF(A_0, A_0);
        PointF pointF = ToLogicalPoint(pt);
        PointF pointF2 = ToLogicalPoint(PointF.Empty);
        // Same scheme as ToLogicalWidth but on the Y axis; under a mapping that flips Y the result
        // is negative.
        float num = pointF.Y - pointF2.Y;
        return num;
    }

    private RectangleF ToLogicalRectangle(RectangleF A_0)
    {
        RectangleF empty = RectangleF.Empty;
        // The location is converted as a point, offset included, while the size uses the
        // offset-free width and height conversions.
        empty.Location = ToLogicalPoint(A_0.Location);
        empty.Width = ToLogicalWidth(A_0.Width);
        empty.Height = ToLogicalHeight(A_0.Height);
        return empty;
    }

    private NativeRect ReadRectData(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        // Reads four consecutive 32-bit values, advancing the caller's offset by pgc after each,
        // and hands them to NativeRect in storage order; fewer than four values past the offset
        // makes BitConverter throw.
        int sizeOfInt = MetafileRendererBase.pgc;
        int num2 = BitConverter.ToInt32(A_0, A_1);
        A_1 += sizeOfInt;
        int num3 = BitConverter.ToInt32(A_0, A_1);
        A_1 += sizeOfInt;
        int num4 = BitConverter.ToInt32(A_0, A_1);
        A_1 += sizeOfInt;
        int num5 = BitConverter.ToInt32(A_0, A_1);
        A_1 += sizeOfInt;
        NativeRect result = new NativeRect(num2, num3, num4, num5);
        return result;
    }

    private int[] ReadInt32Array(byte[] A_0, int A_1, ref int A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        // A_1 is the element count; zero yields an empty array and leaves the offset unchanged.
        int[] array = new int[A_1];
        for (int j = 0; j < A_1; j++)
        {
            int num5 = BitConverter.ToInt32(A_0, A_2);
            A_2 += MetafileRendererBase.pgc;
            array[j] = num5;
        }
        return array;
    }

    private Point[] ReadPointArray(byte[] A_0, int A_1, ref int A_2, bool A_3)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        Point[] array = new Point[A_1];
        for (int num6 = 0; num6 < A_1; num6++)
        {
            // Each point is stored as X then Y, both 32-bit when A_3 is true and 16-bit otherwise.
            int num4 = ReadInt(A_0, ref A_2, A_3);
            int num5 = ReadInt(A_0, ref A_2, A_3);
            Point pointF = new Point(num4, num5);
            // 16-bit points are always mapped to device space; 32-bit points are mapped only when
            // the width from adnz exceeds 1 and the list holds more than 1360 points, otherwise
            // they keep their record values.
            if (!A_3)
            {
                array[num6] = Point.Truncate(ToDevicePoint(pointF));
            }
            else if (GetDeviceContext().adnz().Width > 1f && A_1 > 1360)
            {
                array[num6] = Point.Truncate(ToDevicePoint(pointF));
            }
            else
            {
                array[num6] = Point.Truncate(pointF);
            }
        }
        return array;
    }

    private int ReadInt(byte[] A_0, ref int A_1, bool A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        int val;
        // 16-bit values are sign-extended, so the bytes FF FF read as -1, and the offset then
        // advances by pgd instead of pgc.
        if (A_2)
        {
            val = BitConverter.ToInt32(A_0, A_1);
        }
        else
        {
            val = BitConverter.ToInt16(A_0, A_1);
        }
        int result = val;
        A_1 += (A_2 ? MetafileRendererBase.pgc : MetafileRendererBase.pgd);
        return result;
    }

    private void EnableAdvancedGraphics()
    {
        int graphicsMode = GdiNative.GetGraphicsMode(GetDeviceContext().adnu());
        // A zero or negative result means the query failed, and the context is then left as it is.
        if (graphicsMode <= 0)
        {
            return;
        }
        LanvoDex.Native.GM_GraphicsMode gM_GraphicsMode = (LanvoDex.Native.GM_GraphicsMode)graphicsMode;
        // Switches only when needed, so a context already in advanced mode is not touched.
        if (gM_GraphicsMode != LanvoDex.Native.GM_GraphicsMode.GM_ADVANCED)
        {
            GdiNative.SetGraphicsMode(GetDeviceContext().adnu(), 2);
        }
    }

    private PointF[] ToDevicePoints(NativePointF[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        PointF[] array = new PointF[A_0.Length];
        int count = A_0.Length;
        for (int i = 0; i < count; i++)
        {
            // Each float point goes through aqpr and then ToDevicePoint, which truncates to whole
            // units.
            array[i] = ToDevicePoint(NativePointF.aqpr(A_0[i]));
        }
        return array;
    }

    private PointF[] NativeToDevicePoints(NativePoint[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        PointF[] array = new PointF[A_0.Length];
        int count = A_0.Length;
        for (int i = 0; i < count; i++)
        {
            // Same size test as ReadPointArray; below it, points are copied through without any
            // mapping.
            if (GetDeviceContext().adnz().Width > 1f && A_0.Length > 1360)
            {
                array[i] = ToDevicePoint(NativePoint.aqpn(A_0[i]));
            }
            else
            {
                array[i] = NativePoint.aqpn(A_0[i]);
            }
        }
        return array;
    }

    private NativePoint[] ToNativePoints(NativePointF[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        NativePoint[] array = new NativePoint[A_0.Length];
        int count = A_0.Length;
        for (int i = 0; i < count; i++)
        {
            NativePointF obj = A_0[i];
            // Casts truncate toward zero, so (2.9, -1.7) becomes (2, -1).
            array[i] = new NativePoint((int)obj.aqpo, (int)obj.aqpp);
        }
        return array;
    }

    private PointF[] PrependCurrentPoint(PointF[] A_0)
    {
        PointF[] array;
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
        GetDeviceContext().adod();
        // The result is one longer than the input: slot 0 holds the context's current point mapped
        // to device space, and the input follows unchanged.
        array = new PointF[A_0.Length + 1];
        array[0] = ToDevicePoint(GetDeviceContext().adod());
        Array.Copy(A_0, 0, array, 1, A_0.Length);
        return array;
    }

    private Matrix ToMatrix(IStream A_0)
    {
        // The six values go to Matrix in the m11, m12, m21, m22, dx, dy order of its constructor.
        Matrix result = new Matrix(A_0.aqol, A_0.aqom, A_0.aqon, A_0.aqoo, A_0.aqop, A_0.aqoq);
        return result;
    }

    /// <summary>
    /// Returns the direction from (A_0, A_1) to (A_2, A_3) in degrees within [0, 360). The acos of
    /// the normalized X delta gives 0 to 180, and the angle is negated when the end has the smaller
    /// Y. Example: (0,0) to (0,-1) gives acos(0) = 90, negated to -90, then 270.
    /// </summary>
    private float ComputeAngleDegrees(float A_0, float A_1, float A_2, float A_3)
    {
        double value = Math.Sqrt(Math.Pow(A_2 - A_0, 2.0) + Math.Pow(A_3 - A_1, 2.0));
        float num3 = 0f;
        // Coincident points would divide by zero, so they return 0.
        if (value == 0.0)
        {
            return num3;
        }
        double num = (A_2 - A_0) / value;
        float num4 = (float)Math.Acos(num);
        num3 = (float)(num4 / Math.PI * 180.0);
        if (A_3 < A_1)
        {
            num3 = 0f - num3;
        }
        if (num3 < 0f)
        {
            num3 = 360f + num3;
        }
        return num3;
    }

    private PointF ArcAndGetCurrentPoint(Rectangle A_0, Point A_1)
    {
        // The current point is saved before ArcTo because ArcTo moves it; the point read after the
        // call is the result, and the saved one is then handed back through adnw.
        PointF pointF = GetDeviceContext().adod();
        // Passing A_1 as both start and end radial points makes the arc end where the ray from the
        // rectangle's center toward A_1 meets the ellipse.
        GdiNative.ArcTo(GetDeviceContext().adnu(), A_0.Left, A_0.Top, A_0.Right, A_0.Bottom, A_1.X, A_1.Y, A_1.X, A_1.Y);
        PointF result = GetDeviceContext().adod();
        GetDeviceContext().adnw(pointF);
        return result;
    }

    private Image CreateImageFromPixels(int A_0, uint A_1, IntPtr A_2, IntPtr A_3, BitmapInfo A_4, int A_5)
    {
        // The offset is moved back by two pgc units before being added to A_2, and A_1 bytes are
        // copied from there into managed memory.
        A_0 -= 2 * MetafileRendererBase.pgc;
        IntPtr source = new IntPtr(A_2.ToInt64() + A_0);
        byte[] array = new byte[A_1];
        Marshal.Copy(source, array, 0, array.Length);
        Bitmap bitmap = new Bitmap(A_4.aque, A_4.aquf, PixelFormat.Format32bppPArgb);
        BitmapData bitmapdata = new BitmapData();
        Rectangle rect = new Rectangle(0, 0, A_4.aque, A_4.aquf);
        bitmap.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bitmapdata);
        long bufferSize = (long)Math.Abs(bitmapdata.Stride) * bitmapdata.Height;
        // Copying at most the locked buffer's size keeps a longer source from writing past the
        // bitmap's pixels.
        int copyLength = (int)Math.Min((long)array.Length, bufferSize);
        Marshal.Copy(array, 0, bitmapdata.Scan0, copyLength);
        bitmap.UnlockBits(bitmapdata);
        // Rotate180FlipX equals a vertical flip, reversing the row order.
        bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
        MemoryStream memoryStream = new MemoryStream();
        // Saving to PNG and reloading gives an image independent of the disposed bitmap; the
        // stream stays open because the returned Image reads from it.
        bitmap.Save(memoryStream, ImageFormat.Png);
        bitmap.Dispose();
        Image result = Image.FromStream(memoryStream);
        return result;
    }

    private Bitmap CreateBitmapFromDib(int A_0, uint A_1, IntPtr A_2, IntPtr A_3, int A_4)
    {
        A_0 -= 2 * MetafileRendererBase.pgc;
        IntPtr source = new IntPtr(A_2.ToInt64() + A_0);
        byte[] array = new byte[A_1];
        Marshal.Copy(source, array, 0, array.Length);
        // A_3 is passed both as the header and as the bitmap info.
        IntPtr hbitmap = GdiNative.CreateDIBitmap(GetDeviceContext().adnu(), A_3, 4u, array, A_3, (uint)A_4);
        Bitmap bitmap = null;
        // If CreateDIBitmap fails, null is returned.
        if (hbitmap != IntPtr.Zero)
        {
            bitmap = Image.FromHbitmap(hbitmap);
            bitmap = bitmap.Clone() as Bitmap;
        }
        // The GDI handle is deleted once the managed copy exists, and also when creation failed.
        GdiNative.DeleteObject(hbitmap);
        return bitmap;
    }

    private IntPtr CreateDibHandle(int A_0, uint A_1, IntPtr A_2, IntPtr A_3, int A_4)
    {
        A_0 -= 2 * MetafileRendererBase.pgc;
        IntPtr source = new IntPtr(A_2.ToInt64() + A_0);
        byte[] array = new byte[A_1];
        Marshal.Copy(source, array, 0, array.Length);
        // The returned handle is a GDI object the caller must release with DeleteObject; zero
        // means creation failed.
        IntPtr result = GdiNative.CreateDIBitmap(GetDeviceContext().adnu(), A_3, 4u, array, A_3, (uint)A_4);
        return result;
    }

    private float AbsoluteDeviceHeight(float A_0)
    {
        // Absolute values are taken before and after conversion, so negative heights and
        // Y-flipping mappings both give a positive size: -20 becomes 20, maps to -40 under a
        // flipped mapping, and returns 40.
        A_0 = Math.Abs(A_0);
        float num = ToDeviceHeight(A_0);
        float result = Math.Abs(num);
        return result;
    }

    private NativeTextMetrics ReadTextMetrics(Font A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        NativeTextMetrics metrics = default(NativeTextMetrics);
        IntPtr hfont = A_0.ToHfont();
        // A 1x1 bitmap supplies a throwaway device context into which the font can be selected.
        using (Bitmap image = new Bitmap(1, 1))
        {
            using (Graphics graphics = Graphics.FromImage(image))
            {
                IntPtr hdc = graphics.GetHdc();
                IntPtr oldFont = GdiNative.SelectObject(hdc, hfont);
                // The first call with size 0 and no buffer returns the byte count needed; a zero
                // at either step leaves the metrics at their default.
                int size = GdiNative.gtu(hdc, 0, IntPtr.Zero);
                if (size != 0)
                {
                    IntPtr buffer = Marshal.AllocHGlobal(size);
                    size = GdiNative.gtu(hdc, size, buffer);
                    if (size != 0)
                    {
                        metrics = (NativeTextMetrics)(object)MarshalRecord(buffer, typeof(NativeTextMetrics));
                    }
                    Marshal.FreeHGlobal(buffer);
                }
                // The old font is reselected before the font handle is deleted, and the DC is
                // released before the using block disposes the Graphics.
                GdiNative.SelectObject(hdc, oldFont);
                GdiNative.DeleteObject(hfont);
                graphics.ReleaseHdc(hdc);
            }
        }
        return metrics;
    }
}
