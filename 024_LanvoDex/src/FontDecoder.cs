/*
 * Turns PDF text-show operands (parenthesised literal strings, angle-bracket hex strings, or
 * bracketed arrays of both) into text, using the data in one font dictionary. DecodeText and
 * SplitSegments pull each string piece out of the operand and turn it into raw character codes
 * through DecodeLiteral or DecodeHex. Those codes then pass through a code-to-text map parsed from
 * a stream in the font (ReadToUnicodeMap) or a code-to-name map built from an array of numbers and
 * names (ReadDifferencesMap). The maps, family and style are each read on first property access
 * and cached in fields, so later calls reuse them. ResolveText lets a caller supply maps for a
 * font whose own maps come out empty, and a static name table is built once and shared by all
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;

/// <summary>
/// Wraps one font dictionary and the data derived from it. The parameterless constructor leaves
/// fontDictionary null, and every method that reads the font dereferences that field.
/// </summary>
internal class FontDecoder
{
    private const string MissingGlyph = "?";

    /// <summary>
    /// Null means the family has not been read yet. An empty string from ReadFontFamily is cached
    /// like any other value and is not read again.
    /// </summary>
    private string fontFamily;
    /// <summary>
    /// Regular doubles as the "not yet read" marker, so a font whose style really is Regular is
    /// parsed again on every Style access.
    /// </summary>
    private FontStyle fontStyle;
    /// <summary>
    /// Null when the constructor was given anything that is not a PdfDictionary. A PdfReference is
    /// not resolved here.
    /// </summary>
    private PdfDictionary fontDictionary;
    /// <summary>
    /// Keys are character codes stored as double. Values are the text for that code, which may be
    /// more than one character after a multi-character target is parsed.
    /// </summary>
    private Dictionary<double, string> charMap;
    /// <summary>
    /// Keys are decimal code strings such as "65". Values are glyph names already passed through
    /// ResolveStandardName.
    /// </summary>
    private Dictionary<string, string> nameMap;
    /// <summary>
    /// Shared by all instances and filled on the first ResolveStandardName call.
    /// </summary>
    private static Dictionary<string, string> standardNames;

    public FontDecoder()
    {
    }

    /// <summary>
    /// Uses an as-cast, so a reference or any non-dictionary object leaves fontDictionary null
    /// instead of throwing here.
    /// </summary>
    public FontDecoder(PdfObject2 font)
    {
        fontDictionary = font as PdfDictionary;
    }

    /// <summary>
    /// Computed once from the font's name entry by ReadFontFamily, then served from the field.
    /// </summary>
    public string FontFamily
    {
        get
        {
            if (fontFamily == null)
            {
                fontFamily = ReadFontFamily();
            }
            return fontFamily;
        }
    }

    /// <summary>
    /// Read lazily; see the note on fontStyle about Regular being re-read.
    /// </summary>
    public FontStyle Style
    {
        get
        {
            if (fontStyle == FontStyle.Regular)
            {
                fontStyle = ReadFontStyle();
            }
            return fontStyle;
        }
    }

    /// <summary>
    /// The getter parses the font's map stream only while the field is null. Assigning null through
    /// the setter makes the next read parse the font again.
    /// </summary>
    internal Dictionary<double, string> CharMap
    {
        get
        {
            if (charMap == null)
            {
                charMap = ReadToUnicodeMap();
            }
            return charMap;
        }
        set
        {
            charMap = value;
        }
    }

    /// <summary>
    /// Like CharMap, this is built from the font only while the field is null, so an assigned map,
    /// even an empty one, is kept.
    /// </summary>
    internal Dictionary<string, string> NameMap
    {
        get
        {
            if (nameMap == null)
            {
                nameMap = ReadDifferencesMap();
            }
            return nameMap;
        }
        set
        {
            nameMap = value;
        }
    }

    /// <summary>
    /// Exposes the wrapped dictionary, which is null when the object was not built from a
    /// PdfDictionary.
    /// </summary>
    internal PdfDictionary Host
    {
        get
        {
            return fontDictionary;
        }
    }

    /// <summary>
    /// Decodes one operand, chosen by its first character: '(' literal, '&lt;' hex, '[' array. The
    /// operand must be non-empty, because remaining[0] throws on an empty string, and its closing
    /// delimiter is assumed to be the last character, which Length - 2 drops. Any other first
    /// character leaves the result empty, but it still goes through the map step. For example,
    /// "(abc)" becomes "abc" before mapping.
    /// </summary>
    public string DecodeText(string text)
    {
        string result = string.Empty;
        string remaining = text;
        char first = remaining[0];

        if (first == '(')
        {
            // Strips the opening '(' and the final character, e.g. "(Hi)" gives "Hi".
            remaining = remaining.Substring(1, remaining.Length - 2);
            result = DecodeLiteral(remaining);
        }
        else if (first == '<')
        {
            string hex = remaining.Substring(1, remaining.Length - 2);
            result = DecodeHex(hex);
        }
        else if (first == '[')
        {
            // Array items are read left to right, and anything outside the item delimiters, such
            // as spacing numbers, is skipped. Trace for "[(A)-120(B)]": the inner text
            // "(A)-120(B)" yields "A", the remainder becomes "-120(B)", that yields "B", and the
            // remainder becomes empty, so the result is "AB".
            remaining = remaining.Substring(1, remaining.Length - 2);
            while (remaining.Length > 0)
            {
                bool isHex = false;
                // The '(' search spans the whole remainder, so a literal item is taken whenever
                // one remains anywhere in it.
                int start = remaining.IndexOf('(');
                int end = remaining.IndexOf(')');
                if (start >= 0)
                {
                    // Steps past a ')' preceded by a backslash as long as a later ')' exists, so
                    // "(a\)b)" ends at the second ')'. Only one preceding backslash is checked.
                    while (end > 0 && remaining[end - 1] == '\\' && remaining.IndexOf(')', end + 1) >= 0)
                    {
                        end = remaining.IndexOf(')', end + 1);
                    }
                }
                else
                {
                    // Hex items are looked for only once no '(' remains in the remainder.
                    start = remaining.IndexOf('<');
                    end = remaining.IndexOf('>');
                    if (start < 0)
                    {
                        break;
                    }
                    isHex = true;
                }

                // Takes the text between the delimiters, without the delimiters themselves.
                string part = remaining.Substring(start + 1, end - start - 1);
                if (isHex)
                {
                    result += DecodeHex(part);
                }
                else
                {
                    result += DecodeLiteral(part);
                }
                // Drops everything up to and including the closing delimiter before the next item
                // is searched.
                remaining = remaining.Substring(end + 1, remaining.Length - end - 1);
            }
        }

        // CharMap wins over NameMap here. Reading either property for the first time triggers the
        // lazy parse of the font.
        if (CharMap != null && CharMap.Count > 0)
        {
            result = MapThroughCharMap(result);
        }
        else if (NameMap != null && NameMap.Count > 0)
        {
            result = MapThroughNameMap(result);
        }

        // When the font has the checked entry holding the compared name and both maps came out
        // empty, the decoded characters are treated as bytes. Each character's low byte is kept,
        // because (byte) truncates anything above 0xFF, and the bytes are read pairwise as
        // big-endian UTF-16, so the characters 0x00, 0x41 become "A".
        if (fontDictionary.kla(PdfNamedAction.b("", 15))
            && CharMap.Count == 0
            && NameMap.Count == 0
            && fontDictionary.kkq(PdfNamedAction.b("", 15)) is PdfName
            && (fontDictionary.kkq(PdfNamedAction.b("", 15)) as PdfName).aefj() == PdfNamedAction.b("", 15))
        {
            // Escape sequences are resolved before packing, so a backslash pair turns into its
            // single character and not into two bytes.
            string escaped = ReplaceEscapes(result);
            List<byte> bytes = new List<byte>();
            foreach (char ch in escaped)
            {
                bytes.Add((byte)ch);
            }
            result = Encoding.BigEndianUnicode.GetString(bytes.ToArray());
        }
        return result;
    }

    /// <summary>
    /// Supplies fallback maps. Reading CharMap and NameMap first makes the font parse its own maps,
    /// so the caller's maps replace only those that come out empty or null. The replacement stays
    /// on the instance and is used by later calls too.
    /// </summary>
    public string ResolveText(string text, Dictionary<double, string> charMap, Dictionary<string, string> nameMap)
    {
        if (CharMap == null || CharMap.Count == 0)
        {
            CharMap = charMap;
        }
        if (NameMap == null || NameMap.Count == 0)
        {
            NameMap = nameMap;
        }
        return DecodeText(text);
    }

    /// <summary>
    /// Splits an array operand into display pieces. Text between items, such as a spacing number,
    /// is kept raw as its own entry. Each decoded item is mapped and gets a suffix appended. For
    /// "[(A)-120(B)]" the list is "A"+suffix, "-120", "B"+suffix. For literal or hex operands the
    /// returned list stays empty, and any exception yields null.
    /// </summary>
    public List<string> SplitSegments(string text)
    {
        List<string> segments;
        try
        {
            string result = string.Empty;
            string remaining = text;
            List<string> parts = new List<string>();
            char first = remaining[0];
            string part;

            if (first == '(')
            {
                remaining = remaining.Substring(1, remaining.Length - 2);
                result = DecodeLiteral(remaining);
                // For a literal operand whose font entry is the compared name, the bytes are
                // reinterpreted as big-endian UTF-16, as in DecodeText, but without first checking
                // that the maps are empty.
                if (fontDictionary.kla(PdfNamedAction.b("", 0))
                    && fontDictionary.kkq(PdfNamedAction.b("", 0)) is PdfName
                    && (fontDictionary.kkq(PdfNamedAction.b("", 0)) as PdfName).aefj() == PdfNamedAction.b("", 0))
                {
                    string escaped = ReplaceEscapes(result);
                    List<byte> bytes = new List<byte>();
                    foreach (char ch in escaped)
                    {
                        bytes.Add((byte)ch);
                    }
                    result = Encoding.BigEndianUnicode.GetString(bytes.ToArray());
                }
            }
            else if (first == '<')
            {
                string hex = remaining.Substring(1, remaining.Length - 2);
                result = DecodeHex(hex);
            }
            else if (first == '[')
            {
                remaining = remaining.Substring(1, remaining.Length - 2);
                while (remaining.Length > 0)
                {
                    bool isHex = false;
                    int start = remaining.IndexOf('(');
                    int end = remaining.IndexOf(')');
                    // As in DecodeText, hex items are considered only when no '(' is left in the
                    // remainder.
                    if (start < 0)
                    {
                        start = remaining.IndexOf('<');
                        end = remaining.IndexOf('>');
                        if (start < 0)
                        {
                            break;
                        }
                        isHex = true;
                    }

                    // An item with no closing delimiter ends the scan, and the unparsed rest is
                    // added as one raw segment.
                    if (end < 0)
                    {
                        part = remaining;
                        parts.Add(part);
                        break;
                    }

                    while (end > 0 && remaining[end - 1] == '\\' && remaining.IndexOf(')', end + 1) >= 0)
                    {
                        end = remaining.IndexOf(')', end + 1);
                    }

                    // A non-zero start means text precedes the item. That text is kept as its own
                    // segment so spacing values are not lost.
                    if (start != 0)
                    {
                        part = remaining.Substring(0, start);
                        parts.Add(part);
                    }

                    string inner = remaining.Substring(start + 1, end - start - 1);
                    if (isHex)
                    {
                        part = DecodeHex(inner);
                        result += part;
                    }
                    else
                    {
                        part = DecodeLiteral(inner);
                        result += part;
                    }

                    // The order here is NameMap before CharMap, the reverse of DecodeText. With
                    // neither map, only escapes are resolved.
                    if (NameMap != null && NameMap.Count > 0)
                    {
                        part = MapThroughNameMap(part);
                    }
                    else if (CharMap != null && CharMap.Count > 0)
                    {
                        part = MapThroughCharMap(part);
                    }
                    else
                    {
                        part = ReplaceEscapes(part);
                    }

                    part += PdfNamedAction.b("", 0);
                    parts.Add(part);
                    // Advances past the closing delimiter, just as DecodeText does.
                    remaining = remaining.Substring(end + 1, remaining.Length - end - 1);
                }
            }

            if (NameMap != null && NameMap.Count > 0)
            {
                result = MapThroughNameMap(result);
            }
            else if (CharMap != null && CharMap.Count > 0)
            {
                result = MapThroughCharMap(result);
            }
            segments = parts;
        }
        catch (Exception)
        {
            segments = null;
        }
        return segments;
    }

    /// <summary>
    /// Replaces octal escapes with decoded characters. Each pass finds the next backslash after the
    /// previous index, reads up to three following characters as octal digits, and swaps the
    /// backslash and digits for the mapped character. Example: "\101" gives digits "101", octal 65,
    /// so 'A', which goes through CharMap, else NameMap, else the Windows-1252 byte 65. When no
    /// backslash remains, NUL characters are searched instead with a two-digit width.
    /// </summary>
    private string DecodeLiteral(string text)
    {
        string result = text;
        Dictionary<double, string> loadedMap = CharMap;
        int index = -1;
        int length = 3;

        while (result.Contains(PdfNamedAction.b("", 4)) || result.Contains(PdfNamedAction.b("", 4)))
        {
            string digits = string.Empty;
            // The search always starts after the last index, so an escape that is skipped is not
            // examined again.
            if (result.IndexOf('\\', index + 1) >= 0)
            {
                index = result.IndexOf('\\', index + 1);
            }
            else
            {
                index = result.IndexOf('\0', index + 1);
                if (index < 0)
                {
                    return result;
                }
                length = 2;
            }

            // Collects digit characters. A digit of 8 or 9 is not added but still counts toward
            // the width. A non-digit clears the digits and stops, and running past the end of the
            // string clears them too.
            for (int position = index + 1; position <= index + length; position++)
            {
                if (position >= result.Length)
                {
                    digits = string.Empty;
                    continue;
                }
                int digit = 0;
                char ch = result[position];
                if (!int.TryParse(ch.ToString(), out digit))
                {
                    digits = string.Empty;
                    break;
                }
                if (digit < 8)
                {
                    digits += result[position];
                }
            }

            // With no usable digits, this escape is left in place and the loop moves on to the
            // next one.
            if (digits == string.Empty)
            {
                continue;
            }

            // Parses the digits as base 8, e.g. "012" gives 10.
            int code = (int)Convert.ToUInt64(digits, 8);
            char decoded = (char)code;
            string replacement;
            if (CharMap != null && CharMap.Count > 0)
            {
                replacement = MapThroughCharMap(decoded.ToString());
            }
            else if (NameMap != null && NameMap.Count > 0)
            {
                replacement = MapThroughNameMap(decoded.ToString());
            }
            else
            {
                Encoding encoding = Encoding.GetEncoding(1252);
                // Only codes up to 255 fit. For "\777", which is 511, Convert.ToByte throws an
                // OverflowException.
                replacement = encoding.GetString(new byte[] { Convert.ToByte(code) });
            }
            // Removes the backslash and the full width of digit positions, even if fewer digits
            // were collected, then inserts the replacement at the same spot.
            result = result.Remove(index, length + 1);
            result = result.Insert(index, replacement);
        }
        return result;
    }

    /// <summary>
    /// Decodes a hex string. Separators are removed first, then four hex digits make one character
    /// while the remaining length is a multiple of four. After that, two digits per character are
    /// used for the rest. So "4142" gives the single character U+4142, not "AB", while "414243"
    /// (length 6) gives 'A', 'B', 'C'. An odd digit count leaves one digit at the end, and
    /// Substring(0, 2) throws on it.
    /// </summary>
    private string DecodeHex(string hex)
    {
        string result = string.Empty;
        int width = 4;
        hex = RemoveSeparators(hex);
        string original = hex;
        string decoded = null;

        while (hex.Length > 0)
        {
            // Once width drops to 2 it never returns to 4 within this call.
            if (hex.Length % 4 != 0)
            {
                width = 2;
            }
            string chunk = hex.Substring(0, width);
            int code = (int)long.Parse(chunk, NumberStyles.HexNumber);
            result = result + (char)code;
            hex = hex.Substring(width, hex.Length - width);
            decoded = result;
        }

        // When the decoded text contains the compared string, the whole original hex is reparsed
        // as one int. Its little-endian bytes are decoded with code page 1251 and only the first
        // character is kept. "C0" gives bytes C0 00 00 00, so the result is the code-page-1251
        // character for 0xC0. More than eight hex digits overflow int.Parse.
        if (decoded != null && (decoded.Contains(PdfNamedAction.b("", 3)) || decoded.Contains(PdfNamedAction.b("", 3))))
        {
            result = string.Empty;
            int value = int.Parse(original, NumberStyles.HexNumber);
            byte[] bytes = BitConverter.GetBytes(value);
            hex = Encoding.GetEncoding(1251).GetString(bytes);
            hex = hex.Remove(1);
            result += hex;
        }
        return result;
    }

    /// <summary>
    /// Derives a family name from the font's name entry. A prefix up to the first '+' is dropped,
    /// and a suffix after the first '-' or ',' is cut off. With the visible split characters,
    /// "XYZ+Face-Bold" would become "Face-Bold" and then "Face". A missing entry gives an empty
    /// string.
    /// </summary>
    private string ReadFontFamily()
    {
        string family = string.Empty;
        if (!fontDictionary.kla(PdfNamedAction.b("", 12)))
        {
            return family;
        }

        // A value that is not a PdfName makes baseFont null, and the next line then throws.
        PdfName baseFont = fontDictionary.kkq(PdfNamedAction.b("", 12)) as PdfName;
        if (baseFont.aefj().Contains(PdfNamedAction.b("", 12)))
        {
            // Split('+')[1] keeps only the piece after the first '+', and it throws
            // IndexOutOfRangeException if the name has no '+'.
            family = baseFont.aefj().Split(new char[] { '+' })[1];
        }
        else
        {
            family = baseFont.aefj();
        }

        if (family.Contains(PdfNamedAction.b("", 12)))
        {
            // Keeps only the text before the first '-', e.g. "Face-Bold" gives "Face".
            family = family.Split(new char[] { '-' })[0];
        }
        else if (family.Contains(PdfNamedAction.b("", 12)))
        {
            family = family.Split(new char[] { ',' })[0];
        }

        if (family.Contains(PdfNamedAction.b("", 12)))
        {
            family = family.Replace(PdfNamedAction.b("", 12), "");
        }
        return family;
    }

    /// <summary>
    /// Reads the style from the part of the font name after a '-' or ','. That part is compared
    /// against pairs of names to pick Italic, Bold, or both. An absent entry, a name without either
    /// marker, or an unmatched suffix all give Regular.
    /// </summary>
    private FontStyle ReadFontStyle()
    {
        FontStyle style = FontStyle.Regular;
        if (!fontDictionary.kla(PdfNamedAction.b("", 8)))
        {
            return style;
        }

        PdfName baseFont = fontDictionary.kkq(PdfNamedAction.b("", 8)) as PdfName;
        if (!baseFont.aefj().Contains(PdfNamedAction.b("", 8)) && !baseFont.aefj().Contains(PdfNamedAction.b("", 8)))
        {
            return style;
        }

        string suffix = string.Empty;
        if (baseFont.aefj().Contains(PdfNamedAction.b("", 8)))
        {
            // Index 1 is the second piece only, so "A-B-C" yields "B", and the rest is ignored.
            suffix = baseFont.aefj().Split(new char[] { '-' })[1];
        }
        else if (baseFont.aefj().Contains(PdfNamedAction.b("", 8)))
        {
            suffix = baseFont.aefj().Split(new char[] { ',' })[1];
        }

        if (suffix == PdfNamedAction.b("", 8) || suffix == PdfNamedAction.b("", 8))
        {
            style = FontStyle.Italic;
        }
        else if (suffix == PdfNamedAction.b("", 8) || suffix == PdfNamedAction.b("", 8))
        {
            style = FontStyle.Bold;
        }
        else if (suffix == PdfNamedAction.b("", 8) || suffix == PdfNamedAction.b("", 8))
        {
            style = FontStyle.Bold | FontStyle.Italic;
        }
        return style;
    }

    /// <summary>
    /// Fetches the value under key from a dictionary, or from a reference that ambg resolves to a
    /// dictionary. It returns null when the resolved object is not a dictionary or lacks the key. A
    /// source that is neither a dictionary nor a reference makes the as-cast null, and ambg then
    /// throws.
    /// </summary>
    internal PdfObject2 LookupObject(PdfObject2 source, string key)
    {
        PdfDictionary dictionary = source as PdfDictionary;
        if (dictionary == null)
        {
            dictionary = (source as PdfReference).ambg() as PdfDictionary;
        }
        if (dictionary == null)
        {
            return null;
        }
        if (!dictionary.kla(key))
        {
            return null;
        }
        return dictionary.kkq(key);
    }

    /// <summary>
    /// Returns the text of a PdfName or PdfString value under key, or null for an absent key or any
    /// other value type. Unlike LookupObject, a reference that does not resolve to a dictionary is
    /// not caught before kla is called.
    /// </summary>
    internal string LookupValue(PdfObject2 source, string key)
    {
        PdfDictionary dictionary = source as PdfDictionary;
        if (dictionary == null)
        {
            dictionary = (source as PdfReference).ambg() as PdfDictionary;
        }
        if (!dictionary.kla(key))
        {
            return null;
        }
        PdfObject2 value = dictionary.kkq(key);
        if (value is PdfName)
        {
            return (value as PdfName).aefj();
        }
        if (value is PdfString)
        {
            return (value as PdfString).GetValue();
        }
        return null;
    }

    /// <summary>
    /// Decides from the font's type value, compared against several names in order, whether a
    /// related entry is present. Two branches go through the array of descendant fonts, taking only
    /// element 0, and then its descriptor, where they try up to three keys for a file entry. The
    /// other branches read a descriptor directly from the font and test one or two keys. A value
    /// matching no name returns false.
    /// </summary>
    internal bool HasEntry()
    {
        bool found = false;
        string subtype = LookupValue(fontDictionary, PdfNamedAction.b("", 14));
        // An empty first lookup is retried with a second key before the comparisons.
        if (string.IsNullOrEmpty(subtype))
        {
            subtype = LookupValue(fontDictionary, PdfNamedAction.b("", 14));
        }

        if (subtype == PdfNamedAction.b("", 14))
        {
            PdfObject2 descendants = fontDictionary.kkz()[new PdfName(PdfNamedAction.b("", 14))];
            // Array and dictionary entries may be indirect, so each step resolves a PdfReference
            // through ambg before casting.
            if (descendants is PdfReference)
            {
                descendants = (descendants as PdfReference).ambg();
            }
            PdfArray descendantArray = descendants as PdfArray;
            PdfObject2 descendant = descendantArray.GetAt(0);
            if (descendant is PdfReference)
            {
                descendant = (descendant as PdfReference).ambg();
            }
            PdfDictionary descendantFont = descendant as PdfDictionary;
            PdfObject2 descriptorObject = descendantFont.kkz()[new PdfName(PdfNamedAction.b("", 14))];
            if (descriptorObject is PdfReference)
            {
                descriptorObject = (descriptorObject as PdfReference).ambg();
            }
            PdfDictionary descriptor = descriptorObject as PdfDictionary;
            PdfObject2 fontFile = LookupObject(descriptor, PdfNamedAction.b("", 14));
            // The file lookups fall through in order, and the first non-null result ends the
            // search.
            if (fontFile == null)
            {
                fontFile = LookupObject(descriptor, PdfNamedAction.b("", 14));
            }
            if (fontFile == null)
            {
                fontFile = LookupObject(descriptor, PdfNamedAction.b("", 14));
            }
            found = fontFile != null;
        }
        else if (subtype == PdfNamedAction.b("", 14))
        {
            // Returns false early when the font has no descriptor, so the casts below never see a
            // missing descriptor in these branches.
            PdfObject2 descriptorObject = LookupObject(fontDictionary, PdfNamedAction.b("", 14));
            if (descriptorObject == null)
            {
                return false;
            }
            if (descriptorObject is PdfReference)
            {
                descriptorObject = (descriptorObject as PdfReference).ambg();
            }
            PdfDictionary descriptor = descriptorObject as PdfDictionary;
            string firstKey = PdfNamedAction.b("", 14);
            string secondKey = PdfNamedAction.b("", 14);
            if (descriptor.kkp(new PdfName(firstKey)))
            {
                PdfObject2 entry = descriptor.kkz()[new PdfName(firstKey)];
                found = entry != null;
            }
            else if (descriptor.kkp(new PdfName(secondKey)))
            {
                PdfObject2 entry = descriptor.kkz()[new PdfName(secondKey)];
                found = entry == null;
            }
            else
            {
                found = false;
            }
        }
        else if (subtype == PdfNamedAction.b("", 14))
        {
            PdfObject2 descriptorObject = LookupObject(fontDictionary, PdfNamedAction.b("", 14));
            if (descriptorObject == null)
            {
                return false;
            }
            if (descriptorObject is PdfReference)
            {
                descriptorObject = (descriptorObject as PdfReference).ambg();
            }
            PdfDictionary descriptor = descriptorObject as PdfDictionary;
            string key = PdfNamedAction.b("", 14);
            if (descriptor.kkp(new PdfName(key)))
            {
                PdfObject2 entry = descriptor.kkz()[new PdfName(key)];
                found = entry != null;
            }
        }
        else if (subtype == PdfNamedAction.b("", 14))
        {
            PdfObject2 descriptorObject = LookupObject(fontDictionary, PdfNamedAction.b("", 14));
            if (descriptorObject == null)
            {
                return false;
            }
            if (descriptorObject is PdfReference)
            {
                descriptorObject = (descriptorObject as PdfReference).ambg();
            }
            PdfDictionary descriptor = descriptorObject as PdfDictionary;
            string key = PdfNamedAction.b("", 14);
            if (descriptor.kkp(new PdfName(key)))
            {
                PdfObject2 entry = descriptor.kkz()[new PdfName(key)];
                found = entry == null;
            }
            else
            {
                found = false;
            }
        }
        else if (subtype == PdfNamedAction.b("", 14))
        {
            PdfObject2 descriptorObject = LookupObject(fontDictionary, PdfNamedAction.b("", 14));
            if (descriptorObject == null)
            {
                return false;
            }
            if (descriptorObject is PdfReference)
            {
                descriptorObject = (descriptorObject as PdfReference).ambg();
            }
            PdfDictionary descriptor = descriptorObject as PdfDictionary;
            string key = PdfNamedAction.b("", 14);
            if (descriptor.kkp(new PdfName(key)))
            {
                PdfObject2 entry = descriptor.kkz()[new PdfName(key)];
                found = entry != null;
            }
        }
        else if (subtype == PdfNamedAction.b("", 14))
        {
            PdfObject2 descendants = fontDictionary.kkz()[new PdfName(PdfNamedAction.b("", 14))];
            if (descendants is PdfReference)
            {
                descendants = (descendants as PdfReference).ambg();
            }
            PdfArray descendantArray = descendants as PdfArray;
            PdfObject2 descendant = descendantArray.GetAt(0);
            if (descendant is PdfReference)
            {
                descendant = (descendant as PdfReference).ambg();
            }
            PdfDictionary descendantFont = descendant as PdfDictionary;
            PdfObject2 descriptorObject = descendantFont.kkz()[new PdfName(PdfNamedAction.b("", 14))];
            if (descriptorObject is PdfReference)
            {
                descriptorObject = (descriptorObject as PdfReference).ambg();
            }
            PdfDictionary descriptor = descriptorObject as PdfDictionary;
            PdfObject2 fontFile = LookupObject(descriptor, PdfNamedAction.b("", 14));
            if (fontFile == null)
            {
                fontFile = LookupObject(descriptor, PdfNamedAction.b("", 14));
            }
            if (fontFile == null)
            {
                fontFile = LookupObject(descriptor, PdfNamedAction.b("", 14));
            }
            found = fontFile != null;
        }
        return found;
    }

    /// <summary>
    /// Parses a character-map stream into code-to-text entries. It reads the stream entry (direct
    /// or by reference), calls thp on the stream, then decodes the thl bytes as UTF-8. Single-entry
    /// blocks are processed first, all of them. The range search then restarts from the first
    /// single-entry block's position, and the method returns when neither kind of block is found.
    /// An entry that is not a stream gives an empty map.
    /// </summary>
    private Dictionary<double, string> ReadToUnicodeMap()
    {
        Dictionary<double, string> map = new Dictionary<double, string>();
        if (!fontDictionary.kla(PdfNamedAction.b("", 14)))
        {
            return map;
        }

        PdfObject2 entry = fontDictionary.kkq(PdfNamedAction.b("", 14));
        PdfStream stream;
        if (entry is PdfReference)
        {
            stream = (entry as PdfReference).ambg() as PdfStream;
        }
        else
        {
            stream = entry as PdfStream;
        }
        if (stream == null)
        {
            return map;
        }

        stream.thp();
        string content = Encoding.UTF8.GetString(stream.thl(), 0, stream.thl().Length);
        bool inRange = false;
        bool inChar = false;
        // These first positions are the restart point used when the single-entry search runs out.
        int firstChar = content.IndexOf(PdfNamedAction.b("", 14));
        int firstEnd = content.IndexOf(PdfNamedAction.b("", 14));
        int position = firstChar;
        int start = firstChar;
        int end = firstEnd;

        while (true)
        {
            // Once a range block has been found, inRange stays true and single-entry blocks are
            // never searched again.
            if (!inRange)
            {
                start = content.IndexOf(PdfNamedAction.b("", 14), position);
                if (start >= 0)
                {
                    end = content.IndexOf(PdfNamedAction.b("", 14), start);
                    position = end;
                    inChar = true;
                }
                else
                {
                    // No more single-entry blocks, so the position is reset and range blocks are
                    // searched from the start of the first single-entry block.
                    inChar = false;
                    start = firstChar;
                    position = firstChar;
                    end = firstEnd;
                }
            }

            if (!inChar)
            {
                int rangeStart = content.IndexOf(PdfNamedAction.b("", 14), position);
                if (rangeStart >= 0)
                {
                    // The end marker is searched from five characters past the current position,
                    // not from the block start.
                    int rangeEnd = content.IndexOf(PdfNamedAction.b("", 14), position + 5);
                    start = rangeStart;
                    end = rangeEnd;
                    position = end;
                    inRange = true;
                }
                else
                {
                    inRange = false;
                }
            }

            // Neither kind of block is left, which is the only exit from the loop.
            if (!inChar && !inRange)
            {
                return map;
            }

            string block = content.Substring(start, end - start);
            List<string> tokens = new List<string>();

            if (inChar)
            {
                // Each line is tokenized on its own, so an entry must keep its hex tokens on one
                // line.
                string[] lines = block.Split(new char[] { '\n', '\r' });
                for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
                {
                    tokens = ParseHexTokens(lines[lineIndex]);
                    // Lines with fewer than two hex tokens, such as block headers, are skipped.
                    if (tokens.Count <= 1)
                    {
                        continue;
                    }

                    // A target of up to four digits is one character. An earlier entry for the
                    // same code wins because of the ContainsKey check.
                    if (tokens[1].Length <= 4)
                    {
                        if (!map.ContainsKey((double)long.Parse(tokens[0], NumberStyles.HexNumber)))
                        {
                            char mapped = (char)long.Parse(tokens[1], NumberStyles.HexNumber);
                            map.Add((double)long.Parse(tokens[0], NumberStyles.HexNumber), mapped.ToString());
                        }
                    }
                    else
                    {
                        // Longer targets are split into four-digit groups, e.g. "00660069" gives
                        // 'f' then 'i', so "fi". Leftover digits beyond a multiple of four are
                        // dropped. Dictionary.Add throws if the code already has an entry.
                        string hex = tokens[1];
                        hex = hex.Replace(PdfNamedAction.b("", 14), "");
                        string text = "";
                        int count = hex.Length / 4;
                        for (int k = 0; k < count; k++)
                        {
                            char ch = (char)long.Parse(hex.Substring(0, 4), NumberStyles.HexNumber);
                            hex = hex.Substring(4);
                            text += ch.ToString();
                        }
                        map.Add((double)long.Parse(tokens[0], NumberStyles.HexNumber), text);
                    }
                }
            }
            else if (inRange)
            {
                string[] lines = block.Split(new char[] { '\n', '\r' });
                for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
                {
                    tokens = ParseHexTokens(lines[lineIndex]);
                    // A three-token line is low, high and start. Trace for <0020> <0022> <0041>:
                    // 0x20 maps to "A", 0x21 to "B", and 0x22 to "C". High is capped at
                    // char.MaxValue (65535), and existing codes keep their first mapping.
                    if (tokens.Count == 3)
                    {
                        double low = long.Parse(tokens[0], NumberStyles.HexNumber);
                        double high = Math.Min(long.Parse(tokens[1], NumberStyles.HexNumber), (long)char.MaxValue);
                        string startHex = tokens[2];
                        double target = Convert.ToInt64(startHex, 16);
                        double code = low;
                        double offset = 0d;
                        while (code <= high)
                        {
                            double value = target + offset;
                            int unicode = (int)value;
                            string unicodeHex = unicode.ToString(PdfNamedAction.b("", 14));
                            double parsed = long.Parse(unicodeHex, NumberStyles.HexNumber);
                            // Casting through ushort keeps the low 16 bits of the target.
                            char ch = (char)(ushort)parsed;
                            if (!map.ContainsKey(code))
                            {
                                map.Add(code, ch.ToString());
                            }
                            code++;
                            offset++;
                        }
                    }
                    else if (tokens.Count > 1)
                    {
                        double low = long.Parse(tokens[0], NumberStyles.HexNumber);
                        double high = Math.Min(long.Parse(tokens[1], NumberStyles.HexNumber), (long)char.MaxValue);
                        int tokenIndex = 2;
                        double code = low;
                        while (code <= high)
                        {
                            // A code already in the map is skipped without using a token, so later
                            // codes shift to earlier tokens.
                            if (!map.ContainsKey(code))
                            {
                                char ch = (char)long.Parse(tokens[tokenIndex], NumberStyles.HexNumber);
                                map.Add(code, ch.ToString());
                                tokenIndex++;
                                if (tokenIndex > tokens.Count - 1)
                                {
                                    break;
                                }
                            }
                            code++;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the code-to-name map from an array inside the font's encoding dictionary, which may
    /// be stored direct or by reference. A number sets the current code, and each following name
    /// gets that code, which then goes up by one. For [10 /x /y 20 /z] the keys are "10", "11" and
    /// "20". Names before any number start at code 0. An absent entry or one that is not a
    /// dictionary gives an empty map.
    /// </summary>
    private Dictionary<string, string> ReadDifferencesMap()
    {
        Dictionary<string, string> map = new Dictionary<string, string>();
        PdfDictionary encoding = null;
        if (!fontDictionary.kla(PdfNamedAction.b("", 17)))
        {
            return map;
        }

        if (fontDictionary.kkq(PdfNamedAction.b("", 17)) is PdfReference)
        {
            encoding = (fontDictionary.kkq(PdfNamedAction.b("", 17)) as PdfReference).ambg() as PdfDictionary;
        }
        else if (fontDictionary.kkq(PdfNamedAction.b("", 17)) is PdfDictionary)
        {
            encoding = fontDictionary.kkq(PdfNamedAction.b("", 17)) as PdfDictionary;
        }

        if (encoding == null)
        {
            return map;
        }
        if (!encoding.kla(PdfNamedAction.b("", 17)))
        {
            return map;
        }

        int code = 0;
        PdfArray differences = encoding.kkq(PdfNamedAction.b("", 17)) as PdfArray;
        for (int index = 0; index < differences.GetCount(); index++)
        {
            string value = string.Empty;
            if (differences.GetAt(index) is PdfNumber)
            {
                float number = (differences.GetAt(index) as PdfNumber).aeey();
                // The float goes through ToString and then int.Parse, so a fractional value such
                // as 1.5 makes int.Parse throw.
                value = number.ToString();
                code = int.Parse(value);
            }
            else if (differences.GetAt(index) is PdfName)
            {
                value = (differences.GetAt(index) as PdfName).aefj();
                // Dictionary.Add throws when the array assigns the same code twice.
                map.Add(code.ToString(), ResolveStandardName(value));
                code++;
            }
        }
        return map;
    }

    /// <summary>
    /// Maps a glyph name through the shared table and returns unknown names unchanged. Null is
    /// returned as is, before the table is touched.
    /// </summary>
    internal static string ResolveStandardName(string name)
    {
        if (name == null)
        {
            return name;
        }
        // The table is built on first use and is not locked, so concurrent first calls may each
        // build one.
        if (standardNames == null)
        {
            standardNames = BuildStandardNames();
        }
        string value;
        if (!standardNames.TryGetValue(name, out value))
        {
            return name;
        }
        return value;
    }

    /// <summary>
    /// Builds the name lookup with an initial capacity of 154. Entries are stored through the
    /// indexer, so a repeated key silently overwrites the earlier value.
    /// </summary>
    private static Dictionary<string, string> BuildStandardNames()
    {
        Dictionary<string, string> names = new Dictionary<string, string>(154);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        names[PdfNamedAction.b("", 11)] = "\u0013";
        names[PdfNamedAction.b("", 11)] = PdfNamedAction.b("", 11);
        return names;
    }

    /// <summary>
    /// Maps raw codes through CharMap in two passes. The first pass packs each character's low byte
    /// and reads the bytes as big-endian UTF-16 units, e.g. chars 0x00, 0x41 give unit 0x0041,
    /// which is looked up as 65. If every unit is found, their mapped texts are returned joined.
    /// Otherwise the result is cleared and the per-character pass below runs on the original text.
    /// </summary>
    private string MapThroughCharMap(string text)
    {
        string result = string.Empty;
        bool escaped = false;
        bool wholeText = true;

        string decoded = text;
        decoded = ReplaceEscapes(decoded);
        List<byte> bytes = new List<byte>();
        foreach (char ch in text)
        {
            bytes.Add((byte)ch);
        }
        // The packed bytes come from the original text, not from the escape-resolved copy.
        decoded = Encoding.BigEndianUnicode.GetString(bytes.ToArray());
        foreach (char ch in decoded)
        {
            if (!CharMap.ContainsKey((double)ch))
            {
                result = string.Empty;
                wholeText = false;
                break;
            }
            string mapped = CharMap[(double)ch];
            // Only the first occurrence of the removed string is taken out of each mapped value.
            if (mapped.Contains(PdfNamedAction.b("", 0)))
            {
                int position = mapped.IndexOf(PdfNamedAction.b("", 0));
                mapped = mapped.Remove(position, 1);
            }
            result += mapped;
        }
        if (wholeText)
        {
            return result;
        }

        foreach (char ch in text)
        {
            int code = ch;
            // A backslash that is not itself escaped only sets the escape flag and adds nothing.
            if (ch == '\\' && !escaped)
            {
                escaped = true;
                continue;
            }

            if (CharMap.ContainsKey((double)code) && !escaped)
            {
                string mapped = CharMap[(double)ch];
                if (mapped.Contains(PdfNamedAction.b("", 0)))
                {
                    int position = mapped.IndexOf(PdfNamedAction.b("", 0));
                    mapped = mapped.Remove(position, 1);
                }
                result += mapped;
                escaped = false;
                continue;
            }

            // Characters above 256 are split into their two big-endian bytes. The bytes are mapped
            // only if both have entries; otherwise the character goes through NameMap, or is kept
            // raw unless it is NUL.
            if (code > 256 && !escaped)
            {
                byte[] unicodeBytes = Encoding.BigEndianUnicode.GetBytes(new char[] { ch });
                bool allMapped = true;
                for (int index = 0; index < unicodeBytes.Length; index++)
                {
                    if (!CharMap.ContainsKey((double)unicodeBytes[index]))
                    {
                        allMapped = false;
                        break;
                    }
                }

                if (allMapped)
                {
                    for (int index = 0; index < unicodeBytes.Length; index++)
                    {
                        string mapped = CharMap[(double)unicodeBytes[index]];
                        if (mapped.Contains(PdfNamedAction.b("", 0)))
                        {
                            int position = mapped.IndexOf(PdfNamedAction.b("", 0));
                            mapped = mapped.Remove(position, 1);
                        }
                        result += mapped;
                    }
                    escaped = false;
                }
                else if (NameMap != null && NameMap.Count > 0)
                {
                    result += MapThroughNameMap(ch.ToString());
                }
                else if (ch != '\0')
                {
                    result = result + ch;
                }
                continue;
            }

            // Escape letters a, b, t, n, v, f and r take CharMap entries 7 to 13. The indexer
            // throws KeyNotFoundException if such an entry is missing. Other escaped characters
            // use their own code and are dropped when unmapped.
            if (escaped)
            {
                switch (ch)
                {
                    case 'a':
                        result += CharMap[7d];
                        break;
                    case 'b':
                        result += CharMap[8d];
                        break;
                    case 't':
                        result += CharMap[9d];
                        break;
                    case 'n':
                        result += CharMap[10d];
                        break;
                    case 'v':
                        result += CharMap[11d];
                        break;
                    case 'f':
                        result += CharMap[12d];
                        break;
                    case 'r':
                        result += CharMap[13d];
                        break;
                    case '\0':
                        break;
                    default:
                        if (CharMap.ContainsKey((double)ch))
                        {
                            result += CharMap[(double)ch];
                        }
                        break;
                }
                escaped = false;
            }
            else if (NameMap != null && NameMap.Count > 0)
            {
                result += MapThroughNameMap(ch.ToString());
            }
            else if (ch != '\0')
            {
                result = result + ch;
            }
        }
        return result;
    }

    /// <summary>
    /// Maps each character through NameMap by its decimal code, so 'A' is looked up as "65".
    /// Unmapped characters are copied, and a backslash starts an escape. A NameMap hit is checked
    /// before the escape state, so a mapped character after a backslash is still mapped and clears
    /// the escape.
    /// </summary>
    private string MapThroughNameMap(string text)
    {
        string result = string.Empty;
        bool escaped = false;
        string source = text;

        for (int index = 0; index < source.Length; index++)
        {
            char ch = source[index];
            int code = ch;
            if (NameMap.ContainsKey(code.ToString()))
            {
                result = result + NameMap[code.ToString()];
                escaped = false;
            }
            else if (escaped)
            {
                // Escape letters are looked up in CharMap, not NameMap, and the indexer throws if
                // CharMap lacks entries 7 to 13. Any other escaped character is dropped.
                switch (ch)
                {
                    case 'a':
                        result += CharMap[7d];
                        break;
                    case 'b':
                        result += CharMap[8d];
                        break;
                    case 't':
                        result += CharMap[9d];
                        break;
                    case 'n':
                        result += CharMap[10d];
                        break;
                    case 'v':
                        result += CharMap[11d];
                        break;
                    case 'f':
                        result += CharMap[12d];
                        break;
                    case 'r':
                        result += CharMap[13d];
                        break;
                }
                escaped = false;
            }
            else if (ch != '\\')
            {
                result = result + ch;
            }
            else
            {
                escaped = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Resolves escape pairs while the checked string remains. It reads the character after the
    /// first backslash and swaps the matching pair for its replacement. Because each branch uses
    /// string.Replace, every occurrence of that pair changes at once, not only the one at index. An
    /// unmatched escape removes all occurrences of a string, which lets the loop advance.
    /// </summary>
    private string ReplaceEscapes(string text)
    {
        while (text.Contains(PdfNamedAction.b("", 8)))
        {
            int index = text.IndexOf('\\');
            // A backslash as the final character makes this Substring throw.
            string escape = text.Substring(index + 1, 1);
            if (escape == PdfNamedAction.b("", 8))
            {
                text = text.Replace(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            }
            else if (escape == PdfNamedAction.b("", 8))
            {
                text = text.Replace(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            }
            else if (escape == PdfNamedAction.b("", 8))
            {
                text = text.Replace(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            }
            else if (escape == PdfNamedAction.b("", 8))
            {
                text = text.Replace(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            }
            else if (escape == PdfNamedAction.b("", 8))
            {
                text = text.Replace(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            }
            else if (escape == PdfNamedAction.b("", 8))
            {
                text = text.Replace(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            }
            else if (escape == PdfNamedAction.b("", 8))
            {
                text = text.Replace(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            }
            else if (escape == PdfNamedAction.b("", 8))
            {
                text = text.Replace(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            }
            else
            {
                text = text.Replace(PdfNamedAction.b("", 8), "");
            }
        }
        return text;
    }

    /// <summary>
    /// Removes every occurrence of a separator from hex text before DecodeHex chunks it. The loop
    /// repeats only when a removal joins characters into a new occurrence.
    /// </summary>
    private string RemoveSeparators(string text)
    {
        while (text.Contains(PdfNamedAction.b("", 1)))
        {
            text = text.Replace(PdfNamedAction.b("", 1), "");
        }
        return text;
    }

    /// <summary>
    /// Collects the text between each '&lt;' and the next '&gt;' on one line, e.g. "&lt;0041&gt;
    /// &lt;0042&gt;" gives ["0041", "0042"]. The scan stops when no '&gt;' remains or no '&lt;' is
    /// found. A '&gt;' before the next '&lt;' gives a negative Substring length, which throws.
    /// </summary>
    internal static List<string> ParseHexTokens(string line)
    {
        List<string> tokens = new List<string>();
        string remaining = line;
        int start = 0;
        int end = 0;

        while (start >= 0)
        {
            start = remaining.IndexOf('<');
            end = remaining.IndexOf('>');
            if (end < 0)
            {
                break;
            }
            if (start >= 0)
            {
                string token = remaining.Substring(start + 1, end - 1 - start);
                tokens.Add(token);
                // Drops everything through the consumed '>' so the next search starts after the
                // token.
                remaining = remaining.Substring(end + 1, remaining.Length - 1 - end);
            }
        }
        return tokens;
    }
}
