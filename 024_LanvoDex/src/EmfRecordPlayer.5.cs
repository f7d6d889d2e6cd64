/*
 * Replays single metafile records onto the current output. Each Play method copies the record at
 * the given pointer into a managed struct through ReadStructure. It then converts logical
 * coordinates to device ones and passes the result on to pfy().wuz, to GDI calls on the handle
 * from GetDeviceContext().adnd(), or to the object table through adnc().alla. Data stored inside a
 * record, such as bitmap headers, bits, text and spacing arrays, is found by taking an offset
 * field, subtracting 2 * EmfPlayerBase.pfn, and adding that to the record's base address.
 * PlaySelectFont stores its font in pgl, and PlayExtTextOut uses that font before the device
 * context's adng().
 */
using System;
using System.Runtime.InteropServices;

internal partial class EmfRecordPlayer : EmfPlayerBase
{
    private void PlayFillPath2(IntPtr A_0)
    {
        PathRecord @struct = (PathRecord)ReadStructure(A_0, typeof(PathRecord));
        // The managed fill runs only when adnj() and adni() are both non-null, adnn() is false and
        // aqtq.aqpt is not negative. In every other case only the GDI stroke runs. Both paths end
        // with StrokePath and adnf(null), so that state is cleared whichever branch is taken.
        if (GetDeviceContext().adnj() == null || GetDeviceContext().adni() == null || GetDeviceContext().adnn() || @struct.aqtq.aqpt < 0)
        {
            GdiNative.StrokePath(GetDeviceContext().adnd());
            GetDeviceContext().adnf(null);
            return;
        }
        // The current fill mode from adnt() is copied onto adnj() before wuz uses it.
        GetDeviceContext().adnj().FillMode = GetDeviceContext().adnt();
        pfy().wuz(GetDeviceContext().adni(), GetDeviceContext().adnj());
        GdiNative.StrokePath(GetDeviceContext().adnd());
        GetDeviceContext().adnf(null);
    }

