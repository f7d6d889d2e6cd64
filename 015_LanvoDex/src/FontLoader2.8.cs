/*
 * Maps text from a PDF font into Unicode: character codes are turned into glyph names by the
 * font's encoding and then into Unicode values, and a Unicode map is read from a font resource
 * stream. ResolveEscapes and StripCharacter share the same name lookup through CMapRegistry, and
 * the encoding is resolved once and cached in currentEncoding. The rest are small string helpers
 * for line breaks, splitting, ampersand escaping and two-character slices. ParseCMap builds a
 * dictionary from numeric character code to replacement text, and for a code listed twice the
 * first mapping wins.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal partial class FontLoader2
{
    /// <summary>
    /// Converts each character by the kind of the cached encoding, and returns the input unchanged
    /// when no encoding can be resolved. A character whose lookup yields nothing usable is copied
    /// as it is, so the output is normally as long as the input. The exception is a lookup whose
    /// first value is 160: only a 32 in that array is appended as a space, so [160, 32] gives " "
    /// and [160] drops the character.
    /// </summary>
    private string ResolveEscapes(string A_0)
    {
        string text = string.Empty;
        if (this.currentEncoding == null)
        {
            this.currentEncoding = this.ResolveFontEncoding();
        }
        if (this.currentEncoding == null)
        {
            return A_0;
        }
        for (int i = 0; i < A_0.Length; i++)
        {
            string str = this.currentEncoding.GetName((int) A_0[i]);
            if (this.currentEncoding is NamedActionBatch)
            {
                text = text + A_0[i];
                continue;
            }
            // For this encoding, fonts not in KnownFonts use the dingbat code for the glyph name,
            // and only a positive code replaces the character.
            if ((this.currentEncoding is NameCodeTable) && !KnownFonts.Contains(this.FontName()))
            {
                int num2 = DingbatGlyphMap.GetInstance().GetCode(str);
                if (num2 > 0)
                {
                    text = text + (char) num2;
                }
                else
                {
                    text = text + A_0[i];
                }
                continue;
            }
            // This marker name is kept as the raw character, except for the two named-action
            // encodings, which go on to the registry lookup.
            if ((str == LanvoDex.Actions.PdfNamedAction.b("", 14)) && !(this.currentEncoding is NamedActionTable) && !(this.currentEncoding is NamedActionPairs))
            {
                text = text + A_0[i];
                continue;
            }
            int[] numArray = CMapRegistry.LookupCodes(str);
            if ((numArray == null) || (numArray.Length <= 0) || (numArray[0] == 0))
            {
                text = text + A_0[i];
                continue;
            }
            if (numArray[0] != 160)
            {
                text = text + (char) numArray[0];
                continue;
            }
            int[] numArray2 = numArray;
            for (int j = 0; j < numArray2.Length; j++)
            {
                int num5 = numArray2[j];
                if (num5 == 0x20)
                {
                    text = text + (char) num5;
                    break;
                }
            }
        }
        return text;
    }

    /// <summary>
    /// Converts a single character by its glyph name A_1 with the same rules as the registry step
    /// of ResolveEscapes, returning a string of zero or one characters.
    /// </summary>
    private string StripCharacter(char A_0, string A_1)
    {
        string text = string.Empty;
        int[] numArray = CMapRegistry.LookupCodes(A_1);
        if ((numArray == null) || (numArray.Length <= 0) || (numArray[0] == 0))
        {
            text = text + A_0;
            return text;
        }
        if (numArray[0] != 160)
        {
            text = text + (char) numArray[0];
            return text;
        }
        int[] numArray2 = numArray;
        for (int i = 0; i < numArray2.Length; i++)
        {
            int num3 = numArray2[i];
            if (num3 == 0x20)
            {
                text = text + (char) num3;
                break;
            }
        }
        return text;
    }

    /// <summary>
    /// Deletes every carriage return and line feed, so "a\r\nb" becomes "ab".
    /// </summary>
    internal string RemoveMarkers(string A_0)
    {
        A_0 = A_0.Replace("\r", "");
        A_0 = A_0.Replace("\n", "");
        return A_0;
    }

    /// <summary>
    /// Returns up to two characters from A_0 onward, and only the tail when the index is within the
    /// last two positions: for "abcde", index 1 gives "bc" and index 3 gives "de".
    /// </summary>
    private string SubstringPair(int A_0, string A_1)
    {
        if (A_0 >= (A_1.Length - 2))
        {
            return A_1.Substring(A_0);
        }
        return A_1.Substring(A_0, 2);
    }

    internal string PassThrough(string A_0)
    {
        return A_0;
    }

    /// <summary>
    /// Escapes ampersands so that the text can sit inside markup.
    /// </summary>
    internal string NormalizeDelimiters(string A_0)
    {
        if (A_0.Contains("&"))
        {
            A_0 = A_0.Replace("&", "&amp;");
        }
        if (A_0.Contains(">"))
        {
            A_0 = A_0.Replace(">", ">");
        }
        return A_0;
    }

    /// <summary>
    /// Splits A_0 around each occurrence of A_1 and returns null when A_1 is absent. A delimiter at
    /// the front becomes its own element, so "ab,cd" with "," gives ["ab", ",", "cd"]. A delimiter
    /// preceded by a backslash is folded into the piece before it, so "a\,b" gives ["a\,", "b"]. A
    /// non-empty remainder is added last.
    /// </summary>
    private string[] SplitEscaped(string A_0, string A_1)
    {
        int length = A_1.Length;
        int startIndex = A_0.IndexOf(A_1);
        if (startIndex >= 0)
        {
            List<string> list = new List<string>();
            while (startIndex >= 0)
            {
                if (startIndex != 0)
                {
                    if (A_0[startIndex - 1] == '\\')
                    {
                        // Moves the cut one character past the start of the escaped delimiter, so
                        // that piece keeps the first delimiter character.
                        startIndex++;
                    }
                    list.Add(A_0.Substring(0, startIndex));
                    A_0 = A_0.Substring(startIndex, A_0.Length - startIndex);
                    startIndex = A_0.IndexOf(A_1);
                    continue;
                }
                list.Add(A_0.Substring(startIndex, length));
                A_0 = A_0.Substring(length, A_0.Length - length);
                startIndex = A_0.IndexOf(A_1);
            }
            if (!string.IsNullOrEmpty(A_0))
            {
                list.Add(A_0);
            }
            return list.ToArray();
        }
        return null;
    }

    /// <summary>
    /// With A_1 false, only ampersand escaping is applied. With A_1 true, every "#x000A;" sequence
    /// is removed, so "a&amp;#x000A;b" becomes "a&amp;b".
    /// </summary>
    private string NormalizeText(string A_0, bool A_1)
    {
        string str = A_0;
        if (!A_1)
        {
            return this.NormalizeDelimiters(A_0);
        }
        if (str.Contains("&#x000A;"))
        {
            str = str.Replace("&#x000A;", "&#x000A;");
        }
        if (str.Contains("&#x000A;"))
        {
            str = str.Replace("&#x000A;", "&#x000A;");
        }
        if (str.Contains("#x000A;"))
        {
            str = str.Replace("#x000A;", "");
        }
        if (A_0.Contains("#x000A;"))
        {
            str = str.Replace("#x000A;", "");
        }
        return str;
    }

    /// <summary>
    /// Builds a map from character code to text out of the resource stream stored under a named
    /// key, and returns an empty map when that key or stream is missing. Codes are parsed as
    /// hexadecimal and stored as double keys.
    /// </summary>
    private Dictionary<double, string> ParseCMap()
    {
        Dictionary<double, string> dictionary = new Dictionary<double, string>();
        if (this.resources.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 10)))
        {
            IEnabledState cs = this.resources.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 10));
            PdfStream rss = null;
            if (cs is IndirectObjectEntry)
            {
                // An indirect entry is resolved to its stream first, and RaiseChanging is called
                // on it before it is read.
                rss = (cs as IndirectObjectEntry).GetOrCreateObject() as PdfStream;
                rss.RaiseChanging();
            }
            else
            {
                rss = cs as PdfStream;
            }
            if (rss == null)
            {
                return dictionary;
            }
            // Referenced objects are written before the bytes are read, and the bytes are decoded
            // as UTF-8 so that the markers can be found by string search.
            rss.WriteReferencedObjects();
            string str = Encoding.UTF8.GetString(rss.Bytes(), 0, rss.Bytes().Length);
            bool flag = false;
            bool flag2 = false;
            int startIndex = str.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 10));
            int num2 = str.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 10));
            int num3 = startIndex;
            int num4 = startIndex;
            int num5 = num2;
            // Each pass takes the text between a start marker and an end marker found from num3.
            // Pair sections are collected first. When no further pair section is found, num3 is
            // reset to the first marker, and range sections are then read until none remains. Once
            // flag is set, the pair search is skipped, and the loop ends when neither search finds
            // a section.
            while (startIndex >= 0)
            {
                if (!flag)
                {
                    num4 = str.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 10), num3);
                    if (num4 >= 0)
                    {
                        num5 = str.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 10), num4);
                        num3 = num5;
                        flag2 = true;
                    }
                    else
                    {
                        flag2 = false;
                        num4 = startIndex;
                        num3 = startIndex;
                        num5 = num2;
                    }
                }
                if (!flag2)
                {
                    int num6 = str.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 10), num3);
                    if (num6 >= 0)
                    {
                        int num7 = str.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 10), num3 + 5);
                        num4 = num6;
                        num5 = num7;
                        num3 = num5;
                        flag = true;
                    }
                    else
                    {
                        flag = false;
                    }
                }
                if (!flag2 && !flag)
                {
                    break;
                }
                string str2 = str.Substring(num4, num5 - num4);
                string[] strArray = str2.Split(new char[] { '\n', '\r' });
                // Pair mode: lines with fewer than two tokens are skipped. A section with no line
                // breaks holds alternating code and value tokens, while otherwise each line gives
                // one code and one hex-encoded value.
                if (flag2)
                {
                    for (int i = 0; i < strArray.Length; i++)
                    {
                        List<string> list = this.SplitGenericArguments(strArray[i]);
                        if (list.Count <= 1)
                        {
                            continue;
                        }
                        if (strArray.Length <= 1)
                        {
                            int count = list.Count;
                            for (int j = 0; j < count; j += 2)
                            {
                                string item = PathHelper.DecodeHexChunks(list[j + 1]);
                                double key = long.Parse(list[j], NumberStyles.HexNumber);
                                if (!dictionary.ContainsKey(key))
                                {
                                    dictionary[key] = item;
                                }
                            }
                        }
                        else
                        {
                            string item = PathHelper.DecodeHexChunks(list[1]);
                            double key = long.Parse(list[0], NumberStyles.HexNumber);
                            if (!dictionary.ContainsKey(key))
                            {
                                dictionary[key] = item;
                            }
                        }
                    }
                }
                else
                {
                    for (int index = 0; index < strArray.Length; index++)
                    {
                        List<string> list = this.SplitGenericArguments(strArray[index]);
                        // A start, end and base triple maps each code in the range to a value that
                        // rises from the base. For example, 10, 12 and 41 map codes 0x10 to 0x12
                        // to values 0x41, 0x42 and 0x43 before formatting. The span is capped at
                        // 65535 above the start.
                        if (list.Count == 3)
                        {
                            double num7 = long.Parse(list[0], NumberStyles.HexNumber);
                            double num8 = long.Parse(list[1], NumberStyles.HexNumber);
                            if ((num8 - num7) > char.MaxValue)
                            {
                                num8 = num7 + char.MaxValue;
                            }
                            string s = list[2];
                            double num9 = Convert.ToInt64(s, 0x10);
                            for (double key = num7; key <= num8; key++)
                            {
                                double num10 = num9 + (key - num7);
                                int num11 = (int) num10;
                                // The value is formatted with the marker format string, read back
                                // as hex and cut to 16 bits to form one character.
                                string str6 = num11.ToString(LanvoDex.Actions.PdfNamedAction.b("", 10));
                                double num12 = long.Parse(str6, NumberStyles.HexNumber);
                                char ch = (char) ((ushort) num12);
                                if (!dictionary.ContainsKey(key))
                                {
                                    dictionary.Add(key, ch.ToString());
                                }
                            }
                        }
                        else if (list.Count > 2)
                        {
                            double num7 = long.Parse(list[0], NumberStyles.HexNumber);
                            double num8 = long.Parse(list[1], NumberStyles.HexNumber);
                            int num6 = 2;
                            for (double key = num7; key <= num8; key++)
                            {
                                if (!dictionary.ContainsKey(key))
                                {
                                    dictionary.Add(key, PathHelper.DecodeHexChunks(list[num6]));
                                    num6++;
                                    if (num6 > (list.Count - 1))
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        else if (list.Count == 2)
                        {
                            double key = long.Parse(list[0], NumberStyles.HexNumber);
                            double num8 = long.Parse(list[1], NumberStyles.HexNumber);
                            int next = index + 1;
                            while ((key <= num8) && (next < strArray.Length))
                            {
                                foreach (string code in this.SplitGenericArguments(strArray[next]))
                                {
                                    string item = PathHelper.DecodeHexChunks(code);
                                    if (!dictionary.ContainsKey(key))
                                    {
                                        dictionary.Add(key, item);
                                    }
                                    key++;
                                }
                                next++;
                            }
                            index = next - 1;
                        }
                    }
                }
            }
        }
        return dictionary;
    }
}
