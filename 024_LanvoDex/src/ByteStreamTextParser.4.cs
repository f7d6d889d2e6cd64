/*
 * Pulls readable text out of a raw content stream by walking its bytes one at a time and keeping
 * the last bufferLength characters in a sliding window. Marker strings fetched through
 * PdfNamedAction.b are compared against the end of that window to detect font selections, line
 * breaks and the start and end of text objects. Only characters inside parenthesised strings
 * within a text object are added to the output. Parallel lists of names and object references,
 * resolved through crossTable, decide the encoding used to map each character.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal partial class ByteStreamTextParser
{
    /// <summary>
    /// Size of the sliding window of recent characters that ReadTextContent checks markers against.
    /// </summary>
    private static int bufferLength;

    internal static string ReadTextContent(byte[] content, List<IEnabledCheck> objects, List<PdfName> names, PdfCrossTable crossTable)
    {
        int key = 14;
        string encoding = string.Empty;
        // Null or empty content returns the looked-up string straight away and skips the parse.
        if (content == null || content.Length == 0)
        {
            return PdfNamedAction.b("", key);
        }

        string result;
        try
        {
            string text = string.Empty;
            bool inTextObject = false;
            bool escaped = false;
            int inString = 0;
            string lastPosition = "";
            string position = "";
            // Starting the window with spaces keeps the space-based substring searches below from
            // landing on unset characters.
            char[] recent = new char[bufferLength];
            for (int i = 0; i < bufferLength; i++)
            {
                recent[i] = ' ';
            }

            for (int index = 0; index < content.Length; index++)
            {
                // Each byte maps to one char, so byte values 0 to 255 become the same code points.
                char ch = (char)content[index];

                // The window has not been shifted yet, so the checks in this pass see the
                // characters before ch, not ch itself.
                if (MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", key) }, recent))
                {
                    int nameStart = 0;
                    int nameEnd = 0;
                    // Keeps the last '/' seen before the first "Tf" pair. For a window "/F1 12
                    // Tf", nameStart is 0 and nameEnd is 8, so the substring is "F1 12 " and
                    // fontName becomes "F1".
                    for (int p = 0; p < recent.Length; p++)
                    {
                        if (recent[p] == '/')
                        {
                            nameStart = p;
                        }
                        else if (recent[p] == 'f' && recent[p - 1] == 'T')
                        {
                            nameEnd = p;
                            break;
                        }
                    }

                    string recentText = new string(recent);
                    string fontOperand = recentText.Substring(nameStart + 1, nameEnd - 1 - nameStart);
                    int space = fontOperand.IndexOf(' ');
                    string fontName = fontOperand.Substring(0, space);
                    // names and objects are parallel lists, so the index of the name picks its
                    // reference in objects.
                    if (names.Contains(PdfName.__n6b86b273ff34fce19d6b804e(fontName)))
                    {
                        PdfReference reference = (object)objects[names.IndexOf(PdfName.__n6b86b273ff34fce19d6b804e(fontName))] as PdfReference;
                        PdfDictionary font = (object)crossTable.ahje((IEnabledCheck)reference) as PdfDictionary;
                        // Whichever of the three comparisons succeeds first sets encoding. If none
                        // matches, the value from an earlier font stays.
                        if (font.jrd(PdfNamedAction.b("", key)).ToString() == PdfNamedAction.b("", key))
                        {
                            encoding = PdfNamedAction.b("", key);
                        }
                        else if (font.jrd(PdfNamedAction.b("", key)).ToString() == PdfNamedAction.b("", key))
                        {
                            encoding = PdfNamedAction.b("", key);
                        }
                        else if (font.jrd(PdfNamedAction.b("", key)).ToString() == PdfNamedAction.b("", key))
                        {
                            encoding = PdfNamedAction.b("", key);
                        }
                    }
                }

                if (inTextObject)
                {
                    if (inString == 0)
                    {
                        if (MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", key), PdfNamedAction.b("", key) }, recent))
                        {
                            // The text between the first and last space in the window acts as a
                            // position key. A new key starts a new output line, while a repeated
                            // key keeps the text on the same line.
                            string window = new string(recent);
                            int first = window.IndexOf(' ');
                            int last = window.LastIndexOf(' ');
                            position = window.Substring(first, last - first);
                            if (position != lastPosition)
                            {
                                text += Environment.NewLine;
                            }
                            lastPosition = position;
                        }
                        else if (content[index - 1] != 10)
                        {
                            if (MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key) }, recent))
                            {
                                text += Environment.NewLine;
                            }
                            else if (MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", key) }, recent))
                            {
                                text += string.Empty;
                            }
                        }
                    }

                    // The end marker only counts outside a string, so the same characters inside
                    // parentheses stay literal text.
                    if (inString == 0 && MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", key) }, recent))
                    {
                        inTextObject = false;
                        text += PdfNamedAction.b("", key);
                    }
                    else if (ch == '(' && inString == 0 && !escaped)
                    {
                        inString = 1;
                    }
                    else if (ch == ')' && inString == 1 && !escaped)
                    {
                        inString = 0;
                    }
                    else if (inString == 1)
                    {
                        // A backslash is not added to the output. It only stops the next '(' or
                        // ')' from opening or closing a string, and that next character then goes
                        // through the same mapping below.
                        if (ch == '\\' && !escaped)
                        {
                            escaped = true;
                        }
                        else
                        {
                            if (encoding == PdfNamedAction.b("", key))
                            {
                                text += ch.ToString();
                            }
                            else if ((ch >= 3 && ch <= 'a') || (ch >= 'c' && ch < 226))
                            {
                                int shifted = ch;
                                shifted += 29;
                                ch = (char)shifted;
                                text += ch.ToString();
                            }
                            else if (recent[bufferLength - 1] == 0)
                            {
                                text += PdfNamedAction.b("", key);
                            }
                            escaped = false;
                        }
                    }
                }

                // Drops the oldest character and appends ch, so the start check below sees the
                // window including the current byte.
                for (int shift = 0; shift < bufferLength - 1; shift++)
                {
                    recent[shift] = recent[shift + 1];
                }
                recent[bufferLength - 1] = ch;

                if (!inTextObject && MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", key) }, recent))
                {
                    inTextObject = true;
                }
            }

            result = text;
        }
        catch
        {
            // Any exception during the parse returns the looked-up string, and the partial text is
            // discarded.
            result = PdfNamedAction.b("", key);
        }
        return result;
    }
}
