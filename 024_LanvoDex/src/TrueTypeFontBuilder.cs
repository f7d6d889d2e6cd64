/*
 * Builds the PDF font objects for a simple, non-Unicode TrueType font from a System.Drawing Font.
 * The constructor reads the font's raw bytes through GDI, or from the shared cache, and parses
 * them for the outline text metric and the base name. PrepareForExport must run before any width
 * query: it fills the native GDI metrics at a 1000-unit em scale, copies them into a CidFont2
 * metrics object, and then builds the font descriptor and the font dictionary. GetCharWidth and
 * MeasureString then read the width table collected during that step.
 */
using System;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.IO;

using LanvoDex;
using LanvoDex.Native;
using LanvoDex.Graphics;
using LanvoDex.Exceptions;

internal class TrueTypeFontBuilder: FontBuilderBase 
{

    #region Fields
    /// <summary>
    /// Suffixes added to the PDF base font name when the Font asks for a style that the parsed font
    /// face does not carry itself.
    /// </summary>
    private const string Bold = ",Bold";
    private const string BoldItalic = ",BoldItalic";
    private const string Italic = ",Italic";
    private const float PointPerInhc = 72000;
    /// <summary>
    /// GDI character set value that marks a symbol font; it controls the Encoding entry and the
    /// Symbolic flag.
    /// </summary>
    private const int SymbolCharSet = 2;

    private Font m_font;        
    private float m_size;
    private PdfDictionary m_fontDictionary;
    /// <summary>
    /// Native outline metrics filled by ConstructNFontInfo; every width, flag and descriptor value
    /// below is read from this struct.
    /// </summary>
    private NativeLogFont m_ff;
    private CidFont2 m_fontMetrics;
    /// <summary>
    /// Metrics parsed from the raw font bytes in the constructor; used for the base name and for
    /// the font's own bold and italic state.
    /// </summary>
    private TextStyle m_OutlineTextMetric;

    #endregion


    #region Properties
    float FontBuilderBase.Size
    {
        get { return m_size; }
    }

    Font FontBuilderBase.Font
    {
        get { return m_font; }
    }

    CidFont2 FontBuilderBase.Metrics
    {
        get { return m_fontMetrics; }
    }

    TextStyle FontBuilderBase.TextMetric
    {
        get { return m_OutlineTextMetric; }
    }

    #endregion

    public TrueTypeFontBuilder(Font font,float size)
    {
        if (font == null)
            throw new ArgumentNullException("font");
        m_font = font;
        m_size = size;
        // Parsing happens at construction, so a font whose data GDI cannot return throws here,
        // before any export step runs.
        ReadOutlineTextMetric();
    }

    #region Methods
    /// <summary>
    ///  Reads the outline text metric.
    /// </summary>
    private void ReadOutlineTextMetric()
    {
        using (BinaryReader fontReader = getFontReader())
        {
            TrueTypeFont fontParser = new TrueTypeFont(fontReader, m_font);
            m_OutlineTextMetric = fontParser.FontMetrics;
            // Only the metric object is kept, so the parser's caches are released once it has been
            // read.
            fontParser.ClearCaches();
        }
    }

    IStatusHolder FontBuilderBase.GetFontDictionary()
    {
        return m_fontDictionary;
    }

    bool FontBuilderBase.MatchFont(PdfFontBase fontBase)
    {
        bool b1 = false;
        bool b2 = false;
        bool temp = false;

        PdfTrueTypeFont truetypeFont = fontBase as PdfTrueTypeFont;
        // Only non-Unicode TrueType fonts that still hold a Font can match, so a Unicode font is
        // never reused for this builder.
        if (truetypeFont != null && !truetypeFont.Unicode && truetypeFont.InternalFont.Font != null)
        {
            if (m_font != null)
            {
                b1 = m_font.Name.Equals(truetypeFont.InternalFont.Metrics.Name);
                // Underline and strikeout are masked out on both sides because they are drawn as
                // decorations and do not change the embedded face; bold and italic must still be
                // equal.
                b2 = ((int)(m_font.Style & ~(FontStyle.Underline | FontStyle.Strikeout))) == ((int)(truetypeFont.InternalFont.Font.Style & ~(FontStyle.Underline | FontStyle.Strikeout)));
                temp = b1 && b2;
            }
        }
        return temp;
    }

