/*
 * Extracts readable text from a byte stream of text-drawing commands, adding line breaks from
 * vertical position changes and line operators. DecodeText walks the bytes once. A sliding window
 * of recent characters shows what came just before each byte, and a set of flags tracks whether
 * the scan is inside text, inside a hex string, or after an escape. MatchesTrailing compares that
 * window against markers to decide when text starts and ends and when extra breaks apply. Any
 * exception during the scan discards everything and returns an empty string.
 */
using System;

internal partial class ByteTextParser
{
    /// <summary>
    /// Length of the sliding window of previous characters; every loop and index over prev7Chars is
    /// bounded by it.
    /// </summary>
    private static int bufferSize;

    /// <summary>
    /// Returns an empty string for null or empty input, or when parsing throws at any point;
    /// partial text is never returned.
    /// </summary>
    internal static string DecodeText(byte[] Bytes2Parse, bool isPreview)
    {
        if (Bytes2Parse == null)
        {
            return "";
        }

        if (Bytes2Parse.Length == 0)
        {
            return "";
        }

        try
        {
            string theTextToReturn = string.Empty;

            bool bIsInText = false;

            string prevText = null;
            string workingText = null;

            string newSegment = null;
            string lastSegment = null;

            bool bIsEscaped = false;

            bool bIsEmbededHexString = false;

            // Window of the characters seen before the current byte, oldest first; it starts
            // filled with spaces so the backward token scans stop at a space.
            char[] prev7Chars = new char[bufferSize];

            for (int counter = 0; (counter < bufferSize); counter++)
            {
                prev7Chars[counter] = ' ';
            }

            bool GreekLetter = false;

            string GreekLetterText = string.Empty;

            float lastY = 0f;

            bool isFirstY = true;

            for (int prevChars = 0; (prevChars < Bytes2Parse.Length); prevChars++)
            {
                // Each byte maps directly to the char with the same code, so values 128 to 255
                // become Latin-1 code points.
                char theChar = ((char)(Bytes2Parse[prevChars]));

                // Reading prevChars - 1 is always in range here, because text mode is only
                // switched on after at least one byte has been pushed into the window.
                if (bIsInText)
                {
                    // A quote right after a closing parenthesis starts a new line, but only if the
                    // output does not already end in a line feed.
                    if ((Bytes2Parse[prevChars] == '\'') && (Bytes2Parse[(prevChars - 1)] == ')'))
                    {
                        if ((theTextToReturn.Length > 0)
                            && (theTextToReturn[(theTextToReturn.Length - 1)] != '\n'))
                        {
                            theTextToReturn = (theTextToReturn + Environment.NewLine);
                        }
                    }
                    else if ((Bytes2Parse[prevChars] == 'T')
                                && (Bytes2Parse[(prevChars + 1)] == 'D')
                                && (Bytes2Parse[(prevChars - 1)] == ' '))
                    {
                        string yText = string.Empty;
                        string yReversed = string.Empty;
                        // The window's last slot holds the space just before the operator, so the
                        // scan begins one slot earlier and walks back to the previous space,
                        // collecting the preceding number reversed; for a window ending in "0
                        // -14.5 " it collects "5.41-" and rebuilds "-14.5".
                        int charIndex = (prev7Chars.Length - 2);

                        while ((charIndex >= 0) && (prev7Chars[charIndex] != ' '))
                        {
                            yReversed = (yReversed + prev7Chars[charIndex]);
                            charIndex--;
                        }

                        // If no space is found inside the window, the number text stays empty.
                        if (charIndex >= 0)
                        {
                            for (int reverseIndex = (yReversed.Length - 1); (reverseIndex >= 0); reverseIndex--)
                            {
                                yText = (yText + yReversed[reverseIndex]);
                            }
                        }

                        // The first position only sets the baseline; later positions add a line
                        // break when they differ from the last one and are not zero. For example,
                        // lastY 700 and y 686 give a delta of 14 and one break.
                        if (isFirstY)
                        {
                            lastY = Convert.ToSingle(yText);
                            isFirstY = false;
                        }
                        else
                        {
                            float y = Convert.ToSingle(yText);
                            float deltaY = (lastY - y);
                            if ((deltaY != 0f) && (y != 0f))
                            {
                                theTextToReturn = (theTextToReturn + Environment.NewLine);
                            }

                            // The stored position is updated even when y is zero, so a later
                            // nonzero value is compared against zero.
                            lastY = y;
                        }
                    }
                    else if ((Bytes2Parse[prevChars] == 'T')
                                && (Bytes2Parse[(prevChars + 1)] == 'd')
                                && (Bytes2Parse[(prevChars - 1)] == ' '))
                    {
                        // Same backward number scan and line-break rule as the branch above, for
                        // the other operator spelling; both branches share lastY and isFirstY.
                        string tdText = string.Empty;
                        string tdReversed = string.Empty;
                        int tdIndex = (prev7Chars.Length - 2);

                        while ((tdIndex >= 0) && (prev7Chars[tdIndex] != ' '))
                        {
                            tdReversed = (tdReversed + prev7Chars[tdIndex]);
                            tdIndex--;
                        }

                        if (tdIndex >= 0)
                        {
                            for (int reverseIndex = (tdReversed.Length - 1); (reverseIndex >= 0); reverseIndex--)
                            {
                                tdText = (tdText + tdReversed[reverseIndex]);
                            }
                        }

                        if (isFirstY)
                        {
                            lastY = Convert.ToSingle(tdText);
                            isFirstY = false;
                        }
                        else
                        {
                            float tdY = Convert.ToSingle(tdText);
                            float tdDeltaY = (lastY - tdY);
                            if ((tdDeltaY != 0f) && (tdY != 0f))
                            {
                                theTextToReturn = (theTextToReturn + Environment.NewLine);
                            }

                            lastY = tdY;
                        }
                    }
                    else if (MatchesTrailing(new string[] { "", "", "" }, prev7Chars))
                    {
                        theTextToReturn = (theTextToReturn + Environment.NewLine);
                    }
                    else if ((Bytes2Parse[prevChars] == 'T')
                                && (Bytes2Parse[(prevChars + 1)] == 'm')
                                && (Bytes2Parse[(prevChars - 1)] == ' ')
                                && (Bytes2Parse[(prevChars + 2)] == 10))
                    {
                        theTextToReturn = (theTextToReturn + Environment.NewLine);
                    }

                    if (!bIsEmbededHexString)
                    {
                        // Outside hex strings, a trailing space is dropped when Tm followed by a
                        // line feed is seen.
                        if ((Bytes2Parse[prevChars] == 'T')
                            && (Bytes2Parse[(prevChars + 1)] == 'm')
                            && (Bytes2Parse[(prevChars + 2)] == 10)
                            && (theTextToReturn.Length > 0)
                            && (theTextToReturn[(theTextToReturn.Length - 1)] == ' '))
                        {
                            theTextToReturn = theTextToReturn.Remove((theTextToReturn.Length - 1), 1);
                        }

                        if (!MatchesTrailing(new string[] { "", "" }, prev7Chars))
                        {
                            // At the start of each new input line, the text added since the last
                            // snapshot is compared with the segment before it, and an exact repeat
                            // is removed.
                            if (Bytes2Parse[(prevChars - 1)] == 10)
                            {
                                if (!theTextToReturn.EndsWith(Environment.NewLine))
                                {
                                    // On the first pass the snapshot becomes the whole current
                                    // output, so no segment is compared until the next input line.
                                    if (prevText == null)
                                    {
                                        prevText = "";
                                    }

                                    workingText = theTextToReturn;

                                    if (prevText == "")
                                    {
                                        prevText = workingText;
                                    }

                                    if (prevText.Length != workingText.Length)
                                    {
                                        try
                                        {
                                            newSegment = workingText.Substring(prevText.Length, (workingText.Length - prevText.Length));
                                            // The trims run one character class at a time, so
                                            // "\r\n x" becomes "x", but a space placed before the
                                            // "\r" keeps the "\r".
                                            newSegment = newSegment.Trim(new char[] { '\r' });
                                            newSegment = newSegment.Trim(new char[] { '\n' });
                                            newSegment = newSegment.Trim(new char[] { ' ' });

                                            if (newSegment == lastSegment)
                                            {
                                                if (newSegment.Length > 0)
                                                {
                                                    // Cuts the repeated segment plus one separator
                                                    // character from the end. For example, "A Total
                                                    // Total" with lastSegment "Total" becomes "A Total",
                                                    // and then a line break is added.
                                                    theTextToReturn = theTextToReturn.Substring(0, (theTextToReturn.Length - newSegment.Length - 1));
                                                }

                                                if ((theTextToReturn.Length > 0)
                                                    && (theTextToReturn[(theTextToReturn.Length - 1)] != '\n'))
                                                {
                                                    theTextToReturn = (theTextToReturn + Environment.NewLine);
                                                }

                                                workingText = theTextToReturn;
                                            }

                                            lastSegment = newSegment;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }

                                    // The snapshot moves forward even when no repeat was found, so
                                    // each comparison only covers text added since the previous
                                    // input line.
                                    prevText = workingText;
                                }
                            }
                            else if (MatchesTrailing(new string[] { "", "", "" }, prev7Chars))
                            {
                                theTextToReturn = (theTextToReturn + Environment.NewLine);
                            }
                        }
                    }

                    if ((!bIsEmbededHexString) && MatchesTrailing(new string[] { "" }, prev7Chars))
                    {
                        bIsInText = false;
                        theTextToReturn = (theTextToReturn + "");
                    }
                    else if ((theChar == '<') && (!bIsEmbededHexString) && (!bIsEscaped))
                    {
                        bIsEmbededHexString = true;
                    }
                    else if ((theChar == '>') && bIsEmbededHexString && (!bIsEscaped))
                    {
                        bIsEmbededHexString = false;
                        theTextToReturn = (theTextToReturn + "");
                    }
                    else if (bIsEmbededHexString)
                    {
                        // A backslash sets the escape flag, and the next character clears it. That
                        // next character is still taken as a hex digit if it is printable.
                        if ((theChar == '\\') && (!bIsEscaped))
                        {
                            bIsEscaped = true;
                        }
                        else
                        {
                            if (((theChar >= ' ') && (theChar <= '~'))
                                || ((theChar >= 128) && (theChar < 255)))
                            {
                                // Hex digits are taken in pairs. The first is held, and the second
                                // completes a two-digit value, so "41" gives 0x41, which becomes
                                // 'A'. A character that is not a hex digit throws, and the outer
                                // catch returns an empty string.
                                if (!GreekLetter)
                                {
                                    GreekLetterText = (GreekLetterText + theChar.ToString());
                                    GreekLetter = true;
                                }
                                else
                                {
                                    GreekLetterText = (GreekLetterText + theChar.ToString());
                                    ulong intValue = 0;
                                    intValue = Convert.ToUInt64(GreekLetterText.ToString(), 16);
                                    char charTowrite = Convert.ToChar(intValue);
                                    theTextToReturn = (theTextToReturn + charTowrite.ToString());
                                    GreekLetter = false;

                                    GreekLetterText = string.Empty;
                                }
                            }

                            bIsEscaped = false;
                        }
                    }
                }

                // The window shifts left and takes the current character only after the text
                // checks, so those checks always see the bytes before the current one.
                for (int currChars = 0; (currChars < (bufferSize - 1)); currChars++)
                {
                    prev7Chars[currChars] = prev7Chars[(currChars + 1)];
                }

                prev7Chars[(bufferSize - 1)] = theChar;

                // The start marker is tested after the shift, so it includes the current byte, and
                // text handling begins with the next byte.
                if ((!bIsInText) && MatchesTrailing(new string[] { "" }, prev7Chars))
                {
                    bIsInText = true;
                }
            }

            return (theTextToReturn);
        }
        catch
        {
            return "";
        }
    }
}
