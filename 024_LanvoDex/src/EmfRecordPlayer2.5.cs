/*
 * Helpers for playing back metafile records. They map points and lengths between logical and
 * device space through GDI LPtoDP/DPtoLP on the context from Canvas().aefz(). They read
 * rectangles, integers and points from a record byte array through a shared ref cursor. They also
 * build bitmaps from pixel memory and read a font's GDI data into a PageState. Coordinate mapping
 * goes through whole-number PackedPoint values, so fractions are lost before the mapping is
 * applied.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.Native;

internal partial class EmfRecordPlayer2 : MetafileRenderer2
{
   /// <summary>
   /// Truncates toward zero before mapping, so (2.7, -1.9) is mapped as (2, -1) and the result is
   /// always whole-numbered.
   /// </summary>
   PointF LogicalToDevicePoint(PointF A_0)
    {
        Point loc = Point.Truncate(A_0);
        PackedPoint[] p = new PackedPoint[] { PackedPoint.FromPoint(loc) };
        GdiNative.LPtoDP(Canvas().aefz(), p, 1);
        loc = PackedPoint.ToPoint(p[0]);
        return (PointF)loc;
    }
    /// <summary>
    /// The location is mapped as a point, but width and height are mapped as differences from the
    /// mapped origin, so a viewport offset moves the corner without changing the size.
    /// </summary>
    public RectangleF LogicalToDeviceRectangle(RectangleF A_0)
    {
        RectangleF size = RectangleF.Empty;
        size.Location = LogicalToDevicePoint(A_0.Location);
        size.Width = LogicalWidthToDevice(A_0.Width);
        size.Height = LogicalHeightToDevice(A_0.Height);
        return size;
    }
    /// <summary>
    /// Unlike LogicalWidthToDevice, the origin offset is not subtracted, so the result is the X of
    /// the mapped point (v, v), not a length.
    /// </summary>
    float ScaleXToDevice(float A_0)
    {
        Point l = new Point((int)A_0, (int)A_0);
        PackedPoint[] p = new PackedPoint[] { PackedPoint.FromPoint(l) };
        GdiNative.LPtoDP(Canvas().aefz(), p, 1);
        l = PackedPoint.ToPoint(p[0]);
        return l.X;
    }
    /// <summary>
    /// Same as ScaleXToDevice but returns Y; both coordinates are mapped because LPtoDP works on
    /// whole points.
    /// </summary>
    float ScaleYToDevice(float A_0)
    {
        Point loc = new Point((int)A_0, (int)A_0);
        PackedPoint[] p = new PackedPoint[] { PackedPoint.FromPoint(loc) };
        GdiNative.LPtoDP(Canvas().aefz(), p, 1);
        loc = PackedPoint.ToPoint(p[0]);
        return loc.Y;
    }
    /// <summary>
    /// Offsets cancel in the difference: if the mapping scales by 2 and adds 10, then (5,5) maps to
    /// (20,20) and the origin maps to (10,10), giving 10. Only X is used.
    /// </summary>
    float LogicalWidthToDevice(float A_0)
    {
        PointF sz = new PointF(A_0, A_0);
        PointF lo = LogicalToDevicePoint(sz);
        PointF z = LogicalToDevicePoint(PointF.Empty);
        float ten = lo.X - z.X;
        return ten;
    }
    /// <summary>
    /// Same difference scheme as LogicalWidthToDevice on Y; the result is negative when the mapping
    /// flips the Y axis.
    /// </summary>
    float LogicalHeightToDevice(float A_0)
    {
        PointF p = new PointF(A_0, A_0);
        PointF l = LogicalToDevicePoint(p);
        PointF i = LogicalToDevicePoint(PointF.Empty);
        float y = l.Y - i.Y;
        return y;
    }
    /// <summary>
    /// Inverse of LogicalToDevicePoint through DPtoLP, with the same truncation of the input.
    /// </summary>
    PointF DeviceToLogicalPoint(PointF A_0)
    {
        Point p = Point.Truncate(A_0);
        PackedPoint[] loc = new PackedPoint[] { PackedPoint.FromPoint(p) };
        GdiNative.DPtoLP(Canvas().aefz(), loc, 1);
        p = PackedPoint.ToPoint(loc[0]);
        return (PointF)p;
    }
    /// <summary>
    /// The origin's image is subtracted so that only the scale of the inverse mapping remains, not
    /// its offset.
    /// </summary>
    float DeviceToLogicalWidth(float A_0)
    {
        PointF a = new PointF(A_0, A_0);
        PointF b = DeviceToLogicalPoint(a);
        PointF c = DeviceToLogicalPoint(PointF.Empty);
        float d = b.X - c.X;
        return d;
    }
    float DeviceToLogicalHeight(float A_0)
    {
        PointF sz = new PointF(A_0, A_0);
        PointF size = DeviceToLogicalPoint(sz);
        PointF si = DeviceToLogicalPoint(PointF.Empty);
        float zero = size.Y - si.Y;
        return zero;
    }
    /// <summary>
    /// Mirrors LogicalToDeviceRectangle: the location is mapped as a point and the sizes are mapped
    /// as differences.
    /// </summary>
    RectangleF DeviceToLogicalRectangle(RectangleF A_0)
    {
        RectangleF size = RectangleF.Empty;
        size.Location = DeviceToLogicalPoint(A_0.Location);
        size.Width = DeviceToLogicalWidth(A_0.Width);
        size.Height = DeviceToLogicalHeight(A_0.Height);
        return size;
    }
    /// <summary>
    /// Reads four consecutive Int32 values in the order left, top, right, bottom and leaves A_1
    /// just past them. BitConverter throws if the array ends first.
    /// </summary>
    IntRect2 ReadRect(byte[] A_0, ref int A_1)
    {
        const int two = 4;
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", two));
        }
        int q = MetafileRenderer2.IntSize;
        int left = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + q;
        int top = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + q;
        int right = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + q;
        int bottom = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + q;
        IntRect2 rect = new IntRect2(left, top, right, bottom);
        return rect;
    }
    /// <summary>
    /// Reads A_1 Int32 values in order and advances A_2 by IntSize for each; a count of zero
    /// returns an empty array and leaves the cursor unchanged.
    /// </summary>
    int[] ReadInt32Array(byte[] A_0, int A_1, ref int A_2)
    {
        const int three = 5;
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", three));
        }
        int[] point = new int[A_1];
        int loc = 0;
        while (loc < A_1)
        {
            int wHandle = BitConverter.ToInt32(A_0, A_2);
            A_2 = A_2 + MetafileRenderer2.IntSize;
            point[loc] = wHandle;
            loc++;
        }
        return point;
    }
    /// <summary>
    /// A_3 selects 32-bit (true) or 16-bit (false) coordinates. 16-bit points are always mapped to
    /// device space. 32-bit points are mapped only when Canvas().aege().Width exceeds 1 and the
    /// count exceeds 1360; otherwise they are kept as read. For example, 2000 points with width 2
    /// are mapped, while 100 points are not.
    /// </summary>
    Point[] ReadPointArray(byte[] A_0, int A_1, ref int A_2, bool A_3)
    {
        const int str = 3;
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", str));
        }
        Point[] pass = new Point[A_1];
        int t = 0;
        while (t < A_1)
        {
            int x = ReadSizedInt(A_0, ref A_2, A_3);
            int y = ReadSizedInt(A_0, ref A_2, A_3);
            Point p = new Point(x, y);
            if (!A_3)
            {
                pass[t] = Point.Truncate(LogicalToDevicePoint((PointF)p));
            }
            else
            {
                if (Canvas().aege().Width > 1 && A_1 > 1360)
                {
                    pass[t] = Point.Truncate(LogicalToDevicePoint((PointF)p));
                }
                else
                {
                    pass[t] = Point.Truncate(p);
                }
            }
            t++;
        }
        return pass;
    }
    /// <summary>
    /// In the 16-bit case ToInt16 sign-extends, so the bytes FF FF give -1. The cursor advances by
    /// IntSize or ShortSize to match the width read.
    /// </summary>
    int ReadSizedInt(byte[] A_0, ref int A_1, bool A_2)
    {
        const int two = 6;
        int i;
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", two));
        }
        if (A_2)
        {
            i = BitConverter.ToInt32(A_0, A_1);
        }
        else
        {
            i = BitConverter.ToInt16(A_0, A_1);
        }
        A_1 = A_1 + (A_2 ? MetafileRenderer2.IntSize : MetafileRenderer2.ShortSize);
        return i;
    }
    /// <summary>
    /// GetGraphicsMode returns 0 on failure, and that case is skipped along with a context already
    /// in advanced mode.
    /// </summary>
    void EnableAdvancedGraphicsMode()
    {
        int ii = GdiNative.GetGraphicsMode(Canvas().aefz());
        LanvoDex.Native.GM_GraphicsMode mode = (LanvoDex.Native.GM_GraphicsMode)ii;
        if (ii <= 0 || mode == GM_GraphicsMode.GM_ADVANCED)
        {
            return;
        }
        GdiNative.SetGraphicsMode(Canvas().aefz(), 2);
    }
    /// <summary>
    /// Each element becomes a PointF through MarshalElement.arij and is then mapped to device space
    /// with truncation.
    /// </summary>
    PointF[] LogicalToDevicePoints(MarshalElement[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        PointF[] rsmpt = new PointF[A_0.Length];
        int t1 = 0;
        int t2 = A_0.Length;
        while (t1 < t2)
        {
            rsmpt[t1] = LogicalToDevicePoint(MarshalElement.arij(A_0[t1]));
            t1++;
        }
        return rsmpt;
    }
    /// <summary>
    /// Uses the same test as the 32-bit branch of ReadPointArray: points are mapped only when
    /// aege().Width exceeds 1 and there are more than 1360 of them.
    /// </summary>
    PointF[] ToPointFArray(PackedPoint[] A_0)
    {
        const int one = 1;
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", one));
        }
        PointF[] pointPts = new PointF[A_0.Length];
        int loc = 0;
        int wHandle = A_0.Length;
        while (loc < wHandle)
        {
            if (!(Canvas().aege().Width > 1) || A_0.Length <= 1360)
            {
                pointPts[loc] = PackedPoint.ToPointF(A_0[loc]);
            }
            else
            {
                pointPts[loc] = LogicalToDevicePoint(PackedPoint.ToPointF(A_0[loc]));
            }
            loc++;
        }
        return pointPts;
    }
    /// <summary>
    /// Copies arig/arih into PackedPoint without coordinate mapping; the (int) casts drop any
    /// fractional part.
    /// </summary>
    PackedPoint[] ToDevicePointArray(MarshalElement[] A_0)
    {
        const int arg = 15;
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", arg));
        }
        PackedPoint[] pairPt = new PackedPoint[A_0.Length];
        int t = 0;
        int t1 = A_0.Length;
        while (t < t1)
        {
            MarshalElement point = A_0[t];
            pairPt[t] = new PackedPoint((int)point.arig, (int)point.arih);
            t++;
        }
        return pairPt;
    }
    /// <summary>
    /// Returns an array one element longer than the input. Element 0 is the device-mapped value of
    /// Canvas().aegi(), and the input follows unchanged from index 1.
    /// </summary>
    PointF[] PrependCurrentPoint(PointF[] A_0)
    {
        if (A_0 == null)
        {
            const int two = 7;
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", two));
        }
        Canvas().aegi();
        PointF[] dynPts = new PointF[A_0.Length + 1];
        dynPts[0] = LogicalToDevicePoint(Canvas().aegi());
        Array.Copy(A_0, 0, dynPts, 1, A_0.Length);
        return dynPts;
    }
    /// <summary>
    /// The six values fill the Matrix constructor's m11, m12, m21, m22, dx and dy in that order.
    /// </summary>
    System.Drawing.Drawing2D.Matrix ToMatrix(AffineMatrix A_0)
    {
        System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix(A_0.arhd, A_0.arhe, A_0.M21, A_0.M22, A_0.M31, A_0.arhi);
        return m;
    }
    /// <summary>
    /// Returns the direction from (A_0,A_1) to (A_2,A_3) in degrees within [0,360). From (0,0) to
    /// (0,-5): cos is 0, giving 90, which is negated because Y decreased, and -90 becomes 270.
    /// Identical points give 0.
    /// </summary>
    float AngleBetweenPoints(float A_0, float A_1, float A_2, float A_3)
    {
        double norm = Math.Sqrt(Math.Pow((double)(A_2 - A_0), 2.0) + Math.Pow((double)(A_3 - A_1), 2.0));
        float degree = 0F;
        if (norm == 0)
        {
            return degree;
        }
        double cos = (A_2 - A_0) / norm;
        float rad = (float)Math.Acos(cos);
        degree = (float)(rad / Math.PI * 180.0);
        if (A_3 < A_1)
        {
            degree = -degree;
        }
        if (degree < 0)
        {
            degree = 360F + degree;
        }
        return degree;
    }
    /// <summary>
    /// ArcTo draws and moves the position held by aegi(), so the value after the call is the arc's
    /// end. The earlier value is then put back through aegb, leaving the state as it was.
    /// </summary>
    PointF ArcEndPoint(Rectangle A_0, Point A_1)
    {
        PointF stadyn = Canvas().aegi();
        GdiNative.ArcTo(Canvas().aefz(), A_0.Left, A_0.Top, A_0.Right, A_0.Bottom, A_1.X, A_1.Y, A_1.X, A_1.Y);
        PointF enddyn = Canvas().aegi();
        Canvas().aegb(stadyn);
        return enddyn;
    }
    /// <summary>
    /// The offset is reduced by two IntSize units before it is added to A_2. The copy into the
    /// locked bits is capped at stride times height, so a short or long buffer cannot overrun the
    /// bitmap.
    /// </summary>
    Image CreateImageFromPixels(int A_0, uint A_1, IntPtr A_2, IntPtr A_3, BitmapInfoHeader A_4, int A_5)
    {
        A_0 = A_0 - 2 * MetafileRenderer2.IntSize;
        IntPtr wHandle = new IntPtr(A_2.ToInt64() + A_0);
        byte[] rawBytes = new byte[(uint)A_1];
        Marshal.Copy(wHandle, rawBytes, 0, rawBytes.Length);
        Bitmap bmp = new Bitmap(A_4.Width, A_4.Height, PixelFormat.Format32bppPArgb);
        BitmapData bmd = new BitmapData();
        Rectangle rect = new Rectangle(0, 0, A_4.Width, A_4.Height);
        bmp.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bmd);
        Marshal.Copy(rawBytes, 0, bmd.Scan0, Math.Min(rawBytes.Length, Math.Abs(bmd.Stride) * bmd.Height));
        bmp.UnlockBits(bmd);
        // Rotate180FlipX turns the rows upside down, which is equivalent to a vertical flip.
        bmp.RotateFlip(RotateFlipType.Rotate180FlipX);
        // The PNG stream stays open because Image.FromStream needs its stream for the image's
        // lifetime.
        MemoryStream str = new MemoryStream();
        bmp.Save(str, ImageFormat.Png);
        bmp.Dispose();
        Image img = Image.FromStream(str);
        return img;
    }
    /// <summary>
    /// Returns null when CreateDIBitmap fails. A_3 serves as both the header and the bitmap info.
    /// </summary>
    Bitmap CreateBitmapFromDib(int A_0, uint A_1, IntPtr A_2, IntPtr A_3, int A_4)
    {
        A_0 = A_0 - 2 * MetafileRenderer2.IntSize;
        System.IntPtr wHandle = new System.IntPtr(A_2.ToInt64() + A_0);
        byte[] rawBytes = new byte[(uint)A_1];
        Marshal.Copy(wHandle, rawBytes, 0, rawBytes.Length);
        System.IntPtr handle = GdiNative.CreateDIBitmap(Canvas().aefz(), A_3, 4u, rawBytes, A_3, (uint)A_4);
        Bitmap formhbmp = null;
        if (handle != System.IntPtr.Zero)
        {
            formhbmp = Image.FromHbitmap(handle);
            // The clone is taken before the GDI handle is deleted, so the caller gets a Bitmap not
            // tied to that handle.
            formhbmp = formhbmp.Clone() as Bitmap;
        }
        GdiNative.DeleteObject(handle);
        return formhbmp;
    }
    /// <summary>
    /// Same buffer handling as CreateBitmapFromDib, but the raw handle is returned and not deleted,
    /// so the caller owns it and must release it with DeleteObject.
    /// </summary>
    IntPtr CreateDibHandle(int A_0, uint A_1, IntPtr A_2, IntPtr A_3, int A_4)
    {
        A_0 = A_0 - 2 * MetafileRenderer2.IntSize;
        System.IntPtr wHandle = new System.IntPtr(A_2.ToInt64() + A_0);
        byte[] rawBytes = new byte[(uint)A_1];
        Marshal.Copy(wHandle, rawBytes, 0, rawBytes.Length);
        IntPtr iHandle = GdiNative.CreateDIBitmap(Canvas().aefz(), A_3, 4u, rawBytes, A_3, (uint)A_4);
        return iHandle;
    }
    /// <summary>
    /// Both the input and the result are made positive, so a Y-flipping mapping or a negative
    /// height still yields a size.
    /// </summary>
    float AbsoluteDeviceHeight(float A_0)
    {
        A_0 = Math.Abs(A_0);
        float r1 = LogicalHeightToDevice(A_0);
        float r2 = Math.Abs(r1);
        return r2;
    }
    /// <summary>
    /// Returns a default PageState if either hlo call returns 0.
    /// </summary>
    PageState LoadFontData(Font A_0)
    {
        PageState logarg = new PageState();
        if (A_0 == null)
        {
            const int thr = 8;
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", thr));
        }
        else
        {
            // ToHfont creates a GDI object that is deleted below only after the previous object is
            // selected back into the DC.
            IntPtr ip = A_0.ToHfont();
            using (Bitmap bmp = new Bitmap(1, 1))
            {
                using (Graphics graphics = Graphics.FromImage(bmp))
                {
                    IntPtr hd = graphics.GetHdc();
                    IntPtr oHd = GdiNative.SelectObject(hd, ip);
                    // The first call passes size 0 and a null buffer to learn the required size.
                    // The second fills a buffer of that size.
                    int th = GdiNative.hlo(hd, 0, IntPtr.Zero);
                    if (th != 0)
                    {
                        IntPtr dataPointer = Marshal.AllocHGlobal(th);
                        th = GdiNative.hlo(hd, th, dataPointer);
                        if (th != 0)
                        {
                            // ReadStructure marshals the filled buffer into a PageState before the
                            // buffer is freed.
                            logarg = (PageState)ReadStructure(dataPointer, typeof(PageState));
                        }
                        Marshal.FreeHGlobal(dataPointer);
                    }
                    GdiNative.SelectObject(hd, oHd);
                    GdiNative.DeleteObject(ip);
                    graphics.ReleaseHdc(hd);
                }
            }
            return logarg;
        }
    }
}
