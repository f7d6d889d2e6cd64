using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

internal partial class DeviceCoordinateMapper : MetafileRenderer2
{
    /// <summary>
    /// Converts logical units into device units.
    /// </summary>
    /// <param name="pt">Logical coordinates.</param>
    /// <returns>Device coordinates.</returns>
    private PointF LogicalToDevicePoint(PointF pt)
    {
        Point ptLocal = Point.Truncate(pt);
        PointConverter[] pointArray = new PointConverter[] {PointConverter.arit(ptLocal)};
        GdiNative.LPtoDP(GetSurface().aegh(), pointArray, 1);
        ptLocal = PointConverter.aris(pointArray[0]);
        return ptLocal;
    }

    /// <summary>
    /// Converts logical units into device units.
    /// </summary>
    /// <param name="rc">Logical coordinates.</param>
    /// <returns>Device coordinates.</returns>
    public RectangleF LogicalToDeviceRectangle(RectangleF rc)
    {
        RectangleF rect = RectangleF.Empty;
        rect.Location = LogicalToDevicePoint(rc.Location);
        rect.Width = LogicalToDeviceWidth(rc.Width);
        rect.Height = LogicalToDeviceHeight(rc.Height);
        return rect;
    }

    /// <summary>
    /// Converts a logical X coordinate into a device X coordinate.
    /// </summary>
    /// <param name="value">Value to transform.</param>
    /// <returns>X coordinate in device units.</returns>
    private float LogicalToDeviceX(float value)
    {
        Point p1 = new Point(((int)value), ((int)value));
        PointConverter[] pointArray = new PointConverter[] {PointConverter.arit(p1)};
        GdiNative.LPtoDP(GetSurface().aegh(), pointArray, 1);
        p1 = PointConverter.aris(pointArray[0]);
        return p1.X;
    }

    /// <summary>
    /// Converts a logical Y coordinate into a device Y coordinate.
    /// </summary>
    /// <param name="value">Value to transform.</param>
    /// <returns>Y coordinate in device units.</returns>
    private float LogicalToDeviceY(float value)
    {
        Point p2 = new Point(((int)value), ((int)value));
        PointConverter[] pointArray = new PointConverter[] {PointConverter.arit(p2)};
        GdiNative.LPtoDP(GetSurface().aegh(), pointArray, 1);
        p2 = PointConverter.aris(pointArray[0]);
        return p2.Y;
    }

    /// <summary>
    /// Converts logical width into device width.
    /// </summary>
    /// <param name="value">Width to transform.</param>
    /// <returns>Width in device coordinates.</returns>
    private float LogicalToDeviceWidth(float value)
    {
        PointF p3 = new PointF((value), (value));
        PointF p3Local = LogicalToDevicePoint(p3);
        PointF p4 = LogicalToDevicePoint(PointF.Empty);
        float num = p3Local.X - p4.X;
        return num;
    }

    /// <summary>
    /// Converts logical height into device height.
    /// </summary>
    /// <param name="value">Height to transform.</param>
    /// <returns>Height in device coordinates.</returns>
    private float LogicalToDeviceHeight(float value)
    {
        PointF p5 = new PointF((value), (value));
        PointF p5Local = LogicalToDevicePoint(p5);
        PointF p6 = LogicalToDevicePoint(PointF.Empty);
        float num = p5Local.Y - p6.Y;
        return num;
    }

    /// <summary>
    /// Converts device units into logical units.
    /// </summary>
    /// <param name="pt">Device coordinates.</param>
    /// <returns>Logical coordinates.</returns>
    private PointF DeviceToLogicalPoint(PointF pt)
    {
        Point ptLocal = Point.Truncate(pt);
        PointConverter[] pointArray = new PointConverter[] {PointConverter.arit(ptLocal)};
        GdiNative.DPtoLP(GetSurface().aegh(), pointArray, 1);
        ptLocal = PointConverter.aris(pointArray[0]);
        return ptLocal;
    }

    /// <summary>
    /// Converts device width into logical width.
    /// </summary>
    /// <param name="value">Width to transform.</param>
    /// <returns>Width in logical coordinates.</returns>
    private float DeviceToLogicalWidth(float value)
    {
        PointF p7 = new PointF((value), (value));
        PointF p7Local = DeviceToLogicalPoint(p7);
        PointF p8 = DeviceToLogicalPoint(PointF.Empty);
        float num = p7Local.X - p8.X;
        return num;
    }

