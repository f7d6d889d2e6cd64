/*
 * Pulls readable text out of a byte array by scanning it one byte at a time through a fixed-width
 * sliding window of the most recent characters. ParseContent calls MatchesTerminator to spot short
 * whitespace-delimited tokens at the end of that window. A slash-name followed by "Tf" is resolved
 * through the parallel names and objects lists and the writer into a dictionary, which sets the
 * decoding mode. Bytes inside unescaped parentheses are appended according to that mode, and some
 * tokens outside parentheses add line breaks.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 1591


internal partial class ConfigDefaults
{
    /// <summary>
    /// Width of the sliding window used by both methods. It must be at least four, because
    /// MatchesTerminator reads the fourth-last slot; smaller values throw, and the catch in
    /// ParseContent handles that.
    /// </summary>
    private static int bufferSize;

    /// <summary>
    /// names and objects are parallel lists: a name found at index k selects objects[k]. A null or
    /// empty data array skips all parsing and returns the fixed one-character string at the end.
    /// </summary>
    internal static string ParseContent(byte[] data, List<IEnabledState> objects, List<PdfName> names, PdfFileWriter writer)
    {
        string mode = string.Empty;
        if (data != null)
        {
            if (data.Length != 0)
            {
                try
                {
                    string text = string.Empty;
                    bool inTextBlock = false;
                    bool escaped = false;
                    int depth = 0;
                    bool hasEncoding = false;
                    // The window starts as all spaces, so the whitespace checks in
                    // MatchesTerminator can succeed from the first bytes onward.
                    char[] buffer = new char[bufferSize];
                    for (int i = 0; i < bufferSize; i++)
                    {
                        buffer[i] = ' ';
                    }
                    for (int pos = 0; pos < data.Length; pos++)
                    {
                        char c = (char)data[pos];
                        // All checks above the shift at the bottom of the loop see the window
                        // before the current byte c enters it. A token is therefore recognised one
                        // byte later, once a trailing whitespace byte has been shifted in.
                        bool flag = MatchesTerminator(new string[]
                        {
                            Convert.ToString('ſ')
                        }, buffer);
                        if (flag)
                        {
                            // Takes start from the last '/' before the first "Tf" pair. If no "Tf"
                            // is found, end stays 0, the Substring length is negative, and the
                            // catch handles the throw.
                            int start = 0;
                            int end = 0;
                            for (int p = 0; p < buffer.Length; p++)
                            {
                                if (buffer[p] == '/')
                                {
                                    start = p;
                                }
                                else if (p > 0 && buffer[p] == 'f' && buffer[p - 1] == 'T')
                                {
                                    end = p;
                                    break;
                                }
                            }
                            string line = new string(buffer);
                            // Example: with "/F1 12 Tf" in the window, start points at '/' and end
                            // at 'f'. The slice is "F1 12 ", and the text before its first space
                            // gives entryName "F1".
                            string entryText = line.Substring(start + 1, end - 1 - start);
                            int spaceIndex = entryText.IndexOf(' ');
                            string entryName = entryText.Substring(0, spaceIndex);
                            bool flag2 = names.Contains(PdfName.FromString(entryName));
                            if (flag2)
                            {
                                // The cast to PdfObjectDictionary is not checked. A null here
                                // throws on the next line and is absorbed by the catch.
                                IndirectObjectEntry entry = objects[names.IndexOf(PdfName.FromString(entryName))] as IndirectObjectEntry;
                                PdfObjectDictionary dictionary = writer.WriteObject((IEnabledState)entry) as PdfObjectDictionary;
                                if (dictionary.izy("").ToString() == "")
                                {
                                    mode = "";
                                    if (dictionary.ContainsName(""))
                                    {
                                        PdfName encoding = dictionary.izy("") as PdfName;
                                        if (PdfName.NotEqual(encoding, null) && (encoding.Encoded() == "" || encoding.Encoded() == ""))
                                        {
                                            hasEncoding = true;
                                        }
                                    }
                                    if (dictionary.ContainsName(""))
                                    {
                                        IndirectObjectEntry descendant = dictionary.izy("") as IndirectObjectEntry;
                                        if (IndirectObjectEntry.__n5feceb66ffc86f38d952786c(descendant, null) && hasEncoding)
                                        {
                                            hasEncoding = false;
                                        }
                                    }
                                }
                                else if (dictionary.izy("").ToString() == "")
                                {
                                    mode = "";
                                }
                            }
                        }

                        // Line breaks are only added while inside a text block and outside
                        // parentheses. A newline byte followed by '-' adds one only if the text
                        // does not already end with a newline.
                        if (inTextBlock && depth == 0)
                        {
                            if (MatchesTerminator(new string[] { "" }, buffer))
                            {
                                text += Environment.NewLine;
                            }
                            else if (data[pos - 1] == 10 && c == '-')
                            {
                                if (!text.EndsWith(Environment.NewLine))
                                {
                                    text += Environment.NewLine;
                                }
                            }
                            else if (MatchesTerminator(new string[] { "", "", "" }, buffer))
                            {
                                text += Environment.NewLine;
                            }
                        }

                        if (depth == 0 && MatchesTerminator(new string[] { "" }, buffer))
                        {
                            inTextBlock = false;
                            text += "";
                        }
                        else if (c == '(' && depth == 0 && !escaped)
                        {
                            depth = 1;
                        }
                        else if (c == ')' && depth == 1 && !escaped)
                        {
                            depth = 0;
                        }
                        else if (depth == 1)
                        {
                            // A backslash marks the next byte as escaped, so an escaped ')' is
                            // appended as text instead of closing the string.
                            if (c == '\\' && !escaped)
                            {
                                escaped = true;
                                char[] sequence = new char[4];
                                if (data.Length >= pos + 4)
                                {
                                    Array.Copy(data, pos, sequence, 0, 4);
                                    if (new string(sequence) == "")
                                    {
                                        // Together with the loop's own increment, this skips all
                                        // four bytes of the matched sequence, starting at the
                                        // backslash.
                                        pos += 3;
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                if (mode == "" && ((c >= ' ' && c <= '~') || (c >= 128 && c < 255)))
                                {
                                    text += c.ToString();
                                }
                                else if (mode == "" && hasEncoding)
                                {
                                    text += c.ToString();
                                }
                                else if (mode == "" && ((c >= 3 && c <= 'a') || (c >= 'c' && c < 226)))
                                {
                                    // Shifts the code up by 29. For example, byte 3 becomes 32
                                    // (space) and 'a' (97) becomes '~' (126).
                                    c = (char)(c + 29);
                                    text += c.ToString();
                                }
                                else if (buffer[bufferSize - 1] == '\0')
                                {
                                    text += "";
                                }
                                // Clears the escape flag only after a non-backslash byte has been
                                // handled, so it covers exactly one following byte.
                                escaped = false;
                            }
                        }

                        // Shifts the window left by one and puts c in the last slot. The start
                        // check that follows therefore sees the window including the current byte.
                        for (int i = 0; i < bufferSize - 1; i++)
                        {
                            buffer[i] = buffer[i + 1];
                        }
                        buffer[bufferSize - 1] = c;
                        if (!inTextBlock && MatchesTerminator(new string[] { "" }, buffer))
                        {
                            inTextBlock = true;
                        }
                    }
                    return text;
                }
                catch
                {
                    return "";
                }
            }
        }
        return Convert.ToString('ƨ');
    }

    /// <summary>
    /// Checks each terminator against the window's last four slots. The third-last slot must equal
    /// the terminator's first character, and the second-last its second character if it has one.
    /// Both the last and the fourth-last slots must be a space, '\n' or '\r'. Returns on the first
    /// match.
    /// </summary>
    private static bool MatchesTerminator(string[] terminators, char[] buffer)
    {
        foreach (string terminator in terminators)
        {
            bool flag = buffer[bufferSize - 3] == terminator[0] && (terminator.Length <= 1 || buffer[bufferSize - 2] == terminator[1]);
            bool flag2 = buffer[bufferSize - 1] == ' ' || buffer[bufferSize - 1] == '\n' || buffer[bufferSize - 1] == '\r';
            bool flag3 = buffer[bufferSize - 4] == ' ' || buffer[bufferSize - 4] == '\n' || buffer[bufferSize - 4] == '\r';
            if (flag && flag2 && flag3)
            {
                return true;
            }
        }
        return false;
    }
}
