/*
 * Turns individual metafile records into drawing on a GDI device context. Each handler copies its
 * record from a native pointer into a struct with Marshal.PtrToStructure, then either builds GDI+
 * objects (fonts, texture brushes, pens, string layouts) or passes record fields to native GDI
 * calls on the context handle from sxv(). SetFont stores its font in the job field, and DrawText
 * prefers that font over the context's own, so a font record must come before the text that uses
 * it. The coordinate helpers convert one truncated point at a time with LPtoDP or DPtoLP, and they
 * get widths and heights as differences from the converted origin. The byte-array readers advance
 * an offset that the caller owns.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Native;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;


internal partial class BitmapRegionPainter : GdiDeviceBase
{
    /// <summary>
    /// Builds a Font from the record's face name, size and flags. A weight in acrt above 600 adds
    /// Bold, so 700 is bold and 600 is not. A size that is zero or negative after AbsoluteScale
    /// returns before job or the handle table is touched.
    /// </summary>
    private void SetFont(nint record)
    {
        FontStyle style = FontStyle.Regular;
        Font font = null;
        FontRecord fontRecord = (FontRecord)ReadStruct(record, typeof(FontRecord));
        // Only the part before a '(' is used as the face name (see StripParameters).
        string faceName = StripParameters(fontRecord.acse.acsc);
        float size = fontRecord.acse.acrp;
        size = AbsoluteScale(size);
        if (size <= 0)
        {
            return;
        }
        if (fontRecord.acse.acru)
        {
            style |= FontStyle.Italic;
        }
        if (fontRecord.acse.acrv)
        {
            style |= FontStyle.Underline;
        }
        if (fontRecord.acse.acrw)
        {
            style |= FontStyle.Strikeout;
        }
        if (fontRecord.acse.acrt > 600)
        {
            style |= FontStyle.Bold;
        }
        // If the ArgumentException message matches the expected text, the font is built again with
        // Italic only. Any other message is swallowed, so font stays null, and null is then stored
        // in job and in the entry.
        try
        {
            font = new Font(faceName, size, style);
        }
        catch (ArgumentException ex)
        {
            if (ex.Message == PdfNamedAction.b("", 16))
            {
                font = new Font(faceName, size, FontStyle.Italic);
            }
        }
        this.job = font;
        FontEntry entry = new FontEntry(font, fontRecord.acse);
        // The entry is passed to ytf together with index acsd from the record.
        int handleIndex = fontRecord.acsd;
        this.GetDeviceContextHandle().sxu().ytf(entry, handleIndex);
    }

    /// <summary>
    /// Reads a TextRun whose string and width offsets are counted from a point 2 * jnc bytes before
    /// record. That amount is subtracted from each offset before it is added to the record pointer.
    /// </summary>
    private void DrawText(IntPtr record, bool isUnicode)
    {
        TextRun textRun = (TextRun)ReadStruct(record, typeof(TextRun));
        RectangleF bounds = RawRectangle.acke(textRun.acsf);
        PointF reference = NativePoint.acjo(textRun.acsj.acsk);
        // This runs only when Y is negative and X is not; a negative X skips it.
        if (reference.Y < 0 && reference.X >= 0)
        {
            this.GetDeviceContextHandle().sxx(-this.GetDeviceContextHandle().syn());
        }
        PointF location = ToDevicePoint(reference);
        int charCount = textRun.acsj.acsl;
        int offset = textRun.acsj.acsm - 2 * GdiDeviceBase.jnc;
        IntPtr textPointer = new IntPtr(record.ToInt64() + offset);
        int byteCount;
        // Unicode text takes two bytes per character. Otherwise one byte per character is read and
        // decoded as UTF-8.
        if (isUnicode)
        {
            byteCount = charCount * 2;
        }
        else
        {
            byteCount = charCount;
        }
        byte[] textBytes = new byte[byteCount];
        Marshal.Copy(textPointer, textBytes, 0, byteCount);
        float[] widths = null;
        // Widths are read only when acsp is positive. Each raw width becomes the device X distance
        // from the converted origin.
        if (textRun.acsj.acsp > 0)
        {
            offset = textRun.acsj.acsp - 2 * GdiDeviceBase.jnc;
            IntPtr widthPointer = new IntPtr(record.ToInt64() + offset);
            int[] rawWidths = new int[charCount];
            Marshal.Copy(widthPointer, rawWidths, 0, charCount);
            widths = new float[rawWidths.Length];
            for (int i = 0; i < rawWidths.Length; i++)
            {
                widths[i] = this.ToDeviceWidth(rawWidths[i]);
            }
        }
        string text = string.Empty;
        if (isUnicode)
        {
            text = Encoding.Unicode.GetString(textBytes);
        }
        else
        {
            text = Encoding.UTF8.GetString(textBytes);
        }
        // Empty text returns here, before any StringFormat exists, so nothing is left to dispose.
        if (text == null || text.Length == 0)
        {
            return;
        }
        Font font;
        if (this.job != null)
        {
            font = this.job;
        }
        else
        {
            font = this.GetDeviceContextHandle().sxy();
        }
        GlyphFontInfo fontInfo = LoadFontData(font);
        PointF textLocation = location;
        // BuildStringFormat may move textLocation through the ref parameter, and the bounds are
        // moved to follow it.
        StringFormat format = BuildStringFormat(text, fontInfo, ref textLocation);
        bounds.Location = textLocation;
        ETO options = (ETO)textRun.acsj.acsn;
        // With neither OPAQUE nor CLIPPED set, clipping, wrapping and trimming are all turned off,
        // so the text can run past the bounds.
        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
        {
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }
        else
        {
            format.FormatFlags &= ~StringFormatFlags.NoClip;
            // OPAQUE fills the bounds with the syk() colour before the text is drawn, so the text
            // lands on top of the fill.
            if ((options & ETO.OPAQUE) != 0)
            {
                using (Brush brush = new SolidBrush(this.GetDeviceContextHandle().syk()))
                {
                    this.jnn().odx(brush, new RectangleF[] { bounds });
                }
            }
        }
        if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
        {
            text = ToGlyphIndices(text, font);
        }
        if ((options & ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        // Text that is only whitespace skips both the managed drawing and ExtTextOut. The
        // untrimmed text is the one that gets drawn.
        string trimmed = text.Trim();
        if (!string.IsNullOrEmpty(trimmed))
        {
            DrawStringLayout(text, format, bounds, fontInfo, widths);
            // Only bounds with a positive height are handed to qxc, as a LineBounds made from the
            // top Y and the height.
            if (bounds.Height > 0)
            {
                PointF boundsLocation = bounds.Location;
                LineBounds lineBounds = new LineBounds(boundsLocation.Y, bounds.Height);
                this.GetPenCache().qxc(lineBounds);
            }
            // When bit 0 of syh() is set, the run is also sent to native ExtTextOut. It uses the
            // record's logical origin, not the converted one, the possibly glyph-mapped text, and
            // a spacing pointer from offset acsp. The result goes to jno.
            if (((int)this.GetDeviceContextHandle().syh() & 1) > 0)
            {
                offset = textRun.acsj.acsp - 2 * GdiDeviceBase.jnc;
                IntPtr spacingPointer = new IntPtr(record.ToInt64() + offset);
                NativePoint origin = textRun.acsj.acsk;
                bool result = GdiNative.ExtTextOut(this.GetDeviceContextHandle().sxv(), origin.acjl, origin.acjm, textRun.acsj.acsn, ref textRun.acsj.acso, text, charCount, spacingPointer);
                GdiDeviceBase.jno(result);
            }
        }
        format.Dispose();
    }

    /// <summary>
    /// Finds the bitmap info at offset acss, with the same 2 * jnc adjustment as the text offsets,
    /// and builds a bitmap from it. Only a non-null bitmap is wrapped in a TextureBrush and passed
    /// to ytf with index acsq.
    /// </summary>
    private void DrawImage(IntPtr record)
    {
        ImageRecord imageRecord = (ImageRecord)ReadStruct(record, typeof(ImageRecord));
        int offset = imageRecord.acss;
        offset -= 2 * GdiDeviceBase.jnc;
        nint bitmapInfo = new IntPtr(record.ToInt64() + offset);
        int usage = imageRecord.acsu;
        uint style = imageRecord.acsv;
        Bitmap bitmap = CreateBitmapFromDib(usage, style, record, bitmapInfo, imageRecord.acsr);
        if (bitmap != null)
        {
            TextureBrush brush = new TextureBrush(bitmap);
            int handleIndex = imageRecord.acsq;
            this.GetDeviceContextHandle().sxu().ytf(brush, handleIndex);
        }
    }

    /// <summary>
    /// Passes acjy from the record straight to SetStretchBltMode on the context.
    /// </summary>
    private void SetStretchMode(nint record)
    {
        LayoutRecord layoutRecord = (LayoutRecord)ReadStruct(record, typeof(LayoutRecord));
        GdiNative.SetStretchBltMode(this.GetDeviceContextHandle().sxv(), layoutRecord.acjy);
    }

    /// <summary>
    /// Reads the same LayoutRecord shape as SetStretchMode, but passes acjy to SetLayout.
    /// </summary>
    private void SetLayout(nint record)
    {
        LayoutRecord layoutRecord = (LayoutRecord)ReadStruct(record, typeof(LayoutRecord));
        GdiNative.SetLayout(this.GetDeviceContextHandle().sxv(), layoutRecord.acjy);
    }

    /// <summary>
    /// Both points are the same converted position, so the pen draws a zero-length line at acsw in
    /// the Win32 colour acsx. The pen is disposed straight after.
    /// </summary>
    private void DrawLine(nint record)
    {
        PenRecord penRecord = (PenRecord)ReadStruct(record, typeof(PenRecord));
        Color color = ColorTranslator.FromWin32(penRecord.acsx);
        PointF point = this.ToDevicePoint(NativePoint.acjo(penRecord.acsw));
        PointF[] points = new PointF[] { point, point };
        using (Pen pen = new Pen(color))
        {
            this.jnn().odx(pen, points);
        }
    }

    /// <summary>
    /// The record's contents are not read; SetMetaRgn acts only on the current context.
    /// </summary>
    private void ResetMetaRegion(nint record)
    {
        GdiNative.SetMetaRgn(this.GetDeviceContextHandle().sxv());
    }

    /// <summary>
    /// Builds and initialises a Type0 CompositeFont. Each character is then replaced by the tzq
    /// value of its qyn lookup, cast to a char, so the result has one char per input character.
    /// </summary>
    private string ToGlyphIndices(string text, Font font)
    {
        CompositeFont compositeFont = new CompositeFont(font, font.Size, CompositeFontType.Type0);
        ((IFontInit)compositeFont).__n7902699be42c8a8e46fbbb45();
        FontCharMap charMap = compositeFont.lih();
        string result = string.Empty;
        foreach (char character in text)
        {
            GlyphInfo glyph = charMap.qyn(character);
            result = string.Concat(result, (char)glyph.tzq);
        }
        return result;
    }

    /// <summary>
    /// Cuts the name at the first '(' and trims it, so "Arial (TrueType)" becomes "Arial". With no
    /// '(' or a '(' at index 0, the name comes back unchanged and untrimmed.
    /// </summary>
    private string StripParameters(string name)
    {
        int index = name.IndexOf('(');
        if (index > 0)
        {
            name = name.Substring(0, index);
            name = name.Trim();
        }
        return name;
    }

    private void SkipRecords(byte[] data, EmfPlusRecordType recordType)
    {
        for (int index = 0; index < data.Length; index++)
        {
        }
    }

    /// <summary>
    /// Throws on a null type. Otherwise it returns the struct boxed as a ValueType for the caller
    /// to cast.
    /// </summary>
    private ValueType ReadStruct(nint pointer, Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        return (ValueType)Marshal.PtrToStructure(pointer, type);
    }

    /// <summary>
    /// Reads the public fields in the order GetFields returns them, one after another from pointer.
    /// Each scalar is read at the current address, which then moves on by Marshal.SizeOf. The most
    /// recent uint field sets the element count of the next array field: a uint of 3 followed by a
    /// Point[] reads three Points. An array seen before any uint gets zero elements.
    /// </summary>
    private ValueType UnmarshalFields(IntPtr pointer, ValueType target)
    {
        object boxed = target;
        Type type = target.GetType();
        IntPtr current = new IntPtr(pointer.ToInt64());
        FieldInfo[] fields = type.GetFields();
        uint count = 0;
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
                object value = Marshal.PtrToStructure(current, fieldType);
                field.SetValue(boxed, value, BindingFlags.Public, null, CultureInfo.InvariantCulture);
                if (fieldType == typeof(uint))
                {
                    count = (uint)value;
                }
                current = new IntPtr(current.ToInt64() + Marshal.SizeOf(fieldType));
            }
        }
        target = (ValueType)boxed;
        return target;
    }

    /// <summary>
    /// The point is truncated before LPtoDP, so fractions are lost (10.7 becomes 10) and the result
    /// is always whole.
    /// </summary>
    private PointF ToDevicePoint(PointF point)
    {
        Point truncated = Point.Truncate(point);
        NativePoint[] points = new NativePoint[] { NativePoint.acjo(truncated) };
        GdiNative.LPtoDP(this.GetDeviceContextHandle().sxv(), points, 1);
        truncated = NativePoint.acjn(points[0]);
        return truncated;
    }

    /// <summary>
    /// The location is converted as a point, but width and height are converted as distances, so
    /// the origin shift does not change them.
    /// </summary>
    public RectangleF ToDeviceRect(RectangleF rect)
    {
        RectangleF result = RectangleF.Empty;
        result.Location = this.ToDevicePoint(rect.Location);
        result.Width = this.ToDeviceWidth(rect.Width);
        result.Height = this.ToDeviceHeight(rect.Height);
        return result;
    }

    /// <summary>
    /// Converts the point (value, value) and keeps only X; ToDeviceY is the same but keeps Y.
    /// </summary>
    private float ToDeviceX(float value)
    {
        Point point = new Point((int)value, (int)value);
        NativePoint[] points = new NativePoint[] { NativePoint.acjo(point) };
        GdiNative.LPtoDP(this.GetDeviceContextHandle().sxv(), points, 1);
        point = NativePoint.acjn(points[0]);
        return point.X;
    }

    private float ToDeviceY(float value)
    {
        Point point = new Point((int)value, (int)value);
        NativePoint[] points = new NativePoint[] { NativePoint.acjo(point) };
        GdiNative.LPtoDP(this.GetDeviceContextHandle().sxv(), points, 1);
        point = NativePoint.acjn(points[0]);
        return point.Y;
    }

    /// <summary>
    /// Gives the X distance from the converted origin. Under a mapping that doubles and adds 100, 5
    /// gives 110 - 100 = 10. A flipped axis gives a negative result.
    /// </summary>
    private float ToDeviceWidth(float value)
    {
        PointF point = new PointF(value, value);
        PointF converted = this.ToDevicePoint(point);
        PointF origin = this.ToDevicePoint(PointF.Empty);
        float result = converted.X - origin.X;
        return result;
    }

    private float ToDeviceHeight(float value)
    {
        PointF point = new PointF(value, value);
        PointF converted = this.ToDevicePoint(point);
        PointF origin = this.ToDevicePoint(PointF.Empty);
        float result = converted.Y - origin.Y;
        return result;
    }

    /// <summary>
    /// The inverse of ToDevicePoint, using DPtoLP, with the same truncation.
    /// </summary>
    private PointF ToLogicalPoint(PointF point)
    {
        Point truncated = Point.Truncate(point);
        NativePoint[] points = new NativePoint[] { NativePoint.acjo(truncated) };
        GdiNative.DPtoLP(this.GetDeviceContextHandle().sxv(), points, 1);
        truncated = NativePoint.acjn(points[0]);
        return truncated;
    }

    /// <summary>
    /// The logical counterpart of ToDeviceWidth, as a difference from the origin converted with
    /// DPtoLP.
    /// </summary>
    private float ToLogicalWidth(float value)
    {
        PointF point = new PointF(value, value);
        PointF converted = this.ToLogicalPoint(point);
        PointF origin = this.ToLogicalPoint(PointF.Empty);
        float result = converted.X - origin.X;
        return result;
    }

    private float ToLogicalHeight(float value)
    {
        PointF point = new PointF(value, value);
        PointF converted = this.ToLogicalPoint(point);
        PointF origin = this.ToLogicalPoint(PointF.Empty);
        float result = converted.Y - origin.Y;
        return result;
    }

    private RectangleF ToLogicalRect(RectangleF rect)
    {
        RectangleF result = RectangleF.Empty;
        result.Location = this.ToLogicalPoint(rect.Location);
        result.Width = this.ToLogicalWidth(rect.Width);
        result.Height = this.ToLogicalHeight(rect.Height);
        return result;
    }

    /// <summary>
    /// Reads left, top, right and bottom as Int32 values, moving the caller's offset on by jnc
    /// after each one. Data that is too short makes BitConverter throw partway through.
    /// </summary>
    private RawRectangle ReadBounds(byte[] data, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        int step = GdiDeviceBase.jnc;
        int left = BitConverter.ToInt32(data, offset);
        offset = offset + step;
        int top = BitConverter.ToInt32(data, offset);
        offset = offset + step;
        int right = BitConverter.ToInt32(data, offset);
        offset = offset + step;
        int bottom = BitConverter.ToInt32(data, offset);
        offset = offset + step;
        RawRectangle result = new RawRectangle(left, top, right, bottom);
        return result;
    }

    /// <summary>
    /// A count of zero returns an empty array and leaves the offset unchanged.
    /// </summary>
    private int[] ReadInt32Array(byte[] data, int count, ref int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        int[] result = new int[count];
        for (int index = 0; index < count; index++)
        {
            int value = BitConverter.ToInt32(data, offset);
            offset = offset + GdiDeviceBase.jnc;
            result[index] = value;
        }
        return result;
    }

    /// <summary>
    /// Reads count x,y pairs, with ReadIntegerAt deciding the field size from isShort. Full-size
    /// points are always converted to device space. Short points are converted only when
    /// sya().Width is above 1 and count is above 1360; otherwise they are kept as read.
    /// </summary>
    private Point[] ReadPoints(byte[] data, int count, ref int offset, bool isShort)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        Point[] result = new Point[count];
        for (int index = 0; index < count; index++)
        {
            int x = ReadIntegerAt(data, ref offset, isShort);
            int y = ReadIntegerAt(data, ref offset, isShort);
            Point point = new Point(x, y);
            if (!isShort)
            {
                result[index] = Point.Truncate(this.ToDevicePoint(point));
                continue;
            }
            if (this.GetDeviceContextHandle().sya().Width > 1 && count > 1360)
            {
                result[index] = Point.Truncate(this.ToDevicePoint(point));
                continue;
            }
            result[index] = Point.Truncate(point);
        }
        return result;
    }
}
