internal partial class MetafileRenderer3 : MetafileRenderContext
{
    /// <summary>
    /// Reads the record as a BitmapRecord and hands its embedded DIB to DrawRasterImage, with both
    /// rectangles mapped to device units and truncated to whole pixels; rectangle2 is passed before
    /// rectangle.
    /// </summary>
    private void DrawRasterBitsRecord(System.IntPtr record)
    {
        System.Type type = typeof(BitmapRecord);
        BitmapRecord bitmapRecord = (BitmapRecord)this.ReadStructure(record, type);
        int offset = bitmapRecord.amon;
        // The stored offset is subtracted by two ints, so record must point two ints past the
        // position the offset counts from; if IntSize is 4, an offset of 80 becomes 72 bytes from
        // record.
        offset -= 2 * MetafileRenderContext.IntSize;
        System.IntPtr bitmapInfo = new System.IntPtr(record.ToInt64() + offset);
        int dibFlags = bitmapRecord.amop;
        uint dibSize = bitmapRecord.amoq;
        // Width and height come from amol and amom here but from amot and amou for rectangle2, so
        // the two rectangles may differ in size.
        System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(bitmapRecord.amoj, bitmapRecord.amok, bitmapRecord.amol, bitmapRecord.amom);
        System.Drawing.Rectangle rectangle2 = new System.Drawing.Rectangle(bitmapRecord.amoh, bitmapRecord.amoi, bitmapRecord.amot, bitmapRecord.amou);
        // Truncate drops fractions after conversion, so a converted X of 10.7 becomes 10.
        rectangle2 = System.Drawing.Rectangle.Truncate(this.ConvertRectangleToDevice(rectangle2));
        rectangle = System.Drawing.Rectangle.Truncate(this.ConvertRectangleToDevice(rectangle));
        this.DrawRasterImage(dibFlags, dibSize, record, bitmapInfo, rectangle2, rectangle, (LanvoDex.Native.RASTER_CODE)bitmapRecord.amos, bitmapRecord.amor);
    }

    /// <summary>
    /// Works like DrawRasterBitsRecord but reads a RasterRecord, and both rectangles share the size
    /// amoy by amoz, so only their origins differ.
    /// </summary>
    private void DrawDibBitsRecord(System.IntPtr record)
    {
        System.Type type = typeof(RasterRecord);
        RasterRecord rasterRecord = (RasterRecord)this.ReadStructure(record, type);
        int offset = rasterRecord.ampg;
        offset -= 2 * MetafileRenderContext.IntSize;
        System.IntPtr bitmapInfo = new System.IntPtr(record.ToInt64() + offset);
        int dibFlags = rasterRecord.ampi;
        uint dibSize = rasterRecord.Tag;
        System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(rasterRecord.ampb, rasterRecord.ampc, rasterRecord.amoy, rasterRecord.amoz);
        System.Drawing.Rectangle rectangle2 = new System.Drawing.Rectangle(rasterRecord.amow, rasterRecord.amox, rasterRecord.amoy, rasterRecord.amoz);
        rectangle2 = System.Drawing.Rectangle.Truncate(this.ConvertRectangleToDevice(rectangle2));
        rectangle = System.Drawing.Rectangle.Truncate(this.ConvertRectangleToDevice(rectangle));
        this.DrawRasterImage(dibFlags, dibSize, record, bitmapInfo, rectangle2, rectangle, rasterRecord.ampa, rasterRecord.ampf);
    }

