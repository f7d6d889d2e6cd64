/*
 * Extracts readable text from PDF-style content-stream bytes by walking them one byte at a time
 * and appending decoded string content to a single output string. A fixed-size char buffer holds
 * the most recent bytes, and IsTrailingMatch checks on it decide when a text object starts or ends
 * and when extra line breaks are added. Inside a text object, the positioning operators T*, ', TD
 * and Td insert line breaks, and a line that repeats the previous one is removed. String bytes are
 * decoded as hex groups, as glyph names taken from NamesByKey for the selected font, with a +29
 * shift, or as they are. ReadLastOperand reads the vertical offset for TD and Td from the buffer,
 * and PendingNames is replaced whenever a font from NamesByKey is selected.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;

internal partial class ContentStreamReader
{
    /// <summary>
    /// Returns the accumulated text. Null or empty input, and any exception thrown during the scan,
    /// return the string PdfNamedAction.b gives for key 14 instead.
    /// </summary>
    public static string DecodeEscapedText(byte[] contentBytes)
    {
        const int stringKey = 14;

        #region Verify Parameters

        if (contentBytes == null || contentBytes.Length == 0)
            return PdfNamedAction.b("", stringKey);
        #endregion

        try
        {
            string retVal = string.Empty;
            // Turned on by the buffer check after a byte is appended, and off again when the end
            // check passes outside a string. Only bytes seen while it is on are decoded.
            bool inTextObject = false;
            // lastSnapshot and snapshot record the output as it stood at successive line starts;
            // segment and lastSegment hold the text added between them, used to find a repeated
            // line.
            string lastSnapshot = null;
            string snapshot = null;
            string segment = null;
            string lastSegment = null;
            // Set when the byte just after an opening parenthesis is outside the printable range,
            // so every byte of that string is shifted by 29.
            bool shiftCharacters = false;
            bool escapePending = false;
            bool inString = false;
            // Hex digits in a hex string are collected in pairs: hexHalf marks that one digit is
            // waiting in hexDigits.
            string hexDigits = "";
            bool hexString = false;
            bool hexHalf = false;
            bool useFontNames = false;
            // Filled with spaces so that ReadLastOperand and the font-name scan find a separator
            // even before BufferSize real bytes have arrived.
            char[] buffer = new char[BufferSize];
            for (int w = 0; w < BufferSize; w++)
            {
                buffer[w] = ' ';
            }
            // Vertical offset of the previous TD or Td; the first one only sets the baseline and
            // adds no line break.
            float lastOffset = 0f;
            bool firstOffset = true;
            // While set, the marker appended when a text object ends is left out.
            bool suppressMarker = false;

            for (int i = 0; i < contentBytes.Length; i++)
            {
                char current = (char)contentBytes[i];

                // Resolve the glyph names of the font selected in the buffered operands.
                if (NamesByKey.Count > 0 && IsTrailingMatch(new string[] { PdfNamedAction.b("", stringKey) }, buffer))
                {
                    // For a buffer ending in "/F1 12 Tf", nameStart is the '/' and operatorEnd is
                    // the 'f', so operands is "F1 12 T" and fontName is "F1". The last '/' and
                    // last "Tf" in the buffer win.
                    int nameStart = 0;
                    int operatorEnd = 0;
                    for (int k = 0; k < buffer.Length; k++)
                    {
                        if (buffer[k] == '/')
                            nameStart = k;
                        else if (k > 0 && buffer[k] == 'f' && buffer[k - 1] == 'T')
                            operatorEnd = k;
                    }
                    string operands = new string(buffer).Substring(nameStart + 1, operatorEnd - 1 - nameStart);
                    string fontName = operands.Substring(0, operands.IndexOf(' '));
                    // An unknown font turns glyph-name decoding off, so later strings fall back to
                    // the shift or to plain characters.
                    if (NamesByKey.ContainsKey(fontName))
                    {
                        foreach (KeyValuePair<string, List<string>> kvp in NamesByKey)
                        {
                            if (kvp.Key.Equals(fontName))
                            {
                                PendingNames = new List<string>();
                                PendingNames = kvp.Value;
                                useFontNames = true;
                            }
                        }
                    }
                    else
                        useFontNames = false;
                }

                if (inTextObject)
                {
                    // An array that starts a line with "[(" suppresses the end marker until its
                    // closing "]" is followed by " TJ".
                    if (current == '[' && contentBytes[i + 1] == '(' && contentBytes[i - 1] == '\n')
                        suppressMarker = true;
                    if (current == ']' && contentBytes[i - 1] == ')' && contentBytes[i + 1] == ' ' && contentBytes[i + 2] == 'T' && contentBytes[i + 3] == 'J')
                        suppressMarker = false;

                    // T* followed by a string starts a new line.
                    if (current == 'T' && contentBytes[i + 1] == '*' && (contentBytes[i + 2] == '[' || contentBytes[i + 2] == '('))
                        retVal += Environment.NewLine;

                    // The ' operator after a closing parenthesis moves to the next line; a break
                    // is added only if the output does not already end with '\n'.
                    if (contentBytes[i] == '\'' && contentBytes[i - 1] == ')')
                    {
                        if (retVal.Length > 0 && retVal[retVal.Length - 1] != '\n')
                            retVal += Environment.NewLine;
                    }
                    else if (contentBytes[i] == 'T' && contentBytes[i + 1] == 'D' && contentBytes[i - 1] == ' ')
                    {
                        // The buffer ends with the space before "TD", so ReadLastOperand returns
                        // the last number before the operator, the vertical offset.
                        string operand = ReadLastOperand(buffer);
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
                                float difference = lastOffset - offset;
                                // With lastOffset -12, an offset of -12 or 0 adds nothing, while
                                // an offset of -14 adds a line break; the new offset becomes the
                                // baseline either way.
                                if (difference != 0f && offset != 0f)
                                    retVal += Environment.NewLine;
                                lastOffset = offset;
                            }
                        }
                    }
                    else if (contentBytes[i] == 'T' && contentBytes[i + 1] == 'd' && contentBytes[i - 1] == ' ')
                    {
                        // Same rule as for TD: the first offset becomes the baseline, and a later
                        // offset that is nonzero and different from it adds a line break.
                        string operand = ReadLastOperand(buffer);
                        if (firstOffset)
                        {
                            lastOffset = Convert.ToSingle(operand);
                            firstOffset = false;
                        }
                        else
                        {
                            float offset = Convert.ToSingle(operand);
                            float difference = lastOffset - offset;
                            if (difference != 0f && offset != 0f)
                                retVal += Environment.NewLine;
                            lastOffset = offset;
                        }
                    }
                    else if (IsTrailingMatch(new string[] { PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey) }, buffer))
                    {
                        retVal += Environment.NewLine;
                    }

                    if (!inString)
                    {
                        // Before "Tm" at the end of a line, a trailing space in the output is
                        // removed.
                        if (contentBytes[i] == 'T' && contentBytes[i + 1] == 'm' && contentBytes[i + 2] == '\n' && retVal.Length > 0 && retVal[retVal.Length - 1] == ' ')
                            retVal = retVal.Remove(retVal.Length - 1, 1);

                        if (!IsTrailingMatch(new string[] { PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey) }, buffer))
                        {
                            // At each line start outside a string, the text added since the last
                            // line start is compared with the text added the time before.
                            if (contentBytes[i - 1] == '\n')
                            {
                                if (!retVal.EndsWith(Environment.NewLine))
                                {
                                    // Drop a line that repeats the previous one.
                                    if (lastSnapshot == null)
                                        lastSnapshot = PdfNamedAction.b("", stringKey);
                                    snapshot = retVal;
                                    if (lastSnapshot == PdfNamedAction.b("", stringKey))
                                        lastSnapshot = snapshot;
                                    if (lastSnapshot.Length != snapshot.Length)
                                    {
                                        try
                                        {
                                            // Example: lastSegment is "Total" and the output grows
                                            // from "A\r\nTotal" to "A\r\nTotal Total". The new
                                            // segment trims to "Total" and matches, so six
                                            // characters are cut, leaving "A\r\nTotal", and a line
                                            // break is added.
                                            segment = snapshot.Substring(lastSnapshot.Length, snapshot.Length - lastSnapshot.Length);
                                            segment = segment.Trim('\r');
                                            segment = segment.Trim('\n');
                                            segment = segment.Trim(' ');
                                            if (segment == lastSegment)
                                            {
                                                if (segment.Length > 0)
                                                    retVal = retVal.Substring(0, retVal.Length - segment.Length - 1);
                                                if (retVal.Length > 0 && retVal[retVal.Length - 1] != '\n')
                                                    retVal += Environment.NewLine;
                                                snapshot = retVal;
                                            }
                                            lastSegment = segment;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                    // If the output shrank below the baseline, Substring throws
                                    // and the empty catch skips the comparison. This line still
                                    // resets the baseline to the current output.
                                    lastSnapshot = snapshot;
                                }
                            }
                            else if (IsTrailingMatch(new string[] { PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey) }, buffer))
                            {
                                retVal += Environment.NewLine;
                            }
                        }
                    }

                    // Ends the text object. The check runs only outside strings, so the same
                    // characters inside a string literal do not end it.
                    if (!inString && IsTrailingMatch(new string[] { PdfNamedAction.b("", stringKey) }, buffer))
                    {
                        inTextObject = false;
                        if (!suppressMarker)
                            retVal += PdfNamedAction.b("", stringKey);
                    }
                    else if (current == '<' && !inString && !escapePending)
                    {
                        // Only a '<' followed by a digit is decoded. The digits up to the next '>'
                        // are read in groups of four, each group being one character code.
                        hexString = false;
                        bool startsWithDigit = char.IsDigit((char)contentBytes[i + 1]);
                        int end = i;
                        while (end < contentBytes.Length - 1)
                        {
                            if ((char)contentBytes[end] == '>' && startsWithDigit)
                            {
                                byte[] hexBytes = new byte[end - i - 1];
                                Array.Copy(contentBytes, i + 1, hexBytes, 0, hexBytes.Length);

                                UTF8Encoding encoding = new UTF8Encoding();
                                int count = 0;
                                byte[] group = new byte[4];
                                for (int k = 0; k < hexBytes.Length; k++)
                                {
                                    group[count] = hexBytes[k];
                                    if (count != 3)
                                    {
                                        count++;
                                        continue;
                                    }
                                    // "<00480065>" gives 0x0048 = 72 'H' and 0x0065 = 101 'e'.
                                    // Codes of 5000 or more are dropped, and a trailing group of
                                    // fewer than four digits is ignored.
                                    long code = long.Parse(encoding.GetString(group), NumberStyles.HexNumber);
                                    if (code < 5000L)
                                        retVal += (char)code;
                                    count = 0;
                                }

                                // The three bytes after '>' are compared with two PdfNamedAction
                                // strings; a match puts the scan into hex-string mode, so the
                                // digits that follow are also read in pairs.
                                char[] following = new char[3];
                                Array.Copy(contentBytes, end + 1, following, 0, 3);
                                string operatorText = new string(following);
                                if (operatorText.IndexOf(PdfNamedAction.b("", stringKey)) != -1 || operatorText.IndexOf(PdfNamedAction.b("", stringKey)) != -1)
                                {
                                    hexString = true;
                                    inString = true;
                                }
                                break;
                            }
                            end++;
                        }
                    }
                    else if (current == '(' && !inString && !escapePending)
                    {
                        // The loop scans ahead to the next ')' and tests the byte right after '('
                        // against the printable range.
                        inString = true;
                        int close = i;
                        while (contentBytes[close] != ')')
                        {
                            byte next = contentBytes[i + 1];
                            // The excluded range is 0–31, 127 and 255, the same test as the
                            // printable check used below.
                            if (next < 32 || (next > 126 && (next < 128 || next >= 255)))
                                shiftCharacters = true;
                            close++;
                        }
                    }
                    else if (current == ')' && inString && !escapePending)
                    {
                        // The shift is tied to one string and is cleared at its closing
                        // parenthesis.
                        inString = false;
                        shiftCharacters = false;
                    }
                    else if (current == '>' && inString && !escapePending && hexString)
                    {
                        inString = false;
                        hexString = false;
                    }
                    else if (inString)
                    {
                        // A backslash is not output; the next byte is taken literally, so "\("
                        // yields "(" and does not open a string.
                        if (current == '\\' && !escapePending)
                        {
                            escapePending = true;
                        }
                        else
                        {
                            bool printable = !(current < ' ' || (current > '~' && (current < 128 || current >= 255)));
                            if (printable && hexString)
                            {
                                hexDigits += current.ToString();
                                if (hexHalf)
                                {
                                    // The pair "41" gives 0x41, which is 'A'; a pair that decodes
                                    // to zero is skipped.
                                    ulong code = Convert.ToUInt64(hexDigits, 16);
                                    char decoded = Convert.ToChar(code);
                                    if (decoded != 0)
                                        retVal += decoded.ToString();
                                    hexHalf = false;
                                    hexDigits = string.Empty;
                                }
                                else
                                {
                                    hexHalf = true;
                                }
                            }
                            else if (useFontNames)
                            {
                                // The byte value indexes the font's glyph-name list. A value past
                                // its end falls back to the escaped 'n' or 'r' entry, or to the
                                // character itself.
                                if (current < PendingNames.Count)
                                    retVal += PendingNames[current];
                                else if (current == 'n' && contentBytes[i - 1] == '\\')
                                    retVal += PendingNames['\n'];
                                else if (current == 'r' && contentBytes[i - 1] == '\\')
                                    retVal += PendingNames['\r'];
                                else
                                    retVal += current.ToString();
                            }
                            else if (shiftCharacters)
                            {
                                // Byte 3 becomes ' ' (32) and byte 36 becomes 'A' (65).
                                retVal += (char)(current + 29);
                            }
                            else
                            {
                                retVal += current.ToString();
                            }
                            escapePending = false;
                        }
                    }
                }

                // The buffer shifts only after the byte is processed, so every check above sees
                // the bytes before i; the entry check below sees byte i as well.
                for (int k = 0; k < BufferSize - 1; k++)
                {
                    buffer[k] = buffer[k + 1];
                }
                buffer[BufferSize - 1] = current;

                // Entry is checked only after the shift, so the character that completes the
                // marker is already in the buffer.
                if (!inTextObject && IsTrailingMatch(new string[] { PdfNamedAction.b("", stringKey) }, buffer))
                    inTextObject = true;
            }

            return retVal;
        }
        catch
        {
            // Any exception during the scan discards the partial text.
            return PdfNamedAction.b("", stringKey);
        }
    }

    #region system_functions
    /// <summary>
    /// Skips the buffer's final character, which is the space just before the operator, and
    /// collects characters backwards until the next space. Reversing them turns "5.41-" into
    /// "-14.5". Returns empty if no space is found.
    /// </summary>
    private static string ReadLastOperand(char[] buffer)
    {
        string reversed = string.Empty;
        for (int k = buffer.Length - 2; k >= 0; k--)
        {
            if (buffer[k] == ' ')
            {
                string operand = string.Empty;
                for (int j = reversed.Length - 1; j >= 0; j--)
                {
                    operand += reversed[j];
                }
                return operand;
            }
            reversed += buffer[k];
        }
        return string.Empty;
    }
    #endregion
}
