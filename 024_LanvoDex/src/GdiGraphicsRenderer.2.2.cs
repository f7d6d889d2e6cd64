using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

internal partial class GdiGraphicsRenderer : GraphicsBase
{
    /// <summary>
    /// Creates a logical font from a font creation record and stores it in the object table.
    /// </summary>
    /// <param name="pointer">A pointer to the font creation record.</param>
    void EmrCreateFont(IntPtr pointer)
    {
        FontRecord record = (FontRecord)PtrToStructure(pointer, typeof(FontRecord));
        string FaceName_Clip = ClipFaceName(record.LogFont.FaceName);
        float lfHeight = record.LogFont.Height;
        /* transform font's size   */
        lfHeight = TransformFontSize(lfHeight);
        if (lfHeight <= 0f)
            return;
        var fontSt = System.Drawing.FontStyle.Regular;

        if (record.LogFont.Weight > 600)
        {
            fontSt |= System.Drawing.FontStyle.Bold;
        }
        if (record.LogFont.Italic)
            fontSt |= System.Drawing.FontStyle.Italic;
        if (record.LogFont.Underline)
            fontSt |= System.Drawing.FontStyle.Underline;
        if (record.LogFont.StrikeOut)
            fontSt |= System.Drawing.FontStyle.Strikeout;

        System.Drawing.Font font = null;
        try
        {
            font = new System.Drawing.Font(FaceName_Clip, lfHeight, fontSt);

        }
        catch (ArgumentException ex)
        {
            if (ex.Message == "明示：这个塆不能使用梯形或者斜体形式。。")
            {
                font = new System.Drawing.Font(FaceName_Clip, lfHeight, System.Drawing.FontStyle.Italic);
            }
        }
        SelectedFont = font;
        StyledFont des = new StyledFont(font, record.LogFont);
        int i = (int)record.ihFont;
        DeviceContext().PenBrushStore().KeepAlive(des, i);
    }