    /// <summary>
    /// Converts device height into logical height.
    /// </summary>
    /// <param name="value">Height to transform.</param>
    /// <returns>Height in logical coordinates.</returns>
    private float DeviceToLogicalHeight(float value)
    {
        PointF p9 = new PointF((value), (value));
        PointF p9Local = DeviceToLogicalPoint(p9);
        PointF p10 = DeviceToLogicalPoint(PointF.Empty);
        float num = p9Local.Y - p10.Y;
        return num;
    }

    /// <summary>
    /// Converts device units into logical units.
    /// </summary>
    /// <param name="rect">Device coordinates.</param>
    /// <returns>Logical coordinates.</returns>
    private RectangleF DeviceToLogicalRectangle(RectangleF rect)
    {
        RectangleF rect2 = RectangleF.Empty;
        rect2.Location = DeviceToLogicalPoint(rect.Location);
        rect2.Width = DeviceToLogicalWidth(rect.Width);
        rect2.Height = DeviceToLogicalHeight(rect.Height);
        return rect2;
    }

    /// <summary>
    /// Reads RECT struct from a buffer.
    /// </summary>
    /// <param name="lpBuffer">Buffer with RECT struct in native format.</param>
    /// <param name="nOffset">Offset of the structure in a buffer.</param>
    /// <returns>RECT structure.</returns>
    private RectangleConverter ReadBounds(byte[] lpBuffer, ref int nOffset)
    {
        if (lpBuffer == null)
            throw new ArgumentNullException("lpBuffer");

        int num = MetafileRenderer2.IntSize;
        int num2 = BitConverter.ToInt32(lpBuffer, nOffset);
        nOffset += num;
        int num3 = BitConverter.ToInt32(lpBuffer, nOffset);
        nOffset += num;
        int num4 = BitConverter.ToInt32(lpBuffer, nOffset);
        nOffset += num;
        int num5 = BitConverter.ToInt32(lpBuffer, nOffset);
        nOffset += num;
        RectangleConverter rect = new RectangleConverter(num2, num3, num4, num5);
        return rect;
    }

    /// <summary>
    /// Reads array of integer values from a buffer.
    /// </summary>
    /// <param name="lpBuffer">Buffer with array of int values in native format.</param>
    /// <param name="nCount">Amount of values to read.</param>
    /// <param name="nOffset">Offset of the structure in a buffer.</param>
    /// <returns>Int array.</returns>
    private int[] ReadInt32Array(byte[] lpBuffer, int nCount, ref int nOffset)
    {
        int[] nArray = default(int[]);
        int num = default(int);
        if (lpBuffer == null)
            throw new ArgumentNullException("lpBuffer");
        nArray = new int[nCount];
        for (num = 0; num < nCount; num++) {
            int num2 = BitConverter.ToInt32(lpBuffer, nOffset);
            nOffset += MetafileRenderer2.IntSize;
            nArray[num] = num2;
        }
        return nArray;
    }

    /// <summary>
    /// Reads array of Point structures from a buffer.
    /// </summary>
    /// <param name="lpBuffer">Buffer with points in native format.</param>
    /// <param name="nCount">Amount of points to read.</param>
    /// <param name="nOffset">Offset of the points array in a buffer.</param>
    /// <param name="bExtended">Are the coordinates 32 bit numbers?</param>
    /// <returns>Point array.</returns>
    private Point[] ReadPointArray(byte[] lpBuffer, int nCount, ref int nOffset, bool bExtended)
    {
        Point[] ptsArray = default(Point[]);
        Point p = default(Point);
        int num = default(int);
        if (lpBuffer == null)
            throw new ArgumentNullException("lpBuffer");
        ptsArray = new Point[nCount];
        for (num = 0; num < nCount; num++) {
            int num2 = ReadSizedInt(lpBuffer, ref nOffset, bExtended);
            int num3 = ReadSizedInt(lpBuffer, ref nOffset, bExtended);
            p = new Point(num2, num3);
            if (!bExtended || ((GetSurface().aegm().Width > 1f) && (nCount > 1360))) {
                ptsArray[num] = Point.Truncate(LogicalToDevicePoint(p));
            } else {
                ptsArray[num] = Point.Truncate(p);
            }
        }
        return ptsArray;
    }

