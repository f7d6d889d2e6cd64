/*
 * Parses text-showing operands written as literal "(...)", hex "<...>" or array "[...]" strings,
 * turns their character codes into text, and measures the widths of the resulting glyphs. Decoding
 * picks one path from the partial class's shared state: CurrentFont and its Encoding,
 * GlyphNameMap, CharCodeMap and IsSymbolic. Initialize stores the document dictionary that
 * ResolveObject later reads. ParseOperand runs ResolveObject first and then applies a map.
 * MeasureGlyphWidths takes widths from GlyphWidths, from GDI+ measurement or from the font's glyph
 * advances, depending on the same flags.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General.Render.Font;

internal partial class FontCatalog
{
    #region Methods

    /// <summary>
    /// Only glyphId is read; contents is not used. The first character picks the syntax, so an
    /// empty glyphId throws, and any other first character returns an empty string. z returns the
    /// total array offset, ios holds each offset and sets holds each decoded segment.
    /// </summary>
    public string ParseTextSegment(string contents, string glyphId, out float z, out List<string> sets, out List<float> ios)
    {
        string builder = string.Empty;
        string content = glyphId;
        z = 0;
        sets = new List<string>();
        ios = new List<float>();
        char chr = content[0];
        switch (chr)
        {
            case '(':
                // Strips the outer delimiters, assuming the last character closes the first.
                content = content.Substring(1, content.Length - 2);
                builder = CollapseDuplicates(TranslateNameEscapes(content, false));
                break;
            case '[':
                content = content.Substring(1, content.Length - 2);
                // Each pass consumes one optional number plus the string after it. For example,
                // "-250(Ab)" adds 0.25 to z and "Ab" to sets.
                while (content.Length > 0)
                {
                    bool bHex = false;
                    int startIndex = content.IndexOf('(');
                    int startHex = content.IndexOf('<');
                    int endIndex = content.IndexOf(')');
                    // Hex is chosen when there is no "(" left or a "<" comes first. The loop ends
                    // only when neither kind of string remains.
                    if (startIndex < 0 || (startHex >= 0 && startHex < startIndex))
                    {
                        startIndex = content.IndexOf('<');
                        endIndex = content.IndexOf('>');
                        if (startIndex < 0)
                            break;
                        bHex = true;
                    }
                    else
                    {
                        // Skips a ")" preceded by a backslash, since that is an escaped
                        // parenthesis. It stops early if the text after it up to HEXIDECIMAL_CLOSE
                        // parses as a number, or if no later ")" exists.
                        while (endIndex > 0 && content[endIndex - 1] == '\\')
                        {
                            int endText = content.IndexOf(ConstantStrings.HEXIDECIMAL_CLOSE, endIndex);
                            float number = 0;
                            if (endText >= 0 && float.TryParse(content.Substring(endIndex + 1, endText - endIndex - 1), out number))
                                break;
                            if (content.IndexOf(')', endIndex + 1) < 0)
                                break;
                            endIndex = content.IndexOf(')', endIndex + 1);
                        }
                    }
                    string check = content.Substring(startIndex + 1, endIndex - startIndex - 1);
                    int nested = check.IndexOf('(');
                    // An unescaped "(" inside the segment means a nested pair, so the end moves to
                    // the next ")". If there is none, the end becomes the last character.
                    if (nested == 0 || (nested > 0 && check[nested - 1] != '\\'))
                    {
                        endIndex = content.IndexOf(')', endIndex + 1);
                        if (endIndex < 0)
                            endIndex = content.Length - 1;
                        check = content.Substring(startIndex + 1, endIndex - startIndex - 1);
                    }
                    if (startIndex > 0)
                    {
                        string value = content.Substring(0, startIndex);
                        float i = 0;
                        // Text before the string is parsed as an invariant-culture number in
                        // thousandths. It is negated, so -250 becomes +0.25. Text that does not
                        // parse is ignored.
                        if (float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out i))
                        {
                            z += -i / 1000;
                            ios.Add(-i / 1000);
                        }
                    }
                    if (bHex)
                    {
                        // The concatenated result is not passed through CollapseDuplicates, but
                        // each entry added to sets is.
                        builder += DecodeHexEscapes(check);
                        sets.Add(CollapseDuplicates(DecodeHexEscapes(check)));
                    }
                    else
                    {
                        builder += TranslateNameEscapes(check, false);
                        sets.Add(CollapseDuplicates(TranslateNameEscapes(check, false)));
                    }
                    // Drops everything through the closing delimiter so the next pass starts after
                    // it.
                    content = content.Substring(endIndex + 1, content.Length - endIndex - 1);
                }
                break;
            case '<':
                content = content.Substring(1, content.Length - 2);
                builder = CollapseDuplicates(DecodeHexEscapes(content));
                break;
        }
        return builder;
    }
    /// <summary>
    /// Stores the dictionary before LoadRules runs.
    /// </summary>
    internal void Initialize(PdfDictionary pdfDocument)
    {
        documentContext = pdfDocument;
        LoadRules();
    }

    internal string DecodeText(string text, string original)
    {
        // Type3 text is decoded through the font's encoding first. The checks below still run on
        // the decoded text.
        if (CurrentFont != null && CurrentFont.Subtype == ConstantStrings.TYPE_TYPE3)
        {
            text = CurrentFont.Encoding.GetDecodeString(CurrentFont, text);
        }
        // Checks run in a fixed order of priority. A glyph-name map wins when there is no current
        // font; otherwise a non-empty CharCodeMap wins over GlyphNameMap.
        if (CurrentFont == null && GlyphNameMap != null && GlyphNameMap.Count > 0)
        {
            if (IsSymbolic)
                return TranslateEscapes(text);
            return ResolveEscapes(text, true);
        }
        if (CharCodeMap != null && CharCodeMap.Count > 0)
        {
            text = ReplaceSpecialCharacters(text, true);
            // If replacement removes everything, the raw original is tried again with the second
            // argument set to false.
            if (text.Length == 0 && original.Length > 0)
                text = ReplaceSpecialCharacters(original, false);
            return text;
        }
        if (GlyphNameMap != null && GlyphNameMap.Count > 0)
        {
            if (IsSymbolic)
                return TranslateEscapes(text);
            return ResolveEscapes(text, true);
        }
        // The encoding fallback is reached only when neither map has entries.
        if (CurrentFont != null && CurrentFont.Encoding != null && CurrentFont.Subtype != ConstantStrings.TYPE_TYPE3)
        {
            text = CurrentFont.Encoding.GetDecodeString(CurrentFont, text);
        }
        return text;
    }
    /// <summary>
    /// Returns one width per character, or an empty list when glyph lookup fails. numSize is used
    /// as an absolute value, so a negative value cannot flip widths.
    /// </summary>
    public List<float> MeasureGlyphWidths(string text, string encodeText, float fontSize, float numSize)
    {
        int index;

        List<float> arrayWidths = new List<float>();
        numSize = Math.Abs(numSize);
        bool spare = false;
        if (this.GlyphWidths != null)
        {
            // For example, a stored width of 0.5 with fontSize 12 and numSize -1 gives 6.
            for (index = 0; index < text.Length; index++)
            {
                float n = GetGlyphWidth(text[index]);
                // For symbolic fonts, one zero or negative width discards the whole table.
                // Non-symbolic fonts always return here, so the GDI+ path below runs only when
                // GlyphWidths is null.
                if (n <= 0 && IsSymbolic)
                {
                    spare = true;
                    break;
                }
                arrayWidths.Add(n * fontSize * numSize);
            }
            if (!spare)
                return arrayWidths;
            arrayWidths.Clear();
        }
        if (!IsSymbolic)
        {
            Font z = ConvertTYpe1ToSystemFont(fontSize);
            // A 1x1 bitmap is only a surface for a Graphics object to measure on. Widths come from
            // encodeText rather than text, and numSize is not applied.
            Bitmap bitmap1 = new Bitmap(1, 1);
            try
            {
                Graphics graphics1 = Graphics.FromImage(bitmap1);
                try
                {
                    string s = encodeText;
                    for (index = 0; index < s.Length; index++)
                    {
                        char c = s[index];
                        float z2 = graphics1.MeasureString(c.ToString(), z, PointF.Empty, new StringFormat()).Width;
                        arrayWidths.Add(z2);
                    }
                }
                finally { if (graphics1 != null) graphics1.Dispose(); }
            }
            finally { if (bitmap1 != null) bitmap1.Dispose(); }
            return arrayWidths;
        }
        IList<PDFGlyph> glyphs = null;
        try
        {
            // An ArgumentOutOfRangeException from glyph lookup yields an empty list, because
            // earlier widths were cleared.
            glyphs = CurrentFont.GetGlyphs(CollapseDuplicates(text));
        }
        catch (ArgumentOutOfRangeException)
        {
            return arrayWidths;
        }
        foreach (var glyph in glyphs)
        {
            float width = glyph.Advance.X;
            // A zero advance is replaced by 1 before scaling, so no glyph measures as zero width.
            float t2 = (width == 0) ? 1 : width;
            t2 *= fontSize;
            t2 *= numSize;
            arrayWidths.Add(t2);
        }
        return arrayWidths;
    }
    /// <summary>
    /// Applies the same priority order as the two-argument overload, but as exclusive branches.
    /// When no map has entries it falls back to MapCharacters instead of the font encoding, then
    /// optionally calls EncodeText.
    /// </summary>
    internal string DecodeText(string text, string original, bool encode)
    {
        if (CurrentFont != null && CurrentFont.Subtype == ConstantStrings.TYPE_TYPE3)
        {
            text = CurrentFont.Encoding.GetDecodeString(CurrentFont, text);
        }
        if (CurrentFont == null && GlyphNameMap != null && GlyphNameMap.Count > 0)
        {
            if (IsSymbolic)
                text = TranslateEscapes(text);
            else
                text = ResolveEscapes(text, true);
        }
        else if (CharCodeMap != null && CharCodeMap.Count > 0)
        {
            text = ReplaceSpecialCharacters(text, true);
            if (text.Length == 0 && original.Length > 0)
                text = ReplaceSpecialCharacters(original, false);
        }
        else if (GlyphNameMap != null && GlyphNameMap.Count > 0)
        {
            if (IsSymbolic)
                text = TranslateEscapes(text);
            else
                text = ResolveEscapes(text, true);
        }
        else
        {
            text = MapCharacters(text);
        }
        if (encode)
            text = EncodeText(text);
        return text;
    }
    /// <summary>
    /// Rewrites the text only when no current font is set and the document entries match the
    /// expected names. Otherwise it returns the text after the Type3 step unchanged.
    /// </summary>
    internal string ResolveObject(string text, string original, bool encode)
    {
        if (CurrentFont != null && CurrentFont.Subtype == ConstantStrings.TYPE_TYPE3)
        {
            text = CurrentFont.Encoding.GetDecodeString(CurrentFont, text);
        }
        if (CurrentFont != null)
            return text;
        string encoding = "";
        if (documentContext.ContainsKey2("[unreadable-key-1]"))
        {
            encoding = (documentContext.GetObject("[unreadable-key-2]") as PdfName).GetValue();
        }
        if (encoding != "[unreadable-value-1]")
            return text;
        PdfObject entry = documentContext.GetObject("[unreadable-key-3]");
        if (!(entry is PdfName))
            return text;
        string value = (entry as PdfName).GetValue();
        if (value != "[unreadable-value-2]" && value != "[unreadable-value-3]")
            return text;
        string source = text;
        text = string.Empty;
        for (int index = 0; index < source.Length; index++)
        {
            char code = source[index];
            if (index < source.Length - 1)
            {
                code <<= 8;
                code = (char)(code | (source[++index] & 255));
            }
            text += code.ToString();
        }
        return text;
    }
    /// <summary>
    /// ResolveObject always runs first. GlyphNameMap is checked before CharCodeMap here, which
    /// reverses the order used when a font is present in DecodeText.
    /// </summary>
    internal string ParseOperand(string text, string original, bool encode)
    {
        text = ResolveObject(text, original, encode);
        if (GlyphNameMap != null && GlyphNameMap.Count > 0)
        {
            text = DecodeText(text);
        }
        else if (CharCodeMap != null && CharCodeMap.Count > 0)
        {
            text = ReplaceSpecialCharactersEscaped(text, true);
            if (text.Length == 0 && original.Length > 0)
                text = ReplaceSpecialCharactersEscaped(original, false);
        }
        else
        {
            text = MapCharacters(text);
        }
        // EncodeText runs only for symbolic fonts, even when encode is true.
        if (encode && IsSymbolic)
            text = EncodeText(text);
        return text;
    }
    internal char ReadCharCode(string code)
    {
        char result = '\0';
        if (code.Length == 1)
            return code[0];
        if (code.Length > 1)
        {
            for (int index = 0; index < code.Length; index++)
            {
                int value = (code[index] & 255) << 8 * (code.Length - index - 1);
                if (value > 65535)
                    value = 0;
                result |= Convert.ToChar(value);
            }
        }
        return result;
    }

    #endregion
}