    void FontBuilderBase.PrepareForExport()
    {
        m_fontDictionary = new PdfDictionary();
        // The metrics object must exist before ConstructNFontInfo, because ValidateNFontInfo
        // writes into it.
        m_fontMetrics = new CidFont2();
        // The descriptor and the dictionary both read m_ff, so this call has to come first.
        ConstructNFontInfo();
        PdfDictionary d = CreateFontDescriptor();
        SetFontDictionary(d);
    }

    int FontBuilderBase.GetCharWidth(char ch)
    {
        // Widths are stored starting at the font's first character. For example, with tmFirstChar
        // 32 the character 'A' (65) maps to index 33.
        int i = ch - m_ff.ntmTextMetrics.tmFirstChar;
        int ret = 0;
        IGlyphWidths widths = m_fontMetrics.Widths;
        if (i < 0 || i >= (widths as GlyphWidthArray).Count)
        {
            // Characters outside the table fall back to the average width, which
            // ConstructNFontInfo has replaced with the width of a space.
            ret = m_ff.ntmTextMetrics.tmAveCharWidth;
        }
        else
        {
            ret = widths.GetWidth(i);
        }
        return ret;
    }

    int FontBuilderBase.MeasureString(string s)
    {
        if (s == null)
            throw new ArgumentNullException("s");
        int width = 0;
        int length = s.Length;

        // The result is the plain sum of per-character widths in 1000-unit em space, with no
        // kerning.
        for (int i = 0; i < length; i++)
        {
            char c = s[i];
            int x = ((FontBuilderBase)this).GetCharWidth(c);
            width += x;
        }
        return width;
    }

    bool FontBuilderBase.IsAllLatin(char c)
    {
        // Counts any character up to 255 as Latin, which is the range of a single-byte encoding.
        if (c <= 255)
            return true;
        return false;
    }

    bool FontBuilderBase.IsAllLatin(string str)
    {
        bool isAllLatin;
        // A null string is reported as not Latin, while an empty string passes because the loop
        // never runs.
        if (str == null)
            return false;
        int length = str.Length;

        for (int i = 0; i < length; i++)
        {
            char c = str[i];
            isAllLatin = ((FontBuilderBase)this).IsAllLatin(c);
            if (!isAllLatin)
                return false;
        }
        return true;
    }

    void FontBuilderBase.Dispose()
    {
        if (m_fontDictionary != null)
        {
            m_fontDictionary.Dispose();
            m_fontDictionary = null;
        }
        if (m_font != null)
        {
            // The builder owns the Font passed to its constructor and disposes it here.
            m_font.Dispose();
            m_font = null;
        }
        m_fontMetrics = null;

    }

    #region PRIVATE FUNCTIONS

    /// <summary>
    /// Creates the font descriptor dictionary.
    /// </summary>
    /// <returns></returns>
    private PdfDictionary CreateFontDescriptor()
    {
        PdfDictionary fd = new PdfDictionary();
        NTEXTMETRIC textMetrics = m_ff.ntmTextMetrics;

        fd.SetProperty(PdfDictionary.dkType, new PdfName(PdfDictionary.dkFontDescriptor));
        fd.SetProperty(PdfDictionary.dkFontName, new PdfName(GetFontNamePrefix()));
        fd.SetProperty(PdfDictionary.dkFlags, new NumericPrimitive(Flags()));
        fd.SetProperty(PdfDictionary.dkFontBBox, PdfArray.FromRectangle(GetTextBox()));
        fd.SetProperty(PdfDictionary.dkMissingWidth, new NumericPrimitive(textMetrics.tmAveCharWidth));
        // Stem widths are fixed guesses chosen by the bold state, not values measured from the
        // glyphs.
        fd.SetProperty(PdfDictionary.dkStemV, new NumericPrimitive(m_font.Bold ? 144 : 72));
        fd.SetProperty(PdfDictionary.dkStemH, new NumericPrimitive(m_font.Bold ? 144 : 72));
        // GDI gives the italic angle in tenths of a degree, so integer division by 10 yields whole
        // degrees.
        fd.SetProperty(PdfDictionary.dkItalicAngle, new NumericPrimitive(m_font.Italic ? m_ff.ntmItalicAngle / 10 : 0));
        fd.SetProperty(PdfDictionary.dkCapHeight, new NumericPrimitive((long)m_ff.ntmCapEmHeight));
        fd.SetProperty(PdfDictionary.dkXHeight, new NumericPrimitive((int)m_ff.ntmXHeight));
        fd.SetProperty(PdfDictionary.dkAscent, new NumericPrimitive(m_ff.ntmTypoAscent));
        fd.SetProperty(PdfDictionary.dkDescent, new NumericPrimitive(m_ff.ntmTypoDescent));
        // Descent is negative, so this adds its size to the ascent. For example, 905 - (-212) + 33
        // gives a leading of 1150.
        fd.SetProperty(PdfDictionary.dkLeading, new NumericPrimitive(m_ff.ntmAscent - m_ff.ntmDescent + (int)m_ff.ntmLineGap));
        fd.SetProperty(PdfDictionary.dkMaxWidth, new NumericPrimitive(textMetrics.tmMaxCharWidth));
        fd.SetProperty(PdfDictionary.dkAvgWidth, new NumericPrimitive(textMetrics.tmAveCharWidth));
        return fd;
    }

