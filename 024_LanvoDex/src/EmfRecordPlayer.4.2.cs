/*
 * Replays enhanced-metafile records from an unmanaged buffer onto the current drawing surface.
 * Each handler marshals a fixed record structure at the record pointer, turns the record's byte
 * offsets into pointers, converts logical rectangles or points to device space, then draws through
 * Canvas() or stores new fonts and brushes in Surface().Objects() under the record's index.
 * DrawFontRecord sets currentFont, which DrawStringRecord then uses, so a font record must be
 * played before the text that depends on it. Some records only forward their value to GDI on the
 * surface's device context.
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

internal partial class EmfRecordPlayer : EmfRecordBase
{
    private void DrawImageRecord(IntPtr data)
    {
        Type type = typeof(ImageRecord);
        ImageRecord record = (ImageRecord)ReadStructure(data, type);
        // Record offsets count from a point 2 * FieldSize bytes before data, so that amount is
        // subtracted. For example, if FieldSize were 4 and OffBmiSrc 100, header would be data +
        // 92.
        int offset = record.OffBmiSrc;
        offset -= 2 * FieldSize;
        IntPtr header = new IntPtr(data.ToInt64() + offset);
        type = typeof(BitmapInfoHeader);
        ReadStructure(header, type);
        int bitsOffset = record.OffBitsSrc;
        uint bitsSize = record.CbBitsSrc;
        Rectangle source = new Rectangle(record.XSrc, record.YSrc, record.CxSrc, record.CySrc);
        Rectangle destination = new Rectangle(record.XDest, record.YDest, record.CxDest, record.CyDest);
        // Both rectangles go through ToDeviceRect and are then truncated to whole pixels before
        // the region is drawn.
        destination = Rectangle.Truncate(ToDeviceRect(destination));
        source = Rectangle.Truncate(ToDeviceRect(source));
        DrawImageRegion(bitsOffset, bitsSize, data, header, destination, source, (RASTER_CODE)record.RasterOperation, record.UsageSrc);
    }

    private void DrawImagePartRecord(IntPtr data)
    {
        Type type = typeof(ImageRecordPart);
        ImageRecordPart record = (ImageRecordPart)ReadStructure(data, type);
        int offset = record.OffBmiSrc;
        offset -= 2 * FieldSize;
        IntPtr header = new IntPtr(data.ToInt64() + offset);
        type = typeof(BitmapInfoHeader);
        ReadStructure(header, type);
        int bitsOffset = record.OffBitsSrc;
        uint bitsSize = record.CbBitsSrc;
        // The source takes the destination's width and height, so this record copies a source area
        // the same size as its target.
        Rectangle source = new Rectangle(record.XSrc, record.YSrc, record.CxDest, record.CyDest);
        Rectangle destination = new Rectangle(record.XDest, record.YDest, record.CxDest, record.CyDest);
        destination = Rectangle.Truncate(ToDeviceRect(destination));
        source = Rectangle.Truncate(ToDeviceRect(source));
        DrawImageRegion(bitsOffset, bitsSize, data, header, destination, source, record.RasterOperation, record.UsageSrc);
    }

    private void DrawBitmapRecord(IntPtr data)
    {
        Type type = typeof(BitmapRecord);
        BitmapRecord record = (BitmapRecord)ReadStructure(data, type);
        int offset = record.OffBmiSrc;
        offset -= 2 * FieldSize;
        IntPtr header = new IntPtr(data.ToInt64() + offset);
        type = typeof(BitmapInfoHeader);
        ReadStructure(header, type);
        int bitsOffset = record.OffBitsSrc;
        uint bitsSize = record.CbBitsSrc;
        Rectangle source = new Rectangle(record.XSrc, record.YSrc, record.CxSrc, record.CySrc);
        Rectangle destination = new Rectangle(record.XDest, record.YDest, record.CxDest, record.CyDest);
        destination = Rectangle.Truncate(ToDeviceRect(destination));
        source = Rectangle.Truncate(ToDeviceRect(source));
        DrawImageRegion(bitsOffset, bitsSize, data, header, destination, source, record.RasterOperation, record.UsageSrc);
    }

    private void DrawImageSection(IntPtr data)
    {
        Type type = typeof(ImageSectionRecord);
        ImageSectionRecord record = (ImageSectionRecord)ReadStructure(data, type);
        int offset = record.OffBmiSrc;
        offset -= 2 * FieldSize;
        IntPtr header = new IntPtr(data.ToInt64() + offset);
        int bitsOffset = record.OffBitsSrc;
        uint bitsSize = record.CbBitsSrc;
        Bitmap image = null;
        // A bitmap is built only when both the bits offset and the bits size are positive;
        // otherwise image stays null and nothing is drawn below.
        if (bitsOffset > 0 && bitsSize > 0u)
        {
            image = CreateBitmap(bitsOffset, bitsSize, data, header, record.UsageSrc);
        }

        offset = record.OffBmiMask;
        offset -= 2 * FieldSize;
        header = new IntPtr(data.ToInt64() + offset);
        type = typeof(BitmapInfoHeader);
        ReadStructure(header, type);
        bitsOffset = record.OffBitsMask;
        bitsSize = record.CbBitsMask;
        Bitmap mask = null;
        if (bitsOffset > 0 && bitsSize > 0u)
        {
            // The mask bitmap is always built with usage value 1, whatever the record's own usage
            // field holds.
            mask = CreateBitmap(bitsOffset, bitsSize, data, header, 1);
        }

        Rectangle destination = new Rectangle(record.XDest, record.YDest, record.CxDest, record.CyDest);
        Rectangle source = new Rectangle(record.XSrc, record.YSrc, record.CxDest, record.CyDest);
        Rectangle maskArea = new Rectangle(record.XMask, record.YMask, record.CxDest, record.CyDest);
        destination = Rectangle.Truncate(ToDeviceRect(destination));
        source = Rectangle.Truncate(ToDeviceRect(source));
        maskArea = Rectangle.Truncate(ToDeviceRect(maskArea));
        // Only a target with positive height records its vertical span (top and height) in the
        // transform state.
        if (destination.Height > 0)
        {
            Point location = destination.Location;
            LocationSpan span = new LocationSpan((float)location.Y, (float)destination.Height);
            Transform().Apply(span);
        }
        // Without a source image nothing is drawn, but a mask that was created is still disposed
        // before returning.
        if (image == null)
        {
            mask?.Dispose();
            return;
        }
        Canvas().Draw(image, Surface().ImageMode(), destination, source, (uint)record.RasterOperation);
        image.Dispose();
        if (mask == null)
        {
            return;
        }
        mask.Dispose();
    }

    private void DrawFontRecord(IntPtr data)
    {
        Type type = typeof(FontRecord);
        FontRecord record = (FontRecord)ReadStructure(data, type);
        // Drops everything from the first '(' and trims what is left, so "Face (Alt)" becomes
        // "Face".
        string faceName = StripParenthetical(record.LogFont.FaceName);
        float size = record.LogFont.Height;
        size = ToFontSize(size);
        // A non-positive converted size returns early, leaving currentFont and the object table
        // unchanged.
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
        // Weight counts as bold only above 600, so 700 is bold and 600 is not.
        if ((int)record.LogFont.Weight > 600)
        {
            style |= FontStyle.Bold;
        }
        Font font = null;
        try
        {
            font = new Font(faceName, size, style);
        }
        catch (ArgumentException exception)
        {
            // Only an exception with this exact message triggers a retry in italic style. Any
            // other ArgumentException leaves font null, and that null is still stored as
            // currentFont and in the object table.
            if (exception.Message == PdfNamedAction.ResolveString("", 9))
            {
                font = new Font(faceName, size, FontStyle.Italic);
            }
        }
        currentFont = font;
        FontHolder holder = new FontHolder(font, record.LogFont);
        int index = record.FontIndex;
        Surface().Objects().Add(holder, index);
    }

    private void DrawStringRecord(IntPtr data, bool unicode)
    {
        Type type = typeof(TextRecord);
        TextRecord record = (TextRecord)ReadStructure(data, type);
        RectangleF bounds = ObjectRef.ToRectangleF(record.Bounds);
        PointF reference = ChildEntry.ToPointF(record.Text.Reference);
        // A negative reference Y paired with a non-negative X negates the surface's current text
        // offset before the point is converted.
        if (reference.Y < 0f && reference.X >= 0f)
        {
            Surface().SetTextOffset(-Surface().TextOffset());
        }
        PointF location = ToDevicePoint(reference);
        int charCount = record.Text.CharCount;
        int offset = record.Text.StringOffset - 2 * FieldSize;
        IntPtr textPtr = new IntPtr(data.ToInt64() + offset);
        // Unicode text takes two bytes per character, so 5 characters copy 10 bytes; otherwise one
        // byte each.
        int byteCount = unicode ? charCount * 2 : charCount;
        byte[] bytes = new byte[byteCount];
        Marshal.Copy(textPtr, bytes, 0, byteCount);
        int[] distances = null;
        float[] widths = null;
        // A positive Dx offset means one int spacing value per character follows; each one is
        // scaled by ScaleDistance into widths for DrawTextLine.
        if (record.Text.DxOffset > 0)
        {
            offset = record.Text.DxOffset - 2 * FieldSize;
            IntPtr distancePtr = new IntPtr(data.ToInt64() + offset);
            distances = new int[charCount];
            Marshal.Copy(distancePtr, distances, 0, charCount);
            int count = distances.Length;
            widths = new float[count];
            for (int i = 0; i < count; i++)
            {
                widths[i] = ScaleDistance((float)distances[i]);
            }
        }
        // Non-Unicode bytes are decoded as UTF-8.
        string text = unicode ? Encoding.Unicode.GetString(bytes) : Encoding.UTF8.GetString(bytes);
        if (text == null || text.Length == 0)
        {
            return;
        }
        Font font = currentFont != null ? currentFont : Surface().DefaultFont();
        TextLine line = CreateTextLine(font);
        PointF position = location;
        // CreateStringFormat can move the position through ref, and the bounds are moved to
        // wherever it ends up.
        StringFormat format = CreateStringFormat(text, line, ref position);
        bounds.Location = position;
        ETO options = (ETO)record.Text.Options;
        // When neither OPAQUE nor CLIPPED is set, the text is drawn without clipping, wrapping or
        // trimming.
        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
        {
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }
        else
        {
            format.FormatFlags &= ~StringFormatFlags.NoClip;
            // OPAQUE fills the bounds with the surface background colour first, so the text is
            // drawn over that fill.
            if ((options & ETO.OPAQUE) != 0)
            {
                Brush brush = new SolidBrush(Surface().BackgroundColor());
                try
                {
                    Canvas().Draw(brush, new RectangleF[] { bounds });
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
        // With GLYPH_INDEX set, each character is remapped to a glyph id from the current font.
        if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
        {
            text = MapGlyphs(text, font);
        }
        if ((options & ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        string trimmed = text.Trim();
        // Text made only of whitespace draws nothing, but the format is still disposed at the end.
        if (!string.IsNullOrEmpty(trimmed))
        {
            DrawTextLine(text, format, bounds, line, widths);
            // Text with positive height records its vertical extent in the clip state.
            if (bounds.Height > 0f)
            {
                PointF boundsLocation = bounds.Location;
                StringLocation stringLocation = new StringLocation(boundsLocation.Y, bounds.Height);
                ClipState().Add(stringLocation);
            }
            // When bit 1 of the render flags is set, the text is also sent to GDI ExtTextOut. It
            // uses the record's untransformed reference point, its options and its clip rectangle,
            // and the result goes to CheckResult.
            if (((int)Surface().RenderFlags() & 1) > 0)
            {
                offset = record.Text.DxOffset - 2 * FieldSize;
                IntPtr distancePtr = new IntPtr(data.ToInt64() + offset);
                ChildEntry point = record.Text.Reference;
                bool result = GdiNative.ExtTextOut(Surface().DeviceContext(), point.X, point.Y, record.Text.Options, ref record.Text.ClipRect, text, charCount, distancePtr);
                CheckResult(result);
            }
        }
        format.Dispose();
    }

    private void DrawTextureRecord(IntPtr data)
    {
        Type type = typeof(PatternRecord);
        PatternRecord record = (PatternRecord)ReadStructure(data, type);
        int offset = record.OffBmi;
        offset -= 2 * FieldSize;
        IntPtr header = new IntPtr(data.ToInt64() + offset);
        type = typeof(BitmapInfoHeader);
        ReadStructure(header, type);
        int bitsOffset = record.OffBits;
        uint bitsSize = record.CbBits;
        // A null bitmap returns without touching the brush slot; otherwise the bitmap becomes a
        // texture brush stored at BrushIndex.
        Bitmap image = CreateBitmap(bitsOffset, bitsSize, data, header, record.Usage);
        if (image == null)
        {
            return;
        }
        TextureBrush brush = new TextureBrush(image);
        int index = record.BrushIndex;
        Surface().Objects().Add(brush, index);
    }

    private void SetStretchModeRecord(IntPtr data)
    {
        Type type = typeof(IntValueRecord);
        IntValueRecord record = (IntValueRecord)ReadStructure(data, type);
        // Passes the record's value straight to GDI on the surface's device context.
        GdiNative.SetStretchBltMode(Surface().DeviceContext(), record.Value);
    }

    private void SetLayoutRecord(IntPtr data)
    {
        Type type = typeof(IntValueRecord);
        IntValueRecord record = (IntValueRecord)ReadStructure(data, type);
        GdiNative.SetLayout(Surface().DeviceContext(), record.Value);
    }

    private void DrawPenRecord(IntPtr data)
    {
        Type type = typeof(PenRecord);
        PenRecord record = (PenRecord)ReadStructure(data, type);
        // ColorRef is read as a Win32 COLORREF value.
        Color color = ColorTranslator.FromWin32(record.ColorRef);
        PointF point = ToDevicePoint(ChildEntry.ToPointF(record.Pixel));
        // Both ends of the line are the same converted point, so the pen draws at a single
        // position.
        PointF[] points = new PointF[2]
        {
            point,
            point
        };
        using (Pen pen = new Pen(color))
        {
            Canvas().Draw(pen, points);
        }
    }

    private void ClearMetaRegion(IntPtr data)
    {
        // The record payload is not read; GDI is simply told to set the meta region.
        GdiNative.SetMetaRgn(Surface().DeviceContext());
    }

    private string MapGlyphs(string text, Font font)
    {
        // A Type0 glyph font is built from the GDI+ font and initialized before its parser can be
        // queried.
        GlyphFont glyphFont = new GlyphFont(font, font.Size, CompositeFontType.Type0);
        ((IFontInit)glyphFont).Initialize();
        FontFileParser parser = glyphFont.GetParser();
        string result = string.Empty;
        // Each character code is looked up in the font's character map, and its glyph id is
        // appended as a char. The result therefore has the same length as the input.
        for (int i = 0; i < text.Length; i++)
        {
            char character = text[i];
            CmapGlyph glyph = parser.GetGlyph((int)character);
            result = string.Concat(result, (char)glyph.GlyphId);
        }
        return result;
    }

    private string StripParenthetical(string name)
    {
        int index = name.IndexOf('(');
        // The check is index > 0, so a name that starts with '(' or has no '(' is returned
        // unchanged.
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

    private ValueType ReadStructure(IntPtr data, Type type)
    {
        int messageIndex = 4;
        // A null type throws before any memory is read. Otherwise the structure is marshalled from
        // the pointer and returned boxed for the caller to cast.
        if (type == null)
        {
            throw new ArgumentNullException(PdfNamedAction.ResolveString("", messageIndex));
        }
        return (ValueType)Marshal.PtrToStructure(data, type);
    }

    private ValueType ReadStructureFields(IntPtr data, ValueType value)
    {
        // The struct is boxed once so that every FieldInfo.SetValue call changes the same copy,
        // which is then returned.
        object boxed = value;
        Type type = value.GetType();
        IntPtr current = new IntPtr(data.ToInt64());
        FieldInfo[] fields = type.GetFields();
        // The most recent uint field read sets the element count for any later array field. An
        // array that comes before any uint field gets zero elements.
        uint count = 0u;
        for (int i = 0; i < fields.Length; i++)
        {
            FieldInfo field = fields[i];
            Type fieldType = field.FieldType;
            // For example, a uint field holding 3 followed by a Point[] field reads three Points,
            // packed one after another, starting right after the uint.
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
                // The pointer moves forward by the marshalled size of each scalar field, so fields
                // are read as if packed one after another in declaration order.
                int size = Marshal.SizeOf(fieldType);
                current = new IntPtr(current.ToInt64() + size);
            }
        }
        return (ValueType)boxed;
    }

    private PointF ToDevicePoint(PointF point)
    {
        // The point is truncated to integers before GDI converts it, so (10.7, 3.2) is converted
        // as (10, 3) and the fractions are lost.
        Point devicePoint = Point.Truncate(point);
        ChildEntry[] points = new ChildEntry[] { ChildEntry.FromPoint(devicePoint) };
        GdiNative.ConvertLogicalToDevice(Surface().DeviceContext(), points, 1);
        devicePoint = ChildEntry.ToPoint(points[0]);
        return devicePoint;
    }
}
