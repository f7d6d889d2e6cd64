/*
 * Turns individual metafile records into GDI+ drawing or device-context state changes, reading
 * each record's native structure from an unmanaged pointer. Handlers unmarshal the fixed part with
 * ReadStructure and then find trailing variable data (text, spacing arrays, bitmap info) from
 * record offsets reduced by two DWORDs before being added to data. Coordinates go through LPtoDP
 * or DPtoLP on the surface HDC, so every conversion depends on that device context's current
 * mapping state. Fonts and brushes built here go into the surface object table under the record's
 * object index, and the last font built also stays in currentFont for later text records. The
 * byte-buffer readers at the end advance a caller-owned position by reference.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Reflection;
using LanvoDex.Actions;

/// <summary>
/// Plays back metafile records onto the rendering surface.
/// </summary>
partial class GdiTextPainter : GraphicsRenderBase
{
    /// <summary>
    /// MR_CREATEFONTINDIRECT
    /// </summary>
    /// <param name="data"></param>
    private void SetFontFromRecord(IntPtr data)
    {
        System.Drawing.Font             font;
        System.Type                     recordType;
        TextStyleRecord                 record;
        string                          faceName;
        float                           size;
        System.Drawing.FontStyle        style;
        FontHandle                      handle;
        int                             index;
        int messageKey = 7;

        recordType = typeof(TextStyleRecord);
        // The LOGFONT data is copied out of unmanaged memory into a managed TextStyleRecord, so
        // later steps never touch the pointer again.
        record = (TextStyleRecord)ReadStructure(data, recordType);
        // A face name such as "Courier New (TrueType)" becomes "Courier New" before GDI+ is asked
        // for the font.
        faceName = TrimAfterParen(record.LogFont.FaceName);
        size = record.LogFont.Height;
        // The record height goes through GetAbsoluteScale before use. A result of zero or less
        // ends the handler here, so nothing is stored at this object index and currentFont keeps
        // its previous value.
        size = GetAbsoluteScale(size);

        if (size <= 0)
            return;

        style = FontStyle.Regular;

        if (record.LogFont.Italic)
            style |= FontStyle.Italic;

        if (record.LogFont.Underline)
            style |= FontStyle.Underline;

        if (record.LogFont.StrikeOut)
            style |= FontStyle.Strikeout;

        // Only weights above 600 count as bold: 700 adds Bold, while 600 stays regular.
        if (record.LogFont.Weight > 600)
            style |= FontStyle.Bold;

        font = null;

        // If the constructor throws an ArgumentException whose message matches the resource string
        // for key 7, the font is built again as italic only. Any other ArgumentException leaves
        // font null, and that null is then assigned and stored. Exceptions of other types
        // propagate.
        try
        {
            font = new System.Drawing.Font(faceName, size, style);
        }
        catch (ArgumentException ex)
        {
            if (ex.Message == PdfNamedAction.b((string)null, messageKey))
                font = new System.Drawing.Font(faceName, size, System.Drawing.FontStyle.Italic);
        }

        // currentFont is the font DrawTextRecord uses next, so the last successful create record
        // decides how later text looks.
        currentFont = font;

        // The handle keeps the GDI+ font together with the raw LOGFONT it came from.
        handle = new FontHandle(font, record.LogFont);

        index = record.ObjectIndex;

        Surface().ObjectTable().Store(handle, index);
    }

    /// <summary>
    /// MR_TEXTOUT
    /// </summary>
    /// <param name="data"></param>
    /// <param name="isUnicode"></param>
    private void DrawTextRecord(IntPtr data, bool isUnicode)
    {
        System.Type                     recordType;
        TextRunRecord                   record;
        System.Drawing.RectangleF       bounds;
        System.Drawing.PointF           reference;
        System.Drawing.PointF           location;
        int                             charCount;
        int                             offset;
        int                             byteCount;
        IntPtr                          textPointer;
        byte[]                          textBytes;
        int[]                           dx;
        float[]                         widths;
        int                             count;
        int                             index;
        System.Drawing.Font             font;
        FontHandle2                     fontHandle;
        string                          text;
        System.Drawing.StringFormat     format;
        VerticalExtent                  extent;
        LanvoDex.Native.ETO            options;
        NativePoint                     origin;
        IntPtr                          dxPointer;
        Brush                           brush;
        bool                            result;

        recordType = typeof(TextRunRecord);
        record = (TextRunRecord)ReadStructure(data, recordType);

        // The record's bounds keep their size. Their location is replaced later by the adjusted
        // text position.
        bounds = BoundsRecord.ToRectangleF(record.Bounds);

        reference = NativePoint.Convert(record.Text.Reference);

        // The surface text offset is negated rather than set, so two such records in a row restore
        // its original sign.
        if (reference.Y < 0 && reference.X >= 0)
            Surface().SetTextOffset(-Surface().TextOffset());

        // ToDevicePoint truncates to whole logical units before mapping, so a reference of (10.9,
        // 5.2) is mapped as (10, 5).
        location = ToDevicePoint(reference);

        charCount = record.Text.CharCount;
        // StringOffset counts from the record start, while data lies two DWORDs further in. With a
        // DwordSize of 4, a StringOffset of 76 reads from 68 bytes past data.
        offset = record.Text.StringOffset - 2 * DwordSize;

        textPointer = new System.IntPtr(data.ToInt64() + offset);

        // Unicode records store two bytes per character, so 5 characters need 10 bytes. Other
        // records need 5.
        if (isUnicode)
            byteCount = charCount * 2;
        else
            byteCount = charCount;

        textBytes = new byte[byteCount];
        System.Runtime.InteropServices.Marshal.Copy(textPointer, textBytes, 0, byteCount);

        dx = null;
        widths = null;

        // Per-character spacing is read only when the record carries a positive DxOffset. Each
        // logical advance becomes a device width through ToDeviceWidth. Otherwise widths stays
        // null for DrawTextLine.
        if (record.Text.DxOffset > 0)
        {
            offset = record.Text.DxOffset - 2 * DwordSize;
            dxPointer = new System.IntPtr(data.ToInt64() + offset);

            dx = new int[charCount];
            System.Runtime.InteropServices.Marshal.Copy(dxPointer, dx, 0, charCount);

            count = dx.Length;

            widths = new float[count];

            for (index = 0; index < count; index++)
            {
                widths[index] = ToDeviceWidth(dx[index]);
            }
        }

        // Non-Unicode bytes are decoded as UTF-8.
        if (isUnicode)
            text = System.Text.Encoding.Unicode.GetString(textBytes);
        else
            text = System.Text.Encoding.UTF8.GetString(textBytes);

        // Empty text returns before any StringFormat is created, so nothing needs disposing.
        if (string.IsNullOrEmpty(text))
            return;

        font = currentFont;

        // With no font created yet, or after a failed create, the surface default font is used.
        if (font == null)
            font = Surface().DefaultFont();

        fontHandle = CreateFontHandle(font);

        // BuildStringFormat can move location through ref. The bounds are moved to the adjusted
        // point but keep their size.
        format = BuildStringFormat(text, fontHandle, ref location);
        bounds.Location = location;

        options = (LanvoDex.Native.ETO)record.Text.Options;

        // With neither OPAQUE nor CLIPPED set, the text may run past the bounds without clipping,
        // wrapping or trimming.
        if ((options & (LanvoDex.Native.ETO.OPAQUE | LanvoDex.Native.ETO.CLIPPED)) == 0)
        {
            format.FormatFlags |= System.Drawing.StringFormatFlags.NoClip;
            format.FormatFlags |= System.Drawing.StringFormatFlags.NoWrap;

            format.Trimming = System.Drawing.StringTrimming.None;
        }
        else
        {
            // When either flag is set, NoClip is cleared so the drawing is confined to the bounds.
            format.FormatFlags &= ~System.Drawing.StringFormatFlags.NoClip;

            // OPAQUE fills the bounds with the surface background color before the text is drawn,
            // so the text lands on top of the fill. The brush is disposed even if Paint throws.
            if ((options & LanvoDex.Native.ETO.OPAQUE) != 0)
            {
                brush = new System.Drawing.SolidBrush(Surface().BackgroundColor());

                try
                {
                    Renderer().Paint(brush, new System.Drawing.RectangleF[]{bounds});
                }
                finally
                {
                    if (brush != null)
                        brush.Dispose();
                }
            }
        }

        if ((options & LanvoDex.Native.ETO.GLYPH_INDEX) != 0 && font != null)
        {
            // For glyph-index records, MapGlyphs rewrites each character through the font's glyph
            // map. The mapped string is what both the drawing and the native call below receive.
            text = MapGlyphs(text, font);
        }

        if ((options & LanvoDex.Native.ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
        }

        // Whitespace-only text is neither drawn nor sent to the native call, but the format is
        // still disposed.
        if (!string.IsNullOrEmpty(text.Trim()))
        {
            DrawTextLine(text, format, bounds, fontHandle, widths);

            // Only a positive bounds height adds a vertical extent to the current pen.
            if (bounds.Height > 0)
            {
                extent = new VerticalExtent(bounds.Location.Y, bounds.Height);

                CurrentPen().AddExtent(extent);
            }

            // When the lowest bit of the surface text alignment is set, the text also goes through
            // native ExtTextOut on the surface HDC. It uses the raw logical reference point, the
            // record options and rectangle, and a pointer rebuilt from DxOffset, and EnsureSuccess
            // checks the boolean result.
            if (((int)Surface().TextAlignment() & 1) > 0)
            {
                offset = record.Text.DxOffset - 2 * DwordSize;
                dxPointer = new System.IntPtr(data.ToInt64() + offset);

                origin = record.Text.Reference;

                result = GdiNative.ExtTextOut(Surface().Hdc(), origin.X, origin.Y, record.Text.Options, ref record.Text.Rectangle, text, charCount, dxPointer);
                GraphicsRenderBase.EnsureSuccess(result);
            }
        }

        // The format is disposed only on this path, since the early return above happens before it
        // exists.
        format.Dispose();
    }

    /// <summary>
    /// MR_CREATEDIBPATTERNBRUSHPT
    /// </summary>
    /// <param name="data"></param>
    private void DrawImageRecord(IntPtr data)
    {
        System.Type                     recordType;
        ImageRecord                     record;
        int                             offset;
        IntPtr                          infoPointer;
        int                             bitsOffset;
        uint                            bitsSize;
        System.Drawing.Bitmap           bitmap;
        System.Drawing.TextureBrush     brush;
        int                             index;

        recordType = typeof(ImageRecord);
        record = (ImageRecord)ReadStructure(data, recordType);

        // The BITMAPINFO offset is adjusted by two DWORDs, the same way the text offsets are, to
        // get a pointer relative to data.
        offset = record.BitmapInfoOffset;
        offset -= 2 * DwordSize;

        infoPointer = new System.IntPtr(data.ToInt64() + offset);

        bitsOffset = record.BitsOffset;
        bitsSize = record.BitsSize;

        // CreateBitmapFromBits gets the bits offset and size, the record pointer, the header
        // pointer and the color usage. A null result means no brush is stored at this index.
        bitmap = CreateBitmapFromBits(bitsOffset, bitsSize, data, infoPointer, record.Usage);

        if (bitmap != null)
        {
            // The texture brush is built on the bitmap and stored at the record's object index.
            // The bitmap itself is not disposed here.
            brush = new System.Drawing.TextureBrush(bitmap);

            index = record.ObjectIndex;
            Surface().ObjectTable().Store(brush, index);
        }
    }

    /// <summary>
    /// MR_SETSTRETCHBLTMODE
    /// </summary>
    /// <param name="data"></param>
    private void SetStretchMode(IntPtr data)
    {
        DrawModeRecord                  record;
        System.Type                     recordType;

        recordType = typeof(DrawModeRecord);
        record = (DrawModeRecord)ReadStructure(data, recordType);

        // The mode value goes straight to the native SetStretchBltMode on the surface HDC, and the
        // native return value is not checked.
        GdiNative.SetStretchBltMode(Surface().Hdc(), record.Mode);
    }

    /// <summary>
    /// MR_SETLAYOUT
    /// </summary>
    /// <param name="data"></param>
    private void SetLayoutMode(IntPtr data)
    {
        DrawModeRecord                  record;
        System.Type                     recordType;

        recordType = typeof(DrawModeRecord);
        record = (DrawModeRecord)ReadStructure(data, recordType);

        // The record reuses the DrawModeRecord layout, and its Mode value is passed unchanged to
        // the native SetLayout.
        GdiNative.SetLayout(Surface().Hdc(), record.Mode);
    }

    /// <summary>
    /// MR_SETPIXEL
    /// </summary>
    /// <param name="data"></param>
    private void DrawPenLine(IntPtr data)
    {
        System.Type                     recordType;
        PenRecord                       record;
        System.Drawing.Color            color;
        System.Drawing.PointF           point;
        System.Drawing.PointF[]         points;

        recordType = typeof(PenRecord);
        record = (PenRecord)ReadStructure(data, recordType);

        // The COLORREF is converted with ColorTranslator.FromWin32, which reads it as a Win32 RGB
        // value.
        color = System.Drawing.ColorTranslator.FromWin32(record.ColorRef);

        point = NativePoint.Convert(record.Point);
        point = ToDevicePoint(point);

        // A single pixel is painted as a zero-length line from the point to itself, using a
        // default pen one unit wide.
        points = new System.Drawing.PointF[] { point, point };

        System.Drawing.Pen pen = new System.Drawing.Pen(color);

        try
        {
            Renderer().Paint(pen, points);
        }
        finally
        {
            if (pen != null)
                pen.Dispose();
        }
    }

    /// <summary>
    /// MR_SETMETARGN
    /// </summary>
    /// <param name="data"></param>
    private void ClearMetaRegion(IntPtr data)
    {
        // No fields are read from the record. The call acts only on the surface HDC's current
        // clipping state.
        GdiNative.SetMetaRgn(Surface().Hdc());
    }

    /// <summary>
    /// Maps each character of the string through the glyph table of the font.
    /// </summary>
    /// <param name="text">String</param>
    /// <param name="font">Font</param>
    /// <returns></returns>
    private string MapGlyphs(string text, System.Drawing.Font font)
    {
        CompositeFontBuilder            builder;
        GlyphMap                        glyphMap;
        string                          result;
        char                            character;
        GlyphInfo                       glyph;
        string                          source;
        int                             index;

        // A Type0 composite font builder is created and initialized on every call to get the glyph
        // map for this font and size.
        builder = new CompositeFontBuilder(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
        builder.Initialize();
        glyphMap = builder.GetGlyphMap();

        result = string.Empty;
        source = text;

        // Each character adds one character holding its glyph index, so the result is exactly as
        // long as the input.
        for (index = 0; index < source.Length; index++)
        {
            character = source[index];
            glyph = glyphMap.GetGlyph(character);
            result += (char)glyph.Index;
        }

        return result;
    }

    /// <summary>
    /// Cuts the face name off before an opening parenthesis.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private string TrimAfterParen(string name)
    {
        int                             position;

        // Only a parenthesis after the first character triggers the cut, so names with no
        // parenthesis, or starting with one, come back unchanged and untrimmed.
        position = name.IndexOf('(');

        if (position > 0)
        {
            name = name.Substring(0, position);
            name = name.Trim();
        }

        return name;
    }

    /// <summary>
    /// Steps through every byte of the data.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="recordType"></param>
    private void WalkBytes(byte[] data, EmfPlusRecordType recordType)
    {
        int                             index;

        for (index = 0; index < data.Length; index++)
        {
        }
    }

    /// <summary>
    /// Unmarshalling.
    /// </summary>
    /// <param name="pointer"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    private System.ValueType ReadStructure(IntPtr pointer, System.Type type)
    {
        int messageKey = 14;

        // A null type throws an ArgumentNullException whose message comes from resource key 14.
        if (type == null)
            throw new ArgumentNullException(PdfNamedAction.b((string)null, messageKey));

        // PtrToStructure copies the unmanaged bytes into a new boxed instance of the given type.
        // The cast assumes the type is a struct.
        return (System.ValueType)System.Runtime.InteropServices.Marshal.PtrToStructure(pointer, type);
    }

    /// <summary>
    /// Unmarshalling.
    /// </summary>
    /// <param name="pointer"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    private System.ValueType MarshalFields(System.IntPtr pointer, System.ValueType value)
    {
        FieldInfo  field;
        object     fieldValue;
        object     element;
        Type       fieldType;
        Type       elementType;
        int        fieldSize;
        int        elementSize;
        ArrayList  elements;
        uint       elementCount;
        int        elementIndex;
        FieldInfo[]    fields;
        int            fieldIndex;
        int            fieldCount;

        // Fields are read one after another from unmanaged memory, in the order GetFields returns
        // them, and the pointer advances by each field's marshalled size.
        object target = value;
        Type targetType = value.GetType();
        IntPtr current = new IntPtr(pointer.ToInt64());

        fields = targetType.GetFields();

        elementCount = 0;

        for (fieldIndex = 0, fieldCount = fields.Length; fieldIndex < fieldCount; ++fieldIndex)
        {
            field = fields[fieldIndex];
            fieldType = field.FieldType;

            // An array field is filled with elementCount elements taken from the most recent uint
            // field read before it. An array before any uint gets zero elements. For example, a
            // uint Count of 3 followed by a point array reads three points.
            if (fieldType.IsArray)
            {
                elementType = fieldType.GetElementType();
                // The pointer advances by the marshalled element size after each element, so the
                // next field starts right after the array.
                elementSize = System.Runtime.InteropServices.Marshal.SizeOf(elementType);

                elements = new ArrayList();

                for (elementIndex = 0; elementIndex < elementCount; ++elementIndex)
                {
                    element = System.Runtime.InteropServices.Marshal.PtrToStructure(current, elementType);
                    elements.Add(element);
                    current = new IntPtr(current.ToInt64() + elementSize);
                }

                Array array = elements.ToArray(elementType);
                field.SetValue(target, array, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
            }
            else
            {
                fieldValue = System.Runtime.InteropServices.Marshal.PtrToStructure(current, fieldType);
                field.SetValue(target, fieldValue, BindingFlags.Public, null, CultureInfo.InvariantCulture);

                // Only fields typed exactly uint set the count for the next array. Other integer
                // types do not.
                if (fieldType == typeof(uint))
                {
                    elementCount = (uint)fieldValue;
                }

                fieldSize = System.Runtime.InteropServices.Marshal.SizeOf(fieldType);
                current = new IntPtr(current.ToInt64() + fieldSize);
            }
        }

        value = (ValueType)target;

        return value;
    }

    /// <summary>
    /// Converts logical units to device units.
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    private System.Drawing.PointF ToDevicePoint(System.Drawing.PointF point)
    {
        System.Drawing.Point            truncated;
        NativePoint[]                   nativePoints;

        // Point.Truncate drops fractions toward zero before the native mapping, so the result
        // always has whole-number coordinates.
        truncated = System.Drawing.Point.Truncate(point);

        nativePoints = new NativePoint[] { NativePoint.Convert(truncated) };

        // LPtoDP applies the HDC's full logical-to-device mapping, including origin translation,
        // to the single point in place.
        GdiNative.LPtoDP(Surface().Hdc(), nativePoints, 1);
        truncated = NativePoint.ToPoint(nativePoints[0]);

        return (System.Drawing.PointF)truncated;
    }

    /// <summary>
    /// Converts logical units to pixels.
    /// </summary>
    /// <param name="rect"></param>
    /// <returns></returns>
    public System.Drawing.RectangleF ToDeviceRect(System.Drawing.RectangleF rect)
    {
        System.Drawing.RectangleF       result;

        result = System.Drawing.RectangleF.Empty;
        // The location is mapped as a point, but width and height are mapped as lengths, so the
        // origin translation is not added to the size.
        result.Location = ToDevicePoint(rect.Location);
        result.Width = ToDeviceWidth(rect.Width);
        result.Height = ToDeviceHeight(rect.Height);

        return result;
    }

    /// <summary>
    /// Converts a logical x coordinate to device units.
    /// </summary>
    /// <param name="length"></param>
    /// <returns></returns>
    private float ToDeviceX(float length)
    {
        System.Drawing.Point            point;
        NativePoint[]                   nativePoints;

        // Both coordinates get the same value and only X is returned, so the result includes the
        // origin translation. It is a position, not a length.
        point = new System.Drawing.Point((int)length, (int)length);

        nativePoints = new NativePoint[] { NativePoint.Convert(point) };

        GdiNative.LPtoDP(Surface().Hdc(), nativePoints, 1);

        point = NativePoint.ToPoint(nativePoints[0]);

        return point.X;
    }

    /// <summary>
    /// Converts a logical y coordinate to device units.
    /// </summary>
    /// <param name="length"></param>
    /// <returns></returns>
    private float ToDeviceY(float length)
    {
        System.Drawing.Point            point;
        NativePoint[]                   nativePoints;

        // This mirrors ToDeviceX, returning the mapped Y coordinate with translation included.
        point = new System.Drawing.Point((int)length, (int)length);

        nativePoints = new NativePoint[] { NativePoint.Convert(point) };

        GdiNative.LPtoDP(Surface().Hdc(), nativePoints, 1);

        point = NativePoint.ToPoint(nativePoints[0]);
        return point.Y;
    }

    /// <summary>
    /// Converts logical width to device width.
    /// </summary>
    /// <param name="length"></param>
    /// <returns></returns>
    private float ToDeviceWidth(float length)
    {
        System.Drawing.PointF           point;
        System.Drawing.PointF           converted;
        System.Drawing.PointF           origin;
        float                           width;

        point = new System.Drawing.PointF(length,  length);

        // Subtracting the device image of the logical origin removes the translation and leaves
        // only the scaling. With scale 2 and a shift of 100, a length of 10 maps to 120 minus 100,
        // which is 20. A flipped axis gives a negative width.
        converted = ToDevicePoint(point);
        origin = ToDevicePoint(System.Drawing.PointF.Empty);

        width = converted.X - origin.X;

        return width;
    }

    /// <summary>
    /// Converts logical height to device height.
    /// </summary>
    /// <param name="length"></param>
    /// <returns></returns>
    private float ToDeviceHeight(float length)
    {
        System.Drawing.PointF           point;
        System.Drawing.PointF           converted;
        System.Drawing.PointF           origin;
        float                           height;

        point = new System.Drawing.PointF(length, length);

        // Same as ToDeviceWidth but using Y, so a logical y axis pointing up gives a negative
        // device height.
        converted = ToDevicePoint(point);
        origin = ToDevicePoint(System.Drawing.PointF.Empty);

        height = converted.Y - origin.Y;

        return height;
    }

    /// <summary>
    /// Converts device units to logical units.
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    private System.Drawing.PointF ToLogicalPoint(System.Drawing.PointF point)
    {
        System.Drawing.Point            truncated;
        NativePoint[]                   nativePoints;

        truncated = System.Drawing.Point.Truncate(point);

        nativePoints = new NativePoint[] { NativePoint.Convert(truncated) };

        // DPtoLP applies the inverse mapping, and it shares the same truncation to whole units
        // before the call.
        GdiNative.DPtoLP(Surface().Hdc(), nativePoints, 1);
        truncated = NativePoint.ToPoint(nativePoints[0]);

        return (System.Drawing.PointF)truncated;
    }

    /// <summary>
    /// Converts device width to logical width.
    /// </summary>
    /// <param name="length"></param>
    /// <returns></returns>
    private float ToLogicalWidth(float length)
    {
        System.Drawing.PointF           point;
        System.Drawing.PointF           converted;
        System.Drawing.PointF           origin;
        float                           width;

        point = new System.Drawing.PointF(length, length);

        // The logical image of the device origin is subtracted so only the scaling is left,
        // mirroring ToDeviceWidth.
        converted = ToLogicalPoint(point);
        origin = ToLogicalPoint(System.Drawing.PointF.Empty);

        width = converted.X - origin.X;

        return width;
    }

    /// <summary>
    /// Converts device height to logical height.
    /// </summary>
    /// <param name="length"></param>
    /// <returns></returns>
    private float ToLogicalHeight(float length)
    {
        System.Drawing.PointF           point;
        System.Drawing.PointF           converted;
        System.Drawing.PointF           origin;
        float                           height;

        point = new System.Drawing.PointF(length, length);

        // This mirrors ToLogicalWidth using the Y components.
        converted = ToLogicalPoint(point);
        origin = ToLogicalPoint(System.Drawing.PointF.Empty);

        height = converted.Y - origin.Y;

        return height;
    }

    /// <summary>
    /// Converts a device rectangle to logical units.
    /// </summary>
    /// <param name="rect"></param>
    /// <returns></returns>
    private System.Drawing.RectangleF ToLogicalRect(System.Drawing.RectangleF rect)
    {
        System.Drawing.RectangleF       result;

        result = System.Drawing.RectangleF.Empty;

        // The location is mapped as a point, and the size through the translation-free length
        // conversions.
        result.Location = ToLogicalPoint(rect.Location);
        result.Width = ToLogicalWidth(rect.Width);
        result.Height = ToLogicalHeight(rect.Height);

        return result;
    }

    /// <summary>
    /// Reads four integers from the buffer into a new BoundsRecord instance.
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    private BoundsRecord ReadBounds(byte[] buffer, ref int position)
    {
        int                  step;
        int                  left;
        int                  top;
        int                  right;
        int                  bottom;
        BoundsRecord         bounds;

        // A null buffer throws before position is touched, with a message from resource key 5.
        if (buffer == null)
            throw new System.ArgumentNullException(PdfNamedAction.b((string)null,5));

        step = DwordSize;

        // Values are read in left, top, right, bottom order with BitConverter in machine byte
        // order, and position advances one DwordSize per value. Fewer than four values left in the
        // buffer makes BitConverter throw partway, with position already advanced.
        left = System.BitConverter.ToInt32(buffer, position);
        position += step;

        top = System.BitConverter.ToInt32(buffer, position);
        position += step;

        right = System.BitConverter.ToInt32(buffer, position);
        position += step;

        bottom = System.BitConverter.ToInt32(buffer, position);
        position += step;

        bounds = new BoundsRecord(left, top, right, bottom);

        return bounds;
    }

    /// <summary>
    /// Reads the given number of 32-bit integers from the buffer.
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="count"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    private int[] ReadInt32Array(byte[] buffer, int count, ref int position)
    {
        int[]           values;
        int             index;
        int             value;

        // A null buffer throws with a message from resource key 16. A count of zero returns an
        // empty array and leaves position unchanged.
        if (buffer == null)
            throw new System.ArgumentNullException(PdfNamedAction.b((string)null,16));

        // Create space to hold the data as ints.
        values = new int[count];

        // Loop through each size and convert it.
        for (index = 0; index < count; index++)
        {
            value = System.BitConverter.ToInt32(buffer, position);
            position += DwordSize;
            values[index] = value;
        }

        return values;
    }

    /// <summary>
    /// Reads the given number of points from the buffer.
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="count"></param>
    /// <param name="position"></param>
    /// <param name="packed"></param>
    /// <returns></returns>
    private System.Drawing.Point[] ReadPointArray(byte[] buffer, int count, ref int position, bool packed)
    {
        System.Drawing.Point[]          points;
        int                             index;
        int                             x;
        int                             y;
        System.Drawing.Point            point;

        if (buffer == null)
            throw new System.ArgumentNullException(PdfNamedAction.b((string)null,9));

        points = new System.Drawing.Point[count];

        for (index = 0; index < count; index++)
        {
            // ReadIntAt advances position once for x and once for y, and the packed flag is passed
            // through to it.
            x = ReadIntAt(buffer, ref position, packed);
            y = ReadIntAt(buffer, ref position, packed);
            point = new System.Drawing.Point(x, y);

            // Unpacked points are always mapped to device units.
            if (!packed)
            {
                points[index] = System.Drawing.Point.Truncate(ToDevicePoint(point));
            }
            else
            {
                // Packed points are mapped only when the surface scale width is above 1 and the
                // array holds more than 1360 points. Otherwise they keep their raw coordinates.
                if (Surface().Scale().Width > 1 && count > 1360)
                    points[index] = System.Drawing.Point.Truncate(ToDevicePoint(point));
                else
                    points[index] = point;
            }
        }

        return points;
    }
}
