using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Native;

/// <summary>
/// This class is responsible for all draw operations.
/// </summary>
internal partial class GdiPageRenderer : MetafilePlayerBase
{
    private void DrawRasterRecord(IntPtr record)
    {
        // Create an instance of the "ReadOnly structure.
        Type type = typeof(RasterDrawRecord);

        // Convert the unmanged memory to a structure.
        RasterDrawRecord data = (RasterDrawRecord)ReadStructure(record, type);

        // Get the start position of the bitmap header.
        int recordSize = Convert.ToInt32(data.offBmiSrc);
        recordSize = recordSize - (2 * MetafilePlayerBase.DataSize);
        IntPtr recordData = new IntPtr(record.ToInt64() + recordSize);

        int uiBitmapInfo = data.offBitsSrc;
        uint uiBitmapData = data.cbBitsSrc;

        Rectangle rectangle = new Rectangle(data.xSrc, data.ySrc, data.cxSrc, data.cySrc);
        Rectangle dstRectangle = new Rectangle(data.xDst, data.yDst, data.cxDst, data.cyDst);

        dstRectangle = Rectangle.Truncate(this.TransformRectangle(dstRectangle));
        rectangle = Rectangle.Truncate(this.TransformRectangle(rectangle));

        this.DrawBitmap(uiBitmapInfo, uiBitmapData, record, recordData, dstRectangle, rectangle, (RASTER_CODE)data.dwRop, data.iUsageSrc);
    }

    private void DrawRasterImage(IntPtr record)
    {
        // Create an instance of the "ReadOnly structure.
        Type type = typeof(RasterImageRecord);

        // Convert the unmanged memory to a structure.
        RasterImageRecord data = (RasterImageRecord)ReadStructure(record, type);

        // Get the start position of the bitmap header.
        int recordSize = Convert.ToInt32(data.offBmiSrc);
        recordSize = recordSize - (2 * MetafilePlayerBase.DataSize);
        IntPtr recordData = new IntPtr(record.ToInt64() + recordSize);

        int uiBitmapInfo = data.offBitsSrc;
        uint uiBitmapData = data.cbBitsSrc;

        Rectangle srcRectangle = new Rectangle(data.xSrc, data.ySrc, data.cxDst, data.cyDst);
        Rectangle dstRectangle = new Rectangle(data.xDst, data.yDst, data.cxDst, data.cyDst);

        dstRectangle = Rectangle.Truncate(this.TransformRectangle(dstRectangle));
        srcRectangle = Rectangle.Truncate(this.TransformRectangle(srcRectangle));

        this.DrawBitmap(uiBitmapInfo, uiBitmapData, record, recordData, dstRectangle, srcRectangle, data.dwRop, data.iUsageSrc);
    }

    private void DrawRasterTile(IntPtr record)
    {
        // Create an instance of the "ReadOnly structure.
        Type type = typeof(RasterTileRecord);

        // Convert the unmanged memory to a structure.
        RasterTileRecord data = (RasterTileRecord)ReadStructure(record, type);

        // Get the start position of the bitmap header.
        int recordSize = Convert.ToInt32(data.offBmiSrc);
        recordSize = recordSize - (2 * MetafilePlayerBase.DataSize);
        IntPtr recordData = new IntPtr(record.ToInt64() + recordSize);

        int uiBitmapInfo = data.offBitsSrc;
        uint uiBitmapData = data.cbBitsSrc;

        Rectangle srcRectangle = new Rectangle(data.xSrc, data.ySrc, data.cxSrc, data.cySrc);
        Rectangle dstRectangle = new Rectangle(data.xDst, data.yDst, data.cxDst, data.cyDst);

        dstRectangle = Rectangle.Truncate(this.TransformRectangle(dstRectangle));
        srcRectangle = Rectangle.Truncate(this.TransformRectangle(srcRectangle));

        this.DrawBitmap(uiBitmapInfo, uiBitmapData, record, recordData, dstRectangle, srcRectangle, data.dwRop, data.iUsageSrc);
    }

