/*
 * Chooses how to turn a page's content bytes into text by inspecting the fonts the page uses, and
 * implements one of those routes itself. ExtractPageResourceNames resolves each font reference
 * through the page document's cross table. It first fills GroupsByKey with each font's
 * encoding-array entries, then returns the result of the first routine the font dictionary
 * selects: ReadToUnicodeText, ExtractText, DecodePdfString or ParseContentStreamNames.
 * ParseContentStreamNames scans the bytes one at a time, looking for operator markers in a
 * fixed-width window of recent characters, and gathers the characters inside parenthesised
 * strings. Both static fields are shared across calls: GroupsByKey is replaced on each call to the
 * first method, and BufferLength sets the window width of the second.
 */
using System;
using System.Collections.Generic;
using LanvoDex;

internal partial class Limits
{
    /// <summary>
    /// Width of the character window in ParseContentStreamNames, which sizes the window array, its
    /// blanking loop and its shift loop. At zero, the write to the last slot throws and the catch
    /// returns an empty string.
    /// </summary>
    private static int BufferLength;
    /// <summary>
    /// Maps a font resource name, with its slashes trimmed, to the codes read from that font's
    /// encoding array. Add throws if two fonts trim to the same name.
    /// </summary>
    private static Dictionary<string, List<string>> GroupsByKey;

    public static string ExtractPageResourceNames(byte[] contentBytes, PdfPageBase pdfPageBase, List<PdfName> fonts, List<IPdfObject> fontRefs)
    {
        string content = null;
        PdfCrossTable crossTable;

        // A null font list returns null before any cross table is built. fonts and fontRefs are
        // read by the same index, so fontRefs needs at least as many entries as fonts.
        if (fonts == null)
        {
            return null;
        }

        // Without a page, lookups go to a fresh cross table. A widget page reaches its document's
        // table through the widget type, and any other page through its own Document.
        crossTable = new PdfCrossTable();

        if (pdfPageBase != null && pdfPageBase is PdfPageWidget)
        {
            crossTable = (pdfPageBase as PdfPageWidget).Document.CrossTable;
        }
        else if (pdfPageBase != null)
        {
            crossTable = pdfPageBase.Document.CrossTable;
        }

        GroupsByKey = new Dictionary<string, List<string>>();

        // First pass: this loop only collects codes into GroupsByKey and returns nothing. The
        // second pass below picks the decoding route.
        for (int i = 0; i < fonts.Count; i++)
        {
            if (fontRefs[i] is FontResource)
            {
                PdfDictionary pdfDictionary = crossTable.GetObject(fontRefs[i]) as PdfDictionary;
                List<string> codes = new List<string>();

                if (pdfDictionary.GetValue("").ToString() != "" && pdfDictionary.ContainsKey(""))
                {
                    FontResource encodingRef = pdfDictionary.GetValue("") as FontResource;
                    PdfDictionary encoding = crossTable.GetObject(encodingRef) as PdfDictionary;

                    if (encoding != null && encoding.ContainsKey(""))
                    {
                        foreach (KeyValuePair<PdfName, IPdfObject> item in encoding.GetItems())
                        {
                            if (item.Key.GetValue().Equals(""))
                            {
                                PdfArray differences = crossTable.GetObject(item.Value) as PdfArray;
                                int count = differences.GetCount();
                                // Each array item becomes one string code. A number keeps its
                                // integer value as digits, so 32 becomes "32", and a name is
                                // stripped of slashes and passed through Decode.
                                for (int j = 0; j < count; j++)
                                {
                                    string code;
                                    if (differences.GetItem(j) is PdfNumber)
                                    {
                                        PdfNumber number = differences.GetItem(j) as PdfNumber;
                                        code = number.GetIntValue().ToString();
                                    }
                                    else
                                    {
                                        code = Decode(differences.GetItem(j).ToString().Trim(new char[] { '/' }));
                                    }
                                    codes.Add(code);
                                }
                            }
                        }
                        // The list is added even when no item matched, in which case the font maps
                        // to an empty list.
                        GroupsByKey.Add(fonts[i].ToString().Trim(new char[] { '/' }), codes);
                    }
                }
            }
        }

        // Second pass: the first FontResource entry whose dictionary meets a test decides the
        // route, and the method returns from inside the loop. If no entry is a FontResource, the
        // result is the null held in content.
        for (int i = 0; i < fonts.Count; i++)
        {
            if (fontRefs[i] is FontResource)
            {
                PdfDictionary dictionary = crossTable.GetObject(fontRefs[i]) as PdfDictionary;
                string encodingName = string.Empty;

                // encodingName stays empty when neither key is present, and that is the value
                // compared with the name list below.
                if (dictionary.ContainsKey(""))
                {
                    encodingName = dictionary.GetValue("").ToString();
                }
                else if (dictionary.ContainsKey(""))
                {
                    encodingName = dictionary.GetValue("").ToString();
                }

                // This test runs before the encoding-name list, so a match here picks
                // ReadToUnicodeText or ExtractText whatever the encoding name is.
                if (dictionary.GetValue("").ToString() == "")
                {
                    if (dictionary.ContainsKey("") && dictionary.GetValue("").ToString() != "")
                    {
                        return ReadToUnicodeText(contentBytes, pdfPageBase, fonts, fontRefs);
                    }
                    return ExtractText(contentBytes, fontRefs, fonts, crossTable);
                }

                // A missing key or any listed encoding name sends the raw bytes straight to
                // DecodePdfString without consulting the fonts.
                if (!dictionary.ContainsKey("")
                    || encodingName.Equals("")
                    || encodingName.Equals("")
                    || encodingName.Equals("")
                    || encodingName.Equals("")
                    || encodingName.Equals("")
                    || encodingName.Equals("")
                    || encodingName.Equals("")
                    || encodingName.Equals("")
                    || encodingName.Equals("")
                    || encodingName.Equals("")
                    || encodingName.Equals("")
                    || encodingName.Equals("")
                    || encodingName.Equals("")
                    || encodingName.Equals(""))
                {
                    return DecodePdfString(contentBytes);
                }

                if (dictionary.ContainsKey(""))
                {
                    // A reference value goes to ReadToUnicodeText. A direct value is compared as
                    // text and picks either DecodePdfString or the content-stream scan below.
                    FontResource toUnicode = dictionary.GetValue("") as FontResource;
                    if (toUnicode != null)
                    {
                        return ReadToUnicodeText(contentBytes, pdfPageBase, fonts, fontRefs);
                    }

                    string value = dictionary.GetValue("").ToString();
                    if (value == "")
                    {
                        return DecodePdfString(contentBytes);
                    }
                    return ParseContentStreamNames(contentBytes, fontRefs, fonts, crossTable);
                }

                if (dictionary.ContainsKey(""))
                {
                    return ReadToUnicodeText(contentBytes, pdfPageBase, fonts, fontRefs);
                }
            }
        }

        return content;
    }

