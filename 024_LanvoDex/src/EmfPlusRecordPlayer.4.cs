/*
 * Replays individual metafile records against a drawing canvas and the native device context held
 * by the device state. Each Play method copies the record at the given pointer into a structure
 * and rebases any embedded offsets onto that pointer. It then maps logical coordinates to device
 * space through GDI and either draws, stores a created object in the device state's object table,
 * or passes a mode straight to GDI. The font built by the create-font handler is kept in
 * currentFont, and the text handler draws with it. Image and text handlers also append the
 * vertical extent of what they drew to shared range lists.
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

internal partial class EmfPlusRecordPlayer : ByteSizes {

/// <summary>
/// Replays a stretched device-independent bitmap. The bitmap-info offset comes from Stride, the
/// bits offset from Length and the bits size from Flags. The source rectangle is built from Right,
/// Bottom, Count and Index, and the destination from Left, Top, Status and Reserved. Both
/// rectangles are mapped to device space and truncated before DrawBitmap receives them, along with
/// the raster code taken from Mask.
/// </summary>
private void PlayStretchDibRecord(IntPtr record) {
    IntPtr bitmapInfo;
    NativeMetrics data = (NativeMetrics)ReadStructure(record, typeof(NativeMetrics));
    int offset = data.Stride;
    // Offsets stored in the record count from two DWORDs before the pointer passed in, so they are
    // shifted back to be relative to record; if DwordSize is 4, a stored offset of 80 becomes 72.
    offset -= 2 * ByteSizes.DwordSize;
    bitmapInfo = new IntPtr(record.ToInt64() + offset);
    int bitsOffset = data.Length;
    uint bitsSize = data.Flags;
    Rectangle source = new Rectangle(data.Right, data.Bottom, data.Count, data.Index);
    Rectangle destination = new Rectangle(data.Left, data.Top, data.Status, data.Reserved);
    destination = Rectangle.Truncate(LogicalToDeviceRect(destination));
    source = Rectangle.Truncate(LogicalToDeviceRect(source));
    DrawBitmap(bitsOffset, bitsSize, record, bitmapInfo, destination, source, (RASTER_CODE)data.Mask, data.Mode);
}

private void PlayBitBltRecord(IntPtr record) {
    IntPtr bitmapInfo;
    BitBltRecord data = (BitBltRecord)ReadStructure(record, typeof(BitBltRecord));
    int offset = data.BmiOffset;
    offset -= 2 * ByteSizes.DwordSize;
    bitmapInfo = new IntPtr(record.ToInt64() + offset);
    int bitsOffset = data.BitsOffset;
    uint bitsSize = data.BitsSize;
    // Source and destination share one Width and Height, so this record copies pixels without
    // scaling.
    Rectangle source = new Rectangle(data.SourceX, data.SourceY, data.Width, data.Height);
    Rectangle destination = new Rectangle(data.DestX, data.DestY, data.Width, data.Height);
    destination = Rectangle.Truncate(LogicalToDeviceRect(destination));
    source = Rectangle.Truncate(LogicalToDeviceRect(source));
    DrawBitmap(bitsOffset, bitsSize, record, bitmapInfo, destination, source, data.RasterOperation, data.Usage);
}

private void PlayDibBitBltRecord(IntPtr record) {
    IntPtr bitmapInfo;
    DibBitBltRecord data = (DibBitBltRecord)ReadStructure(record, typeof(DibBitBltRecord));
    int offset = data.BmiOffset;
    offset -= 2 * ByteSizes.DwordSize;
    bitmapInfo = new IntPtr(record.ToInt64() + offset);
    int bitsOffset = data.BitsOffset;
    uint bitsSize = data.BitsSize;
    // Unlike the plain bit-block record, this one carries separate source and destination sizes,
    // so DrawBitmap may stretch the bits.
    Rectangle source = new Rectangle(data.SourceX, data.SourceY, data.SourceWidth, data.SourceHeight);
    Rectangle destination = new Rectangle(data.DestX, data.DestY, data.DestWidth, data.DestHeight);
    destination = Rectangle.Truncate(LogicalToDeviceRect(destination));
    source = Rectangle.Truncate(LogicalToDeviceRect(source));
    DrawBitmap(bitsOffset, bitsSize, record, bitmapInfo, destination, source, data.RasterOperation, data.Usage);
}

/// <summary>
/// Builds up to two bitmaps from the record, an image and a mask, each only when both its bits
/// offset and its bits size are positive. Only the image is drawn, using the current stretch mode
/// and the record's raster code, and both bitmaps are disposed before returning.
/// </summary>
private void PlayImageRecord(IntPtr record) {
    Bitmap mask = null;
    Bitmap image = null;
    NativeRasterMetrics data = (NativeRasterMetrics)ReadStructure(record, typeof(NativeRasterMetrics));
    int offset = data.Pitch;
    offset -= 2 * ByteSizes.DwordSize;
    IntPtr bitmapInfo = new IntPtr(record.ToInt64() + offset);
    int bitsOffset = data.Stride;
    uint bitsSize = data.Flags;
    if (bitsOffset > 0 && bitsSize > 0) {
        image = CreateBitmap(bitsOffset, bitsSize, record, bitmapInfo, data.Baseline);
    }
    offset = data.Weight;
    offset -= 2 * ByteSizes.DwordSize;
    bitmapInfo = new IntPtr(record.ToInt64() + offset);
    bitsOffset = data.Kerning;
    bitsSize = data.Reserved;
    if (bitsOffset > 0 && bitsSize > 0) {
        mask = CreateBitmap(bitsOffset, bitsSize, record, bitmapInfo, 1);
    }
    Rectangle destination, source;
    // Right and Bottom serve as the width and height of both rectangles, so source and destination
    // always have the same logical size.
    destination = new Rectangle(data.Left, data.Top, data.Right, data.Bottom);
    source = new Rectangle(data.Advance, data.Ascent, data.Right, data.Bottom);
    destination = Rectangle.Truncate(LogicalToDeviceRect(destination));
    source = Rectangle.Truncate(LogicalToDeviceRect(source));
    // Only a destination with positive height adds its vertical range to the clip range list.
    if (destination.Height > 0) {
        Point location = destination.Location;
        ClipRange range = new ClipRange(location.Y, destination.Height);
        GetClipRanges().Add(range);
    }
    if (image != null) {
        GetCanvas().DrawImage(image, GetDeviceState().GetStretchMode(), destination, source, (uint)data.RasterCode);
        image.Dispose();
    }
    if (mask != null) {
        mask.Dispose();
    }
}

/// <summary>
/// Turns a logical font record into a Font, stores it as the current font and registers it in the
/// object table at the record's index. When the converted size is zero or negative, the method
/// returns before touching currentFont or the table.
/// </summary>
private void PlayCreateFontRecord(IntPtr record) {
    string faceName;
    FontStyle style;
    float size;
    Font font = null;
    CreateFontRecord data = (CreateFontRecord)ReadStructure(record, typeof(CreateFontRecord));
    faceName = StripParenthesizedSuffix(data.LogFont.FaceName);
    size = data.LogFont.Height;
    size = ToFontSize(size);
    if (size <= 0) {
        return;
    }
    style = FontStyle.Regular;
    if (data.LogFont.Italic) {
        style |= FontStyle.Italic;
    }
    if (data.LogFont.Underline) {
        style |= FontStyle.Underline;
    }
    if (data.LogFont.StrikeOut) {
        style |= FontStyle.Strikeout;
    }
    // Only weights above 600 count as bold, so 700 sets Bold and 600 does not.
    if ((int)data.LogFont.Weight > 600) {
        style |= FontStyle.Bold;
    }
    try {
        font = new Font(faceName, size, style);
    } catch (ArgumentException ex) {
        if (ex.Message == "_") {
            font = new Font(faceName, size, FontStyle.Italic);
        }
    }
    currentFont = font;
    FontSelection selection = new FontSelection(font, data.LogFont);
    int index = data.ObjectIndex;
    GetDeviceState().GetObjectTable().Set(selection, index);
}

private void PlayTextRecord(IntPtr record, bool unicode) {
    string text;
    PointF location;
    byte[] bytes;
    int[] spacing = null;
    float[] widths = null;
    Font font;
    FontData fontData;
    StringFormat format;
    Brush brush = null;
    ExtTextRecord data = (ExtTextRecord)ReadStructure(record, typeof(ExtTextRecord));
    RectangleF bounds = BoundingBox.ToRectangleF(data.Bounds);
    PointF reference = DevicePoint.ToPointF(data.Text.Reference);
    // A negative Y with a non-negative X moves the device origin left by the text offset before
    // the reference point is mapped.
    if (reference.Y < 0 && reference.X >= 0) {
        GetDeviceState().MoveOriginX(-GetDeviceState().GetTextOffset());
    }
    PointF devicePoint = LogicalToDevicePoint(reference);
    int count = data.Text.CharCount;
    int offset = data.Text.StringOffset - 2 * ByteSizes.DwordSize;
    IntPtr textPointer = new IntPtr(record.ToInt64() + offset);
    // Unicode text takes two bytes per character, so a count of 5 copies 10 bytes.
    int byteCount = unicode ? count * 2 : count;
    bytes = new byte[byteCount];
    Marshal.Copy(textPointer, bytes, 0, byteCount);
    if (data.Text.DxOffset > 0) {
        offset = data.Text.DxOffset - 2 * ByteSizes.DwordSize;
        IntPtr spacingPointer = new IntPtr(record.ToInt64() + offset);
        // The spacing array holds one int per character, and each entry is converted to a device
        // width for DrawTextRun.
        spacing = new int[count];
        Marshal.Copy(spacingPointer, spacing, 0, count);
        int length = spacing.Length;
        widths = new float[length];
        int i = 0;
        while (i < length) {
            widths[i] = LogicalToDeviceWidth((float)spacing[i]);
            i++;
        }
    }
    if (unicode) {
        text = Encoding.Unicode.GetString(bytes);
    }
    else {
        text = Encoding.UTF8.GetString(bytes);
    }
    // Text that decodes to nothing ends the call here, after any origin shift above has already
    // been applied.
    if (text.Length == 0) {
        return;
    }
    if (currentFont != null) {
        font = currentFont;
    }
    else {
        font = GetDeviceState().GetDefaultFont();
    }
    fontData = CreateFontData(font);
    location = devicePoint;
    // BuildStringFormat may move location through the ref parameter, and bounds is then placed at
    // that adjusted point.
    format = BuildStringFormat(text, fontData, ref location);
    bounds.Location = location;
    ETO options = (ETO)data.Text.Options;
    // Opaque or clipped output lets the bounds clip the text, and opaque output also paints the
    // bounds with the background colour first. Without either flag, the text is drawn unclipped,
    // on one line and untrimmed.
    if ((options & (ETO.OPAQUE | ETO.CLIPPED)) != 0) {
        format.FormatFlags &= ~StringFormatFlags.NoClip;
        if ((options & ETO.OPAQUE) != 0) {
            brush = new SolidBrush(GetDeviceState().GetBackgroundColor());
            try {
                GetCanvas().FillRectangles(brush, new RectangleF[] { bounds });
            }
            finally {
                if (brush != null) {
                    ((IDisposable)brush).Dispose();
                }
            }
        }
    }
    else {
        format.FormatFlags |= StringFormatFlags.NoClip;
        format.FormatFlags |= StringFormatFlags.NoWrap;
        format.Trimming = StringTrimming.None;
    }
    if ((options & ETO.GLYPH_INDEX) != 0 && font != null) {
        text = ToGlyphIndexString(text, font);
    }
    if ((options & ETO.RTLREADING) != 0) {
        format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
    }
    string trimmed = text.Trim();
    // Whitespace-only text is neither drawn nor recorded, though the format is still disposed
    // below.
    if (!string.IsNullOrEmpty(trimmed)) {
        DrawTextRun(text, format, bounds, fontData, widths);
        if (bounds.Height > 0) {
            PointF spanLocation = bounds.Location;
            VerticalSpan span = new VerticalSpan(spanLocation.Y, bounds.Height);
            GetTextSpans().Add(span);
        }
        // When the low bit of the text alignment is set, the text is also sent to native
        // ExtTextOut at the unmapped logical reference point, with the record's options, clip
        // rectangle and spacing array, and a failing call is passed to CheckResult.
        if (((int)GetDeviceState().GetTextAlign() & 1) > 0) {
            offset = data.Text.DxOffset - 2 * ByteSizes.DwordSize;
            IntPtr spacingPointer = new IntPtr(record.ToInt64() + offset);
            DevicePoint origin = data.Text.Reference;
            bool result = NativeGdi.ExtTextOut(
                GetDeviceState().GetHdc(),
                origin.X,
                origin.Y,
                data.Text.Options,
                ref data.Text.ClipRectangle,
                text,
                count,
                spacingPointer);
            ByteSizes.CheckResult(result);
        }
    }
    format.Dispose();
}

/// <summary>
/// A texture brush is registered at the record's object index only when CreateBitmap returns a
/// bitmap; otherwise the table entry is left unchanged.
/// </summary>
private void PlayPatternBrushRecord(IntPtr record) {
    IntPtr bitmapInfo;
    PatternBrushRecord data = (PatternBrushRecord)ReadStructure(record, typeof(PatternBrushRecord));
    int offset = data.BmiOffset;
    offset -= 2 * ByteSizes.DwordSize;
    bitmapInfo = new IntPtr(record.ToInt64() + offset);
    int bitsOffset = data.BitsOffset;
    uint bitsSize = data.BitsSize;
    Bitmap bitmap = CreateBitmap(bitsOffset, bitsSize, record, bitmapInfo, data.Usage);
    if (bitmap != null) {
        TextureBrush brush = new TextureBrush(bitmap);
        int index = data.ObjectIndex;
        GetDeviceState().GetObjectTable().Set(brush, index);
    }
}

/// <summary>
/// The mode value goes to GDI unchanged on the device state's context.
/// </summary>
private void PlaySetStretchBltMode(IntPtr record) {
    ModeRecord data = (ModeRecord)ReadStructure(record, typeof(ModeRecord));
    NativeGdi.SetStretchBltMode(GetDeviceState().GetHdc(), data.Mode);
}

private void PlaySetLayout(IntPtr record) {
    ModeRecord data = (ModeRecord)ReadStructure(record, typeof(ModeRecord));
    NativeGdi.SetLayout(GetDeviceState().GetHdc(), data.Mode);
}

private void PlayDrawLinesRecord(IntPtr record) {
    PenRecord data = (PenRecord)ReadStructure(record, typeof(PenRecord));
    Color color = ColorTranslator.FromWin32(data.ColorRef);
    // The pen position is mapped to device space, and both ends of the line use that one point.
    PointF point = LogicalToDevicePoint(DevicePoint.ToPointF(data.Position));
    PointF[] points =
    {
        point,
        point,
    };
    Pen pen = new Pen(color);
    try {
        GetCanvas().DrawLines(pen, points);
    }
    finally {
        if (pen != null) {
            ((IDisposable)pen).Dispose();
        }
    }
}

private void PlaySetMetaRegion(IntPtr record) {
    NativeGdi.SetMetaRgn(GetDeviceState().GetHdc());
}

/// <summary>
/// Maps each character to a glyph id through a Type0 composite font built from the given font and
/// its size, and returns a string of the same length whose characters are those glyph ids.
/// </summary>
private string ToGlyphIndexString(string text, Font font) {
    CompositeFont compositeFont = new CompositeFont(font, font.Size, CompositeFontType.Type0);
    ((CompositeFontBase)compositeFont).Initialize();
    GlyphMapper mapper = compositeFont.GetGlyphMapper();
    string result = string.Empty;
    int length = text.Length;
    for (int i = 0; i < length; i++) {
        char character = text[i];
        GlyphInfo2 glyph = mapper.GetGlyph((int)character);
        result += (char)glyph.GlyphId;
    }
    return result;
}

/// <summary>
/// Cuts the name at its first parenthesis and trims it, so "Arial (Bold)" becomes "Arial". A name
/// that starts with '(' or has none is returned as it came.
/// </summary>
private string StripParenthesizedSuffix(string name) {
    int index = name.IndexOf('(');
    if (index > 0) {
        name = name.Substring(0, index);
        name = name.Trim();
    }
    return name;
}

private void SkipEmfPlusRecord(byte[] data, EmfPlusRecordType type) {
    int index = 0;
    while (index < data.Length) {
        index++;
    }
}

/// <summary>
/// A null type fails fast with ArgumentNullException before any memory is read.
/// </summary>
private ValueType ReadStructure(IntPtr address, Type type) {
    if (type == null) {
        throw new ArgumentNullException("_");
    }
    return (ValueType)Marshal.PtrToStructure(address, type);
}

/// <summary>
/// Reads the fields of value one after another from address, advancing by each field's marshaled
/// size. The most recent uint field read sets how many elements the next array field takes, so a
/// uint of 3 followed by an int[] reads three ints, or 12 bytes. The fields are set on the boxed
/// copy in target, so the caller must use the returned value, not the one passed in.
/// </summary>
private ValueType ReadStructureFields(IntPtr address, ValueType value) {
    object target = value;
    Type type = value.GetType();
    IntPtr current = new IntPtr(address.ToInt64());
    FieldInfo[] fields = type.GetFields();
    uint count = 0;
    int index = 0;
    int fieldCount = fields.Length;
    while (index < fieldCount) {
        FieldInfo field = fields[index];
        Type fieldType = field.FieldType;
        if (fieldType.IsArray) {
            Type elementType = fieldType.GetElementType();
            int elementSize = Marshal.SizeOf(elementType);
            ArrayList items = new ArrayList();
            int itemIndex = 0;
            while (itemIndex < count) {
                object item = Marshal.PtrToStructure(current, elementType);
                items.Add(item);
                current = new IntPtr(current.ToInt64() + elementSize);
                itemIndex++;
            }
            Array array = items.ToArray(elementType);
            field.SetValue(target, array, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
        }
        else {
            object fieldValue = Marshal.PtrToStructure(current, fieldType);
            field.SetValue(target, fieldValue, BindingFlags.Public, null, CultureInfo.InvariantCulture);
            if (fieldType == typeof(uint)) {
                count = (uint)fieldValue;
            }
            int size = Marshal.SizeOf(fieldType);
            current = new IntPtr(current.ToInt64() + size);
        }
        index++;
    }
    value = (ValueType)target;
    return value;
}

private PointF LogicalToDevicePoint(PointF point) {
    // The point is truncated to whole logical units before mapping, so (3.7, 2.2) is mapped as (3,
    // 2), and the result is always a whole device point.
    Point truncated = Point.Truncate(point);
    DevicePoint[] points =
    {
        DevicePoint.FromPoint(truncated)
    };
    NativeGdi.LPtoDP(GetDeviceState().GetHdc(), points, 1);
    truncated = DevicePoint.ToPoint(points[0]);
    return truncated;
}
}
