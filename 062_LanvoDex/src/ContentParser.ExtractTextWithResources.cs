/*
 * Pulls readable text out of a PDF content stream given as raw bytes. It scans one byte at a time
 * and keeps a fixed-size window of the latest characters, which EndsWithAnyToken checks for
 * whitespace-delimited operators. ExtractText uses those matches to follow font selection, entry
 * into and exit from text objects, and line breaks, and it copies characters from inside
 * parenthesised strings according to the current font's encoding. A font name is resolved by
 * position: its index in objectNames picks the entry in objects, which the writer resolves to a
 * font dictionary. Any exception during the scan returns the fallback string instead of partial
 * text.
 */
using System;
using System.Collections.Generic;

internal partial class ContentParser
{
    /// <summary>
    /// objects and objectNames must be parallel lists, and bufferLength must be at least 4, because
    /// EndsWithAnyToken reads the fourth-last window slot.
    /// </summary>
    internal static string ExtractText(byte[] data, List<PdfObject> objects,
        List<sprិ> objectNames, PdfDocumentWriter2 writer)
    {
        int key = 12;
        // The encoding persists across later bytes until another font match overwrites it.
        string encoding = string.Empty;

        if (data == null || data.Length == 0)
        {
            return LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
        }

        try
        {
            string result = string.Empty;
            bool inTextObject = false;
            bool escaped = false;
            int parenDepth = 0;
            bool symbolFont = false;
            // The window starts as all spaces, so a token among the first bytes still has
            // whitespace before it.
            char[] recent = new char[bufferLength];

            for (int i = 0; i < bufferLength; i++)
            {
                recent[i] = ' ';
            }

            for (int index = 0; index < data.Length; index++)
            {
                char current = (char)data[index];

                // At this point the window ends with the previous byte; the current byte is
                // shifted in only near the end of the loop body.
                if (EndsWithAnyToken(new string[] { LanvoDex.Actions.PdfNamedAction.DecryptString("", key) }, recent))
                {
                    int nameStart = 0;
                    int nameEnd = 0;
                    // nameStart follows the last '/' seen before the first "Tf". For a window
                    // ending "/F1 12 Tf ", the substring below is "F1 12 T" and the font name
                    // becomes "F1".
                    for (int p = 0; p < recent.Length; p++)
                    {
                        if (recent[p] == '/')
                        {
                            nameStart = p;
                        }
                        else if (p > 0 && recent[p] == 'f' && recent[p - 1] == 'T')
                        {
                            nameEnd = p;
                            break;
                        }
                    }

                    string window = new string(recent);
                    string fontPart = window.Substring(nameStart + 1, nameEnd - 1 - nameStart);
                    // If no space or no "Tf" is found, a Substring call gets a negative length and
                    // throws, which the catch turns into the fallback result.
                    int spaceIndex = fontPart.IndexOf(' ');
                    string fontName = fontPart.Substring(0, spaceIndex);

                    if (objectNames.Contains((sprិ)fontName))
                    {
                        spr᳸ reference = objects[objectNames.IndexOf((sprិ)fontName)] as spr᳸;
                        // If the resolved object is not a PdfDictionary, fontDictionary is null
                        // and the next call throws into the catch.
                        PdfDictionary fontDictionary = writer.ResolveObject(reference) as PdfDictionary;
                        fontDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)).ToString();

                        if (fontDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)).ToString() == LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
                        {
                            encoding = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);

                            // symbolFont is set here only while this first encoding branch is
                            // chosen, and the check below can clear it again.
                            if (fontDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)))
                            {
                                sprិ baseFont = fontDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) as sprិ;
                                if (sprិ.ᜀ(baseFont, (sprិ)null)
                                    && (baseFont.ᜅ() == LanvoDex.Actions.PdfNamedAction.DecryptString("", key)
                                        || baseFont.ᜅ() == LanvoDex.Actions.PdfNamedAction.DecryptString("", key)))
                                {
                                    symbolFont = true;
                                }
                            }

                            if (fontDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)))
                            {
                                spr᳸ encodingReference = fontDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) as spr᳸;
                                if (spr᳸.ᜀ(encodingReference, (spr᳸)null) && symbolFont)
                                {
                                    symbolFont = false;
                                }
                            }
                        }
                        else if (fontDictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)).ToString() == LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
                        {
                            encoding = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
                        }
                    }
                }

                if (inTextObject)
                {
                    // The line-break checks run only outside string literals. data[index - 1] is
                    // in range because inTextObject can only be true after an earlier iteration.
                    if (parenDepth == 0)
                    {
                        if (EndsWithAnyToken(new string[] { LanvoDex.Actions.PdfNamedAction.DecryptString("", key) }, recent))
                        {
                            result += Environment.NewLine;
                        }
                        else if (data[index - 1] == 10 && current == '-')
                        {
                            // This keeps a '-' at the start of a line from adding a second
                            // consecutive newline.
                            if (!result.EndsWith(Environment.NewLine))
                            {
                                result += Environment.NewLine;
                            }
                        }
                        else if (EndsWithAnyToken(new string[]
                        {
                            LanvoDex.Actions.PdfNamedAction.DecryptString("", key),
                            LanvoDex.Actions.PdfNamedAction.DecryptString("", key),
                            LanvoDex.Actions.PdfNamedAction.DecryptString("", key)
                        }, recent))
                        {
                            result += Environment.NewLine;
                        }
                    }

                    // Leaving the text object appends a separator string, and no more characters
                    // are collected until the start token reappears.
                    if (parenDepth == 0 && EndsWithAnyToken(new string[] { LanvoDex.Actions.PdfNamedAction.DecryptString("", key) }, recent))
                    {
                        inTextObject = false;
                        result += LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
                    }
                    else if (current == '(' && parenDepth == 0 && !escaped)
                    {
                        // The depth only toggles between 0 and 1; an unescaped '(' opens a string
                        // literal.
                        parenDepth = 1;
                    }
                    else if (current == ')' && parenDepth == 1 && !escaped)
                    {
                        parenDepth = 0;
                    }
                    else if (parenDepth == 1)
                    {
                        if (current == '\\' && !escaped)
                        {
                            // Setting escaped makes the next '(' or ')' count as a literal
                            // character instead of a delimiter.
                            escaped = true;
                            char[] sequence = new char[4];
                            // This bounds check guarantees that Array.Copy has four bytes to read
                            // from index.
                            if (data.Length >= index + 4)
                            {
                                Array.Copy(data, index, sequence, 0, 4);
                                string sequenceText = new string(sequence);
                                if (sequenceText == LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
                                {
                                    // Together with the loop's increment, this skips the whole
                                    // four-byte sequence. The continue also bypasses the window
                                    // shift, so those bytes never enter recent, and escaped stays
                                    // set.
                                    index += 3;
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            // The first encoding copies printable ASCII from 32 to 126 and bytes
                            // from 128 to 254 unchanged.
                            if (encoding == LanvoDex.Actions.PdfNamedAction.DecryptString("", key)
                                && ((current >= ' ' && current <= '~') || (current >= 128 && current < 255)))
                            {
                                result += current.ToString();
                            }
                            else if (encoding == LanvoDex.Actions.PdfNamedAction.DecryptString("", key) && symbolFont)
                            {
                                result += current.ToString();
                            }
                            else if (encoding == LanvoDex.Actions.PdfNamedAction.DecryptString("", key)
                                && ((current >= 3 && current <= 'a') || (current >= 'c' && current < 226)))
                            {
                                // The code adds 29 to bytes from 3 to 97 and from 99 to 225. For
                                // example, byte 36 becomes 65 'A' and 97 becomes 126 '~'. Byte 98
                                // is excluded from the shift.
                                int shifted = current;
                                shifted += 29;
                                current = (char)shifted;
                                result += current.ToString();
                            }
                            else if (recent[bufferLength - 1] == 0)
                            {
                                // recent still ends with the previous byte here, so this fires
                                // when no branch applied and the byte before the current one was
                                // zero.
                                result += LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
                            }

                            // Any non-backslash character inside a string ends a pending escape.
                            escaped = false;
                        }
                    }
                }

                // This shifts the window left by one so that it always holds the last bufferLength
                // bytes, with the newest in the final slot.
                for (int k = 0; k < bufferLength - 1; k++)
                {
                    recent[k] = recent[k + 1];
                }
                recent[bufferLength - 1] = current;

                // Start detection runs after the shift, so the current byte is the whitespace that
                // completes the token.
                if (!inTextObject && EndsWithAnyToken(new string[] { LanvoDex.Actions.PdfNamedAction.DecryptString("", key) }, recent))
                {
                    inTextObject = true;
                }
            }

            return result;
        }
        catch
        {
            // Any failure, such as a missing font entry, a null list or a bad substring, ends
            // extraction with the fallback string.
            return LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
        }
    }

    /// <summary>
    /// Returns true when a token sits just before the final whitespace. The token's first character
    /// must be third from the end, its second character (if any) second from the end, and the slots
    /// before and after must be a space, CR or LF.
    /// </summary>
    private static bool EndsWithAnyToken(string[] tokens, char[] recent)
    {
        foreach (string token in tokens)
        {
            if (recent[bufferLength - 3] != token[0])
            {
                continue;
            }

            // A one-character token skips the second-last comparison, so whatever is in that slot
            // still matches.
            if (token.Length > 1 && recent[bufferLength - 2] != token[1])
            {
                continue;
            }

            char last = recent[bufferLength - 1];
            if (last != ' ' && last != '\r' && last != '\n')
            {
                continue;
            }

            // The fourth-last slot must be whitespace so that a token ending a longer word does
            // not match.
            char before = recent[bufferLength - 4];
            if (before == ' ' || before == '\r' || before == '\n')
            {
                return true;
            }
        }

        return false;
    }
}
