/*
 * Plays back single EMF records against the player's device context. Each Play method marshals its
 * record with ReadStructure and finds any trailing bitmap, text or spacing data by adding an
 * offset from the record to the record pointer. It maps coordinates through the
 * __n4fc82b26aecb47d2868c4efb overloads, then draws through pkj().xbl, DrawImage, DrawText or a
 * GdiNative call. Font and texture brush records draw nothing: they store their object in the
 * table returned by adtm() under the record's object index. PlayCreateFont also keeps its font in
 * pkw, and PlayExtTextOut uses that font before adtq().
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : EmfPlayerBase
{
    #region Records
    /// <summary>
    /// The FillMode is set from adud() and handed to pkj().xbl only when adtt() and adts() are
    /// non-null, adtx() is false and the record's aqwd is not negative. The native StrokePath and
    /// the reset of adtp to null run whether or not that branch is taken.
    /// </summary>
    private void PlayFillMode(IntPtr intPtr)
    {
        FillModeRecord emfValue = (FillModeRecord)
            ReadStructure(intPtr, typeof(FillModeRecord));
        if (GetDeviceContext().adtt() != null
            && !GetDeviceContext().adtx()
            && GetDeviceContext().adts() != null
            && emfValue.araa.aqwd >= 0)
        {
            GetDeviceContext().adtt().FillMode = GetDeviceContext().adud();
            pkj().xbl(GetDeviceContext().adts(), GetDeviceContext().adtt());
        }
        GdiNative.StrokePath(GetDeviceContext().adtn());
        GetDeviceContext().adtp((GraphicsPath)null);
    }
    private void PlayBitBlt(IntPtr intPtr)
    {
        BitBltRecord emfValue = (BitBltRecord)
            ReadStructure(intPtr, typeof(BitBltRecord));
        int offExpart = emfValue.arbg;
        // The stored offset is reduced by 2 * pjy before it is added to intPtr. For example, if
        // pjy were 4, an offset of 76 would address intPtr + 68. Every offset-based pointer in
        // these methods is computed this way.
        offExpart -= 2 * EmfPlayerBase.pjy;
        IntPtr Expartpos = new IntPtr(intPtr.ToInt64() + offExpart);
        ReadStructure(Expartpos, typeof(BitmapHeader));
        int usage = emfValue.arbi;
        uint size = emfValue.arbj;
        Rectangle rectSrc = new Rectangle(
            emfValue.arbc, emfValue.arbd,
            emfValue.arbe, emfValue.arbf);
        Rectangle rectDest = new Rectangle(
            emfValue.arba, emfValue.arbb,
            emfValue.arbm, emfValue.arbn);
        // Both rectangles are mapped through the float overload and truncated back to integers, so
        // fractions are cut toward zero: a mapped 10.9 becomes 10 and -2.7 becomes -2.
        rectDest = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb((RectangleF)rectDest));
        rectSrc = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb((RectangleF)rectSrc));
        // Only this blit casts its raster field to RASTER_CODE; the stretch and mask blits pass
        // their field directly.
        DrawImage(usage, size, intPtr, Expartpos, rectDest,
            rectSrc, (RASTER_CODE)emfValue.arbl, emfValue.arbk);
    }
    private void PlayStretchBlt(IntPtr intPtr)
    {
        StretchBltRecord emfValue = (StretchBltRecord)
            ReadStructure(intPtr, typeof(StretchBltRecord));
        int offExpart = emfValue.arbz;
        offExpart -= 2 * EmfPlayerBase.pjy;
        IntPtr Expartpos = new IntPtr(intPtr.ToInt64() + offExpart);
        ReadStructure(Expartpos, typeof(BitmapHeader));
        int usage = emfValue.arcb;
        uint size = emfValue.arcc;
        Rectangle rectSrc = new Rectangle(
            emfValue.arbu, emfValue.arbv,
            emfValue.arbr, emfValue.arbs);
        // The destination reuses arbr and arbs, the same size fields as the source rectangle.
        Rectangle rectDest = new Rectangle(
            emfValue.arbp, emfValue.arbq,
            emfValue.arbr, emfValue.arbs);
        rectDest = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb((RectangleF)rectDest));
        rectSrc = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb((RectangleF)rectSrc));
        DrawImage(usage, size, intPtr, Expartpos, rectDest,
            rectSrc, emfValue.arbt, emfValue.arby);
    }
    private void PlayMaskBlt(IntPtr intPtr)
    {
        MaskBltRecord emfValue = (MaskBltRecord)
            ReadStructure(intPtr, typeof(MaskBltRecord));
        int offExpart = emfValue.arco;
        offExpart -= 2 * EmfPlayerBase.pjy;
        IntPtr Expartpos = new IntPtr(intPtr.ToInt64() + offExpart);
        ReadStructure(Expartpos, typeof(BitmapHeader));
        int usage = emfValue.arcq;
        uint size = emfValue.arcr;
        Rectangle rectSrc = new Rectangle(
            emfValue.arcj, emfValue.arck,
            emfValue.arcs, emfValue.arct);
        // Unlike the stretch blit, the destination size comes from arcg and arch, separate from
        // the source's arcs and arct.
        Rectangle rectDest = new Rectangle(
            emfValue.arce, emfValue.arcf,
            emfValue.arcg, emfValue.arch);
        rectDest = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb((RectangleF)rectDest));
        rectSrc = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb((RectangleF)rectSrc));
        DrawImage(usage, size, intPtr, Expartpos, rectDest,
            rectSrc, emfValue.arci, emfValue.arcn);
    }
    private void PlayDrawImage(IntPtr intPtr)
    {
        DrawImageRecord emfValue = (DrawImageRecord)
            ReadStructure(intPtr, typeof(DrawImageRecord));
        int offExpart = emfValue.ardf;
        offExpart -= 2 * EmfPlayerBase.pjy;
        IntPtr Expartpos = new IntPtr(intPtr.ToInt64() + offExpart);
        int usage = emfValue.ardh;
        uint size = emfValue.ardi;
        Bitmap inputImage = null;
        // A bitmap is built only when both usage and size are positive; otherwise inputImage stays
        // null and nothing is drawn.
        if (usage > 0 && size > 0)
        {
            inputImage = __n4fc82b26aecb47d2868c4efb(usage, size, intPtr,
                Expartpos, emfValue.arde);
        }

        offExpart = emfValue.ardm;
        offExpart -= 2 * EmfPlayerBase.pjy;
        Expartpos = new IntPtr(intPtr.ToInt64() + offExpart);
        ReadStructure(Expartpos, typeof(BitmapHeader));
        usage = emfValue.ardo;
        size = emfValue.ardp;
        Bitmap maskImage = null;
        if (usage > 0 && size > 0)
        {
            // The second bitmap is built from its own offset, usage and size, with 1 passed as the
            // last argument in place of a record field.
            maskImage = __n4fc82b26aecb47d2868c4efb(usage, size, intPtr,
                Expartpos, 1);
        }

        // All three rectangles share the arcx/arcy size and differ only in their origins.
        Rectangle rectDest = new Rectangle(emfValue.arcv, emfValue.arcw,
            emfValue.arcx, emfValue.arcy);
        Rectangle rectSrc = new Rectangle(emfValue.arda, emfValue.ardb,
            emfValue.arcx, emfValue.arcy);
        Rectangle rectMask = new Rectangle(emfValue.ardj, emfValue.ardk,
            emfValue.arcx, emfValue.arcy);
        rectDest = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb((RectangleF)rectDest));
        rectSrc = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb((RectangleF)rectSrc));
        rectMask = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb((RectangleF)rectMask));
        // When the mapped destination has positive height, its top Y and height go to sxf on the
        // brush resource as a FloatSpan. With Y 40 and height 25, the span starts at 40 and is 25
        // long.
        if (rectDest.Height > 0)
        {
            Point location = rectDest.Location;
            FloatSpan span = new FloatSpan((float)location.Y,
                (float)rectDest.Height);
            GetBrushResource().sxf(span);
        }
        if (inputImage != null)
        {
            // Only the input bitmap is drawn, using adtr() and the arcz value cast to uint.
            pkj().xbl((Image)inputImage, GetDeviceContext().adtr(),
                (RectangleF)rectDest, (RectangleF)rectSrc,
                (uint)emfValue.arcz);
            inputImage.Dispose();
            if (maskImage != null)
            {
                maskImage.Dispose();
            }
        }
    }
    private void PlayCreateFont(IntPtr intPtr)
    {
        FontRecord emfValue = (FontRecord)
            ReadStructure(intPtr, typeof(FontRecord));
        string faceName = StripArguments(emfValue.aref.ared);
        float fontSize = emfValue.aref.ardq;
        fontSize = __n4a44dc15364204a80fe80e90(fontSize);
        // A converted size of zero or less returns before alrj is called, so no entry is written
        // at this object index.
        if (fontSize <= 0f)
        {
            return;
        }
        FontStyle style = FontStyle.Regular;
        if (emfValue.aref.ardv)
        {
            style |= FontStyle.Italic;
        }
        if (emfValue.aref.ardw)
        {
            style |= FontStyle.Underline;
        }
        if (emfValue.aref.ardx)
        {
            style |= FontStyle.Strikeout;
        }
        // Weights above 600 count as bold, so 700 sets Bold and 600 does not.
        if ((int)emfValue.aref.ardu > 600)
        {
            style |= FontStyle.Bold;
        }
        Font font = null;
        int length = 12;
        // On an ArgumentException whose message matches the decoded text, the font is rebuilt with
        // Italic as its only style. Any other ArgumentException leaves font null, and that null
        // goes into pkw and the stored FontEntry.
        try
        {
            font = new Font(faceName, fontSize, style);
        }
        catch (ArgumentException ex)
        {
            if (ex.Message == LanvoDex.Actions.PdfNamedAction.b("", length))
            {
                font = new Font(faceName, fontSize, FontStyle.Italic);
            }
        }
        pkw = font;
        FontEntry fontEntry = new FontEntry(font, emfValue.aref);
        int objectIndex = emfValue.aree;
        GetDeviceContext().adtm().alrj((object)fontEntry, objectIndex);
    }
    private void PlayExtTextOut(IntPtr intPtr, bool isUnicode)
    {
        ExtTextRecord emfValue = (ExtTextRecord)
            ReadStructure(intPtr, typeof(ExtTextRecord));
        RectangleF rectTemp = RectangleConverter.aqwf(emfValue.areg);
        PointF refPoint = PointConverter.aqvp(emfValue.arek.arel);
        // A reference point with negative Y and non-negative X makes the device context receive
        // the negation of aduf() through adtp.
        if (refPoint.Y < 0f && refPoint.X >= 0f)
        {
            GetDeviceContext().adtp(-GetDeviceContext().aduf());
        }
        PointF startPoint = __n4fc82b26aecb47d2868c4efb(refPoint);
        int count = emfValue.arek.arem;
        int pointsExpart = emfValue.arek.aren - 2 * EmfPlayerBase.pjy;
        IntPtr textIntPtr = new IntPtr(intPtr.ToInt64() + pointsExpart);
        // Unicode records hold two bytes per character, so 5 characters copy 10 bytes. Other
        // records copy one byte per character.
        int glyphCount = isUnicode ? count * 2 : count;
        byte[] glyphs = new byte[glyphCount];
        Marshal.Copy(textIntPtr, glyphs, 0, glyphCount);
        int[] spacing = null;
        float[] widths = null;
        // Spacing is read only when its offset is positive. It copies count ints, and each one is
        // converted through pla into the widths passed to DrawText.
        if (emfValue.arek.areq > 0)
        {
            pointsExpart = emfValue.arek.areq - 2 * EmfPlayerBase.pjy;
            IntPtr spacingPtr = new IntPtr(intPtr.ToInt64() + pointsExpart);
            spacing = new int[count];
            Marshal.Copy(spacingPtr, spacing, 0, count);
            int spacingCount = spacing.Length;
            widths = new float[spacingCount];
            for (int num = 0; num < spacingCount; num++)
            {
                widths[num] = pla((float)spacing[num]);
            }
        }
        string text = string.Empty;
        if (isUnicode)
        {
            text = Encoding.Unicode.GetString(glyphs);
        }
        else
        {
            // Non-Unicode bytes are decoded as UTF-8.
            text = Encoding.UTF8.GetString(glyphs);
        }
        // Empty text returns before any font, format or drawing work.
        if (text == null || text.Length == 0)
        {
            return;
        }
        Font font;
        if (pkw != null)
        {
            font = pkw;
        }
        else
        {
            font = GetDeviceContext().adtq();
        }
        FontMetrics metrics = __n4a44dc15364204a80fe80e90(font);
        PointF point = startPoint;
        // BuildTextFormat may move point, and the text rectangle is then placed at that returned
        // point.
        StringFormat strFormat = BuildTextFormat(text, metrics, ref point);
        rectTemp.Location = point;
        ETO eto = (ETO)emfValue.arek.areo;
        // When neither OPAQUE nor CLIPPED is set, the text may overflow the rectangle: clipping,
        // wrapping and trimming are all turned off.
        if ((eto & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
        {
            strFormat.FormatFlags |= StringFormatFlags.NoClip;
            strFormat.FormatFlags |= StringFormatFlags.NoWrap;
            strFormat.Trimming = StringTrimming.None;
        }
        else
        {
            RectangleConverter.aqwf(emfValue.arek.arep);
            strFormat.FormatFlags &= ~StringFormatFlags.NoClip;
            // An opaque record fills the text rectangle with the aduc() colour before the text is
            // drawn.
            if ((eto & ETO.OPAQUE) != 0)
            {
                Brush brush = new SolidBrush(GetDeviceContext().aduc());
                try
                {
                    pkj().xbl(brush, new RectangleF[] { rectTemp });
                }
                finally
                {
                    if (brush != null) ((IDisposable)brush).Dispose();
                }
            }
        }
        // Glyph-index text holds glyph ids rather than characters, so each char is first passed
        // through MapGlyphs.
        if ((eto & ETO.GLYPH_INDEX) != 0 && font != null)
        {
            text = MapGlyphs(text, font);
        }
        if ((eto & ETO.RTLREADING) != 0)
        {
            strFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        // Text that is only whitespace is skipped, but when text is drawn it keeps its leading and
        // trailing spaces.
        string trimmed = text.Trim();
        if (!string.IsNullOrEmpty(trimmed))
        {
            DrawText(text, strFormat, rectTemp, metrics, widths);
            if (rectTemp.Height > 0f)
            {
                PointF location = rectTemp.Location;
                LayoutSpan span = new LayoutSpan(location.Y, rectTemp.Height);
                GetPenResource().abli(span);
            }
            // When the low bit of adtz() is set, the native ExtTextOut also runs on adtn(). It
            // gets the record's unmapped reference point, options and rectangle, the dx array at
            // the areq offset, and the original count, even if text was remapped.
            if (((int)GetDeviceContext().adtz() & 1) > 0)
            {
                pointsExpart = emfValue.arek.areq - 2 * EmfPlayerBase.pjy;
                IntPtr dxPtr = new IntPtr(intPtr.ToInt64() + pointsExpart);
                PointConverter reference = emfValue.arek.arel;
                bool result = GdiNative.ExtTextOut(GetDeviceContext().adtn(),
                    reference.aqvm, reference.aqvn, emfValue.arek.areo,
                    ref emfValue.arek.arep, text, count, dxPtr);
                EmfPlayerBase.__n4a44dc15364204a80fe80e90(result);
            }
        }
        strFormat.Dispose();
    }
    private void PlayCreateBrush(IntPtr intPtr)
    {
        TextureRecord emfValue = (TextureRecord)
            ReadStructure(intPtr, typeof(TextureRecord));
        int offExpart = emfValue.aret;
        offExpart -= 2 * EmfPlayerBase.pjy;
        IntPtr Expartpos = new IntPtr(intPtr.ToInt64() + offExpart);
        ReadStructure(Expartpos, typeof(BitmapHeader));
        int usage = emfValue.arev;
        uint size = emfValue.arew;
        // A brush is stored only when a bitmap could be built; otherwise the object slot is not
        // written.
        Bitmap inputImage = __n4fc82b26aecb47d2868c4efb(usage, size, intPtr,
            Expartpos, emfValue.ares);
        if (inputImage != null)
        {
            TextureBrush brush = new TextureBrush((Image)inputImage);
            int objectIndex = emfValue.arer;
            GetDeviceContext().adtm().alrj((object)brush, objectIndex);
        }
    }
    private void PlaySetStretchMode(IntPtr intPtr)
    {
        ModeRecord emfValue = (ModeRecord)
            ReadStructure(intPtr, typeof(ModeRecord));
        GdiNative.SetStretchBltMode(GetDeviceContext().adtn(), emfValue.aqvz);
    }
    private void PlaySetLayout(IntPtr intPtr)
    {
        ModeRecord emfValue = (ModeRecord)
            ReadStructure(intPtr, typeof(ModeRecord));
        GdiNative.SetLayout(GetDeviceContext().adtn(), emfValue.aqvz);
    }
    private void PlayDrawLine(IntPtr intPtr)
    {
        PenRecord emfValue = (PenRecord)
            ReadStructure(intPtr, typeof(PenRecord));
        // FromWin32 reads the value as 0x00BBGGRR, so 0x0000FF yields red.
        Color clColor = ColorTranslator.FromWin32(emfValue.arey);
        PointF ptfPoint = __n4fc82b26aecb47d2868c4efb(
            PointConverter.aqvp(emfValue.arex));
        // Both ends are the same mapped point, so the pen draws a zero-length line at that
        // position.
        PointF[] arrPtfpoint = new PointF[] { ptfPoint, ptfPoint };
        Pen pen = new Pen(clColor);
        try
        {
            pkj().xbl(pen, arrPtfpoint);
        }
        finally
        {
            if (pen != null) ((IDisposable)pen).Dispose();
        }
    }
    private void PlaySetMetaRgn(IntPtr intPtr)
    {
        GdiNative.SetMetaRgn(GetDeviceContext().adtn());
    }
    #endregion

    #region PlaybackServices
    /// <summary>
    /// Builds a Type0 CompositeFont for the font and runs its setup before reading the glyph table.
    /// It then replaces each character with the afnq value of its table entry, so the result has
    /// the same length as the input.
    /// </summary>
    private string MapGlyphs(string text, Font font)
    {
        CompositeFont cFont = new CompositeFont(font, font.Size,
            LanvoDex.Graphics.CompositeFontType.Type0);
        ((FontBuilderBase)cFont).__n19581e27de7ced00ff1ce50b();
        FontGlyphTable glyphTable = cFont.syj();
        string GlysString = string.Empty;

        for (int i = 0; i < text.Length; i++)
        {
            char CurrCher = text[i];
            GlyphMapping glyinfo = glyphTable.abng((int)CurrCher);
            GlysString += (char)(glyinfo.afnq);
        }
        return GlysString;
    }
    /// <summary>
    /// Cuts a face name at its first '(' and trims it, so "Courier New (Bold)" becomes "Courier
    /// New". With no '(' or one at index 0, the text is returned untouched and untrimmed.
    /// </summary>
    private string StripArguments(string text)
    {
        int pos = text.IndexOf('(');
        if (pos > 0)
        {
            text = text.Substring(0, pos);
            text = text.Trim();
        }
        return text;
    }
    private void ScanEmfPlusRecords(byte[] newData, EmfPlusRecordType fieldtype)
    {
        int imageIndex = 0;
        while (imageIndex < newData.Length)
        {
            imageIndex++;
        }
    }
    /// <summary>
    /// A null type throws ArgumentNullException. Otherwise the memory at A_ptr is marshalled into a
    /// new boxed A_type, which callers cast to the record struct.
    /// </summary>
    private ValueType ReadStructure(IntPtr A_ptr, Type A_type)
    {
        int length = 18;
        if (A_type == null)
        {
            throw new ArgumentNullException(
                LanvoDex.Actions.PdfNamedAction.b("", length));
        }
        else
        {
            return (ValueType)Marshal.PtrToStructure(A_ptr, A_type);
        }
    }
    #endregion
}
