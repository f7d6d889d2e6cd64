internal partial class TextOperandParser
{
    /// <summary>
    /// Builds a map from character code to text by reading a stream held in fontSource and scanning
    /// its text for two kinds of sections: char sections, where lines pair codes with hex-encoded
    /// strings, and range sections, where a low and a high code map to a start value or to a list
    /// of strings. Keys are doubles, but each one comes from long.Parse of hex text. The first
    /// mapping seen for a code wins. An empty map, never null, is returned when the entry, the
    /// stream or the first marker is missing.
    /// </summary>
    private System.Collections.Generic.Dictionary<double, string> ParseToUnicodeMap()
    {
        System.Collections.Generic.Dictionary<double, string> map = new System.Collections.Generic.Dictionary<double, string>();

        // Without the entry there is nothing to parse, so callers get an empty map and can treat a
        // missing entry and an empty one alike.
        if (!this.fontSource.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("ÀÆÌÌÀÍÔÈÆÇÇÌÒÀÐÊÑÍÐÌÑÊÑÁÁÀÄÎÌÎÑÓÎÂÀÊÑÍÀ", 8)))
        {
            return map;
        }
        IStatusHolder entry = this.fontSource.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("ÀÆÌÌÀÍÔÈÆÇÇÌÒÀÐÊÑÍÐÌÑÊÑÁÁÀÄÎÌÎÑÓÎÂÀÊÑÍÀ", 8));
        ContentStream stream;
        // The entry may be an indirect reference, which is resolved to the stream and has
        // OnChanged called on it, or it may be the stream object itself.
        if (entry is PdfReference)
        {
            stream = (entry as PdfReference).ResolveObject() as ContentStream;
            stream.OnChanged();
        }
        else
        {
            stream = entry as ContentStream;
        }
        // A resolved or direct object that is not a ContentStream gives an empty map.
        if (stream == null)
        {
            return map;
        }
        stream.ResolveReferences();
        // ResolveReferences runs before DataBytes is read. The bytes are then decoded as UTF-8, so
        // every position found below is a character index into this text, not a byte offset.
        string content = System.Text.Encoding.UTF8.GetString(stream.DataBytes, 0, stream.DataBytes.Length);
        bool inRangeSection = false;
        bool inCharSection = false;
        // firstStart and firstEnd are kept so the search can be reset to them once no further char
        // section is found.
        int firstStart = content.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("ÀÆÌÌÀÍÔÈÆÇÇÌÒÀÐÊÑÍÐÌÑÊÑÁÁÀÄÎÌÎÑÓÎÂÀÊÑÍÀ", 8));
        int firstEnd = content.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("ÀÆÌÌÀÍÔÈÆÇÇÌÒÀÐÊÑÍÐÌÑÊÑÁÁÀÄÎÌÎÑÓÎÂÀÊÑÍÀ", 8));
        int searchFrom = firstStart;
        int start = firstStart;
        int end = firstEnd;
        // If the first marker does not occur anywhere, the stream holds no sections to read.
        if (firstStart < 0)
        {
            return map;
        }
        // Each pass handles one section. Char sections are taken in order from searchFrom, and
        // searchFrom moves to each section's end so the next pass continues after it. Once none
        // remain, the search resets to firstStart and range sections are taken in order from
        // there. The loop ends when neither kind is found.
        while (true)
        {
            if (!inRangeSection)
            {
                start = content.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("ÀÆÌÌÀÍÔÈÆÇÇÌÒÀÐÊÑÍÐÌÑÊÑÁÁÀÄÎÌÎÑÓÎÂÀÊÑÍÀ", 8), searchFrom);
                if (start >= 0)
                {
                    end = content.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("ÀÆÌÌÀÍÔÈÆÇÇÌÒÀÐÊÑÍÐÌÑÊÑÁÁÀÄÎÌÎÑÓÎÂÀÊÑÍÀ", 8), start);
                    searchFrom = end;
                    inCharSection = true;
                }
                else
                {
                    // Resetting searchFrom to firstStart lets the range search cover the text from
                    // the first marker onward, including stretches that lie between the char
                    // sections already read.
                    inCharSection = false;
                    start = firstStart;
                    searchFrom = firstStart;
                    end = firstEnd;
                }
            }
            if (!inCharSection)
            {
                int rangeStart = content.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("ÀÆÌÌÀÍÔÈÆÇÇÌÒÀÐÊÑÍÐÌÑÊÑÁÁÀÄÎÌÎÑÓÎÂÀÊÑÍÀ", 8), searchFrom);
                if (rangeStart >= 0)
                {
                    int rangeEnd = content.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("ÀÆÌÌÀÍÔÈÆÇÇÌÒÀÐÊÑÍÐÌÑÊÑÁÁÀÄÎÌÎÑÓÎÂÀÊÑÍÀ", 8), searchFrom + 5);
                    start = rangeStart;
                    end = rangeEnd;
                    // The section's end becomes the next search start, so each range section is
                    // read only once.
                    searchFrom = end;
                    inRangeSection = true;
                }
                else
                {
                    inRangeSection = false;
                }
            }
            if (!inCharSection && !inRangeSection)
            {
                break;
            }
            // The section runs from its start marker up to, but not including, its end marker.
            // Splitting on both '\r' and '\n' turns CRLF line endings into an extra empty line
            // each.
            string section = content.Substring(start, end - start);
            if (inCharSection)
            {
                string[] lines = section.Split(new char[]
                {
                        '\n',
                        '\r'
                });
                for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
                {
                    // The first token of a line is taken as a hex code and the second as
                    // hex-encoded text decoded by FontNameUtility.DecodeHexChunks. For example,
                    // the token "0041" becomes key 65.
                    System.Collections.Generic.List<string> parts = TextOperandParser.SplitBracketedParts(lines[lineIndex]);
                    if (parts.Count > 1)
                    {
                        // A section with several lines is read as one pair per line. A section
                        // that is a single line has all its tokens read two at a time as
                        // code/value pairs.
                        if (lines.Length > 1)
                        {
                            string value = FontNameUtility.DecodeHexChunks(parts[1]);
                            double code = long.Parse(parts[0], System.Globalization.NumberStyles.HexNumber);
                            // Codes that are already present keep their earlier value, so later
                            // duplicates are ignored.
                            if (!map.ContainsKey(code))
                            {
                                map[code] = value;
                            }
                        }
                        else
                        {
                            int partCount = parts.Count;
                            for (int pairIndex = 0; pairIndex < partCount; pairIndex += 2)
                            {
                                string value = FontNameUtility.DecodeHexChunks(parts[pairIndex + 1]);
                                double code = long.Parse(parts[pairIndex], System.Globalization.NumberStyles.HexNumber);
                                if (!map.ContainsKey(code))
                                {
                                    map[code] = value;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                string[] rangeLines = section.Split(new char[]
                {
                        '\n',
                        '\r'
                });
                for (int lineIndex = 0; lineIndex < rangeLines.Length; lineIndex++)
                {
                    System.Collections.Generic.List<string> parts = TextOperandParser.SplitBracketedParts(rangeLines[lineIndex]);
                    // A line with three tokens gives a low code, a high code and a start value in
                    // hex. Each code from low to high gets one character derived from start value
                    // + offset. For example, the tokens 20 22 <start> cover codes 32, 33 and 34.
                    if (parts.Count == 3)
                    {
                        double low = long.Parse(parts[0], System.Globalization.NumberStyles.HexNumber);
                        double high = long.Parse(parts[1], System.Globalization.NumberStyles.HexNumber);
                        string startValue = parts[2];
                        double baseValue = System.Convert.ToInt64(startValue, 16);
                        double code = low;
                        double offset = 0.0;
                        // Capping the span at ushort.MaxValue (65535) limits one line to at most
                        // 65536 generated codes, however far apart low and high are.
                        double span = System.Math.Min(high - low, ushort.MaxValue);
                        while (offset <= span)
                        {
                            code = low + offset;
                            double shifted = baseValue + offset;
                            int unicode = (int)shifted;
                            // The shifted value is formatted with a format string returned by
                            // DecryptString and parsed back as hex. It is then narrowed to ushort
                            // and cast to char, so each code maps to exactly one UTF-16 unit.
                            string hexText = unicode.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("ÀÆÌÌÀÍÔÈÆÇÇÌÒÀÐÊÑÍÐÌÑÊÑÁÁÀÄÎÌÎÑÓÎÂÀÊÑÍÀ", 8));
                            double charValue = long.Parse(hexText, System.Globalization.NumberStyles.HexNumber);
                            char character = (char)((ushort)charValue);
                            if (!map.ContainsKey(code))
                            {
                                map.Add(code, character.ToString());
                            }
                            offset += 1.0;
                        }
                    }
                    else if (parts.Count > 3)
                    {
                        double code = long.Parse(parts[0], System.Globalization.NumberStyles.HexNumber);
                        double high = long.Parse(parts[1], System.Globalization.NumberStyles.HexNumber);
                        int valueIndex = 2;
                        double low = code;
                        double span = System.Math.Min(high - low, ushort.MaxValue);
                        for (double offset = 0.0; offset <= span; offset += 1.0)
                        {
                            code = low + offset;
                            if (!map.ContainsKey(code))
                            {
                                string value = FontNameUtility.DecodeHexChunks(parts[valueIndex]);
                                map.Add(code, value);
                                valueIndex++;
                                if (valueIndex > parts.Count - 1)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else if (parts.Count == 2)
                    {
                        double code = long.Parse(parts[0], System.Globalization.NumberStyles.HexNumber);
                        double high = long.Parse(parts[1], System.Globalization.NumberStyles.HexNumber);
                        int nextLine = lineIndex + 1;
                        while (code <= high && nextLine < rangeLines.Length)
                        {
                            System.Collections.Generic.List<string> values = TextOperandParser.SplitBracketedParts(rangeLines[nextLine]);
                            foreach (string item in values)
                            {
                                string value = FontNameUtility.DecodeHexChunks(item);
                                if (!map.ContainsKey(code))
                                {
                                    map.Add(code, value);
                                }
                                code += 1.0;
                            }
                            nextLine++;
                        }
                        // Moving lineIndex to the last line consumed makes the outer loop resume
                        // after the value lines instead of reading them again as ranges.
                        lineIndex = nextLine - 1;
                    }
                }
            }
        }
        return map;
    }

    /// <summary>
    /// Reads an encoding dictionary from fontSource and an array inside it, and returns decimal
    /// code strings mapped to names passed through ByteTextParser.ResolveActionName. In the array,
    /// a number sets the current code, and each name after it takes that code, which then
    /// increments. For example, [32 a b 40 c] gives "32", "33" and "40". A code reached twice makes
    /// Dictionary.Add throw.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, string> ReadResourceEntries()
    {
        System.Collections.Generic.Dictionary<string, string> entries = new System.Collections.Generic.Dictionary<string, string>();
        PdfDictionary encoding = null;
        if (this.fontSource.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("ÀÆÌÌÀÍÔÈÆÇÇÌÒÀÐÊÑÍÐÌÑÊÑÁÁÀÄÎÌÎÁÎÉÌÂÎÌÆÓÍÊÀÇÇÀÈÎÏÇÌÆÓÈÀÇÆ", 17)))
        {
            // The value may be a reference to resolve or a direct dictionary. Anything else leaves
            // encoding null, and an empty map is returned.
            if (this.fontSource.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("ÀÆÌÌÀÍÔÈÆÇÇÌÒÀÐÊÑÍÐÌÑÊÑÁÁÀÄÎÌÎÁÎÉÌÂÎÌÆÓÍÊÀÇÇÀÈÎÏÇÌÆÓÈÀÇÆ", 17)) is PdfReference)
            {
                encoding = (this.fontSource.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("ÀÆÌÌÀÍÔÈÆÇÇÌÒÀÐÊÑÍÐÌÑÊÑÁÁÀÄÎÌÎÁÎÉÌÂÎÌÆÓÍÊÀÇÇÀÈÎÏÇÌÆÓÈÀÇÆ", 17)) as PdfReference).ResolveObject() as PdfDictionary;
            }
            else
            {
                encoding = this.fontSource.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("ÀÆÌÌÀÍÔÈÆÇÇÌÒÀÐÊÑÍÐÌÑÊÑÁÁÀÄÎÌÎÁÎÉÌÂÎÌÆÓÍÊÀÇÇÀÈÎÏÇÌÆÓÈÀÇÆ", 17)) as PdfDictionary;
            }
            if (encoding == null)
            {
                return entries;
            }
            // The inner key must also be present in the encoding dictionary, otherwise the result
            // stays empty.
            if (!encoding.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("ÀÆÌÌÀÍÔÈÆÇÇÌÒÀÐÊÑÍÐÌÑÊÑÁÁÀÄÎÌÎÁÎÉÌÂÎÌÆÓÍÊÀÇÇÀÈÎÏÇÌÆÓÈÀÇÆ", 17)))
            {
                return entries;
            }
            PdfArray differences;
            if (encoding.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("ÀÆÌÌÀÍÔÈÆÇÇÌÒÀÐÊÑÍÐÌÑÊÑÁÁÀÄÎÌÎÁÎÉÌÂÎÌÆÓÍÊÀÇÇÀÈÎÏÇÌÆÓÈÀÇÆ", 17)) is PdfReference)
            {
                differences = (encoding.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("ÀÆÌÌÀÍÔÈÆÇÇÌÒÀÐÊÑÍÐÌÑÊÑÁÁÀÄÎÌÎÁÎÉÌÂÎÌÆÓÍÊÀÇÇÀÈÎÏÇÌÆÓÈÀÇÆ", 17)) as PdfReference).ResolveObject() as PdfArray;
            }
            else
            {
                differences = encoding.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("ÀÆÌÌÀÍÔÈÆÇÇÌÒÀÐÊÑÍÐÌÑÊÑÁÁÀÄÎÌÎÁÎÉÌÂÎÌÆÓÍÊÀÇÇÀÈÎÏÇÌÆÓÈÀÇÆ", 17)) as PdfArray;
            }
            // Because code starts at 0, names that appear before any number are assigned from 0
            // upward.
            int code = 0;
            for (int index = 0; index < differences.Count; index++)
            {
                // Elements that are neither numbers nor names are skipped and leave code
                // unchanged.
                if (differences.GetElement(index) is NumericPrimitive)
                {
                    code = (differences.GetElement(index) as NumericPrimitive).IntValue;
                }
                else
                {
                    if (differences.GetElement(index) is PdfName)
                    {
                        string name = string.Empty;
                        name = (differences.GetElement(index) as PdfName).GetValue();
                        entries.Add(code.ToString(), ByteTextParser.ResolveActionName(name));
                        code++;
                    }
                }
            }
        }
        return entries;
    }

    /// <summary>
    /// Fills the shared static FontFiles map once from the installed system font families. Keys are
    /// family names with a substring returned by DecryptString removed, values are the original
    /// names, and each trimmed name is also added to ExcludedNames. Two families whose keys match
    /// after the removal make Add throw.
    /// </summary>
    private void CacheInstalledFontFamilies()
    {
        bool lockTaken = false;
        try
        {
            // Taking the lock with lockTaken, together with the finally block, releases
            // InstalledFontsLock only when it was actually acquired, even if building the map
            // throws.
            System.Threading.Monitor.Enter(TextOperandParser.InstalledFontsLock, ref lockTaken);
            // The null check sits inside the lock, so only the first caller builds the map and
            // later callers leave it unchanged.
            if (TextOperandParser.FontFiles == null)
            {
                System.Drawing.Text.InstalledFontCollection fontCollection = new System.Drawing.Text.InstalledFontCollection();
                int familyCount = fontCollection.Families.Length;
                TextOperandParser.FontFiles = new System.Collections.Generic.Dictionary<string, string>();
                for (int i = 0; i < familyCount; i++)
                {
                    string name = fontCollection.Families[i].Name;
                    TextOperandParser.FontFiles.Add(name.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("ÀÆÌÌÀÍÔÈÆÇÇÌÒÀÐÊÑÍÐÌÑÊÑÁÁÀÄÎÌÎÔÈÌÉÎÌÃÓÓÎÇÐ", 17), ""), name);
                    TextOperandParser.ExcludedNames.Add(name.Trim());
                }
            }
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(TextOperandParser.InstalledFontsLock);
            }
        }
    }
}