    /// <summary>
    /// Same path as the other DIB records, reading a DibStretchRecord whose two rectangles carry
    /// independent sizes.
    /// </summary>
    private void DrawDibStretchRecord(System.IntPtr record)
    {
        System.Type type = typeof(DibStretchRecord);
        DibStretchRecord stretchRecord = (DibStretchRecord)this.ReadStructure(record, type);
        int offset = stretchRecord.ampv;
        offset -= 2 * MetafileRenderContext.IntSize;
        System.IntPtr bitmapInfo = new System.IntPtr(record.ToInt64() + offset);
        int dibFlags = stretchRecord.ampx;
        uint dibSize = stretchRecord.ampy;
        System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(stretchRecord.ampq, stretchRecord.ampr, stretchRecord.ampz, stretchRecord.amqa);
        System.Drawing.Rectangle rectangle2 = new System.Drawing.Rectangle(stretchRecord.ampl, stretchRecord.ampm, stretchRecord.ampn, stretchRecord.ampo);
        rectangle2 = System.Drawing.Rectangle.Truncate(this.ConvertRectangleToDevice(rectangle2));
        rectangle = System.Drawing.Rectangle.Truncate(this.ConvertRectangleToDevice(rectangle));
        this.DrawRasterImage(dibFlags, dibSize, record, bitmapInfo, rectangle2, rectangle, stretchRecord.ampp, stretchRecord.ampu);
    }

    /// <summary>
    /// Builds up to two bitmaps from the record, one at the amqm offset and one at the amqt offset,
    /// then draws only the first through Owner().vbb.
    /// </summary>
    private void DrawTextOutRecord(System.IntPtr record)
    {
        System.Type type = typeof(TextOutRecord);
        TextOutRecord textOut = (TextOutRecord)this.ReadStructure(record, type);
        int offset = textOut.amqm;
        offset -= 2 * MetafileRenderContext.IntSize;
        System.IntPtr bitmapInfo = new System.IntPtr(record.ToInt64() + offset);
        int dibFlags = textOut.amqo;
        uint dibSize = textOut.amqp;
        System.Drawing.Bitmap bitmap = null;
        // A bitmap is built only when both the flags and the byte size are positive; otherwise it
        // stays null.
        if (dibFlags > 0 && dibSize > 0u)
        {
            bitmap = this.CreateBitmapFromDib(dibFlags, dibSize, record, bitmapInfo, textOut.amql);
        }

        offset = textOut.amqt;
        offset -= 2 * MetafileRenderContext.IntSize;
        bitmapInfo = new System.IntPtr(record.ToInt64() + offset);
        dibFlags = textOut.amqv;
        dibSize = textOut.amqw;
        System.Drawing.Bitmap maskBitmap = null;
        if (dibFlags > 0 && dibSize > 0u)
        {
            // The second DIB is built with 1 as the last argument, where the first uses amql.
            maskBitmap = this.CreateBitmapFromDib(dibFlags, dibSize, record, bitmapInfo, 1);
        }

        System.Drawing.Rectangle destinationRectangle = new System.Drawing.Rectangle(textOut.amqc, textOut.amqd, textOut.amqe, textOut.amqf);
        // Source and destination share the width and height amqe by amqf and differ only in
        // origin.
        System.Drawing.Rectangle sourceRectangle = new System.Drawing.Rectangle(textOut.amqh, textOut.amqi, textOut.amqe, textOut.amqf);
        destinationRectangle = System.Drawing.Rectangle.Truncate(this.ConvertRectangleToDevice(destinationRectangle));
        sourceRectangle = System.Drawing.Rectangle.Truncate(this.ConvertRectangleToDevice(sourceRectangle));

        // Rnw is given the converted top and height only when the height is positive, so empty or
        // inverted destinations skip it.
        if (destinationRectangle.Height > 0)
        {
            System.Drawing.Point location = destinationRectangle.Location;
            Dimensions2 dimensions = new Dimensions2((float)location.Y, (float)destinationRectangle.Height);
            this.Brush().rnw(dimensions);
        }

        // Without a main bitmap nothing is drawn, but the second bitmap is still disposed before
        // returning.
        if (bitmap == null)
        {
            maskBitmap?.Dispose();
            return;
        }
        this.Owner().vbb(bitmap, this.Gdi().abae(), (System.Drawing.RectangleF)destinationRectangle, (System.Drawing.RectangleF)sourceRectangle, (uint)textOut.amqg);
        bitmap.Dispose();

        if (maskBitmap != null)
        {
            maskBitmap.Dispose();
        }
    }

