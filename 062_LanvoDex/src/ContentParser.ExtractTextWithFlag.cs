/*
 * Pulls readable text out of raw content bytes by scanning them one character at a time and
 * tracking the most recent characters in a fixed-length sliding buffer. A match of that buffer
 * against a decoded token switches the scan into a text-object state, and a match against another
 * token switches it out. While in that state, operators such as the quote, TD/Td and Tm add line
 * breaks. Characters between angle brackets are decoded two hex digits at a time and appended to
 * the result. Any exception makes the method return the decoded fallback string instead of partial
 * text.
 */
using System;
using LanvoDex.Actions;

internal partial class ContentParser
{
    internal static string ExtractText(byte[] content, bool flag)
    {
        // Key passed to every PdfNamedAction.DecryptString call in this method.
        const int StringKey = 17;

        // Null or empty content returns the decoded fallback without scanning.
        if (content == null || content.Length == 0)
        {
            return PdfNamedAction.DecryptString("", StringKey);
        }

        string result;
        try
        {
            string text = string.Empty;
            bool inTextObject = false;
            string previousText = null;
            string currentText = null;
            string lineTail = null;
            string previousTail = null;
            bool escaped = false;
            int hexMode = 0;
            // The window is pre-filled with spaces so early token matches and ReadOperandBefore
            // see spaces rather than '\0'.
            char[] buffer = new char[bufferLength];
            for (int index = 0; index < bufferLength; index++)
            {
                buffer[index] = ' ';
            }

            bool hexPending = false;
            string hexDigits = string.Empty;
            // Holds the last TD/Td operand and is compared with the next one to decide on a line
            // break.
            float lastPosition = 0f;
            bool firstPosition = true;

            for (int position = 0; position < content.Length; position++)
            {
                // Each byte is widened straight to a char, so bytes 128–255 map to the same code
                // points.
                char current = (char)content[position];

                if (inTextObject)
                {
                    // A quote directly after ')' starts a new line, unless the text already ends
                    // in '\n'.
                    if (content[position] == '\'' && content[position - 1] == ')')
                    {
                        if (text.Length > 0 && text[text.Length - 1] != '\n')
                        {
                            text += Environment.NewLine;
                        }
                    }
                    else if (content[position] == 'T'
                        && (content[position + 1] == 'D' || content[position + 1] == 'd')
                        && content[position - 1] == ' ')
                    {
                        // The buffer has not yet been shifted for the current 'T', so it still
                        // ends with the space before it. ReadOperandBefore returns the token
                        // before that space, e.g. "-14" from "0 -14 ".
                        string operand = ReadOperandBefore(buffer);
                        if (firstPosition)
                        {
                            // The first operand only seeds lastPosition. For example, 700 followed
                            // by 686 gives a difference of 14 and adds a newline, while 0 adds
                            // nothing but still resets lastPosition to 0.
                            lastPosition = Convert.ToSingle(operand);
                            firstPosition = false;
                        }
                        else
                        {
                            float value = Convert.ToSingle(operand);
                            float difference = lastPosition - value;
                            if (difference != 0f && value != 0f)
                            {
                                text += Environment.NewLine;
                            }
                            lastPosition = value;
                        }
                    }
                    else if (EndsWithAnyToken(new string[]
                        {
                            PdfNamedAction.DecryptString("", StringKey),
                            PdfNamedAction.DecryptString("", StringKey),
                            PdfNamedAction.DecryptString("", StringKey)
                        }, buffer))
                    {
                        text += Environment.NewLine;
                    }
                    else if (content[position] == 'T' && content[position + 1] == 'm'
                        && content[position - 1] == ' ' && content[position + 2] == '\n')
                    {
                        text += Environment.NewLine;
                    }

                    if (hexMode == 0)
                    {
                        // This only removes the trailing space when the Tm branch above did not
                        // fire, because otherwise the text already ends in a newline.
                        if (content[position] == 'T' && content[position + 1] == 'm' && content[position + 2] == '\n'
                            && text.Length > 0 && text[text.Length - 1] == ' ')
                        {
                            text = text.Remove(text.Length - 1, 1);
                        }

                        if (!EndsWithAnyToken(new string[]
                            {
                                PdfNamedAction.DecryptString("", StringKey),
                                PdfNamedAction.DecryptString("", StringKey)
                            }, buffer))
                        {
                            // At the start of each new content line, the text added since the last
                            // snapshot is compared with the previous tail, so a repeated tail is
                            // dropped.
                            if (content[position - 1] == '\n')
                            {
                                if (!text.EndsWith(Environment.NewLine))
                                {
                                    if (previousText == null)
                                    {
                                        // previousText starts as the decoded fallback, and the
                                        // next check replaces it with the current text, so the
                                        // first line is never treated as a repeat.
                                        previousText = PdfNamedAction.DecryptString("", StringKey);
                                    }
                                    currentText = text;
                                    if (previousText == PdfNamedAction.DecryptString("", StringKey))
                                    {
                                        previousText = currentText;
                                    }
                                    if (previousText.Length != currentText.Length)
                                    {
                                        try
                                        {
                                            // The tail is the text added since the last snapshot,
                                            // trimmed of CR, LF and spaces. It is stripped only
                                            // when it equals the prior tail.
                                            lineTail = currentText.Substring(previousText.Length, currentText.Length - previousText.Length);
                                            lineTail = lineTail.Trim(new char[] { '\r' });
                                            lineTail = lineTail.Trim(new char[] { '\n' });
                                            lineTail = lineTail.Trim(new char[] { ' ' });
                                            if (lineTail == previousTail)
                                            {
                                                if (lineTail.Length > 0)
                                                {
                                                    // Removes the tail plus one more character from the
                                                    // end of the text, then makes sure a line break
                                                    // follows.
                                                    text = text.Substring(0, text.Length - lineTail.Length - 1);
                                                }
                                                if (text.Length > 0 && text[text.Length - 1] != '\n')
                                                {
                                                    text += Environment.NewLine;
                                                }
                                                currentText = text;
                                            }
                                            previousTail = lineTail;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                    // Taken after any trimming, so the next tail is measured from
                                    // the cleaned text.
                                    previousText = currentText;
                                }
                            }
                            else if (EndsWithAnyToken(new string[]
                                {
                                    PdfNamedAction.DecryptString("", StringKey),
                                    PdfNamedAction.DecryptString("", StringKey),
                                    PdfNamedAction.DecryptString("", StringKey)
                                }, buffer))
                            {
                                text += Environment.NewLine;
                            }
                            else if (EndsWithAnyToken(new string[]
                                {
                                    PdfNamedAction.DecryptString("", StringKey)
                                }, buffer))
                            {
                                text += string.Empty;
                            }
                        }
                    }

                    if (hexMode == 0 && EndsWithAnyToken(new string[]
                        {
                            PdfNamedAction.DecryptString("", StringKey)
                        }, buffer))
                    {
                        // Leaving the text object appends a decoded separator, and no more
                        // characters are collected until the entry token matches again.
                        inTextObject = false;
                        text += PdfNamedAction.DecryptString("", StringKey);
                    }
                    else if (current == '<' && hexMode == 0 && !escaped)
                    {
                        // An unescaped '<' starts hex mode and an unescaped '>' ends it. The
                        // line-break checks above are skipped while hexMode is 1.
                        hexMode = 1;
                    }
                    else if (current == '>' && hexMode == 1 && !escaped)
                    {
                        hexMode = 0;
                        text += PdfNamedAction.DecryptString("", StringKey);
                    }
                    else if (hexMode == 1)
                    {
                        if (current == '\\' && !escaped)
                        {
                            // A backslash only marks the next character. escaped is cleared after
                            // any other character is handled.
                            escaped = true;
                        }
                        else
                        {
                            // Characters are collected in pairs and parsed as base 16, so "41"
                            // becomes 0x41, which is 'A'.
                            if ((current >= ' ' && current <= '~') || (current >= 128 && current < 255))
                            {
                                if (!hexPending)
                                {
                                    hexDigits += current.ToString();
                                    hexPending = true;
                                }
                                else
                                {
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

                // The window shifts left and appends the current character only after the checks
                // above, so those checks see the buffer as it was before this character.
                for (int index = 0; index < bufferLength - 1; index++)
                {
                    buffer[index] = buffer[index + 1];
                }
                buffer[bufferLength - 1] = current;

                // The entry token is tested after the shift, so the text state begins with the
                // next character.
                if (!inTextObject && EndsWithAnyToken(new string[]
                    {
                        PdfNamedAction.DecryptString("", StringKey)
                    }, buffer))
                {
                    inTextObject = true;
                }
            }

            result = text;
        }
        catch
        {
            // Any exception, including one from Convert, gives the decoded fallback instead of
            // partial text.
            result = PdfNamedAction.DecryptString("", StringKey);
        }

        return result;
    }

    private static string ReadOperandBefore(char[] buffer)
    {
        // Starts at the second-to-last slot to skip the space just before the operator. It
        // collects characters backwards until it meets another space, then reverses them into
        // reading order.
        string reversed = string.Empty;
        for (int index = buffer.Length - 2; index >= 0; index--)
        {
            char value = buffer[index];
            if (value == ' ')
            {
                string operand = string.Empty;
                for (int back = reversed.Length - 1; back >= 0; back--)
                {
                    operand += reversed[back].ToString();
                }
                return operand;
            }
            reversed += value.ToString();
        }
        // With no earlier space the result is empty, and Convert.ToSingle on that throws, which
        // sends ExtractText to its fallback.
        return string.Empty;
    }
}
