/// <summary>
/// Turns text into two-byte codes and later writes a font dictionary, the widthWriter's output and
/// a content stream through an XrefTableWriter. aedq(string) fills two shared tables: codeMap,
/// keyed by character, and glyphMap, keyed by the glyph index from FontMetrics.uxj; both hold the
/// assigned codes. Characters that resolve to the same glyph index share one code. The writing
/// methods read codeMap when they run, so only characters encoded before aedq(XrefTableWriter) is
/// called appear in the output. aedq(XrefTableWriter) writes in a fixed order: the font dictionary,
/// then the widthWriter's output, then the stream built by WriteCMap.
/// </summary>
internal class PdfFontSubset : FontBase
{
    public PdfFontSubset(ContextWrapper context, string name, System.Drawing.FontStyle style)
        : base(context, name, style, true)
    {
        this.codeMap = new CachedTable();
        this.glyphMap = new CachedTable();
        this.widthWriter = new ContentElementWriter(context, this);
        this.contentStream = new ContentBuilder(context, false);
        // Both tables start with a 0 to 0 entry, so character 0 and glyph index 0 are already
        // mapped before any text is encoded.
        this.glyphMap.lvj(0, 0);
        this.codeMap.lvj(0, 0);
    }

    public byte[] aedq(string text)
    {
        // Each UTF-16 char gets exactly two bytes, so the array is sized up front; empty text
        // returns an empty array, and the two halves of a surrogate pair are looked up separately.
        byte[] result = new byte[text.Length * 2];
        int position = 0;
        int index = 0;
        while (index < text.Length)
        {
            char c = text[index];
            object obj = this.codeMap.lvh(c);
            int code;
            if (obj == null)
            {
                // When the character has no code yet, it is looked up by glyph index, so two
                // characters that share a glyph reuse the code assigned first.
                int glyphIndex = FontMetrics.uxj(c);
                obj = this.glyphMap.lvh(glyphIndex);
                if (obj == null)
                {
                    // A new code is whatever glyphMap.lvf() returns at this moment; it is stored
                    // under both the glyph index and the character, so the next occurrence of
                    // either is found by lookup.
                    code = this.glyphMap.lvf();
                    this.glyphMap.lvj(glyphIndex, code);
                    this.codeMap.lvj((int)c, code);
                }
                else
                {
                    code = (int)obj;
                    this.codeMap.lvj((int)c, code);
                }
            }
            else
            {
                code = (int)obj;
            }

            // The code is written high byte first and only its low 16 bits are kept: code 300
            // gives 0x01 then 0x2C.
            result[position++] = (byte)(code >> 8 & (int)byte.MaxValue);
            result[position++] = (byte)(code & (int)byte.MaxValue);
            index++;
        }

        return result;
    }

    public override void aedq(System.IO.Stream stream)
    {
        // Nothing is written unless a Serializing handler is attached; the handler gets the
        // metrics, glyphMap and the target stream.
        if (this.Serializing != null)
        {
            this.Serializing(this.FontMetrics, this.glyphMap, stream);
        }
    }

    internal override string aedq()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append(LanvoDex.Annotations.Pdf3DActivation.b("", 11));
        // One entry is appended per codeMap entry, read by position: the code and the value
        // computed from the glyph of that character, both in invariant culture so the digits do
        // not depend on the current locale.
        for (int i = 0; i < this.codeMap.lvf(); i++)
        {
            char c = (char)this.codeMap.lvd(i);
            int code = (int)this.codeMap.lvm(i);
            Glyph glyph = this.FontMetrics.uxn().pff((int)c);
            string text = string.Concat(new string[]
            {
                code.ToString(System.Globalization.NumberFormatInfo.InvariantInfo),
                LanvoDex.Annotations.Pdf3DActivation.b("", 11),
                this.__nb17ef6d19c7a5b1ee83b907c(glyph.abjp()).ToString(System.Globalization.NumberFormatInfo.InvariantInfo),
                LanvoDex.Annotations.Pdf3DActivation.b("", 11)
            });
            stringBuilder.Append(text);
        }

