/*
 * Builds lookup tables for font handling. ParseCharMap turns text sections of a stream from
 * documentContext into a code-to-text map, and ReadDictionaryEntries turns a number-and-name array
 * from documentContext into a code-to-name table. LoadInstalledFonts fills the shared
 * FontFileNames and FamilyNames collections once from the system's installed font families. The
 * two readers return an empty result when their documentContext entry is absent, and on duplicate
 * codes the earliest mapping is kept.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;

internal partial class FontCatalog
{
    /// <summary>
    /// Keys are character codes parsed from hexadecimal into doubles; values are decoded text. Char
    /// sections are read before range sections.
    /// </summary>
    private Dictionary<double, string> ParseCharMap()
    {
        int key = 7;
        Dictionary<double, string> map = new Dictionary<double, string>();
        // With no entry in documentContext, the result is an empty map, not null.
        if (!documentContext.ContainsKey2(PdfNamedAction.DecryptString("", key)))
        {
            return map;
        }

        PdfObject entry = documentContext.GetItem(PdfNamedAction.DecryptString("", key));
        PdfStream stream;
        // The entry may be an indirect reference, which is resolved to the stream it points to;
        // any other non-stream value makes stream null and ends the method.
        if (entry is IndirectReference)
        {
            stream = (entry as IndirectReference).GetInnerObject() as PdfStream;
            stream.RaiseChanged();
        }
        else
        {
            stream = entry as PdfStream;
        }
        if (stream == null)
        {
            return map;
        }

        stream.WriteValue();
        // The stream bytes are read as UTF-8 text so that section markers can be found with
        // IndexOf.
        string content = Encoding.UTF8.GetString(stream.Content, 0, stream.Content.Length);
        bool inRangeSection = false;
        bool inCharSection = false;
        int firstStart = content.IndexOf(PdfNamedAction.DecryptString("", key));
        int firstEnd = content.IndexOf(PdfNamedAction.DecryptString("", key));
        int position = firstStart;
        int sectionStart = firstStart;
        int sectionEnd = firstEnd;

        // The loop works as a small state machine. It first walks every char section from the
        // current position. When none is left, it resets position to firstStart and walks the
        // range sections. It returns once neither kind is found.
        while (firstStart >= 0)
        {
            if (!inRangeSection)
            {
                sectionStart = content.IndexOf(PdfNamedAction.DecryptString("", key), position);
                if (sectionStart >= 0)
                {
                    sectionEnd = content.IndexOf(PdfNamedAction.DecryptString("", key), sectionStart);
                    position = sectionEnd;
                    inCharSection = true;
                }
                else
                {
                    // Resetting to the first marker makes the range search start near the
                    // beginning of the content instead of after the last char section.
                    inCharSection = false;
                    sectionStart = firstStart;
                    position = firstStart;
                    sectionEnd = firstEnd;
                }
            }

            if (!inCharSection)
            {
                int rangeStart = content.IndexOf(PdfNamedAction.DecryptString("", key), position);
                if (rangeStart >= 0)
                {
                    int rangeEnd = content.IndexOf(PdfNamedAction.DecryptString("", key), position + 5);
                    sectionStart = rangeStart;
                    sectionEnd = rangeEnd;
                    position = sectionEnd;
                    inRangeSection = true;
                }
                else
                {
                    inRangeSection = false;
                }
            }

            // This is the only exit from the loop. It runs after both searches have run out.
            if (!inCharSection && !inRangeSection)
            {
                return map;
            }

            // The section text runs from its start marker up to, but not including, its end
            // marker.
            string section = content.Substring(sectionStart, sectionEnd - sectionStart);

            if (inCharSection)
            {
                string[] lines = section.Split(new char[] { '\n', '\r' });
                for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
                {
                    List<string> parts = SplitTypeArguments(lines[lineIndex]);
                    // Lines with fewer than two tokens, such as blank lines or bare markers, carry
                    // no mapping.
                    if (parts.Count <= 1)
                    {
                        continue;
                    }
                    // If the section has no line breaks, tokens are taken as alternating code and
                    // value pairs across the whole line. Otherwise only the first pair on each
                    // line is used.
                    if (lines.Length <= 1)
                    {
                        int count = parts.Count;
                        for (int i = 0; i < count; i += 2)
                        {
                            string value = PdfStringHelpers.DecodeHexUnicodeString(parts[i + 1]);
                            if (!map.ContainsKey(long.Parse(parts[i], NumberStyles.HexNumber)))
                            {
                                map[long.Parse(parts[i], NumberStyles.HexNumber)] = value;
                            }
                        }
                    }
                    else
                    {
                        // Earlier mappings win, so a code that is seen again keeps its first
                        // value.
                        string value = PdfStringHelpers.DecodeHexUnicodeString(parts[1]);
                        if (!map.ContainsKey(long.Parse(parts[0], NumberStyles.HexNumber)))
                        {
                            map[long.Parse(parts[0], NumberStyles.HexNumber)] = value;
                        }
                    }
                }
            }
            else
            {
                string[] lines = section.Split(new char[] { '\n', '\r' });
                for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
                {
                    List<string> parts = SplitTypeArguments(lines[lineIndex]);
                    // A three-token line maps the codes from low to high onto consecutive values
                    // starting at the base. For example, with low 41, high 43 and base B, codes
                    // 0x41, 0x42 and 0x43 get B, B+1 and B+2.
                    if (parts.Count == 3)
                    {
                        double code = long.Parse(parts[0], NumberStyles.HexNumber);
                        double high = long.Parse(parts[1], NumberStyles.HexNumber);
                        double baseValue = Convert.ToInt64(parts[2], 16);
                        double offset = 0d;
                        while (code <= high)
                        {
                            // The value is formatted with a format string, parsed back as hex and
                            // cast to a 16-bit char, so only a single UTF-16 unit is stored for
                            // each code.
                            int unicode = (int)(baseValue + offset);
                            string hex = unicode.ToString(PdfNamedAction.DecryptString("", key));
                            double parsed = long.Parse(hex, NumberStyles.HexNumber);
                            char character = (char)(ushort)parsed;
                            if (!map.ContainsKey(code))
                            {
                                map.Add(code, character.ToString());
                            }
                            code++;
                            offset++;
                        }
                    }
                    else if (parts.Count > 2)
                    {
                        // With more than three tokens, the tokens after low and high are taken in
                        // order as the values for successive codes. A value token is consumed only
                        // when its code is newly added.
                        double code = long.Parse(parts[0], NumberStyles.HexNumber);
                        double high = long.Parse(parts[1], NumberStyles.HexNumber);
                        int targetIndex = 2;
                        while (code <= high)
                        {
                            if (!map.ContainsKey(code))
                            {
                                map.Add(code, PdfStringHelpers.DecodeHexUnicodeString(parts[targetIndex]));
                                targetIndex++;
                                // The loop stops early once the value tokens run out, even if high
                                // has not been reached.
                                if (targetIndex > parts.Count - 1)
                                {
                                    break;
                                }
                            }
                            code++;
                        }
                    }
                    else if (parts.Count == 2)
                    {
                        // A two-token line gives only low and high. Its values come from the lines
                        // that follow, and each token advances the code by one, whether or not it
                        // was added.
                        double code = long.Parse(parts[0], NumberStyles.HexNumber);
                        double high = long.Parse(parts[1], NumberStyles.HexNumber);
                        int nextLine = lineIndex + 1;
                        while (code <= high && nextLine < lines.Length)
                        {
                            foreach (string item in SplitTypeArguments(lines[nextLine]))
                            {
                                string value = PdfStringHelpers.DecodeHexUnicodeString(item);
                                if (!map.ContainsKey(code))
                                {
                                    map.Add(code, value);
                                }
                                code++;
                            }
                            nextLine++;
                        }
                        // Lines consumed as values are skipped. The outer loop's increment resumes
                        // at the first line that was not read.
                        lineIndex = nextLine - 1;
                    }
                }
            }
        }
        return map;
    }

    /// <summary>
    /// Returns a table whose keys are decimal code strings and whose values are names decoded by
    /// ByteTextParser.DecodeNameText. It returns an empty table when the dictionary or its array
    /// entry is missing.
    /// </summary>
    private Dictionary<string, string> ReadDictionaryEntries()
    {
        int key = 11;
        Dictionary<string, string> entries = new Dictionary<string, string>();
        PdfDictionary encoding = null;
        if (!documentContext.ContainsKey2(PdfNamedAction.DecryptString("", key)))
        {
            return entries;
        }

        // The dictionary may be stored directly or behind an indirect reference. Any other type
        // leaves encoding null.
        if (documentContext.GetItem(PdfNamedAction.DecryptString("", key)) is IndirectReference)
        {
            encoding = (documentContext.GetItem(PdfNamedAction.DecryptString("", key)) as IndirectReference).GetInnerObject() as PdfDictionary;
        }
        else if (documentContext.GetItem(PdfNamedAction.DecryptString("", key)) is PdfDictionary)
        {
            encoding = documentContext.GetItem(PdfNamedAction.DecryptString("", key)) as PdfDictionary;
        }

        if (encoding == null || !encoding.ContainsKey2(PdfNamedAction.DecryptString("", key)))
        {
            return entries;
        }

        PdfArray differences;
        if (encoding.GetItem(PdfNamedAction.DecryptString("", key)) is IndirectReference)
        {
            differences = (encoding.GetItem(PdfNamedAction.DecryptString("", key)) as IndirectReference).GetInnerObject() as PdfArray;
        }
        else
        {
            differences = encoding.GetItem(PdfNamedAction.DecryptString("", key)) as PdfArray;
        }

        // Codes start at 0, so names that come before the first number are numbered from zero.
        int code = 0;
        for (int index = 0; index < differences.GetCount(); index++)
        {
            // A number sets the code for the names that follow it. Each name takes the current
            // code, which then moves up by one. For example, [10 /a /b 20 /c] gives "10"→a, "11"→b
            // and "20"→c.
            if (differences.GetElement(index) is PdfNumber)
            {
                code = (differences.GetElement(index) as PdfNumber).GetIntValue();
            }
            else if (differences.GetElement(index) is PdfName)
            {
                string name = (differences.GetElement(index) as PdfName).GetName();
                // Dictionary.Add throws ArgumentException if a code repeats, for example when a
                // later number points back at codes already filled.
                entries.Add(code.ToString(), ByteTextParser.DecodeNameText(name));
                code++;
            }
        }
        return entries;
    }

    /// <summary>
    /// Fills the font tables only on the first call. Later calls find FontFileNames set and return
    /// without work.
    /// </summary>
    private void LoadInstalledFonts()
    {
        int key = 16;
        lock (SyncRoot)
        {
            // The null check is made inside the lock, so two concurrent first calls cannot both
            // build the table.
            if (FontFileNames == null)
            {
                InstalledFontCollection installedFonts = new InstalledFontCollection();
                int count = installedFonts.Families.Length;
                FontFileNames = new Dictionary<string, string>();
                for (int index = 0; index < count; index++)
                {
                    string familyName = installedFonts.Families[index].Name;
                    // The key is the family name with a substring removed, and the value is the
                    // full name. Two families that give the same key make Add throw. FamilyNames
                    // gets the trimmed name for each family.
                    FontFileNames.Add(familyName.Replace(PdfNamedAction.DecryptString("", key), ""), familyName);
                    FamilyNames.Add(familyName.Trim());
                }
            }
        }
    }
}
