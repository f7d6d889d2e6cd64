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

/// <summary>
/// Used to handle WinGdi records
/// </summary>
internal partial class EmfRecordPlayer : GdiRecordBase
{
    /// <summary>
    /// Creates the font of the record and stores it in the object table.
    /// </summary>
    /// <param name="record"></param>
    private void DrawFontRecord(IntPtr record)
    {
        FontRecordData fontData = (FontRecordData)ReadStructure(record, typeof(FontRecordData));
        string fontName = StripArguments(fontData.LogFont.FaceName);
        float fontSize = fontData.LogFont.Height;
        fontSize = GetAbsoluteLength(fontSize);
        if (fontSize <= 0f)
        {
            return;
        }

        FontStyle style = FontStyle.Regular;
        if (fontData.LogFont.Italic)
        {
            style |= FontStyle.Italic;
        }
        if (fontData.LogFont.Underline)
        {
            style |= FontStyle.Underline;
        }
        if (fontData.LogFont.StrikeOut)
        {
            style |= FontStyle.Strikeout;
        }
        if (fontData.LogFont.Weight > 600)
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
            if (ex.Message == "")
            {
                font = new Font(fontName, fontSize, FontStyle.Italic);
            }
        }
        brush = font;

        FontObject fontObject = new FontObject(font, fontData.LogFont);
        int index = fontData.ObjectIndex;
        GetDeviceContext().GetObjectTable().SetObject(fontObject, index);
    }

    /// <summary>
    ///  Draw the string of a text record
    /// </summary>
    /// <param name="record"></param>
    /// <param name="isUnicode"></param>
    private void DrawTextRecord(IntPtr record, bool isUnicode)
    {
        //Get the record object.
        TextRecord2 textRecord = (TextRecord2)ReadStructure(record, typeof(TextRecord2));
        RectangleF bounds = RectRecord.ToRectangleF(textRecord.Bounds);
        PointF reference = NativePoint.Convert(textRecord.Text.Reference);

        if (reference.Y < 0f && reference.X >= 0f)
        {
            GetDeviceContext().SetOffsetY(-GetDeviceContext().GetOffsetY());
        }

        PointF location = ToDevicePoint(reference);
        int charCount = textRecord.Text.CharCount;
        int stringOffset = textRecord.Text.StringOffset - 2 * GdiRecordBase.INT32_STRUCT_SIZE;
        IntPtr pString = new IntPtr(record.ToInt64() + stringOffset);

        // Convert the string in to bytes array
        int pStringLen = isUnicode ? charCount * 2 : charCount;
        byte[] bufString = new byte[pStringLen];
        Marshal.Copy(pString, bufString, 0, pStringLen);

        float[] advanceWidths = null;
        if (textRecord.Text.DxOffset > 0)
        {
            int dxOffset = textRecord.Text.DxOffset - 2 * GdiRecordBase.INT32_STRUCT_SIZE;
            IntPtr pdxArray = new IntPtr(record.ToInt64() + dxOffset);
            int[] dx = new int[charCount];
            Marshal.Copy(pdxArray, dx, 0, charCount);
            int length = dx.Length;
            advanceWidths = new float[length];
            int j = 0;
            while (j < length)
            {
                advanceWidths[j] = ToDeviceWidth(dx[j]);
                j++;
            }
        }

        string text;
        if (isUnicode)
        {
            text = Encoding.Unicode.GetString(bufString);
        }
        else
        {
            text = Encoding.UTF8.GetString(bufString);
        }
        if (text == null || text.Length == 0)
        {
            return;
        }

        Font font;
        if (brush != null)
        {
            font = brush;
        }
        else
        {
            font = GetDeviceContext().GetFont();
        }

        FontHandle fontHandle = CreateFontHandle(font);
        PointF textLocation = location;
        StringFormat format = CreateStringFormat(text, fontHandle, ref textLocation);
        bounds.Location = textLocation;
        ETO options = (ETO)textRecord.Text.Options;

        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) != 0)
        {
            format.FormatFlags &= ~StringFormatFlags.NoClip;
            if ((options & ETO.OPAQUE) != 0)
            {
                using (Brush backBrush = new SolidBrush(GetDeviceContext().GetBackgroundColor()))
                {
                    GetGraphics().Draw(backBrush, new RectangleF[] { bounds });
                }
            }
        }
        else
        {
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }

        if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
        {
            text = ToGlyphString(text, font);
        }

        if ((options & ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        string trimmedText = text.Trim();
        if (!string.IsNullOrEmpty(trimmedText))
        {
            DrawTextRun(text, format, bounds, fontHandle, advanceWidths);
            if (bounds.Height > 0f)
            {
                PointF boundsLocation = bounds.Location;
                GetBrush().AddSpan(new SizeRecord(boundsLocation.Y, bounds.Height));
            }

            if (((int)GetDeviceContext().GetTextAlign() & 1) > 0)
            {
                int dxOffset = textRecord.Text.DxOffset - 2 * GdiRecordBase.INT32_STRUCT_SIZE;
                IntPtr pdxArray = new IntPtr(record.ToInt64() + dxOffset);
                NativePoint refPoint = textRecord.Text.Reference;
                bool result = GdiInterop.ExtTextOut(GetDeviceContext().GetHdc(), refPoint.X, refPoint.Y,
                    textRecord.Text.Options, ref textRecord.Text.Rectangle, text, charCount, pdxArray);
                GdiRecordBase.CheckResult(result);
            }
        }
        format.Dispose();
    }

    /// <summary>
    /// Creates a pattern brush from the bitmap of the record.
    /// </summary>
    /// <param name="record"></param>
    private void DrawImageRecord(IntPtr record)
    {
        ImageRecord imageRecord = (ImageRecord)ReadStructure(record, typeof(ImageRecord));

        int origiLen = imageRecord.BitmapInfoOffset;
        origiLen -= 2 * GdiRecordBase.INT32_STRUCT_SIZE;
        IntPtr origiBits = new IntPtr(record.ToInt64() + origiLen);

        int bitsOffset = imageRecord.BitsOffset;
        uint bitsSize = imageRecord.BitsSize;
        Bitmap bitmap = CreateBitmapFromDib(bitsOffset, bitsSize, record, origiBits, imageRecord.Usage);
        if (bitmap != null)
        {
            TextureBrush textureBrush = new TextureBrush(bitmap);
            int index = imageRecord.ObjectIndex;
            GetDeviceContext().GetObjectTable().SetObject(textureBrush, index);
        }
    }

    private void SetStretchMode(IntPtr record)
    {
        ModeRecord sm = (ModeRecord)ReadStructure(record, typeof(ModeRecord));
        GdiInterop.SetStretchBltMode(GetDeviceContext().GetHdc(), sm.Mode);
    }

    private void SetLayout(IntPtr record)
    {
        ModeRecord layout = (ModeRecord)ReadStructure(record, typeof(ModeRecord));
        GdiInterop.SetLayout(GetDeviceContext().GetHdc(), layout.Mode);
    }

    /// <summary>
    /// Draws a line of the pen record.
    /// </summary>
    /// <param name="record"></param>
    private void DrawPenLine(IntPtr record)
    {
        PenRecord penRecord = (PenRecord)ReadStructure(record, typeof(PenRecord));

        Color col = System.Drawing.ColorTranslator.FromWin32(penRecord.ColorRef);
        PointF p = ToDevicePoint(NativePoint.Convert(penRecord.Position));

        PointF[] points = new PointF[] { p, p };
        using (Pen pen = new Pen(col))
        {
            GetGraphics().Draw(pen, points);
        }
    }

    private void ClearMetaRegion(IntPtr record)
    {
        GdiInterop.SetMetaRgn(GetDeviceContext().GetHdc());
    }

    /// <summary>
    /// Converts the characters of the string to the glyph indices of the font.
    /// </summary>
    /// <param name="text"></param>
    /// <param name="font"></param>
    /// <returns></returns>
    private string ToGlyphString(string text, Font font)
    {
        FontWrapper fontWrapper = new FontWrapper(font, font.Size, CompositeFontType.Type0);
        ((FontWrapperBase)fontWrapper).Initialize();
        GlyphMap glyphMap = fontWrapper.GetGlyphMap();
        string result = string.Empty;
        foreach (char ch in text)
        {
            GlyphEntry glyph = glyphMap.GetGlyph((int)ch);
            result = string.Concat(result, (char)glyph.GlyphIndex);
        }
        return result;
    }

    private string StripArguments(string fontName)
    {
        int pos = fontName.IndexOf('(');
        if (pos > 0)
        {
            fontName = fontName.Substring(0, pos);
            fontName = fontName.Trim();
        }
        return fontName;
    }

    private void SkipRecordBytes(byte[] data, EmfPlusRecordType recordType)
    {
        int offset = 0;
        while (offset < data.Length)
        {
            offset++;
        }
    }

    /// <summary>
    /// Reads the structure of the specified type from the pointer.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    private ValueType ReadStructure(IntPtr record, Type type)
    {
        if (type == null)
            throw new ArgumentNullException("");

        return (ValueType)Marshal.PtrToStructure(record, type);
    }

    /// <summary>
    /// Reads the fields of the structure one by one from the pointer.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="structure"></param>
    /// <returns></returns>
    private ValueType ReadStructureFields(IntPtr record, ValueType structure)
    {
        object boxed = structure;
        Type type = structure.GetType();
        IntPtr current = new IntPtr(record.ToInt64());
        FieldInfo[] fields = type.GetFields();
        uint count = 0u;

        for (int i = 0; i < fields.Length; i++)
        {
            FieldInfo field = fields[i];
            Type fieldType = field.FieldType;
            if (fieldType.IsArray)
            {
                // The length of an array is given by the last uint field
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
                int size = Marshal.SizeOf(fieldType);
                current = new IntPtr(current.ToInt64() + size);
            }
        }

        return (ValueType)boxed;
    }

    #region Transform

    /// <summary>
    /// convert Logical Unit to Device Unit about the point
    /// </summary>
    /// <param name="value"></param>
    /// <returns>The Device coord of point</returns>
    private PointF ToDevicePoint(PointF value)
    {
        Point point = Point.Truncate(value);
        NativePoint[] points = new NativePoint[] { NativePoint.Convert(point) };
        GdiInterop.LPtoDP(GetDeviceContext().GetHdc(), points, 1);
        point = NativePoint.ToPoint(points[0]);
        return point;
    }

    public RectangleF ToDeviceRect(RectangleF value)
    {
        RectangleF retRect = RectangleF.Empty;
        retRect.Location = ToDevicePoint(value.Location);
        retRect.Width = ToDeviceWidth(value.Width);
        retRect.Height = ToDeviceHeight(value.Height);
        return retRect;
    }

    /// <summary>
    /// convert Logical Unit to Device Unit about x point
    /// </summary>
    /// <param name="value"></param>
    /// <returns>The Device coord of point</returns>
    private float ToDeviceX(float value)
    {
        Point point = new Point((int)value, (int)value);
        NativePoint[] points = new NativePoint[] { NativePoint.Convert(point) };
        GdiInterop.LPtoDP(GetDeviceContext().GetHdc(), points, 1);
        point = NativePoint.ToPoint(points[0]);
        return point.X;
    }

    /// <summary>
    /// convert Logical Unit to Device Unit about y point
    /// </summary>
    /// <param name="value"></param>
    /// <returns>The Device coord of point</returns>
    private float ToDeviceY(float value)
    {
        Point point = new Point((int)value, (int)value);
        NativePoint[] points = new NativePoint[] { NativePoint.Convert(point) };
        GdiInterop.LPtoDP(GetDeviceContext().GetHdc(), points, 1);
        point = NativePoint.ToPoint(points[0]);
        return point.Y;
    }

    /// <summary>
    /// Convert Logical unit to Device unit about a width
    /// </summary>
    /// <param name="value">the width</param>
    /// <returns>Device width</returns>
    private float ToDeviceWidth(float value)
    {
        PointF point = new PointF(value, value);
        PointF devicePoint = ToDevicePoint(point);
        PointF devicePoint0 = ToDevicePoint(PointF.Empty);
        return (devicePoint.X - devicePoint0.X);
    }

    /// <summary>
    /// Convert Logical unit to Device unit about a height
    /// </summary>
    /// <param name="value">the height</param>
    /// <returns>Device height</returns>
    private float ToDeviceHeight(float value)
    {
        PointF point = new PointF(value, value);
        PointF devicePoint = ToDevicePoint(point);
        PointF devicePoint0 = ToDevicePoint(PointF.Empty);
        return (devicePoint.Y - devicePoint0.Y);
    }

    /// <summary>
    /// convert Device Unit to Logical Unit
    /// </summary>
    /// <param name="value"></param>
    /// <returns>The Logical coord of the Device Point</returns>
    private PointF ToLogicalPoint(PointF value)
    {
        Point point = Point.Truncate(value);
        NativePoint[] points = new NativePoint[] { NativePoint.Convert(point) };
        GdiInterop.DPtoLP(GetDeviceContext().GetHdc(), points, 1);
        point = NativePoint.ToPoint(points[0]);
        return point;
    }

    /// <summary>
    /// Convert Device unit to Logical unit about X points
    /// </summary>
    /// <param name="pointX">the X point</param>
    /// <returns>Logocol points</returns>
    private float ConvertXWorldToScreen(float pointX)
    {
        PointF point = new PointF(pointX, pointX);
        PointF logoPoint = ToLogicalPoint(point);
        PointF logoPoint0 = ToLogicalPoint(PointF.Empty);
        return (logoPoint.X - logoPoint0.X);
    }

    /// <summary>
    /// Convert Device unit to Logical unit about  Y points
    /// </summary>
    /// <param name="pointY">the y point</param>
    /// <returns>Logocol points</returns>
    private float ToLogicalHeight(float pointY)
    {
        PointF point = new PointF(pointY, pointY);
        PointF logoPoint = ToLogicalPoint(point);
        PointF logoPoint0 = ToLogicalPoint(PointF.Empty);
        return (logoPoint.Y - logoPoint0.Y);
    }

    /// <summary>
    /// Convert Device unit to Logical unit about all the points
    /// </summary>
    /// <param name="point">all the point in form rectangleF</param>
    /// <returns>the logical coord of the Device point</returns>
    private RectangleF ToLogicalRect(RectangleF point)
    {
        RectangleF retRect = RectangleF.Empty;
        retRect.Location = ToLogicalPoint(point.Location);
        retRect.Width = ConvertXWorldToScreen(point.Width);
        retRect.Height = ToLogicalHeight(point.Height);
        return retRect;
    }

    #endregion Transform

    /// <summary>
    /// Parse the byte array based on the specified offset
    /// </summary>
    /// <returns></returns>
    private RectRecord ReadRectRecord(byte[] byteArray, ref int offset)
    {
        // 'byteArray' cannot be null.
        if (byteArray == null)
            throw new ArgumentNullException("byteArray");

        int incrementWidth = GdiRecordBase.INT32_STRUCT_SIZE;
        int x1 = BitConverter.ToInt32(byteArray, offset);
        offset += incrementWidth;

        int y1 = BitConverter.ToInt32(byteArray, offset);
        offset += incrementWidth;

        int x2 = BitConverter.ToInt32(byteArray, offset);
        offset += incrementWidth;

        int y2 = BitConverter.ToInt32(byteArray, offset);
        offset += incrementWidth;

        RectRecord rect = new RectRecord(x1, y1, x2, y2);
        return rect;
    }

    /// <summary>
    /// Converts the specified byte array to its equal object.
    /// </summary>
    /// <param name="byteArray"></param>
    /// <param name="numberOfPoints"></param>
    /// <param name="offset"></param>
    /// <returns></returns>
    private int[] ReadIntArray(byte[] byteArray, int numberOfPoints, ref int offset)
    {
        // 'byteArray' cannot be null.
        if (byteArray == null)
            throw new ArgumentNullException("byteArray");

        int[] valArray = new int[numberOfPoints];

        int j = 0;
        while (j < numberOfPoints)
        {
            int element = BitConverter.ToInt32(byteArray, offset);
            offset += GdiRecordBase.INT32_STRUCT_SIZE;
            valArray[j] = element;
            j += 1;
        }

        return valArray;
    }

    /// <summary>
    /// Parse POLYGON objects
    /// </summary>
    /// <param name="byteArray"></param>
    /// <param name="numberOfPoints"></param>
    /// <param name="offset"></param>
    /// <param name="isLong"></param>
    /// <returns></returns>
    private Point[] ReadPointArray(byte[] byteArray, int numberOfPoints,
        ref int offset, bool isLong)
    {
        // 'byteArray' cannot be null.
        if (byteArray == null)
            throw new ArgumentNullException("byteArray");

        Point[] points = new Point[numberOfPoints];

        for (int i = 0; i < numberOfPoints; i++)
        {
            int x = ReadIntAt(byteArray, ref offset, isLong);
            int y = ReadIntAt(byteArray, ref offset, isLong);
            Point point = new Point(x, y);

            if (!isLong)
            {
                points[i] = Point.Truncate(ToDevicePoint(point));
                continue;
            }

            if (GetDeviceContext().GetScale().Width > 1f && numberOfPoints > 1360)
                points[i] = Point.Truncate(ToDevicePoint(point));
            else
                points[i] = point;
        }
        return points;
    }
}
