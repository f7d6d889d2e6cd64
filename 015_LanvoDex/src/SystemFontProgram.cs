/// <summary>
/// Turns a System.Drawing font installed on the system into the PDF font objects and glyph widths
/// that text layout needs, reading the font through GDI. The constructor pulls the raw font file
/// bytes through GetFontData, which can be cached per font, and parses them into fontRecord.
/// Measure must run before any width query: it reads outline text metrics from GDI into
/// textMetrics, builds the widths table in metrics, then writes a font descriptor and a font
/// dictionary that Cache returns. Widths are in units of 1000 per em, and only character codes up
/// to 255 are reported as supported. Flush releases the dictionary, the font and the metrics.
/// </summary>
internal class SystemFontProgram : IFontMeasure
{
    private const string BoldSuffix = ",Bold";

    private const string BoldItalicSuffix = ",BoldItalic";

    private const string ItalicSuffix = ",Italic";

    private const float FontScale = 72000f;

    /// <summary>
    /// Owned by this instance; Flush disposes it, after which Measure and GetFontName can no longer
    /// use it.
    /// </summary>
    private System.Drawing.Font font;

    private float size;

    /// <summary>
    /// Null until Measure runs and again after Flush, so Cache returns null at those times.
    /// </summary>
    private PdfObjectDictionary fontDictionary;

    /// <summary>
    /// Raw outline metrics filled by GDI in LoadMetrics; every descriptor, box and flag value is
    /// read from this structure.
    /// </summary>
    private LogFont2 textMetrics;

    /// <summary>
    /// Built by Measure; holds the widths table that GetCharWidth indexes, so width queries need
    /// Measure to have run first.
    /// </summary>
    private FontMetrics4 metrics;

    /// <summary>
    /// Parsed from the font file bytes in the constructor, so it is ready before Measure calls
    /// GetFontName.
    /// </summary>
    private FontRecord fontRecord;

    [System.Runtime.CompilerServices.SpecialName]
    float IFontMeasure.Size()
    {
        return size;
    }

    [System.Runtime.CompilerServices.SpecialName]
    System.Drawing.Font IFontMeasure.Font()
    {
        return font;
    }

    [System.Runtime.CompilerServices.SpecialName]
    FontMetrics4 IFontMeasure.Style()
    {
        return metrics;
    }

    [System.Runtime.CompilerServices.SpecialName]
    FontRecord IFontMeasure.Metrics()
    {
        return fontRecord;
    }

    public SystemFontProgram(System.Drawing.Font A_0, float A_1)
      : base()
    {
        // The font is required because the font file bytes are read from it during construction.
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        else
        {
            font = A_0;
            size = A_1;
            // Reads the whole font file at once; a missing or unreadable font fails here rather
            // than at Measure.
            LoadFontRecord();
            return;
        }
    }

    private void LoadFontRecord()
    {
        // The finally block disposes the reader even when parsing throws.
        System.IO.BinaryReader reader = CreateFontReader();
        try
        {
            TrueTypeFont3 trueTypeFont = new TrueTypeFont3(reader, font);
            fontRecord = trueTypeFont.GetFontDescriptor();
            // Only the descriptor is kept, so the parser's resources are released straight away.
            trueTypeFont.ReleaseResources();
            trueTypeFont = null;
        }
        finally
        {
            if (reader != null)
            {
                ((System.IDisposable)reader).Dispose();
            }
        }
    }

    IEnabledState IFontMeasure.Cache()
    {
        return fontDictionary;
    }

