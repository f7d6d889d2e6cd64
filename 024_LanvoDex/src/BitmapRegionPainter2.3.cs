/*
 * Replays records from an enhanced metafile (EMF) onto a device context. The records covered are
 * fonts, text output, bitmap brushes, stretch and layout modes, single points and meta regions.
 * Coordinates move between logical and device space through the GDI LPtoDP and DPtoLP calls on the
 * context's native handle, truncating to whole units. A font record builds a Font and stores it
 * both in the object table and in clipState, which the text path then prefers over the context's
 * current font. The Read helpers copy structures out of unmanaged memory, or ints out of byte
 * arrays while advancing an index the caller owns.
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
using LanvoDex.Native;

/// <summary>
/// Plays enhanced metafile (EMF) records on a device context.
/// </summary>
internal partial class BitmapRegionPainter2 : EmfPlayerBase
{
    /// <summary>
    /// Builds a Font from the record's LOGFONT and stores a handle for it at the record's
    /// object-table index. A size of zero or less after GetFontSize leaves both the table and
    /// clipState untouched. If the Font constructor throws and no fallback is made, font stays
    /// null; clipState then becomes null, and text falls back to the context's current font.
    /// </summary>
    private void SelectFont(IntPtr record)
    {
        System.Type ptrType = typeof(FontRecord);
        FontRecord fontRecord = (FontRecord)ReadStructure(record, ptrType);
        string faceName = StripFaceName(fontRecord.LogFont.FaceName);
        float size = fontRecord.LogFont.Height;
        size = GetFontSize(size);
        if (size <= 0f)
        {
            return;
        }

        FontStyle style = FontStyle.Regular;
        if (fontRecord.LogFont.Italic)
        {
            style |= FontStyle.Italic;
        }
        if (fontRecord.LogFont.Underline)
        {
            style |= FontStyle.Underline;
        }
        if (fontRecord.LogFont.StrikeOut)
        {
            style |= FontStyle.Strikeout;
        }
        // Weights above 600 are drawn bold, so 700 is bold and 600 is not.
        if ((int)fontRecord.LogFont.Weight > 600)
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
            if (ex.Message == "")
            {
                font = new Font(faceName, size, FontStyle.Italic);
            }
        }

        clipState = font;
        FontHandle handle = new FontHandle(font, fontRecord.LogFont);
        int index = fontRecord.Index;
        GetDeviceContext().GetObjectTable().SetObject(handle, index);
    }

    /// <summary>
    /// Decodes an ExtTextOut record and draws its string through GetGraphics with a StringFormat
    /// built for the current font. It also records the text's vertical span in the clip state. When
    /// the render mode asks for it, it replays the record through native GDI as well.
    /// </summary>
    private void PlayExtTextOut(IntPtr record, bool isUnicode)
    {
        System.Type ptrType = typeof(TextRecord);
        TextRecord textRecord = (TextRecord)ReadStructure(record, ptrType);
        RectangleF bounds = EmfRectangle2.ToRectangleF(textRecord.Bounds);
        PointF reference = FixedPoint.Convert(textRecord.Text.Reference);
        // A negative Y with a non-negative X flips the sign of the context's Y scale. The flip
        // persists for later records and toggles again on the next such record.
        if (reference.Y < 0f && reference.X >= 0f)
        {
            GetDeviceContext().SetScaleY(-GetDeviceContext().GetScaleY());
        }

        PointF location = ToDevicePoint(reference);
        int charCount = textRecord.Text.CharCount;
        // Stored offsets count from a point two ints before record, so two int sizes are
        // subtracted. With SizeOfInt 4, a StringOffset of 76 reads from record + 68.
        int offset = textRecord.Text.StringOffset - 2 * EmfPlayerBase.SizeOfInt;
        IntPtr ptrString = new IntPtr(record.ToInt64() + offset);
        // Unicode strings take two bytes per character, so 5 characters read 10 bytes; non-Unicode
        // bytes are decoded as UTF-8.
        int byteCount = isUnicode ? charCount * 2 : charCount;
        byte[] bytes = new byte[byteCount];
        Marshal.Copy(ptrString, bytes, 0, byteCount);
        int[] dx = null;
        float[] widths = null;
        // The optional dx array holds one logical spacing value per character. Each value becomes
        // a device width through ToDeviceWidth.
        if (textRecord.Text.DxOffset > 0)
        {
            offset = textRecord.Text.DxOffset - 2 * EmfPlayerBase.SizeOfInt;
            IntPtr ptrDx = new IntPtr(record.ToInt64() + offset);
            dx = new int[charCount];
            Marshal.Copy(ptrDx, dx, 0, charCount);
            widths = new float[dx.Length];
            for (int i = 0; i < dx.Length; i++)
            {
                widths[i] = ToDeviceWidth((float)dx[i]);
            }
        }

        string text = isUnicode
            ? Encoding.Unicode.GetString(bytes)
            : Encoding.UTF8.GetString(bytes);
        // An empty string returns before any font lookup or drawing happens.
        if (text == null || text.Length == 0)
        {
            return;
        }

        Font font;
        if (clipState != null)
        {
            font = clipState;
        }
        else
        {
            font = GetDeviceContext().GetCurrentFont();
        }

        FontInfo fontInfo = GetFontInfo(font);
        PointF textLocation = location;
        StringFormat format = CreateStringFormat(text, fontInfo, ref textLocation);
        bounds.Location = textLocation;
        ETO options = (ETO)textRecord.Text.Options;
        // Opaque or clipped output lets the format clip. Opaque output also fills bounds with the
        // background colour before the text is drawn.
        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) != 0)
        {
            format.FormatFlags &= ~StringFormatFlags.NoClip;
            if ((options & ETO.OPAQUE) != 0)
            {
                using (Brush brush = new SolidBrush(GetDeviceContext().GetBackgroundColor()))
                {
                    GetGraphics().Draw(brush, new RectangleF[] { bounds });
                }
            }
        }
        else
        {
            // Unclipped text must not clip, wrap or trim, so it draws on one line past the bounds.
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }

        if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
        {
            text = ConvertGlyphIndices(text, font);
        }

        if ((options & ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        // Strings made only of whitespace are neither drawn nor recorded as a span, but the format
        // is still disposed at the end.
        string trimmed = text.Trim();
        if (!string.IsNullOrEmpty(trimmed))
        {
            DrawText(text, format, bounds, fontInfo, widths);
            if (bounds.Height > 0f)
            {
                PointF origin = bounds.Location;
                LineSpan span = new LineSpan(origin.Y, bounds.Height);
                GetClipState().AddSpan(span);
            }

            // The native replay runs only when the lowest bit of the render mode is set. It passes
            // the record's untransformed reference point and its raw dx data.
            if (((int)GetDeviceContext().GetRenderMode() & 1) > 0)
            {
                offset = textRecord.Text.DxOffset - 2 * EmfPlayerBase.SizeOfInt;
                IntPtr ptrDx = new IntPtr(record.ToInt64() + offset);
                FixedPoint point = textRecord.Text.Reference;
                bool result = GdiNative.ExtTextOut(
                    GetDeviceContext().GetHandle(),
                    point.X, point.Y,
                    textRecord.Text.Options,
                    ref textRecord.Text.Rectangle,
                    text, charCount, ptrDx);
                EmfPlayerBase.CheckResult(result);
            }
        }

        format.Dispose();
    }

    /// <summary>
    /// Builds a TextureBrush from the record's DIB and stores it at the record's brush index. If
    /// CreateBitmapFromDib returns null, the table slot is left as it was.
    /// </summary>
    private void ApplyBitmapBrush(IntPtr record)
    {
        System.Type ptrType = typeof(BitmapRecord);
        BitmapRecord bitmapRecord = (BitmapRecord)ReadStructure(record, ptrType);
        int offset = bitmapRecord.BitmapInfoOffset;
        // The bitmap-info offset gets the same two-int adjustment as the text offsets, while
        // bitsOffset is passed on unadjusted along with record.
        offset -= 2 * EmfPlayerBase.SizeOfInt;
        IntPtr ptrInfo = new IntPtr(record.ToInt64() + offset);
        int bitsOffset = bitmapRecord.BitsOffset;
        uint bitsSize = bitmapRecord.BitsSize;
        Bitmap bitmap = CreateBitmapFromDib(bitsOffset, bitsSize, record, ptrInfo, bitmapRecord.Usage);
        if (bitmap != null)
        {
            TextureBrush brush = new TextureBrush(bitmap);
            int index = bitmapRecord.BrushIndex;
            GetDeviceContext().GetObjectTable().SetObject(brush, index);
        }
    }

    /// <summary>
    /// Hands the record's mode straight to GDI on the native handle, so it affects later native
    /// drawing on that context, not GDI+ calls.
    /// </summary>
    private void SetStretchMode(IntPtr record)
    {
        System.Type ptrType = typeof(ModeRecord);
        ModeRecord modeRecord = (ModeRecord)ReadStructure(record, ptrType);
        GdiNative.SetStretchBltMode(GetDeviceContext().GetHandle(), modeRecord.Mode);
    }

    private void SetLayoutMode(IntPtr record)
    {
        System.Type ptrType = typeof(ModeRecord);
        ModeRecord modeRecord = (ModeRecord)ReadStructure(record, ptrType);
        GdiNative.SetLayout(GetDeviceContext().GetHandle(), modeRecord.Mode);
    }

    /// <summary>
    /// Draws a zero-length line from the mapped point to itself in the record's colour, marking a
    /// single point.
    /// </summary>
    private void DrawLineWithPen(IntPtr record)
    {
        System.Type ptrType = typeof(PenRecord);
        PenRecord penRecord = (PenRecord)ReadStructure(record, ptrType);
        Color color = ColorTranslator.FromWin32(penRecord.ColorRef);
        PointF point = ToDevicePoint(FixedPoint.Convert(penRecord.Point));
        PointF[] points = new PointF[] { point, point };
        using (Pen pen = new Pen(color))
        {
            GetGraphics().Draw(pen, points);
        }
    }

    /// <summary>
    /// The record's contents are not read; only the native call is made.
    /// </summary>
    private void PlaySetMetaRegion(IntPtr record)
    {
        GdiNative.SetMetaRgn(GetDeviceContext().GetHandle());
    }

    /// <summary>
    /// Treats each char of text as a glyph index and swaps it for that glyph's character code in a
    /// Type0 font built from font. For example, glyph indices 3 and 4 become whatever CharCode
    /// those glyphs map to.
    /// </summary>
    private string ConvertGlyphIndices(string text, Font font)
    {
        PdfFont2 pdfFont = new PdfFont2(font, font.Size, CompositeFontType.Type0);
        ((FontBase)pdfFont).Initialize();
        GlyphTable glyphTable = pdfFont.GetGlyphTable();
        string result = string.Empty;
        foreach (char glyphIndex in text)
        {
            Glyph glyph = glyphTable.GetGlyph((int)glyphIndex);
            result = result + (char)glyph.CharCode;
        }
        return result;
    }

    /// <summary>
    /// Cuts the name at the first '(' and trims it, so "Arial (Bold)" becomes "Arial". A '(' at
    /// position 0 or no '(' leaves the name unchanged.
    /// </summary>
    private string StripFaceName(string faceName)
    {
        int index = faceName.IndexOf('(');
        if (index > 0)
        {
            faceName = faceName.Substring(0, index);
            faceName = faceName.Trim();
        }
        return faceName;
    }

    private void ProcessRecordData(byte[] data, EmfPlusRecordType type)
    {
    }

    /// <summary>
    /// Copies an unmanaged structure of the given type from ptr and returns it boxed. A null type
    /// throws ArgumentNullException.
    /// </summary>
    private System.ValueType ReadStructure(IntPtr ptr, System.Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException("");
        }
        return (System.ValueType)Marshal.PtrToStructure(ptr, type);
    }

    /// <summary>
    /// Fills a structure field by field from unmanaged memory, moving a pointer forward by each
    /// field's marshalled size. An array field takes its length from the most recent uint field
    /// read. An array met before any uint is therefore empty.
    /// </summary>
    private System.ValueType ReadFields(IntPtr ptr, System.ValueType structure)
    {
        // The struct is boxed once so that each SetValue changes the same boxed copy; setting
        // fields on the unboxed value would change nothing.
        object boxed = structure;
        System.Type structType = structure.GetType();
        IntPtr current = new IntPtr(ptr.ToInt64());
        FieldInfo[] fields = structType.GetFields();
        uint arrayLength = 0u;
        for (int i = 0; i < fields.Length; i++)
        {
            FieldInfo field = fields[i];
            System.Type fieldType = field.FieldType;
            if (fieldType.IsArray)
            {
                System.Type elementType = fieldType.GetElementType();
                int elementSize = Marshal.SizeOf(elementType);
                ArrayList items = new ArrayList();
                for (int j = 0; j < arrayLength; j++)
                {
                    object item = Marshal.PtrToStructure(current, elementType);
                    items.Add(item);
                    current = new IntPtr(current.ToInt64() + elementSize);
                }
                System.Array array = items.ToArray(elementType);
                field.SetValue(boxed, array, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
            }
            else
            {
                object value = Marshal.PtrToStructure(current, fieldType);
                field.SetValue(boxed, value, BindingFlags.Public, null, CultureInfo.InvariantCulture);
                if (fieldType == typeof(uint))
                {
                    arrayLength = (uint)value;
                }
                int size = Marshal.SizeOf(fieldType);
                current = new IntPtr(current.ToInt64() + size);
            }
        }
        structure = (System.ValueType)boxed;
        return structure;
    }

    /// <summary>
    /// Truncates to whole logical units before mapping, so (10.7, 3.2) is mapped as (10, 3).
    /// </summary>
    private PointF ToDevicePoint(PointF point)
    {
        Point value = Point.Truncate(point);
        FixedPoint[] points = new FixedPoint[] { FixedPoint.Convert(value) };
        GdiNative.LPtoDP(GetDeviceContext().GetHandle(), points, 1);
        value = FixedPoint.ToPoint(points[0]);
        return value;
    }

    /// <summary>
    /// Only the location passes through the full point mapping. Width and height use offset-free
    /// differences, so any translation is applied once.
    /// </summary>
    public RectangleF ToDeviceRectangle(RectangleF rect)
    {
        RectangleF result = RectangleF.Empty;
        result.Location = ToDevicePoint(rect.Location);
        result.Width = ToDeviceWidth(rect.Width);
        result.Height = ToDeviceHeight(rect.Height);
        return result;
    }

    /// <summary>
    /// Maps (x, x) and keeps only X. Truncation happens first, so 4.9 is mapped as 4.
    /// </summary>
    private float ToDeviceX(float x)
    {
        Point value = new Point((int)x, (int)x);
        FixedPoint[] points = new FixedPoint[] { FixedPoint.Convert(value) };
        GdiNative.LPtoDP(GetDeviceContext().GetHandle(), points, 1);
        value = FixedPoint.ToPoint(points[0]);
        return value.X;
    }

    private float ToDeviceY(float y)
    {
        Point value = new Point((int)y, (int)y);
        FixedPoint[] points = new FixedPoint[] { FixedPoint.Convert(value) };
        GdiNative.LPtoDP(GetDeviceContext().GetHandle(), points, 1);
        value = FixedPoint.ToPoint(points[0]);
        return value.Y;
    }

    /// <summary>
    /// Maps (w, w) and the origin, then subtracts them so translation cancels. With scale 2 and
    /// offset 100, width 5 maps to 110 − 100 = 10.
    /// </summary>
    private float ToDeviceWidth(float width)
    {
        PointF point = new PointF(width, width);
        PointF devicePoint = ToDevicePoint(point);
        PointF deviceOrigin = ToDevicePoint(PointF.Empty);
        float result = devicePoint.X - deviceOrigin.X;
        return result;
    }

    /// <summary>
    /// Works like ToDeviceWidth but keeps the Y difference. A flipped Y scale therefore gives a
    /// negative height.
    /// </summary>
    private float ToDeviceHeight(float height)
    {
        PointF point = new PointF(height, height);
        PointF devicePoint = ToDevicePoint(point);
        PointF deviceOrigin = ToDevicePoint(PointF.Empty);
        float result = devicePoint.Y - deviceOrigin.Y;
        return result;
    }

    /// <summary>
    /// The inverse of ToDevicePoint through DPtoLP, with the same truncation to whole units before
    /// mapping.
    /// </summary>
    private PointF ToLogicalPoint(PointF point)
    {
        Point value = Point.Truncate(point);
        FixedPoint[] points = new FixedPoint[] { FixedPoint.Convert(value) };
        GdiNative.DPtoLP(GetDeviceContext().GetHandle(), points, 1);
        value = FixedPoint.ToPoint(points[0]);
        return value;
    }

    /// <summary>
    /// Logical width as the difference between the mapped (w, w) and the mapped origin, so the
    /// mapping offset cancels.
    /// </summary>
    private float ToLogicalWidth(float width)
    {
        PointF point = new PointF(width, width);
        PointF logicalPoint = ToLogicalPoint(point);
        PointF logicalOrigin = ToLogicalPoint(PointF.Empty);
        float result = logicalPoint.X - logicalOrigin.X;
        return result;
    }

    private float ToLogicalHeight(float height)
    {
        PointF point = new PointF(height, height);
        PointF logicalPoint = ToLogicalPoint(point);
        PointF logicalOrigin = ToLogicalPoint(PointF.Empty);
        float result = logicalPoint.Y - logicalOrigin.Y;
        return result;
    }

    private RectangleF ToLogicalRectangle(RectangleF rect)
    {
        RectangleF result = RectangleF.Empty;
        result.Location = ToLogicalPoint(rect.Location);
        result.Width = ToLogicalWidth(rect.Width);
        result.Height = ToLogicalHeight(rect.Height);
        return result;
    }

    /// <summary>
    /// Reads left, top, right and bottom as four ints starting at index. It moves index past them,
    /// which is 16 bytes when SizeOfInt is 4.
    /// </summary>
    private EmfRectangle2 ReadRectangle(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }

        int size = EmfPlayerBase.SizeOfInt;
        int left = BitConverter.ToInt32(data, index);
        index += size;
        int top = BitConverter.ToInt32(data, index);
        index += size;
        int right = BitConverter.ToInt32(data, index);
        index += size;
        int bottom = BitConverter.ToInt32(data, index);
        index += size;
        EmfRectangle2 rect = new EmfRectangle2(left, top, right, bottom);
        return rect;
    }

    /// <summary>
    /// Reads count ints in a row from index and leaves index just after the last one. A count of
    /// zero returns an empty array and does not move index.
    /// </summary>
    private int[] ReadInt32Array(byte[] data, int count, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }

        int[] values = new int[count];
        for (int i = 0; i < count; i++)
        {
            int value = BitConverter.ToInt32(data, index);
            index += EmfPlayerBase.SizeOfInt;
            values[i] = value;
        }
        return values;
    }

    /// <summary>
    /// Reads count x/y pairs. 16-bit points are always mapped to device space. 32-bit points are
    /// mapped only when the current pen is wider than 1 and count exceeds 1360; otherwise they stay
    /// in logical units.
    /// </summary>
    private Point[] ReadPoints(byte[] data, int count, ref int index, bool isInt32)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }

        Point[] points = new Point[count];
        for (int i = 0; i < count; i++)
        {
            int x = ReadCoordinate(data, ref index, isInt32);
            int y = ReadCoordinate(data, ref index, isInt32);
            Point point = new Point(x, y);
            if (!isInt32)
            {
                points[i] = Point.Truncate(ToDevicePoint(point));
            }
            else if (GetDeviceContext().GetCurrentPen().Width > 1f && count > 1360)
            {
                points[i] = Point.Truncate(ToDevicePoint(point));
            }
            else
            {
                points[i] = point;
            }
        }
        return points;
    }

    /// <summary>
    /// Reads a 32-bit or 16-bit signed value and moves index forward by that width. A 16-bit value
    /// is sign-extended, so 0xFFFF reads as −1.
    /// </summary>
    private int ReadCoordinate(byte[] data, ref int index, bool isInt32)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }

        int value;
        if (isInt32)
        {
            value = BitConverter.ToInt32(data, index);
        }
        else
        {
            value = BitConverter.ToInt16(data, index);
        }
        index += isInt32 ? EmfPlayerBase.SizeOfInt : EmfPlayerBase.SizeOfShort;
        return value;
    }
}
