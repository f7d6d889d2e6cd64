/*
 * Replays individual metafile records onto a drawing surface. Each Render method reads a record's
 * fixed part from unmanaged memory with ReadStructure. It then finds variable-length data, such as
 * bitmap bits, masks, text and spacing, by adding an offset field, reduced by 2 * DataSizes.qaa,
 * to the record's own address. Drawing goes through qal() or through native GDI calls on the
 * handle from GetDeviceContext().aehe(). RenderDrawString and RenderFillTexture draw nothing; they
 * store a font holder or texture brush in the aehd() table under the record's index, and the last
 * font built is kept in qaz, which RenderDrawText prefers, so font records must be replayed before
 * the text records that should use them.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Collections;
using System.Globalization;
using LanvoDex.Native;
using LanvoDex.Graphics;

internal partial class MetafileRecordPlayer : DataSizes {

    private void RenderDrawImageRecord(IntPtr record)
    {

        //首先获得记录得数据

        DrawImageRecord data = (DrawImageRecord)ReadStructure(record, typeof(DrawImageRecord));

        //记录相关数据得指针
        Int32 offset = data.arpa;
        // The stored offset is reduced by 2 * DataSizes.qaa before being added to the record's
        // address; every offset field in this class gets the same adjustment, so bitsPtr points at
        // the structure read as ISegmentSource.
        offset -= 2 * DataSizes.qaa;
        IntPtr bitsPtr = new IntPtr(record.ToInt64() + offset);
        //获得图片数据

        ISegmentSource header = (ISegmentSource)ReadStructure(bitsPtr, typeof(ISegmentSource));

        //获得图片数据大小

        Int32 infoSize = data.arpc;

        // DrawRasterImage receives both sizes together with record and bitsPtr and builds the
        // image from that memory, so these must match the record's layout.
        UInt32 bitsSize = data.arpd;

        //输出区域

        Rectangle destRect = new Rectangle(data.arow, data.arox, data.aroy, data.aroz);

        //原始区域

        Rectangle srcRect = new Rectangle(data.arou, data.arov, data.arpg, data.arph);

        // __n4fc82b26aecb47d2868c4efb returns a RectangleF, and Rectangle.Truncate drops the
        // fractions toward zero, e.g. an X of 10.7 becomes 10 and a width of -3.9 becomes -3.
        srcRect = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(srcRect));

        destRect = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destRect));

        //画图

        DrawRasterImage(infoSize, bitsSize, record, bitsPtr, srcRect, destRect, (RASTER_CODE)data.TextColor, data.arpe);

    }

    private void RenderDrawImagePoints(IntPtr record)
    {

        //首先获得记录得数据

        DrawImagePointsRecord data = (DrawImagePointsRecord)ReadStructure(record, typeof(DrawImagePointsRecord));

        //记录相关数据得指针
        Int32 offset = data.arpt;
        // Same offset adjustment as in RenderDrawImageRecord; the offset and size fields just sit
        // at different places in this record type.
        offset -= 2 * DataSizes.qaa;
        IntPtr bitsPtr = new IntPtr(record.ToInt64() + offset);
        //获得图片数据

        ISegmentSource header = (ISegmentSource)ReadStructure(bitsPtr, typeof(ISegmentSource));

        //获得图片数据大小

        Int32 infoSize = data.arpv;

        UInt32 bitsSize = data.arpw;

        //输出区域

        Rectangle destRect = new Rectangle(data.arpo, data.arpp, data.arpl, data.arpm);



        //原始区域

        Rectangle srcRect = new Rectangle(data.arpj, data.arpk, data.arpl, data.arpm);


        // srcRect and destRect take their width and height from the same fields, arpl and arpm, so
        // before this transform they differ only in position.
        srcRect = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(srcRect));

        destRect = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destRect));

        //画图

        DrawRasterImage(infoSize, bitsSize, record, bitsPtr, srcRect, destRect, data.arpn, data.arps);
    
    }

    private void RenderDrawImageRect(IntPtr record)
    {

        //首先获得记录得数据

        DrawImageRectRecord data = (DrawImageRectRecord)ReadStructure(record, typeof(DrawImageRectRecord));

        //记录相关数据得指针
        Int32 offset = data.arqi;
        // Same offset adjustment as the other image records.
        offset -= 2 * DataSizes.qaa;
        IntPtr bitsPtr = new IntPtr(record.ToInt64() + offset);
        //获得图片数据

        ISegmentSource header = (ISegmentSource)ReadStructure(bitsPtr, typeof(ISegmentSource));

        //获得图片数据大小

        Int32 infoSize = data.arqk;

        UInt32 bitsSize = data.arql;

        //输出区域

        Rectangle destRect = new Rectangle(data.arqd, data.arqe, data.arqm, data.arqn);



        //原始区域

        Rectangle srcRect = new Rectangle(data.arpy, data.arpz, data.arqa, data.arqb);


        // Here the source size (arqa, arqb) and destination size (arqm, arqn) come from separate
        // fields, so the drawn image can be stretched or shrunk.
        srcRect = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(srcRect));

        destRect = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destRect));

        //画图

        DrawRasterImage(infoSize, bitsSize, record, bitsPtr, srcRect, destRect, data.arqc, data.arqh);


    }

    private void RenderDrawCachedImage(IntPtr record)
    {

        // Reads an image and a mask from two offsets in the same record and builds destination,
        // source and mask rectangles that share the width and height fields arqr and arqs; the
        // image is drawn with qal().xpk, and both bitmaps are disposed before returning.
        DrawCachedImageRecord data = (DrawCachedImageRecord)ReadStructure(record, typeof(DrawCachedImageRecord));

        //记录相关数据得指针
        Int32 offset = data.arqz;
        offset -= 2 * DataSizes.qaa;
        IntPtr bitsPtr = new IntPtr(record.ToInt64() + offset);
        //获得图片数据大小

        Int32 infoSize = data.arrb;

        UInt32 bitsSize = data.arrc;

        //图片

        Bitmap image = null;

        // The bitmap is only decoded when both sizes are positive; otherwise image stays null and
        // the drawing step is skipped, though the extent below is still reported.
        if (infoSize > 0 && bitsSize > 0)
        {
            image = __n4fc82b26aecb47d2868c4efb(infoSize, bitsSize, record, bitsPtr, data.arqy);
        }

        //遮罩数据的指针
        offset = data.arrg;
        offset -= 2 * DataSizes.qaa;
        IntPtr maskPtr = new IntPtr(record.ToInt64() + offset);

        ISegmentSource maskHeader = (ISegmentSource)ReadStructure(maskPtr, typeof(ISegmentSource));

        Int32 maskInfoSize = data.arri;

        UInt32 maskBitsSize = data.arrj;

        //遮罩

        Bitmap mask = null;

        //存在遮罩

        if (maskInfoSize > 0 && maskBitsSize > 0)
        {
            // The mask is decoded with the constant 1 where the image passes data.arqy.
            mask = __n4fc82b26aecb47d2868c4efb(maskInfoSize, maskBitsSize, record, maskPtr, 1);
        }

        //输出区域

        Rectangle destRect = new Rectangle(data.arqp, data.arqq, data.arqr, data.arqs);



        //原始区域

        Rectangle srcRect = new Rectangle(data.arqu, data.arqv, data.arqr, data.arqs);



        //遮罩区域

        Rectangle maskRect = new Rectangle(data.arrd, data.arre, data.arqr, data.arqs);


        destRect = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destRect));

        srcRect = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(srcRect));

        maskRect = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(maskRect));

        // A transformed destination with positive height passes its top Y and height to
        // GetBrushStore().tnb; a zero or negative height skips this.
        if (destRect.Height > 0)
        {
            Point location = destRect.Location;
            PointSizeF extent = new PointSizeF((float)location.Y, (float)destRect.Height);
            GetBrushStore().tnb(extent);
        }

        // The bitmap is disposed right after xpk returns, so each cached-image record decodes its
        // own copy.
        if (image != null)
        {
            //画图
            qal().xpk(image, GetDeviceContext().aehi(), srcRect.IsEmpty ? (RectangleF)destRect : (RectangleF)destRect, srcRect, (uint)data.arqt);
            //释放图片资源
            image.Dispose();
        }
        if (mask != null)
        {
            mask.Dispose();
        }


    }

    private void RenderDrawString(IntPtr record)
    {


        //记录数据
        DrawStringRecord data = (DrawStringRecord)ReadStructure(record, typeof(DrawStringRecord));


        // StripArgumentList removes everything from the first '(' on, so the family name passed to
        // Font carries no parenthesised suffix.
        string familyName = StripArgumentList(data.arrz.arrx);
        float size = data.arrz.arrk;

        //字体

        size = __n4a44dc15364204a80fe80e90(size);

        // The converted size is checked before any font is built; a zero or negative size returns
        // here, leaving qaz and the font table unchanged.
        if (size <= 0)
        {
            return;
        }

        FontStyle style = FontStyle.Regular;

        if (data.arrz.arrp)
        {

            style |= FontStyle.Italic;
        }
        // Only a weight above 600 gives Bold, e.g. 700 is bold and 600 stays regular.
        if ((int)data.arrz.arro > 600)
        {
            style |= FontStyle.Bold;
        }

        if (data.arrz.arrr)
        {
            style |= FontStyle.Strikeout;
        }
        if (data.arrz.arrq)
        {
            style |= FontStyle.Underline;
        }

        Font myFont = null;

        // An ArgumentException with exactly that message makes the constructor run again with
        // Italic as the only style; any other ArgumentException leaves myFont null, and that null
        // is what qaz and the holder then receive.
        try
        {
            myFont = new Font(familyName, size, style);

        }
        catch (ArgumentException exception)
        {

            if (exception.Message == "无法创建 GDI+ 所需的 FontFamily。")
            {

                myFont = new Font(familyName, size, FontStyle.Italic);
            }

        }


        // qaz keeps the most recent font from this method; RenderDrawText uses it in preference to
        // the device context's font.
        qaz = myFont;

        FontHolder holder = new FontHolder(myFont, data.arrz);

        // The holder keeps both the Font and the raw font data from the record and is stored in
        // the aehd() table under the record's own index.
        int index = data.arry;

        //添加字体 
        GetDeviceContext().aehd().amfh((Object)holder, index);


    }




    private void RenderDrawText(IntPtr record, Boolean isUnicode)
    {

        //获得数据

        DrawTextRecord data = (DrawTextRecord)ReadStructure(record, typeof(DrawTextRecord));



        //记录区域

        RectangleF bounds = BoundingBox3.ToRectangleF(data.arsa);



        //原点

        PointF origin = EmfPointConverter.arjj(data.arse.arsf);



        // For an origin with negative Y and non-negative X, aehg is called with the negated aehw()
        // value before the origin is moved to device space.
        if (origin.Y < 0 && origin.X >= 0)
        {


            GetDeviceContext().aehg(-1 * GetDeviceContext().aehw());



        }

        // TransformPointToDevice truncates the origin and maps it with LPtoDP, so deviceOrigin
        // holds whole numbers.
        PointF deviceOrigin = TransformPointToDevice(origin);

        //字符数
        int charCount = data.arse.arsg;

        //计算字符串的指针
        int offset = data.arse.arsh - 2 * DataSizes.qaa;
        IntPtr textPtr = new IntPtr(record.ToInt64() + offset);

        //计算字符串的长度
        int byteCount;
        // Unicode text uses two bytes per character, e.g. 5 characters read 10 bytes; otherwise
        // one byte per character is copied.
        if (isUnicode)
        {
            byteCount = charCount * 2;
        }
        else
        {
            byteCount = charCount;
        }

        Byte[] textBytes = new Byte[byteCount];
        Marshal.Copy(textPtr, textBytes, 0, byteCount);

        //字符间距
        Single[] spacing = null;

        // Spacing is read only when its offset field is positive: one Int32 per character, each
        // converted through qbd to a float, e.g. 3 characters read 12 bytes into 3 floats.
        if (data.arse.arsk > 0)
        {
            offset = data.arse.arsk - 2 * DataSizes.qaa;

            //成员指针
            IntPtr spacingPtr = new IntPtr(record.ToInt64() + offset);
            Int32[] rawSpacing = new Int32[charCount];

            Marshal.Copy(spacingPtr, rawSpacing, 0, charCount);
            Int32 count = rawSpacing.Length;
            spacing = new float[count];
            for (int index = 0; index < count; index++)
            {

                spacing[index] = qbd((Single)rawSpacing[index]);
            }
        }

        //创建字符串
        string text = string.Empty;
        if (isUnicode)
        {
            text = Encoding.Unicode.GetString(textBytes);
        }
        else
        {
            // Non-Unicode bytes are decoded as UTF-8.
            text = Encoding.UTF8.GetString(textBytes);
        }

        // Returning here happens before the StringFormat exists, so nothing needs disposing on
        // this path.
        if (text == null || text.Length == 0)
        {
            return;
        }

        //字体
        Font textFont;
        if (qaz == null)
        {
            textFont = GetDeviceContext().aehh();
        }
        else
        {
            textFont = qaz;
        }

        DeviceContextState state = __n4a44dc15364204a80fe80e90(textFont);

        //格式
        PointF location = deviceOrigin;
        // BuildStringFormat may move location through ref; bounds then takes that location while
        // keeping the width and height from the record.
        StringFormat format = BuildStringFormat(text, state, ref location);
        bounds.Location = location;

        ETO options = (ETO)data.arse.arsi;

        // With neither OPAQUE nor CLIPPED set, text may run outside bounds and never wraps or
        // trims; otherwise NoClip is cleared so output is cut at bounds, and OPAQUE first fills
        // bounds with the aehs() colour.
        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
        {
            //设置超界标志
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }
        else
        {
            BoundingBox3.ToRectangleF(data.arse.arsj);

            format.FormatFlags &= ~StringFormatFlags.NoClip;

            if ((options & ETO.OPAQUE) != 0)
            {
                //填充背景
                Brush background = new SolidBrush(GetDeviceContext().aehs());
                try
                {
                    qal().xpk(background, new RectangleF[] { bounds });
                }
                finally
                {
                    //释放资源
                    if (background != null)
                    {
                        ((IDisposable)background).Dispose();
                    }
                }
            }
        }

        // Glyph-index text is rewritten by EncodeTextForFont so each character becomes the value
        // from the font's glyph map.
        if ((options & ETO.GLYPH_INDEX) != 0 && textFont != null)
        {
            //更改字符
            text = EncodeTextForFont(text, textFont);
        }

        if ((options & ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        // Text that is only whitespace skips drawing, the layout report and the native call, but
        // still reaches the Dispose of format below.
        if (!string.IsNullOrEmpty(text.Trim()))
        {

            //画文本
            DrawTextLines(text, format, bounds, state, spacing);

            // Like RenderDrawCachedImage, a positive height reports top Y and height, here as a
            // LayoutBox to GetPenStore().abze.
            if (bounds.Height > 0)
            {
                PointF top = bounds.Location;
                LayoutBox box = new LayoutBox(top.Y, bounds.Height);
                GetPenStore().abze(box);
            }

            // When the lowest bit of aehq() is set, the text is also sent to native ExtTextOut at
            // the record's reference point with its options, rectangle and spacing pointer, and
            // the BOOL result goes to DataSizes.qam.
            if (((int)GetDeviceContext().aehq() & 1) > 0)
            {
                offset = data.arse.arsk - 2 * DataSizes.qaa;
                IntPtr spacingPtr = new IntPtr(record.ToInt64() + offset);
                EmfPointConverter reference = data.arse.arsf;
                bool result = GdiNative.ExtTextOut(GetDeviceContext().aehe(), reference.arjg, reference.arjh, data.arse.arsi, ref data.arse.arsj, text, charCount, spacingPtr);
                DataSizes.qam(result);
            }
        }

        //释放资源
        format.Dispose();

    }

    private void RenderFillTexture(IntPtr record)
    {


        Rectangle5 data = (Rectangle5)ReadStructure(record, typeof(Rectangle5));


        //存储图片得地址
        int offset = data.arsn;
        offset -= 2 * DataSizes.qaa;
        IntPtr bitsPtr = new IntPtr(record.ToInt64() + offset);



        ISegmentSource header = (ISegmentSource)ReadStructure(bitsPtr, typeof(ISegmentSource));

        int infoSize = data.arsp;

        //图片数据大小 
        UInt32 bitsSize = data.arsq;

        // Math.Abs keeps the height non-negative even when header.arob is stored negative, e.g.
        // -32 gives 32.
        Rectangle imageRect = new Rectangle(0, 0, header.aroa, Math.Abs(header.arob));


        //复制图像
        Bitmap image = __n4fc82b26aecb47d2868c4efb(infoSize, bitsSize, record, bitsPtr, data.arsm);

        // The brush is only created when decoding returns a bitmap; it is handed to the table
        // under index arsl and not disposed here.
        if (image != null)
        {
            TextureBrush brush = new TextureBrush(image);
            int index = data.arsl;

            //添加
            GetDeviceContext().aehd().amfh((Object)brush, index);
        }



    }

    /// <summary>
    /// The record's integer value goes unchanged to SetStretchBltMode on the device context handle.
    /// </summary>
    private void RenderStretchMode(IntPtr record)
    {

        //获得数据

        IntValueRecord data = (IntValueRecord)ReadStructure(record, typeof(IntValueRecord));


        //设置拉伸模式
        GdiNative.SetStretchBltMode(GetDeviceContext().aehe(), data.arjt);
    }

    /// <summary>
    /// The record's integer value goes unchanged to SetLayout on the device context handle.
    /// </summary>
    private void RenderSetLayout(IntPtr record)
    {

        //获得数据

        IntValueRecord data = (IntValueRecord)ReadStructure(record, typeof(IntValueRecord));


        //设置布局
        GdiNative.SetLayout(GetDeviceContext().aehe(), data.arjt);



    }

    /// <summary>
    /// Both points are the same device point, so xpg receives a zero-length line; the pen is
    /// disposed in finally even if drawing throws.
    /// </summary>
    private void RenderDrawLine(IntPtr record)
    {


        //获取数据
        DrawLineRecord data = (DrawLineRecord)ReadStructure(record, typeof(DrawLineRecord));


        // FromWin32 reads the integer as 0x00BBGGRR, e.g. 0x0000FF gives red.
        Color color = ColorTranslator.FromWin32((Int32)data.arss);

        //坐标
        PointF point = TransformPointToDevice(EmfPointConverter.arjj(data.arsr));

        PointF[] points = new PointF[]{

                                              point,

                                              point

                                      };
        Pen pen = new Pen(color);

        try
        {
            //画图
            qal().xpg(pen, points);
        }
        finally
        {
            //释放资源
            if (pen != null)
            {
                ((IDisposable)pen).Dispose();
            }

        }

    }



    /// <summary>
    /// Only the device context handle is used; the record's contents are not read.
    /// </summary>
    private void RenderSetMetaRegion(IntPtr record)
    {

        GdiNative.SetMetaRgn(GetDeviceContext().aehe());

    }

    /// <summary>
    /// Builds a Type0 CompositeFont at the font's size, resets it, then replaces each character
    /// code with the Tertiary value of the SortKey that the glyph map's acbc returns, so the result
    /// has the same length as the input.
    /// </summary>
    private string EncodeTextForFont(string text, Font font )
    {



        CompositeFont compositeFont = new CompositeFont(font, font.Size, CompositeFontType.Type0);
        ((IFontContext)compositeFont).Reset();

        FontGlyphMap glyphMap = compositeFont.tof();

        //得到字符缓冲区
        string result = string.Empty;

        for (int index = 0; index < text.Length; index++)
        {
            char character = text[index];
            SortKey key = glyphMap.acbc((Int32)character);

            //合并数据

            result += ((Char)key.Tertiary);

        }


        return result;
    }

    /// <summary>
    /// Cuts at the first '(' and trims, e.g. "Arial (Bold)" gives "Arial"; a name with no '(' or
    /// starting with '(' is returned untrimmed.
    /// </summary>
    private string StripArgumentList(string name)
    {

        Int32 index = name.IndexOf('(');

        if (index > 0)
        {
            name = name.Substring(0, index);
            name = name.Trim();
        }

        return name;

    }

    private void ScanRecordPayload(Byte[] payload, EmfPlusRecordType recordType )
    {


        for (Int32 index = 0; index < payload.Length; index++)
        {
        }


    }




    ///<summary>

    ///根据结构体或对象类型转换指针指向的内存的内容

    ///</summary>

    private ValueType ReadStructure(IntPtr pointer, Type structureType)
    {

        // A null type throws before any memory is read; callers cast the boxed result back to the
        // struct type they asked for.
        if (structureType == null)
        {

            throw new ArgumentNullException("7AIE##WNPM|UDCWJV}U{");
        }
        return (ValueType)Marshal.PtrToStructure(pointer, structureType);
    }

    /// <summary>
    /// Reads public fields one after another from consecutive memory, advancing by Marshal.SizeOf
    /// of each; the last UInt32 field read sets the element count for the array fields that follow,
    /// e.g. a UInt32 of 3 then an Int16[] reads three shorts and advances 6 bytes, and an array
    /// before any UInt32 gets zero elements.
    /// </summary>
    private ValueType ReadStructureFields(IntPtr pointer, ValueType value)
    {


        object boxed = value;

        FieldInfo field;

        Type fieldType;

        Type elementType;


        int size;


        Type valueType = value.GetType();

        IntPtr current = new IntPtr(pointer.ToInt64());

        FieldInfo[] fields = valueType.GetFields();


        uint arrayLength = 0;
        for (int index = 0, count = fields.Length; index < count; index++)
        {
            field = fields[index];
            fieldType = field.FieldType;

            ///先判断字段是否为数组,如为数组的话,则读取数组
            if (fieldType.IsArray)
            {
                elementType = fieldType.GetElementType();

                ///计算其长度
                size = Marshal.SizeOf(elementType);
                ArrayList items = new ArrayList();

                for (UInt32 item = 0; item < arrayLength; item++)
                {
                    object obj = null;
                    obj = Marshal.PtrToStructure(current, elementType);
                    items.Add(obj);
                    current = new IntPtr(current.ToInt64() + size);
                }

                Array array;
                array = items.ToArray(elementType);

                field.SetValue(boxed, array, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
                continue;
            }


            //根据结构体的成员类型,直接读取相应的值
            object fieldValue = Marshal.PtrToStructure(current, fieldType);
            field.SetValue(boxed, fieldValue, BindingFlags.Public, null, CultureInfo.InvariantCulture);

            //如为无符号整数,则记录下其中的数值作为后续数组的长度
            if (fieldType == typeof(System.UInt32))
            {
                arrayLength = (UInt32)fieldValue;
            }


            //计算结构体的下一个成员地址
            size = Marshal.SizeOf(fieldType);
            current = new IntPtr(current.ToInt64() + size);
        }
        return (ValueType)boxed;
    }

    /// <summary>
    /// Truncates before mapping, e.g. (10.9, -3.2) becomes (10, -3), runs LPtoDP on that single
    /// point, and returns the device Point as a PointF with whole-number coordinates.
    /// </summary>
    private PointF TransformPointToDevice(PointF logicalPoint)
    {


        Point point = Point.Truncate(logicalPoint);

        EmfPointConverter[] points = new EmfPointConverter[] { EmfPointConverter.arjj(point) };


        //转换点的坐标

        GdiNative.LPtoDP(GetDeviceContext().aehe(), points, 1);
        point = EmfPointConverter.arji(points[0]);




        return point;
    }

}
