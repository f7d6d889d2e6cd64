/*
 * Helpers for replaying recorded GDI drawing onto managed GDI+ objects. They read integers from
 * byte records, convert point arrays between vertex, native and device forms, and build matrices,
 * line angles and arc end points. They also turn a bitmap block in an unmanaged buffer into an
 * Image, a Bitmap or a GDI bitmap handle. Text is laid out and drawn from the device context's
 * alignment flags. Most methods use GetDeviceContext() for the GDI handle, the current position,
 * the font, the text color and the path state. CreateTextFormat shifts the origin passed by
 * reference and returns a StringFormat of the kind DrawText takes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;
using System.IO;

internal partial class GdiDrawingHelper : ByteSizes
{
    /// <summary>
    /// Reads a 32-bit value, or a 16-bit value sign-extended to int, at offset. It then advances
    /// offset by the ByteSizes constant for that width, so repeated calls walk a record field by
    /// field. BitConverter throws if too few bytes remain after offset.
    /// </summary>
    private int ReadInt(byte[] data, ref int offset, bool isInt32)
    {
        int ret = 0;

        if (null == data)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        if (isInt32)
        {
            ret = BitConverter.ToInt32(data, offset);
        }
        else
        {
            ret = BitConverter.ToInt16(data, offset);
        }
        offset += isInt32 ? ByteSizes.ojw : ByteSizes.ojx;

        return ret;
    }

    private void EnsureAdvancedGraphicsMode()
    {
        GM_GraphicsMode gm;
        // GetGraphicsMode returns 0 on failure, so the mode is switched only after a valid read
        // shows it is not already advanced. GDI needs advanced mode for world transforms.
        int iGM = GdiNative.GetGraphicsMode(GetDeviceContext().abex());
        if (iGM > 0)
        {
            gm = (GM_GraphicsMode)iGM;
            if (GM_GraphicsMode.GM_ADVANCED != gm)
            {
                GdiNative.SetGraphicsMode(GetDeviceContext().abex(), (int)GM_GraphicsMode.GM_ADVANCED);
            }
        }
    }

    /// <summary>
    /// Each vertex goes through amnz and then ToDevicePoint, keeping order. An empty array gives an
    /// empty result.
    /// </summary>
    private PointF[] ToDevicePoints(PathVertex[] points)
    {
        PointF[] ret = null;

        if (null == points)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        ret = new PointF[points.Length];
        for (int i = 0, c = points.Length; i < c; i++)
        {
            ret[i] = this.ToDevicePoint(PathVertex.amnz(points[i]));
        }

        return ret;
    }

    private PointF[] ConvertPoints(NativePoint[] points)
    {
        PointF[] ret = null;

        if (null == points)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        ret = new PointF[points.Length];
        for (int i = 0, c = points.Length; i < c; i++)
        {
            // Points are mapped to device space only when abfc's width exceeds 1 and the array
            // holds more than 1360 points. Otherwise each one only passes through amnv, so 1000
            // points keep their raw coordinates whatever the width.
            if (this.GetDeviceContext().abfc().Width > 1f && points.Length > 1360)
            {
                ret[i] = this.ToDevicePoint(NativePoint.amnv(points[i]));
            }
            else
            {
                ret[i] = NativePoint.amnv(points[i]);
            }
        }

        return ret;
    }

    private NativePoint[] ToNativePoints(PathVertex[] points)
    {
        NativePoint[] ret = null;

        if (null == points)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }

        ret = new NativePoint[points.Length];
        for (int i = 0, c = points.Length; i < c; i++)
        {
            PathVertex p = points[i];
            // The casts truncate toward zero, so a vertex at (2.9, -1.7) becomes (2, -1).
            ret[i] = new NativePoint((int)p.amnw, (int)p.amnx);
        }

        return ret;
    }

    /// <summary>
    /// Returns a new array one element longer: the current position in device space first, then the
    /// given points in order.
    /// </summary>
    private PointF[] PrependCurrentPosition(PointF[] points)
    {
        const int ID_POINT_ARRAY_1_INVALID = 17;

        if (null == points)            
        {
            throw new ArgumentNullException(PdfNamedAction.b("", ID_POINT_ARRAY_1_INVALID));
        }
        GetDeviceContext().abfg();
        PointF[] ret = new PointF[points.Length + 1];
        ret[0] = this.ToDevicePoint(GetDeviceContext().abfg());
        Array.Copy(points, 0, ret, 1, points.Length);
        return ret;
    }

    private Matrix ToMatrix(MatrixElements elements)
    {
        // Matrix takes its arguments as m11, m12, m21, m22, dx, dy, so the six fields must arrive
        // in that order.
        Matrix ret = new Matrix(elements.ammt, elements.ammu, elements.ammv, elements.ammw, elements.ammx, elements.ammy);
        return ret;
    }

    /// <summary>
    /// Returns the direction from (x1,y1) to (x2,y2) in degrees from the positive x axis, from 0 up
    /// to 360. Acos yields 0 to 180, the sign is flipped when y2 &lt; y1, and negatives wrap by
    /// adding 360. For example, (0,0) to (0,-1) gives acos(0) = 90, then -90, then 270. Coincident
    /// points return 0.
    /// </summary>
    private float GetLineAngle(float x1, float y1, float x2, float y2)
    {
        double d = Math.Sqrt((Math.Pow(x2 - x1, 2d) + Math.Pow(y2 - y1, 2d)));
        float fret = 0;
        if (0d != d)
        {
            double fSita = (x2 - x1) / d;
            float f = (float)Math.Acos(fSita);
            fret = (float)(f / Math.PI * 180d);
            if (y2 < y1)
            {
                fret = -fret;
            }
            if (fret < 0)
            {
                fret = 360 + fret;
            }
        }
        return fret;
    }

    /// <summary>
    /// ArcTo moves the current position to the arc's end on the ellipse, so that point is read back
    /// afterwards. The position saved before the call is then passed to abez.
    /// </summary>
    private PointF GetArcEndPoint(Rectangle bounds, Point endPoint)
    {
        PointF ret = GetDeviceContext().abfg();
        GdiNative.ArcTo(GetDeviceContext().abex(), bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, endPoint.X, endPoint.Y, endPoint.X, endPoint.Y);
        PointF pt = GetDeviceContext().abfg();
        GetDeviceContext().abez(ret);
        return pt;
    }

    private Image CreateImageFromBits(int offset, uint size, IntPtr buffer, IntPtr info, BitmapHeader header, int usage)
    {
        // offset is moved back by two ByteSizes.ojw units before being added to buffer. All three
        // bitmap builders below use this same adjustment.
        offset -= 2 * ByteSizes.ojw;
        IntPtr buf = new IntPtr(buffer.ToInt64() + offset);
        byte[] bits = new byte[size];
        Marshal.Copy(buf, bits, 0, bits.Length);
        // The raw bits are copied straight into a 32bpp premultiplied ARGB buffer, so they must
        // already be in that layout.
        Bitmap bmp = new Bitmap(header.amsm, header.amsn, PixelFormat.Format32bppPArgb);
        BitmapData bmpData = new BitmapData();
        Rectangle rect = new Rectangle(0, 0, header.amsm, header.amsn);
        bmp.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bmpData);
        // At most Stride*Height bytes are copied. A 10x10 bitmap with stride 40 takes 400 bytes,
        // so a 500-byte block is cut to 400.
        long capacity = (long)Math.Abs(bmpData.Stride) * rect.Height;
        int count = (int)Math.Min((long)bits.Length, capacity);
        Marshal.Copy(bits, 0, bmpData.Scan0, count);
        bmp.UnlockBits(bmpData);
        // Rotate180FlipX is the same as a vertical flip, so the first copied row ends up at the
        // bottom.
        bmp.RotateFlip(RotateFlipType.Rotate180FlipX);
        // The bitmap goes through PNG in a memory stream so the returned Image does not depend on
        // the disposed bmp. The stream stays open, as Image.FromStream requires for the image's
        // lifetime.
        MemoryStream ms = new MemoryStream();
        bmp.Save(ms, ImageFormat.Png);
        bmp.Dispose();
        Image img = Image.FromStream(ms);
        return img;
    }

    private Bitmap CreateBitmapFromBits(int offset, uint size, IntPtr buffer, IntPtr info, int usage)
    {
        offset -= 2 * ByteSizes.ojw;
        IntPtr buf = new IntPtr(buffer.ToInt64() + offset);
        byte[] bits = new byte[size];
        Marshal.Copy(buf, bits, 0, bits.Length);
        // info is passed both as header and as bitmap info, so one block describes the DIB.
        IntPtr handle = GdiNative.CreateDIBitmap(GetDeviceContext().abex(), info, 4, bits, info, (uint)usage);
        Bitmap bmp = null;
        // FromHbitmap makes a GDI+ copy and Clone makes another, so the result no longer needs the
        // GDI handle deleted below. If CreateDIBitmap fails, null is returned.
        if (handle != IntPtr.Zero)
        {
            bmp = System.Drawing.Image.FromHbitmap(handle) as Bitmap;
            bmp = bmp.Clone() as Bitmap;
        }
        GdiNative.DeleteObject(handle);
        return bmp;
    }

    private IntPtr CreateBitmapHandle(int offset, uint size, IntPtr buffer, IntPtr info, int usage)
    {
        offset -= 2 * ByteSizes.ojw;
        IntPtr hBitmap = new IntPtr(buffer.ToInt64() + offset);
        byte[] bits = new byte[size];
        Marshal.Copy(hBitmap, bits, 0, bits.Length);
        // Unlike CreateBitmapFromBits, this returns the raw GDI handle, so the caller owns it and
        // must release it with DeleteObject. It is zero on failure.
        IntPtr bitmapHandle = GdiNative.CreateDIBitmap(GetDeviceContext().abex(), info, 4, bits, info, (uint)usage);
        return bitmapHandle;
    }

    private float ToAbsoluteDeviceLengthY(float length)
    {
        // The length is made positive both before and after mapping, so the result is non-negative
        // whatever the signs of the input or of the mapping.
        return Math.Abs(this.ToDeviceLengthY(Math.Abs(length)));
    }

    /// <summary>
    /// Selects an HFONT built from font into the DC of a 1x1 bitmap and calls gmu twice. The first
    /// call, with size 0 and no buffer, learns the size. The second fills an unmanaged buffer that
    /// ReadStructure reads. If either call returns 0, the default value is returned.
    /// </summary>
    private DeviceFontHandle GetOutlineMetrics(Font font)
    {
        DeviceFontHandle ret = default(DeviceFontHandle);

        if (null == font)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        IntPtr hFont = font.ToHfont();
        using (Bitmap bmp = new Bitmap(1, 1))
        {
            using (Graphics g = Graphics.FromImage(bmp))
            {
                IntPtr hdc = g.GetHdc();
                IntPtr handle = GdiNative.SelectObject(hdc, hFont);
                int y = GdiNative.gmu(hdc, 0, IntPtr.Zero);
                if (0 != y)
                {
                    IntPtr structHandle = Marshal.AllocHGlobal(y);
                    y = GdiNative.gmu(hdc, y, structHandle);
                    if (0 != y)
                    {
                        ret = (DeviceFontHandle)this.ReadStructure(structHandle, typeof(DeviceFontHandle));
                    }
                    Marshal.FreeHGlobal(structHandle);
                }
                // The previously selected object is restored before hFont is deleted, because a
                // font still selected into a DC should not be deleted. The HDC is then handed back
                // to Graphics.
                GdiNative.SelectObject(hdc, handle);
                GdiNative.DeleteObject(hFont);
                g.ReleaseHdc(hdc);
            }
        }

        return ret;
    }

    private StringFormat CreateTextFormat(string text, DeviceFontHandle metrics, ref PointF origin)
    {
        const int ID_STRING_INVALID = 15;

        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", ID_STRING_INVALID));
        }
        SizeData size;
        // The text width is measured in logical units and mapped to device units. Centered and
        // right alignment use it to shift the origin.
        GdiNative.GetTextExtentPoint32(GetDeviceContext().abex(), text, text.Length, out size);
        float elw = this.ToDeviceLengthX(size.amoo);
        TA_TEXT_ALIGN ta = GetDeviceContext().abfj();
        System.Drawing.StringFormat sf = System.Drawing.StringFormat.GenericTypographic.Clone() as System.Drawing.StringFormat;
        // When the update-current-position bit is set, the origin passed in is replaced by the
        // current position.
        if ((uint)(ta & TA_TEXT_ALIGN.TA_UPDATECP) != (uint)TA_TEXT_ALIGN.TA_NOUPDATECP)
        {
            origin = this.ToDevicePoint(GetDeviceContext().abfg());
        }

        // Centered text moves the origin left by half the width, right-aligned text by the whole
        // width. A width of 80 centered at x = 100 puts the origin at 60.
        TA_TEXT_ALIGN horizontal = ta & TA_TEXT_ALIGN.TA_CENTER;
        if (horizontal == TA_TEXT_ALIGN.TA_CENTER)
        {
            sf.Alignment = StringAlignment.Center;
            origin.X -= elw / 2;
        }
        else if (horizontal == TA_TEXT_ALIGN.TA_RIGHT)
        {
            sf.Alignment = StringAlignment.Far;
            origin.X -= elw;
        }
        else if (horizontal == TA_TEXT_ALIGN.TA_LEFT)
        {
            sf.Alignment = StringAlignment.Near;
        }

        TA_TEXT_ALIGN vertical = ta & TA_TEXT_ALIGN.TA_BASELINE;
        if (vertical == TA_TEXT_ALIGN.TA_BASELINE)
        {
            Font font = oku;
            // The ascent in points is size times cell ascent over em height, using oku rather than
            // metrics. For example, 12 pt with ascent 1854 of em 2048 gives about 10.86, so the
            // origin rises by about 11.36.
            float height = font.SizeInPoints/font.FontFamily.GetEmHeight(font.Style)*font.FontFamily.GetCellAscent(font.Style);
            origin.Y -= height + 0.5f;
            sf.LineAlignment = StringAlignment.Center;
        }
        else if (vertical == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            // Bottom alignment lifts the origin by amoh minus amoj, read from the metrics
            // argument.
            float height = metrics.amxv.amoh - metrics.amxv.amoj;
            origin.Y -= height;
            sf.LineAlignment = StringAlignment.Far;
        }
        else if (vertical == TA_TEXT_ALIGN.TA_TOP)
        {
            sf.LineAlignment = StringAlignment.Near;
        }

        // The right-to-left reading bit turns on DirectionRightToLeft in the format.
        if ((uint)(ta & TA_TEXT_ALIGN.TA_RTLREADING) != (uint)TA_TEXT_ALIGN.TA_NOUPDATECP)
        {
            sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        return sf;
    }

    private void DrawText(string text, StringFormat format, RectangleF bounds, DeviceFontHandle metrics, float[] widths)
    {
        const int ID_STRING_INVALID = 8;

        if (null == text)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", ID_STRING_INVALID));
        }
        if (null == format)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", ID_STRING_INVALID));
        }
        Font ft;
        if (null == oku)
        {
            ft = this.GetDeviceContext().abfa();
        }
        else
        {
            ft = oku;
        }
        // When abfh is true and a font exists, the text is added as outlines to the path from abfd
        // instead of being drawn. With no font, nothing is drawn at all.
        if (this.GetDeviceContext().abfh() && ft != null)
        {
            GetDeviceContext().abfd().AddString(text, ft.FontFamily, (int)ft.Style, ft.SizeInPoints, bounds.Location, format);
            return;
        }
        if (ft == null)
        {
            return;
        }

        // The brush takes abfk's color and is disposed in finally even if drawing throws.
        SolidBrush sb = new SolidBrush(GetDeviceContext().abfk());
        try
        {
            bool bIsRtoLRead = (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) == StringFormatFlags.DirectionRightToLeft;
            // When widths are supplied, right-to-left text that is not Near-aligned is forced to
            // Far. This changes the caller's format object.
            if (widths != null && format.Alignment != StringAlignment.Near && bIsRtoLRead)
            {
                format.Alignment = StringAlignment.Far;
            }
            // A nonzero okt is passed to vfp ahead of abfp. When both are zero, the overload
            // without that argument is used.
            if (okt == 0)
            {
                if (GetDeviceContext().abfp() == 0)
                {
                    okh().vfp(text, ft, sb, bounds, format);
                }
                else
                {
                    okh().vfp(text, ft, sb, bounds, format, GetDeviceContext().abfp());
                }
            }
            else
            {
                okh().vfp(text, ft, sb, bounds, format, okt);
            }
        }
        finally
        {
            sb.Dispose();
        }

        // When abfp is nonzero, vfp is called once more with abey after the text is drawn.
        if (GetDeviceContext().abfp() != 0)
        {
            okh().vfp(GetDeviceContext().abey());
        }
    }

    private MAPPING_MODE GetMapMode()
    {
        // GetMapMode returns 0 on failure, and that value is cast to the enum unchanged.
        int i = GdiNative.GetMapMode(GetDeviceContext().abex());
        return (MAPPING_MODE)i;
    }

    private byte[] CopyBytes(IntPtr source, int length)
    {
        // Always returns an array of length bytes. For a zero pointer it stays all zeros, and a
        // negative length throws on allocation.
        byte[] stBmpBytes = new byte[length];
        if (source != IntPtr.Zero)
        {
            Marshal.Copy(source, stBmpBytes, 0, length);
        }
        return stBmpBytes;
    }
}