    private void DrawGlyphRun(IntPtr record)
    {
        // Convert the unmanged memory to a structure.
        GlyphRunRecord data = (GlyphRunRecord)ReadStructure(record, typeof(GlyphRunRecord));

        // Get the start position of the source bitmap header.
        int recordSize = data.offBmiSrc;
        recordSize = recordSize - (2 * MetafilePlayerBase.DataSize);
        IntPtr recordData = new IntPtr(record.ToInt64() + recordSize);

        int uiBitmapInfo = data.offBitsSrc;
        uint uiBitmapData = data.cbBitsSrc;

        Bitmap image = null;
        if (uiBitmapInfo > 0 && uiBitmapData > 0)
        {
            image = this.CreateBitmap(uiBitmapInfo, uiBitmapData, record, recordData, data.iUsageSrc);
        }

        // Get the start position of the mask bitmap header.
        recordSize = data.offBmiMask;
        recordSize = recordSize - (2 * MetafilePlayerBase.DataSize);
        recordData = new IntPtr(record.ToInt64() + recordSize);

        uiBitmapInfo = data.offBitsMask;
        uiBitmapData = data.cbBitsMask;

        Bitmap mask = null;
        if (uiBitmapInfo > 0 && uiBitmapData > 0)
        {
            mask = this.CreateBitmap(uiBitmapInfo, uiBitmapData, record, recordData, 1);
        }

        Rectangle dstRectangle = new Rectangle(data.xDst, data.yDst, data.cxDst, data.cyDst);
        Rectangle srcRectangle = new Rectangle(data.xSrc, data.ySrc, data.cxDst, data.cyDst);

        dstRectangle = Rectangle.Truncate(this.TransformRectangle(dstRectangle));
        srcRectangle = Rectangle.Truncate(this.TransformRectangle(srcRectangle));

        if (dstRectangle.Height > 0)
        {
            Point location = dstRectangle.Location;
            VerticalSpan span = new VerticalSpan((float)location.Y, (float)dstRectangle.Height);
            GetPenObject().AddSpan(span);
        }

        if (image == null)
        {
            mask?.Dispose();
            return;
        }

        GetCanvas().Draw(image, GetDeviceContext().GetImageAttributes(), dstRectangle, srcRectangle, (uint)data.dwRop);
        image.Dispose();

        if (mask != null)
        {
            mask.Dispose();
        }
    }

    private void SelectFont(IntPtr record)
    {
        // Convert the unmanged memory to a structure.
        FontRecord data = (FontRecord)ReadStructure(record, typeof(FontRecord));

        string fontName = StripArgumentSuffix(data.logFont.lfFaceName);
        float fontSize = data.logFont.lfHeight;
        fontSize = ToFontSize(fontSize);

        if (fontSize <= 0f)
        {
            return;
        }

        FontStyle style = FontStyle.Regular;

        if (data.logFont.lfItalic)
        {
            style |= FontStyle.Italic;
        }

        if (data.logFont.lfUnderline)
        {
            style |= FontStyle.Underline;
        }

        if (data.logFont.lfStrikeOut)
        {
            style |= FontStyle.Strikeout;
        }

        if ((int)data.logFont.lfWeight > 600)
        {
            style |= FontStyle.Bold;
        }

        Font font = null;
        try
        {
            font = new Font(fontName, fontSize, style);
        }
        catch (ArgumentException ex)
        {
            // the font does not support the requested style.
            if (ex.Message == "")
            {
                font = new Font(fontName, fontSize, FontStyle.Italic);
            }
        }

        currentFont = font;

        FontEntry entry = new FontEntry(font, data.logFont);
        GetDeviceContext().GetObjectTable().Add(entry, data.ihFont);
    }

