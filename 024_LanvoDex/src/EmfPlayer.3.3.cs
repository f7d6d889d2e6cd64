/*
 * Part of an EMF playback class that decodes individual metafile records from unmanaged memory and
 * replays them either through GDI+ drawing on the canvas or by passing them to native GDI calls on
 * the surface's device context. Record handlers read a fixed layout with ReadStructure, then
 * convert logical coordinates to device coordinates through LPtoDP on the same HDC. As a result,
 * they depend on whatever mapping mode and transforms earlier records have left on that context.
 * Fonts and bitmaps are turned into GDI+ objects and stored in the surface's object table under
 * the record's index. ApplyFont also sets currentFont, which DrawText reads later. Byte-array
 * helpers at the end read rectangles, integers and points while advancing a shared offset.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Graphics;

internal partial class EmfPlayer : EmfRecordBase {
    /// <summary>
    /// Builds a GDI+ font from a logical-font record, makes it the current font, and registers it
    /// in the object table at the record's index.
    /// </summary>
    private void ApplyFont(IntPtr record) {
        Type type = typeof(FontRecord);
        FontRecord fontRecord = (FontRecord)ReadStructure(record, type);
        string faceName = StripFontNameSuffix(fontRecord.LogFont.FaceName);
        float size = fontRecord.LogFont.Height;
        size = ConvertFontSize(size);
        // A non-positive converted size ends the handler, so nothing is registered and the
        // previous current font stays in effect.
        if (size <= 0f) {
            return;
        }
        FontStyle style = FontStyle.Regular;
        if (fontRecord.LogFont.Italic) {
            style |= FontStyle.Italic;
        }
        if (fontRecord.LogFont.Underline) {
            style |= FontStyle.Underline;
        }
        if (fontRecord.LogFont.StrikeOut) {
            style |= FontStyle.Strikeout;
        }
        // Only weights above 600 count as bold, so 700 gives bold and 600 stays regular.
        if ((int)fontRecord.LogFont.Weight > 600) {
            style |= FontStyle.Bold;
        }
        Font font = null;
        try {
            font = new Font(faceName, size, style);
        } catch (ArgumentException e) {
            if (e.Message == "") {
                font = new Font(faceName, size, FontStyle.Italic);
            }
        }
        // When the constructor throws and the catch builds no fallback, font stays null; DrawText
        // then uses the surface default font instead.
        currentFont = font;
        FontCacheEntry entry = new FontCacheEntry(font, fontRecord.LogFont);
        int index = fontRecord.ObjectIndex;
        Surface().Objects().Add(entry, index);
    }

    /// <summary>
    /// Replays a text-output record; unicode selects two bytes per character, otherwise one byte
    /// decoded as UTF-8.
    /// </summary>
    private void DrawText(IntPtr record, bool unicode) {
        Type type = typeof(TextRecord);
        TextRecord textRecord = (TextRecord)ReadStructure(record, type);
        RectangleF bounds = RawRect.ToRectangleF(textRecord.Bounds);
        PointF reference = DevicePoint.Convert(textRecord.Text.Reference);
        // A reference point with negative Y and non-negative X flips the sign of the surface's
        // text offset before the text is placed.
        if (reference.Y < 0f && reference.X >= 0f) {
            Surface().SetTextOffset(-Surface().TextOffset());
        }
        PointF location = LogicalToDevicePoint(reference);
        int charCount = textRecord.Text.CharCount;
        // The string offset stored in the record counts from a point two IntSize units before the
        // record pointer, so it is reduced by that amount here. The spacing offset below is
        // handled the same way.
        int offset = textRecord.Text.StringOffset - 2 * IntSize;
        IntPtr stringPtr = new IntPtr(record.ToInt64() + offset);
        // For example, 5 characters need 10 bytes in the unicode case and 5 otherwise.
        int byteCount = unicode ? charCount * 2 : charCount;
        byte[] bytes = new byte[byteCount];
        Marshal.Copy(stringPtr, bytes, 0, byteCount);
        int[] spacing = null;
        float[] widths = null;
        // The optional spacing array holds one logical advance per character. Each advance becomes
        // a device width through LogicalToDeviceWidth, so only scaling applies and no translation.
        if (textRecord.Text.DxOffset > 0) {
            offset = textRecord.Text.DxOffset - 2 * IntSize;
            IntPtr spacingPtr = new IntPtr(record.ToInt64() + offset);
            spacing = new int[charCount];
            Marshal.Copy(spacingPtr, spacing, 0, charCount);
            int count = spacing.Length;
            widths = new float[count];
            for (int i = 0; i < count; i++) {
                widths[i] = LogicalToDeviceWidth((float)spacing[i]);
            }
        }
        string text = string.Empty;
        if (!unicode) {
            text = Encoding.UTF8.GetString(bytes);
        } else {
            text = Encoding.Unicode.GetString(bytes);
        }
        if (text == null || text.Length == 0) {
            return;
        }
        Font font;
        if (currentFont == null) {
            font = Surface().DefaultFont();
        } else {
            font = currentFont;
        }
        FontMetrics metrics = GetFontMetrics(font);
        PointF position = location;
        // CreateStringFormat may move position, and the moved point replaces the bounds location
        // used for drawing and filling.
        StringFormat format = CreateStringFormat(text, metrics, ref position);
        bounds.Location = position;
        LanvoDex.Native.ETO options = (LanvoDex.Native.ETO)textRecord.Text.Options;
        // With neither OPAQUE nor CLIPPED set, text may spill outside its box, so clipping,
        // wrapping and trimming are switched off.
        if ((options & (LanvoDex.Native.ETO.OPAQUE | LanvoDex.Native.ETO.CLIPPED)) == 0) {
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        } else {
            RawRect.ToRectangleF(textRecord.Text.Rectangle);
            format.FormatFlags &= ~StringFormatFlags.NoClip;
            // OPAQUE fills the bounds with the surface background colour before the text is drawn
            // over it.
            if ((options & LanvoDex.Native.ETO.OPAQUE) != 0) {
                Brush brush = new SolidBrush(Surface().BackgroundColor());
                try {
                    Canvas().Draw(brush, new RectangleF[] { bounds });
                } finally {
                    if (brush != null) brush.Dispose();
                }
            }
        }
        // With GLYPH_INDEX set, the characters are glyph indices and are mapped back to Unicode
        // before drawing.
        if ((options & LanvoDex.Native.ETO.GLYPH_INDEX) != 0 && font != null) {
            text = MapGlyphsToText(text, font);
        }
        if ((options & LanvoDex.Native.ETO.RTLREADING) != 0) {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        // Whitespace-only text draws nothing, but non-blank text is drawn untrimmed with its
        // spaces kept.
        string trimmed = text.Trim();
        if (!string.IsNullOrEmpty(trimmed)) {
            DrawString(text, format, bounds, metrics, widths);
            // The drawn vertical extent is recorded on the pen object as a span starting at the
            // top of the bounds.
            if (bounds.Height > 0f) {
                PointF top = bounds.Location;
                VerticalSpan span = new VerticalSpan(top.Y, bounds.Height);
                PenObject().AddVerticalSpan(span);
            }
            // When the lowest bit of the surface text alignment is set, the record is also
            // replayed natively through ExtTextOut, using the raw record coordinates and options.
            if (((int)Surface().TextAlign() & 1) > 0) {
                offset = textRecord.Text.DxOffset - 2 * IntSize;
                IntPtr spacingPtr = new IntPtr(record.ToInt64() + offset);
                DevicePoint point = textRecord.Text.Reference;
                bool result = GdiNative.ExtTextOut(Surface().Hdc(), point.X, point.Y, textRecord.Text.Options, ref textRecord.Text.Rectangle, text, charCount, spacingPtr);
                EmfRecordBase.CheckResult(result);
            }
        }
        format.Dispose();
    }

    /// <summary>
    /// Decodes a device-independent bitmap record and stores it as a TextureBrush at the record's
    /// object index. If CreateBitmap returns null, nothing is stored.
    /// </summary>
    private void DrawBitmap(IntPtr record) {
        Type type = typeof(BitmapRecord2);
        BitmapRecord2 bitmapRecord = (BitmapRecord2)ReadStructure(record, type);
        int offset = bitmapRecord.BitmapInfoOffset;
        offset -= 2 * IntSize;
        IntPtr header = new IntPtr(record.ToInt64() + offset);
        int bitsOffset = bitmapRecord.BitsOffset;
        uint bitsSize = bitmapRecord.BitsSize;
        Bitmap bitmap = CreateBitmap(bitsOffset, bitsSize, record, header, bitmapRecord.Usage);
        if (bitmap != null) {
            TextureBrush brush = new TextureBrush(bitmap);
            int index = bitmapRecord.ObjectIndex;
            Surface().Objects().Add(brush, index);
        }
    }

    private void SetStretchMode(IntPtr record) {
        Type type = typeof(ModeRecord);
        ModeRecord mode = (ModeRecord)ReadStructure(record, type);
        GdiNative.SetStretchBltMode(Surface().Hdc(), mode.Mode);
    }

    private void SetLayoutMode(IntPtr record) {
        Type type = typeof(ModeRecord);
        ModeRecord mode = (ModeRecord)ReadStructure(record, type);
        GdiNative.SetLayout(Surface().Hdc(), mode.Mode);
    }

    /// <summary>
    /// Marks a single pixel-sized point by drawing a zero-length line from the converted point to
    /// itself. The colour comes from a Win32 COLORREF.
    /// </summary>
    private void DrawPenMark(IntPtr record) {
        Type type = typeof(PenRecord2);
        PenRecord2 penRecord = (PenRecord2)ReadStructure(record, type);
        Color color = ColorTranslator.FromWin32(penRecord.Color);
        PointF point = LogicalToDevicePoint(DevicePoint.Convert(penRecord.Point));
        PointF[] points = new PointF[] { point, point };
        Pen pen = new Pen(color);
        try {
            Canvas().Draw(pen, points);
        } finally {
            if (pen != null) pen.Dispose();
        }
    }

    private void SetMetaRegion(IntPtr record) {
        GdiNative.SetMetaRgn(Surface().Hdc());
    }

    /// <summary>
    /// Loads a composite font for the given font and replaces each character, read as a glyph
    /// index, with the Unicode value of its glyph-map entry.
    /// </summary>
    private string MapGlyphsToText(string glyphs, Font font) {
        CompositeFont compositeFont = new CompositeFont(font, font.Size, CompositeFontType.Type0);
        ((FontBase)compositeFont).Load();
        GlyphMap map = compositeFont.GetGlyphMap();
        string text = string.Empty;
        foreach (char glyph in glyphs) {
            GlyphEntry entry = map.Lookup((int)glyph);
            text += (char)entry.Unicode;
        }
        return text;
    }

    /// <summary>
    /// Cuts a face name at its first '(' and trims it, so "Arial (Bold)" becomes "Arial". A name
    /// starting with '(' is returned unchanged because the index must be above 0.
    /// </summary>
    private string StripFontNameSuffix(string name) {
        int index = name.IndexOf('(');
        if (index > 0) {
            name = name.Substring(0, index);
            name = name.Trim();
        }
        return name;
    }

    private void ProcessPlusRecord(byte[] data, EmfPlusRecordType type) {
        foreach (byte value in data) { }
    }

    /// <summary>
    /// Copies a fixed-layout structure out of unmanaged memory; a null type throws before any read.
    /// </summary>
    private ValueType ReadStructure(IntPtr pointer, Type type) {
        if (type == null) {
            throw new ArgumentNullException("");
        }
        return (ValueType)Marshal.PtrToStructure(pointer, type);
    }

    /// <summary>
    /// Reads public fields one after another from pointer. Field values are set on a boxed copy, so
    /// the struct passed in is not changed and the boxed copy is returned.
    /// </summary>
    private ValueType ReadStructureWithArrays(IntPtr pointer, ValueType structure) {
        object boxed = structure;
        Type type = structure.GetType();
        IntPtr current = new IntPtr(pointer.ToInt64());
        FieldInfo[] fields = type.GetFields();
        uint count = 0u;
        for (int i = 0; i < fields.Length; i++) {
            FieldInfo field = fields[i];
            Type fieldType = field.FieldType;
            if (fieldType.IsArray) {
                Type elementType = fieldType.GetElementType();
                int elementSize = Marshal.SizeOf(elementType);
                ArrayList items = new ArrayList();
                for (int j = 0; j < (long)count; j++) {
                    object item = Marshal.PtrToStructure(current, elementType);
                    items.Add(item);
                    current = new IntPtr(current.ToInt64() + elementSize);
                }
                Array array = items.ToArray(elementType);
                field.SetValue(boxed, array, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
            } else {
                object value = Marshal.PtrToStructure(current, fieldType);
                field.SetValue(boxed, value, BindingFlags.Public, null, CultureInfo.InvariantCulture);
                // The most recent uint field read serves as the element count for any array field
                // after it. For example, a uint of 3 followed by a Point array reads three points.
                if (fieldType == typeof(uint)) {
                    count = (uint)value;
                }
                int size = Marshal.SizeOf(fieldType);
                current = new IntPtr(current.ToInt64() + size);
            }
        }
        return (ValueType)boxed;
    }

    /// <summary>
    /// The point is truncated to integers before LPtoDP, so (10.7, -3.2) is mapped as (10, -3) and
    /// fractions are lost.
    /// </summary>
    private PointF LogicalToDevicePoint(PointF point) {
        Point truncated = Point.Truncate(point);
        DevicePoint[] points = new DevicePoint[] { DevicePoint.Convert(truncated) };
        GdiNative.LPtoDP(Surface().Hdc(), points, 1);
        truncated = DevicePoint.ToPoint(points[0]);
        return truncated;
    }

    public RectangleF LogicalToDeviceRect(RectangleF rect) {
        RectangleF result = RectangleF.Empty;
        result.Location = LogicalToDevicePoint(rect.Location);
        result.Width = LogicalToDeviceWidth(rect.Width);
        result.Height = LogicalToDeviceHeight(rect.Height);
        return result;
    }

    /// <summary>
    /// Maps (value, value) through LPtoDP and keeps X; the Y variant below keeps Y instead.
    /// </summary>
    private float LogicalToDeviceX(float value) {
        Point point = new Point((int)value, (int)value);
        DevicePoint[] points = new DevicePoint[] { DevicePoint.Convert(point) };
        GdiNative.LPtoDP(Surface().Hdc(), points, 1);
        point = DevicePoint.ToPoint(points[0]);
        return point.X;
    }

    private float LogicalToDeviceY(float value) {
        Point point = new Point((int)value, (int)value);
        DevicePoint[] points = new DevicePoint[] { DevicePoint.Convert(point) };
        GdiNative.LPtoDP(Surface().Hdc(), points, 1);
        point = DevicePoint.ToPoint(points[0]);
        return point.Y;
    }

    /// <summary>
    /// Maps (value, value) and the origin, then subtracts them so the translation cancels. With
    /// scale 2 and offset 100, 5 maps to 110 and the origin to 100, giving a width of 10.
    /// </summary>
    private float LogicalToDeviceWidth(float value) {
        PointF point = new PointF(value, value);
        PointF converted = LogicalToDevicePoint(point);
        PointF origin = LogicalToDevicePoint(PointF.Empty);
        float width = converted.X - origin.X;
        return width;
    }

    private float LogicalToDeviceHeight(float value) {
        PointF point = new PointF(value, value);
        PointF converted = LogicalToDevicePoint(point);
        PointF origin = LogicalToDevicePoint(PointF.Empty);
        float height = converted.Y - origin.Y;
        return height;
    }

    /// <summary>
    /// Inverse of LogicalToDevicePoint using DPtoLP, with the same integer truncation.
    /// </summary>
    private PointF DeviceToLogicalPoint(PointF point) {
        Point truncated = Point.Truncate(point);
        DevicePoint[] points = new DevicePoint[] { DevicePoint.Convert(truncated) };
        GdiNative.DPtoLP(Surface().Hdc(), points, 1);
        truncated = DevicePoint.ToPoint(points[0]);
        return truncated;
    }

    private float DeviceToLogicalWidth(float value) {
        PointF point = new PointF(value, value);
        PointF converted = DeviceToLogicalPoint(point);
        PointF origin = DeviceToLogicalPoint(PointF.Empty);
        float width = converted.X - origin.X;
        return width;
    }

    private float DeviceToLogicalHeight(float value) {
        PointF point = new PointF(value, value);
        PointF converted = DeviceToLogicalPoint(point);
        PointF origin = DeviceToLogicalPoint(PointF.Empty);
        float height = converted.Y - origin.Y;
        return height;
    }

    private RectangleF DeviceToLogicalRect(RectangleF rect) {
        RectangleF result = RectangleF.Empty;
        result.Location = DeviceToLogicalPoint(rect.Location);
        result.Width = DeviceToLogicalWidth(rect.Width);
        result.Height = DeviceToLogicalHeight(rect.Height);
        return result;
    }

    /// <summary>
    /// Reads left, top, right and bottom as consecutive Int32 values, leaving offset four IntSize
    /// units further on.
    /// </summary>
    private RawRect ReadRect(byte[] data, ref int offset) {
        if (data == null) {
            throw new ArgumentNullException("");
        }
        int size = IntSize;
        int left = BitConverter.ToInt32(data, offset);
        offset = offset + size;
        int top = BitConverter.ToInt32(data, offset);
        offset = offset + size;
        int right = BitConverter.ToInt32(data, offset);
        offset = offset + size;
        int bottom = BitConverter.ToInt32(data, offset);
        offset = offset + size;
        RawRect rect = new RawRect(left, top, right, bottom);
        return rect;
    }

    private int[] ReadInts(byte[] data, int count, ref int offset) {
        if (data == null) {
            throw new ArgumentNullException("");
        }
        int[] values = new int[count];
        for (int i = 0; i < count; i++) {
            int value = BitConverter.ToInt32(data, offset);
            offset = offset + IntSize;
            values[i] = value;
        }
        return values;
    }

    /// <summary>
    /// Reads count coordinate pairs. Narrow 16-bit points are always converted to device space.
    /// Wide 32-bit points are converted only when the page scale width exceeds 1 and count exceeds
    /// 1360, and are otherwise kept as read.
    /// </summary>
    private Point[] ReadPoints(byte[] data, int count, ref int offset, bool wide) {
        if (data == null) {
            throw new ArgumentNullException("");
        }
        Point[] points = new Point[count];
        for (int i = 0; i < count; i++) {
            int x = ReadCoordinate(data, ref offset, wide);
            int y = ReadCoordinate(data, ref offset, wide);
            Point point = new Point(x, y);
            if (!wide) {
                points[i] = Point.Truncate(LogicalToDevicePoint((PointF)point));
            } else if (Surface().PageScale().Width > 1f && count > 1360) {
                points[i] = Point.Truncate(LogicalToDevicePoint((PointF)point));
            } else {
                points[i] = Point.Truncate((PointF)point);
            }
        }
        return points;
    }

    /// <summary>
    /// Reads one coordinate as Int32 or sign-extended Int16 and advances offset by the matching
    /// size.
    /// </summary>
    private int ReadCoordinate(byte[] data, ref int offset, bool wide) {
        if (data == null) {
            throw new ArgumentNullException("");
        }
        int value;
        if (wide) {
            value = BitConverter.ToInt32(data, offset);
        } else {
            value = BitConverter.ToInt16(data, offset);
        }
        offset = offset + (wide ? IntSize : ShortSize);
        return value;
    }
}
