/*
 * Part of a GDI-based renderer that replays recorded drawing records onto a device context wrapper
 * reached through DeviceContext(). It reads integers from record buffers, converts point arrays
 * between floating, source and native forms, and computes angles and arc end points. It also
 * builds images and bitmap handles from DIB data stored in a shared buffer, and derives font
 * metrics and StringFormat alignment from the context's GDI text-align flags. BuildStringFormat
 * shifts the text origin and chooses alignment, then DrawTextWithFormat either adds the text to a
 * path or draws it with a solid brush.
 */
using System;
using System.Runtime.InteropServices;
using LanvoDex.Native;
using LanvoDex.Actions;

using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal partial class GdiCanvasRenderer : GdiGraphicsBase
{
    /// <summary>
    /// Reads a 16-bit or 32-bit value at offset with BitConverter in machine byte order and moves
    /// offset past it. A short is sign-extended, so bytes FF FF give -1. If the read throws because
    /// the offset is out of range, offset is left unchanged.
    /// </summary>
    private int ReadIntAndAdvance(
      byte[] data,
      ref int offset,
      bool isShort)
    {
        int num;
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.b("\x54\x43\x53\x74\x4C", 2));
        num = isShort ? (int) BitConverter.ToInt16(data, offset) : BitConverter.ToInt32(data, offset);
        // The advance is GdiGraphicsBase.olu for a short and olv for an int, so the next call
        // starts at the following field.
        offset += isShort ? GdiGraphicsBase.olu : GdiGraphicsBase.olv;
        return num;
    }

    /// <summary>
    /// World transforms in GDI need GM_ADVANCED, so this switches the mode when the context reports
    /// any other mode.
    /// </summary>
    private void EnsureAdvancedGraphicsMode()
    {
        int mode = GdiNative.GetGraphicsMode(this.DeviceContext().abbl());
        // A result of 0 means GetGraphicsMode failed, and in that case the mode is left alone.
        if (mode > 0 && (GM_GraphicsMode) mode != GM_GraphicsMode.GM_ADVANCED)
            GdiNative.SetGraphicsMode(this.DeviceContext().abbl(), GM_GraphicsMode.GM_ADVANCED);
    }

    /// <summary>
    /// Builds a same-length array in which each source point is converted by amlp and then passed
    /// through __n4fc82b26aecb47d2868c4efb. An empty input gives an empty array.
    /// </summary>
    private PointF[] ToPointFArray(
      SourcePoint[] points)
    {
        PointF[] pointFArray;
        int index;
        int length;
        if (points == null)
            throw new ArgumentNullException(PdfNamedAction.b("\x474\x472\x471\x475\x474", 10));
        pointFArray = new PointF[points.Length];
        index = 0;
        for (length = points.Length; index < length; ++index)
            pointFArray[index] = __n4fc82b26aecb47d2868c4efb(SourcePoint.amlp(points[index]));
        return pointFArray;
    }

    private PointF[] ToPointFArrayFromDevice(
      NativePoint[] points)
    {
        PointF[] pointFArray;
        int index;
        int length;
        if (points == null)
            throw new ArgumentNullException(PdfNamedAction.b("\x451\x44D\x453\x454\x44F", 11));
        pointFArray = new PointF[points.Length];
        index = 0;
        for (length = points.Length; index < length; ++index)
        {
            // The extra __n4fc82b26aecb47d2868c4efb conversion is applied only when the Width
            // reported by abbq() exceeds 1 and there are more than 1360 points; otherwise amll's
            // result is used as is.
            if (this.DeviceContext().abbq().Width > 1f && points.Length > 1360)
                pointFArray[index] = __n4fc82b26aecb47d2868c4efb(NativePoint.amll(points[index]));
            else
                pointFArray[index] = NativePoint.amll(points[index]);
        }
        return pointFArray;
    }

    /// <summary>
    /// Each coordinate is cast to int, which truncates toward zero: (2.7, -2.7) becomes (2, -2).
    /// </summary>
    private NativePoint[] ToDevicePointArray(
      SourcePoint[] points)
    {
        NativePoint[] nativePointArray;
        int index;
        int length;
        if (points == null)
            throw new ArgumentNullException(PdfNamedAction.b("\x537\x535\x53A\x53B\x50B\x53E\x535\x536", 10));
        nativePointArray = new NativePoint[points.Length];
        index = 0;
        for (length = points.Length; index < length; ++index)
        {
            SourcePoint local = points[index];
            nativePointArray[index] = new NativePoint((int) local.amlm, (int) local.amln);
        }
        return nativePointArray;
    }

    /// <summary>
    /// Returns a new array one longer than points, with the context's current position, converted
    /// by __n4fc82b26aecb47d2868c4efb, at index 0 and the input shifted to start at index 1.
    /// </summary>
    private PointF[] PrependCurrentPoint(
      PointF[] points)
    {
        if (points == null)
            throw new ArgumentNullException(PdfNamedAction.b("\x611\x612\x60C\x60F\x60E\x617\x614\x60E", 11));
        this.DeviceContext().abbu();
        PointF[] pointFArray = new PointF[points.Length + 1];
        pointFArray[0] = __n4fc82b26aecb47d2868c4efb(this.DeviceContext().abbu());
        Array.Copy((Array) points, 0, (Array) pointFArray, 1, points.Length);
        return pointFArray;
    }

    private Matrix CreateMatrix(
      MatrixData data)
    {
        Matrix matrix;
        // Matrix takes its six elements in the order m11, m12, m21, m22, dx, dy.
        matrix = new Matrix(data.amkj, data.amkk, data.amkl, data.amkm, data.amkn, data.amko);
        return matrix;
    }

    /// <summary>
    /// Returns the direction from (x1,y1) to (x2,y2) in degrees within [0,360). For example,
    /// (0,0)→(1,1) gives acos(1/√2) = 45. (0,0)→(1,-1) gives 45, which is negated to -45 and then
    /// wrapped to 315. Coincident points give 0.
    /// </summary>
    private float ComputeAngleDegrees(
      float x1,
      float y1,
      float x2,
      float y2)
    {
        double num;
        float num2;
        num = Math.Sqrt(Math.Pow((double) (x2 - x1), 2.0) + Math.Pow((double) (y2 - y1), 2.0));
        num2 = 0.0f;
        if (num != 0.0)
        {
            // Acos alone only yields 0–180, so the sign of the y difference is applied next to
            // pick the lower or upper half.
            num2 = (float) ((float) Math.Acos((x2 - x1) / num) / 3.1415926535897931 * 180.0);
            if (y2 < y1)
                num2 = -num2;
            if (num2 < 0.0f)
                num2 = 360.0f + num2;
        }
        return num2;
    }

    /// <summary>
    /// Finds where an ArcTo over bounds toward point would end. It saves the current position, lets
    /// ArcTo move it, reads the new position and then restores the saved one through abbn.
    /// </summary>
    private PointF ArcToEndPoint(
      Rectangle bounds,
      Point point)
    {
        PointF currentPosition;
        PointF pointF;
        currentPosition = this.DeviceContext().abbu();
        GdiNative.ArcTo(this.DeviceContext().abbl(), bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, point.X, point.Y, point.X, point.Y);
        pointF = this.DeviceContext().abbu();
        this.DeviceContext().abbn(currentPosition);
        return pointF;
    }

    private Image CreateImageFromDib(
      int offset,
      uint size,
      IntPtr buffer,
      IntPtr header,
      BitmapInfo info,
      int usage)
    {
        Image image;
        IntPtr ptr;
        byte[] numArray;
        Bitmap bitmap;
        BitmapData bitmapData;
        Rectangle rectangle;
        MemoryStream memoryStream;
        long capacity;
        // The offset is stepped back by two olu-sized fields before being applied to buffer.
        offset -= 2 * GdiGraphicsBase.olu;
        ptr = new IntPtr(buffer.ToInt64() + (long) offset);
        numArray = new byte[(long) size];
        Marshal.Copy(ptr, numArray, 0, numArray.Length);
        // The copied bytes are written straight into a 32bpp premultiplied ARGB bitmap of
        // info.amqc by info.amqd pixels.
        bitmap = new Bitmap(info.amqc, info.amqd, PixelFormat.Format32bppPArgb);
        bitmapData = new BitmapData();
        rectangle = new Rectangle(0, 0, info.amqc, info.amqd);
        bitmap.LockBits(rectangle, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bitmapData);
        capacity = (long) Math.Abs(bitmapData.Stride) * (long) bitmapData.Height;
        // Copies no more than stride × height bytes, so a size larger than the locked surface
        // cannot overrun it.
        Marshal.Copy(numArray, 0, bitmapData.Scan0, (int) Math.Min((long) numArray.Length, capacity));
        bitmap.UnlockBits(bitmapData);
        // Rotate180FlipX is a vertical flip, turning bottom-up DIB row order into top-down.
        bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
        memoryStream = new MemoryStream();
        // Round-tripping through a PNG stream gives an image independent of the disposed bitmap.
        // The stream is left open because Image.FromStream needs it for the image's lifetime.
        bitmap.Save((Stream) memoryStream, ImageFormat.Png);
        bitmap.Dispose();
        image = Image.FromStream((Stream) memoryStream);
        return image;
    }

    private Bitmap CreateBitmapFromDib(
      int offset,
      uint size,
      IntPtr buffer,
      IntPtr header,
      int usage)
    {
        Bitmap bitmap;
        IntPtr ptr;
        byte[] numArray;
        IntPtr val;
        offset -= 2 * GdiGraphicsBase.olu;
        ptr = new IntPtr(buffer.ToInt64() + (long) offset);
        numArray = new byte[(long) size];
        Marshal.Copy(ptr, numArray, 0, numArray.Length);
        // The value 4 is CBM_INIT, which makes CreateDIBitmap initialise the bitmap from numArray
        // using the header's format.
        val = GdiNative.CreateDIBitmap(this.DeviceContext().abbl(), header, 4U, numArray, header, (uint) usage);
        bitmap = null;
        if (val != IntPtr.Zero)
        {
            bitmap = Image.FromHbitmap(val);
            // The clone is taken before the HBITMAP is deleted, so the returned Bitmap does not
            // rely on the native handle. The result is null when creation failed.
            bitmap = bitmap.Clone() as Bitmap;
        }
        GdiNative.DeleteObject(val);
        return bitmap;
    }

    /// <summary>
    /// Does the same copy as CreateBitmapFromDib but returns the raw bitmap handle, which the
    /// caller then owns and must delete.
    /// </summary>
    private IntPtr CreateDibBitmapHandle(
      int offset,
      uint size,
      IntPtr buffer,
      IntPtr header,
      int usage)
    {
        IntPtr ptr;
        byte[] numArray;
        IntPtr dibitmap;
        offset -= 2 * GdiGraphicsBase.olu;
        ptr = new IntPtr(buffer.ToInt64() + (long) offset);
        numArray = new byte[(long) size];
        Marshal.Copy(ptr, numArray, 0, numArray.Length);
        dibitmap = GdiNative.CreateDIBitmap(this.DeviceContext().abbl(), header, 4U, numArray, header, (uint) usage);
        return dibitmap;
    }

    /// <summary>
    /// Abs is taken both before and after omy, so the result is non-negative even if omy flips the
    /// sign.
    /// </summary>
    private float GetAbsoluteScaledValue(float value)
    {
        value = Math.Abs(value);
        float num2;
        float num = omy(value);
        num2 = Math.Abs(num);
        return num2;
    }

    /// <summary>
    /// Selects an HFONT made from font into the HDC of a 1×1 bitmap's Graphics and calls gpa twice.
    /// The first call, with size 0 and a null buffer, returns a byte count; the second fills an
    /// unmanaged buffer of that size, which is marshalled into FontHandle. If either call returns
    /// 0, the default FontHandle is returned.
    /// </summary>
    private FontHandle CreateFontHandle(
      Font font)
    {
        FontHandle fontHandle;
        IntPtr hgdiobj;
        IntPtr dc;
        IntPtr hObject;
        int handle;
        IntPtr pv;
        if (font == null)
            throw new ArgumentNullException(PdfNamedAction.b("\x45A\x44F\x44D\x44B\x454\x45E", 9));
        fontHandle = default(FontHandle);
        hgdiobj = font.ToHfont();
        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            using (Graphics graphics = Graphics.FromImage((Image) bitmap))
            {
                dc = graphics.GetHdc();
                hObject = GdiNative.SelectObject(dc, hgdiobj);
                handle = GdiNative.gpa(dc, 0, IntPtr.Zero);
                if (handle != 0)
                {
                    pv = Marshal.AllocHGlobal(handle);
                    handle = GdiNative.gpa(dc, handle, pv);
                    if (handle != 0)
                        fontHandle = (FontHandle) __n4a44dc15364204a80fe80e90(pv, typeof (FontHandle));
                    Marshal.FreeHGlobal(pv);
                }
                // The previous object is selected back before the HFONT is deleted and the HDC
                // released.
                GdiNative.SelectObject(dc, hObject);
                GdiNative.DeleteObject(hgdiobj);
                graphics.ReleaseHdc(dc);
            }
        }
        return fontHandle;
    }

    /// <summary>
    /// Measures text in the current DC and adjusts origin and the returned StringFormat to match
    /// GDI's text-align flags. With TA_UPDATECP set, origin is replaced by the current position.
    /// </summary>
    private StringFormat BuildStringFormat(
      string text,
      FontHandle metrics,
      ref PointF origin)
    {
        StringFormat stringFormat;
        TextExtentSize textSize;
        float num;
        Font font;
        float num2;
        float num3;
        TA_TEXT_ALIGN ta_TEXT_ALIGN;
        TA_TEXT_ALIGN ta_TEXT_ALIGN2;
        if (text == null)
            throw new ArgumentNullException(PdfNamedAction.b("\x448\x442\x445\x43E\x445\x446\x447\x44B\x454\x44C\x442\x437\x454\x45F\x459\x45E\x454\x442\x44D\x44E\x448\x45C\x454\x446\x44D", 13));
        textSize = default(TextExtentSize);
        GdiNative.GetTextExtentPoint32(this.DeviceContext().abbl(), text, text.Length, out textSize);
        num = omw((float) textSize.amme);
        ta_TEXT_ALIGN = this.DeviceContext().abbx();
        stringFormat = StringFormat.GenericTypographic.Clone() as StringFormat;
        if ((ta_TEXT_ALIGN & TA_TEXT_ALIGN.TA_UPDATECP) != 0)
            origin = __n4fc82b26aecb47d2868c4efb(this.DeviceContext().abbu());
        // Masking with TA_CENTER isolates the horizontal bits, so the result is exactly left (0),
        // right or center. A 40-unit-wide string that is centred moves origin.X left by 20.
        ta_TEXT_ALIGN2 = ta_TEXT_ALIGN & TA_TEXT_ALIGN.TA_CENTER;
        if (ta_TEXT_ALIGN2 == TA_TEXT_ALIGN.TA_CENTER)
        {
            stringFormat.Alignment = StringAlignment.Center;
            origin.X -= num / 2f;
        }
        else if (ta_TEXT_ALIGN2 == TA_TEXT_ALIGN.TA_RIGHT)
        {
            stringFormat.Alignment = StringAlignment.Far;
            origin.X -= num;
        }
        else if (ta_TEXT_ALIGN2 == 0)
        {
            stringFormat.Alignment = StringAlignment.Near;
        }
        ta_TEXT_ALIGN2 = ta_TEXT_ALIGN & TA_TEXT_ALIGN.TA_BASELINE;
        if (ta_TEXT_ALIGN2 == TA_TEXT_ALIGN.TA_BASELINE)
        {
            font = this.oms;
            // The font's ascent in points is size × cell ascent ÷ em height; for example, 12 ×
            // 1854 ÷ 2048 ≈ 10.86. Origin.Y then moves up by that amount plus 0.5.
            num3 = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
            origin.Y -= num3 + 0.5f;
            stringFormat.LineAlignment = StringAlignment.Center;
        }
        else if (ta_TEXT_ALIGN2 == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            // For bottom alignment, origin moves up by the difference of two metric fields taken
            // from metrics.amvl.
            num2 = metrics.amvl.amlx - metrics.amvl.amlz;
            origin.Y -= num2;
            stringFormat.LineAlignment = StringAlignment.Far;
        }
        else if (ta_TEXT_ALIGN2 == 0)
        {
            stringFormat.LineAlignment = StringAlignment.Near;
        }
        if ((ta_TEXT_ALIGN & TA_TEXT_ALIGN.TA_RTLREADING) != 0)
            stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        return stringFormat;
    }

    /// <summary>
    /// When abbv() is true and a font is available, the text is added to the GraphicsPath from
    /// abbr() and nothing is drawn. Otherwise it is drawn with a solid brush of abby()'s colour,
    /// and it returns silently when no font exists. oms takes precedence over abbo() as the font.
    /// </summary>
    private void DrawTextWithFormat(
      string text,
      StringFormat format,
      RectangleF bounds,
      FontHandle metrics,
      float[] advances)
    {
        Font font;
        RectangleF rectangleF;
        float totalAdvance;
        bool flag;
        int index;
        if (text == null)
            throw new ArgumentNullException(PdfNamedAction.b("\x520\x528\x522\x525\x52E\x527\x531\x52B\x52D\x453\x468\x45C\x45C\x458\x466\x468\x451\x45A\x458\x468", 11));
        if (format == null)
            throw new ArgumentNullException(PdfNamedAction.b("\x46A\x46C\x46A\x460\x46E\x471\x473\x470\x474\x475", 11));
        if (this.oms == null)
            font = this.DeviceContext().abbo();
        else
            font = this.oms;
        if (this.DeviceContext().abbv() && font != null)
        {
            this.DeviceContext().abbr().AddString(text, font.FontFamily, (int) font.Style, font.SizeInPoints, bounds.Location, format);
            return;
        }
        if (font == null)
            return;
        using (Brush solidBrush = new SolidBrush(this.DeviceContext().abby()))
        {
            if (advances != null)
            {
                rectangleF = bounds;
                // This branch runs only for right-to-left text that is not near-aligned. It sums
                // the advances and rewrites format.Alignment, which changes the caller's
                // StringFormat object.
                if (format.Alignment != StringAlignment.Near && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    totalAdvance = 0.0f;
                    for (index = 0; index < advances.Length; ++index)
                        totalAdvance += advances[index];
                    if (format.Alignment == StringAlignment.Center)
                    {
                        rectangleF.X += (rectangleF.Width - totalAdvance) / 2f;
                        format.Alignment = StringAlignment.Near;
                    }
                    else
                    {
                        if ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                            flag = format.Alignment == StringAlignment.Near;
                        else
                            flag = format.Alignment == StringAlignment.Far;
                        if (flag)
                            rectangleF.X += rectangleF.Width - totalAdvance;
                    }
                    format.Alignment = (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0 ? StringAlignment.Far : StringAlignment.Near;
                }
            }
            // A non-zero omr takes precedence over abcd(), and either value is passed as the extra
            // argument to vcx.
            if (this.omr != 0.0f)
                this.omf().vcx(text, font, solidBrush, bounds, format, this.omr);
            else if (this.DeviceContext().abcd() != 0.0f)
                this.omf().vcx(text, font, solidBrush, bounds, format, this.DeviceContext().abcd());
            else
                this.omf().vcx(text, font, solidBrush, bounds, format);
        }
        // After drawing, vcx is called again with abbm() whenever abcd() is non-zero.
        if (this.DeviceContext().abcd() != 0.0f)
            this.omf().vcx(this.DeviceContext().abbm());
    }

    private MAPPING_MODE GetMappingMode()
    {
        return (MAPPING_MODE) GdiNative.GetMapMode(this.DeviceContext().abbl());
    }

    /// <summary>
    /// Always returns an array of the given length, left zero-filled when source is IntPtr.Zero; a
    /// negative length throws.
    /// </summary>
    private byte[] CopyBytesFromHandle(IntPtr source, int length)
    {
        byte[] numArray;
        numArray = new byte[length];
        if (source != IntPtr.Zero)
            Marshal.Copy(source, numArray, 0, length);
        return numArray;
    }
}
