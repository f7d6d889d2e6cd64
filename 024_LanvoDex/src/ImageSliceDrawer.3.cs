/*
 * Turns metafile records into drawing on the current device context and its graphics: each handler
 * copies a record from unmanaged memory into a managed struct, then creates a font, draws text or
 * a pixel, stores a brush in the object table, or passes a mode straight to GDI on the device
 * context's HDC. The field m_device holds the font made by the last font record, and emr_text_out
 * uses it ahead of the device context's current font. Coordinate helpers map points through LPtoDP
 * or DPtoLP and get widths and heights as the distance of a mapped point from the mapped origin.
 * The byte readers parse Int32 values from a buffer and move a shared cursor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal partial class ImageSliceDrawer : ByteSizes
{
    /// <summary>
    /// Creates the font of a font record and stores it in the object table.
    /// </summary>
    /// <param name="A_0">Pointer to the record.</param>
    private void emr_select_object(IntPtr A_0)
    {
        FontStyle style = default;
        Font font = null;

        Type recordType = typeof(FontRecord);
        // Copies the record at A_0 into a new FontRecord struct through Marshal.PtrToStructure.
        FontRecord emrextselectobject = (FontRecord)this.Mpunmanaged2managed(A_0, recordType);

        string s = this.ReadFaceName(emrextselectobject.LogFont.FaceName);
        float emSize = emrextselectobject.LogFont.Height;
        // The logical height is passed through ToFontSize before use; a result of zero or below
        // makes the method return early, so no font is made, m_device keeps its old font and
        // nothing is stored in the object table.
        emSize = this.ToFontSize(emSize);

        if (emSize <= 0)
        {
            return;
        }

        style = FontStyle.Regular;
        // Only weights above 600 count as bold, so 700 gives Bold while 600 stays Regular.
        if ((emrextselectobject.LogFont.Weight > 600))
        {
            style |= FontStyle.Bold;
        }
        if (emrextselectobject.LogFont.Underline)
        {
            style |= FontStyle.Underline;
        }
        if (emrextselectobject.LogFont.StrikeOut)
        {
            style |= FontStyle.Strikeout;
        }
        if (emrextselectobject.LogFont.Italic)
        {
            style |= FontStyle.Italic;
        }

        font = null;
        // The Font constructor throws ArgumentException when the family cannot be built this way.
        // Only when the message equals the looked-up string is a second try made with Italic
        // alone; any other ArgumentException leaves font null, and that null is what is then
        // stored. Exceptions of other types are not caught.
        try
        {
            font = new Font(s, emSize, style);
        }
        catch (ArgumentException e)
        {
            if (e.Message == PdfNamedAction.GetString("", 11))
            {
                font = new Font(s, emSize, FontStyle.Italic);
            }
        }

        //Create extFontObj object.
        this.m_device = font;
        FontObject extFontObj = new FontObject(font, emrextselectobject.LogFont);

        int ihObjectIndex = emrextselectobject.ObjectIndex;
        // The wrapper keeps both the GDI+ font and the original LOGFONT data, and goes in the
        // object table under the index carried by the record.
        this.GetDeviceContext().GetObjectTable().SetObject(extFontObj, ihObjectIndex);
    }

    /// <summary>
    /// Draws the text of a text output record.
    /// </summary>
    /// <param name="A_0">Pointer to the record.</param>
    /// <param name="A_1">True if the text is stored as Unicode.</param>
    private void emr_text_out(IntPtr A_0, bool A_1)
    {
        Type recordType = typeof(TextRecord);
        // The whole text record is copied into a managed struct; the string and Dx array are read
        // later from raw memory at offsets stored in it.
        TextRecord emForExtText = (TextRecord)this.Mpunmanaged2managed(A_0, recordType);

        //Bounding rectangle
        RectangleF rtfStringPaint = IntRect.ToRectangleF(emForExtText.Bounds);
        //Start point
        PointF emrTextPoint = DevicePoint.Convert(emForExtText.Text.Reference);

        // A reference point with negative Y and non-negative X flips the sign of the baseline
        // offset; two such records in a row restore the first value.
        if (emrTextPoint.Y < 0 && emrTextPoint.X >= 0)
        {
            this.GetDeviceContext().SetBaselineOffset(-this.GetDeviceContext().GetBaselineOffset());
        }

        PointF textPoint = this.LogicalToDevicePoint(emrTextPoint);

        int nCount = emForExtText.Text.CharCount;
        // The stored string offset is reduced by 2 * emrFormat512 before being added to the record
        // pointer A_0; the Dx offset below gets the same adjustment.
        int offsetCount = emForExtText.Text.StringOffset - 2 * emrFormat512;
        IntPtr offset = new IntPtr(A_0.ToInt64() + offsetCount);

        // Unicode text takes two bytes per character and single-byte text takes one, so 5
        // characters mean 10 or 5 bytes copied.
        int byteCount = A_1 ? nCount * 2 : nCount;
        byte[] bytes = new byte[byteCount];
        Marshal.Copy(offset, bytes, 0, byteCount);

        int[] dxs = null;
        float[] widths = null;

        // Spacing values are read only when the record has a positive Dx offset; each logical
        // advance becomes a device width through LogicalToDeviceWidth, and widths stays null
        // otherwise.
        if (emForExtText.Text.DxOffset > 0)
        {
            offsetCount = emForExtText.Text.DxOffset - 2 * emrFormat512;
            offset = new IntPtr(A_0.ToInt64() + offsetCount);

            dxs = new int[nCount];
            Marshal.Copy(offset, dxs, 0, nCount);

            int length = dxs.Length;
            widths = new float[length];
            int i = 0;

            while (i < length)
            {
                widths[i] = this.LogicalToDeviceWidth((float)dxs[i]);
                i++;
            }
        }

        // Single-byte text is decoded as UTF-8, so a multi-byte sequence yields fewer characters
        // than nCount.
        string text = A_1 ?
            Encoding.Unicode.GetString(bytes) :
            Encoding.UTF8.GetString(bytes);

        // Returning here happens before the StringFormat is made, so nothing needs disposing yet.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        Font font = this.m_device != null ? this.m_device : this.GetDeviceContext().GetCurrentFont();

        TextMetrics metrics = this.GetTextMetrics(font);
        PointF location = textPoint;
        // CreateStringFormat may shift the location through the ref argument; the bounding
        // rectangle is moved there and keeps its size.
        StringFormat format = this.CreateStringFormat(text, metrics, ref location);
        rtfStringPaint.Location = location;

        ETO emrTextOption = (ETO)emForExtText.Text.Options;

        // Either CLIPPED or OPAQUE removes NoClip, so the text is cut to the layout rectangle.
        if ((emrTextOption & (ETO.CLIPPED | ETO.OPAQUE)) != 0)
        {
            IntRect.ToRectangleF(emForExtText.Text.Rectangle);
            format.FormatFlags &= ~StringFormatFlags.NoClip;

            // OPAQUE fills the moved bounding rectangle with the background colour before any text
            // is drawn; the brush is disposed in finally even if drawing throws.
            if ((emrTextOption & ETO.OPAQUE) != 0)
            {
                Brush board = new SolidBrush(this.GetDeviceContext().GetBackgroundColor());
                try
                {
                    this.GetGraphics().Draw(board, new RectangleF[] { rtfStringPaint });
                }
                finally
                {
                    if (board != null)
                    {
                        board.Dispose();
                    }
                }
            }
        }
        else
        {
            // Without clipping options the text may run past the bounds on one line: no clip, no
            // wrap and no trimming.
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }

        // With GLYPH_INDEX each character is a glyph id, turned back into Unicode through the
        // font's glyph map; this needs a font, so a null font leaves the text as it is.
        if ((emrTextOption & ETO.GLYPH_INDEX) != 0)
        {
            if (font != null)
            {
                text = impl_TTFStringToUnicode(text, font);
            }
        }

        if ((emrTextOption & ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        // Text that is only whitespace is neither drawn nor recorded, but the untrimmed text is
        // what DrawText gets.
        string trimmedText = text.Trim();
        if (!string.IsNullOrEmpty(trimmedText))
        {
            this.DrawText(text, format, rtfStringPaint, metrics, widths);

            // The vertical span of the drawn text (top and height) is handed to the pen source;
            // zero-height bounds are skipped.
            if (rtfStringPaint.Height > 0)
            {
                PointF boundsLocation = rtfStringPaint.Location;
                VerticalRange range = new VerticalRange(boundsLocation.Y, rtfStringPaint.Height);
                this.GetPenSource().AddRange(range);
            }

            // When the lowest bit of the text-align value is set, the text is also sent through
            // GDI ExtTextOut on the real HDC, with the record's logical reference point, options,
            // rectangle and a pointer to its Dx data.
            if (((int)this.GetDeviceContext().GetTextAlign() & 1) > 0)
            {
                offsetCount = emForExtText.Text.DxOffset - 2 * emrFormat512;
                IntPtr dxPointer = new IntPtr(A_0.ToInt64() + offsetCount);
                DevicePoint reference = emForExtText.Text.Reference;
                bool result = GdiMethods.ExtTextOut(
                    this.GetDeviceContext().GetHdc(),
                    reference.X,
                    reference.Y,
                    emForExtText.Text.Options,
                    ref emForExtText.Text.Rectangle,
                    text,
                    nCount,
                    dxPointer);
                // The boolean result of ExtTextOut is handed to CheckResult.
                CheckResult(result);
            }
        }

        format.Dispose();
    }

    /// <summary>
    /// Stores the bitmap of a stretch record as a texture brush in the object table.
    /// </summary>
    /// <param name="A_0">Pointer to the record.</param>
    private void DrawBitmapPattern(IntPtr A_0)
    {
        Type recordType = typeof(BitmapRecord2);
        // BitsOffset and BitmapInfoOffset in this record are measured like the text offsets, so
        // the same 2 * emrFormat512 reduction is applied.
        BitmapRecord2 emrDibStretchBlt = (BitmapRecord2)this.Mpunmanaged2managed(A_0, recordType);

        int Offset = emrDibStretchBlt.BitmapInfoOffset;
        Offset -= 2 * emrFormat512;
        IntPtr offset = new IntPtr(A_0.ToInt64() + Offset);

        Type infoType = typeof(ExtentRecord);
        // The bitmap header at the adjusted offset is read as an ExtentRecord; its pointer is also
        // handed to DibToImage.
        ExtentRecord bitMapInfo = (ExtentRecord)this.Mpunmanaged2managed(offset, infoType);

        int imageSizeOffset = emrDibStretchBlt.BitsOffset;
        uint iUsage = emrDibStretchBlt.Usage;

        Rectangle inbound = new Rectangle(0, 0,
            bitMapInfo.Width, Math.Abs(bitMapInfo.Height));

        // DibToImage gets the bits offset, colour usage, the record pointer, the header pointer
        // and the bits size.
        Image bitmap = this.DibToImage(
            imageSizeOffset,
            iUsage,
            A_0,
            offset,
            emrDibStretchBlt.BitsSize
            );

        // When no image comes back, nothing is stored and the table keeps its old content.
        if (bitmap != null)
        {
            TextureBrush textureBrush = new TextureBrush(bitmap);
            // The slot index passed to SetObject is the record's RasterOperation value.
            int dwRop4 =
                emrDibStretchBlt.RasterOperation;

            //apply the raster operation code used when drawing the bitmap.
            GetDeviceContext().GetObjectTable().SetObject(textureBrush, dwRop4);
        }
    }

    /// <summary>
    /// Sets the stretch mode of the device context.
    /// </summary>
    /// <param name="A_0">Pointer to the record.</param>
    private void emr_stretch_blt(IntPtr A_0)
    {
        Type recordType = typeof(ModeRecord);
        ModeRecord emForBlt = (ModeRecord)this.Mpunmanaged2managed(A_0, recordType);
        // Only the GDI device context changes; the GDI+ graphics state is not touched.
        GdiMethods.SetStretchBltMode(this.GetDeviceContext().GetHdc(), emForBlt.Mode);
        return;
    }

    /// <summary>
    /// Sets the layout of the device context.
    /// </summary>
    /// <param name="A_0">Pointer to the record.</param>
    private void emr_set_layout(IntPtr A_0)
    {
        Type recordType = typeof(ModeRecord);
        ModeRecord emrBlt = (ModeRecord)this.Mpunmanaged2managed(A_0, recordType);
        // The layout value from the record goes straight to SetLayout on the HDC.
        GdiMethods.SetLayout(this.GetDeviceContext().GetHdc(), emrBlt.Mode);
        return;
    }

    /// <summary>
    /// Draws a single pixel.
    /// </summary>
    /// <param name="A_0">Pointer to the record.</param>
    private void emr_rectangle(IntPtr A_0)
    {
        Type recordType = typeof(PenRecord);
        PenRecord rectL = (PenRecord)this.Mpunmanaged2managed(A_0, recordType);

        // FromWin32 reads the value as a COLORREF, with red in the low byte.
        Color borderColor = ColorTranslator.FromWin32(rectL.Color);
        PointF rectPoint = this.LogicalToDevicePoint(DevicePoint.Convert(rectL.Point));
        // Draw a Single line:acquire two same point,so no line with style.
        PointF[] rectPoints = new PointF[] { rectPoint, rectPoint };

        // The pen has the default width of 1 and is disposed when the using block ends.
        using (Pen pen = new Pen(borderColor))
        {
            this.GetGraphics().Draw(pen, rectPoints);
        }

        return;
    }

    /// <summary>
    /// Selects the current clipping region as the meta region.
    /// </summary>
    /// <param name="A_0">Pointer to the record.</param>
    private void emr_select_clip_path(IntPtr A_0)
    {
        // SetMetaRgn works on the HDC alone; the record data at A_0 is not read.
        GdiMethods.SetMetaRgn(this.GetDeviceContext().GetHdc());
    }

    /// <summary>
    /// Converts a string of glyph indices into Unicode text.
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    private string impl_TTFStringToUnicode(string A_0, Font A_1)
    {
        // A Type0 composite font is built and initialised on every call, at the font's own size.
        CompositeFont composite = new CompositeFont(A_1, A_1.Size, CompositeFontType.Type0);
        composite.Initialize();

        GlyphMap encoding = composite.GetGlyphMap();

        string s = string.Empty;
        // Each input character is looked up as a glyph id and replaced by that glyph's Unicode
        // value, so the result has the same length as the input.
        foreach (char c in A_0)
        {
            GlyphEntry glyph = encoding.GetGlyph(c);
            s += (char)glyph.Unicode;
        }

        return s;
    }

    /// <summary>
    /// Keeps the part before the first '(' and trims it, so "Arial (Bold)" gives "Arial"; a string
    /// with no '(' or one starting with '(' comes back unchanged and untrimmed.
    /// </summary>
    private string ClearSpace(string A_0)
    {
        int textLength = A_0.IndexOf('(');
        if (textLength > 0)
        {
            A_0 = A_0.Substring(0, textLength);
            A_0 = A_0.Trim();
        }
        return A_0;
    }

    /// <param name="A_0">Bytes arr.</param>
    /// <param name="A_1">Emf+Type</param>
    private void emr_closefigure(byte[] A_0, EmfPlusRecordType A_1)
    {
        for (int i = 0; i < A_0.Length; i++)
        {
        }
    }

    private ValueType Mpunmanaged2managed(IntPtr A_0, Type A_1)
    {
        const int index = 10;

        // A null type throws ArgumentNullException, its parameter name taken from the string
        // table; otherwise PtrToStructure makes a new instance, and a type that is not a value
        // type fails the cast.
        if (A_1 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("", index));
        }

        return (ValueType)Marshal.PtrToStructure(A_0, A_1);
    }

    private ValueType Mpunmanaged2managed(IntPtr A_0, ValueType A_1)
    {
        // Boxing once into rawObj lets FieldInfo.SetValue change that box; setting fields on A_1
        // itself would change a separate boxed copy.
        object rawObj = A_1;
        Type objType = A_1.GetType();
        IntPtr offset = new IntPtr(A_0.ToInt64());
        FieldInfo[] fieldInfo = objType.GetFields();
        uint uFieldCount = 0;

        // Public fields are read one after another from the pointer, each using its own marshalled
        // size with no padding added between them.
        for (int i = 0, length = fieldInfo.Length; i < length; i++)
        {
            FieldInfo finfo = fieldInfo[i];
            Type fieldType = finfo.FieldType;

            if (fieldType.IsArray)
            {
                Type subType = fieldType.GetElementType();
                int subTypeSize = Marshal.SizeOf(subType);
                ArrayList subArrayList = new ArrayList();

                // An array field gets as many elements as the value of the last uint field read
                // before it; for fields uint 3 then Point[], three Points are read. With no uint
                // before the array it comes out empty.
                for (int j = 0; j < uFieldCount; j++)
                {
                    object subRawObj = null;
                    subRawObj = Marshal.PtrToStructure(offset, subType);
                    subArrayList.Add(subRawObj);
                    offset = new IntPtr(offset.ToInt64() + subTypeSize);
                }

                Array array = subArrayList.ToArray(subType);
                finfo.SetValue(rawObj, array,
                    BindingFlags.Instance, null,
                    System.Globalization.CultureInfo.InvariantCulture);
                continue;
            }

            object newRes = Marshal.PtrToStructure(offset, fieldType);
            finfo.SetValue(rawObj, newRes, BindingFlags.Public, null, System.Globalization.CultureInfo.InvariantCulture);

            if (fieldType == typeof(uint))
            {
                uFieldCount = (uint)newRes;
            }

            int fieldSizeOffset = Marshal.SizeOf(fieldType);
            offset = new IntPtr(offset.ToInt64() + fieldSizeOffset);
        }

        A_1 = (ValueType)rawObj;
        return A_1;
    }

    /// <summary>
    /// Converting points between selected coordinate systems.
    /// </summary>
    private PointF LogicalToDevicePoint(PointF A_0)
    {
        // The point is truncated to integers before LPtoDP, so 10.7 becomes 10 and the result is
        // always whole-numbered.
        Point logicalPoint = Point.Truncate(A_0);
        DevicePoint[] pointsArray = new DevicePoint[] { DevicePoint.Convert(logicalPoint) };
        //The LPtoDP function converts logical coordinates into device coordinates.
        //The conversion depends on the mapping mode of the device context,
        //the settings of the origin, window, and viewport, and the world transformation.
        GdiMethods.LPtoDP(GetDeviceContext().GetHdc(), pointsArray, 1);

        logicalPoint = DevicePoint.ToPoint(pointsArray[0]);
        return logicalPoint;
    }

    /// <summary>
    /// Converting rectangle between selected coordinate systems.
    /// </summary>
    public RectangleF LogicalToDeviceRect(RectangleF A_0)
    {
        RectangleF worldRect = RectangleF.Empty;
        // The location goes through the full mapping, while width and height go through the
        // origin-relative helpers, so translation affects only the location.
        worldRect.Location = this.LogicalToDevicePoint(A_0.Location);
        worldRect.Width = this.LogicalToDeviceWidth(A_0.Width);
        worldRect.Height = this.LogicalToDeviceHeight(A_0.Height);

        return worldRect;
    }

    /// <summary>
    /// Converting width between selected coordinate systems.
    /// </summary>
    private float LogicalToDeviceX(float A_0)
    {
        // Both coordinates get the same value, and the X of the mapped point is returned, origin
        // offset included, unlike LogicalToDeviceWidth.
        Point p = new Point((int)A_0, (int)A_0);

        DevicePoint[] pointsArray = new DevicePoint[] { DevicePoint.Convert(p) };
        //The LPtoDP function converts logical coordinates into device coordinates.
        //The conversion depends on the mapping mode of the device context,
        //the settings of the origin, window, and viewport, and the world transformation.
        GdiMethods.LPtoDP(GetDeviceContext().GetHdc(), pointsArray, 1);

        p = DevicePoint.ToPoint(pointsArray[0]);
        return p.X;
    }

    /// <summary>
    /// Converting height between selected coordinate systems.
    /// </summary>
    private float xpdfScaleHeight(float A_0)
    {
        // Same as LogicalToDeviceX, but returns the mapped Y, origin offset included.
        Point p = new Point((int)A_0, (int)A_0);

        DevicePoint[] pointsArray = new DevicePoint[] { DevicePoint.Convert(p) };
        //The LPtoDP function converts logical coordinates into device coordinates.
        //The conversion depends on the mapping mode of the device context,
        //the settings of the origin, window, and viewport, and the world transformation.
        GdiMethods.LPtoDP(GetDeviceContext().GetHdc(), pointsArray, 1);

        p = DevicePoint.ToPoint(pointsArray[0]);
        return p.Y;
    }

    /// <summary>
    /// Converting width between selected coordinate systems.
    /// </summary>
    private float LogicalToDeviceWidth(float A_0)
    {
        PointF p = new PointF(A_0, A_0);
        PointF previousPoint = this.LogicalToDevicePoint(p);
        PointF zeroPoint = this.LogicalToDevicePoint(PointF.Empty);
        // Subtracting the mapped origin removes translation: with scale 2 and origin offset 100, 5
        // maps to 110 and 0 to 100, so the width is 10. A flipped axis gives a negative result.
        float result = previousPoint.X - zeroPoint.X;
        return result;
    }

    /// <summary>
    /// Converting height between selected coordinate systems.
    /// </summary>
    private float LogicalToDeviceHeight(float A_0)
    {
        PointF p = new PointF(A_0, A_0);
        PointF previousPoint = this.LogicalToDevicePoint(p);
        PointF zeroPoint = this.LogicalToDevicePoint(PointF.Empty);
        // As for width, but using Y, so a bottom-up mapping yields a negative height.
        float result = previousPoint.Y - zeroPoint.Y;
        return result;
    }

    /// <summary>
    /// Converting points between selected coordinate systems.
    /// </summary>
    private PointF xpdfUnscalePoint(PointF A_0)
    {
        // The inverse of LogicalToDevicePoint through DPtoLP, with the same truncation of the
        // input.
        Point logicalPoint = Point.Truncate(A_0);
        DevicePoint[] pointsArray = new DevicePoint[] { DevicePoint.Convert(logicalPoint) };
        GdiMethods.DPtoLP(GetDeviceContext().GetHdc(), pointsArray, 1);

        logicalPoint = DevicePoint.ToPoint(pointsArray[0]);

        return logicalPoint;
    }

    /// <summary>
    /// Converting width between selected coordinate systems.
    /// </summary>
    private float DeviceToLogicalWidth(float A_0)
    {
        PointF p = new PointF(A_0, A_0);
        PointF currentPoint = this.xpdfUnscalePoint(p);
        PointF zeroPoint = this.xpdfUnscalePoint(PointF.Empty);

        // The inverse width is found the same way, as the distance from the unmapped origin.
        float result = currentPoint.X - zeroPoint.X;

        return result;
    }

    /// <summary>
    /// Converting height between selected coordinate systems.
    /// </summary>
    private float DeviceToLogicalHeight(float A_0)
    {
        PointF p = new PointF(A_0, A_0);
        PointF currentPoint = this.xpdfUnscalePoint(p);
        PointF zeroPoint = this.xpdfUnscalePoint(PointF.Empty);

        // Y difference of the two unmapped points; it can be negative when the axis is flipped.
        float result = currentPoint.Y - zeroPoint.Y;

        return result;
    }

    /// <summary>
    /// Converting rectangles between selected coordinate systems.
    /// </summary>
    private RectangleF xpdfUnscaleRectangle(RectangleF A_0)
    {
        RectangleF worldRect = RectangleF.Empty;
        worldRect.Location = this.xpdfUnscalePoint(A_0.Location);
        // Location, width and height are unmapped separately, the same way LogicalToDeviceRect
        // maps them.
        worldRect.Width = this.DeviceToLogicalWidth(A_0.Width);
        worldRect.Height = this.DeviceToLogicalHeight(A_0.Height);

        return worldRect;
    }

    private IntRect xpdfPdfReader(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            int iIndex = 8;
            throw new ArgumentNullException(
                PdfNamedAction.GetString("", iIndex));
        }

        // Four Int32 values are read in left, top, right, bottom order, and the cursor advances by
        // emrFormat512 after each, so it ends just past the rectangle. BitConverter throws when
        // fewer than four bytes remain.
        int nSize = emrFormat512;
        int left = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + nSize;
        int top = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + nSize;
        int right = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + nSize;
        int bottom = BitConverter.ToInt32(A_0, A_1);
        A_1 = A_1 + nSize;

        IntRect rect = new IntRect(left, top, right, bottom);
        return rect;
    }

    /// <summary>
    /// Returns int array from byte.
    /// </summary>
    /// <param name="A_0">Bytes arr.</param>
    /// <param name="A_1">Array length.</param>
    /// <param name="A_2">Read position.</param>
    private int[] xpdfPdfReader(byte[] A_0, int A_1, ref int A_2)
    {
        int[] intBuffer = default;
        if (A_0 == null)
        {
            int iIndex = 4;
            throw new ArgumentNullException(PdfNamedAction.GetString("", iIndex));
        }

        // Reads A_1 Int32 values from the cursor and leaves it after the last one; a count of zero
        // gives an empty array without moving the cursor.
        intBuffer = new int[A_1];
        int intObjIndex = 0;

        while (intObjIndex < A_1)
        {
            int newres = BitConverter.ToInt32(A_0, A_2);
            A_2 = A_2 + emrFormat512;
            intBuffer[intObjIndex] = newres;
            intObjIndex++;
        }

        return intBuffer;
    }

    private Point[] xpdfPdfReader(byte[] A_0, int A_1, ref int A_2, bool A_3)
    {
        Point[] pointsArras = default;
        Point pointFrom = default;
        int iIndex = 19;

        if (A_0 == null)
        {
            throw new ArgumentNullException(
                PdfNamedAction.GetString("", iIndex));
        }

        pointsArras = new Point[A_1];

        for (int i = 0; i < A_1; i++)
        {
            // Each coordinate comes from the three-argument overload, which moves the shared
            // cursor, so x and y are read in pairs.
            int x = this.xpdfPdfReader(A_0, ref A_2, A_3);
            int y = this.xpdfPdfReader(A_0, ref A_2, A_3);
            pointFrom = new Point(x, y);

            // A false A_3 always maps to device space. A true A_3 maps only when the current pen
            // is wider than 1 and there are more than 1360 points; otherwise the raw coordinates
            // are kept.
            if (!A_3)
            {
                pointsArras[i] = Point.Truncate(
                    this.LogicalToDevicePoint(pointFrom));
            }
            else if (GetDeviceContext().GetPen().Width > 1 && A_1 > 1360)
            {
                pointsArras[i] = Point.Truncate(
                    this.LogicalToDevicePoint(pointFrom));
            }
            else
            {
                pointsArras[i] = Point.Truncate(pointFrom);
            }
        }

        return pointsArras;
    }
}