        stringBuilder.Append(LanvoDex.Annotations.Pdf3DActivation.b("", 11));
        return stringBuilder.ToString();
    }

    public override void aedq(XrefTableWriter writer)
    {
        // The dictionary is written first because it refers to widthWriter.dhn() and
        // contentStream.dhn(), the objects that are written right after it.
        this.WriteFontDictionary(writer);
        this.widthWriter.WriteTo(writer);
        this.WriteCMap(writer);
    }

    internal override string __n5f9c4ab08cac7457e9111a30()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append(LanvoDex.Annotations.Pdf3DActivation.b("", 0));
        // Every character of the formatted text is shifted up by 0x11 before it is appended; the
        // prefix added just above is not shifted.
        string text = string.Format(LanvoDex.Annotations.Pdf3DActivation.b("", 0), this.dhm());
        for (int i = 0; i < text.Length; i++)
        {
            stringBuilder.Append((char)(text[i] + '\u0011'));
        }

        return stringBuilder.ToString();
    }

    private void WriteFontDictionary(XrefTableWriter writer)
    {
        // The offset is recorded before any of this object's dictionary is written.
        writer.RecordOffset(this);
        writer.qhq();
        writer.qhp(LanvoDex.Annotations.Pdf3DActivation.b("", 7), LanvoDex.Annotations.Pdf3DActivation.b("", 7));
        writer.qhp(LanvoDex.Annotations.Pdf3DActivation.b("", 7), LanvoDex.Annotations.Pdf3DActivation.b("", 7));
        writer.qhp(LanvoDex.Annotations.Pdf3DActivation.b("", 7), LanvoDex.Annotations.Pdf3DActivation.b("", 7));
        writer.qhp(LanvoDex.Annotations.Pdf3DActivation.b("", 7), string.Format(LanvoDex.Annotations.Pdf3DActivation.b("", 7), this.fontName));
        writer.qhp(LanvoDex.Annotations.Pdf3DActivation.b("", 7), string.Format(LanvoDex.Annotations.Pdf3DActivation.b("", 7), this.widthWriter.dhn()));
        writer.qhp(LanvoDex.Annotations.Pdf3DActivation.b("", 7), this.contentStream.dhn());
        writer.qho();
        writer.WriteHeader();
    }

    private void WriteCMap(XrefTableWriter writer)
    {
        this.contentStream.dhx(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
        this.contentStream.dhx(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
        this.contentStream.dhx(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
        this.contentStream.dhx(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
        this.contentStream.dhx(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
        this.contentStream.dhx(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
        this.contentStream.dhx(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
        this.contentStream.dhx(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
        this.contentStream.dhx(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
        this.contentStream.dhx(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
        this.contentStream.dhx(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
        this.contentStream.dhx(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
        this.contentStream.dhx(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
        // The per-code entries go between the fixed leading and trailing lines; the last call
        // passes the finished stream to the writer.
        this.WriteCodeMappings();
        this.contentStream.dhx(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
        this.contentStream.dhx(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
        this.contentStream.dhx(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
        this.contentStream.dhx(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
        this.contentStream.__nb17ef6d19c7a5b1ee83b907c(writer);
    }

    private void WriteCodeMappings()
    {
        CachedTable table = this.InvertCodeMap();
        // The entry count is written before the entries, taken from the same inverted table that
        // the loop reads.
        this.contentStream.dhy(LanvoDex.Annotations.Pdf3DActivation.b("", 18), table.lvf());
        for (int i = 0; i < table.lvf(); i++)
        {
            int code = table.lvd(i);
            int character = (int)table.lvm(i);
            this.contentStream.dhy(LanvoDex.Annotations.Pdf3DActivation.b("", 18), code, character);
        }

        this.contentStream.dhx(LanvoDex.Annotations.Pdf3DActivation.b("", 18));
    }

    private CachedTable InvertCodeMap()
    {
        // The result is keyed by code and holds the character, the reverse of codeMap.
        CachedTable table = new CachedTable();
        for (int i = 0; i < this.codeMap.lvf(); i++)
        {
            int character = this.codeMap.lvd(i);
            int code = (int)this.codeMap.lvm(i);
            table.lvi(code, character);
        }

        return table;
    }

    protected override void aedr()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        // The name is dhk, the text from FontMetrics.uxk() and at most one suffix chosen by liy()
        // and lix(); when both are false, no suffix is added.
        stringBuilder.Append(this.dhk);
        stringBuilder.Append(LanvoDex.Annotations.Pdf3DActivation.b("", 12));
        stringBuilder.Append(this.FontMetrics.uxk());
        if (this.liy() && this.lix())
        {
            stringBuilder.Append(LanvoDex.Annotations.Pdf3DActivation.b("", 12));
        }
        else if (this.liy())
        {
            stringBuilder.Append(LanvoDex.Annotations.Pdf3DActivation.b("", 12));
        }
        else if (this.lix())
        {
            stringBuilder.Append(LanvoDex.Annotations.Pdf3DActivation.b("", 12));
        }

        this.fontName = stringBuilder.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool aeds()
    {
        // Returns true on every call, with no dependence on state.
        return true;
    }
}