    bool IFontMeasure.EqualsFont(LanvoDex.Graphics.PdfFontBase A_0)
    {
        bool result = false;
        LanvoDex.Graphics.PdfTrueTypeFont trueTypeFont = A_0 as LanvoDex.Graphics.PdfTrueTypeFont;
        // Only non-Unicode TrueType fonts can match, since this program describes single-byte
        // encoded fonts.
        if (trueTypeFont != null
            && !trueTypeFont.Unicode
            && trueTypeFont.InternalFont.Font() != null
            && font != null)
        {
            bool sameName = font.Name.Equals(trueTypeFont.InternalFont.Style().FontName);
            // Strikeout and underline are masked out of both styles. For example Bold|Underline
            // and Bold compare equal, while Bold and Bold|Italic do not.
            bool sameStyle = (font.Style & ~(System.Drawing.FontStyle.Strikeout | System.Drawing.FontStyle.Underline)) == (trueTypeFont.InternalFont.Font().Style & ~(System.Drawing.FontStyle.Strikeout
                | System.Drawing.FontStyle.Underline));
            result = sameName && sameStyle;
        }

        return result;
    }

    void IFontMeasure.Measure()
    {
        // Fresh objects on each call, so calling Measure again rebuilds the dictionary and metrics
        // rather than adding to them.
        fontDictionary = new PdfObjectDictionary();
        metrics = new FontMetrics4();
        // The steps must run in this order: the descriptor and dictionary read ascent, flags and
        // the widths table that LoadMetrics fills.
        LoadMetrics();
        var descriptor = CreateFontDescriptor();
        FillFontDictionary(descriptor);
        return;
    }

    int IFontMeasure.GetCharWidth(char A_0)
    {
        // The table starts at the first character code in amsi.amui. With amui 32, 'A' (65) gives
        // index 33; a code below the first character or past the table's end gets the default
        // width in amsi.amuc.
        int index = A_0 - textMetrics.amsi.amui;
        int width;
        PdfArrayBase widths = metrics.WidthTable();
        if (index < 0 || index >= widths.Length())
        {
            width = textMetrics.amsi.amuc;
        }
        else
        {
            width = widths.SegmentAt(index);
        }

        return width;
    }