    private void DrawTextRecord(IntPtr record, bool isUnicode)
    {
        // Convert the unmanged memory to a structure.
        TextDrawRecord data = (TextDrawRecord)ReadStructure(record, typeof(TextDrawRecord));

        RectangleF bounds = PlaceableHeaderReader.ToRectangleF(data.rclBounds);
        PointF reference = NativePoint.Convert(data.emrText.ptlReference);

        if (reference.Y < 0f && reference.X >= 0f)
        {
            GetDeviceContext().SetYAxisScale(-GetDeviceContext().GetYAxisScale());
        }

        PointF location = TransformPoint(reference);
        int charCount = data.emrText.nChars;

        // Get the start position of the unmanaged string.
        int recordSize = data.emrText.offString - (2 * MetafilePlayerBase.DataSize);
        IntPtr textData = new IntPtr(record.ToInt64() + recordSize);

        int byteCount = isUnicode ? charCount * 2 : charCount;
        byte[] textBytes = new byte[byteCount];
        Marshal.Copy(textData, textBytes, 0, byteCount);

        float[] widths = null;

        if (data.emrText.offDx > 0)
        {
            // Get the character spacing values.
            recordSize = data.emrText.offDx - (2 * MetafilePlayerBase.DataSize);
            IntPtr dxData = new IntPtr(record.ToInt64() + recordSize);
            int[] spacing = new int[charCount];
            Marshal.Copy(dxData, spacing, 0, charCount);

            widths = new float[spacing.Length];
            for (int index = 0; index < spacing.Length; index++)
            {
                widths[index] = ConvertWidth((float)spacing[index]);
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

        if (text == null || text.Length == 0)
        {
            return;
        }

        Font font = currentFont != null ? currentFont : GetDeviceContext().GetFont();

        TextFormatState state = CreateTextFormatState(font);
        PointF origin = location;
        StringFormat stringFormat = BuildStringFormat(text, state, ref origin);
        bounds.Location = origin;

        ETO options = (ETO)data.emrText.fOptions;

        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
        {
            stringFormat.FormatFlags |= StringFormatFlags.NoClip;
            stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
            stringFormat.Trimming = StringTrimming.None;
        }
        else
        {
            stringFormat.FormatFlags &= ~StringFormatFlags.NoClip;

            if ((options & ETO.OPAQUE) != 0)
            {
                // fill the background of the text.
                using (Brush brush = new SolidBrush(GetDeviceContext().GetBackgroundColor()))
                {
                    GetCanvas().Draw(brush, new RectangleF[] { bounds });
                }
            }
        }

        if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
        {
            text = MapTextGlyphs(text, font);
        }

        if ((options & ETO.RTLREADING) != 0)
        {
            stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        string trimmed = text.Trim();

        if (!string.IsNullOrEmpty(trimmed))
        {
            DrawTextLine(text, stringFormat, bounds, state, widths);

            if (bounds.Height > 0f)
            {
                PointF boundsLocation = bounds.Location;
                VerticalRange range = new VerticalRange(boundsLocation.Y, bounds.Height);
                GetSavedState().AddRange(range);
            }

            // update the current position when the text alignment asks for it.
            if (((int)GetDeviceContext().GetTextAlign() & 1) > 0)
            {
                recordSize = data.emrText.offDx - (2 * MetafilePlayerBase.DataSize);
                IntPtr dxData = new IntPtr(record.ToInt64() + recordSize);
                NativePoint point = data.emrText.ptlReference;

                bool result = GdiNative.ExtTextOut(GetDeviceContext().GetHdc(), point.X, point.Y, data.emrText.fOptions, ref data.emrText.rcl, text, charCount, dxData);
                MetafilePlayerBase.VerifyResult(result);
            }
        }

        stringFormat.Dispose();
    }

    private void DrawTextureBrush(IntPtr record)
    {
        // Convert the unmanged memory to a structure.
        TextureBrushRecord data = (TextureBrushRecord)ReadStructure(record, typeof(TextureBrushRecord));

        // Get the start position of the bitmap header.
        int recordSize = data.offBmi;
        recordSize = recordSize - (2 * MetafilePlayerBase.DataSize);
        IntPtr recordData = new IntPtr(record.ToInt64() + recordSize);

        int uiBitmapInfo = data.offBits;
        uint uiBitmapData = data.cbBits;

        Bitmap image = this.CreateBitmap(uiBitmapInfo, uiBitmapData, record, recordData, data.iUsage);

        if (image != null)
        {
            TextureBrush brush = new TextureBrush(image);
            GetDeviceContext().GetObjectTable().Add(brush, data.ihBrush);
        }
    }

    private void SetStretchMode(IntPtr record)
    {
        Type type = typeof(BkModeRecord);
        BkModeRecord data = (BkModeRecord)ReadStructure(record, type);

        //set the Stretch blt Mode
        GdiNative.SetStretchBltMode(GetDeviceContext().GetHdc(), data.iMode);
    }

    private void SetLayout(IntPtr record)
    {
        Type type = typeof(BkModeRecord);
        BkModeRecord data = (BkModeRecord)ReadStructure(record, type);

        //set the layout.
        GdiNative.SetLayout(GetDeviceContext().GetHdc(), data.iMode);
    }

    private void DrawPenLine(IntPtr record)
    {
        Type type = typeof(PenRecord);
        PenRecord data = (PenRecord)ReadStructure(record, type);

        Color color = ColorTranslator.FromWin32(data.crColor);
        PointF startPdfPoint = TransformPoint(NativePoint.Convert(data.ptlPixel));

        PointF[] points = {
                              startPdfPoint,
                              startPdfPoint
                          };

        using (Pen pen = new Pen(color))
        {
            GetCanvas().Draw(pen, points);
        }
    }

    private void ClearMetaRegion(IntPtr record)
    {
        GdiNative.SetMetaRgn(GetDeviceContext().GetHdc());
    }

    /// <summary>
    /// Replaces each character of the string with the index of its glyph in the font.
    /// </summary>
    /// <param name="CodedText">The string to map.</param>
    /// <param name="font">The font to look up the glyphs in.</param>
    /// <returns>
    /// A string that holds the glyph index of each character of the supplied text.
    /// </returns>
    private string MapTextGlyphs(string CodedText, Font font)
    {
        CompositeFontMapper pdfFont = new CompositeFontMapper(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
        ((FontProcessorBase)pdfFont).MonitorChanges();
        GlyphMap ttMetrics = pdfFont.GetGlyphMap();

        // holds the glyph indexes for the string supplied.
        string codedText = String.Empty;

        // get the number of characters in the string to iterate.
        for (int index = 0; index < CodedText.Length; index++)
        {
            char character = CodedText[index];

            // determine the designated glyph for the character.
            GlyphEntry metric = ttMetrics.GetGlyph((int)character);

            codedText = codedText + (char)metric.GlyphIndex;
        }

        // return the mapped string.
        return codedText;
    }

    /// <summary>
    /// We strip off the styles from the font name, as it plays no role in the glyph selection
    /// and can actually cause problems with certain fonts.
    /// </summary>
    /// <param name="FontName">The string to remove 'style like' text from.</param>
    /// <returns>The specified string stripped of style data.</returns>
    private string StripArgumentSuffix(string FontName)
    {
        int index = FontName.IndexOf('(');

        if (index > 0)
        {
            FontName = FontName.Substring(0, index);
            FontName = FontName.Trim();
        }

        return FontName;
    }

    /// <summary>
    /// Steps through the bytes of a record.
    /// </summary>
    /// <param name="bytes">The bytes to step through.</param>
    /// <param name="recordType">The type of the record.</param>
    private void ScanEmfPlusRecords(byte[] bytes, EmfPlusRecordType recordType)
    {
        int index = 0;

        while (index < bytes.Length)
        {
            index++;
        }
    }

    /// <summary>
    /// Creates an instance of the structure type and initializes it by marshaling data from an unmanaged 
    /// memory block to it.
    /// </summary>
    /// <param name="record">A pointer to an unmanaged block of memory. </param>
    /// <param name="type">A System.Type object that describes the type of object to create. The type must 
    /// represent a formatted class or a structure.</param>
    /// <returns>A managed object that contains the data that this method copies from the unmanaged block.</returns>
    private ValueType ReadStructure(IntPtr record, Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException("The type is a null value.");
        }
        else
        {
            return (ValueType)Marshal.PtrToStructure(record, type);
        }
    }

    /// <summary>
    /// Marshals data from an unmanaged block of memory to the fields of a managed structure. An array
    /// field is read with the length given by the last unsigned integer field before it.
    /// </summary>
    /// <param name="record">A pointer to an unmanaged block of memory.</param>
    /// <param name="structure">An instance of a valuetype class to fill with the data.</param>
    /// <returns>The structure filled with the data read from the unmanaged block.</returns>
    private ValueType ReadStructureFields(IntPtr record, ValueType structure)
    {
        // get the information about the fields of the structure type.
        System.Reflection.FieldInfo[] value;
        int index, length;

        uint count = 0;
        Type type;
        int iSize;
        object obj;
        Type elementType;
        ArrayList list;
        int typeSize;
        object blankByte;
        IntPtr data;
        Array array;

        // box the structure so that its fields can be set.
        Object boxedStructure = structure;

        // get the type of the structure.
        Type structType = structure.GetType();

        data = new IntPtr(record.ToInt64());

        // get the information of all fields
        value = structType.GetFields();

        for (index = 0, length = value.Length; index < length; index++)
        {
            // get the field info 
            System.Reflection.FieldInfo fieldInfo = value[index];
            // get the field type.
            type = fieldInfo.FieldType;

            if (!type.IsArray)
            {
                // read the field value.
                obj = Marshal.PtrToStructure(data, type);
                fieldInfo.SetValue(boxedStructure, obj, System.Reflection.BindingFlags.Public, null, CultureInfo.InvariantCulture);

                if (type == typeof(UInt32))
                {
                    // remember the length of the array that follows.
                    count = (UInt32)obj;
                }

                // get the size of the marshaled type
                iSize = Marshal.SizeOf(type);
                // increment the size of the type
                data = new System.IntPtr(data.ToInt64() + iSize);
                continue;
            }

            // get the elemnet type.
            elementType = type.GetElementType();
            typeSize = Marshal.SizeOf(elementType);
            list = new ArrayList();

            // read all array elements
            for (long lIndex = 0; lIndex < count; lIndex++)
            {
                // For blank Byte data
                blankByte = null;

                // convert the structure data from the unmanaged memory block.
                blankByte = Marshal.PtrToStructure(data, elementType);
                // add the structure value
                list.Add(blankByte);

                // update the next record of the structure.
                data = new IntPtr(data.ToInt64() + typeSize);
            }

            // Get the array object.
            array = list.ToArray(elementType);
            // fill the structure field info with the array value.
            fieldInfo.SetValue(boxedStructure, array, System.Reflection.BindingFlags.Instance, null, CultureInfo.InvariantCulture);
        }

        // convert the object to system.value.Type
        structure = (ValueType)boxedStructure;

        // return the modified value of the structure object.
        return structure;
    }

    /// <summary>
    /// Converts a point from logical to device coordinates.
    /// </summary>
    /// <param name="pointf">The point in logical coordinates.</param>
    /// <returns>The point in device coordinates.</returns>
    private PointF TransformPoint(PointF pointf)
    {
        Point point = Point.Truncate(pointf);
        NativePoint[] pointArr = { NativePoint.Convert(point) };

        GdiNative.LPtoDP(GetDeviceContext().GetHdc(), pointArr, 1);

        point = NativePoint.ToPoint(pointArr[0]);

        return point;
    }
}
