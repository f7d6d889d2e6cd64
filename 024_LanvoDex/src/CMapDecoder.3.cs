/*
 * Scans a content-stream byte array one character at a time and builds plain text from the
 * characters inside parenthesised strings, adding line breaks when markers or position operands
 * change. A fixed-width sliding window of recent characters is matched against marker strings
 * through afkv to detect font changes, text-object boundaries and positioning. A font change looks
 * up the named font through the parallel fontNames/fontRefs lists and the resolver, and the
 * resulting fontType decides how later string bytes are mapped. Any exception during the scan
 * yields an empty string.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal partial class CMapDecoder
{
    /// <summary>
    /// Width of the sliding character window; every buffer index in ExtractText is computed from
    /// it.
    /// </summary>
    private static int afks;

    internal static string ExtractText(byte[] data, List<PdfObject2> fontRefs, List<PdfName2> fontNames, ObjectResolver resolver)
    {
        const int stringKey = 16;
        string fontType = string.Empty;
        if (data == null)
        {
            return string.Empty;
        }
        if (data.Length == 0)
        {
            return string.Empty;
        }
        try
        {
            string output = string.Empty;
            bool inTextObject = false;
            bool escaped = false;
            int stringDepth = 0;
            string lastPosition = "";
            string position = "";
            // The window starts filled with spaces so the marker checks see no stale characters on
            // the first bytes.
            char[] buffer = new char[afks];
            for (int i = 0; i < afks; i++)
            {
                buffer[i] = ' ';
            }
            for (int pos = 0; pos < data.Length; pos++)
            {
                char ch = (char)data[pos];
                // These checks run before the current character is shifted in, so the window holds
                // only the preceding characters.
                if (afkv(new string[] { PdfNamedAction.b("", stringKey) }, buffer))
                {
                    int start = 0;
                    int end = 0;
                    // start ends at the last '/' seen before the first 'T' followed by 'f', and
                    // the scan stops at that 'f'.
                    for (int p = 0; p < buffer.Length; p++)
                    {
                        if (buffer[p] == '/')
                        {
                            start = p;
                        }
                        else if (buffer[p] == 'f' && buffer[p - 1] == 'T')
                        {
                            end = p;
                            break;
                        }
                    }
                    string bufferText = new string(buffer);
                    // For a window ending in "/F1 12 Tf", this substring starts after '/', and the
                    // name is cut at the first space, giving "F1".
                    string fontOperand = bufferText.Substring(start + 1, end - 1 - start);
                    int space = fontOperand.IndexOf(' ');
                    string fontName = fontOperand.Substring(0, space);
                    // fontNames and fontRefs are parallel lists, so the name's index selects its
                    // reference; fontType keeps its value until another font match replaces it.
                    if (fontNames.Contains(PdfName2.__n6b86b273ff34fce19d6b804e(fontName)))
                    {
                        PdfReference reference = fontRefs[fontNames.IndexOf(PdfName2.__n6b86b273ff34fce19d6b804e(fontName))] as PdfReference;
                        PdfDictionary font = resolver.aibv(reference) as PdfDictionary;
                        if (font.kjc(PdfNamedAction.b("", stringKey)).ToString() == PdfNamedAction.b("", stringKey))
                        {
                            fontType = PdfNamedAction.b("", stringKey);
                        }
                        else if (font.kjc(PdfNamedAction.b("", stringKey)).ToString() == PdfNamedAction.b("", stringKey))
                        {
                            fontType = PdfNamedAction.b("", stringKey);
                        }
                        else if (font.kjc(PdfNamedAction.b("", stringKey)).ToString() == PdfNamedAction.b("", stringKey))
                        {
                            fontType = PdfNamedAction.b("", stringKey);
                        }
                    }
                }
                if (inTextObject)
                {
                    if (stringDepth == 0)
                    {
                        // Position checks apply only outside a string; a changed operand text
                        // between the window's first and last space starts a new line.
                        if (afkv(new string[] { PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey) }, buffer))
                        {
                            string positionText = new string(buffer);
                            int first = positionText.IndexOf(' ');
                            int last = positionText.LastIndexOf(' ');
                            position = positionText.Substring(first, last - first);
                            if (position != lastPosition)
                            {
                                output += Environment.NewLine;
                            }
                            lastPosition = position;
                        }
                        else if (data[pos - 1] != 10)
                        {
                            if (afkv(new string[] { PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey) }, buffer))
                            {
                                output += Environment.NewLine;
                            }
                        }
                    }
                    // Leaving the text object requires being outside a string, so a matching
                    // marker inside parentheses is ignored.
                    if (stringDepth == 0 && afkv(new string[] { PdfNamedAction.b("", stringKey) }, buffer))
                    {
                        inTextObject = false;
                        output += PdfNamedAction.b("", stringKey);
                    }
                    else if (ch == '(' && stringDepth == 0 && !escaped)
                    {
                        // Depth is only ever 0 or 1, and an escaped parenthesis neither opens nor
                        // closes a string.
                        stringDepth = 1;
                    }
                    else if (ch == ')' && stringDepth == 1 && !escaped)
                    {
                        stringDepth = 0;
                    }
                    else if (stringDepth == 1)
                    {
                        // A backslash only sets the flag; the next character is handled normally
                        // and then clears it.
                        if (ch == '\\' && !escaped)
                        {
                            escaped = true;
                        }
                        else
                        {
                            // For the matching font type, bytes are copied unchanged.
                            if (fontType == PdfNamedAction.b("", stringKey))
                            {
                                output += ch.ToString();
                            }
                            else if ((ch < 3 || ch > 'a') && (ch < 'c' || ch >= 226))
                            {
                                // Bytes below 3, the byte 'b', and bytes from 226 up emit a marker
                                // only when the newest window character is '\0'.
                                if (buffer[afks - 1] == '\0')
                                {
                                    output += PdfNamedAction.b("", stringKey);
                                }
                            }
                            else
                            {
                                // Other bytes are shifted by 29, so byte 36 becomes 65, 'A'.
                                ch = (char)(ch + 29);
                                output += ch.ToString();
                            }
                            escaped = false;
                        }
                    }
                }
                // Shift the window left by one and append the current character at the end.
                for (int k = 0; k < afks - 1; k++)
                {
                    buffer[k] = buffer[k + 1];
                }
                buffer[afks - 1] = ch;
                // Entering a text object is tested after the shift, so the marker's final
                // character is counted at once.
                if (!inTextObject && afkv(new string[] { PdfNamedAction.b("", stringKey) }, buffer))
                {
                    inTextObject = true;
                }
            }
            return output;
        }
        catch
        {
            // Any failure while scanning or resolving fonts discards partial output and returns
            // empty.
            return string.Empty;
        }
    }
}
