/*
 * Extracts readable text from a raw content-stream byte array by walking it byte by byte through a
 * fixed-size sliding character window. IsTrailingMatch looks for a short token framed by
 * whitespace at the end of that window. ExtractText uses those matches to enter and leave text
 * objects, insert line breaks and pick up font selections. A selected font is looked up in the
 * parallel names and objects lists and resolved through the resolver, which decides how later
 * string bytes become characters.
 */
using System;
using System.Collections.Generic;

internal partial class ContentStreamReader
{
    /// <summary>
    /// Length of the sliding window; IsTrailingMatch reads index BufferSize - 4, so the window must
    /// hold at least four characters.
    /// </summary>
    private static int BufferSize;

    /// <summary>
    /// Returns the PdfNamedAction.b fallback for null or empty content and for any exception;
    /// otherwise returns the text accumulated during the scan.
    /// </summary>
    internal static string ExtractText(byte[] content, List<PdfObject> objects, List<PdfName> names, ObjectResolver resolver)
    {
        // Declared outside the loop, so a font selection governs every later string until another
        // selection replaces it.
        string fontKind = string.Empty;
        if (content == null)
        {
            return LanvoDex.Actions.PdfNamedAction.b("", 9);
        }
        if (content.Length == 0)
        {
            return LanvoDex.Actions.PdfNamedAction.b("", 9);
        }
        try
        {
            string text = string.Empty;
            bool inTextObject = false;
            bool escaped = false;
            // 0 means outside a parenthesized string and 1 means inside one.
            int stringState = 0;
            bool identityEncoded = false;
            // Pre-filling with spaces lets the whitespace checks in IsTrailingMatch succeed on the
            // first bytes of the stream.
            char[] window = new char[BufferSize];
            for (int i = 0; i < BufferSize; i++)
            {
                window[i] = ' ';
            }
            for (int index = 0; index < content.Length; index++)
            {
                char current = (char)content[index];
                // Runs before current is shifted in, so only earlier bytes are tested.
                if (IsTrailingMatch(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 9) }, window))
                {
                    int nameStart = 0;
                    int operatorEnd = 0;
                    // Keeps the position of the last '/' before the first 'T' that is directly
                    // followed by 'f'.
                    for (int p = 0; p < window.Length; p++)
                    {
                        if (window[p] == '/')
                        {
                            nameStart = p;
                        }
                        else if (p > 0 && window[p] == 'f' && window[p - 1] == 'T')
                        {
                            operatorEnd = p;
                            break;
                        }
                    }
                    string buffered = new string(window);
                    // With '/' at 2 and the 'f' at 10, this takes length 7 from index 3, for
                    // example "F1 12 T", and the name ends at the first space, giving "F1".
                    string operands = buffered.Substring(nameStart + 1, operatorEnd - 1 - nameStart);
                    int space = operands.IndexOf(' ');
                    string fontName = operands.Substring(0, space);
                    if (names.Contains((PdfName)fontName))
                    {
                        // names and objects are parallel, so the name's index selects its
                        // reference.
                        CosReference reference = objects[names.IndexOf((PdfName)fontName)] as CosReference;
                        PdfDictionary font = resolver.ahqn(reference) as PdfDictionary;
                        if (font.jwd(LanvoDex.Actions.PdfNamedAction.b("", 9)).ToString() == LanvoDex.Actions.PdfNamedAction.b("", 9))
                        {
                            fontKind = LanvoDex.Actions.PdfNamedAction.b("", 9);
                            if (font.jwo(LanvoDex.Actions.PdfNamedAction.b("", 9)))
                            {
                                PdfName encoding = font.jwd(LanvoDex.Actions.PdfNamedAction.b("", 9)) as PdfName;
                                if (encoding != null && (encoding.adsz() == LanvoDex.Actions.PdfNamedAction.b("", 9) || encoding.adsz() == LanvoDex.Actions.PdfNamedAction.b("", 9)))
                                {
                                    identityEncoded = true;
                                }
                            }
                            if (font.jwo(LanvoDex.Actions.PdfNamedAction.b("", 9)))
                            {
                                CosReference toUnicode = font.jwd(LanvoDex.Actions.PdfNamedAction.b("", 9)) as CosReference;
                                // When the second looked-up key yields a reference,
                                // identityEncoded is cleared, so strings in this font skip the
                                // raw-append branch.
                                if (toUnicode != null && identityEncoded)
                                {
                                    identityEncoded = false;
                                }
                            }
                        }
                        else if (font.jwd(LanvoDex.Actions.PdfNamedAction.b("", 9)).ToString() == LanvoDex.Actions.PdfNamedAction.b("", 9))
                        {
                            fontKind = LanvoDex.Actions.PdfNamedAction.b("", 9);
                        }
                    }
                }
                if (inTextObject)
                {
                    if (stringState == 0)
                    {
                        if (IsTrailingMatch(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 9) }, window))
                        {
                            text += Environment.NewLine;
                        }
                        else if (content[index - 1] == 10 && current == '-')
                        {
                            // A '-' just after a line feed starts a new line, and the EndsWith
                            // check keeps newlines from doubling.
                            if (!text.EndsWith(Environment.NewLine))
                            {
                                text += Environment.NewLine;
                            }
                        }
                        else if (IsTrailingMatch(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 9), LanvoDex.Actions.PdfNamedAction.b("", 9), LanvoDex.Actions.PdfNamedAction.b("", 9) }, window))
                        {
                            text += Environment.NewLine;
                        }
                    }
                    // Only checked outside strings, so a matching token inside parentheses cannot
                    // close the text object.
                    if (stringState == 0 && IsTrailingMatch(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 9) }, window))
                    {
                        inTextObject = false;
                        text += LanvoDex.Actions.PdfNamedAction.b("", 9);
                    }
                    else if (current == '(' && stringState == 0 && !escaped)
                    {
                        stringState = 1;
                    }
                    else if (current == ')' && stringState == 1 && !escaped)
                    {
                        stringState = 0;
                    }
                    else if (stringState == 1)
                    {
                        // While escaped is set, a ')' cannot close the string, so an escaped
                        // parenthesis stays inside it.
                        if (current == '\\' && !escaped)
                        {
                            escaped = true;
                            char[] sequence = new char[4];
                            // If the four bytes from the backslash match the token, all four are
                            // skipped (3 here plus the loop's increment). The continue also
                            // bypasses the window shift, so those bytes never enter the window.
                            if (content.Length >= index + 4)
                            {
                                Array.Copy(content, index, sequence, 0, 4);
                                if (new string(sequence) == LanvoDex.Actions.PdfNamedAction.b("", 9))
                                {
                                    index += 3;
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            // The first font kind passes printable ASCII 32 to 126 and codes 128
                            // to 254 through unchanged.
                            if (fontKind == LanvoDex.Actions.PdfNamedAction.b("", 9) && ((current >= ' ' && current <= '~') || (current >= 128 && current < 255)))
                            {
                                text += current.ToString();
                            }
                            else if (fontKind == LanvoDex.Actions.PdfNamedAction.b("", 9) && identityEncoded)
                            {
                                text += current.ToString();
                            }
                            else if (fontKind == LanvoDex.Actions.PdfNamedAction.b("", 9) && ((current >= 3 && current <= 'a') || (current >= 'c' && current < 226)))
                            {
                                // Shifts the code by 29. For example, byte 36 becomes 65, 'A'.
                                // Byte 98 ('b') is outside both ranges and is not mapped.
                                current = (char)(current + 29);
                                text += current.ToString();
                            }
                            else if (window[BufferSize - 1] == '\0')
                            {
                                // Reached only when the newest window character is '\0'.
                                text += LanvoDex.Actions.PdfNamedAction.b("", 9);
                            }
                            // The escape flag is cleared only here, after a non-backslash byte
                            // inside a string.
                            escaped = false;
                        }
                    }
                }
                // Drops the oldest character so the newest byte can occupy the last slot.
                for (int k = 0; k < BufferSize - 1; k++)
                {
                    window[k] = window[k + 1];
                }
                window[BufferSize - 1] = current;
                // Runs after the shift, so the current byte takes part in detecting the opening
                // token.
                if (!inTextObject && IsTrailingMatch(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 9) }, window))
                {
                    inTextObject = true;
                }
            }
            return text;
        }
        catch
        {
            // Any exception discards the partial text and returns the fallback.
            return LanvoDex.Actions.PdfNamedAction.b("", 9);
        }
    }

    /// <summary>
    /// A match needs whitespace (space, CR or LF) at BufferSize - 4 and BufferSize - 1, with the
    /// token's first one or two characters in between. For example, a window ending " ab\n" matches
    /// the token "ab".
    /// </summary>
    private static bool IsTrailingMatch(string[] tokens, char[] window)
    {
        foreach (string token in tokens)
        {
            if (window[BufferSize - 3] != token[0])
            {
                continue;
            }
            // One-character tokens leave the slot at BufferSize - 2 unchecked, so any character
            // there is accepted.
            if (token.Length > 1 && window[BufferSize - 2] != token[1])
            {
                continue;
            }
            char last = window[BufferSize - 1];
            if (last != ' ' && last != '\r' && last != '\n')
            {
                continue;
            }
            char before = window[BufferSize - 4];
            if (before != ' ' && before != '\r' && before != '\n')
            {
                continue;
            }
            return true;
        }
        return false;
    }
}
