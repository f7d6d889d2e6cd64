internal partial class MetafileRenderer : BaseRenderer {
    /// <summary>
    /// Reads a font record from native memory and turns it into a System.Drawing.Font. The font is
    /// kept in oke, where later text runs pick it up, and is also stored as a FontCommand in the
    /// canvas table at the record's index.
    /// </summary>
    private void ApplyFontRecord(nint recordPtr) {
        FontRecord record = (FontRecord)ReadStructure(recordPtr, typeof(FontRecord));
        // The face name is cut at its first '(' before it is used.
        string faceName = StripArgumentList(record.amqy.amqw);
        float size = record.amqy.amqj;
        // The size is checked only after scaling, so a record whose scaled size is zero or
        // negative returns early and leaves oke and the table unchanged.
        size = GetAbsoluteScaled(size);
        if (size <= 0f) {
            return;
        }

        System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
        if (record.amqy.amqo) {
            fontStyle |= System.Drawing.FontStyle.Italic;
        }

        if (record.amqy.amqp) {
            fontStyle |= System.Drawing.FontStyle.Underline;
        }

        if (record.amqy.amqq) {
            fontStyle |= System.Drawing.FontStyle.Strikeout;
        }

        // Only weights above 600 count as bold, so 700 becomes bold while 600 stays regular.
        if ((int)record.amqy.amqn > 600) {
            fontStyle |= System.Drawing.FontStyle.Bold;
        }

        System.Drawing.Font font = null;
        // If the constructor throws an ArgumentException whose message equals the string returned
        // by PdfNamedAction.b, the font is rebuilt with Italic as its only style. Any other
        // ArgumentException leaves font null, and that null is still stored in oke and passed to
        // the FontCommand.
        try {
            font = new System.Drawing.Font(faceName, size, fontStyle);
        } catch (System.ArgumentException ex) {
            if (ex.Message == LanvoDex.Actions.PdfNamedAction.b("", 11)) {
                font = new System.Drawing.Font(faceName, size, System.Drawing.FontStyle.Italic);
            }
        }

        oke = font;
        FontCommand fontCommand = new FontCommand(font, record.amqy);
        int index = record.amqx;
        Canvas().aayp().ahvd(fontCommand, index);
    }

    /// <summary>
    /// Reads a text record, copies its characters and optional spacing array out of the record's
    /// memory, and draws the string through DrawTextLayout in device space. isUnicode selects two
    /// bytes per character decoded as UTF-16, otherwise one byte per character decoded as UTF-8.
    /// The font is oke, set by ApplyFontRecord, or the canvas default when oke is null.
    /// </summary>
    private void DrawTextRun(System.IntPtr recordPtr, bool isUnicode) {
        TextRunRecord record = (TextRunRecord)ReadStructure(recordPtr, typeof(TextRunRecord));
        System.Drawing.RectangleF bounds = EmfHeaderReader.amiy(record.amqz);
        System.Drawing.PointF reference = NativePoint.amii(record.amrd.amre);
        // A reference point with negative Y and non-negative X makes the canvas call aays with the
        // negated aazi value before the point is converted.
        if (reference.Y < 0f && reference.X >= 0f) {
            Canvas().aays(-Canvas().aazi());
        }

        System.Drawing.PointF devicePoint = LogicalToDevicePoint(reference);
        int charCount = record.amrd.amrf;
        // Offsets stored in the record count from 2 * ojg bytes before recordPtr, so that amount
        // is subtracted. With ojg equal to 4, a stored offset of 76 addresses recordPtr + 68.
        int offset = record.amrd.amrg - 2 * BaseRenderer.ojg;
        nint textPtr = new System.IntPtr(recordPtr.ToInt64() + offset);
        int byteCount = isUnicode ? charCount * 2 : charCount;
        byte[] textBytes = new byte[byteCount];
        System.Runtime.InteropServices.Marshal.Copy(textPtr, textBytes, 0, byteCount);
        float[] spacing = null;
        // A zero spacing offset means no per-character advances. Otherwise charCount Int32 values
        // are copied and each one is converted from logical to device width.
        if (record.amrd.amrj > 0) {
            offset = record.amrd.amrj - 2 * BaseRenderer.ojg;
            nint spacingPtr = new System.IntPtr(recordPtr.ToInt64() + offset);
            int[] rawSpacing = new int[charCount];
            System.Runtime.InteropServices.Marshal.Copy(spacingPtr, rawSpacing, 0, charCount);
            spacing = new float[rawSpacing.Length];
            for (int i = 0; i < rawSpacing.Length; i++) {
                spacing[i] = LogicalToDeviceWidth(rawSpacing[i]);
            }
        }

        string text;
        if (isUnicode) {
            text = System.Text.Encoding.Unicode.GetString(textBytes);
        } else {
            text = System.Text.Encoding.UTF8.GetString(textBytes);
        }

        // Empty text ends the method before any font handle or string format is created.
        if (text == null || text.Length == 0) {
            return;
        }

        System.Drawing.Font font;
        if (oke != null) {
            font = oke;
        } else {
            font = Canvas().aayt();
        }

        FontHandle fontHandle = CreateFontHandle(font);
        System.Drawing.PointF location = devicePoint;
        // BuildStringFormat may move location through ref, and the adjusted point replaces the
        // record's own bounds location.
        System.Drawing.StringFormat stringFormat = BuildStringFormat(text, fontHandle, ref location);
        bounds.Location = location;
        LanvoDex.Native.ETO options = (LanvoDex.Native.ETO)record.amrd.amrh;
        // With neither OPAQUE nor CLIPPED set, text may overflow: no clipping, no wrapping and no
        // trimming.
        if ((options & (LanvoDex.Native.ETO.OPAQUE | LanvoDex.Native.ETO.CLIPPED)) == 0) {
            stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.NoClip;
            stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.NoWrap;
            stringFormat.Trimming = System.Drawing.StringTrimming.None;
        } else {
            EmfHeaderReader.amiy(record.amrd.amri);
            stringFormat.FormatFlags &= ~System.Drawing.StringFormatFlags.NoClip;
            // OPAQUE fills bounds with a solid brush in the canvas aazf colour before the text is
            // drawn. The brush is disposed even if the fill throws.
            if ((options & LanvoDex.Native.ETO.OPAQUE) != 0) {
                System.Drawing.Brush background = new System.Drawing.SolidBrush(Canvas().aazf());
                try {
                    ojr().vag(background, new System.Drawing.RectangleF[] { bounds });
                } finally {
                    if (background != null) {
                        background.Dispose();
                    }
                }
            }
        }

        // With GLYPH_INDEX set, the characters are glyph ids and are remapped through EncodeGlyphs
        // for the chosen font.
        if ((options & LanvoDex.Native.ETO.GLYPH_INDEX) != 0 && font != null) {
            text = EncodeGlyphs(text, font);
        }

        if ((options & LanvoDex.Native.ETO.RTLREADING) != 0) {
            stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
        }

        // Text made only of whitespace is skipped, but the untrimmed text is what gets drawn.
        string trimmed = text.Trim();
        if (!string.IsNullOrEmpty(trimmed)) {
            DrawTextLayout(text, stringFormat, bounds, fontHandle, spacing);
            // A run with positive height hands its top and height to the pen as a VerticalSpan.
            if (bounds.Height > 0f) {
                System.Drawing.PointF boundsLocation = bounds.Location;
                VerticalSpan span = new VerticalSpan(boundsLocation.Y, bounds.Height);
                Pen().ysc(span);
            }

            // When bit 0 of aazc is set, the run is also sent to GDI ExtTextOut on the canvas
            // device context. The call uses the record's logical origin, options, clip rectangle
            // and spacing offset, and the result goes to __n4a44dc15364204a80fe80e90.
            if (((int)Canvas().aazc() & 1) > 0) {
                offset = record.amrd.amrj - 2 * BaseRenderer.ojg;
                nint dxPtr = new System.IntPtr(recordPtr.ToInt64() + offset);
                NativePoint origin = record.amrd.amre;
                bool succeeded = GdiNative.ExtTextOut(Canvas().aayq(), origin.amif, origin.amig, record.amrd.amrh, ref record.amrd.amri, text, charCount, dxPtr);
                BaseRenderer.__n4a44dc15364204a80fe80e90(succeeded);
            }
        }

        // The string format is disposed only here; both earlier returns happen before it exists.
        stringFormat.Dispose();
    }

    /// <summary>
    /// Builds a bitmap from the DIB whose header sits at the record's offset, adjusted by 2 * ojg
    /// as in DrawTextRun. A TextureBrush over that bitmap is stored in the canvas table at the
    /// record's index, and a null bitmap stores nothing.
    /// </summary>
    private void DrawImageRecord(System.IntPtr recordPtr) {
        ImageRecord record = (ImageRecord)ReadStructure(recordPtr, typeof(ImageRecord));
        int offset = record.amrm;
        offset -= 2 * BaseRenderer.ojg;
        nint headerPtr = new System.IntPtr(recordPtr.ToInt64() + offset);
        int usage = record.amro;
        uint rasterOperation = record.amrp;
        System.Drawing.Bitmap bitmap = CreateBitmapFromDib(usage, rasterOperation, recordPtr, headerPtr, record.amrl);
        if (bitmap == null) {
            return;
        }

        System.Drawing.TextureBrush textureBrush = new System.Drawing.TextureBrush(bitmap);
        int index = record.amrk;
        Canvas().aayp().ahvd(textureBrush, index);
    }

    /// <summary>
    /// Passes the record's amis value straight to SetStretchBltMode on the canvas device context.
    /// </summary>
    private void ApplyStretchMode(nint recordPtr) {
        StretchModeRecord record = (StretchModeRecord)ReadStructure(recordPtr, typeof(StretchModeRecord));
        GdiNative.SetStretchBltMode(Canvas().aayq(), record.amis);
    }

    /// <summary>
    /// Reads the same record struct as ApplyStretchMode and passes its amis value to SetLayout.
    /// </summary>
    private void ApplyLayout(nint recordPtr) {
        StretchModeRecord record = (StretchModeRecord)ReadStructure(recordPtr, typeof(StretchModeRecord));
        GdiNative.SetLayout(Canvas().aayq(), record.amis);
    }

    /// <summary>
    /// Passes a two-point array to ojr().vag, with both points set to the same converted device
    /// point. The pen colour comes from the record's Win32 colour value through FromWin32, and the
    /// pen is disposed even if drawing throws.
    /// </summary>
    private void DrawPenLine(nint recordPtr) {
        PenRecord record = (PenRecord)ReadStructure(recordPtr, typeof(PenRecord));
        System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(record.amrr);
        System.Drawing.PointF point = LogicalToDevicePoint(NativePoint.amii(record.amrq));
        System.Drawing.PointF[] points = new System.Drawing.PointF[2] {
            point,
            point
        };
        System.Drawing.Pen pen = new System.Drawing.Pen(color);
        try {
            ojr().vag(pen, points);
        } finally {
            if (pen != null) {
                pen.Dispose();
            }
        }
    }

    /// <summary>
    /// Calls SetMetaRgn on the canvas device context without reading the record.
    /// </summary>
    private void ClearMetaRegion(nint recordPtr) {
        GdiNative.SetMetaRgn(Canvas().aayq());
    }

    /// <summary>
    /// Builds a Type0 font wrapper for font and replaces each character with the char value of its
    /// glyph entry's achr. The result therefore has the same length as text.
    /// </summary>
    private string EncodeGlyphs(string text, System.Drawing.Font font) {
        FontWrapper fontWrapper = new FontWrapper(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
        ((FontObjectBase)fontWrapper).__n19581e27de7ced00ff1ce50b();
        GlyphMap glyphMap = fontWrapper.rnk();
        string result = string.Empty;
        for (int i = 0; i < text.Length; i++) {
            char c = text[i];
            GlyphEntry glyphEntry = glyphMap.yty(c);
            result = string.Concat(result, (char)glyphEntry.achr);
        }

        return result;
    }

    /// <summary>
    /// Trimming happens only when '(' appears after the first character. A name that starts with
    /// '(' or has none is returned unchanged, and a null name throws from IndexOf.
    /// </summary>
    private string StripArgumentList(string name) {
        int index = name.IndexOf('(');
        if (index > 0) {
            name = name.Substring(0, index);
            name = name.Trim();
        }

        return name;
    }

    private void ValidateRecordBytes(byte[] data, System.Drawing.Imaging.EmfPlusRecordType recordType) {
        for (int i = 0; i < data.Length; i++) {
        }
    }

    /// <summary>
    /// Copies a struct of the given type out of native memory. A null type throws
    /// ArgumentNullException before ptr is read.
    /// </summary>
    private System.ValueType ReadStructure(nint ptr, System.Type type) {
        if (type == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        return (System.ValueType)System.Runtime.InteropServices.Marshal.PtrToStructure(ptr, type);
    }

    /// <summary>
    /// Fills a struct field by field in the order GetFields returns, advancing cursor by each
    /// field's marshalled size. Each array field reads as many elements as the latest uint field
    /// held, so the count must come before its array; an array before any uint gets zero elements.
    /// Example: a uint of 3 followed by an Int32 array reads three values, twelve bytes. Fields are
    /// set on the boxed copy because SetValue on an unboxed struct would change only a temporary
    /// copy.
    /// </summary>
    private System.ValueType ReadStructureFields(System.IntPtr ptr, System.ValueType value) {
        object boxed = value;
        System.Type type = value.GetType();
        System.IntPtr cursor = new System.IntPtr(ptr.ToInt64());
        System.Reflection.FieldInfo[] fields = type.GetFields();
        uint elementCount = 0u;
        for (int i = 0; i < fields.Length; i++) {
            System.Reflection.FieldInfo field = fields[i];
            System.Type fieldType = field.FieldType;
            if (fieldType.IsArray) {
                System.Type elementType = fieldType.GetElementType();
                int elementSize = System.Runtime.InteropServices.Marshal.SizeOf(elementType);
                System.Collections.ArrayList items = new System.Collections.ArrayList();
                for (int j = 0; j < elementCount; j++) {
                    object item = System.Runtime.InteropServices.Marshal.PtrToStructure(cursor, elementType);
                    items.Add(item);
                    cursor = new System.IntPtr(cursor.ToInt64() + elementSize);
                }

                System.Array array = items.ToArray(elementType);
                field.SetValue(boxed, array, System.Reflection.BindingFlags.Instance, null, System.Globalization.CultureInfo.InvariantCulture);
            } else {
                object fieldValue = System.Runtime.InteropServices.Marshal.PtrToStructure(cursor, fieldType);
                field.SetValue(boxed, fieldValue, System.Reflection.BindingFlags.Public, null, System.Globalization.CultureInfo.InvariantCulture);
                if (fieldType == typeof(uint)) {
                    elementCount = (uint)fieldValue;
                }

                int size = System.Runtime.InteropServices.Marshal.SizeOf(fieldType);
                cursor = new System.IntPtr(cursor.ToInt64() + size);
            }
        }

        value = (System.ValueType)boxed;
        return value;
    }

    /// <summary>
    /// Truncates the point to integers before mapping it with LPtoDP on the canvas device context,
    /// so 10.9 becomes 10 first.
    /// </summary>
    private System.Drawing.PointF LogicalToDevicePoint(System.Drawing.PointF value) {
        System.Drawing.Point point = System.Drawing.Point.Truncate(value);
        NativePoint[] points = new NativePoint[1] {
            NativePoint.amii(point)
        };
        GdiNative.LPtoDP(Canvas().aayq(), points, 1);
        point = NativePoint.amih(points[0]);
        return point;
    }

    /// <summary>
    /// Location is mapped as a point, but width and height are mapped as offsets from the mapped
    /// origin, so the mapping's translation does not enter the size.
    /// </summary>
    public System.Drawing.RectangleF LogicalToDeviceRect(System.Drawing.RectangleF rect) {
        System.Drawing.RectangleF result = System.Drawing.RectangleF.Empty;
        result.Location = LogicalToDevicePoint(rect.Location);
        result.Width = LogicalToDeviceWidth(rect.Width);
        result.Height = LogicalToDeviceHeight(rect.Height);
        return result;
    }

    /// <summary>
    /// Uses value for both coordinates, maps the point and keeps only X. The (int) cast truncates
    /// toward zero.
    /// </summary>
    private float LogicalToDeviceX(float value) {
        System.Drawing.Point point = new System.Drawing.Point((int)value, (int)value);
        NativePoint[] points = new NativePoint[1] {
            NativePoint.amii(point)
        };
        GdiNative.LPtoDP(Canvas().aayq(), points, 1);
        point = NativePoint.amih(points[0]);
        return point.X;
    }

    /// <summary>
    /// Same as LogicalToDeviceX but keeps only the mapped Y.
    /// </summary>
    private float LogicalToDeviceY(float value) {
        System.Drawing.Point point = new System.Drawing.Point((int)value, (int)value);
        NativePoint[] points = new NativePoint[1] {
            NativePoint.amii(point)
        };
        GdiNative.LPtoDP(Canvas().aayq(), points, 1);
        point = NativePoint.amih(points[0]);
        return point.Y;
    }

    /// <summary>
    /// Width is the mapped (value, value) minus the mapped origin. With a scale of 2 and an offset
    /// of 100, 5 maps to 110 - 100 = 10.
    /// </summary>
    private float LogicalToDeviceWidth(float value) {
        System.Drawing.PointF pointF = new System.Drawing.PointF(value, value);
        System.Drawing.PointF converted = LogicalToDevicePoint(pointF);
        System.Drawing.PointF origin = LogicalToDevicePoint(System.Drawing.PointF.Empty);
        float width = converted.X - origin.X;
        return width;
    }

    private float LogicalToDeviceHeight(float value) {
        System.Drawing.PointF pointF = new System.Drawing.PointF(value, value);
        System.Drawing.PointF converted = LogicalToDevicePoint(pointF);
        System.Drawing.PointF origin = LogicalToDevicePoint(System.Drawing.PointF.Empty);
        float height = converted.Y - origin.Y;
        return height;
    }

    /// <summary>
    /// Reverse of LogicalToDevicePoint through DPtoLP, with the same truncation of fractions.
    /// </summary>
    private System.Drawing.PointF DeviceToLogicalPoint(System.Drawing.PointF value) {
        System.Drawing.Point point = System.Drawing.Point.Truncate(value);
        NativePoint[] points = new NativePoint[1] {
            NativePoint.amii(point)
        };
        GdiNative.DPtoLP(Canvas().aayq(), points, 1);
        point = NativePoint.amih(points[0]);
        return point;
    }

    /// <summary>
    /// Reverse of LogicalToDeviceWidth: the mapped value minus the mapped origin, taken in X.
    /// </summary>
    private float DeviceToLogicalWidth(float value) {
        System.Drawing.PointF pointF = new System.Drawing.PointF(value, value);
        System.Drawing.PointF converted = DeviceToLogicalPoint(pointF);
        System.Drawing.PointF origin = DeviceToLogicalPoint(System.Drawing.PointF.Empty);
        float width = converted.X - origin.X;
        return width;
    }

    /// <summary>
    /// Reverse of LogicalToDeviceHeight, taken in Y.
    /// </summary>
    private float DeviceToLogicalHeight(float value) {
        System.Drawing.PointF pointF = new System.Drawing.PointF(value, value);
        System.Drawing.PointF converted = DeviceToLogicalPoint(pointF);
        System.Drawing.PointF origin = DeviceToLogicalPoint(System.Drawing.PointF.Empty);
        float height = converted.Y - origin.Y;
        return height;
    }

    private System.Drawing.RectangleF DeviceToLogicalRect(System.Drawing.RectangleF rect) {
        System.Drawing.RectangleF result = System.Drawing.RectangleF.Empty;
        result.Location = DeviceToLogicalPoint(rect.Location);
        result.Width = DeviceToLogicalWidth(rect.Width);
        result.Height = DeviceToLogicalHeight(rect.Height);
        return result;
    }

    /// <summary>
    /// Reads four consecutive Int32 values as left, top, right and bottom, advancing position by
    /// ojg after each, and wraps them in an EmfHeaderReader. BitConverter uses machine byte order
    /// and throws if fewer than four bytes remain at a read.
    /// </summary>
    private EmfHeaderReader ReadNativeRect(byte[] data, ref int position) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        int size = BaseRenderer.ojg;
        int left = System.BitConverter.ToInt32(data, position);
        position += size;
        int top = System.BitConverter.ToInt32(data, position);
        position += size;
        int right = System.BitConverter.ToInt32(data, position);
        position += size;
        int bottom = System.BitConverter.ToInt32(data, position);
        position += size;
        EmfHeaderReader result = new EmfHeaderReader(left, top, right, bottom);
        return result;
    }

    /// <summary>
    /// Reads count Int32 values and leaves position just past the last one. A count of zero returns
    /// an empty array with position unchanged.
    /// </summary>
    private int[] ReadInt32Array(byte[] data, int count, ref int position) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }

        int[] result = new int[count];
        for (int i = 0; i < count; i++) {
            int value = System.BitConverter.ToInt32(data, position);
            position += BaseRenderer.ojg;
            result[i] = value;
        }

        return result;
    }

    /// <summary>
    /// Reads count x,y pairs through ReadValueAt, which is told about compact and advances
    /// position. Non-compact points are always mapped to device space. Compact points are mapped
    /// only when the canvas aayv width exceeds 1 and count exceeds 1360; otherwise they are
    /// returned as read.
    /// </summary>
    private System.Drawing.Point[] ReadPointArray(byte[] data, int count, ref int position, bool compact) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }

        System.Drawing.Point[] result = new System.Drawing.Point[count];
        for (int i = 0; i < count; i++) {
            int x = ReadValueAt(data, ref position, compact);
            int y = ReadValueAt(data, ref position, compact);
            System.Drawing.Point point = new System.Drawing.Point(x, y);
            if (!compact || (Canvas().aayv().Width > 1f && count > 1360)) {
                result[i] = System.Drawing.Point.Truncate(LogicalToDevicePoint(point));
            } else {
                result[i] = point;
            }
        }

        return result;
    }
}
