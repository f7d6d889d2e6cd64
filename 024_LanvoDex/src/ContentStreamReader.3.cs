/*
 * Pulls readable text out of raw content-stream bytes by reading them one character at a time
 * while keeping a sliding window of recent characters. When the window ends with a begin marker, a
 * text-object mode starts. In that mode, newlines are added for quote operators after ')', for
 * TD/Td operators whose operand changes, for Tm followed by a newline and for line-break
 * sequences. Pairs of hex digits between '<' and '>' are turned into characters. An end marker
 * leaves text-object mode, and null input, empty input or any exception returns the fallback from
 * PdfNamedAction.b.
 */
using System;
using LanvoDex.Actions;

internal partial class ContentStreamReader
{
    /// <summary>
    /// Sets the size of the window of recent characters that the marker checks use, and also the
    /// length of each marker scan.
    /// </summary>
    private static int historyLength;

    internal static string ExtractText(byte[] data, bool flag)
    {
        int key = 12;
        if (data == null)
            return PdfNamedAction.b("", key);
        if (data.Length == 0)
            return PdfNamedAction.b("", key);

        string result;
        try
        {
            string text = string.Empty;
            bool inTextObject = false;
            string previousText = null;
            string snapshot = null;
            string addedText = null;
            string lastAdded = null;
            bool escaped = false;
            int hexState = 0;
            // The window starts filled with spaces, so a marker is never matched against left-over
            // data from before the stream.
            char[] history = new char[historyLength];
            for (int l = 0; l < historyLength; l++)
                history[l] = ' ';

            bool hexPending = false;
            string hexDigits = string.Empty;
            float lastPosition = 0f;
            bool firstPosition = true;

            for (int pos = 0; pos < data.Length; pos++)
            {
                char current = (char)data[pos];
                if (inTextObject)
                {
                    // A quote right after ')' starts a new line, unless the text already ends in a
                    // newline.
                    if (data[pos] == '\'' && data[pos - 1] == ')')
                    {
                        if (text.Length > 0 && text[text.Length - 1] != '\n')
                            text += Environment.NewLine;
                    }
                    else if (data[pos] == 'T' && pos + 1 < data.Length && data[pos + 1] == 'D' && data[pos - 1] == ' ')
                    {
                        // At this point the window does not yet hold the current 'T', so its last
                        // slot is the space before it. The scan starts one slot earlier and walks
                        // back to the previous space. For a window ending in "0 -14 ", it collects
                        // "41-" and reverses that into "-14".
                        string operand = string.Empty;
                        string reversed = string.Empty;
                        for (int v = history.Length - 2; v >= 0; v--)
                        {
                            char w = history[v];
                            if (w == ' ')
                            {
                                for (int x = reversed.Length - 1; x >= 0; x--)
                                    operand += reversed[x];
                                break;
                            }
                            reversed += w;
                        }
                        // The first TD only records its operand as the baseline. After that, a
                        // newline is added only when the operand changes and is not zero: -14 then
                        // -14 adds nothing, while -14 then -12 gives diff -2 and adds a newline.
                        if (firstPosition)
                        {
                            lastPosition = Convert.ToSingle(operand);
                            firstPosition = false;
                        }
                        else
                        {
                            float y = Convert.ToSingle(operand);
                            float diff = lastPosition - y;
                            if (diff != 0f && y != 0f)
                                text += Environment.NewLine;
                            lastPosition = y;
                        }
                    }
                    else if (data[pos] == 'T' && pos + 1 < data.Length && data[pos + 1] == 'd' && data[pos - 1] == ' ')
                    {
                        // The same operand scan and newline rule as for TD, applied to Td.
                        string operand = string.Empty;
                        string reversed = string.Empty;
                        for (int v = history.Length - 2; v >= 0; v--)
                        {
                            char w = history[v];
                            if (w == ' ')
                            {
                                for (int x = reversed.Length - 1; x >= 0; x--)
                                    operand += reversed[x];
                                break;
                            }
                            reversed += w;
                        }
                        if (firstPosition)
                        {
                            lastPosition = Convert.ToSingle(operand);
                            firstPosition = false;
                        }
                        else
                        {
                            float y = Convert.ToSingle(operand);
                            float diff = lastPosition - y;
                            if (diff != 0f && y != 0f)
                                text += Environment.NewLine;
                            lastPosition = y;
                        }
                    }
                    else
                    {
                        // A window ending in any of these carriage-return or line-feed pairs adds
                        // a newline to the output.
                        string[] breakMarkers = { "\r\r\n", "\r\n", "\n\r" };
                        if (IsTrailingMatch(breakMarkers, history))
                        {
                            text += Environment.NewLine;
                        }
                        else if (data[pos] == 'T' && pos + 2 < data.Length && data[pos + 1] == 'm'
                            && data[pos - 1] == ' ' && data[pos + 2] == '\n')
                        {
                            text += Environment.NewLine;
                        }
                    }

                    if (hexState == 0)
                    {
                        // When Tm is followed by a newline, one trailing space is dropped, so the
                        // newline added above does not leave a space at the end of the line.
                        if (data[pos] == 'T' && pos + 2 < data.Length && data[pos + 1] == 'm' && data[pos + 2] == '\n'
                            && text.Length > 0 && text[text.Length - 1] == ' ')
                        {
                            text = text.Remove(text.Length - 1, 1);
                        }

                        string[] skipMarkers = { PdfNamedAction.b("", key), PdfNamedAction.b("", key) };
                        if (!IsTrailingMatch(skipMarkers, history))
                        {
                            // After each newline in the data, this finds the text added since the
                            // last snapshot and trims it. If that text repeats the previous
                            // addition, it is cut off together with one more character. For
                            // example, with a baseline of "ab " and text "ab xy", the addition is
                            // "xy". If the previous addition was also "xy", the text becomes "ab"
                            // and then gets a newline.
                            if (data[pos - 1] == '\n')
                            {
                                if (!text.EndsWith(Environment.NewLine))
                                {
                                    if (previousText == null)
                                        previousText = PdfNamedAction.b("", key);
                                    snapshot = text;
                                    // When previousText equals the value from PdfNamedAction.b, it
                                    // takes the current text as its baseline.
                                    if (previousText == PdfNamedAction.b("", key))
                                        previousText = snapshot;
                                    if (previousText.Length != snapshot.Length)
                                    {
                                        // Substring throws if the text has become shorter than the
                                        // baseline. This catch skips that step and leaves
                                        // lastAdded unchanged.
                                        try
                                        {
                                            addedText = snapshot.Substring(previousText.Length, snapshot.Length - previousText.Length);
                                            addedText = addedText.Trim('\r');
                                            addedText = addedText.Trim('\n');
                                            addedText = addedText.Trim(' ');
                                            if (addedText == lastAdded)
                                            {
                                                if (addedText.Length > 0)
                                                    text = text.Substring(0, text.Length - addedText.Length - 1);
                                                if (text.Length > 0 && text[text.Length - 1] != '\n')
                                                    text += Environment.NewLine;
                                                snapshot = text;
                                            }
                                            lastAdded = addedText;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                    // The baseline always moves to the latest snapshot, so the
                                    // next comparison only sees text added after this point.
                                    previousText = snapshot;
                                }
                            }
                            else
                            {
                                string[] newLineMarkers = { PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key) };
                                if (IsTrailingMatch(newLineMarkers, history))
                                {
                                    text += Environment.NewLine;
                                }
                                else
                                {
                                    string[] emptyMarkers = { PdfNamedAction.b("", key) };
                                    if (IsTrailingMatch(emptyMarkers, history))
                                        text += string.Empty;
                                }
                            }
                        }
                    }

                    string[] endMarkers = null;
                    if (hexState == 0)
                        endMarkers = new string[] { PdfNamedAction.b("", key) };
                    // The end marker is only checked outside a hex string. When it matches,
                    // text-object mode ends and a value from PdfNamedAction.b is appended.
                    if (hexState == 0 && IsTrailingMatch(endMarkers, history))
                    {
                        inTextObject = false;
                        text += PdfNamedAction.b("", key);
                    }
                    else if (current == '<' && hexState == 0 && !escaped)
                    {
                        hexState = 1;
                    }
                    else if (current == '>' && hexState == 1 && !escaped)
                    {
                        hexState = 0;
                        text += "\t";
                    }
                    else if (hexState == 1)
                    {
                        if (current == '\\' && !escaped)
                        {
                            escaped = true;
                        }
                        else
                        {
                            // Only printable ASCII characters and bytes 128 to 254 are collected
                            // as digits, while other bytes are skipped. Every non-backslash byte
                            // clears the escape flag.
                            if ((current >= ' ' && current <= '~') || (current >= 128 && current < 255))
                            {
                                if (!hexPending)
                                {
                                    hexDigits += current.ToString();
                                    hexPending = true;
                                }
                                else
                                {
                                    // The second digit completes a pair, which is parsed as base
                                    // 16. For example, "41" gives 65, which is 'A'. A non-hex
                                    // character makes Convert throw, and the outer catch then
                                    // returns the fallback value.
                                    hexDigits += current.ToString();
                                    ulong code = Convert.ToUInt64(hexDigits, 16);
                                    char decoded = Convert.ToChar(code);
                                    text += decoded.ToString();
                                    hexPending = false;
                                    hexDigits = string.Empty;
                                }
                            }
                            escaped = false;
                        }
                    }
                }

                // The window shifts only after the text-mode checks, so those checks see the
                // characters before the current one. The begin check below runs after the shift
                // and does include the current character.
                for (int k = 0; k < historyLength - 1; k++)
                    history[k] = history[k + 1];
                history[historyLength - 1] = current;

                if (!inTextObject)
                {
                    string[] beginMarkers = { PdfNamedAction.b("", key) };
                    if (IsTrailingMatch(beginMarkers, history))
                        inTextObject = true;
                }
            }
            result = text;
        }
        catch
        {
            // Any failure during parsing, such as a non-numeric TD operand or reading before the
            // first byte, discards the partial text and returns this fallback instead.
            result = PdfNamedAction.b("", key);
        }
        return result;
    }
}
