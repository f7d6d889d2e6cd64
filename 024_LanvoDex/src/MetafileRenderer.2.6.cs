internal partial class MetafileRenderer : ByteSizes {
    /// <summary>
    /// Builds a font from the record's face name with any parenthesized suffix removed, the
    /// converted height and the style flags, then stores it in spareResource and registers a
    /// FontHolder at the record's object index. A height of zero or less after GetAbsoluteLength
    /// returns early, so neither spareResource nor the object slot changes.
    /// </summary>
    private void CreateFontFromRecord(System.IntPtr record) {
        System.Drawing.FontStyle style;
        System.Drawing.Font font;
        int messageKey = 19;
        System.Type recordType = typeof(TextRecord);
        TextRecord fontRecord = (TextRecord) ReadStruct(record, recordType);
        string familyName = StripArgumentList(fontRecord.amyu.amys);
        float size = fontRecord.amyu.amyf;
        size = GetAbsoluteLength(size);
        if (size <= 0f) {
            return;
        }
        style = System.Drawing.FontStyle.Regular;
        if (fontRecord.amyu.amyk) {
            style |= System.Drawing.FontStyle.Italic;
        }
        if (fontRecord.amyu.amyl) {
            style |= System.Drawing.FontStyle.Underline;
        }
        if (fontRecord.amyu.amym) {
            style |= System.Drawing.FontStyle.Strikeout;
        }
        // Only weights above 600 add Bold, so 600 stays regular while 700 becomes bold.
        if ((int) fontRecord.amyu.amyj > 600) {
            style |= System.Drawing.FontStyle.Bold;
        }
        font = null;
        // If construction throws ArgumentException, one retry with Italic alone is made only when
        // the message matches a specific text; any other failure leaves font null, and that null
        // is still stored and registered below.
        try {
            font = new System.Drawing.Font(familyName, size, style);
        } catch (System.ArgumentException exception) {
            if (exception.Message == LanvoDex.Actions.PdfNamedAction.b("", messageKey)) {
                font = new System.Drawing.Font(familyName, size, System.Drawing.FontStyle.Italic);
            }
        }
        // Later text runs prefer spareResource over Device().abhy(), so whichever font record came
        // last sets the font for the text that follows.
        spareResource = font;
        FontHolder holder = new FontHolder(font, fontRecord.amyu);
        int objectIndex = fontRecord.amyt;
        Device().abhu().aict((object) holder, objectIndex);
    }

    /// <summary>
    /// Copies the string and the optional spacing array out of the record, picks a font, sets up a
    /// StringFormat from the clipping and opacity options, and draws the text through DrawTextLine.
    /// An empty string returns before any format is created. Text that is only whitespace creates
    /// and disposes the format but draws nothing.
    /// </summary>
    private void RenderTextRun(System.IntPtr record, bool isUnicode) {
        System.Type recordType = typeof(DrawStringRecord);
        DrawStringRecord textRecord = (DrawStringRecord) ReadStruct(record, recordType);
        System.Drawing.RectangleF bounds = MetafileBounds.amqu(textRecord.amyv);
        System.Drawing.PointF reference = IntPoint.amqe(textRecord.amyz.amza);
        if (reference.Y < 0f && reference.X >= 0f) {
            Device().abhx(-Device().abin());
        }
        System.Drawing.PointF location = ToDevicePoint(reference);
        int charCount = textRecord.amyz.amzb;
        int offset = textRecord.amyz.amzc - 2 * ByteSizes.omo;
        System.IntPtr textPointer = new System.IntPtr(record.ToInt64() + offset);
        // Unicode runs take two bytes per character, so a five-character run copies 10 bytes; any
        // other run copies 5 bytes and decodes them as UTF-8.
        int byteCount = isUnicode ? charCount * 2 : charCount;
        byte[] textBytes = new byte[byteCount];
        System.Runtime.InteropServices.Marshal.Copy(textPointer, textBytes, 0, byteCount);
        // The text offset is stored relative to a point two ByteSizes.omo steps into the record,
        // so that amount is subtracted before adding it to the record pointer; the spacing and DIB
        // offsets below are handled the same way.
        int[] spacing = null;
        float[] widths = null;
        // The spacing array exists only when its offset is positive; it holds one Int32 per
        // character. Each value goes through ToDeviceSizeX, which subtracts the device origin, so
        // a translated mapping shifts positions but not widths.
        if (textRecord.amyz.amzf > 0) {
            offset = textRecord.amyz.amzf - 2 * ByteSizes.omo;
            System.IntPtr spacingPointer = new System.IntPtr(record.ToInt64() + offset);
            spacing = new int[charCount];
            System.Runtime.InteropServices.Marshal.Copy(spacingPointer, spacing, 0, charCount);
            int spacingCount = spacing.Length;
            widths = new float[spacingCount];
            for (int index = 0; index < spacingCount; index++) {
                widths[index] = ToDeviceSizeX((float) spacing[index]);
            }
        }
        string text;
        if (isUnicode) {
            text = System.Text.Encoding.Unicode.GetString(textBytes);
        } else {
            text = System.Text.Encoding.UTF8.GetString(textBytes);
        }
        if (string.IsNullOrEmpty(text)) {
            return;
        }
        System.Drawing.Font font;
        if (spareResource != null) {
            font = spareResource;
        } else {
            font = Device().abhy();
        }
        // The font comes from the last font record when one exists, otherwise from the device.
        FontHandle fontHandle = CreateFontHandle(font);
        System.Drawing.PointF origin = location;
        // CreateStringFormat can move origin through the ref argument; the record bounds keep
        // their size but take this adjusted location.
        System.Drawing.StringFormat format = CreateStringFormat(text, fontHandle, ref origin);
        bounds.Location = origin;
        LanvoDex.Native.ETO options = (LanvoDex.Native.ETO) textRecord.amyz.amzd;
        // With neither OPAQUE nor CLIPPED set, the text may overflow the bounds unclipped,
        // unwrapped and untrimmed. Otherwise clipping is turned back on, and OPAQUE also fills the
        // bounds with a solid brush in the Device().abik() colour before the text is drawn.
        if ((options & (LanvoDex.Native.ETO.OPAQUE | LanvoDex.Native.ETO.CLIPPED)) == 0) {
            format.FormatFlags |= System.Drawing.StringFormatFlags.NoClip;
            format.FormatFlags |= System.Drawing.StringFormatFlags.NoWrap;
            format.Trimming = System.Drawing.StringTrimming.None;
        } else {
            MetafileBounds.amqu(textRecord.amyz.amze);
            format.FormatFlags &= ~System.Drawing.StringFormatFlags.NoClip;
            if ((options & LanvoDex.Native.ETO.OPAQUE) != 0) {
                System.Drawing.Brush background = new System.Drawing.SolidBrush(Device().abik());
                try {
                    omz().vij(background, new System.Drawing.RectangleF[] { bounds });
                } finally {
                    if (background != null) ((System.IDisposable) background).Dispose();
                }
            }
        }
        // Glyph-index runs are rewritten through MapToGlyphIndices; this is skipped only when no
        // font is available.
        if ((options & LanvoDex.Native.ETO.GLYPH_INDEX) != 0 && font != null) {
            text = MapToGlyphIndices(text, font);
        }
        if ((options & LanvoDex.Native.ETO.RTLREADING) != 0) {
            format.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
        }
        string trimmed = text.Trim();
        if (!string.IsNullOrEmpty(trimmed)) {
            DrawTextLine(text, format, bounds, fontHandle, widths);
            // A run with positive height records its vertical extent, from the top of the bounds
            // and its height, with OwnedPen().zbe.
            if (bounds.Height > 0f) {
                System.Drawing.PointF top = bounds.Location;
                VerticalSpan span = new VerticalSpan(top.Y, bounds.Height);
                OwnedPen().zbe(span);
            }
            // When the lowest bit of Device().abih() is set, the run is also sent to ExtTextOut on
            // the device handle. It uses the record's untransformed start point, options,
            // rectangle and spacing pointer, and the result goes to the ByteSizes helper.
            if (((int) Device().abih() & 1) > 0) {
                offset = textRecord.amyz.amzf - 2 * ByteSizes.omo;
                System.IntPtr dxPointer = new System.IntPtr(record.ToInt64() + offset);
                IntPoint start = textRecord.amyz.amza;
                bool succeeded = GdiNative.ExtTextOut(Device().abhv(), start.amqb, start.amqc, textRecord.amyz.amzd, ref textRecord.amyz.amze, text, charCount, dxPointer);
                ByteSizes.__n4a44dc15364204a80fe80e90(succeeded);
            }
        }
        format.Dispose();
    }

    /// <summary>
    /// Turns a DIB stored inside the record into a TextureBrush registered at the record's object
    /// index. When CreateBitmapFromDib returns null, nothing is registered and the slot keeps its
    /// previous object.
    /// </summary>
    private void RenderBitmapBrush(System.IntPtr record) {
        System.Type recordType = typeof(ImageBrushRecord);
        ImageBrushRecord brushRecord = (ImageBrushRecord) ReadStruct(record, recordType);
        int offset = brushRecord.amzi;
        offset -= 2 * ByteSizes.omo;
        System.IntPtr dibPointer = new System.IntPtr(record.ToInt64() + offset);
        int usage = brushRecord.amzk;
        uint size = brushRecord.amzl;
        System.Drawing.Bitmap bitmap = CreateBitmapFromDib(usage, size, record, dibPointer, brushRecord.amzh);
        if (bitmap == null) {
            return;
        }
        System.Drawing.TextureBrush brush = new System.Drawing.TextureBrush((System.Drawing.Image) bitmap);
        int objectIndex = brushRecord.amzg;
        Device().abhu().aict((object) brush, objectIndex);
    }

    private void ApplyStretchMode(System.IntPtr record) {
        System.Type recordType = typeof(StretchModeRecord);
        StretchModeRecord modeRecord = (StretchModeRecord) ReadStruct(record, recordType);
        GdiNative.SetStretchBltMode(Device().abhv(), modeRecord.amqo);
    }

    /// <summary>
    /// Reads the same struct layout as the stretch-mode record and passes its single value to
    /// SetLayout.
    /// </summary>
    private void ApplyLayout(System.IntPtr record) {
        System.Type recordType = typeof(StretchModeRecord);
        StretchModeRecord modeRecord = (StretchModeRecord) ReadStruct(record, recordType);
        GdiNative.SetLayout(Device().abhv(), modeRecord.amqo);
    }

    /// <summary>
    /// A pixel is drawn as a zero-length line from the converted point to itself. The pen colour is
    /// read from the record as a Win32 COLORREF, and the pen is disposed even if drawing throws.
    /// </summary>
    private void DrawPixel(System.IntPtr record) {
        System.Type recordType = typeof(PenRecord);
        PenRecord pixelRecord = (PenRecord) ReadStruct(record, recordType);
        System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(pixelRecord.amzn);
        System.Drawing.PointF point = ToDevicePoint(IntPoint.amqe(pixelRecord.amzm));
        System.Drawing.PointF[] points = new System.Drawing.PointF[] { point, point };
        System.Drawing.Pen pen = new System.Drawing.Pen(color);
        try {
            omz().vij(pen, points);
        } finally {
            if (pen != null) ((System.IDisposable) pen).Dispose();
        }
    }

    /// <summary>
    /// The record's contents are not read; SetMetaRgn is applied to the current device handle.
    /// </summary>
    private void ApplyMetaRegion(System.IntPtr record) {
        GdiNative.SetMetaRgn(Device().abhv());
    }

    /// <summary>
    /// Builds a Type0 composite font at the given font's size, prepares it, and then replaces each
    /// UTF-16 character with the acsa value of its glyph-map entry. The result has the same length
    /// as the input.
    /// </summary>
    private string MapToGlyphIndices(string text, System.Drawing.Font font) {
        CompositeFont compositeFont = new CompositeFont(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
        ((FontCore) compositeFont).__n19581e27de7ced00ff1ce50b();
        GlyphMap glyphMap = compositeFont.rvl();
        string result = string.Empty;
        for (int index = 0; index < text.Length; index++) {
            char character = text[index];
            GlyphEntry glyph = glyphMap.zdc((int) character);
            result += (char) glyph.acsa;
        }
        return result;
    }

    /// <summary>
    /// For "Arial (TrueType)" this returns "Arial". A name without '(' or starting with '(' comes
    /// back unchanged and untrimmed.
    /// </summary>
    private string StripArgumentList(string name) {
        int position = name.IndexOf('(');
        if (position > 0) {
            name = name.Substring(0, position);
            name = name.Trim();
        }
        return name;
    }

    private void SkipEmfPlusRecord(byte[] data, System.Drawing.Imaging.EmfPlusRecordType recordType) {
        int position = 0;
        while (position < data.Length) {
            position++;
        }
    }

    /// <summary>
    /// Marshals the unmanaged memory at pointer into a boxed instance of structType; a null type
    /// throws before any memory is read.
    /// </summary>
    private System.ValueType ReadStruct(System.IntPtr pointer, System.Type structType) {
        int messageKey = 13;
        if ((object) structType == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("PC9lR3MgO4a6L+ONojZSJp0+Vx2f6gChWIOBdhFfom0sxv/8/yzBvg==\n", messageKey));
        }
        return (System.ValueType) System.Runtime.InteropServices.Marshal.PtrToStructure(pointer, structType);
    }

    /// <summary>
    /// Reads the public fields one after another from unmanaged memory. Each scalar field advances
    /// the cursor by its marshalled size, and the last uint read so far sets how many elements the
    /// next array field gets. For example, a uint of 3 followed by an Int32 array reads three Int32
    /// values and moves the cursor 3 * SizeOf(Int32). An array with no uint before it receives zero
    /// elements.
    /// </summary>
    private System.ValueType FillStructFields(System.IntPtr pointer, System.ValueType target) {
        // The values are set on one boxed copy, and that same box is returned; setting fields on
        // the unboxed value type would be lost.
        object boxed = target;
        System.Type targetType = target.GetType();
        System.IntPtr cursor = new System.IntPtr(pointer.ToInt64());
        System.Reflection.FieldInfo[] fields = targetType.GetFields();
        uint elementCount = 0u;
        for (int index = 0; index < fields.Length; index++) {
            System.Reflection.FieldInfo field = fields[index];
            System.Type fieldType = field.FieldType;
            if (fieldType.IsArray) {
                System.Type elementType = fieldType.GetElementType();
                int elementSize = System.Runtime.InteropServices.Marshal.SizeOf(elementType);
                System.Collections.ArrayList items = new System.Collections.ArrayList();
                for (int item = 0; item < (long) (ulong) elementCount; item++) {
                    object element = System.Runtime.InteropServices.Marshal.PtrToStructure(cursor, elementType);
                    items.Add(element);
                    cursor = new System.IntPtr(cursor.ToInt64() + elementSize);
                }
                System.Array values = items.ToArray(elementType);
                field.SetValue(boxed, (object) values, System.Reflection.BindingFlags.Instance, (System.Reflection.Binder) null, System.Globalization.CultureInfo.InvariantCulture);
            } else {
                object value = System.Runtime.InteropServices.Marshal.PtrToStructure(cursor, fieldType);
                field.SetValue(boxed, value, System.Reflection.BindingFlags.Public, (System.Reflection.Binder) null, System.Globalization.CultureInfo.InvariantCulture);
                if ((object) fieldType == (object) typeof(uint)) {
                    elementCount = (uint) value;
                }
                int size = System.Runtime.InteropServices.Marshal.SizeOf(fieldType);
                cursor = new System.IntPtr(cursor.ToInt64() + size);
            }
        }
        target = (System.ValueType) boxed;
        return target;
    }

    /// <summary>
    /// Truncates toward zero before transforming, so 2.9 becomes 2 and -2.9 becomes -2; the result
    /// is always a whole number.
    /// </summary>
    private System.Drawing.PointF ToDevicePoint(System.Drawing.PointF point) {
        System.Drawing.Point truncated = System.Drawing.Point.Truncate(point);
        IntPoint[] points = new IntPoint[] { IntPoint.amqe(truncated) };
        GdiNative.LPtoDP(Device().abhv(), points, 1);
        truncated = IntPoint.amqd(points[0]);
        return (System.Drawing.PointF) truncated;
    }

    public System.Drawing.RectangleF ToDeviceRect(System.Drawing.RectangleF rect) {
        System.Drawing.RectangleF result = System.Drawing.RectangleF.Empty;
        result.Location = ToDevicePoint(rect.Location);
        result.Width = ToDeviceSizeX(rect.Width);
        result.Height = ToDeviceSizeY(rect.Height);
        return result;
    }

    /// <summary>
    /// Converts (value, value) as an absolute point, so any translation in the mapping stays in the
    /// result. ToDeviceSizeX instead subtracts the origin.
    /// </summary>
    private float ToDeviceWidth(float value) {
        System.Drawing.Point point = new System.Drawing.Point((int) value, (int) value);
        IntPoint[] points = new IntPoint[] { IntPoint.amqe(point) };
        GdiNative.LPtoDP(Device().abhv(), points, 1);
        point = IntPoint.amqd(points[0]);
        return point.X;
    }

    private float ToDeviceHeight(float value) {
        System.Drawing.Point point = new System.Drawing.Point((int) value, (int) value);
        IntPoint[] points = new IntPoint[] { IntPoint.amqe(point) };
        GdiNative.LPtoDP(Device().abhv(), points, 1);
        point = IntPoint.amqd(points[0]);
        return point.Y;
    }

    /// <summary>
    /// Returns the transformed length as the difference between converted (v, v) and converted (0,
    /// 0). With a scale of 2 and an offset of 50, 10 becomes 70 - 50 = 20. A fraction is truncated
    /// first, so 10.8 gives the same 20.
    /// </summary>
    private float ToDeviceSizeX(float value) {
        System.Drawing.PointF point = new System.Drawing.PointF(value, value);
        System.Drawing.PointF converted = ToDevicePoint(point);
        System.Drawing.PointF origin = ToDevicePoint(System.Drawing.PointF.Empty);
        float size = converted.X - origin.X;
        return size;
    }

    private float ToDeviceSizeY(float value) {
        System.Drawing.PointF point = new System.Drawing.PointF(value, value);
        System.Drawing.PointF converted = ToDevicePoint(point);
        System.Drawing.PointF origin = ToDevicePoint(System.Drawing.PointF.Empty);
        float size = converted.Y - origin.Y;
        return size;
    }

    /// <summary>
    /// Mirrors ToDevicePoint with DPtoLP, including the truncation toward zero before the
    /// transform.
    /// </summary>
    private System.Drawing.PointF ToLogicalPoint(System.Drawing.PointF point) {
        System.Drawing.Point truncated = System.Drawing.Point.Truncate(point);
        IntPoint[] points = new IntPoint[] { IntPoint.amqe(truncated) };
        GdiNative.DPtoLP(Device().abhv(), points, 1);
        truncated = IntPoint.amqd(points[0]);
        return (System.Drawing.PointF) truncated;
    }

    /// <summary>
    /// Gives a length in logical units by subtracting the converted origin, like ToDeviceSizeX but
    /// in reverse.
    /// </summary>
    private float ToLogicalSizeX(float value) {
        System.Drawing.PointF point = new System.Drawing.PointF(value, value);
        System.Drawing.PointF converted = ToLogicalPoint(point);
        System.Drawing.PointF origin = ToLogicalPoint(System.Drawing.PointF.Empty);
        float size = converted.X - origin.X;
        return size;
    }

    private float ToLogicalSizeY(float value) {
        System.Drawing.PointF point = new System.Drawing.PointF(value, value);
        System.Drawing.PointF converted = ToLogicalPoint(point);
        System.Drawing.PointF origin = ToLogicalPoint(System.Drawing.PointF.Empty);
        float size = converted.Y - origin.Y;
        return size;
    }

    /// <summary>
    /// Location is transformed as a point, while width and height are transformed as
    /// origin-relative lengths.
    /// </summary>
    private System.Drawing.RectangleF ToLogicalRect(System.Drawing.RectangleF rect) {
        System.Drawing.RectangleF result = System.Drawing.RectangleF.Empty;
        result.Location = ToLogicalPoint(rect.Location);
        result.Width = ToLogicalSizeX(rect.Width);
        result.Height = ToLogicalSizeY(rect.Height);
        return result;
    }

    /// <summary>
    /// Reads left, top, right and bottom as consecutive Int32 values and advances position by four
    /// ByteSizes.omo steps. BitConverter throws if fewer bytes remain.
    /// </summary>
    private MetafileBounds ReadRectangleData(byte[] data, ref int position) {
        int messageKey = 17;
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("ZQ7DEldAA2Bl/nk0JSyCcO9FlIC723MQnvg4wAjW0q5/0w==\n", messageKey));
        }
        int step = ByteSizes.omo;
        int left = System.BitConverter.ToInt32(data, position);
        position = position + step;
        int top = System.BitConverter.ToInt32(data, position);
        position = position + step;
        int right = System.BitConverter.ToInt32(data, position);
        position = position + step;
        int bottom = System.BitConverter.ToInt32(data, position);
        position = position + step;
        MetafileBounds rectangle = new MetafileBounds(left, top, right, bottom);
        return rectangle;
    }

    /// <summary>
    /// Advances position one ByteSizes.omo step per value. A count of zero returns an empty array
    /// and leaves position where it was.
    /// </summary>
    private int[] ReadInt32Array(byte[] data, int count, ref int position) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        int[] values = new int[count];
        for (int index = 0; index < count; index++) {
            int value = System.BitConverter.ToInt32(data, position);
            position = position + ByteSizes.omo;
            values[index] = value;
        }
        return values;
    }

    /// <summary>
    /// Reads each x and then y through ReadNumber with the compressed flag. Uncompressed points are
    /// always converted to device coordinates. Compressed points are converted only when
    /// Device().abia() is wider than 1 and there are more than 1360 points; otherwise they are kept
    /// as read.
    /// </summary>
    private System.Drawing.Point[] ReadPointArray(byte[] data, int count, ref int position, bool compressed) {
        int messageKey = 16;
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("dYe0NU2DvtJtzmRxXJKRfPFGJfdJ6JJKoFB/gUToeNivrs7Io8+Lqg==\n", messageKey));
        }
        System.Drawing.Point[] points = new System.Drawing.Point[count];
        for (int index = 0; index < count; index++) {
            int x = ReadNumber(data, ref position, compressed);
            int y = ReadNumber(data, ref position, compressed);
            System.Drawing.Point point = new System.Drawing.Point(x, y);
            if (!compressed) {
                points[index] = System.Drawing.Point.Truncate(ToDevicePoint((System.Drawing.PointF) point));
            } else if (Device().abia().Width > 1f && count > 1360) {
                points[index] = System.Drawing.Point.Truncate(ToDevicePoint((System.Drawing.PointF) point));
            } else {
                points[index] = System.Drawing.Point.Truncate((System.Drawing.PointF) point);
            }
        }
        return points;
    }
}
