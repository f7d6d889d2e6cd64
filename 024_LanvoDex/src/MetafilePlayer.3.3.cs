/*
 * Replays single metafile records onto the current drawing target. Each Play method reads a
 * fixed-layout structure from the unmanaged record with ReadStructure, turns the offsets stored in
 * it into pointers inside the same record, maps coordinates through __n4fc82b26aecb47d2868c4efb,
 * and then draws through ous().wbg, DrawBitmap or DrawText, or forwards to Gdi32 on the handle
 * from GetDeviceContext().acnj(). Fonts and texture brushes are stored in
 * GetDeviceContext().acni() under the index carried by their record. PlayCreateFont also leaves
 * its font in scratchResource, which PlayDrawString reads when it picks a font.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using ETO = LanvoDex.Native.ETO;

internal partial class MetafilePlayer : MetafilePlayerBase
{
    private void PlayDrawPath(IntPtr record)
    {
        PathRecord pathRecord = (PathRecord)ReadStructure(record, typeof(PathRecord));
        // The fill runs only when all four checks pass: acnp and acno are non-null, acnt is false
        // and apcl.aoyo is not negative.
        if (GetDeviceContext().acnp() != null
            && !GetDeviceContext().acnt()
            && GetDeviceContext().acno() != null
            && pathRecord.apcl.aoyo >= 0)
        {
            // The fill mode is copied from acnz onto acnp before the fill call, so the fill uses
            // the mode the device context holds at this record.
            GetDeviceContext().acnp().FillMode = GetDeviceContext().acnz();
            ous().wbg(GetDeviceContext().acno(), GetDeviceContext().acnp());
        }
        // The stroke sits outside the condition, so it runs whether or not the fill branch ran.
        Gdi32.StrokePath(GetDeviceContext().acnj());
        // acnl is called with a null path after the stroke, on every call.
        GetDeviceContext().acnl((GraphicsPath)null);
    }

    private void PlayBitBlt(IntPtr record)
    {
        BitBltRecord bitBlt = (BitBltRecord)ReadStructure(record, typeof(BitBltRecord));
        // Offsets in the record count from a point 2 * ouh bytes before the record pointer.
        // Subtracting 2 * ouh makes them relative to record, so a stored 100 lands at record + 100
        // - 2 * ouh.
        int offset = bitBlt.apdr - 2 * MetafilePlayerBase.ouh;
        IntPtr bitmapInfo = new IntPtr(record.ToInt64() + offset);
        ReadStructure(bitmapInfo, typeof(ImageHeader));
        int bitsOffset = bitBlt.apdt;
        uint bitsSize = bitBlt.apdu;
        // Source takes its size from apdp and apdq and destination from apdx and apdy, so the two
        // sizes can differ.
        Rectangle source = new Rectangle(bitBlt.apdn, bitBlt.apdo, bitBlt.apdp, bitBlt.apdq);
        Rectangle destination = new Rectangle(bitBlt.apdl, bitBlt.apdm, bitBlt.apdx, bitBlt.apdy);
        // Both rectangles are mapped, then Rectangle.Truncate drops the fractional parts toward
        // zero, so a mapped 10.7 becomes 10.
        destination = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destination));
        source = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(source));
        // The bits offset and size go through unresolved; DrawBitmap gets record as well so it can
        // locate them.
        DrawBitmap(bitsOffset, bitsSize, record, bitmapInfo, destination, source, (LanvoDex.Native.RASTER_CODE)bitBlt.apdw, bitBlt.apdv);
    }

    private void PlayPatBlt(IntPtr record)
    {
        PatBltRecord patBlt = (PatBltRecord)ReadStructure(record, typeof(PatBltRecord));
        int offset = patBlt.apek - 2 * MetafilePlayerBase.ouh;
        IntPtr bitmapInfo = new IntPtr(record.ToInt64() + offset);
        ReadStructure(bitmapInfo, typeof(ImageHeader));
        int bitsOffset = patBlt.apem;
        uint bitsSize = patBlt.apen;
        // Source and destination share the width and height apec and aped; only their origins
        // differ.
        Rectangle source = new Rectangle(patBlt.apef, patBlt.apeg, patBlt.apec, patBlt.aped);
        Rectangle destination = new Rectangle(patBlt.apea, patBlt.apeb, patBlt.apec, patBlt.aped);
        destination = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destination));
        source = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(source));
        DrawBitmap(bitsOffset, bitsSize, record, bitmapInfo, destination, source, patBlt.apee, patBlt.apej);
    }

    private void PlayMaskBlt(IntPtr record)
    {
        MaskBltRecord maskBlt = (MaskBltRecord)ReadStructure(record, typeof(MaskBltRecord));
        int offset = maskBlt.apez - 2 * MetafilePlayerBase.ouh;
        IntPtr bitmapInfo = new IntPtr(record.ToInt64() + offset);
        ReadStructure(bitmapInfo, typeof(ImageHeader));
        int bitsOffset = maskBlt.apfb;
        uint bitsSize = maskBlt.apfc;
        // The source size comes from apfd and apfe, separate from the destination size aper and
        // apes.
        Rectangle source = new Rectangle(maskBlt.apeu, maskBlt.apev, maskBlt.apfd, maskBlt.apfe);
        Rectangle destination = new Rectangle(maskBlt.apep, maskBlt.apeq, maskBlt.aper, maskBlt.apes);
        destination = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destination));
        source = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(source));
        DrawBitmap(bitsOffset, bitsSize, record, bitmapInfo, destination, source, maskBlt.apet, maskBlt.apey);
    }

    private void PlayDrawImage(IntPtr record)
    {
        DrawImageRecord image = (DrawImageRecord)ReadStructure(record, typeof(DrawImageRecord));
        int offset = image.apfq - 2 * MetafilePlayerBase.ouh;
        IntPtr bitmapInfo = new IntPtr(record.ToInt64() + offset);
        int bitsOffset = image.apfs;
        uint bitsSize = image.apft;
        Bitmap bitmap = null;
        // The bitmap is built only when both offset and size are positive; otherwise bitmap stays
        // null and nothing is drawn below.
        if (bitsOffset > 0 && bitsSize > 0u)
        {
            bitmap = __n4fc82b26aecb47d2868c4efb(bitsOffset, bitsSize, record, bitmapInfo, image.apfp);
        }

        offset = image.apfx - 2 * MetafilePlayerBase.ouh;
        IntPtr maskInfo = new IntPtr(record.ToInt64() + offset);
        ReadStructure(maskInfo, typeof(ImageHeader));
        int maskOffset = image.apfz;
        uint maskSize = image.apga;
        Bitmap mask = null;
        if (maskOffset > 0 && maskSize > 0u)
        {
            // The mask is built with 1 as its last argument, where the image bitmap uses apfp.
            mask = __n4fc82b26aecb47d2868c4efb(maskOffset, maskSize, record, maskInfo, 1);
        }

        // Destination, source and mask bounds all share the width and height apfi and apfj.
        Rectangle destination = new Rectangle(image.apfg, image.apfh, image.apfi, image.apfj);
        Rectangle source = new Rectangle(image.apfl, image.apfm, image.apfi, image.apfj);
        Rectangle maskBounds = new Rectangle(image.apfu, image.apfv, image.apfi, image.apfj);
        destination = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(destination));
        source = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(source));
        maskBounds = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(maskBounds));

        // The guard keeps zero or negative heights out of the table; the top edge and the height
        // are passed to sfj.
        if (destination.Height > 0)
        {
            Point location = destination.Location;
            VerticalExtent extent = new VerticalExtent((float)location.Y, (float)destination.Height);
            GetPathTable().sfj(extent);
        }

        if (bitmap != null)
        {
            ous().wbg((Image)bitmap, GetDeviceContext().acnn(), destination, source, (uint)image.apfk);
            // The bitmap was created in this method, so it is disposed straight after drawing.
            bitmap.Dispose();
        }
        if (mask != null)
        {
            mask.Dispose();
        }
    }

    private void PlayCreateFont(IntPtr record)
    {
        FontRecord fontRecord = (FontRecord)ReadStructure(record, typeof(FontRecord));
        // A suffix in parentheses is cut from the family name before the Font is built.
        string familyName = TrimFontArguments(fontRecord.apgq.apgo);
        float size = fontRecord.apgq.apgb;
        // The size is converted first; a zero or negative result returns early, so the index slot
        // and scratchResource keep their earlier contents.
        size = __n4a44dc15364204a80fe80e90(size);
        if (size <= 0f)
        {
            return;
        }

        FontStyle style = FontStyle.Regular;
        if (fontRecord.apgq.apgg)
        {
            style |= FontStyle.Italic;
        }
        if (fontRecord.apgq.apgh)
        {
            style |= FontStyle.Underline;
        }
        if (fontRecord.apgq.apgi)
        {
            style |= FontStyle.Strikeout;
        }
        // Only a weight above 600 counts as bold: 700 is bold, 600 is not.
        if ((int)fontRecord.apgq.apgf > 600)
        {
            style |= FontStyle.Bold;
        }

        Font font = null;
        try
        {
            font = new Font(familyName, size, style);
        }
        catch (ArgumentException exception)
        {
            // On an ArgumentException with this exact message, the font is retried with Italic
            // alone, which drops any underline, strikeout or bold. Any other ArgumentException
            // leaves font null.
            if (exception.Message == LanvoDex.Actions.PdfNamedAction.b("", 16))
            {
                font = new Font(familyName, size, FontStyle.Italic);
            }
        }
        // scratchResource is set even when font is null, and a null there makes PlayDrawString
        // fall back to acnm.
        scratchResource = font;
        FontHolder holder = new FontHolder(font, fontRecord.apgq);
        int index = fontRecord.apgp;
        GetDeviceContext().acni().ajzi(holder, index);
    }

    private void PlayDrawString(IntPtr record, bool isUnicode)
    {
        DrawStringRecord drawString = (DrawStringRecord)ReadStructure(record, typeof(DrawStringRecord));
        RectangleF bounds = RectangleConverter.aoyq(drawString.apgr);
        PointF reference = NativePoint.aoya(drawString.apgv.apgw);
        // A reference point with negative Y and non-negative X makes the code call acnl with the
        // negated acob before the point is mapped.
        if (reference.Y < 0f && reference.X >= 0f)
        {
            GetDeviceContext().acnl(-GetDeviceContext().acob());
        }

        PointF origin = __n4fc82b26aecb47d2868c4efb(reference);
        int charCount = drawString.apgv.apgx;
        int offset = drawString.apgv.apgy - 2 * MetafilePlayerBase.ouh;
        IntPtr textPointer = new IntPtr(record.ToInt64() + offset);
        // Unicode text takes two bytes per character and other text one, so 5 characters copy 10
        // or 5 bytes.
        int byteCount = isUnicode ? charCount * 2 : charCount;
        byte[] textBytes = new byte[byteCount];
        Marshal.Copy(textPointer, textBytes, 0, byteCount);

        float[] advances = null;
        // Spacing is read only when aphb is positive: one int per character, each converted
        // through ovk into advances.
        if (drawString.apgv.aphb > 0)
        {
            offset = drawString.apgv.aphb - 2 * MetafilePlayerBase.ouh;
            IntPtr spacingPointer = new IntPtr(record.ToInt64() + offset);
            int[] spacing = new int[charCount];
            Marshal.Copy(spacingPointer, spacing, 0, charCount);
            advances = new float[spacing.Length];
            for (int index = 0; index < spacing.Length; index++)
            {
                advances[index] = ovk((float)spacing[index]);
            }
        }

        // Non-Unicode bytes are decoded as UTF-8, so a multi-byte sequence yields fewer characters
        // than charCount.
        string text = isUnicode ? Encoding.Unicode.GetString(textBytes) : Encoding.UTF8.GetString(textBytes);
        // An empty string returns before any StringFormat exists, so nothing has to be disposed on
        // that path.
        if (text == null || text.Length == 0)
        {
            return;
        }

        Font font;
        if (scratchResource == null)
        {
            font = GetDeviceContext().acnm();
        }
        else
        {
            font = scratchResource;
        }

        StringFormatState state = __n4a44dc15364204a80fe80e90(font);
        PointF location = origin;
        // BuildStringFormat may move location through the ref argument, and the moved point then
        // becomes the origin of bounds.
        StringFormat format = BuildStringFormat(text, state, ref location);
        bounds.Location = location;
        ETO options = (ETO)drawString.apgv.apgz;

        // With neither OPAQUE nor CLIPPED set, clipping, wrapping and trimming are all turned off,
        // so text can run past bounds.
        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
        {
            format.FormatFlags |= StringFormatFlags.NoClip;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.None;
        }
        else
        {
            RectangleConverter.aoyq(drawString.apgv.apha);
            format.FormatFlags &= ~StringFormatFlags.NoClip;
            // OPAQUE fills bounds with the acny colour before DrawText runs, so the text is drawn
            // over the filled area.
            if ((options & ETO.OPAQUE) != 0)
            {
                using (Brush background = new SolidBrush(GetDeviceContext().acny()))
                {
                    ous().wbg(background, new RectangleF[] { bounds });
                }
            }
        }

        // With GLYPH_INDEX set, each character is replaced by the code ApplyFontToText finds for
        // it in the font.
        if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
        {
            text = ApplyFontToText(text, font);
        }
        if ((options & ETO.RTLREADING) != 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        string trimmed = text.Trim();
        // Text that is only whitespace is not drawn, but format is still disposed at the end.
        if (!string.IsNullOrEmpty(trimmed))
        {
            DrawText(text, format, bounds, state, advances);
            if (bounds.Height > 0f)
            {
                PointF top = bounds.Location;
                SizeRecord2 extent = new SizeRecord2(top.Y, bounds.Height);
                GetResourceTable().aafv(extent);
            }
            // When the low bit of acnv is set, the record is also passed to ExtTextOut using the
            // unmapped point, the apz options, the apha rectangle and the raw spacing pointer. The
            // result goes to __n4a44dc15364204a80fe80e90.
            if (((int)GetDeviceContext().acnv() & 1) > 0)
            {
                offset = drawString.apgv.aphb - 2 * MetafilePlayerBase.ouh;
                IntPtr spacingPointer = new IntPtr(record.ToInt64() + offset);
                NativePoint point = drawString.apgv.apgw;
                bool succeeded = Gdi32.ExtTextOut(GetDeviceContext().acnj(), point.aoxx, point.aoxy, drawString.apgv.apgz, ref drawString.apgv.apha, text, charCount, spacingPointer);
                MetafilePlayerBase.__n4a44dc15364204a80fe80e90(succeeded);
            }
        }
        format.Dispose();
    }

    private void PlayCreateBrush(IntPtr record)
    {
        TextureRecord texture = (TextureRecord)ReadStructure(record, typeof(TextureRecord));
        int offset = texture.aphe - 2 * MetafilePlayerBase.ouh;
        IntPtr bitmapInfo = new IntPtr(record.ToInt64() + offset);
        ImageHeader header = (ImageHeader)ReadStructure(bitmapInfo, typeof(ImageHeader));
        int bitsOffset = texture.aphg;
        uint bitsSize = texture.aphh;
        // Math.Abs keeps the height positive when the header stores it as negative, so -32 becomes
        // 32.
        Rectangle bounds = new Rectangle(0, 0, header.apcr, Math.Abs(header.apcs));
        Bitmap bitmap = __n4fc82b26aecb47d2868c4efb(bitsOffset, bitsSize, record, bitmapInfo, texture.aphd);
        // A null bitmap stores no brush, so the slot at that index keeps whatever it held before.
        if (bitmap != null)
        {
            TextureBrush brush = new TextureBrush(bitmap);
            int index = texture.aphc;
            // The brush is not disposed here, because it is stored in the table under index aphc.
            GetDeviceContext().acni().ajzi(brush, index);
        }
    }

    private void PlaySetStretchMode(IntPtr record)
    {
        ModeRecord mode = (ModeRecord)ReadStructure(record, typeof(ModeRecord));
        // The mode value from the record goes straight to GDI on the handle; PlaySetLayout does
        // the same with SetLayout.
        Gdi32.SetStretchBltMode(GetDeviceContext().acnj(), mode.aoyk);
    }

    private void PlaySetLayout(IntPtr record)
    {
        ModeRecord mode = (ModeRecord)ReadStructure(record, typeof(ModeRecord));
        Gdi32.SetLayout(GetDeviceContext().acnj(), mode.aoyk);
    }

    private void PlayCreatePen(IntPtr record)
    {
        PenRecord penRecord = (PenRecord)ReadStructure(record, typeof(PenRecord));
        Color color = ColorTranslator.FromWin32(penRecord.aphj);
        PointF point = __n4fc82b26aecb47d2868c4efb(NativePoint.aoya(penRecord.aphi));
        // Both points are the same mapped point, so wbg gets a zero-length segment drawn with a
        // pen in the record's colour. The pen is disposed right afterwards.
        PointF[] points = new PointF[] { point, point };
        using (Pen pen = new Pen(color))
        {
            ous().wbg(pen, points);
        }
    }

    private void PlaySetMetaRgn(IntPtr record)
    {
        Gdi32.SetMetaRgn(GetDeviceContext().acnj());
    }

    private string ApplyFontToText(string text, Font font)
    {
        // A Type0 CompositeFont is built from the font and initialised through IFontInitializer
        // before its glyph map is read. Each character is then swapped for the aedy value of its
        // glyph entry, so the result has as many characters as the input.
        CompositeFont compositeFont = new CompositeFont(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
        ((IFontInitializer)compositeFont).__n19581e27de7ced00ff1ce50b();
        FontGlyphMap glyphMap = compositeFont.sgn();
        string result = string.Empty;
        foreach (char character in text)
        {
            GlyphEntry glyph = glyphMap.aaht((int)character);
            result += (char)glyph.aedy;
        }
        return result;
    }

    private string TrimFontArguments(string fontName)
    {
        // Only a '(' after the first character cuts the name: "Arial (Bold)" becomes "Arial". A
        // name with no '(' or with '(' at index 0 comes back unchanged and untrimmed.
        int index = fontName.IndexOf('(');
        if (index > 0)
        {
            fontName = fontName.Substring(0, index);
            fontName = fontName.Trim();
        }
        return fontName;
    }

    private void SkipRecordBytes(byte[] data, EmfPlusRecordType recordType)
    {
        for (int index = 0; index < data.Length; index++)
        {
        }
    }

    private ValueType ReadStructure(IntPtr pointer, Type structureType)
    {
        // A null type throws ArgumentNullException. Otherwise Marshal.PtrToStructure reads the
        // bytes at pointer into a new boxed instance of structureType.
        if ((object)structureType == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        return (ValueType)Marshal.PtrToStructure(pointer, structureType);
    }
}
