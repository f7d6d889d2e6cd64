/*
 * Extracts readable text from a content stream in two passes. The first pass resolves each font
 * reference through the document's cross table, reads the font's character-map stream, and builds
 * two lists per font: the raw hex tokens and a code-to-Unicode dictionary. The second pass walks
 * the content bytes one at a time and keeps a sliding window of the latest characters, which
 * MatchesAny tests against operator markers to select fonts, open and close text objects, add line
 * breaks and flush buffered literal bytes. Hex and literal strings are decoded through the
 * per-font tables, and the decoded pieces are concatenated into the result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LanvoDex;

internal partial class CMapDecoder
{
    /// <summary>
    /// Decodes the text of a content stream with the character maps of the given fonts.
    /// </summary>
    /// <param name="data">Content stream bytes</param>
    /// <param name="page">Page that owns the content</param>
    /// <param name="fontNames">Font resource names</param>
    /// <param name="fontRefs">Font references, in the order of the names</param>
    /// <returns>Decoded text</returns>
    internal static string DecodeCMapText(byte[] data, PdfPageBase page, List<PdfName2> fontNames, List<PdfObject2> fontRefs)
    {
        // A null name list returns an empty string before anything is resolved, so fontRefs is
        // never touched in that case.
        if (fontNames == null)
        {
            return "";
        }

        // skipNext is cleared by every marker and line-break branch below. While it is false, the
        // first printable character reached inside a literal only sets it and is not emitted.
        bool skipNext = false;
        // Each list gets an entry only for a font that has the matching reference, so a font
        // without a map stream adds nothing to codeTables or unicodeMaps. Later lookups guard on
        // Count before indexing.
        List<PdfArray> widthArrays = new List<PdfArray>();
        List<List<string>> codeTables = new List<List<string>>();
        List<Dictionary<double, double>> unicodeMaps = new List<Dictionary<double, double>>();
        ObjectResolver resolver = null;
        // A widget page is tested first so the cast reaches its own Document. Any other non-null
        // page uses its Document directly, and a null page leaves resolver null.
        if (page is PdfPageWidget)
        {
            resolver = (page as PdfPageWidget).Document.CrossTable;
        }
        else if (page != null)
        {
            resolver = page.Document.CrossTable;
        }

        for (int f = 0; f < fontNames.Count; f++)
        {
            // fontRefs is read by the same index as fontNames, so both lists must be in the same
            // order and fontRefs must be at least as long.
            PdfReference fontRef = fontRefs[f] as PdfReference;
            PdfDictionary font = resolver.Resolve(fontRef) as PdfDictionary;
            // The optional descendant dictionary only supplies the array that is collected into
            // widthArrays.
            PdfReference descendantRef = font.GetValue("") as PdfReference;
            if (descendantRef != null)
            {
                PdfDictionary descendant = resolver.Resolve(descendantRef) as PdfDictionary;
                PdfArray array = descendant.GetValue("") as PdfArray;
                widthArrays.Add(array);
            }

            // A font with no map reference is skipped without adding entries to codeTables or
            // unicodeMaps.
            PdfReference cmapRef = font.GetValue("") as PdfReference;
            if (cmapRef == null)
            {
                continue;
            }

            PdfStream stream = resolver.Resolve(cmapRef) as PdfStream;
            stream.WriteObjectTree();
            byte[] bytes = stream.GetBytes();
            // The map stream is read as UTF-8 text so the section markers and the angle-bracket
            // tokens can be found with string searches.
            string content = Encoding.UTF8.GetString(bytes, 0, bytes.Length);

            int start = content.IndexOf("");
            int end = content.IndexOf("");
            // The second marker pair is tried only when neither marker of the first pair occurs
            // anywhere in the stream.
            if (start < 0 && end < 0)
            {
                start = content.IndexOf("");
                end = content.IndexOf("");
            }
            int altStart = content.IndexOf("");
            int altEnd = content.IndexOf("");
            if (altStart < 0 && altEnd < 0)
            {
                altStart = content.IndexOf("");
                altEnd = content.IndexOf("");
            }
            // The alternate pair replaces the first one only when its start is found at an index
            // above zero, so a match at index 0 is ignored.
            if (altStart > 0)
            {
                start = altStart;
                end = altEnd;
            }

            // The section starts 11 characters after the start marker and ends just before the end
            // marker.
            string section = content.Substring(start + 11, end - start - 11);
            List<string> tokens = new List<string>();
            string rest = section;
            int open = 0;
            int close = 0;
            Dictionary<double, double> mapping = new Dictionary<double, double>();
            // Each pass cuts out the next <...> group and drops everything up to its '>', so
            // tokens keep stream order. For example, "<01> <0041>" gives the tokens 01 and 0041.
            // The loop stops at the first '<' with no later '>'.
            while (open >= 0)
            {
                open = rest.IndexOf('<');
                close = open >= 0 ? rest.IndexOf('>', open) : -1;
                if (open >= 0 && close >= 0)
                {
                    tokens.Add(rest.Substring(open + 1, close - 1 - open));
                    rest = rest.Substring(close + 1, rest.Length - 1 - close);
                }
                else
                {
                    break;
                }
            }

            // The tokens are probed in steps of three for a triple whose first two tokens differ
            // as strings while the first and third have the same hex value. For example, 20, 7E,
            // 20 sets ranges. One such triple switches the whole table to triple reading.
            bool ranges = false;
            for (int k = 0; k < tokens.Count; k += 3)
            {
                if (k + 2 < tokens.Count && tokens[k] != tokens[k + 1]
                    && long.Parse(tokens[k], NumberStyles.HexNumber) == long.Parse(tokens[k + 2], NumberStyles.HexNumber))
                {
                    ranges = true;
                    break;
                }
            }

            // In range mode each triple maps only its first code to its third, without filling in
            // the codes between them. Otherwise tokens are read as pairs, except that two equal
            // adjacent tokens followed by a third are read as a triple. For example, 41, 41, 0061
            // maps 0x41 to 0x61. A repeated source code makes Dictionary.Add throw, and this pass
            // is outside the try block.
            int index = 0;
            while (index < tokens.Count - 1)
            {
                if (ranges)
                {
                    if (index + 2 >= tokens.Count)
                    {
                        break;
                    }
                    mapping.Add(long.Parse(tokens[index], NumberStyles.HexNumber), long.Parse(tokens[index + 2], NumberStyles.HexNumber));
                    index += 3;
                }
                else if (tokens[index] != tokens[index + 1] || index + 2 >= tokens.Count)
                {
                    mapping.Add(long.Parse(tokens[index], NumberStyles.HexNumber), long.Parse(tokens[index + 1], NumberStyles.HexNumber));
                    index += 2;
                }
                else
                {
                    mapping.Add(long.Parse(tokens[index], NumberStyles.HexNumber), long.Parse(tokens[index + 2], NumberStyles.HexNumber));
                    index += 3;
                }
            }

            // The mapping and the token list are appended together, so both lists share one index
            // per font that has a map.
            unicodeMaps.Add(mapping);
            codeTables.Add(tokens);
        }

        // The font tables are built before this check, so an empty stream still resolves every
        // font.
        if (data == null || data.Length == 0)
        {
            return "";
        }

        string text = string.Empty;
        // Any exception during the scan discards the text gathered so far and returns an empty
        // string.
        try
        {
            // The window starts filled with spaces so the first marker tests compare against
            // blanks rather than '\0' characters.
            char[] window = new char[WindowLength];
            for (int k = 0; k < WindowLength; k++)
            {
                window[k] = ' ';
            }

            // state is 0 outside a string and 1 inside a hex or literal string. pending holds a
            // half-read code between characters. shortHex stays true for the rest of the scan once
            // a hex string of three or fewer digits is seen.
            bool inTextObject = false;
            bool escaped = false;
            int state = 0;
            bool inLiteral = false;
            string currentFont = null;
            string pending = string.Empty;
            string fontType = string.Empty;
            int fontIndex = 0;
            List<byte> literalBytes = new List<byte>();
            bool shortHex = false;
            PdfDictionary fontDict = null;
            UTF8Encoding utf8 = new UTF8Encoding();

            for (int pos = 0; pos < data.Length; pos++)
            {
                // Each byte becomes the char with the same value, so bytes 128 to 255 become
                // Latin-1 code points and are not read as UTF-8.
                char current = (char)data[pos];

                // The window does not yet contain the current byte, so markers are matched against
                // the characters before it.
                if (MatchesAny(new string[] { "" }, window))
                {
                    currentFont = ExtractFontName(window);
                }

                // Literal bytes buffered for one font type are flushed here. Everything from the
                // last ')' (byte 41) onward is cut off, and the rest is decoded both as UTF-16BE
                // and as ASCII. The UTF-16 reading is kept only if every char maps. For example,
                // 00 41 29 becomes "A", which gives "a" if the map sends 0x41 to 0x61. Otherwise
                // only the mappable ASCII chars are kept.
                if (MatchesAny(new string[] { "", "", "", "", "" }, window))
                {
                    if (literalBytes.Count > 0 && literalBytes.Contains((byte)41))
                    {
                        string decoded = string.Empty;
                        int closeIndex = literalBytes.LastIndexOf((byte)41);
                        literalBytes.RemoveRange(closeIndex, literalBytes.Count - closeIndex);
                        string unicodeText = Encoding.BigEndianUnicode.GetString(literalBytes.ToArray());
                        string asciiText = Encoding.ASCII.GetString(literalBytes.ToArray());
                        int matched = 0;
                        foreach (char c in unicodeText)
                        {
                            if (unicodeMaps.Count > fontIndex && unicodeMaps[fontIndex].ContainsKey(c))
                            {
                                matched++;
                                decoded += ((char)(ushort)unicodeMaps[fontIndex][c]).ToString();
                            }
                        }
                        literalBytes.Clear();
                        if (matched != unicodeText.Length)
                        {
                            decoded = "";
                            foreach (char c in asciiText)
                            {
                                if (unicodeMaps.Count > fontIndex && unicodeMaps[fontIndex].ContainsKey(c))
                                {
                                    decoded += ((char)(ushort)unicodeMaps[fontIndex][c]).ToString();
                                }
                            }
                        }
                        text += decoded;
                    }
                    else
                    {
                        // A buffer without a ')' is dropped without producing text.
                        literalBytes.Clear();
                    }
                    state = 0;
                    skipNext = false;
                }

                if (inTextObject)
                {
                    // Inside a text object, a font can be selected only while no string is open
                    // and neither exclusion marker matches.
                    if (state == 0 && !MatchesAny(new string[] { "", "" }, window) && MatchesAny(new string[] { "" }, window))
                    {
                        currentFont = ExtractFontName(window);
                    }

                    // The closing marker is honoured only outside a string.
                    if (state == 0 && MatchesAny(new string[] { "" }, window))
                    {
                        inTextObject = false;
                        text += "";
                    }
                    else if (current == '<' && state == 0 && !escaped)
                    {
                        if (!inLiteral)
                        {
                            state = 1;
                            int end = pos;
                            while (end < data.Length - 1 && data[end] != '>')
                            {
                                end++;
                            }
                            if (end < data.Length - 1)
                            {
                                // hexBytes holds only the digits between the brackets. For
                                // "<0041>" at position p, end is p+5 and length is 4.
                                byte[] hexBytes = new byte[end - pos - 1];
                                for (int k = pos + 1, n = 0; k < end; k++, n++)
                                {
                                    hexBytes[n] = data[k];
                                }

                                int length = end - pos - 1;
                                byte[] chunk = new byte[length];
                                int filled = 0;
                                // A string of three or fewer digits reads only its first two
                                // digits. The matching token is found in the first font's code
                                // table, and the token after it is emitted as a char. For example,
                                // "<41>" with table 41, 0061 gives 'a'. A missing key makes
                                // IndexOf return -1, so token 0 is used. A single digit has no
                                // second byte and throws.
                                if (length <= 3)
                                {
                                    shortHex = true;
                                    for (int k = 0; k < 2; k++)
                                    {
                                        chunk[filled] = hexBytes[k];
                                        if (filled == 1)
                                        {
                                            char[] pair = utf8.GetString(chunk).ToCharArray();
                                            string key = pair[0].ToString() + pair[1];
                                            int found = codeTables[0].IndexOf(key) + 1;
                                            text += (char)long.Parse(codeTables[0][found], NumberStyles.HexNumber);
                                            filled = 0;
                                        }
                                        else
                                        {
                                            filled++;
                                        }
                                    }
                                }
                                else
                                {
                                    // Longer strings are read in groups of four digits, and each
                                    // group is parsed as one hex code. For example, 0041 then 0042
                                    // in "<00410042>" give "AB". Once shortHex has been set, the
                                    // whole run is instead split into digit pairs, and each pair
                                    // is looked up in the first font's table.
                                    for (int k = 0; k < length; k++)
                                    {
                                        chunk[filled] = hexBytes[k];
                                        string chunkText = utf8.GetString(chunk);
                                        if (shortHex && filled == length - 1)
                                        {
                                            char[] digits = chunkText.ToCharArray();
                                            int digit = 0;
                                            for (int r = 0; r < length / 2; r++)
                                            {
                                                string key = digits[digit].ToString() + digits[digit + 1];
                                                digit += 2;
                                                int found = codeTables[0].IndexOf(key) + 1;
                                                text += (char)long.Parse(codeTables[0][found], NumberStyles.HexNumber);
                                            }
                                            filled = 0;
                                        }
                                        else if (filled == 3 && !shortHex)
                                        {
                                            text += (char)long.Parse(chunkText, NumberStyles.HexNumber);
                                            filled = 0;
                                        }
                                        else
                                        {
                                            filled++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A '(' outside a string opens a literal. The same '(' then falls through
                        // to the printable branch below in this iteration.
                        if (current == '(' && state == 0 && !escaped)
                        {
                            state = 1;
                            inLiteral = true;
                        }
                        else if (MatchesAny(new string[] { "", "", "" }, window))
                        {
                            text += Environment.NewLine;
                            skipNext = false;
                        }
                        else if (MatchesAny(new string[] { "" }, window))
                        {
                            text += Environment.NewLine;
                            skipNext = false;
                        }
                        else if (MatchesAny(new string[] { "" }, window))
                        {
                            state = 0;
                            skipNext = false;
                        }

                        // A ')' closes the literal only when no bytes are buffered. Otherwise it
                        // is buffered and later trimmed by the flush.
                        if (current == ')' && state == 1 && !escaped && literalBytes.Count <= 0)
                        {
                            state = 0;
                            skipNext = false;
                        }

                        // A '>' ends a hex string and drops any half-read code. Inside a literal
                        // it changes nothing.
                        if (current == '>' && state == 1 && !escaped)
                        {
                            if (!inLiteral)
                            {
                                state = 0;
                                pending = string.Empty;
                            }
                        }
                        else if (state == 1)
                        {
                            if (current == '\\' && !escaped)
                            {
                                escaped = true;
                            }
                            else if ((current >= ' ' && current <= '~') || (current >= 128 && current < 255))
                            {
                                // fontIndex is found by comparing the key built from currentFont
                                // with each resource name. When nothing matches, the index from
                                // the previous character stays.
                                string fontKey = "" + currentFont;
                                for (int k = 0; k < fontNames.Count; k++)
                                {
                                    if (fontKey.Equals(fontNames[k].ToString()))
                                    {
                                        fontIndex = k;
                                        break;
                                    }
                                }

                                // The font object is looked up again for every character, both for
                                // its type string and for the key test below.
                                fontType = ((fontRefs[fontIndex] as PdfReference).GetObject() as PdfDictionary).GetValue("").ToString();
                                fontDict = (fontRefs[fontIndex] as PdfReference).GetObject() as PdfDictionary;
                                // Character translation through the token table runs only for
                                // fonts that have the tested key and a code table at this index.
                                if (fontDict.HasKey("") && codeTables.Count > fontIndex)
                                {
                                    List<string> codes = codeTables[fontIndex];
                                    char[] sources = new char[codes.Count];
                                    char[] targets = new char[codes.Count];
                                    if (!inLiteral)
                                    {
                                        for (int k = 0, n = 0; k < codes.Count; k += 2, n++)
                                        {
                                            sources[n] = HexToChar(codes[k]);
                                        }
                                        for (int k = 1, n = 0; k < codes.Count; k += 2, n++)
                                        {
                                            targets[n] = HexToChar(codes[k]);
                                        }
                                    }

                                    // The first character of a pair is stored as its mapped value,
                                    // and only if it is in the font's map. A second character
                                    // outside a literal completes the pair, which HexToChar turns
                                    // into a code that is looked up in sources.
                                    if (pending.Length == 0)
                                    {
                                        if (unicodeMaps[fontIndex].ContainsKey(current))
                                        {
                                            pending += ((char)(ushort)unicodeMaps[fontIndex][current]).ToString();
                                        }
                                    }
                                    else if (pending.Length == 1 && !inLiteral)
                                    {
                                        pending += current.ToString();
                                        current = HexToChar(pending);
                                        pending = string.Empty;
                                        for (int k = 0; k < sources.Length; k++)
                                        {
                                            if (current == sources[k])
                                            {
                                                current = targets[k];
                                                // A target of '\0' is not emitted, which also covers
                                                // the unfilled slots.
                                                if (current != 0)
                                                {
                                                    text += current.ToString();
                                                }
                                                break;
                                            }
                                        }
                                    }
                                }

                                // The first literal character after a reset is only recorded in
                                // skipNext, which drops the opening '('. After that, one font type
                                // buffers raw bytes for the flush above. Characters with no usable
                                // map are emitted as they are, and mapped characters are emitted
                                // through the font's dictionary.
                                if (inLiteral)
                                {
                                    if (!skipNext)
                                    {
                                        skipNext = true;
                                    }
                                    else if (fontType == "")
                                    {
                                        literalBytes.Add((byte)current);
                                    }
                                    else if (!fontDict.HasKey(""))
                                    {
                                        text += current.ToString();
                                    }
                                    else if (unicodeMaps.Count <= fontIndex)
                                    {
                                        text += current.ToString();
                                    }
                                    else if (!unicodeMaps[fontIndex].ContainsKey(current))
                                    {
                                        text += current.ToString();
                                    }
                                    else
                                    {
                                        text += ((char)(ushort)unicodeMaps[fontIndex][current]).ToString();
                                    }
                                }
                            }
                            else
                            {
                                // Bytes outside the printable ranges resolve the font in the same
                                // way but use the token table directly.
                                string fontKey = "" + currentFont;
                                for (int k = 0; k < fontNames.Count; k++)
                                {
                                    if (fontKey.Equals(fontNames[k].ToString()))
                                    {
                                        fontIndex = k;
                                        break;
                                    }
                                }

                                fontType = ((fontRefs[fontIndex] as PdfReference).GetObject() as PdfDictionary).GetValue("").ToString();
                                if (codeTables.Count > fontIndex)
                                {
                                    List<string> codes = codeTables[fontIndex];
                                    char[] sources = new char[codes.Count];
                                    char[] targets = new char[codes.Count];
                                    // Source codes come from the even tokens, as in the printable
                                    // branch.
                                    for (int k = 0, n = 0; k < codes.Count; k += 2, n++)
                                    {
                                        sources[n] = HexToChar(codes[k]);
                                    }

                                    // Targets skip any token shorter than four digits. When the
                                    // two tokens before one differ, the value and the value plus
                                    // one are both stored. For example, 01, 02, 0041 skips to 0041
                                    // at k=2 and stores only 'A'. If every remaining token is
                                    // shorter, the while loop runs past the list and throws.
                                    int next = 0;
                                    for (int k = 0; k < codes.Count; k += 2)
                                    {
                                        while (codes[k].Length < 4)
                                        {
                                            k++;
                                        }
                                        char value = HexToChar(codes[k]);
                                        if (k > 2 && codes[k - 1] != codes[k - 2])
                                        {
                                            targets[next] = value;
                                            targets[next + 1] = (char)(value + 1);
                                            next += 2;
                                        }
                                        else
                                        {
                                            targets[next] = value;
                                            next++;
                                        }
                                    }

                                    // Unlike the printable branch, the raw byte is stored here as
                                    // the first character of the pair.
                                    if (pending.Length == 0)
                                    {
                                        pending += current.ToString();
                                    }
                                    else if (pending.Length == 1 && !inLiteral)
                                    {
                                        pending += current.ToString();
                                        current = HexToChar(pending);
                                        pending = string.Empty;
                                        for (int k = 0; k < sources.Length; k++)
                                        {
                                            if (current == sources[k])
                                            {
                                                current = targets[k];
                                                if (current != 0)
                                                {
                                                    text += current.ToString();
                                                }
                                                break;
                                            }
                                        }
                                    }

                                    // Inside a literal, a byte either joins the flush buffer or is
                                    // used as a one-based index into targets. A zero byte would
                                    // index -1 and throw.
                                    if (inLiteral)
                                    {
                                        if (fontType == "")
                                        {
                                            literalBytes.Add((byte)current);
                                        }
                                        else if (current < targets.Length)
                                        {
                                            text += targets[current - 1].ToString();
                                        }
                                    }
                                }
                            }
                            // escaped is cleared after every character handled while a string is
                            // open, including the backslash that set it.
                            escaped = false;
                        }
                    }
                }

                // The window shifts only after the byte is processed, so each marker test sees the
                // bytes before the current one.
                for (int k = 0; k < WindowLength - 1; k++)
                {
                    window[k] = window[k + 1];
                }
                window[WindowLength - 1] = current;
                // The opening marker is tested after the shift, so the text object takes effect
                // from the next byte.
                if (!inTextObject && MatchesAny(new string[] { "" }, window))
                {
                    inTextObject = true;
                }
            }
        }
        catch
        {
            return "";
        }
        return text;
    }

    /// <summary>
    /// Gets the font name between the last '/' and the last font operator in the window.
    /// </summary>
    private static string ExtractFontName(char[] window)
    {
        // Both positions keep the last match in the window. slash ends on the last '/', and op
        // ends on the last 'T' followed by 'f'.
        int slash = 0;
        int op = 0;
        for (int k = 0; k < window.Length; k++)
        {
            if (window[k] == '/')
            {
                slash = k;
            }
            else if (window[k] == 'T' && window[k + 1] == 'f')
            {
                op = k;
            }
        }
        // The span after the slash, minus the character before the operator, is cut at its first
        // space. For example, "/F1 12 Tf" gives "F1 12 " and then "F1". A span without a space
        // makes Substring throw.
        string name = new string(window).Substring(slash + 1, op - 1 - slash);
        return name.Substring(0, name.IndexOf(' '));
    }

    /// <summary>
    /// Converts a hexadecimal code to a character.
    /// </summary>
    private static char HexToChar(string hex)
    {
        return (char)checked((int)Convert.ToUInt64(hex, 16));
    }
}
