/*
 * Pulls readable text out of a raw byte stream by walking it one byte at a time and keeping a
 * sliding window of the most recent characters. MatchesAnySuffix checks the tail of that window
 * for short tokens that have whitespace on both sides. One match makes the code read a font name
 * from the window, find it in the parallel name and reference lists, and resolve it through the
 * cross table. That sets the font type and a flag, which decide how bytes inside later
 * parenthesised strings are decoded. Other matches open or close a text region or add line breaks,
 * and the shared BufferLength field sets the window size for both methods.
 */
using System;
using System.Collections.Generic;
using LanvoDex.ColorSpace;

internal partial class Limits
{
    /// <summary>
    /// Both methods size and index the window by this field, and MatchesAnySuffix reads the last
    /// four slots, so it assumes a value of at least four.
    /// </summary>
    private static int BufferLength;

    internal static string ExtractText(byte[] bytes, List<IPdfObject> fontReferences, List<PdfName> fontNames, PdfCrossTable crossTable)
    {
        string fontType = string.Empty;
        // Null or empty input returns at once without any scanning.
        if (bytes == null || bytes.Length == 0)
        {
            return PdfICCColor.b("", 3);
        }
        try
        {
            string text = string.Empty;
            bool inText = false;
            bool escape = false;
            int stringState = 0;
            bool fontFlag = false;
            // The window starts filled with spaces so that a token at the very start of the stream
            // still has the whitespace boundary that MatchesAnySuffix needs before it.
            char[] window = new char[BufferLength];
            for (int i = 0; i < BufferLength; i++)
            {
                window[i] = ' ';
            }
            int num = 0;
            while (num < bytes.Length)
            {
                char c = (char)bytes[num];
                if (MatchesAnySuffix(new string[] { PdfICCColor.b("", 3) }, window))
                {
                    int nameStart = 0;
                    int nameEnd = 0;
                    // The last '/' before the first 'T','f' pair marks the start of the name. For
                    // a window "/F1 12 Tf ", nameStart is 0 and nameEnd is 8.
                    for (int p = 0; p < window.Length; p++)
                    {
                        if (window[p] == '/')
                        {
                            nameStart = p;
                        }
                        else if (p > 0 && window[p] == 'f' && window[p - 1] == 'T')
                        {
                            nameEnd = p;
                            break;
                        }
                    }
                    string operands = new string(window).Substring(nameStart + 1, nameEnd - 1 - nameStart);
                    string fontName = operands.Substring(0, operands.IndexOf(' '));
                    // fontNames and fontReferences are parallel lists, so the position of a name
                    // picks its reference.
                    if (fontNames.Contains(PdfName.__n4b227777d4dd1fc61c6f884f(fontName)))
                    {
                        FontResource reference = fontReferences[fontNames.IndexOf(PdfName.__n4b227777d4dd1fc61c6f884f(fontName))] as FontResource;
                        PdfDictionary fontDictionary = crossTable.kju((IPdfObject)reference) as PdfDictionary;
                        fontDictionary.dsh(PdfICCColor.b("", 3)).ToString();
                        if (fontDictionary.dsh(PdfICCColor.b("", 3)).ToString() == PdfICCColor.b("", 3))
                        {
                            fontType = PdfICCColor.b("", 3);
                            if (fontDictionary.dss(PdfICCColor.b("", 3)))
                            {
                                PdfName name = fontDictionary.dsh(PdfICCColor.b("", 3)) as PdfName;
                                if (PdfName.__n4b227777d4dd1fc61c6f884f(name, (PdfName)null) && (name.kij() == PdfICCColor.b("", 3) || name.kij() == PdfICCColor.b("", 3)))
                                {
                                    fontFlag = true;
                                }
                            }
                            // A fontFlag set just above can be cleared again depending on the
                            // FontResource read from this second entry.
                            if (fontDictionary.dss(PdfICCColor.b("", 3)))
                            {
                                FontResource descendant = fontDictionary.dsh(PdfICCColor.b("", 3)) as FontResource;
                                if (FontResource.__n5feceb66ffc86f38d952786c(descendant, (FontResource)null) && fontFlag)
                                {
                                    fontFlag = false;
                                }
                            }
                        }
                        else if (fontDictionary.dsh(PdfICCColor.b("", 3)).ToString() == PdfICCColor.b("", 3))
                        {
                            fontType = PdfICCColor.b("", 3);
                        }
                    }
                }
                // Line breaks are only added inside a text region and outside any parenthesised
                // string.
                if (inText && stringState == 0)
                {
                    if (MatchesAnySuffix(new string[] { PdfICCColor.b("", 3) }, window))
                    {
                        text += Environment.NewLine;
                    }
                    else if (bytes[num - 1] == 10 && c == '-')
                    {
                        if (!text.EndsWith(Environment.NewLine))
                        {
                            text += Environment.NewLine;
                        }
                    }
                    else if (MatchesAnySuffix(new string[] { PdfICCColor.b("", 3), PdfICCColor.b("", 3), PdfICCColor.b("", 3) }, window))
                    {
                        text += Environment.NewLine;
                    }
                }
                // Outside a string, this token closes the text region and appends a separator.
                if (stringState == 0 && MatchesAnySuffix(new string[] { PdfICCColor.b("", 3) }, window))
                {
                    inText = false;
                    text += PdfICCColor.b("", 3);
                }
                else if (c == '(' && stringState == 0 && !escape)
                {
                    stringState = 1;
                }
                else if (c == ')' && stringState == 1 && !escape)
                {
                    stringState = 0;
                }
                else if (stringState == 1)
                {
                    // A backslash sets escape so that the next parenthesis is kept as text. If the
                    // four bytes starting here equal one fixed sequence, all four are skipped, the
                    // window is not shifted for them and escape stays set.
                    if (c == '\\' && !escape)
                    {
                        escape = true;
                        char[] array = new char[4];
                        if (bytes.Length >= num + 4)
                        {
                            Array.Copy(bytes, num, array, 0, 4);
                            if (new string(array) == PdfICCColor.b("", 3))
                            {
                                num += 4;
                                continue;
                            }
                        }
                    }
                    else
                    {
                        // Printable ASCII or bytes 128 to 254 are kept as they are. When fontFlag
                        // is set, any byte is kept. The third branch shifts by 29, so byte 36
                        // becomes 65.
                        if (fontType == PdfICCColor.b("", 3) && ((c >= ' ' && c <= '~') || (c >= 128 && c < 255)))
                        {
                            text += c;
                        }
                        else if (fontType == PdfICCColor.b("", 3) && fontFlag)
                        {
                            text += c;
                        }
                        else if (fontType == PdfICCColor.b("", 3) && ((c >= 3 && c <= 'a') || (c >= 'c' && c < 226)))
                        {
                            c = (char)(c + 29);
                            text += c;
                        }
                        else if (window[BufferLength - 1] == '\0')
                        {
                            text += PdfICCColor.b("", 3);
                        }
                        // Escape is cleared once a non-backslash character has been handled.
                        escape = false;
                    }
                }
                // The window shifts after the checks, so tokens tested at the top of the loop end
                // with the previous byte.
                for (int j = 0; j < BufferLength - 1; j++)
                {
                    window[j] = window[j + 1];
                }
                window[BufferLength - 1] = c;
                // This test runs after the shift, so a token that ends with the current byte opens
                // the text region at once.
                if (!inText && MatchesAnySuffix(new string[] { PdfICCColor.b("", 3) }, window))
                {
                    inText = true;
                }
                num++;
            }
            return text;
        }
        catch
        {
            // Any exception returns a fixed string in place of partially built text.
            return PdfICCColor.b("", 3);
        }
    }

    /// <summary>
    /// A token of one or two characters matches when it sits at slots length-3 and length-2, the
    /// last slot is space, CR or LF, and slot length-4 is whitespace too. For a one-character
    /// token, slot length-2 is not compared.
    /// </summary>
    private static bool MatchesAnySuffix(string[] tokens, char[] window)
    {
        foreach (string token in tokens)
        {
            if (window[BufferLength - 3] != token[0])
            {
                continue;
            }
            if (token.Length > 1 && window[BufferLength - 2] != token[1])
            {
                continue;
            }
            char last = window[BufferLength - 1];
            if (last != ' ' && last != '\r' && last != '\n')
            {
                continue;
            }
            char first = window[BufferLength - 4];
            if (first == ' ' || first == '\r' || first == '\n')
            {
                return true;
            }
        }
        return false;
    }
}
