/*
 * Handles individual drawing records that arrive as native pointers, plus helpers that convert
 * between logical and device coordinates and read values from byte arrays. Each record handler
 * marshals a fixed structure from the pointer, then finds any trailing data by adding a record
 * offset, reduced by two Int32 sizes, to that same pointer. CreateCachedFont sets currentFont and
 * registers a CachedFont in the canvas object table, and DrawTextRun later draws with that current
 * font. Coordinate conversion always runs through LPtoDP or DPtoLP on the canvas HDC, so results
 * depend on the mapping state of that device context when the call is made. The byte-array readers
 * advance a caller-owned ref offset, so calls in sequence consume consecutive fields.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

using LanvoDex.Actions;
using LanvoDex.Native;
using LanvoDex.Graphics;

internal partial class GdiTextRenderer : ByteSizes
{
    #region Drawing
    #region DrawText

    #region Text
    /// <summary>
    /// Builds a System.Drawing font from the LOGFONT in the request, makes it the current font and
    /// stores it at the request's object index; nothing is stored or made current when the
    /// converted height is zero or negative.
    /// </summary>
    private void CreateCachedFont(IntPtr pPointer)
    {
        int messageKey = 0;
        FontRequest request = (FontRequest)MarshalStructure(pPointer, typeof(FontRequest));
        string faceName = StripArguments(request.LogFont.FaceName);
        float fontSize = request.LogFont.Height;
        fontSize = ConvertFontHeight(fontSize);
        if (fontSize <= 0f)
        {
            return;
        }
        FontStyle style = FontStyle.Regular;
        if (request.LogFont.Italic)
        {
            style |= FontStyle.Italic;
        }
        if (request.LogFont.Underline)
        {
            style |= FontStyle.Underline;
        }
        if (request.LogFont.StrikeOut)
        {
            style |= FontStyle.Strikeout;
        }
        // Only weights above 600 count as bold, so 700 turns bold on while 600 does not.
        if ((int)request.LogFont.Weight > 600)
        {
            style |= FontStyle.Bold;
        }
        Font font = null;
        // If the constructor throws and the message does not match, font stays null; null is then
        // stored as current, and DrawTextRun falls back to the canvas default font.
        try
        {
            font = new Font(faceName, fontSize, style);
        }
        catch (ArgumentException ex)
        {
            // On a matching ArgumentException, the retry keeps the face and size but replaces
            // every requested style with Italic alone.
            if (ex.Message == PdfNamedAction.DecryptString("", messageKey))
            {
                font = new Font(faceName, fontSize, FontStyle.Italic);
            }
        }
        currentFont = font;
        CachedFont cachedFont = new CachedFont(font, request.LogFont);
        Canvas().ObjectTable().SetObject((object)cachedFont, request.ObjectIndex);
    }
    /// <summary>
    /// Decodes one text record, prepares bounds, spacing and a StringFormat, optionally fills the
    /// background, draws the string, records its vertical span and, when render flag bit 0 is set,
    /// also replays the record on the HDC.
    /// </summary>
    private void DrawTextRun(IntPtr pPointer, bool isUnicode)
    {
        TextDrawInfo info = (TextDrawInfo)MarshalStructure(pPointer, typeof(TextDrawInfo));
        RectangleF fRcl = BoundsReader.ToRectangleF(info.Bounds);
        PointF logicalPoint = NativePoint.From(info.TextRecord.Reference);
        // A negative Y with a non-negative X negates the canvas text offset; each such record
        // flips the sign again, so two in a row restore it.
        if (logicalPoint.Y < 0f && logicalPoint.X >= 0f)
        {
            Canvas().SetTextOffset(-Canvas().TextOffset());
        }
        PointF destTextPoint = ToDevicePoint(logicalPoint);
        int cCount = info.TextRecord.CharCount;
        // StringOffset is measured from a point two Int32 sizes before pPointer, so those bytes
        // are subtracted before adding it to the pointer.
        int size = info.TextRecord.StringOffset - 2 * ByteSizes.SizeOfInt32;
        IntPtr nPtr = new IntPtr(pPointer.ToInt64() + size);
        // Unicode text takes two bytes per character, so a CharCount of 5 copies 10 bytes;
        // single-byte text copies 5.
        int byteCount = isUnicode ? cCount * 2 : cCount;
        byte[] buffer = new byte[byteCount];
        Marshal.Copy(nPtr, buffer, 0, byteCount);

        int[] lpDx = null;
        float[] floatArray = null;
        // Spacing values exist only when DxOffset is positive; each one is converted to a
        // device-space X distance, and floatArray stays null otherwise.
        if (info.TextRecord.DxOffset > 0)
        {
            size = info.TextRecord.DxOffset - 2 * ByteSizes.SizeOfInt32;
            IntPtr dxPtr = new IntPtr(pPointer.ToInt64() + size);
            lpDx = new int[cCount];
            Marshal.Copy(dxPtr, lpDx, 0, cCount);
            int j = lpDx.Length;
            floatArray = new float[j];
            int n = 0;
            while (n < j)
            {
                floatArray[n] = ToDeviceDistanceX((float)lpDx[n]);
                n = n + 1;
            }
        }
        string lpString = string.Empty;
        if (isUnicode)
        {
            lpString = Encoding.Unicode.GetString(buffer);
        }
        else
        {
            // Non-Unicode bytes are decoded as UTF-8, so a single character may take more than one
            // byte.
            lpString = Encoding.UTF8.GetString(buffer);
        }
        // An empty string returns before any StringFormat is created, so nothing is drawn or
        // disposed.
        if (lpString == null || lpString.Length == 0)
        {
            return;
        }

        Font font = currentFont != null ? currentFont : Canvas().DefaultFont();
        FontData fontData = GetFontData(font);
        PointF location = destTextPoint;
        // CreateStringFormat may move the location through the ref argument, and the bounds are
        // moved to that adjusted point.
        StringFormat format = CreateStringFormat(lpString, fontData, ref location);
        fRcl.Location = location;
        ETO options = (ETO)info.TextRecord.Options;

        #region Draw text directly
        // Without OPAQUE or CLIPPED the text may run past its bounds: clipping, wrapping and
        // trimming are all turned off.
        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
        {
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }
        else
        {
            format.FormatFlags &= ~StringFormatFlags.NoClip;
            // The background fill happens before the text is drawn; reversing the order would
            // paint over the glyphs.
            if ((options & ETO.OPAQUE) != 0)
            {
                using (Brush brush = new SolidBrush(Canvas().BackgroundColor()))
                {
                    DrawingSurface().FillRectangles(brush, new RectangleF[] { fRcl });
                }
            }
        }
        #endregion

        // With GLYPH_INDEX, the character codes are remapped through the font's glyph table before
        // drawing.
        if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
        {
            lpString = ConvertGlyphs(lpString, font);
        }
        if ((options & ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        // Whitespace-only text skips drawing, span recording and the native call, but the format
        // is still disposed below.
        string trimmed = lpString.Trim();
        if (!string.IsNullOrEmpty(trimmed))
        {
            DrawString(lpString, format, fRcl, fontData, floatArray);
            // A span is added only for positive heights, so zero-height bounds leave the graphics
            // state unchanged.
            if (fRcl.Height > 0f)
            {
                PointF top = fRcl.Location;
                VerticalSpan span = new VerticalSpan(top.Y, fRcl.Height);
                GraphicsStateOf().AddSpan(span);
            }
            // This call passes the original logical reference point, flags and rectangle to
            // ExtTextOut, and the spacing pointer is taken from DxOffset.
            if (((int)Canvas().RenderFlags() & 1) > 0)
            {
                size = info.TextRecord.DxOffset - 2 * ByteSizes.SizeOfInt32;
                IntPtr dxPtr = new IntPtr(pPointer.ToInt64() + size);
                NativePoint reference = info.TextRecord.Reference;
                bool result = GdiNative.ExtTextOut(Canvas().Hdc(), reference.X, reference.Y,
                    info.TextRecord.Options, ref info.TextRecord.Rectangle,
                    lpString, cCount, dxPtr);
                ByteSizes.CheckResult(result);
            }
        }
        format.Dispose();
    }
    #endregion

    #endregion
    #region DrawBitmaps
    /// <summary>
    /// Builds a bitmap from the record's header and pixel bits and stores a TextureBrush over it at
    /// the record's object index; a null bitmap leaves that slot untouched.
    /// </summary>
    private void FillBitmapPattern(IntPtr pPointer)
    {
        ImageDrawInfo info = (ImageDrawInfo)MarshalStructure(pPointer, typeof(ImageDrawInfo));
        // The header offset is adjusted by two Int32 sizes like the text offsets; BitsOffset goes
        // unadjusted to CreateBitmap along with the base pointer.
        int size = info.BitmapInfoOffset;
        size -= 2 * ByteSizes.SizeOfInt32;
        IntPtr nPtr = new IntPtr(pPointer.ToInt64() + size);
        int bitsOffset = info.BitsOffset;
        uint bitsSize = info.BitsSize;
        Bitmap bmp = CreateBitmap(bitsOffset, bitsSize, pPointer, nPtr, info.Usage);

        #region TextureBrush, for fill Rectangles
        if (bmp != null)
        {
            Brush brush = new TextureBrush(bmp);
            Canvas().ObjectTable().SetObject((object)brush, info.ObjectIndex);
        }
        #endregion
    }
    /// <summary>
    /// Passes the record's Mode value unchanged to SetStretchBltMode on the canvas HDC.
    /// </summary>
    private void ApplyStretchMode(IntPtr pPointer)
    {
        StretchInfo info = (StretchInfo)MarshalStructure(pPointer, typeof(StretchInfo));
        GdiNative.SetStretchBltMode(Canvas().Hdc(), info.Mode);
    }
    /// <summary>
    /// Reuses the StretchInfo layout and sends its Mode value to SetLayout instead.
    /// </summary>
    private void ApplyLayout(IntPtr pPointer)
    {
        StretchInfo info = (StretchInfo)MarshalStructure(pPointer, typeof(StretchInfo));
        GdiNative.SetLayout(Canvas().Hdc(), info.Mode);
    }
    #endregion
    #region DrawLines
    /// <summary>
    /// Draws a zero-length polyline at one device point; both endpoints are equal, and the color is
    /// read as a Win32 COLORREF.
    /// </summary>
    private void DrawLine(IntPtr pPointer)
    {
        PenInfo info = (PenInfo)MarshalStructure(pPointer, typeof(PenInfo));
        System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(info.Color);
        PointF cPitBottom = ToDevicePoint(NativePoint.From(info.Point));
        PointF[] cpit = new PointF[] { cPitBottom, cPitBottom };
        using (Pen pen = new Pen(color))
        {
            DrawingSurface().DrawLines(pen, cpit);
        }
    }
    /// <summary>
    /// The record contents are unused; the call only acts on the canvas HDC.
    /// </summary>
    private void ClearMetaRegion(IntPtr pPointer)
    {
        GdiNative.SetMetaRgn(Canvas().Hdc());
    }
    #endregion
    #endregion

    #region Helper functions
    #region Correct value
    /// <summary>
    /// Looks up every character code in the glyph table of a Type0 composite font built from the
    /// given font and returns a string whose characters are the glyph ids.
    /// </summary>
    private string ConvertGlyphs(string text, Font font)
    {
        CompositeFont compositeFont = new CompositeFont(font, font.Size, CompositeFontType.Type0);
        ((IFontSetup)compositeFont).Initialize();
        GlyphTable table = compositeFont.GetGlyphTable();
        string result = string.Empty;
        string source = text;
        for (int i = 0; i < source.Length; i++)
        {
            char ch = source[i];
            GlyphEntry entry = table.GetGlyph((int)ch);
            result = string.Concat((object)result, (object)(char)entry.GlyphId);
        }
        return result;
    }
    /// <summary>
    /// Cuts the name at the first '(' and trims it, so "Arial (Bold)" becomes "Arial"; a '(' at
    /// index 0, or none at all, leaves the string as it is.
    /// </summary>
    private string StripArguments(string s)
    {
        int i = s.IndexOf('(');
        if (i > 0)
        {
            s = s.Substring(0, i).Trim();
        }
        return s;
    }
    private void ProcessRecord(byte[] bFile,
        EmfPlusRecordType emfPlusRecordType)
    {
        for (int i = 0; i < bFile.Length; i++)
        {
        }
    }
    /// <summary>
    /// Convert Record to structure.
    /// </summary>
    /// <param name="pointer"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    private ValueType MarshalStructure(IntPtr pointer, Type type)
    {
        // A null type is rejected before PtrToStructure runs.
        int ArgumentNull = 9;
        if (type == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", ArgumentNull));
        }
        return (ValueType)Marshal.PtrToStructure(pointer, type);
    }
    /// <summary>
    /// Fills the public fields in reflection order, reading each one in sequence from the pointer;
    /// a uint field sets the element count for any array field after it.
    /// </summary>
    private ValueType ReadStructFields(IntPtr iptr, ValueType Struct)
    {
        // The struct is boxed once here, so every SetValue call writes into this same box, which
        // is then returned.
        object obj = Struct;
        Type type = Struct.GetType();
        IntPtr intPtr = new IntPtr(iptr.ToInt64());
        FieldInfo[] fields = type.GetFields();
        // Count starts at zero, so an array field before any uint field receives an empty array.
        uint count = 0;

        for (int index = 0, size = fields.Length; index < size; index++)
        {
            FieldInfo info = fields[index];
            Type fileType = info.FieldType;

            if (fileType.IsArray)
            {
                Type elementType = fileType.GetElementType();
                int elementSize = Marshal.SizeOf(elementType);
                ArrayList list = new ArrayList();
                // For example, a uint field holding 3 followed by an array field reads three
                // elements, moving the pointer forward by three element sizes.
                for (int i = 0; i < (long)count; i++)
                {
                    object value = null;
                    value = Marshal.PtrToStructure(intPtr, elementType);
                    list.Add(value);
                    intPtr = new IntPtr(intPtr.ToInt64() + elementSize);
                }
                Array array = list.ToArray(elementType);
                info.SetValue(obj, array, BindingFlags.Instance, null,
                    CultureInfo.InvariantCulture);
                continue;
            }
            object fieldValue = Marshal.PtrToStructure(intPtr, fileType);
            info.SetValue(obj, fieldValue, BindingFlags.Public, null,
                CultureInfo.InvariantCulture);
            // Only uint fields change the count; a later uint replaces an earlier one.
            if (fileType == typeof(uint))
            {
                count = (uint)fieldValue;
            }
            int size2 = Marshal.SizeOf(fileType);
            intPtr = new IntPtr(intPtr.ToInt64() + size2);
        }
        Struct = (ValueType)obj;

        return Struct;
    }

    #region ** To device **
    /// <summary>
    /// The point is truncated to integers before LPtoDP, so 10.7 becomes 10 and the fraction is
    /// lost.
    /// </summary>
    private PointF ToDevicePoint(PointF value)
    {
        Point result = Point.Truncate(value);
        NativePoint[] point = new NativePoint[] { NativePoint.From(result) };
        GdiNative.LPtoDP(Canvas().Hdc(), point, 1);
        result = NativePoint.ToPoint(point[0]);
        return (PointF)result;
    }
    public RectangleF ToDeviceRect(RectangleF value)
    {
        RectangleF result = RectangleF.Empty;
        result.Location = ToDevicePoint(value.Location);
        result.Width = ToDeviceDistanceX(value.Width);
        result.Height = ToDeviceDistanceY(value.Height);
        return result;
    }
    /// <summary>
    /// Transforms the point (v, v) and returns its X, so unlike ToDeviceDistanceX the result
    /// includes the mapping's origin offset.
    /// </summary>
    private float ToDeviceWidth(float value)
    {
        Point result = new Point((int)value, (int)value);
        NativePoint[] point = new NativePoint[] { NativePoint.From(result) };
        GdiNative.LPtoDP(Canvas().Hdc(), point, 1);
        result = NativePoint.ToPoint(point[0]);
        return result.X;
    }
    /// <summary>
    /// Same as ToDeviceWidth but returns the Y coordinate, again including the origin offset.
    /// </summary>
    private float ToDeviceHeight(float value)
    {
        Point result = new Point((int)value, (int)value);
        NativePoint[] point = new NativePoint[] { NativePoint.From(result) };
        GdiNative.LPtoDP(Canvas().Hdc(), point, 1);
        result = NativePoint.ToPoint(point[0]);
        return result.Y;
    }
    /// <summary>
    /// Subtracting the transformed origin cancels translation; for a mapping x' = 2x + 100, a value
    /// of 5 gives 110 - 100 = 10.
    /// </summary>
    private float ToDeviceDistanceX(float value)
    {
        PointF source = new PointF(value, value);
        PointF converted = ToDevicePoint(source);
        PointF origin = ToDevicePoint(PointF.Empty);
        float cX = converted.X - origin.X;
        return cX;
    }
    private float ToDeviceDistanceY(float value)
    {
        PointF source = new PointF(value, value);
        PointF converted = ToDevicePoint(source);
        PointF origin = ToDevicePoint(PointF.Empty);
        float cY = converted.Y - origin.Y;
        return cY;
    }
    #endregion
    #region ** From Device **
    /// <summary>
    /// The inverse of ToDevicePoint, using DPtoLP, with the same integer truncation.
    /// </summary>
    private PointF ToLogicalPoint(PointF value)
    {
        Point result = Point.Truncate(value);
        NativePoint[] point = new NativePoint[] { NativePoint.From(result) };
        GdiNative.DPtoLP(Canvas().Hdc(), point, 1);
        result = NativePoint.ToPoint(point[0]);
        return (PointF)result;
    }
    /// <summary>
    /// Logical-space counterpart of ToDeviceDistanceX; the transformed origin is subtracted so only
    /// scaling remains.
    /// </summary>
    private float ToLogicalDistanceX(float value)
    {
        PointF source = new PointF(value, value);
        PointF converted = ToLogicalPoint(source);
        PointF origin = ToLogicalPoint(PointF.Empty);
        float cX = converted.X - origin.X;
        return cX;
    }
    private float ToLogicalDistanceY(float value)
    {
        PointF source = new PointF(value, value);
        PointF converted = ToLogicalPoint(source);
        PointF origin = ToLogicalPoint(PointF.Empty);
        float cY = converted.Y - origin.Y;
        return cY;
    }
    /// <summary>
    /// Mirrors ToDeviceRect: the location is mapped as a point, while width and height are mapped
    /// as distances.
    /// </summary>
    private RectangleF ToLogicalRect(RectangleF value)
    {
        RectangleF result = RectangleF.Empty;
        result.Location = ToLogicalPoint(value.Location);
        result.Width = ToLogicalDistanceX(value.Width);
        result.Height = ToLogicalDistanceY(value.Height);
        return result;
    }
    #endregion

    #region ** Force reading **
    /// <summary>
    /// Reads four Int32 values in the order X, Y, width, height and moves offset past all four;
    /// BitConverter throws if fewer bytes remain.
    /// </summary>
    private BoundsReader ReadNativeRect(byte[] data, ref int offset)
    {
        int ParamNull = 1;
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", ParamNull));
        }
        int size = ByteSizes.SizeOfInt32;

        int cX = BitConverter.ToInt32(data, offset);
        offset += size;
        int cY = BitConverter.ToInt32(data, offset);
        offset += size;
        int cWidth = BitConverter.ToInt32(data, offset);
        offset += size;
        int cHeight = BitConverter.ToInt32(data, offset);
        offset += size;
        BoundsReader result = new BoundsReader(cX, cY, cWidth, cHeight);
        return result;
    }
    /// <summary>
    /// Reads count consecutive Int32 values; a count of zero returns an empty array and leaves
    /// offset where it was.
    /// </summary>
    private int[] ReadIntArray(byte[] data, int count, ref int offset)
    {
        int ParamNull = 13;
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", ParamNull));
        }
        int[] values = new int[count];
        for (int i = 0; i < count; i++)
        {
            int value = BitConverter.ToInt32(data, offset);
            offset += ByteSizes.SizeOfInt32;
            values[i] = value;
        }
        return values;
    }
    /// <summary>
    /// Reads dwCount coordinate pairs through ReadCoordinate, where bSmallPoint selects the
    /// encoding, and decides per point whether to convert it to device space.
    /// </summary>
    private Point[] ReadPointArray(byte[] data, int dwCount, ref int offset,
        bool bSmallPoint)
    {
        int ParamNull = 7;
        // Small-point input is converted to device space only when the current pen is wider than 1
        // and there are more than this many points; otherwise those points stay as read.
        int MaxPointLength = 1360;

        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", ParamNull));
        }
        Point[] points = new Point[dwCount];
        for (int i = 0; i < dwCount; i++)
        {
            int x = ReadCoordinate(data, ref offset, bSmallPoint);
            int y = ReadCoordinate(data, ref offset, bSmallPoint);
            Point point = new Point(x, y);
            if (!bSmallPoint)
            {
                points[i] = Point.Truncate(ToDevicePoint((PointF)point));
            }
            else if (Canvas().CurrentPen().Width > 1f && dwCount > MaxPointLength)
            {
                points[i] = Point.Truncate(ToDevicePoint((PointF)point));
            }
            else
            {
                points[i] = Point.Truncate((PointF)point);
            }
        }
        return points;
    }
    #endregion
    #endregion
    #endregion
}