    /// <summary>
    /// Builds a System.Drawing.Font from the record's face name, height, and flags, and stores it
    /// both in oho, where DrawExtTextRecord reads it, and in the table under the record's Index.
    /// </summary>
    private void SelectFontRecord(System.IntPtr record)
    {
        System.Type type = typeof(IndexedAnchor);
        IndexedAnchor fontRecord = (IndexedAnchor)this.ReadStructure(record, type);
        // The face name is cut at its first '(' and trimmed, for example "Arial (TrueType)"
        // becomes "Arial".
        string text = this.TrimTextSuffix(fontRecord.Anchor.amrk);
        float size = fontRecord.Anchor.amqx;
        size = this.LogicalHeightMagnitude(size);
        // A non-positive height after LogicalHeightMagnitude ends the method, leaving oho and the
        // table unchanged.
        if (size <= 0f)
        {
            return;
        }

        System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
        if (fontRecord.Anchor.amrc)
        {
            fontStyle |= System.Drawing.FontStyle.Italic;
        }
        if (fontRecord.Anchor.amrd)
        {
            fontStyle |= System.Drawing.FontStyle.Underline;
        }
        if (fontRecord.Anchor.amre)
        {
            fontStyle |= System.Drawing.FontStyle.Strikeout;
        }
        // Only weights above 600 count as bold, so 600 stays regular and 700 is bold.
        if ((int)fontRecord.Anchor.amrb > 600)
        {
            fontStyle |= System.Drawing.FontStyle.Bold;
        }

        System.Drawing.Font font = null;
        try
        {
            font = new System.Drawing.Font(text, size, fontStyle);
        }
        catch (System.ArgumentException ex)
        {
            // Only one specific ArgumentException message leads to a retry with Italic style
            // alone; any other message leaves font null, and that null is still stored in oho and
            // in the table.
            if (ex.Message == LanvoDex.Actions.PdfNamedAction.b("", 2))
            {
                font = new System.Drawing.Font(text, size, System.Drawing.FontStyle.Italic);
            }
        }
        this.oho = font;
        FontHolder value = new FontHolder(font, fontRecord.Anchor);
        int index = fontRecord.Index;
        this.Gdi().aazz().ahvr(value, index);
    }

