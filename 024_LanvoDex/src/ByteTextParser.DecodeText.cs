/*
 * Pulls readable text out of a byte stream of text-drawing commands, returning an empty string for
 * null or empty input and also when any exception escapes the scan. One pass keeps a sliding
 * window of recent characters, switches an in-text flag on and off when that window passes the
 * marker checks, and within text turns the TD, Td, Tm and quote operators into line breaks. Only
 * characters written as hex pairs between '<' and '>' are added as text. A second step drops a
 * chunk that repeats the chunk just before it.
 */
using System;

internal partial class ByteTextParser
{
    internal static string DecodeText(byte[] data, bool flag)
    {
        if (data == null || data.Length == 0)
        {
            return "";
        }

        string result;
        try
        {
            result = String.Empty;
            Boolean inTextObject = false;
            String previousSnapshot = null, currentSnapshot = null, addedText = null, lastAddedText = null;
            Boolean escaped = false;
            int hexMode = 0;
            // Sliding window of the last bufferSize characters before the current one; it starts
            // as spaces, so a look back at the start finds a space rather than a missing
            // character.
            char[] recentChars = new char[bufferSize];
            for (int index = 0; index < bufferSize; index++)
            {
                recentChars[index] = ' ';
            }

            Boolean hasHighNibble = false;
            String hexDigits = String.Empty;
            // Last number read before a TD or Td, used to tell whether the next one moves to a new
            // line.
            float lastOffset = 0f;
            Boolean firstOffset = true;
            // The loop reads data[position - 1] only while inTextObject is true, which is only set
            // after at least one byte has gone into the window, so position is at least 1 there.
            int position = 0;

            while (position < data.Length)
            {
                char current = (char)data[position];
                if (inTextObject)
                {
                    // A quote directly after a closing parenthesis starts a new line, unless the
                    // text is empty or already ends in a line feed.
                    if (data[position] == '\'' && data[position - 1] == ')')
                    {
                        if (result.Length > 0 && result[result.Length - 1] != '\n')
                        {
                            result += System.Environment.NewLine;
                        }
                    }
                    else if (data[position] == 'T' && data[position + 1] == 'D' && data[position - 1] == ' ')
                    {
                        // The window's last slot is the space before 'T', so the scan starts one
                        // slot earlier and walks back to the previous space, collecting the number
                        // token backwards. For "0 -12.5 TD" it collects "5.21-" and reverses it to
                        // "-12.5". If no space is found, offsetText stays empty, Convert.ToSingle
                        // throws and the whole result becomes "".
                        String offsetText = String.Empty;
                        String reversedOffset = String.Empty;
                        for (int back = recentChars.Length - 2; back >= 0; back--)
                        {
                            char previous = recentChars[back];
                            if (previous == ' ')
                            {
                                for (int forward = reversedOffset.Length - 1; forward >= 0; forward--)
                                {
                                    offsetText = offsetText + reversedOffset[forward];
                                }
                                break;
                            }
                            reversedOffset = reversedOffset + previous;
                        }

                        // The first TD or Td only records a baseline. After that, a new line is
                        // added when the number changes and is not zero. For example, -12 after
                        // -12 adds nothing, -14 after 0 adds one, and 0 adds nothing but still
                        // becomes the new baseline.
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
                                result += System.Environment.NewLine;
                            }
                            lastOffset = offset;
                        }
                    }
                    else if (data[position] == 'T' && data[position + 1] == 'd' && data[position - 1] == ' ')
                    {
                        // Same number extraction and line-break rule as the TD branch above,
                        // applied to Td.
                        String offsetText = String.Empty;
                        String reversedOffset = String.Empty;
                        for (int back = recentChars.Length - 2; back >= 0; back--)
                        {
                            char previous = recentChars[back];
                            if (previous == ' ')
                            {
                                for (int forward = reversedOffset.Length - 1; forward >= 0; forward--)
                                {
                                    offsetText = offsetText + reversedOffset[forward];
                                }
                                break;
                            }
                            reversedOffset = reversedOffset + previous;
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
                                result += System.Environment.NewLine;
                            }
                            lastOffset = offset;
                        }
                    }
                    else if (MatchesAnySuffix((new string[]
                    {
                        "",
                        "",
                        ""
                    }), recentChars))
                    {
                        result += System.Environment.NewLine;
                    }
                    else if (data[position] == 'T' && data[position + 1] == 'm' && data[position - 1] == ' ' && data[position + 2] == 10)
                    {
                        result += System.Environment.NewLine;
                    }

                    if (hexMode == 0)
                    {
                        // Drops a trailing space before a Tm that is followed by a line feed. If
                        // the branch above has just added a new line, the text ends in '\n' and
                        // nothing is removed.
                        if (data[position] == 'T' && data[position + 1] == 'm' && data[position + 2] == 10
                            && result.Length > 0 && result[result.Length - 1] == ' ')
                        {
                            result = result.Remove(result.Length - 1, 1);
                        }

                        if (!MatchesAnySuffix((new string[]
                        {
                            "",
                            ""
                        }), recentChars))
                        {
                            // Repeat check, done on each byte that follows a line feed while the
                            // text does not end in a new line. The first time, previousSnapshot is
                            // set to the current text, so nothing is compared and only a baseline
                            // is kept.
                            if (data[position - 1] == 10)
                            {
                                if (!result.EndsWith(System.Environment.NewLine))
                                {
                                    if (previousSnapshot == null)
                                    {
                                        previousSnapshot = "";
                                    }
                                    currentSnapshot = result;
                                    if (previousSnapshot == "")
                                    {
                                        previousSnapshot = currentSnapshot;
                                    }
                                    if (previousSnapshot.Length != currentSnapshot.Length)
                                    {
                                        try
                                        {
                                            // The part added since the last snapshot is trimmed of
                                            // CR, LF and spaces, then compared with the part added
                                            // before it. On a match, the trimmed length plus one
                                            // more character is cut from the end. A negative
                                            // length or an over-long cut throws, and the inner
                                            // catch skips only that comparison, leaving
                                            // lastAddedText unchanged.
                                            addedText = currentSnapshot.Substring(previousSnapshot.Length, currentSnapshot.Length - previousSnapshot.Length);
                                            addedText = addedText.Trim(new char[]
                                            {
                                                '\r'
                                            });
                                            addedText = addedText.Trim(new char[]
                                            {
                                                '\n'
                                            });
                                            addedText = addedText.Trim(new char[]
                                            {
                                                ' '
                                            });
                                            if (addedText == lastAddedText)
                                            {
                                                if (addedText.Length > 0)
                                                {
                                                    result = result.Substring(0, result.Length - addedText.Length - 1);
                                                }
                                                if (result.Length > 0 && result[result.Length - 1] != '\n')
                                                {
                                                    result += System.Environment.NewLine;
                                                }
                                                currentSnapshot = result;
                                            }
                                            lastAddedText = addedText;
                                        }
                                        catch (System.Exception)
                                        {
                                        }
                                    }
                                    // Taken even when the comparison threw, so the next chunk is
                                    // measured from this point.
                                    previousSnapshot = currentSnapshot;
                                }
                            }
                            else if (MatchesAnySuffix((new string[]
                            {
                                "",
                                "",
                                ""
                            }), recentChars))
                            {
                                result += System.Environment.NewLine;
                            }
                            else if (MatchesAnySuffix((new string[]
                            {
                                ""
                            }), recentChars))
                            {
                                result += String.Empty;
                            }
                        }
                    }

                    // Leaving the text object is only checked outside hex mode, so the marker text
                    // inside a hex string does not end it.
                    if (hexMode == 0 && MatchesAnySuffix((new string[]
                    {
                        ""
                    }), recentChars))
                    {
                        inTextObject = false;
                        result += "";
                    }
                    else if (current == '<' && hexMode == 0 && !escaped)
                    {
                        hexMode = 1;
                    }
                    else if (current == '>' && hexMode == 1 && !escaped)
                    {
                        hexMode = 0;
                        result += "";
                    }
                    else if (hexMode == 1)
                    {
                        // A backslash only marks the next character. That character still goes
                        // through the hex-digit path below, and then escaped is cleared.
                        if (current == '\\' && !escaped)
                        {
                            escaped = true;
                        }
                        else
                        {
                            // Printable ASCII or codes 128 to 254 are buffered in pairs. Other
                            // bytes, such as a line feed, are skipped but still clear escaped.
                            if ((current >= ' ' && current <= '~') || (current >= 128 && current < 255))
                            {
                                if (hasHighNibble)
                                {
                                    hexDigits += current.ToString();
                                    // Each pair is read as base 16 and becomes one character, so
                                    // "<4142>" adds the characters with codes 0x41 and 0x42. A
                                    // non-hex character in a pair makes Convert.ToUInt64 throw,
                                    // and the whole result becomes "".
                                    ulong code = Convert.ToUInt64(hexDigits.ToString(), 16);
                                    char decoded = Convert.ToChar(code);
                                    result += decoded.ToString();
                                    hasHighNibble = false;
                                    hexDigits = String.Empty;
                                }
                                else
                                {
                                    hexDigits += current.ToString();
                                    hasHighNibble = true;
                                }
                            }
                            escaped = false;
                        }
                    }
                }

                // The window shifts only after the current byte has been handled, so during
                // handling its last slot holds data[position - 1].
                for (int shift = 0; shift < bufferSize - 1; shift++)
                {
                    recentChars[shift] = recentChars[shift + 1];
                }
                recentChars[bufferSize - 1] = current;
                // Entry into a text object is checked after the shift, so the byte that completes
                // the entry marker is not itself handled as text.
                if (!inTextObject && MatchesAnySuffix((new string[]
                {
                    ""
                }), recentChars))
                {
                    inTextObject = true;
                }
                position++;
            }
        }
        catch
        {
            // Any exception thrown during the scan discards all text gathered so far.
            result = "";
        }

        return result;
    }
}
