/*
 * Extracts readable text from a PDF page's content-stream bytes, using per-font code tables built
 * from each font's referenced stream. The first phase resolves each font dictionary through the
 * page's cross table. It cuts a marked section out of the linked stream, collects every <...>
 * token, and pairs the tokens into a code-to-code dictionary. The second phase walks the content
 * one byte at a time, keeping a sliding window of the last aesc characters.
 * MatchesTrailingDelimiter tests that window against marker strings to switch the current font,
 * enter or leave a command block, emit line breaks and flush buffered literal bytes. Hex strings
 * and parenthesized literals are decoded through the current font's token list and dictionary, and
 * any exception in that phase makes the method return a fixed string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal partial class ByteStreamTextParser
{
    /// <summary>
    /// fontNames and fontReferences are read as parallel lists: the font whose ToString matches a
    /// name at index k is resolved from fontReferences[k]. The method returns a fixed string when
    /// fontNames is null, when content is null or empty, or when the byte scan throws. Otherwise it
    /// returns the text accumulated during the scan.
    /// </summary>
    internal static string ExtractUnicodeText(byte[] content, LanvoDex.PdfPageBase page, List<PdfName> fontNames, List<IEnabledCheck> fontReferences)
    {
        // This check runs before the cross table is touched, so a null font list never resolves
        // any reference.
        if (fontNames == null)
        {
            return LanvoDex.Actions.PdfNamedAction.b("", 18);
        }
        // Set by the first character handled inside a literal, which is the '(' itself, so that
        // character is never emitted. Every marker match that ends a string or line clears it
        // again.
        bool literalStarted = false;
        // Raw hex tokens per font; the scan searches these as strings, for example finding a
        // source code and reading the token after it.
        List<List<string>> codeLists = new List<List<string>>();
        // Parsed source-to-target dictionaries per font. Both lists gain an entry only for fonts
        // that have the referenced stream, so a skipped font leaves later entries one index lower
        // than its name.
        List<Dictionary<double, double>> codeMaps = new List<Dictionary<double, double>>();
        PdfCrossTable crossTable = null;
        // A widget page is cast to PdfPageWidget so that its own Document property supplies the
        // cross table; any other non-null page uses page.Document.
        if (page is LanvoDex.PdfPageWidget)
        {
            crossTable = (page as LanvoDex.PdfPageWidget).Document.CrossTable;
        }
        else if (page != null)
        {
            crossTable = page.Document.CrossTable;
        }
        for (int index = 0; index < fontNames.Count; index++)
        {
            // Each reference is resolved through the cross table with ahje to obtain the font
            // dictionary, and jrd then reads the entry that links to the font's code stream.
            PdfReference fontReference = fontReferences[index] as PdfReference;
            PdfDictionary fontDictionary = crossTable.ahje((IEnabledCheck)fontReference) as PdfDictionary;
            PdfReference toUnicodeReference = fontDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfReference;
            // A font without that entry contributes nothing to codeLists or codeMaps.
            if (toUnicodeReference == null)
            {
                continue;
            }
            ContentStream toUnicodeStream = crossTable.ahje((IEnabledCheck)toUnicodeReference) as ContentStream;
            // snw is called on the stream before sns returns its bytes, and the bytes are read as
            // UTF-8 so the section markers can be found with IndexOf.
            toUnicodeStream.snw();
            byte[] streamBytes = toUnicodeStream.sns();
            string cmapText = Encoding.UTF8.GetString(streamBytes, 0, streamBytes.Length);
            // Two marker pairs are searched, each with a fallback pair used only when neither of
            // its markers occurs.
            int beginIndex = cmapText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 18));
            int endIndex = cmapText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 18));
            if (beginIndex < 0 && endIndex < 0)
            {
                beginIndex = cmapText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 18));
                endIndex = cmapText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 18));
            }
            int altBeginIndex = cmapText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 18));
            int altEndIndex = cmapText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 18));
            if (altBeginIndex < 0 && altEndIndex < 0)
            {
                altBeginIndex = cmapText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 18));
                altEndIndex = cmapText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 18));
            }
            // The second pair overrides the first only when its begin marker is found past
            // position 0; a match at index 0 does not count.
            if (altBeginIndex > 0)
            {
                beginIndex = altBeginIndex;
                endIndex = altEndIndex;
            }
            // The section body starts 11 characters after the begin marker. For example, with
            // beginIndex 100 and endIndex 180 the call is Substring(111, 69), covering characters
            // 111 through 179.
            string body = cmapText.Substring(beginIndex + 11, endIndex - beginIndex - 11);
            List<string> tokens = new List<string>();
            string remaining = body;
            int open = 0;
            int close = 0;
            // Each pass takes the text between the first '<' and the first '>' and then drops
            // everything through that '>'. For example, "<01> <0041>" yields "01" and then "0041".
            // The loop stops as soon as either bracket is missing.
            while (open >= 0)
            {
                open = remaining.IndexOf('<');
                close = remaining.IndexOf('>');
                if (open >= 0 && close >= 0)
                {
                    tokens.Add(remaining.Substring(open + 1, close - 1 - open));
                    remaining = remaining.Substring(close + 1, remaining.Length - 1 - close);
                }
                else
                {
                    break;
                }
            }
            // The tokens are probed in triples. If any triple has two different first tokens and a
            // third token numerically equal to the first, the whole list is read as triples. For
            // example, "20", "7E", "0020" qualifies because 0x20 equals 0x0020.
            bool isRangeList = false;
            for (int k = 0; k < tokens.Count; k += 3)
            {
                if (k + 2 < tokens.Count && tokens[k] != tokens[k + 1]
                    && long.Parse(tokens[k], NumberStyles.HexNumber) == long.Parse(tokens[k + 2], NumberStyles.HexNumber))
                {
                    isRangeList = true;
                    break;
                }
            }
            // The dictionary keys and values are numeric code values. Dictionary.Add throws on a
            // repeated source code, and because this loop sits outside the try block, that
            // exception leaves the method.
            Dictionary<double, double> codeMap = new Dictionary<double, double>();
            int tokenIndex = 0;
            while (tokenIndex < tokens.Count - 1)
            {
                if (isRangeList)
                {
                    // In triple mode only the first token of each triple is mapped, to the third,
                    // and a trailing incomplete triple is dropped.
                    if (tokenIndex + 2 >= tokens.Count)
                    {
                        break;
                    }
                    codeMap.Add(long.Parse(tokens[tokenIndex], NumberStyles.HexNumber), long.Parse(tokens[tokenIndex + 2], NumberStyles.HexNumber));
                    tokenIndex += 3;
                }
                else if (tokens[tokenIndex] != tokens[tokenIndex + 1] || tokenIndex + 2 >= tokens.Count)
                {
                    codeMap.Add(long.Parse(tokens[tokenIndex], NumberStyles.HexNumber), long.Parse(tokens[tokenIndex + 1], NumberStyles.HexNumber));
                    tokenIndex += 2;
                }
                else
                {
                    codeMap.Add(long.Parse(tokens[tokenIndex], NumberStyles.HexNumber), long.Parse(tokens[tokenIndex + 2], NumberStyles.HexNumber));
                    tokenIndex += 3;
                }
            }
            codeMaps.Add(codeMap);
            codeLists.Add(tokens);
        }
        // This check comes after the tables are built, so font-table errors still surface even
        // when there is no content to scan.
        if (content == null || content.Length == 0)
        {
            return LanvoDex.Actions.PdfNamedAction.b("", 18);
        }
        string text = string.Empty;
        string result;
        try
        {
            // inCommand turns on when the window matches the marker tested at the end of each
            // iteration. mode is 0 outside a string and 1 inside one, and escaped records a
            // preceding backslash.
            bool inCommand = false;
            bool escaped = false;
            int mode = 0;
            // The window is pre-filled with spaces so that early marker tests never see unset
            // characters.
            char[] window = new char[aesc];
            for (int k = 0; k < aesc; k++)
            {
                window[k] = ' ';
            }
            bool inLiteral = false;
            string fontName = null;
            string pending = string.Empty;
            string encodingName = string.Empty;
            // fontIndex keeps its value across strings; when no name matches, the previous font
            // stays in use.
            int fontIndex = 0;
            List<byte> rawBytes = new List<byte>();
            // shortHex is set once a hex string of three or fewer digits has been seen. From then
            // on, longer hex strings are decoded pairwise through codeLists[0] instead of in
            // four-digit groups.
            bool shortHex = false;
            for (int position = 0; position < content.Length; position++)
            {
                // Each byte is widened directly to a char, so bytes 128–255 become U+0080–U+00FF.
                char current = (char)content[position];
                // The window is updated only at the end of the iteration, so every test here sees
                // the characters up to the previous byte, not the current one.
                if (MatchesTrailingDelimiter(new string[1] { LanvoDex.Actions.PdfNamedAction.b("", 18) }, window))
                {
                    int slashIndex = 0;
                    int operatorIndex = 0;
                    // Records the last '/' and the last "Tf" pair in the window. For a window
                    // ending in "/F1 12 Tf", the substring from after the slash up to the 'T' is
                    // "F1 12 ", and text before its first space gives fontName "F1".
                    for (int k = 0; k < window.Length; k++)
                    {
                        if (window[k] == '/')
                        {
                            slashIndex = k;
                        }
                        else if (window[k] == 'T' && window[k + 1] == 'f')
                        {
                            operatorIndex = k;
                        }
                    }
                    string fontSpec = new string(window).Substring(slashIndex + 1, operatorIndex - 1 - slashIndex);
                    fontName = fontSpec.Substring(0, fontSpec.IndexOf(' '));
                }
                // A match on any of these markers flushes the literal bytes buffered for the
                // special encoding and resets the string state.
                if (MatchesTrailingDelimiter(new string[5]
                {
                    LanvoDex.Actions.PdfNamedAction.b("", 18),
                    LanvoDex.Actions.PdfNamedAction.b("", 18),
                    LanvoDex.Actions.PdfNamedAction.b("", 18),
                    LanvoDex.Actions.PdfNamedAction.b("", 18),
                    LanvoDex.Actions.PdfNamedAction.b("", 18)
                }, window))
                {
                    // Buffered bytes include the closing ')' (byte 41), because ')' only ends a
                    // literal when the buffer is empty. Everything from the last ')' onward is
                    // therefore cut off before decoding.
                    if (rawBytes.Count > 0 && rawBytes.Contains((byte)41))
                    {
                        string decoded = string.Empty;
                        rawBytes.RemoveRange(rawBytes.LastIndexOf((byte)41), rawBytes.Count - rawBytes.LastIndexOf((byte)41));
                        // The bytes are decoded two ways, as big-endian UTF-16 and as ASCII. For
                        // example, 00 41 gives "A" as UTF-16 and "\0A" as ASCII.
                        string unicodeText = Encoding.BigEndianUnicode.GetString(rawBytes.ToArray());
                        string asciiText = Encoding.ASCII.GetString(rawBytes.ToArray());
                        int mappedCount = 0;
                        foreach (char symbol in unicodeText)
                        {
                            if (codeMaps.Count > fontIndex && codeMaps[fontIndex].ContainsKey(symbol))
                            {
                                mappedCount++;
                                decoded += ((char)(ushort)codeMaps[fontIndex][symbol]).ToString();
                            }
                        }
                        rawBytes.Clear();
                        // The UTF-16 reading is kept only if every code unit was found in the
                        // current font's dictionary. Otherwise the ASCII characters are mapped
                        // instead, and unmapped characters are dropped in both readings.
                        if (mappedCount != unicodeText.Length)
                        {
                            decoded = "";
                            foreach (char symbol in asciiText)
                            {
                                if (codeMaps.Count > fontIndex && codeMaps[fontIndex].ContainsKey(symbol))
                                {
                                    decoded += ((char)(ushort)codeMaps[fontIndex][symbol]).ToString();
                                }
                            }
                        }
                        text += decoded;
                    }
                    else
                    {
                        rawBytes.Clear();
                    }
                    mode = 0;
                    literalStarted = false;
                }
                if (inCommand)
                {
                    // Inside a command block, the font name is re-read here as well, but only when
                    // no string is open and the window does not end in either of the two excluded
                    // markers.
                    if (mode == 0 && !MatchesTrailingDelimiter(new string[2]
                    {
                        LanvoDex.Actions.PdfNamedAction.b("", 18),
                        LanvoDex.Actions.PdfNamedAction.b("", 18)
                    }, window))
                    {
                        if (MatchesTrailingDelimiter(new string[1] { LanvoDex.Actions.PdfNamedAction.b("", 18) }, window))
                        {
                            int slashIndex = 0;
                            int operatorIndex = 0;
                            for (int k = 0; k < window.Length; k++)
                            {
                                if (window[k] == '/')
                                {
                                    slashIndex = k;
                                }
                                else if (window[k] == 'T' && window[k + 1] == 'f')
                                {
                                    operatorIndex = k;
                                }
                            }
                            string fontSpec = new string(window).Substring(slashIndex + 1, operatorIndex - 1 - slashIndex);
                            fontName = fontSpec.Substring(0, fontSpec.IndexOf(' '));
                        }
                    }
                    // This marker closes the command block and appends a fixed string to the
                    // output.
                    if (mode == 0 && MatchesTrailingDelimiter(new string[1] { LanvoDex.Actions.PdfNamedAction.b("", 18) }, window))
                    {
                        inCommand = false;
                        text += LanvoDex.Actions.PdfNamedAction.b("", 18);
                    }
                    else if (current == '<' && mode == 0 && !escaped)
                    {
                        if (!inLiteral)
                        {
                            mode = 1;
                            int hexEnd = position;
                            // Scans forward to the matching '>'. Decoding only happens if that '>'
                            // lies before the last byte of content.
                            while (hexEnd < content.Length - 1 && (char)content[hexEnd] != '>')
                            {
                                hexEnd++;
                            }
                            if (hexEnd < content.Length - 1)
                            {
                                // The length excludes both brackets. For example, "<0041>"
                                // starting at position p puts hexEnd at p+5 and gives four digits.
                                int hexLength = hexEnd - position - 1;
                                byte[] hexBytes = new byte[hexLength];
                                Array.Copy(content, position + 1, hexBytes, 0, hexLength);
                                UTF8Encoding utf8 = new UTF8Encoding();
                                int groupIndex = 0;
                                byte[] group = new byte[hexLength];
                                // Only the first two digits of a short string are used. They are
                                // looked up as a token in codeLists[0], always the first font's
                                // list, and the token after the match is parsed as the output
                                // character. For example, "01" at index 4 yields token 5.
                                if (hexLength <= 3)
                                {
                                    shortHex = true;
                                    for (int k = 0; k < 2; k++)
                                    {
                                        group[groupIndex] = hexBytes[k];
                                        if (groupIndex != 1)
                                        {
                                            groupIndex++;
                                        }
                                        else
                                        {
                                            char[] digits = utf8.GetString(group).ToCharArray();
                                            string code = digits[0].ToString() + digits[1];
                                            int codeIndex = codeLists[0].IndexOf(code) + 1;
                                            text += (char)long.Parse(codeLists[0][codeIndex], NumberStyles.HexNumber);
                                            groupIndex = 0;
                                        }
                                    }
                                }
                                else
                                {
                                    for (int k = 0; k < hexLength; k++)
                                    {
                                        group[groupIndex] = hexBytes[k];
                                        string groupText = utf8.GetString(group);
                                        int digitIndex = 0;
                                        // After shortHex has been set, the digits are gathered
                                        // until groupIndex reaches the last one. Then each
                                        // two-digit pair goes through the same codeLists[0]
                                        // lookup.
                                        if (shortHex && groupIndex == hexLength - 1)
                                        {
                                            char[] digits = groupText.ToCharArray();
                                            for (int pair = 0; pair < hexLength / 2; pair++)
                                            {
                                                string code = null;
                                                for (int digit = 0; digit < 2; digit++)
                                                {
                                                    code += digits[digitIndex];
                                                    digitIndex++;
                                                }
                                                int codeIndex = codeLists[0].IndexOf(code) + 1;
                                                text += (char)long.Parse(codeLists[0][codeIndex], NumberStyles.HexNumber);
                                            }
                                            groupIndex = 0;
                                        }
                                        else if (groupIndex == 3 && !shortHex)
                                        {
                                            text += (char)long.Parse(groupText, NumberStyles.HexNumber);
                                            groupIndex = 0;
                                        }
                                        else
                                        {
                                            groupIndex++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A '(' opens a literal. The same iteration then falls into the mode 1
                        // branch, where literalStarted swallows the '(' itself.
                        if (current == '(' && mode == 0 && !escaped)
                        {
                            mode = 1;
                            inLiteral = true;
                        }
                        else if (MatchesTrailingDelimiter(new string[3]
                        {
                            LanvoDex.Actions.PdfNamedAction.b("", 18),
                            LanvoDex.Actions.PdfNamedAction.b("", 18),
                            LanvoDex.Actions.PdfNamedAction.b("", 18)
                        }, window))
                        {
                            text += Environment.NewLine;
                            literalStarted = false;
                        }
                        else if (MatchesTrailingDelimiter(new string[1] { LanvoDex.Actions.PdfNamedAction.b("", 18) }, window))
                        {
                            text += Environment.NewLine;
                            literalStarted = false;
                        }
                        else if (MatchesTrailingDelimiter(new string[1] { LanvoDex.Actions.PdfNamedAction.b("", 18) }, window))
                        {
                            mode = 0;
                            literalStarted = false;
                        }
                        // A ')' closes a literal only when nothing is buffered. Otherwise it is
                        // buffered and trimmed at the next flush.
                        if (current == ')' && mode == 1 && !escaped && rawBytes.Count == 0)
                        {
                            mode = 0;
                            literalStarted = false;
                        }
                        // A '>' ends hex mode and discards a half-read hex pair; inside a literal
                        // it is treated as an ordinary character.
                        if (current == '>' && mode == 1 && !escaped)
                        {
                            if (!inLiteral)
                            {
                                mode = 0;
                                pending = string.Empty;
                            }
                        }
                        else if (mode == 1)
                        {
                            // A backslash is not recorded itself; the next character is taken as
                            // it stands, and escaped is cleared afterwards.
                            if (current == '\\' && !escaped)
                            {
                                escaped = true;
                            }
                            else
                            {
                                // Printable ASCII and bytes 128–254 take this path. Control bytes,
                                // 127 and 255 take the path further down.
                                if ((current >= ' ' && current <= '~') || (current >= 128 && current < 255))
                                {
                                    // The current font is found by prefixing fontName with a fixed
                                    // string and comparing it with each entry's ToString. The
                                    // encoding name is then re-read from that font's dictionary
                                    // for every character.
                                    string fontKey = LanvoDex.Actions.PdfNamedAction.b("", 18) + fontName;
                                    for (int k = 0; k < fontNames.Count; k++)
                                    {
                                        if (fontKey.Equals(fontNames[k].ToString()))
                                        {
                                            fontIndex = k;
                                            break;
                                        }
                                    }
                                    encodingName = ((fontReferences[fontIndex] as PdfReference).alhl() as PdfDictionary).jrd(LanvoDex.Actions.PdfNamedAction.b("", 18)).ToString();
                                    PdfDictionary fontDictionary = (fontReferences[fontIndex] as PdfReference).alhl() as PdfDictionary;
                                    if (fontDictionary.jro(LanvoDex.Actions.PdfNamedAction.b("", 18)) && codeLists.Count > fontIndex)
                                    {
                                        List<string> codes = codeLists[fontIndex];
                                        char[] sourceCodes = new char[codes.Count];
                                        char[] targetCodes = new char[codes.Count];
                                        // The tokens are read as plain alternating pairs, even
                                        // tokens as source codes and odd tokens as targets,
                                        // whatever layout the dictionary phase chose. Unused slots
                                        // stay zero.
                                        if (!inLiteral)
                                        {
                                            int count = 0;
                                            for (int k = 0; k < codes.Count; k += 2)
                                            {
                                                sourceCodes[count] = (char)Convert.ToInt32(Convert.ToUInt64(codes[k], 16).ToString());
                                                count++;
                                            }
                                            count = 0;
                                            for (int k = 1; k < codes.Count; k += 2)
                                            {
                                                targetCodes[count] = (char)Convert.ToInt32(Convert.ToUInt64(codes[k], 16).ToString());
                                                count++;
                                            }
                                        }
                                        // Hex digits are combined two at a time. For the first
                                        // digit, pending receives the dictionary value of the
                                        // character, and only if the dictionary contains it.
                                        if (pending.Length == 0)
                                        {
                                            if (codeMaps[fontIndex].ContainsKey(current))
                                            {
                                                pending += ((char)(ushort)codeMaps[fontIndex][current]).ToString();
                                            }
                                        }
                                        else if (pending.Length == 1 && !inLiteral)
                                        {
                                            pending += current.ToString();
                                            current = (char)Convert.ToInt32(Convert.ToUInt64(pending, 16).ToString());
                                            pending = string.Empty;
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
                                    // Literal characters after the first are buffered for later
                                    // UTF-16/ASCII decoding under the special encoding. Otherwise
                                    // each one is mapped through the font's dictionary when
                                    // possible, or appended unchanged.
                                    if (inLiteral)
                                    {
                                        if (!literalStarted)
                                        {
                                            literalStarted = true;
                                        }
                                        else if (encodingName == LanvoDex.Actions.PdfNamedAction.b("", 18))
                                        {
                                            rawBytes.Add((byte)current);
                                        }
                                        else if (fontDictionary.jro(LanvoDex.Actions.PdfNamedAction.b("", 18)) && codeMaps.Count > fontIndex && codeMaps[fontIndex].ContainsKey(current))
                                        {
                                            text += ((char)(ushort)codeMaps[fontIndex][current]).ToString();
                                        }
                                        else
                                        {
                                            text += current.ToString();
                                        }
                                    }
                                }
                                else
                                {
                                    // Same font and encoding lookup as the printable path, but no
                                    // check on the font dictionary is made before using the token
                                    // list.
                                    string fontKey = LanvoDex.Actions.PdfNamedAction.b("", 18) + fontName;
                                    for (int k = 0; k < fontNames.Count; k++)
                                    {
                                        if (fontKey.Equals(fontNames[k].ToString()))
                                        {
                                            fontIndex = k;
                                            break;
                                        }
                                    }
                                    encodingName = ((fontReferences[fontIndex] as PdfReference).alhl() as PdfDictionary).jrd(LanvoDex.Actions.PdfNamedAction.b("", 18)).ToString();
                                    if (codeLists.Count > fontIndex)
                                    {
                                        List<string> codes = codeLists[fontIndex];
                                        char[] glyphCodes = new char[codes.Count];
                                        char[] glyphChars = new char[codes.Count];
                                        int count = 0;
                                        // Even tokens become glyphCodes, as in the printable path.
                                        for (int k = 0; k < codes.Count; k += 2)
                                        {
                                            glyphCodes[count] = (char)Convert.ToInt32(Convert.ToUInt64(codes[k], 16).ToString());
                                            count++;
                                        }
                                        int codeIndex = 0;
                                        count = 0;
                                        // Targets are built only from tokens of four or more
                                        // digits. A token whose two predecessors differ adds two
                                        // consecutive characters. For example, ["01", "0041"]
                                        // skips "01" and stores 'A' at glyphChars[0].
                                        while (codeIndex < codes.Count)
                                        {
                                            while (codes[codeIndex].Length < 4)
                                            {
                                                codeIndex++;
                                            }
                                            char glyph = (char)Convert.ToInt32(Convert.ToUInt64(codes[codeIndex], 16).ToString());
                                            if (codeIndex > 2 && codes[codeIndex - 1] != codes[codeIndex - 2])
                                            {
                                                glyphChars[count] = glyph;
                                                glyphChars[count + 1] = (char)(glyph + 1);
                                                count += 2;
                                            }
                                            else
                                            {
                                                glyphChars[count] = glyph;
                                                count++;
                                            }
                                            codeIndex += 2;
                                        }
                                        // Here the first digit is stored unchanged in pending,
                                        // with no dictionary lookup.
                                        if (pending.Length == 0)
                                        {
                                            pending += current.ToString();
                                        }
                                        else if (pending.Length == 1 && !inLiteral)
                                        {
                                            pending += current.ToString();
                                            current = (char)Convert.ToInt32(Convert.ToUInt64(pending, 16).ToString());
                                            pending = string.Empty;
                                            for (int k = 0; k < glyphCodes.Length; k++)
                                            {
                                                if (current == glyphCodes[k])
                                                {
                                                    current = glyphChars[k];
                                                    if (current != 0)
                                                    {
                                                        text += current.ToString();
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                        // Inside a literal, the byte is either buffered for the
                                        // special encoding or used as a one-based index into
                                        // glyphChars. For example, byte 1 yields glyphChars[0].
                                        if (inLiteral)
                                        {
                                            if (encodingName == LanvoDex.Actions.PdfNamedAction.b("", 18))
                                            {
                                                rawBytes.Add((byte)current);
                                            }
                                            else if (current < glyphChars.Length)
                                            {
                                                text += glyphChars[current - 1].ToString();
                                            }
                                        }
                                    }
                                }
                                escaped = false;
                            }
                        }
                    }
                }
                // Shifts the window left by one and appends the current byte, so the next
                // iteration's marker tests include it.
                for (int k = 0; k < aesc - 1; k++)
                {
                    window[k] = window[k + 1];
                }
                window[aesc - 1] = current;
                // The command block opens only from outside one; the close test runs inside the
                // inCommand branch.
                if (!inCommand && MatchesTrailingDelimiter(new string[1] { LanvoDex.Actions.PdfNamedAction.b("", 18) }, window))
                {
                    inCommand = true;
                }
            }
            result = text;
        }
        catch
        {
            result = LanvoDex.Actions.PdfNamedAction.b("", 18);
        }
        return result;
    }
}
