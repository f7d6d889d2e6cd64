/*
 * Builds the lookup tables that turn a font's character codes into text, and caches the names of
 * the installed font families. ParseCMap reads a stream from the shared resources dictionary as
 * UTF-8 text and walks it one section at a time, mapping each numeric code to a string. It handles
 * single-code entries and code ranges. ParseResourceMap reads an array from the same dictionary,
 * in which numbers set a running code and names are assigned to consecutive codes.
 * LoadInstalledFonts fills the shared FontAliases and ExcludedNames under SyncRoot.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Globalization;
using System.Text;

internal partial class FontResolver
{
    /// <summary>
    /// Returns an empty map when the entry is absent or does not resolve to a ContentStream. Keys
    /// are codes stored as doubles.
    /// </summary>
    private Dictionary<double, string> ParseCMap()
    {
        Dictionary<double, string> dictionary = new Dictionary<double, string>();
        if (!resources.ContainsKey(""))
        {
            return dictionary;
        }
        PdfObject pdfObject = resources.GetItem("");
        ContentStream contentStream;
        if (pdfObject is PdfReference)
        {
            contentStream = ((PdfReference)pdfObject).Dereference() as ContentStream;
        }
        else
        {
            contentStream = pdfObject as ContentStream;
        }
        if (contentStream == null)
        {
            return dictionary;
        }
        contentStream.WriteObjectTree();
        string text = Encoding.UTF8.GetString(contentStream.ToBytes(), 0, contentStream.ToBytes().Length);
        bool inRanges = false;
        bool inChars = false;
        int firstIndex = text.IndexOf("");
        int lastIndex = text.IndexOf("");
        int searchFrom = firstIndex;
        int sectionStart = firstIndex;
        int sectionEnd = lastIndex;
        // Single-code sections are searched first. Once none remain, the search rewinds to the
        // first marker and looks for range sections. Once a range section has been found, later
        // passes look only for further range sections. The loop ends when neither search finds
        // anything.
        while (true)
        {
            if (!inRanges)
            {
                sectionStart = text.IndexOf("", searchFrom);
                if (sectionStart >= 0)
                {
                    sectionEnd = text.IndexOf("", sectionStart);
                    searchFrom = sectionEnd;
                    inChars = true;
                }
                else
                {
                    inChars = false;
                    sectionStart = firstIndex;
                    searchFrom = firstIndex;
                    sectionEnd = lastIndex;
                }
            }
            if (!inChars)
            {
                int rangeStart = text.IndexOf("", searchFrom);
                if (rangeStart >= 0)
                {
                    int rangeEnd = text.IndexOf("", searchFrom + 5);
                    sectionStart = rangeStart;
                    sectionEnd = rangeEnd;
                    searchFrom = sectionEnd;
                    inRanges = true;
                }
                else
                {
                    inRanges = false;
                }
            }
            if (!inChars && !inRanges)
            {
                break;
            }
            // Lines are split on CR or LF, so blank fragments appear between CRLF pairs. Those
            // fragments yield at most one token and are skipped below.
            string[] array = text.Substring(sectionStart, sectionEnd - sectionStart).Split('\n', '\r');
            if (inChars)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    List<string> list = SplitTokens(array[i]);
                    if (list.Count <= 1)
                    {
                        continue;
                    }
                    // A destination of up to four hex digits becomes one UTF-16 unit; for example,
                    // "0041" gives "A". The first mapping seen for a code is kept, and later
                    // duplicates are ignored.
                    if (list[1].Length <= 4)
                    {
                        if (!dictionary.ContainsKey((double)long.Parse(list[0], NumberStyles.HexNumber)))
                        {
                            char c = (char)long.Parse(list[1], NumberStyles.HexNumber);
                            dictionary[(double)long.Parse(list[0], NumberStyles.HexNumber)] = c.ToString();
                        }
                    }
                    else
                    {
                        // A longer destination is cut into four-digit groups, so "00660069" gives
                        // "fi". Digits beyond a multiple of four are dropped. Unlike the short
                        // branch, this assignment replaces any earlier entry for the code.
                        string hex = list[1];
                        hex = hex.Replace("", "");
                        string value = "";
                        int count = hex.Length / 4;
                        for (int j = 0; j < count; j++)
                        {
                            char c = (char)long.Parse(hex.Substring(0, 4), NumberStyles.HexNumber);
                            hex = hex.Substring(4);
                            value += c.ToString();
                        }
                        dictionary[(double)long.Parse(list[0], NumberStyles.HexNumber)] = value;
                    }
                }
            }
            else
            {
                int index = 0;
                while (index < array.Length)
                {
                    List<string> list = SplitTokens(array[index]);
                    // Three tokens mean low, high and start. Each code from low to high uses start
                    // plus its offset from low. For example, 0020 0022 0041 gives offsets 0, 1 and
                    // 2 for codes 0x20 to 0x22. Codes already mapped keep their value, but the
                    // offset still advances.
                    if (list.Count == 3)
                    {
                        double num5 = long.Parse(list[0], NumberStyles.HexNumber);
                        double num6 = long.Parse(list[1], NumberStyles.HexNumber);
                        string value = list[2];
                        double num7 = Convert.ToInt64(value, 16);
                        double num8 = 0.0;
                        for (double num9 = num5; num9 <= num6; num9 += 1.0)
                        {
                            int num10 = (int)(num7 + num8);
                            string text2 = num10.ToString("");
                            double num11 = long.Parse(text2, NumberStyles.HexNumber);
                            char c = (char)(ushort)num11;
                            if (!dictionary.ContainsKey(num9))
                            {
                                dictionary.Add(num9, c.ToString());
                            }
                            num8 += 1.0;
                        }
                    }
                    else if (list.Count > 2)
                    {
                        double low = long.Parse(list[0], NumberStyles.HexNumber);
                        double high = long.Parse(list[1], NumberStyles.HexNumber);
                        int position = 2;
                        for (double code = low; code <= high; code += 1.0)
                        {
                            if (!dictionary.ContainsKey(code))
                            {
                                char c = (char)long.Parse(list[position], NumberStyles.HexNumber);
                                dictionary.Add(code, c.ToString());
                                position++;
                                if (position > list.Count - 1)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else if (list.Count == 2)
                    {
                        double low = long.Parse(list[0], NumberStyles.HexNumber);
                        double high = long.Parse(list[1], NumberStyles.HexNumber);
                        int lineIndex = index + 1;
                        double code = low;
                        while (code <= high && lineIndex < array.Length)
                        {
                            foreach (string item in SplitTokens(array[lineIndex]))
                            {
                                char c = (char)long.Parse(item, NumberStyles.HexNumber);
                                if (!dictionary.ContainsKey(code))
                                {
                                    dictionary.Add(code, c.ToString());
                                }
                                code++;
                            }
                            lineIndex++;
                        }
                        // Moves index to the last line consumed, so the index++ below resumes on
                        // the first unread line.
                        index = lineIndex - 1;
                    }
                    index++;
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Each number in the array resets the running code, and each name takes the current code
    /// before the code is incremented. For example, [10 /a /b 20 /c] maps "10"→a, "11"→b and
    /// "20"→c, with each name passed through ContentParser.ResolveActionName. Keys are decimal
    /// strings. A code that repeats makes Add throw.
    /// </summary>
    private Dictionary<string, string> ParseResourceMap()
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        PdfDictionary pdfDictionary = null;
        if (!resources.ContainsKey(""))
        {
            return dictionary;
        }
        if (resources.GetItem("") is PdfReference)
        {
            pdfDictionary = ((PdfReference)resources.GetItem("")).Dereference() as PdfDictionary;
        }
        else if (resources.GetItem("") is PdfDictionary)
        {
            pdfDictionary = resources.GetItem("") as PdfDictionary;
        }
        // An empty map is returned when the entry is missing, is neither a reference nor a
        // dictionary, or lacks the inner key.
        if (pdfDictionary == null || !pdfDictionary.ContainsKey(""))
        {
            return dictionary;
        }
        PdfArray pdfArray;
        if (pdfDictionary.GetItem("") is PdfReference)
        {
            pdfArray = ((PdfReference)pdfDictionary.GetItem("")).Dereference() as PdfArray;
        }
        else
        {
            pdfArray = pdfDictionary.GetItem("") as PdfArray;
        }
        // The running code starts at zero, so names that come before any number are numbered from
        // 0.
        int num3 = 0;
        for (int i = 0; i < pdfArray.Count; i++)
        {
            string text = string.Empty;
            if (pdfArray.GetItem(i) is PdfNumber)
            {
                num3 = ((PdfNumber)pdfArray.GetItem(i)).GetStatus();
            }
            else if (pdfArray.GetItem(i) is PdfName)
            {
                text = ((PdfName)pdfArray.GetItem(i)).GetValue();
                dictionary.Add(num3.ToString(), ContentParser.ResolveActionName(text));
                num3++;
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Holding SyncRoot means only the first caller that finds FontAliases null enumerates the
    /// installed families. Later callers reuse the shared map.
    /// </summary>
    private void LoadInstalledFonts()
    {
        lock (SyncRoot)
        {
            if (FontAliases == null)
            {
                InstalledFontCollection val = new InstalledFontCollection();
                int length = val.Families.Length;
                FontAliases = new Dictionary<string, string>();
                for (int i = 0; i < length; i++)
                {
                    string text = val.Families[i].Name;
                    // The alias key is a rewritten form of the family name, and the value is the
                    // unchanged name. Two families with the same rewritten key would make Add
                    // throw. ExcludedNames receives the trimmed name.
                    FontAliases.Add(text.Replace("", ""), text);
                    ExcludedNames.Add(text.Trim());
                }
            }
        }
    }
}
