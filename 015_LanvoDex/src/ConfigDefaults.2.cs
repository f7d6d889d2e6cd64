/*
 * Extracts readable text from a byte buffer holding PDF-style content-stream operators, scanning
 * one byte at a time. A sliding character window of the last bufferSize bytes drives the detection
 * of text-object boundaries, font selection and line-break markers through MatchesTerminator.
 * Inside a text object it interprets the operators (Td, TD, Tm, T*, the quote operator and TJ
 * arrays) as line breaks, and decodes literal strings in parentheses and hex strings in angle
 * brackets into characters. Characters come out raw, shifted by 29, or through the glyph list
 * picked from keyedGroups. Any exception during the scan yields the value of PdfNamedAction.b
 * instead of partial text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;

internal partial class ConfigDefaults
{
    /// <summary>
    /// Returns the accumulated text; the loop's flags carry state between bytes, so each byte is
    /// handled in the light of what came before it.
    /// </summary>
    public static string DecodeEscapedBytes(byte[] data)
    {
        // Every PdfNamedAction.b call in the method receives this same key.
        int key = 10;
        // Null or empty input skips the scan entirely and returns the PdfNamedAction.b value.
        if (data == null || data.Length == 0)
        {
            return PdfNamedAction.b("", key);
        }

        string result;
        try
        {
            string text = string.Empty;
            bool inTextObject = false;
            string previousSnapshot = null;
            string snapshot = null;
            string tail = null;
            string previousTail = null;
            bool shiftGlyphs = false;
            bool escaped = false;
            // 0 means outside any string; 1 means inside a literal string, or inside hex-pair mode
            // when inHexString is also set.
            int literalState = 0;
            // Collects hex digits two at a time in hex-pair mode; hexPending is true after the
            // first digit of a pair.
            string hexDigits = "";
            bool inHexString = false;
            bool hexPending = false;
            bool useGlyphMap = false;
            string previousMatrixValue = string.Empty;
            string matrixValue = string.Empty;
            string previousFontTag = string.Empty;
            string fontTag = string.Empty;

            // The window keeps the most recent bytes with the newest at the end; prefilling it
            // with spaces gives the backward token scans a space to stop at.
            char[] window = new char[bufferSize];
            for (int w = 0; w < bufferSize; w++)
            {
                window[w] = ' ';
            }

            // lastOffset holds the previous vertical operand of Td/TD; firstOffset makes the first
            // one only seed it.
            float lastOffset = 0f;
            bool firstOffset = true;
            bool insideArray = false;

            for (int index = 0; index < data.Length; index++)
            {
                // Each byte becomes a char directly, so bytes 128 to 255 map to U+0080 to U+00FF.
                char current = (char)data[index];

                // When glyph groups exist and the window matches the marker, the font named before
                // the last Tf in the window selects which glyph list to use.
                if (keyedGroups.Count > 0 && MatchesTerminator(new string[] { PdfNamedAction.b("", key) }, window))
                {
                    int slashPos = 0;
                    int fontOperatorPos = 0;
                    // Records the last '/' and the position of the 'f' in the last "Tf"; for a
                    // window ending "/F1 12 Tf" the substring below is "F1 12 T" and the font name
                    // is "F1".
                    for (int k = 0; k < window.Length; k++)
                    {
                        if (window[k] == '/')
                        {
                            slashPos = k;
                        }
                        else if (k > 0 && window[k] == 'f' && window[k - 1] == 'T')
                        {
                            fontOperatorPos = k;
                        }
                    }

                    string windowText = new string(window);
                    string fontEntry = windowText.Substring(slashPos + 1, fontOperatorPos - 1 - slashPos);
                    int spacePos = fontEntry.IndexOf(' ');
                    string fontName = fontEntry.Substring(0, spacePos);

                    // A known font name loads its list into itemList and turns glyph mapping on;
                    // an unknown one turns mapping off, so characters pass through unmapped.
                    if (keyedGroups.ContainsKey(fontName))
                    {
                        foreach (KeyValuePair<string, List<string>> pair in keyedGroups)
                        {
                            if (pair.Key.Equals(fontName))
                            {
                                itemList = pair.Value;
                                useGlyphMap = true;
                            }
                        }
                    }
                    else
                    {
                        useGlyphMap = false;
                    }
                }

                if (inTextObject)
                {
                    // A '[' at the start of a line followed by '(' opens a TJ array; insideArray
                    // stays set until "] TJ" closes it.
                    if (current == '[' && data[index + 1] == '(' && data[index - 1] == '\n')
                    {
                        insideArray = true;
                    }

                    if (current == ']' && data[index - 1] == ')' && data[index + 1] == ' ' && data[index + 2] == 'T'
                        && index + 3 < data.Length && data[index + 3] == 'J')
                    {
                        insideArray = false;
                    }

                    // "T*" directly followed by a string or array starts a new output line.
                    if (current == 'T' && data[index + 1] == '*' && (data[index + 2] == '[' || data[index + 2] == '('))
                    {
                        text += Environment.NewLine;
                    }

                    // A quote after ')' starts a new line, but a line that already ends in '\n' is
                    // not broken twice.
                    if (data[index] == '\'' && data[index - 1] == ')')
                    {
                        if (text.Length > 0 && text[text.Length - 1] != '\n')
                        {
                            text += Environment.NewLine;
                        }
                    }
                    else if (data[index] == 'T' && data[index + 1] == 'D' && data[index - 1] == ' ')
                    {
                        // The window's last slot holds the space before the operator, so the scan
                        // starts one slot earlier and reads the previous token backwards; for "0
                        // -14 TD" it collects "41-" and reverses it to "-14".
                        string offsetText = string.Empty;
                        string reversed = string.Empty;
                        for (int k = window.Length - 2; k >= 0; k--)
                        {
                            char c = window[k];
                            if (c == ' ')
                            {
                                for (int j = reversed.Length - 1; j >= 0; j--)
                                {
                                    offsetText += reversed[j];
                                }
                                break;
                            }
                            reversed += c;
                        }

                        if (offsetText != string.Empty)
                        {
                            // The first vertical offset only seeds lastOffset; no line break is
                            // emitted for it.
                            if (firstOffset)
                            {
                                lastOffset = Convert.ToSingle(offsetText);
                                firstOffset = false;
                            }
                            else
                            {
                                float offset = Convert.ToSingle(offsetText);
                                float delta = lastOffset - offset;
                                // A break is added only when the offset changed and is nonzero:
                                // after -14, another -14 or a 0 adds nothing, while -12 adds a
                                // newline.
                                if (delta != 0f && offset != 0f)
                                {
                                    text += Environment.NewLine;
                                }
                                lastOffset = offset;
                            }
                        }
                    }
                    else if (data[index] == 'T' && data[index + 1] == 'd' && data[index - 1] == ' ')
                    {
                        // Same backward token read as for TD; the value is converted here without
                        // first checking for an empty token.
                        string offsetText = string.Empty;
                        string reversed = string.Empty;
                        for (int k = window.Length - 2; k >= 0; k--)
                        {
                            char c = window[k];
                            if (c == ' ')
                            {
                                for (int j = reversed.Length - 1; j >= 0; j--)
                                {
                                    offsetText += reversed[j];
                                }
                                break;
                            }
                            reversed += c;
                        }

                        if (firstOffset)
                        {
                            lastOffset = Convert.ToSingle(offsetText);
                            firstOffset = false;
                        }
                        else
                        {
                            float offset = Convert.ToSingle(offsetText);
                            float delta = lastOffset - offset;
                            if (delta != 0f && offset != 0f)
                            {
                                text += Environment.NewLine;
                            }
                            lastOffset = offset;
                        }
                    }
                    else if (MatchesTerminator(new string[] { PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key) }, window))
                    {
                        // Any of the three markers in the window forces a new line.
                        text += Environment.NewLine;
                    }
                    else if (data[index] == 'T' && data[index + 1] == 'm' && data[index - 1] == ' '
                        && (data[index + 2] == '\n' || data[index + 2] == '\r'))
                    {
                        // Reads the token right before " Tm" by walking data backwards to the
                        // previous space and prepending bytes; for "1 0 0 1 72 700 Tm" the value
                        // is "700".
                        string value = string.Empty;
                        for (int k = index - 2; data[k] != ' '; k--)
                        {
                            value = ((char)data[k]).ToString() + value;
                        }

                        matrixValue = value;
                        if (previousMatrixValue == "")
                        {
                            previousMatrixValue = PdfNamedAction.b("", key);
                        }

                        if (fontTag != string.Empty
                            && (Convert.ToSingle(matrixValue) < Convert.ToSingle(previousMatrixValue) || previousMatrixValue == PdfNamedAction.b("", key)))
                        {
                            text += Environment.NewLine;
                        }

                        if (fontTag != previousFontTag)
                        {
                            text += PdfNamedAction.b("", key);
                        }

                        previousFontTag = fontTag;
                        // Stores this Tm operand and font tag as the reference for the next Tm
                        // comparison.
                        previousMatrixValue = matrixValue;
                    }

                    // The checks below run only outside strings.
                    if (literalState == 0)
                    {
                        // A trailing space is dropped before a Tm that ends its line, so the text
                        // does not end in a space.
                        if (data[index] == 'T' && data[index + 1] == 'm' && data[index + 2] == '\n'
                            && text.Length > 0 && text[text.Length - 1] == ' ')
                        {
                            text = text.Remove(text.Length - 1, 1);
                        }

                        // When the window does not match these two markers and the previous byte
                        // is not a newline, the three other markers still force a line break.
                        if (!MatchesTerminator(new string[] { PdfNamedAction.b("", key), PdfNamedAction.b("", key) }, window))
                        {
                            if (data[index - 1] != '\n')
                            {
                                if (MatchesTerminator(new string[] { PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key) }, window))
                                {
                                    text += Environment.NewLine;
                                }
                            }
                            else if (!text.EndsWith(Environment.NewLine))
                            {
                                // At the start of a new stream line with unfinished output text,
                                // the text added since the previous snapshot is compared with the
                                // text added the time before.
                                if (previousSnapshot == null)
                                {
                                    previousSnapshot = PdfNamedAction.b("", key);
                                }

                                snapshot = text;
                                if (previousSnapshot == PdfNamedAction.b("", key))
                                {
                                    previousSnapshot = snapshot;
                                }

                                // Only growth is examined: tail is the newly added text, trimmed
                                // of CR, LF and spaces.
                                if (previousSnapshot.Length != snapshot.Length)
                                {
                                    try
                                    {
                                        tail = snapshot.Substring(previousSnapshot.Length, snapshot.Length - previousSnapshot.Length);
                                        tail = tail.Trim('\r');
                                        tail = tail.Trim('\n');
                                        tail = tail.Trim(' ');
                                        // An identical tail is cut back off the text together with
                                        // the character before it, and a newline is ensured; for
                                        // tails "Total" then "Total", the second copy is removed.
                                        if (tail == previousTail)
                                        {
                                            if (tail.Length > 0)
                                            {
                                                text = text.Substring(0, text.Length - tail.Length - 1);
                                            }

                                            if (text.Length > 0 && text[text.Length - 1] != '\n')
                                            {
                                                text += Environment.NewLine;
                                            }

                                            snapshot = text;
                                        }
                                        previousTail = tail;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }

                                previousSnapshot = snapshot;
                            }
                        }
                    }

                    // The marker outside a string closes the text object; the PdfNamedAction.b
                    // value is appended only when not inside a TJ array.
                    if (literalState == 0 && MatchesTerminator(new string[] { PdfNamedAction.b("", key) }, window))
                    {
                        inTextObject = false;
                        if (!insideArray)
                        {
                            text += PdfNamedAction.b("", key);
                        }
                    }
                    else if (current == '<' && literalState == 0 && !escaped)
                    {
                        // A '<' starts glyph-hex decoding only when the next byte is a digit;
                        // otherwise the forward scan finds no match and nothing is added.
                        inHexString = false;
                        bool hexGlyphs = true;
                        char next = (char)data[index + 1];
                        if (!char.IsDigit(next))
                        {
                            hexGlyphs = false;
                        }

                        // Searches forward for the closing '>' and copies the digits between the
                        // brackets.
                        for (int end = index; end < data.Length - 1; end++)
                        {
                            if ((char)data[end] == '>' && hexGlyphs)
                            {
                                int length = end - index - 1;
                                byte[] hexBytes = new byte[length];
                                for (int k = index + 1, j = 0; k < end; k++, j++)
                                {
                                    hexBytes[j] = data[k];
                                }

                                UTF8Encoding encoding = new UTF8Encoding();
                                int count = 0;
                                byte[] quad = new byte[4];
                                // Digits are taken four at a time and parsed as hex; for
                                // "<00480065>" the groups "0048" and "0065" give 72 and 101, that
                                // is "He". Codes of 5000 or more are not appended.
                                for (int k = 0; k < length; k++)
                                {
                                    quad[count] = hexBytes[k];
                                    if (count != 3)
                                    {
                                        count++;
                                    }
                                    else
                                    {
                                        string hexCode = encoding.GetString(quad);
                                        long code = long.Parse(hexCode, NumberStyles.HexNumber);
                                        if (code < 5000L)
                                        {
                                            text += (char)code;
                                            count = 0;
                                        }
                                    }
                                }

                                // The three bytes after '>' are checked against two markers; a
                                // match switches into hex-pair mode, and the following characters
                                // are read as two-digit hex codes until a '>'.
                                char[] following = new char[3];
                                Array.Copy(data, end + 1, following, 0, 3);
                                string followingText = new string(following);
                                if (followingText.IndexOf(PdfNamedAction.b("", key)) != -1
                                    || followingText.IndexOf(PdfNamedAction.b("", key)) != -1)
                                {
                                    inHexString = true;
                                    literalState = 1;
                                }
                                break;
                            }
                        }
                    }
                    else if (current == '(' && literalState == 0 && !escaped)
                    {
                        // A '(' opens a literal string; a byte right after it outside 32 to 126
                        // and outside 128 to 254 switches on the +29 shift for this string.
                        literalState = 1;
                        for (int k = index; data[k] != ')'; k++)
                        {
                            byte following = data[index + 1];
                            if ((following < 32 || following > 126) && (following < 128 || following >= 255))
                            {
                                shiftGlyphs = true;
                            }
                        }
                    }
                    else if (current == ')' && literalState == 1 && !escaped)
                    {
                        // ')' ends the literal and always resets the shift, so it never carries
                        // into the next string.
                        literalState = 0;
                        shiftGlyphs = false;
                    }
                    else if (current == '>' && literalState == 1 && !escaped && inHexString)
                    {
                        // In hex-pair mode a '>' closes the string instead of ')'.
                        literalState = 0;
                        inHexString = false;
                    }
                    else if (literalState == 1)
                    {
                        // A backslash is not output; it marks the next byte as escaped so that
                        // '(', ')' and '<' after it are not taken as delimiters.
                        if (current == '\\' && !escaped)
                        {
                            escaped = true;
                        }
                        else
                        {
                            // Printable means space to '~' or 128 to 254.
                            bool printable = !((current < ' ' || current > '~') && (current < 128 || current >= 255));
                            if (printable && inHexString)
                            {
                                // Two hex digits make one character; "41" gives 'A'. A decoded
                                // zero is dropped.
                                if (!hexPending)
                                {
                                    hexDigits += current.ToString();
                                    hexPending = true;
                                }
                                else
                                {
                                    hexDigits += current.ToString();
                                    ulong number = Convert.ToUInt64(hexDigits.ToString(), 16);
                                    char decoded = Convert.ToChar(number);
                                    if (decoded != 0)
                                    {
                                        text += decoded.ToString();
                                    }
                                    hexPending = false;
                                    hexDigits = string.Empty;
                                }
                            }
                            else if (!useGlyphMap)
                            {
                                // Without a glyph list, bytes are copied, or shifted by 29 when
                                // the string began with a control byte; byte 43 then becomes 72,
                                // 'H'.
                                if (!shiftGlyphs)
                                {
                                    text += current.ToString();
                                }
                                else
                                {
                                    text += (char)(current + 29);
                                }
                            }
                            else if (current < itemList.Count)
                            {
                                text += itemList[(int)current];
                            }
                            else if (current == 'n' && data[index - 1] == '\\')
                            {
                                text += itemList['\n'];
                            }
                            else if (current == 'r' && data[index - 1] == '\\')
                            {
                                text += itemList['\r'];
                            }
                            else
                            {
                                text += current.ToString();
                            }

                            // The escape applies to one character only and is cleared after it is
                            // output.
                            escaped = false;
                        }
                    }
                }

                // The window shifts left and takes the current byte last, so boundary markers are
                // tested against it on the next pass.
                for (int k = 0; k < bufferSize - 1; k++)
                {
                    window[k] = window[k + 1];
                }
                window[bufferSize - 1] = current;

                // The marker seen outside a text object starts one; string and operator handling
                // begins with the next byte.
                if (!inTextObject && MatchesTerminator(new string[] { PdfNamedAction.b("", key) }, window))
                {
                    inTextObject = true;
                }
            }

            result = text;
        }
        catch
        {
            // Any exception during the scan discards the partial text and returns the
            // PdfNamedAction.b value instead.
            result = PdfNamedAction.b("", key);
        }

        return result;
    }
}
