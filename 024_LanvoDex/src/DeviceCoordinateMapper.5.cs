/*
 * Replays single metafile records onto the current drawing context. Most handlers first read the
 * record at recordPtr into its marshalled structure and map its logical coordinates to device
 * space. They then draw through Context(), store a new GDI object at the record's index in the
 * surface's object table, or pass a setting to GDI on the surface handle. Bitmap records find
 * their pixel data by adding a stored offset to recordPtr, then hand it to DrawRasterImage or
 * CreateBitmapFromDib. RenderFont leaves its font in tempSurface, and RenderExtTextOut prefers
 * that font over the surface's own.
 */
using System;
using System.Reflection;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Native;
using LanvoDex.Graphics;
using System.Drawing.Imaging;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

internal partial class DeviceCoordinateMapper : MetafileRenderer2
{
    /// <summary>
    /// Source and destination rectangles each have their own width and height here, so the bitmap
    /// can be scaled between them; both are mapped to device space and truncated to whole pixels
    /// before DrawRasterImage runs.
    /// </summary>
    private void RenderStretchDib(IntPtr recordPtr)
    {
        Type type = typeof(StretchDibRecord);
        StretchDibRecord record = (StretchDibRecord)ReadStructure(recordPtr, type);
        int offset = record.arok;
        // The stored offset is taken down by two ints because recordPtr sits two ints past the
        // point from which the record's offsets are counted; every bitmap and string offset in
        // this class gets the same correction.
        offset -= 2 * IntSize;
        IntPtr bitsPtr = new IntPtr(recordPtr.ToInt64() + offset);
        type = typeof(BitmapInfoHeader);
        ReadStructure(bitsPtr, type);
        int usage = record.arom;
        uint size = record.aron;
        Rectangle source = new Rectangle(record.arog, record.aroh, record.aroi, record.aroj);
        Rectangle destination = new Rectangle(record.aroe, record.arof, record.aroq, record.aror);
        destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
        source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
        DrawRasterImage(usage, size, recordPtr, bitsPtr, destination, source, (RASTER_CODE)record.arop, record.aroo);
    }

    /// <summary>
    /// Unlike the stretch case, the source rectangle reuses the destination's width and height
    /// (arov, arow), so only its origin differs and no scaling is described by the record itself.
    /// </summary>
    private void RenderTransparentBlt(IntPtr recordPtr)
    {
        Type type = typeof(RasterState2);
        RasterState2 record = (RasterState2)ReadStructure(recordPtr, type);
        int offset = record.arpd;
        offset -= 2 * IntSize;
        IntPtr bitsPtr = new IntPtr(recordPtr.ToInt64() + offset);
        type = typeof(BitmapInfoHeader);
        ReadStructure(bitsPtr, type);
        int usage = record.Depth;
        uint size = record.arpg;
        Rectangle source = new Rectangle(record.aroy, record.aroz, record.arov, record.arow);
        Rectangle destination = new Rectangle(record.arot, record.arou, record.arov, record.arow);
        destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
        source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
        DrawRasterImage(usage, size, recordPtr, bitsPtr, destination, source, record.arox, record.arpc);
    }

    /// <summary>
    /// Same steps as RenderStretchDib, but reading RasterState, whose source and destination
    /// rectangles carry separate sizes.
    /// </summary>
    private void RenderBitBlt(IntPtr recordPtr)
    {
        Type type = typeof(RasterState);
        RasterState record = (RasterState)ReadStructure(recordPtr, type);
        int offset = record.arps;
        offset -= 2 * IntSize;
        IntPtr bitsPtr = new IntPtr(recordPtr.ToInt64() + offset);
        type = typeof(BitmapInfoHeader);
        ReadStructure(bitsPtr, type);
        int usage = record.arpu;
        uint size = record.arpv;
        Rectangle source = new Rectangle(record.arpn, record.arpo, record.arpw, record.arpx);
        Rectangle destination = new Rectangle(record.arpi, record.arpj, record.arpk, record.arpl);
        destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
        source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
        DrawRasterImage(usage, size, recordPtr, bitsPtr, destination, source, record.arpm, record.arpr);
    }

