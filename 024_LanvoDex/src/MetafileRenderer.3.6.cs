/*
 * Helper routines for the metafile renderer that read numeric fields from record bytes, convert
 * point arrays and sizes through ToDevicePoint and ToDeviceSize*, and rebuild GDI+ images from DIB
 * bits stored inside a record. They also query and adjust the Win32 state reached through the
 * handle returned by Device().abhv(). Text output is split into two steps: CreateStringFormat
 * turns the GDI text-alignment flags into a StringFormat and moves the origin, and DrawTextLine
 * then paints with that format or adds the text to a path. Both steps read the spareResource font
 * field, and DrawTextLine also reads the worldTransform field.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class MetafileRenderer : ByteSizes
{
    private int ReadNumber(byte[] data, ref int offset, bool readInt)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("/|ݑૄݤ\ud244௤\u0c44ซ☄㸤⬄╤䈄盤⁆ਤ꨼赂凄ʆ⼤輆䀤矆㬤棆⨤^乤⡊귤ﻮಈ", 12));
        }
        // BitConverter uses machine byte order, and the 16-bit branch sign-extends, so the bytes
        // FF FF give -1 rather than 65535. A read that runs past the end of the array throws
        // before offset is changed.
        int value = readInt ? BitConverter.ToInt32(data, offset) : BitConverter.ToInt16(data, offset);
        // The offset moves by ByteSizes.omo after a 32-bit read and by ByteSizes.omp after a
        // 16-bit read, so successive calls walk through a record field by field.
        offset += readInt ? ByteSizes.omo : ByteSizes.omp;
        return value;
    }

    private void ApplyAdvancedGraphicsMode()
    {
        int mode = GdiNative.GetGraphicsMode(Device().abhv());
        // GetGraphicsMode returns 0 on failure, and in that case the mode is left alone.
        if (mode <= 0)
        {
            return;
        }
        GM_GraphicsMode graphicsMode = (GM_GraphicsMode)mode;
        if (graphicsMode == GM_GraphicsMode.GM_ADVANCED)
        {
            return;
        }
        // The switch is made only when the mode is not already GM_ADVANCED. Advanced mode is what
        // lets GDI apply world transforms such as rotation and shear.
        GdiNative.SetGraphicsMode(Device().abhv(), (int)GM_GraphicsMode.GM_ADVANCED);
    }

    private PointF[] ToPointFs(FloatPoint[] points)
    {
        if (points == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("Ձфнцꤸ 《涌㔎㬐рබᘄ᠆◈⻊摌腎覐", 19));
        }
        PointF[] result = new PointF[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            // Each point is first turned into a PointF by FloatPoint.amqi and then mapped into
            // device space.
            result[i] = ToDevicePoint(FloatPoint.amqi(points[i]));
        }
        return result;
    }

    private PointF[] ToPointFsFromIntPoints(IntPoint[] points)
    {
        if (points == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("ێъٸݽईକ୾ุ\u0e88\u0e4a๼จໞବӾ࿺ࡆႦी⹪㏼^兆㩒乄◆⸸匊⎬儎☰Ԑ䠒", 16));
        }
        PointF[] result = new PointF[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            if (Device().abia().Width > 1f && points.Length > 1360)
            {
                result[i] = ToDevicePoint(IntPoint.amqe(points[i]));
            }
            else
            {
                result[i] = IntPoint.amqe(points[i]);
            }
        }
        return result;
    }

    private IntPoint[] ToIntPoints(FloatPoint[] points)
    {
        if (points == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("ۣؑҥশฃ༅᜽ᐿ᳁ඃ࿅༇ᄉ⮋ⳍ㾏൑੓䡕洗༙ᄛḝ⿟㻡ⴣ䲥堧審師޹", 18));
        }
        IntPoint[] result = new IntPoint[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            FloatPoint point = points[i];
            // The int casts truncate toward zero, so 2.7 becomes 2 and -2.7 becomes -2.
            result[i] = new IntPoint((int)point.amqf, (int)point.amqg);
        }
        return result;
    }

    private PointF[] PrependCurrentPoint(PointF[] points)
    {
        if (points == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("ˏѯןՁʓొࢵᆷ≹㾻䪽板趁軃", 7));
        }
        Device().abie();
        // The result is one element longer than the input. An empty input gives a one-element
        // array that holds only the converted current point.
        PointF[] result = new PointF[points.Length + 1];
        result[0] = ToDevicePoint(Device().abie());
        // The copied points are not converted again, so the caller must pass points that are
        // already in device space.
        Array.Copy(points, 0, result, 1, points.Length);
        return result;
    }

    private Matrix ToMatrix(MatrixElements elements)
    {
        // The six values fill the Matrix constructor in the order m11, m12, m21, m22, dx, dy.
        Matrix result = new Matrix(elements.ampc, elements.ampd, elements.ampe, elements.ampf, elements.ampg, elements.amph);
        return result;
    }

    private float ComputeArcAngle(float x1, float y1, float x2, float y2)
    {
        // The length of the vector is needed to normalise its x component before taking the arc
        // cosine. Coincident points return 0.
        double distance = Math.Sqrt(Math.Pow(x2 - x1, 2.0) + Math.Pow(y2 - y1, 2.0));
        float angle = 0f;
        if (distance == 0.0)
        {
            return angle;
        }
        double cosine = (x2 - x1) / distance;
        float radians = (float)Math.Acos(cosine);
        angle = (float)(radians / Math.PI * 180.0);
        if (y2 < y1)
        {
            // Acos alone only yields 0 to 180 degrees, so the sign of the y difference selects the
            // lower half. For example, (0,0) to (0,-1) gives cosine 0, which is 90 degrees,
            // negated to -90.
            angle = -angle;
        }
        // Negative angles wrap into the 0 to 360 range, so -90 becomes 270.
        angle = angle >= 0f ? angle : 360f + angle;
        return angle;
    }

    private PointF ArcEndPoint(Rectangle bounds, Point point)
    {
        PointF startPoint = Device().abie();
        // The same point is passed as both radial endpoints, so the arc starts and ends on the ray
        // toward that point.
        GdiNative.ArcTo(Device().abhv(), bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, point.X, point.Y, point.X, point.Y);
        PointF endPoint = Device().abie();
        // The value read before ArcTo is handed back to Device().abhx, so the caller receives the
        // value ArcTo produced while the earlier state is restored.
        Device().abhx(startPoint);
        return endPoint;
    }

    private Image CreateImageFromRawBits(int offset, uint size, IntPtr record, IntPtr header, ImageSizeRecord imageSize, int usage)
    {
        // The offset is reduced by two ByteSizes.omo units before it is added to the record
        // address. CreateBitmapFromDib and CreateDibHandle make the same adjustment.
        offset -= 2 * ByteSizes.omo;
        IntPtr source = new IntPtr(record.ToInt64() + offset);
        byte[] bits = new byte[size];
        Marshal.Copy(source, bits, 0, bits.Length);
        Bitmap bitmap = new Bitmap(imageSize.amuv, imageSize.amuw, PixelFormat.Format32bppPArgb);
        BitmapData data = new BitmapData();
        Rectangle rect = new Rectangle(0, 0, imageSize.amuv, imageSize.amuw);
        bitmap.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, data);
        // The copy is capped at |stride| times height, so a bit buffer larger than the locked
        // bitmap cannot write past it.
        Marshal.Copy(bits, 0, data.Scan0, Math.Min(bits.Length, Math.Abs(data.Stride) * data.Height));
        bitmap.UnlockBits(data);
        // Rotate180FlipX equals a vertical flip, which turns the bottom-up row order of DIB data
        // into top-down order.
        bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
        MemoryStream memoryStream = new MemoryStream();
        // The image is round-tripped through a PNG stream so that the returned Image does not
        // depend on the bitmap disposed next. GDI+ needs that stream to stay open for the life of
        // the image, which is why it is not disposed here.
        bitmap.Save(memoryStream, ImageFormat.Png);
        bitmap.Dispose();
        Image result = Image.FromStream(memoryStream);
        return result;
    }

    private Bitmap CreateBitmapFromDib(int offset, uint size, IntPtr record, IntPtr header, int usage)
    {
        offset -= 2 * ByteSizes.omo;
        IntPtr source = new IntPtr(record.ToInt64() + offset);
        byte[] bits = new byte[size];
        Marshal.Copy(source, bits, 0, bits.Length);
        // The flag 4 is CBM_INIT, which makes CreateDIBitmap initialise the bitmap from bits. The
        // same header pointer serves as both the BITMAPINFOHEADER and the BITMAPINFO argument, and
        // usage selects RGB or palette colour interpretation.
        IntPtr dib = GdiNative.CreateDIBitmap(Device().abhv(), header, 4u, bits, header, (uint)usage);
        Bitmap bitmap = null;
        if (dib != IntPtr.Zero)
        {
            bitmap = Image.FromHbitmap(dib);
            // The managed clone holds its own pixels, so the GDI handle can be deleted right
            // after.
            bitmap = bitmap.Clone() as Bitmap;
        }
        // When CreateDIBitmap fails, the method returns null.
        GdiNative.DeleteObject(dib);
        return bitmap;
    }

    private IntPtr CreateDibHandle(int offset, uint size, IntPtr record, IntPtr header, int usage)
    {
        offset -= 2 * ByteSizes.omo;
        IntPtr source = new IntPtr(record.ToInt64() + offset);
        byte[] bits = new byte[size];
        Marshal.Copy(source, bits, 0, bits.Length);
        // Unlike CreateBitmapFromDib, this returns the raw GDI bitmap handle, and the caller then
        // owns it and must delete it.
        IntPtr result = GdiNative.CreateDIBitmap(Device().abhv(), header, 4u, bits, header, (uint)usage);
        return result;
    }

    private float GetAbsoluteLength(float length)
    {
        length = Math.Abs(length);
        float deviceLength = ToDeviceSizeY(length);
        // The length is made positive again after conversion because the Y mapping can flip its
        // sign. For example, -10 becomes 10 and is then converted.
        float result = Math.Abs(deviceLength);
        return result;
    }

    private FontHandle CreateFontHandle(Font font)
    {
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("ŐőŗňŕœśŔŖőŔŗśŗőŗœśŔŖőŔŗśŗőŔŖŘŞ", 12));
        }
        FontHandle result = default(FontHandle);
        IntPtr hfont = font.ToHfont();
        // The 1x1 bitmap only provides a Graphics object whose device context the font can be
        // selected into.
        Bitmap bitmap = new Bitmap(1, 1);
        try
        {
            Graphics graphics = Graphics.FromImage(bitmap);
            try
            {
                IntPtr dc = graphics.GetHdc();
                IntPtr oldFont = GdiNative.SelectObject(dc, hfont);
                // The first gpg call passes a zero size and no buffer to learn how many bytes are
                // needed. The second call fills a buffer of that size.
                int size = GdiNative.gpg(dc, 0, IntPtr.Zero);
                if (size != 0)
                {
                    IntPtr buffer = Marshal.AllocHGlobal(size);
                    size = GdiNative.gpg(dc, size, buffer);
                    if (size != 0)
                    {
                        // If either call returns 0, the result stays as default(FontHandle).
                        result = (FontHandle)FillStructFields(buffer, typeof(FontHandle));
                    }
                    Marshal.FreeHGlobal(buffer);
                }
                // The previous font is selected back before hfont is deleted, because GDI does not
                // allow deleting an object that is still selected into a device context.
                GdiNative.SelectObject(dc, oldFont);
                GdiNative.DeleteObject(hfont);
                graphics.ReleaseHdc(dc);
            }
            finally
            {
                if (graphics != null)
                {
                    ((IDisposable)graphics).Dispose();
                }
            }
        }
        finally
        {
            if (bitmap != null)
            {
                ((IDisposable)bitmap).Dispose();
            }
        }
        return result;
    }

    private StringFormat CreateStringFormat(string text, FontHandle fontHandle, ref PointF origin)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("ׯջӛպӵԯӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽ؞֪", 3));
        }
        TextExtent extent = default(TextExtent);
        GdiNative.GetTextExtentPoint32(Device().abhv(), text, text.Length, out extent);
        // The width is measured on the renderer's own device context and converted to device units
        // so that it can shift the origin for centred and right alignment.
        float width = ToDeviceSizeX((float)extent.amqx);
        TA_TEXT_ALIGN align = Device().abih();
        StringFormat stringFormat = StringFormat.GenericTypographic.Clone() as StringFormat;

        if ((align & TA_TEXT_ALIGN.TA_UPDATECP) != 0)
        {
            // With TA_UPDATECP set, the text starts at the converted current point instead of the
            // origin the caller passed in.
            origin = ToDevicePoint(Device().abie());
        }

        // Masking with TA_CENTER isolates the horizontal bits, because TA_RIGHT is a subset of
        // TA_CENTER and TA_LEFT is zero. For TA_RIGHT and a width of 40, origin.X goes from 100 to
        // 60.
        TA_TEXT_ALIGN horizontal = align & TA_TEXT_ALIGN.TA_CENTER;
        if (horizontal == TA_TEXT_ALIGN.TA_CENTER)
        {
            stringFormat.Alignment = StringAlignment.Center;
            origin.X -= width / 2f;
        }
        else if (horizontal == TA_TEXT_ALIGN.TA_RIGHT)
        {
            stringFormat.Alignment = StringAlignment.Far;
            origin.X -= width;
        }
        else if (horizontal == TA_TEXT_ALIGN.TA_LEFT)
        {
            stringFormat.Alignment = StringAlignment.Near;
        }

        // Masking with TA_BASELINE isolates the vertical bits in the same way, with TA_BOTTOM a
        // subset of it and TA_TOP zero.
        TA_TEXT_ALIGN vertical = align & TA_TEXT_ALIGN.TA_BASELINE;
        if (vertical == TA_TEXT_ALIGN.TA_BASELINE)
        {
            Font font = spareResource;
            // The ascent is derived from font design units. For example, at 12 points with an em
            // height of 2048 and a cell ascent of 1854, it is about 10.86, so origin.Y drops by
            // about 11.36.
            float ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
            origin.Y -= ascent + 0.5f;
            stringFormat.LineAlignment = StringAlignment.Center;
        }
        else if (vertical == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            // The bottom offset is the difference of two metrics taken from the FontHandle
            // returned by CreateFontHandle.
            float descent = fontHandle.anae.amqq - fontHandle.anae.amqs;
            origin.Y -= descent;
            stringFormat.LineAlignment = StringAlignment.Far;
        }
        else if (vertical == TA_TEXT_ALIGN.TA_TOP)
        {
            stringFormat.LineAlignment = StringAlignment.Near;
        }

        if ((align & TA_TEXT_ALIGN.TA_RTLREADING) != 0)
        {
            stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        return stringFormat;
    }

    private void DrawTextLine(string text, StringFormat format, RectangleF bounds, FontHandle fontHandle, float[] advances)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("ׯջӛպӵԯӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽ؞֪", 5));
        }
        if (format == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("ׯջӛպӵԯӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽԬӻջݻԷٻԲٽ؞֪", 5));
        }

        Font font;
        if (spareResource == null)
        {
            // When spareResource is unset, the font comes from Device().abhy(), and when that is
            // also null, nothing is drawn.
            font = Device().abhy();
        }
        else
        {
            font = spareResource;
        }

        // When Device().abif() is true, the text is added to the GraphicsPath returned by
        // Device().abib() instead of being painted, and the method returns early.
        if (Device().abif())
        {
            if (font != null)
            {
                Device().abib().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
            }
            return;
        }

        if (font == null)
        {
            return;
        }

        using (Brush brush = new SolidBrush(Device().abii()))
        {
            RectangleF layout = bounds;
            // Per-glyph advances are used only for right-to-left text that is not near-aligned.
            // This step changes the Alignment of the caller's format to Far.
            if (advances != null
                && format.Alignment != StringAlignment.Near
                && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
            {
                float totalWidth = 0f;
                for (int i = 0; i < advances.Length; i++)
                {
                    totalWidth += advances[i];
                }
                if (format.Alignment == StringAlignment.Center)
                {
                    // For centred text, the layout moves right by half the unused width. For
                    // example, a width of 200 with advances totalling 120 shifts X by 40.
                    layout.X += (layout.Width - totalWidth) / 2f;
                }
                format.Alignment = StringAlignment.Far;
            }

            // The worldTransform field takes precedence over Device().abin(), and the overload
            // without an angle is used only when both are zero.
            if (worldTransform != 0f)
            {
                omz().vij(text, font, brush, layout, format, worldTransform);
            }
            else if (Device().abin() != 0f)
            {
                omz().vij(text, font, brush, layout, format, Device().abin());
            }
            else
            {
                omz().vij(text, font, brush, layout, format);
            }
        }

        // This call runs whenever Device().abin() is nonzero, even when worldTransform supplied
        // the angle used above.
        if (Device().abin() != 0f)
        {
            omz().vij(Device().abhw());
        }
    }

    private MAPPING_MODE GetMappingMode()
    {
        int mode = GdiNative.GetMapMode(Device().abhv());
        // The raw value is cast without a check, so the 0 that GetMapMode returns on failure
        // passes through as is.
        return (MAPPING_MODE)mode;
    }

    private byte[] ReadBytesFromPointer(IntPtr source, int length)
    {
        byte[] bytes = new byte[length];
        // A zero pointer yields a zero-filled array of the requested length, and a negative length
        // throws when the array is created.
        if (source != IntPtr.Zero)
        {
            Marshal.Copy(source, bytes, 0, length);
        }
        return bytes;
    }
}
