/*
 * Pulls readable text out of PDF content-stream bytes by reading one byte at a time and keeping
 * the last bufferSize characters in a sliding window. MatchesAnySuffix tests the end of that
 * window for operator tokens. One token marks a font selection, which resolves the font through
 * the parallel fontNames and fontReferences lists and crossTable and sets the decoding mode. Other
 * tokens begin or end a text object or add line breaks. Bytes inside parenthesised literals are
 * decoded by that mode, and any exception returns the fallback string.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal partial class ByteTextParser
{

    internal static string ExtractText(byte[] data, List<IStatusHolder> fontReferences, List<PdfName> fontNames, PdfCrossTable crossTable)
    {
        // The encoding and rawFontEncoding values last for the whole scan, so one font selection
        // governs every later literal until another selection replaces it.
        string encoding = string.Empty;
        if (data == null || data.Length == 0)
        {
            // Null or empty input returns the same fallback string as the catch block, without
            // scanning.
            return PdfNamedAction.b("", 0);
        }
        try
        {
            string text = string.Empty;
            bool inTextObject = false;
            bool escaped = false;
            int state = 0;
            bool rawFontEncoding = false;
            // The newest byte sits at the last slot. The window is filled with spaces so the
            // whitespace checks in MatchesAnySuffix can match a token at the very start of the
            // stream.
            char[] window = new char[bufferSize];
            for (int i = 0; i < bufferSize; i++)
            {
                window[i] = ' ';
            }

            for (int index = 0; index < data.Length; index++)
            {
                // Each byte becomes a char from 0 to 255, with no multi-byte decoding.
                char current = (char)data[index];

                // This test runs before the window shifts, so it sees bytes only up to the
                // previous index and acts once whitespace after the token has entered the window.
                if (MatchesAnySuffix(new string[] { PdfNamedAction.b("", 0) }, window))
                {
                    int slashIndex = 0;
                    int endIndex = 0;
                    // This takes the last '/' before the first "Tf" pair. For a window ending in
                    // "/F1 12 Tf ", fontEntry is "F1 12 " and fontName is "F1".
                    for (int p = 0; p < window.Length; p++)
                    {
                        if (window[p] == '/')
                        {
                            slashIndex = p;
                        }
                        else if (p > 0 && window[p] == 'f' && window[p - 1] == 'T')
                        {
                            endIndex = p;
                            break;
                        }
                    }

                    string windowText = new string(window);
                    string fontEntry = windowText.Substring(slashIndex + 1, endIndex - 1 - slashIndex);
                    int spaceIndex = fontEntry.IndexOf(' ');
                    // If fontEntry has no space, spaceIndex is -1 and Substring throws, which ends
                    // in the fallback result.
                    string fontName = fontEntry.Substring(0, spaceIndex);
                    if (fontNames.Contains(PdfName.FromString(fontName)))
                    {
                        // A name's position in fontNames picks the matching entry in
                        // fontReferences, and crossTable resolves that entry to the font
                        // dictionary.
                        PdfReference reference = fontReferences[fontNames.IndexOf(PdfName.FromString(fontName))] as PdfReference;
                        PdfDictionary font = crossTable.GetObject(reference) as PdfDictionary;
                        if (font.GetItem(PdfNamedAction.b("", 0)).ToString() == PdfNamedAction.b("", 0))
                        {
                            encoding = PdfNamedAction.b("", 0);
                            if (font.ContainsKey(PdfNamedAction.b("", 0)))
                            {
                                PdfName fontEncoding = font.GetItem(PdfNamedAction.b("", 0)) as PdfName;
                                if (fontEncoding != null
                                    && (fontEncoding.GetValue() == PdfNamedAction.b("", 0) || fontEncoding.GetValue() == PdfNamedAction.b("", 0)))
                                {
                                    rawFontEncoding = true;
                                }
                            }
                            // When the font has the reference entry tested here, rawFontEncoding
                            // is cleared again, so raw copying only applies to fonts without it.
                            if (font.ContainsKey(PdfNamedAction.b("", 0)))
                            {
                                PdfReference unicodeMap = font.GetItem(PdfNamedAction.b("", 0)) as PdfReference;
                                if (unicodeMap != null && rawFontEncoding)
                                {
                                    rawFontEncoding = false;
                                }
                            }
                        }
                        else if (font.GetItem(PdfNamedAction.b("", 0)).ToString() == PdfNamedAction.b("", 0))
                        {
                            encoding = PdfNamedAction.b("", 0);
                        }
                    }
                }

                // State 0 means outside a literal and state 1 means inside a parenthesised
                // literal.
                if (inTextObject)
                {
                    if (state == 0)
                    {
                        if (MatchesAnySuffix(new string[] { PdfNamedAction.b("", 0) }, window))
                        {
                            text += Environment.NewLine;
                        }
                        else if (data[index - 1] == 10 && current == '-')
                        {
                            if (!text.EndsWith(Environment.NewLine))
                            {
                                text += Environment.NewLine;
                            }
                        }
                        else if (MatchesAnySuffix(new string[] { PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0) }, window))
                        {
                            text += Environment.NewLine;
                        }
                        else if (MatchesAnySuffix(new string[] { PdfNamedAction.b("", 0) }, window))
                        {
                            text += string.Empty;
                        }
                    }

                    if (state == 0 && MatchesAnySuffix(new string[] { PdfNamedAction.b("", 0) }, window))
                    {
                        inTextObject = false;
                        text += PdfNamedAction.b("", 0);
                    }
                    else if (current == '(' && state == 0 && !escaped)
                    {
                        state = 1;
                    }
                    else if (current == ')' && state == 1 && !escaped)
                    {
                        state = 0;
                    }
                    else if (state == 1)
                    {
                        if (current == '\\' && !escaped)
                        {
                            // A backslash marks the next byte as escaped. If the four bytes
                            // starting here match the marker, index moves by 3 and the loop step
                            // adds 1, so all four are skipped. The continue also keeps them out of
                            // the window.
                            escaped = true;
                            char[] marker = new char[4];
                            if (data.Length >= index + 4)
                            {
                                Array.Copy(data, index, marker, 0, 4);
                                if (new string(marker) == PdfNamedAction.b("", 0))
                                {
                                    index += 3;
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            // In this mode, printable ASCII and bytes 128 to 254 are copied
                            // unchanged.
                            if (encoding == PdfNamedAction.b("", 0)
                                && ((current >= ' ' && current <= '~') || (current >= 128 && current < 255)))
                            {
                                text += current.ToString();
                            }
                            else if (encoding == PdfNamedAction.b("", 0) && rawFontEncoding)
                            {
                                text += current.ToString();
                            }
                            else if (encoding == PdfNamedAction.b("", 0)
                                && ((current >= 3 && current <= 'a') || (current >= 'c' && current < 226)))
                            {
                                // This shifts the byte by 29. For example, 36 ('$') becomes 65
                                // ('A'). The accepted ranges are 3 to 97 and 99 to 225, so 98 is
                                // left out.
                                current = (char)(current + 29);
                                text += current.ToString();
                            }
                            else if (window[bufferSize - 1] == '\0')
                            {
                                text += PdfNamedAction.b("", 0);
                            }
                            // Any byte inside a literal other than an unescaped backslash clears
                            // the escape flag.
                            escaped = false;
                        }
                    }
                }

                // This shifts everything left by one slot so the current byte can take the last
                // position.
                for (int shift = 0; shift < bufferSize - 1; shift++)
                {
                    window[shift] = window[shift + 1];
                }
                window[bufferSize - 1] = current;

                // Begin-text detection runs after the shift, so the current byte counts, and
                // processing starts with the next byte.
                if (!inTextObject && MatchesAnySuffix(new string[] { PdfNamedAction.b("", 0) }, window))
                {
                    inTextObject = true;
                }
            }

            return text;
        }
        catch
        {
            // Failed lookups, null dictionaries from the casts and bad Substring bounds all end
            // here.
            return PdfNamedAction.b("", 0);
        }
    }

    /// <summary>
    /// This reports whether the window ends with a one- or two-character token that has whitespace
    /// before it and exactly one whitespace character after it. It reads only the first two
    /// characters of a suffix and needs bufferSize to be at least 4. A two-character "Tf" matches a
    /// window ending " Tf\n". For a one-character token, only the slot at bufferSize-3 is compared,
    /// and the slot at bufferSize-2 is not checked.
    /// </summary>
    private static bool MatchesAnySuffix(string[] suffixes, char[] window)
    {
        foreach (string suffix in suffixes)
        {
            if (suffix.Length > 1)
            {
                if (window[bufferSize - 3] == suffix[0]
                    && window[bufferSize - 2] == suffix[1]
                    && (window[bufferSize - 1] == ' ' || window[bufferSize - 1] == '\r' || window[bufferSize - 1] == '\n')
                    && (window[bufferSize - 4] == ' ' || window[bufferSize - 4] == '\r' || window[bufferSize - 4] == '\n'))
                {
                    return true;
                }
            }
            else if (window[bufferSize - 3] == suffix[0]
                && (window[bufferSize - 1] == ' ' || window[bufferSize - 1] == '\r' || window[bufferSize - 1] == '\n')
                && (window[bufferSize - 4] == ' ' || window[bufferSize - 4] == '\r' || window[bufferSize - 4] == '\n'))
            {
                return true;
            }
        }
        return false;
    }
}