    /// <summary>
    /// Reads a 16 or 32 bit number depending on a flag.
    /// </summary>
    /// <param name="lpBuffer">Buffer to read from.</param>
    /// <param name="nOffset">Offset in a buffer.</param>
    /// <param name="bExtended">Is this number extended?</param>
    /// <returns>16 or 32 bit number.</returns>
    private int ReadSizedInt(byte[] lpBuffer, ref int nOffset, bool bExtended)
    {
        int num = 0;
        if (lpBuffer == null)
            throw new ArgumentNullException("lpBuffer");
        if (bExtended) {
            num = BitConverter.ToInt32(lpBuffer, nOffset);
        } else {
            num = BitConverter.ToInt16(lpBuffer, nOffset);
        }
        nOffset += bExtended ? MetafileRenderer2.IntSize : MetafileRenderer2.ShortSize;
        return num;
    }

    /// <summary>
    /// Sets GraphicsMode property setting for the device context 
    /// to GM_ADVANCED if it wasn't done already.
    /// </summary>
    private void EnsureAdvancedGraphicsMode()
    {
        // Get current graphics mode
        int num = GdiNative.GetGraphicsMode(GetSurface().aegh());
        if (num > 0) {
            LanvoDex.Native.GM_GraphicsMode gM_GraphicsMode = (LanvoDex.Native.GM_GraphicsMode)num;
            if (gM_GraphicsMode != LanvoDex.Native.GM_GraphicsMode.GM_ADVANCED) {
                // Set it to GM_ADVANCED if it wasn't done already
                GdiNative.SetGraphicsMode(GetSurface().aegh(), 2);
            }
        }
    }

    /// <summary>
    /// Converts points specified in logical units into device units.
    /// </summary>
    /// <param name="lpPoints">Logical points to convert.</param>
    /// <returns>Device points.</returns>
    private PointF[] ToPointFArray(ShortPoint2[] lpPoints)
    {
        PointF[] ptsArray = default(PointF[]);
        int num = default(int);
        int count = default(int);
        if (lpPoints == null)
            throw new ArgumentNullException("lpPoints");
        ptsArray = new PointF[lpPoints.Length];
        count = lpPoints.Length;
        for (num = 0; num < count; num++) {
            ptsArray[num] = LogicalToDevicePoint(ShortPoint2.ToPointF(lpPoints[num]));
        }
        return ptsArray;
    }

    /// <summary>
    /// Converts points to PointF values, mapping large point sets to device units.
    /// </summary>
    /// <param name="lpPoints">Points to convert.</param>
    /// <returns>Converted points.</returns>
    private PointF[] ToDevicePointFArray(PointConverter[] lpPoints)
    {
        PointF[] ptsArray = default(PointF[]);
        int num = default(int);
        int count = default(int);
        if (lpPoints == null)
            throw new ArgumentNullException("lpPoints");
        count = lpPoints.Length;
        if ((GetSurface().aegm().Width > 1f) && (lpPoints.Length > 1360)) {
            ptsArray = new PointF[lpPoints.Length];
            for (num = 0; num < count; num++) {
                ptsArray[num] = LogicalToDevicePoint(PointConverter.arit(lpPoints[num]));
            }
        } else {
            ptsArray = new PointF[lpPoints.Length];
            for (num = 0; num < count; num++) {
                ptsArray[num] = PointConverter.arit(lpPoints[num]);
            }
        }
        return ptsArray;
    }

    /// <summary>
    /// Converts short points into native points.
    /// </summary>
    /// <param name="lpPoints">Points to convert.</param>
    /// <returns>Native points.</returns>
    private PointConverter[] ToNativePointArray(ShortPoint2[] lpPoints)
    {
        PointConverter[] ptsArray = default(PointConverter[]);
        int num = default(int);
        int count = default(int);
        if (lpPoints == null)
            throw new ArgumentNullException("lpPoints");
        ptsArray = new PointConverter[lpPoints.Length];
        count = lpPoints.Length;

        for (num = 0; num < count; num++) {
            ShortPoint2 p = lpPoints[num];
            ptsArray[num] = new PointConverter((int)p.ariu, (int)p.ariv);
        }
        return ptsArray;
    }

    /// <summary>
    /// Adds current pen position to the beginning of an array of points.
    /// </summary>
    /// <param name="lpPoints">Array of points to process.</param>
    /// <returns>Array with current pen position inserted as the first item.</returns>
    private PointF[] PrependCurrentPosition(PointF[] lpPoints)
    {
        PointF[] ptsArray = default(PointF[]);
        if (lpPoints == null)
            throw new ArgumentNullException("lpPoints");
        // Shift points to the end of an array
        // and put the current position as the first point.
        GetSurface().aegq();
        ptsArray = new PointF[lpPoints.Length + 1];
        ptsArray[0] = LogicalToDevicePoint(GetSurface().aegq());
        Array.Copy(lpPoints, 0, ptsArray, 1, lpPoints.Length);
        return ptsArray;
    }

