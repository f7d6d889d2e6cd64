/*
 * Turns text into two-byte codes for a subset font and writes the font dictionary, a width list
 * and a code-to-character map for it. EncodeGlyphs adds pairs to glyphToCode and codeToGlyph as it
 * meets new characters. BuildGlyphString, WriteContent and BuildReverseMap read those maps, so
 * text must be encoded before they run for its codes to appear. WriteTo writes the dictionary,
 * then glyphWriter's output, then the map held in contentWriter.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal partial class FontSubsetWriter : FontBase4
{
    public FontSubsetWriter(PageContext document, string fontName, FontStyle style)
        : base(document, fontName, style, true)
    {
        this.glyphToCode = new ActionVisitor();
        this.codeToGlyph = new ActionVisitor();

        this.glyphWriter = new GlyphTableWriter(document, this);
        this.contentWriter = new ContentStream(document, false);

        // Both maps start with a 0-to-0 pair, added with the same alul call that EncodeGlyphs uses
        // to record pairs.
        this.codeToGlyph.alul(0, 0);
        this.glyphToCode.alul(0, 0);
    }

    /// <summary>
    /// get the bytes of the string
    /// </summary>
    /// <param name="text">string text</param>
    /// <returns>byte[]</returns>
    public byte[] EncodeGlyphs(string text)
    {
        char[] chars = text.ToCharArray();
        byte[] bytes = new byte[chars.Length * 2];
        int index = 0;
        bool useGlyphIds = false;
        if (this.ooa != null && this.ooa.wym())
        {
            useGlyphIds = true;
        }
        for (int i = 0; i < chars.Length; i++)
        {
            uint charCode = 0u;
            // wxd returns how many chars it read. A result of 2 means a surrogate pair, so the
            // extra i++ skips its low half.
            int consumed = TrueTypeFont3.wxd(chars, i, out charCode);
            if (consumed == 2)
            {
                i++;
            }
            int code;
            // glyphToCode is keyed by char code and codeToGlyph by glyph. A repeated char is
            // served from the first map, and a new char whose glyph already has a code reuses that
            // code.
            object mapped = this.glyphToCode.aluj((int)charCode);
            if (mapped != null)
            {
                code = (int)mapped;
            }
            else
            {
                int glyph = this.ooa.wxf((int)charCode);
                object existing = this.codeToGlyph.aluj(glyph);
                if (existing != null)
                {
                    code = (int)existing;
                    this.glyphToCode.alul((int)charCode, code);
                }
                else
                {
                    // When ooa.wym() is true, the glyph number itself becomes the code; otherwise
                    // the code is what codeToGlyph.aluh() returns.
                    code = useGlyphIds ? glyph : this.codeToGlyph.aluh();
                    this.codeToGlyph.alul(glyph, code);
                    this.glyphToCode.alul((int)charCode, code);
                }
            }
            // Bytes are big-endian and keep only the low 16 bits, so code 300 gives bytes 1 and
            // 44.
            bytes[index++] = (byte)(code >> 8 & 255);
            bytes[index++] = (byte)(code & 255);
        }
        // A surrogate pair consumes two chars but writes only two bytes, so index can fall short.
        // A two-char string holding one pair fills 2 of 4 bytes, and a 2-byte copy is returned.
        // Empty text returns an empty array.
        if (index >= chars.Length * 2)
        {
            return bytes;
        }
        byte[] result = new byte[index];
        Array.Copy(bytes, result, index);
        return result;
    }

    public override void WriteContent(Stream stream)
    {
        // Nothing is written when ataf is null. The delegate receives codeToGlyph, keyed by glyph,
        // as EncodeGlyphs filled it.
        if (ataf != null) ataf.Invoke(this.ooa, this.codeToGlyph, stream);
    }

    internal override string BuildGlyphString()
    {
        StringBuilder builder = new StringBuilder();
        int key = 14;
        builder.Append(PdfNamedAction.b("FontFamily", key));
        // Each char code recorded by EncodeGlyphs gives one entry: its code and a width computed
        // from the glyph wvq returns for that char, each followed by the Comma piece.
        for (int i = 0; i < this.glyphToCode.aluh(); i++)
        {
            char charCode = (char)this.glyphToCode.aluf(i);
            int code = (int)this.glyphToCode.aluo(i);
            GlyphInfo glyph = this.ooa.wxl().wvq((int)charCode);
            int width = this.__nb17ef6d19c7a5b1ee83b907c(glyph.ahrt());
            string entry = code.ToString(NumberFormatInfo.InvariantInfo) + PdfNamedAction.b("Comma", key) + width.ToString(NumberFormatInfo.InvariantInfo) + PdfNamedAction.b("Comma", key);
            builder.Append(entry);
        }
        builder.Append(PdfNamedAction.b("MetricsEntry", key));
        return builder.ToString();
    }

    public override void WriteTo(PdfWriter writer)
    {
        // The dictionary references glyphWriter and contentWriter through olq() before either is
        // written. contentWriter is filled and written afterwards by WriteToUnicodeMap.
        this.WriteFontDictionary(writer);
        this.glyphWriter.__nb17ef6d19c7a5b1ee83b907c(writer);
        this.WriteToUnicodeMap(writer);
    }

    internal override string FormatHeader()
    {
        StringBuilder builder = new StringBuilder();
        int key = 10;
        builder.Append(PdfNamedAction.b("", key));
        string source = string.Format(PdfNamedAction.b("", key), this.olp());
        for (int i = 0; i < source.Length; i++)
        {
            // Every char is shifted up 17 code points, so '0' (48) becomes 'A' (65).
            builder.Append((char)(source[i] + 17));
        }
        return builder.ToString();
    }

    private void WriteFontDictionary(PdfWriter writer)
    {
        int key = 12;
        writer.akup(this);
        writer.adly();
        writer.adlx(PdfNamedAction.b("FontDictionary", key), PdfNamedAction.b("", key));
        writer.adlx(PdfNamedAction.b("ObjectType", key), PdfNamedAction.b("FontObject", key));
        writer.adlx(PdfNamedAction.b("Type", key), PdfNamedAction.b("Font", key));
        writer.adlx(PdfNamedAction.b("PostScriptFontName", key), string.Format(PdfNamedAction.b("FormatS", key), this.oob));
        writer.adlx(PdfNamedAction.b("WClassReference", key), string.Format(PdfNamedAction.b("FormatS", key), this.glyphWriter.olq()));
        writer.adlx(PdfNamedAction.b("CIDToGIDMapReference", key), this.contentWriter.olq());
        writer.adlw();
        writer.akuq();
    }

    private void WriteToUnicodeMap(PdfWriter writer)
    {
        int key = 15;
        this.contentWriter.oma(PdfNamedAction.b("Type", key));
        this.contentWriter.oma(PdfNamedAction.b("Length", key));
        this.contentWriter.oma(PdfNamedAction.b("Encoding", key));
        this.contentWriter.oma(PdfNamedAction.b("Encoding", key));

        this.contentWriter.oma(PdfNamedAction.b("Encoding", key));
        this.contentWriter.oma(PdfNamedAction.b("Encoding", key));
        this.contentWriter.oma(PdfNamedAction.b("Encoding", key));
        this.contentWriter.oma(PdfNamedAction.b("Encoding", key));
        this.contentWriter.oma(PdfNamedAction.b("Encoding", key));
        this.contentWriter.oma(PdfNamedAction.b("Encoding", key));
        this.contentWriter.oma(PdfNamedAction.b("Encoding", key));
        this.contentWriter.oma(PdfNamedAction.b("Encoding", key));

        this.contentWriter.oma(PdfNamedAction.b("Encoding", key));
        // The code pairs go between the fixed lines before and after, and the stream is written to
        // writer last.
        this.WriteCodeRanges();
        this.contentWriter.oma(PdfNamedAction.b("Encoding", key));
        this.contentWriter.oma(PdfNamedAction.b("Encoding", key));
        this.contentWriter.oma(PdfNamedAction.b("Encoding", key));
        this.contentWriter.oma(PdfNamedAction.b("Encoding", key));
        this.contentWriter.__nb17ef6d19c7a5b1ee83b907c(writer);
    }

    private void WriteCodeRanges()
    {
        ActionVisitor map = this.BuildReverseMap();
        // The count line and the pair lines come from the same map, so the count equals the number
        // of pairs written.
        this.contentWriter.omb(PdfNamedAction.b("NoRangeEncoding", 4), map.aluh());
        for (int i = 0; i < map.aluh(); i++)
        {
            int code = map.aluf(i);
            int charCode = (int)map.aluo(i);
            this.contentWriter.omb(PdfNamedAction.b("NoRangeEncoding", 4), code, charCode);
        }
        this.contentWriter.oma(PdfNamedAction.b("NoRangeEncoding", 4));
    }

    private ActionVisitor BuildReverseMap()
    {
        ActionVisitor result = new ActionVisitor();
        for (int i = 0; i < this.glyphToCode.aluh(); i++)
        {
            int charCode = this.glyphToCode.aluf(i);
            int code = (int)this.glyphToCode.aluo(i);
            // The result is keyed by code, with the char code as value. A code shared by several
            // chars reaches aluk once per char, and what then happens depends on aluk.
            result.aluk(code, charCode);
        }
        return result;
    }

    protected override void BuildFontName()
    {
        StringBuilder builder = new StringBuilder();
        int key = 3;
        builder.Append(this.oln);
        builder.Append(PdfNamedAction.b("Hyphen", key));
        builder.Append(this.ooa.wxi());
        // ood() and ooc() only decide whether one more Hyphen piece follows wxi(). When both are
        // false, nothing is added.
        if (this.ood())
        {
            if (this.ooc())
            {
                builder.Append(PdfNamedAction.b("Hyphen", key));
            }
            else
            {
                builder.Append(PdfNamedAction.b("Hyphen", key));
            }
        }
        else if (this.ooc())
        {
            builder.Append(PdfNamedAction.b("Hyphen", key));
        }
        this.oob = builder.ToString();
    }

    internal override bool CanSubset
    {
        get { return true; }
    }
}
