/*
 * Extracts readable text from a byte content stream by walking it one byte at a time and keeping a
 * fixed-size window of the most recent characters. The tail of that window is tested for
 * whitespace-delimited tokens, which decide when a text object starts and ends, when a font is
 * selected and when a line break is emitted. Bytes inside parenthesized strings within a text
 * object are appended according to the encoding taken from the most recently selected font
 * dictionary. That font is found by matching its name in fontNames, taking the entry at the same
 * index in fontReferences and loading it through crossTable. Any exception while walking the
 * stream returns a fixed fallback string instead of partial text.
 */
using System;
using System.Collections.Generic;

namespace LanvoDex.Actions
{
    internal partial class ByteStreamTextParser
    {
        /// <summary>
        /// Window length shared by both methods; MatchesTrailingDelimiter reads four slots back
        /// from the end, so it must be at least four.
        /// </summary>
        private static int bufferLength;

        /// <summary>
        /// fontNames and fontReferences are parallel lists: the font named fontNames[i] is loaded
        /// from fontReferences[i]. Null or empty content returns the fallback string without
        /// touching the other arguments.
        /// </summary>
        internal static string ExtractText(byte[] content, List<IEnabledCheck> fontReferences, List<PdfName> fontNames, PdfCrossTable crossTable)
        {
            // Kept outside the loop so the encoding of the last font selection stays in force for
            // every later string until another selection replaces it.
            string encoding = string.Empty;
            if (content == null)
            {
                return PdfNamedAction.b("", 9);
            }
            if (content.Length == 0)
            {
                return PdfNamedAction.b("", 9);
            }
            string result;
            try
            {
                string text = string.Empty;
                bool inTextObject = false;
                bool escaped = false;
                int stringDepth = 0;
                bool mappedEncoding = false;
                // Filling the window with spaces lets the leading-whitespace test in
                // MatchesTrailingDelimiter succeed for tokens at the very start of the stream.
                char[] buffer = new char[bufferLength];
                for (int i = 0; i < bufferLength; i++)
                {
                    buffer[i] = ' ';
                }
                for (int index = 0; index < content.Length; index++)
                {
                    // Each byte is widened straight to a char, so values 0 to 255 map one-to-one
                    // with no character decoding.
                    char current = (char)content[index];
                    // Runs before the current byte enters the window, so the window holds only the
                    // bytes up to the previous one.
                    if (MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", 9) }, buffer))
                    {
                        int nameStart = 0;
                        int operatorEnd = 0;
                        // Takes the last '/' before the first 'T' followed by 'f'. For a window
                        // "/F1 12 Tf", nameStart is 0 and operatorEnd is 8, so fontOperand is "F1
                        // 12 T" and fontName becomes "F1".
                        for (int position = 0; position < buffer.Length; position++)
                        {
                            if (buffer[position] == '/')
                            {
                                nameStart = position;
                            }
                            else if (position > 0 && buffer[position] == 'f' && buffer[position - 1] == 'T')
                            {
                                operatorEnd = position;
                                break;
                            }
                        }
                        string bufferText = new string(buffer);
                        string fontOperand = bufferText.Substring(nameStart + 1, operatorEnd - 1 - nameStart);
                        int spaceIndex = fontOperand.IndexOf(' ');
                        // With no space in the operand, IndexOf gives -1, Substring throws, and
                        // the outer catch returns the fallback string.
                        string fontName = fontOperand.Substring(0, spaceIndex);
                        if (fontNames.Contains((PdfName)fontName))
                        {
                            PdfReference reference = fontReferences[fontNames.IndexOf((PdfName)fontName)] as PdfReference;
                            PdfDictionary font = crossTable.GetObject((IEnabledCheck)reference) as PdfDictionary;
                            if (font.GetValue(PdfNamedAction.b("", 9)).ToString() == PdfNamedAction.b("", 9))
                            {
                                encoding = PdfNamedAction.b("", 9);
                                if (font.ContainsKey(PdfNamedAction.b("", 9)))
                                {
                                    PdfName baseEncoding = font.GetValue(PdfNamedAction.b("", 9)) as PdfName;
                                    if (baseEncoding != null && (baseEncoding.GetValue() == PdfNamedAction.b("", 9) || baseEncoding.GetValue() == PdfNamedAction.b("", 9)))
                                    {
                                        mappedEncoding = true;
                                    }
                                }
                                // If this entry holds a reference, it clears the mapped flag set
                                // just above, so such fonts fall through to the shifted or
                                // fallback branches.
                                if (font.ContainsKey(PdfNamedAction.b("", 9)))
                                {
                                    PdfReference descriptor = font.GetValue(PdfNamedAction.b("", 9)) as PdfReference;
                                    if (descriptor != null && mappedEncoding)
                                    {
                                        mappedEncoding = false;
                                    }
                                }
                            }
                            else if (font.GetValue(PdfNamedAction.b("", 9)).ToString() == PdfNamedAction.b("", 9))
                            {
                                encoding = PdfNamedAction.b("", 9);
                            }
                        }
                    }
                    if (inTextObject)
                    {
                        // Line-break tokens count only outside strings, so the same characters
                        // inside a string are kept as text.
                        if (stringDepth == 0)
                        {
                            if (MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", 9) }, buffer))
                            {
                                text += Environment.NewLine;
                            }
                            else if (content[index - 1] == 10 && current == '-')
                            {
                                if (!text.EndsWith(Environment.NewLine))
                                {
                                    text += Environment.NewLine;
                                }
                            }
                            else if (MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", 9), PdfNamedAction.b("", 9), PdfNamedAction.b("", 9) }, buffer))
                            {
                                text += Environment.NewLine;
                            }
                        }
                        if (stringDepth == 0 && MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", 9) }, buffer))
                        {
                            inTextObject = false;
                            text += PdfNamedAction.b("", 9);
                        }
                        else if (current == '(' && stringDepth == 0 && !escaped)
                        {
                            stringDepth = 1;
                        }
                        else if (current == ')' && stringDepth == 1 && !escaped)
                        {
                            stringDepth = 0;
                        }
                        else if (stringDepth == 1)
                        {
                            if (current == '\\' && !escaped)
                            {
                                escaped = true;
                                char[] escapeSequence = new char[4];
                                // When the four bytes starting at the backslash match, the other
                                // three are skipped. The continue also skips the window update, so
                                // none of the four bytes enters the window, and escaped stays set.
                                if (content.Length >= index + 4)
                                {
                                    Array.Copy(content, index, escapeSequence, 0, 4);
                                    if (new string(escapeSequence) == PdfNamedAction.b("", 9))
                                    {
                                        index += 3;
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                // The branches are tried in order. In the shifting branch, byte 36
                                // becomes 65 ('A'). Byte 98 lies outside both of its ranges and
                                // falls to the last branch.
                                if (encoding == PdfNamedAction.b("", 9) && ((current >= ' ' && current <= '~') || (current >= 128 && current < 255)))
                                {
                                    text += current.ToString();
                                }
                                else if (encoding == PdfNamedAction.b("", 9) && mappedEncoding)
                                {
                                    text += current.ToString();
                                }
                                else if (encoding == PdfNamedAction.b("", 9) && ((current >= 3 && current <= 'a') || (current >= 'c' && current < 226)))
                                {
                                    current = (char)(current + 29);
                                    text += current.ToString();
                                }
                                else
                                {
                                    // The current byte has not been shifted in yet, so the last
                                    // slot holds the previous byte.
                                    char previous = buffer[bufferLength - 1];
                                    if (previous == 0)
                                    {
                                        text += PdfNamedAction.b("", 9);
                                    }
                                }
                                // Cleared after every non-backslash byte in a string, so one
                                // backslash affects exactly the next character.
                                escaped = false;
                            }
                        }
                    }
                    // Shifts the window left by one and appends the current byte, which costs
                    // bufferLength steps for every input byte.
                    for (int shift = 0; shift < bufferLength - 1; shift++)
                    {
                        buffer[shift] = buffer[shift + 1];
                    }
                    buffer[bufferLength - 1] = current;
                    // Tested after the shift, so the whitespace that ends the opening token is
                    // already in the window when the text object is marked open.
                    if (!inTextObject && MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", 9) }, buffer))
                    {
                        inTextObject = true;
                    }
                }
                result = text;
            }
            catch
            {
                result = PdfNamedAction.b("", 9);
            }
            return result;
        }

        /// <summary>
        /// For a two-character token, this is true when the last four window slots are whitespace,
        /// token[0], token[1] and whitespace; for example, a window ending " ab\n" matches "ab".
        /// Only space, CR and LF count as whitespace. For a one-character token the second-to-last
        /// slot is not checked, and characters past the second are never compared.
        /// </summary>
        private static bool MatchesTrailingDelimiter(string[] tokens, char[] buffer)
        {
            foreach (string token in tokens)
            {
                if (buffer[bufferLength - 3] != token[0])
                {
                    continue;
                }
                if (token.Length > 1 && buffer[bufferLength - 2] != token[1])
                {
                    continue;
                }
                char last = buffer[bufferLength - 1];
                if (last != ' ' && last != '\r' && last != '\n')
                {
                    continue;
                }
                char before = buffer[bufferLength - 4];
                if (before == ' ' || before == '\r' || before == '\n')
                {
                    return true;
                }
            }
            return false;
        }
    }
}
