/*
 * Pulls readable text out of a byte stream of text-drawing operators (T*, TD, Td, Tm, TJ, the
 * quote operator and font selections) by reading one byte at a time. A sliding character window
 * holds the most recent bytes; MatchesTrailing checks it against marker strings from
 * PdfNamedAction.b to enter and leave text blocks and to pick a font key. Inside a block, literal
 * strings in parentheses and hex strings in angle brackets are decoded into the result, and
 * positioning operators insert line breaks. ReadLastOperand supplies the numeric operand that sits
 * just before an operator in the window.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;

internal partial class ByteTextParser
{
    public static string ParseTextBytes(byte[] data)
    {
        // The same key is passed to every PdfNamedAction.b call in this method.
        const int key = 8;
        // Null or empty input returns the same fallback as the final catch, without scanning.
        if (data == null || data.Length == 0)
        {
            return PdfNamedAction.b("", key);
        }

        // Any exception inside the scan, such as Convert.ToSingle failing on a malformed operand,
        // throws away the text built so far and returns the fallback.
        try
        {
            string text = string.Empty;
            bool inTextBlock = false;
            // These four values remember where the previous line started and what it added, so a
            // line that repeats the one before it can be cut at the next line start.
            string markText = null;
            string currentText = null;
            string tail = null;
            string lastTail = null;
            // When set, each character of the current literal string is shifted up by 29 before it
            // is appended.
            bool shiftGlyphs = false;
            bool escaped = false;
            bool insideString = false;
            // In hex mode, digits are collected two at a time, and each pair becomes one
            // character.
            string hexDigits = "";
            bool hexMode = false;
            bool hexPending = false;
            // When set, characters inside strings are looked up in PendingNames by their code
            // instead of being copied.
            bool useNames = false;
            // The window starts as all spaces, so the marker checks and ReadLastOperand never see
            // unset characters before bufferSize bytes have been read.
            char[] window = new char[bufferSize];
            for (int k = 0; k < bufferSize; k++)
            {
                window[k] = ' ';
            }

            // The first TD or Td operand only seeds lastOffset; each later one is compared with it
            // to decide on a line break.
            float lastOffset = 0f;
            bool firstOffset = true;
            // True between a "[(" that starts a line and a ")] TJ"; while set, the block-end
            // marker text is not appended.
            bool inArray = false;

            for (int pos = 0; pos < data.Length; pos++)
            {
                // Each byte is cast straight to a char, so bytes 0–255 become U+0000–U+00FF and no
                // text encoding is applied.
                char current = (char)data[pos];

                // Uses the last '/' and the last "Tf" in the window. For a window ending "/F1 12
                // Tf", the substring between them is "F1 12 T", and the text before its first
                // space gives the key "F1".
                if (GroupsByKey.Count > 0 && MatchesTrailing(new string[] { PdfNamedAction.b("", key) }, window))
                {
                    int slash = 0;
                    int end = 0;
                    for (int k = 0; k < window.Length; k++)
                    {
                        if (window[k] == '/')
                        {
                            slash = k;
                        }
                        else if (k > 0 && window[k] == 'f' && window[k - 1] == 'T')
                        {
                            end = k;
                        }
                    }

                    string windowText = new string(window);
                    string segment = windowText.Substring(slash + 1, end - 1 - slash);
                    string fontKey = segment.Substring(0, segment.IndexOf(' '));
                    // A known key makes that key's list the active PendingNames; an unknown key
                    // switches name mapping off until another font is matched.
                    if (GroupsByKey.ContainsKey(fontKey))
                    {
                        foreach (KeyValuePair<string, List<string>> entry in GroupsByKey)
                        {
                            if (entry.Key.Equals(fontKey))
                            {
                                PendingNames = entry.Value;
                                useNames = true;
                            }
                        }
                    }
                    else
                    {
                        useNames = false;
                    }
                }

                if (inTextBlock)
                {
                    // An array counts only when '[' begins a line and is followed directly by '('.
                    if (current == '[' && data[pos + 1] == '(' && data[pos - 1] == '\n')
                    {
                        inArray = true;
                    }
                    if (current == ']' && data[pos - 1] == ')' && data[pos + 1] == ' ' && data[pos + 2] == 'T'
                        && pos + 3 < data.Length && data[pos + 3] == 'J')
                    {
                        inArray = false;
                    }

                    // T* followed directly by a string or array adds one line break.
                    if (current == 'T' && data[pos + 1] == '*' && (data[pos + 2] == '[' || data[pos + 2] == '('))
                    {
                        text += Environment.NewLine;
                    }

                    // A quote right after ')' starts a new line unless the text already ends in
                    // '\n'.
                    if (data[pos] == '\'' && data[pos - 1] == ')')
                    {
                        if (text.Length > 0 && text[text.Length - 1] != '\n')
                        {
                            text += Environment.NewLine;
                        }
                    }
                    else if (data[pos] == 'T' && data[pos + 1] == 'D' && data[pos - 1] == ' ')
                    {
                        // At this point the window still ends with the space before "TD".
                        // ReadLastOperand skips that space and returns the token before it, so "0
                        // -14 TD" gives "-14".
                        string operand = ReadLastOperand(window);
                        if (operand != string.Empty)
                        {
                            if (firstOffset)
                            {
                                lastOffset = Convert.ToSingle(operand);
                                firstOffset = false;
                            }
                            else
                            {
                                float offset = Convert.ToSingle(operand);
                                float delta = lastOffset - offset;
                                // A line break is added only when the offset changes and is
                                // nonzero. With lastOffset -14, a new -14 or 0 adds nothing and
                                // -12 adds a break.
                                if (delta != 0f && offset != 0f)
                                {
                                    text += Environment.NewLine;
                                }
                                lastOffset = offset;
                            }
                        }
                    }
                    else if (data[pos] == 'T' && data[pos + 1] == 'd' && data[pos - 1] == ' ')
                    {
                        // Unlike TD, an empty operand is not checked here, so Convert.ToSingle
                        // throws and the whole call returns the fallback.
                        string operand = ReadLastOperand(window);
                        if (firstOffset)
                        {
                            lastOffset = Convert.ToSingle(operand);
                            firstOffset = false;
                        }
                        else
                        {
                            float offset = Convert.ToSingle(operand);
                            float delta = lastOffset - offset;
                            if (delta != 0f && offset != 0f)
                            {
                                text += Environment.NewLine;
                            }
                            lastOffset = offset;
                        }
                    }
                    else if (MatchesTrailing(new string[] { PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key) }, window))
                    {
                        // When no operator case above applied and the window matches any of the
                        // three markers, a line break is added.
                        text += Environment.NewLine;
                    }

                    if (!insideString)
                    {
                        // "Tm" at the end of a line removes one trailing space from the text.
                        if (data[pos] == 'T' && data[pos + 1] == 'm' && data[pos + 2] == '\n'
                            && text.Length > 0 && text[text.Length - 1] == ' ')
                        {
                            text = text.Remove(text.Length - 1, 1);
                        }

                        if (!MatchesTrailing(new string[] { PdfNamedAction.b("", key), PdfNamedAction.b("", key) }, window))
                        {
                            // Runs on the first byte of each new input line. The text added since
                            // the previous line start (tail) is compared with the tail saved last
                            // time.
                            if (data[pos - 1] == '\n')
                            {
                                if (!text.EndsWith(Environment.NewLine))
                                {
                                    // The first time, markText becomes the current text, so the
                                    // lengths match and no tail is taken.
                                    if (markText == null)
                                    {
                                        markText = PdfNamedAction.b("", key);
                                    }
                                    currentText = text;
                                    if (markText == PdfNamedAction.b("", key))
                                    {
                                        markText = currentText;
                                    }
                                    if (markText.Length != currentText.Length)
                                    {
                                        // Substring throws when markText is longer than
                                        // currentText, for example after a trim; the empty catch
                                        // then skips the duplicate check for this line, but
                                        // markText is still updated below.
                                        try
                                        {
                                            tail = currentText.Substring(markText.Length, currentText.Length - markText.Length);
                                            tail = tail.Trim('\r');
                                            tail = tail.Trim('\n');
                                            tail = tail.Trim(' ');
                                            if (tail == lastTail)
                                            {
                                                if (tail.Length > 0)
                                                {
                                                    // The repeat and the one character before it are
                                                    // removed. With markText "Hello" and text "Hello
                                                    // World", the tail is "World"; if lastTail was also
                                                    // "World", the text is cut to its first 5
                                                    // characters, "Hello", and then a line break is
                                                    // added.
                                                    text = text.Substring(0, text.Length - tail.Length - 1);
                                                }
                                                if (text.Length > 0 && text[text.Length - 1] != '\n')
                                                {
                                                    text += Environment.NewLine;
                                                }
                                                currentText = text;
                                            }
                                            lastTail = tail;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                    markText = currentText;
                                }
                            }
                            else if (MatchesTrailing(new string[] { PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key) }, window))
                            {
                                text += Environment.NewLine;
                            }
                        }
                    }

                    // The block-end marker is honoured only outside a string; it leaves text mode
                    // and appends the marker text unless a TJ array is open.
                    if (!insideString && MatchesTrailing(new string[] { PdfNamedAction.b("", key) }, window))
                    {
                        inTextBlock = false;
                        if (!inArray)
                        {
                            text += PdfNamedAction.b("", key);
                        }
                    }
                    else if (current == '<' && !insideString && !escaped)
                    {
                        hexMode = false;
                        // A hex string is decoded only when a digit follows '<'; otherwise found
                        // stays false and the '<' is ignored.
                        bool digitFollows = char.IsDigit((char)data[pos + 1]);
                        int close = pos;
                        bool found = false;
                        while (close < data.Length - 1)
                        {
                            if ((char)data[close] == '>' && digitFollows)
                            {
                                found = true;
                                break;
                            }
                            close++;
                        }

                        if (found)
                        {
                            byte[] hexBytes = new byte[close - pos - 1];
                            for (int k = 0; k < hexBytes.Length; k++)
                            {
                                hexBytes[k] = data[pos + 1 + k];
                            }

                            UTF8Encoding encoding = new UTF8Encoding();
                            int count = 0;
                            byte[] group = new byte[4];
                            // Each run of four hex digits is parsed as one code, and codes below
                            // 5000 are appended as chars; "<00480065>" gives 0x0048 'H' and 0x0065
                            // 'e'.
                            for (int k = 0; k < hexBytes.Length; k++)
                            {
                                group[count] = hexBytes[k];
                                if (count != 3)
                                {
                                    count++;
                                    continue;
                                }
                                long code = long.Parse(encoding.GetString(group), NumberStyles.HexNumber);
                                if (code < 5000L)
                                {
                                    text = string.Concat((object)text, (object)(char)code);
                                    count = 0;
                                }
                            }

                            // The three characters after '>' are checked for either marker. On a
                            // match, hexMode and insideString are set, so the next iterations read
                            // the digits after '<' again, two at a time, until the '>' branch ends
                            // hex mode.
                            char[] suffix = new char[3];
                            Array.Copy(data, close + 1, suffix, 0, 3);
                            string after = new string(suffix);
                            if (after.IndexOf(PdfNamedAction.b("", key)) != -1 || after.IndexOf(PdfNamedAction.b("", key)) != -1)
                            {
                                hexMode = true;
                                insideString = true;
                            }
                        }
                    }
                    else if (current == '(' && !insideString && !escaped)
                    {
                        // shiftGlyphs is set when the byte right after '(' is neither printable
                        // ASCII (32–126) nor in 128–254. The walk to ')' only limits how long the
                        // loop runs.
                        insideString = true;
                        int scan = pos;
                        while (data[scan] != ')')
                        {
                            byte following = data[pos + 1];
                            if ((following < 32 || following > 126) && (following < 128 || following >= 255))
                            {
                                shiftGlyphs = true;
                            }
                            scan++;
                        }
                    }
                    else if (current == ')' && insideString && !escaped)
                    {
                        // ')' ends the string and clears the glyph shift, so the next string is
                        // judged again.
                        insideString = false;
                        shiftGlyphs = false;
                    }
                    else if (current == '>' && insideString && !escaped && hexMode)
                    {
                        insideString = false;
                        hexMode = false;
                    }
                    else if (insideString)
                    {
                        // A backslash makes the next character literal, so an escaped '(' or ')'
                        // does not open or close a string; escaped is cleared after that character
                        // is handled.
                        if (current == '\\' && !escaped)
                        {
                            escaped = true;
                        }
                        else
                        {
                            bool printable = (current >= ' ' && current <= '~') || (current >= 128 && current < 255);
                            // Pairs are decoded once the second digit arrives: "48" becomes 0x48
                            // 'H'. Decoded zero characters are dropped.
                            if (printable && hexMode)
                            {
                                hexDigits += current.ToString();
                                if (hexPending)
                                {
                                    ulong value = Convert.ToUInt64(hexDigits.ToString(), 16);
                                    char decoded = Convert.ToChar(value);
                                    if (decoded != 0)
                                    {
                                        text += decoded.ToString();
                                    }
                                    hexPending = false;
                                    hexDigits = string.Empty;
                                }
                                else
                                {
                                    hexPending = true;
                                }
                            }
                            else if (useNames)
                            {
                                // PendingNames is indexed by character code. Codes past its end
                                // fall back to the control-code slots for the \n and \r escapes,
                                // or to the raw character.
                                if (current < PendingNames.Count)
                                {
                                    text += PendingNames[current];
                                }
                                else if (current == 'n' && data[pos - 1] == '\\')
                                {
                                    text += PendingNames['\n'];
                                }
                                else if (current == 'r' && data[pos - 1] == '\\')
                                {
                                    text += PendingNames['\r'];
                                }
                                else
                                {
                                    text += current.ToString();
                                }
                            }
                            else if (shiftGlyphs)
                            {
                                // For example, byte 43 ('+') becomes 72 ('H').
                                text = string.Concat((object)text, (object)(char)(current + 29));
                            }
                            else
                            {
                                text += current.ToString();
                            }
                            escaped = false;
                        }
                    }
                }

                // The window is shifted after the byte is handled, so every check in this
                // iteration saw bytes only up to pos-1; the current byte is added last.
                for (int k = 0; k < bufferSize - 1; k++)
                {
                    window[k] = window[k + 1];
                }
                window[bufferSize - 1] = current;

                // The block-start check runs after the shift, so the byte that completes the
                // marker is included, and text mode starts with the next byte.
                if (!inTextBlock && MatchesTrailing(new string[] { PdfNamedAction.b("", key) }, window))
                {
                    inTextBlock = true;
                }
            }

            return text;
        }
        catch
        {
            return PdfNamedAction.b("", key);
        }
    }

    /// <summary>
    /// Walks back from the second-to-last character, skipping the final one, until it reaches a
    /// space, then reverses what it collected: a window ending "0 -14 " gives "-14". If there is no
    /// space, it returns an empty string.
    /// </summary>
    private static string ReadLastOperand(char[] window)
    {
        string reversed = string.Empty;
        for (int k = window.Length - 2; k >= 0; k--)
        {
            char ch = window[k];
            if (ch == ' ')
            {
                string operand = string.Empty;
                for (int j = reversed.Length - 1; j >= 0; j--)
                {
                    operand += reversed[j];
                }
                return operand;
            }
            reversed += ch;
        }
        return string.Empty;
    }
}