    /// <summary>
    /// Draws an ExtTextOut-style record: it reads the text and optional spacing from the record,
    /// chooses a font, builds a StringFormat from the ETO flags, and draws through
    /// DrawFormattedString; the unicode flag selects two bytes per character.
    /// </summary>
    private void DrawExtTextRecord(System.IntPtr record, bool unicode)
    {
        System.Type type = typeof(FrameInfo);
        FrameInfo frameInfo = (FrameInfo)this.ReadStructure(record, type);
        System.Drawing.RectangleF rectangleF = IntRectangle.ToRectangleF(frameInfo.Frame);
        System.Drawing.PointF pointF = PackedPoint.ToPointF(frameInfo.amrr.amrs);
        // A reference point with negative Y and non-negative X makes abac receive the negation of
        // abas().
        if (pointF.Y < 0f && pointF.X >= 0f)
        {
            this.Gdi().abac(-this.Gdi().abas());
        }

        System.Drawing.PointF devicePoint = this.ConvertPointToDevice(pointF);
        int charCount = frameInfo.amrr.amrt;
        int offset = frameInfo.amrr.amru - 2 * MetafileRenderContext.IntSize;
        System.IntPtr textPtr = new System.IntPtr(record.ToInt64() + offset);
        // Unicode text takes two bytes per character, so 5 characters read 10 bytes; otherwise one
        // byte each.
        int byteCount = unicode ? charCount * 2 : charCount;
        byte[] bytes = new byte[byteCount];
        System.Runtime.InteropServices.Marshal.Copy(textPtr, bytes, 0, byteCount);

        float[] widths = null;
        // An amrx of zero means no spacing array, and widths stays null.
        if (frameInfo.amrr.amrx > 0)
        {
            offset = frameInfo.amrr.amrx - 2 * MetafileRenderContext.IntSize;
            System.IntPtr spacingPtr = new System.IntPtr(record.ToInt64() + offset);
            int[] spacing = new int[charCount];
            // One int is read per character, and each is scaled to device units with
            // LogicalLengthX.
            System.Runtime.InteropServices.Marshal.Copy(spacingPtr, spacing, 0, charCount);
            widths = new float[spacing.Length];
            for (int i = 0; i < spacing.Length; i++)
            {
                widths[i] = this.LogicalLengthX((float)spacing[i]);
            }
        }

        string text;
        if (unicode)
        {
            text = System.Text.Encoding.Unicode.GetString(bytes);
        }
        else
        {
            // Non-Unicode bytes are decoded as UTF-8.
            text = System.Text.Encoding.UTF8.GetString(bytes);
        }
        // Empty text returns before a StringFormat is created, so nothing is left to dispose.
        if (text == null || text.Length == 0)
        {
            return;
        }

        System.Drawing.Font font;
        // The font last stored by SelectFontRecord takes precedence; abad() is used only when oho
        // is null.
        if (this.oho != null)
        {
            font = this.oho;
        }
        else
        {
            font = this.Gdi().abad();
        }

        LogFont2 logFont = this.ReadLogFont(font);
        System.Drawing.PointF location = devicePoint;
        // CreateTextStringFormat may adjust location, and the text rectangle then moves to that
        // adjusted point.
        System.Drawing.StringFormat stringFormat = this.CreateTextStringFormat(text, logFont, ref location);
        rectangleF.Location = location;
        LanvoDex.Native.ETO eto = (LanvoDex.Native.ETO)frameInfo.amrr.amrv;

        // With neither OPAQUE nor CLIPPED set, the text is allowed to overflow its rectangle
        // without wrapping or trimming.
        if ((eto & (LanvoDex.Native.ETO.OPAQUE | LanvoDex.Native.ETO.CLIPPED)) == 0)
        {
            stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.NoClip;
            stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.NoWrap;
            stringFormat.Trimming = System.Drawing.StringTrimming.None;
        }
        else
        {
            stringFormat.FormatFlags &= ~System.Drawing.StringFormatFlags.NoClip;
            // OPAQUE fills the whole text rectangle with abap() before the text is drawn over it.
            if ((eto & LanvoDex.Native.ETO.OPAQUE) != 0)
            {
                using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(this.Gdi().abap()))
                {
                    this.Owner().vbb(brush, new System.Drawing.RectangleF[]
                    {
                        rectangleF
                    });
                }
            }
        }

        // With GLYPH_INDEX set, each character is mapped through the font's glyph table before
        // drawing.
        if ((eto & LanvoDex.Native.ETO.GLYPH_INDEX) != 0 && font != null)
        {
            text = this.EncodeTextWithFont(text, font);
        }

        if ((eto & LanvoDex.Native.ETO.RTLREADING) != 0)
        {
            stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
        }

