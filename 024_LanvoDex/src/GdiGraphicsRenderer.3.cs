/*
 * Helpers that turn raw metafile-style record data and GDI state into GDI+ objects for drawing.
 * They read integers from byte buffers, convert point arrays into device space through
 * ToDevicePoint, build bitmaps from unmanaged record memory, and measure fonts and align text from
 * the GDI text-align flags. Most helpers read from, and some write to, the state returned by
 * DeviceContext(), whose aawo() value is passed to GDI as the device-context handle.
 * CreateStringFormat produces the format and the adjusted location that DrawText then uses.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class GdiGraphicsRenderer : GraphicsStateBase
{
    /// <summary>
    /// Reads a 32-bit or a sign-extended 16-bit integer at offset, in the machine's byte order, and
    /// advances offset by ohc or ohd so that successive calls walk the buffer. For example, the
    /// 16-bit bytes FF FF give -1. A read past the end throws from BitConverter.
    /// </summary>
    private int ReadIntValue(byte[] data, ref int offset, bool isInt32)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        int value;
        if (isInt32)
        {
            value = BitConverter.ToInt32(data, offset);
        }
        else
        {
            value = BitConverter.ToInt16(data, offset);
        }
        offset += isInt32 ? GraphicsStateBase.ohc : GraphicsStateBase.ohd;
        return value;
    }

    private void EnsureAdvancedGraphicsMode()
    {
        // GetGraphicsMode returns 0 on failure, so a non-positive result leaves the mode untouched
        // rather than forcing a switch on a bad handle.
        int mode = GdiApi.GetGraphicsMode(DeviceContext().aawo());
        if (mode <= 0)
        {
            return;
        }
        GM_GraphicsMode graphicsMode = (GM_GraphicsMode)mode;
        // GDI applies world transforms only in GM_ADVANCED, so the mode is switched before any
        // transformed drawing.
        if (graphicsMode != GM_GraphicsMode.GM_ADVANCED)
        {
            GdiApi.SetGraphicsMode(DeviceContext().aawo(), (int)GM_GraphicsMode.GM_ADVANCED);
        }
    }

    /// <summary>
    /// Maps each source point through amgl and then ToDevicePoint, keeping the input order and
    /// length.
    /// </summary>
    private PointF[] ToPointFArray(SourcePoint[] points)
    {
        if (points == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        PointF[] result = new PointF[points.Length];
        int count = points.Length;
        for (int i = 0; i < count; i++)
        {
            result[i] = ToDevicePoint(SourcePoint.amgl(points[i]));
        }
        return result;
    }

    private PointF[] ConvertPoints(GdiPoint[] points)
    {
        if (points == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        PointF[] result = new PointF[points.Length];
        int count = points.Length;
        for (int i = 0; i < count; i++)
        {
            // Points are passed through ToDevicePoint only when the context's aawt() width exceeds
            // 1 and the array holds more than 1360 points; otherwise amgh's result is used as is.
            if (!(DeviceContext().aawt().Width > 1f) || points.Length <= 1360)
            {
                result[i] = GdiPoint.amgh(points[i]);
            }
            else
            {
                result[i] = ToDevicePoint(GdiPoint.amgh(points[i]));
            }
        }
        return result;
    }

    /// <summary>
    /// Casting truncates toward zero, so (3.9, -2.7) becomes (3, -2); no device mapping is applied
    /// here.
    /// </summary>
    private GdiPoint[] ToIntPointArray(SourcePoint[] points)
    {
        if (points == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        GdiPoint[] result = new GdiPoint[points.Length];
        int count = points.Length;
        for (int i = 0; i < count; i++)
        {
            SourcePoint point = points[i];
            result[i] = new GdiPoint((int)point.amgi, (int)point.amgj);
        }
        return result;
    }

    /// <summary>
    /// Builds a polyline that starts at the context's current position, mapped to device space,
    /// followed by the given points unchanged, so the result is one element longer than the input.
    /// </summary>
    private PointF[] PrependCurrentPoint(PointF[] points)
    {
        if (points == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        DeviceContext().aawx();
        PointF[] result = new PointF[points.Length + 1];
        result[0] = ToDevicePoint(DeviceContext().aawx());
        Array.Copy(points, 0, result, 1, points.Length);
        return result;
    }

    /// <summary>
    /// The six elements go to the Matrix constructor in its m11, m12, m21, m22, dx, dy order.
    /// </summary>
    private Matrix CreateMatrix(MatrixElements elements)
    {
        Matrix matrix = new Matrix(elements.amff, elements.amfg, elements.amfh, elements.amfi, elements.amfj, elements.amfk);
        return matrix;
    }

    /// <summary>
    /// Returns the direction from the first point to the second, in degrees from 0 up to 360, and 0
    /// when the points coincide.
    /// </summary>
    private float CalculateArcAngle(float x1, float y1, float x2, float y2)
    {
        double distance = Math.Sqrt(Math.Pow(x2 - x1, 2d) + Math.Pow(y2 - y1, 2d));
        float angle = 0f;
        if (distance == 0d)
        {
            return angle;
        }
        double cosine = (x2 - x1) / distance;
        // Acos gives 0 to 180 degrees, so the sign of the y change picks the half-plane. For
        // example, (0,0) to (1,-1) gives 45, which is negated to -45 and then wrapped to 315.
        float radians = (float)Math.Acos(cosine);
        angle = (float)(radians / Math.PI * 180d);
        if (y2 < y1)
        {
            angle = -angle;
        }
        if (!(angle >= 0f))
        {
            angle = 360f + angle;
        }
        return angle;
    }

    /// <summary>
    /// GDI ArcTo draws the arc and moves the current position, so that position is read back as the
    /// arc's end point. The saved start is then handed back through aawq, so the caller's position
    /// is left as before.
    /// </summary>
    private PointF ArcToPoint(Rectangle bounds, Point point)
    {
        PointF start = DeviceContext().aawx();
        GdiApi.ArcTo(DeviceContext().aawo(), bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, point.X, point.Y, point.X, point.Y);
        PointF end = DeviceContext().aawx();
        DeviceContext().aawq(start);
        return end;
    }

    private Image CreateImageFromBuffer(int offset, uint size, IntPtr record, nint bitmapInfo, ImageSize imageSize, int usage)
    {
        // The offset is pulled back by two ohc units before being added to the record address;
        // size bytes are then copied from that point.
        offset -= 2 * GraphicsStateBase.ohc;
        nint source = new IntPtr(record.ToInt64() + offset);
        byte[] pixels = new byte[size];
        Marshal.Copy(source, pixels, 0, pixels.Length);
        Bitmap bitmap = new Bitmap(imageSize.amky, imageSize.amkz, PixelFormat.Format32bppPArgb);
        BitmapData bitmapData = new BitmapData();
        Rectangle area = new Rectangle(0, 0, imageSize.amky, imageSize.amkz);
        bitmap.LockBits(area, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bitmapData);
        // The copy is capped at stride times height, so a buffer larger than the bitmap cannot
        // overrun the locked pixels.
        Marshal.Copy(pixels, 0, bitmapData.Scan0, Math.Min(pixels.Length, Math.Abs(bitmapData.Stride) * bitmapData.Height));
        bitmap.UnlockBits(bitmapData);
        // Rotate180FlipX amounts to a vertical flip, which reverses the row order of the copied
        // pixels.
        bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
        MemoryStream stream = new MemoryStream();
        // The PNG round trip gives an image that is independent of the disposed bitmap. The stream
        // is left open because GDI+ requires the source stream to live as long as an image loaded
        // from it.
        bitmap.Save(stream, ImageFormat.Png);
        bitmap.Dispose();
        Image image = Image.FromStream(stream);
        return image;
    }

    private Bitmap CreateBitmapFromBuffer(int offset, uint size, IntPtr record, nint bitmapInfo, int usage)
    {
        offset -= 2 * GraphicsStateBase.ohc;
        nint source = new IntPtr(record.ToInt64() + offset);
        byte[] bits = new byte[size];
        Marshal.Copy(source, bits, 0, bits.Length);
        // Flag 4 is CBM_INIT, which makes CreateDIBitmap initialise the bitmap from the copied
        // bits using the header at bitmapInfo.
        nint handle = GdiApi.CreateDIBitmap(DeviceContext().aawo(), bitmapInfo, 4u, bits, bitmapInfo, (uint)usage);
        Bitmap bitmap = null;
        if (handle != IntPtr.Zero)
        {
            bitmap = Image.FromHbitmap(handle);
            // Returns null when CreateDIBitmap fails. The clone gives a Bitmap that does not
            // depend on the GDI handle, which is deleted just below.
            bitmap = bitmap.Clone() as Bitmap;
        }
        GdiApi.DeleteObject(handle);
        return bitmap;
    }

    /// <summary>
    /// Same copy and CreateDIBitmap call as CreateBitmapFromBuffer, but the raw GDI bitmap handle
    /// is returned, so the caller owns it and must delete it.
    /// </summary>
    private nint CreateDibHandle(int offset, uint size, IntPtr record, nint bitmapInfo, int usage)
    {
        offset -= 2 * GraphicsStateBase.ohc;
        nint source = new IntPtr(record.ToInt64() + offset);
        byte[] bits = new byte[size];
        Marshal.Copy(source, bits, 0, bits.Length);
        nint handle = GdiApi.CreateDIBitmap(DeviceContext().aawo(), bitmapInfo, 4u, bits, bitmapInfo, (uint)usage);
        return handle;
    }

    /// <summary>
    /// Absolute value is taken both before and after ToDeviceHeight, so the result is non-negative
    /// whatever sign the conversion produces. For example, -12 is measured as 12.
    /// </summary>
    private float GetAbsoluteSize(float size)
    {
        size = Math.Abs(size);
        float deviceSize = ToDeviceHeight(size);
        float result = Math.Abs(deviceSize);
        return result;
    }

    /// <summary>
    /// Measures a GDI+ font through GDI by selecting its HFONT into the HDC of a scratch 1x1
    /// bitmap. When either gke call returns 0, the default FontHandle comes back.
    /// </summary>
    private FontHandle CreateFontInfo(Font font)
    {
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        FontHandle fontInfo = default(FontHandle);
        nint fontHandle = font.ToHfont();
        nint buffer = default;
        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                nint hdc = graphics.GetHdc();
                nint oldFont = GdiApi.SelectObject(hdc, fontHandle);
                // The first call, with a zero size and no buffer, yields the byte count needed.
                // The second call fills a buffer of that size.
                int size = GdiApi.gke(hdc, 0, IntPtr.Zero);
                if (size != 0)
                {
                    buffer = Marshal.AllocHGlobal(size);
                    size = GdiApi.gke(hdc, size, buffer);
                    if (size != 0)
                    {
                        fontInfo = (FontHandle)ReadStructure(buffer, typeof(FontHandle));
                    }
                    Marshal.FreeHGlobal(buffer);
                }
                // The previous font is restored before the HFONT is deleted, because GDI must not
                // delete an object that is still selected, and the HDC is released before the
                // Graphics is disposed.
                GdiApi.SelectObject(hdc, oldFont);
                GdiApi.DeleteObject(fontHandle);
                graphics.ReleaseHdc(hdc);
            }
        }
        return fontInfo;
    }

    private StringFormat CreateStringFormat(string text, FontHandle fontInfo, ref PointF location)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        TextExtent extent;
        // The text extent is measured in logical units on the target context and converted to a
        // device width for the alignment shifts below.
        GdiApi.GetTextExtentPoint32(DeviceContext().aawo(), text, text.Length, out extent);
        float width = ToDeviceWidth((float)extent.amha);
        TA_TEXT_ALIGN textAlign = DeviceContext().aaxa();
        StringFormat format = StringFormat.GenericTypographic.Clone() as StringFormat;

        // Bit 1 is TA_UPDATECP, which makes drawing start from the context's current position
        // instead of the given location.
        if (((int)textAlign & 1) > 0)
        {
            location = ToDevicePoint(DeviceContext().aawx());
        }

        // Masking with TA_CENTER isolates the horizontal bits (left 0, right 2, center 6). GDI
        // anchors at the reference point, so the location is shifted left; for example, a width of
        // 40 with center alignment moves X by -20.
        TA_TEXT_ALIGN horizontal = textAlign & TA_TEXT_ALIGN.TA_CENTER;
        if (horizontal == TA_TEXT_ALIGN.TA_CENTER)
        {
            format.Alignment = StringAlignment.Center;
            location.X -= width / 2f;
        }
        else if (horizontal == TA_TEXT_ALIGN.TA_RIGHT)
        {
            format.Alignment = StringAlignment.Far;
            location.X -= width;
        }
        else if ((int)horizontal == 0)
        {
            format.Alignment = StringAlignment.Near;
        }

        // Masking with TA_BASELINE isolates the vertical bits (top 0, bottom 8, baseline 24).
        TA_TEXT_ALIGN vertical = textAlign & TA_TEXT_ALIGN.TA_BASELINE;
        if (vertical == TA_TEXT_ALIGN.TA_BASELINE)
        {
            Font font = oia;
            // Ascent in points is the size times cell ascent over em height. For example, a
            // 12-point font with em 2048 and ascent 1854 gives about 10.86, and Y moves up by
            // about 11.36.
            float ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
            location.Y -= ascent + 0.5f;
            format.LineAlignment = StringAlignment.Center;
        }
        else if (vertical == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            float descent = fontInfo.amqh.amgt - fontInfo.amqh.amgv;
            location.Y -= descent;
            format.LineAlignment = StringAlignment.Far;
        }
        else if ((int)vertical == 0)
        {
            format.LineAlignment = StringAlignment.Near;
        }

        // Bit 256 is TA_RTLREADING, mapped to right-to-left layout.
        if (((int)textAlign & 256) > 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        return format;
    }

    /// <summary>
    /// Draws text with the selected font, or with the context's own font when none is selected.
    /// When the context reports path building through aawy(), the text is added to the aawu() path
    /// instead of being painted.
    /// </summary>
    private void DrawText(string text, StringFormat format, RectangleF bounds, FontHandle fontInfo, float[] advances)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        if (format == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        Font font;
        if (oia != null)
        {
            font = oia;
        }
        else
        {
            font = DeviceContext().aawr();
        }
        if (DeviceContext().aawy() && font != null)
        {
            DeviceContext().aawu().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
            return;
        }
        if (font == null)
        {
            return;
        }
        // The brush is disposed in finally, so an exception thrown while drawing does not leak it.
        Brush brush = null;
        try
        {
            brush = new SolidBrush(DeviceContext().aaxb());
            if (advances == null)
            {
                // ohz takes priority over the context's aaxg() value; when both are zero the
                // overload without the extra argument is used.
                if (ohz != 0f)
                {
                    ohn().uxy(text, font, brush, bounds, format, ohz);
                }
                else if (DeviceContext().aaxg() != 0f)
                {
                    ohn().uxy(text, font, brush, bounds, format, DeviceContext().aaxg());
                }
                else
                {
                    ohn().uxy(text, font, brush, bounds, format);
                }
            }
            else
            {
                RectangleF layout = bounds;
                if (format.Alignment != StringAlignment.Near && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    // The advances are summed to find the run width. For example, advances of 5, 6
                    // and 7 in a layout 30 wide give 18, so centring moves X by 6.
                    float totalWidth = 0f;
                    for (int i = 0; i < advances.Length; i++)
                    {
                        totalWidth += advances[i];
                    }
                    if (format.Alignment == StringAlignment.Center)
                    {
                        layout.X += (layout.Width - totalWidth) / 2f;
                        format.Alignment = StringAlignment.Near;
                    }
                    else
                    {
                        bool alignToEnd;
                        if ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                        {
                            alignToEnd = format.Alignment == StringAlignment.Near;
                        }
                        else
                        {
                            alignToEnd = format.Alignment == StringAlignment.Far;
                        }
                        if (alignToEnd)
                        {
                            layout.X += layout.Width - totalWidth;
                        }
                    }
                    format.Alignment = (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0
                        ? StringAlignment.Far
                        : StringAlignment.Near;
                }
                if (ohz != 0f)
                {
                    ohn().uxy(text, font, brush, layout, format, ohz);
                }
                else if (DeviceContext().aaxg() != 0f)
                {
                    ohn().uxy(text, font, brush, layout, format, DeviceContext().aaxg());
                }
                else
                {
                    ohn().uxy(text, font, brush, layout, format);
                }
            }
        }
        finally
        {
            if (brush != null)
            {
                brush.Dispose();
            }
        }
        // After a drawing that used the context's aaxg() value, uxy is called again with the
        // context's aawp() value.
        if (DeviceContext().aaxg() != 0f)
        {
            ohn().uxy(DeviceContext().aawp());
        }
    }

    private MAPPING_MODE GetMappingMode()
    {
        // The raw GDI value is cast as is, so the 0 that GDI returns on failure is passed through
        // unchecked.
        int mode = GdiApi.GetMapMode(DeviceContext().aawo());
        return (MAPPING_MODE)mode;
    }

    /// <summary>
    /// Returns a zero-filled array of the requested length when source is zero; a negative length
    /// throws when the array is created.
    /// </summary>
    private byte[] ReadBytes(nint source, int length)
    {
        byte[] buffer = new byte[length];
        if (source != IntPtr.Zero)
        {
            Marshal.Copy(source, buffer, 0, length);
        }
        return buffer;
    }
}