    private void PlayBitBlt(IntPtr A_0)
    {
        BitBltRecord @struct = (BitBltRecord)ReadStructure(A_0, typeof(BitBltRecord));
        int num = @struct.aquw;
        // Record offsets are rebased by 2 * pfn before being added to A_0. For example, an aquw of
        // 76 reads the header at A_0 + 76 - 2 * pfn.
        num -= 2 * EmfPlayerBase.pfn;
        IntPtr ptr = new IntPtr(A_0.ToInt64() + num);
        BitmapInfoHeader struct2 = (BitmapInfoHeader)ReadStructure(ptr, typeof(BitmapInfoHeader));
        int bitsOffset = @struct.aquy;
        uint bitsSize = @struct.aquz;
        System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(@struct.aqus, @struct.aqut, @struct.aquu, @struct.aquv);
        System.Drawing.Rectangle sourceRect = new System.Drawing.Rectangle(@struct.aquq, @struct.aqur, @struct.aqvc, @struct.aqvd);
        // Both rectangles go through LogicalToDeviceRect and are then truncated toward zero. For
        // example, a device X of 10.7 becomes 10 and -0.5 becomes 0.
        sourceRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(sourceRect));
        destRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(destRect));
        // The raster operation field is cast to RASTER_CODE here, while the StretchBlt and
        // TransparentBlt paths pass their fields through as they are.
        DrawImageBlock(bitsOffset, bitsSize, A_0, ptr, sourceRect, destRect, (LanvoDex.Native.RASTER_CODE)@struct.aqvb, @struct.aqva);
    }

    private void PlayStretchBlt(IntPtr A_0)
    {
        StretchBltRecord @struct = (StretchBltRecord)ReadStructure(A_0, typeof(StretchBltRecord));
        int num = @struct.aqvp;
        num -= 2 * EmfPlayerBase.pfn;
        IntPtr ptr = new IntPtr(A_0.ToInt64() + num);
        BitmapInfoHeader struct2 = (BitmapInfoHeader)ReadStructure(ptr, typeof(BitmapInfoHeader));
        int bitsOffset = @struct.aqvr;
        uint bitsSize = @struct.aqvs;
        System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(@struct.aqvk, @struct.aqvl, @struct.aqvh, @struct.aqvi);
        // The source rectangle takes its width and height from the same aqvh/aqvi fields as the
        // destination, so only its origin differs.
        System.Drawing.Rectangle sourceRect = new System.Drawing.Rectangle(@struct.aqvf, @struct.aqvg, @struct.aqvh, @struct.aqvi);
        sourceRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(sourceRect));
        destRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(destRect));
        DrawImageBlock(bitsOffset, bitsSize, A_0, ptr, sourceRect, destRect, @struct.aqvj, @struct.aqvo);
    }

    private void PlayTransparentBlt(IntPtr A_0)
    {
        TransparentBltRecord @struct = (TransparentBltRecord)ReadStructure(A_0, typeof(TransparentBltRecord));
        int num = @struct.aqwe;
        num -= 2 * EmfPlayerBase.pfn;
        IntPtr ptr = new IntPtr(A_0.ToInt64() + num);
        BitmapInfoHeader struct2 = (BitmapInfoHeader)ReadStructure(ptr, typeof(BitmapInfoHeader));
        int bitsOffset = @struct.aqwg;
        uint bitsSize = @struct.aqwh;
        System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(@struct.aqvz, @struct.aqwa, @struct.aqwi, @struct.aqwj);
        System.Drawing.Rectangle sourceRect = new System.Drawing.Rectangle(@struct.aqvu, @struct.aqvv, @struct.aqvw, @struct.aqvx);
        sourceRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(sourceRect));
        destRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(destRect));
        DrawImageBlock(bitsOffset, bitsSize, A_0, ptr, sourceRect, destRect, @struct.aqvy, @struct.aqwd);
    }

    private void PlayDrawImage(IntPtr A_0)
    {
        DrawImageRecord @struct = (DrawImageRecord)ReadStructure(A_0, typeof(DrawImageRecord));
        int num = @struct.aqwv;
        num -= 2 * EmfPlayerBase.pfn;
        IntPtr ptr = new IntPtr(A_0.ToInt64() + num);
        int bitsOffset = @struct.aqwx;
        uint bitsSize = @struct.aqwy;
        System.Drawing.Bitmap bitmap = null;
        // The image DIB is decoded only when both its bits offset and its bits size are positive.
        // Otherwise bitmap stays null and nothing is drawn.
        if (bitsOffset > 0 && bitsSize > 0)
        {
            bitmap = CreateBitmapFromDib(bitsOffset, bitsSize, A_0, ptr, @struct.aqwu);
        }
        // The mask DIB has its own header offset (aqxc) and bits fields, rebased in the same way
        // as the image header.
        num = @struct.aqxc;
        num -= 2 * EmfPlayerBase.pfn;
        ptr = new IntPtr(A_0.ToInt64() + num);
        BitmapInfoHeader struct2 = (BitmapInfoHeader)ReadStructure(ptr, typeof(BitmapInfoHeader));
        bitsOffset = @struct.aqxe;
        bitsSize = @struct.aqxf;
        System.Drawing.Bitmap mask = null;
        if (bitsOffset > 0 && bitsSize > 0)
        {
            mask = CreateBitmapFromDib(bitsOffset, bitsSize, A_0, ptr, 1);
        }
        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(@struct.aqwl, @struct.aqwm, @struct.aqwn, @struct.aqwo);
        System.Drawing.Rectangle srcRect = new System.Drawing.Rectangle(@struct.aqwq, @struct.aqwr, @struct.aqwn, @struct.aqwo);
        // All three rectangles share the width and height aqwn/aqwo and differ only in origin.
        System.Drawing.Rectangle maskRect = new System.Drawing.Rectangle(@struct.aqwz, @struct.aqxa, @struct.aqwn, @struct.aqwo);
        rect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(rect));
        srcRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(srcRect));
        maskRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(maskRect));
        // The vertical span of the destination is passed to GetBrush().ssq only when the device
        // height is positive.
        if (rect.Height > 0)
        {
            System.Drawing.Point location = rect.Location;
            VerticalRange position = new VerticalRange(location.Y, rect.Height);
            GetBrush().ssq(position);
        }
        if (bitmap != null)
        {
            // The bitmap is drawn with adnh() and the record's raster operation, then disposed
            // right away because it is owned by this method.
            pfy().wuz(bitmap, GetDeviceContext().adnh(), rect, srcRect, (uint)@struct.aqwp);
            bitmap.Dispose();
        }
        if (mask != null)
        {
            mask.Dispose();
        }
    }

    private void PlaySelectFont(IntPtr A_0)
    {
        SelectFontRecord @struct = (SelectFontRecord)ReadStructure(A_0, typeof(SelectFontRecord));
        // For example, a face name such as "Arial (Bold)" becomes "Arial" before the Font is
        // constructed.
        string familyName = StripArgumentList(@struct.aqxv.aqxt);
        float size = (float)@struct.aqxv.aqxg;
        size = DeviceHeightMagnitude(size);
        // A height that maps to zero or less returns early, so no font is stored in pgl and
        // nothing is added to the handle table.
        if (size <= 0f)
        {
            return;
        }
        System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
        if (@struct.aqxv.aqxn)
        {
            fontStyle |= System.Drawing.FontStyle.Strikeout;
        }
        // Only weights above 600 become Bold, so 700 is bold and 600 stays regular.
        if ((int)@struct.aqxv.aqxk > 600)
        {
            fontStyle |= System.Drawing.FontStyle.Bold;
        }
        if (@struct.aqxv.aqxl)
        {
            fontStyle |= System.Drawing.FontStyle.Italic;
        }
        if (@struct.aqxv.aqxm)
        {
            fontStyle |= System.Drawing.FontStyle.Underline;
        }
        System.Drawing.Font font = null;
        try
        {
            font = new System.Drawing.Font(familyName, size, fontStyle);
        }
        catch (System.ArgumentException ex)
        {
            if (ex.Message == LanvoDex.Actions.PdfNamedAction.b("嘾垰曂杆噆垴喍杺圊棆嗜垸回垀喃垑坘坺污坐喚垅图倾坖圌坅善垤噯墿坿坕坚垧垙圳勸噶", 18))
            {
                font = new System.Drawing.Font(familyName, size, System.Drawing.FontStyle.Italic);
            }
        }
        // pgl keeps the most recently selected font, and PlayExtTextOut reads it before the device
        // context font.
        pgl = font;
        FontHandle2 fontHandle = new FontHandle2(font, @struct.aqxv);
        int handleIndex = @struct.aqxu;
        // The wrapper is registered under the record's handle index so that later records can
        // refer to it by that index.
        GetDeviceContext().adnc().alla(fontHandle, handleIndex);
    }

    private void PlayExtTextOut(IntPtr A_0, bool A_1)
    {
        ExtTextRecord @struct = (ExtTextRecord)ReadStructure(A_0, typeof(ExtTextRecord));
        System.Drawing.RectangleF rect = EmfGeometry.aqpv(@struct.aqxw);
        System.Drawing.PointF reference = NativePoint.aqpf(@struct.aqya.aqyb);
        if (reference.Y < 0f && reference.X >= 0f)
        {
            GetDeviceContext().adnf(-GetDeviceContext().adnv());
        }
        System.Drawing.PointF point = LogicalToDevicePoint(reference);
        int charCount = @struct.aqya.aqyc;
        int textOffset = @struct.aqya.aqyd;
        textOffset -= 2 * EmfPlayerBase.pfn;
        IntPtr ptr = new IntPtr(A_0.ToInt64() + textOffset);
        // In wide mode each character takes two bytes and is decoded as UTF-16, otherwise one byte
        // decoded as UTF-8. For example, 5 characters read 10 bytes when A_1 is true and 5 when it
        // is false.
        int num3 = A_1 ? charCount * 2 : charCount;
        byte[] array3 = new byte[num3];
        Marshal.Copy(ptr, array3, 0, num3);
        float[] array2 = null;
        // A spacing array is read only when its offset is positive. It holds one int per
        // character, each converted to a device width.
        if (@struct.aqya.aqyg > 0)
        {
            int num = @struct.aqya.aqyg - 2 * EmfPlayerBase.pfn;
            IntPtr ptr2 = new IntPtr(A_0.ToInt64() + num);
            int[] array = new int[charCount];
            Marshal.Copy(ptr2, array, 0, charCount);
            int num2 = array.Length;
            array2 = new float[num2];
            for (int i = 0; i < num2; i++)
            {
                array2[i] = LogicalToDeviceWidth(array[i]);
            }
        }
        string text = ((!A_1) ? System.Text.Encoding.UTF8.GetString(array3) : System.Text.Encoding.Unicode.GetString(array3));
        // Empty text returns before any font, metrics or string format is created.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        System.Drawing.Font font = pgl ?? GetDeviceContext().adng();
        FontMetrics metrics = GetTextMetricsForFont(font);
        System.Drawing.PointF location = point;
        // ComputeStringFormat can move location through ref, and the layout rectangle is then
        // moved to that adjusted origin.
        System.Drawing.StringFormat stringFormat = ComputeStringFormat(text, metrics, ref location);
        rect.Location = location;
        LanvoDex.Native.ETO eTO = (LanvoDex.Native.ETO)@struct.aqya.aqye;
        // When neither OPAQUE nor CLIPPED is set, the text is drawn on one line with no clipping
        // or trimming. When either flag is set, clipping is turned back on.
        if ((eTO & (LanvoDex.Native.ETO.OPAQUE | LanvoDex.Native.ETO.CLIPPED)) == 0)
        {
            stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.NoClip;
            stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.NoWrap;
            stringFormat.Trimming = System.Drawing.StringTrimming.None;
        }
        else
        {
            stringFormat.FormatFlags &= ~System.Drawing.StringFormatFlags.NoClip;
            if ((eTO & LanvoDex.Native.ETO.OPAQUE) != 0)
            {
                // With OPAQUE, the rectangle is filled with the adns() colour before the text is
                // drawn, so the text ends up on top of the background.
                using (System.Drawing.Brush background = new System.Drawing.SolidBrush(GetDeviceContext().adns()))
                {
                    pfy().wuz(background, new System.Drawing.RectangleF[] { rect });
                }
            }
        }
        // Glyph-index text is remapped through EncodeGlyphs, but only when a font is available.
        if ((eTO & LanvoDex.Native.ETO.GLYPH_INDEX) != 0 && font != null)
        {
            text = EncodeGlyphs(text, font);
        }
        if ((eTO & LanvoDex.Native.ETO.RTLREADING) != 0)
        {
            stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
        }
        // Text that is only whitespace skips all drawing, but the string format is still disposed
        // below.
        if (!string.IsNullOrEmpty(text.Trim()))
        {
            DrawTextRun(text, stringFormat, rect, metrics, array2);
            if (rect.Height > 0f)
            {
                System.Drawing.PointF origin = rect.Location;
                TextLineExtent extent = new TextLineExtent(origin.Y, rect.Height);
                GetPen().abey(extent);
            }
            // When bit 1 of adnp() is set, the text is also played through GDI ExtTextOut at the
            // untransformed logical point. It reuses the aqyg offset for the spacing pointer and
            // the already encoded text with the original charCount.
            if (((int)GetDeviceContext().adnp() & 1) > 0)
            {
                int num4 = @struct.aqya.aqyg - 2 * EmfPlayerBase.pfn;
                IntPtr ptr3 = new IntPtr(A_0.ToInt64() + num4);
                NativePoint textPoint = @struct.aqya.aqyb;
                bool result = GdiNative.ExtTextOut(GetDeviceContext().adnd(), textPoint.aqpc, textPoint.aqpd, @struct.aqya.aqye, ref @struct.aqya.aqyf, text, charCount, ptr3);
                EmfPlayerBase.__n4a44dc15364204a80fe80e90(result);
            }
        }
        stringFormat.Dispose();
    }

    private void PlayTextureBrush(IntPtr A_0)
    {
        TextureBrushRecord @struct = (TextureBrushRecord)ReadStructure(A_0, typeof(TextureBrushRecord));
        int num = @struct.aqyj;
        num -= 2 * EmfPlayerBase.pfn;
        IntPtr ptr = new IntPtr(A_0.ToInt64() + num);
        BitmapInfoHeader struct2 = (BitmapInfoHeader)ReadStructure(ptr, typeof(BitmapInfoHeader));
        int bitsOffset = @struct.aqyl;
        uint bitsSize = @struct.aqym;
        System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(0, 0, struct2.aqtw, System.Math.Abs(struct2.aqtx));
        // A null bitmap returns without registering anything, so the handle index keeps whatever
        // object it held before.
        System.Drawing.Bitmap image = CreateBitmapFromDib(bitsOffset, bitsSize, A_0, ptr, @struct.aqyi);
        if (image == null)
        {
            return;
        }
        System.Drawing.TextureBrush brush = new System.Drawing.TextureBrush(image);
        int handleIndex = @struct.aqyh;
        // The TextureBrush is stored in the handle table under aqyh for later selection.
        GetDeviceContext().adnc().alla(brush, handleIndex);
    }

    private void PlaySetStretchBltMode(IntPtr A_0)
    {
        ModeRecord @struct = (ModeRecord)ReadStructure(A_0, typeof(ModeRecord));
        GdiNative.SetStretchBltMode(GetDeviceContext().adnd(), @struct.aqpp);
    }

    private void PlaySetLayout(IntPtr A_0)
    {
        ModeRecord @struct = (ModeRecord)ReadStructure(A_0, typeof(ModeRecord));
        GdiNative.SetLayout(GetDeviceContext().adnd(), @struct.aqpp);
    }

    private void PlayCreatePen(IntPtr A_0)
    {
        KeyedValue @struct = (KeyedValue)ReadStructure(A_0, typeof(KeyedValue));
        // The colour is read as a Win32 COLORREF from the index field, and the point comes from
        // the key field.
        System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(@struct.index);
        System.Drawing.PointF pointF = LogicalToDevicePoint(NativePoint.aqpf(@struct.key));
        // Both endpoints are the same device point, so wuz receives a zero-length line drawn in
        // that colour. The pen is disposed when the method returns.
        System.Drawing.PointF[] points = new System.Drawing.PointF[2]
        {
            pointF,
            pointF
        };
        using System.Drawing.Pen pen = new System.Drawing.Pen(color);
        pfy().wuz(pen, points);
    }

    private void PlaySetMetaRgn(IntPtr A_0)
    {
        GdiNative.SetMetaRgn(GetDeviceContext().adnd());
    }

    private string EncodeGlyphs(string A_0, System.Drawing.Font A_1)
    {
        // A Type0 composite converter is built from the font at its own size. Its setup call has
        // to run before stw() returns the glyph table.
        CompositeFontConverter obj = new CompositeFontConverter(A_1, A_1.Size, LanvoDex.Graphics.CompositeFontType.Type0);
        obj.__n19581e27de7ced00ff1ce50b();
        FontGlyphTable glyphTable = obj.stw();
        string text = string.Empty;
        string text2 = A_0;
        // Each input character is replaced by the afgz value of its glyph entry, so the output has
        // exactly as many characters as the input.
        for (int i = 0; i < text2.Length; i++)
        {
            char index = text2[i];
            GlyphEntry glyph = glyphTable.abgw(index);
            text += (char)glyph.afgz;
        }
        return text;
    }

    private string StripArgumentList(string A_0)
    {
        // The string is cut at the first '(' and trimmed. The cut removes every '(' after it as
        // well, so the loop runs at most twice. A '(' at index 0 fails the num > 0 test and leaves
        // the string unchanged.
        while (true)
        {
            int num = A_0.IndexOf('(');
            if (num > 0)
            {
                A_0 = A_0.Substring(0, num);
                A_0 = A_0.Trim();
                continue;
            }
            break;
        }
        return A_0;
    }

    private void ScanRecordBytes(byte[] A_0, System.Drawing.Imaging.EmfPlusRecordType A_1)
    {
    }

    private ValueType ReadStructure(IntPtr A_0, System.Type A_1)
    {
        // A null type is rejected before marshaling. Otherwise A_0 must point to at least as many
        // readable bytes as the struct's unmanaged size, and the boxed result is cast by the
        // caller.
        if (A_1 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("壐垢墤垧垢妡墌奼垳垶奲垢妴壃", 5));
        }
        return (ValueType)Marshal.PtrToStructure(A_0, A_1);
    }
}
