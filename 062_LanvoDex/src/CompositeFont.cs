// The inside of a Unicode TrueType font (PdfTrueTypeFont with unicode): reads the font program with
// TrueTypeFont2, measures the characters, and writes a Type0 font over a CIDFontType2 descendant
// (Identity-H, glyph ids as codes) whose widths and ToUnicode map grow with the characters drawn;
// the font program is embedded whole. Written from its callers (PdfCanvas.ConvertGlyphs,
// FontTextSplitter, GlyphRenderer: GetTrueTypeFont/ggq/GetTtfReader) and the IFontAdapter interface.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Graphics;

internal class CompositeFont : IFontAdapter
{
    private readonly Font font;
    private readonly float size;
    private readonly byte[] fontData;
    private TrueTypeFont2 reader;
    private GlyphMetrics2 ttfMetrics;
    private TextRunMetrics metrics;
    private PdfDictionary fontDictionary;
    private PdfDictionary descendantFont;
    private ContentStream toUnicode;
    private const char NoCharacter = '\uFFFF';
    private readonly SortedDictionary<int, char> usedGlyphs = new SortedDictionary<int, char>();

    internal CompositeFont(Font font, float size)
        : this(SystemFontFile.GetFontData(font), size, font)
    {
    }

    internal CompositeFont(Font font, float size, CompositeFontType type)
        : this(font, size)
    {
    }

