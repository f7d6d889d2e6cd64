/*
 * Turns raw PDF text and font data into Unicode strings. ReadTextRun picks one character from a
 * run, and StripMarkers removes "<<" and ">>". NormalizeToken either applies fixed replacements or
 * hands the value to UnescapeControlChars, which uses SplitEscaped to cut the value at one
 * sequence before rebuilding it. BuildCharMap reads the CMap stream that the shared fontDictionary
 * points to. It walks every beginbfchar section first and then every beginbfrange section, filling
 * a dictionary from character code to Unicode text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;

internal partial class CMapParser2
{
    /// <summary>
    /// Returns at most one character. With no codes, or a first code of 0, it returns fallback. If
    /// the first code is not 160 it returns only that first character, so "AB" (codes 65, 66) gives
    /// "A".
    /// </summary>
    private string ReadTextRun(char fallback, string text)
    {
        string result = string.Empty;
        int[] codes = CharCodeHelper.StringToAsciiArray(text);

        if (codes == null || codes.Length <= 0 || codes[0] == 0)
        {
            result += fallback.ToString();
        }
        else if (codes[0] != 160)
        {
            result += (char)codes[0];
        }
        else
        {
            // A run that starts with code 160 becomes a single space if a code 32 appears anywhere
            // in it. For example [160, 65, 32] gives " ", while [160, 65] gives an empty string.
            foreach (int code in codes)
            {
                if (code == 32)
                {
                    result += (char)code;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Removes every "&lt;&lt;" and "&gt;&gt;" and keeps the text between them, so "&lt;&lt;/A
    /// 1&gt;&gt;" becomes "/A 1".
    /// </summary>
    private string StripMarkers(string marker)
    {
        marker = marker.Replace("<<", "");
        marker = marker.Replace(">>", "");
        return marker;
    }

    /// <summary>
    /// Each replacement runs on the output of the ones before it, so their order decides the
    /// result. Some of the steps turn a sequence into a form feed, newline, backspace or tab
    /// character.
    /// </summary>
    internal string UnescapeControlChars(string value)
    {
        if (value.Contains(PdfNamedAction.DecodeString("", 16)))
        {
            value = value.Replace(PdfNamedAction.DecodeString("", 16), PdfNamedAction.DecodeString("", 16));
        }
        if (value.Contains(PdfNamedAction.DecodeString("", 16)))
        {
            value = value.Replace(PdfNamedAction.DecodeString("", 16), PdfNamedAction.DecodeString("", 16));
        }
        if (value.Contains(PdfNamedAction.DecodeString("", 16)))
        {
            value = value.Replace(PdfNamedAction.DecodeString("", 16), PdfNamedAction.DecodeString("", 16));
        }
        if (value.Contains(PdfNamedAction.DecodeString("", 16)))
        {
            value = value.Replace(PdfNamedAction.DecodeString("", 16), '\f'.ToString());
        }
        if (value.Contains(PdfNamedAction.DecodeString("", 16)))
        {
            value = value.Replace(PdfNamedAction.DecodeString("", 16), '\n'.ToString());
        }
        if (value.Contains(PdfNamedAction.DecodeString("", 16)))
        {
            value = value.Replace(PdfNamedAction.DecodeString("", 16), '\b'.ToString());
        }
        if (value.Contains(PdfNamedAction.DecodeString("", 16)))
        {
            value = value.Replace(PdfNamedAction.DecodeString("", 16), '\t'.ToString());
        }
        if (value.Contains(PdfNamedAction.DecodeString("", 16)))
        {
            value = value.Replace(PdfNamedAction.DecodeString("", 16), '\n'.ToString());
        }
        if (value.Contains(PdfNamedAction.DecodeString("", 16)))
        {
            value = value.Replace(PdfNamedAction.DecodeString("", 16), PdfNamedAction.DecodeString("", 16));
        }
        if (value.Contains(PdfNamedAction.DecodeString("", 16)))
        {
            value = value.Replace(PdfNamedAction.DecodeString("", 16), PdfNamedAction.DecodeString("", 16));
        }

        // When the sequence checked here is absent, the value is returned after the fixed
        // replacements alone.
        if (!value.Contains(PdfNamedAction.DecodeString("", 16)))
        {
            return value;
        }

        if (value.Contains(PdfNamedAction.DecodeString("", 16)))
        {
            // The split pieces keep the sequence as pieces of their own. Only pieces that contain
            // a different sequence are rewritten, and all pieces are joined back in their original
            // order.
            string[] parts = SplitEscaped(value, PdfNamedAction.DecodeString("", 16));
            StringBuilder result = new StringBuilder();

            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] == PdfNamedAction.DecodeString("", 16))
                {
                    result.Append(parts[i]);
                }
                else if (parts[i].Contains(PdfNamedAction.DecodeString("", 16)))
                {
                    result.Append(parts[i].Replace(PdfNamedAction.DecodeString("", 16), PdfNamedAction.DecodeString("", 16)));
                }
                else
                {
                    result.Append(parts[i]);
                }
            }

            value = result.ToString();
        }
        else
        {
            value = value.Replace(PdfNamedAction.DecodeString("", 16), PdfNamedAction.DecodeString("", 16));
        }

        return value;
    }

    /// <summary>
    /// Walks through every occurrence of entity and emits the text before each one, then the entity
    /// itself, each followed by "\r\n". The remaining tail is emitted last. Returns null when
    /// entity never occurs.
    /// </summary>
    private string[] SplitEscaped(string source, string entity)
    {
        int len = entity.Length;
        int index = source.IndexOf(entity);

        if (index < 0)
        {
            return null;
        }

        StringBuilder result = new StringBuilder();

        while (index >= 0)
        {
            // With entity "E" and source "aEb": index 1 emits "a\r\n" and leaves "Eb". Index 0
            // then emits "E\r\n" and leaves "b", which is appended, giving "a\r\nE\r\nb".
            if (index == 0)
            {
                result.Append(source.Substring(index, len) + "\r\n");
                source = source.Substring(len, source.Length - len);
            }
            else
            {
                // A backslash just before the match moves the cut one character right. The chunk
                // then ends with the entity's first character, and the rest of the entity stays in
                // source.
                if (source[index - 1] == '\\')
                {
                    index++;
                }

                result.Append(source.Substring(0, index) + "\r\n");
                source = source.Substring(index, source.Length - index);
            }

            index = source.IndexOf(entity);
        }

        if (!string.IsNullOrEmpty(source))
        {
            result.Append(source);
        }

        // The final array is split on commas, not on the "\r\n" markers, and trailing commas are
        // dropped first. Text without commas therefore comes back as a single element that still
        // holds the "\r\n" markers.
        return result.ToString().TrimEnd(new char[] { ',' }).Split(new char[] { ',' });
    }

    /// <summary>
    /// When raw is true, only the fixed replacements and removals below are applied. Otherwise the
    /// whole job goes to UnescapeControlChars.
    /// </summary>
    private string NormalizeToken(string value, bool raw)
    {
        string result = value;

        if (raw)
        {
            if (result.Contains(PdfNamedAction.DecodeString("", 3)))
            {
                result = result.Replace(PdfNamedAction.DecodeString("", 3), PdfNamedAction.DecodeString("", 3));
            }
            if (result.Contains(PdfNamedAction.DecodeString("", 3)))
            {
                result = result.Replace(PdfNamedAction.DecodeString("", 3), PdfNamedAction.DecodeString("", 3));
            }
            if (result.Contains(PdfNamedAction.DecodeString("", 3)))
            {
                result = result.Replace(PdfNamedAction.DecodeString("", 3), "");
            }
            if (value.Contains(PdfNamedAction.DecodeString("", 3)))
            {
                result = result.Replace(PdfNamedAction.DecodeString("", 3), "");
            }
        }
        else
        {
            result = UnescapeControlChars(value);
        }

        return result;
    }

    /// <summary>
    /// Maps character codes of the font to its unicode values
    /// </summary>
    private Dictionary<double, string> BuildCharMap()
    {
        // Keys are character codes parsed from hex and stored as doubles, and values are the
        // Unicode text for each code. An empty map comes back whenever the font has no such entry
        // or the entry is not a CMap stream.
        Dictionary<double, string> result = new Dictionary<double, string>();

        if (!fontDictionary.ContainsKey(PdfNamedAction.DecodeString("", 16)))
        {
            return result;
        }

        IToggle entry = fontDictionary.GetEntry(PdfNamedAction.DecodeString("", 16));
        CMapDataSink mapStream;
        // The entry may be an indirect reference. It is resolved to the object it points to before
        // the cast.
        if (entry is PdfReference)
        {
            mapStream = (entry as PdfReference).Resolve() as CMapDataSink;
        }
        else
        {
            mapStream = entry as CMapDataSink;
        }

        if (mapStream == null)
        {
            return result;
        }

        // The stream is decompressed before its bytes are read as UTF-8 text.
        mapStream.Decompress();
        string content = Encoding.UTF8.GetString(mapStream.GetData(), 0, mapStream.GetData().Length);

        // inChar is set while beginbfchar sections are being processed and inRange while
        // beginbfrange sections are. All bfchar sections are handled before any bfrange section,
        // and the loop ends only when neither kind is found.
        bool inRange = false;
        bool inChar = false;
        int firstIndex = content.IndexOf(PdfNamedAction.DecodeString("", 16));
        int firstEnd = content.IndexOf(PdfNamedAction.DecodeString("", 16));
        int searchFrom = firstIndex;
        int start = firstIndex;
        int end = firstEnd;

        while (true)
        {
            if (!inRange)
            {
                // Each found section moves searchFrom to its end, so the next pass finds the
                // following section.
                start = content.IndexOf("beginbfchar", searchFrom);
                if (start >= 0)
                {
                    end = content.IndexOf("endbfchar", start);
                    searchFrom = end;
                    inChar = true;
                }
                else
                {
                    // When no bfchar section remains, the search position goes back to the first
                    // index so that the range search scans the content from there.
                    inChar = false;
                    start = firstIndex;
                    searchFrom = firstIndex;
                    end = firstEnd;
                }
            }

            // While a range section is being processed, inRange stays true and the bfchar search
            // is skipped. Each pass looks for the next beginbfrange after the previous end.
            if (!inChar)
            {
                int rangeStart = content.IndexOf("beginbfrange", searchFrom);
                if (rangeStart >= 0)
                {
                    int rangeEnd = content.IndexOf("endbfrange", searchFrom + 5);
                    start = rangeStart;
                    end = rangeEnd;
                    searchFrom = end;
                    inRange = true;
                }
                else
                {
                    inRange = false;
                }
            }

            if (!inChar && !inRange)
            {
                return result;
            }

            string section = content.Substring(start, end - start);
            List<string> rangeElements = new List<string>();

            if (inChar)
            {
                string[] lines = section.Split(new char[] { '\n', '\r' });
                for (int index = 0; index < lines.Length; index++)
                {
                    // Each bfchar line gives a source code and a destination, and lines with fewer
                    // than two values are skipped.
                    rangeElements = SplitAngleBracketNames(lines[index]);
                    if (rangeElements.Count <= 1)
                    {
                        continue;
                    }

                    if (rangeElements[1].Length > 4)
                    {
                        string hex = rangeElements[1];
                        hex = hex.Replace(PdfNamedAction.DecodeString("", 16), "");
                        string chars = "";
                        // A long destination is read four hex digits at a time, one UTF-16 unit
                        // each. After the removal, "00480065" gives "He", and any leftover digits
                        // short of four are dropped.
                        int count = hex.Length / 4;
                        for (int i = 0; i < count; i++)
                        {
                            char c = (char)long.Parse(hex.Substring(0, 4), NumberStyles.HexNumber);
                            hex = hex.Substring(4);
                            chars += c.ToString();
                        }
                        // A multi-character destination overwrites an earlier mapping for the same
                        // code.
                        result[(double)long.Parse(rangeElements[0], NumberStyles.HexNumber)] = chars.ToString();
                    }
                    else if (!result.ContainsKey((double)long.Parse(rangeElements[0], NumberStyles.HexNumber)))
                    {
                        // A destination of four or fewer digits becomes one character. It is added
                        // only when the code has no mapping yet, so the first mapping wins.
                        char c = (char)long.Parse(rangeElements[1], NumberStyles.HexNumber);
                        result[(double)long.Parse(rangeElements[0], NumberStyles.HexNumber)] = c.ToString();
                    }
                }
            }
            else
            {
                string[] localRanges = section.Split(new char[] { '\n', '\r' });
                for (int index = 0; index < localRanges.Length; index++)
                {
                    string line = localRanges[index];
                    // Array form "<lo> <hi> [<d1> <d2> ...]": each code from lo upward takes the
                    // next bracketed destination. The mapping stops at hi or when the destinations
                    // run out, whichever comes first.
                    if (line.Contains("["))
                    {
                        int open = line.IndexOf("[");
                        int close = line.IndexOf("]");
                        List<string> targets = SplitAngleBracketNames(line.Substring(open, close - open));
                        rangeElements = SplitAngleBracketNames(line);
                        if (rangeElements.Count <= 1)
                        {
                            continue;
                        }

                        double first = long.Parse(rangeElements[0], NumberStyles.HexNumber);
                        double last = long.Parse(rangeElements[1], NumberStyles.HexNumber);
                        int target = 0;
                        for (double code = first; code <= last && target < targets.Count; code++, target++)
                        {
                            double targetCode = Convert.ToInt64(targets[target], 16);
                            // The round trip through "X4" and the ushort cast keeps only the low
                            // 16 bits. A target of 1F600 becomes the character F600.
                            int lint = (int)targetCode;
                            string str = lint.ToString("X4");
                            double parsed = long.Parse(str, NumberStyles.HexNumber);
                            char c = (char)(ushort)parsed;
                            if (!result.ContainsKey(code))
                            {
                                result.Add(code, c.ToString());
                            }
                        }
                    }
                    else
                    {
                        rangeElements = SplitAngleBracketNames(line);
                        // Three values "<lo> <hi> <dst>" map consecutive codes to consecutive
                        // characters. For example <0020> <0022> <0041> gives 0x20 "A", 0x21 "B"
                        // and 0x22 "C".
                        if (rangeElements.Count == 3)
                        {
                            double first = long.Parse(rangeElements[0], NumberStyles.HexNumber);
                            double last = long.Parse(rangeElements[1], NumberStyles.HexNumber);
                            // The span is capped at 65535 above first, so one line yields at most
                            // 65536 codes.
                            if (last - first > ushort.MaxValue)
                            {
                                last = first + ushort.MaxValue;
                            }
                            string meii_str = rangeElements[2];
                            double destination = Convert.ToInt64(meii_str, 16);
                            double offset = 0d;
                            for (double code = first; code <= last; code++, offset++)
                            {
                                double sum = destination + offset;
                                int lint = (int)sum;
                                string str = lint.ToString("X4");
                                double parsed = long.Parse(str, NumberStyles.HexNumber);
                                char c = (char)(ushort)parsed;
                                // Codes that already have a mapping, from bfchar or an earlier
                                // range, are left unchanged.
                                if (!result.ContainsKey(code))
                                {
                                    result.Add(code, c.ToString());
                                }
                            }
                        }
                        else if (rangeElements.Count > 1)
                        {
                            // Any other line with more than one value is read as codes in its
                            // first half and characters in its second half, paired by position.
                            // With five values, the fifth is ignored.
                            int length = rangeElements.Count / 2;
                            for (int i = 0; i < length; i++)
                            {
                                if (!result.ContainsKey((double)long.Parse(rangeElements[i], NumberStyles.HexNumber)))
                                {
                                    char caraster = (char)long.Parse(rangeElements[length + i], NumberStyles.HexNumber);
                                    result.Add((double)long.Parse(rangeElements[i], NumberStyles.HexNumber), caraster.ToString());
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