    /// <summary>
    /// Converts a native matrix object to a managed Matrix instance.
    /// </summary>
    /// <param name="nMatrix">Native matrix object.</param>
    /// <returns>Managed Matrix instance.</returns>
    private Matrix ToMatrix(AffineMatrix nMatrix)
    {
        Matrix matrix = new Matrix(
            nMatrix.arhr, nMatrix.arhs, nMatrix.arht,
            nMatrix.M22, nMatrix.Dx, nMatrix.Dy
            );
        return matrix;
    }

    /// <summary>
    /// Calculates the angle in degrees of a point around a center.
    /// </summary>
    /// <param name="cx">Center X coordinate.</param>
    /// <param name="cy">Center Y coordinate.</param>
    /// <param name="x">Input X coordinate.</param>
    /// <param name="y">Input Y coordinate.</param>
    /// <returns>Angle in degrees from 0 to 360.</returns>
    private float ComputeArcAngle(float cx, float cy, float x, float y)
    {
        double length = Math.Sqrt(
            Math.Pow((x - cx), 2) +
            Math.Pow((y - cy), 2)
            );
        float num2 = 0;
        if (length != 0) {
            double d = (x - cx) / length;
            float num4 = ((float)Math.Acos(d));
            num2 = ((float)(num4 / Math.PI * 180));
            if (y < cy)
                num2 = -num2;
            if (num2 < 0)
                num2 = (360 + num2);
        }
        return num2;
    }

    /// <summary>
    /// Returns the end point of an arc drawn within the given bounds
    /// and restores the current position.
    /// </summary>
    /// <param name="bounds">Bounds of the ellipse.</param>
    /// <param name="toPoint">Point that ends the arc.</param>
    /// <returns>End point of the arc.</returns>
    private PointF ArcEndPoint(Rectangle bounds, Point toPoint)
    {
        PointF pt = GetSurface().aegq();
        GdiNative.ArcTo(
            GetSurface().aegh(), bounds.Left, bounds.Top, bounds.Right,
            bounds.Bottom, toPoint.X, toPoint.Y, toPoint.X, toPoint.Y
            );
        PointF pt2 = GetSurface().aegq();
        GetSurface().aegj(pt);
        return pt2;
    }

    /// <summary>
    /// Converts the DIB pixels to an image.
    /// </summary>
    /// <param name="header">Offset of the header within a DIB.</param>
    /// <param name="dataSize">Size of the pixel data.</param>
    /// <param name="bits">Pointer to the pixels of a DIB.</param>
    /// <param name="device">Pointer to the bitmap header.</param>
    /// <param name="info">Bitmap header of the DIB.</param>
    /// <param name="usageType">Usage of DIB-color table.</param>
    /// <returns>Image representing a DIB.</returns>
    private System.Drawing.Image CreateImageFromBits(
                                int header, uint dataSize, IntPtr bits,
                                IntPtr device, BitmapInfoHeader info,
                                int usageType)
    {
        header = header - 2 * MetafileRenderer2.IntSize;

        IntPtr ptr = new IntPtr(
                bits.ToInt64() + header
                );
        Bitmap tObject = new Bitmap(
                                info.arnk, info.arnl,
                                PixelFormat.Format32bppPArgb
                                );
        BitmapData objBitmap = new BitmapData();
        Rectangle rtBitmap = new Rectangle(
                                             0, 0, info.arnk, info.arnl
                                             );
        tObject.LockBits(
                              rtBitmap, ImageLockMode.WriteOnly,
                              PixelFormat.Format32bppPArgb, objBitmap
                              );
        long bitmapSize = (long)Math.Abs(objBitmap.Stride) * info.arnl;
        int length = (int)Math.Min((long)dataSize, bitmapSize);
        byte[] bsBuffer = new byte[length];
        Marshal.Copy(ptr, bsBuffer, 0, bsBuffer.Length);
        Marshal.Copy(bsBuffer, 0, objBitmap.Scan0, bsBuffer.Length);
        tObject.UnlockBits(objBitmap);
        tObject.RotateFlip(
                                 RotateFlipType.Rotate180FlipX
                                 );
        MemoryStream finalImageStream =
                            new MemoryStream();
        tObject.Save(finalImageStream, ImageFormat.Png);
        tObject.Dispose();
        Image finalImage =
                            Image.FromStream(finalImageStream);
        return finalImage;
    }