    private void SetFontDictionary(PdfDictionary fontDescriptor)
    {
        if (fontDescriptor == null)
            throw new ArgumentNullException("fontDescriptor");
        m_fontDictionary.SetProperty(PdfDictionary.dkType, new PdfName(PdfDictionary.dkFont));
        m_fontDictionary.SetProperty(PdfDictionary.dkSubtype, new PdfName(PdfDictionary.dkTrueType));
        m_fontDictionary.SetProperty(PdfDictionary.dkBaseFont, new PdfName(GetFontNamePrefix()));
        // The dictionary holds an indirect reference to the descriptor, not the descriptor inline.
        m_fontDictionary.SetProperty(PdfDictionary.dkFontDescriptor, new PdfReference(fontDescriptor));
        m_fontDictionary.SetProperty(PdfDictionary.dkFirstChar, new NumericPrimitive(m_fontMetrics.FirstChar));
        // For a fixed-pitch font only one width was collected, so LastChar equals FirstChar to
        // match the single-entry Widths array.
        int lastChar = IsFixedPitch() ? m_fontMetrics.FirstChar : m_fontMetrics.LastChar;
        m_fontDictionary.SetProperty(PdfDictionary.dkLastChar, new NumericPrimitive(lastChar));
        m_fontDictionary.SetProperty(PdfDictionary.dkWidth, m_fontMetrics.Widths.ToArray());
        // Symbol fonts get no Encoding entry, so their built-in encoding applies. Every other font
        // is declared as WinAnsiEncoding.
        if (m_font.GdiCharSet != SymbolCharSet)
        {
            m_fontDictionary.SetProperty(PdfDictionary.dkEncoding, new PdfName(FontEncoding.WinAnsiEncoding.ToString()));
        }
    }

