internal partial class StyledFont : FontBase {
    /// <summary>
    /// Both maps are seeded with 0 mapped to 0, so character 0 and glyph index 0 hold code 0, and
    /// glyphCodes already holds an entry before any text is encoded.
    /// </summary>
    public StyledFont(PdfDocument document, string name, System.Drawing.FontStyle style) : base(document, name, style, true) {
        charCodes = new BitWriter();
        glyphCodes = new BitWriter();
        descriptor = new PageInfoElement(document, this);
        toUnicodeStream = new ContentBase(document, false);
        glyphCodes.SetValue(0, 0);
        charCodes.SetValue(0, 0);
    }

    /// <summary>
    /// Encodes each character as a two-byte big-endian code, filling charCodes and glyphCodes as it
    /// goes. It must therefore run before Export for the font and the ToUnicode map to cover the
    /// text. Empty text gives an empty array. For example, code 300 becomes bytes 0x01 and 0x2C.
    /// </summary>
    public byte[] EncodeString(string text) {
        byte[] result = new byte[text.Length * 2];
        int offset = 0;
        for (int i = 0; i < text.Length; i++) {
            char ch = text[i];
            object mapped = charCodes.GetValue(ch);
            int code;
            if (mapped != null) {
                code = (int)mapped;
            } else {
                // When the character is not yet cached, its glyph index is looked up. Characters
                // that share a glyph reuse that glyph's code, and the code is cached in charCodes
                // for next time.
                int glyphIndex = fontProgram.GetGlyphIndex(ch);
                mapped = glyphCodes.GetValue(glyphIndex);
                if (mapped != null) {
                    code = (int)mapped;
                    charCodes.SetValue(ch, code);
                } else {
                    // A new glyph takes the current glyph count as its code, so codes are handed
                    // out in order of first use.
                    code = glyphCodes.Count();
                    glyphCodes.SetValue(glyphIndex, code);
                    charCodes.SetValue(ch, code);
                }
            }
            // Only the low 16 bits of the code are kept across the two bytes.
            result[offset++] = (byte)((code >> 8) & 0xFF);
            result[offset++] = (byte)(code & 0xFF);
        }
        return result;
    }

    /// <summary>
    /// Nothing is written unless a fontStreamWriter delegate is set. The delegate receives the font
    /// program and the glyph map built by EncodeString.
    /// </summary>
    public override void WriteToStream(System.IO.Stream stream) {
        if (fontStreamWriter != null) {
            fontStreamWriter(fontProgram, glyphCodes, stream);
        }
    }

    /// <summary>
    /// Builds one entry per charCodes pair, in index order, with its code and the glyph width
    /// converted through ConvertWidth. The seeded character 0 is included.
    /// </summary>
    internal override string ToText() {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int key = 16;
        builder.Append(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        for (int i = 0; i < charCodes.Count(); i++) {
            char ch = (char)charCodes.GetKeyAt(i);
            int code = (int)charCodes.GetValueAt(i);
            GlyphInfo glyph = fontProgram.GetGlyphTable().GetGlyph(ch);
            int width = ConvertWidth(glyph.Width());
            string entry = code.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + LanvoDex.ColorSpace.PdfICCColor.b("", key) + width.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + LanvoDex.ColorSpace.PdfICCColor.b("", key);
            builder.Append(entry);
        }
        builder.Append(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        return builder.ToString();
    }

    /// <summary>
    /// The font dictionary is written first, and it refers to the descriptor and the ToUnicode
    /// stream through GetReference before either is rendered.
    /// </summary>
    public override void Export(PdfWriter writer) {
        WriteFontDictionary(writer);
        descriptor.Render(writer);
        WriteToUnicodeMap(writer);
    }

    /// <summary>
    /// Shifts every character of the formatted identifier up by 17, so the digit 0 (code 48)
    /// becomes A (code 65).
    /// </summary>
    internal override string FormatValue() {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int key = 9;
        builder.Append(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        string formatted = string.Format(LanvoDex.ColorSpace.PdfICCColor.b("", key), GetIdentifier());
        for (int i = 0; i < formatted.Length; i++) {
            builder.Append((char)(formatted[i] + 17));
        }
        return builder.ToString();
    }

    private void WriteFontDictionary(PdfWriter writer) {
        int key = 18;
        writer.BeginObject(this);
        writer.BeginDictionary();
        writer.WriteEntry(LanvoDex.ColorSpace.PdfICCColor.b("", key), LanvoDex.ColorSpace.PdfICCColor.b("", key));
        writer.WriteEntry(LanvoDex.ColorSpace.PdfICCColor.b("", key), LanvoDex.ColorSpace.PdfICCColor.b("", key));
        writer.WriteEntry(LanvoDex.ColorSpace.PdfICCColor.b("", key), LanvoDex.ColorSpace.PdfICCColor.b("", key));
        writer.WriteEntry(LanvoDex.ColorSpace.PdfICCColor.b("", key), string.Format(LanvoDex.ColorSpace.PdfICCColor.b("", key), baseFontName));
        writer.WriteEntry(LanvoDex.ColorSpace.PdfICCColor.b("", key), string.Format(LanvoDex.ColorSpace.PdfICCColor.b("", key), descriptor.GetReference()));
        writer.WriteEntry(LanvoDex.ColorSpace.PdfICCColor.b("", key), toUnicodeStream.GetReference());
        writer.EndDictionary();
        writer.EndObject();
    }

    /// <summary>
    /// Lines are appended to toUnicodeStream, with the character mappings placed between the fixed
    /// opening and closing lines. The stream is rendered only after all lines are added.
    /// </summary>
    private void WriteToUnicodeMap(PdfWriter writer) {
        int key = 13;
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        WriteCharacterMappings();
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        toUnicodeStream.Render(writer);
    }

    /// <summary>
    /// Writes the pair count first, then one line per pair with the code and its character, read
    /// from a map keyed by code.
    /// </summary>
    private void WriteCharacterMappings() {
        int key = 16;
        BitWriter reverseMap = BuildReverseMap();
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key), reverseMap.Count());
        for (int i = 0; i < reverseMap.Count(); i++) {
            int code = reverseMap.GetKeyAt(i);
            int ch = (int)reverseMap.GetValueAt(i);
            toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key), code, ch);
        }
        toUnicodeStream.AppendLine(LanvoDex.ColorSpace.PdfICCColor.b("", key));
    }

    /// <summary>
    /// Swaps each charCodes pair so the map is keyed by code. Characters that share a glyph share a
    /// code, so Add can receive the same key more than once.
    /// </summary>
    private BitWriter BuildReverseMap() {
        BitWriter reverseMap = new BitWriter();
        for (int i = 0; i < charCodes.Count(); i++) {
            int ch = charCodes.GetKeyAt(i);
            int code = (int)charCodes.GetValueAt(i);
            reverseMap.Add(code, ch);
        }
        return reverseMap;
    }

    /// <summary>
    /// Builds baseFontName from the prefix, a separator and the font program's name, then one style
    /// suffix. Bold and italic together is tested first, so that case gets a single combined suffix
    /// rather than the bold one.
    /// </summary>
    protected override void BuildDescription() {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int key = 8;
        builder.Append(namePrefix);
        builder.Append(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        builder.Append(fontProgram.GetFontName());
        if (IsBold() && IsItalic()) {
            builder.Append(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        } else if (IsBold()) {
            builder.Append(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        } else if (IsItalic()) {
            builder.Append(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        }
        baseFontName = builder.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsEnabled() {
        return true;
    }
}
