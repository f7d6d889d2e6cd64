/*
 * Plays single metafile records against a native device context and a drawing surface. Each Play
 * method copies a record structure out of unmanaged memory with ReadStructure. It turns the
 * record's offset fields into pointers inside the same record, passes rectangles or points through
 * the shared conversion helpers, and then draws the result or stores it in the device context's
 * object table at the index the record carries. Font records leave their font in tempContext, and
 * later text-out records use that font ahead of the device context's own, so a font record must be
 * played before the text it styles.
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

internal partial class MetafilePlayer : MetafileRecordBase
{
    /// <summary>
    /// Source and destination each take their own width and height, so the image can be stretched.
    /// Both rectangles are converted and truncated to whole units before DrawBitmap gets the bitmap
    /// info pointer and the record's raster code.
    /// </summary>
    private void PlayDrawImageRecord(IntPtr record)
    {
        DrawImageRecord header = (DrawImageRecord)this.ReadStructure(record, typeof(DrawImageRecord));
        // A stored offset is moved back by 2 * oto bytes before it is added to record. If the
        // field held 100 and 2 * oto were 8, the bitmap info would be read at record + 92.
        int infoOffset = header.apcy - 2 * MetafileRecordBase.oto;
        IntPtr bitmapInfo = new IntPtr(record.ToInt64() + infoOffset);
        Rectangle source = new Rectangle(header.apcu, header.apcv, header.apcw, header.apcx);
        Rectangle destination = new Rectangle(header.apcs, header.apct, header.apde, header.apdf);
        destination = Rectangle.Truncate(this.__n4fc82b26aecb47d2868c4efb((RectangleF)destination));
        source = Rectangle.Truncate(this.__n4fc82b26aecb47d2868c4efb((RectangleF)source));
        this.DrawBitmap(header.apda, header.apdb, record, bitmapInfo, (RectangleF)destination, (RectangleF)source, (RASTER_CODE)header.apdd, header.apdc);
    }

    /// <summary>
    /// Source and destination share one width and height (apdj, apdk), so this copy is never
    /// scaled. The raster value is passed on as the record stores it.
    /// </summary>
    private void PlayDrawBitmapRecord(IntPtr record)
    {
        DrawBitmapRecord header = (DrawBitmapRecord)this.ReadStructure(record, typeof(DrawBitmapRecord));
        int infoOffset = header.apdr - 2 * MetafileRecordBase.oto;
        IntPtr bitmapInfo = new IntPtr(record.ToInt64() + infoOffset);
        Rectangle source = new Rectangle(header.apdm, header.apdn, header.apdj, header.apdk);
        Rectangle destination = new Rectangle(header.apdh, header.apdi, header.apdj, header.apdk);
        destination = Rectangle.Truncate(this.__n4fc82b26aecb47d2868c4efb((RectangleF)destination));
        source = Rectangle.Truncate(this.__n4fc82b26aecb47d2868c4efb((RectangleF)source));
        this.DrawBitmap(header.apdt, header.apdu, record, bitmapInfo, (RectangleF)destination, (RectangleF)source, header.apdl, header.apdq);
    }

    /// <summary>
    /// Like the image record, the source has its own size (apek, apel), which can differ from the
    /// destination's (apdy, apdz).
    /// </summary>
    private void PlayDrawPathRecord(IntPtr record)
    {
        DrawPathRecord header = (DrawPathRecord)this.ReadStructure(record, typeof(DrawPathRecord));
        int infoOffset = header.apeg - 2 * MetafileRecordBase.oto;
        IntPtr bitmapInfo = new IntPtr(record.ToInt64() + infoOffset);
        Rectangle source = new Rectangle(header.apeb, header.apec, header.apek, header.apel);
        Rectangle destination = new Rectangle(header.apdw, header.apdx, header.apdy, header.apdz);
        destination = Rectangle.Truncate(this.__n4fc82b26aecb47d2868c4efb((RectangleF)destination));
        source = Rectangle.Truncate(this.__n4fc82b26aecb47d2868c4efb((RectangleF)source));
        this.DrawBitmap(header.apei, header.apej, record, bitmapInfo, (RectangleF)destination, (RectangleF)source, header.apea, header.apef);
    }

    /// <summary>
    /// Decodes up to two bitmaps from the record: an image, and a second one decoded with the fixed
    /// argument 1 in place of the header's value. Each is built only when both its bits offset and
    /// its bits size are positive, and otherwise stays null.
    /// </summary>
    private void PlayDrawTextRecord(IntPtr record)
    {
        DrawTextRecord header = (DrawTextRecord)this.ReadStructure(record, typeof(DrawTextRecord));
        int infoOffset = header.apex - 2 * MetafileRecordBase.oto;
        IntPtr bitmapInfo = new IntPtr(record.ToInt64() + infoOffset);
        int bitsOffset = header.apez;
        uint bitsSize = header.apfa;
        Bitmap image = null;
        if (bitsOffset > 0 && bitsSize > 0)
            image = this.__n4fc82b26aecb47d2868c4efb(bitsOffset, bitsSize, record, bitmapInfo, header.apew);

        infoOffset = header.apfe - 2 * MetafileRecordBase.oto;
        bitmapInfo = new IntPtr(record.ToInt64() + infoOffset);
        bitsOffset = header.apfg;
        bitsSize = header.apfh;
        Bitmap mask = null;
        if (bitsOffset > 0 && bitsSize > 0)
            mask = this.__n4fc82b26aecb47d2868c4efb(bitsOffset, bitsSize, record, bitmapInfo, 1);

        Rectangle destination = new Rectangle(header.apen, header.apeo, header.apep, header.apeq);
        Rectangle source = new Rectangle(header.apes, header.apet, header.apep, header.apeq);
        destination = Rectangle.Truncate(this.__n4fc82b26aecb47d2868c4efb((RectangleF)destination));
        source = Rectangle.Truncate(this.__n4fc82b26aecb47d2868c4efb((RectangleF)source));

        // The vertical span goes to the font context only for a positive height, so an empty or
        // flipped destination leaves it untouched.
        if (destination.Height > 0)
        {
            Point location = destination.Location;
            FloatRange range = new FloatRange((float)location.Y, (float)destination.Height);
            this.GetFontContext().seo(range);
        }

        // With no image nothing is drawn, but the second bitmap is still disposed so it is not
        // leaked.
        if (image == null)
        {
            mask?.Dispose();
            return;
        }
        this.otz().wan((Image)image, this.GetDeviceContext().acmq(), (RectangleF)destination, (RectangleF)source, (uint)header.aper);
        image.Dispose();
        if (mask != null)
            mask.Dispose();
    }

    private void PlayFontRecord(IntPtr record)
    {
        FontRecord fontRecord = (FontRecord)this.ReadStructure(record, typeof(FontRecord));
        string fontName = this.TrimFontName(fontRecord.apfx.apfv);
        float height = fontRecord.apfx.apfi;
        // A height that converts to zero or less ends the method early, so no font is made and no
        // object table slot is filled.
        height = this.__n4a44dc15364204a80fe80e90(height);
        if (height <= 0f)
            return;
        FontStyle fs = FontStyle.Regular;
        if (fontRecord.apfx.apfn)
            fs |= FontStyle.Italic;
        if (fontRecord.apfx.apfo)
            fs |= FontStyle.Underline;
        if (fontRecord.apfx.apfp)
            fs |= FontStyle.Strikeout;
        // Only weights above 600 turn on bold: 700 is bold, while 600 stays regular.
        if ((int)fontRecord.apfx.apfm > 600)
            fs |= FontStyle.Bold;
        Font font = null;
        try
        {
            font = new Font(fontName, height, fs);
        }
        catch (ArgumentException ex)
        {
            // Only an ArgumentException with this exact message causes a retry with italic as the
            // only style. Any other ArgumentException leaves font null, and the null is still
            // stored in tempContext and wrapped in the FontHandle.
            if (ex.Message == PdfNamedAction.b("UnknownBitNumber", 16))
                font = new Font(fontName, height, FontStyle.Italic);
        }
        // Later text-out records draw with this font instead of the device context's current font.
        this.tempContext = font;
        FontHandle handle = new FontHandle(font, fontRecord.apfx);
        int objectIndex = fontRecord.apfw;
        this.GetDeviceContext().acml().ajym((object)handle, objectIndex);
    }

    private void PlayTextOutRecord(IntPtr record, bool unicode)
    {
        TextOutRecord textOut = (TextOutRecord)this.ReadStructure(record, typeof(TextOutRecord));
        RectangleF bounds = MetafileHelper.aoxx(textOut.apfy);
        PointF reference = DevicePointConverter.aoxh(textOut.apgc.apgd);
        // A reference point with negative Y and non-negative X makes acmo be called with the
        // negated acne value, before the point is converted.
        if (reference.Y < 0f && reference.X >= 0f)
            this.GetDeviceContext().acmo(-this.GetDeviceContext().acne());

        PointF origin = this.LogicalToDevice(reference);
        int charCount = textOut.apgc.apge;
        int offset = textOut.apgc.apgf - 2 * MetafileRecordBase.oto;
        IntPtr textPointer = new IntPtr(record.ToInt64() + offset);
        // Unicode text takes two bytes per character and other text one, so 5 characters copy 10
        // or 5 bytes. The single-byte text is decoded as UTF-8.
        int byteCount = unicode ? charCount * 2 : charCount;
        byte[] textBytes = new byte[byteCount];
        Marshal.Copy(textPointer, textBytes, 0, byteCount);

        float[] spacing = null;
        // Spacing is read only when its offset is positive. There is one int per character, and
        // each passes through ouq; otherwise spacing stays null.
        if (textOut.apgc.apgi > 0)
        {
            offset = textOut.apgc.apgi - 2 * MetafileRecordBase.oto;
            IntPtr spacingPointer = new IntPtr(record.ToInt64() + offset);
            int[] rawSpacing = new int[charCount];
            Marshal.Copy(spacingPointer, rawSpacing, 0, charCount);
            spacing = new float[rawSpacing.Length];
            for (int index = 0; index < rawSpacing.Length; index++)
                spacing[index] = this.ouq((float)rawSpacing[index]);
        }

        string text;
        if (unicode)
            text = Encoding.Unicode.GetString(textBytes);
        else
            text = Encoding.UTF8.GetString(textBytes);
        // Empty decoded text draws nothing and skips every later step.
        if (text == null || text.Length == 0)
            return;

        Font font;
        if (this.tempContext == null)
            font = this.GetDeviceContext().acmp();
        else
            font = this.tempContext;

        TextContext context = this.__n4a44dc15364204a80fe80e90(font);
        PointF location = origin;
        // BuildStringFormat may move location, and the bounds are moved to that point so the fill
        // and the text line up.
        StringFormat format = this.BuildStringFormat(text, context, ref location);
        bounds.Location = location;
        ETO options = (ETO)textOut.apgc.apgg;

        // With opaque or clipped set, clipping stays on, and opaque first fills the bounds with
        // the acnb colour. Without either flag the text may run past the bounds unclipped,
        // unwrapped and untrimmed.
        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) != 0)
        {
            format.FormatFlags &= ~StringFormatFlags.NoClip;
            if ((options & ETO.OPAQUE) != 0)
            {
                using (Brush brush = new SolidBrush(this.GetDeviceContext().acnb()))
                {
                    this.otz().wan(brush, new RectangleF[] { bounds });
                }
            }
        }
        else
        {
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }

        // Glyph index mapping happens only when a font was found, because it needs the font's
        // glyph map.
        if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
            text = this.MapToGlyphIndices(text, font);

        if ((options & ETO.RTLREADING) != 0)
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

        // Text that is only whitespace is not drawn, and it also skips the extent update and the
        // native call.
        if (!string.IsNullOrEmpty(text.Trim()))
        {
            this.DrawTextLine(text, format, bounds, context, spacing);
            if (bounds.Height > 0f)
            {
                PointF boundsLocation = bounds.Location;
                VerticalExtent extent = new VerticalExtent(boundsLocation.Y, bounds.Height);
                this.GetGraphicsState().aaey(extent);
            }
            // When bit 1 of acmy is set, the text is also sent to the native ExtTextOut at the
            // record's unconverted logical point. The success flag goes to a static helper.
            if (((int)this.GetDeviceContext().acmy() & 1) > 0)
            {
                offset = textOut.apgc.apgi - 2 * MetafileRecordBase.oto;
                IntPtr spacingPointer = new IntPtr(record.ToInt64() + offset);
                DevicePointConverter point = textOut.apgc.apgd;
                bool succeeded = GdiNative.ExtTextOut(this.GetDeviceContext().acmm(), point.aoxe, point.aoxf, textOut.apgc.apgg, ref textOut.apgc.apgh, text, charCount, spacingPointer);
                MetafileRecordBase.__n4a44dc15364204a80fe80e90(succeeded);
            }
        }
        format.Dispose();
    }

    private void PlayTextureBrushRecord(IntPtr record)
    {
        TextureBrushRecord brushRecord = (TextureBrushRecord)this.ReadStructure(record, typeof(TextureBrushRecord));
        int infoOffset = brushRecord.apgl - 2 * MetafileRecordBase.oto;
        IntPtr bitmapInfo = new IntPtr(record.ToInt64() + infoOffset);
        // If the pattern can't be decoded, nothing is stored at the object index.
        Bitmap pattern = this.__n4fc82b26aecb47d2868c4efb(brushRecord.apgn, brushRecord.apgo, record, bitmapInfo, brushRecord.apgk);
        if (pattern == null)
            return;
        TextureBrush brush = new TextureBrush((Image)pattern);
        int objectIndex = brushRecord.apgj;
        this.GetDeviceContext().acml().ajym((object)brush, objectIndex);
    }

    private void PlayStretchBltModeRecord(IntPtr record)
    {
        ModeRecord modeRecord = (ModeRecord)this.ReadStructure(record, typeof(ModeRecord));
        // The mode value goes straight to the native call, with no check.
        GdiNative.SetStretchBltMode(this.GetDeviceContext().acmm(), modeRecord.aoxr);
    }

    private void PlayLayoutRecord(IntPtr record)
    {
        ModeRecord modeRecord = (ModeRecord)this.ReadStructure(record, typeof(ModeRecord));
        GdiNative.SetLayout(this.GetDeviceContext().acmm(), modeRecord.aoxr);
    }

    private void PlaySetPixelRecord(IntPtr record)
    {
        PenRecord pixelRecord = (PenRecord)this.ReadStructure(record, typeof(PenRecord));
        // The record's colour value is converted with ColorTranslator.FromWin32.
        Color color = ColorTranslator.FromWin32(pixelRecord.apgq);
        PointF point = this.LogicalToDevice(DevicePointConverter.aoxh(pixelRecord.apgp));
        // The pixel is drawn as a line from the point back to itself, so the pen marks a single
        // point.
        PointF[] points = new PointF[2] { point, point };
        using (Pen pen = new Pen(color))
        {
            this.otz().wan(pen, points);
        }
    }

    private void PlayMetaRegionRecord(IntPtr record)
    {
        // Reads no fields from the record; it acts only on the device context handle.
        GdiNative.SetMetaRgn(this.GetDeviceContext().acmm());
    }

    private string MapToGlyphIndices(string text, Font font)
    {
        // Builds a Type0 encoder for the font at its own size and runs its setup call before the
        // glyph map is fetched.
        FontEncoder encoder = new FontEncoder(font, font.Size, CompositeFontType.Type0);
        ((FontBase)encoder).__n19581e27de7ced00ff1ce50b();
        GlyphMap glyphMap = encoder.sfu();
        string result = string.Empty;
        // Each character is swapped for the aecz value of its glyph, so the result has exactly as
        // many characters as the input.
        foreach (char character in text)
        {
            Glyph glyph = glyphMap.aagw((int)character);
            result += (char)glyph.aecz;
        }
        return result;
    }

    /// <summary>
    /// Cuts the name at the first '(' and trims it, so "Arial (TrueType)" becomes "Arial". A name
    /// that starts with '(' or has none is returned as it is, and a null name throws when IndexOf
    /// is called.
    /// </summary>
    private string TrimFontName(string fontName)
    {
        int index = fontName.IndexOf('(');
        if (index > 0)
        {
            fontName = fontName.Substring(0, index);
            fontName = fontName.Trim();
        }
        return fontName;
    }

    private void SkipRecordData(byte[] data, EmfPlusRecordType recordType)
    {
        for (int index = 0; index < data.Length; index++)
        {
        }
    }

    /// <summary>
    /// A null type throws before any memory is read. Otherwise the structure is marshalled from the
    /// pointer and returned boxed.
    /// </summary>
    private ValueType ReadStructure(IntPtr pointer, Type type)
    {
        if (type == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        return (ValueType)Marshal.PtrToStructure(pointer, type);
    }

    /// <summary>
    /// Walks the public fields in the order reflection returns them and reads each one from
    /// consecutive memory. The struct is boxed first so that SetValue changes the copy that is
    /// returned.
    /// </summary>
    private ValueType ReadStructureFields(IntPtr pointer, ValueType value)
    {
        object boxed = value;
        Type type = value.GetType();
        IntPtr current = new IntPtr(pointer.ToInt64());
        FieldInfo[] fields = type.GetFields();
        uint count = 0u;
        for (int index = 0; index < fields.Length; index++)
        {
            FieldInfo field = fields[index];
            Type fieldType = field.FieldType;
            // An array field takes as many elements as the last uint field read. A uint of 3
            // followed by an array of 8-byte elements reads 3 elements and moves 24 bytes; an
            // array before any uint gets no elements.
            if (fieldType.IsArray)
            {
                Type elementType = fieldType.GetElementType();
                int elementSize = Marshal.SizeOf(elementType);
                ArrayList items = new ArrayList();
                for (int item = 0; item < count; item++)
                {
                    object element = Marshal.PtrToStructure(current, elementType);
                    items.Add(element);
                    current = new IntPtr(current.ToInt64() + elementSize);
                }
                Array array = items.ToArray(elementType);
                field.SetValue(boxed, (object)array, BindingFlags.Instance, (Binder)null, CultureInfo.InvariantCulture);
            }
            else
            {
                object fieldValue = Marshal.PtrToStructure(current, fieldType);
                field.SetValue(boxed, fieldValue, BindingFlags.Public, (Binder)null, CultureInfo.InvariantCulture);
                // Only uint fields set the count used by the next array field.
                if (fieldType == typeof(uint))
                    count = (uint)fieldValue;
                current = new IntPtr(current.ToInt64() + Marshal.SizeOf(fieldType));
            }
        }
        return (ValueType)boxed;
    }

    private PointF LogicalToDevice(PointF point)
    {
        // The point is truncated before mapping, so (10.7, 3.2) is converted as (10, 3) and
        // fractions are lost. LPtoDP then applies the device context's current mapping to it.
        Point truncated = Point.Truncate(point);
        DevicePointConverter[] ptl = new DevicePointConverter[1] { DevicePointConverter.aoxh(truncated) };
        GdiNative.LPtoDP(this.GetDeviceContext().acmm(), ptl, 1);
        truncated = DevicePointConverter.aoxg(ptl[0]);
        return (PointF)truncated;
    }
}
