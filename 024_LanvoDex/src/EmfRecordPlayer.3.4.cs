/*
 * Plays back individual EMF records in a partial class. Each handler reads a fixed-layout record
 * structure from unmanaged memory through ReadStructure and converts its coordinates with
 * ConvertToPage. It then draws through the GDI+ Graphics object, calls native GDI on the device
 * context's HDC, or stores a created font or brush in the device context's object table under the
 * record's index. State is shared between records: the device context holds the active path, brush
 * and font, and the currentFont field set by SelectFontRecord is preferred by
 * PlayExtTextOutRecord. Vertical extents of drawn images and text are collected in the pen and
 * brush tables.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : ByteSizes
{
    // Fills the current path with the selected brush, then strokes it on the playback device context.
    private void DrawPathRecord(IntPtr ptr)
    {
        // Filling needs an active path, filling not disabled, an active brush and a non-negative
        // right bound; if any of these fails, the fill is skipped but the native stroke below
        // still runs.
        EMRSTROKEANDFILLPATH record = (EMRSTROKEANDFILLPATH)ReadStructure(ptr, typeof(EMRSTROKEANDFILLPATH));
        if (GetDeviceContext().GetActivePath() != null
            && !GetDeviceContext().IsFillDisabled()
            && GetDeviceContext().GetActiveBrush() != null
            && record.rclBounds.right >= 0)
        {
            // The polygon fill mode is copied onto the path just before filling, so the fill uses
            // the mode most recently set on the device context rather than whatever the path was
            // built with.
            GetDeviceContext().GetActivePath().FillMode = GetDeviceContext().GetPolygonFillMode();
            GetGraphics().FillPath(GetDeviceContext().GetActiveBrush(), GetDeviceContext().GetActivePath());
        }
        // The active path is cleared after use, so a later path record finds no path and does not
        // paint this one again.
        GdiFunctions.StrokePath(GetDeviceContext().GetHdc());
        GetDeviceContext().SetActivePath(null);
    }

    // Copies a device-independent bitmap from a source rectangle into a destination rectangle.
    private void PlayStretchRecord(IntPtr pointer)
    {
        EMRSTRETCHDIBITS record = (EMRSTRETCHDIBITS)ReadStructure(pointer, typeof(EMRSTRETCHDIBITS));
        int headerOffset = record.offBmiSrc;
        // The record's offsets are counted from a point 2 * EMR_RECORD_HEADER_SIZE bytes before
        // pointer, so that amount is subtracted. For offBmiSrc = 80 and a header size h, the
        // header is read at pointer + 80 - 2h.
        headerOffset -= 2 * EMR_RECORD_HEADER_SIZE;
        IntPtr headerPtr = new IntPtr(pointer.ToInt64() + headerOffset);
        ReadStructure(headerPtr, typeof(BITMAPINFOHEADER));
        int bitsOffset = record.offBitsSrc;
        uint bitsSize = record.cbBitsSrc;
        Rectangle sourceRect = new Rectangle(record.xSrc, record.ySrc, record.cxSrc, record.cySrc);
        Rectangle destRect = new Rectangle(record.xDest, record.yDest, record.cxDest, record.cyDest);
        // Rectangle.Truncate drops the fractional part of each converted field. For example, a
        // page rectangle of (10.7, 3.2, 5.9, 4.4) becomes (10, 3, 5, 4).
        destRect = Rectangle.Truncate(ConvertToPage((RectangleF)destRect));
        sourceRect = Rectangle.Truncate(ConvertToPage((RectangleF)sourceRect));
        DrawBitmap(bitsOffset, bitsSize, pointer, headerPtr, (RectangleF)destRect, (RectangleF)sourceRect,
            (RASTER_CODE)record.dwRop, record.iUsageSrc);
    }

    // Transfers a block of bitmap bits with the destination size into the destination rectangle.
    private void PlayStretchDIBitsRecord(IntPtr pointer)
    {
        EMRBITBLT record = (EMRBITBLT)ReadStructure(pointer, typeof(EMRBITBLT));
        int headerOffset = record.offBmiSrc;
        headerOffset -= 2 * EMR_RECORD_HEADER_SIZE;
        IntPtr headerPtr = new IntPtr(pointer.ToInt64() + headerOffset);
        ReadStructure(headerPtr, typeof(BITMAPINFOHEADER));
        int bitsOffset = record.offBitsSrc;
        uint bitsSize = record.cbBitsSrc;
        // This record type carries no separate source size, so the source rectangle takes the
        // destination width and height, giving a one-to-one copy without stretching.
        Rectangle sourceRect = new Rectangle(record.xSrc, record.ySrc, record.cxDest, record.cyDest);
        Rectangle destRect = new Rectangle(record.xDest, record.yDest, record.cxDest, record.cyDest);
        destRect = Rectangle.Truncate(ConvertToPage((RectangleF)destRect));
        sourceRect = Rectangle.Truncate(ConvertToPage((RectangleF)sourceRect));
        DrawBitmap(bitsOffset, bitsSize, pointer, headerPtr, (RectangleF)destRect, (RectangleF)sourceRect,
            record.dwRop, record.iUsageSrc);
    }

    // Stretches a block of bitmap bits from the source rectangle into the destination rectangle.
    private void PlayBitBltRecord(IntPtr pointer)
    {
        EMRSTRETCHBLT record = (EMRSTRETCHBLT)ReadStructure(pointer, typeof(EMRSTRETCHBLT));
        int headerOffset = record.offBmiSrc;
        headerOffset -= 2 * EMR_RECORD_HEADER_SIZE;
        IntPtr headerPtr = new IntPtr(pointer.ToInt64() + headerOffset);
        ReadStructure(headerPtr, typeof(BITMAPINFOHEADER));
        int bitsOffset = record.offBitsSrc;
        uint bitsSize = record.cbBitsSrc;
        Rectangle sourceRect = new Rectangle(record.xSrc, record.ySrc, record.cxSrc, record.cySrc);
        Rectangle destRect = new Rectangle(record.xDest, record.yDest, record.cxDest, record.cyDest);
        destRect = Rectangle.Truncate(ConvertToPage((RectangleF)destRect));
        sourceRect = Rectangle.Truncate(ConvertToPage((RectangleF)sourceRect));
        DrawBitmap(bitsOffset, bitsSize, pointer, headerPtr, (RectangleF)destRect, (RectangleF)sourceRect,
            record.dwRop, record.iUsageSrc);
    }

    // Draws the source bitmap of a masked block transfer and records its vertical extent.
    private void PlayDrawImageRecord(IntPtr pointer)
    {
        EMRMASKBLT record = (EMRMASKBLT)ReadStructure(pointer, typeof(EMRMASKBLT));
        int headerOffset = record.offBmiSrc;
        headerOffset -= 2 * EMR_RECORD_HEADER_SIZE;
        IntPtr headerPtr = new IntPtr(pointer.ToInt64() + headerOffset);
        int bitsOffset = record.offBitsSrc;
        uint bitsSize = record.cbBitsSrc;
        Bitmap image = null;
        if (bitsOffset > 0 && bitsSize > 0u)
        {
            // GetBitmap is called only when both the bits offset and the byte count are positive;
            // otherwise image stays null and nothing is drawn.
            image = GetBitmap(bitsOffset, bitsSize, pointer, headerPtr, record.iUsageSrc);
        }

        // The mask has its own BITMAPINFOHEADER and bits, located with the same offset arithmetic
        // as the source.
        headerOffset = record.offBmiMask;
        headerOffset -= 2 * EMR_RECORD_HEADER_SIZE;
        headerPtr = new IntPtr(pointer.ToInt64() + headerOffset);
        ReadStructure(headerPtr, typeof(BITMAPINFOHEADER));
        bitsOffset = record.offBitsMask;
        bitsSize = record.cbBitsMask;
        Bitmap mask = null;
        if (bitsOffset > 0 && bitsSize > 0u)
        {
            // The mask is always decoded with usage 1, whatever usage the record gives for the
            // source.
            mask = GetBitmap(bitsOffset, bitsSize, pointer, headerPtr, 1);
        }

        Rectangle destRect = new Rectangle(record.xDest, record.yDest, record.cxDest, record.cyDest);
        Rectangle sourceRect = new Rectangle(record.xSrc, record.ySrc, record.cxDest, record.cyDest);
        destRect = Rectangle.Truncate(ConvertToPage((RectangleF)destRect));
        sourceRect = Rectangle.Truncate(ConvertToPage((RectangleF)sourceRect));
        // The extent is recorded before the null-image check, so a record without source bits
        // still adds its destination height to the pen table.
        if (destRect.Height > 0)
        {
            Point location = destRect.Location;
            BoundsRect bounds = new BoundsRect((float)location.Y, (float)destRect.Height);
            GetPenTable().AddBounds(bounds);
        }
        if (image == null)
        {
            // On the early return the mask bitmap, if one was built, is disposed so its GDI+
            // handle is not left open.
            mask?.Dispose();
            return;
        }
        GetGraphics().DrawImage((Image)image, GetDeviceContext().GetImageAttributes(), (RectangleF)destRect,
            (RectangleF)sourceRect, (uint)record.dwRop);
        image.Dispose();
        if (mask != null)
        {
            mask.Dispose();
        }
    }

    // Creates a logical font from the record and adds it to the object table.
    private void SelectFontRecord(IntPtr pointer)
    {
        int messageKey = 17;
        EMREXTCREATEFONTINDIRECTW record = (EMREXTCREATEFONTINDIRECTW)ReadStructure(pointer, typeof(EMREXTCREATEFONTINDIRECTW));
        string familyName = StripArgumentList(record.elfw.lfFaceName);
        float size = record.elfw.lfHeight;
        // ConvertFontHeight maps the logical height to a point size; a result of zero or less ends
        // the method, leaving the object table slot for ihFont unchanged.
        size = ConvertFontHeight(size);
        if (size <= 0f)
        {
            return;
        }
        FontStyle style = FontStyle.Regular;
        if (record.elfw.lfItalic)
        {
            style |= FontStyle.Italic;
        }
        if (record.elfw.lfUnderline)
        {
            style |= FontStyle.Underline;
        }
        if (record.elfw.lfStrikeOut)
        {
            style |= FontStyle.Strikeout;
        }
        // Only weights above 600 count as bold. A weight of 700 gives Bold, while 600 stays
        // Regular.
        if ((int)record.elfw.lfWeight > 600)
        {
            style |= FontStyle.Bold;
        }
        Font font = null;
        try
        {
            font = new Font(familyName, size, style);
        }
        catch (ArgumentException ex)
        {
            // When the constructor rejects the style with the message matched here, the font is
            // rebuilt with Italic alone; any other ArgumentException leaves font null, and that
            // null is still wrapped and stored below.
            if (ex.Message == PdfNamedAction.DecodeString("", messageKey))
            {
                font = new Font(familyName, size, FontStyle.Italic);
            }
        }
        // currentFont is read by PlayExtTextOutRecord ahead of the device context's font, so the
        // most recently created font is used for text even before any selection.
        currentFont = font;
        GdiObject fontObject = new GdiObject(font, record.elfw);
        int fontIndex = record.ihFont;
        // The wrapper keeps the original logical font beside the GDI+ font, and it is stored at
        // the record's handle index so later records can refer to it.
        GetDeviceContext().GetObjectTable().Add((object)fontObject, fontIndex);
    }

    // Draws a text string with the current font, background mode and character spacing.
    private void PlayExtTextOutRecord(IntPtr pointer, bool isUnicode)
    {
        EMREXTTEXTOUTW record = (EMREXTTEXTOUTW)ReadStructure(pointer, typeof(EMREXTTEXTOUTW));
        RectangleF bounds = EmfBoundsReader.ToRectangleF(record.rclBounds);
        PointF reference = NativePoint.ToPointF(record.emrtext.ptlReference);
        if (reference.Y < 0f && reference.X >= 0f)
        {
            // A negative Y with a non-negative X flips the sign of the text offset. Each such
            // record flips it again, so two in a row restore the original value.
            GetDeviceContext().SetTextOffset(-GetDeviceContext().GetTextOffset());
        }
        PointF pagePoint = ConvertToPage(reference);
        int charCount = record.emrtext.nChars;
        int stringPointerOffset = record.emrtext.offString - 2 * EMR_RECORD_HEADER_SIZE;
        IntPtr stringPtr = new IntPtr(pointer.ToInt64() + stringPointerOffset);
        // Unicode records store two bytes per character, so nChars = 5 copies 10 bytes; otherwise
        // one byte per character is copied and decoded as UTF-8.
        int byteCount = isUnicode ? charCount * 2 : charCount;
        byte[] bytes = new byte[byteCount];
        Marshal.Copy(stringPtr, bytes, 0, byteCount);
        int[] dx = null;
        float[] widths = null;
        if (record.emrtext.offDx > 0)
        {
            int dxOffset = record.emrtext.offDx - 2 * EMR_RECORD_HEADER_SIZE;
            IntPtr dxPtr = new IntPtr(pointer.ToInt64() + dxOffset);
            // One spacing value is read per character and scaled to page units, giving the
            // per-glyph advance widths passed to DrawTextString.
            dx = new int[charCount];
            Marshal.Copy(dxPtr, dx, 0, charCount);
            widths = new float[dx.Length];
            for (int i = 0; i < dx.Length; i++)
            {
                widths[i] = ScaleDistance((float)dx[i]);
            }
        }

        string text = isUnicode ? Encoding.Unicode.GetString(bytes) : Encoding.UTF8.GetString(bytes);
        if (text == null || text.Length == 0)
        {
            // An empty string returns before any StringFormat is created, so there is nothing to
            // dispose on this path.
            return;
        }

        Font font = currentFont != null ? currentFont : GetDeviceContext().GetFont();
        TextLayout layout = CreateTextLayout(font);
        PointF location = pagePoint;
        // CreateTextFormat may move location, and the adjusted point then replaces the bounds
        // origin, so drawing and the recorded extent use the same position.
        StringFormat format = CreateTextFormat(text, layout, ref location);
        bounds.Location = location;
        ETO options = (ETO)record.emrtext.fOptions;
        // When the OPAQUE or CLIPPED option is set, clipping stays on, and OPAQUE also paints the
        // bounds with the background color before the text. Without either option, the text is
        // drawn unclipped and unwrapped.
        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) != 0)
        {
            EmfBoundsReader.ToRectangleF(record.emrtext.rcl);
            format.FormatFlags &= ~StringFormatFlags.NoClip;
            if ((options & ETO.OPAQUE) != 0)
            {
                using (Brush background = new SolidBrush(GetDeviceContext().GetBackgroundColor()))
                {
                    GetGraphics().FillRectangles(background, new RectangleF[] { bounds });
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
            // With GLYPH_INDEX set, each character is replaced by its glyph index, and that
            // replaced text is what gets drawn and, below, passed to native ExtTextOut.
            text = EncodeGlyphs(text, font);
        }
        if ((options & ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        string trimmed = text.Trim();
        // Text made only of whitespace draws nothing and records no bounds.
        if (!string.IsNullOrEmpty(trimmed))
        {
            DrawTextString(text, format, bounds, layout, widths);
            if (bounds.Height > 0f)
            {
                PointF boundsLocation = bounds.Location;
                TextBounds textBounds = new TextBounds(boundsLocation.Y, bounds.Height);
                GetBrushTable().AddBounds(textBounds);
            }
            // When the low bit of the output mode is set, the same text is also sent to native
            // ExtTextOut on the HDC, using the record's untransformed reference point and
            // rectangle.
            if (((int)GetDeviceContext().GetOutputMode() & 1) > 0)
            {
                int dxOffset = record.emrtext.offDx - 2 * EMR_RECORD_HEADER_SIZE;
                IntPtr dxPtr = new IntPtr(pointer.ToInt64() + dxOffset);
                NativePoint origin = record.emrtext.ptlReference;
                bool result = GdiFunctions.ExtTextOut(GetDeviceContext().GetHdc(), origin.X, origin.Y,
                    record.emrtext.fOptions, ref record.emrtext.rcl, text, charCount, dxPtr);
                ByteSizes.CheckResult(result);
            }
        }
        format.Dispose();
    }

    // Creates a logical brush that has the pattern specified by the device-independent bitmap (DIB)
    // and adds it to the object table.
    private void PlayFillWithBitmapRecord(IntPtr ptr)
    {
        EMRCREATEDIBPATTERNBRUSHPT emr = (EMRCREATEDIBPATTERNBRUSHPT)ReadStructure(
            ptr,
            typeof(EMRCREATEDIBPATTERNBRUSHPT));

        int dibOffsetBits = emr.offBmi;
        dibOffsetBits -= 2 * EMR_RECORD_HEADER_SIZE;
        IntPtr headerPtr = new IntPtr(ptr.ToInt64() + dibOffsetBits);
        ReadStructure(headerPtr, typeof(BITMAPINFOHEADER));
        int bitsOffset = emr.offBits;
        uint nSize = emr.cbBits;

        // If GetBitmap yields null, no brush is created and the object table slot for ihBrush is
        // left as it was.
        Bitmap bitmap = GetBitmap(bitsOffset, nSize, ptr, headerPtr, emr.iUsage);
        if (bitmap == null)
        {
            return;
        }

        TextureBrush brush = new TextureBrush((Image)bitmap);

        int brushIndex = emr.ihBrush;
        // The TextureBrush is stored at the record's brush index so later selection records can
        // find it; the bitmap stays referenced by the brush.
        GetDeviceContext().GetObjectTable().Add((object)brush, brushIndex);
    }

    // Sets the stretching mode in the specified device context.
    private void PlaySetStretchBltModeRecord(IntPtr ptr)
    {
        ValueRecord reSetStrechBltMode = (ValueRecord)ReadStructure(
            ptr,
            typeof(ValueRecord));
        // The record value is passed to GDI unchecked and affects only the native HDC state.
        GdiFunctions.SetStretchBltMode(GetDeviceContext().GetHdc(), reSetStrechBltMode.Value);
    }

    // Sets the layout for a device context (DC).
    private void PlaySetLayoutRecord(IntPtr ptr)
    {
        ValueRecord reSetLayout = (ValueRecord)ReadStructure(
            ptr,
            typeof(ValueRecord));
        // The layout value goes to the native HDC as given, without any validation.
        GdiFunctions.SetLayout(GetDeviceContext().GetHdc(), reSetLayout.Value);
    }

    // Draws a line of the pen's width with the pen's color.
    private void PlayDrawPenRecord(IntPtr pointer)
    {
        EMRCREATEPEN penRecord = (EMRCREATEPEN)ReadStructure(
            pointer,
            typeof(EMRCREATEPEN));

        Color color = ColorTranslator.FromWin32(penRecord.lopnColor); //color
        // lopnWidth is read as a point and converted like a position; that point is used as both
        // endpoints of the drawn line.
        PointF widthPoint = ConvertToPage(NativePoint.ToPointF(penRecord.lopnWidth));
        PointF[] points = { widthPoint, widthPoint };

        // The pen takes only the record's color and keeps the GDI+ default width; the using block
        // disposes it after drawing.
        using (Pen pen = new Pen(color))
        {
            GetGraphics().DrawLines(pen, points);
        }
    }

    // Intersects the current clipping region with the current metaregion and saves the combined region
    // as the new metaregion.
    private void PlaySetMetaRgnRecord(IntPtr ptr)
    {
        // No record fields are read here; the call acts only on the clipping state of the native
        // HDC.
        GdiFunctions.SetMetaRgn(GetDeviceContext().GetHdc());
    }

    // Replaces each character of the text by the glyph index of the font.
    private string EncodeGlyphs(String eMRText, Font font)
    {
        CompositeFont compFnt = new CompositeFont(font, font.Size, CompositeFontType.Type0);
        // The CID-to-GID mapping is generated on the composite font before its cmap table is
        // fetched and used for lookups.
        compFnt.GenerateCIDToGIDMapping();
        CMapTable compCMap = compFnt.CmapTable();
        string sret = string.Empty;
        string str = eMRText;
        for (int i = 0; i < str.Length; i++)
        {
            char key = str[i];
            GDIGlyph gdiGlyph = compCMap.GetGlyph((int)key);
            // Exactly one output character is appended per input character, so the result has the
            // same length as the text it replaces.
            sret += (char)gdiGlyph.Index;
        }
        return sret;
    }

    // Cuts the string at the first '(' that is not at its start and trims the rest.
    private string StripArgumentList(string str)
    {
        // For example, "Arial (Bold)" becomes "Arial". A '(' at index 0 leaves the string
        // untouched, and a string without '(' is returned untrimmed.
        int index = str.IndexOf('(');
        if (index > 0)
        {
            str = str.Substring(0, index);
            str = str.Trim();
        }
        return str;
    }

    // Walks the record data without interpreting it.
    private void ConsumeEmfPlusRecord(byte[] buffer, EmfPlusRecordType emfType)
    {
        int i = 0;
        while (i < buffer.Length)
        {
            i++;
        }
    }

    // Reads a structure of the given type from unmanaged memory.
    private ValueType ReadStructure(IntPtr ptr, Type type)
    {
        if (type == null)
        {
            // A null type is rejected here before Marshal.PtrToStructure is called. The structure
            // is returned boxed, and callers cast it back to the expected record type.
            throw new ArgumentNullException("type");
        }
        return (ValueType)Marshal.PtrToStructure(ptr, type);
    }
}