    int IFontMeasure.GetLineWidth(string A_0)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }

        var width = 0;
        var length = A_0.Length;
        // The total is the plain sum of per-character widths, in the same 1000-per-em units, with
        // no kerning; an empty string gives 0.
        for (var i = 0; i < length; i = i + 1)
        {
            width = width + ((IFontMeasure)this).GetCharWidth(A_0[i]);
        }

        return width;
    }

    bool IFontMeasure.IsSupported(char A_0)
    {
        // Only codes 0 to 255 fit the single-byte encoding this font is written with.
        if (A_0 <= 255)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    bool IFontMeasure.IsSupported(string A_0)
    {
        // Null is unsupported and an empty string is supported. The loop stops at the first
        // character above 255.
        if (A_0 == null)
        {
            return false;
        }

        var supported = true;
        var length = A_0.Length;
        for (var i = 0; i < length && supported; i = i + 1)
        {
            supported = ((IFontMeasure)this).IsSupported(A_0[i]);
        }

        return supported;
    }

    void IFontMeasure.Flush()
    {
        if (fontDictionary != null)
        {
            fontDictionary.Clear();
            fontDictionary = null;
        }

        if (font != null)
        {
            font.Dispose();
            font = null;
        }

        metrics = null;
        return;
    }

    private void FillFontDictionary(PdfObjectDictionary A_0)
    {
        // The same key index is passed for every entry, so the entries differ only by what
        // PdfNamedAction.b returns for each call.
        var keyIndex = 5;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
        }

        fontDictionary.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)));
        fontDictionary.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)));
        fontDictionary.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfName(GetFontName()));
        fontDictionary.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new IndirectObjectEntry(A_0));
        fontDictionary.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfNumber(metrics.Index));

        int lastChar;
        // This rule must match GetWidths so that the last character written agrees with the widths
        // array. For example first 32 and last 255 give 224 widths; a fixed-pitch font gets a
        // single width.
        if (IsFixedPitch())
        {
            lastChar = metrics.Index;
        }
        else
        {
            lastChar = metrics.Flags;
        }

        fontDictionary.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfNumber(lastChar));
        fontDictionary.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), metrics.WidthTable().ToPdfArray());

        // GDI uses character set 2 for symbol fonts, and those get no encoding entry.
        if (font.GdiCharSet != 2)
        {
            var encoding = ((object)LanvoDex.Graphics.FontEncoding.WinAnsiEncoding).ToString();
            fontDictionary.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfName(encoding));
        }

        return;
    }

    private PdfObjectDictionary CreateFontDescriptor()
    {
        var keyIndex = 7;
        var descriptor = new PdfObjectDictionary();
        // Local copy of the nested structure, so reads below cannot change textMetrics.
        TextMetric textMetric = textMetrics.amsi;
        descriptor.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)));
        descriptor.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfName(GetFontName()));
        descriptor.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfNumber(GetFlags()));
        descriptor.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), PdfArray2.FromRectangle(GetFontBox()));
        descriptor.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfNumber(textMetric.amuc));
        // The same value is written twice: 144 for bold fonts, 72 otherwise.
        descriptor.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfNumber(font.Bold ? 144 : 72));
        descriptor.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfNumber(font.Bold ? 144 : 72));
        // Zero for upright fonts; for italic ones amsp divided by 10 with integer division.
        descriptor.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfNumber(font.Italic ? textMetrics.amsp / 10 : 0));
        descriptor.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfNumber((long)textMetrics.amsu));
        descriptor.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfNumber((int)textMetrics.amsv));
        descriptor.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfNumber(textMetrics.amsr));
        descriptor.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfNumber(textMetrics.amss));
        // Same sum that InitializeMetrics stores as metrics.Scale.
        descriptor.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfNumber(textMetrics.amsx - textMetrics.amsy + (int)textMetrics.amsz));
        descriptor.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfNumber(textMetric.amud));
        descriptor.izx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), new PdfNumber(textMetric.amuc));
        return descriptor;
    }

    private void LoadMetrics()
    {
        textMetrics = default(LogFont2);
        // The structure's size field has to be set before the native call, which reads it to know
        // how much it may fill.
        textMetrics.amsh = (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(LogFont2));
        using (var bitmap = new System.Drawing.Bitmap(1, 1))
        using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
        {
            // Picks a point size that makes the em 1000 device pixels. At 96 DPI this gives 750
            // points, and 750 × 96 / 72 = 1000, so GDI's metrics and widths come out directly in
            // PDF glyph units.
            var scaledSize = 72000f / graphics.DpiX;
            var scaledFont = new System.Drawing.Font(font.Name, scaledSize, font.Style, System.Drawing.GraphicsUnit.Point);
            var hdc = graphics.GetHdc();
            var hfont = scaledFont.ToHfont();
            var oldFont = NativeGdi.SelectObject(hdc, hfont);
            var result = NativeGdi.GetOutlineTextMetrics(hdc, (int)textMetrics.amsh, ref textMetrics);
            if (result != 0)
            {
                // Metrics and widths are only built when GDI returns outline metrics; on failure
                // only the last error text is fetched.
                InitializeMetrics(hdc);
            }
            else
            {
                GetLastErrorMessage();
            }

            // The original font is put back in the DC before the DC is handed back to the Graphics
            // object.
            var selectedFont = NativeGdi.SelectObject(hdc, oldFont);
            NativeGdi.DeleteObject(selectedFont);
            NativeGdi.DeleteObject(oldFont);
            NativeGdi.DeleteDC(hfont);
            graphics.ReleaseHdc(hdc);
            scaledFont.Dispose();
            // Overwrites the default width with the width of a space taken from the new table. If
            // the space is outside the table, GetCharWidth returns amuc itself, so the value is
            // left unchanged.
            textMetrics.amsi.amuc = ((IFontMeasure)this).GetCharWidth(' ');
        }

        return;
    }

    private byte[] GetFontData(System.Drawing.Font A_0)
    {
        var keyIndex = 6;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
        }

        // With caching on, a font seen before reuses its bytes and skips all GDI calls.
        if (LanvoDex.PdfDocument.EnableFontCache && LanvoDex.PdfNewDocument.Cache.acyw().ContainsKey(A_0))
        {
            return LanvoDex.PdfNewDocument.Cache.acyw()[A_0];
        }

        byte[] data = null;
        var hdc = NativeGdi.CreateDC(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), null, null, System.IntPtr.Zero);
        var hfont = A_0.ToHfont();
        var oldFont = NativeGdi.SelectObject(hdc, hfont);
        // A call with a null buffer and zero length only asks GDI for the size of the whole font
        // file; uint.MaxValue is GDI's error value.
        uint length = NativeGdi.GetFontData(hdc, 0u, 0u, null, 0u);
        if (length == uint.MaxValue)
        {
            NativeKernel.GetLastError();
            throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
        }

        data = new byte[length];
        // Second call copies the full file into the buffer sized by the first call.
        NativeGdi.GetFontData(hdc, 0u, 0u, data, length);
        var selectedFont = NativeGdi.SelectObject(hdc, oldFont);
        NativeGdi.DeleteObject(selectedFont);
        NativeGdi.DeleteObject(oldFont);
        NativeGdi.DeleteDC(hfont);
        NativeGdi.DeleteDC(hdc);

        // Checked again before adding, so a key already present is not added a second time.
        if (LanvoDex.PdfDocument.EnableFontCache && !LanvoDex.PdfNewDocument.Cache.acyw().ContainsKey(A_0))
        {
            LanvoDex.PdfNewDocument.Cache.acyw().Add(A_0, data);
        }

        return data;
    }

    private System.IO.BinaryReader CreateFontReader()
    {
        System.IO.Stream stream;
        if (font != null)
        {
            stream = new System.IO.MemoryStream(GetFontData(font));
        }
        else
        {
            // With no font the stream stays null, and the BinaryReader constructor then throws
            // ArgumentNullException.
            stream = null;
        }

        var reader = new System.IO.BinaryReader(stream, TrueTypeFont3.TextEncoding);
        return reader;
    }

    private System.Drawing.RectangleF GetFontBox()
    {
        var left = textMetrics.amsw.amjh;
        var right = textMetrics.amsw.amjj;
        var bottom = textMetrics.amsy;
        // The top includes amsz above the ascent. For example left -50, right 1000, bottom -200
        // and top 900 give a box 1050 wide and 1100 high.
        var top = textMetrics.amsx + (int)textMetrics.amsz;
        var box = new System.Drawing.RectangleF(left, bottom, right - left, top - bottom);
        return box;
    }

    private int GetFlags()
    {
        // Bits follow the PDF font descriptor flags: 1 fixed pitch, 2 serif, 4 symbolic, 8 script,
        // 32 nonsymbolic and 64 italic. A font that is not symbolic always gets 32, and a font
        // that is not sans-serif gets 2.
        var flags = 0;
        if (IsFixedPitch())
        {
            flags = flags | 1;
        }

        if (!IsSansSerif())
        {
            flags = flags | 2;
        }

        if (IsSymbol())
        {
            flags = flags | 4;
        }

        if (IsScript())
        {
            flags = flags | 8;
        }

        if (!IsSymbol())
        {
            flags = flags | 32;
        }

        if (font.Italic)
        {
            flags = flags | 64;
        }

        return flags;
    }

    private void InitializeMetrics(System.IntPtr A_0)
    {
        TextMetric textMetric = textMetrics.amsi;
        // A zero ascent or descent falls back to the text metric values, and the descent is forced
        // negative with -Abs, so a value of 200 becomes -200.
        if (textMetrics.amsx == 0)
        {
            textMetrics.amsx = textMetric.amty;
        }

        if (textMetrics.amsy == 0)
        {
            textMetrics.amsy = -System.Math.Abs(textMetric.amtz);
        }

        metrics.Ascent = textMetrics.amsx;
        metrics.Descent = textMetrics.amsy;
        metrics.Index = textMetric.amui;
        metrics.Flags = textMetric.amuj;
        // Full line height. For example ascent 900, descent -200 and amsz 100 give 1200.
        metrics.Scale = textMetrics.amsx - textMetrics.amsy + (int)textMetrics.amsz;
        metrics.LineGap = (int)textMetrics.amsz;
        metrics.BaseSize = size;
        metrics.WidthTable(new PdfIntArray(GetWidths(A_0)));
        metrics.FontName = font.Name;
        metrics.FullName = GetFontName();
        // Ratio of amsq to the sum of the two fields in amtb; the superscript ratio uses amtd the
        // same way.
        metrics.SubscriptScale = (float)textMetrics.amsq / (textMetrics.amtb.amit + textMetrics.amtb.amiu);
        metrics.SuperscriptScale = (float)textMetrics.amsq / (textMetrics.amtd.amit + textMetrics.amtd.amiu);
        return;
    }

    private int[] GetWidths(System.IntPtr A_0)
    {
        var firstChar = metrics.Index;
        int lastChar;
        if (IsFixedPitch())
        {
            lastChar = metrics.Index;
        }
        else
        {
            lastChar = metrics.Flags;
        }

        var count = lastChar - firstChar + 1;
        var widths = new int[count];
        // Platforms earlier than Win32NT measure one text extent per code; later ones fill the
        // whole range with a single call.
        if (System.Environment.OSVersion.Platform < System.PlatformID.Win32NT)
        {
            System.Drawing.Size extent = System.Drawing.Size.Empty;
            for (var i = 0; i < widths.Length; i = i + 1)
            {
                var code = firstChar + i;
                var text = code.ToString();
                NativeGdi.got(A_0, text, text.Length, ref extent);
                widths[i] = extent.Width;
            }
        }
        else
        {
            // Uses the same first and last codes as the dictionary, so the array has one width per
            // code in that range.
            NativeGdi.got(A_0, firstChar, lastChar, widths);
        }

        return widths;
    }

    private string GetLastErrorMessage()
    {
        var error = NativeKernel.GetLastError();
        var buffer = System.IntPtr.Zero;
        // GDI allocates the message buffer itself; a zero result means no message could be
        // produced, and null is returned.
        var result = NativeKernel.FormatMessage(LanvoDex.Native.FormatMessageFlags.AllocateBuffer | LanvoDex.Native.FormatMessageFlags.IgnoreInserts | LanvoDex.Native.FormatMessageFlags.FromSystem, System.IntPtr.Zero, error, 0,
            ref buffer, 0, System.IntPtr.Zero);
        if (result == 0)
        {
            return null;
        }

        return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(buffer);
    }

    private string GetFontName()
    {
        var name = new System.Text.StringBuilder();
        name.Append(fontRecord.FamilyName);
        var keyIndex = 3;
        // A suffix is only added for a style the font asks for that the font record does not
        // already carry. A bold request on a regular face adds one, while a face that is already
        // bold adds none.
        bool addBold = font.Bold && !fontRecord.IsBold();
        bool addItalic = font.Italic && !fontRecord.IsItalic();
        if (addBold && addItalic)
        {
            name.Append(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
        }
        else if (addBold)
        {
            name.Append(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
        }
        else if (addItalic)
        {
            name.Append(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
        }

        return name.ToString();
    }

    private bool IsSymbol()
    {
        return textMetrics.amsi.amuq == 2;
    }

    private bool IsFixedPitch()
    {
        // A clear low bit in amsi.amup counts as fixed pitch, and a set bit as variable pitch.
        return !((textMetrics.amsi.amup & 1) == 1);
    }

    private bool IsScript()
    {
        return (textMetrics.amsi.amup & 64) == 64;
    }

    private bool IsSansSerif()
    {
        return (textMetrics.amsi.amup & 32) == 32;
    }
}
