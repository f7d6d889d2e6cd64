/*
 * Extracts readable text from a page content byte stream, using per-font code tables parsed from
 * streams linked to each font. The first phase resolves each entry of fontReferences through the
 * page document's CrossTable, cuts a section out of the linked stream and splits its
 * angle-bracketed hex tokens into a token list and a code-to-code dictionary. The second phase
 * walks the content one byte at a time while keeping a sliding character window. Marker checks on
 * that window switch a text-block flag, a string mode and the current font, and each hex string,
 * literal string or character is turned into output text. fontNames and fontReferences are read as
 * parallel lists indexed by the same font number, and results of the first phase are only
 * appended, so later lookups depend on that order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;

internal partial class ConfigDefaults
{
    /// <summary>
    /// The result is built in two passes that share the cmaps and cmapTokens lists: font tables
    /// first, then the content scan. A null fontNames or a null or empty content returns a decoded
    /// marker string instead of text. Font parsing runs outside the try block, so its exceptions
    /// leave the method; any exception during the content scan is caught and replaced by a marker
    /// string.
    /// </summary>
    internal static string DecodeText(byte[] content, PdfPageBase page, List<PdfName> fontNames, List<IEnabledState> fontReferences)
    {
        // Every DecryptString call in this method passes this same key.
        const int StringKey = 10;

        // This check runs before any font work, while the content checks come only after all fonts
        // are parsed.
        if (fontNames == null)
        {
            return PdfNamedAction.DecryptString("", StringKey);
        }

        // textStarted is cleared by show operators, line breaks and string ends, and the literal
        // path drops the first printable character seen after each reset.
        bool textStarted = false;
        List<PdfArray2> fontArrays = new List<PdfArray2>();
        // Entries are added only for fonts that have the linked stream, so position n here matches
        // font n only while every earlier font also produced an entry; later lookups guard with a
        // Count check against currentFont.
        List<List<string>> cmapTokens = new List<List<string>>();
        List<Dictionary<double, double>> cmaps = new List<Dictionary<double, double>>();
        PdfFileWriter writer = null;

        // Widget pages are tested first so their Document is read through the PdfPageWidget type;
        // every other non-null page uses its base Document.
        if (page is PdfPageWidget)
        {
            writer = (page as PdfPageWidget).Document.CrossTable;
        }
        else if (page != null)
        {
            writer = page.Document.CrossTable;
        }

        // Each font reference is resolved to its dictionary through the writer, so fontReferences
        // must be at least as long as fontNames.
        for (int fontIndex = 0; fontIndex < fontNames.Count; fontIndex++)
        {
            IndirectObjectEntry fontEntry = fontReferences[fontIndex] as IndirectObjectEntry;
            PdfObjectDictionary fontObject = writer.WriteObject((IEnabledState)fontEntry) as PdfObjectDictionary;
            // This linked entry is optional, and when present the array stored under it is
            // collected into fontArrays.
            IndirectObjectEntry linkedEntry = fontObject.GetValue(PdfNamedAction.DecryptString("", StringKey)) as IndirectObjectEntry;
            if (linkedEntry != null)
            {
                PdfObjectDictionary linkedObject = writer.WriteObject((IEnabledState)linkedEntry) as PdfObjectDictionary;
                PdfArray2 array = linkedObject.GetValue(PdfNamedAction.DecryptString("", StringKey)) as PdfArray2;
                fontArrays.Add(array);
            }

            // A font without this stream entry is skipped and adds nothing to cmaps or cmapTokens.
            IndirectObjectEntry toUnicodeEntry = fontObject.GetValue(PdfNamedAction.DecryptString("", StringKey)) as IndirectObjectEntry;
            if (toUnicodeEntry == null)
            {
                continue;
            }

            PdfStream stream = writer.WriteObject((IEnabledState)toUnicodeEntry) as PdfStream;
            stream.WriteReferencedObjects();
            byte[] data = stream.Bytes();
            // The stream bytes are read as UTF-8 text so the section markers and angle brackets
            // can be found with IndexOf.
            string cmapText = Encoding.UTF8.GetString(data, 0, data.Length);

            // A first pair of markers bounds the section, with a second pair tried only when
            // neither of the first is found.
            int start = cmapText.IndexOf(PdfNamedAction.DecryptString("", StringKey));
            int end = cmapText.IndexOf(PdfNamedAction.DecryptString("", StringKey));
            if (start < 0 && end < 0)
            {
                start = cmapText.IndexOf(PdfNamedAction.DecryptString("", StringKey));
                end = cmapText.IndexOf(PdfNamedAction.DecryptString("", StringKey));
            }

            int rangeStart = cmapText.IndexOf(PdfNamedAction.DecryptString("", StringKey));
            int rangeEnd = cmapText.IndexOf(PdfNamedAction.DecryptString("", StringKey));
            if (rangeStart < 0 && rangeEnd < 0)
            {
                rangeStart = cmapText.IndexOf(PdfNamedAction.DecryptString("", StringKey));
                rangeEnd = cmapText.IndexOf(PdfNamedAction.DecryptString("", StringKey));
            }
            // A range-style pair replaces the earlier bounds only when its start lies beyond index
            // 0, so a match at the very first character does not override.
            if (rangeStart > 0)
            {
                start = rangeStart;
                end = rangeEnd;
            }

            // The 11 characters after the start marker are skipped. For example, start 20 and end
            // 80 give Substring(31, 49).
            string section = cmapText.Substring(start + 11, end - start - 11);
            List<string> tokens = new List<string>();
            string rest = section;
            int open = 0;
            int close = 0;
            Dictionary<double, double> map = new Dictionary<double, double>();

            // Each pass takes the text between the first '<' and the first '>' of the remainder
            // and then continues after that '>'. For example, " <0003> <0041>" yields "0003" and
            // leaves " <0041>". The loop ends once no '<' remains.
            while (open >= 0)
            {
                open = rest.IndexOf('<');
                close = rest.IndexOf('>');
                if (open >= 0 && close >= 0)
                {
                    string token = rest.Substring(open + 1, close - 1 - open);
                    tokens.Add(token);
                    rest = rest.Substring(close + 1, rest.Length - 1 - close);
                }
            }

            // Range layout is detected from the first triple whose first two tokens differ and
            // whose first and third tokens have equal hex values. For example, "0001", "0005",
            // "0001" sets hasRanges.
            bool hasRanges = false;
            for (int index = 0; index < tokens.Count; index += 3)
            {
                if (index + 2 < tokens.Count
                    && tokens[index] != tokens[index + 1]
                    && long.Parse(tokens[index], NumberStyles.HexNumber) == long.Parse(tokens[index + 2], NumberStyles.HexNumber))
                {
                    hasRanges = true;
                    break;
                }
            }

            // The loop stops at Count - 1, so a single trailing token is never mapped.
            // Dictionary.Add throws on a repeated source code, and long.Parse throws on non-hex
            // text.
            int position = 0;
            while (position < tokens.Count - 1)
            {
                // In range layout every triple maps its first token to its third, and the middle
                // token is ignored.
                if (hasRanges)
                {
                    if (position + 2 < tokens.Count)
                    {
                        map.Add((double)long.Parse(tokens[position], NumberStyles.HexNumber), (double)long.Parse(tokens[position + 2], NumberStyles.HexNumber));
                        position += 3;
                    }
                }
                else if (tokens[position] != tokens[position + 1])
                {
                    map.Add((double)long.Parse(tokens[position], NumberStyles.HexNumber), (double)long.Parse(tokens[position + 1], NumberStyles.HexNumber));
                    position += 2;
                }
                else if (position + 2 >= tokens.Count)
                {
                    map.Add((double)long.Parse(tokens[position], NumberStyles.HexNumber), (double)long.Parse(tokens[position + 1], NumberStyles.HexNumber));
                    position += 2;
                }
                else
                {
                    map.Add((double)long.Parse(tokens[position], NumberStyles.HexNumber), (double)long.Parse(tokens[position + 2], NumberStyles.HexNumber));
                    position += 3;
                }
            }

            cmaps.Add(map);
            cmapTokens.Add(tokens);
        }

        // These checks come after font parsing, so a font table error still throws even when there
        // is no content to decode.
        if (content == null)
        {
            return PdfNamedAction.DecryptString("", StringKey);
        }
        if (content.Length == 0)
        {
            return PdfNamedAction.DecryptString("", StringKey);
        }

        // All decoded characters, line breaks and block markers are appended to this one string.
        string text = string.Empty;
        string result;
        try
        {
            bool inTextBlock = false;
            bool escaped = false;
            // stringMode is 0 outside a string and 1 inside a hex or literal string.
            int stringMode = 0;
            // The window holds the last bufferSize characters. It starts as spaces so the first
            // marker checks compare against blanks and not default chars.
            char[] buffer = new char[bufferSize];
            for (int fill = 0; fill < bufferSize; fill++)
            {
                buffer[fill] = ' ';
            }

            // literalSeen is only ever set to true, so after the first '(' the hex-string path is
            // off and the literal handling stays on for the rest of the content.
            bool literalSeen = false;
            string fontName = null;
            // pendingCode holds the first character of a two-character code until its second
            // character arrives.
            string pendingCode = string.Empty;
            string fontType = string.Empty;
            int currentFont = 0;
            List<byte> literalBytes = new List<byte>();
            List<string> usedFonts = new List<string>();
            // shortCodes is only ever set to true, by a hex string of at most three digits, and it
            // changes how every later longer hex string is decoded.
            bool shortCodes = false;
            PdfObjectDictionary fontDictionary = null;

            // Each byte is cast straight to a char, so current is always between 0 and 255.
            for (int position = 0; position < content.Length; position++)
            {
                char current = (char)content[position];

                // The window is checked before the current byte is shifted in, so every marker
                // test sees the characters up to the previous byte.
                if (MatchesTerminator(new[] { PdfNamedAction.DecryptString("", StringKey) }, buffer))
                {
                    int slash = 0;
                    int operatorIndex = 0;
                    // The font name is taken between the last '/' and the last "Tf" in the window
                    // and cut at its first space. For example, "/F1 12 Tf" gives fontPart "F1 12 "
                    // and fontName "F1".
                    for (int index = 0; index < buffer.Length; index++)
                    {
                        if (buffer[index] == '/')
                        {
                            slash = index;
                        }
                        else if (buffer[index] == 'T' && buffer[index + 1] == 'f')
                        {
                            operatorIndex = index;
                        }
                    }
                    string fontPart = new string(buffer).Substring(slash + 1, operatorIndex - 1 - slash);
                    fontName = fontPart.Substring(0, fontPart.IndexOf(' '));
                }

                // These five show-operator markers are rebuilt on every byte and checked together
                // against the window.
                string[] showOperators = new[]
                {
                    PdfNamedAction.DecryptString("", StringKey),
                    PdfNamedAction.DecryptString("", StringKey),
                    PdfNamedAction.DecryptString("", StringKey),
                    PdfNamedAction.DecryptString("", StringKey),
                    PdfNamedAction.DecryptString("", StringKey)
                };
                if (MatchesTerminator(showOperators, buffer))
                {
                    // Buffered literal bytes are decoded only if they contain ')'. Everything from
                    // the last ')' onward is removed first.
                    if (literalBytes.Count > 0 && literalBytes.Contains((byte)')'))
                    {
                        string decoded = string.Empty;
                        int lastParen = literalBytes.LastIndexOf((byte)')');
                        literalBytes.RemoveRange(lastParen, literalBytes.Count - lastParen);
                        // Pairs of bytes read as big-endian UTF-16 are looked up in the current
                        // font's map. For example, bytes 00 03 give char 3, and a map entry 3 to
                        // 65 yields "A".
                        string unicodeText = Encoding.BigEndianUnicode.GetString(literalBytes.ToArray());
                        string asciiText = Encoding.ASCII.GetString(literalBytes.ToArray());
                        int mapped = 0;
                        foreach (char symbol in unicodeText)
                        {
                            if (cmaps.Count > currentFont && cmaps[currentFont].ContainsKey(symbol))
                            {
                                mapped++;
                                decoded += ((char)(ushort)cmaps[currentFont][symbol]).ToString();
                            }
                        }
                        literalBytes.Clear();
                        // If any UTF-16 char had no entry, the result is rebuilt one byte per char
                        // from the ASCII reading, and unmapped bytes are dropped.
                        if (mapped != unicodeText.Length)
                        {
                            decoded = "";
                            foreach (char symbol in asciiText)
                            {
                                if (cmaps.Count > currentFont && cmaps[currentFont].ContainsKey(symbol))
                                {
                                    decoded += ((char)(ushort)cmaps[currentFont][symbol]).ToString();
                                }
                            }
                        }
                        text += decoded;
                    }
                    else
                    {
                        literalBytes.Clear();
                    }
                    // A show operator always ends the current string and resets textStarted,
                    // whether or not bytes were decoded.
                    stringMode = 0;
                    textStarted = false;
                }

                if (inTextBlock)
                {
                    // Inside a block the font name is read again, but only outside a string and
                    // only when the first two markers do not match.
                    if (stringMode == 0
                        && !MatchesTerminator(new[] { PdfNamedAction.DecryptString("", StringKey), PdfNamedAction.DecryptString("", StringKey) }, buffer)
                        && MatchesTerminator(new[] { PdfNamedAction.DecryptString("", StringKey) }, buffer))
                    {
                        int slash = 0;
                        int operatorIndex = 0;
                        for (int index = 0; index < buffer.Length; index++)
                        {
                            if (buffer[index] == '/')
                            {
                                slash = index;
                            }
                            else if (buffer[index] == 'T' && buffer[index + 1] == 'f')
                            {
                                operatorIndex = index;
                            }
                        }
                        string fontPart = new string(buffer).Substring(slash + 1, operatorIndex - 1 - slash);
                        fontName = fontPart.Substring(0, fontPart.IndexOf(' '));
                    }

                    // The block-end marker turns the text-block flag off and appends a decoded
                    // marker to the output.
                    if (stringMode == 0 && MatchesTerminator(new[] { PdfNamedAction.DecryptString("", StringKey) }, buffer))
                    {
                        inTextBlock = false;
                        text += PdfNamedAction.DecryptString("", StringKey);
                    }
                    else if (current == '<' && stringMode == 0 && !escaped)
                    {
                        if (!literalSeen)
                        {
                            stringMode = 1;
                            int end = position;
                            while (end < content.Length - 1 && (char)content[end] != '>')
                            {
                                end++;
                            }

                            // When no '>' appears before the last byte, nothing is decoded, but
                            // stringMode stays 1.
                            if (end < content.Length - 1)
                            {
                                // length counts the digits between the brackets. For example,
                                // "<0041>" starting at position p ends at p + 5 and gives length
                                // 4.
                                int length = end - position - 1;
                                byte[] hexBytes = new byte[length];
                                for (int index = 0; index < length; index++)
                                {
                                    hexBytes[index] = content[position + 1 + index];
                                }

                                UTF8Encoding utf8 = new UTF8Encoding();
                                int filled = 0;
                                byte[] group = new byte[length];

                                // For one to three digits, only the first two digits are used.
                                // They are looked up in the first font's token list regardless of
                                // currentFont, and the token after the match supplies the char. A
                                // missing pair gives IndexOf -1, so token 0 is used.
                                if (length <= 3)
                                {
                                    shortCodes = true;
                                    for (int index = 0; index < 2; index++)
                                    {
                                        group[filled] = hexBytes[index];
                                        if (filled != 1)
                                        {
                                            filled++;
                                        }
                                        else
                                        {
                                            char[] digits = utf8.GetString(group).ToCharArray();
                                            string pair = digits[0].ToString() + digits[1].ToString();
                                            int found = cmapTokens[0].IndexOf(pair);
                                            found++;
                                            text += (char)long.Parse(cmapTokens[0][found], NumberStyles.HexNumber);
                                            filled = 0;
                                        }
                                    }
                                }
                                else
                                {
                                    // Without shortCodes every four digits become one char. For
                                    // example, "00410042" yields "AB". With shortCodes the digits
                                    // wait until the group is full and are then decoded in pairs
                                    // through the first font's token list.
                                    for (int index = 0; index < length; index++)
                                    {
                                        group[filled] = hexBytes[index];
                                        string groupText = utf8.GetString(group);
                                        int digitIndex = 0;
                                        if (shortCodes && filled == length - 1)
                                        {
                                            char[] digits = groupText.ToCharArray();
                                            for (int pairIndex = 0; pairIndex < length / 2; pairIndex++)
                                            {
                                                string pair = null;
                                                for (int digit = 0; digit < 2; digit++)
                                                {
                                                    pair += digits[digitIndex];
                                                    digitIndex++;
                                                }
                                                int found = cmapTokens[0].IndexOf(pair);
                                                found++;
                                                text += (char)long.Parse(cmapTokens[0][found], NumberStyles.HexNumber);
                                            }
                                            filled = 0;
                                        }
                                        else if (filled == 3 && !shortCodes)
                                        {
                                            text += (char)long.Parse(groupText, NumberStyles.HexNumber);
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
                        // '(' opens a literal string and permanently switches the scan to literal
                        // mode.
                        if (current == '(' && stringMode == 0 && !escaped)
                        {
                            stringMode = 1;
                            literalSeen = true;
                        }
                        else if (MatchesTerminator(new[] { PdfNamedAction.DecryptString("", StringKey), PdfNamedAction.DecryptString("", StringKey), PdfNamedAction.DecryptString("", StringKey) }, buffer))
                        {
                            text += Environment.NewLine;
                            textStarted = false;
                        }
                        else if (MatchesTerminator(new[] { PdfNamedAction.DecryptString("", StringKey) }, buffer))
                        {
                            text += Environment.NewLine;
                            textStarted = false;
                        }
                        else if (MatchesTerminator(new[] { PdfNamedAction.DecryptString("", StringKey) }, buffer))
                        {
                            stringMode = 0;
                            textStarted = false;
                        }

                        // ')' ends the string only when no literal bytes are buffered. Otherwise
                        // the bytes stay pending until a show operator flushes them.
                        if (current == ')' && stringMode == 1 && !escaped && literalBytes.Count <= 0)
                        {
                            stringMode = 0;
                            textStarted = false;
                        }

                        // '>' closes a hex string and clears pendingCode only before any literal
                        // has been seen.
                        if (current == '>' && stringMode == 1 && !escaped)
                        {
                            if (!literalSeen)
                            {
                                stringMode = 0;
                                pendingCode = string.Empty;
                            }
                        }
                        else if (stringMode == 1)
                        {
                            // A backslash is consumed here and adds nothing to the output.
                            if (current == '\\' && !escaped)
                            {
                                escaped = true;
                            }
                            else if ((current >= ' ' && current <= '~') || (current >= 128 && current < 255))
                            {
                                // The key is the decoded marker plus fontName, matched against
                                // each fontNames entry's ToString(). usedFonts records only
                                // changes of key, never repeats.
                                string fontKey = PdfNamedAction.DecryptString("", StringKey) + fontName;
                                if (usedFonts.Count < 1 || usedFonts[usedFonts.Count - 1] != fontKey)
                                {
                                    usedFonts.Add(fontKey);
                                }

                                // Without a matching name currentFont keeps its previous value,
                                // which starts at 0.
                                for (int candidate = 0; candidate < fontNames.Count; candidate++)
                                {
                                    if (fontKey.Equals(fontNames[candidate].ToString()))
                                    {
                                        currentFont = candidate;
                                        break;
                                    }
                                }

                                // The font's type value is kept for the literal checks below, and
                                // the dictionary itself decides whether the map lookups apply.
                                fontType = ((fontReferences[currentFont] as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary).GetValue(PdfNamedAction.DecryptString("", StringKey)).ToString();
                                fontDictionary = (fontReferences[currentFont] as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;

                                // The table path needs both the named entry in the font dictionary
                                // and a token list at this font's index.
                                if (fontDictionary.ContainsName(PdfNamedAction.DecryptString("", StringKey)) && cmapTokens.Count > currentFont)
                                {
                                    List<string> tokens = cmapTokens[currentFont];
                                    char[] sourceCodes = new char[tokens.Count];
                                    char[] targetCodes = new char[tokens.Count];
                                    // Before any literal, even tokens become source codes and odd
                                    // tokens become target codes in two parallel arrays.
                                    if (!literalSeen)
                                    {
                                        int count = 0;
                                        for (int index = 0; index < tokens.Count; index += 2)
                                        {
                                            sourceCodes[count] = (char)Convert.ToInt32(Convert.ToUInt64(tokens[index], 16).ToString());
                                            count++;
                                        }
                                        count = 0;
                                        for (int index = 1; index < tokens.Count; index += 2)
                                        {
                                            targetCodes[count] = (char)Convert.ToInt32(Convert.ToUInt64(tokens[index], 16).ToString());
                                            count++;
                                        }
                                    }

                                    // The first character of a code is stored already mapped
                                    // through the font's map, and only when the map contains it.
                                    if (pendingCode.Length == 0)
                                    {
                                        if (cmaps[currentFont].ContainsKey(current))
                                        {
                                            pendingCode += ((char)(ushort)cmaps[currentFont][current]).ToString();
                                        }
                                    }
                                    else if (pendingCode.Length == 1 && !literalSeen)
                                    {
                                        pendingCode += current.ToString();
                                        current = (char)Convert.ToInt32(Convert.ToUInt64(pendingCode, 16).ToString());
                                        pendingCode = string.Empty;
                                        for (int index = 0; index < sourceCodes.Length; index++)
                                        {
                                            if (current == sourceCodes[index])
                                            {
                                                current = targetCodes[index];
                                                if (current != 0)
                                                {
                                                    text += current.ToString();
                                                }
                                                break;
                                            }
                                        }
                                    }
                                }

                                // In literal mode the first character after a reset only sets
                                // textStarted. A matching font type buffers raw bytes for the
                                // show-operator flush, and other chars are appended mapped when
                                // possible or unchanged.
                                if (literalSeen)
                                {
                                    if (!textStarted)
                                    {
                                        textStarted = true;
                                    }
                                    else if (fontType == PdfNamedAction.DecryptString("", StringKey))
                                    {
                                        literalBytes.Add((byte)current);
                                    }
                                    else if (!fontDictionary.ContainsName(PdfNamedAction.DecryptString("", StringKey))
                                        || cmaps.Count <= currentFont
                                        || !cmaps[currentFont].ContainsKey(current))
                                    {
                                        text += current.ToString();
                                    }
                                    else
                                    {
                                        text += ((char)(ushort)cmaps[currentFont][current]).ToString();
                                    }
                                }
                            }
                            else
                            {
                                string fontKey = PdfNamedAction.DecryptString("", StringKey) + fontName;
                                if (usedFonts.Count < 1 || usedFonts[usedFonts.Count - 1] != fontKey)
                                {
                                    usedFonts.Add(fontKey);
                                }

                                for (int candidate = 0; candidate < fontNames.Count; candidate++)
                                {
                                    if (fontKey.Equals(fontNames[candidate].ToString()))
                                    {
                                        currentFont = candidate;
                                        break;
                                    }
                                }

                                fontType = ((fontReferences[currentFont] as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary).GetValue(PdfNamedAction.DecryptString("", StringKey)).ToString();

                                // Glyph chars are built by walking every second token and skipping
                                // tokens shorter than four characters.
                                if (cmapTokens.Count > currentFont)
                                {
                                    List<string> tokens = cmapTokens[currentFont];
                                    char[] glyphCodes = new char[tokens.Count];
                                    char[] glyphChars = new char[tokens.Count];

                                    int count = 0;
                                    for (int index = 0; index < tokens.Count; index += 2)
                                    {
                                        glyphCodes[count] = (char)Convert.ToInt32(Convert.ToUInt64(tokens[index], 16).ToString());
                                        count++;
                                    }

                                    int tokenIndex = 0;
                                    int charIndex = 0;
                                    while (tokenIndex < tokens.Count)
                                    {
                                        while (tokens[tokenIndex].Length < 4)
                                        {
                                            tokenIndex++;
                                        }

                                        char code = (char)Convert.ToInt32(Convert.ToUInt64(tokens[tokenIndex], 16).ToString());
                                        // A token at index two or less, or one whose two previous
                                        // tokens are equal, adds one char. Otherwise it adds the
                                        // code and the code plus one.
                                        if (tokenIndex <= 2 || tokens[tokenIndex - 1] == tokens[tokenIndex - 2])
                                        {
                                            glyphChars[charIndex] = code;
                                            charIndex++;
                                        }
                                        else
                                        {
                                            glyphChars[charIndex] = code;
                                            glyphChars[charIndex + 1] = (char)(code + 1);
                                            charIndex += 2;
                                        }
                                        tokenIndex += 2;
                                    }

                                    // Unlike the table path above, the first character is stored
                                    // here unmapped.
                                    if (pendingCode.Length == 0)
                                    {
                                        pendingCode += current.ToString();
                                    }
                                    else if (pendingCode.Length == 1 && !literalSeen)
                                    {
                                        pendingCode += current.ToString();
                                        current = (char)Convert.ToInt32(Convert.ToUInt64(pendingCode, 16).ToString());
                                        pendingCode = string.Empty;
                                        for (int index = 0; index < glyphCodes.Length; index++)
                                        {
                                            if (current == glyphCodes[index])
                                            {
                                                current = glyphChars[index];
                                                if (current != 0)
                                                {
                                                    text += current.ToString();
                                                }
                                                break;
                                            }
                                        }
                                    }

                                    // In literal mode a matching font type buffers the raw byte.
                                    // Otherwise a code below glyphChars.Length appends
                                    // glyphChars[code - 1], so code 5 gives glyphChars[4].
                                    if (literalSeen)
                                    {
                                        if (fontType == PdfNamedAction.DecryptString("", StringKey))
                                        {
                                            literalBytes.Add((byte)current);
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

                // The window moves left by one and the current byte goes in last, so the window
                // always ends with the most recent byte.
                for (int shift = 0; shift < bufferSize - 1; shift++)
                {
                    buffer[shift] = buffer[shift + 1];
                }
                buffer[bufferSize - 1] = current;
                // Entry into a text block is tested after the shift, so block handling begins with
                // the next byte.
                if (!inTextBlock && MatchesTerminator(new[] { PdfNamedAction.DecryptString("", StringKey) }, buffer))
                {
                    inTextBlock = true;
                }
            }

            result = text;
        }
        catch
        {
            result = PdfNamedAction.DecryptString("", StringKey);
        }
        return result;
    }
}
