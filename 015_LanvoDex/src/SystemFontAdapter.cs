/*
 * Builds PDF font resources for a System.Drawing font by reading its GDI outline text metrics and
 * glyph widths. CreateInternals must run before anything else: it creates the dictionary and
 * metrics objects, LoadMetrics selects a scaled copy of the font into the device context of a 1x1
 * bitmap and fills metricsInfo and metrics, and then the descriptor and font dictionary are built
 * from those values. Width and support queries accept only character codes 0 to 255. Close
 * releases the dictionary and drops the font and metrics references.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Native;

class SystemFontAdapter : IFontInitializer
{
    private const string BoldSuffix = ",Bold";

    private const string BoldItalicSuffix = ",BoldItalic";

    private const string ItalicSuffix = ",Italic";

    private const float MetricsEmSize = 72000f;

    private System.Drawing.Font font;

    private float size;

    private PdfDictionary fontDictionary;

    private FontMetricsInfo metricsInfo;

    private FontMetrics2 metrics;

    float IFontInitializer.Size
    {
        get
        {
            return size;
        }
    }

    System.Drawing.Font IFontInitializer.Font
    {
        get
        {
            return font;
        }
    }

    FontMetrics2 IFontInitializer.Metrics
    {
        get
        {
            return metrics;
        }
    }

    /// <summary>
    /// Rejects a null font; size is stored unchanged and later copied into metrics.FontSize.
    /// </summary>
    public SystemFontAdapter(System.Drawing.Font font, float size)
    {
        if (font == null)
        {
            throw new ArgumentNullException("");
        }

        this.font = font;
        this.size = size;
    }

    IToggle IFontInitializer.FontDictionary
    {
        get
        {
            return fontDictionary;
        }
    }

    /// <summary>
    /// Matches only a non-Unicode PdfTrueTypeFont whose internal font is not null, whose metrics
    /// FontName equals this font's name (String.Equals is ordinal and case-sensitive), and whose
    /// style is equal once Underline and Strikeout are masked out. For example, Bold|Underline
    /// matches Bold.
    /// </summary>
    bool IFontInitializer.EqualsToFont(PdfFontBase fontBase)
    {
        bool result = false;
        PdfTrueTypeFont pdfTrueTypeFont = fontBase as PdfTrueTypeFont;
        if (pdfTrueTypeFont != null)
        {
            if (pdfTrueTypeFont.Unicode)
            {
                return false;
            }

            if (pdfTrueTypeFont.InternalFont.Font == null)
            {
                return false;
            }

            if (font != null)
            {
                bool flag = font.Name.Equals(pdfTrueTypeFont.InternalFont.Metrics.FontName);
                bool flag2 = (font.Style & ~(FontStyle.Underline | FontStyle.Strikeout)) == (pdfTrueTypeFont.InternalFont.Font.Style & ~(FontStyle.Underline | FontStyle.Strikeout));
                result = flag && flag2;
            }
        }

        return result;
    }

    /// <summary>
    /// The order matters: metrics must exist before LoadMetrics fills it, and the descriptor is
    /// built before the font dictionary because the dictionary holds a reference to it.
    /// </summary>
    void IFontInitializer.CreateInternals()
    {
        fontDictionary = new PdfDictionary();
        metrics = new FontMetrics2();
        LoadMetrics();
        PdfDictionary fontDescriptor = CreateDescriptor();
        FillFontDictionary(fontDescriptor);
    }

    /// <summary>
    /// The index is the code minus metricsInfo.acmb.acob, the same value FillMetrics stores as
    /// metrics.Flags and uses as the first measured code. For example, with acob 32, 'A' (65) maps
    /// to index 33. Indexes outside the width array fall back to Slot06, and codes above 255 throw.
    /// </summary>
    int IFontInitializer.GetCharWidth(char charCode)
    {
        int num = charCode;
        if (num <= 255)
        {
            int num2 = charCode - metricsInfo.acmb.acob;
            IGlyphWidths widths = metrics.Widths;
            if (num2 < 0 || num2 >= ((GlyphWidthArray)widths).Count)
            {
                return metricsInfo.acmb.Slot06;
            }

            return widths.GetWidth(num2);
        }

        throw new PdfException("");
    }

    /// <summary>
    /// Sums the per-character widths, so an empty string gives 0. A null string throws, and so does
    /// any character above 255, through GetCharWidth.
    /// </summary>
    int IFontInitializer.GetLineWidth(string line)
    {
        int num = 0;
        if (line != null)
        {
            int num2 = 0;
            int length = line.Length;
            while (num2 < length)
            {
                char ch = line[num2];
                int num3 = ((IFontInitializer)this).GetCharWidth(ch);
                num += num3;
                num2++;
            }

            return num;
        }

        throw new ArgumentNullException("");
    }

    bool IFontInitializer.IsSupported(char ch)
    {
        int num = ch;
        if (num > 255)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// A null string counts as unsupported, while an empty string counts as supported. The loop
    /// stops at the first code above 255.
    /// </summary>
    bool IFontInitializer.IsSupported(string text)
    {
        bool result = true;
        if (text != null)
        {
            int num = 0;
            int length = text.Length;
            while (num < length)
            {
                char ch = text[num];
                result = ((IFontInitializer)this).IsSupported(ch);
                if (!result)
                {
                    return false;
                }

                num++;
            }

            return result;
        }

        return false;
    }

    void IFontInitializer.Close()
    {
        // The dictionary is set to null after fhb, so a second Close skips that call.
        if (fontDictionary != null)
        {
            fontDictionary.fhb();
            fontDictionary = null;
        }

        font = null;
        metrics = null;
    }

    private void FillFontDictionary(PdfDictionary fontDescriptor)
    {
        if (fontDescriptor == null)
        {
            throw new ArgumentNullException("");
        }

        // Every entry comes from metrics or from the descriptor, so this must run after
        // LoadMetrics and CreateDescriptor.
        fontDictionary.fgn("", new PdfName(""));
        fontDictionary.fgn("", new PdfName(""));
        fontDictionary.fgn("", new PdfName(GetFontName()));
        fontDictionary.fgn("", new PdfReference(fontDescriptor));
        fontDictionary.fgn("", new PdfNumber(metrics.Flags));
        // This is the same last-code rule GetGlyphWidths uses, so the range written here matches
        // the length of the width array on the next lines.
        int lastChar = IsFixedPitch() ? metrics.Flags : metrics.Weight;
        fontDictionary.fgn("", new PdfNumber(lastChar));
        fontDictionary.fgn("", ((GlyphWidthArray)metrics.Widths).ToPdfArray());
        // The encoding entry is written only when the font's GdiCharSet is not 2.
        if (font.GdiCharSet != 2)
        {
            string value = FontEncoding.WinAnsiEncoding.ToString();
            fontDictionary.fgn("", new PdfName(value));
        }
    }

    private PdfDictionary CreateDescriptor()
    {
        PdfDictionary fontDescriptor = new PdfDictionary();
        // FontHeader is read once from metricsInfo.acmb, so the Slot06 value written below is the
        // one LoadMetrics overwrote with the space width.
        FontHeader textMetrics = metricsInfo.acmb;
        fontDescriptor.fgn("", new PdfName(""));
        fontDescriptor.fgn("", new PdfName(GetFontName()));
        fontDescriptor.fgn("", new PdfNumber(GetFontFlags()));
        fontDescriptor.fgn("", PdfArray.FromRectangle(GetFontBox()));
        fontDescriptor.fgn("", new PdfNumber(textMetrics.Slot06));
        fontDescriptor.fgn("", new PdfNumber(font.Bold ? 144 : 72));
        fontDescriptor.fgn("", new PdfNumber(font.Bold ? 144 : 72));
        // Integer division truncates; for example, acmi 125 gives 12 for an italic font, and a
        // non-italic font always gets 0.
        fontDescriptor.fgn("", new PdfNumber(font.Italic ? (metricsInfo.acmi / 10) : 0));
        fontDescriptor.fgn("", new PdfNumber((long)metricsInfo.acmn));
        fontDescriptor.fgn("", new PdfNumber((int)metricsInfo.acmo));
        fontDescriptor.fgn("", new PdfNumber(metricsInfo.acmk));
        fontDescriptor.fgn("", new PdfNumber(metricsInfo.acml));
        // This is the same sum FillMetrics stores in metrics.num. For example, acmq 900, acmr -200
        // and acms 100 give 1200.
        fontDescriptor.fgn("", new PdfNumber(metricsInfo.acmq - metricsInfo.acmr + (int)metricsInfo.acms));
        fontDescriptor.fgn("", new PdfNumber(textMetrics.Slot07));
        fontDescriptor.fgn("", new PdfNumber(textMetrics.Slot06));
        return fontDescriptor;
    }

    /// <summary>
    /// Resets metricsInfo and sets acma to the struct size, which GetOutlineTextMetrics receives
    /// both as the buffer size and inside the struct.
    /// </summary>
    private void LoadMetrics()
    {
        metricsInfo = default(FontMetricsInfo);
        metricsInfo.acma = (uint)Marshal.SizeOf(typeof(FontMetricsInfo));
        Bitmap bitmap = new Bitmap(1, 1);
        try
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                // At 96 DPI this gives 750 points, which is 1000 pixels, so the metrics come back
                // in units of a large em rather than at the requested size.
                float emSize = 72000f / graphics.DpiX;
                using (System.Drawing.Font scaledFont = new System.Drawing.Font(font.Name, emSize, font.Style, GraphicsUnit.Point))
                {
                    IntPtr hdc = graphics.GetHdc();
                    IntPtr hfont = scaledFont.ToHfont();
                    IntPtr hgdiobj = GdiNative.SelectObject(hdc, hfont);
                    // A zero result skips FillMetrics, so metrics keeps its default fields and no
                    // widths are set.
                    int outlineTextMetrics = GdiNative.GetOutlineTextMetrics(hdc, (int)metricsInfo.acma, ref metricsInfo);
                    if (outlineTextMetrics == 0)
                    {
                        GetLastErrorMessage();
                    }
                    else
                    {
                        FillMetrics(hdc);
                    }

                    // The previous object is reselected before the HFONT is deleted, and the HDC
                    // is released before the Graphics object is disposed.
                    GdiNative.SelectObject(hdc, hgdiobj);
                    GdiNative.DeleteObject(hfont);
                    graphics.ReleaseHdc(hdc);
                }
            }
        }
        finally
        {
            if (bitmap != null)
            {
                ((IDisposable)bitmap).Dispose();
            }
        }

        // Replaces Slot06 with the width of the space character. If the space falls outside the
        // width array, GetCharWidth returns the old Slot06 instead.
        metricsInfo.acmb.Slot06 = ((IFontInitializer)this).GetCharWidth(' ');
    }

    /// <summary>
    /// Left and right come from acmp, bottom from acmr, and top from acmq plus acms. For example,
    /// left -50, right 1000, bottom -200 and top 1000 give a 1050 by 1200 rectangle with its origin
    /// at (-50, -200).
    /// </summary>
    private RectangleF GetFontBox()
    {
        int left = metricsInfo.acmp.acda;
        int right = metricsInfo.acmp.acdc;
        int bottom = metricsInfo.acmr;
        int top = metricsInfo.acmq + (int)metricsInfo.acms;
        return new RectangleF((float)left, (float)bottom, (float)(right - left), (float)(top - bottom));
    }

    /// <summary>
    /// Each bit is set from the check beside it. Bits 2 and 32 are set by the negations of
    /// IsSansSerif and IsSymbolCharset, so a non-symbol serif font gets both.
    /// </summary>
    private int GetFontFlags()
    {
        int num = 0;
        if (IsFixedPitch())
        {
            num |= 1;
        }

        if (!IsSansSerif())
        {
            num |= 2;
        }

        if (IsSymbolCharset())
        {
            num |= 4;
        }

        if (IsScript())
        {
            num |= 8;
        }

        if (!IsSymbolCharset())
        {
            num |= 32;
        }

        if (font.Italic)
        {
            num |= 64;
        }

        return num;
    }

    /// <summary>
    /// Flags and Weight hold acob and acoc, which GetGlyphWidths reads as the first and last codes,
    /// so they must be assigned before the Widths line.
    /// </summary>
    private void FillMetrics(IntPtr hdc)
    {
        FontHeader textMetrics = metricsInfo.acmb;
        metrics.Ascender = metricsInfo.acmq;
        metrics.Descender = metricsInfo.acmr;
        metrics.Flags = textMetrics.acob;
        metrics.Weight = textMetrics.acoc;
        metrics.num = metricsInfo.acmq - metricsInfo.acmr + (int)metricsInfo.acms;
        metrics.Leading = (int)metricsInfo.acms;
        metrics.FontSize = size;
        metrics.Widths = new GlyphWidthArray(GetGlyphWidths(hdc));
        metrics.FontName = font.Name;
        metrics.Style = GetFontName();
        // The divisor is an integer sum, but the division is done in float, so a zero sum gives
        // infinity or NaN instead of an exception.
        metrics.SubScriptFactor = (float)metricsInfo.acmj / (metricsInfo.acmu.accm + metricsInfo.acmu.accn);
        metrics.SuperScriptFactor = (float)metricsInfo.acmj / (metricsInfo.acmw.accm + metricsInfo.acmw.accn);
    }

    /// <summary>
    /// The count is last minus first plus one; for example, first 32 and last 255 give 224 entries.
    /// When IsFixedPitch holds, the last code equals the first, so only one entry is made.
    /// </summary>
    private int[] GetGlyphWidths(IntPtr hdc)
    {
        int firstChar = metrics.Flags;
        int lastChar = IsFixedPitch() ? metrics.Flags : metrics.Weight;
        int count = lastChar - firstChar + 1;
        int[] array = new int[count];
        // On platforms below Win32NT, each entry is measured separately from a string produced by
        // value.ToString(); otherwise a single dpr call fills the whole range.
        if (Environment.OSVersion.Platform < PlatformID.Win32NT)
        {
            Size textSize = Size.Empty;
            int num = 0;
            int num2 = array.Length;
            while (num < num2)
            {
                int value = firstChar + num;
                string text = value.ToString();
                GdiNative.dpr(hdc, text, text.Length, ref textSize);
                array[num] = textSize.Width;
                num++;
            }

            return array;
        }

        GdiNative.dpr(hdc, firstChar, lastChar, array);
        return array;
    }

    /// <summary>
    /// With AllocateBuffer set, FormatMessage writes a pointer to a buffer it allocates into the
    /// 4-byte block. That pointer is read back as an Int32, and then num bytes are copied from it
    /// and decoded as UTF-8.
    /// </summary>
    private string GetLastErrorMessage()
    {
        IntPtr intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
        uint lastError = CharTypeNative.GetLastError();
        uint num = CharTypeNative.FormatMessage(FormatMessageFlags.AllocateBuffer | FormatMessageFlags.FromSystem, IntPtr.Zero, lastError, 0u, intPtr, 4u, IntPtr.Zero);
        byte[] array = new byte[4];
        System.Runtime.InteropServices.Marshal.Copy(intPtr, array, 0, 4);
        int n = BitConverter.ToInt32(array, 0);
        System.Runtime.InteropServices.Marshal.FreeHGlobal(intPtr);
        intPtr = new IntPtr(n);
        array = new byte[num];
        System.Runtime.InteropServices.Marshal.Copy(intPtr, array, 0, (int)num);
        System.Runtime.InteropServices.Marshal.FreeHGlobal(intPtr);
        string @string = Encoding.UTF8.GetString(array);
        return @string;
    }

    /// <summary>
    /// The name is used directly when every character is at or below 255; otherwise CompositeFont
    /// supplies kwl, or kwk when kwl is null. The style branch checks bold and italic together
    /// first, so a bold italic font gets only one suffix.
    /// </summary>
    private string GetFontName()
    {
        StringBuilder stringBuilder = new StringBuilder();
        if (!ContainsWideChars(font.Name))
        {
            stringBuilder.Append(EncodeName(font.Name));
        }
        else
        {
            CompositeFont compositeFont = new CompositeFont(font, font.Size);
            if (compositeFont.kwl() == null)
            {
                stringBuilder.Append(EncodeName(compositeFont.kwk()));
            }
            else
            {
                stringBuilder.Append(EncodeName(compositeFont.kwl()));
            }
        }

        if (font.Bold && font.Italic)
        {
            stringBuilder.Append("");
        }
        else if (font.Bold)
        {
            stringBuilder.Append("");
        }
        else if (font.Italic)
        {
            stringBuilder.Append("");
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Without wide characters, the name is converted to bytes by PdfTrueTypeFont.ajgc, letters and
    /// digits are kept, and every other byte is formatted. With wide characters, codes above 255
    /// are kept as they are, and other non-alphanumeric characters are formatted from their low
    /// byte.
    /// </summary>
    private string EncodeName(string name)
    {
        if (name == null)
        {
            throw new ArgumentNullException("");
        }

        StringBuilder stringBuilder = new StringBuilder();
        if (!ContainsWideChars(name))
        {
            byte[] bytes = PdfTrueTypeFont.ajgc.GetBytes(name);
            int num = 0;
            int num2 = bytes.Length;
            while (num < num2)
            {
                byte b = bytes[num];
                if (IsLetterOrDigit(b))
                {
                    stringBuilder.Append((char)b);
                }
                else
                {
                    stringBuilder.AppendFormat("", b);
                }

                num++;
            }

            return stringBuilder.ToString();
        }

        char[] array = name.ToCharArray();
        int i = 0;
        int num3 = array.Length;
        while (i < num3)
        {
            if (IsWideChar(array[i]))
            {
                stringBuilder.Append(array[i]);
            }
            else if (IsLetterOrDigit(array[i]))
            {
                stringBuilder.Append(array[i]);
            }
            else
            {
                stringBuilder.AppendFormat("", (byte)array[i]);
            }

            i++;
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Returns true on the first character above 0xFF. A null text throws when ToCharArray is
    /// called.
    /// </summary>
    private bool ContainsWideChars(string text)
    {
        char[] array = text.ToCharArray();
        char[] array2 = array;
        for (int i = 0; i < array2.Length; i++)
        {
            char ch = array2[i];
            if (ch > '\u00ff')
            {
                return true;
            }
        }

        return false;
    }

    private bool IsWideChar(char ch)
    {
        if (ch > '\u00ff')
        {
            return true;
        }

        return false;
    }

    private bool IsLetterOrDigit(char ch)
    {
        if (!char.IsLetter(ch))
        {
            return char.IsNumber(ch);
        }

        return true;
    }

    /// <summary>
    /// Casts the byte to a char, so bytes 128 to 255 are tested as Latin-1 characters by
    /// char.IsLetter and char.IsNumber.
    /// </summary>
    private bool IsLetterOrDigit(byte value)
    {
        char ch = (char)value;
        return IsLetterOrDigit(ch);
    }

    private bool IsSymbolCharset()
    {
        return metricsInfo.acmb.acoj == 2;
    }

    /// <summary>
    /// Returns true when bit 1 of acoi is clear, and false when it is set.
    /// </summary>
    private bool IsFixedPitch()
    {
        return (metricsInfo.acmb.acoi & 1) != 1;
    }

    private bool IsScript()
    {
        return (metricsInfo.acmb.acoi & 64) == 64;
    }

    private bool IsSansSerif()
    {
        return (metricsInfo.acmb.acoi & 32) == 32;
    }
}
