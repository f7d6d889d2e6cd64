/*
 * Turns the string operands of PDF text-showing operations into readable text by way of one font
 * dictionary, and reads a family name, a style and a symbolic flag from that dictionary.
 * DecodeText and ParseOperands strip the token delimiters and expand octal escapes or hex digits.
 * The resulting raw codes then go through CharMap, parsed from a stream of hex-bracketed mapping
 * lines, or through GlyphNames, built from an array of codes and glyph names that is routed
 * through a shared static name table. Both maps, the name and the style are computed lazily on
 * first property read and cached per instance, while the glyph-name and escape tables are static,
 * filled on first use and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

using LanvoDex.Actions;

internal class PdfFontObject
{
    private const string DefaultChar = "?";
    /// <summary>
    /// Static glyph-name lookup, filled once by the first LookupGlyphName call and shared by every
    /// instance afterwards.
    /// </summary>
    private static Dictionary<string, string> glyphNameTable;
    /// <summary>
    /// Static escape table filled on the first UnescapeString call that needs it; each value is a
    /// pair of search text and replacement text.
    /// </summary>
    private static Dictionary<string, string[]> escapeReplacements;
    private string title;
    /// <summary>
    /// FontStyle.Regular doubles as the "not read yet" marker, so a font whose style really is
    /// Regular is re-read from the dictionary on every Style access.
    /// </summary>
    private FontStyle style;
    private PdfDictionary fontDictionary;
    /// <summary>
    /// Keys are character codes held as doubles, so char and int lookups both convert implicitly;
    /// values are the text each code stands for, possibly several characters long.
    /// </summary>
    private Dictionary<double, string> charMap;
    /// <summary>
    /// Keys are decimal code strings such as "65", not characters, because DecodeWithGlyphNames
    /// looks characters up by their numeric value's ToString.
    /// </summary>
    private Dictionary<string, string> glyphNames;

    /// <summary>
    /// Leaves fontDictionary null; DecodeText reads that field unconditionally and the lazy map
    /// builders read it too, so this form suits only callers that never decode through it.
    /// </summary>
    public PdfFontObject()
    {

    }

    public PdfFontObject(IStatusHolder primitive)
    {
        // The as-cast does not dereference: a PdfReference or any other non-dictionary primitive
        // leaves fontDictionary null.
        fontDictionary = primitive as PdfDictionary;
    }

    public string Title
    {
        // An absent name yields an empty string, which is non-null, so it is cached and
        // ReadFontName runs once.
        get { return title ?? (title = ReadFontName()); }
    }

    public FontStyle Style
    {
        get { return style == FontStyle.Regular ? (style = ReadFontStyle()) : style; }
    }

    internal Dictionary<double, string> CharMap
    {
        // An empty map is cached too, since only null triggers a rebuild; assigning null through
        // the setter makes the next read rebuild from the dictionary.
        get { return null == charMap ? (charMap = BuildCharMap()) : charMap; }
        set { charMap = value; }
    }

    internal Dictionary<string, string> GlyphNames
    {
        // Same caching rule as CharMap: null means build, anything else, even an empty map, is
        // returned as is.
        get { return null == glyphNames ? glyphNames = BuildGlyphNames() : glyphNames; }
        set { glyphNames = value; }
    }

    /// <summary>
    /// Returns the wrapped font dictionary itself, not a resources sub-entry.
    /// </summary>
    internal PdfDictionary Resources
    {
        get { return fontDictionary; }
    }

    /// <summary>
    /// Expects a complete token with its delimiters: "(...)" literal, "&lt;...&gt;" hex, or a
    /// "[...]" array of them; an empty string throws at content[0]. After expansion the raw codes
    /// go through CharMap first and GlyphNames only if CharMap is empty, and a final branch can
    /// reinterpret the text as UTF-16 big-endian bytes.
    /// </summary>
    public string DecodeText(string text)
    {
        string result = string.Empty;
        string content = text;
        char first = content[0];

        if (first == '(')
        {
            // Drops the first and last character on the assumption that the last one is the
            // closing delimiter, e.g. "(abc)" becomes "abc".
            content = content.Substring(1, content.Length - 2);
            result = DecodeLiteral(content);
        }
        else if (first == '<')
        {
            string hex = content.Substring(1, content.Length - 2);
            result = DecodeHex(hex);
        }
        else if (first == '[')
        {
            content = content.Substring(1, content.Length - 2);
            // Each pass consumes one string element and discards whatever lies before it, so
            // spacing numbers are lost: "(AB) -20 (C)" yields "AB" then "C", giving "ABC".
            while (content.Length > 0)
            {
                bool isHex = false;
                int start = content.IndexOf('(');
                // An opening '(' without any ')' leaves end at -1 and the Substring below throws.
                int end = content.IndexOf(')');

                if (start >= 0)
                {
                    if (end > 0)
                    {
                        // Skips closing parens preceded by a backslash, so for "(a\)b)" the first
                        // ')' is passed over and the element becomes "a\)b"; it stops when no
                        // later ')' exists.
                        while (content[end - 1] == '\\' && content.IndexOf(')', end + 1) >= 0)
                            end = content.IndexOf(')', end + 1);
                    }
                }
                else
                {
                    // Hex elements are looked for only once no '(' remains; if neither delimiter
                    // is left the loop ends and trailing numbers are dropped.
                    start = content.IndexOf('<');
                    end = content.IndexOf('>');
                    if (start < 0)
                        break;
                    isHex = true;
                }

                string part = content.Substring(start + 1, end - start - 1);
                if (isHex)
                    result += DecodeHex(part);
                else
                    result += DecodeLiteral(part);

                // Keeps only the text after the element's closing delimiter for the next pass.
                content = content.Substring(end + 1, content.Length - end - 1);
            }
        }

        // Reading CharMap or GlyphNames here builds them on first use, which reads fontDictionary.
        if (CharMap != null && CharMap.Count > 0)
            result = DecodeWithCharMap(result);
        else if (GlyphNames != null && GlyphNames.Count > 0)
            result = DecodeWithGlyphNames(result);

        // Runs only when both maps are empty and the dictionary entry under this key is a PdfName
        // whose value equals that same key string; then every character is cut to its low byte and
        // byte pairs are decoded big-endian, e.g. characters 0x00 and 0x41 become "A".
        if (fontDictionary.ContainsKey(PdfNamedAction.b("", 19))
            && CharMap.Count == 0
            && GlyphNames.Count == 0
            && fontDictionary.GetValue(PdfNamedAction.b("", 19)) is PdfName
            && ((PdfName)fontDictionary.GetValue(PdfNamedAction.b("", 19))).Value == PdfNamedAction.b("", 19))
        {
            string unescaped = UnescapeString(result);
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < unescaped.Length; i++)
                bytes.Add((byte)unescaped[i]);
            result = Encoding.BigEndianUnicode.GetString(bytes.ToArray());
        }

        return result;
    }

    /// <summary>
    /// Fills in only the maps that are null or empty after the font's own maps are built, since
    /// reading CharMap and GlyphNames triggers that build first. The caller's dictionaries are
    /// assigned by reference, so later changes to them show through this instance.
    /// </summary>
    public string DecodeWithMaps(string text, Dictionary<double, string> charMap, Dictionary<string, string> glyphNames)
    {
        if (CharMap == null || CharMap.Count == 0)
            CharMap = charMap;

        if (GlyphNames == null || GlyphNames.Count == 0)
            GlyphNames = glyphNames;

        return DecodeText(text);
    }

    /// <summary>
    /// Splits a "[...]" array token into a list where each raw stretch between string elements,
    /// such as spacing numbers, is kept as is and each string element is decoded and suffixed. "("
    /// and "&lt;" tokens produce an empty list, and any exception, such as from an empty input,
    /// makes the method return null.
    /// </summary>
    public List<string> ParseOperands(string text)
    {
        try
        {
            string result = string.Empty;
            string content = text;
            List<string> operands = new List<string>();
            char first = content[0];

            if (first == '(')
            {
                content = content.Substring(1, content.Length - 2);
                result = DecodeLiteral(content);

                // Applies the same byte-pair big-endian reinterpretation as DecodeText, but here
                // the check needs only the dictionary entry, not empty maps.
                if (fontDictionary.ContainsKey(PdfNamedAction.b("", 2))
                    && fontDictionary.GetValue(PdfNamedAction.b("", 2)) is PdfName
                    && ((PdfName)fontDictionary.GetValue(PdfNamedAction.b("", 2))).Value == PdfNamedAction.b("", 2))
                {
                    string unescaped = UnescapeString(result);
                    List<byte> bytes = new List<byte>();
                    for (int i = 0; i < unescaped.Length; i++)
                        bytes.Add((byte)unescaped[i]);
                    result = Encoding.BigEndianUnicode.GetString(bytes.ToArray());
                }
            }
            else if (first == '<')
            {
                string hex = content.Substring(1, content.Length - 2);
                result = DecodeHex(hex);
            }
            else if (first == '[')
            {
                //Looking for glyphs block as [(G) 60 (L) 20 (Y) -10 (P) 25 (H) 11 (S)] TJ
                content = content.Substring(1, content.Length - 2);
                // Trace for "(AB) -20 (C)": first pass start 0, so no leading piece, "AB" is
                // decoded and added; the rest " -20 (C)" has '(' at 5, so " -20 " is added raw,
                // then "C" is decoded and added.
                while (content.Length > 0)
                {
                    bool isHex = false;
                    int start = content.IndexOf('(');
                    int end = content.IndexOf(')');

                    if (start < 0)
                    {
                        start = content.IndexOf('<');
                        end = content.IndexOf('>');
                        if (start < 0)
                            break;
                        isHex = true;
                    }

                    // A missing closing delimiter adds the whole remainder raw and stops, instead
                    // of throwing as DecodeText does.
                    if (end < 0)
                    {
                        operands.Add(content);
                        break;
                    }

                    if (end > 0)
                    {
                        // Escaped ')' handling as in DecodeText; it searches only for ')', so for
                        // hex elements it matters only if a backslash precedes the '>' position.
                        while (content[end - 1] == '\\' && content.IndexOf(')', end + 1) >= 0)
                            end = content.IndexOf(')', end + 1);
                    }

                    // Any text before the element, e.g. " -20 ", becomes its own operand so the
                    // caller keeps spacing values in order.
                    if (start != 0)
                        operands.Add(content.Substring(0, start));

                    string part = content.Substring(start + 1, end - start - 1);
                    string decoded = isHex ? DecodeHex(part) : DecodeLiteral(part);
                    result += decoded;

                    // Unlike DecodeText, GlyphNames wins over CharMap here; with neither map the
                    // element is only unescaped.
                    if (GlyphNames != null && GlyphNames.Count > 0)
                        decoded = DecodeWithGlyphNames(decoded);
                    else if (CharMap != null && CharMap.Count > 0)
                        decoded = DecodeWithCharMap(decoded);
                    else
                        decoded = UnescapeString(decoded);

                    // Every decoded element carries this suffix, which lets it be told apart from
                    // the raw pieces added above.
                    decoded += PdfNamedAction.b("", 2);
                    operands.Add(decoded);
                    content = content.Substring(end + 1, content.Length - end - 1);
                }
            }

            if (GlyphNames != null && GlyphNames.Count > 0)
                result = DecodeWithGlyphNames(result);
            else if (CharMap != null && CharMap.Count > 0)
                result = DecodeWithCharMap(result);

            return operands;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Replaces octal escapes with decoded characters, scanning forward with position so each
    /// marker is examined once. A backslash takes three following digits; when no backslash remains
    /// a NUL marker with two digits is tried instead. Each code is mapped through CharMap,
    /// GlyphNames or, with neither, code page 1252.
    /// </summary>
    private string DecodeLiteral(string text)
    {
        string result = text;
        int position = -1;
        int length = 3;

        while (result.Contains(PdfNamedAction.b("", 1)) || result.Contains(PdfNamedAction.b("", 1)))
        {
            string digits = string.Empty;

            if (result.IndexOf('\\', position + 1) >= 0)
            {
                // Searching from position + 1 moves past markers already rejected, which keeps the
                // loop from revisiting a non-octal escape such as "\n".
                position = result.IndexOf('\\', position + 1);
            }
            else
            {
                position = result.IndexOf('\0', position + 1);
                if (position < 0)
                    break;
                length = 2;
            }

            // Collects up to length characters after the marker; a non-digit clears the digits and
            // ends the scan, while 8 and 9 are silently skipped. Characters past the end of the
            // text clear the digits, so an escape cut off by the end stays unchanged.
            for (int index = position + 1; index <= position + length; index++)
            {
                if (index >= result.Length)
                {
                    digits = string.Empty;
                    continue;
                }

                int digit;
                if (!int.TryParse(result[index].ToString(), out digit))
                {
                    digits = string.Empty;
                    break;
                }

                if (digit < 8)
                    digits += result[index];
            }

            // A rejected escape stays in the text and the loop resumes after it.
            if (digits == string.Empty)
                continue;

            // Parses the digits as base 8: "101" gives 65. Three octal digits reach up to 511, and
            // Convert.ToByte in the fallback below throws for codes above 255.
            int code = (int)Convert.ToUInt64(digits, 8);
            char character = (char)code;
            string replacement;

            if (CharMap != null && CharMap.Count > 0)
                replacement = DecodeWithCharMap(character.ToString());
            else if (GlyphNames != null && GlyphNames.Count > 0)
                replacement = DecodeWithGlyphNames(character.ToString());
            else
                replacement = Encoding.GetEncoding(1252).GetString(new byte[] { Convert.ToByte(code) });

            // Removes the marker plus length characters and inserts the replacement at the same
            // index: "A\101B" with no maps becomes "AAB".
            result = result.Remove(position, length + 1);
            result = result.Insert(position, replacement);
        }

        return result;
    }

    /// <summary>
    /// Reads hex digits four at a time as UTF-16 code units, e.g. "00410042" gives "AB". When the
    /// remaining length is not a multiple of four it drops to two digits per character for the
    /// rest, so "414243" gives "ABC"; an odd count leaves a one-digit tail whose Substring throws.
    /// </summary>
    private string DecodeHex(string hex)
    {
        string result = string.Empty;
        int step = 4;
        // Separators are removed first so the length checks count only hex digits.
        hex = RemoveSeparators(hex);
        string source = hex;
        string decoded = null;

        while (hex.Length > 0)
        {
            if (hex.Length % 4 != 0)
                step = 2;

            string chunk = hex.Substring(0, step);
            int code = (int)long.Parse(chunk, NumberStyles.HexNumber);
            result += (char)code;
            hex = hex.Substring(step, hex.Length - step);
            decoded = result;
        }

        // When the decoded text contains this string, the whole original hex is re-read as one
        // int, so more than eight digits overflow. Its bytes in the machine's byte order are
        // decoded with code page 1251 and only the first character is kept.
        if (decoded != null && (decoded.Contains(PdfNamedAction.b("", 8)) || decoded.Contains(PdfNamedAction.b("", 8))))
        {
            result = string.Empty;
            int value = int.Parse(source, NumberStyles.HexNumber);
            byte[] bytes = BitConverter.GetBytes(value);
            hex = Encoding.GetEncoding(1251).GetString(bytes);
            hex = hex.Remove(1);
            result += hex;
        }

        return result;
    }

    /// <summary>
    /// Reads a name entry and trims it: when the first test holds, the part after the first '+' is
    /// kept, e.g. "AAAAAA+Face" gives "Face". Later tests cut at the first '-' or ',' and remove a
    /// substring. An absent entry yields an empty string.
    /// </summary>
    private string ReadFontName()
    {
        string name = string.Empty;

        if (!fontDictionary.ContainsKey(PdfNamedAction.b("", 12)))
            return name;

        PdfName baseFont = fontDictionary.GetValue(PdfNamedAction.b("", 12)) as PdfName;

        if (baseFont.Value.Contains(PdfNamedAction.b("", 12)))
            name = baseFont.Value.Split('+')[1];
        else
            name = baseFont.Value;

        if (name.Contains(PdfNamedAction.b("", 12)))
            name = name.Split('-')[0];
        else if (name.Contains(PdfNamedAction.b("", 12)))
            name = name.Split(',')[0];

        if (name.Contains(PdfNamedAction.b("", 12)))
            name = name.Replace(PdfNamedAction.b("", 12), "");

        return name;
    }

    /// <summary>
    /// Takes the text after the first '-' or ',' of a name entry and compares it with fixed strings
    /// to pick Italic, Bold or both. Any other suffix, or no separator, keeps Regular.
    /// </summary>
    private FontStyle ReadFontStyle()
    {
        FontStyle fontStyle = FontStyle.Regular;

        if (!fontDictionary.ContainsKey(PdfNamedAction.b("", 8)))
            return fontStyle;

        PdfName baseFont = fontDictionary.GetValue(PdfNamedAction.b("", 8)) as PdfName;

        if (!baseFont.Value.Contains(PdfNamedAction.b("", 8)) && !baseFont.Value.Contains(PdfNamedAction.b("", 8)))
            return fontStyle;

        string suffix = string.Empty;
        if (baseFont.Value.Contains(PdfNamedAction.b("", 8)))
            suffix = baseFont.Value.Split('-')[1];
        else if (baseFont.Value.Contains(PdfNamedAction.b("", 8)))
            suffix = baseFont.Value.Split(',')[1];

        if (suffix == PdfNamedAction.b("", 8) || suffix == PdfNamedAction.b("", 8))
            fontStyle = FontStyle.Italic;
        else if (suffix == PdfNamedAction.b("", 8) || suffix == PdfNamedAction.b("", 8))
            fontStyle = FontStyle.Bold;
        else if (suffix == PdfNamedAction.b("", 8) || suffix == PdfNamedAction.b("", 8))
            fontStyle = FontStyle.Bold | FontStyle.Italic;

        return fontStyle;
    }

    /// <summary>
    /// Accepts a dictionary or a PdfReference to one and returns the raw value under key, which may
    /// itself still be a reference that callers dereference. An absent key or a reference to a
    /// non-dictionary returns null; any other primitive, including null, throws at the dereference.
    /// </summary>
    internal IStatusHolder ResolveReference(IStatusHolder primitive, string key)
    {
        PdfDictionary dictionary = primitive as PdfDictionary;
        if (dictionary == null)
            dictionary = (primitive as PdfReference).Dereference() as PdfDictionary;

        if (dictionary == null || !dictionary.ContainsKey(key))
            return null;

        return dictionary.GetValue(key);
    }

    /// <summary>
    /// Same resolution as ResolveReference, but returns the text of a PdfName or PdfString and null
    /// for any other value type. It does not check for a null dictionary after the dereference.
    /// </summary>
    internal string ResolveString(IStatusHolder primitive, string key)
    {
        PdfDictionary dictionary = primitive as PdfDictionary;
        if (dictionary == null)
            dictionary = (primitive as PdfReference).Dereference() as PdfDictionary;

        if (!dictionary.ContainsKey(key))
            return null;

        IStatusHolder value = dictionary.GetValue(key);
        if (value is PdfName)
            return ((PdfName)value).Value;

        if (value is PdfString)
            return ((PdfString)value).Value;

        return null;
    }

    /// <summary>
    /// Decides from the subtype string which path to follow. The descendant-font paths walk the
    /// first element of an array to a descriptor and return true when any of three file entries
    /// exists. The other paths read one descriptor and test whether an entry is present and null or
    /// non-null.
    /// </summary>
    internal bool IsSymbolicFont()
    {
        bool result = false;
        string subtype = ResolveString(fontDictionary, PdfNamedAction.b("", 5));
        // A second lookup is tried when the first key yields nothing or an empty string.
        if (string.IsNullOrEmpty(subtype))
            subtype = ResolveString(fontDictionary, PdfNamedAction.b("", 5));

        if (subtype == PdfNamedAction.b("", 5))
        {
            // Items is indexed with a fresh PdfName here, while the other lookups use string keys
            // through ContainsKey and GetValue.
            IStatusHolder descendants = fontDictionary.Items[new PdfName(PdfNamedAction.b("", 5))];
            if (descendants is PdfReference)
                descendants = ((PdfReference)descendants).Dereference();

            // Only element 0 of the descendant array is examined.
            IStatusHolder descendant = (descendants as PdfArray).GetElement(0);
            if (descendant is PdfReference)
                descendant = ((PdfReference)descendant).Dereference();

            IStatusHolder descriptor = (descendant as PdfDictionary).Items[new PdfName(PdfNamedAction.b("", 5))];
            if (descriptor is PdfReference)
                descriptor = ((PdfReference)descriptor).Dereference();

            PdfDictionary descriptorDictionary = descriptor as PdfDictionary;
            // The three lookups run in order and the first non-null result wins; true means at
            // least one entry was found.
            IStatusHolder fontFile = ResolveReference(descriptorDictionary, PdfNamedAction.b("", 5));
            if (fontFile == null)
                fontFile = ResolveReference(descriptorDictionary, PdfNamedAction.b("", 5));
            if (fontFile == null)
                fontFile = ResolveReference(descriptorDictionary, PdfNamedAction.b("", 5));

            result = fontFile != null;
        }
        else if (subtype.Equals(PdfNamedAction.b("", 5)))
        {
            IStatusHolder descriptor = ResolveReference(fontDictionary, PdfNamedAction.b("", 5));
            if (descriptor == null)
                return false;

            if (descriptor is PdfReference)
                descriptor = ((PdfReference)descriptor).Dereference();

            PdfDictionary descriptorDictionary = descriptor as PdfDictionary;
            string firstKey = PdfNamedAction.b("", 5);
            string secondKey = PdfNamedAction.b("", 5);

            // Two-key rule: if the first key is present the result is whether its value is
            // non-null; otherwise, if the second is present, the result is whether its value is
            // null; with neither the font counts as not symbolic.
            if (descriptorDictionary.ContainsKey(new PdfName(firstKey)))
                result = descriptorDictionary.Items[new PdfName(firstKey)] != null;
            else if (descriptorDictionary.ContainsKey(new PdfName(secondKey)))
                result = descriptorDictionary.Items[new PdfName(secondKey)] == null;
            else
                result = false;
        }
        else if (subtype == PdfNamedAction.b("", 5))
        {
            IStatusHolder descriptor = ResolveReference(fontDictionary, PdfNamedAction.b("", 5));
            if (descriptor == null)
                return false;

            if (descriptor is PdfReference)
                descriptor = ((PdfReference)descriptor).Dereference();

            PdfDictionary descriptorDictionary = descriptor as PdfDictionary;
            string key = PdfNamedAction.b("", 5);
            if (!descriptorDictionary.ContainsKey(new PdfName(key)))
                return result;

            // True only when the entry exists and holds a non-null value; an absent entry leaves
            // result false.
            result = descriptorDictionary.Items[new PdfName(key)] != null;
        }
        else if (subtype == PdfNamedAction.b("", 5))
        {
            IStatusHolder descriptor = ResolveReference(fontDictionary, PdfNamedAction.b("", 5));
            if (descriptor == null)
                return false;

            if (descriptor is PdfReference)
                descriptor = ((PdfReference)descriptor).Dereference();

            PdfDictionary descriptorDictionary = descriptor as PdfDictionary;
            string key = PdfNamedAction.b("", 5);
            if (!descriptorDictionary.ContainsKey(new PdfName(key)))
                result = false;
            else
                result = descriptorDictionary.Items[new PdfName(key)] == null;
        }
        else if (subtype == PdfNamedAction.b("", 5))
        {
            IStatusHolder descriptor = ResolveReference(fontDictionary, PdfNamedAction.b("", 5));
            if (descriptor == null)
                return false;

            if (descriptor is PdfReference)
                descriptor = ((PdfReference)descriptor).Dereference();

            PdfDictionary descriptorDictionary = descriptor as PdfDictionary;
            string key = PdfNamedAction.b("", 5);
            if (!descriptorDictionary.ContainsKey(new PdfName(key)))
                return result;

            result = descriptorDictionary.Items[new PdfName(key)] != null;
        }
        else if (subtype == PdfNamedAction.b("", 5))
        {
            IStatusHolder descendants = fontDictionary.Items[new PdfName(PdfNamedAction.b("", 5))];
            if (descendants is PdfReference)
                descendants = ((PdfReference)descendants).Dereference();

            IStatusHolder descendant = (descendants as PdfArray).GetElement(0);
            if (descendant is PdfReference)
                descendant = ((PdfReference)descendant).Dereference();

            IStatusHolder descriptor = (descendant as PdfDictionary).Items[new PdfName(PdfNamedAction.b("", 5))];
            if (descriptor is PdfReference)
                descriptor = ((PdfReference)descriptor).Dereference();

            PdfDictionary descriptorDictionary = descriptor as PdfDictionary;
            IStatusHolder fontFile = ResolveReference(descriptorDictionary, PdfNamedAction.b("", 5));
            if (fontFile == null)
                fontFile = ResolveReference(descriptorDictionary, PdfNamedAction.b("", 5));
            if (fontFile == null)
                fontFile = ResolveReference(descriptorDictionary, PdfNamedAction.b("", 5));

            result = fontFile != null;
        }

        return result;
    }

    /// <summary>
    /// Parses a mapping stream into code-to-text pairs. The scan first walks every single-code
    /// block from the start of the content, then resets and walks every range block; duplicate
    /// source codes keep their first mapping. An absent entry or a non-stream value returns an
    /// empty map, which the CharMap property caches.
    /// </summary>
    private Dictionary<double, string> BuildCharMap()
    {
        Dictionary<double, string> map = new Dictionary<double, string>();

        if (!fontDictionary.ContainsKey(PdfNamedAction.b("", 13)))
            return map;

        IStatusHolder toUnicode = fontDictionary.GetValue(PdfNamedAction.b("", 13));
        ContentStream stream;
        if (toUnicode is PdfReference)
            stream = ((PdfReference)toUnicode).Dereference() as ContentStream;
        else
            stream = toUnicode as ContentStream;

        if (stream == null)
            return map;

        // References are resolved before DataBytes is read; the bytes are then treated as UTF-8
        // text.
        stream.ResolveReferences();
        string content = Encoding.UTF8.GetString(stream.DataBytes, 0, stream.DataBytes.Length);
        bool inRangeBlock = false;
        bool inCharBlock = false;
        int firstStart = content.IndexOf(PdfNamedAction.b("", 13));
        int firstEnd = content.IndexOf(PdfNamedAction.b("", 13));
        int position = firstStart;
        int blockStart = firstStart;
        int blockEnd = firstEnd;

        while (true)
        {
            // The flags form a small state machine: while no range block has been found, the next
            // single-code block is searched from position. When none is left, position falls back
            // to firstStart so the range search starts over from the beginning.
            if (!inRangeBlock)
            {
                blockStart = content.IndexOf(PdfNamedAction.b("", 13), position);
                if (blockStart >= 0)
                {
                    blockEnd = content.IndexOf(PdfNamedAction.b("", 13), blockStart);
                    position = blockEnd;
                    inCharBlock = true;
                }
                else
                {
                    inCharBlock = false;
                    blockStart = firstStart;
                    position = firstStart;
                    blockEnd = firstEnd;
                }
            }

            if (!inCharBlock)
            {
                int rangeStart = content.IndexOf(PdfNamedAction.b("", 13), position);
                if (rangeStart >= 0)
                {
                    // The end marker is searched from position + 5, skipping past the start marker
                    // just found.
                    int rangeEnd = content.IndexOf(PdfNamedAction.b("", 13), position + 5);
                    blockStart = rangeStart;
                    blockEnd = rangeEnd;
                    position = blockEnd;
                    inRangeBlock = true;
                }
                else
                {
                    inRangeBlock = false;
                }
            }

            // Ends once neither kind of block is found after the current position.
            if (!inCharBlock && !inRangeBlock)
                break;

            string block = content.Substring(blockStart, blockEnd - blockStart);
            List<string> entries;

            if (inCharBlock)
            {
                // Lines are split on both '\n' and '\r', so CRLF files produce empty lines, which
                // SplitEntries returns with no entries and the count check skips.
                string[] lines = block.Split(new char[] { '\n', '\r' });
                for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
                {
                    entries = SplitEntries(lines[lineIndex]);
                    if (entries.Count <= 1)
                        continue;

                    // Destinations of up to four hex digits become one character, e.g. "<01>
                    // <0041>" maps 1 to "A"; a source code already in the map is skipped.
                    if (entries[1].Length <= 4)
                    {
                        if (!map.ContainsKey(long.Parse(entries[0], NumberStyles.HexNumber)))
                        {
                            char character = (char)long.Parse(entries[1], NumberStyles.HexNumber);
                            map.Add(long.Parse(entries[0], NumberStyles.HexNumber), character.ToString());
                        }
                    }
                    else
                    {
                        // Longer destinations are read as consecutive four-digit UTF-16 units:
                        // "00410042" gives "AB"; digits beyond a multiple of four are ignored.
                        // This branch adds without a duplicate check, so a repeated source code
                        // throws.
                        string hex = entries[1];
                        hex = hex.Replace(PdfNamedAction.b("", 13), "");
                        string text = "";
                        int count = hex.Length / 4;
                        for (int index = 0; index < count; index++)
                        {
                            char character = (char)long.Parse(hex.Substring(0, 4), NumberStyles.HexNumber);
                            hex = hex.Substring(4);
                            text += character.ToString();
                        }

                        map.Add(long.Parse(entries[0], NumberStyles.HexNumber), text);
                    }
                }
            }
            else
            {
                string[] lines = block.Split(new char[] { '\n', '\r' });
                for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
                {
                    entries = SplitEntries(lines[lineIndex]);

                    // Three entries mean a contiguous range: "<20> <22> <41>" gives codes 0x20,
                    // 0x21 and 0x22 the successive destination values 0x41, 0x42 and 0x43. The
                    // upper bound is capped at char.MaxValue so the loop cannot run past 0xFFFF.
                    if (entries.Count == 3)
                    {
                        double low = long.Parse(entries[0], NumberStyles.HexNumber);
                        double high = Math.Min(long.Parse(entries[1], NumberStyles.HexNumber), (long)char.MaxValue);
                        string destination = entries[2];
                        double first = Convert.ToInt64(destination, 16);
                        double code = low;
                        double offset = 0d;

                        while (code <= high)
                        {
                            int value = (int)(first + offset);
                            // The destination value is formatted with this format string and
                            // parsed back as hex before the cast to char.
                            string hex = value.ToString(PdfNamedAction.b("", 13));
                            double parsed = long.Parse(hex, NumberStyles.HexNumber);
                            char character = (char)parsed;

                            if (!map.ContainsKey(code))
                                map.Add(code, character.ToString());

                            code++;
                            offset++;
                        }
                    }
                    else if (entries.Count > 1)
                    {
                        // Other multi-entry lines list one destination per code, as SplitEntries
                        // also returns tokens inside brackets; "<20> <21> [<41> <42>]" maps 0x20
                        // and 0x21 in order. Codes already mapped consume no destination, and the
                        // loop stops when the list runs out.
                        double low = long.Parse(entries[0], NumberStyles.HexNumber);
                        double high = long.Parse(entries[1], NumberStyles.HexNumber);
                        int entryIndex = 2;
                        double code = low;

                        while (code <= high)
                        {
                            if (!map.ContainsKey(code))
                            {
                                char character = (char)long.Parse(entries[entryIndex], NumberStyles.HexNumber);
                                map.Add(code, character.ToString());
                                entryIndex++;
                                if (entryIndex > entries.Count - 1)
                                    break;
                            }

                            code++;
                        }
                    }
                }
            }
        }

        return map;
    }

    /// <summary>
    /// Resolves an encoding dictionary, direct or through a reference, and walks its array: a
    /// number sets the current code and each following name takes that code and then increments it.
    /// So [65 /x /y 97 /z] gives "65", "66" and "97" mapped through LookupGlyphName.
    /// </summary>
    private Dictionary<string, string> BuildGlyphNames()
    {
        Dictionary<string, string> names = new Dictionary<string, string>();
        PdfDictionary encoding = null;

        if (!fontDictionary.ContainsKey(PdfNamedAction.b("", 2)))
            return names;

        if (fontDictionary.GetValue(PdfNamedAction.b("", 2)) is PdfReference)
            encoding = ((PdfReference)fontDictionary.GetValue(PdfNamedAction.b("", 2))).Dereference() as PdfDictionary;
        else if (fontDictionary.GetValue(PdfNamedAction.b("", 2)) is PdfDictionary)
            encoding = fontDictionary.GetValue(PdfNamedAction.b("", 2)) as PdfDictionary;

        if (encoding == null || !encoding.ContainsKey(PdfNamedAction.b("", 2)))
            return names;

        int code = 0;
        PdfArray differences = encoding.GetValue(PdfNamedAction.b("", 2)) as PdfArray;
        for (int index = 0; index < differences.Count; index++)
        {
            string entry = string.Empty;
            if (differences.GetElement(index) is NumericPrimitive)
            {
                float number = ((NumericPrimitive)differences.GetElement(index)).Priority;
                entry = number.ToString();
                // The float goes through ToString and int.Parse, so only whole-number entries
                // parse.
                code = int.Parse(entry);
            }
            else if (differences.GetElement(index) is PdfName)
            {
                entry = ((PdfName)differences.GetElement(index)).Value;
                // A code assigned twice makes Add throw, since the dictionary rejects duplicate
                // keys.
                names.Add(code.ToString(), LookupGlyphName(entry));
                code++;
            }
        }

        return names;
    }

    /// <summary>
    /// Maps a glyph name through the static table and returns the input unchanged when it is not
    /// listed; null comes back as null.
    /// </summary>
    internal static string LookupGlyphName(string glyphName)
    {
        if (glyphName == null)
            return glyphName;

        if (glyphNameTable == null)
        {
            // The table is filled completely in a local and assigned to the static field only at
            // the end, so a reader never sees the field partly filled.
            Dictionary<string, string> table = new Dictionary<string, string>(154);
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            table.Add(PdfNamedAction.b("", 16), "\u0013");
            table.Add(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            glyphNameTable = table;
        }

        string value;
        // TryGetValue avoids an exception for names missing from the table.
        if (glyphNameTable.TryGetValue(glyphName, out value))
            return value;

        return glyphName;
    }

    /// <summary>
    /// First tries the whole text as UTF-16 big-endian: each character is cut to its low byte, and
    /// byte pairs form codes looked up in CharMap. For example, characters 0x00 and 0x41 form code
    /// 0x41. If every code is mapped that result is returned; otherwise it is discarded and the
    /// text is mapped character by character with escape handling.
    /// </summary>
    private string DecodeWithCharMap(string text)
    {
        string result = string.Empty;
        bool escaped = false;
        bool complete = true;

        List<byte> bytes = new List<byte>();
        for (int index = 0; index < text.Length; index++)
            bytes.Add((byte)text[index]);

        string unicode = Encoding.BigEndianUnicode.GetString(bytes.ToArray());
        for (int index = 0; index < unicode.Length; index++)
        {
            char code = unicode[index];
            if (!CharMap.ContainsKey(code))
            {
                result = string.Empty;
                complete = false;
                break;
            }

            string mapped = CharMap[code];
            // Only the first occurrence of this substring is removed from each mapped value.
            if (mapped.Contains(PdfNamedAction.b("", 8)))
                mapped = mapped.Remove(mapped.IndexOf(PdfNamedAction.b("", 8)), 1);
            result += mapped;
        }

        if (complete)
            return result;

        for (int index = 0; index < text.Length; index++)
        {
            char character = text[index];
            int code = character;

            // A backslash emits nothing and marks the next character as escaped.
            if (character == '\\' && !escaped)
            {
                escaped = true;
                continue;
            }

            if (CharMap.ContainsKey(code) && !escaped)
            {
                string mapped = CharMap[character];
                if (mapped.Contains(PdfNamedAction.b("", 8)))
                    mapped = mapped.Remove(mapped.IndexOf(PdfNamedAction.b("", 8)), 1);
                result += mapped;
                escaped = false;
                continue;
            }

            // Characters up to 256, or any escaped one, are handled here. Escape letters a, b, f,
            // n, r, t and v look up control codes 7, 8, 12, 10, 13, 9 and 11 through the indexer,
            // so the map must hold that code. Unescaped unmapped characters go to GlyphNames or
            // are copied, except NUL.
            if (code <= 256 || escaped)
            {
                if (escaped)
                {
                    switch (character)
                    {
                        // An escaped NUL produces no output.
                        case '\0':
                            break;
                        case 'a':
                            result += CharMap[7d];
                            break;
                        case 'b':
                            result += CharMap[8d];
                            break;
                        case 'f':
                            result += CharMap[12d];
                            break;
                        case 'n':
                            result += CharMap[10d];
                            break;
                        case 'r':
                            result += CharMap[13d];
                            break;
                        case 't':
                            result += CharMap[9d];
                            break;
                        case 'v':
                            result += CharMap[11d];
                            break;
                        default:
                            if (CharMap.ContainsKey(character))
                                result += CharMap[character];
                            break;
                    }

                    escaped = false;
                }
                else if (GlyphNames != null && GlyphNames.Count > 0)
                {
                    result += DecodeWithGlyphNames(character.ToString());
                }
                else if (character != 0)
                {
                    result += character;
                }

                continue;
            }

            byte[] characterBytes = Encoding.BigEndianUnicode.GetBytes(new char[] { character });
            bool mappedBytes = true;
            for (int byteIndex = 0; byteIndex < characterBytes.Length; byteIndex++)
            {
                if (!CharMap.ContainsKey(characterBytes[byteIndex]))
                {
                    mappedBytes = false;
                    break;
                }
            }

            if (mappedBytes)
            {
                for (int byteIndex = 0; byteIndex < characterBytes.Length; byteIndex++)
                {
                    string mapped = CharMap[characterBytes[byteIndex]];
                    if (mapped.Contains(PdfNamedAction.b("", 8)))
                        mapped = mapped.Remove(mapped.IndexOf(PdfNamedAction.b("", 8)), 1);
                    result += mapped;
                }
            }
            else if (GlyphNames != null && GlyphNames.Count > 0)
            {
                result += DecodeWithGlyphNames(character.ToString());
            }
            else if (character != 0)
            {
                result += character;
            }
        }

        return result;
    }

    /// <summary>
    /// Looks up each character by its decimal code string, so 'A' is found under "65". The lookup
    /// runs before escape handling, so a backslash listed under "92" is mapped, not treated as an
    /// escape. Escape letters take control codes from CharMap through the indexer, and escapes not
    /// in the switch emit nothing.
    /// </summary>
    private string DecodeWithGlyphNames(string text)
    {
        string result = string.Empty;
        bool escaped = false;

        for (int index = 0; index < text.Length; index++)
        {
            char character = text[index];
            int code = character;

            if (GlyphNames.ContainsKey(code.ToString()))
            {
                result += GlyphNames[code.ToString()];
                escaped = false;
            }
            else if (escaped)
            {
                switch (character)
                {
                    case 'a':
                        result += CharMap[7d];
                        break;
                    case 'b':
                        result += CharMap[8d];
                        break;
                    case 'f':
                        result += CharMap[12d];
                        break;
                    case 'n':
                        result += CharMap[10d];
                        break;
                    case 'r':
                        result += CharMap[13d];
                        break;
                    case 't':
                        result += CharMap[9d];
                        break;
                    case 'v':
                        result += CharMap[11d];
                        break;
                }

                escaped = false;
            }
            else if (character == '\\')
            {
                escaped = true;
            }
            else
            {
                result += character;
            }
        }

        return result;
    }

    /// <summary>
    /// Repeats until the marker string is gone, each time taking the character after the first
    /// backslash. If the table has a pair for that character, every occurrence of the pair's first
    /// string is replaced; otherwise every occurrence of the marker is removed. A backslash at the
    /// very end makes Substring throw.
    /// </summary>
    private string UnescapeString(string text)
    {
        while (text.Contains(PdfNamedAction.b("", 2)))
        {
            int index = text.IndexOf('\\');
            string escape = text.Substring(index + 1, 1);

            if (escapeReplacements == null)
            {
                Dictionary<string, string[]> replacements = new Dictionary<string, string[]>(8);
                replacements.Add(PdfNamedAction.b("", 2), new string[] { PdfNamedAction.b("", 2), PdfNamedAction.b("", 2) });
                replacements.Add(PdfNamedAction.b("", 2), new string[] { PdfNamedAction.b("", 2), PdfNamedAction.b("", 2) });
                replacements.Add(PdfNamedAction.b("", 2), new string[] { PdfNamedAction.b("", 2), PdfNamedAction.b("", 2) });
                replacements.Add(PdfNamedAction.b("", 2), new string[] { PdfNamedAction.b("", 2), PdfNamedAction.b("", 2) });
                replacements.Add(PdfNamedAction.b("", 2), new string[] { PdfNamedAction.b("", 2), PdfNamedAction.b("", 2) });
                replacements.Add(PdfNamedAction.b("", 2), new string[] { PdfNamedAction.b("", 2), PdfNamedAction.b("", 2) });
                replacements.Add(PdfNamedAction.b("", 2), new string[] { PdfNamedAction.b("", 2), PdfNamedAction.b("", 2) });
                replacements.Add(PdfNamedAction.b("", 2), new string[] { PdfNamedAction.b("", 2), PdfNamedAction.b("", 2) });
                escapeReplacements = replacements;
            }

            string[] replacement;
            if (escapeReplacements.TryGetValue(escape, out replacement))
                text = text.Replace(replacement[0], replacement[1]);
            else
                text = text.Replace(PdfNamedAction.b("", 2), "");
        }

        return text;
    }

    private string RemoveSeparators(string text)
    {
        // Removes every occurrence of this string, which DecodeHex relies on before counting
        // digits.
        if (text.Contains(PdfNamedAction.b("", 8)))
            text = text.Replace(PdfNamedAction.b("", 8), "");

        return text;
    }

    /// <summary>
    /// Collects the text inside each "&lt;...&gt;" in order, so "&lt;0041&gt; &lt;0042&gt;" gives
    /// "0041" and "0042". Square brackets and anything outside angle brackets are ignored, and a
    /// '&lt;' with no '&gt;' left stops the scan.
    /// </summary>
    internal static List<string> SplitEntries(string line)
    {
        List<string> entries = new List<string>();
        string rest = line;
        int start = 0;

        // start begins at 0 only to enter the loop; it ends when no '<' remains.
        while (start >= 0)
        {
            start = rest.IndexOf('<');
            int end = rest.IndexOf('>');

            if (start >= 0 && end < 0)
                break;

            if (start >= 0)
            {
                string entry = rest.Substring(start + 1, end - 1 - start);
                entries.Add(entry);
                // The rest after the closing '>' is searched next, so tokens are never read twice.
                rest = rest.Substring(end + 1, rest.Length - 1 - end);
            }
        }

        return entries;
    }
}
