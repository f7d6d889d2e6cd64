internal partial class Limits
{
    /// <summary>
    /// Turns a page content stream into text in two phases. First, each font's mapping stream is
    /// parsed into a token list and a code map. Then the content bytes are scanned one at a time
    /// through a sliding character window, and hex strings and parenthesized literals inside text
    /// sections are decoded through those maps. fontObjects is indexed in parallel with fontNames.
    /// Any exception in either phase makes the method return the same b(...) value as the
    /// null-fontNames case, and any partial text is discarded.
    /// </summary>
    internal static string ReadToUnicodeText(byte[] content, LanvoDex.PdfPageBase page, System.Collections.Generic.List<PdfName> fontNames, System.Collections.Generic.List<IPdfObject> fontObjects)
    {
        // mss is passed unchanged, with an empty string, to every PdfICCColor.b call in this
        // method, so each marker and fallback result comes from that one call shape.
        int mss = 10;
        // The null check runs before any parsing, so a null fontNames never reaches the loops.
        // fontObjects must hold at least fontNames.Count entries, or indexing throws and the catch
        // answers.
        if (fontNames == null)
        {
            return LanvoDex.ColorSpace.PdfICCColor.b("", mss);
        }
        // When false, the next printable literal character is consumed only to set this flag and
        // is not emitted. Several marker matches below reset it, so the first character after each
        // reset is skipped.
        bool started = false;
        System.Collections.Generic.List<PdfArray> descendantArrays = new System.Collections.Generic.List<PdfArray>();
        // Holds one list of raw tokens per font that has a mapping stream. Fonts skipped by the
        // continue add nothing, so later entries sit at lower positions than their index in
        // fontNames. Lookups guard this with Count checks.
        System.Collections.Generic.List<System.Collections.Generic.List<string>> codeTables = new System.Collections.Generic.List<System.Collections.Generic.List<string>>();
        // Holds one map per processed font, from a source code to a target code, both parsed from
        // hex and stored as doubles. It is filled in step with codeTables, so both lists always
        // have the same count.
        System.Collections.Generic.List<System.Collections.Generic.Dictionary<double, double>> codeMaps = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<double, double>>();
        PdfCrossTable crossTable = null;
        // The cross table comes from the widget's own document or from the page's document. With a
        // null page it stays null.
        if (page is LanvoDex.PdfPageWidget)
        {
            crossTable = (page as LanvoDex.PdfPageWidget).Document.CrossTable;
        }
        else if (page != null)
        {
            crossTable = page.Document.CrossTable;
        }

        string text = string.Empty;
        try
        {
            // Each font name is paired with the object at the same position in fontObjects, and
            // that object is resolved through the cross table with kju.
            for (int fontIndex = 0; fontIndex < fontNames.Count; fontIndex++)
            {
                FontResource font = fontObjects[fontIndex] as FontResource;
                PdfDictionary fontDictionary = crossTable.kju(font) as PdfDictionary;
                // The descendant entry is optional. When it resolves, its array is collected, and
                // fonts without it go on normally.
                FontResource descendant = fontDictionary.dsh(LanvoDex.ColorSpace.PdfICCColor.b("", mss)) as FontResource;
                if (descendant != null)
                {
                    PdfDictionary descendantDictionary = crossTable.kju(descendant) as PdfDictionary;
                    PdfArray descendantArray = descendantDictionary.dsh(LanvoDex.ColorSpace.PdfICCColor.b("", mss)) as PdfArray;
                    descendantArrays.Add(descendantArray);
                }
                // A font whose entry does not resolve to a FontResource is skipped, so it
                // contributes no token list and no code map.
                FontResource toUnicode = fontDictionary.dsh(LanvoDex.ColorSpace.PdfICCColor.b("", mss)) as FontResource;
                if (toUnicode == null)
                {
                    continue;
                }
                PdfStream cmapStream = crossTable.kju(toUnicode) as PdfStream;
                // dtl is called on the stream before dth reads its bytes. The two calls are kept
                // in that order.
                cmapStream.dtl();
                byte[] cmapBytes = cmapStream.dth();
                // The stream bytes are read as UTF-8, and all later searches work on this string.
                string cmapText = System.Text.Encoding.UTF8.GetString(cmapBytes, 0, cmapBytes.Length);
                // start and end come from one pair of markers. Only if both searches fail, leaving
                // both negative, is a second pair tried.
                int start = cmapText.IndexOf(LanvoDex.ColorSpace.PdfICCColor.b("", mss));
                int end = cmapText.IndexOf(LanvoDex.ColorSpace.PdfICCColor.b("", mss));
                if (start < 0 && end < 0)
                {
                    start = cmapText.IndexOf(LanvoDex.ColorSpace.PdfICCColor.b("", mss));
                    end = cmapText.IndexOf(LanvoDex.ColorSpace.PdfICCColor.b("", mss));
                }
                // A second marker pair is searched the same way. It replaces start and end only
                // when rangeStart is greater than zero, so a match at position 0 does not count.
                int rangeStart = cmapText.IndexOf(LanvoDex.ColorSpace.PdfICCColor.b("", mss));
                int rangeEnd = cmapText.IndexOf(LanvoDex.ColorSpace.PdfICCColor.b("", mss));
                if (rangeStart < 0 && rangeEnd < 0)
                {
                    rangeStart = cmapText.IndexOf(LanvoDex.ColorSpace.PdfICCColor.b("", mss));
                    rangeEnd = cmapText.IndexOf(LanvoDex.ColorSpace.PdfICCColor.b("", mss));
                }
                if (rangeStart > 0)
                {
                    start = rangeStart;
                    end = rangeEnd;
                }
                // The section begins 11 characters after start and ends just before end. If either
                // index is negative or end lies less than 11 characters past start, Substring
                // throws and the catch returns the fallback.
                string section = cmapText.Substring(start + 11, end - start - 11);
                System.Collections.Generic.List<string> entries = new System.Collections.Generic.List<string>();
                string rest = section;
                int open = 0;
                int close = 0;
                System.Collections.Generic.Dictionary<double, double> codeMap = new System.Collections.Generic.Dictionary<double, double>();
                // Each pass takes the text between the next '<' and the next '>' and drops
                // everything up to that '>'. For example, "<0003> <0041>" yields "0003" and then
                // "0041". The loop ends when either bracket is no longer found.
                while (open >= 0)
                {
                    open = rest.IndexOf('<');
                    close = rest.IndexOf('>');
                    if (open >= 0 && close >= 0)
                    {
                        entries.Add(rest.Substring(open + 1, close - 1 - open));
                        rest = rest.Substring(close + 1, rest.Length - 1 - close);
                    }
                    else
                    {
                        break;
                    }
                }

                // Tokens are scanned in groups of three. hasRange is set by the first group whose
                // first two tokens differ as strings and whose first and third tokens are equal as
                // hex numbers. For example, "0020","007E","0020" sets it.
                bool hasRange = false;
                for (int index = 0; index < entries.Count; index += 3)
                {
                    if (index + 2 < entries.Count
                        && entries[index] != entries[index + 1]
                        && long.Parse(entries[index], System.Globalization.NumberStyles.HexNumber) == long.Parse(entries[index + 2], System.Globalization.NumberStyles.HexNumber))
                    {
                        hasRange = true;
                        break;
                    }
                }

                // In range mode every triple maps its first token to its third and advances by 3.
                // Otherwise a pair whose tokens differ, or that has no third token, maps first to
                // second and advances by 2. A pair of equal tokens maps first to third and
                // advances by 3. For example, "0003","0041" maps 3 to 65. An odd trailing token is
                // never read, and a repeated key makes Dictionary.Add throw.
                int position = 0;
                while (position < entries.Count - 1)
                {
                    if (hasRange)
                    {
                        if (position + 2 >= entries.Count)
                        {
                            break;
                        }
                        codeMap.Add((double)long.Parse(entries[position], System.Globalization.NumberStyles.HexNumber), (double)long.Parse(entries[position + 2], System.Globalization.NumberStyles.HexNumber));
                        position += 3;
                    }
                    else if (entries[position] != entries[position + 1] || position + 2 >= entries.Count)
                    {
                        codeMap.Add((double)long.Parse(entries[position], System.Globalization.NumberStyles.HexNumber), (double)long.Parse(entries[position + 1], System.Globalization.NumberStyles.HexNumber));
                        position += 2;
                    }
                    else
                    {
                        codeMap.Add((double)long.Parse(entries[position], System.Globalization.NumberStyles.HexNumber), (double)long.Parse(entries[position + 2], System.Globalization.NumberStyles.HexNumber));
                        position += 3;
                    }
                }
                // The map and its token list are appended together, so a position in one list
                // refers to the same font in the other.
                codeMaps.Add(codeMap);
                codeTables.Add(entries);
            }

            // Empty or null content is checked only after every font has been parsed, so a parsing
            // exception still wins over this early return.
            if (content == null || content.Length == 0)
            {
                return LanvoDex.ColorSpace.PdfICCColor.b("", mss);
            }

            // state 0 means outside a string and 1 means inside one. literal marks that a '('
            // string was opened, and inText marks being inside a text section.
            bool inText = false;
            bool escaped = false;
            int state = 0;
            // The buffer keeps the most recent BufferLength characters and starts as spaces. It is
            // shifted only at the end of each iteration, so every marker check during an iteration
            // sees the characters before the current one.
            char[] buffer = new char[BufferLength];
            for (int fill = 0; fill < BufferLength; fill++)
            {
                buffer[fill] = ' ';
            }
            bool literal = false;
            string fontName = null;
            string hex = string.Empty;
            string encoding = string.Empty;
            int currentFont = 0;
            System.Collections.Generic.List<byte> literalBytes = new System.Collections.Generic.List<byte>();
            System.Collections.Generic.List<string> usedFonts = new System.Collections.Generic.List<string>();
            // Once a hex string of three or fewer digits has been seen, this flag stays set for
            // every later hex string in the stream.
            bool twoByteCodes = false;

            for (int offset = 0; offset < content.Length; offset++)
            {
                // Each byte is cast straight to a char, so values 0 to 255 become the matching
                // code points.
                char current = (char)content[offset];
                string[] markers = new string[1];
                markers[0] = LanvoDex.ColorSpace.PdfICCColor.b("", mss);
                // On a match, the font name is cut from the window. The last '/' and the last 'T'
                // followed by 'f' bound the operand, and the name is the text before its first
                // space. For example, "/F1 12 Tf" gives operand "F1 12 " and name "F1".
                if (MatchesAnySuffix(markers, buffer))
                {
                    int slashIndex = 0;
                    int operatorIndex = 0;
                    for (int k = 0; k < buffer.Length; k++)
                    {
                        if (buffer[k] == '/')
                        {
                            slashIndex = k;
                        }
                        else if (buffer[k] == 'T' && buffer[k + 1] == 'f')
                        {
                            operatorIndex = k;
                        }
                    }
                    string operand = new string(buffer).Substring(slashIndex + 1, operatorIndex - 1 - slashIndex);
                    fontName = operand.Substring(0, operand.IndexOf(' '));
                }

                markers = new string[5];
                markers[0] = LanvoDex.ColorSpace.PdfICCColor.b("", mss);
                markers[1] = LanvoDex.ColorSpace.PdfICCColor.b("", mss);
                markers[2] = LanvoDex.ColorSpace.PdfICCColor.b("", mss);
                markers[3] = LanvoDex.ColorSpace.PdfICCColor.b("", mss);
                markers[4] = LanvoDex.ColorSpace.PdfICCColor.b("", mss);
                // A match on any of these five markers flushes the buffered literal bytes and then
                // resets the string state.
                if (MatchesAnySuffix(markers, buffer))
                {
                    // Only bytes before the last ')' are kept. They are first read as big-endian
                    // UTF-16, and that result is used only if every unit is in the current font's
                    // map. For example, bytes 00 41 give 0x41, which must map. Otherwise the bytes
                    // are reread as ASCII, and only mapped characters are kept.
                    if (literalBytes.Count > 0 && literalBytes.Contains((byte)')'))
                    {
                        string decoded = string.Empty;
                        int last = literalBytes.LastIndexOf((byte)')');
                        literalBytes.RemoveRange(last, literalBytes.Count - last);
                        string unicodeText = System.Text.Encoding.BigEndianUnicode.GetString(literalBytes.ToArray());
                        string asciiText = System.Text.Encoding.ASCII.GetString(literalBytes.ToArray());
                        int mappedCount = 0;
                        foreach (char symbol in unicodeText)
                        {
                            if (codeMaps.Count > currentFont && codeMaps[currentFont].ContainsKey((double)symbol))
                            {
                                mappedCount++;
                                decoded += ((char)(ushort)codeMaps[currentFont][(double)symbol]).ToString();
                            }
                        }
                        literalBytes.Clear();
                        if (mappedCount != unicodeText.Length)
                        {
                            decoded = "";
                            foreach (char symbol in asciiText)
                            {
                                if (codeMaps.Count > currentFont && codeMaps[currentFont].ContainsKey((double)symbol))
                                {
                                    decoded += ((char)(ushort)codeMaps[currentFont][(double)symbol]).ToString();
                                }
                            }
                        }
                        text += decoded;
                    }
                    else
                    {
                        literalBytes.Clear();
                    }
                    state = 0;
                    started = false;
                }

                // Everything in this block runs only between the markers that enter and leave text
                // mode.
                if (inText)
                {
                    // A font change inside text is looked for only outside strings, and only when
                    // neither of the first two markers matches the window.
                    if (state == 0)
                    {
                        markers = new string[2];
                        markers[0] = LanvoDex.ColorSpace.PdfICCColor.b("", mss);
                        markers[1] = LanvoDex.ColorSpace.PdfICCColor.b("", mss);
                        if (!MatchesAnySuffix(markers, buffer))
                        {
                            markers = new string[1];
                            markers[0] = LanvoDex.ColorSpace.PdfICCColor.b("", mss);
                            if (MatchesAnySuffix(markers, buffer))
                            {
                                int slashIndex = 0;
                                int operatorIndex = 0;
                                for (int k = 0; k < buffer.Length; k++)
                                {
                                    if (buffer[k] == '/')
                                    {
                                        slashIndex = k;
                                    }
                                    else if (buffer[k] == 'T' && buffer[k + 1] == 'f')
                                    {
                                        operatorIndex = k;
                                    }
                                }
                                string operand = new string(buffer).Substring(slashIndex + 1, operatorIndex - 1 - slashIndex);
                                fontName = operand.Substring(0, operand.IndexOf(' '));
                            }
                        }
                    }

                    // End of text is tested only in state 0. Leaving text mode appends the b(...)
                    // result to the output.
                    bool textEnded = false;
                    if (state == 0)
                    {
                        markers = new string[1];
                        markers[0] = LanvoDex.ColorSpace.PdfICCColor.b("", mss);
                        textEnded = MatchesAnySuffix(markers, buffer);
                    }

                    if (textEnded)
                    {
                        inText = false;
                        text += LanvoDex.ColorSpace.PdfICCColor.b("", mss);
                    }
                    else if (current == '<' && state == 0 && !escaped)
                    {
                        if (!literal)
                        {
                            state = 1;
                            int closeIndex = offset;
                            // The scan stops before the last byte. If no '>' is found, nothing is
                            // decoded, yet state stays 1.
                            while (closeIndex < content.Length - 1)
                            {
                                if ((char)content[closeIndex] == '>')
                                {
                                    // The length excludes both brackets. For example, with '<' at
                                    // offset and "<0041>", the '>' sits at offset+5, so the length
                                    // is 4.
                                    int hexLength = closeIndex - offset - 1;
                                    byte[] hexBytes = new byte[hexLength];
                                    System.Array.Copy(content, offset + 1, hexBytes, 0, hexLength);
                                    System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
                                    int chunkIndex = 0;
                                    byte[] chunk = new byte[hexLength];
                                    // For three digits or fewer, only the first two digits are
                                    // read. They form a pair that is looked up in the first font's
                                    // token list, and the token after it becomes the character. A
                                    // pair that is not found gives index 0, so the first token is
                                    // used.
                                    if (hexLength <= 3)
                                    {
                                        twoByteCodes = true;
                                        for (int k = 0; k < 2; k++)
                                        {
                                            chunk[chunkIndex] = hexBytes[k];
                                            if (chunkIndex == 1)
                                            {
                                                char[] chunkChars = utf8.GetString(chunk).ToCharArray();
                                                string pair = string.Concat(chunkChars[0], chunkChars[1]);
                                                int found = codeTables[0].IndexOf(pair) + 1;
                                                text += (char)long.Parse(codeTables[0][found], System.Globalization.NumberStyles.HexNumber);
                                                chunkIndex = 0;
                                            }
                                            else
                                            {
                                                chunkIndex++;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With two-byte codes in effect, the digits wait until the
                                        // last one is stored, and then each pair is looked up in
                                        // the first token list. Otherwise every four digits are
                                        // parsed as one hex code point, so "<0041>" yields 'A'.
                                        for (int k = 0; k < hexLength; k++)
                                        {
                                            chunk[chunkIndex] = hexBytes[k];
                                            string chunkText = utf8.GetString(chunk);
                                            if (twoByteCodes && chunkIndex == hexLength - 1)
                                            {
                                                char[] chunkChars = chunkText.ToCharArray();
                                                int read = 0;
                                                for (int pairIndex = 0; pairIndex < hexLength / 2; pairIndex++)
                                                {
                                                    string pair = string.Concat(chunkChars[read], chunkChars[read + 1]);
                                                    read += 2;
                                                    int found = codeTables[0].IndexOf(pair) + 1;
                                                    text += (char)long.Parse(codeTables[0][found], System.Globalization.NumberStyles.HexNumber);
                                                }
                                                chunkIndex = 0;
                                            }
                                            else if (chunkIndex == 3 && !twoByteCodes)
                                            {
                                                text += (char)long.Parse(chunkText, System.Globalization.NumberStyles.HexNumber);
                                                chunkIndex = 0;
                                            }
                                            else
                                            {
                                                chunkIndex++;
                                            }
                                        }
                                    }
                                    // Only the first '>' after the '<' is processed, and then the
                                    // forward scan stops.
                                    break;
                                }
                                closeIndex++;
                            }
                        }
                    }
                    else
                    {
                        // literal is never cleared in this method, so after the first '(' every
                        // later character follows the literal paths and '<' no longer starts hex
                        // decoding.
                        if (current == '(' && state == 0 && !escaped)
                        {
                            state = 1;
                            literal = true;
                        }
                        else
                        {
                            // Either of the first two marker checks ends a line in the output and
                            // resets started. The third check only returns to state 0.
                            markers = new string[3];
                            markers[0] = LanvoDex.ColorSpace.PdfICCColor.b("", mss);
                            markers[1] = LanvoDex.ColorSpace.PdfICCColor.b("", mss);
                            markers[2] = LanvoDex.ColorSpace.PdfICCColor.b("", mss);
                            if (MatchesAnySuffix(markers, buffer))
                            {
                                text += System.Environment.NewLine;
                                started = false;
                            }
                            else
                            {
                                markers = new string[1];
                                markers[0] = LanvoDex.ColorSpace.PdfICCColor.b("", mss);
                                if (MatchesAnySuffix(markers, buffer))
                                {
                                    text += System.Environment.NewLine;
                                    started = false;
                                }
                                else
                                {
                                    markers = new string[1];
                                    markers[0] = LanvoDex.ColorSpace.PdfICCColor.b("", mss);
                                    if (MatchesAnySuffix(markers, buffer))
                                    {
                                        state = 0;
                                        started = false;
                                    }
                                }
                            }
                        }

                        // A ')' closes the string here only when no literal bytes are waiting.
                        // Otherwise it falls through, is buffered, and later marks where the flush
                        // at the top cuts the bytes.
                        if (current == ')' && state == 1 && !escaped && literalBytes.Count <= 0)
                        {
                            state = 0;
                            started = false;
                        }

                        // A '>' ends a hex string and clears the partial digit. In literal mode it
                        // is treated as an ordinary character instead.
                        if (current == '>' && state == 1 && !escaped)
                        {
                            if (!literal)
                            {
                                state = 0;
                                hex = string.Empty;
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
                                // The key is the b(...) value followed by the current font name,
                                // compared with each fontNames entry as text. If nothing matches,
                                // currentFont keeps its previous value.
                                string fontKey = LanvoDex.ColorSpace.PdfICCColor.b("", mss) + fontName;
                                // A font is appended only when it differs from the last one
                                // recorded, so consecutive repeats collapse into one entry.
                                if (usedFonts.Count < 1 || usedFonts[usedFonts.Count - 1] != fontKey)
                                {
                                    usedFonts.Add(fontKey);
                                }
                                for (int k = 0; k < fontNames.Count; k++)
                                {
                                    if (fontKey.Equals(fontNames[k].ToString()))
                                    {
                                        currentFont = k;
                                        break;
                                    }
                                }
                                // The font dictionary is reached through qrk on the font object,
                                // not through the cross table, and its encoding entry is read as
                                // text.
                                PdfDictionary fontDictionary = (fontObjects[currentFont] as FontResource).qrk() as PdfDictionary;
                                encoding = fontDictionary.dsh(LanvoDex.ColorSpace.PdfICCColor.b("", mss)).ToString();
                                if (fontDictionary.dss(LanvoDex.ColorSpace.PdfICCColor.b("", mss)) && codeTables.Count > currentFont)
                                {
                                    System.Collections.Generic.List<string> table = codeTables[currentFont];
                                    // Both arrays are sized to the full token count but only half
                                    // filled, leaving '\0' in the rest. For hex strings, even
                                    // tokens become sources and odd tokens targets. For example,
                                    // "0003","0041" gives source 3 and target 'A'.
                                    char[] sourceCodes = new char[table.Count];
                                    char[] targetCodes = new char[table.Count];
                                    if (!literal)
                                    {
                                        for (int k = 0, n = 0; k < table.Count; k += 2, n++)
                                        {
                                            // The hex token goes through UInt64, then decimal
                                            // text, then Int32. The result is just the token's
                                            // numeric value, and values above Int32.MaxValue
                                            // throw.
                                            sourceCodes[n] = (char)System.Convert.ToInt32(System.Convert.ToUInt64(table[k], 16).ToString());
                                        }
                                        for (int k = 1, n = 0; k < table.Count; k += 2, n++)
                                        {
                                            targetCodes[n] = (char)System.Convert.ToInt32(System.Convert.ToUInt64(table[k], 16).ToString());
                                        }
                                    }
                                    // A code takes two characters. The first is stored in hex,
                                    // here after mapping through the font's code map. The second
                                    // completes the text, which is parsed as hex and looked up
                                    // among sourceCodes. A matching nonzero target is emitted.
                                    if (hex.Length == 0)
                                    {
                                        if (codeMaps[currentFont].ContainsKey((double)current))
                                        {
                                            hex += ((char)(ushort)codeMaps[currentFont][(double)current]).ToString();
                                        }
                                    }
                                    else if (hex.Length == 1 && !literal)
                                    {
                                        hex += current.ToString();
                                        current = (char)System.Convert.ToInt32(System.Convert.ToUInt64(hex, 16).ToString());
                                        hex = string.Empty;
                                        for (int k = 0; k < sourceCodes.Length; k++)
                                        {
                                            if (current == sourceCodes[k])
                                            {
                                                current = targetCodes[k];
                                                if (current != 0)
                                                {
                                                    text += current.ToString();
                                                }
                                                break;
                                            }
                                        }
                                    }
                                }
                                // For literals, the first character after a reset is only
                                // consumed. After that, the character is buffered if the encoding
                                // equals the marker, emitted raw if the font lacks the checked
                                // entry, or else emitted through the code map when it has an
                                // entry, and raw otherwise.
                                if (literal)
                                {
                                    if (!started)
                                    {
                                        started = true;
                                    }
                                    else if (encoding == LanvoDex.ColorSpace.PdfICCColor.b("", mss))
                                    {
                                        literalBytes.Add((byte)current);
                                    }
                                    else if (!fontDictionary.dss(LanvoDex.ColorSpace.PdfICCColor.b("", mss)))
                                    {
                                        text += current.ToString();
                                    }
                                    else if (codeMaps.Count > currentFont && codeMaps[currentFont].ContainsKey((double)current))
                                    {
                                        text += ((char)(ushort)codeMaps[currentFont][(double)current]).ToString();
                                    }
                                    else
                                    {
                                        text += current.ToString();
                                    }
                                }
                            }
                            else
                            {
                                // Characters outside the printable ranges resolve the font the
                                // same way, but they use only the token list, with targets rebuilt
                                // below.
                                string fontKey = LanvoDex.ColorSpace.PdfICCColor.b("", mss) + fontName;
                                if (usedFonts.Count < 1 || usedFonts[usedFonts.Count - 1] != fontKey)
                                {
                                    usedFonts.Add(fontKey);
                                }
                                for (int k = 0; k < fontNames.Count; k++)
                                {
                                    if (fontKey.Equals(fontNames[k].ToString()))
                                    {
                                        currentFont = k;
                                        break;
                                    }
                                }
                                encoding = ((fontObjects[currentFont] as FontResource).qrk() as PdfDictionary).dsh(LanvoDex.ColorSpace.PdfICCColor.b("", mss)).ToString();
                                if (codeTables.Count > currentFont)
                                {
                                    System.Collections.Generic.List<string> table = codeTables[currentFont];
                                    char[] sourceCodes = new char[table.Count];
                                    char[] targetCodes = new char[table.Count];
                                    for (int k = 0, n = 0; k < table.Count; k += 2, n++)
                                    {
                                        sourceCodes[n] = (char)System.Convert.ToInt32(System.Convert.ToUInt64(table[k], 16).ToString());
                                    }
                                    // Targets are rebuilt by walking tokens two at a time,
                                    // skipping forward past tokens shorter than four characters. A
                                    // token with k above 2 whose two preceding tokens differ fills
                                    // two slots with code and code+1. Any other token fills one
                                    // slot.
                                    int slot = 0;
                                    for (int k = 0; k < table.Count; k += 2)
                                    {
                                        while (table[k].Length < 4)
                                        {
                                            k++;
                                        }
                                        char code = (char)System.Convert.ToInt32(System.Convert.ToUInt64(table[k], 16).ToString());
                                        if (k > 2 && table[k - 1] != table[k - 2])
                                        {
                                            targetCodes[slot] = code;
                                            targetCodes[slot + 1] = (char)(code + 1);
                                            slot += 2;
                                        }
                                        else
                                        {
                                            targetCodes[slot] = code;
                                            slot++;
                                        }
                                    }
                                    // The first character is stored raw in hex. The second
                                    // completes a two-digit hex code that is looked up among
                                    // sourceCodes, as in the printable branch.
                                    if (hex.Length == 0)
                                    {
                                        hex += current.ToString();
                                    }
                                    else if (hex.Length == 1 && !literal)
                                    {
                                        hex += current.ToString();
                                        current = (char)System.Convert.ToInt32(System.Convert.ToUInt64(hex, 16).ToString());
                                        hex = string.Empty;
                                        for (int k = 0; k < sourceCodes.Length; k++)
                                        {
                                            if (current == sourceCodes[k])
                                            {
                                                current = targetCodes[k];
                                                if (current != 0)
                                                {
                                                    text += current.ToString();
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    // For literals, the byte is buffered when the encoding
                                    // matches. Otherwise a character value smaller than the target
                                    // count selects targetCodes[current - 1]. For example, value 2
                                    // emits targetCodes[1].
                                    if (literal)
                                    {
                                        if (encoding == LanvoDex.ColorSpace.PdfICCColor.b("", mss))
                                        {
                                            literalBytes.Add((byte)current);
                                        }
                                        else if (current < targetCodes.Length)
                                        {
                                            text += targetCodes[current - 1].ToString();
                                        }
                                    }
                                }
                            }
                            // escaped is cleared at the end of every state-1 character, including
                            // the same iteration that just set it.
                            escaped = false;
                        }
                    }
                }

                // The window shifts left by one and the current character goes into the last slot,
                // so the next iteration's marker checks include it.
                System.Array.Copy(buffer, 1, buffer, 0, BufferLength - 1);
                buffer[BufferLength - 1] = current;
                // Entry into text mode is tested after the shift, so it takes effect from the next
                // byte onward.
                if (!inText)
                {
                    markers = new string[1];
                    markers[0] = LanvoDex.ColorSpace.PdfICCColor.b("", mss);
                    if (MatchesAnySuffix(markers, buffer))
                    {
                        inText = true;
                    }
                }
            }
            // The result is all text appended by the hex, literal, flush and line-break paths, in
            // stream order.
            return text;
        }
        catch
        {
            // Any failure in either phase returns this b(...) value instead of the text built so
            // far.
            return LanvoDex.ColorSpace.PdfICCColor.b("", mss);
        }
    }
}
