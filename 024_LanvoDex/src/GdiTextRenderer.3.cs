/*
 * Replays individual metafile records against a GDI+ canvas and a native device context. Record
 * handlers marshal a fixed structure from the record pointer, then either draw immediately (text
 * runs, pen points), store a created object in the device context's object table by the record's
 * index (fonts, texture brushes), or forward a mode to the native HDC. Text drawing depends on
 * state left by earlier records: the font last stored as currentFont and the DC's offset,
 * background colour and text alignment. Coordinates move between logical and device space through
 * LPtoDP/DPtoLP on the current HDC, so results follow the mapping mode active when each call runs.
 * The byte-array readers advance a shared ref offset so callers can parse consecutive fields.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

internal partial class GdiTextRenderer : GdiRendererBase
{
#region methods

    /// <summary>
    /// Builds a GDI+ font from the record's LOGFONT and registers it at the record's object index.
    /// A height that FontHeightToSize turns into zero or less makes it return before touching
    /// currentFont or the object table. Underline, italic and strikeout flags each add their style,
    /// and weights above 600 add Bold.
    /// </summary>
    private void DrawFontRecord(IntPtr recordPtr)
    {
        TextRecord record = (TextRecord)ReadStructure(recordPtr, typeof(TextRecord));
        // Drops any parenthesized suffix from the face name, e.g. "Foo (Bar)" becomes "Foo".
        var name = StripParenthesis(record.LogFont.FaceName);
        float emSize = record.LogFont.Height;
        emSize = FontHeightToSize(emSize);
        System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
        if (emSize <= 0)
        {
            return;
        }
        if (record.LogFont.Underline)
        {
            style |= System.Drawing.FontStyle.Underline;
        }
        if (record.LogFont.Italic)
        {
            style |= System.Drawing.FontStyle.Italic;
        }
        if (record.LogFont.Weight > 600)
        {
            style |= System.Drawing.FontStyle.Bold;
        }
        if (record.LogFont.StrikeOut)
        {
            style |= System.Drawing.FontStyle.Strikeout;
        }

        System.Drawing.Font result = null;
        try
        {
            result = new System.Drawing.Font(name, emSize, style);
        }
        catch (ArgumentException ex)
        {
            // Only an exception whose message matches this string gets an italic retry. Any other
            // ArgumentException leaves result null, and that null is still stored as currentFont
            // and in the table.
            if (ex.Message == "")
            {
                result = new System.Drawing.Font(name, emSize, System.Drawing.FontStyle.Italic);
            }
        }

        this.currentFont = result;

        // The table entry keeps the original LOGFONT alongside the GDI+ font.
        ObjectReferenceRecord item = new ObjectReferenceRecord(result, record.LogFont);
        int index = record.ObjectIndex;
        GetDeviceContext().GetObjectTable().SetObject(item, index);
    }

    /// <summary>
    /// Draws one text-out record: it reads the string and optional per-character advances that
    /// follow the structure, chooses the font, prepares a StringFormat from the option bits, and
    /// draws through DrawTextRun. When the text-align low bit is set, it also replays the call on
    /// the native HDC.
    /// </summary>
    private void PlayExtTextOut(IntPtr recordPtr, bool unicode)
    {
        TextOutRecord record = (TextOutRecord)ReadStructure(recordPtr, typeof(TextOutRecord));
        System.Drawing.RectangleF value = BoundsReader.ToRectangleF(record.Bounds);
        System.Drawing.PointF reference = IntPoint.ToPointF(record.Text.Reference);
        // A negative Y with a non-negative X negates the DC's Y offset. This happens before the
        // empty-string check, so the change persists even when nothing is drawn.
        if (reference.Y < 0f && reference.X >= 0f)
        {
            GetDeviceContext().SetOffsetY(-GetDeviceContext().GetOffsetY());
        }

        System.Drawing.PointF location = LogicalToDevicePoint(reference);
        int charCount = record.Text.CharCount;
        // The stored offsets count from a point two fields before recordPtr, so two fields are
        // subtracted. For example, with FieldSize 4, a StringOffset of 76 reads text 68 bytes past
        // recordPtr.
        int offset = record.Text.StringOffset - 2 * GdiRendererBase.FieldSize;
        IntPtr textPtr = new IntPtr(recordPtr.ToInt64() + offset);
        // Unicode records hold two bytes per character and the others hold one, so 5 characters
        // mean 10 or 5 bytes.
        int byteCount = unicode ? charCount * 2 : charCount;
        byte[] bytes = new byte[byteCount];
        Marshal.Copy(textPtr, bytes, 0, byteCount);

        float[] widths = null;
        if (record.Text.DxOffset > 0)
        {
            // Per-character advances are charCount 32-bit integers. Each one becomes a device
            // width by differencing mapped points, so the mapping's translation cancels.
            offset = record.Text.DxOffset - 2 * GdiRendererBase.FieldSize;
            IntPtr dxPtr = new IntPtr(recordPtr.ToInt64() + offset);
            int[] spacing = new int[charCount];
            Marshal.Copy(dxPtr, spacing, 0, charCount);
            widths = new float[spacing.Length];
            for (int i = 0; i < spacing.Length; i++)
            {
                widths[i] = LogicalToDeviceWidth((float)spacing[i]);
            }
        }

        string s = string.Empty;
        if (unicode)
        {
            s = Encoding.Unicode.GetString(bytes);
        }
        else
        {
            s = Encoding.UTF8.GetString(bytes);
        }
        if (s == null || s.Length == 0)
        {
            return;
        }

        System.Drawing.Font font;
        if (currentFont == null)
        {
            font = GetDeviceContext().GetFont();
        }
        else
        {
            font = currentFont;
        }

        FontHandle fontHandle = GetFontHandle(font);
        System.Drawing.PointF origin = location;
        // CreateStringFormat may move origin, and the moved origin replaces the bounds' location.
        System.Drawing.StringFormat stringFormat = CreateStringFormat(s, fontHandle, ref origin);
        value.Location = origin;
        LanvoDex.Native.ETO options = (LanvoDex.Native.ETO)record.Text.Options;

        // With neither OPAQUE nor CLIPPED set, text may overflow the bounds unclipped, unwrapped
        // and untrimmed. Otherwise clipping is re-enabled.
        if ((options & (LanvoDex.Native.ETO.OPAQUE | LanvoDex.Native.ETO.CLIPPED)) == 0)
        {
            stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.NoClip;
            stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.NoWrap;
            stringFormat.Trimming = System.Drawing.StringTrimming.None;
        }
        else
        {
            stringFormat.FormatFlags &= ~System.Drawing.StringFormatFlags.NoClip;
            if ((options & LanvoDex.Native.ETO.OPAQUE) != 0)
            {
                // OPAQUE paints the bounds with the DC background colour before the text, so the
                // text lands on top.
                System.Drawing.Brush brush = new System.Drawing.SolidBrush(GetDeviceContext().GetBackgroundColor());
                try
                {
                    GetCanvas().FillRectangles(brush, new System.Drawing.RectangleF[] { value });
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

        if ((options & LanvoDex.Native.ETO.GLYPH_INDEX) != 0 && font != null)
        {
            s = GlyphsToText(s, font);
        }
        if ((options & LanvoDex.Native.ETO.RTLREADING) != 0)
        {
            stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
        }

        // Whitespace-only strings are skipped, but the untrimmed string is what gets drawn.
        string trimmed = s.Trim();
        if (!string.IsNullOrEmpty(trimmed))
        {
            DrawTextRun(s, stringFormat, value, fontHandle, widths);
            if (value.Height > 0f)
            {
                // Records the vertical extent of the drawn run only when the bounds have positive
                // height.
                GetGraphicsContext().AddVerticalSpan(new VerticalSpan(value.Location.Y, value.Height));
            }
            if (((int)GetDeviceContext().GetTextAlign() & 1) > 0)
            {
                offset = record.Text.DxOffset - 2 * GdiRendererBase.FieldSize;
                IntPtr ptr = new IntPtr(recordPtr.ToInt64() + offset);
                IntPoint point = record.Text.Reference;
                // The native call gets the original logical reference point rather than the mapped
                // location, along with the record's clip rectangle and advance pointer.
                bool succeeded = GdiNative.ExtTextOut(GetDeviceContext().GetHdc(), point.X, point.Y, record.Text.Options, ref record.Text.Clip, s, charCount, ptr);
                GdiRendererBase.CheckResult(succeeded);
            }
        }
        stringFormat.Dispose();
    }

    /// <summary>
    /// Decodes the record's DIB into a bitmap and stores a TextureBrush over it at the record's
    /// object index. If decoding yields null, the slot is left unchanged.
    /// </summary>
    private void DrawTextureBrushRecord(IntPtr recordPtr)
    {
        BitmapRecord record = (BitmapRecord)ReadStructure(recordPtr, typeof(BitmapRecord));
        int offset = record.BitmapInfoOffset - 2 * GdiRendererBase.FieldSize;
        IntPtr bitmapInfoPtr = new IntPtr(recordPtr.ToInt64() + offset);
        System.Drawing.Bitmap bitmap = CreateBitmapFromDib(record.BitsOffset, record.BitsSize, recordPtr, bitmapInfoPtr, record.Usage);
        if (bitmap == null)
        {
            return;
        }
        System.Drawing.TextureBrush brush = new System.Drawing.TextureBrush(bitmap);
        int index = record.ObjectIndex;
        GetDeviceContext().GetObjectTable().SetObject(brush, index);
    }

    /// <summary>
    /// Forwards the stretch mode to the native HDC so that later native blits on it use that mode.
    /// </summary>
    private void ApplyStretchBltMode(IntPtr recordPtr)
    {
        ModeRecord record = (ModeRecord)ReadStructure(recordPtr, typeof(ModeRecord));
        GdiNative.SetStretchBltMode(GetDeviceContext().GetHdc(), record.Mode);
    }

    /// <summary>
    /// Applies the record's mode value to the HDC's layout, which affects later native drawing on
    /// it.
    /// </summary>
    private void ApplyTextLayout(IntPtr recordPtr)
    {
        System.Type type = typeof(ModeRecord);
        ModeRecord record = (ModeRecord)ReadStructure(recordPtr, type);
        GdiNative.SetLayout(GetDeviceContext().GetHdc(), record.Mode);
    }

    /// <summary>
    /// Both line ends are the same mapped point, so this draws a zero-length line that marks a
    /// single point in the record's COLORREF colour. The pen is disposed even if drawing throws.
    /// </summary>
    private void DrawPenLine(IntPtr recordPtr)
    {
        System.Type type = typeof(PenRecord2);
        PenRecord2 record = (PenRecord2)ReadStructure(recordPtr, type);
        System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(record.Color);
        System.Drawing.PointF point = LogicalToDevicePoint(IntPoint.ToPointF(record.Point));
        System.Drawing.PointF[] array = new System.Drawing.PointF[2];
        array[0] = point;
        array[1] = point;
        System.Drawing.Pen result = new System.Drawing.Pen(color);
        try
        {
            GetCanvas().DrawLines(result, array);
        }
        finally
        {
            if (result != null)
            {
                result.Dispose();
            }
        }
    }

    /// <summary>
    /// The record contents are not read; only SetMetaRgn is called on the current HDC.
    /// </summary>
    private void ApplyMetaRegion(IntPtr recordPtr)
    {
        GdiNative.SetMetaRgn(GetDeviceContext().GetHdc());
    }

    /// <summary>
    /// Maps each character, treated as a glyph id, through the Type0 composite font's glyph map and
    /// appends that entry's code. The result has one character per input character.
    /// </summary>
    private string GlyphsToText(string glyphs, System.Drawing.Font font)
    {
        CompositeFontBuilder builder = new CompositeFontBuilder(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
        ((FontInitializer)builder).Initialize();
        GlyphMap glyphMap = builder.GetGlyphMap();
        string text = string.Empty;
        string source = glyphs;
        for (int num = 0; num < source.Length; num++)
        {
            char c = source[num];
            GlyphEntry entry = glyphMap.GetEntry(c);
            text += (char)entry.Code;
        }
        return text;
    }

    /// <summary>
    /// Cuts at the first '(' only when it is not the first character. A name starting with '(' or
    /// containing none is returned unchanged.
    /// </summary>
    private string StripParenthesis(string name)
    {
        int num = name.IndexOf('(');
        if (num > 0)
        {
            name = name.Substring(0, num);
            name = name.Trim();
        }
        return name;
    }

    private void ScanRecordData(byte[] data, System.Drawing.Imaging.EmfPlusRecordType recordType)
    {
    }

    /// <summary>
    /// Copies the unmanaged bytes at pointer into a new boxed instance of the given value type.
    /// </summary>
    private ValueType ReadStructure(IntPtr pointer, Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException("");
        }
        return (ValueType)Marshal.PtrToStructure(pointer, type);
    }

    /// <summary>
    /// Reads a structure field by field from consecutive memory, advancing by each field's
    /// marshalled size. The most recently read uint field gives the element count for any array
    /// field after it, and a count of 0 yields an empty array. Boxing once lets every SetValue
    /// update the same copy that is unboxed at the end.
    /// </summary>
    private ValueType ReadStructureWithArrays(IntPtr pointer, ValueType structure)
    {
        object boxed = structure;
        Type structureType = structure.GetType();
        IntPtr current = new IntPtr(pointer.ToInt64());
        FieldInfo[] fields = structureType.GetFields();
        uint count = 0u;
        for (int index = 0; index < fields.Length; index++)
        {
            FieldInfo fieldInfo = fields[index];
            Type fieldType = fieldInfo.FieldType;
            if (fieldType.IsArray)
            {
                Type elementType = fieldType.GetElementType();
                int elementSize = Marshal.SizeOf(elementType);
                ArrayList arrayList = new ArrayList();
                for (int item = 0; item < count; item++)
                {
                    object element = Marshal.PtrToStructure(current, elementType);
                    arrayList.Add(element);
                    current = new IntPtr(current.ToInt64() + elementSize);
                }
                Array array = arrayList.ToArray(elementType);
                fieldInfo.SetValue(boxed, array, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
            }
            else
            {
                object value = Marshal.PtrToStructure(current, fieldType);
                fieldInfo.SetValue(boxed, value, BindingFlags.Public, null, CultureInfo.InvariantCulture);
                if (fieldType == typeof(uint))
                {
                    count = (uint)value;
                }
                int size = Marshal.SizeOf(fieldType);
                current = new IntPtr(current.ToInt64() + size);
            }
        }
        structure = (ValueType)boxed;
        return structure;
    }

    private System.Drawing.PointF LogicalToDevicePoint(System.Drawing.PointF point)
    {
        // The point is truncated before mapping, so (10.7, 3.2) is mapped as (10, 3) and the
        // result is always whole numbers.
        System.Drawing.Point truncated = System.Drawing.Point.Truncate(point);
        IntPoint[] points = new IntPoint[] { IntPoint.FromPoint(truncated) };
        GdiNative.LPtoDP(GetDeviceContext().GetHdc(), points, 1);
        truncated = IntPoint.ToPoint(points[0]);
        return truncated;
    }

    /// <summary>
    /// The location goes through the full mapping, including translation, while width and height
    /// are mapped as distances from the mapped origin.
    /// </summary>
    public System.Drawing.RectangleF LogicalToDeviceRect(System.Drawing.RectangleF rectangle)
    {
        System.Drawing.RectangleF result = System.Drawing.RectangleF.Empty;
        result.Location = LogicalToDevicePoint(rectangle.Location);
        result.Width = LogicalToDeviceWidth(rectangle.Width);
        result.Height = LogicalToDeviceHeight(rectangle.Height);
        return result;
    }

    private float LogicalToDeviceX(float value)
    {
        // Both coordinates get the same value, and only the mapped X is kept, including
        // translation. Unlike LogicalToDeviceWidth, the origin is not subtracted.
        System.Drawing.Point point = new System.Drawing.Point((int)value, (int)value);
        IntPoint[] points = new IntPoint[] { IntPoint.FromPoint(point) };
        GdiNative.LPtoDP(GetDeviceContext().GetHdc(), points, 1);
        point = IntPoint.ToPoint(points[0]);
        return point.X;
    }

    private float LogicalToDeviceY(float value)
    {
        System.Drawing.Point point = new System.Drawing.Point((int)value, (int)value);
        IntPoint[] points = new IntPoint[] { IntPoint.FromPoint(point) };
        GdiNative.LPtoDP(GetDeviceContext().GetHdc(), points, 1);
        point = IntPoint.ToPoint(points[0]);
        return point.Y;
    }

    private float LogicalToDeviceWidth(float value)
    {
        // Maps (v, v) and (0, 0) and takes the X difference, which cancels translation. For
        // example, with scale 2 and offset 5, 10 maps to 25 and 0 to 5, giving 20.
        System.Drawing.PointF point = new System.Drawing.PointF(value, value);
        System.Drawing.PointF converted = LogicalToDevicePoint(point);
        System.Drawing.PointF origin = LogicalToDevicePoint(System.Drawing.PointF.Empty);
        float width = converted.X - origin.X;
        return width;
    }

    /// <summary>
    /// Same differencing as the width conversion but on Y, so a flipped Y axis yields a negative
    /// height.
    /// </summary>
    private float LogicalToDeviceHeight(float value)
    {
        System.Drawing.PointF point = new System.Drawing.PointF(value, value);
        System.Drawing.PointF converted = LogicalToDevicePoint(point);
        System.Drawing.PointF origin = LogicalToDevicePoint(System.Drawing.PointF.Empty);
        float height = converted.Y - origin.Y;
        return height;
    }

    private System.Drawing.PointF DeviceToLogicalPoint(System.Drawing.PointF point)
    {
        // Inverse of LogicalToDevicePoint through DPtoLP, with the same truncation to integers
        // before mapping.
        System.Drawing.Point truncated = System.Drawing.Point.Truncate(point);
        IntPoint[] points = new IntPoint[] { IntPoint.FromPoint(truncated) };
        GdiNative.DPtoLP(GetDeviceContext().GetHdc(), points, 1);
        truncated = IntPoint.ToPoint(points[0]);
        return truncated;
    }

    private float DeviceToLogicalWidth(float value)
    {
        System.Drawing.PointF point = new System.Drawing.PointF(value, value);
        System.Drawing.PointF converted = DeviceToLogicalPoint(point);
        System.Drawing.PointF origin = DeviceToLogicalPoint(System.Drawing.PointF.Empty);
        float width = converted.X - origin.X;
        return width;
    }

    private float DeviceToLogicalHeight(float value)
    {
        System.Drawing.PointF point = new System.Drawing.PointF(value, value);
        System.Drawing.PointF converted = DeviceToLogicalPoint(point);
        System.Drawing.PointF origin = DeviceToLogicalPoint(System.Drawing.PointF.Empty);
        float height = converted.Y - origin.Y;
        return height;
    }

    private System.Drawing.RectangleF DeviceToLogicalRect(System.Drawing.RectangleF rectangle)
    {
        System.Drawing.RectangleF result = System.Drawing.RectangleF.Empty;
        result.Location = DeviceToLogicalPoint(rectangle.Location);
        result.Width = DeviceToLogicalWidth(rectangle.Width);
        result.Height = DeviceToLogicalHeight(rectangle.Height);
        return result;
    }

    /// <summary>
    /// Reads four 32-bit integers in left, top, right, bottom order and leaves offset just past
    /// them, so offset 8 ends at 8 + 4 × FieldSize.
    /// </summary>
    private BoundsReader ReadBounds(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int size = GdiRendererBase.FieldSize;
        int left = BitConverter.ToInt32(data, offset);
        offset = offset + size;
        int top = BitConverter.ToInt32(data, offset);
        offset = offset + size;
        int right = BitConverter.ToInt32(data, offset);
        offset = offset + size;
        int bottom = BitConverter.ToInt32(data, offset);
        offset = offset + size;
        return new BoundsReader(left, top, right, bottom);
    }

    /// <summary>
    /// Reads count consecutive 32-bit values and advances offset by FieldSize for each one. A count
    /// of 0 returns an empty array without moving offset.
    /// </summary>
    private int[] ReadInt32Array(byte[] data, int count, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
        {
            int value = BitConverter.ToInt32(data, offset);
            offset = offset + GdiRendererBase.FieldSize;
            values[index] = value;
        }
        return values;
    }

    /// <summary>
    /// ReadCoordinate reads each x then y and advances offset according to the compressed flag.
    /// Uncompressed points are always mapped to device space. Compressed points stay logical unless
    /// the DC's horizontal scale exceeds 1 and there are more than 1360 points.
    /// </summary>
    private System.Drawing.Point[] ReadPoints(byte[] data, int count, ref int offset, bool compressed)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        System.Drawing.Point[] points = new System.Drawing.Point[count];
        for (int index = 0; index < count; index++)
        {
            int x = ReadCoordinate(data, ref offset, compressed);
            int y = ReadCoordinate(data, ref offset, compressed);
            System.Drawing.Point point = new System.Drawing.Point(x, y);
            if (!compressed)
            {
                points[index] = System.Drawing.Point.Truncate(LogicalToDevicePoint(point));
            }
            else if (GetDeviceContext().GetScale().Width > 1f && count > 1360)
            {
                points[index] = System.Drawing.Point.Truncate(LogicalToDevicePoint(point));
            }
            else
            {
                points[index] = point;
            }
        }
        return points;
    }

#endregion
}