        // Text that is only whitespace is neither drawn nor passed to the native call.
        if (!string.IsNullOrEmpty(text.Trim()))
        {
            this.DrawFormattedString(text, stringFormat, rectangleF, logFont, widths);
            if (rectangleF.Height > 0f)
            {
                System.Drawing.PointF textLocation = rectangleF.Location;
                Bounds3 bounds = new Bounds3(textLocation.Y, rectangleF.Height);
                this.Pen().ytn(bounds);
            }
            // When bit 1 of abam() is set, the record is also replayed through the native
            // ExtTextOut on the abaa() handle, using the record's own reference point and the
            // spacing at the amrx offset; CheckLastError then receives its result.
            if (((int)this.Gdi().abam() & 1) > 0)
            {
                offset = frameInfo.amrr.amrx - 2 * MetafileRenderContext.IntSize;
                System.IntPtr spacingPtr = new System.IntPtr(record.ToInt64() + offset);
                PackedPoint reference = frameInfo.amrr.amrs;
                bool succeeded = NativeGdi.ExtTextOut(this.Gdi().abaa(), reference.amit, reference.Y, frameInfo.amrr.amrv, ref frameInfo.amrr.amrw, text, charCount, spacingPtr);
                MetafileRenderContext.CheckLastError(succeeded);
            }
        }
        stringFormat.Dispose();
    }

    /// <summary>
    /// Builds a bitmap from the record's DIB and, when that succeeds, stores a TextureBrush over it
    /// under the record's index; a null bitmap stores nothing.
    /// </summary>
    private void DrawTextureBrushRecord(System.IntPtr record)
    {
        System.Type type = typeof(TextureRecord);
        TextureRecord textureRecord = (TextureRecord)this.ReadStructure(record, type);
        int offset = textureRecord.amsa;
        offset -= 2 * MetafileRenderContext.IntSize;
        System.IntPtr bitmapInfo = new System.IntPtr(record.ToInt64() + offset);
        int dibFlags = textureRecord.amsc;
        uint dibSize = textureRecord.amsd;
        System.Drawing.Bitmap image = this.CreateBitmapFromDib(dibFlags, dibSize, record, bitmapInfo, textureRecord.amrz);
        if (image != null)
        {
            System.Drawing.TextureBrush value = new System.Drawing.TextureBrush(image);
            int index = textureRecord.amry;
            this.Gdi().aazz().ahvr(value, index);
        }
    }

    /// <summary>
    /// Passes the record's single int straight to the native SetStretchBltMode on the abaa()
    /// handle.
    /// </summary>
    private void SetStretchBltModeRecord(System.IntPtr record)
    {
        System.Type type = typeof(IntValue);
        IntValue mode = (IntValue)this.ReadStructure(record, type);
        NativeGdi.SetStretchBltMode(this.Gdi().abaa(), mode.Value);
    }

    /// <summary>
    /// Passes the record's single int straight to the native SetLayout on the same handle.
    /// </summary>
    private void SetLayoutRecord(System.IntPtr record)
    {
        System.Type type = typeof(IntValue);
        IntValue layout = (IntValue)this.ReadStructure(record, type);
        NativeGdi.SetLayout(this.Gdi().abaa(), layout.Value);
    }

    /// <summary>
    /// Draws the point at the record's location in the record's Win32 color by giving vbb a
    /// zero-length segment made of two identical points.
    /// </summary>
    private void DrawPenLineRecord(System.IntPtr record)
    {
        System.Type type = typeof(BoxedRef);
        BoxedRef pixelRecord = (BoxedRef)this.ReadStructure(record, type);
        System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(pixelRecord.amsf);
        System.Drawing.PointF location = this.ConvertPointToDevice(PackedPoint.ToPointF(pixelRecord.amse));
        System.Drawing.PointF[] points = new System.Drawing.PointF[]
        {
            location,
            location
        };
        using (System.Drawing.Pen pen = new System.Drawing.Pen(color))
        {
            this.Owner().vbb(pen, points);
        }
    }

    /// <summary>
    /// Calls SetMetaRgn on the device handle and reads nothing from the record.
    /// </summary>
    private void ResetMetaRegion(System.IntPtr record)
    {
        NativeGdi.SetMetaRgn(this.Gdi().abaa());
    }

    /// <summary>
    /// Replaces each character with the char value of the Limit of the glyph the TrueType font
    /// returns for that character code, so the result has the same length as the input.
    /// </summary>
    private string EncodeTextWithFont(string text, System.Drawing.Font font)
    {
        // Measure is called on the glyph data before rpc() is read.
        FontGlyphData glyphData = new FontGlyphData(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
        ((IFontMeasure)glyphData).Measure();
        TrueTypeFont3 trueTypeFont = glyphData.rpc();
        string result = string.Empty;
        for (int i = 0; i < text.Length; i++)
        {
            OrderedIndex glyph = trueTypeFont.GetGlyphByCode((int)text[i]);
            result = string.Concat(result, ((char)glyph.Limit).ToString());
        }
        return result;
    }

    private string TrimTextSuffix(string text)
    {
        int index = text.IndexOf('(');
        if (index > 0)
        {
            text = text.Substring(0, index);
            text = text.Trim();
        }
        return text;
    }

    private void ScanBytes(byte[] data, System.Drawing.Imaging.EmfPlusRecordType recordType)
    {
        for (int i = 0; i < data.Length; i++)
        {
        }
    }

    /// <summary>
    /// Copies unmanaged memory at pointer into a new boxed value of the given type; a null type
    /// throws ArgumentNullException before any memory is touched.
    /// </summary>
    private System.ValueType ReadStructure(System.IntPtr pointer, System.Type type)
    {
        if (type == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        return (System.ValueType)System.Runtime.InteropServices.Marshal.PtrToStructure(pointer, type);
    }

    /// <summary>
    /// Fills the fields of value from sequential memory in the order GetFields returns them, moving
    /// the pointer by each field's marshalled size.
    /// </summary>
    private System.ValueType ReadStructureFields(System.IntPtr pointer, System.ValueType value)
    {
        // The struct is boxed once so every SetValue changes the same copy; calling SetValue on
        // value directly would change a temporary box each time.
        object boxed = value;
        System.Type type = value.GetType();
        System.IntPtr current = new System.IntPtr(pointer.ToInt64());
        System.Reflection.FieldInfo[] fields = type.GetFields();
        uint count = 0u;
        for (int i = 0; i < fields.Length; i++)
        {
            System.Reflection.FieldInfo fieldInfo = fields[i];
            System.Type fieldType = fieldInfo.FieldType;
            if (fieldType.IsArray)
            {
                System.Type elementType = fieldType.GetElementType();
                int elementSize = System.Runtime.InteropServices.Marshal.SizeOf(elementType);
                System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
                // An array field reads as many elements as the last uint field held; a uint of 3
                // followed by an int array reads 3 ints and moves 12 bytes, and an array before
                // any uint gets no elements.
                for (int j = 0; j < (long)count; j++)
                {
                    object element = System.Runtime.InteropServices.Marshal.PtrToStructure(current, elementType);
                    arrayList.Add(element);
                    current = new System.IntPtr(current.ToInt64() + elementSize);
                }
                System.Array array = arrayList.ToArray(elementType);
                fieldInfo.SetValue(boxed, array, System.Reflection.BindingFlags.Instance, null, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                object fieldValue = System.Runtime.InteropServices.Marshal.PtrToStructure(current, fieldType);
                fieldInfo.SetValue(boxed, fieldValue, System.Reflection.BindingFlags.Public, null, System.Globalization.CultureInfo.InvariantCulture);
                // Only a uint field updates count, so fields of other types never change the next
                // array's length.
                if (fieldType == typeof(uint))
                {
                    count = (uint)fieldValue;
                }
                int size = System.Runtime.InteropServices.Marshal.SizeOf(fieldType);
                current = new System.IntPtr(current.ToInt64() + size);
            }
        }
        value = (System.ValueType)boxed;
        return value;
    }

    /// <summary>
    /// Maps one point from logical to device coordinates with the native LPtoDP; the input is
    /// truncated to whole units first, and the result is always integral.
    /// </summary>
    private System.Drawing.PointF ConvertPointToDevice(System.Drawing.PointF point)
    {
        System.Drawing.Point ptWorld = System.Drawing.Point.Truncate(point);
        PackedPoint[] array = new PackedPoint[]
        {
            PackedPoint.FromPoint(ptWorld)
        };
        NativeGdi.LPtoDP(this.Gdi().abaa(), array, 1);
        ptWorld = PackedPoint.ToPoint(array[0]);
        return ptWorld;
    }

    /// <summary>
    /// The location passes through the full logical-to-device mapping, while width and height are
    /// only scaled by LogicalLengthX and LogicalLengthY.
    /// </summary>
    public System.Drawing.RectangleF ConvertRectangleToDevice(System.Drawing.RectangleF rectangle)
    {
        System.Drawing.RectangleF empty = System.Drawing.RectangleF.Empty;
        empty.Location = this.ConvertPointToDevice(rectangle.Location);
        empty.Width = this.LogicalLengthX(rectangle.Width);
        empty.Height = this.LogicalLengthY(rectangle.Height);
        return empty;
    }
}