    /// <summary>
    /// Constructs the ffFont.
    /// </summary>
    private void ConstructNFontInfo()
    {
        m_ff = new NativeLogFont();
        // The size field must be set before the GDI call, which uses it to know how much of the
        // struct to fill.
        m_ff.ntmSize = (uint)Marshal.SizeOf(typeof(NativeLogFont));

        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // The font is created at a size that makes one em equal 1000 device pixels. At 96
                // DPI this is 72000 / 96 = 750 points, and 750 × 96 / 72 = 1000 pixels, matching
                // the 1000-unit glyph space PDF uses.
                float w = PointPerInhc / g.DpiX;
                Font nFont = new Font(m_font.Name, w, m_font.Style, GraphicsUnit.Point);
                IntPtr srcDC = g.GetHdc();
                IntPtr newFont = nFont.ToHfont();
                IntPtr oldFont = gdi32.SelectObject(srcDC, newFont);

                // GDI returns zero on failure. In that case the metrics object is not filled and
                // the error text is fetched but not used.
                if (0 != gdi32.GetOutlineTextMetrics(srcDC, (int)m_ff.ntmSize, ref m_ff))
                {
                    ValidateNFontInfo(srcDC);
                }
                else
                {
                    GetLastErrorMessage();
                }
                // The original font is selected back into the device context before the handles
                // are released.
                IntPtr r = gdi32.SelectObject(srcDC, oldFont);
                gdi32.DeleteObject(r);
                gdi32.DeleteObject(oldFont);
                gdi32.DeleteDC(newFont);
                g.ReleaseHdc(srcDC);
                nFont.Dispose();                        
                // This runs after the width table exists, so the average width becomes the width
                // of a space, or stays the GDI average if the space falls outside the table.
                m_ff.ntmTextMetrics.tmAveCharWidth = ((FontBuilderBase)this).GetCharWidth(' '); 
            }
        }          
        
    }

    /// <summary>
    /// Gets the raw font data
    /// </summary>
    /// <param name="font"></param>
    /// <returns></returns>
    private byte[] RawFontData(Font font)
    {
        byte[] fontData = null;

        if (font == null)
            throw new ArgumentNullException("font");

        if (PdfDocument.EnableFontCache)
        {
            // The cache is keyed by the Font object itself and is consulted only when font caching
            // is enabled.
            if (PdfNewDocument.Cache.FontDataDictionary.ContainsKey(font))
            {
                return PdfNewDocument.Cache.FontDataDictionary[font];
            }
        }

        IntPtr dc = gdi32.CreateDC("DISPLAY", null, null, IntPtr.Zero);
        IntPtr hfont = font.ToHfont();
        IntPtr old = gdi32.SelectObject(dc, hfont);
        // Table 0 with a null buffer asks GDI only for the size of the whole font file.
        // uint.MaxValue is GDI_ERROR, the failure value.
        uint fontSize = gdi32.GetFontData(dc, 0, 0, null, 0);

        if (fontSize == uint.MaxValue)
        {
            NativeMethods2.GetLastError();
            throw new PdfException("Cannot read the font data.");
        }
        else
        {
            fontData = new byte[fontSize];
            // The second call copies the full font file into the buffer that was sized by the
            // first call.
            gdi32.GetFontData(dc, 0, 0, fontData, fontSize);
            IntPtr result = gdi32.SelectObject(dc, old);
            gdi32.DeleteObject(result);
            gdi32.DeleteObject(old);
            gdi32.DeleteDC(hfont);
            gdi32.DeleteDC(dc);
            // The ContainsKey check keeps a second Add of the same font from throwing.
            if (PdfDocument.EnableFontCache && !PdfNewDocument.Cache.FontDataDictionary.ContainsKey(font))
            {
                PdfNewDocument.Cache.FontDataDictionary.Add(font, fontData);
            }
        }
        return fontData;
    }

    /// <summary>
    /// Gets the font reader.
    /// </summary>
    /// <returns></returns>
    private BinaryReader getFontReader()
    {
        MemoryStream stm = null;
        if (m_font != null)
        {
            stm = new MemoryStream(RawFontData(m_font));
        }
        return new BinaryReader(stm, TrueTypeFont.NameEncoding);
    }

    private RectangleF GetTextBox()
    {
        int left = m_ff.ntmFontBox.Left;
        int right = m_ff.ntmFontBox.Right;
        int top = m_ff.ntmDescent;
        int bottom = m_ff.ntmAscent + (int)m_ff.ntmLineGap;
        // The box starts at the negative descent and reaches the ascent plus the line gap, so its
        // height is their total span.
        RectangleF TextBox = new RectangleF(left, top, right - left, bottom - top);
        return TextBox;
    }

    private int Flags()
    {
        int temp = 0;
        // These bits follow the PDF font descriptor flags: FixedPitch, Serif, Symbolic, Script,
        // Nonsymbolic and Italic. For example, a proportional sans-serif, non-symbolic upright
        // font yields 1 << 5 = 32.
        if (IsFixedPitch()) temp = temp | (1 << 0);
        if (!IsSansSerif()) temp = temp | (1 << 1);
        if (IsSymbolic()) temp = temp | (1 << 2);
        if (IsScript()) temp = temp | (1 << 3);
        if (!IsSymbolic()) temp = temp | (1 << 5);
        if (m_font.Italic) temp = temp | (1 << 6);
        return temp;
    }

    private void ValidateNFontInfo(IntPtr dc)
    {
        NTEXTMETRIC textMetrics = m_ff.ntmTextMetrics;
        // A zero ascent or descent from the outline metrics is replaced by the basic text metric.
        // The descent is forced negative to match the PDF sign convention.
        if (m_ff.ntmAscent == 0)
            m_ff.ntmAscent = textMetrics.tmAscent;

        if (m_ff.ntmDescent == 0)
        {
            m_ff.ntmDescent = -Math.Abs(textMetrics.tmDescent);
        }

        m_fontMetrics.Ascent = m_ff.ntmAscent;
        m_fontMetrics.Descent = m_ff.ntmDescent;
        m_fontMetrics.FirstChar = textMetrics.tmFirstChar;
        m_fontMetrics.LastChar = textMetrics.tmLastChar;
        m_fontMetrics.LineHeight = m_ff.ntmAscent - m_ff.ntmDescent + (int)m_ff.ntmLineGap;
        m_fontMetrics.LineGap = (int)m_ff.ntmLineGap;
        m_fontMetrics.Size = m_size;
        m_fontMetrics.Widths = new GlyphWidthArray(GetWidths(dc));
        m_fontMetrics.Name = m_font.Name;
        m_fontMetrics.BaseFontName = GetFontNamePrefix();
        // The scale is the em size divided by the sum of the subscript box's x and y sizes.
        m_fontMetrics.SubscriptScale = (float)m_ff.ntmEmSquare / (m_ff.ntmSubscriptSize.X + m_ff.ntmSubscriptSize.Y);
        m_fontMetrics.SuperscriptScale = (float)m_ff.ntmEmSquare / (m_ff.ntmSuperscriptSize.X + m_ff.ntmSuperscriptSize.Y);
    }

    private int[] GetWidths(IntPtr dc)
    {
        int first = m_fontMetrics.FirstChar;
        // A fixed-pitch font gets a single width, since all of its characters share it.
        int last = IsFixedPitch() ? m_fontMetrics.FirstChar : m_fontMetrics.LastChar;
        int[] widths = new int[last - first + 1];

        // Platforms older than Windows NT measure each character on its own with a text extent
        // call. NT-based systems fetch the whole range with one width call.
        if (Environment.OSVersion.Platform < PlatformID.Win32NT)
        {
            Size size = Size.Empty;
            int i = 0, count = widths.Length;
            while (i < count)
            {
                int ch = first + i;
                string ch1 = ((char)ch).ToString();
                gdi32.GetTextExtentPoint32(dc, ch1, ch1.Length, ref size);
                widths[i] = size.Width;
                i++;
            }
        }
        else
        {
            gdi32.ApiGetCharWidth(dc, first, last, widths);
        }
        return widths;
    }

    private string GetLastErrorMessage()
    {
        // The error code is read first so that no later call can overwrite it.
        uint ecode = NativeMethods2.GetLastError();


        IntPtr pMsg = IntPtr.Zero;

        uint count = NativeMethods2.FormatMessage(FormatMessageFlags.AllocateBuffer | FormatMessageFlags.FromSystem | FormatMessageFlags.IgnoreInserts,
                                            IntPtr.Zero, ecode, 0, ref pMsg, 0, IntPtr.Zero);

        if (count == 0)
            return null;
        else
            return Marshal.PtrToStringAnsi(pMsg);
    }

    private string GetFontNamePrefix()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(m_OutlineTextMetric.Name);
        // A suffix is added only when the Font requests a style the face lacks. For example, bold
        // italic Arial in a regular face becomes "Arial,BoldItalic", while a face already bold
        // gets only ",Italic".
        bool addBold = m_font.Bold && !m_OutlineTextMetric.IsBold();
        bool addItalic = m_font.Italic && !m_OutlineTextMetric.IsItalic();
        if (addBold)
        {
            if (addItalic)
            {
                sb.Append(BoldItalic);
            }
            else
            {
                sb.Append(Bold);
            }
        }
        else if (addItalic)
        {
            sb.Append(Italic);
        }
        return sb.ToString();
    }

    private bool IsSymbolic()
    {
        return m_ff.ntmTextMetrics.tmCharSet == SymbolCharSet;
    }

    private bool IsFixedPitch()
    {
        // The code treats a clear low bit of tmPitchAndFamily as fixed pitch, because GDI sets
        // that bit for variable-pitch fonts.
        return !((m_ff.ntmTextMetrics.tmPitchAndFamily & 1) == 1);
    }

    private bool IsScript()
    {
        // Bit 64 of tmPitchAndFamily is read as the script family and bit 32 as the sans-serif
        // family.
        return (m_ff.ntmTextMetrics.tmPitchAndFamily & 64) == 64;
    }

    private bool IsSansSerif()
    {
        return (m_ff.ntmTextMetrics.tmPitchAndFamily & 32) == 32;
    }
    #endregion
    #endregion

}
