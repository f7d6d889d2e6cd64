/*
 * Pulls readable text out of a raw byte stream one byte at a time. It keeps a rolling window of
 * recent characters in history, so that markers and numeric operands can be recognised after they
 * have been read. MatchesTrailingDelimiter tests that window against strings from PdfNamedAction.b
 * to decide when a text section opens and closes. Inside a section, the ASCII operators TD, Td, Tm
 * and ' add line breaks, character pairs between < and > are read as hexadecimal codes, and a line
 * that repeats the one before it is removed. Any exception returns the PdfNamedAction.b result
 * instead of partial text.
 */
using System;

using LanvoDex.Actions;

internal partial class ByteStreamTextParser
{
    /// <summary>
    /// Size of the rolling history window. Because the field is static, every call shares it, and
    /// each call allocates its window from it.
    /// </summary>
    private static int historyLength;

    internal static string ExtractPageText(byte[] content, bool flag)
    {
        int fl = 0;
        // Null input and empty input return the same PdfNamedAction.b result as the failure path
        // at the end.
        if (content == null)
        {
            return PdfNamedAction.b("", fl);
        }
        if (content.Length == 0)
        {
            return PdfNamedAction.b("", fl);
        }
        try
        {
            string text = string.Empty;
            bool inTextObject = false;
            string previousSnapshot = null;
            string snapshot = null;
            string lineTail = null;
            string previousTail = null;
            bool escaped = false;
            int hexState = 0;
            // The window starts filled with spaces, so the backwards scans for a space at TD and
            // Td stop inside the window.
            char[] history = new char[historyLength];
            for (int index = 0; index < historyLength; index++)
            {
                history[index] = ' ';
            }
            bool hasPendingDigit = false;
            string hexDigits = string.Empty;
            float lastY = 0f;
            bool firstPosition = true;
            for (int position = 0; position < content.Length; position++)
            {
                // Each byte is cast directly to a char, so values 0–255 map to the code point with
                // the same number and no multibyte decoding happens.
                char current = (char)content[position];
                if (inTextObject)
                {
                    // 39 is ' and 41 is ), so a quote right after a closing parenthesis adds a
                    // line break unless the text already ends in one.
                    if (content[position] == 39 && content[position - 1] == 41)
                    {
                        if (text.Length > 0 && text[text.Length - 1] != '\n')
                        {
                            text += Environment.NewLine;
                        }
                    }
                    else if (content[position] == 84 && content[position + 1] == 68 && content[position - 1] == 32)
                    {
                        // TD branch: T and D after a space. The current byte is shifted in only
                        // after processing, so history still ends at that space. Scanning from the
                        // second-to-last slot reads the previous token backwards: for "0 -14 TD"
                        // it collects '4', '1', '-' up to the space and reverses them into "-14".
                        string offsetText = string.Empty;
                        string reversedOffset = string.Empty;
                        for (int scan = history.Length - 2; scan >= 0; scan--)
                        {
                            char token = history[scan];
                            if (token == ' ')
                            {
                                for (int back = reversedOffset.Length - 1; back >= 0; back--)
                                {
                                    offsetText += reversedOffset[back];
                                }
                                break;
                            }
                            reversedOffset += token;
                        }
                        // The first operand only seeds lastY and never adds a line break.
                        if (firstPosition)
                        {
                            lastY = Convert.ToSingle(offsetText);
                            firstPosition = false;
                        }
                        else
                        {
                            // A line break is added when the value changes and is not zero. With
                            // lastY -14, -28 adds one and -14 does not. With 0, none is added, but
                            // lastY still becomes 0. Convert.ToSingle uses the current culture and
                            // throws on an empty or non-numeric token, which ends the call through
                            // the outer catch.
                            float newY = Convert.ToSingle(offsetText);
                            float deltaY = lastY - newY;
                            if (deltaY != 0f && newY != 0f)
                            {
                                text += Environment.NewLine;
                            }
                            lastY = newY;
                        }
                    }
                    else if (content[position] == 84 && content[position + 1] == 100 && content[position - 1] == 32)
                    {
                        // Same handling as TD, for Td (100 is 'd').
                        string offsetText = string.Empty;
                        string reversedOffset = string.Empty;
                        for (int scan = history.Length - 2; scan >= 0; scan--)
                        {
                            char token = history[scan];
                            if (token == ' ')
                            {
                                for (int back = reversedOffset.Length - 1; back >= 0; back--)
                                {
                                    offsetText += reversedOffset[back];
                                }
                                break;
                            }
                            reversedOffset += token;
                        }
                        if (firstPosition)
                        {
                            lastY = Convert.ToSingle(offsetText);
                            firstPosition = false;
                        }
                        else
                        {
                            float newY = Convert.ToSingle(offsetText);
                            float deltaY = lastY - newY;
                            if (deltaY != 0f && newY != 0f)
                            {
                                text += Environment.NewLine;
                            }
                            lastY = newY;
                        }
                    }
                    else if (MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", fl), PdfNamedAction.b("", fl), PdfNamedAction.b("", fl) }, history))
                    {
                        // A match of the window against these three marker strings also forces a
                        // line break.
                        text += Environment.NewLine;
                    }
                    else if (content[position] == 84 && content[position + 1] == 109 && content[position - 1] == 32 && content[position + 2] == 10)
                    {
                        // Tm preceded by a space and followed directly by a newline byte (109 is
                        // 'm', 10 is '\n') ends the line.
                        text += Environment.NewLine;
                    }

                    // A hexState of 0 means the parser is outside a <...> hex string; the cleanup
                    // below runs only there.
                    if (hexState == 0)
                    {
                        if (content[position] == 84 && content[position + 1] == 109 && content[position + 2] == 10
                            && text.Length > 0 && text[text.Length - 1] == ' ')
                        {
                            // Drops one trailing space before a Tm that is followed by a newline
                            // byte, whatever byte precedes the Tm.
                            text = text.Remove(text.Length - 1, 1);
                        }
                        if (!MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", fl), PdfNamedAction.b("", fl) }, history))
                        {
                            // Duplicate-line check, run when the previous byte was a newline and
                            // the text does not already end in a line break.
                            if (content[position - 1] == 10)
                            {
                                if (!text.EndsWith(Environment.NewLine))
                                {
                                    if (previousSnapshot == null)
                                    {
                                        previousSnapshot = PdfNamedAction.b("", fl);
                                    }
                                    // snapshot is the text now and previousSnapshot is the text at
                                    // the last check. previousSnapshot starts as the
                                    // PdfNamedAction.b result and is replaced when it equals that
                                    // result.
                                    snapshot = text;
                                    if (previousSnapshot == PdfNamedAction.b("", fl))
                                    {
                                        previousSnapshot = snapshot;
                                    }
                                    if (previousSnapshot.Length != snapshot.Length)
                                    {
                                        try
                                        {
                                            // lineTail is the text added since the last check. If
                                            // the text became shorter than previousSnapshot,
                                            // Substring gets a negative length and throws; the
                                            // inner catch swallows this and previousSnapshot is
                                            // still updated below.
                                            lineTail = snapshot.Substring(previousSnapshot.Length, snapshot.Length - previousSnapshot.Length);
                                            lineTail = lineTail.Trim(new char[] { '\r' });
                                            lineTail = lineTail.Trim(new char[] { '\n' });
                                            lineTail = lineTail.Trim(new char[] { ' ' });
                                            // When a tail equals the previous tail,
                                            // lineTail.Length + 1 characters are taken off the
                                            // end; for a repeated "Total" that is 6.
                                            if (lineTail == previousTail)
                                            {
                                                if (lineTail.Length > 0)
                                                {
                                                    text = text.Substring(0, text.Length - lineTail.Length - 1);
                                                }
                                                if (text.Length > 0 && text[text.Length - 1] != '\n')
                                                {
                                                    text += Environment.NewLine;
                                                }
                                                // snapshot is reset so that the next comparison
                                                // measures from the trimmed text.
                                                snapshot = text;
                                            }
                                            // previousTail is updated even when nothing was
                                            // removed, so only back-to-back repeats are caught.
                                            previousTail = lineTail;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                    previousSnapshot = snapshot;
                                }
                            }
                            else if (MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", fl), PdfNamedAction.b("", fl), PdfNamedAction.b("", fl) }, history))
                            {
                                text += Environment.NewLine;
                            }
                            else if (MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", fl) }, history))
                            {
                                text += string.Empty;
                            }
                        }
                    }

                    // The end check sees the window up to the previous byte. It closes the section
                    // only outside a hex string and appends the PdfNamedAction.b result.
                    if (hexState == 0 && MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", fl) }, history))
                    {
                        inTextObject = false;
                        text += PdfNamedAction.b("", fl);
                    }
                    else if (current == '<' && hexState == 0 && !escaped)
                    {
                        // An unescaped < opens a hex string.
                        hexState = 1;
                    }
                    else if (current == '>' && hexState == 1 && !escaped)
                    {
                        hexState = 0;
                        // Closing > appends the PdfNamedAction.b result. A leftover unpaired digit
                        // stays in hexDigits and pairs with the first digit of the next hex
                        // string.
                        text += PdfNamedAction.b("", fl);
                    }
                    else if (hexState == 1)
                    {
                        if (current == '\\' && !escaped)
                        {
                            // A backslash escapes only the next character. An escaped backslash
                            // falls through and is collected like any other accepted character.
                            escaped = true;
                        }
                        else
                        {
                            // Characters outside ' '..'~' and 128..254 are skipped, but they still
                            // clear the escape.
                            if ((current >= ' ' && current <= '~') || (current >= 128 && current < 255))
                            {
                                if (hasPendingDigit)
                                {
                                    hexDigits += current.ToString();
                                    // Two characters form one code: "41" gives 65, which is 'A'. A
                                    // non-hex character makes Convert.ToUInt64 throw, and the
                                    // outer catch then returns the failure result.
                                    ulong codePoint = Convert.ToUInt64(hexDigits, 16);
                                    char decoded = Convert.ToChar(codePoint);
                                    text += decoded.ToString();
                                    hasPendingDigit = false;
                                    hexDigits = string.Empty;
                                }
                                else
                                {
                                    hexDigits += current.ToString();
                                    hasPendingDigit = true;
                                }
                            }
                            escaped = false;
                        }
                    }
                }

                // The window shifts after processing, so the checks above always see history up to
                // the previous byte.
                for (int shift = 0; shift < historyLength - 1; shift++)
                {
                    history[shift] = history[shift + 1];
                }
                history[historyLength - 1] = current;
                // The start check includes the current byte, so text handling begins with the next
                // byte.
                if (!inTextObject && MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", fl) }, history))
                {
                    inTextObject = true;
                }
            }
            return text;
        }
        catch
        {
            // Any exception discards the partial text.
            return PdfNamedAction.b("", fl);
        }
    }
}