    /// <summary>
    /// Returns the text found in parenthesised strings, treating each byte as one char and adding
    /// line breaks at positioning markers. Null or empty input, and any exception during the scan,
    /// give an empty string.
    /// </summary>
    internal static string ParseContentStreamNames(byte[] contentBytes, List<IPdfObject> fontRefs, List<PdfName> fonts, PdfCrossTable crossTable)
    {
        string fontType = string.Empty;

        if (contentBytes == null)
        {
            return string.Empty;
        }

        if (contentBytes.Length == 0)
        {
            return string.Empty;
        }

        try
        {
            string inputContent = string.Empty;
            bool inTextObject = false;
            bool isEscaped = false;
            int stringMode = 0;
            string lastPosition = "";
            string position = "";
            // Rolling window of the last BufferLength characters, blanked with spaces so the first
            // marker checks see no leftover data.
            char[] contentChars = new char[BufferLength];

            for (int i = 0; i < BufferLength; i++)
            {
                contentChars[i] = ' ';
            }

            for (int i = 0; i < contentBytes.Length; i++)
            {
                // The checks below look at the window before the current char is shifted in, so a
                // marker is seen one byte after its last character.
                char chr = (char)contentBytes[i];

                if (MatchesAnySuffix(new string[] { "" }, contentChars))
                {
                    int nameStart = 0;
                    int nameEnd = 0;
                    // The last '/' before the first 'T' followed by 'f' marks the font name, which
                    // is cut at its first space. For a window ending "/F1 12 Tf" the substring is
                    // "F1 12 T", and the name is "F1".
                    for (int p = 0; p < contentChars.Length; p++)
                    {
                        if (contentChars[p] == '/')
                        {
                            nameStart = p;
                        }
                        else if (contentChars[p] == 'f' && contentChars[p - 1] == 'T')
                        {
                            nameEnd = p;
                            break;
                        }
                    }

                    string tmp = new string(contentChars);
                    string intem = tmp.Substring(nameStart + 1, nameEnd - 1 - nameStart);
                    string tem1 = intem.Substring(0, intem.IndexOf(' '));

                    // Only names listed in fonts set fontType, so an unknown name leaves the
                    // previous font's type in effect.
                    if (fonts.Contains(new PdfName(tem1)))
                    {
                        FontResource fontRef = fontRefs[fonts.IndexOf(new PdfName(tem1))] as FontResource;
                        PdfDictionary reference = crossTable.GetObject(fontRef) as PdfDictionary;

                        if (reference.GetValue("").ToString() == "")
                        {
                            fontType = "";
                        }
                        else if (reference.GetValue("").ToString() == "")
                        {
                            fontType = "";
                        }
                        else if (reference.GetValue("").ToString() == "")
                        {
                            fontType = "";
                        }
                    }
                }

                if (inTextObject && stringMode == 0)
                {
                    if (MatchesAnySuffix(new string[] { "", "" }, contentChars))
                    {
                        string tmp = new string(contentChars);
                        int first = tmp.IndexOf(' ');
                        int last = tmp.LastIndexOf(' ');
                        // The text between the first and last space in the window serves as a
                        // position key. A line break is added only when the key changes, so
                        // repeated positions stay on one line.
                        position = tmp.Substring(first, last - first);
                        if (position != lastPosition)
                        {
                            inputContent += System.Environment.NewLine;
                        }
                        lastPosition = position;
                    }
                    else if (contentBytes[i - 1] != 10)
                    {
                        string[] temScan = { "Td", "TD", "T*" };

                        if (MatchesAnySuffix(temScan, contentChars))
                        {
                            inputContent += System.Environment.NewLine;
                        }
                        else
                        {
                            MatchesAnySuffix(new string[] { "" }, contentChars);
                        }
                    }
                }

                // Outside a string, the end marker closes the text object. A '(' opens a string
                // and a ')' closes it, unless the preceding backslash has not yet been consumed.
                if (stringMode == 0 && MatchesAnySuffix(new string[] { "" }, contentChars))
                {
                    inTextObject = false;
                    inputContent += "";
                }
                else if (chr == '(' && stringMode == 0 && !isEscaped)
                {
                    stringMode = 1;
                }
                else if (chr == ')' && stringMode == 1 && !isEscaped)
                {
                    stringMode = 0;
                }
                else if (stringMode == 1)
                {
                    // A backslash only sets isEscaped and is dropped. The next char is then kept
                    // literally, so an escaped parenthesis is added as text and does not end the
                    // string.
                    if (chr == '\\' && !isEscaped)
                    {
                        isEscaped = true;
                    }
                    else
                    {
                        if (fontType == "")
                        {
                            inputContent += chr.ToString();
                        }
                        else if ((chr < 3 || chr > 'a') && (chr < 'c' || chr >= 226))
                        {
                            if (contentChars[BufferLength - 1] == '\0')
                            {
                                inputContent += "";
                            }
                        }
                        else
                        {
                            chr = (char)(chr + 29);
                            inputContent += chr.ToString();
                        }
                        isEscaped = false;
                    }
                }

                // Shifts the window left by one and stores the current char in the last slot, at a
                // cost of BufferLength steps per byte.
                for (int j = 0; j < BufferLength - 1; j++)
                {
                    contentChars[j] = contentChars[j + 1];
                }
                contentChars[BufferLength - 1] = chr;

                // The start of a text object is detected after the shift, so text handling applies
                // from the next byte on.
                if (!inTextObject && MatchesAnySuffix(new string[] { "" }, contentChars))
                {
                    inTextObject = true;
                }
            }
            return inputContent;
        }
        catch
        {
            return string.Empty;
        }
    }
}