    /// <summary>
    /// Creates a bitmap from a DIB.
    /// </summary>
    /// <param name="header">Offset of the header within a DIB.</param>
    /// <param name="dataSize">Size of the pixel data.</param>
    /// <param name="bits">Pointer to the pixels of a DIB.</param>
    /// <param name="device">Pointer to the bitmap info header.</param>
    /// <param name="usageType">Usage of DIB-color table.</param>
    /// <returns>Bitmap, or null if none could be created.</returns>
    private Bitmap CreateBitmapFromDib(
            int header, uint dataSize, IntPtr bits,
            IntPtr device, int usageType)
    {
        header = header - 2 * MetafileRenderer2.IntSize;
        IntPtr ptr = new IntPtr(
                            bits.ToInt64() + header
                       );
        byte[] bsBuffer = new byte[dataSize];
        Marshal.Copy(ptr, bsBuffer, 0, bsBuffer.Length);
        IntPtr hBmp = GdiNative.CreateDIBitmap(
                            GetSurface().aegh(), device,
                            4u, bsBuffer,
                            device, (uint)usageType);
        Bitmap bitmap = null;
        if (hBmp != IntPtr.Zero) {
            bitmap = Image.FromHbitmap(hBmp);
            bitmap = bitmap.Clone() as Bitmap;
        }
        GdiNative.DeleteObject(hBmp);
        return bitmap;
    }

    /// <summary>
    /// Converts the DIB to HBITMAP handle.
    /// </summary>
    /// <param name="header">Offset of the header within a DIB.</param>
    /// <param name="dataSize">Size of the pixel data.</param>
    /// <param name="bits">Pointer to the pixels of a DIB.</param>
    /// <param name="device">Pointer to the bitmap info header.</param>
    /// <param name="usageType">Usage of DIB-color table.</param>
    /// <returns>HBITMAP representing a DIB.</returns>
    private IntPtr CreateDibHandle(
            int header, uint dataSize, IntPtr bits,
            IntPtr device, int usageType)
    {
        header = header - 2 * MetafileRenderer2.IntSize;
        IntPtr ptr = new IntPtr(
                            bits.ToInt64() + header
                       );
        byte[] bsBuffer = new byte[dataSize];
        Marshal.Copy(ptr, bsBuffer, 0, bsBuffer.Length);
        IntPtr hBmp = GdiNative.CreateDIBitmap(
                            GetSurface().aegh(), device,
                            4u, bsBuffer,
                            device, (uint)usageType);
        return hBmp;
    }

    /// <summary>
    /// Calculates the absolute device height for a logical height.
    /// </summary>
    /// <param name="degrees">Height to transform.</param>
    /// <returns>Absolute height in device coordinates.</returns>
    private float AbsoluteLogicalHeight(float degrees)
    {
        degrees = Math.Abs(degrees);
        float height = LogicalToDeviceHeight(degrees);
        float num = Math.Abs(height);
        return num;
    }

    /// <summary>
    /// Gets native font information for a particular font.
    /// </summary>
    /// <param name="font">Font to get information for.</param>
    /// <returns>Native font structure.</returns>
    private NativeLogFont GetNativeLogFont(Font font)
    {
        NativeLogFont tm = default(NativeLogFont);
        if (font == null)
            throw new ArgumentNullException("font");
        tm = default(NativeLogFont);
        IntPtr hFont = font.ToHfont();
        using (Bitmap bmp = new Bitmap(1, 1)) {
            using (Graphics g = Graphics.FromImage(bmp)) {
                IntPtr hdc = g.GetHdc();
                IntPtr otmPtr = GdiNative.SelectObject(hdc, hFont);
                int size = GdiNative.hly(hdc, 0, IntPtr.Zero);
                if (size != 0) {
                    IntPtr ptr = Marshal.AllocHGlobal(size);
                    size = GdiNative.hly(hdc, size, ptr);
                    if (size != 0) {
                        tm = (NativeLogFont)ReadStructure(
                                    ptr, typeof(NativeLogFont));
                    }
                    Marshal.FreeHGlobal(ptr);
                }
                GdiNative.SelectObject(GetSurface().aegh(), otmPtr);
                GdiNative.DeleteObject(hFont);
                g.ReleaseHdc(hdc);
            }
        }
        return tm;
    }
}
