/*
 * Plays back individual EMF records on a GDI device context and turns them into drawing calls. The
 * record handlers read a fixed structure from the record pointer with ReadStruct, check that any
 * offset-based data fits inside the record, and then build fonts, brushes or text output. Fonts
 * created from font records are kept in cachedFont, and DrawTextRun uses that field for the text
 * it draws. The coordinate helpers push points through the native LPtoDP and DPtoLP calls on the
 * handle from GetDeviceContext().uwm(), so they depend on the device context's current mapping.
 * The byte-array readers advance a shared ref index so that successive reads walk one buffer in
 * order.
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

internal partial class GdiTextRenderer : GdiRendererBase
{
    #region Emf Records handling
    private void DrawText(IntPtr recordPtr)
    {
        FontStyle fontStyle = default(FontStyle);
        Font font;
        // The record is read into a FontCommand. The family name has any parenthesised suffix
        // removed, and the stored height is converted with GetAbsoluteLength before its sign is
        // checked.
        var recordData = (FontCommand)ReadStruct(recordPtr, typeof(FontCommand));
        var familyName = StripParameterList(recordData.afbt.afbr);
        float emSize = recordData.afbt.afbe;
        emSize = GetAbsoluteLength(emSize);
        // A non-positive size returns before any font is built, so cachedFont keeps whatever
        // earlier record set it.
        if (emSize <= 0)
            return;
        else
        {
            fontStyle = FontStyle.Regular;

            if (recordData.afbt.afbj)
            {
                fontStyle |= FontStyle.Italic;
            }

            // The weight must be strictly above 600 to count as bold: 700 gives Bold, while 600
            // stays Regular.
            if (recordData.afbt.afbi > 600)
            {
                fontStyle |= FontStyle.Bold;
            }

            if (recordData.afbt.afbl)
            {
                fontStyle |= FontStyle.Strikeout;
            }

            if (recordData.afbt.afbk)
            {
                fontStyle |= FontStyle.Underline;
            }
        }
        try
        {
            font = new Font(familyName, emSize, fontStyle);
        }
        catch (System.ArgumentException ex)
        {
            // Only an ArgumentException whose message equals this particular text leads to a retry
            // with an Italic-only style. Any other ArgumentException leaves the font null.
            if (ex.Message == LanvoDex.Actions.PdfNamedAction.b("", 7))
            {
                font = new Font(familyName, emSize, FontStyle.Italic);
            }
            else
            {
                font = null;
            }
        }
        // cachedFont can be set to null here. DrawTextRun then falls back to
        // GetDeviceContext().uwp().
        cachedFont = font;
        var brush = new FontHandle(font, recordData.afbt);
        var objectIndex = recordData.afbs;
        // The handle wraps the font, which may be null, together with the raw afbt data, and is
        // passed to aayg under the index taken from the record.
        GetDeviceContext().uwl().aayg((object)brush, objectIndex);
    }

    private void DrawTextRun(IntPtr recordPtr, bool isUnicode)
    {
        var record = (TextOutCommand)ReadStruct(recordPtr, typeof(TextOutCommand));
        RectangleF layoutRect = GeometryHelper.aett(record.afbu);
        PointF pos = DevicePoint.aetd(record.afby.afbz);
        if (pos.Y < 0
        && pos.X >= 0)
        {
            // This runs only when the reference point has a negative Y and a non-negative X,
            // before the point is converted to device units.
            GetDeviceContext().uwo(-GetDeviceContext().uxe());
        }

        PointF devicePos = ToDevicePoint(pos);
        int strLen = record.afby.afca;
        // Record offsets count from the record start, which lies two ints before recordPtr, so
        // they are rebased by 2*IntByteCount. GetRecordDataLength measures the length from the
        // same base.
        int dataOffset = record.afby.afcb - (2 * IntByteCount);
        int recordDataLength = GetRecordDataLength(recordPtr);
        // The string occupies two bytes per character when Unicode and one byte otherwise. It is
        // rejected if it would reach past the record data, for example an offset of 8 with 10
        // bytes against a data length of 16.
        if (strLen < 0 || !IsWithinRecord(dataOffset, isUnicode ? (long)strLen * 2 : strLen, recordDataLength))
        {
            return;
        }
        // The spacing array holds one int per character. It is checked only when its offset is
        // non-zero, and a failure drops the whole record.
        if (record.afby.afce > 0
            && !IsWithinRecord((long)record.afby.afce - (2 * IntByteCount), (long)strLen * IntByteCount, recordDataLength))
        {
            return;
        }
        IntPtr strDataPtr = new IntPtr(recordPtr.ToInt64() + dataOffset);

        int byteCount = isUnicode ? strLen * 2 : strLen;
        byte[] strData = new byte[byteCount];
        Marshal.Copy(strDataPtr, strData, 0, byteCount);

        int[] charsIndexes = null;
        float[] charWidths = null;
        if (record.afby.afce > 0)
        {
            int widthsOffset = record.afby.afce - (2 * IntByteCount);
            IntPtr widthsPtr = new IntPtr(recordPtr.ToInt64() + widthsOffset);
            // Exactly strLen ints are copied, matching the range already checked, and each one is
            // converted to a device-unit width.
            charsIndexes = new int[strLen];
            Marshal.Copy(widthsPtr, charsIndexes, 0, strLen);

            int charIndexesCount = charsIndexes.Length;

            charWidths = new float[charIndexesCount];

            for (int i = 0; i < charIndexesCount; i++)
            {
                charWidths[i] = ToDeviceWidth(charsIndexes[i]);
            }
        }

        string text;
        if (isUnicode)
        {
            // Unicode records are decoded as UTF-16 little-endian. Single-byte records are decoded
            // as UTF-8.
            text = Encoding.Unicode.GetString(strData);
        }
        else
        {
            text = Encoding.UTF8.GetString(strData);
        }
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        Font font;
        if (cachedFont == null)
        {
            font = GetDeviceContext().uwp();
        }
        else
        {
            font = cachedFont;
        }

        FontHandle2 fontHandle = GetLogicalFont(font);
        PointF newPos = devicePos;
        // CreateStringFormat may move the start point through the ref argument, and the layout
        // rectangle is then placed at the adjusted point.
        StringFormat stringFormat = CreateStringFormat(text, fontHandle, ref newPos);
        layoutRect.Location = newPos;

        var etoOptions = (ETO)record.afby.afcc;
        // 是否使用不透明矩形填充或剪裁到矩形边界的标志
        if ((etoOptions & (ETO.OPAQUE | ETO.CLIPPED)) != 0)
        {
            GeometryHelper.aett(record.afby.afcd);

            // For opaque or clipped output, clipping stays enabled. Opaque output also fills the
            // layout rectangle with the device context's uxb() colour through a brush that is
            // disposed right after the fill.
            stringFormat.FormatFlags &= ~StringFormatFlags.NoClip;
            if ((etoOptions & ETO.OPAQUE) != 0)
            {
                Brush bkBrush = new SolidBrush(GetDeviceContext().uxb());
                try
                {
                    lam().pwl(bkBrush, new RectangleF[] { layoutRect });
                }
                finally
                {
                    if (bkBrush != null)
                    {
                        bkBrush.Dispose();
                    }
                }
            }
        }
        else
        {
            // Without either flag, the text is drawn unclipped on a single line with no trimming.
            stringFormat.FormatFlags |= StringFormatFlags.NoClip;
            stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
            stringFormat.Trimming = StringTrimming.None;
        }

        if ((etoOptions & ETO.GLYPH_INDEX) != 0 && font != null)
        {
            // With GLYPH_INDEX set, each character is remapped through the font's glyph table
            // before drawing. This needs a non-null font.
            text = ApplyFontGlyphs(text, font);
        }

        if ((etoOptions & ETO.RTLREADING) != 0)
        {
            stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        // Text made only of whitespace is not drawn, and no line span is recorded for it.
        if (!string.IsNullOrEmpty(text.Trim()))
        {
            DrawGlyphText(text, stringFormat, layoutRect, fontHandle, charWidths);

            if (layoutRect.Height > 0)
            {
                PointF linePos = layoutRect.Location;
                LineSpan lineSpan = new LineSpan(linePos.Y, layoutRect.Height);
                // A line span is recorded only when the layout rectangle has a positive height,
                // using its top and its height.
                GetPenState().suu(lineSpan);
            }

            // When bit 0 of uwy() is set, the text and the raw spacing pointer are also sent to
            // the native ExtTextOut, and the result is passed on to the base-class call.
            if (((int)GetDeviceContext().uwy() & 1) > 0)
            {
                int dxOffset = record.afby.afce - (2 * IntByteCount);
                IntPtr dxPtr = new IntPtr(recordPtr.ToInt64() + dxOffset);
                DevicePoint reference = record.afby.afbz;
                bool result = GdiNative.ExtTextOut(GetDeviceContext().uwm(), reference.aeta, reference.aetb, record.afby.afcc, ref record.afby.afcd, text, strLen, dxPtr);
                GdiRendererBase.__n4a44dc15364204a80fe80e90(result);
            }
        }

        stringFormat.Dispose();
    }

    private void DrawBitmap(IntPtr recordPtr)
    {
        var recordDataStart = (ImageCommand)ReadStruct(recordPtr, typeof(ImageCommand));
        // The header offset is rebased the same way as the text offsets. The record is skipped if
        // a whole ImageHeader does not fit inside the record data.
        int paletteOffset = recordDataStart.afch;
        paletteOffset = paletteOffset - (2 * IntByteCount);
        if (!IsWithinRecord(paletteOffset, Marshal.SizeOf(typeof(ImageHeader)), GetRecordDataLength(recordPtr)))
        {
            return;
        }

        var ptr = new IntPtr(recordPtr.ToInt64() + paletteOffset);

        var header = (ImageHeader)ReadStruct(ptr, typeof(ImageHeader));

        var brushIndex = recordDataStart.afcj;
        var usage = recordDataStart.afck;

        var rect = new Rectangle(0, 0, header.aexu, Math.Abs(header.aexv));
        // The bitmap is built from the bitmap data that follows the header. A TextureBrush is
        // registered under the record's object index only if that succeeds.
        Bitmap image = CreateBitmapFromDib(brushIndex, usage, recordPtr, ptr, recordDataStart.afcg);
        if (image != null)
        {
            TextureBrush brush = new TextureBrush(image);

            var objectIndex = recordDataStart.afcf;
            GetDeviceContext().uwl().aayg((object)brush, objectIndex);
        }
    }

    private void SetStretchMode(IntPtr recordPtr)
    {
        var recordData = (StretchCommand)ReadStruct(recordPtr, typeof(StretchCommand));
        // The value stored in the record is passed unchanged to SetStretchBltMode on the device
        // context handle.
        GdiNative.SetStretchBltMode(GetDeviceContext().uwm(), recordData.aetn);
    }

    private void SetLayout(IntPtr recordPtr)
    {
        var recordData = (StretchCommand)ReadStruct(recordPtr, typeof(StretchCommand));
        // SetLayout reads the same StretchCommand layout as SetStretchMode and passes its value to
        // the native SetLayout.
        GdiNative.SetLayout(GetDeviceContext().uwm(), recordData.aetn);
    }

    private void DrawLine(IntPtr recordPtr)
    {
        var recordData = (PenCommand)ReadStruct(recordPtr, typeof(PenCommand));
        // The record colour is a Win32 COLORREF and is turned into a Color with
        // ColorTranslator.FromWin32.
        var hdcPen = ColorTranslator.FromWin32(recordData.afcm);
        var orig = ToDevicePoint(DevicePoint.aetd(recordData.afcl));
        // The single point is converted to device units and duplicated, so the pen is given a
        // two-point array whose ends coincide.
        var src = new[] { orig, orig };
        Pen pen = new Pen(hdcPen);
        try
        {
            lam().pwl(pen, src);
        }
        finally
        {
            if (pen != null)
            {
                pen.Dispose();
            }
        }
    }

    private void ClearMetaRegion(IntPtr recordPtr)
    {
        // The call uses only the device context handle and reads no data from the record.
        GdiNative.SetMetaRgn(GetDeviceContext().uwm());
    }

    #endregion

    #region Utilities

    /// <summary>
    /// Maps each character to its glyph index in the font.
    /// </summary>
    private string ApplyFontGlyphs(string emfString, Font font)
    {
        // A Type0 composite font is built at the font's own size, and its member is called before
        // mwv() is read for the per-character lookup.
        CompositeFont compositeFont = new CompositeFont(font, font.Size, CompositeFontType.Type0);
        ((FontBase)compositeFont).__n19581e27de7ced00ff1ce50b();
        var fontInternals = compositeFont.mwv();
        string strips = string.Empty;
        for (int i = 0; i < emfString.Length; i++)
        {
            char cd = emfString[i];
            var glyph = fontInternals.valbemex(cd);
            // Each character is replaced by the wbk value of its glyph cast to char, so the result
            // has the same length as the input.
            strips += (char)glyph.wbk;
        }
        return strips;
    }

    private int GetRecordDataLength(IntPtr recordPtr)
    {
        // The int just before recordPtr is read as the record size. Subtracting the two header
        // ints gives the bytes available from recordPtr: a size of 100 with 4-byte ints gives 92.
        return Marshal.ReadInt32(recordPtr, -IntByteCount) - (2 * IntByteCount);
    }

    private static bool IsWithinRecord(long offset, long length, long recordDataLength)
    {
        // Every bound is checked in long arithmetic, so an offset plus a length near int.MaxValue
        // cannot wrap around. Negative offsets or lengths always fail.
        return offset >= 0 && length >= 0 && offset + length <= recordDataLength;
    }

    private string StripParameterList(string emfString)
    {
        int startIndexOfPlainText = emfString.IndexOf('(');
        // A '(' at index 0, or no '(' at all, leaves the name untouched. "Arial (Bold)" becomes
        // "Arial".
        if (startIndexOfPlainText > 0)
        {
            emfString = emfString.Substring(0, startIndexOfPlainText);
            emfString = emfString.Trim();
        }
        return emfString;
    }

    private void ClearBytes(byte[] recordData, EmfPlusRecordType expectedType)
    {
        for (int i = 0; i < recordData.Length; i++)
        {
        }
    }

    private ValueType ReadStruct(IntPtr ptr, Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        // Marshal.PtrToStructure returns a boxed copy of the structure, which callers cast back to
        // the record type.
        return (ValueType)Marshal.PtrToStructure(ptr, type);
    }

    /// <summary>
    /// Reads a structure from the memory. Supports array fields whose length is given by a preceding uint field.
    /// </summary>
    /// <param name="ptr">Pointer where to read from</param>
    /// <param name="val">Structure that will store the data</param>
    /// <returns>Structure with the data. NOTE: Since structures are copied by value, use the returned value.</returns>
    private ValueType ReadStructFields(IntPtr ptr, ValueType val)
    {
        // Get the type
        object valAsObj = val;
        Type type = val.GetType();
        IntPtr current = new IntPtr(ptr.ToInt64());

        // Go through the structure
        FieldInfo[] fields = type.GetFields();
        // The count comes from the most recent UInt32 field read. An array with no UInt32 before
        // it gets zero elements, and the count carries over to any later array.
        UInt32 dimensionsNo = 0;
        for (int i = 0, j = fields.Length; i < j; i++)
        {
            FieldInfo fieldInfo = fields[i];
            Type fieldType = fieldInfo.FieldType;

            // Check if there's no array
            if (!fieldType.IsArray)
            {
                // Read the field and move the pointer
                object data = Marshal.PtrToStructure(current, fieldType);
                // SetValue writes into the boxed copy held in valAsObj. That is why the result is
                // taken from valAsObj rather than from val.
                fieldInfo.SetValue(valAsObj, data, BindingFlags.Public, null, CultureInfo.InvariantCulture);

                if (fieldType == typeof(UInt32))
                {
                    // In case of managed heap allocated array this field must contain the
                    // number of rows in the array.
                    dimensionsNo = (UInt32)data;
                }

                // Move the pointer forward.
                int fieldSize = Marshal.SizeOf(fieldType);
                current = new IntPtr(current.ToInt64() + fieldSize);
                continue;
            }

            // Array is present
            Type elementType = fieldType.GetElementType();
            int elementSize = Marshal.SizeOf(elementType);
            var array = new ArrayList();

            // Fill the table with elements and move the pointer forward.
            for (int c = 0; c < dimensionsNo; c++)
            {
                object element = null;
                element = Marshal.PtrToStructure(current, elementType);
                array.Add(element);

                current = new IntPtr(current.ToInt64() + elementSize);
            }

            // Now assign the created array to the field.
            Array elementArray = array.ToArray(elementType);
            fieldInfo.SetValue(valAsObj, elementArray, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
        }

        // Retrieve the boxed structure and unbox it
        val = (ValueType)valAsObj;
        return val;
    }

    private System.Drawing.PointF ToDevicePoint(System.Drawing.PointF pointWorldUnits)
    {
        // The point is truncated toward zero before mapping, so 2.7 becomes 2. The result is
        // therefore whole device units.
        Point p1 = Point.Truncate(pointWorldUnits);
        DevicePoint[] param = new DevicePoint[1] { DevicePoint.aetd(p1) };
        GdiNative.LPtoDP(GetDeviceContext().uwm(), param, 1);
        p1 = DevicePoint.aetc(param[0]);
        System.Drawing.PointF pointDeviceUnits = p1;
        return pointDeviceUnits;
    }

    public RectangleF ToDeviceRect(RectangleF rectWorldUnits)
    {
        RectangleF rectRef = RectangleF.Empty;
        rectRef.Location = ToDevicePoint(rectWorldUnits.Location);
        rectRef.Width = ToDeviceWidth(rectWorldUnits.Width);
        rectRef.Height = ToDeviceHeight(rectWorldUnits.Height);
        return rectRef;
    }

    private float ToDeviceX(float xWorldUnits)
    {
        // The value is used as both coordinates, and only the X result is kept.
        Point p1 = new Point((int)xWorldUnits, (int)xWorldUnits);
        DevicePoint[] param = new DevicePoint[1] { DevicePoint.aetd(p1) };
        GdiNative.LPtoDP(GetDeviceContext().uwm(), param, 1);
        p1 = DevicePoint.aetc(param[0]);
        return p1.X;
    }

    private float ToDeviceY(float yWorldUnits)
    {
        // The value is used as both coordinates, and only the Y result is kept.
        Point p1 = new Point((int)yWorldUnits, (int)yWorldUnits);
        DevicePoint[] param = new DevicePoint[1] { DevicePoint.aetd(p1) };
        GdiNative.LPtoDP(GetDeviceContext().uwm(), param, 1);
        p1 = DevicePoint.aetc(param[0]);
        return p1.Y;
    }

    private float ToDeviceWidth(float xWorldUnits)
    {
        // Mapping the value and the origin and taking the difference cancels the translation part
        // of the mapping. With scale 2 and offset 10, an input of 5 maps to 20, the origin maps to
        // 10, and the width is 10.
        PointF pointToTransform = new PointF(xWorldUnits, xWorldUnits);
        PointF pointWorldUnits = ToDevicePoint(pointToTransform);
        PointF p1 = ToDevicePoint(PointF.Empty);
        float xDeviceUnits = pointWorldUnits.X - p1.X;
        return xDeviceUnits;
    }

    private float ToDeviceHeight(float yWorldUnits)
    {
        // As with widths, the origin's mapped Y is subtracted so that only scaling affects the
        // result.
        PointF pointToTransform = new PointF(yWorldUnits, yWorldUnits);
        PointF pointWorldUnits = ToDevicePoint(pointToTransform);
        PointF p1 = ToDevicePoint(PointF.Empty);
        float yDeviceUnits = pointWorldUnits.Y - p1.Y;
        return yDeviceUnits;
    }

    private System.Drawing.PointF ToLogicalPoint(System.Drawing.PointF pointDeviceUnits)
    {
        // This is the inverse of ToDevicePoint through DPtoLP, and it truncates the same way.
        Point p1 = Point.Truncate(pointDeviceUnits);
        DevicePoint[] param = new DevicePoint[1] { DevicePoint.aetd(p1) };
        GdiNative.DPtoLP(GetDeviceContext().uwm(), param, 1);
        p1 = DevicePoint.aetc(param[0]);
        System.Drawing.PointF pointWorldUnits = p1;
        return pointWorldUnits;
    }

    private float ToLogicalWidth(float xDeviceUnits)
    {
        // Subtracting the mapped origin leaves a length in logical units without the offset.
        PointF pointToTransform = new PointF(xDeviceUnits, xDeviceUnits);
        PointF pointWorldUnits = ToLogicalPoint(pointToTransform);
        PointF x = ToLogicalPoint(PointF.Empty);
        float xWorldUnits = pointWorldUnits.X - x.X;
        return xWorldUnits;
    }

    private float ToLogicalHeight(float yDeviceUnits)
    {
        PointF pointToTransform = new PointF(yDeviceUnits, yDeviceUnits);
        PointF pointWorldUnits = ToLogicalPoint(pointToTransform);
        PointF x = ToLogicalPoint(PointF.Empty);
        float yWorldUnits = pointWorldUnits.Y - x.Y;
        return yWorldUnits;
    }

    private RectangleF ToLogicalRect(RectangleF rectDeviceUnits)
    {
        // The location is mapped as a point, while width and height are mapped as origin-relative
        // lengths.
        RectangleF rectRef = RectangleF.Empty;
        rectRef.Location = ToLogicalPoint(rectDeviceUnits.Location);
        rectRef.Width = ToLogicalWidth(rectDeviceUnits.Width);
        rectRef.Height = ToLogicalHeight(rectDeviceUnits.Height);
        return rectRef;
    }

    private GeometryHelper ReadRectBounds(byte[] data, ref int index)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        // Four ints are read in left, top, right, bottom order, and index moves past all of them.
        // BitConverter uses the machine's byte order and throws if fewer than four bytes remain at
        // any step.
        var sizeOfElement = IntByteCount;
        var left = BitConverter.ToInt32(data, index);
        index = index + sizeOfElement;
        var top = BitConverter.ToInt32(data, index);
        index = index + sizeOfElement;
        var right = BitConverter.ToInt32(data, index);
        index = index + sizeOfElement;
        var bottom = BitConverter.ToInt32(data, index);
        index = index + sizeOfElement;
        var result = new GeometryHelper(left, top, right, bottom);
        return result;
    }

    private int[] ReadInt32Array(byte[] data, int count, ref int index)
    {
        int[] result;

        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        // count ints are read one after another, and index ends just past the last one.
        result = new int[count];

        for (int i = 0; i < count; i++)
        {
            int value = BitConverter.ToInt32(data, index);
            index = index + IntByteCount;
            result[i] = value;
        }
        return result;
    }

    private Point[] ReadPointArray(byte[] data, int count, ref int index, bool readInt32)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        Point[] result = new Point[count];
        for (int i = 0; i < count; i++)
        {
            var x = ReadIntValue(data, ref index, readInt32);
            var y = ReadIntValue(data, ref index, readInt32);
            var p = new Point(x, y);
            // 16-bit points are always mapped to device units. 32-bit points are mapped only when
            // the device context's uwr() width exceeds 1 and there are more than 1360 points;
            // otherwise they are kept as read.
            if (!readInt32 || (GetDeviceContext().uwr().Width > 1 && count > 1360))
            {
                result[i] = Point.Truncate(ToDevicePoint(p));
            }
            else
            {
                result[i] = Point.Truncate(p);
            }
        }
        return result;
    }

    /// <summary>
    /// Reads an int form a memory
    /// </summary>
    /// <param name="data">Memory to read from</param>
    /// <param name="index">Pointer (index) where to read from</param>
    /// <param name="readInt32">If true the value is read as a 4-byte int, otherwise as a short int (2 bytes).</param>
    private int ReadIntValue(byte[] data, ref int index, bool readInt32)
    {
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        int result;
        if (readInt32)
        {
            result = BitConverter.ToInt32(data, index);
        }
        else
        {
            // A 16-bit value is sign-extended, so 0xFFFF reads as -1.
            result = BitConverter.ToInt16(data, index);
        }
        // index moves by ShortByteCount or IntByteCount to match the width that was read.
        index = index + (readInt32 ? IntByteCount : ShortByteCount);
        return result;
    }
    #endregion
}