    internal CompositeFont(byte[] fontData, float size, Font font)
    {
        if (fontData == null)
        {
            throw new ArgumentNullException("fontData");
        }
        this.font = font;
        this.size = size;
        this.fontData = fontData;
        reader = OpenReader(fontData, font);
        ttfMetrics = reader.Descriptor;
        metrics = CreateMetrics(ttfMetrics, size);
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

    /// <summary>The font program reader (glyph ids, widths).</summary>
    internal TrueTypeFont2 GetTrueTypeFont()
    {
        return reader;
    }

    internal TrueTypeFont2 ggq()
    {
        return reader;
    }

    internal TrueTypeFont2 GetTtfReader()
    {
        return reader;
    }

    public PdfObject Encoding()
    {
        if (fontDictionary == null)
        {
            CreateFontDictionary();
        }
        return fontDictionary;
    }

    public bool Matches(PdfFontBase other)
    {
        LanvoDex.Graphics.PdfTrueTypeFont trueType = other as LanvoDex.Graphics.PdfTrueTypeFont;
        CompositeFont composite = trueType == null ? null : trueType.InternalFont as CompositeFont;
        return composite != null && composite.fontData == fontData;
    }

    public void Reset()
    {
        if (fontDictionary == null)
        {
            CreateFontDictionary();
        }
    }

    public int GetCharWidth(char symbol)
    {
        return reader.GetGlyphIndex(symbol);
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
        return reader.HasGlyph(symbol);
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
        UpdateGlyphEntries();
    }

    /// <summary>Records the characters drawn, so their widths and Unicode values are written.</summary>
    internal void SetSymbols(string text)
    {
        if (text == null)
        {
            throw new ArgumentNullException("text");
        }
        bool added = false;
        foreach (char c in text)
        {
            string glyph = reader.EncodeText(c.ToString());
            if (glyph.Length == 0)
            {
                continue;
            }
            int gid = glyph[0];
            if (!usedGlyphs.ContainsKey(gid))
            {
                usedGlyphs[gid] = c;
                added = true;
            }
        }
        if (added)
        {
            UpdateGlyphEntries();
        }
    }

    /// <summary>Records shaped glyph ids drawn (their widths; no Unicode value is known for them).</summary>
    internal void SetSymbols(ushort[] glyphs)
    {
        if (glyphs == null)
        {
            throw new ArgumentNullException("glyphs");
        }
        bool added = false;
        foreach (ushort gid in glyphs)
        {
            if (!usedGlyphs.ContainsKey(gid))
            {
                usedGlyphs[gid] = NoCharacter;
                added = true;
            }
        }
        if (added)
        {
            UpdateGlyphEntries();
        }
    }

    private void CreateFontDictionary()
    {
        string baseFont = (ttfMetrics.Name ?? "Font").Replace(" ", string.Empty);

        PdfDictionary descriptor = CreateDescriptor(ttfMetrics, baseFont, fontData, true);

        PdfDictionary systemInfo = new PdfDictionary();
        systemInfo.SetProperty("Registry", new PdfString("Adobe"));
        systemInfo.SetProperty("Ordering", new PdfString("Identity"));
        systemInfo.SetNumber("Supplement", 0);

        descendantFont = new PdfDictionary();
        descendantFont.SetName("Type", "Font");
        descendantFont.SetName("Subtype", "CIDFontType2");
        descendantFont.SetName("BaseFont", baseFont);
        descendantFont.SetProperty("CIDSystemInfo", systemInfo);
        descendantFont.SetProperty("FontDescriptor", new PdfReferenceHolder(descriptor));
        descendantFont.SetName("CIDToGIDMap", "Identity");
        descendantFont.SetNumber("DW", 1000);

        toUnicode = new ContentStream();

        fontDictionary = new PdfDictionary();
        fontDictionary.SetName("Type", "Font");
        fontDictionary.SetName("Subtype", "Type0");
        fontDictionary.SetName("BaseFont", baseFont);
        fontDictionary.SetName("Encoding", "Identity-H");
        PdfArray descendants = new PdfArray();
        descendants.Add(new PdfReferenceHolder(descendantFont));
        fontDictionary.SetProperty("DescendantFonts", descendants);
        fontDictionary.SetProperty("ToUnicode", new PdfReferenceHolder(toUnicode));
        UpdateGlyphEntries();
    }

    /// <summary>Writes the /W widths and the ToUnicode map of the glyphs used so far.</summary>
    private void UpdateGlyphEntries()
    {
        if (fontDictionary == null)
        {
            return;
        }
        PdfArray widths = new PdfArray();
        StringBuilder map = new StringBuilder();
        map.Append("/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n");
        map.Append("/CIDSystemInfo << /Registry (Adobe) /Ordering (UCS) /Supplement 0 >> def\n");
        map.Append("/CMapName /Adobe-Identity-UCS def\n/CMapType 2 def\n");
        map.Append("1 begincodespacerange\n<0000> <FFFF>\nendcodespacerange\n");
        List<KeyValuePair<int, char>> entries = new List<KeyValuePair<int, char>>();
        foreach (KeyValuePair<int, char> entry in usedGlyphs)
        {
            widths.Add(new PdfNumber(entry.Key));
            PdfArray width = new PdfArray();
            width.Add(new PdfNumber(reader.GetGlyphWidth(entry.Key)));
            widths.Add(width);
            if (entry.Value != NoCharacter)
            {
                entries.Add(entry);
            }
        }
        for (int start = 0; start < entries.Count; start += 100)
        {
            int count = Math.Min(100, entries.Count - start);
            map.Append(count).Append(" beginbfchar\n");
            for (int i = start; i < start + count; i++)
            {
                map.AppendFormat("<{0:X4}> <{1:X4}>\n", entries[i].Key, (int)entries[i].Value);
            }
            map.Append("endbfchar\n");
        }
        map.Append("endcmap\nCMapName currentdict /CMap defineresource pop\nend\nend\n");
        descendantFont.SetProperty("W", widths);
        toUnicode.SetBytes(System.Text.Encoding.ASCII.GetBytes(map.ToString()));
    }

    internal static TrueTypeFont2 OpenReader(byte[] fontData, Font font)
    {
        TrueTypeFont2 result = new TrueTypeFont2(new BinaryReader(new MemoryStream(fontData), TrueTypeFont2.AnsiEncoding), font);
        result.Close();
        return result;
    }

    /// <summary>The text metrics of a TrueType font (thousandths of the size) from its font program.</summary>
    internal static TextRunMetrics CreateMetrics(GlyphMetrics2 ttf, float size)
    {
        TextRunMetrics result = new TextRunMetrics();
        result.Ascent = ttf.Right;
        result.Descent = ttf.Bottom;
        result.LineGap = (int)Math.Max(0f, (float)Math.Ceiling(ttf.Top - (ttf.Right - ttf.Bottom)));
        result.Width = ttf.Right - ttf.Bottom + result.LineGap;
        result.FontFamily = ttf.Label;
        result.DisplayText = ttf.Name;
        result.FontSize = size;
        result.SubScriptDivisor = ttf.Scale > 0f ? ttf.Scale : 1.52f;
        result.SuperScriptDivisor = ttf.Skew > 0f ? ttf.Skew : 1.52f;
        if (ttf.Codes != null)
        {
            result.SetWidths(new IntArraySequence(ttf.Codes));
        }
        return result;
    }

    /// <summary>The font descriptor, with the whole font program as FontFile2 when it is embedded.</summary>
    internal static PdfDictionary CreateDescriptor(GlyphMetrics2 ttf, string baseFont, byte[] fontData, bool embed)
    {
        PdfDictionary descriptor = new PdfDictionary();
        descriptor.SetName("Type", "FontDescriptor");
        descriptor.SetName("FontName", baseFont);
        int flags = ttf.IsCompact ? 4 : 32;
        if (ttf.IsFixed)
        {
            flags |= 1;
        }
        if (ttf.Advance != 0f)
        {
            flags |= 64;
        }
        descriptor.SetNumber("Flags", flags);
        descriptor.SetProperty("FontBBox", new PdfArray(new int[] { ttf.Origin.Left, ttf.Origin.Bottom, ttf.Origin.Right, ttf.Origin.Top }));
        descriptor.SetNumber("ItalicAngle", ttf.Advance);
        descriptor.SetNumber("Ascent", ttf.Right);
        descriptor.SetNumber("Descent", ttf.Bottom);
        descriptor.SetNumber("CapHeight", ttf.Left);
        descriptor.SetNumber("StemV", ttf.Depth);
        if (embed)
        {
            ContentStream program = new ContentStream();
            program.SetBytes(fontData);
            program.SetNumber("Length1", fontData.Length);
            descriptor.SetProperty("FontFile2", new PdfReferenceHolder(program));
        }
        return descriptor;
    }
}
