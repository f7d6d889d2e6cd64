/*
 * Plays back individual metafile records that sit in unmanaged memory. Each handler marshals the
 * record at the pointer into a structure and finds its embedded bitmap header, pixel bits or text
 * by offsets stored in the record. It converts logical coordinates to device space and passes the
 * result to drawing, GDI or device-context calls. Handlers share the current font in yro, the
 * device context from GetDeviceContext, and brush and pen caches that receive the vertical extent
 * of drawn areas. Helpers at the end map characters to glyph indices, trim font names, marshal
 * structures and transform points through LPtoDP.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal partial class EmfRecordRenderer : DataSizes
{
    #region playback methods

    private void DrawBitmapRecord(IntPtr data)
    {
        DrawImageRecord record = (DrawImageRecord) ReadStructure(data, typeof(DrawImageRecord));
        int headerOffset = record.ygg;
        // Stored offsets count from a point 2 * DataSizes.kmp bytes before data, so that span is
        // subtracted before adding to data; if kmp were 4, an offset of 76 would land 68 bytes
        // past data.
        int offset = headerOffset - 2 * DataSizes.kmp;
        IntPtr bitmapInfo = new IntPtr(data.ToInt64() + offset);
        ImageInfo2 info = (ImageInfo2) ReadStructure(bitmapInfo, typeof(ImageInfo2));
        int bitsOffset = record.ygi;
        uint bitsSize = record.ygj;
        RectangleF source = new RectangleF((float) record.ygc, (float) record.ygd, (float) record.yge, (float) record.ygf);
        RectangleF destination = new RectangleF((float) record.yga, (float) record.ygb, (float) record.ygm, (float) record.ygn);
        // Both rectangles go through the device transform and are then truncated to whole pixels,
        // so fractions are dropped, e.g. a device X of 10.7 becomes 10.
        destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
        source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
        DrawBitmap(bitsOffset, bitsSize, data, bitmapInfo, destination, source, (RASTER_CODE) record.ygl, record.ygk);
    }

    private void DrawBitmapAltRecord(IntPtr data)
    {
        DrawImageAltRecord record = (DrawImageAltRecord) ReadStructure(data, typeof(DrawImageAltRecord));
        int headerOffset = record.ygz;
        int offset = headerOffset - 2 * DataSizes.kmp;
        IntPtr bitmapInfo = new IntPtr(data.ToInt64() + offset);
        ImageInfo2 info = (ImageInfo2) ReadStructure(bitmapInfo, typeof(ImageInfo2));
        int bitsOffset = record.yhb;
        uint bitsSize = record.yhc;
        RectangleF source = new RectangleF((float) record.ygu, (float) record.ygv, (float) record.ygr, (float) record.ygs);
        // Source and destination are built from the same width and height fields, so this record
        // copies the bitmap at its own size without stretching.
        RectangleF destination = new RectangleF((float) record.ygp, (float) record.ygq, (float) record.ygr, (float) record.ygs);
        destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
        source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
        DrawBitmap(bitsOffset, bitsSize, data, bitmapInfo, destination, source, record.ygt, record.ygy);
    }

    private void DrawBitmapRectRecord(IntPtr data)
    {
        DrawImageRectRecord record = (DrawImageRectRecord) ReadStructure(data, typeof(DrawImageRectRecord));
        int headerOffset = record.yho;
        int offset = headerOffset - 2 * DataSizes.kmp;
        IntPtr bitmapInfo = new IntPtr(data.ToInt64() + offset);
        ImageInfo2 info = (ImageInfo2) ReadStructure(bitmapInfo, typeof(ImageInfo2));
        int bitsOffset = record.yhq;
        uint bitsSize = record.yhr;
        RectangleF source = new RectangleF((float) record.yhj, (float) record.yhk, (float) record.yhs, (float) record.yht);
        RectangleF destination = new RectangleF((float) record.yhe, (float) record.yhf, (float) record.yhg, (float) record.yhh);
        destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
        source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
        DrawBitmap(bitsOffset, bitsSize, data, bitmapInfo, destination, source, record.yhi, record.yhn);
    }

    private void DrawTiledImage(IntPtr data)
    {
        Bitmap mask = null;
        DrawImageTiledRecord record = (DrawImageTiledRecord) ReadStructure(data, typeof(DrawImageTiledRecord));
        int headerOffset = record.yif;
        int offset = headerOffset - 2 * DataSizes.kmp;
        IntPtr bitmapInfo = new IntPtr(data.ToInt64() + offset);
        int bitsOffset = record.yih;
        uint bitsSize = record.yii;
        Bitmap image = null;
        // The image is decoded only when both its offset and its size are positive; otherwise
        // image stays null and nothing is drawn below.
        if (bitsOffset > 0 && bitsSize > 0)
        {
            image = CreateBitmapFromDib(bitsOffset, bitsSize, data, bitmapInfo, record.yie);
        }

        headerOffset = record.yim;
        offset = headerOffset - 2 * DataSizes.kmp;
        bitmapInfo = new IntPtr(data.ToInt64() + offset);
        ReadStructure(bitmapInfo, typeof(ImageInfo2));
        bitsOffset = record.yio;
        bitsSize = record.yip;
        if (bitsOffset > 0 && bitsSize > 0)
        {
            // The mask is decoded with a fixed last argument of 1, where the image uses the
            // record's own value.
            mask = CreateBitmapFromDib(bitsOffset, bitsSize, data, bitmapInfo, 1);
        }

        Rectangle destination = new Rectangle(record.yhv, record.yhw, record.yhx, record.yhy);
        // Source and mask rectangles take their width and height from the destination, so each
        // region covers the same area.
        Rectangle source = new Rectangle(record.yia, record.yib, record.yhx, record.yhy);
        Rectangle maskSource = new Rectangle(record.yij, record.yik, record.yhx, record.yhy);
        destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
        source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
        maskSource = Rectangle.Truncate(LogicalToDeviceRectangle(maskSource));

        // The destination's vertical span goes to the brush cache before the null-image check, so
        // the cache is updated even when no image is drawn.
        if (destination.Height > 0)
        {
            Point location = destination.Location;
            Interval interval = new Interval((float) location.Y, (float) destination.Height);
            GetBrushCache().mom(interval);
        }

        // Without an image, only the decoded mask (if any) needs releasing.
        if (image == null)
        {
            mask?.Dispose();
            return;
        }

        // The image is drawn with the record's raster value and then disposed, along with the
        // mask.
        kna().adyh(image, GetDeviceContext().aeam(), destination, source, (uint) record.yhz);
        image.Dispose();
        if (mask != null)
        {
            mask.Dispose();
        }
    }

    private void RenderFontRecord(nint data)
    {
        FontStyle style = default;
        Font font = null;
        FontRecord record = (FontRecord) ReadStructure(data, typeof(FontRecord));
        // Anything from the first '(' onward is removed from the face name before the Font is
        // built.
        string familyName = TrimSignature(record.yjf.yjd);
        float size = record.yjf.yiq;
        size = AbsoluteLogicalLength(size);
        // A size that is zero or negative after conversion ends the method, leaving yro and the
        // device context unchanged.
        if (size <= 0)
        {
            return;
        }

        style = FontStyle.Regular;
        if (record.yjf.yiv)
        {
            style |= FontStyle.Italic;
        }

        // Only weights above 600 count as bold; 700 turns bold on, 600 does not.
        if ((int) record.yjf.yiu > 600)
        {
            style |= FontStyle.Bold;
        }

        if (record.yjf.yix)
        {
            style |= FontStyle.Strikeout;
        }

        if (record.yjf.yiw)
        {
            style |= FontStyle.Underline;
        }

        // new Font throws ArgumentException when the family cannot take the requested style. For
        // one specific message it retries with Italic alone; for any other message font stays
        // null.
        try
        {
            font = new Font(familyName, size, style);
        }
        catch (ArgumentException exception)
        {
            if (exception.Message == PdfICCColor.b("", 13))
            {
                font = new Font(familyName, size, FontStyle.Italic);
            }
        }

        // yro becomes the font that RenderTextRecord uses; the entry is also passed to the device
        // context's aeah() object under the record's index.
        yro = font;
        FontEntry entry = new FontEntry(font, record.yjf);
        int index = record.yje;
        GetDeviceContext().aeah().yuc(entry, index);
    }

    private void RenderTextRecord(IntPtr data, bool unicode)
    {
        DrawStringRecord record = (DrawStringRecord) ReadStructure(data, typeof(DrawStringRecord));
        RectangleF bounds = BoundsReader.ybf(record.yjg);
        PointF reference = NativePoint.yap(record.yjk.yjl);
        // Only a reference point with negative Y and non-negative X triggers the aeak call, with
        // the negated aeba value.
        if (reference.Y < 0 && reference.X >= 0)
        {
            GetDeviceContext().aeak(-GetDeviceContext().aeba());
        }

        PointF origin = TransformPoint(reference);
        int charCount = record.yjk.yjm;
        int offset = record.yjk.yjn - 2 * DataSizes.kmp;
        IntPtr textPtr = new IntPtr(data.ToInt64() + offset);
        // Unicode records hold two bytes per character, so 5 characters copy 10 bytes; otherwise 5
        // characters copy 5 bytes.
        int byteCount = unicode ? charCount * 2 : charCount;
        byte[] textBytes = new byte[byteCount];
        Marshal.Copy(textPtr, textBytes, 0, byteCount);
        int[] spacing = null;
        float[] widths = null;
        // A spacing offset of zero means the record has no spacing array. When present, one int
        // per character is read and each is converted to a device width.
        if (record.yjk.yjq > 0)
        {
            offset = record.yjk.yjq - 2 * DataSizes.kmp;
            IntPtr spacingPtr = new IntPtr(data.ToInt64() + offset);
            spacing = new int[charCount];
            Marshal.Copy(spacingPtr, spacing, 0, charCount);
            int count = spacing.Length;
            widths = new float[count];
            for (int index = 0; index < count; ++index)
            {
                widths[index] = LogicalToDeviceWidth((float) spacing[index]);
            }
        }

        string text;
        if (unicode)
        {
            text = Encoding.Unicode.GetString(textBytes);
        }
        else
        {
            // Non-Unicode text is decoded as UTF-8.
            text = Encoding.UTF8.GetString(textBytes);
        }

        // Empty text returns here, before a StringFormat is created, so nothing needs disposing.
        if (text == null || text.Length == 0)
        {
            return;
        }

        Font font;
        // If no font record has been played yet, the device context's own font is used.
        if (yro == null)
        {
            font = GetDeviceContext().aeal();
        }
        else
        {
            font = yro;
        }

        FontHandle fontHandle = GetFontMetricsHandle(font);
        PointF location = origin;
        // GetStringFormat may move location through ref, and the bounds rectangle is moved to that
        // adjusted point.
        StringFormat format = GetStringFormat(text, fontHandle, ref location);
        bounds.Location = location;
        ETO options = (ETO) record.yjk.yjo;
        // With OPAQUE or CLIPPED, clipping to the bounds stays on. With OPAQUE, the bounds are
        // also filled with the aeax colour before the text is drawn.
        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) != 0)
        {
            BoundsReader.ybf(record.yjk.yjp);
            format.FormatFlags &= ~StringFormatFlags.NoClip;
            if ((options & ETO.OPAQUE) != 0)
            {
                Brush brush = new SolidBrush(GetDeviceContext().aeax());
                try
                {
                    kna().adyh(brush, new RectangleF[]
                    {
                        bounds
                    });
                }
                finally
                {
                    if (brush != null)
                    {
                        brush.Dispose();
                    }
                }
            }
        }
        else
        {
            // Without either option, clipping, wrapping and trimming are all turned off, so the
            // text can run past its bounds on one line.
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }

        // With GLYPH_INDEX, each character is replaced by its glyph index from the font before
        // drawing.
        if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
        {
            text = MapTextToGlyphs(text, font);
        }

        if ((options & ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        // Text made only of whitespace is not drawn, but the format is still disposed at the end.
        string trimmed = text.Trim();
        if (!string.IsNullOrEmpty(trimmed))
        {
            DrawString(text, format, bounds, fontHandle, widths);
            if (bounds.Height > 0)
            {
                PointF boundsLocation = bounds.Location;
                VerticalSpanF span = new VerticalSpanF(boundsLocation.Y, bounds.Height);
                GetPenCache().tzq(span);
            }

            // When the low bit of aeau is set, the text is also sent to GDI ExtTextOut with the
            // record's untransformed point, options and rectangle. The string passed may already
            // be glyph-mapped.
            if (((int) GetDeviceContext().aeau() & 1) > 0)
            {
                offset = record.yjk.yjq - 2 * DataSizes.kmp;
                IntPtr spacingPtr = new IntPtr(data.ToInt64() + offset);
                NativePoint point = record.yjk.yjl;
                bool result = GdiNative.ExtTextOut(GetDeviceContext().aeai(), point.yam, point.yan, record.yjk.yjo, ref record.yjk.yjp, text, charCount, spacingPtr);
                DataSizes.__n4a44dc15364204a80fe80e90(result);
            }
        }

        format.Dispose();
    }

    private void DrawTextureBrushRecord(IntPtr data)
    {
        TextureBrushRecord record = (TextureBrushRecord) ReadStructure(data, typeof(TextureBrushRecord));
        int headerOffset = record.yjt;
        int offset = headerOffset - 2 * DataSizes.kmp;
        IntPtr bitmapInfo = new IntPtr(data.ToInt64() + offset);
        ImageInfo2 info = (ImageInfo2) ReadStructure(bitmapInfo, typeof(ImageInfo2));
        int bitsOffset = record.yjv;
        uint bitsSize = record.yjw;
        // Math.Abs keeps the height positive even when the header stores a negative height value.
        Rectangle imageBounds = new Rectangle(0, 0, info.yfg, Math.Abs(info.yfh));
        Bitmap image = CreateBitmapFromDib(bitsOffset, bitsSize, data, bitmapInfo, record.yjs);
        // A brush is stored at the record's index only when the bitmap decodes; on failure nothing
        // is stored.
        if (image != null)
        {
            TextureBrush brush = new TextureBrush(image);
            int index = record.yjr;
            GetDeviceContext().aeah().yuc(brush, index);
        }
    }

    private void SetStretchModeRecord(nint data)
    {
        // The record is read through the BkModeRecord layout, and its yaz value is passed to
        // SetStretchBltMode.
        BkModeRecord record = (BkModeRecord) ReadStructure(data, typeof(BkModeRecord));
        GdiNative.SetStretchBltMode(GetDeviceContext().aeai(), record.yaz);
    }

    private void SetLayoutRecord(nint data)
    {
        // The same BkModeRecord layout supplies the value passed to SetLayout.
        BkModeRecord record = (BkModeRecord) ReadStructure(data, typeof(BkModeRecord));
        GdiNative.SetLayout(GetDeviceContext().aeai(), record.yaz);
    }

    private void DrawPenLine(nint data)
    {
        PenRecord2 record = (PenRecord2) ReadStructure(data, typeof(PenRecord2));
        // FromWin32 reads the value as a GDI COLORREF, with red in the low byte.
        Color color = ColorTranslator.FromWin32(record.yjy);
        PointF point = TransformPoint(NativePoint.yap(record.yjx));
        // Both ends are the same transformed point, so a single-point line is drawn with a
        // one-pixel pen that is disposed by the using block.
        PointF[] points = new PointF[]
        {
            point,
            point
        };
        using (Pen pen = new Pen(color))
        {
            kna().adyh(pen, points);
        }
    }

    private void SetMetaRegion(nint data)
    {
        GdiNative.SetMetaRgn(GetDeviceContext().aeai());
    }
    #endregion

    #region utility methods

    /// <summary>
    /// Builds a Type0 composite font from the given font and replaces each character by the ito
    /// value of its glyph entry, so the result has the same length as the input.
    /// </summary>
    private string MapTextToGlyphs(string text, Font font)
    {
        CompositeFontBuilder builder = new CompositeFontBuilder(font, font.Size, CompositeFontType.Type0);
        ((PdfFontBase2) builder).__n19581e27de7ced00ff1ce50b();
        GlyphMap glyphMap = builder.dvv();
        string result = string.Empty;
        for (int index = 0; index < text.Length; ++index)
        {
            char character = text[index];
            GlyphEntry glyph = glyphMap.afjt(character);
            result += (char) glyph.ito;
        }

        return result;
    }

    /// <summary>
    /// Cuts the name at the first '(' and trims the remainder, e.g. "Arial (TrueType)" becomes
    /// "Arial". A '(' at position 0, or no '(' at all, returns the name unchanged.
    /// </summary>
    private string TrimSignature(string name)
    {
        int index = name.IndexOf('(');
        if (index > 0)
        {
            name = name.Substring(0, index);
            name = name.Trim();
        }

        return name;
    }

    private void ScanEmfPlusBytes(byte[] data, EmfPlusRecordType recordType)
    {
    }

    /// <summary>
    /// PtrToStructure builds a new boxed structure from the memory at data; a null type throws
    /// first.
    /// </summary>
    private ValueType ReadStructure(nint data, Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException(PdfICCColor.b("", 11));
        }

        return (ValueType) Marshal.PtrToStructure(data, type);
    }

    /// <summary>
    /// Reads public fields one after another from data in the order GetFields returns them,
    /// advancing by each field's marshalled size. Work is done on a boxed copy so the assignments
    /// survive, and the copy is returned.
    /// </summary>
    private ValueType ReadStructureFields(IntPtr data, ValueType target)
    {
        object boxed = target;
        Type type = target.GetType();
        IntPtr current = new IntPtr(data.ToInt64());
        FieldInfo[] fields = type.GetFields();
        uint count = 0;
        for (int fieldIndex = 0; fieldIndex < fields.Length; ++fieldIndex)
        {
            FieldInfo field = fields[fieldIndex];
            Type fieldType = field.FieldType;
            if (fieldType.IsArray)
            {
                Type elementType = fieldType.GetElementType();
                int elementSize = Marshal.SizeOf(elementType);
                ArrayList items = new ArrayList();
                // An array field takes as many elements as the last uint field read before it. If
                // the last uint read was 3, three elements follow; an array before any uint field
                // gets none.
                for (int itemIndex = 0; itemIndex < (long) count; ++itemIndex)
                {
                    object item = Marshal.PtrToStructure(current, elementType);
                    items.Add(item);
                    current = new IntPtr(current.ToInt64() + elementSize);
                }

                Array values = items.ToArray(elementType);
                field.SetValue(boxed, values, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
            }
            else
            {
                object value = Marshal.PtrToStructure(current, fieldType);
                field.SetValue(boxed, value, BindingFlags.Public, null, CultureInfo.InvariantCulture);
                if (fieldType == typeof(uint))
                {
                    count = (uint) value;
                }

                int size = Marshal.SizeOf(fieldType);
                current = new IntPtr(current.ToInt64() + size);
            }
        }

        target = (ValueType) boxed;
        return target;
    }

    /// <summary>
    /// Truncates the point toward zero, maps it with LPtoDP and returns whole device coordinates,
    /// so (3.9, -2.5) is mapped as (3, -2).
    /// </summary>
    private PointF TransformPoint(PointF point)
    {
        Point truncated = Point.Truncate(point);
        NativePoint[] points = new NativePoint[]
        {
            NativePoint.yap(truncated)
        };
        GdiNative.LPtoDP(GetDeviceContext().aeai(), points, 1);
        truncated = NativePoint.yao(points[0]);
        return truncated;
    }

    #endregion
}
