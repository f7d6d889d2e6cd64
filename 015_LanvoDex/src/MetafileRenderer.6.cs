/*
 * Converts coordinates and sizes between the surface's logical and device spaces. It also reads
 * rectangles, integer arrays and 16- or 32-bit point arrays out of raw record buffers, and turns
 * packed bitmap bits and fonts into GDI+ images and outline metrics. Sizes are converted by
 * mapping two points and subtracting them, so origin offsets cancel and only scale remains. The
 * buffer readers share a ref offset that each call advances past what it read, so calls must
 * follow the field order of the buffer.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class MetafileRenderer : EmfRenderBase
{
    /// <summary>
    /// Only the location is mapped as a point; width and height go through the difference-based
    /// helpers, so any origin shift is not added to the size.
    /// </summary>
    public RectangleF ToDeviceRectangle (RectangleF rect)
    {
        RectangleF rc = RectangleF.Empty;
        rc.Location = ToDevicePoint (rect.Location);
        rc.Width = ToLogicalWidth (rect.Width);
        rc.Height = ToLogicalHeight (rect.Height);

        return rc;
    }

    /// <summary>
    /// Truncates f0 to int, pushes the point (f0, f0) through LPtoDP and keeps X; for example, 10.9
    /// becomes 10 before mapping. Because a point is mapped, any window or viewport origin offset
    /// is included in the result.
    /// </summary>
    float ConvertWidthToDevice (float f0)
    {
        Point p0 = new Point ((int) f0, (int) f0);
        var p = new DevicePoint[] {DevicePoint.Convert (p0)};

        GdiNative.LPtoDP (Surface().GetHdc(), p, 1);
        p0 = DevicePoint.ToPoint (p[0]);

        return p0.X;
    }

    /// <summary>
    /// Same as ConvertWidthToDevice but keeps the mapped Y.
    /// </summary>
    float ConvertHeightToDevice (float f0)
    {
        Point p0 = new Point ((int) f0, (int) f0);
        var p = new DevicePoint[] {DevicePoint.Convert (p0)};

        GdiNative.LPtoDP (Surface().GetHdc(), p, 1);
        p0 = DevicePoint.ToPoint (p[0]);

        return p0.Y;
    }

    /// <summary>
    /// Maps (f0, f0) and the origin through ToDevicePoint and subtracts, which cancels translation:
    /// if ToDevicePoint maps x to 2x+5, then f0=3 gives 11-5=6. The result is negative when the
    /// mapping flips the axis.
    /// </summary>
    float ToLogicalWidth (float f0)
    {
        PointF p0 = new PointF (f0, f0);
        PointF p1 = ToDevicePoint (p0);
        PointF p2 = ToDevicePoint (PointF.Empty);
        var f1 = p1.X - p2.X;

        return f1;
    }

    /// <summary>
    /// Y counterpart of ToLogicalWidth, with the same sign behaviour.
    /// </summary>
    float ToLogicalHeight (float f0)
    {
        PointF p0 = new PointF (f0, f0);
        PointF p1 = ToDevicePoint (p0);
        PointF p2 = ToDevicePoint (PointF.Empty);
        var f1 = p1.Y - p2.Y;

        return f1;
    }

    /// <summary>
    /// Truncates to whole units before DPtoLP, so fractional input is lost and the result always
    /// has integer coordinates.
    /// </summary>
    PointF ToLogicalPoint (PointF p0)
    {
        Point p1 = Point.Truncate (p0);
        var p = new DevicePoint[] {DevicePoint.Convert (p1)};

        GdiNative.DPtoLP (Surface().GetHdc(), p, 1);
        p1 = DevicePoint.ToPoint (p[0]);

        return p1;
    }

    /// <summary>
    /// Uses the same two-point subtraction as ToLogicalWidth, but goes through DPtoLP via
    /// ToLogicalPoint, so both points are truncated first.
    /// </summary>
    float MeasureLogicalWidth (float f0) // float x -> lpx
    {
        PointF p0 = new PointF (f0, f0);
        PointF p1 = ToLogicalPoint (p0);
        PointF p2 = ToLogicalPoint (PointF.Empty);
        var f1 = p1.X - p2.X;

        return f1;
    }

    float MeasureLogicalHeight (float f0)// float y -> lpy
    {
        PointF p0 = new PointF (f0, f0);
        PointF p1 = ToLogicalPoint (p0);
        PointF p2 = ToLogicalPoint (PointF.Empty);
        var f1 = p1.Y - p2.Y;

        return f1;
    }

    /// <summary>
    /// Mirrors ToDeviceRectangle in the device-to-logical direction.
    /// </summary>
    RectangleF ToLogicalRectangle (RectangleF rect)
    {
        RectangleF rc = RectangleF.Empty;
        rc.Location = ToLogicalPoint (rect.Location);
        rc.Width = MeasureLogicalWidth (rect.Width);
        rc.Height = MeasureLogicalHeight (rect.Height);

        return rc;
    }

    /// <summary>
    /// Reads left, top, right and bottom as four consecutive ints and leaves offset just past them;
    /// for example, offset 8 ends at 8 + 4 * SizeOfInt.
    /// </summary>
    RectangleConverter ReadNativeRect (byte[] buffer, ref int offset)
    {
        if (buffer == null)
            throw new ArgumentNullException (PdfNamedAction.DecryptString ("杛樝星暡昣晥敧☩㕫", 13));

        var int_size = EmfRenderBase.SizeOfInt;
        int left, top, right, bottom;

        left = BitConverter.ToInt32 (buffer, offset);
        offset+= int_size;
        top = BitConverter.ToInt32 (buffer, offset);
        offset += int_size;
        right = BitConverter.ToInt32 (buffer, offset);
        offset += int_size;
        bottom = BitConverter.ToInt32 (buffer, offset);
        offset += int_size;

        var rect = new RectangleConverter (left, top, right, bottom);
        return rect;
    }

    /// <summary>
    /// Reads items_count consecutive ints and advances offset by SizeOfInt for each one; a count of
    /// zero returns an empty array and leaves offset unchanged.
    /// </summary>
    int[] ReadInt32Array (byte[] buffer, int items_count, ref int offset)
    {
        if (buffer == null)
            throw new ArgumentNullException (PdfNamedAction.DecryptString ("杛樝星暡昣晥敧✩㕫", 7));

        int[] intArray = null;

        int i = 0;
        int j;

        intArray = new int[items_count];

        for (int k = 0; k < items_count; k++)
            {
            j = BitConverter.ToInt32 (buffer, offset);
            offset = offset + EmfRenderBase.SizeOfInt;
            intArray[i] = j;
            i++;
            }

        return intArray;
    }

    /// <summary>
    /// When b is true each coordinate is a 32-bit value, otherwise a 16-bit one; each point is read
    /// X first, then Y.
    /// </summary>
    Point[] ReadPointArray (byte[] buffer, int items_count, ref int offset, bool b)
    {
        if (buffer == null)
            throw new ArgumentNullException (PdfNamedAction.DecryptString ("杛樝星暡昣晥敧◩㕫", 13));

        Point[] points = null;
        Point pt = Point.Empty;
        int x, y;

        points = new Point[items_count];
        for (int i = 0; i < items_count; i++)
            {
            x = ReadCoordinate (buffer, ref offset, b);
            y = ReadCoordinate (buffer, ref offset, b);
            pt = new Point (x, y);

            // 16-bit points are always mapped through ToDevicePoint. 32-bit points are mapped only
            // when the surface scale width exceeds 1 and there are more than 1360 points;
            // otherwise they are kept as read.
            if (!b)
                points[i] = Point.Truncate (ToDevicePoint (pt));
            else if (Surface().GetScale().Width > 1 && items_count > 1360)
                points[i] = Point.Truncate (ToDevicePoint (pt));
            else
                points[i] = Point.Truncate (pt);
            }

        return points;
    }

    /// <summary>
    /// 16-bit values are read as signed and widened, so bytes FF FF give -1; offset moves by
    /// SizeOfShort or SizeOfInt to match the width read.
    /// </summary>
    int ReadCoordinate (byte[] buffer, ref int offset, bool b)
    {
        if (buffer == null)
            throw new ArgumentNullException (PdfNamedAction.DecryptString ("杛樝星暡昣晥敧㍩㕫", 3));

        int value;

        if (b)
            value = BitConverter.ToInt32 (buffer, offset);
        else
            value = BitConverter.ToInt16 (buffer, offset);

        offset = offset + (b ? EmfRenderBase.SizeOfInt : EmfRenderBase.SizeOfShort);

        return value;
    }

    /// <summary>
    /// GetGraphicsMode returns zero on failure, and then nothing is changed; otherwise the mode is
    /// switched to advanced only if it is not already.
    /// </summary>
    void UseAdvancedGraphicsMode () // set graphic mode to advanced
    {
        int gm = GdiNative.GetGraphicsMode (Surface().GetHdc());
        if (gm <= 0)
            return;
        GM_GraphicsMode gmg = (GM_GraphicsMode) gm;
        if (gmg != GM_GraphicsMode.GM_ADVANCED)
            GdiNative.SetGraphicsMode (Surface().GetHdc(), GM_GraphicsMode.GM_ADVANCED);
    }

    /// <summary>
    /// Despite the name, each point goes through ToDevicePoint.
    /// </summary>
    PointF[] ToLogicalPointFArray (NativePoint[] points)
    {
        PointF[] pts = null;

        if (points == null)
            throw new ArgumentNullException (PdfNamedAction.DecryptString ("杛樝星暡昣晥敧㌩㕫", 10));

        pts = new PointF[points.Length];
        for (int i = 0; i < points.Length; i++)
            {
            pts[i] = ToDevicePoint (NativePoint.ToPointF (points[i]));
            }

        return pts;
    }

    /// <summary>
    /// Follows the same rule as the 32-bit branch of ReadPointArray: points go through
    /// ToDevicePoint only when the scale width is above 1 and there are more than 1360 of them.
    /// </summary>
    PointF[] ToLogicalPointFs (DevicePoint[] points)
    {
        if (points == null)
            throw new ArgumentNullException (PdfNamedAction.DecryptString ("杛樝星暡昣晥敧嵩㕫", 19));

        PointF[] pts = null;

        pts = new PointF[points.Length];
        for (int i = 0; i < points.Length; i++)
            {
            if (Surface().GetScale().Width > 1 && points.Length > 1360)
                pts[i] = ToDevicePoint (DevicePoint.Convert (points[i]));
            else
                pts[i] = DevicePoint.Convert (points[i]);
            }

        return pts;
    }

    /// <summary>
    /// Each X and Y is cast to int, so any fractional part is dropped toward zero (2.7 becomes 2,
    /// -2.7 becomes -2).
    /// </summary>
    DevicePoint[] ToDevicePoints (NativePoint[] points)
    {
        if (points == null)
            throw new ArgumentNullException (PdfNamedAction.DecryptString ("杛樝星暡昣晥敧漩㕫", 16));

        DevicePoint[] point = null;
        NativePoint p;

        point = new DevicePoint[points.Length];
        for (int i = 0; i < points.Length; i++)
            {
            p = points[i];
            point[i] = new DevicePoint ((int) p.X, (int) p.Y);
            }

        return point;
    }

    /// <summary>
    /// Returns an array one longer than the input. Its first element is the surface's current
    /// position mapped through ToDevicePoint, and the input points follow it unchanged; an empty
    /// input yields just that one point.
    /// </summary>
    PointF[] PrependOriginPoint (PointF[] points)
    {
        PointF[] pts = null;

        if (points == null)
            throw new ArgumentNullException (PdfNamedAction.DecryptString ("杛樝星暡昣晥敧瀩㕫", 15));

        var p = Surface().GetCurrentPosition();
        pts = new PointF[points.Length + 1];
        pts[0] = ToDevicePoint (p);
        Array.Copy (points, 0, pts, 1, points.Length);

        return pts;
    }

    /// <summary>
    /// Arguments follow Matrix's (m11, m12, m21, m22, dx, dy) order; the returned Matrix is
    /// disposable and belongs to the caller.
    /// </summary>
    Matrix ToGdiMatrix (MatrixElements m)
    {
        var matrix = new Matrix (m.M11, m.M12, m.M21, m.M22, m.Dx, m.Dy);

        return matrix;
    }

    /// <summary>
    /// Returns the direction, in degrees in [0, 360), of the vector from (a0, a1) to (a2, a3). Acos
    /// gives 0 to 180, and the sign comes from the Y change. For (0,0) to (0,-1): cos is 0, the
    /// angle is 90, it is negated to -90, then wrapped to 270. A zero-length vector returns 0.
    /// </summary>
    float ComputeAngle (float a0, float a1, float a2, float a3)
    {
        double l;
        float angle = 0f;
        double cosa;
        float a;

        l = Math.Sqrt (Math.Pow (a2 - a0, 2) + Math.Pow (a3 - a1, 2));
        if (l != 0)
            {
            cosa = (a2 - a0) / l;
            a = (float) Math.Acos (cosa);
            angle = (float) ((a / Math.PI) * 180);

            if (a3 < a1)
                angle = -angle;

            if (angle < 0)
                angle = 360 + angle;
            }

        return angle;
    }

    /// <summary>
    /// ArcTo, with both radials at loc, draws on the device context and moves the current position
    /// to the arc's end. That position is captured, then the previous position is restored so later
    /// drawing is unaffected.
    /// </summary>
    PointF DrawArcEndPoint (Rectangle rect, Point loc)
    {
        var old_pt = Surface().GetCurrentPosition();
        GdiNative.ArcTo (Surface().GetHdc(),
                       rect.Left, rect.Top, rect.Right, rect.Bottom,
                       loc.X, loc.Y, loc.X, loc.Y);
        var ptCur = Surface().GetCurrentPosition();
        Surface().SetCurrentPosition (old_pt);

        return ptCur;
    }

    /// <summary>
    /// The bits start len minus two ints past res, and array_len bytes are copied from there; for
    /// example, len 48 with 4-byte ints starts the copy at res + 40.
    /// </summary>
    System.Drawing.Image CreateImageFromBuffer (int len, uint array_len, IntPtr res, nint hdc, BitmapHeader2 pBMI, int colorused)
    {
        len -= 2 * EmfRenderBase.SizeOfInt;
        var p0 = new IntPtr (res.ToInt64() + len);

        byte[] bytes = new byte[(long) array_len];
        Marshal.Copy (p0, bytes, 0, bytes.Length);

        var src = new Bitmap (pBMI.Width, pBMI.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
        var data = new System.Drawing.Imaging.BitmapData ();
        var rect = new Rectangle (0, 0, pBMI.Width, pBMI.Height);
        // The copied bytes go straight into the locked 32bpp premultiplied buffer, so array_len is
        // expected to fit within Width * Height * 4 bytes.
        src.LockBits (rect, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, data);
        Marshal.Copy (bytes, 0, data.Scan0, bytes.Length);
        src.UnlockBits (data);
        // Rotate180FlipX amounts to a vertical flip, which reverses the row order.
        src.RotateFlip (RotateFlipType.Rotate180FlipX);

        MemoryStream ms = new MemoryStream ();
        src.Save (ms, System.Drawing.Imaging.ImageFormat.Png);
        src.Dispose ();

        // The returned image reads from ms, so the stream has to stay open for as long as the
        // image is used.
        var image = System.Drawing.Image.FromStream (ms);

        return image;
    }

    /// <summary>
    /// Slices the buffer the same way as CreateImageFromBuffer, but builds a GDI bitmap with
    /// CreateDIBitmap, where flag 4 is CBM_INIT, and copies it into a managed Bitmap.
    /// </summary>
    Bitmap CreateBitmapFromHandle (int len, uint array_len, IntPtr res, nint hdc, int colorused)
    {
        Bitmap bitmap = null;

        len -= 2 * EmfRenderBase.SizeOfInt;
        var p0 = new IntPtr (res.ToInt64() + len);

        byte[] bytes = new byte[(long) array_len];
        Marshal.Copy (p0, bytes, 0, bytes.Length);

        var hbitmap = GdiNative.CreateDIBitmap (Surface().GetHdc(), hdc, 4u, bytes, hdc, (uint) colorused);
        if (hbitmap != IntPtr.Zero)
            {
            bitmap = System.Drawing.Image.FromHbitmap (hbitmap);
            bitmap = bitmap.Clone() as Bitmap;
            }

        // The GDI handle is deleted only after the managed copies exist.
        GdiNative.DeleteObject (hbitmap);

        return bitmap;
    }

    /// <summary>
    /// Returns the raw GDI bitmap handle; the caller owns it and must release it with DeleteObject.
    /// </summary>
    nint CreateDibHandle (int len, uint array_len, IntPtr res, nint hdc, int colorused)
    {
        len -= 2 * EmfRenderBase.SizeOfInt;
        var p0 = new IntPtr (res.ToInt64() + len);

        byte[] bytes = new byte[(long) array_len];
        Marshal.Copy (p0, bytes, 0, bytes.Length);

        var hbitmap = GdiNative.CreateDIBitmap (Surface().GetHdc(), hdc, 4u, bytes, hdc, (uint) colorused);

        return hbitmap;
    }

    /// <summary>
    /// Takes the absolute value both before and after ToLogicalHeight, so the result is a
    /// non-negative size whatever the input sign or axis direction.
    /// </summary>
    float AbsoluteDeviceLength (float cx)
    {
        cx = Math.Abs (cx);
        var pt0 = ToLogicalHeight (cx);
        var pt1 = Math.Abs (pt0);

        return pt1;
    }

    /// <summary>
    /// Selects the font into a throwaway 1x1 bitmap's device context so its outline metrics can be
    /// queried; a font with no outline metrics returns a default DeviceContextInfo.
    /// </summary>
    DeviceContextInfo CreateFontHandle (Font font)
    {
        if (font == null)
            throw new ArgumentNullException (PdfNamedAction.DecryptString ("杛樝星暡昣晥敧攩㕫", 6));

        var m = new DeviceContextInfo();
        IntPtr hfont = font.ToHfont();
        using (Bitmap bitmap = new Bitmap (1, 1))
            {
            using (Graphics g = Graphics.FromImage (bitmap))
                {
                var hdc = g.GetHdc ();
                var holdfn = GdiNative.SelectObject (hdc, hfont);
                // Retrieves the metrics for the currently selected text font.
                var result = GdiNative.GetOutlineTextMetricsW (hdc, 0, IntPtr.Zero);
                if (result != 0)
                    {
                    IntPtr ptr = Marshal.AllocHGlobal (result);
                    // The first call, with size 0, reported the byte count needed; this second
                    // call fills the buffer allocated at that size.
                    result = GdiNative.GetOutlineTextMetricsW (hdc, result, ptr);
                    if (result != 0)
                        m = (DeviceContextInfo) ReadStructure (ptr, typeof (DeviceContextInfo));
                    Marshal.FreeHGlobal (ptr);
                    }
                // The previous object is reselected before the font is deleted, since a GDI object
                // should not be deleted while it is selected into a DC.
                GdiNative.SelectObject (hdc, holdfn);
                GdiNative.DeleteObject (hfont);
                g.ReleaseHdc (hdc);
                }
            }

        return m;
    }
}
