/*
 * Replays EMF records against a native GDI device context and a drawing surface. Each handler
 * reads a fixed-layout struct from the record pointer with ReadStructure and maps coordinates from
 * logical to device space with LPtoDP. It then draws, changes native DC state, or stores a created
 * Font or TextureBrush at a record-given index through DeviceContext().aazb().ahvz.
 * CreateFontFromRecord leaves its font in the pen field, and DrawGlyphRun draws with that font, so
 * a font record must come before text that should use it. The byte-array readers share a ref
 * offset, so consecutive calls read consecutive fields.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal partial class EmfTextRenderer : EmfRenderBase
{
    /// <summary>
    /// Builds a GDI+ Font from a font record and stores it both in the pen field, where
    /// DrawGlyphRun picks it up, and at slot amrx through ahvz.
    /// </summary>
    private void CreateFontFromRecord(IntPtr recordPtr)
    {
        Type type = typeof(TextRecord);
        TextRecord record = (TextRecord)ReadStructure(recordPtr, type);
        // TrimSignature drops a parenthesised suffix from the face name, so the Font constructor
        // receives only the family name.
        string faceName = TrimSignature(record.amry.amrw);
        float size = record.amry.amrj;
        size = ToLogicalFontSize(size);
        // A size that maps to zero or below creates nothing. The pen field and the indexed slot
        // keep their earlier contents.
        if (size <= 0f)
        {
            return;
        }
        FontStyle fontStyle = FontStyle.Regular;
        if (record.amry.amro)
        {
            fontStyle |= FontStyle.Italic;
        }
        if (record.amry.amrp)
        {
            fontStyle |= FontStyle.Underline;
        }
        if (record.amry.amrq)
        {
            fontStyle |= FontStyle.Strikeout;
        }
        // Only weights strictly above 600 become bold: 700 is bold, but 600 is not.
        if ((int)record.amry.amrn > 600)
        {
            fontStyle |= FontStyle.Bold;
        }
        Font font = null;
        // The Font constructor throws ArgumentException when the family cannot produce the
        // requested style.
        try
        {
            font = new Font(faceName, size, fontStyle);
        }
        catch (ArgumentException ex)
        {
            // Only an exception whose message equals this particular string leads to a retry with
            // Italic. Any other message leaves font null, and that null is what gets stored in pen
            // and in the cache item.
            if (ex.Message == PdfNamedAction.b("EM", 12))
            {
                font = new Font(faceName, size, FontStyle.Italic);
            }
        }
        pen = font;
        FontCacheItem item = new FontCacheItem(font, record.amry);
        int index = record.amrx;
        DeviceContext().aazb().ahvz(item, index);
    }

    /// <summary>
    /// Draws one text-output record. isUnicode selects two bytes per character decoded as UTF-16,
    /// or one byte per character decoded as UTF-8.
    /// </summary>
    private void DrawGlyphRun(IntPtr recordPtr, bool isUnicode)
    {
        Type type = typeof(DrawTextRecord);
        DrawTextRecord record = (DrawTextRecord)ReadStructure(recordPtr, type);
        RectangleF bounds = MetafileStream.amjy(record.amrz);
        PointF reference = PointRect.amji(record.amsd.amse);
        // Only a reference point with negative Y and non-negative X triggers this aaze call, which
        // passes the negated aazu() value.
        if (reference.Y < 0f && reference.X >= 0f)
        {
            DeviceContext().aaze(-DeviceContext().aazu());
        }
        PointF devicePoint = ToDevicePoint(reference);
        int charCount = record.amsd.amsf;
        // Subtracting 2 * ojp rebases the record's stored text offset onto recordPtr before the
        // bytes are copied.
        int offset = record.amsd.amsg - 2 * EmfRenderBase.ojp;
        IntPtr textPtr = new IntPtr(recordPtr.ToInt64() + offset);
        int byteCount = isUnicode ? charCount * 2 : charCount;
        byte[] textBytes = new byte[byteCount];
        Marshal.Copy(textPtr, textBytes, 0, byteCount);
        float[] widths = null;
        // A zero spacing offset means there is no per-character advance array, and widths stays
        // null.
        if (record.amsd.amsj > 0)
        {
            offset = record.amsd.amsj - 2 * EmfRenderBase.ojp;
            IntPtr spacingPtr = new IntPtr(recordPtr.ToInt64() + offset);
            int[] spacing = new int[charCount];
            Marshal.Copy(spacingPtr, spacing, 0, charCount);
            widths = new float[spacing.Length];
            for (int i = 0; i < spacing.Length; i++)
            {
                // Each advance becomes a device length through ToDeviceLengthX. That method
                // subtracts the mapped origin, so a translation in the mapping does not distort
                // the widths.
                widths[i] = ToDeviceLengthX((float)spacing[i]);
            }
        }
        string text = isUnicode ? Encoding.Unicode.GetString(textBytes) : Encoding.UTF8.GetString(textBytes);
        // Returning here happens before any StringFormat exists, so nothing is left undisposed.
        if (text == null || text.Length == 0)
        {
            return;
        }
        // The font from the most recent CreateFontFromRecord wins. Without one, the context's
        // aazf() font is used.
        Font font = pen != null ? pen : DeviceContext().aazf();
        FontMetricsInfo metrics = GetFontMetrics(font);
        PointF location = devicePoint;
        // CreateStringFormat may move location through ref, and the box then starts at the
        // adjusted point.
        StringFormat format = CreateStringFormat(text, metrics, ref location);
        bounds.Location = location;
        ETO options = (ETO)record.amsd.amsh;
        // When neither OPAQUE nor CLIPPED is set, the text may overflow the box: no clipping, no
        // wrapping and no trimming.
        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
        {
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }
        else
        {
            MetafileStream.amjy(record.amsd.amsi);
            format.FormatFlags &= ~StringFormatFlags.NoClip;
            // For OPAQUE, the box is filled with a solid brush in the aazr() color before the text
            // is drawn, so the text lands on that background.
            if ((options & ETO.OPAQUE) != 0)
            {
                Brush brush = new SolidBrush(DeviceContext().aazr());
                try
                {
                    oka().vaq(brush, new RectangleF[1] { bounds });
                }
                finally
                {
                    if (brush != null)
                    {
                        ((IDisposable)brush).Dispose();
                    }
                }
            }
        }
        // With GLYPH_INDEX, the characters are glyph ids and are mapped back to characters through
        // the font's glyph map.
        if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
        {
            text = ConvertGlyphs(text, font);
        }
        if ((options & ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        // Text made only of whitespace draws nothing. Otherwise the untrimmed text is drawn, so
        // leading and trailing spaces still affect the layout.
        string trimmed = text.Trim();
        if (!string.IsNullOrEmpty(trimmed))
        {
            DrawString(text, format, bounds, metrics, widths);
            // The vertical extent of the drawn box is reported to Pen().yso only when it has
            // positive height.
            if (bounds.Height > 0f)
            {
                PointF top = bounds.Location;
                VerticalSpan span = new VerticalSpan(top.Y, bounds.Height);
                Pen().yso(span);
            }
            // When bit 1 of aazo() is set, the same text is also replayed on the native DC with
            // ExtTextOut, using the record's original logical origin and its spacing array.
            if (((int)DeviceContext().aazo() & 1) > 0)
            {
                offset = record.amsd.amsj - 2 * EmfRenderBase.ojp;
                IntPtr spacingPtr = new IntPtr(recordPtr.ToInt64() + offset);
                PointRect origin = record.amsd.amse;
                bool result = GdiNative.ExtTextOut(DeviceContext().aazc(), origin.amjf, origin.amjg, record.amsd.amsh, ref record.amsd.amsi, text, charCount, spacingPtr);
                EmfRenderBase.__n4a44dc15364204a80fe80e90(result);
            }
        }
        format.Dispose();
    }

    /// <summary>
    /// Builds a bitmap from the record's header and bits and stores it as a TextureBrush at slot
    /// amsk. A null bitmap leaves the slot untouched.
    /// </summary>
    private void DrawBitmapRecord(IntPtr recordPtr)
    {
        Type type = typeof(BitmapRecord);
        BitmapRecord record = (BitmapRecord)ReadStructure(recordPtr, type);
        int offset = record.amsm;
        // As in DrawGlyphRun, the header offset is rebased onto recordPtr by subtracting 2 * ojp.
        offset -= 2 * EmfRenderBase.ojp;
        IntPtr headerPtr = new IntPtr(recordPtr.ToInt64() + offset);
        type = typeof(ImageSizeRecord);
        ImageSizeRecord size = (ImageSizeRecord)ReadStructure(headerPtr, type);
        int usage = record.amso;
        uint bitsSize = record.amsp;
        Bitmap bitmap = CreateBitmap(usage, bitsSize, recordPtr, headerPtr, record.amsl);
        if (bitmap == null)
        {
            return;
        }
        TextureBrush brush = new TextureBrush(bitmap);
        int index = record.amsk;
        DeviceContext().aazb().ahvz(brush, index);
    }

    private void SetStretchMode(IntPtr recordPtr)
    {
        Type type = typeof(StretchModeRecord);
        StretchModeRecord record = (StretchModeRecord)ReadStructure(recordPtr, type);
        GdiNative.SetStretchBltMode(DeviceContext().aazc(), record.amjs);
    }

    /// <summary>
    /// The layout record shares StretchModeRecord's shape, and its single amjs value goes straight
    /// to SetLayout.
    /// </summary>
    private void SetLayoutMode(IntPtr recordPtr)
    {
        Type type = typeof(StretchModeRecord);
        StretchModeRecord record = (StretchModeRecord)ReadStructure(recordPtr, type);
        GdiNative.SetLayout(DeviceContext().aazc(), record.amjs);
    }

    /// <summary>
    /// Strokes a zero-length line whose two ends are the same device point, using a pen built from
    /// the record's Win32 color value.
    /// </summary>
    private void DrawPenLine(IntPtr recordPtr)
    {
        Type type = typeof(PenRecord);
        PenRecord record = (PenRecord)ReadStructure(recordPtr, type);
        Color color = ColorTranslator.FromWin32(record.amsr);
        PointF pointF = ToDevicePoint(PointRect.amji(record.amsq));
        PointF[] array = new PointF[2] { pointF, pointF };
        Pen pen = new Pen(color);
        try
        {
            oka().vaq(pen, array);
        }
        finally
        {
            if (pen != null)
            {
                ((IDisposable)pen).Dispose();
            }
        }
    }

    private void ClearMetaRegion(IntPtr recordPtr)
    {
        GdiNative.SetMetaRgn(DeviceContext().aazc());
    }

    /// <summary>
    /// Maps each character code through the composite font's glyph map and keeps the glyph's acil
    /// value, so the output length always equals the input length.
    /// </summary>
    private string ConvertGlyphs(string text, Font font)
    {
        CompositeFont compositeFont = new CompositeFont(font, font.Size, CompositeFontType.Type0);
        ((FontLayoutBase)compositeFont).__n19581e27de7ced00ff1ce50b();
        GlyphMap glyphMap = compositeFont.rnt();
        string result = string.Empty;
        string source = text;
        for (int i = 0; i < source.Length; i++)
        {
            char ch = source[i];
            GlyphInfo glyph = glyphMap.yuk((int)ch);
            result += (char)glyph.acil;
        }
        return result;
    }

    /// <summary>
    /// Cuts the name at the first '(' and trims it, so "Arial (Bold)" becomes "Arial". A '(' at
    /// index 0 leaves the name unchanged.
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

    private void ScanRecordBytes(byte[] data, EmfPlusRecordType recordType)
    {
        for (int i = 0; i < data.Length; i++)
        {
        }
    }

    /// <summary>
    /// Returns the struct boxed as ValueType. Callers cast it to the record type they passed in.
    /// </summary>
    private ValueType ReadStructure(IntPtr ptr, Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("EM", 8));
        }
        return (ValueType)Marshal.PtrToStructure(ptr, type);
    }

    /// <summary>
    /// Fills a struct field by field from unmanaged memory, in the order GetFields returns the
    /// fields. The last uint field read gives the element count of the next array field. For
    /// example, fields {uint n = 3; int[] items} read three ints after n. If no uint has been read
    /// yet, an array field gets zero elements.
    /// </summary>
    private ValueType ReadStructureFields(IntPtr ptr, ValueType value)
    {
        // SetValue on a struct must act on the boxed copy, and the changed box is unboxed at the
        // end. Setting fields on value directly would change a temporary copy.
        object boxed = value;
        Type type = value.GetType();
        IntPtr intPtr = new IntPtr(ptr.ToInt64());
        FieldInfo[] fields = type.GetFields();
        uint count = 0u;
        for (int i = 0; i < fields.Length; i++)
        {
            FieldInfo fieldInfo = fields[i];
            Type fieldType = fieldInfo.FieldType;
            if (fieldType.IsArray)
            {
                Type elementType = fieldType.GetElementType();
                int elementSize = Marshal.SizeOf(elementType);
                ArrayList arrayList = new ArrayList();
                for (int j = 0; j < (long)count; j++)
                {
                    object item = Marshal.PtrToStructure(intPtr, elementType);
                    arrayList.Add(item);
                    intPtr = new IntPtr(intPtr.ToInt64() + elementSize);
                }
                Array values = arrayList.ToArray(elementType);
                fieldInfo.SetValue(boxed, values, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
            }
            else
            {
                object fieldValue = Marshal.PtrToStructure(intPtr, fieldType);
                fieldInfo.SetValue(boxed, fieldValue, BindingFlags.Public, null, CultureInfo.InvariantCulture);
                if (fieldType == typeof(uint))
                {
                    count = (uint)fieldValue;
                }
                int fieldSize = Marshal.SizeOf(fieldType);
                intPtr = new IntPtr(intPtr.ToInt64() + fieldSize);
            }
        }
        value = (ValueType)boxed;
        return value;
    }

    /// <summary>
    /// Truncates toward zero before mapping, so (3.7, -1.2) is sent to LPtoDP as (3, -1) and any
    /// fraction is lost.
    /// </summary>
    private PointF ToDevicePoint(PointF point)
    {
        Point devicePoint = Point.Truncate(point);
        PointRect[] array = new PointRect[1] { PointRect.amji(devicePoint) };
        GdiNative.LPtoDP(DeviceContext().aazc(), array, 1);
        devicePoint = PointRect.amjh(array[0]);
        return devicePoint;
    }

    public RectangleF ToDeviceRect(RectangleF rect)
    {
        RectangleF empty = RectangleF.Empty;
        empty.Location = ToDevicePoint(rect.Location);
        empty.Width = ToDeviceLengthX(rect.Width);
        empty.Height = ToDeviceLengthY(rect.Height);
        return empty;
    }

    /// <summary>
    /// Maps the point (value, value) and keeps only X, so the result includes the mapping's
    /// translation, unlike ToDeviceLengthX.
    /// </summary>
    private float ToDeviceX(float value)
    {
        Point point = new Point((int)value, (int)value);
        PointRect[] array = new PointRect[1] { PointRect.amji(point) };
        GdiNative.LPtoDP(DeviceContext().aazc(), array, 1);
        point = PointRect.amjh(array[0]);
        return point.X;
    }

    private float ToDeviceY(float value)
    {
        Point point = new Point((int)value, (int)value);
        PointRect[] array = new PointRect[1] { PointRect.amji(point) };
        GdiNative.LPtoDP(DeviceContext().aazc(), array, 1);
        point = PointRect.amjh(array[0]);
        return point.Y;
    }

    /// <summary>
    /// Computes a length as the difference of two mapped points. If the mapping doubles coordinates
    /// and adds 10, a value of 5 maps to 20 and 0 maps to 10, giving 10.
    /// </summary>
    private float ToDeviceLengthX(float value)
    {
        PointF pointF = new PointF(value, value);
        PointF pointF2 = ToDevicePoint(pointF);
        PointF origin = ToDevicePoint(PointF.Empty);
        float num = pointF2.X - origin.X;
        return num;
    }

    private float ToDeviceLengthY(float value)
    {
        PointF pointF = new PointF(value, value);
        PointF pointF2 = ToDevicePoint(pointF);
        PointF origin = ToDevicePoint(PointF.Empty);
        float num = pointF2.Y - origin.Y;
        return num;
    }

    /// <summary>
    /// The inverse of ToDevicePoint through DPtoLP, with the same truncation to whole units.
    /// </summary>
    private PointF ToLogicalPoint(PointF point)
    {
        Point logicalPoint = Point.Truncate(point);
        PointRect[] array = new PointRect[1] { PointRect.amji(logicalPoint) };
        GdiNative.DPtoLP(DeviceContext().aazc(), array, 1);
        logicalPoint = PointRect.amjh(array[0]);
        return logicalPoint;
    }

    private float ToLogicalLengthX(float value)
    {
        PointF pointF = new PointF(value, value);
        PointF pointF2 = ToLogicalPoint(pointF);
        PointF origin = ToLogicalPoint(PointF.Empty);
        float num = pointF2.X - origin.X;
        return num;
    }

    private float ToLogicalLengthY(float value)
    {
        PointF pointF = new PointF(value, value);
        PointF pointF2 = ToLogicalPoint(pointF);
        PointF origin = ToLogicalPoint(PointF.Empty);
        float num = pointF2.Y - origin.Y;
        return num;
    }

    private RectangleF ToLogicalRect(RectangleF rect)
    {
        RectangleF empty = RectangleF.Empty;
        empty.Location = ToLogicalPoint(rect.Location);
        empty.Width = ToLogicalLengthX(rect.Width);
        empty.Height = ToLogicalLengthY(rect.Height);
        return empty;
    }

    /// <summary>
    /// Reads four consecutive Int32 values from the shared offset, each step ojp bytes, and leaves
    /// offset just past the last one. BitConverter throws if fewer bytes remain.
    /// </summary>
    private MetafileStream ReadRawRectangle(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("EM", 2));
        }
        int step = EmfRenderBase.ojp;
        int value = BitConverter.ToInt32(data, offset);
        offset += step;
        int value2 = BitConverter.ToInt32(data, offset);
        offset += step;
        int value3 = BitConverter.ToInt32(data, offset);
        offset += step;
        int value4 = BitConverter.ToInt32(data, offset);
        offset += step;
        return new MetafileStream(value, value2, value3, value4);
    }

    /// <summary>
    /// Reads count Int32 values in machine byte order from the shared offset. A count of zero
    /// returns an empty array and leaves offset unchanged.
    /// </summary>
    private int[] ReadIntArray(byte[] data, int count, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("EM", 13));
        }
        int[] array = new int[count];
        for (int i = 0; i < count; i++)
        {
            int value = BitConverter.ToInt32(data, offset);
            offset += EmfRenderBase.ojp;
            array[i] = value;
        }
        return array;
    }

    private Point[] ReadPointArray(byte[] data, int count, ref int offset, bool transform)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("EM", 5));
        }
        Point[] array = new Point[count];
        for (int i = 0; i < count; i++)
        {
            int x = ReadCoordinate(data, ref offset, transform);
            int y = ReadCoordinate(data, ref offset, transform);
            Point point = new Point(x, y);
            // Points are converted to device space whenever transform is false. With transform
            // true, they are converted only when aazh() is wider than 1 and the array holds more
            // than 1360 points. Otherwise the raw coordinates from ReadCoordinate are kept.
            if (!transform || (DeviceContext().aazh().Width > 1f && count > 1360))
            {
                array[i] = Point.Truncate(ToDevicePoint(point));
            }
            else
            {
                array[i] = point;
            }
        }
        return array;
    }
}
