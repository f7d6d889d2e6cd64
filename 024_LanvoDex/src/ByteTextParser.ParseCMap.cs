/*
 * Extracts plain text from a page content byte array by decoding its string bytes through
 * character-code maps built from the page's fonts. ParseCMap first resolves each listed font
 * through the page document's cross table and parses a referenced stream into a list of hex tokens
 * and a code-to-value dictionary. It then walks the content bytes one at a time, keeping a sliding
 * character window that MatchesTrailing and ReadFontNameFromWindow inspect to find marker strings
 * and the active font name. Hex and parenthesized string bytes are translated through the token
 * lists, the dictionaries and ParseHexChar, and appended to one result string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;

internal partial class ByteTextParser
{
    /// <summary>
    /// fontNames and fontObjects are parallel lists: the font at index i is fontObjects[i], whose
    /// name is matched against fontNames[i] while decoding, so fontObjects must be at least as long
    /// as fontNames. The per-font lists built below share that index only while every font has a
    /// mapping stream, because a font without one adds no entry.
    /// </summary>
    internal static string ParseCMap(byte[] data, PdfPageBase page, List<PdfName> fontNames, List<PdfObject> fontObjects)
    {
        // Every string this method compares, searches for or returns comes from PdfNamedAction.b
        // called with this argument.
        const int StringKey = 10;

        // With no font names there are no maps to build, so it returns before data is examined.
        if (fontNames == null)
        {
            return PdfNamedAction.b("", StringKey);
        }

        // Used only in the byte walk: set once the first byte of a parenthesized string has been
        // swallowed, and cleared whenever a marker ends or resets the current string.
        bool parenSkipped = false;
        List<PdfArray> fontArrays = new List<PdfArray>();
        List<List<string>> codeLists = new List<List<string>>();
        // One dictionary per font that has a mapping stream, from source code to output code, both
        // stored as double; lookups pass a char, which widens implicitly to the same double key.
        List<Dictionary<double, double>> unicodeMaps = new List<Dictionary<double, double>>();
        // Cross table of the owning document, read through PdfPageWidget's own Document property
        // when the page is one. If page is null this stays null and the first font lookup throws.
        PdfCrossTable resolver = null;

        if (page is PdfPageWidget)
        {
            resolver = (page as PdfPageWidget).Document.CrossTable;
        }
        else if (page != null)
        {
            resolver = page.Document.CrossTable;
        }

        // Nothing in this loop is inside the try block below, so a missing dictionary entry, an
        // absent marker or a malformed hex token raises an exception to the caller instead of
        // giving the fallback string.
        for (int fontIndex = 0; fontIndex < fontNames.Count; fontIndex++)
        {
            IndirectReference fontRef = fontObjects[fontIndex] as IndirectReference;
            PdfDictionary fontDict = resolver.ResolveReference(fontRef) as PdfDictionary;
            // When the font dictionary holds a reference under this key, the array from the
            // referenced dictionary is kept in fontArrays; fonts without it add nothing, so
            // fontArrays need not line up with fontNames.
            IndirectReference descendantRef = fontDict.kiu(PdfNamedAction.b("", StringKey)) as IndirectReference;
            if (descendantRef != null)
            {
                PdfDictionary descendant = resolver.ResolveReference(descendantRef) as PdfDictionary;
                PdfArray array = descendant.kiu(PdfNamedAction.b("", StringKey)) as PdfArray;
                fontArrays.Add(array);
            }

            // Fonts without this referenced stream get no token list and no map, because the
            // continue skips both Add calls at the end of the loop.
            IndirectReference toUnicodeRef = fontDict.kiu(PdfNamedAction.b("", StringKey)) as IndirectReference;
            if (toUnicodeRef == null)
            {
                continue;
            }

            PdfStream stream = resolver.ResolveReference(toUnicodeRef) as PdfStream;
            stream.WriteValue();
            byte[] content = stream.get_Content();
            // The stream content is read as UTF-8 text so that the markers and angle-bracket
            // tokens can be found with string searches.
            string cmap = Encoding.UTF8.GetString(content, 0, content.Length);

            // Two pairs of markers are tried for the section to parse, the second pair only when
            // neither marker of the first is present; the next four searches repeat this for an
            // alternative section.
            int start = cmap.IndexOf(PdfNamedAction.b("", StringKey));
            int end = cmap.IndexOf(PdfNamedAction.b("", StringKey));
            if (start < 0 && end < 0)
            {
                start = cmap.IndexOf(PdfNamedAction.b("", StringKey));
                end = cmap.IndexOf(PdfNamedAction.b("", StringKey));
            }

            int altStart = cmap.IndexOf(PdfNamedAction.b("", StringKey));
            int altEnd = cmap.IndexOf(PdfNamedAction.b("", StringKey));
            if (altStart < 0 && altEnd < 0)
            {
                altStart = cmap.IndexOf(PdfNamedAction.b("", StringKey));
                altEnd = cmap.IndexOf(PdfNamedAction.b("", StringKey));
            }
            // The alternative section replaces the first only when its start is found past index
            // 0, so a match at the very beginning of the content keeps the first choice.
            if (altStart > 0)
            {
                start = altStart;
                end = altEnd;
            }

            // The body begins 11 characters after the start match and stops just before the end
            // match; when no pair was found, start and end are -1 and Substring throws.
            string body = cmap.Substring(start + 11, end - start - 11);
            List<string> tokens = new List<string>();
            string rest = body;
            int open = 0;
            int close = 0;
            Dictionary<double, double> map = new Dictionary<double, double>();

            // Cuts each <...> group out of the body in order: "<0003> <0041>" gives the tokens
            // "0003" and "0041". Text outside brackets is dropped, and the loop ends once either
            // bracket is no longer found.
            while (open >= 0 && close >= 0)
            {
                open = rest.IndexOf('<');
                close = rest.IndexOf('>');
                if (open >= 0 && close >= 0)
                {
                    tokens.Add(rest.Substring(open + 1, close - 1 - open));
                    rest = rest.Substring(close + 1, rest.Length - 1 - close);
                }
            }

            // Decides how the whole token list is read: if any aligned triple has a first token
            // that differs as a string from the second but equals the third in hex value, every
            // entry is read as a triple. For "20", "7E", "20" the values 0x20 and 0x20 match, so
            // isRange is set.
            bool isRange = false;
            for (int k = 0; k < tokens.Count; k += 3)
            {
                if (k + 2 < tokens.Count
                    && tokens[k] != tokens[k + 1]
                    && long.Parse(tokens[k], NumberStyles.HexNumber) == long.Parse(tokens[k + 2], NumberStyles.HexNumber))
                {
                    isRange = true;
                    break;
                }
            }

            // Without the triple layout, tokens are read in pairs, except that a pair whose two
            // strings are equal is read as a triple: "41", "41", "0041" maps 0x41 to 0x41 and
            // advances by three. A trailing odd token is ignored because the loop stops at Count -
            // 1.
            int index = 0;
            while (index < tokens.Count - 1)
            {
                if (isRange)
                {
                    if (index + 2 >= tokens.Count)
                    {
                        break;
                    }
                    // Only the first and third tokens of a triple are stored, so "20", "7E", "20"
                    // yields the single entry 0x20 -> 0x20. Dictionary.Add throws on a repeated
                    // source code, and that exception leaves the method.
                    map.Add(long.Parse(tokens[index], NumberStyles.HexNumber), long.Parse(tokens[index + 2], NumberStyles.HexNumber));
                    index += 3;
                }
                else if (tokens[index] != tokens[index + 1] || index + 2 >= tokens.Count)
                {
                    map.Add(long.Parse(tokens[index], NumberStyles.HexNumber), long.Parse(tokens[index + 1], NumberStyles.HexNumber));
                    index += 2;
                }
                else
                {
                    map.Add(long.Parse(tokens[index], NumberStyles.HexNumber), long.Parse(tokens[index + 2], NumberStyles.HexNumber));
                    index += 3;
                }
            }

            // unicodeMaps and codeLists grow together, so one index reaches both a font's map and
            // its raw tokens.
            unicodeMaps.Add(map);
            codeLists.Add(tokens);
        }

        // The font phase above runs even for empty data, so its exceptions surface before this
        // check.
        if (data == null || data.Length == 0)
        {
            return PdfNamedAction.b("", StringKey);
        }

        string result = string.Empty;
        // From here any exception, such as a failed hex parse or an out-of-range index, is
        // swallowed, and the call returns the value of the PdfNamedAction.b call in the catch
        // rather than partial text.
        try
        {
            // inText is set once the window ends with a start marker; mode is 0 between strings
            // and 1 inside a hex or parenthesized string.
            bool inText = false;
            bool escaped = false;
            int mode = 0;
            // window holds the most recent bufferSize bytes, oldest first, and starts filled with
            // spaces so trailing comparisons work before that many bytes have been read.
            char[] window = new char[bufferSize];
            for (int k = 0; k < bufferSize; k++)
            {
                window[k] = ' ';
            }

            bool literal = false;
            string fontName = null;
            string hexBuffer = string.Empty;
            string encoding = string.Empty;
            // Index into fontNames of the font picked by the last name match; it keeps its
            // previous value, starting at 0, when no name matches.
            int mapIndex = 0;
            // Raw bytes of a parenthesized string, gathered for fonts whose encoding matches a
            // given marker and decoded together when a flush marker appears.
            List<byte> pending = new List<byte>();
            // Once a hex string of three or fewer digits has been seen, shortHex stays set for the
            // rest of the call and changes how later long hex strings are split.
            bool shortHex = false;
            PdfDictionary fontResource = null;
            char[] codes = null;
            char[] values = null;
            char[] glyphCodes = null;
            char[] glyphValues = null;

            for (int pos = 0; pos < data.Length; pos++)
            {
                // Each byte is widened directly to a char, so bytes 128-255 become U+0080-U+00FF
                // with no UTF-8 decoding.
                char current = (char)data[pos];

                // current is only appended to the window at the end of the iteration, so every
                // MatchesTrailing test in the loop sees the bytes up to pos - 1.
                if (MatchesTrailing(new string[] { PdfNamedAction.b("", StringKey) }, window))
                {
                    fontName = ReadFontNameFromWindow(window);
                }

                // When any of these five markers ends the window, pending bytes are flushed into
                // the result and the current string is closed by resetting mode and parenSkipped.
                if (MatchesTrailing(new string[]
                {
                    PdfNamedAction.b("", StringKey),
                    PdfNamedAction.b("", StringKey),
                    PdfNamedAction.b("", StringKey),
                    PdfNamedAction.b("", StringKey),
                    PdfNamedAction.b("", StringKey)
                }, window))
                {
                    // pending holds a closed string only when it contains ')'; everything from the
                    // last ')' onward, the parenthesis and any bytes collected after it, is cut
                    // off before decoding.
                    if (pending.Count > 0 && pending.Contains((byte)')'))
                    {
                        string decoded = string.Empty;
                        pending.RemoveRange(pending.LastIndexOf((byte)')'), pending.Count - pending.LastIndexOf((byte)')'));
                        // The bytes are first read as big-endian UTF-16, two bytes per char, and
                        // each char goes through the current font's map; bytes 00 41 give U+0041,
                        // which outputs whatever 0x41 maps to.
                        string unicodeText = Encoding.BigEndianUnicode.GetString(pending.ToArray());
                        string asciiText = Encoding.ASCII.GetString(pending.ToArray());
                        int mapped = 0;
                        foreach (char c in unicodeText)
                        {
                            if (unicodeMaps.Count > mapIndex && unicodeMaps[mapIndex].ContainsKey(c))
                            {
                                mapped++;
                                decoded += ((char)(ushort)unicodeMaps[mapIndex][c]).ToString();
                            }
                        }
                        pending.Clear();
                        // If even one UTF-16 char had no map entry, the string is redone one byte
                        // per char through Encoding.ASCII, which turns bytes above 127 into '?';
                        // bytes without an entry are dropped in this pass.
                        if (mapped != unicodeText.Length)
                        {
                            decoded = "";
                            foreach (char c in asciiText)
                            {
                                if (unicodeMaps.Count > mapIndex && unicodeMaps[mapIndex].ContainsKey(c))
                                {
                                    decoded += ((char)(ushort)unicodeMaps[mapIndex][c]).ToString();
                                }
                            }
                        }
                        result += decoded;
                    }
                    else
                    {
                        pending.Clear();
                    }
                    mode = 0;
                    parenSkipped = false;
                }

                // String decoding only runs between the start marker detected at the bottom of the
                // loop and the end marker tested below.
                if (inText)
                {
                    bool endOfText = false;
                    if (mode == 0)
                    {
                        // Outside a string, a trailing marker that is not one of the two excluded
                        // ones sets the active font name from the window.
                        if (!MatchesTrailing(new string[] { PdfNamedAction.b("", StringKey), PdfNamedAction.b("", StringKey) }, window)
                            && MatchesTrailing(new string[] { PdfNamedAction.b("", StringKey) }, window))
                        {
                            fontName = ReadFontNameFromWindow(window);
                        }

                        // The end marker leaves text mode and appends the value of the
                        // PdfNamedAction.b call; endOfText keeps this byte from also being read as
                        // string content.
                        if (MatchesTrailing(new string[] { PdfNamedAction.b("", StringKey) }, window))
                        {
                            inText = false;
                            result += PdfNamedAction.b("", StringKey);
                            endOfText = true;
                        }
                    }

                    if (!endOfText)
                    {
                        // A '<' outside a string starts a hex string, but only while literal is
                        // false.
                        if (current == '<' && mode == 0 && !escaped)
                        {
                            if (!literal)
                            {
                                mode = 1;
                                int close = pos;
                                // Looks ahead to the matching '>' without consuming bytes; the
                                // outer loop still visits each hex digit afterwards with mode 1.
                                // Without a '>' before the final byte the string is not decoded
                                // here.
                                while (close < data.Length - 1 && data[close] != '>')
                                {
                                    close++;
                                }

                                if (close < data.Length - 1)
                                {
                                    byte[] hex = new byte[close - pos - 1];
                                    for (int k = 0, src = pos + 1; src < close; k++, src++)
                                    {
                                        hex[k] = data[src];
                                    }

                                    UTF8Encoding utf8 = new UTF8Encoding();
                                    int filled = 0;
                                    int length = close - pos - 1;
                                    byte[] chunk = new byte[length];

                                    // Strings of up to three digits use the first font's token
                                    // list: the first two digits form a code, and the token after
                                    // that code in codeLists[0] is parsed as the output. For <41>
                                    // with tokens "41", "0041" this appends 'A'. An absent code
                                    // gives IndexOf -1, so index 0, the first token, is used.
                                    if (length <= 3)
                                    {
                                        shortHex = true;
                                        for (int k = 0; k < 2; k++)
                                        {
                                            chunk[filled] = hex[k];
                                            if (filled != 1)
                                            {
                                                filled++;
                                            }
                                            else
                                            {
                                                char[] pair = utf8.GetString(chunk).ToCharArray();
                                                string code = pair[0].ToString() + pair[1];
                                                int at = codeLists[0].IndexOf(code) + 1;
                                                result += (char)long.Parse(codeLists[0][at], NumberStyles.HexNumber);
                                                filled = 0;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Longer strings are read as groups of four hex digits,
                                        // each parsed straight into one char, so <0041> appends
                                        // 'A'. Once shortHex is set, all digits are collected
                                        // first and split into two-digit codes looked up in
                                        // codeLists[0] as in the short case.
                                        for (int k = 0; k < length; k++)
                                        {
                                            chunk[filled] = hex[k];
                                            string text = utf8.GetString(chunk);
                                            int charIndex = 0;
                                            if (shortHex && filled == length - 1)
                                            {
                                                char[] chars = text.ToCharArray();
                                                for (int pairIndex = 0; pairIndex < length / 2; pairIndex++)
                                                {
                                                    string code = null;
                                                    for (int r = 0; r < 2; r++)
                                                    {
                                                        code += chars[charIndex];
                                                        charIndex++;
                                                    }
                                                    int at = codeLists[0].IndexOf(code) + 1;
                                                    result += (char)long.Parse(codeLists[0][at], NumberStyles.HexNumber);
                                                }
                                                filled = 0;
                                            }
                                            else if (filled == 3 && !shortHex)
                                            {
                                                result += (char)long.Parse(text, NumberStyles.HexNumber);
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
                            // '(' outside a string opens a parenthesized string; this same byte
                            // then falls through to the mode-1 branch below, where parenSkipped
                            // absorbs it.
                            if (current == '(' && mode == 0 && !escaped)
                            {
                                mode = 1;
                                literal = true;
                            }
                            else if (MatchesTrailing(new string[]
                            {
                                PdfNamedAction.b("", StringKey),
                                PdfNamedAction.b("", StringKey),
                                PdfNamedAction.b("", StringKey)
                            }, window))
                            {
                                result += Environment.NewLine;
                                parenSkipped = false;
                            }
                            else if (MatchesTrailing(new string[] { PdfNamedAction.b("", StringKey) }, window))
                            {
                                result += Environment.NewLine;
                                parenSkipped = false;
                            }
                            else if (MatchesTrailing(new string[] { PdfNamedAction.b("", StringKey) }, window))
                            {
                                mode = 0;
                                parenSkipped = false;
                            }

                            // ')' closes a string only while nothing is pending; with pending
                            // bytes the ')' is queued too and mode stays 1, so bytes up to the
                            // next flush marker are collected and then cut off at the flush.
                            if (current == ')' && mode == 1 && !escaped && pending.Count <= 0)
                            {
                                mode = 0;
                                parenSkipped = false;
                            }

                            // '>' ends a hex string and clears the two-digit buffer; inside a
                            // parenthesized string this branch still matches, so the byte is
                            // dropped without reaching the else-if.
                            if (current == '>' && mode == 1 && !escaped)
                            {
                                if (!literal)
                                {
                                    mode = 0;
                                    hexBuffer = string.Empty;
                                }
                            }
                            else if (mode == 1)
                            {
                                // Printable means 0x20-0x7E or 0x80-0xFE; other bytes, such as
                                // control codes and 0xFF, take the glyph-table branch further
                                // down.
                                bool printable = (current >= ' ' && current <= '~') || (current >= 128 && current < 255);
                                if (current == '\\' && !escaped)
                                {
                                    escaped = true;
                                }
                                else if (printable)
                                {
                                    // fontNames entries are compared as strings against a marker
                                    // prefix plus the name read from the window; the matching
                                    // index selects the font dictionary, map and token list used
                                    // for this byte.
                                    string key = PdfNamedAction.b("", StringKey) + fontName;
                                    for (int k = 0; k < fontNames.Count; k++)
                                    {
                                        if (key.Equals(fontNames[k].ToString()))
                                        {
                                            mapIndex = k;
                                            break;
                                        }
                                    }

                                    // encoding holds the text of one entry of the selected font
                                    // dictionary; comparing it with a marker later decides whether
                                    // bytes are batched in pending.
                                    encoding = (resolver.ResolveReference(fontObjects[mapIndex] as IndirectReference) as PdfDictionary).kiu(PdfNamedAction.b("", StringKey)).ToString();
                                    fontResource = resolver.ResolveReference(fontObjects[mapIndex] as IndirectReference) as PdfDictionary;

                                    // When the font has this entry and a token list, even tokens
                                    // become codes and odd tokens their values: "41", "0061" give
                                    // codes[0] 'A' and values[0] 'a'. In a parenthesized string
                                    // the arrays are left as zero chars.
                                    if (fontResource.ContainsKey2(PdfNamedAction.b("", StringKey)) && codeLists.Count > mapIndex)
                                    {
                                        List<string> codeList = codeLists[mapIndex];
                                        codes = new char[codeList.Count];
                                        values = new char[codeList.Count];
                                        if (!literal)
                                        {
                                            int n = 0;
                                            for (int k = 0; k < codeList.Count; k += 2)
                                            {
                                                codes[n] = ParseHexChar(codeList[k]);
                                                n++;
                                            }
                                            n = 0;
                                            for (int k = 1; k < codeList.Count; k += 2)
                                            {
                                                values[n] = ParseHexChar(codeList[k]);
                                                n++;
                                            }
                                        }

                                        // hexBuffer gathers two hex digits: the first byte is
                                        // stored, mapped through the font's dictionary, only if it
                                        // has an entry; the second completes the pair. With "4"
                                        // then '1', "41" parses to 'A', and if codes[0] is 'A',
                                        // values[0] is appended unless it is '\0'.
                                        if (hexBuffer.Length == 0)
                                        {
                                            if (unicodeMaps[mapIndex].ContainsKey(current))
                                            {
                                                hexBuffer += ((char)(ushort)unicodeMaps[mapIndex][current]).ToString();
                                            }
                                        }
                                        else if (hexBuffer.Length == 1 && !literal)
                                        {
                                            hexBuffer += current.ToString();
                                            current = ParseHexChar(hexBuffer);
                                            hexBuffer = string.Empty;
                                            for (int k = 0; k < codes.Length; k++)
                                            {
                                                if (current == codes[k])
                                                {
                                                    current = values[k];
                                                    if (current != '\0')
                                                    {
                                                        result += current.ToString();
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (literal)
                                    {
                                        // The first printable byte after a string opens is the '('
                                        // itself, so it is skipped once.
                                        if (!parenSkipped)
                                        {
                                            parenSkipped = true;
                                        }
                                        else if (encoding == PdfNamedAction.b("", StringKey))
                                        {
                                            pending.Add((byte)current);
                                        }
                                        else if (!fontResource.ContainsKey2(PdfNamedAction.b("", StringKey))
                                            || unicodeMaps.Count <= mapIndex
                                            || !unicodeMaps[mapIndex].ContainsKey(current))
                                        {
                                            result += current.ToString();
                                        }
                                        else
                                        {
                                            result += ((char)(ushort)unicodeMaps[mapIndex][current]).ToString();
                                        }
                                    }
                                }
                                else
                                {
                                    string key = PdfNamedAction.b("", StringKey) + fontName;
                                    for (int k = 0; k < fontNames.Count; k++)
                                    {
                                        if (key.Equals(fontNames[k].ToString()))
                                        {
                                            mapIndex = k;
                                            break;
                                        }
                                    }

                                    encoding = (resolver.ResolveReference(fontObjects[mapIndex] as IndirectReference) as PdfDictionary).kiu(PdfNamedAction.b("", StringKey)).ToString();

                                    if (codeLists.Count > mapIndex)
                                    {
                                        List<string> glyphList = codeLists[mapIndex];
                                        glyphCodes = new char[glyphList.Count];
                                        glyphValues = new char[glyphList.Count];

                                        int n = 0;
                                        // glyphCodes receives every even-indexed token, parsed as
                                        // a char.
                                        for (int k = 0; k < glyphList.Count; k += 2)
                                        {
                                            glyphCodes[n] = ParseHexChar(glyphList[k]);
                                            n++;
                                        }

                                        // glyphValues takes tokens of four or more characters in
                                        // order, stepping two tokens after each; when entry is
                                        // past 2 and the two tokens before it differ as strings,
                                        // the value and value + 1 are both stored, filling two
                                        // slots.
                                        int next = 0;
                                        int entry = 0;
                                        while (entry < glyphList.Count)
                                        {
                                            while (glyphList[entry].Length < 4)
                                            {
                                                entry++;
                                            }
                                            char value = ParseHexChar(glyphList[entry]);
                                            if (entry > 2 && glyphList[entry - 1] != glyphList[entry - 2])
                                            {
                                                glyphValues[next] = value;
                                                glyphValues[next + 1] = (char)(value + 1);
                                                next += 2;
                                            }
                                            else
                                            {
                                                glyphValues[next] = value;
                                                next++;
                                            }
                                            entry += 2;
                                        }

                                        if (hexBuffer.Length == 0)
                                        {
                                            hexBuffer += current.ToString();
                                        }
                                        else if (hexBuffer.Length == 1 && !literal)
                                        {
                                            hexBuffer += current.ToString();
                                            current = ParseHexChar(hexBuffer);
                                            hexBuffer = string.Empty;
                                            for (int k = 0; k < glyphCodes.Length; k++)
                                            {
                                                if (current == glyphCodes[k])
                                                {
                                                    current = glyphValues[k];
                                                    if (current != '\0')
                                                    {
                                                        result += current.ToString();
                                                    }
                                                    break;
                                                }
                                            }
                                        }

                                        // In a parenthesized string the raw byte value is a
                                        // 1-based index into glyphValues: byte 0x01 emits
                                        // glyphValues[0], and a byte not below the table length
                                        // emits nothing.
                                        if (literal)
                                        {
                                            if (encoding == PdfNamedAction.b("", StringKey))
                                            {
                                                pending.Add((byte)current);
                                            }
                                            else if (current < glyphValues.Length)
                                            {
                                                result += glyphValues[current - 1].ToString();
                                            }
                                        }
                                    }
                                }
                                // Reached for every byte handled in string mode, whichever branch
                                // ran above.
                                escaped = false;
                            }
                        }
                    }
                }

                // Shifts the window left by one and puts current in the last slot, so the newest
                // byte always sits at bufferSize - 1.
                for (int k = 0; k < bufferSize - 1; k++)
                {
                    window[k] = window[k + 1];
                }
                window[bufferSize - 1] = current;

                // Text mode begins only after the start marker is wholly in the window, so
                // decoding starts with the following byte.
                if (!inText && MatchesTrailing(new string[] { PdfNamedAction.b("", StringKey) }, window))
                {
                    inText = true;
                }
            }

            return result;
        }
        catch
        {
            return PdfNamedAction.b("", StringKey);
        }
    }

    /// <summary>
    /// The last '/' and the last 'T' followed by 'f' bound the name, which then runs up to the
    /// first space after the slash. For "/F1 12 Tf", slash is 0 and 'T' is at 7, so Substring(1, 6)
    /// gives "F1 12 " and the result is "F1".
    /// </summary>
    private static string ReadFontNameFromWindow(char[] window)
    {
        int slash = 0;
        int operatorIndex = 0;
        for (int k = 0; k < window.Length; k++)
        {
            if (window[k] == '/')
            {
                slash = k;
            }
            else if (window[k] == 'T' && window[k + 1] == 'f')
            {
                operatorIndex = k;
            }
        }
        string name = new string(window).Substring(slash + 1, operatorIndex - 1 - slash);
        return name.Substring(0, name.IndexOf(' '));
    }

    /// <summary>
    /// Turns a hex token into the char with that numeric value: "0041" is 65, which is 'A'. The
    /// value passes through a decimal string and Convert.ToInt32, so a token above int.MaxValue
    /// throws OverflowException.
    /// </summary>
    private static char ParseHexChar(string hex)
    {
        return (char)Convert.ToInt32(Convert.ToUInt64(hex, 16).ToString());
    }
}
