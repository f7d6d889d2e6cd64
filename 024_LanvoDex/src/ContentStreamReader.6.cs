/*
 * Pulls readable text out of a raw content-stream buffer in two passes. First, for each font whose
 * dictionary holds a particular reference, it parses that font's embedded stream into hex tokens
 * and a code-to-value table. Second, it walks the buffer byte by byte. A sliding window of the
 * last BufferSize characters is checked through IsTrailingMatch against marker strings from
 * PdfNamedAction.b to detect text objects opening and closing, font selections, line breaks and
 * string ends. Hex strings are decoded through the first parsed token list, and literal strings
 * through the current font's table. Failures during the byte scan yield a marker string, but
 * failures while parsing the font streams reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;

internal partial class ContentStreamReader
{
    #region Methods

    /// <summary>
    /// fontNames and fonts are read with the same index, so fonts[k] is taken as the reference for
    /// fontNames[k]. A null fontNames returns a marker string before any parsing. A null or empty
    /// buffer returns one only after every font stream has been parsed.
    /// </summary>
    internal static string ExtractText(byte[] buffer, PdfPageBase page, List<PdfName> fontNames, List<PdfObject> fonts)
    {
        // Every marker and fallback string in this method comes from PdfNamedAction.b called with
        // this same key.
        int stringKey = 9;
        if (fontNames == null)
        {
            return PdfNamedAction.b("", stringKey);
        }

        // These two lists get one entry per font that passes the check below. So a position here
        // lines up with a position in fontNames only while no earlier font has been skipped.
        List<List<string>> cmapTokens = new List<List<string>>();
        List<Dictionary<double, double>> cmapTables = new List<Dictionary<double, double>>();
        ObjectResolver crossTable = null;
        // PdfPageWidget is tested first so that its own Document member is read instead of the
        // base one. If page is null, crossTable stays null.
        if (page is PdfPageWidget)
        {
            crossTable = (page as PdfPageWidget).Document.CrossTable;
        }
        else if (page != null)
        {
            crossTable = page.Document.CrossTable;
        }

        // This loop runs before the try block. A missing marker, a non-hex token or a repeated
        // code therefore throws straight to the caller.
        for (int f = 0; f < fontNames.Count; f++)
        {
            PdfDictionary fontDictionary = crossTable.ahqn(fonts[f] as CosReference) as PdfDictionary;
            // A font whose dictionary lacks this entry, or holds it as something other than a
            // CosReference, gets no table and no token list.
            CosReference toUnicode = fontDictionary.jwd(PdfNamedAction.b("", stringKey)) as CosReference;
            if (toUnicode == null)
            {
                continue;
            }

            PdfContentStream stream = crossTable.ahqn(toUnicode) as PdfContentStream;
            // stg is called on the stream before stc is read. The returned bytes are then treated
            // as UTF-8 text so that markers can be found with IndexOf.
            stream.stg();
            byte[] data = stream.stc();
            string cmap = Encoding.UTF8.GetString(data, 0, data.Length);

            // Two pairs of markers are tried to bound the mapping text. Each pair has a fallback
            // pair that is used only when neither marker of the first pair occurs.
            int start = cmap.IndexOf(PdfNamedAction.b("", stringKey));
            int end = cmap.IndexOf(PdfNamedAction.b("", stringKey));
            if (start < 0 && end < 0)
            {
                start = cmap.IndexOf(PdfNamedAction.b("", stringKey));
                end = cmap.IndexOf(PdfNamedAction.b("", stringKey));
            }

            int rangeStart = cmap.IndexOf(PdfNamedAction.b("", stringKey));
            int rangeEnd = cmap.IndexOf(PdfNamedAction.b("", stringKey));
            if (rangeStart < 0 && rangeEnd < 0)
            {
                rangeStart = cmap.IndexOf(PdfNamedAction.b("", stringKey));
                rangeEnd = cmap.IndexOf(PdfNamedAction.b("", stringKey));
            }
            // The second span replaces the first whenever its start marker is found past position
            // 0.
            if (rangeStart > 0)
            {
                start = rangeStart;
                end = rangeEnd;
            }

            // The mapping text starts 11 characters after start and ends at end. If no start
            // marker was found, start is -1 and Substring throws.
            string rest = cmap.Substring(start + 11, end - start - 11);
            List<string> tokens = new List<string>();
            // Each pass takes the first <...> group in rest, keeps what lies between the brackets
            // and drops everything up to and including the '>'. The loop stops once no '<'
            // remains. For example, "<0003> <0041>" yields "0003" and then "0041".
            int open = 0;
            while (open >= 0)
            {
                open = rest.IndexOf('<');
                int close = rest.IndexOf('>');
                if (open >= 0 && close >= 0)
                {
                    tokens.Add(rest.Substring(open + 1, close - 1 - open));
                    rest = rest.Substring(close + 1, rest.Length - 1 - close);
                }
            }

            // The tokens are read as triples if any triple has two differing first tokens and a
            // third token with the same hex value as the first. For example, "0003","0005","0003"
            // sets isRange.
            bool isRange = false;
            for (int i = 0; i < tokens.Count; i += 3)
            {
                if (i + 2 < tokens.Count
                    && tokens[i] != tokens[i + 1]
                    && long.Parse(tokens[i], NumberStyles.HexNumber) == long.Parse(tokens[i + 2], NumberStyles.HexNumber))
                {
                    isRange = true;
                    break;
                }
            }

            // Keys and values are hex-parsed longs stored as doubles. In range mode each triple
            // maps its first token to its third. Otherwise a pair maps first to second, unless two
            // equal tokens are followed by a third, in which case the first maps to the third.
            // Example: 0003,0041,0004,0042 gives 3→65 and 4→66. Dictionary.Add throws on a
            // repeated code.
            Dictionary<double, double> table = new Dictionary<double, double>();
            int index = 0;
            // At least two tokens must remain, so a single trailing token is ignored.
            while (index < tokens.Count - 1)
            {
                if (isRange)
                {
                    if (index + 2 >= tokens.Count)
                    {
                        break;
                    }
                    table.Add(long.Parse(tokens[index], NumberStyles.HexNumber), long.Parse(tokens[index + 2], NumberStyles.HexNumber));
                    index += 3;
                }
                else if (tokens[index] != tokens[index + 1] || index + 2 >= tokens.Count)
                {
                    table.Add(long.Parse(tokens[index], NumberStyles.HexNumber), long.Parse(tokens[index + 1], NumberStyles.HexNumber));
                    index += 2;
                }
                else
                {
                    table.Add(long.Parse(tokens[index], NumberStyles.HexNumber), long.Parse(tokens[index + 2], NumberStyles.HexNumber));
                    index += 3;
                }
            }

            // Table and tokens are appended together, so both lists share one position per font.
            cmapTables.Add(table);
            cmapTokens.Add(tokens);
        }

        // This check comes after the font loop, so an empty buffer still parses every font stream
        // first.
        if (buffer == null || buffer.Length == 0)
        {
            return PdfNamedAction.b("", stringKey);
        }

        string text = string.Empty;
        string result;
        try
        {
            // stringState is 0 outside a string and 1 inside one. started lets the first byte that
            // reaches the literal branch, which is the '(' itself, be skipped.
            bool started = false;
            bool inTextObject = false;
            bool escaped = false;
            int stringState = 0;
            // The window starts filled with spaces. Checks in the loop body read it before the
            // current byte is appended, so an operator is recognised one byte after it ends.
            char[] window = new char[BufferSize];
            for (int i = 0; i < BufferSize; i++)
            {
                window[i] = ' ';
            }

            // inLiteral is set on the first '(' and never cleared in this method. It stays true
            // for the rest of the buffer.
            bool inLiteral = false;
            string fontName = null;
            // pendingCode holds at most one character that waits to be paired with the next one.
            string pendingCode = string.Empty;
            string encodingName = string.Empty;
            // fontIndex starts at 0 and keeps its last value when the current font name matches no
            // entry in fontNames.
            int fontIndex = 0;
            // literalBytes holds the bytes of a literal string whose font encoding matches a
            // marker name. They are decoded together when a closing marker is seen.
            List<byte> literalBytes = new List<byte>();
            // twoByteCodes is set by the first hex string of three or fewer digits, and it stays
            // set for every later hex string.
            bool twoByteCodes = false;
            string[] map;

            for (int position = 0; position < buffer.Length; position++)
            {
                // Each byte is widened straight to char, so bytes 128–255 become U+0080–U+00FF.
                char current = (char)buffer[position];

                map = new string[1];
                map[0] = PdfNamedAction.b("", stringKey);
                // On a font-selection marker, the last '/' and the last 'T' followed by 'f' in the
                // window bound the operands. The font name runs up to the first space. For
                // example, a window ending "/F1 12 Tf" gives operands "F1 12 " and fontName "F1".
                if (IsTrailingMatch(map, window))
                {
                    int slash = 0;
                    int operatorAt = 0;
                    for (int k = 0; k < window.Length; k++)
                    {
                        if (window[k] == '/')
                        {
                            slash = k;
                        }
                        else if (window[k] == 'T' && window[k + 1] == 'f')
                        {
                            operatorAt = k;
                        }
                    }
                    string operands = new string(window).Substring(slash + 1, operatorAt - 1 - slash);
                    fontName = operands.Substring(0, operands.IndexOf(' '));
                }

                map = new string[5];
                map[0] = PdfNamedAction.b("", stringKey);
                map[1] = PdfNamedAction.b("", stringKey);
                map[2] = PdfNamedAction.b("", stringKey);
                map[3] = PdfNamedAction.b("", stringKey);
                map[4] = PdfNamedAction.b("", stringKey);
                // Any of these five markers ends a buffered literal, whether or not a text object
                // is open. The buffered bytes are decoded and the string state is reset.
                if (IsTrailingMatch(map, window))
                {
                    if (literalBytes.Count > 0 && literalBytes.Contains((byte)')'))
                    {
                        string decoded = string.Empty;
                        // Everything from the last ')' onward is removed, so the closing
                        // parenthesis and anything after it are not decoded.
                        literalBytes.RemoveRange(literalBytes.LastIndexOf((byte)')'), literalBytes.Count - literalBytes.LastIndexOf((byte)')'));
                        // The bytes are read both as big-endian UTF-16 and as ASCII. Example:
                        // bytes 00 03 00 04 give chars 0x0003 and 0x0004, which are looked up in
                        // the table. Bytes 03 04 give a single 0x0304 char instead.
                        string unicodeText = Encoding.BigEndianUnicode.GetString(literalBytes.ToArray());
                        string asciiText = Encoding.ASCII.GetString(literalBytes.ToArray());
                        int mapped = 0;
                        foreach (char c in unicodeText)
                        {
                            if (cmapTables.Count > fontIndex && cmapTables[fontIndex].ContainsKey(c))
                            {
                                mapped++;
                                decoded += ((char)(ushort)cmapTables[fontIndex][c]).ToString();
                            }
                        }
                        literalBytes.Clear();
                        // The UTF-16 reading is kept only if every character was found in the
                        // table. Otherwise each byte is looked up on its own and unmapped bytes
                        // are skipped; ASCII turns bytes above 127 into '?'.
                        if (mapped != unicodeText.Length)
                        {
                            decoded = string.Empty;
                            foreach (char c in asciiText)
                            {
                                if (cmapTables.Count > fontIndex && cmapTables[fontIndex].ContainsKey(c))
                                {
                                    decoded += ((char)(ushort)cmapTables[fontIndex][c]).ToString();
                                }
                            }
                        }
                        text += decoded;
                    }
                    else
                    {
                        literalBytes.Clear();
                    }
                    stringState = 0;
                    started = false;
                }

                if (inTextObject)
                {
                    // Font selections are also picked up here, but only outside a string and only
                    // when neither of the two markers just tested matches.
                    if (stringState == 0)
                    {
                        map = new string[2];
                        map[0] = PdfNamedAction.b("", stringKey);
                        map[1] = PdfNamedAction.b("", stringKey);
                        if (!IsTrailingMatch(map, window))
                        {
                            map = new string[1];
                            map[0] = PdfNamedAction.b("", stringKey);
                            if (IsTrailingMatch(map, window))
                            {
                                int slash = 0;
                                int operatorAt = 0;
                                for (int k = 0; k < window.Length; k++)
                                {
                                    if (window[k] == '/')
                                    {
                                        slash = k;
                                    }
                                    else if (window[k] == 'T' && window[k + 1] == 'f')
                                    {
                                        operatorAt = k;
                                    }
                                }
                                string operands = new string(window).Substring(slash + 1, operatorAt - 1 - slash);
                                fontName = operands.Substring(0, operands.IndexOf(' '));
                            }
                        }
                    }

                    map = new string[1];
                    map[0] = PdfNamedAction.b("", stringKey);
                    // The text-object end marker is honoured only outside a string. It appends a
                    // marker string to the output.
                    if (stringState == 0 && IsTrailingMatch(map, window))
                    {
                        inTextObject = false;
                        text += PdfNamedAction.b("", stringKey);
                    }
                    else if (current == '<' && stringState == 0 && !escaped)
                    {
                        if (!inLiteral)
                        {
                            stringState = 1;
                            // The scan starts at the '<' itself and stops at the first '>'. If
                            // none occurs before the last byte, nothing is decoded.
                            int close = position;
                            while (close < buffer.Length - 1)
                            {
                                if ((char)buffer[close] == '>')
                                {
                                    // length counts the hex digits between the brackets. For
                                    // example, "<0041>" gives 4.
                                    int length = close - position - 1;
                                    byte[] hexBytes = new byte[length];
                                    for (int k = 0; k < length; k++)
                                    {
                                        hexBytes[k] = buffer[position + 1 + k];
                                    }

                                    UTF8Encoding utf8 = new UTF8Encoding();
                                    int count = 0;
                                    byte[] chunk = new byte[length];
                                    // A short hex string uses its first two digits as a code. The
                                    // code is searched for in the first parsed token list, and the
                                    // token after it is hex-parsed as the character. With tokens
                                    // "03","0041", the string "<03>" appends 'A'.
                                    if (length <= 3)
                                    {
                                        twoByteCodes = true;
                                        for (int k = 0; k < 2; k++)
                                        {
                                            chunk[count] = hexBytes[k];
                                            if (count == 1)
                                            {
                                                char[] pair = utf8.GetString(chunk).ToCharArray();
                                                string code = string.Concat(pair[0], pair[1]);
                                                int at = cmapTokens[0].IndexOf(code) + 1;
                                                text += (char)long.Parse(cmapTokens[0][at], NumberStyles.HexNumber);
                                                count = 0;
                                            }
                                            else
                                            {
                                                count++;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        for (int k = 0; k < length; k++)
                                        {
                                            chunk[count] = hexBytes[k];
                                            // chunk is as long as the whole hex string, so hex
                                            // includes the digits gathered so far followed by zero
                                            // bytes.
                                            string hex = utf8.GetString(chunk);
                                            // In two-digit mode the whole string is split into
                                            // digit pairs once the last digit has been copied.
                                            // Each pair is looked up in the first token list, as
                                            // in the short case.
                                            if (twoByteCodes && count == length - 1)
                                            {
                                                char[] digits = hex.ToCharArray();
                                                int digit = 0;
                                                for (int pairIndex = 0; pairIndex < length / 2; pairIndex++)
                                                {
                                                    string code = null;
                                                    for (int n = 0; n < 2; n++)
                                                    {
                                                        code = string.Concat(code, digits[digit]);
                                                        digit++;
                                                    }
                                                    int at = cmapTokens[0].IndexOf(code) + 1;
                                                    text += (char)long.Parse(cmapTokens[0][at], NumberStyles.HexNumber);
                                                }
                                                count = 0;
                                            }
                                            else if (count == 3 && !twoByteCodes)
                                            {
                                                text += (char)long.Parse(hex, NumberStyles.HexNumber);
                                                count = 0;
                                            }
                                            else
                                            {
                                                count++;
                                            }
                                        }
                                    }
                                    // Only the first '>' is used. stringState stays 1 until the
                                    // scan later reaches that '>' byte, and the digits in between
                                    // still pass through the branches below.
                                    break;
                                }
                                close++;
                            }
                        }
                    }
                    else
                    {
                        // After '(' sets the state, the same byte still falls into the stringState
                        // branch below, where it uses up the started flag.
                        if (current == '(' && stringState == 0 && !escaped)
                        {
                            stringState = 1;
                            inLiteral = true;
                        }
                        else
                        {
                            // Either of the first two marker groups adds a line break. The third
                            // marker only ends the string state.
                            map = new string[3];
                            map[0] = PdfNamedAction.b("", stringKey);
                            map[1] = PdfNamedAction.b("", stringKey);
                            map[2] = PdfNamedAction.b("", stringKey);
                            if (IsTrailingMatch(map, window))
                            {
                                text += Environment.NewLine;
                                started = false;
                            }
                            else
                            {
                                map = new string[1];
                                map[0] = PdfNamedAction.b("", stringKey);
                                if (IsTrailingMatch(map, window))
                                {
                                    text += Environment.NewLine;
                                    started = false;
                                }
                                else
                                {
                                    map = new string[1];
                                    map[0] = PdfNamedAction.b("", stringKey);
                                    if (IsTrailingMatch(map, window))
                                    {
                                        stringState = 0;
                                        started = false;
                                    }
                                }
                            }
                        }

                        // A ')' ends the string here only when nothing is buffered. Buffered bytes
                        // wait for one of the closing markers checked earlier.
                        if (current == ')' && stringState == 1 && !escaped && literalBytes.Count <= 0)
                        {
                            stringState = 0;
                            started = false;
                        }

                        // Inside a literal, a '>' is dropped: this branch is taken but does
                        // nothing, and the byte never reaches the else-if below.
                        if (current == '>' && stringState == 1 && !escaped)
                        {
                            if (!inLiteral)
                            {
                                stringState = 0;
                                pendingCode = string.Empty;
                            }
                        }
                        else if (stringState == 1)
                        {
                            // A backslash only sets escaped. The next byte is then handled
                            // normally, except that it cannot open or close a string.
                            if (current == '\\' && !escaped)
                            {
                                escaped = true;
                            }
                            else
                            {
                                // Printable ASCII and bytes 128–254 take this path. Any other byte
                                // takes the glyph-array path further down.
                                if ((current >= ' ' && current <= '~') || (current >= 128 && current < 255))
                                {
                                    // The current font is found by comparing a marker prefix plus
                                    // fontName with each name's string form.
                                    string fontKey = PdfNamedAction.b("", stringKey) + fontName;
                                    for (int k = 0; k < fontNames.Count; k++)
                                    {
                                        if (fontKey.Equals(fontNames[k].ToString()))
                                        {
                                            fontIndex = k;
                                            break;
                                        }
                                    }

                                    encodingName = ((fonts[fontIndex] as CosReference).alpa() as PdfDictionary).jwd(PdfNamedAction.b("", stringKey)).ToString();
                                    PdfDictionary fontDictionary = (fonts[fontIndex] as CosReference).alpa() as PdfDictionary;
                                    // The table-driven path runs only when jwo returns true for a
                                    // marker key on the font dictionary and a token list exists at
                                    // fontIndex.
                                    if (fontDictionary.jwo(PdfNamedAction.b("", stringKey)) && cmapTokens.Count > fontIndex)
                                    {
                                        List<string> tokens = cmapTokens[fontIndex];
                                        char[] codes = new char[tokens.Count];
                                        char[] values = new char[tokens.Count];
                                        // Outside literals, even tokens become codes and odd
                                        // tokens become values. They are read as alternating
                                        // code/value pairs and are not split by range.
                                        if (!inLiteral)
                                        {
                                            int n = 0;
                                            for (int k = 0; k < tokens.Count; k += 2)
                                            {
                                                codes[n] = (char)Convert.ToInt32(Convert.ToUInt64(tokens[k], 16).ToString());
                                                n++;
                                            }
                                            n = 0;
                                            for (int k = 1; k < tokens.Count; k += 2)
                                            {
                                                values[n] = (char)Convert.ToInt32(Convert.ToUInt64(tokens[k], 16).ToString());
                                                n++;
                                            }
                                        }

                                        // The first character stores its table value, if the table
                                        // has one. The second character is appended to it, and the
                                        // two are hex-parsed and searched in codes. A zero value
                                        // is found but not emitted.
                                        if (pendingCode.Length == 0)
                                        {
                                            if (cmapTables[fontIndex].ContainsKey(current))
                                            {
                                                pendingCode += ((char)(ushort)cmapTables[fontIndex][current]).ToString();
                                            }
                                        }
                                        else if (pendingCode.Length == 1 && !inLiteral)
                                        {
                                            pendingCode += current.ToString();
                                            current = (char)Convert.ToInt32(Convert.ToUInt64(pendingCode, 16).ToString());
                                            pendingCode = string.Empty;
                                            for (int k = 0; k < codes.Length; k++)
                                            {
                                                if (current == codes[k])
                                                {
                                                    current = values[k];
                                                    if (current != 0)
                                                    {
                                                        text += current.ToString();
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    // A literal's first byte is skipped. After that, a byte is
                                    // buffered when the encoding name matches a marker, mapped
                                    // through the table when possible, or else appended as it is.
                                    if (inLiteral)
                                    {
                                        if (!started)
                                        {
                                            started = true;
                                        }
                                        else if (encodingName == PdfNamedAction.b("", stringKey))
                                        {
                                            literalBytes.Add((byte)current);
                                        }
                                        else if (fontDictionary.jwo(PdfNamedAction.b("", stringKey))
                                            && cmapTables.Count > fontIndex
                                            && cmapTables[fontIndex].ContainsKey(current))
                                        {
                                            text += ((char)(ushort)cmapTables[fontIndex][current]).ToString();
                                        }
                                        else
                                        {
                                            text += current.ToString();
                                        }
                                    }
                                }
                                else
                                {
                                    string fontKey = PdfNamedAction.b("", stringKey) + fontName;
                                    for (int k = 0; k < fontNames.Count; k++)
                                    {
                                        if (fontKey.Equals(fontNames[k].ToString()))
                                        {
                                            fontIndex = k;
                                            break;
                                        }
                                    }

                                    encodingName = ((fonts[fontIndex] as CosReference).alpa() as PdfDictionary).jwd(PdfNamedAction.b("", stringKey)).ToString();
                                    // This path uses the token list without the jwo check, and it
                                    // builds its own glyph array from the tokens.
                                    if (cmapTokens.Count > fontIndex)
                                    {
                                        List<string> tokens = cmapTokens[fontIndex];
                                        char[] codes = new char[tokens.Count];
                                        char[] glyphs = new char[tokens.Count];
                                        int n = 0;
                                        for (int k = 0; k < tokens.Count; k += 2)
                                        {
                                            codes[n] = (char)Convert.ToInt32(Convert.ToUInt64(tokens[k], 16).ToString());
                                            n++;
                                        }

                                        // Tokens shorter than four characters are skipped by
                                        // advancing k. When the two tokens before a value differ,
                                        // both value and value+1 are stored. Otherwise one slot is
                                        // filled.
                                        int slot = 0;
                                        for (int k = 0; k < tokens.Count; k += 2)
                                        {
                                            while (tokens[k].Length < 4)
                                            {
                                                k++;
                                            }
                                            char value = (char)Convert.ToInt32(Convert.ToUInt64(tokens[k], 16).ToString());
                                            if (k > 2 && tokens[k - 1] != tokens[k - 2])
                                            {
                                                glyphs[slot] = value;
                                                glyphs[slot + 1] = (char)(value + 1);
                                                slot += 2;
                                            }
                                            else
                                            {
                                                glyphs[slot] = value;
                                                slot++;
                                            }
                                        }

                                        if (pendingCode.Length == 0)
                                        {
                                            pendingCode += current.ToString();
                                        }
                                        else if (pendingCode.Length == 1 && !inLiteral)
                                        {
                                            pendingCode += current.ToString();
                                            current = (char)Convert.ToInt32(Convert.ToUInt64(pendingCode, 16).ToString());
                                            pendingCode = string.Empty;
                                            for (int k = 0; k < codes.Length; k++)
                                            {
                                                if (current == codes[k])
                                                {
                                                    current = glyphs[k];
                                                    if (current != 0)
                                                    {
                                                        text += current.ToString();
                                                    }
                                                    break;
                                                }
                                            }
                                        }

                                        // In a literal, a byte is either buffered for later
                                        // decoding or used as a one-based index into glyphs,
                                        // provided it is below the array length.
                                        if (inLiteral)
                                        {
                                            if (encodingName == PdfNamedAction.b("", stringKey))
                                            {
                                                literalBytes.Add((byte)current);
                                            }
                                            else if (current < glyphs.Length)
                                            {
                                                text += glyphs[current - 1].ToString();
                                            }
                                        }
                                    }
                                }
                                // escaped is cleared after any non-backslash byte in a string, so
                                // a backslash affects only the next byte.
                                escaped = false;
                            }
                        }
                    }
                }

                // The window shifts left by one and the current byte becomes its last character.
                for (int k = 0; k < BufferSize - 1; k++)
                {
                    window[k] = window[k + 1];
                }
                window[BufferSize - 1] = current;
                // Entry into a text object is checked after the append, so it is detected on the
                // final byte of its marker.
                if (!inTextObject)
                {
                    map = new string[1];
                    map[0] = PdfNamedAction.b("", stringKey);
                    if (IsTrailingMatch(map, window))
                    {
                        inTextObject = true;
                    }
                }
            }
            // The text built so far is returned only if the whole buffer was scanned without an
            // exception.
            result = text;
        }
        catch
        {
            // Any exception during the scan discards the partial text and returns a marker string
            // instead.
            result = PdfNamedAction.b("", stringKey);
        }
        return result;
    }

    #endregion
}
