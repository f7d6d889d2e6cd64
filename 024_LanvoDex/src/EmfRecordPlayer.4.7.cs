/*
 * Replays EMF records for fonts, text output, pattern brushes, GDI modes and coordinate
 * conversion, reading each record by marshalling a structure from the record pointer. Font and
 * brush records build GDI+ objects and store them in the graphics context's object table under the
 * record's object index. Text records use the font stored as CurrentFont, falling back to the
 * context font. Point, length and rectangle conversions all go through the context's HDC with
 * LPtoDP or DPtoLP, so they depend on that DC's current mapping state.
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

internal partial class EmfRecordPlayer : RenderBase
{
    /// <summary>
    /// Builds a GDI+ font from a LOGFONT record and stores it both as CurrentFont and in the object
    /// table slot named by the record. If the converted height is zero or negative, it returns
    /// before touching either, so the slot keeps its previous object.
    /// </summary>
    private void CreateFont(IntPtr recordPtr)
    {
        TextRecord record = (TextRecord)ReadStructure(recordPtr, typeof(TextRecord));
        string faceName = TrimArgumentList(record.LogFont.FaceName);
        float size = record.LogFont.Height;
        size = ConvertToDeviceLength(size);
        if (size <= 0f)
        {
            return;
        }

        FontStyle style = FontStyle.Regular;
        if (record.LogFont.Italic)
        {
            style |= FontStyle.Italic;
        }
        if (record.LogFont.Underline)
        {
            style |= FontStyle.Underline;
        }
        if (record.LogFont.StrikeOut)
        {
            style |= FontStyle.Strikeout;
        }
        // The weight must exceed 600 to count as bold, so a weight of 600 stays regular while 700
        // becomes bold.
        if ((int)record.LogFont.Weight > 600)
        {
            style |= FontStyle.Bold;
        }

        Font font = null;
        try
        {
            font = new Font(faceName, size, style);
        }
        catch (ArgumentException ex)
        {
            // Only an exception with this particular message triggers a retry using Italic alone.
            // Any other ArgumentException leaves font null, and that null is still stored as
            // CurrentFont and in the holder.
            if (ex.Message == PdfNamedAction.b("", 14))
            {
                font = new Font(faceName, size, FontStyle.Italic);
            }
        }

        CurrentFont = font;
        FontHolder holder = new FontHolder(font, record.LogFont);
        GetGraphicsContext().GetObjectTable().Set(holder, record.ObjectIndex);
    }

    /// <summary>
    /// Draws an ExtTextOut-style record: it copies the string and optional advance widths out of
    /// the record, picks clipping and opaque handling from the ETO options, then draws through
    /// DrawTextWithFormat.
    /// </summary>
    private void DrawTextRecord(IntPtr recordPtr, bool isUnicode)
    {
        TextDrawRecord record = (TextDrawRecord)ReadStructure(recordPtr, typeof(TextDrawRecord));
        RectangleF bounds = BoundsHelper.ToRectangleF(record.Bounds);
        PointF reference = PointData.Convert(record.Text.Reference);
        // Only a reference point with negative Y and non-negative X negates the context offset.
        if (reference.Y < 0f && reference.X >= 0f)
        {
            GetGraphicsContext().SetOffset(-GetGraphicsContext().GetOffset());
        }

        PointF location = ToDevicePoint(reference);
        int charCount = record.Text.CharCount;
        // Subtracting two ints rebases the record's string offset onto recordPtr, which the code
        // treats as lying two ints past the point the offset is measured from. The same rebasing
        // is applied to the Dx offset below.
        int offset = record.Text.StringOffset - 2 * IntSize;
        IntPtr stringPtr = new IntPtr(recordPtr.ToInt64() + offset);
        // Unicode records store two bytes per character, so 5 characters copy 10 bytes. Other
        // records copy one byte per character.
        int byteCount = isUnicode ? charCount * 2 : charCount;
        byte[] bytes = new byte[byteCount];
        Marshal.Copy(stringPtr, bytes, 0, byteCount);

        float[] widths = null;
        // A DxOffset of zero means no spacing array, and widths stays null. Otherwise each logical
        // advance is converted to a device width.
        if (record.Text.DxOffset > 0)
        {
            offset = record.Text.DxOffset - 2 * IntSize;
            IntPtr spacingPtr = new IntPtr(recordPtr.ToInt64() + offset);
            int[] spacing = new int[charCount];
            Marshal.Copy(spacingPtr, spacing, 0, charCount);
            widths = new float[spacing.Length];
            for (int i = 0; i < spacing.Length; i++)
            {
                widths[i] = DeviceWidth(spacing[i]);
            }
        }

        // Non-Unicode bytes are decoded as UTF-8 rather than as a code page.
        string text = isUnicode ? Encoding.Unicode.GetString(bytes) : Encoding.UTF8.GetString(bytes);
        if (text == null || text.Length == 0)
        {
            return;
        }

        Font font = CurrentFont != null ? CurrentFont : GetGraphicsContext().GetFont();
        FontHandle fontHandle = CreateFontHandle(font);
        PointF textLocation = location;
        // CreateStringFormat may move textLocation, and the bounds are relocated to that point so
        // any opaque fill and the drawing share the same origin.
        StringFormat format = CreateStringFormat(text, fontHandle, ref textLocation);
        bounds.Location = textLocation;

        ETO options = (ETO)record.Text.Options;
        // With neither OPAQUE nor CLIPPED set, the text is allowed to spill past the bounds
        // without wrapping or trimming.
        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
        {
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }
        else
        {
            format.FormatFlags &= ~StringFormatFlags.NoClip;
            if ((options & ETO.OPAQUE) != 0)
            {
                // OPAQUE fills the bounds with the context's background colour before the text is
                // drawn.
                using (Brush brush = new SolidBrush(GetGraphicsContext().GetBackgroundColor()))
                {
                    GetRenderer().Draw(brush, new RectangleF[] { bounds });
                }
            }
        }

        // Glyph-index text is re-encoded through the font's encoding map, and only when a font is
        // available.
        if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
        {
            text = EncodeText(text, font);
        }
        if ((options & ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        // Text made only of whitespace is not drawn and adds no SizeInfo.
        if (!string.IsNullOrEmpty(text.Trim()))
        {
            DrawTextWithFormat(text, format, bounds, fontHandle, widths);
            if (bounds.Height > 0f)
            {
                PointF boundsLocation = bounds.Location;
                GetBrushObject().Add(new SizeInfo(boundsLocation.Y, bounds.Height));
            }
            // When bit 0 of the context's text alignment is set, the record is also played
            // directly on the HDC with GdiNative.ExtTextOut, using the original logical reference
            // point and rectangle.
            if (((int)GetGraphicsContext().GetTextAlign() & 1) > 0)
            {
                offset = record.Text.DxOffset - 2 * IntSize;
                IntPtr spacingPtr = new IntPtr(recordPtr.ToInt64() + offset);
                PointData point = record.Text.Reference;
                bool result = GdiNative.ExtTextOut(GetGraphicsContext().GetHdc(), point.X, point.Y, record.Text.Options, ref record.Text.Rectangle, text, charCount, spacingPtr);
                CheckResult(result);
            }
        }

        format.Dispose();
    }

    /// <summary>
    /// Builds a bitmap from the DIB header and bits inside the record and stores it, wrapped in a
    /// TextureBrush, in the object table. If no bitmap is produced, the slot is left unchanged.
    /// </summary>
    private void CreateDibPatternBrush(IntPtr recordPtr)
    {
        ImageRecord record = (ImageRecord)ReadStructure(recordPtr, typeof(ImageRecord));
        int offset = record.HeaderOffset;
        // The header offset is rebased by two ints, in the same way as the string offset in
        // DrawTextRecord.
        offset -= 2 * IntSize;
        IntPtr headerPtr = new IntPtr(recordPtr.ToInt64() + offset);
        int usage = record.Usage;
        uint bitsSize = record.BitsSize;
        Bitmap bitmap = CreateBitmapFromBuffer(usage, bitsSize, recordPtr, headerPtr, record.BitsOffset);
        if (bitmap != null)
        {
            TextureBrush brush = new TextureBrush(bitmap);
            GetGraphicsContext().GetObjectTable().Set(brush, record.ObjectIndex);
        }
    }

    private void SetStretchMode(IntPtr recordPtr)
    {
        ModeRecord record = (ModeRecord)ReadStructure(recordPtr, typeof(ModeRecord));
        GdiNative.SetStretchBltMode(GetGraphicsContext().GetHdc(), record.Mode);
    }

    private void SetLayoutMode(IntPtr recordPtr)
    {
        ModeRecord record = (ModeRecord)ReadStructure(recordPtr, typeof(ModeRecord));
        GdiNative.SetLayout(GetGraphicsContext().GetHdc(), record.Mode);
    }

    /// <summary>
    /// Draws a degenerate line whose two ends are the same converted point, which marks a single
    /// pixel in the record's colour.
    /// </summary>
    private void DrawPenLine(IntPtr recordPtr)
    {
        PenRecord record = (PenRecord)ReadStructure(recordPtr, typeof(PenRecord));
        Color color = ColorTranslator.FromWin32(record.Color);
        PointF point = ToDevicePoint(PointData.Convert(record.Point));
        PointF[] points = new PointF[] { point, point };
        using (Pen pen = new Pen(color))
        {
            GetRenderer().Draw(pen, points);
        }
    }

    private void ClearMetaRegion(IntPtr recordPtr)
    {
        GdiNative.SetMetaRgn(GetGraphicsContext().GetHdc());
    }

    /// <summary>
    /// Replaces each character with the code of its glyph in a Type0 encoding map built for the
    /// font, so the result has one char per input char.
    /// </summary>
    private string EncodeText(string text, Font font)
    {
        FontEncoder encoder = new FontEncoder(font, font.Size, CompositeFontType.Type0);
        ((FontBase)encoder).Initialize();
        EncodingMap map = encoder.GetEncodingMap();
        string result = string.Empty;
        foreach (char ch in text)
        {
            GlyphEntry glyph = map.GetGlyph(ch);
            result += (char)glyph.Code;
        }
        return result;
    }

    /// <summary>
    /// Drops a parenthesised suffix, so "Arial (TrueType)" becomes "Arial". A name that starts with
    /// '(' has index 0 and is returned unchanged.
    /// </summary>
    private string TrimArgumentList(string name)
    {
        int index = name.IndexOf('(');
        if (index > 0)
        {
            name = name.Substring(0, index);
            name = name.Trim();
        }
        return name;
    }

    private void ScanBytes(byte[] data, EmfPlusRecordType recordType)
    {
        for (int i = 0; i < data.Length; i++)
        {
        }
    }

    private ValueType ReadStructure(IntPtr ptr, Type structureType)
    {
        if (structureType == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        return (ValueType)Marshal.PtrToStructure(ptr, structureType);
    }

    /// <summary>
    /// Fills a boxed struct by reading its public fields in sequence from ptr, advancing by each
    /// field's marshalled size. The most recent uint field sets the element count for any later
    /// array field. For example, a uint of 3 followed by a PointData[] reads three PointData
    /// values. An array field that comes before any uint field reads zero elements.
    /// </summary>
    private ValueType ReadStructureFields(IntPtr ptr, ValueType value)
    {
        object boxed = value;
        Type valueType = value.GetType();
        IntPtr current = new IntPtr(ptr.ToInt64());
        FieldInfo[] fields = valueType.GetFields();
        uint count = 0u;
        for (int i = 0; i < fields.Length; i++)
        {
            FieldInfo field = fields[i];
            Type fieldType = field.FieldType;
            if (fieldType.IsArray)
            {
                Type elementType = fieldType.GetElementType();
                int elementSize = Marshal.SizeOf(elementType);
                ArrayList items = new ArrayList();
                for (int j = 0; j < count; j++)
                {
                    object item = Marshal.PtrToStructure(current, elementType);
                    items.Add(item);
                    current = new IntPtr(current.ToInt64() + elementSize);
                }
                Array array = items.ToArray(elementType);
                field.SetValue(boxed, array, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
            }
            else
            {
                object fieldValue = Marshal.PtrToStructure(current, fieldType);
                field.SetValue(boxed, fieldValue, BindingFlags.Public, null, CultureInfo.InvariantCulture);
                if (fieldType == typeof(uint))
                {
                    count = (uint)fieldValue;
                }
                int size = Marshal.SizeOf(fieldType);
                current = new IntPtr(current.ToInt64() + size);
            }
        }
        return (ValueType)boxed;
    }

    /// <summary>
    /// Truncates to integers before LPtoDP, so (10.9, 3.2) is converted as (10, 3), and the device
    /// result is whole-numbered too.
    /// </summary>
    private PointF ToDevicePoint(PointF point)
    {
        Point value = Point.Truncate(point);
        PointData[] points = new PointData[] { PointData.Convert(value) };
        GdiNative.LPtoDP(GetGraphicsContext().GetHdc(), points, 1);
        value = PointData.ToPoint(points[0]);
        return value;
    }

    public RectangleF ToDeviceRect(RectangleF rect)
    {
        RectangleF result = RectangleF.Empty;
        result.Location = ToDevicePoint(rect.Location);
        result.Width = DeviceWidth(rect.Width);
        result.Height = DeviceDeltaHeight(rect.Height);
        return result;
    }

    /// <summary>
    /// Converts (value, value) and keeps only X, so the result includes the mapping's origin
    /// offset. It is a device coordinate, not a length.
    /// </summary>
    private float DeviceX(float value)
    {
        Point point = new Point((int)value, (int)value);
        PointData[] points = new PointData[] { PointData.Convert(point) };
        GdiNative.LPtoDP(GetGraphicsContext().GetHdc(), points, 1);
        point = PointData.ToPoint(points[0]);
        return point.X;
    }

    /// <summary>
    /// Like DeviceX, but keeps the converted Y coordinate.
    /// </summary>
    private float DeviceHeight(float value)
    {
        Point point = new Point((int)value, (int)value);
        PointData[] points = new PointData[] { PointData.Convert(point) };
        GdiNative.LPtoDP(GetGraphicsContext().GetHdc(), points, 1);
        point = PointData.ToPoint(points[0]);
        return point.Y;
    }

    /// <summary>
    /// Converting both (v, v) and the origin and then subtracting cancels the translation and
    /// leaves only the scaled length. For example, with an origin that maps to 100 and v=10 mapping
    /// to 120, the width is 20. The sign follows the mapping's axis direction.
    /// </summary>
    private float DeviceWidth(float value)
    {
        PointF point = new PointF(value, value);
        PointF converted = ToDevicePoint(point);
        PointF origin = ToDevicePoint(PointF.Empty);
        return converted.X - origin.X;
    }

    private float DeviceDeltaHeight(float value)
    {
        PointF point = new PointF(value, value);
        PointF converted = ToDevicePoint(point);
        PointF origin = ToDevicePoint(PointF.Empty);
        return converted.Y - origin.Y;
    }

    /// <summary>
    /// The inverse of ToDevicePoint, using DPtoLP with the same integer truncation.
    /// </summary>
    private PointF ToLogicalPoint(PointF point)
    {
        Point value = Point.Truncate(point);
        PointData[] points = new PointData[] { PointData.Convert(value) };
        GdiNative.DPtoLP(GetGraphicsContext().GetHdc(), points, 1);
        value = PointData.ToPoint(points[0]);
        return value;
    }

    /// <summary>
    /// Subtracts the logical image of the device origin, so only the inverse scale remains.
    /// </summary>
    private float ToLogicalWidth(float value)
    {
        PointF point = new PointF(value, value);
        PointF converted = ToLogicalPoint(point);
        PointF origin = ToLogicalPoint(PointF.Empty);
        return converted.X - origin.X;
    }

    private float ToLogicalHeight(float value)
    {
        PointF point = new PointF(value, value);
        PointF converted = ToLogicalPoint(point);
        PointF origin = ToLogicalPoint(PointF.Empty);
        return converted.Y - origin.Y;
    }

    private RectangleF ToLogicalRect(RectangleF rect)
    {
        RectangleF result = RectangleF.Empty;
        result.Location = ToLogicalPoint(rect.Location);
        result.Width = ToLogicalWidth(rect.Width);
        result.Height = ToLogicalHeight(rect.Height);
        return result;
    }

    /// <summary>
    /// Reads four ints in left, top, right, bottom order and advances offset by four IntSize steps,
    /// leaving it at the next field for the caller.
    /// </summary>
    private BoundsHelper ReadRectData(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        int step = IntSize;
        int left = BitConverter.ToInt32(data, offset);
        offset += step;
        int top = BitConverter.ToInt32(data, offset);
        offset += step;
        int right = BitConverter.ToInt32(data, offset);
        offset += step;
        int bottom = BitConverter.ToInt32(data, offset);
        offset += step;
        return new BoundsHelper(left, top, right, bottom);
    }

    /// <summary>
    /// Reads count consecutive ints starting at offset and leaves offset just past the last one. A
    /// count of zero returns an empty array and leaves offset unchanged.
    /// </summary>
    private int[] ReadIntArray(byte[] data, int count, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        int[] result = new int[count];
        for (int i = 0; i < count; i++)
        {
            int value = BitConverter.ToInt32(data, offset);
            offset += IntSize;
            result[i] = value;
        }
        return result;
    }

    /// <summary>
    /// Reads count (x, y) pairs as 16- or 32-bit values. 16-bit points are always converted to
    /// device space. 32-bit points are converted only when the context scale width exceeds 1 and
    /// there are more than 1360 points, so 1000 such points stay logical.
    /// </summary>
    private Point[] ReadPointArray(byte[] data, int count, ref int offset, bool is32Bit)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        Point[] result = new Point[count];
        for (int i = 0; i < count; i++)
        {
            int x = ReadCoordinate(data, ref offset, is32Bit);
            int y = ReadCoordinate(data, ref offset, is32Bit);
            Point point = new Point(x, y);
            if (!is32Bit || (GetGraphicsContext().GetScale().Width > 1f && count > 1360))
            {
                result[i] = Point.Truncate(ToDevicePoint(point));
            }
            else
            {
                result[i] = point;
            }
        }
        return result;
    }

    private int ReadCoordinate(byte[] data, ref int offset, bool is32Bit)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        // 16-bit values are sign-extended, so bytes FF FF give -1. The offset advances by
        // ShortSize or IntSize to match the width read.
        int value = is32Bit ? BitConverter.ToInt32(data, offset) : BitConverter.ToInt16(data, offset);
        offset += is32Bit ? IntSize : ShortSize;
        return value;
    }
}
