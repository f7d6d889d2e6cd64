/*
 * Extracts readable text from the bytes of a PDF content stream. It reads the bytes one at a time
 * and keeps a sliding window of the most recent characters, whose end MatchesTrailing compares
 * against operator tokens. When a font-selection token is found, the font name in the window is
 * looked up in fontNames, the entry at the same index in fontReferences is resolved through
 * resolver, and that font dictionary sets fontKind and shiftCharacters. Those two values then
 * decide how each character inside a parenthesized string is added to the result. Any exception
 * thrown during the scan returns a fixed fallback string.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Reflection.Emit;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Web;
using System.IO.Compression;
internal partial class ByteTextParser {
    internal static string ParseContents(byte[] data, System.Collections.Generic.List<PdfObject> fontReferences, System.Collections.Generic.List<PdfName> fontNames, PdfCrossTable resolver)
    {
        // Every token the parser compares against, and every literal it appends, comes from
        // PdfNamedAction.b called with this key.
        int stringKey = 14;
        string fontKind = string.Empty;
        if (data == null)
        {
            return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
        }
        if (data.Length == 0)
        {
            return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
        }

        try
        {
            string text = string.Empty;
            bool inTextObject = false;
            bool escaped = false;
            int inString = 0;
            bool shiftCharacters = false;
            //initialize buffer for storing the most recent characters in content stream
            char[] array = new char[bufferSize];
            for (int i = 0; i < bufferSize; i++)
            {
                array[i] = ' ';
            }
            for (int index = 0; index < data.Length; index++)
            {
                // Each byte becomes the char with the same code, from 0 to 255, so multi-byte
                // encodings are not decoded.
                char currentChar = (char)data[index];
                // This test runs before the current byte is shifted in, so it only sees characters
                // up to the previous byte.
                if (MatchesTrailing(new string[] { LanvoDex.Actions.PdfNamedAction.b("", stringKey) }, array))
                {
                    int nameStart = 0;
                    int operatorEnd = 0;
                    // nameStart ends at the last '/' before the first "Tf" pair. For a window
                    // holding "/F1 12 Tf", the substring is "F1 12 T" and the text before its
                    // first space is "F1". If there is no "Tf" pair or no space, Substring throws
                    // and the outer catch returns the fallback.
                    for (int position = 0; position < array.Length; position++)
                    {
                        if (array[position] == '/')
                        {
                            nameStart = position;
                        }
                        else if (position > 0 && array[position] == 'f' && array[position - 1] == 'T')
                        {
                            operatorEnd = position;
                            break;
                        }
                    }
                    string operands = new string(array).Substring(nameStart + 1, operatorEnd - 1 - nameStart);
                    int spaceIndex = operands.IndexOf(' ');
                    string fontName = operands.Substring(0, spaceIndex);
                    // fontNames and fontReferences are parallel lists, so the position of a name
                    // selects its font reference. If the name is not listed, fontKind and
                    // shiftCharacters keep their earlier values.
                    if (fontNames.Contains((PdfName)fontName))
                    {
                        IndirectReference reference = fontReferences[fontNames.IndexOf((PdfName)fontName)] as IndirectReference;
                        PdfDictionary fontDictionary = resolver.ResolveReference(reference) as PdfDictionary;
                        fontDictionary.kiu(LanvoDex.Actions.PdfNamedAction.b("", stringKey)).ToString();
                        // shiftCharacters is only changed inside this branch. It is set when the
                        // encoding entry equals one of two names, cleared again when the entry
                        // read into unicodeMap is an IndirectReference, and otherwise carried over
                        // from earlier fonts.
                        if (fontDictionary.kiu(LanvoDex.Actions.PdfNamedAction.b("", stringKey)).ToString() == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
                        {
                            fontKind = LanvoDex.Actions.PdfNamedAction.b("", stringKey);
                            if (fontDictionary.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
                            {
                                PdfName encoding = fontDictionary.kiu(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) as PdfName;
                                if (encoding != null && (encoding.aeee() == LanvoDex.Actions.PdfNamedAction.b("", stringKey) || encoding.aeee() == LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
                                {
                                    shiftCharacters = true;
                                }
                            }
                            if (fontDictionary.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
                            {
                                IndirectReference unicodeMap = fontDictionary.kiu(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) as IndirectReference;
                                if (unicodeMap != null && shiftCharacters)
                                {
                                    shiftCharacters = false;
                                }
                            }
                        }
                        else if (fontDictionary.kiu(LanvoDex.Actions.PdfNamedAction.b("", stringKey)).ToString() == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
                        {
                            fontKind = LanvoDex.Actions.PdfNamedAction.b("", stringKey);
                        }
                    }
                }
                if (inTextObject)
                {
                    if (inString == 0)
                    {
                        // Line-break tokens only count outside strings, so the same letters inside
                        // a string never add a newline.
                        if (MatchesTrailing(new string[] { LanvoDex.Actions.PdfNamedAction.b("", stringKey) }, array))
                        {
                            text += Environment.NewLine;
                        }
                        else if (data[index - 1] == 10 && currentChar == '-')
                        {
                            if (!text.EndsWith(Environment.NewLine))
                            {
                                text += Environment.NewLine;
                            }
                        }
                        else if (MatchesTrailing(new string[] { LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey) }, array))
                        {
                            text += Environment.NewLine;
                        }
                    }
                    // Closing the text object appends a separator and stops any further collection
                    // until the next start token.
                    if (inString == 0 && MatchesTrailing(new string[] { LanvoDex.Actions.PdfNamedAction.b("", stringKey) }, array))
                    {
                        inTextObject = false;
                        text += LanvoDex.Actions.PdfNamedAction.b("", stringKey);
                    }
                    else if (currentChar == '(' && inString == 0 && !escaped)
                    {
                        inString = 1;
                    }
                    else if (currentChar == ')' && inString == 1 && !escaped)
                    {
                        inString = 0;
                    }
                    else if (inString == 1)
                    {
                        // The escaped flag makes the next '(' or ')' count as a character rather
                        // than a delimiter.
                        if (currentChar == '\\' && !escaped)
                        {
                            escaped = true;
                            char[] escapeChars = new char[4];
                            // The check looks at four bytes starting at the backslash. On a match
                            // all four are skipped, and the continue also skips the window shift
                            // for this byte.
                            if (data.Length >= index + 4)
                            {
                                Array.Copy(data, index, escapeChars, 0, 4);
                                string escapeSequence = new string(escapeChars);
                                if (escapeSequence == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
                                {
                                    index += 3;
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            // Only printable ASCII (0x20 to 0x7E) and codes 128 to 254 are kept as
                            // they are for this font kind.
                            if (fontKind == LanvoDex.Actions.PdfNamedAction.b("", stringKey) && ((currentChar >= ' ' && currentChar <= '~') || (currentChar >= 128 && currentChar < 255)))
                            {
                                text += currentChar;
                            }
                            else if (fontKind == LanvoDex.Actions.PdfNamedAction.b("", stringKey) && shiftCharacters)
                            {
                                text += currentChar;
                            }
                            else if (fontKind == LanvoDex.Actions.PdfNamedAction.b("", stringKey) && ((currentChar >= 3 && currentChar <= 'a') || (currentChar >= 'c' && currentChar < 226)))
                            {
                                int code = currentChar;
                                code += 29;
                                currentChar = (char)code;
                                text += currentChar;
                            }
                            else if (array[bufferSize - 1] == '\0')
                            {
                                text += LanvoDex.Actions.PdfNamedAction.b("", stringKey);
                            }
                            // Any character that is not a backslash ends an escape, whether or not
                            // anything was appended.
                            escaped = false;
                        }
                    }
                }
                // The window moves left by one and the current character is placed in the last
                // slot, so each byte costs bufferSize steps.
                for (int i = 0; i < bufferSize - 1; i++)
                {
                    array[i] = array[i + 1];
                }
                array[bufferSize - 1] = currentChar;
                // This test runs after the shift, so the current byte must be the whitespace that
                // ends the start token.
                if (!inTextObject && MatchesTrailing(new string[] { LanvoDex.Actions.PdfNamedAction.b("", stringKey) }, array))
                {
                    inTextObject = true;
                }
            }
            return text;
        }
        catch
        {
            return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
        }
    }

    /// <summary>
    /// A token matches as a whole word: its first character must be at bufferSize-3, with
    /// whitespace (space, CR or LF) at bufferSize-4 and at the last slot. For a token longer than
    /// one character, the second character must be at bufferSize-2, and any further characters are
    /// not checked. A one-character token allows any character at bufferSize-2. The result is true
    /// if any of the tokens matches.
    /// </summary>
    private static bool MatchesTrailing(string[] tokens, char[] buffer)
    {
        foreach (string token in tokens)
        {
            if (buffer[bufferSize - 3] != token[0])
            {
                continue;
            }
            if (token.Length > 1 && buffer[bufferSize - 2] != token[1])
            {
                continue;
            }
            char last = buffer[bufferSize - 1];
            if (last != ' ' && last != '\r' && last != '\n')
            {
                continue;
            }
            char before = buffer[bufferSize - 4];
            if (before == ' ' || before == '\r' || before == '\n')
            {
                return true;
            }
        }
        return false;
    }
}
