/*
 * Replays individual EMF records onto the current drawing surface. Each Play method copies its
 * record structure out of unmanaged memory at recordPtr and finds any embedded bitmap, text or
 * spacing data at offsets taken from that structure. It then either draws through osg().vyx or
 * forwards the call to the native GDI device handle from GetCanvas().ackv(). Fonts and pattern
 * brushes created here go into the canvas object table through acku().ajwt, so later records can
 * select them by index. The last font created is also kept in ost, and PlayExtTextOut uses it
 * ahead of the canvas font.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Text;

internal partial class EmfRecordPlayer : MetafileRecordBase {
    /// <summary>
    /// When the canvas has a pending path (aclb) and aclf() is false, the path is first drawn
    /// through osg() using the canvas fill mode. It is then stroked natively on the device handle.
    /// Afterwards the pending path is cleared, so a later record cannot draw it again.
    /// </summary>
    private void PlayStrokePath(IntPtr recordPtr) {
        var EMF_Clip = (PathRecord)(Marshal.PtrToStructure(recordPtr, typeof(PathRecord)));
        if ((GetCanvas().aclb() != null) && (!GetCanvas().aclf()) && (GetCanvas().acla() != null) && (EMF_Clip.aozn.aovq >= 0)) {
            GetCanvas().aclb().FillMode = GetCanvas().acll();
            osg().vyx(GetCanvas().acla(), GetCanvas().aclb());
        }
        GdiNative.StrokePath(GetCanvas().ackv());

        GetCanvas().ackx((GraphicsPath)null);
    }

    private void PlayBitBlt(IntPtr recordPtr)
    {
        // The record's offset fields count from a point 2 * orv bytes before recordPtr.
        // Subtracting 2 * orv turns them into displacements from recordPtr: a field value of 100
        // gives recordPtr + 100 - 2 * orv.
        var SetDIBitsToDevice = (BitBltRecord)(Marshal.PtrToStructure(recordPtr, typeof(BitBltRecord)));
        int lBMIOffset = SetDIBitsToDevice.apat - 2 * MetafileRecordBase.orv;
        IntPtr bitmapInfoPtr = new IntPtr(recordPtr.ToInt64() + lBMIOffset);
        var bitmapHeader = (BitmapInfoHeader)(Marshal.PtrToStructure(bitmapInfoPtr, typeof(BitmapInfoHeader)));

        int offBmi = SetDIBitsToDevice.apav;
        var cbBmi = SetDIBitsToDevice.apaw;
        Rectangle targetRect = new Rectangle(SetDIBitsToDevice.apap, SetDIBitsToDevice.apaq, SetDIBitsToDevice.apar, SetDIBitsToDevice.apas);
        Rectangle newSourceRect = new Rectangle(SetDIBitsToDevice.apan, SetDIBitsToDevice.apao, SetDIBitsToDevice.apaz, SetDIBitsToDevice.apba);
        // Both rectangles go through the __n4fc82b26aecb47d2868c4efb transform as RectangleF.
        // Rectangle.Truncate then drops fractions toward zero, so 10.7 becomes 10 and -3.9 becomes
        // -3.
        newSourceRect = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb((RectangleF)newSourceRect));
        targetRect = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb((RectangleF)targetRect));
        // The raster operation code and the remaining record field are passed straight to
        // DrawImage with the bitmap offset and size, which reads the pixel data relative to
        // recordPtr.
        DrawImage(offBmi, cbBmi, recordPtr, bitmapInfoPtr, newSourceRect, targetRect, (LanvoDex.Native.RASTER_CODE)SetDIBitsToDevice.apay, SetDIBitsToDevice.apax);
    }

    private void PlayStretchDib(IntPtr recordPtr)
    {
        var stretchDib = (StretchDibRecord)(Marshal.PtrToStructure(recordPtr, typeof(StretchDibRecord)));
        // Uses the same offset rule as PlayBitBlt: the record field minus 2 * orv gives the bitmap
        // header's displacement from recordPtr.
        int lBMIOffset = stretchDib.apbm - 2 * MetafileRecordBase.orv;
        IntPtr bitmapInfoPtr = new IntPtr(recordPtr.ToInt64() + lBMIOffset);
        var bitmapHeader = (BitmapInfoHeader)(Marshal.PtrToStructure(bitmapInfoPtr, typeof(BitmapInfoHeader)));

        int offBmi = stretchDib.apbo;
        var cbBmi = stretchDib.apbp;
        Rectangle targetRect = new Rectangle(stretchDib.apbh, stretchDib.apbi, stretchDib.apbe, stretchDib.apbf);
        Rectangle newSourceRect = new Rectangle(stretchDib.apbc, stretchDib.apbd, stretchDib.apbe, stretchDib.apbf);
        newSourceRect = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb((RectangleF)newSourceRect));
        targetRect = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb((RectangleF)targetRect));
        DrawImage(offBmi, cbBmi, recordPtr, bitmapInfoPtr, newSourceRect, targetRect, stretchDib.apbg, stretchDib.apbl);
    }

    private void PlayAlphaBlend(IntPtr recordPtr)
    {
        var alphaBlend = (AlphaBlendRecord)(Marshal.PtrToStructure(recordPtr, typeof(AlphaBlendRecord)));
        // The alpha-blend record is decoded the same way as the other bitmap records. Only the
        // field layout differs, and the target size comes from apcf and apcg instead of the source
        // size.
        int lBMIOffset = alphaBlend.apcb - 2 * MetafileRecordBase.orv;
        IntPtr bitmapInfoPtr = new IntPtr(recordPtr.ToInt64() + lBMIOffset);
        var bitmapHeader = (BitmapInfoHeader)(Marshal.PtrToStructure(bitmapInfoPtr, typeof(BitmapInfoHeader)));

        int offBmi = alphaBlend.apcd;
        var cbBmi = alphaBlend.apce;
        Rectangle targetRect = new Rectangle(alphaBlend.apbw, alphaBlend.apbx, alphaBlend.apcf, alphaBlend.apcg);
        Rectangle newSourceRect = new Rectangle(alphaBlend.apbr, alphaBlend.apbs, alphaBlend.apbt, alphaBlend.apbu);
        newSourceRect = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb((RectangleF)newSourceRect));
        targetRect = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb((RectangleF)targetRect));
        DrawImage(offBmi, cbBmi, recordPtr, bitmapInfoPtr, newSourceRect, targetRect, alphaBlend.apbv, alphaBlend.apca);
    }

    private void PlayDrawImage(IntPtr recordPtr)
    {
        System.Drawing.Bitmap maskBitmap = null;
        System.Drawing.Bitmap image = null;
        // The record carries two bitmaps. The first is the image, built with the record's own apcr
        // value. The second is a mask, always built with 1.
        var imageRecord = (ImageRecord)ReadStructure(recordPtr, typeof(ImageRecord));
        int lBMIOffset = imageRecord.apcs - 2 * MetafileRecordBase.orv;
        IntPtr bitmapInfoPtr = new IntPtr(recordPtr.ToInt64() + lBMIOffset);
        int offBmi = imageRecord.apcu;
        uint cbBmi = imageRecord.apcv;

        // A bitmap is decoded only when both its offset and byte count are positive. A zero in
        // either leaves it null, and drawing is then skipped.
        if ((offBmi > 0) && (cbBmi > 0))
        {
            image = __n4fc82b26aecb47d2868c4efb(offBmi, cbBmi, recordPtr, bitmapInfoPtr, imageRecord.apcr);
        }

        lBMIOffset = imageRecord.apcz - 2 * MetafileRecordBase.orv;
        bitmapInfoPtr = new IntPtr(recordPtr.ToInt64() + lBMIOffset);
        var maskHeader = (BitmapInfoHeader)ReadStructure(bitmapInfoPtr, typeof(BitmapInfoHeader));
        offBmi = imageRecord.apdb;
        cbBmi = imageRecord.apdc;

        if ((offBmi > 0) && (cbBmi > 0))
        {
            maskBitmap = __n4fc82b26aecb47d2868c4efb(offBmi, cbBmi, recordPtr, bitmapInfoPtr, 1);
        }

        // All three rectangles share the size in apck and apcl. Only their origins differ:
        // destination, scaled source and mask source.
        Rectangle rect = new System.Drawing.Rectangle(imageRecord.apci, imageRecord.apcj, imageRecord.apck, imageRecord.apcl);
        Rectangle scaledSrcRect = new Rectangle(imageRecord.apcn, imageRecord.apco, imageRecord.apck, imageRecord.apcl);
        Rectangle srcRect = new Rectangle(imageRecord.apcw, imageRecord.apcx, imageRecord.apck, imageRecord.apcl);

        rect = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb((RectangleF)rect));
        scaledSrcRect = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb((RectangleF)scaledSrcRect));
        srcRect = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb((RectangleF)srcRect));

        // A destination taller than zero registers its vertical span, starting at Y with length
        // Height, with the brush state before anything is drawn.
        if (rect.Height > 0)
        {
            FloatRange verticalRange = new FloatRange((float)rect.Location.Y, (float)rect.Height);
            GetBrushState().scy(verticalRange);
        }

        if (image != null)
        {
            // Only the image is drawn, from scaledSrcRect into rect, with apcm as the last
            // argument. Each decoded bitmap is disposed right after use because it is created
            // fresh for every record.
            osg().vyx((System.Drawing.Image)image, GetCanvas().ackz(), (RectangleF)rect, (RectangleF)scaledSrcRect, (uint)imageRecord.apcm);
            image.Dispose();
        }
        if (maskBitmap != null)
        {
            maskBitmap.Dispose();
        }
    }

    private void PlayExtCreateFont(IntPtr recordPtr)
    {
        System.Drawing.FontStyle fontStyle;
        System.Drawing.Font font;
        var fontRecord = (FontRecord)ReadStructure(recordPtr, typeof(FontRecord));
        // Face names such as "Arial(Bold)" are cut down to "Arial" before the font is created.
        string faceName = StripParameterList(fontRecord.apds.apdq);
        float fontSize = fontRecord.apds.apdd;
        // The logical height is converted by __n4a44dc15364204a80fe80e90. A result of zero or less
        // ends the method before anything is stored, so the object table slot is left unchanged.
        fontSize = __n4a44dc15364204a80fe80e90(fontSize);
        if (fontSize <= 0f)
        {
            return;
        }

        fontStyle = System.Drawing.FontStyle.Regular;
        if (fontRecord.apds.apdi)
        {
            fontStyle |= System.Drawing.FontStyle.Italic;
        }
        if (fontRecord.apds.apdj)
        {
            fontStyle |= System.Drawing.FontStyle.Underline;
        }
        if (fontRecord.apds.apdk)
        {
            fontStyle |= System.Drawing.FontStyle.Strikeout;
        }
        // Weights above 600 count as bold. For example, 700 sets Bold but 600 does not.
        if ((int)fontRecord.apds.apdh > 600)
        {
            fontStyle |= System.Drawing.FontStyle.Bold;
        }

        font = null;
        try
        {
            font = new System.Drawing.Font(faceName, fontSize, fontStyle);
        }
        catch (ArgumentException ex)
        {
            // One specific ArgumentException message triggers a retry with only Italic. Any other
            // ArgumentException leaves font null, and that null is still stored in ost and wrapped
            // in the handle.
            if (ex.Message == LanvoDex.Actions.PdfNamedAction.b("", 16))
            {
                font = new System.Drawing.Font(faceName, fontSize, System.Drawing.FontStyle.Italic);
            }
        }
        ost = font;
        FontHandle fontHandle = new FontHandle(font, fontRecord.apds);
        int objectIndex = fontRecord.apdr;
        // The handle is stored at the index named by the record, so a later select-object record
        // can find it there.
        GetCanvas().acku().ajwt((object)fontHandle, objectIndex);
    }

    private void PlayExtTextOut(IntPtr recordPtr, bool isUnicode)
    {
        System.Drawing.Font font;
        float[] spacing = null;
        var textRecord = (TextOutRecord)ReadStructure(recordPtr, typeof(TextOutRecord));
        RectangleF bounds = RecordDecoder.aovs(textRecord.apdt);
        PointF reference = DevicePoint.aovc(textRecord.apdx.apdy);
        // A reference point with negative Y and non-negative X makes the canvas call ackx with the
        // negated acln() value before the origin is transformed.
        if ((reference.Y < 0f) && (reference.X >= 0f))
        {
            GetCanvas().ackx(-GetCanvas().acln());
        }

        PointF origin = __n4fc82b26aecb47d2868c4efb(reference);
        int charCount = textRecord.apdx.apdz;
        int offset = textRecord.apdx.apea - 2 * MetafileRecordBase.orv;
        IntPtr textPtr = new IntPtr(recordPtr.ToInt64() + offset);
        // Unicode text takes two bytes per character, so 5 characters read 10 bytes. Otherwise one
        // byte per character is read and later decoded as UTF-8.
        int byteCount = isUnicode ? charCount * 2 : charCount;
        byte[] textBytes = new byte[byteCount];
        Marshal.Copy(textPtr, textBytes, 0, byteCount);

        // Inter-character distances are present only when their offset is positive. There is one
        // int per character, and each is scaled through osx into spacing.
        if (textRecord.apdx.aped > 0)
        {
            offset = textRecord.apdx.aped - 2 * MetafileRecordBase.orv;
            IntPtr spacingPtr = new IntPtr(recordPtr.ToInt64() + offset);
            int[] distances = new int[charCount];
            Marshal.Copy(spacingPtr, distances, 0, charCount);
            spacing = new float[distances.Length];
            for (int index = 0; index < distances.Length; index++)
            {
                spacing[index] = osx((float)distances[index]);
            }
        }

        string text = isUnicode ? Encoding.Unicode.GetString(textBytes) : Encoding.UTF8.GetString(textBytes);
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        // A font created by PlayExtCreateFont takes priority over the canvas's current font.
        if (ost != null)
        {
            font = ost;
        }
        else
        {
            font = GetCanvas().acky();
        }

        PageBox pageBox = __n4a44dc15364204a80fe80e90(font);
        PointF location = origin;
        // CreateStringFormat may shift location through the ref parameter. That is why bounds
        // takes its position from location afterwards, not from origin.
        System.Drawing.StringFormat stringFormat = CreateStringFormat(text, pageBox, ref location);
        bounds.Location = location;
        var options = (LanvoDex.Native.ETO)textRecord.apdx.apeb;

        // Text that is neither opaque nor clipped is drawn without clipping, wrapping or trimming,
        // so it can extend past bounds.
        if ((options & (LanvoDex.Native.ETO.OPAQUE | LanvoDex.Native.ETO.CLIPPED)) == 0)
        {
            stringFormat.FormatFlags |= StringFormatFlags.NoClip;
            stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
            stringFormat.Trimming = StringTrimming.None;
        }
        else
        {
            RecordDecoder.aovs(textRecord.apdx.apec);
            stringFormat.FormatFlags &= ~StringFormatFlags.NoClip;
            // Opaque text first fills bounds with the canvas colour from aclk(). The brush is
            // disposed as soon as the fill is done.
            if ((options & LanvoDex.Native.ETO.OPAQUE) != 0)
            {
                using (System.Drawing.Brush backgroundBrush = new SolidBrush(GetCanvas().aclk()))
                {
                    osg().vyx(backgroundBrush, new RectangleF[] { bounds });
                }
            }
        }

        // With GLYPH_INDEX set, each character is treated as a code and replaced through the
        // font's glyph map.
        if (((options & LanvoDex.Native.ETO.GLYPH_INDEX) != 0) && (font != null))
        {
            text = MapTextToGlyphs(text, font);
        }

        if ((options & LanvoDex.Native.ETO.RTLREADING) != 0)
        {
            stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        // Text made only of whitespace is not drawn. Otherwise the untrimmed text is drawn, so
        // leading and trailing spaces still affect layout.
        string trimmedText = text.Trim();
        if (!string.IsNullOrEmpty(trimmedText))
        {
            DrawText(text, stringFormat, bounds, pageBox, spacing);
            // Once text has been drawn, its vertical span is recorded in the pen state, but only
            // when bounds has positive height.
            if (bounds.Height > 0f)
            {
                ClipSpan span = new ClipSpan(bounds.Location.Y, bounds.Height);
                GetPenState().aadh(span);
            }

            // When bit 0 of aclh() is set, the same text is also sent to the native ExtTextOut on
            // the device handle, using the record's original reference point, options and
            // rectangle. The boolean result is passed to __n4a44dc15364204a80fe80e90.
            if (((int)GetCanvas().aclh() & 1) > 0)
            {
                offset = textRecord.apdx.aped - 2 * MetafileRecordBase.orv;
                IntPtr dxPtr = new IntPtr(recordPtr.ToInt64() + offset);
                DevicePoint referencePoint = textRecord.apdx.apdy;
                bool succeeded = GdiNative.ExtTextOut(GetCanvas().ackv(), referencePoint.aouz, referencePoint.aova, textRecord.apdx.apeb, ref textRecord.apdx.apec, text, charCount, dxPtr);
                MetafileRecordBase.__n4a44dc15364204a80fe80e90(succeeded);
            }
        }

        stringFormat.Dispose();
    }

    private void PlayPatternBrush(IntPtr recordPtr)
    {
        var brushRecord = (BrushRecord)(Marshal.PtrToStructure(recordPtr, typeof(BrushRecord)));
        int lBMIOffset = brushRecord.apeg - 2 * MetafileRecordBase.orv;
        IntPtr bitmapInfoPtr = new IntPtr(recordPtr.ToInt64() + lBMIOffset);
        var bitmapHeader = (BitmapInfoHeader)(Marshal.PtrToStructure(bitmapInfoPtr, typeof(BitmapInfoHeader)));
        int offMasked = brushRecord.apei;
        var cbMasked = brushRecord.apej;
        // The header height can be negative, so its absolute value is taken.
        Rectangle patternRect = new Rectangle(0, 0, bitmapHeader.aozt, Math.Abs(bitmapHeader.aozu));
        System.Drawing.Bitmap patternBitmap;
        patternBitmap = __n4fc82b26aecb47d2868c4efb(offMasked, cbMasked, recordPtr, bitmapInfoPtr, brushRecord.apef);

        // A texture brush is registered only if the pattern bitmap could be decoded. Otherwise the
        // object table slot is left as it was.
        if ((patternBitmap != null))
        {
            System.Drawing.TextureBrush patternBrush = new System.Drawing.TextureBrush(patternBitmap);
            int blendMode = brushRecord.apee;

            // The brush is stored under the index held in apee, which is the slot that later
            // select-object records look up.
            GetCanvas().acku().ajwt((object)patternBrush, blendMode);
        }
    }

    private void PlaySetStretchBltMode(IntPtr recordPtr)
    {
        var modeRecord = (ModeRecord)(Marshal.PtrToStructure(recordPtr, typeof(ModeRecord)));
        // Stretch mode and layout are not interpreted here. The value is set on the native device
        // handle only.
        GdiNative.SetStretchBltMode(GetCanvas().ackv(), modeRecord.aovm);
    }

    private void PlaySetLayout(IntPtr recordPtr)
    {
        var layoutRecord = (ModeRecord)(Marshal.PtrToStructure(recordPtr, typeof(ModeRecord)));
        GdiNative.SetLayout(GetCanvas().ackv(), layoutRecord.aovm);
    }

    private void PlayLineTo(IntPtr recordPtr)
    {
        var penRecord = (PenRecord)(Marshal.PtrToStructure(recordPtr, typeof(PenRecord)));

        // The pen colour is converted from a Win32 COLORREF value. The target point is transformed
        // the same way as other coordinates.
        System.Drawing.Color penColor = System.Drawing.ColorTranslator.FromWin32(penRecord.apel);
        System.Drawing.PointF point = __n4fc82b26aecb47d2868c4efb(DevicePoint.aovc(penRecord.apek));
        // The two points are the same, so the pen draws a zero-length segment at the target point
        // with the record's colour.
        var points = new System.Drawing.PointF[] { point, point };
        using (System.Drawing.Pen pen = new System.Drawing.Pen(penColor))
        {
            osg().vyx(pen, points);
        }
    }

    private void PlaySetMetaRgn(IntPtr recordPtr)
    {
        GdiNative.SetMetaRgn(GetCanvas().ackv());
    }

    /// <summary>
    /// Produces exactly one output character per input character. Each input code is looked up in
    /// the Type0 composite font's glyph map, and the entry's aebl value is appended as a char.
    /// </summary>
    private System.String MapTextToGlyphs(System.String text, System.Drawing.Font font)
    {
        var compositeFont = new CompositeFont(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
        ((FontObjectBase)compositeFont).__n19581e27de7ced00ff1ce50b();
        GlyphMap glyphMap = compositeFont.sec();
        System.String result = System.String.Empty;
        foreach (var character in text)
        {
            GlyphEntry glyph = glyphMap.aaff((int)character);

            result = result + ((char)glyph.aebl);
        }
        return result;
    }

    private System.String StripParameterList(System.String text)
    {
        // Cutting happens only when '(' appears after the first character. A string with no '(' or
        // one starting with '(' is returned unchanged and untrimmed.
        var bracketIndex = text.IndexOf('(');
        if ((bracketIndex > 0))
        {
            text = text.Substring(0, bracketIndex);
            text = text.Trim();
        }
        return text;
    }

    private void SkipRecordPayload(System.Byte[] data, System.Drawing.Imaging.EmfPlusRecordType recordType)
    {
        for (int index = 0; index < data.Length; index++)
        {
        }
    }

    private System.ValueType ReadStructure(IntPtr pointer, System.Type structureType)
    {
        // A null type throws ArgumentNullException. Otherwise the structure is copied out of
        // unmanaged memory and returned boxed, for the caller to cast.
        if (structureType == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        return ((System.ValueType)(System.Runtime.InteropServices.Marshal.PtrToStructure(pointer, structureType)));
    }
}
