/*
 * Replays individual EMF records: each handler marshals the record at pointer a into its struct
 * with ReadStructure, converts coordinates with Convert, and draws on the managed surface from
 * GetGraphics using state held by GetDeviceContext. Several handlers also forward the same
 * operation to the native device context so that GDI-side state stays in step. Fonts and pattern
 * brushes are registered in the graphics state under the handle index the record carries, so later
 * records can select them by that index. Bitmap, mask and text handlers also record the vertical
 * extent they cover with the brush or pen.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using LanvoDex.Native;
using System.Drawing;
using LanvoDex.Graphics;
using System.Text;

internal partial class MetafileRenderer : MetafileRecordBase
{
    #region emr records
    //EmrRecordType.EMR_FILLPATH
    private void FillPath(IntPtr a)
    {
        FillPathRecord record = (FillPathRecord)ReadStructure(a, typeof(FillPathRecord));
        // The managed fill happens only when a finished path, a brush and a non-negative left
        // bound all exist. Whether or not it fills, the native path is consumed by StrokePath and
        // the managed path is cleared, so a later fill record never reuses this path.
        if (GetDeviceContext().GetCurrentPath() != null
            && !GetDeviceContext().IsRecordingPath()
            && GetDeviceContext().GetCurrentBrush() != null
            && record.rclBounds.Left >= 0)
        {
            // The fill mode is copied from the device context onto the path just before filling,
            // so an earlier polygon fill mode change takes effect here.
            GetDeviceContext().GetCurrentPath().FillMode = GetDeviceContext().GetFillMode();
            GetGraphics().FillPath(GetDeviceContext().GetCurrentBrush(), GetDeviceContext().GetCurrentPath());
        }
        GdiNative.StrokePath(GetDeviceContext().GetDc());
        GetDeviceContext().SetCurrentPath(null);
    }

    //EmrRecordType.EMR_STRETCHDIBITS
    private void PlayBitmapRecord(IntPtr a)
    {
        BitmapRecord record = (BitmapRecord)ReadStructure(a, typeof(BitmapRecord));
        // EMF offsets count from the start of the record, including its type and size fields;
        // subtracting two field sizes rebases them onto a. For example, if FieldSize is 4, an
        // offBmiSrc of 76 points 68 bytes past a.
        int index = record.offBmiSrc - 2 * FieldSize;
        IntPtr ptr1 = new IntPtr(a.ToInt64() + index);
        BitmapHeader head1 = (BitmapHeader)ReadStructure(ptr1, typeof(BitmapHeader));
        int offset = record.offBitsSrc;
        uint bSize = record.cbBitsSrc;
        Rectangle rect = new Rectangle(record.xSrc, record.ySrc,
            record.cxSrc, record.cySrc);
        Rectangle destRect = new Rectangle(record.xDest, record.yDest,
            record.cxDest, record.cyDest);

        // Both rectangles go through the same coordinate conversion and are truncated to whole
        // pixels before drawing, so source and destination share one scale.
        destRect = Rectangle.Truncate(Convert(destRect));
        rect = Rectangle.Truncate(Convert(rect));
        DrawBitmap(offset, bSize, a, ptr1,
            destRect, rect, (RASTER_CODE)record.dwRop, record.iUsageSrc);
    }

    //EmrRecordType.EMR_BITBLT
    private void PlayDibRecord(IntPtr a)
    {
        DibRecord record = (DibRecord)ReadStructure(a, typeof(DibRecord));
        int index = record.offBmiSrc - 2 * FieldSize;
        IntPtr ptr1 = new IntPtr(a.ToInt64() + index);
        BitmapHeader head1 = (BitmapHeader)ReadStructure(ptr1, typeof(BitmapHeader));
        int offset = record.offBitsSrc;
        uint bSize = record.cbBitsSrc;
        // BitBlt copies without stretching, so the source rectangle takes the destination's width
        // and height.
        Rectangle rect = new Rectangle(record.xSrc, record.ySrc,
            record.cxDest, record.cyDest);
        Rectangle destRect = new Rectangle(record.xDest, record.yDest,
            record.cxDest, record.cyDest);

        destRect = Rectangle.Truncate(Convert(destRect));
        rect = Rectangle.Truncate(Convert(rect));
        DrawBitmap(offset, bSize, a, ptr1,
            destRect, rect, record.dwRop, record.iUsageSrc);
    }

    //EmrRecordType.EMR_STRETCHBLT
    private void PlayStretchRecord(IntPtr a)
    {
        StretchRecord record = (StretchRecord)ReadStructure(a, typeof(StretchRecord));
        int index = record.offBmiSrc - 2 * FieldSize;
        IntPtr ptr1 = new IntPtr(a.ToInt64() + index);
        BitmapHeader head1 = (BitmapHeader)ReadStructure(ptr1, typeof(BitmapHeader));
        int offset = record.offBitsSrc;
        uint bSize = record.cbBitsSrc;
        Rectangle rect = new Rectangle(record.xSrc, record.ySrc,
            record.cxSrc, record.cySrc);
        Rectangle destRect = new Rectangle(record.xDest, record.yDest,
            record.cxDest, record.cyDest);

        destRect = Rectangle.Truncate(Convert(destRect));
        rect = Rectangle.Truncate(Convert(rect));
        DrawBitmap(offset, bSize, a, ptr1,
            destRect, rect, record.dwRop, record.iUsageSrc);
    }

    //EmrRecordType.EMR_MASKBLT
    private void PlayDrawImageRecord(IntPtr a)
    {
        DrawImageRecord record = (DrawImageRecord)ReadStructure(a, typeof(DrawImageRecord));

        int index = record.offBmiSrc - 2 * FieldSize;
        IntPtr ptr1 = new IntPtr(a.ToInt64() + index);
        int offset = record.offBitsSrc;
        uint bSize = record.cbBitsSrc;
        Bitmap src = null;
        // A zero offset or size means the record carries no source bitmap; src then stays null and
        // nothing is drawn, though the vertical span below is still recorded.
        if (offset > 0 && bSize > 0)
        {
            src = LoadBitmap(offset, bSize, a, ptr1,
                record.iUsageSrc);
        }

        index = record.offBmiMask - 2 * FieldSize;
        IntPtr ptr2 = new IntPtr(a.ToInt64() + index);
        BitmapHeader head2 = (BitmapHeader)ReadStructure(ptr2, typeof(BitmapHeader));
        offset = record.offBitsMask;
        bSize = record.cbBitsMask;
        Bitmap mask = null;
        if (offset > 0 && bSize > 0)
        {
            // The mask bitmap is loaded with its own header at ptr2 and an explicit usage value
            // instead of the record's iUsageSrc.
            mask = LoadBitmap(offset, bSize, a, ptr2,
                1);
        }

        //get destination
        Rectangle destRect = new Rectangle(record.xDest, record.yDest,
            record.cxDest, record.cyDest);

        //get source rect
        Rectangle sourceRect = new Rectangle(record.xSrc, record.ySrc,
                record.cxDest, record.cyDest);

        destRect = Rectangle.Truncate(Convert(destRect));
        sourceRect = Rectangle.Truncate(Convert(sourceRect));
        // The span is registered before the null check on src, so a covered area is recorded even
        // when no image is drawn.
        if (destRect.Height > 0)
        {
            VerticalSpan span = new VerticalSpan(destRect.Location.Y, destRect.Height);
            GetBrush().AddVerticalSpan(span);
        }

        if (src == null)
        {
            return;
        }
        GetGraphics().DrawImage(src, GetDeviceContext().GetClipPath(), destRect, sourceRect, (uint)record.dwRop);
        // The loaded bitmaps belong to this method and are disposed once the draw call returns.
        src.Dispose();
        if (mask != null)
        {
            mask.Dispose();
        }
    }

    //EmrRecordType.EMR_EXTCREATEFONTINDIRECTW
    private void CreateFontRecord(IntPtr a)
    {
        FontRecord record = (FontRecord)ReadStructure(a, typeof(FontRecord));
        // Text after the first parenthesis is removed from the face name before the font is
        // created.
        string name = TrimAfterParenthesis(record.elfLogFont.lfFaceName);
        float size = record.elfLogFont.lfHeight;
        size = Convert(size);
        // A height that is zero or negative after conversion skips the record entirely, so no font
        // object is registered under ihFont.
        if (size <= 0)
        {
            return;
        }
        FontStyle fStyle = FontStyle.Regular;
        if (record.elfLogFont.lfItalic)
        {
            fStyle |= FontStyle.Italic;
        }
        if (record.elfLogFont.lfUnderline)
        {
            fStyle |= FontStyle.Underline;
        }
        if (record.elfLogFont.lfStrikeOut)
        {
            fStyle |= FontStyle.Strikeout;
        }

        // Only weights above 600 count as bold; for example 700 becomes bold, while 600 stays
        // regular.
        if ((int)record.elfLogFont.lfWeight > 600)
        {
            fStyle |= FontStyle.Bold;
        }

        Font font = null;

        try
        {
            font = new Font(name, size, fStyle);
        }
        catch (ArgumentException e)
        {
            // Only an ArgumentException whose message equals this exact text retries with an
            // italic-only style; any other leaves font null, and that null is still stored as the
            // current font and registered.
            if (e.Message == "spr2238.b(\"")
            {
                font = new Font(name, size, FontStyle.Italic);
            }
        }

        currentFont = font;

        FontHolder fi = new FontHolder(font, record.elfLogFont);
        int ihFont = record.ihFont;
        GetDeviceContext().GetGraphicsState().AddObject(fi, ihFont);
    }

    //EmrRecordType.EMR_EXTTEXTOUTW
    private void PlayExtTextRecord(IntPtr a, bool isUnicode)
    {
        TextRecord record = (TextRecord)ReadStructure(a, typeof(TextRecord));
        RectangleF bounds = RectangleConverter.ToRectangleF(record.rclBounds);
        PointF reference = EmfPoint.ToPointF(record.emrtext.ptlReference);
        // A negative Y with a non-negative X in the reference point flips the sign of the device
        // context's vertical offset before the point is converted.
        if (reference.Y < 0 && reference.X >= 0)
        {
            GetDeviceContext().SetVerticalOffset(-GetDeviceContext().GetVerticalOffset());
        }

        PointF location = Convert(reference);
        int count = record.emrtext.nChars;
        int index = record.emrtext.offString - 2 * FieldSize;
        IntPtr textPtr = new IntPtr(a.ToInt64() + index);
        // Unicode text uses two bytes per character, so nChars of 5 copies 10 bytes; otherwise one
        // byte per character is copied and decoded as UTF-8.
        int byteCount = isUnicode ? count * 2 : count;
        byte[] bytes = new byte[byteCount];
        Marshal.Copy(textPtr, bytes, 0, byteCount);

        float[] widths = null;
        // The inter-character spacing array holds one int per character and is converted to
        // drawing units; without it widths stays null.
        if (record.emrtext.offDx > 0)
        {
            index = record.emrtext.offDx - 2 * FieldSize;
            IntPtr dxPtr = new IntPtr(a.ToInt64() + index);
            int[] dx = new int[count];
            Marshal.Copy(dxPtr, dx, 0, count);
            widths = new float[dx.Length];
            for (int i = 0; i < dx.Length; i++)
            {
                widths[i] = ConvertWidth(dx[i]);
            }
        }

        string text = isUnicode ? Encoding.Unicode.GetString(bytes) : Encoding.UTF8.GetString(bytes);
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        // A font created by an earlier font record takes precedence over the device context's
        // font.
        Font font = currentFont != null ? currentFont : GetDeviceContext().GetFont();
        TextLineInfo lineInfo = CreateTextLineInfo(font);
        PointF origin = location;
        // ComputeStringFormat may move origin to match the alignment, and the bounds rectangle is
        // then placed at that adjusted origin.
        StringFormat format = ComputeStringFormat(text, lineInfo, ref origin);
        bounds.Location = origin;
        ETO options = (ETO)record.emrtext.fOptions;

        // With neither OPAQUE nor CLIPPED set, text is allowed to overflow its bounds on a single
        // line; otherwise clipping stays on and OPAQUE also paints the background colour under the
        // bounds first.
        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
        {
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }
        else
        {
            format.FormatFlags &= ~StringFormatFlags.NoClip;
            if ((options & ETO.OPAQUE) != 0)
            {
                using (Brush background = new SolidBrush(GetDeviceContext().GetBackgroundColor()))
                {
                    GetGraphics().FillRectangles(background, new RectangleF[] { bounds });
                }
            }
        }

        // With GLYPH_INDEX set, the characters are replaced by their glyph indices in the chosen
        // font.
        if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
        {
            text = EncodeTextForFont(text, font);
        }

        if ((options & ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        // Whitespace-only text is not drawn, but the string format is still disposed below.
        if (!string.IsNullOrEmpty(text.Trim()))
        {
            DrawAlignedText(text, format, bounds, lineInfo, widths);
            if (bounds.Height > 0)
            {
                TextVerticalSpan span = new TextVerticalSpan(bounds.Location.Y, bounds.Height);
                GetPen().AddTextSpan(span);
            }

            // When bit 0 of the text alignment (TA_UPDATECP in GDI) is set, the text is also
            // played on the native DC, whose current position GDI then advances.
            if (((int)GetDeviceContext().GetTextAlign() & 1) > 0)
            {
                index = record.emrtext.offDx - 2 * FieldSize;
                IntPtr dxPtr = new IntPtr(a.ToInt64() + index);
                EmfPoint point = record.emrtext.ptlReference;
                bool result = GdiNative.ExtTextOut(GetDeviceContext().GetDc(), point.X, point.Y,
                    record.emrtext.fOptions, ref record.emrtext.rcl, text, count, dxPtr);
                CheckResult(result);
            }
        }

        format.Dispose();
    }

    //EmrRecordType.EMR_CREATEDIBPATTERNBRUSHPT
    private void PlayPatternBrushRecord(IntPtr a)
    {
        PatternBrushRecord record = (PatternBrushRecord)ReadStructure(a, typeof(PatternBrushRecord));
        int index = record.offBmi - 2 * FieldSize;
        IntPtr ptr = new IntPtr(a.ToInt64() + index);
        BitmapHeader hi = (BitmapHeader)ReadStructure(ptr, typeof(BitmapHeader));
        int offset = record.offBits;
        uint bSize = record.cbBits;
        // The brush is registered only when the bitmap loads; otherwise the handle slot ihBrush is
        // left as it was.
        Bitmap img = LoadBitmap(offset, bSize, a, ptr, record.iUsage);

        if (img != null)
        {
            TextureBrush brush = new TextureBrush(img);
            int ihBrush = record.ihBrush;
            GetDeviceContext().GetGraphicsState().AddObject(brush, ihBrush);
        }
    }

    //EmrRecordType.EMR_SETSTRETCHBLTMODE
    private void SetStretchBltModeRecord(IntPtr a)
    {
        IntValueRecord record = (IntValueRecord)ReadStructure(a, typeof(IntValueRecord));
        // The mode is applied only to the native device context, not to the managed graphics.
        GdiNative.SetStretchBltMode(GetDeviceContext().GetDc(), record.Value);
    }

    //EmrRecordType.EMR_SETLAYOUT
    private void SetLayoutRecord(IntPtr a)
    {
        IntValueRecord record = (IntValueRecord)ReadStructure(a, typeof(IntValueRecord));
        GdiNative.SetLayout(GetDeviceContext().GetDc(), record.Value);
    }

    //EmrRecordType.EMR_SETPIXELV
    private void PlayDrawLineRecord(IntPtr a)
    {
        PenRecord record = (PenRecord)ReadStructure(a, typeof(PenRecord));
        Color col = ColorTranslator.FromWin32(record.crColor);
        PointF pt = Convert(EmfPoint.ToPointF(record.ptlPixel));
        // A single pixel is drawn as a line whose two end points coincide, using a pen in the
        // record's colour that is disposed right after.
        PointF[] pts = new PointF[2] { pt, pt };

        using (Pen pen = new Pen(col))
        {
            GetGraphics().DrawLines(pen, pts);
        }
    }

    //EmrRecordType.EMR_SETMETARGN
    private void SetMetaRgnRecord(IntPtr a)
    {
        GdiNative.SetMetaRgn(GetDeviceContext().GetDc());
    }
    #endregion

    #region private method
    /// <summary>
    /// Maps each character of the text to its glyph index in the given font.
    /// </summary>
    private string EncodeTextForFont(string text, Font font)
    {
        // The font model is initialized before its glyph map is read; each character code is
        // looked up in that map and its glyph index appended as a char, so empty text returns an
        // empty string.
        CompositeFont model = new CompositeFont(font, font.Size, CompositeFontType.Type0);
        ((FontBase)model).Initialize();

        GlyphMap map = model.GetGlyphMap();

        string str = string.Empty;

        foreach (char c in text)
        {
            GlyphEntry glyph = map.GetGlyph((int)c);
            str += (char)glyph.GlyphIndex;
        }


        return str;
    }

    /// <summary>
    /// Cuts the font name off at the first opening parenthesis.
    /// </summary>
    /// <param name="str">font name</param>
    /// <returns>trimmed font name</returns>
    private string TrimAfterParenthesis(string str)
    {
        int index = str.IndexOf('(');
        // The cut is made only when the parenthesis is past the first character, so "Arial (Body)"
        // becomes "Arial", while a name starting with "(" is returned unchanged.
        if (index > 0)
        {
            str = str.Substring(0, index);
            str = str.Trim();
        }
        return str;
    }

    private void ProcessEmfPlusBytes(byte[] _wmfData, EmfPlusRecordType recordType)
    {
        int index = 0;
        while (index < _wmfData.Length)
        {
            index++;
        }
    }

    /// <summary>
    /// Throws ArgumentNullException when type is null; otherwise copies the unmanaged bytes at data
    /// into a new boxed instance of type.
    /// </summary>
    private ValueType ReadStructure(IntPtr data, Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException("spr2238.b(\"");
        }

        return (ValueType)Marshal.PtrToStructure(data, type);
    }
    #endregion
}
