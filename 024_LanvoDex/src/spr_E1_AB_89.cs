/*
 * Handles individual metafile records passed in as unmanaged pointers. Each handler first copies
 * the record into a struct with ᜀ(IntPtr, Type), then finds embedded bitmap info, strings or
 * spacing arrays from offsets stored in the record, converts coordinates through ᜁ, and passes the
 * results to drawing calls or native calls on spr᷋. The font handler stores its latest font in
 * jso, and the text handler uses that font in preference to ᜈ().ᜐ(). Because the text handler
 * falls back to ᜈ().ᜐ() only when jso is null, the order in which records are handled matters.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Native;

internal partial class spr᫉ : spr⃡
{
    private void ᜊ(IntPtr recordPtr)
    {
        sprᰴ record = (sprᰴ)ᜀ(recordPtr, typeof(sprᰴ));
        // Filling runs only when ᜈ().ᜎ() and ᜈ().ᜂ() are non-null, ᜈ().ᜑ() is false and vcz is
        // zero or more. Otherwise only the stroke below runs.
        if (ᜈ().ᜎ() != null && !ᜈ().ᜑ() && ᜈ().ᜂ() != null && record.ᜀ.vcz >= 0)
        {
            // FillMode is set just before the fill, so the fill uses whatever ᜈ().ᜄ() returns at
            // this moment.
            ᜈ().ᜎ().FillMode = ᜈ().ᜄ();
            ᜏ().ᜀ(ᜈ().ᜂ(), ᜈ().ᜎ());
        }
        spr᷋.StrokePath(ᜈ().ᜏ());
        // The path is cleared after the stroke whether or not a fill happened.
        ᜈ().ᜀ((GraphicsPath)null);
    }

    private void ᜉ(IntPtr recordPtr)
    {
        spr១ record = (spr១)ᜀ(recordPtr, typeof(spr១));
        int offset = record.ᜇ;
        // The stored offset is reduced by twice jse before it is added to the record address. For
        // example, a stored offset of 80 with a jse of 4 gives recordPtr + 72.
        offset -= 2 * spr⃡.jse;
        IntPtr bitmapInfo = new IntPtr(recordPtr.ToInt64() + offset);
        ᜀ(bitmapInfo, typeof(sprK));
        int cbBits = record.ᜉ;
        uint colorUsed = record.ᜊ;
        // Source and destination take separate sizes here, so the two rectangles can differ in
        // size, unlike in the two handlers below.
        Rectangle source = new Rectangle(record.ᜃ, record.ᜄ, record.ᜅ, record.ᜆ);
        Rectangle destination = new Rectangle(record.ᜁ, record.ᜂ, record.ᜍ, record.ᜎ);
        // Rectangle.Truncate drops the fraction of each coordinate toward zero, so 10.7 becomes 10
        // and -3.4 becomes -3.
        destination = Rectangle.Truncate(ᜁ((RectangleF)destination));
        source = Rectangle.Truncate(ᜁ((RectangleF)source));
        ᜀ(cbBits, colorUsed, recordPtr, bitmapInfo, (RectangleF)destination, (RectangleF)source, (RASTER_CODE)record.ᜌ, record.ᜋ);
    }

    private void ᜈ(IntPtr recordPtr)
    {
        spr៓ record = (spr៓)ᜀ(recordPtr, typeof(spr៓));
        int offset = record.ᜋ;
        offset -= 2 * spr⃡.jse;
        IntPtr bitmapInfo = new IntPtr(recordPtr.ToInt64() + offset);
        ᜀ(bitmapInfo, typeof(sprK));
        int cbBits = record.ᜍ;
        uint colorUsed = record.ᜎ;
        Rectangle source = new Rectangle(record.ᜆ, record.ᜇ, record.ᜃ, record.ᜄ);
        // Destination reuses the source width and height (ᜃ, ᜄ), so the record itself never
        // requests scaling.
        Rectangle destination = new Rectangle(record.ᜁ, record.ᜂ, record.ᜃ, record.ᜄ);
        destination = Rectangle.Truncate(ᜁ((RectangleF)destination));
        source = Rectangle.Truncate(ᜁ((RectangleF)source));
        ᜀ(cbBits, colorUsed, recordPtr, bitmapInfo, (RectangleF)destination, (RectangleF)source, record.ᜅ, record.ᜊ);
    }

    private void ᜇ(IntPtr recordPtr)
    {
        cgi record = (cgi)ᜀ(recordPtr, typeof(cgi));
        int offset = record.ᜋ;
        offset -= 2 * spr⃡.jse;
        IntPtr bitmapInfo = new IntPtr(recordPtr.ToInt64() + offset);
        ᜀ(bitmapInfo, typeof(sprK));
        int cbBits = record.ᜍ;
        uint colorUsed = record.ᜎ;
        // Here the source size comes from ᜏ and ᜐ, while the destination size comes from ᜃ and ᜄ.
        Rectangle source = new Rectangle(record.ᜆ, record.ᜇ, record.ᜏ, record.ᜐ);
        Rectangle destination = new Rectangle(record.ᜁ, record.ᜂ, record.ᜃ, record.ᜄ);
        destination = Rectangle.Truncate(ᜁ((RectangleF)destination));
        source = Rectangle.Truncate(ᜁ((RectangleF)source));
        ᜀ(cbBits, colorUsed, recordPtr, bitmapInfo, (RectangleF)destination, (RectangleF)source, record.ᜅ, record.ᜊ);
    }

    private void ᜆ(IntPtr recordPtr)
    {
        sprᢪ record = (sprᢪ)ᜀ(recordPtr, typeof(sprᢪ));
        int offset = record.ᜋ;
        offset -= 2 * spr⃡.jse;
        IntPtr bitmapInfo = new IntPtr(recordPtr.ToInt64() + offset);
        int cbBits = record.ᜍ;
        uint colorUsed = record.ᜎ;
        Bitmap image = null;
        // A bitmap is decoded only when both counts are positive. If colorUsed is 0, image stays
        // null and the method later returns without drawing.
        if (cbBits > 0 && colorUsed > 0)
        {
            image = ᜁ(cbBits, colorUsed, recordPtr, bitmapInfo, record.ᜊ);
        }
        // The mask has its own offset and size fields. It is decoded with a fixed 1 in place of
        // the record's value.
        offset = record.vdb;
        offset -= 2 * spr⃡.jse;
        bitmapInfo = new IntPtr(recordPtr.ToInt64() + offset);
        ᜀ(bitmapInfo, typeof(sprK));
        cbBits = record.vdd;
        colorUsed = record.vde;
        Bitmap mask = null;
        if (cbBits > 0 && colorUsed > 0)
        {
            mask = ᜁ(cbBits, colorUsed, recordPtr, bitmapInfo, 1);
        }
        Rectangle destination = new Rectangle(record.ᜁ, record.ᜂ, record.ᜃ, record.ᜄ);
        Rectangle source = new Rectangle(record.ᜆ, record.ᜇ, record.ᜃ, record.ᜄ);
        destination = Rectangle.Truncate(ᜁ((RectangleF)destination));
        source = Rectangle.Truncate(ᜁ((RectangleF)source));
        // Only a positive destination height is recorded, as the top Y and the height.
        if (destination.Height > 0)
        {
            Point location = destination.Location;
            avq value = new avq((float)location.Y, (float)destination.Height);
            ᜆ().ᜂ(value);
        }
        // Without an image nothing is drawn, but the mask is still disposed before returning.
        if (image == null)
        {
            mask?.Dispose();
            return;
        }
        ᜏ().ᜀ((Image)image, ᜈ().ᜅ(), (RectangleF)destination, (RectangleF)source, (uint)record.ᜅ);
        image.Dispose();
        if (mask != null)
        {
            mask.Dispose();
        }
    }

    private void ᜅ(IntPtr recordPtr)
    {
        cgj record = (cgj)ᜀ(recordPtr, typeof(cgj));
        // The name passes through ᜀ(string), which cuts off any part from the first '(' onwards.
        string fontName = ᜀ(record.ᜁ.ᜍ);
        float fontSize = record.ᜁ.ᜀ;
        fontSize = ᜀ(fontSize);
        // A size that converts to zero or less ends the method, so nothing is stored at the
        // record's index and jso is unchanged.
        if (fontSize <= 0f)
        {
            return;
        }
        FontStyle fontStyle = FontStyle.Regular;
        if (record.ᜁ.ᜅ)
        {
            fontStyle |= FontStyle.Italic;
        }
        if (record.ᜁ.ᜆ)
        {
            fontStyle |= FontStyle.Underline;
        }
        if (record.ᜁ.ᜇ)
        {
            fontStyle |= FontStyle.Strikeout;
        }
        // Only weights above 600 count as bold: 700 is bold, 600 is not.
        if ((int)record.ᜁ.ᜄ > 600)
        {
            fontStyle |= FontStyle.Bold;
        }
        Font font = null;
        try
        {
            font = new Font(fontName, fontSize, fontStyle);
        }
        catch (ArgumentException ex)
        {
            // The italic-only retry happens only for an exception with this exact message. For any
            // other ArgumentException, font stays null.
            if (ex.Message == LanvoDex.Actions.PdfNamedAction.b("", 18))
            {
                font = new Font(fontName, fontSize, FontStyle.Italic);
            }
        }
        // A null font is stored here too, so the text handler then falls back to ᜈ().ᜐ().
        jso = font;
        azv fontEntry = new azv(font, record.ᜁ);
        int index = record.ᜀ;
        ᜈ().ᜇ().ᜀ((object)fontEntry, index);
    }

    private void ᜀ(IntPtr recordPtr, bool unicode)
    {
        cgk record = (cgk)ᜀ(recordPtr, typeof(cgk));
        RectangleF rect = cfm.ᜁ(record.ᜀ);
        PointF point = sprᦌ.ᜀ(record.ᜄ.ᜀ);
        // This runs only for a point with negative Y and non-negative X, such as (5, -3) but not
        // (-5, -3).
        if (point.Y < 0f && point.X >= 0f)
        {
            ᜈ().ᜀ(-ᜈ().ᜋ());
        }
        PointF pointF = ᜁ(point);
        // The offsets are the converted point minus the raw point. A raw (10, 20) converted to
        // (15, 40) gives dX 5 and dY 20.
        float dX = pointF.X - point.X;
        float dY = pointF.Y - point.Y;
        int length = record.ᜄ.ᜁ;
        int offset = record.ᜄ.ᜂ - 2 * spr⃡.jse;
        IntPtr lpString = new IntPtr(recordPtr.ToInt64() + offset);
        // Length counts characters, so 5 Unicode characters read 10 bytes and 5 single-byte
        // characters read 5. The single-byte form is decoded as UTF-8.
        int cbSize = unicode ? length * 2 : length;
        byte[] bytes = new byte[cbSize];
        Marshal.Copy(lpString, bytes, 0, cbSize);
        int[] spacing = null;
        float[] widths = null;
        // The spacing array is read only when its offset is positive. It has one int per
        // character, and each value is scaled through ᜄ.
        if (record.ᜄ.ᜅ > 0)
        {
            offset = record.ᜄ.ᜅ - 2 * spr⃡.jse;
            IntPtr intPtr = new IntPtr(recordPtr.ToInt64() + offset);
            spacing = new int[length];
            Marshal.Copy(intPtr, spacing, 0, length);
            int count = spacing.Length;
            widths = new float[count];
            for (int i = 0; i < count; i++)
            {
                widths[i] = ᜄ((float)spacing[i]);
            }
        }
        string text;
        if (unicode)
        {
            text = Encoding.Unicode.GetString(bytes);
        }
        else
        {
            text = Encoding.UTF8.GetString(bytes);
        }
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        Font font;
        if (jso != null)
        {
            font = jso;
        }
        else
        {
            font = ᜈ().ᜐ();
        }
        sprᡟ fontInfo = ᜀ(font);
        PointF location = pointF;
        StringFormat stringFormat = ᜀ(text, fontInfo, ref location);
        rect.Location = location;
        ETO options = (ETO)record.ᜄ.ᜃ;
        // When neither OPAQUE nor CLIPPED is set, text may overflow without clipping, wrapping or
        // trimming. When either is set, clipping is allowed, and OPAQUE also fills the rectangle
        // with a solid brush of ᜈ().pxj().
        if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
        {
            stringFormat.FormatFlags |= StringFormatFlags.NoClip;
            stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
            stringFormat.Trimming = StringTrimming.None;
        }
        else
        {
            cfm.ᜁ(record.ᜄ.ᜄ);
            stringFormat.FormatFlags &= ~StringFormatFlags.NoClip;
            if ((options & ETO.OPAQUE) != 0)
            {
                using (Brush brush = new SolidBrush(ᜈ().pxj()))
                {
                    ᜏ().ᜀ(brush, new RectangleF[] { rect });
                }
            }
        }
        if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
        {
            // With GLYPH_INDEX set, each character is replaced through the font's cmap by
            // ᜀ(string, Font) before drawing.
            text = ᜀ(text, font);
        }
        if ((options & ETO.RTLREADING) != 0)
        {
            stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        // The trimmed copy only decides whether to draw. Text such as "   " draws nothing, but
        // when drawing happens the untrimmed text is used.
        string trimmed = text.Trim();
        if (ᜏ().ᜑ() != null)
        {
            // The rectangle moves back by dX and dY only when ᜏ().ᜑ() is non-null.
            rect = new RectangleF(rect.X - dX, rect.Y - dY, rect.Width, rect.Height);
        }
        if (!string.IsNullOrEmpty(trimmed))
        {
            ᜀ(text, stringFormat, rect, fontInfo, widths);
            if (rect.Height > 0f)
            {
                PointF rectLocation = rect.Location;
                bxd value = new bxd(rectLocation.Y, rect.Height);
                ᜇ().ᜂ(value);
            }
            // When bit 0 of ᜈ().ᜌ() is set, the text is also sent to ExtTextOut with the raw
            // record reference point and options, not the converted ones.
            if (((int)ᜈ().ᜌ() & 1) > 0)
            {
                offset = record.ᜄ.ᜅ - 2 * spr⃡.jse;
                IntPtr lpDx = new IntPtr(recordPtr.ToInt64() + offset);
                sprᦌ reference = record.ᜄ.ᜀ;
                bool result = spr᷋.ExtTextOut(ᜈ().ᜏ(), reference.vcs, reference.vct, record.ᜄ.ᜃ, ref record.ᜄ.ᜄ, text, length, lpDx);
                spr⃡.ᜀ(result);
            }
        }
        stringFormat.Dispose();
    }

    private void ᜄ(IntPtr recordPtr)
    {
        sprᤠ record = (sprᤠ)ᜀ(recordPtr, typeof(sprᤠ));
        int offset = record.ᜂ - 2 * spr⃡.jse;
        IntPtr pv = new IntPtr(recordPtr.ToInt64() + offset);
        ᜀ(pv, typeof(sprK));
        int cbBits = record.ᜄ;
        uint colorUsed = record.ᜅ;
        Bitmap bitmap = ᜁ(cbBits, colorUsed, recordPtr, pv, record.ᜁ);
        // A null bitmap stores nothing at the record's index, so any earlier entry there is left
        // as it was.
        if (bitmap != null)
        {
            TextureBrush value = new TextureBrush((Image)bitmap);
            int index = record.ᜀ;
            ᜈ().ᜇ().ᜀ((object)value, index);
        }
    }

    private void ᜃ(IntPtr recordPtr)
    {
        cfl record = (cfl)ᜀ(recordPtr, typeof(cfl));
        // The record value is forwarded unchanged. The next handler works the same way with
        // SetLayout.
        spr᷋.SetStretchBltMode(ᜈ().ᜏ(), record.ᜀ);
    }

    private void ᜂ(IntPtr recordPtr)
    {
        cfl record = (cfl)ᜀ(recordPtr, typeof(cfl));
        spr᷋.SetLayout(ᜈ().ᜏ(), record.ᜀ);
    }

    private void ᜁ(IntPtr recordPtr)
    {
        cgm record = (cgm)ᜀ(recordPtr, typeof(cgm));
        // ColorTranslator.FromWin32 reads the value as a Win32 COLORREF. Both line endpoints are
        // the same converted point, so the pen draws a zero-length segment.
        Color c = ColorTranslator.FromWin32(record.ᜁ);
        PointF pointF = ᜁ(sprᦌ.ᜀ(record.ᜀ));
        PointF[] points = new PointF[2]
        {
            pointF,
            pointF
        };
        using (Pen pen = new Pen(c))
        {
            ᜏ().ᜀ(pen, points);
        }
    }

    private void ᜀ(IntPtr recordPtr)
    {
        // The record content is not read; only SetMetaRgn is called.
        spr᷋.SetMetaRgn(ᜈ().ᜏ());
    }

    /// <summary>
    /// Each character is looked up in the font's cmap, and the ᜂ value of the result becomes one
    /// character of the output. An empty source returns an empty string.
    /// </summary>
    private string ᜀ(string source, Font font)
    {
        zy fontData = new zy(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
        ((ov)fontData).ᜅ();
        avr cmap = fontData.lda();
        string text = string.Empty;
        string text2 = source;
        for (int num = 0; num < text2.Length; num++)
        {
            char c = text2[num];
            bef glyph = cmap.ᜄ((int)c);
            text += (char)glyph.ᜂ;
        }
        return text;
    }

    private string ᜀ(string name)
    {
        // The name is cut only when '(' comes after position 0, so "Arial (Bold)" becomes "Arial"
        // and "(x)" stays unchanged. A name without '(' is returned untrimmed.
        int num = name.IndexOf('(');
        if (num > 0)
        {
            name = name.Substring(0, num);
            name = name.Trim();
        }
        return name;
    }

    private void ᜀ(byte[] data, EmfPlusRecordType recordType)
    {
    }

    /// <summary>
    /// A null type throws before any memory is read. Otherwise PtrToStructure copies the unmanaged
    /// bytes into a new boxed struct, which callers then cast.
    /// </summary>
    private ValueType ᜀ(IntPtr ptr, Type type)
    {
        int key = 6;
        if (type == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        return (ValueType)Marshal.PtrToStructure(ptr, type);
    }
}
