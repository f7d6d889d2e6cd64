/*
 * Replays individual metafile records. Each handler reads the raw record at an IntPtr into a
 * structure with ReadStructure. It then does one of three things: registers a font or brush
 * through GetDeviceContext().abew().aiaj under the record's handle, draws through okh(), or passes
 * a value to a native GDI call on the handle from GetDeviceContext().abex(). DrawTextFont stores
 * the font it builds in oku, and DrawTextRun draws with that font. The coordinate helpers call
 * LPtoDP or DPtoLP on the same handle, so their results follow whatever mapping the device context
 * holds at that moment. The byte-array readers advance a caller-owned offset, so consecutive calls
 * walk a buffer value by value.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal partial class GdiDrawingHelper : ByteSizes
{
    /// <summary>
    /// Builds a Font from the record's face name, size and flags, and keeps it in oku for later
    /// text runs. It also registers the font under the record's handle through aiaj, the same call
    /// DrawImageBrush uses for brushes.
    /// </summary>
    private void DrawTextFont(IntPtr record)
    {
        FontStyle style = new FontStyle();
        Font font = null;

        Type recordType = typeof(TextRunInfo);
        TextRunInfo info = (TextRunInfo)ReadStructure(record, recordType);
        // Drops any parenthesised suffix from the face name, so "Arial (TrueType)" becomes "Arial"
        // before it reaches the Font constructor.
        string familyName = TrimAtOpenParen(info.amwl.amwj);
        float size = info.amwl.amvw;
        size = __n4a44dc15364204a80fe80e90(size);
        // A converted size of zero or less returns early: no font is registered and oku keeps its
        // previous value.
        if (size <= 0) { return; }
        style = FontStyle.Regular;
        if (info.amwl.amwb) { style |= FontStyle.Italic; }
        if (info.amwl.amwc) { style |= FontStyle.Underline; }
        if (info.amwl.amwd) { style |= FontStyle.Strikeout; }
        // Only weights strictly above 600 add Bold, so 700 is bold and 600 is not.
        if ((int)info.amwl.amwa > 600) { style |= FontStyle.Bold; }
        font = null;
        // Any other ArgumentException leaves font null, and that null is still stored in oku and
        // registered, so DrawTextRun then falls back to the device context's font.
        try { font = new Font(familyName, size, style); }
        catch (ArgumentException error)
        {
            if (error.Message == "argument_directioninvalid")
            { font = new Font(familyName, size, FontStyle.Italic); }
        }
        oku = font;
        FontContext context = new FontContext(font, info.amwl);
        int handle = info.amwk;
        GetDeviceContext().abew().aiaj(context, handle);
    }
    /// <summary>
    /// Draws one text record. It decodes the string, reads optional per-character spacing, maps the
    /// reference point to device space and fills the background for opaque output. It then draws
    /// through the __n4a44dc15364204a80fe80e90 overload and records the vertical extent it covered.
    /// When bit 0 of abfj() is set, it also repeats the output natively.
    /// </summary>
    private void DrawTextRun(IntPtr record, bool isUnicode)
    {
        Type recordType = typeof(TextDrawCommand);
        TextDrawCommand command = (TextDrawCommand)ReadStructure(record, recordType);
        System.Drawing.RectangleF bounds = IntRect.amol(command.amwm);
        PointF reference = NativePoint.amnv(command.amwq.amwr);

        // A negative Y with a non-negative X makes the code pass the negated abfp() value to abez
        // before the point is mapped.
        if (reference.Y < 0 && reference.X >= 0)
        {
            GetDeviceContext().abez(-GetDeviceContext().abfp());
        }

        PointF devicePoint = ToDevicePoint(reference);
        int charCount = command.amwq.amws;
        // The stored offsets count from a point two ojw units before record, so subtracting 2 *
        // ojw turns them into offsets from record itself.
        int textOffset = command.amwq.amwt - 2 * ByteSizes.ojw;
        IntPtr textPointer = new IntPtr(record.ToInt64() + textOffset);
        // Unicode text uses two bytes per character, so 5 characters read 10 bytes; other text
        // reads one byte per character.
        int byteCount = isUnicode ? charCount * 2 : charCount;
        byte[] textBytes = new byte[byteCount];
        Marshal.Copy(textPointer, textBytes, 0, byteCount);

        int[] rawSpacing = null;
        float[] spacing = null;
        // A spacing offset of zero means the record has no spacing array, and spacing stays null.
        if (command.amwq.amww > 0)
        {
            int spacingOffset = command.amwq.amww - 2 * ByteSizes.ojw;
            IntPtr spacingPointer = new IntPtr(record.ToInt64() + spacingOffset);
            rawSpacing = new int[charCount];
            Marshal.Copy(spacingPointer, rawSpacing, 0, charCount);
            int spacingCount = rawSpacing.Length;
            spacing = new float[spacingCount];
            // Each spacing value is a length, not a position, so it goes through ToDeviceLengthX
            // and the mapping's origin cancels out.
            for (int l = 0; l < spacingCount; l++) { spacing[l] = ToDeviceLengthX(rawSpacing[l]); }
        }

        string text = string.Empty;
        if (isUnicode)
        {
            text = Encoding.Unicode.GetString(textBytes);
        }
        else
        {
            // Non-Unicode bytes are decoded as UTF-8.
            text = Encoding.UTF8.GetString(textBytes);
        }
        // Empty text returns here, before any StringFormat has been created.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        Font font = oku;
        if (font == null)
        {
            font = GetDeviceContext().abfa();
        }

        DeviceFontHandle deviceFont = __n4a44dc15364204a80fe80e90(font);
        PointF location = devicePoint;
        StringFormat format = __n4a44dc15364204a80fe80e90(text, deviceFont, ref location);
        bounds.Location = location;
        ETO options = (ETO)command.amwq.amwu;

        // Opaque or clipped output lets drawing be clipped. Only the opaque flag fills the bounds,
        // with a solid brush in the color from abfm().
        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) != 0)
        {
            IntRect.amol(command.amwq.amwv);
            format.FormatFlags &= ~StringFormatFlags.NoClip;
            if ((options & ETO.OPAQUE) != 0)
            {
                using (System.Drawing.Brush backBrush = new System.Drawing.SolidBrush(GetDeviceContext().abfm()))
                { okh().vfp(backBrush, new RectangleF[] { bounds }); }
            }
        }
        else
        {
            // Unclipped output neither clips, wraps nor trims, so the whole string is drawn past
            // the bounds.
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }

        // With glyph-index output, each character is replaced by its glyph index from the current
        // font's map.
        if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
        {
            text = EncodeTextToGlyphs(text, font);
        }
        if ((options & ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        // Whitespace-only text draws nothing, but the format is still disposed below.
        string trimmed = text.Trim();
        if (!string.IsNullOrEmpty(trimmed))
        {
            __n4a44dc15364204a80fe80e90(text, format, bounds, deviceFont, spacing);

            // A run with positive height reports its top Y and height to the object table as a
            // LineSegment.
            if (bounds.Height > 0)
            {
                PointF top = bounds.Location;
                LineSegment segment = new LineSegment(top.Y, bounds.Height);
                GetObjectTable().yyg(segment);
            }

            if (((int)GetDeviceContext().abfj() & 1) > 0)
            {
                int glyphOffset = command.amwq.amww - 2 * ByteSizes.ojw;
                IntPtr glyphPointer = new IntPtr(record.ToInt64() + glyphOffset);
                NativePoint origin = command.amwq.amwr;
                // The native call uses the record's untransformed origin, options and clip
                // rectangle, the possibly glyph-encoded text, and the record's original character
                // count.
                bool drawn = GdiNative.ExtTextOut(GetDeviceContext().abex(), origin.amns, origin.amnt, command.amwq.amwu, ref command.amwq.amwv, text, charCount, glyphPointer);
                ByteSizes.__n4a44dc15364204a80fe80e90(drawn);
            }
        }
        format.Dispose();
    }
    /// <summary>
    /// Reads the bitmap header that the record locates by offset, builds a Bitmap through
    /// __n4fc82b26aecb47d2868c4efb, and registers a TextureBrush over it under the record's handle.
    /// A null bitmap registers nothing.
    /// </summary>
    private void DrawImageBrush(IntPtr record)
    {

        Type recordType = typeof(ImageDrawCommand);
        ImageDrawCommand command = (ImageDrawCommand)ReadStructure(record, recordType);
        int headerOffset = command.amwz;
        headerOffset -= 2 * ByteSizes.ojw;
        IntPtr headerPointer = new IntPtr(record.ToInt64() + headerOffset);

        recordType = typeof(BitmapHeader);
        BitmapHeader header = (BitmapHeader)ReadStructure(headerPointer, recordType);
        int usage = command.amxb;
        uint bitsOffset = command.amxc;
        // Math.Abs turns a negative header height into a positive one, so a height of -50 gives a
        // 50-pixel-high rectangle.
        Rectangle imageBounds = new Rectangle(0, 0, header.amsm, Math.Abs(header.amsn));
        Bitmap bitmap = __n4fc82b26aecb47d2868c4efb(usage, bitsOffset, record, headerPointer, command.amwy);
        if (bitmap != null)
        {
            TextureBrush brush = new TextureBrush(bitmap);
            int handle = command.amwx;
            GetDeviceContext().abew().aiaj(brush, handle);
        }
    }
    /// <summary>
    /// Passes the record's single integer straight to the Win32 SetStretchBltMode on the current
    /// device context handle.
    /// </summary>
    private void ApplyStretchMode(IntPtr record)
    {
        Type recordType = typeof(IntValueRecord);
        IntValueRecord value = (IntValueRecord)ReadStructure(record, recordType);
        GdiNative.SetStretchBltMode(GetDeviceContext().abex(), value.amof);
    }
    /// <summary>
    /// Passes the record's single integer straight to the Win32 SetLayout on the current device
    /// context handle.
    /// </summary>
    private void ApplyLayout(IntPtr record)
    {
        Type recordType = typeof(IntValueRecord);
        IntValueRecord value = (IntValueRecord)ReadStructure(record, recordType);
        GdiNative.SetLayout(GetDeviceContext().abex(), value.amof);
    }
    /// <summary>
    /// Builds a pen from the record's Win32 color value and draws a segment whose two ends are the
    /// same mapped point.
    /// </summary>
    private void DrawLine(IntPtr record)
    {
        Type recordType = typeof(PenCommand);
        PenCommand command = (PenCommand)ReadStructure(record, recordType);
        Color color = ColorTranslator.FromWin32(command.amxe);
        PointF point = ToDevicePoint(NativePoint.amnv(command.amxd));
        PointF[] points = new PointF[] { point, point };
        using (Pen pen = new Pen(color))
        { okh().vfp(pen, points); }
    }
    private void ClearMetaRegion(IntPtr record)
    { GdiNative.SetMetaRgn(GetDeviceContext().abex()); }
    /// <summary>
    /// Maps each character through the glyph map of a Type0 composite encoder built for the font.
    /// The result has one char per input char, holding that character's acpi value.
    /// </summary>
    private string EncodeTextToGlyphs(string text, Font font)
    {
        CompositeFontEncoder encoder = new CompositeFontEncoder(font, font.Size, CompositeFontType.Type0);
        ((IFontSetup)encoder).__n19581e27de7ced00ff1ce50b();
        GlyphMap glyphMap = encoder.rsq();
        string result = string.Empty;
        for (int index = 0; index < text.Length; index++)
        {
            char character = text[index];
            GlyphEntry entry = glyphMap.zae(character);
            result = result + (char)entry.acpi;
        }
        return result;
    }
    /// <summary>
    /// Cuts the name at the first '(' and trims it. A '(' at position 0, or no '(' at all, returns
    /// the name unchanged.
    /// </summary>
    private string TrimAtOpenParen(string name)
    {
        int position = name.IndexOf('(');
        if (position > 0)
        {
            name = name.Substring(0, position);
            name = name.Trim();
        }
        return name;
    }
    private void SkipRecords(byte[] data, EmfPlusRecordType recordType)
    {
        for (int position = 0; position < data.Length; position++)
        { }
    }
    /// <summary>
    /// Copies the unmanaged bytes at pointer into a new boxed instance of structureType. A null
    /// type throws before any memory is read.
    /// </summary>
    private ValueType ReadStructure(IntPtr pointer, Type structureType)
    {
        if (structureType == null) throw new ArgumentNullException("theType");
        return (ValueType)Marshal.PtrToStructure(pointer, structureType);
    }
    /// <summary>
    /// Fills a structure field by field, in the order GetFields returns them, advancing by
    /// Marshal.SizeOf of each field's type. The last uint field read sets how many elements each
    /// later array field takes, so a uint of 3 followed by an array reads 3 elements. An array with
    /// no uint before it reads none.
    /// </summary>
    private ValueType ReadStructureFields(IntPtr pointer, ValueType structure)
    {
        object boxed = structure;
        Type structureType = structure.GetType();

        IntPtr current = new IntPtr(pointer.ToInt64());
        System.Reflection.FieldInfo[] fields = structureType.GetFields();
        uint count = 0;

        for (int fieldIndex = 0; fieldIndex < fields.Length; fieldIndex++)
        {
            System.Reflection.FieldInfo field = fields[fieldIndex];
            Type fieldType = field.FieldType;

            if (fieldType.IsArray)
            {
                Type elementType = fieldType.GetElementType();
                int elementSize = Marshal.SizeOf(elementType);
                ArrayList items = new ArrayList();
                object item = null;
                for (ulong index = 0; index < count; index++)
                {
                    item = Marshal.PtrToStructure(current, elementType);
                    items.Add(item);
                    current = new IntPtr(current.ToInt64() + elementSize);
                }
                System.Array array = items.ToArray(elementType);
                // SetValue works on the boxed copy, which is why the boxed object, not the
                // parameter, is unboxed and returned.
                field.SetValue(boxed, array, System.Reflection.BindingFlags.Instance, null, System.Globalization.CultureInfo.InvariantCulture);
                continue;
            }
            object fieldValue = Marshal.PtrToStructure(current, fieldType);
            field.SetValue(boxed, fieldValue, System.Reflection.BindingFlags.Public, null, System.Globalization.CultureInfo.InvariantCulture);
            if (fieldType == typeof(uint)) { count = (uint)fieldValue; }
            int fieldSize = Marshal.SizeOf(fieldType);
            current = new IntPtr(current.ToInt64() + fieldSize);
        }
        structure = (ValueType)boxed;
        return structure;
    }
    /// <summary>
    /// Truncates toward zero before mapping, so (3.7, -2.2) is mapped as (3, -2). The result is
    /// always whole device units.
    /// </summary>
    private PointF ToDevicePoint(PointF point)
    {
        Point result = Point.Truncate(point);
        NativePoint[] points = new NativePoint[] { NativePoint.amnv(result) };
        GdiNative.LPtoDP(GetDeviceContext().abex(), points, 1);

        result = NativePoint.amnu(points[0]);
        return result;
    }
    /// <summary>
    /// The location is mapped as a point and the sizes as lengths. Under a mapping that flips Y, a
    /// height of 10 comes back as -10.
    /// </summary>
    public RectangleF ToDeviceRect(RectangleF rect)
    {
        RectangleF result = RectangleF.Empty;
        result.Location = ToDevicePoint(rect.Location);
        result.Width = ToDeviceLengthX(rect.Width);
        result.Height = ToDeviceLengthY(rect.Height);

        return result;
    }
    /// <summary>
    /// Places the value in both coordinates, maps that point and keeps only X. ToDeviceY does the
    /// same and keeps only Y.
    /// </summary>
    private float ToDeviceX(float value)
    {
        Point result = new Point((int)value, (int)value);
        NativePoint[] points = new NativePoint[] { NativePoint.amnv(result) };
        GdiNative.LPtoDP(GetDeviceContext().abex(), points, 1);

        result = NativePoint.amnu(points[0]);
        return result.X;
    }
    private float ToDeviceY(float value)
    {
        Point result = new Point((int)value, (int)value);
        NativePoint[] points = new NativePoint[] { NativePoint.amnv(result) };
        GdiNative.LPtoDP(GetDeviceContext().abex(), points, 1);

        result = NativePoint.amnu(points[0]);
        return result.Y;
    }
    /// <summary>
    /// Maps (length, length) and (0, 0) and subtracts, so the mapping's offset cancels. With x' =
    /// 2x + 100, a length of 10 gives 120 - 100 = 20.
    /// </summary>
    private float ToDeviceLengthX(float length)
    {
        PointF point = new PointF(length, length);
        PointF end = ToDevicePoint(point);
        PointF start = ToDevicePoint(PointF.Empty);

        float result = end.X - start.X;
        return result;
    }

    private float ToDeviceLengthY(float length)
    {
        PointF point = new PointF(length, length);
        PointF end = ToDevicePoint(point);
        PointF start = ToDevicePoint(PointF.Empty);

        float result = end.Y - start.Y;
        return result;
    }
    /// <summary>
    /// The inverse of ToDevicePoint: it truncates the same way, then maps through DPtoLP.
    /// </summary>
    private PointF ToLogicalPoint(PointF point)
    {
        Point result = Point.Truncate(point);
        NativePoint[] points = new NativePoint[] { NativePoint.amnv(result) };
        GdiNative.DPtoLP(GetDeviceContext().abex(), points, 1);

        result = NativePoint.amnu(points[0]);
        return result;
    }
    private float ToLogicalLengthX(float length)
    {
        PointF point = new PointF(length, length);
        PointF end = ToLogicalPoint(point);
        PointF start = ToLogicalPoint(PointF.Empty);

        float result = end.X - start.X;
        return result;
    }
    private float ToLogicalLengthY(float length)
    {
        PointF point = new PointF(length, length);
        PointF end = ToLogicalPoint(point);
        PointF start = ToLogicalPoint(PointF.Empty);

        float result = end.Y - start.Y;
        return result;
    }
    private RectangleF ToLogicalRect(RectangleF rect)
    {
        RectangleF result = RectangleF.Empty;
        result.Location = ToLogicalPoint(rect.Location);
        result.Width = ToLogicalLengthX(rect.Width);
        result.Height = ToLogicalLengthY(rect.Height);

        return result;
    }
    /// <summary>
    /// Reads four Int32 values as left, top, right and bottom, and moves offset forward by ojw
    /// after each one.
    /// </summary>
    private IntRect ReadIntRect(byte[] data, ref int offset)
    {
        if (data == null) throw new ArgumentNullException("data");
        int size = ByteSizes.ojw;
        int left = BitConverter.ToInt32(data, offset);
        offset += size;
        int top = BitConverter.ToInt32(data, offset);
        offset += size;
        int right = BitConverter.ToInt32(data, offset);
        offset += size;
        int bottom = BitConverter.ToInt32(data, offset);
        offset += size;

        IntRect rect = new IntRect(left, top, right, bottom);
        return rect;
    }
    /// <summary>
    /// Reads count consecutive Int32 values and leaves offset just past the last one; a count of
    /// zero returns an empty array and leaves offset unchanged.
    /// </summary>
    private int[] ReadIntArray(byte[] data, int count, ref int offset)
    {
        if (data == null) throw new ArgumentNullException("data");
        int[] values = new int[count];
        for (int l = 0; l < count; l++)
        {
            int value = BitConverter.ToInt32(data, offset);
            offset += ByteSizes.ojw;
            values[l] = value;
        }
        return values;
    }
    /// <summary>
    /// Reads count coordinate pairs through the __n4a44dc15364204a80fe80e90 reader, which receives
    /// the compact flag. Points read with compact false are always mapped to device space. Points
    /// read with compact true are mapped only when abfc().Width exceeds 1 and count exceeds 1360;
    /// otherwise they are kept as read.
    /// </summary>
    private Point[] ReadPointArray(byte[] data, int count, ref int offset, bool compact)
    {
        if (data == null) throw new ArgumentNullException("data");
        Point[] points = new Point[count];
        for (int l = 0; l < count; l++)
        {
            int x = __n4a44dc15364204a80fe80e90(data, ref offset, compact);
            int y = __n4a44dc15364204a80fe80e90(data, ref offset, compact);
            Point point = new Point(x, y);

            if (!compact) { points[l] = Point.Truncate(ToDevicePoint(point)); }
            else if (GetDeviceContext().abfc().Width > 1 && count > 1360) { points[l] = Point.Truncate(ToDevicePoint(point)); }
            else { points[l] = Point.Truncate(point); }
        }
        return points;
    }
}
