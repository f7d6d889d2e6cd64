// The inside of a TrueType font without Unicode (PdfTrueTypeFont with unicode false): the text is
// written in WinAnsi codes 32..255 through a simple /TrueType font with those codes' widths; the
// font program is embedded whole when asked. Written from the IFontAdapter interface and the
// PdfTrueTypeFont callers; shares the metrics and descriptor of CompositeFont.
using System;
using System.Drawing;
using System.Text;
using LanvoDex.Graphics;

internal class AnsiTrueTypeFont : IFontAdapter
{
    private const int FirstChar = 32;
    private const int LastChar = 255;
    private static readonly Encoding ansiEncoding = System.Text.Encoding.GetEncoding(1252);

    private readonly Font font;
    private readonly float size;
    private readonly byte[] fontData;
    private readonly bool embed;
    private readonly TrueTypeFont2 reader;
    private readonly GlyphMetrics2 ttfMetrics;
    private readonly TextRunMetrics metrics;
    private PdfDictionary fontDictionary;

    internal AnsiTrueTypeFont(Font font, float size, bool embed)
        : this(SystemFontFile.GetFontData(font), size, font, embed)
    {
    }

    internal AnsiTrueTypeFont(byte[] fontData, float size, Font font, bool embed)
    {
        this.font = font;
        this.size = size;
        this.fontData = fontData;
        this.embed = embed;
        reader = CompositeFont.OpenReader(fontData, font);
        ttfMetrics = reader.Descriptor;
        metrics = CompositeFont.CreateMetrics(ttfMetrics, size);
    }

    public Font Font
    {
        get { return font; }
    }

    public float FontSize
    {
        get { return size; }
    }

    public TextRunMetrics FontFormat
    {
        get { return metrics; }
    }

    public GlyphMetrics2 Metrics
    {
        get { return ttfMetrics; }
    }

    public PdfObject Encoding()
    {
        if (fontDictionary == null)
        {
            Reset();
        }
        return fontDictionary;
    }

    public bool Matches(PdfFontBase other)
    {
        LanvoDex.Graphics.PdfTrueTypeFont trueType = other as LanvoDex.Graphics.PdfTrueTypeFont;
        AnsiTrueTypeFont ansi = trueType == null ? null : trueType.InternalFont as AnsiTrueTypeFont;
        return ansi != null && ansi.fontData == fontData && ansi.embed == embed;
    }

    /// <summary>Builds the font dictionary with the widths of the codes 32..255.</summary>
    public void Reset()
    {
        string baseFont = (ttfMetrics.Name ?? "Font").Replace(" ", string.Empty);
        int[] widths = new int[LastChar - FirstChar + 1];
        for (int code = FirstChar; code <= LastChar; code++)
        {
            widths[code - FirstChar] = GetCharWidth(ToChar(code));
        }
        fontDictionary = new PdfDictionary();
        fontDictionary.SetName("Type", "Font");
        fontDictionary.SetName("Subtype", "TrueType");
        fontDictionary.SetName("BaseFont", baseFont);
        fontDictionary.SetNumber("FirstChar", FirstChar);
        fontDictionary.SetNumber("LastChar", LastChar);
        fontDictionary.SetProperty("Widths", new PdfArray(widths));
        fontDictionary.SetName("Encoding", "WinAnsiEncoding");
        fontDictionary.SetProperty("FontDescriptor", new PdfReferenceHolder(CompositeFont.CreateDescriptor(ttfMetrics, baseFont, fontData, embed)));
    }

    public int GetCharWidth(char symbol)
    {
        return reader.GetGlyphIndex(FromCode(symbol));
    }

    public int GetTextWidth(string text)
    {
        int width = 0;
        foreach (char c in text)
        {
            width += GetCharWidth(c);
        }
        return width;
    }

    public bool IsSupportedChar(char symbol)
    {
        return reader.HasGlyph(FromCode(symbol));
    }

    public bool IsSupportedText(string text)
    {
        foreach (char c in text)
        {
            if (!IsSupportedChar(c))
            {
                return false;
            }
        }
        return true;
    }

    public void Flush()
    {
    }

    private static char ToChar(int code)
    {
        return ansiEncoding.GetString(new byte[] { (byte)code })[0];
    }

    /// <summary>A WinAnsi code (as the canvas writes it) back to its Unicode character.</summary>
    private static char FromCode(char symbol)
    {
        return symbol >= 128 && symbol <= 255 ? ToChar(symbol) : symbol;
    }
}