    /// <summary>
    /// Draws the text of a text output record.
    /// </summary>
    /// <param name="pointer">A pointer to the text output record.</param>
    /// <param name="signal">Whether the string is stored with two bytes per character.</param>
    void EmrExtTextOut(IntPtr pointer, bool signal)
    {
        TextDrawRecord record = (TextDrawRecord)PtrToStructure(pointer, typeof(TextDrawRecord));
        System.Drawing.RectangleF bounds = IntRect.ToRectangleF(record.Bounds);
        System.Drawing.PointF reference = NativePoint.ToPointF(record.emrtext.Reference);
        if (reference.Y < 0f && reference.X >= 0f)
        {
            DeviceContext().SetYDirection(-DeviceContext().YDirection());
        }
        System.Drawing.PointF location = TransformWidth_P(reference);
        int nChars = (int)record.emrtext.nChars;
        int length = (int)record.emrtext.offString - 2 * GraphicsBase.SizeOfInt;
        IntPtr pString = new IntPtr(pointer.ToInt64() + length);
        int byteArrayLength = signal ? nChars * 2 : nChars;
        byte[] charsByte = new byte[byteArrayLength];
        Marshal.Copy(pString, charsByte, 0, byteArrayLength);
        float[] advances = null;
        if (record.emrtext.offDx > 0)
        {
            int[] dx = new int[nChars];
            Marshal.Copy(new IntPtr(pointer.ToInt64() + record.emrtext.offDx - 2 * GraphicsBase.SizeOfInt), dx, 0, nChars);
            advances = new float[dx.Length];
            for (int i = 0; i < dx.Length; i++)
            {
                advances[i] = TransformWidth_W(dx[i]);
            }
        }

        string chars = string.Empty;
        if (signal)
            chars = System.Text.Encoding.Unicode.GetString(charsByte);
        else
            chars = System.Text.Encoding.UTF8.GetString(charsByte);

        if (string.IsNullOrEmpty(chars))
            return;

        System.Drawing.Font curFont;
        if (SelectedFont == null)
            curFont = DeviceContext().CurrentFont();
        else
            curFont = SelectedFont;

        FontHandle fontHandle = GetFontHandle(curFont);
        System.Drawing.PointF textLocation = location;
        System.Drawing.StringFormat sf = StringFormatFromEmrText(chars, fontHandle, ref textLocation);

        bounds.Location = textLocation;

        LanvoDex.Native.ETO options = (LanvoDex.Native.ETO)record.emrtext.fOptions;
        if ((options & (LanvoDex.Native.ETO.OPAQUE | LanvoDex.Native.ETO.CLIPPED)) == 0)
        {
            sf.FormatFlags |= StringFormatFlags.NoClip;
            sf.FormatFlags |= StringFormatFlags.NoWrap;
            sf.Trimming = StringTrimming.None;
        }
        else
        {
            sf.FormatFlags &= ~StringFormatFlags.NoClip;
            if ((options & LanvoDex.Native.ETO.OPAQUE) != 0)
            {
                using (Brush brush = new SolidBrush(DeviceContext().BackgroundColor()))
                {
                    Canvas().FillRectangles(brush, new RectangleF[] { bounds });
                }
            }
        }

        if ((options & LanvoDex.Native.ETO.GLYPH_INDEX) != 0 && curFont != null)
        {
            chars = ConvertToGlyphText(chars, curFont);
        }

        if ((options & LanvoDex.Native.ETO.RTLREADING) != 0)
        {
            sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        if (!string.IsNullOrEmpty(chars.Trim()))
        {
            DrawText(chars, sf, bounds, fontHandle, advances);
            if (bounds.Height > 0f)
            {
                CurrentPen().RegisterSpan(new VerticalSpan(bounds.Location.Y, bounds.Height));
            }
            if (((int)DeviceContext().GetDrawMode() & 1) > 0)
            {
                IntPtr header = new IntPtr(pointer.ToInt64() + record.emrtext.offDx - 2 * GraphicsBase.SizeOfInt);
                NativePoint origin = record.emrtext.Reference;
                bool result = GdiNative.ExtTextOut(DeviceContext().GetHdc(), origin.X, origin.Y, record.emrtext.fOptions, ref record.emrtext.Rectangle, chars, nChars, header);
                GraphicsBase.CheckResult(result);
            }
        }

        sf.Dispose();
    }

    /// <summary>
    /// Creates a texture brush from a device-independent bitmap pattern and stores it in the object table.
    /// </summary>
    /// <param name="pointer">A pointer to the pattern brush record.</param>
    void EmrCreateDibPatternBrush(IntPtr pointer)
    {
        TextureRecord record = (TextureRecord)PtrToStructure(pointer, typeof(TextureRecord));
        int offset = record.offBmi - 2 * GraphicsBase.SizeOfInt;
        IntPtr bitmapInfo = new IntPtr(pointer.ToInt64() + offset);
        Bitmap bitmap = CreateBitmapFromDib(record.offBits, record.cbBits, pointer, bitmapInfo, record.iUsage);
        if (bitmap != null)
        {
            TextureBrush brush = new TextureBrush(bitmap);
            DeviceContext().PenBrushStore().KeepAlive(brush, record.ihBrush);
        }
    }

    void EmrSetStretchBltMode(IntPtr pointer)
    {
        StretchModeRecord emrStretchBltMode = (StretchModeRecord)PtrToStructure(pointer, typeof(StretchModeRecord));
        GdiNative.SetStretchBltMode(DeviceContext().GetHdc(), emrStretchBltMode.iMode);
    }

    void EmrSetLayout(IntPtr pointer)
    {
        StretchModeRecord emrSetLayout = (StretchModeRecord)PtrToStructure(pointer, typeof(StretchModeRecord));
        GdiNative.SetLayout(DeviceContext().GetHdc(), emrSetLayout.iMode);
    }

    /// <summary>
    /// Draws a dot at the record's point in the record's colour.
    /// </summary>
    void Translate(IntPtr pointer)
    {
        PenRecord start = (PenRecord)PtrToStructure(pointer, typeof(PenRecord));
        System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(start.color);
        System.Drawing.PointF startPoint = TransformWidth_P(NativePoint.ToPointF(start.start));
        System.Drawing.PointF[] points = new System.Drawing.PointF[] { startPoint, startPoint };

        Pen p = new Pen(color);
        try
        {
            Canvas().DrawLines(p, points);
        }
        finally
        {
            if (p != null)
            {
                p.Dispose();
            }
        }
    }

    /// <summary>
    /// Makes the current clipping region the meta region of the device context.
    /// </summary>
    void SelectClipRegion(IntPtr pointer)
    {
        GdiNative.SetMetaRgn(DeviceContext().GetHdc());
    }

    /// <summary>
    /// Maps each character of the text to its glyph code in the given font.
    /// </summary>
    string ConvertToGlyphText(string text, System.Drawing.Font font)
    {
        CompositeFontLoader loader = new CompositeFontLoader(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
        ((FontBase)loader).CreateInternals();
        GlyphMap glyphs = loader.GetGlyphMap();
        string result = string.Empty;
        foreach (char c in text)
        {
            GlyphEntry entry = glyphs.GetGlyph((int)c);
            result = result + (char)entry.GlyphCode;
        }
        return result;
    }

    /// <summary>
    /// Cuts a face name off before its first parenthesis.
    /// </summary>
    string ClipFaceName(string faceName)
    {
        int index = faceName.IndexOf('(');
        if (index > 0)
        {
            faceName = faceName.Substring(0, index);
            faceName = faceName.Trim();
        }
        return faceName;
    }

    private void TraceEmfPlusRecord(byte[] data, EmfPlusRecordType type)
    {
    }

    /// <summary>
    /// Reads a structure of the given type from unmanaged memory.
    /// </summary>
    private ValueType PtrToStructure(IntPtr pointer, Type type)
    {
        if (type == null)
            throw new ArgumentNullException(nameof(type));
        return (ValueType)Marshal.PtrToStructure(pointer, type);
    }

    /// <summary>
    /// Reads a structure field by field; an array field takes as many elements as the last unsigned field before it.
    /// </summary>
    private ValueType ReadStructure(IntPtr pointer, ValueType structure)
    {
        object boxed = structure;
        Type type = structure.GetType();
        IntPtr current = new IntPtr(pointer.ToInt64());
        FieldInfo[] fields = type.GetFields();
        uint count = 0u;
        for (int index = 0; index < fields.Length; index++)
        {
            FieldInfo field = fields[index];
            Type fieldType = field.FieldType;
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
                field.SetValue(boxed, array, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
            }
            else
            {
                object value = Marshal.PtrToStructure(current, fieldType);
                field.SetValue(boxed, value, BindingFlags.Public, null, CultureInfo.InvariantCulture);
                if (fieldType == typeof(uint))
                    count = (uint)value;
                int size = Marshal.SizeOf(fieldType);
                current = new IntPtr(current.ToInt64() + size);
            }
        }
        structure = (ValueType)boxed;
        return structure;
    }

    /// <summary>
    /// Transforms a rectangle from the page unit to the device unit.
    /// </summary>
    public RectangleF TransformRect(RectangleF rect)
    {
        RectangleF rectangleF = RectangleF.Empty;
        rectangleF.Location = TransformWidth_P(rect.Location);
        rectangleF.Width = TransformWidth_W(rect.Width);
        rectangleF.Height = TransformWidth_H(rect.Height);
        return rectangleF;
    }

    /// <summary>
    /// Tranforms a width from the page unit to the device unit.
    /// </summary>
    float TransformWidth_X(float value)
    {
        Point point = new Point((int)value, (int)value);
        NativePoint[] array = new NativePoint[] { NativePoint.FromPoint(point) };
        GdiNative.LPtoDP(DeviceContext().GetHdc(), array, 1);
        point = NativePoint.ToPoint(array[0]);
        return point.X;
    }

    /// <summary>
    /// Tranforms a height from the page unit to the device unit.
    /// </summary>
    float TransformWidth_Y(float value)
    {
        Point point = new Point((int)value, (int)value);
        NativePoint[] array = new NativePoint[] { NativePoint.FromPoint(point) };
        GdiNative.LPtoDP(DeviceContext().GetHdc(), array, 1);
        point = NativePoint.ToPoint(array[0]);
        return point.Y;
    }


    /// <summary>
    /// Tranforms a point from the page unit to the device unit.
    /// </summary>
    PointF TransformWidth_P(PointF value)
    {
        Point point = Point.Truncate(value);
        NativePoint[] array = new NativePoint[] { NativePoint.FromPoint(point) };
        GdiNative.LPtoDP(DeviceContext().GetHdc(), array, 1);
        point = NativePoint.ToPoint(array[0]);
        return point;
    }

    /// <summary>
    /// Transform width from page unit to device unit.
    /// </summary>
    private float TransformWidth_W(float value)
    {
        PointF point1 = new PointF(value, value);
        PointF point2 = TransformWidth_P(point1);
        PointF point3 = TransformWidth_P(PointF.Empty);
        return point2.X - point3.X;
    }

    /// <summary>
    /// Transform height from page unit to device unit.
    /// </summary>
    private float TransformWidth_H(float value)
    {
        PointF a0 = new PointF(value, value);

        PointF pt1 = TransformWidth_P(a0);
        PointF pt2 = TransformWidth_P(PointF.Empty);

        float heightA = (pt1.Y - pt2.Y);
        return heightA;
    }

    /// <summary>
    /// Tranforms a point from the device unit to the page unit.
    /// </summary>
    private PointF TransformX(PointF value)
    {
        Point point = Point.Truncate(value);
        NativePoint[] array = new NativePoint[] { NativePoint.FromPoint(point) };
        GdiNative.DPtoLP(DeviceContext().GetHdc(), array, 1);
        point = NativePoint.ToPoint(array[0]);
        return point;
    }

    /// <summary>
    /// Tranforms width from the device unit to the page unit.
    /// </summary>
    float TransformX(float value)
    {
        PointF point1 = new PointF(value, value);
        PointF point2 = TransformX(point1);
        PointF point3 = TransformX(PointF.Empty);
        return point2.X - point3.X;
    }

    /// <summary>
    /// Tranforms height from the device unit to the page unit.
    /// </summary>
    float TransformY(float value)
    {
        PointF point1 = new PointF(value, value);
        PointF point2 = TransformX(point1);
        PointF point3 = TransformX(PointF.Empty);
        return point2.Y - point3.Y;
    }

    /// <summary>
    /// Tranforms rectangle from the device unit to the page unit.
    /// </summary>
    private RectangleF TransformSize(RectangleF rect)
    {
        RectangleF retRect = System.Drawing.RectangleF.Empty;
        retRect.Location = TransformX(rect.Location);
        retRect.Width = TransformX(rect.Width);
        retRect.Height = TransformY(rect.Height);
        return retRect;
    }

    /// <summary>
    /// Parses a rectangle of four integers.
    /// </summary>
    /// <param name="bytes">The bytes.</param>
    /// <param name="offset">The offset.</param>
    /// <returns>The rectangle.</returns>
    private IntRect ul_aldus_read_bmp(byte[] bytes, ref int offset)
    {
        if (bytes == null)
            throw new System.ArgumentNullException(nameof(bytes));
        int size = GraphicsBase.SizeOfInt;
        int key = BitConverter.ToInt32(bytes, offset);
        offset += size;
        int value = BitConverter.ToInt32(bytes, offset);
        offset += size;
        int hmf = BitConverter.ToInt32(bytes, offset);
        offset += size;
        int checksum = BitConverter.ToInt32(bytes, offset);
        offset += size;
        IntRect header = new IntRect(key, value, hmf, checksum);
        return header;
    }

    /// <summary>
    /// Parses an integer array.
    /// </summary>
    /// <param name="bytes">The bytes.</param>
    /// <param name="length">The length of the array in int.</param>
    /// <param name="offset">The offset.</param>
    private int[] ConvertToBrush(byte[] bytes, int length, ref int offset)
    {
        if (bytes == null)
            throw new System.ArgumentNullException(nameof(bytes));
        int[] array = new int[length];
        for (int index = 0; index < length; index++)
        {
            int value = BitConverter.ToInt32(bytes, offset);
            offset += GraphicsBase.SizeOfInt;
            array[index] = value;
        }
        return array;
    }

    /// <summary>
    /// Parses a PointL array.
    /// </summary>
    /// <param name="bytes">The bytes.</param>
    /// <param name="length">The length of the array in Point.</param>
    /// <param name="offset">The offset.</param>
    /// <param name="isSixteentoPoint">Whether the points are 16bits.</param>
    private Point[] ConvertUtf16ToUtf8(byte[] bytes, int length, ref int offset, bool isSixteentoPoint)
    {
        if (bytes == null)
            throw new System.ArgumentNullException(nameof(bytes));
        Point[] points = new Point[length];
        for (int key = 0; key < length; key++)
        {
            int x = TranslateArrowPoint(bytes, ref offset, isSixteentoPoint);
            int y = TranslateArrowPoint(bytes, ref offset, isSixteentoPoint);
            Point point = new Point(x, y);
            if (!isSixteentoPoint)
            {
                points[key] = Point.Truncate(TransformWidth_P(point));
            }
            else if (DeviceContext().CurrentTransform().Width > 1f && length > 1360)
            {
                points[key] = Point.Truncate(TransformWidth_P(point));
            }
            else
            {
                points[key] = Point.Truncate(point);
            }
        }
        return points;
    }
}
