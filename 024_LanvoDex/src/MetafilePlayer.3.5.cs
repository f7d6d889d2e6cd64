/*
 * Replays individual metafile records onto a GDI+ drawing surface while keeping a native device
 * context in step. Most record handlers marshal the record at the given pointer into a typed
 * structure with ReadStructure, map logical coordinates to device space through the context's
 * LPtoDP transform, and then draw with GetGraphics(), store the new font or brush in the surface's
 * object table, or pass a mode straight to the context. SelectFont records the chosen font in
 * selectedFont, which DrawExtText later prefers over the surface font. The remaining helpers
 * convert lengths and rectangles between the two spaces, or read integers, rectangles and point
 * lists from a byte array, advancing a caller-owned index.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Native;
using LanvoDex.Graphics;

//////////////////////////////////////////////////////////////////////
//
//      CLASS: MetafilePlayer
//
//  DESCRIPTION:
//      元文件记录回放
//
//////////////////////////////////////////////////////////////////////
internal partial class MetafilePlayer: ByteSizes
{
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: SelectFont
    //
    //  DESCRIPTION:    字体选入
    //  ARGUMENTS:      pointer - 元文件中此操作的映象
    //
    /////////////////////////////////////////////////////////////////
    private void SelectFont(IntPtr pointer)
    {
        Type recordType = typeof(FontRecord);
        // The LOGFONT face name arrives as a byte array and is converted to a string; the height
        // is passed through GetScaledLength before it is used as the em size.
        FontRecord selectObjectRecord = (FontRecord)ReadStructure(pointer, recordType);
        string fontFamily = ByteToString(selectObjectRecord.LogFont.FaceName);
        float emSize = selectObjectRecord.LogFont.Height;
        emSize = GetScaledLength(emSize);
        // A non-positive scaled size ends the handler before anything is stored, so selectedFont
        // and the object-table slot keep their previous contents.
        if (emSize <= 0f)
        {
            return;
        }
        FontStyle fontStyle = FontStyle.Regular;
        // Only weights above 600 count as bold: 700 gives Bold, but 600 stays Regular.
        if ((int)selectObjectRecord.LogFont.Weight > 600)
        {
            fontStyle |= FontStyle.Bold;
        }
        if (selectObjectRecord.LogFont.Italic)
        {
            fontStyle |= FontStyle.Italic;
        }
        if (selectObjectRecord.LogFont.StrikeOut)
        {
            fontStyle |= FontStyle.Strikeout;
        }
        if (selectObjectRecord.LogFont.Underline)
        {
            fontStyle |= FontStyle.Underline;
        }
        Font font = null;
        // On a failed construction, the retry uses Italic alone, so bold, underline and strikeout
        // are dropped. Any other ArgumentException leaves font null, and that null is still stored
        // below as selectedFont and inside the FontEntry.
        try
        {
            font = new Font(fontFamily, emSize, fontStyle);
        }
        catch (ArgumentException ex)
        {
            //在某些特定情况下，收到异常时改用斜体重新创建字体
            if (ex.Message == PdfNamedAction.b("", 1))
            {
                fontStyle = FontStyle.Italic;
                font = new Font(fontFamily, emSize, fontStyle);
            }
        }
        selectedFont = font;
        FontEntry element = new FontEntry(font, selectObjectRecord.LogFont);
        int index = selectObjectRecord.ObjectIndex;
        // The entry lands at the record's object index, so a later record that names this index
        // finds both the GDI+ font and the source LOGFONT.
        GetDrawingSurface().GetObjectTable().SetObject(element, index);
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: DrawExtText
    //
    //  DESCRIPTION:    文本输出
    //  ARGUMENTS:      pointer - 元文件中此操作的映象
    //                  isUnicode - 文本是否为Unicode编码
    /////////////////////////////////////////////////////////////////
    private void DrawExtText(IntPtr pointer, bool isUnicode)
    {
        Type recordType = typeof(TextRecord);
        TextRecord textRecord = (TextRecord)ReadStructure(pointer, recordType);
        RectangleF textRect = IntRect.ToRectangleF(textRecord.Bounds);
        PointF ptReference = IntPoint.Convert(textRecord.Text.Reference);
        // A reference point with negative Y and non-negative X negates the surface's current
        // baseline shift, so two such records in a row restore the original sign.
        if (ptReference.Y < 0f && ptReference.X >= 0f)
        {
            GetDrawingSurface().SetBaselineShift(-GetDrawingSurface().GetBaselineShift());
        }
        PointF startPoint = LogicalToDevicePoint(ptReference);
        int cbData = textRecord.Text.CharCount;
        // Offsets stored in the record are measured from two Int32Size values before pointer, so
        // subtracting that amount rebases them onto pointer.
        int offsetForString = textRecord.Text.StringOffset - Int32Size * 2;
        IntPtr pString = new IntPtr(pointer.ToInt64() + offsetForString);
        // The character count becomes a byte count: 5 Unicode characters need 10 bytes, while 5
        // single-byte characters need 5.
        int cbChar = isUnicode ? cbData * 2 : cbData;
        byte[] charArray = new byte[cbChar];
        Marshal.Copy(pString, charArray, 0, cbChar);
        float[] lpDxArray = null;
        // A zero Dx offset means the record has no spacing array, and lpDxArray stays null for
        // DrawTextLines.
        if (textRecord.Text.DxOffset > 0)
        {
            int offsetForDx = textRecord.Text.DxOffset - Int32Size * 2;
            IntPtr intPtr = new IntPtr(pointer.ToInt64() + offsetForDx);
            int[] pointsArray = new int[cbData];
            Marshal.Copy(intPtr, pointsArray, 0, cbData);
            int cpNum = pointsArray.Length;
            lpDxArray = new float[cpNum];
            for (int i = 0; i < cpNum; i++)
            {
                // Each spacing value is converted as a length rather than a point, so the
                // logical-to-device origin offset cancels out.
                lpDxArray[i] = LogicalToDeviceWidth(pointsArray[i]);
            }
        }
        string drawString;
        if (isUnicode)
        {
            drawString = Encoding.Unicode.GetString(charArray);
        }
        else
        {
            // Non-Unicode text is decoded as UTF-8, not through a code page.
            drawString = Encoding.UTF8.GetString(charArray);
        }
        // Empty text returns before any font or format is created, so nothing is filled or drawn.
        if (string.IsNullOrEmpty(drawString))
        {
            return;
        }

        Font font = null;
        if (selectedFont != null)
        {
            font = selectedFont;
        }
        else
        {
            font = GetDrawingSurface().GetFont();
        }
        LogicalFont logicalFont = CreateLogicalFont(font);
        PointF location = startPoint;
        // PrepareTextFormat may move the start point through the ref argument, and the text
        // rectangle is then placed at that adjusted point.
        StringFormat format = PrepareTextFormat(drawString, logicalFont, ref location);
        textRect.Location = location;
        ETO fuOptions = (ETO)textRecord.Text.Options;
        // When neither OPAQUE nor CLIPPED is set, text may spill outside the bounds, so clipping,
        // wrapping and trimming are all turned off.
        if ((fuOptions & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
        {
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }
        else
        {
            format.FormatFlags &= ~StringFormatFlags.NoWrap;
            // OPAQUE fills the bounds with the surface background colour before the text is drawn,
            // so the text sits on top of the fill.
            if ((fuOptions & ETO.OPAQUE) != 0)
            {
                Brush brush = new SolidBrush(GetDrawingSurface().GetBackgroundColor());
                try
                {
                    GetGraphics().Draw(brush, new RectangleF[] { textRect });
                }
                finally
                {
                    if (brush != null)
                    {
                        brush.Dispose();
                    }
                }
            }
        }
        if ((fuOptions & ETO.GLYPH_INDEX) != 0 && font != null)
        {
            // With GLYPH_INDEX set, the characters are replaced by glyph ids from the font; when
            // font is null, this step is skipped and the text is drawn unchanged.
            drawString = EncodeTextForFont(drawString, font);
        }
        if ((fuOptions & ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        // Whitespace-only text passes the emptiness check above but is not drawn, and it adds no
        // span.
        if (!string.IsNullOrEmpty(drawString.Trim()))
        {
            DrawTextLines(drawString, format, textRect, logicalFont, lpDxArray);
            if (textRect.Height > 0f)
            {
                PointF loc = textRect.Location;
                // The vertical extent of the drawn text is recorded in the current state, but only
                // for rectangles with positive height.
                VerticalSpan newClipSpan = new VerticalSpan(loc.Y, textRect.Height);
                GetCurrentState().AddSpan(newClipSpan);
            }
            // When bit 0x1 of the surface text alignment is set, the record is also replayed
            // through native ExtTextOut on the device context, using the record's own reference
            // point and options. CheckSuccess receives the boolean result.
            if (((int)GetDrawingSurface().GetTextAlign() & 0x1) > 0)
            {
                int cbString = textRecord.Text.DxOffset - Int32Size * 2;
                IntPtr pstring = new IntPtr(pointer.ToInt64() + cbString);
                IntPoint reference = textRecord.Text.Reference;
                bool bOK = GdiNative.ExtTextOut(GetDrawingSurface().GetHdc(), reference.X, reference.Y, textRecord.Text.Options, ref textRecord.Text.Rectangle, drawString, cbData, pstring);
                CheckSuccess(bOK);
            }
        }
        // The format is disposed only on this normal path; the early return above happens before
        // any format exists.
        format.Dispose();
    }

    //////////////////////////////////////////////////////////////////
    //
    //  NAME: DrawBitmap
    //
    //  DESCRIPTION:    创建位图图案画刷
    //  ARGUMENTS:      pointer - 元文件中此操作的映象
    //
    /////////////////////////////////////////////////////////////////
    private void DrawBitmap(IntPtr pointer)
    {
        Type recordType = typeof(BitmapRecord);
        BitmapRecord bitmapRecord = (BitmapRecord)ReadStructure(pointer, recordType);
        // The bitmap-info offset is rebased onto pointer in the same way as the text offsets,
        // while the bits offset and size go to CreateBitmapFromDib unchanged.
        int offsetOfInfo = bitmapRecord.BitmapInfoOffset - Int32Size * 2;
        IntPtr infoPointer = new IntPtr(pointer.ToInt64() + offsetOfInfo);
        Bitmap bitmap = CreateBitmapFromDib(bitmapRecord.BitsOffset, bitmapRecord.BitsSize, pointer, infoPointer, bitmapRecord.Usage);
        // When no bitmap can be built, the brush slot in the object table is left untouched.
        if (bitmap != null)
        {
            TextureBrush brush = new TextureBrush(bitmap);
            int index = bitmapRecord.BrushIndex;
            // The texture brush is stored at the record's brush index so later fill records can
            // select it.
            GetDrawingSurface().GetObjectTable().SetObject(brush, index);
        }
    }

    //////////////////////////////////////////////////////////////////
    //
    //  NAME: SetStretchMode
    //
    //  DESCRIPTION:    采用的拉伸模式
    //  ARGUMENTS:      pointer - 元文件中此操作的映象
    //
    /////////////////////////////////////////////////////////////////
    private void SetStretchMode(IntPtr pointer)
    {
        Type recordType = typeof(ModeRecord);
        ModeRecord optructuralOperation = (ModeRecord)ReadStructure(pointer, recordType);
        // The mode value goes straight to the device context, and the GDI+ side is not changed
        // here.
        GdiNative.SetStretchBltMode(GetDrawingSurface().GetHdc(), optructuralOperation.Mode);
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: SetLayoutMode
    //
    //  DESCRIPTION:    设置参考坐标系统的镜象性
    //  ARGUMENTS:      pointer - 元文件中此操作的映象
    //
    /////////////////////////////////////////////////////////////////
    private void SetLayoutMode(IntPtr pointer)
    {
        Type recordType = typeof(ModeRecord);
        ModeRecord optructuralOperation = (ModeRecord)ReadStructure(pointer, recordType);
        // The layout value is applied unchanged to the device context, which affects its later
        // coordinate mapping.
        GdiNative.SetLayout(GetDrawingSurface().GetHdc(), optructuralOperation.Mode);
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: DrawLine
    //
    //  DESCRIPTION:    画线
    //  ARGUMENTS:      pointer - 元文件中此操作的映象
    //
    /////////////////////////////////////////////////////////////////
    private void DrawLine(IntPtr pointer)
    {
        Type recordType = typeof(PenRecord);
        PenRecord optructuralOperation = (PenRecord)ReadStructure(pointer, recordType);
        // The record's colour reference is converted from Win32 format to a GDI+ colour for the
        // pen.
        Color backgroundColor = ColorTranslator.FromWin32(optructuralOperation.ColorRef);
        PointF point = LogicalToDevicePoint(IntPoint.Convert(optructuralOperation.Position));
        // Both end points are the same mapped position, so the pen draws at a single device
        // location.
        PointF[] points = new PointF[]{point, point};
        Pen pen = new Pen(backgroundColor);
        try
        {
            GetGraphics().Draw(pen, points);
        }
        finally
        {
            if (pen != null)
            {
                pen.Dispose();
            }
        }
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: ResetMetaRegion
    //
    //  DESCRIPTION:    设置剪贴区
    //  ARGUMENTS:      pointer - 元文件中此操作的映象
    //
    /////////////////////////////////////////////////////////////////
    private void ResetMetaRegion(IntPtr pointer)
    {
        // The record contents are not read; the call acts only on the device context's current
        // clipping state.
        GdiNative.SetMetaRgn(GetDrawingSurface().GetHdc());
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: EncodeTextForFont
    //
    //  DESCRIPTION:    计算字符索引
    //  ARGUMENTS:      sourceString - 要转化的字符串
    //                  font - 当前字体对象
    //
    /////////////////////////////////////////////////////////////////
    private string EncodeTextForFont(string sourceString, Font font)
    {
        // A Type0 composite font is built and initialised from the GDI+ font so its glyph map can
        // be used for lookups.
        CompositeFont t0Font = new CompositeFont(font, font.Size, CompositeFontType.Type0);
        ((CompositeFontBase)t0Font).Initialize();
        FontGlyphMap fontMapBase = t0Font.GetGlyphMap();
        string destString = String.Empty;
        // Each character maps to one output character whose code equals the glyph id. For example,
        // "AB" becomes two characters holding the glyph ids for 'A' and 'B'.
        for (int index = 0; index < sourceString.Length; index++)
        {
            char c = sourceString[index];
            GlyphEntry mapInfo = fontMapBase.GetGlyph(c);
            destString += (char)mapInfo.GlyphId;
        }
        return destString;
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: StripParameterList
    //
    //  DESCRIPTION:   截断绘图文本字符串
    //  ARGUMENTS:      sourceString - 要截断的字符串
    //
    /////////////////////////////////////////////////////////////////
    private string StripParameterList(string sourceString)
    {
        // The string is cut at its first '(' and trimmed, so "Foo (a, b) c" becomes "Foo". Cutting
        // there leaves no '(' behind, so the next pass always breaks. A string that starts with
        // '(' is returned unchanged, because the cut needs index > 0.
        while (true)
        {
            int index = sourceString.IndexOf('(');
            if (index > 0)
            {
                sourceString = sourceString.Substring(0, index);
                sourceString = sourceString.Trim();
                continue;
            }
            break;
        }
        return sourceString;
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: SkipRecords
    //
    //  DESCRIPTION:   逐字节遍历记录数据
    //  ARGUMENTS:      sourceString - 要遍历的字节流
    //                  sourceType - EMF记录的格式
    //
    /////////////////////////////////////////////////////////////////
    private void SkipRecords(byte[] sourceString, EmfPlusRecordType sourceType)
    {
        // The loop only moves the index to the array length; nothing is read and sourceType is not
        // used.
        int index = 0;
        while (index < sourceString.Length)
        {
            index++;
        }
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: ReadStructure
    //
    //  DESCRIPTION:    从源pointer中读取数据封送到指定类型的新对象中。
    //  ARGUMENTS:      pointer - 要封送成此类型对象的源 pointer
    //                  recordType – 要将所封送数据转换到的对象
    //
    /////////////////////////////////////////////////////////////////
    private ValueType ReadStructure(IntPtr pointer, Type recordType)
    {
        // PtrToStructure copies the bytes at pointer into a new boxed instance of recordType, so
        // later changes to that memory do not affect the returned value.
        if (recordType == (Type)(null))
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        else
        {
            return (ValueType)Marshal.PtrToStructure(pointer, recordType);
        }
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: UnmarshalFields
    //
    //  DESCRIPTION:    从非托管内存块中读取信息，再塞到记录
    //  ARGUMENTS:      pointer - 非托管内存块的首地址
    //                  record – 要读取此地址上数据的记录
    //
    /////////////////////////////////////////////////////////////////
    private ValueType UnmarshalFields(IntPtr pointer, ValueType record)
    {
        // Because record is already a boxed value type, SetValue on obj changes that box directly,
        // and the same box is returned as the filled record.
        object obj = record;
        Type recordType = record.GetType();
        // Fields are read back to back from unmanaged memory in the order GetFields returns them,
        // with the cursor advanced by each field's marshalled size.
        IntPtr recordPointer = new IntPtr(pointer.ToInt64());

        FieldInfo[] fields = recordType.GetFields();
        uint numOfElements = 0;
        for (int index = 0, size = fields.Length; index < size; ++index)
        {
            FieldInfo field = fields[index];
            Type fieldType = field.FieldType;
            //判断字段是否是数组
            if (fieldType.IsArray)
            {
                Type elementType = fieldType.GetElementType();
                int sizeOfElement = Marshal.SizeOf(elementType);
                ArrayList arrayList = new ArrayList();
                // An array field reads as many elements as the last uint field read before it. For
                // example, a uint Count of 3 followed by a point array reads three consecutive
                // points. With no earlier uint field, the array is empty and the cursor does not
                // move.
                for (int i = 0; (long)(ulong)numOfElements > i; i++)
                {
                    object element = null;
                    element = Marshal.PtrToStructure(recordPointer, elementType);
                    arrayList.Add(element);
                    recordPointer = new IntPtr(recordPointer.ToInt64() + sizeOfElement);
                }
                Array enums = arrayList.ToArray(elementType);
                field.SetValue(obj, enums, BindingFlags.Instance, null, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                //若不是，从非托管内存块读实际信息,并设置记录
                object _record = Marshal.PtrToStructure(recordPointer, fieldType);
                field.SetValue(obj, _record, BindingFlags.Public, null, System.Globalization.CultureInfo.InvariantCulture);

                if (fieldType == typeof(uint))
                {
                    // Only uint fields update the count, so other integer fields never set the
                    // array length.
                    numOfElements = (uint)_record;
                }
                int sizeOfClass = Marshal.SizeOf(fieldType);
                recordPointer = new IntPtr(recordPointer.ToInt64() + sizeOfClass);
            }
        }
        record = (ValueType)obj;
        return record;
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: LogicalToDevicePoint
    //
    //  DESCRIPTION:    转化逻辑单位到设备单位
    //  ARGUMENTS:      logicU - 逻辑单位
    //
    /////////////////////////////////////////////////////////////////
    private PointF LogicalToDevicePoint(PointF logicU)
    {
        // Coordinates are truncated toward zero before mapping, so (3.7, -2.9) is sent as (3, -2),
        // and the result always has integer values.
        Point point = Point.Truncate(logicU);
        IntPoint[] ptArray = new IntPoint[]{IntPoint.Convert(point)};
        GdiNative.LPtoDP(GetDrawingSurface().GetHdc(), ptArray, 1);
        point = IntPoint.ToPoint(ptArray[0]);
        return point;
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: LogicalToDeviceRect
    //
    //  DESCRIPTION:    转化逻辑单位到设备单位
    //  ARGUMENTS:      rectangle - 矩形
    //
    /////////////////////////////////////////////////////////////////
    public RectangleF LogicalToDeviceRect(RectangleF rectangle)
    {
        RectangleF deviceZoom = RectangleF.Empty;
        // The location is mapped as a point, but the width and height are mapped as lengths, so
        // the origin offset affects only the location.
        deviceZoom.Location = LogicalToDevicePoint(rectangle.Location);
        deviceZoom.Width = LogicalToDeviceWidth(rectangle.Width);
        deviceZoom.Height = LogicalToDeviceHeight(rectangle.Height);
        return deviceZoom;
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: LogicalToDeviceX
    //
    //  DESCRIPTION:    转化逻辑单位到设备单位的x轴坐标
    //  ARGUMENTS:      x - 逻辑坐标系中的坐标
    //
    /////////////////////////////////////////////////////////////////
    private float LogicalToDeviceX(float x)
    {
        // Both coordinates of the point are set to x, and only the mapped X is returned.
        Point point = new Point((int)x, (int)x);
        IntPoint[] ptArray = new IntPoint[]{IntPoint.Convert(point)};
        GdiNative.LPtoDP(GetDrawingSurface().GetHdc(), ptArray, 1);
        point = IntPoint.ToPoint(ptArray[0]);
        return point.X;
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: LogicalToDeviceY
    //
    //  DESCRIPTION:    转化逻辑单位到设备单位的y轴坐标
    //  ARGUMENTS:      y - 逻辑坐标系中的坐标
    //
    /////////////////////////////////////////////////////////////////
    private float LogicalToDeviceY(float y)
    {
        // Both coordinates of the point are set to y, and only the mapped Y is returned.
        Point point = new Point((int)y, (int)y);
        IntPoint[] ptArray = new IntPoint[]{IntPoint.Convert(point)};
        GdiNative.LPtoDP(GetDrawingSurface().GetHdc(), ptArray, 1);
        point = IntPoint.ToPoint(ptArray[0]);
        return point.Y;
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: LogicalToDeviceWidth
    //
    //  DESCRIPTION:    转化逻辑单位到设备单位的x轴长度
    //  ARGUMENTS:      len - 长度
    //
    /////////////////////////////////////////////////////////////////
    private float LogicalToDeviceWidth(float len)
    {
        PointF p1 = new PointF(len, len);
        PointF ptDevice = LogicalToDevicePoint(p1);
        PointF p2 = LogicalToDevicePoint(PointF.Empty);
        // Subtracting the mapped origin leaves only the scale. If LPtoDP maps x to 2x + 100, a
        // length of 10 gives 120 − 100 = 20. A mirrored mapping can make the result negative.
        float xlen = ptDevice.X - p2.X;
        return xlen;
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: LogicalToDeviceHeight
    //
    //  DESCRIPTION:    转化逻辑单位到设备单位的y轴长度
    //  ARGUMENTS:      len - 长度
    //
    /////////////////////////////////////////////////////////////////
    private float LogicalToDeviceHeight(float len)
    {
        PointF p1 = new PointF(len, len);
        PointF ptDevice = LogicalToDevicePoint(p1);
        PointF p2 = LogicalToDevicePoint(PointF.Empty);
        // The origin's mapped Y is subtracted in the same way, so only the vertical scale remains
        // and the vertical offset is removed.
        float ylen = ptDevice.Y - p2.Y;
        return ylen;
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: DeviceToLogicalPoint
    //
    //  DESCRIPTION:    转化设备单位到逻辑单位
    //  ARGUMENTS:      deviceU - 设备单位
    //
    /////////////////////////////////////////////////////////////////
    private PointF DeviceToLogicalPoint(PointF deviceU)
    {
        // As in the forward mapping, fractions are truncated before DPtoLP, so the result is
        // always integral.
        Point point = Point.Truncate(deviceU);
        IntPoint[] ptArray = new IntPoint[]{IntPoint.Convert(point)};
        GdiNative.DPtoLP(GetDrawingSurface().GetHdc(), ptArray, 1);
        point = IntPoint.ToPoint(ptArray[0]);
        return point;
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: DeviceToLogicalWidth
    //
    //  DESCRIPTION:    转化设备单位到逻辑单位的x轴长度
    //  ARGUMENTS:      len - 长度
    //
    /////////////////////////////////////////////////////////////////
    private float DeviceToLogicalWidth(float len)
    {
        PointF p1 = new PointF(len, len);
        PointF p2 = DeviceToLogicalPoint(p1);
        PointF p3 = DeviceToLogicalPoint(PointF.Empty);
        // The mapped origin is subtracted so the result carries only the inverse horizontal scale
        // of the device context.
        float xlen = p2.X - p3.X;
        return xlen;
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: DeviceToLogicalHeight
    //
    //  DESCRIPTION:    转化设备单位到逻辑单位的y轴长度
    //  ARGUMENTS:      len - 长度
    //
    /////////////////////////////////////////////////////////////////
    private float DeviceToLogicalHeight(float len)
    {
        PointF p1 = new PointF(len, len);
        PointF p2 = DeviceToLogicalPoint(p1);
        PointF p3 = DeviceToLogicalPoint(PointF.Empty);
        // The mapped origin's Y is subtracted so only the inverse vertical scale remains.
        float ylen = p2.Y - p3.Y;
        return ylen;
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: DeviceToLogicalRect
    //
    //  DESCRIPTION:    转化设备单位到逻辑单位
    //  ARGUMENTS:      rectangle - 矩形
    //
    /////////////////////////////////////////////////////////////////
    private RectangleF DeviceToLogicalRect(RectangleF rectangle)
    {
        RectangleF deviceZoom = RectangleF.Empty;
        // The location goes through the full inverse point mapping, while width and height use the
        // offset-free length conversions.
        deviceZoom.Location = DeviceToLogicalPoint(rectangle.Location);
        deviceZoom.Width = DeviceToLogicalWidth(rectangle.Width);
        deviceZoom.Height = DeviceToLogicalHeight(rectangle.Height);
        return deviceZoom;
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: ReadIntRect
    //
    //  DESCRIPTION:    从源数组中读取一个整数矩形
    //  ARGUMENTS:      arr - 源数组
    //                  pointer - 数据索引
    //
    /////////////////////////////////////////////////////////////////
    private IntRect ReadIntRect(byte[] arr, ref int pointer)
    {
        if (arr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        int size = Int32Size;
        // Four Int32 values are read in the order left, top, right, bottom, and the caller's index
        // ends just past the rectangle. BitConverter throws if fewer than four bytes remain at any
        // read.
        int left = BitConverter.ToInt32(arr, pointer);
        pointer += size;
        int top = BitConverter.ToInt32(arr, pointer);
        pointer += size;
        int right = BitConverter.ToInt32(arr, pointer);
        pointer += size;
        int bottom = BitConverter.ToInt32(arr, pointer);
        pointer += size;
        return new IntRect(left, top, right, bottom);
    }
    //////////////////////////////////////////////////////////////////
    //
    //  NAME: ReadInt32Array
    //
    //  DESCRIPTION:    生成指定长度的数组，并把源数组中的数据复制到该数组中
    //  ARGUMENTS:      arr - 源数组
    //                  length - 数组长度
    //                  pointer - 数据索引
    //
    /////////////////////////////////////////////////////////////////
    private int[] ReadInt32Array(byte[] arr, int length, ref int pointer)
    {
        int[] giArray = null;
        if (arr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }
        // The caller's index advances by length times Int32Size. A length of 0 returns an empty
        // array with the index unchanged, while a negative length makes the array allocation
        // throw.
        giArray = new int[length];
        for (int index = 0; index < length; index++)
        {
            int giValue = BitConverter.ToInt32(arr, pointer);
            pointer += Int32Size;
            giArray[index] = giValue;
        }
        return giArray;
    }

    //////////////////////////////////////////////////////////////////
    //
    //  NAME: ReadPointArray
    //
    //  DESCRIPTION:    一个长度为指定长度的Point数组，并把源数组中的数据复制到该数组中
    //  ARGUMENTS:      arr - 源数组
    //                  length - Point数组的长度
    //                  pointer – 数据索引
    //                  isShort - 数值的读取方式
    //
    /////////////////////////////////////////////////////////////////
    private Point[] ReadPointArray(byte[] arr, int length, ref int pointer, bool isShort)
    {
        Point[] points = null;
        if (arr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        points = new Point[length];
        for (int i=0;i<length;i++)
        {
            // ReadNumber advances the shared index for x and then y, so each point's two values
            // must be adjacent in the array.
            int x = ReadNumber(arr, ref pointer, isShort);
            int y = ReadNumber(arr, ref pointer, isShort);
            Point point = new Point(x, y);
            if (!isShort)
            {
                // Points not read in the short form are always mapped from logical to device
                // space.
                points[i] = Point.Truncate(LogicalToDevicePoint((PointF)point));
                continue;
            }
            // Short-form points are mapped only when the surface pen is wider than 1 and the list
            // has more than 1360 points. For example, 2000 points with a width-2 pen are mapped,
            // but 1000 points are kept as read.
            if (GetDrawingSurface().GetPen().Width > 1f && length > 1360)
            {
                points[i] = Point.Truncate(LogicalToDevicePoint((PointF)point));
                continue;
            }
            points[i] = Point.Truncate((PointF)point);
        }
        return points;
    }
}
