internal partial class EmfPlusRecordPlayer : ByteSizes {
    /// <summary>
    /// Measures the text on the current device context and returns a new StringFormat that follows
    /// the state's text-align flags. It also shifts the caller's position by ref so the text lands
    /// where GDI would place it: a measured width of 40 moves a centred run 20 units left and a
    /// right-aligned run 40 units left.
    /// </summary>
    private System.Drawing.StringFormat BuildStringFormat(string text, FontData fontData, ref System.Drawing.PointF position)
    {
        if (text == null)
            throw new System.ArgumentNullException(LanvoDex.Annotations.Pdf3DActivation.DecodeString("Ìʧɿʵ̥̼ʘɨ͚²", 2));
        DimensionPair size;
        NativeGdi.GetTextExtentPoint32(State().DeviceContext(), text, text.Length, out size);
        float width;
        width = ScaleWidth(size.Width);
        LanvoDex.Native.TA_TEXT_ALIGN align;
        align = State().TextAlign();
        System.Drawing.StringFormat format;
        // Cloning keeps the alignment and flag changes below off the shared GenericTypographic
        // instance.
        format = System.Drawing.StringFormat.GenericTypographic.Clone() as System.Drawing.StringFormat;
        // With update-current-position set, the caller's position is discarded and the state's
        // current position, mapped to device coordinates, is used instead.
        if ((align & LanvoDex.Native.TA_TEXT_ALIGN.TA_UPDATECP) > 0) {
            position = LogicalToDevicePoint(State().CurrentPosition());
        }
        LanvoDex.Native.TA_TEXT_ALIGN horizontal;
        // Masking with TA_CENTER yields one of three GDI values (left, right or centre), because
        // TA_RIGHT's bit is contained in TA_CENTER.
        horizontal = align & LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER;
        if (horizontal == LanvoDex.Native.TA_TEXT_ALIGN.TA_CENTER) {
            format.Alignment = System.Drawing.StringAlignment.Center;
            position.X -= width / 2;
        }
        else if (horizontal == LanvoDex.Native.TA_TEXT_ALIGN.TA_RIGHT) {
            format.Alignment = System.Drawing.StringAlignment.Far;
            position.X -= width;
        }
        else if (horizontal == LanvoDex.Native.TA_TEXT_ALIGN.TA_LEFT) {
            format.Alignment = System.Drawing.StringAlignment.Near;
        }
        LanvoDex.Native.TA_TEXT_ALIGN vertical;
        vertical = align & LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE;
        if (vertical == LanvoDex.Native.TA_TEXT_ALIGN.TA_BASELINE) {
            System.Drawing.Font font;
            font = CurrentFont;
            float ascent;
            // Converts the font's cell ascent from design units to points. For a 12-point font
            // with em height 2048 and ascent 1854 this gives about 10.86, so Y moves up by about
            // 11.36.
            ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
            position.Y -= ascent + 0.5f;
            format.LineAlignment = System.Drawing.StringAlignment.Center;
        }
        else if (vertical == LanvoDex.Native.TA_TEXT_ALIGN.TA_BOTTOM) {
            float offset;
            // Bottom alignment moves Y up by the line height minus the descent, both taken from
            // the supplied font metrics rather than from CurrentFont.
            offset = fontData.Metrics.Height - fontData.Metrics.Descent;
            position.Y -= offset;
            format.LineAlignment = System.Drawing.StringAlignment.Far;
        }
        else if (vertical == LanvoDex.Native.TA_TEXT_ALIGN.TA_TOP) {
            format.LineAlignment = System.Drawing.StringAlignment.Near;
        }
        if ((align & LanvoDex.Native.TA_TEXT_ALIGN.TA_RTLREADING) > 0) {
            format.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
        }
        return format;
    }
    /// <summary>
    /// Draws one text run with CurrentFont, or the state's default font when none is set. Inside a
    /// path bracket the text is added to the state's path as an outline and nothing is painted. A
    /// null font ends the call silently.
    /// </summary>
    private void DrawTextRun(string text, System.Drawing.StringFormat format, System.Drawing.RectangleF bounds, FontData fontData, float[] advances)
    {
        if (text == null)
            throw new System.ArgumentNullException(LanvoDex.Annotations.Pdf3DActivation.DecodeString("Ìʧɿʵ̥̼ʘɨ͚²", 19));
        if (format == null)
            throw new System.ArgumentNullException(LanvoDex.Annotations.Pdf3DActivation.DecodeString("Ìʧɿʵ̥̼ʘɨ͚²", 19));
        System.Drawing.Font font;
        font = ((CurrentFont == null) ? State().DefaultFont() : CurrentFont);
        if (State().InPathBracket() && font != null) {
            State().Path().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
            return;
        }
        if (font == null)
            return;
        System.Drawing.Brush brush;
        brush = new System.Drawing.SolidBrush(State().TextColor());
        try {
            // When per-character advances are supplied for right-to-left text that is not
            // near-aligned, the alignment is forced to Far.
            if (advances != null && format.Alignment != System.Drawing.StringAlignment.Near
                && (format.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0) {
                format.Alignment = System.Drawing.StringAlignment.Far;
            }
            // A non-zero escapement takes precedence over the state's text angle; only one
            // rotation is passed to the canvas.
            if (TextEscapement != 0f) {
                Canvas().Render(text, font, brush, bounds, format, TextEscapement);
            }
            else if (State().TextAngle() != 0f) {
                Canvas().Render(text, font, brush, bounds, format, State().TextAngle());
            }
            else {
                Canvas().Render(text, font, brush, bounds, format);
            }
        }
        finally {
            if (brush != null)
                ((System.IDisposable) brush).Dispose();
        }
        // The base transform is restored only when the state's text angle is non-zero, so the
        // canvas does not stay rotated after that case.
        if (State().TextAngle() != 0f) {
            Canvas().Render(State().BaseTransform());
        }
    }
    /// <summary>
    /// GDI returns the mapping mode as an int, which is cast directly to the enum without range
    /// checking.
    /// </summary>
    private LanvoDex.Native.MAPPING_MODE GetMappingMode()
    {
        int mode;
        mode = NativeGdi.GetMapMode(State().DeviceContext());
        return (LanvoDex.Native.MAPPING_MODE)mode;
    }
    /// <summary>
    /// Returns a buffer of the requested length. It is filled from unmanaged memory only when the
    /// address is non-zero, so a zero address yields all-zero bytes.
    /// </summary>
    private byte[] ReadMemory(nint address, int length)
    {
        byte[] buffer;
        buffer = new byte[length];
        if (address != System.IntPtr.Zero)
            System.Runtime.InteropServices.Marshal.Copy(address, buffer, 0, length);
        return buffer;
    }
    private void DrawBitmap(int headerSize, uint bitsSize, nint headerPointer, nint bitsPointer, System.Drawing.RectangleF destination, System.Drawing.RectangleF source, LanvoDex.Native.RASTER_CODE rasterOperation, int usage)
    {
        System.Drawing.Bitmap bitmap;
        bitmap = null;
        // The bitmap is decoded only when both sizes and both destination dimensions are positive;
        // otherwise null is passed to the canvas.
        if (headerSize > 0 && bitsSize > 0 && destination.Width > 0 && destination.Height > 0) {
            bitmap = CreateBitmap(headerSize, bitsSize, headerPointer, bitsPointer, usage);
        }
        if (destination.Height > 0) {
            System.Drawing.PointF location;
            location = destination.Location;
            // A clip range is recorded only for destinations with positive height whose top edge
            // is not at Y = 0.
            if (location.Y != 0) {
                ClipRange range;
                range = new ClipRange(destination.Location.Y, destination.Height);
                ClipRanges().Add(range);
            }
        }
        // A fully transparent solid brush draws the bitmap as is; any other brush goes through the
        // raster operation code.
        if (State().CurrentBrush() is System.Drawing.SolidBrush && (State().CurrentBrush() as System.Drawing.SolidBrush).Color.A == 0) {
            Canvas().Render(bitmap, destination, source, System.Drawing.GraphicsUnit.Pixel);
        }
        else {
            Canvas().Render(bitmap, State().CurrentBrush(), destination, source, (uint)rasterOperation);
        }
        if (bitmap != null)
            bitmap.Dispose();
    }
    /// <summary>
    /// Converts the entry's Y extent, treated as a sine, into degrees: 0.5 gives 30. Values outside
    /// -1 to 1 give NaN from Math.Asin.
    /// </summary>
    private float ComputeArcAngle(MwtEntry entry)
    {
        float value;
        value = entry.Extent.Y;
        return (float)(System.Math.Asin(value) * 180 / System.Math.PI);
    }
}