    /// <summary>
    /// The record carries two bitmaps: the image, built with the record's own arqi value, and a
    /// second one, always built with 1 in that slot. Each is built only when both its usage and
    /// size fields are positive; otherwise it stays null and the later steps skip it.
    /// </summary>
    private void RenderStretchBlt(IntPtr recordPtr)
    {
        Type type = typeof(StretchBltRecord);
        StretchBltRecord record = (StretchBltRecord)ReadStructure(recordPtr, type);
        int offset = record.arqj;
        offset -= 2 * IntSize;
        IntPtr bitsPtr = new IntPtr(recordPtr.ToInt64() + offset);
        int usage = record.arql;
        uint size = record.arqm;
        Bitmap image = null;
        if (usage > 0 && size > 0)
        {
            image = CreateBitmapFromDib(usage, size, recordPtr, bitsPtr, record.arqi);
        }
        offset = record.arqq;
        offset -= 2 * IntSize;
        bitsPtr = new IntPtr(recordPtr.ToInt64() + offset);
        type = typeof(BitmapInfoHeader);
        ReadStructure(bitsPtr, type);
        usage = record.arqs;
        size = record.arqt;
        Bitmap mask = null;
        if (usage > 0 && size > 0)
        {
            mask = CreateBitmapFromDib(usage, size, recordPtr, bitsPtr, 1);
        }
        Rectangle destination = new Rectangle(record.arpz, record.arqa, record.arqb, record.arqc);
        // Source and mask rectangles both borrow the destination's width and height, so all three
        // areas have the same size in logical units before conversion.
        Rectangle source = new Rectangle(record.arqe, record.arqf, record.arqb, record.arqc);
        Rectangle maskArea = new Rectangle(record.arqn, record.arqo, record.arqb, record.arqc);
        destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
        source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
        maskArea = Rectangle.Truncate(LogicalToDeviceRectangle(maskArea));
        // Only a destination with positive device height is recorded as a vertical span on the
        // brush state; a zero or negative height leaves that state unchanged.
        if (destination.Height > 0)
        {
            Point point = destination.Location;
            VerticalSpan span = new VerticalSpan((float)point.Y, (float)destination.Height);
            GetBrushState().tly(span);
        }
        if (image != null)
        {
            Context().xol(image, GetSurface().aegl(), destination, source, (uint)record.arqd);
            // Bitmaps are disposed right after use, because nothing outside this method keeps a
            // reference to them.
            image.Dispose();
        }
        if (mask != null)
        {
            mask.Dispose();
        }
    }

    /// <summary>
    /// Builds a GDI+ Font from the logical font record and stores it at the record's object index.
    /// A non-positive size after conversion returns early, and in that case nothing is stored at
    /// that index.
    /// </summary>
    private void RenderFont(IntPtr recordPtr)
    {
        Type type = typeof(EntryPayload);
        EntryPayload record = (EntryPayload)ReadStructure(recordPtr, type);
        // Any parenthesised tail is cut from the face name first, so "Arial (Bold)" becomes
        // "Arial".
        string faceName = StripArgumentList(record.Value.arrh);
        float size = record.Value.arqu;
        size = AbsoluteLogicalHeight(size);
        if (size <= 0f)
        {
            return;
        }
        FontStyle fontStyle = FontStyle.Regular;
        if (record.Value.arqz)
        {
            fontStyle |= FontStyle.Italic;
        }
        if (record.Value.arra)
        {
            fontStyle |= FontStyle.Underline;
        }
        if (record.Value.arrb)
        {
            fontStyle |= FontStyle.Strikeout;
        }
        // Only weights above 600 count as bold: 700 turns bold on, while 600 stays regular.
        if ((int)record.Value.arqy > 600)
        {
            fontStyle |= FontStyle.Bold;
        }
        Font font = null;
        try
        {
            font = new Font(faceName, size, fontStyle);
        }
        catch (ArgumentException exception)
        {
            // On this one exception message the font is retried with Italic alone, dropping the
            // other style flags. On any other ArgumentException font stays null, and that null is
            // still stored in tempSurface and in the handle.
            if (exception.Message == PdfNamedAction.b("", 9))
            {
                font = new Font(faceName, size, FontStyle.Italic);
            }
        }
        // Kept so that later text records draw with this font instead of the surface's font.
        tempSurface = font;
        GdiObjectHandle handle = new GdiObjectHandle(font, record.Value);
        int index = record.arri;
        GetSurface().aegg().amem(handle, index);
    }

