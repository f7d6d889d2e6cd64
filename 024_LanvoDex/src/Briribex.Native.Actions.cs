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

internal partial class BitmapDrawer : DataSizes
{
    #region Font
    private void SelectFont(IntPtr data)
    {
        Type type;
        FontRecord record;
        string faceName;
        float fontSize;
        FontStyle style;
        Font font;
        FontHolder holder;
        int fontIndex;

        type = typeof(FontRecord);
        record = (FontRecord)ReadStruct(data, type);
        faceName = StripArgumentList(record.amow.amou);
        fontSize = record.amow.amoh;
        fontSize = GetAbsoluteMappedLength(fontSize);
        if (fontSize <= 0f)
        {
            return;
        }

        style = FontStyle.Regular;
        if (record.amow.amom)
        {
            style |= FontStyle.Italic;
        }
        if (record.amow.amon)
        {
            style |= FontStyle.Underline;
        }
        if (record.amow.amoo)
        {
            style |= FontStyle.Strikeout;
        }
        if ((int)record.amow.amol > 600)
        {
            style |= FontStyle.Bold;
        }

        font = null;
        try
        {
            font = new Font(faceName, fontSize, style);
        }
        catch (ArgumentException ex)
        {
            if (ex.Message == PdfNamedAction.b(string.Empty, 16))
            {
                font = new Font(faceName, fontSize, FontStyle.Italic);
            }
        }

        oik = font;
        holder = new FontHolder(font, record.amow);
        fontIndex = record.amov;
        GetDeviceContext().aawg().ahsz(holder, fontIndex);
    }
    #endregion