    /// <summary>
    /// Decodes the string, optional per-character advances and options from a text-output record,
    /// then draws the text into the device-space bounds through DrawTextRuns.
    /// </summary>
    private void RenderExtTextOut(IntPtr recordPtr, bool isUnicode)
    {
        Type type = typeof(TaggedPoint);
        TaggedPoint record = (TaggedPoint)ReadStructure(recordPtr, type);
        RectangleF bounds = RectangleConverter.arjk(record.arrk);
        PointF reference = PointConverter.arit(record.arro.arrp);
        if (reference.Y < 0f && reference.X >= 0f)
        {
            GetSurface().aegj(-GetSurface().aegz());
        }
        PointF devicePoint = LogicalToDevicePoint(reference);
        // Difference between the device and logical reference points. It is removed from the
        // bounds again when Context().xpm() is non-null; for example, logical (10,20) mapped to
        // (15,40) gives offsets 5 and 20.
        float offsetX = devicePoint.X - reference.X;
        float offsetY = devicePoint.Y - reference.Y;
        int charCount = record.arro.arrq;
        int offset = record.arro.arrr - 2 * IntSize;
        IntPtr stringPtr = new IntPtr(recordPtr.ToInt64() + offset);
        // Unicode records store two bytes per character, so 5 characters read 10 bytes; other
        // records read one byte per character and are decoded as UTF-8 below.
        int byteCount = isUnicode ? charCount * 2 : charCount;
        byte[] bytes = new byte[byteCount];
        Marshal.Copy(stringPtr, bytes, 0, byteCount);
        int[] intervals = null;
        float[] widths = null;
        // A positive advance offset means the record holds one int per character, and each one is
        // scaled to a device width. Without it, widths stays null.
        if (record.arro.arru > 0)
        {
            offset = record.arro.arru - 2 * IntSize;
            IntPtr intervalsPtr = new IntPtr(recordPtr.ToInt64() + offset);
            intervals = new int[charCount];
            Marshal.Copy(intervalsPtr, intervals, 0, charCount);
            int count = intervals.Length;
            widths = new float[count];
            for (int index = 0; index < count; index++)
            {
                widths[index] = LogicalToDeviceWidth((float)intervals[index]);
            }
        }
        string text;
        if (isUnicode)
        {
            text = Encoding.Unicode.GetString(bytes);
        }
        else
        {
            text = Encoding.UTF8.GetString(bytes);
        }
        // Nothing is drawn for an empty string, and since format is only created below, no cleanup
        // is needed on this early return.
        if (text == null || text.Length == 0)
        {
            return;
        }
        Font font;
        if (tempSurface != null)
        {
            font = tempSurface;
        }
        else
        {
            font = GetSurface().aegk();
        }
        NativeLogFont logFont = GetNativeLogFont(font);
        PointF location = devicePoint;
        StringFormat format = BuildTextFormat(text, logFont, ref location);
        bounds.Location = location;
        ETO options = (ETO)record.arro.arrs;
        // Without OPAQUE or CLIPPED the text may run past its box, so clipping, wrapping and
        // trimming are all turned off.
        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
        {
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }
        else
        {
            RectangleConverter.arjk(record.arro.arrt);
            format.FormatFlags &= ~StringFormatFlags.NoClip;
            // OPAQUE fills the text bounds with the surface's background colour before the text is
            // drawn, so the text sits on top of the fill.
            if ((options & ETO.OPAQUE) != 0)
            {
                using (Brush brush = new SolidBrush(GetSurface().aegv()))
                {
                    Context().xol(brush, new RectangleF[] { bounds });
                }
            }
        }
        // With GLYPH_INDEX, the string is converted through the font's glyph lookup before it is
        // drawn.
        if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
        {
            text = ConvertToGlyphString(text, font);
        }
        if ((options & ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        // The trimmed copy only decides whether anything is drawn: a string made only of
        // whitespace is skipped, while the untrimmed text is what gets rendered.
        string trimmed = text.Trim();
        if (Context().xpm() != null)
        {
            bounds = new RectangleF(bounds.X - offsetX, bounds.Y - offsetY, bounds.Width, bounds.Height);
        }
        if (!string.IsNullOrEmpty(trimmed))
        {
            DrawTextRuns(text, format, bounds, logFont, widths);
            if (bounds.Height > 0f)
            {
                PointF boundsLocation = bounds.Location;
                LineSpan span = new LineSpan(boundsLocation.Y, bounds.Height);
                GetPenState().abyh(span);
            }
            // When bit 0 of the surface's aegt() value is set, the same text is also sent to
            // native ExtTextOut, using the record's original logical origin, rectangle and advance
            // array instead of the converted values.
            if (((int)GetSurface().aegt() & 1) > 0)
            {
                offset = record.arro.arru - 2 * IntSize;
                IntPtr intervalsPtr = new IntPtr(recordPtr.ToInt64() + offset);
                PointConverter origin = record.arro.arrp;
                bool result = GdiNative.ExtTextOut(GetSurface().aegh(), origin.ariq, origin.arir, record.arro.arrs, ref record.arro.arrt, text, charCount, intervalsPtr);
                CheckResult(result);
            }
        }
        format.Dispose();
    }

    /// <summary>
    /// Turns the record's bitmap into a TextureBrush and stores it at the record's object index. If
    /// CreateBitmapFromDib returns null, nothing is stored.
    /// </summary>
    private void RenderPatternBrush(IntPtr recordPtr)
    {
        Type type = typeof(Metrics);
        Metrics record = (Metrics)ReadStructure(recordPtr, type);
        int offset = record.arrx;
        offset -= 2 * IntSize;
        IntPtr bitsPtr = new IntPtr(recordPtr.ToInt64() + offset);
        type = typeof(BitmapInfoHeader);
        ReadStructure(bitsPtr, type);
        int usage = record.arrz;
        uint size = record.arsa;
        Bitmap image = CreateBitmapFromDib(usage, size, recordPtr, bitsPtr, record.arrw);
        if (image == null)
        {
            return;
        }
        TextureBrush brush = new TextureBrush(image);
        int index = record.arrv;
        GetSurface().aegg().amem(brush, index);
    }

    private void ApplyStretchMode(IntPtr recordPtr)
    {
        Type type = typeof(Marker2);
        Marker2 record = (Marker2)ReadStructure(recordPtr, type);
        // The record's single value goes straight to GDI on the surface handle, and no managed
        // state is touched.
        GdiNative.SetStretchBltMode(GetSurface().aegh(), record.arjd);
    }

    private void ApplyLayout(IntPtr recordPtr)
    {
        Type type = typeof(Marker2);
        Marker2 record = (Marker2)ReadStructure(recordPtr, type);
        GdiNative.SetLayout(GetSurface().aegh(), record.arjd);
    }

    /// <summary>
    /// Both ends of the drawn line are the same converted point, so the pen in the record's colour
    /// is applied at one device location.
    /// </summary>
    private void RenderPolyline(IntPtr recordPtr)
    {
        Type type = typeof(LinePenRecord);
        LinePenRecord record = (LinePenRecord)ReadStructure(recordPtr, type);
        Color color = ColorTranslator.FromWin32(record.arsc);
        PointF point = LogicalToDevicePoint(PointConverter.arit(record.arsb));
        PointF[] points = new PointF[] { point, point };
        using (Pen pen = new Pen(color))
        {
            Context().xoh(pen, points);
        }
    }

    private void ClearMetaRegion(IntPtr recordPtr)
    {
        // The record's contents are not read; only the surface handle is passed to SetMetaRgn.
        GdiNative.SetMetaRgn(GetSurface().aegh());
    }

    /// <summary>
    /// Maps each character code to a glyph through the font's TrueType reader and builds a string
    /// of the glyphs' Patch values, so the result has the same length as the input.
    /// </summary>
    private string ConvertToGlyphString(string text, Font font)
    {
        CompositeFontBuilder builder = new CompositeFontBuilder(font, font.Size, CompositeFontType.Type0);
        ((IFontContext)builder).ResetMetrics();
        TrueTypeFontReader reader = builder.tnc();
        string result = string.Empty;
        string source = text;
        for (int i = 0; i < source.Length; i++)
        {
            char code = source[i];
            Revision glyph = reader.GetGlyphByCode((int)code);
            result = result + ((char)glyph.Patch);
        }
        return result;
    }

    private string StripArgumentList(string name)
    {
        int index = name.IndexOf('(');
        // The test is index > 0, so a name that starts with '(' is returned unchanged, and a name
        // without '(' is not trimmed.
        if (index > 0)
        {
            name = name.Substring(0, index);
            name = name.Trim();
        }
        return name;
    }

    private void ScanEmfPlusRecords(byte[] data, EmfPlusRecordType recordType)
    {
        for (int index = 0; index < data.Length; index++)
        {
        }
    }

    /// <summary>
    /// The result is a boxed struct, so callers cast it to the type they asked for. A null type
    /// throws before any memory is read.
    /// </summary>
    private ValueType ReadStructure(IntPtr ptr, Type structureType)
    {
        if (structureType == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        return (ValueType)Marshal.PtrToStructure(ptr, structureType);
    }

    /// <summary>
    /// Reads public fields one after another from consecutive memory, moving the pointer past each
    /// field's marshalled size. Writes go to a boxed copy, so the caller must use the returned
    /// value.
    /// </summary>
    private ValueType FillStructureFields(IntPtr ptr, ValueType value)
    {
        object boxed = value;
        Type type = value.GetType();
        IntPtr current = new IntPtr(ptr.ToInt64());
        FieldInfo[] fields = type.GetFields();
        uint count = 0;
        for (int index = 0; index < fields.Length; index++)
        {
            FieldInfo field = fields[index];
            Type fieldType = field.FieldType;
            if (fieldType.IsArray)
            {
                Type elementType = fieldType.GetElementType();
                int elementSize = Marshal.SizeOf(elementType);
                ArrayList list = new ArrayList();
                // Array length comes from the most recent uint field read before it. With a uint
                // of 3 followed by an int array, three ints are read; an array with no uint before
                // it comes out empty.
                for (int item = 0; item < count; item++)
                {
                    object element = Marshal.PtrToStructure(current, elementType);
                    list.Add(element);
                    current = new IntPtr(current.ToInt64() + elementSize);
                }
                Array array = list.ToArray(elementType);
                field.SetValue(boxed, array, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
            }
            else
            {
                object fieldValue = Marshal.PtrToStructure(current, fieldType);
                field.SetValue(boxed, fieldValue, BindingFlags.Public, null, CultureInfo.InvariantCulture);
                if (fieldType == typeof(uint))
                {
                    // Each uint read overwrites the count, so only the last uint before an array
                    // sets that array's length.
                    count = (uint)fieldValue;
                }
                int size = Marshal.SizeOf(fieldType);
                current = new IntPtr(current.ToInt64() + size);
            }
        }
        value = (ValueType)boxed;
        return value;
    }
}