    #region Text
    private void DrawTextRecord(IntPtr data, bool unicode)
    {
        Type type;
        TextRecord record;
        RectangleF bounds;
        PointF reference;
        PointF origin;
        int charCount;
        int offset;
        IntPtr textPtr;
        int byteCount;
        byte[] bytes;
        int[] spacing;
        float[] widths;
        IntPtr spacingPtr;
        string text;
        Font font;
        LogFontData logFont;
        PointF location;
        StringFormat format;
        ETO options;
        NativePoint nativeReference;
        bool result;

        type = typeof(TextRecord);
        record = (TextRecord)ReadStruct(data, type);
        bounds = RecordUtil.amgw(record.amox);
        reference = NativePoint.amgg(record.ampb.ampc);
        if (reference.Y < 0f && reference.X >= 0f)
        {
            GetDeviceContext().aawj(-GetDeviceContext().aawz());
        }

        origin = ToDevicePoint(reference);
        charCount = record.ampb.ampd;
        offset = record.ampb.ampe - 2 * ohm;
        textPtr = new IntPtr(data.ToInt64() + offset);
        byteCount = unicode ? charCount * 2 : charCount;
        bytes = new byte[byteCount];
        Marshal.Copy(textPtr, bytes, 0, byteCount);
        spacing = null;
        widths = null;
        if (record.ampb.amph > 0)
        {
            offset = record.ampb.amph - 2 * ohm;
            spacingPtr = new IntPtr(data.ToInt64() + offset);
            spacing = new int[charCount];
            Marshal.Copy(spacingPtr, spacing, 0, charCount);
            widths = new float[spacing.Length];
            for (int index = 0; index < spacing.Length; index++)
            {
                widths[index] = ToDeviceWidth((float)spacing[index]);
            }
        }

        if (unicode)
        {
            text = Encoding.Unicode.GetString(bytes);
        }
        else
        {
            text = Encoding.UTF8.GetString(bytes);
        }

        if (text == null || text.Length == 0)
        {
            return;
        }

        if (oik != null)
        {
            font = oik;
        }
        else
        {
            font = GetDeviceContext().aawk();
        }

        logFont = ToNativeLogFont(font);
        location = origin;
        format = CreateAlignedStringFormat(text, logFont, ref location);
        bounds.Location = location;
        options = (ETO)record.ampb.ampf;
        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) != 0)
        {
            RecordUtil.amgw(record.ampb.ampg);
            format.FormatFlags &= ~StringFormatFlags.NoClip;
            if ((options & ETO.OPAQUE) != 0)
            {
                using (Brush background = new SolidBrush(GetDeviceContext().aaww()))
                {
                    ohx().uyg(background, new RectangleF[] { bounds });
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
            text = ConvertToGlyphs(text, font);
        }

        if ((options & ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        if (!string.IsNullOrEmpty(text.Trim()))
        {
            DrawTextAligned(text, format, bounds, logFont, widths);
            if (bounds.Height > 0f)
            {
                GetBrushCache().ypw(new LineSpan(bounds.Location.Y, bounds.Height));
            }

            if (((int)GetDeviceContext().aawt() & 1) > 0)
            {
                offset = record.ampb.amph - 2 * ohm;
                spacingPtr = new IntPtr(data.ToInt64() + offset);
                nativeReference = record.ampb.ampc;
                result = GdiNative.ExtTextOut(GetDeviceContext().aawh(), nativeReference.amgd, nativeReference.amge, record.ampb.ampf, ref record.ampb.ampg, text, charCount, spacingPtr);
                DataSizes.__n4a44dc15364204a80fe80e90(result);
            }
        }

        format.Dispose();
    }
    #endregion

    #region Pattern brush
    private void DrawTextureBrush(IntPtr data)
    {
        Type type;
        BitmapRecord record;
        int bitmapInfoOffset;
        IntPtr lpbmi;
        Bitmap bitmap;
        TextureBrush objectBrush;

        type = typeof(BitmapRecord);
        record = (BitmapRecord)ReadStruct(data, type);
        bitmapInfoOffset = record.ampk - 2 * ohm;
        lpbmi = new IntPtr(data.ToInt64() + bitmapInfoOffset);
        bitmap = CreateBitmapFromDib(record.ampm, record.ampn, data, lpbmi, record.ampj);
        if (bitmap == null)
        {
            return;
        }

        objectBrush = new TextureBrush(bitmap);
        GetDeviceContext().aawg().ahsz(objectBrush, record.ampi);
    }
    #endregion

    #region Modes
    private void SetStretchMode(IntPtr data)
    {
        Type type;
        ModeRecord record;

        type = typeof(ModeRecord);
        record = (ModeRecord)ReadStruct(data, type);
        GdiNative.SetStretchBltMode(GetDeviceContext().aawh(), record.amgq);
    }

    private void SetLayout(IntPtr data)
    {
        Type type;
        ModeRecord record;

        type = typeof(ModeRecord);
        record = (ModeRecord)ReadStruct(data, type);
        GdiNative.SetLayout(GetDeviceContext().aawh(), record.amgq);
    }
    #endregion

    #region Pixel
    private void DrawLineRecord(IntPtr data)
    {
        Type type;
        PenRecord record;
        Color color;
        PointF point;
        PointF[] points;

        type = typeof(PenRecord);
        record = (PenRecord)ReadStruct(data, type);
        color = ColorTranslator.FromWin32(record.ampp);
        point = ToDevicePoint(NativePoint.amgg(record.ampo));
        points = new PointF[] { point, point };
        using (Pen linePen = new Pen(color))
        {
            ohx().uyg(linePen, points);
        }
    }
    #endregion

    #region Clip
    private void ClearMetaRegion(IntPtr data)
    {
        GdiNative.SetMetaRgn(GetDeviceContext().aawh());
    }
    #endregion

    #region CLASS METHODS

    /// <summary>
    /// Maps every character of the text to its glyph index in the given font
    /// </summary>
    private string ConvertToGlyphs(string text, Font font)
    {
        CompositeFont compositeFont;
        GlyphMap glyphs;
        string result;
        GlyphInfo glyph;

        compositeFont = new CompositeFont(font, font.Size, CompositeFontType.Type0);
        ((FontBase)compositeFont).__n19581e27de7ced00ff1ce50b();
        glyphs = compositeFont.rlo();
        result = string.Empty;
        foreach (char character in text)
        {
            glyph = glyphs.yro((int)character);
            result = result + (char)glyph.acfl;
        }

        return result;
    }

    /// <summary>
    /// Removes a trailing argument list in parentheses from a face name
    /// </summary>
    private string StripArgumentList(string name)
    {
        int index;

        index = name.IndexOf('(');
        if (index > 0)
        {
            name = name.Substring(0, index);
            name = name.Trim();
        }

        return name;
    }

    private void ScanRecordBytes(byte[] data, EmfPlusRecordType recordType)
    {
        for (int index = 0; index < data.Length; index++)
        {
        }
    }

    #region PtrToStructure
    /// <summary>
    /// Wraps the framework method to read the managed elements from pointer
    /// </summary>
    /// <param name="pointer">Pointer where elements are stored sequentially</param>
    /// <param name="structureType">The data type that is expected to be contained in the memory pointed at by <paramref name="pointer"/></param>
    /// <returns></returns>
    private ValueType ReadStruct(IntPtr pointer, Type structureType)
    {
        if (structureType == null)
        {
            throw new ArgumentNullException("structureType");
        }

        return (ValueType)System.Runtime.InteropServices.Marshal.PtrToStructure(pointer, structureType);
    }
    #endregion

    #region PtrToStructure
    /// <summary>
    /// This method will not expose the framework method. It will iterate over the elements
    /// of given structure and will pull the data from memory at the run-time accordingly. 
    /// </summary>
    /// <param name="structure">Structure that represent the memory layout</param>
    /// <param name="pointer">Pointer to read the elements from</param>
    /// <returns></returns>
    private ValueType ReadStructFields(IntPtr pointer, ValueType structure)
    {
        int index;
        System.Reflection.FieldInfo field;
        System.Type structureType;
        object varient;
        uint varientLength;
        int elementSize;
        System.Collections.ArrayList list = null;
        System.Type elementType = null;
        int elementSize1;
        int val;
        System.Array values;

        object structobject = structure;
        System.Type type1 = structure.GetType();
        System.IntPtr ptr = new System.IntPtr(pointer.ToInt64());

        System.Reflection.FieldInfo[] fields = type1.GetFields();
        varientLength = 0;

        #region Description
        /* Iterate over the elements of given layout to read the value*/
        #endregion
        for (index = 0; index < fields.Length; index++)
        {
            field = fields[index];
            structureType = field.FieldType;
            
            #region Description
            /* If the element is the varient length element, treaded different than 
             * other elemnets
             * */
            #endregion
            if (structureType == typeof(uint))
            {
                varient = System.Runtime.InteropServices.Marshal.PtrToStructure(ptr, structureType);
                field.SetValue(structobject, varient, System.Reflection.BindingFlags.Public, null, System.Globalization.CultureInfo.InvariantCulture);
                varientLength = (uint)varient;
                ptr = new System.IntPtr(ptr.ToInt64() + System.Runtime.InteropServices.Marshal.SizeOf(structureType));
            }
            #region Description
            /* If the element is an array and not the varient length element, treat it different
             * from other elements
             * */
            #endregion
            else if (structureType.IsArray)
            {
                elementType = structureType.GetElementType();
                elementSize1 = System.Runtime.InteropServices.Marshal.SizeOf(elementType);
                list = new System.Collections.ArrayList();
                for (val = 0; val < (long)varientLength; val++)
                {
                    object value;
                    value = null;
                    value = System.Runtime.InteropServices.Marshal.PtrToStructure(ptr, elementType);
                    list.Add(value);
                    ptr = new System.IntPtr(ptr.ToInt64() + elementSize1);
                }
                values = list.ToArray(elementType);
                field.SetValue(structobject, values, System.Reflection.BindingFlags.Instance, null, System.Globalization.CultureInfo.InvariantCulture);
            }
            #region Description
            /* This part is the default method to serialize any other kind of structure
             * */
            #endregion
            else
            {
                object value;
                value = System.Runtime.InteropServices.Marshal.PtrToStructure(ptr, field.FieldType);
                field.SetValue(structobject, value, System.Reflection.BindingFlags.Public, null, System.Globalization.CultureInfo.InvariantCulture);
                elementSize = System.Runtime.InteropServices.Marshal.SizeOf(structureType);
                ptr = new System.IntPtr(ptr.ToInt64() + elementSize);
            }
        }
        structure = (ValueType)structobject;
        return structure;
    }
    #endregion

    #region ToDevice
    /// <summary>
    /// Converts a point from logical units to device units of the graphics surface
    /// </summary>
    /// <param name="point">
    /// Point to convert from logical to device units
    /// </param>
    /// <returns></returns>
    private PointF ToDevicePoint( PointF point )
    {
        Point ptInt;
        NativePoint[] cc0;
        ptInt = Point.Truncate(point);
        cc0 = new NativePoint[1]{NativePoint.amgg(ptInt)};
        GdiNative.LPtoDP(GetDeviceContext().aawh(), cc0, 1);
        ptInt = NativePoint.amgf(cc0[0]);
        
        return ptInt;
    }

    /// <summary>
    /// Converts a rectangle from logical units to device units of the graphics surface
    /// </summary>
    /// <param name="rect">
    /// Rectangle to convert from logical to device units
    /// </param>
    /// <returns></returns>
    public RectangleF ToDeviceRectangle( RectangleF rect )
    {
        RectangleF rect0 = RectangleF.Empty;
        rect0.Location = ToDevicePoint( rect.Location );
        rect0.Width = ToDeviceWidth(rect.Width);
        rect0.Height = ToDeviceHeight( rect.Height );
        
        return rect0;
    }
    
    private float ToDeviceX( float inch )
    {
        Point p;
        Point ptInt;
        NativePoint[] points;
        p = new Point((int)inch, (int)inch);
        points = new NativePoint[] { NativePoint.amgg( p ) };
        GdiNative.LPtoDP(GetDeviceContext().aawh(), points, 1);
        ptInt = NativePoint.amgf(points[0]);

        return ptInt.X;
    }

    private float ToDeviceY( float inch )
    {
        Point p;
        Point ptInt;
        NativePoint[] ptsInt;
        p = new Point((int)inch, (int)inch);
        ptsInt = new NativePoint[] {NativePoint.amgg(p) };
        GdiNative.LPtoDP(GetDeviceContext().aawh(), ptsInt, 1);
        ptInt = NativePoint.amgf(ptsInt[0]);

        return ptInt.Y;
    }

    /// <summary>
    /// Converts a horizontal length from logical units to device units
    /// </summary>
    /// <param name="point">
    /// Length to convert
    /// </param>
    /// <returns></returns>
    private float ToDeviceWidth( float point )
    {
        PointF pt;
        pt = new PointF(point, point);
        PointF cPnt = ToDevicePoint( pt );
        PointF cEmpty = ToDevicePoint( PointF.Empty );
        float cPnt_X = cPnt.X - cEmpty.X;
        return cPnt_X;
    }

    /// <summary>
    /// Converts a vertical length from logical units to device units
    /// </summary>
    /// <param name="point">
    /// Length to convert
    /// </param>
    /// <returns></returns>
    private float ToDeviceHeight( float point )
    {
        PointF pt;

        pt = new PointF( point, point );
        PointF cPnt = ToDevicePoint( pt );
        PointF cEmpty = ToDevicePoint( PointF.Empty );
        float cPnt_Y = cPnt.Y - cEmpty.Y;
        return cPnt_Y;
    }
    #endregion

    #region ToLogical
    /// <summary>
    /// Converts a point from device units to logical units of the graphics surface
    /// </summary>
    /// <param name="point">
    /// Point to convert from device to logical units
    /// </param>
    /// <returns></returns>
    private PointF ToLogicalPoint( PointF point )
    {
        Point ptInt;
        NativePoint[] cc0;
        ptInt = Point.Truncate(point);
        cc0= new NativePoint[1]{NativePoint.amgg(ptInt)};
        GdiNative.DPtoLP(GetDeviceContext().aawh(), cc0, 1);
        ptInt = NativePoint.amgf(cc0[0]);
        
        return ptInt;
    }

    /// <summary>
    /// Converts a horizontal length from device units to logical units
    /// </summary>
    /// <param name="point">
    /// Length to convert
    /// </param>
    /// <returns></returns>
    private float ToLogicalWidth(float point)
    {
        PointF pt;

        pt = new PointF( point, point );
        PointF cPnt = ToLogicalPoint( pt );
        PointF cEmpty = ToLogicalPoint( PointF.Empty );
        float cPnt_X = cPnt.X - cEmpty.X;
        return cPnt_X;
    }

    /// <summary>
    /// Converts a vertical length from device units to logical units
    /// </summary>
    /// <param name="point">
    /// Length to convert
    /// </param>
    /// <returns></returns>
    private float ToLogicalHeight(float point)
    {
        PointF pt;

        pt = new PointF(point, point);
        PointF cPnt = ToLogicalPoint(pt);
        PointF cEmpty = ToLogicalPoint(PointF.Empty);
        float cPnt_Y = cPnt.Y - cEmpty.Y;
        return cPnt_Y;
    }

    /// <summary>
    /// Converts a rectangular boundaries from device units to logical units of the 
    /// graphing surface
    /// </summary>
    /// <param name="rect">
    /// Rectangular boundaries to convert from device to logical units
    /// </param>
    /// <returns></returns>
    private RectangleF ToLogicalRectangle(RectangleF rect)
    {
        RectangleF rect0 = RectangleF.Empty;
        rect0.Location = ToLogicalPoint(rect.Location);
        rect0.Width = ToLogicalWidth(rect.Width);
        rect0.Height = ToLogicalHeight(rect.Height);
        
        return rect0;
    }

    #endregion

    /// <summary>
    /// Reads four integers and returns them as a rectangle record
    /// </summary>
    private RecordUtil ReadRectangle(byte[] array, ref int curPos)
    {
        int size;
        int left;
        int top;
        int right;
        int bottom;

        if (array == null)
        {
            throw new ArgumentNullException("array");
        }

        size = ohm;

        left = BitConverter.ToInt32(array, curPos);
        curPos = curPos + size;
        top = BitConverter.ToInt32(array, curPos);
        curPos = curPos + size;
        right = BitConverter.ToInt32(array, curPos);
        curPos = curPos + size;
        bottom = BitConverter.ToInt32(array, curPos);
        curPos = curPos + size;

        return new RecordUtil(left, top, right, bottom);
    }

    /// <summary>
    /// Reads an integer array
    /// </summary>
    /// <param name="array"></param>
    /// <param name="length"></param>
    /// <param name="startIndex"></param>
    /// <returns></returns>
    private int[] ReadInt32Array(byte[] array, int length, ref int startIndex)
    {
        int[] integers;

        int index;

        int val;

        if (array == null)
        {
            throw new ArgumentNullException("array");
        }

        integers = new int[length];

        val = 0;

        for (index = 0; index < length; index++)
        {
            val = BitConverter.ToInt32(array, startIndex);
            startIndex = startIndex + ohm;
            integers[index] = val;
        }

        return integers;
    }

    /// <summary>
    /// Reads an array of <see cref="Point"/> from the given bytes and maps
    /// them to device units where required
    /// </summary>
    /// <param name="array"></param>
    /// <param name="points"></param>
    /// <param name="startIndex"></param>
    /// <param name="wide"></param>
    /// <returns></returns>
    private Point[] ReadPointArray(byte[] array, int points, ref int startIndex, bool wide)
    {
        Point[] cords;

        int index;

        Point point;

        int x;
        int y;

        if (array == null)
        {
            throw new ArgumentNullException("array");
        }

        index = 0;

        cords = new Point[points];

        while (index < points)
        {
            x = ReadInt(array, ref startIndex, wide);
            y = ReadInt(array, ref startIndex, wide);

            point = new Point(x, y);

            if (!wide || (GetDeviceContext().aawm().Width > 1f && points > 1360))
            {
                cords[index] = Point.Truncate(ToDevicePoint(point));
            }
            else
            {
                cords[index] = Point.Truncate(point);
            }

            index++;
        }

        return cords;
    }

    /// <summary>
    /// Reads a 32bit integer, or a 16bit one when <paramref name="wide"/> is false, from given array
    /// </summary>
    /// <param name="array"></param>
    /// <param name="startIndex"></param>
    /// <param name="wide"></param>
    /// <returns></returns>
    private int ReadInt(byte[] array, ref int startIndex, bool wide)
    {
        int integer;

        if (array == null)
        {
            throw new ArgumentNullException("array");
        }

        if (wide)
        {
            integer = BitConverter.ToInt32(array, startIndex);
        }
        else
        {
            integer = BitConverter.ToInt16(array, startIndex);
        }

        startIndex = startIndex + (wide ? ohm : ohn);

        return integer;
    }
    #endregion
}
