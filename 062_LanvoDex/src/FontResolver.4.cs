/*
 * Turns the raw string operands of PDF text-showing operations into readable text for one font,
 * and reads that font's name, style and nested structure. A FontResolver wraps the font's
 * PdfDictionary. DecodeText and SplitSegments first unwrap literal, hex or array string syntax
 * through DecodeLiteral and DecodeHex. They then pass the result through one of two maps, each
 * built lazily and cached in a field: GlyphMap, parsed from a CMap-style stream by BuildGlyphMap,
 * and NameMap, built from an encoding's differences array by BuildNameMap with LookupGlyphName.
 * Callers can replace either map through SetGlyphMap or SetNameMap, as DecodeWithMaps does, and
 * the two static lookup tables held in LookupTables are built once and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

using LanvoDex.Actions;


/// <summary>
/// One instance serves one font dictionary and caches everything it derives from it (title, style
/// and both maps), so reusing an instance for every string drawn with that font avoids rebuilding
/// the maps each time.
/// </summary>
internal class FontResolver
{
    private const string UnknownGlyph = "?";

    /// <summary>
    /// Cached result of GetFontName; null means not yet computed.
    /// </summary>
    private string title;

    /// <summary>
    /// Cached result of GetFontStyle; its default value, Regular, is also what the Style getter
    /// treats as not yet computed.
    /// </summary>
    private FontStyle style;

    /// <summary>
    /// Font dictionary that every lookup starts from. It is null after the parameterless
    /// constructor, or when the object given to the other constructor is not a PdfDictionary, and
    /// any member that reads it then throws NullReferenceException.
    /// </summary>
    private PdfDictionary root;

    /// <summary>
    /// Character code to output text, filled from the font's stream by BuildGlyphMap. Keys are
    /// doubles, so char and byte values convert implicitly when indexing: GlyphMap['A'] looks up
    /// 65.0.
    /// </summary>
    private Dictionary<double, string> glyphMap;

    /// <summary>
    /// Character code written as a decimal string ("65" for 'A') mapped to the text LookupGlyphName
    /// returned for the glyph name at that code.
    /// </summary>
    private Dictionary<string, string> nameMap;

    /// <summary>
    /// Leaves root null, so the instance can only be used where no member reads the font
    /// dictionary; DecodeText reads it near its end even when both maps were supplied in advance.
    /// </summary>
    public FontResolver()
    {
    }

    /// <summary>
    /// Keeps the object only if it is already a dictionary; a PdfReference or any other type gives
    /// a null root, since nothing is resolved here.
    /// </summary>
    public FontResolver(PdfObject fontObject)
    {
        root = fontObject as PdfDictionary;
    }

    public string Title
    {
        get
        {
            // GetFontName returns an empty string rather than null when the dictionary has no name
            // entry, so the cache also holds for fonts without a name and the lookup runs only
            // once.
            if (title == null)
            {
                title = GetFontName();
            }
            return title;
        }
    }

    public FontStyle Style
    {
        get
        {
            // Because Regular is the default and also the unset marker, a font whose style
            // resolves to Regular goes through GetFontStyle again on each read.
            if (style == FontStyle.Regular)
            {
                style = GetFontStyle();
            }
            return style;
        }
    }

    /// <summary>
    /// Built on first read. If null is later assigned through SetGlyphMap, the next read rebuilds
    /// the map from the font.
    /// </summary>
    internal Dictionary<double, string> GlyphMap
    {
        get
        {
            // The build runs against root, so reading this property needs a font dictionary unless
            // a non-null map was set first.
            if (glyphMap == null)
            {
                glyphMap = BuildGlyphMap();
            }
            return glyphMap;
        }
    }

    /// <summary>
    /// Stores the caller's dictionary by reference, so later changes the caller makes to it show up
    /// in decoding. Passing null makes the next GlyphMap read build the map from the font again.
    /// </summary>
    internal void SetGlyphMap(Dictionary<double, string> map)
    {
        glyphMap = map;
    }

    /// <summary>
    /// Built on first read from the font's encoding. It stays empty, not null, when the font has no
    /// differences array.
    /// </summary>
    internal Dictionary<string, string> NameMap
    {
        get
        {
            if (nameMap == null)
            {
                nameMap = BuildNameMap();
            }
            return nameMap;
        }
    }

    /// <summary>
    /// Same contract as SetGlyphMap: the reference is kept as given, and null triggers a rebuild on
    /// the next read.
    /// </summary>
    internal void SetNameMap(Dictionary<string, string> map)
    {
        nameMap = map;
    }

    internal PdfDictionary Root
    {
        get
        {
            return root;
        }
    }

    /// <summary>
    /// Decodes one string operand written in PDF syntax: "(...)" literal, "&lt;...&gt;" hex, or
    /// "[...]" array of both with numbers between them. The first character picks the form, and the
    /// last character is assumed to be the closing delimiter. An empty operand throws at source[0];
    /// any other first character leaves the text empty before mapping. After unwrapping, GlyphMap
    /// is preferred over NameMap, and reading either property may build it.
    /// </summary>
    public string DecodeText(string encoded)
    {
        string text = string.Empty;
        string source = encoded;
        char first = source[0];
        if (first == '(')
        {
            // Drops both delimiters, so "(Hi)" becomes "Hi", whose numeric escapes DecodeLiteral
            // then resolves.
            source = source.Substring(1, source.Length - 2);
            text = DecodeLiteral(source);
        }
        else if (first == '<')
        {
            // Hex operand: the digits between the angle brackets go to DecodeHex, so "<0041>"
            // yields "A".
            string hex = source.Substring(1, source.Length - 2);
            text = DecodeHex(hex);
        }
        else if (first == '[')
        {
            source = source.Substring(1, source.Length - 2);
            // Array form: each pass consumes one string plus everything before it. While any '('
            // remains, a literal is taken next, so numbers and any hex string placed before it are
            // dropped. Hex strings are read only once no '(' is left. "[(He) -20 (llo)]" yields
            // "He" and then "llo", joined as "Hello" before mapping.
            while (source.Length > 0)
            {
                bool isHex = false;
                int start = source.IndexOf('(');
                int end = source.IndexOf(')');
                if (start >= 0)
                {
                    if (end > 0)
                    {
                        // Skips escaped closing parentheses. For "(a\)b)" the first ')' follows a
                        // backslash, so end moves on to the next ')' and the part becomes "a\)b".
                        // The loop stops when no later ')' exists.
                        while (source[end - 1] == '\\' && source.IndexOf(')', end + 1) >= 0)
                        {
                            end = source.IndexOf(')', end + 1);
                        }
                    }
                }
                else
                {
                    start = source.IndexOf('<');
                    end = source.IndexOf('>');
                    if (start < 0)
                    {
                        // No string of either kind remains, so any trailing numbers are ignored.
                        break;
                    }
                    isHex = true;
                }
                // The part excludes both delimiters. The same cut serves literal and hex parts,
                // and only isHex decides how the part is decoded.
                string part = source.Substring(start + 1, end - start - 1);
                if (isHex)
                {
                    text += DecodeHex(part);
                }
                else
                {
                    text += DecodeLiteral(part);
                }
                // Continues right after the closing delimiter of the part just consumed.
                source = source.Substring(end + 1, source.Length - end - 1);
            }
        }
        // The glyph map has priority. DecodeWithGlyphMap itself falls back to NameMap for
        // characters it cannot map, so a font with both maps still uses NameMap per character.
        if (GlyphMap != null && GlyphMap.Count > 0)
        {
            text = DecodeWithGlyphMap(text);
        }
        else if (NameMap != null && NameMap.Count > 0)
        {
            text = DecodeWithNameMap(text);
        }
        // Applies only when neither map has entries and the font dictionary holds a particular
        // name value under a particular key, both compared against values from DecryptString.
        // Because the condition reads GlyphMap and NameMap, it builds both maps if they were not
        // built yet.
        if (root.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0))
            && GlyphMap.Count == 0
            && NameMap.Count == 0
            && root.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0)) is PdfName
            && (root.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0)) as PdfName).GetValue() == LanvoDex.Actions.PdfNamedAction.DecryptString("", 0))
        {
            string unescaped = Unescape(text);
            List<byte> list = new List<byte>();
            for (int i = 0; i < unescaped.Length; i++)
            {
                char item = unescaped[i];
                list.Add((byte)item);
            }
            text = Encoding.BigEndianUnicode.GetString(list.ToArray());
        }
        return text;
    }

    /// <summary>
    /// Decodes with caller-supplied maps wherever this font's own map is empty. The checks read the
    /// properties, so the font's own maps are built first and win whenever they have entries.
    /// Passing null for a map leaves the field null, and DecodeText's next read rebuilds it from
    /// the font.
    /// </summary>
    public string DecodeWithMaps(string encoded, Dictionary<double, string> glyphs, Dictionary<string, string> names)
    {
        if (GlyphMap == null || GlyphMap.Count == 0)
        {
            SetGlyphMap(glyphs);
        }
        if (NameMap == null || NameMap.Count == 0)
        {
            SetNameMap(names);
        }
        return DecodeText(encoded);
    }

    /// <summary>
    /// Splits an array operand into its pieces. The text between strings, such as spacing numbers,
    /// is kept as raw segments, and each string is decoded into its own segment with a suffix from
    /// DecryptString appended. Unlike DecodeText, NameMap is preferred over GlyphMap here. Literal
    /// and hex operands produce an empty list, and any exception during parsing makes the method
    /// return null, so callers must handle both results.
    /// </summary>
    public List<string> SplitSegments(string encoded)
    {
        try
        {
            string text = string.Empty;
            string source = encoded;
            List<string> segments = new List<string>();
            char first = source[0];
            if (first == '(')
            {
                source = source.Substring(1, source.Length - 2);
                text = DecodeLiteral(source);
                // A literal operand is reread as UTF-16 big-endian whenever the font dictionary
                // holds the matching name value, whatever the maps contain. This differs from
                // DecodeText, which also requires both maps to be empty.
                if (root.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18))
                    && root.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)) is PdfName
                    && (root.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)) as PdfName).GetValue() == LanvoDex.Actions.PdfNamedAction.DecryptString("", 18))
                {
                    string unescaped = Unescape(text);
                    List<byte> list = new List<byte>();
                    for (int i = 0; i < unescaped.Length; i++)
                    {
                        char item = unescaped[i];
                        list.Add((byte)item);
                    }
                    text = Encoding.BigEndianUnicode.GetString(list.ToArray());
                }
            }
            else if (first == '<')
            {
                string hex = source.Substring(1, source.Length - 2);
                text = DecodeHex(hex);
            }
            else if (first == '[')
            {
                source = source.Substring(1, source.Length - 2);
                // "[(Ab) 120 (cd)]" gives three segments: "Ab" decoded plus the suffix, " 120 "
                // raw, and "cd" decoded plus the suffix.
                while (source.Length > 0)
                {
                    bool isHex = false;
                    int start = source.IndexOf('(');
                    int end = source.IndexOf(')');
                    if (start < 0)
                    {
                        start = source.IndexOf('<');
                        end = source.IndexOf('>');
                        if (start < 0)
                        {
                            break;
                        }
                        isHex = true;
                    }
                    // A string was opened but never closed, so the rest of the text goes in
                    // unchanged as the final segment and parsing ends.
                    if (end < 0)
                    {
                        segments.Add(source);
                        break;
                    }
                    if (end > 0)
                    {
                        while (source[end - 1] == '\\' && source.IndexOf(')', end + 1) >= 0)
                        {
                            end = source.IndexOf(')', end + 1);
                        }
                    }
                    // Whatever precedes the string, such as " 120 " between two literals, is kept
                    // verbatim as its own segment.
                    if (start != 0)
                    {
                        segments.Add(source.Substring(0, start));
                    }
                    string part = source.Substring(start + 1, end - start - 1);
                    string segment;
                    if (isHex)
                    {
                        segment = DecodeHex(part);
                    }
                    else
                    {
                        segment = DecodeLiteral(part);
                    }
                    text += segment;
                    // Each part is mapped on its own. Without either map, escape sequences are
                    // resolved with Unescape instead, so unmapped segments still lose their
                    // backslashes.
                    if (NameMap != null && NameMap.Count > 0)
                    {
                        segment = DecodeWithNameMap(segment);
                    }
                    else if (GlyphMap != null && GlyphMap.Count > 0)
                    {
                        segment = DecodeWithGlyphMap(segment);
                    }
                    else
                    {
                        segment = Unescape(segment);
                    }
                    // Decoded segments carry this suffix and raw segments do not, so the two kinds
                    // can be told apart in the returned list.
                    segment += LanvoDex.Actions.PdfNamedAction.DecryptString("", 18);
                    segments.Add(segment);
                    source = source.Substring(end + 1, source.Length - end - 1);
                }
            }
            if (NameMap != null && NameMap.Count > 0)
            {
                text = DecodeWithNameMap(text);
            }
            else if (GlyphMap != null && GlyphMap.Count > 0)
            {
                text = DecodeWithGlyphMap(text);
            }
            return segments;
        }
        catch (Exception)
        {
            // Any failure, such as an index error from unbalanced delimiters, ends in a null
            // result rather than an exception.
            return null;
        }
    }

    /// <summary>
    /// Resolves numeric escapes in the body of a literal string. Each pass finds the next backslash
    /// after the previous hit and reads up to three octal digits after it. The digits become a
    /// code, which is mapped through GlyphMap, then NameMap, and otherwise code page 1252, and the
    /// escape is replaced in place. The loop runs while the text still contains a value from
    /// DecryptString.
    /// </summary>
    private string DecodeLiteral(string literal)
    {
        string text = literal;
        Dictionary<double, string> glyphs = GlyphMap;
        int index = -1;
        int length = 3;
        while (text.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4)))
        {
            string digits = string.Empty;
            if (text.IndexOf('\\', index + 1) >= 0)
            {
                index = text.IndexOf('\\', index + 1);
            }
            else
            {
                // Used only when no backslash remains after index. A NUL char then serves as the
                // marker and takes two digits instead of three, and when no NUL is found either,
                // the text is returned as it stands.
                index = text.IndexOf('\0', index + 1);
                if (index < 0)
                {
                    return text;
                }
                length = 2;
            }
            // Collects octal digits. A non-digit clears the collection and stops; running past the
            // end clears it too; 8 and 9 parse as digits but are not kept. "\101" collects "101".
            for (int i = index + 1; i <= index + length; i++)
            {
                if (i >= text.Length)
                {
                    digits = string.Empty;
                    continue;
                }
                int digit;
                if (!int.TryParse(text[i].ToString(), out digit))
                {
                    digits = string.Empty;
                    break;
                }
                if (digit < 8)
                {
                    digits = string.Concat(digits, text[i]);
                }
            }
            if (digits != string.Empty)
            {
                // Base-8 conversion: "101" is 1*64 + 0*8 + 1 = 65.
                int code = (int)Convert.ToUInt64(digits, 8);
                char ch = (char)code;
                string replacement;
                // The code is passed as a one-char string, so the maps receive the same key a raw
                // byte would produce. GlyphMap was read once into glyphs before the loop, which
                // also builds it.
                if (glyphs != null && glyphs.Count > 0)
                {
                    replacement = DecodeWithGlyphMap(ch.ToString());
                }
                else if (NameMap != null && NameMap.Count > 0)
                {
                    replacement = DecodeWithNameMap(ch.ToString());
                }
                else
                {
                    // Without maps, the code is taken as a Windows-1252 byte, so 65 gives "A". A
                    // code above 255, such as "\777" = 511, makes Convert.ToByte throw
                    // OverflowException.
                    Encoding encoding = Encoding.GetEncoding(1252);
                    replacement = encoding.GetString(new byte[] { Convert.ToByte(code) });
                }
                // Removes the marker char and the length chars that follow it, then inserts the
                // replacement where the escape began. The next search starts one past index,
                // inside or after the inserted text.
                text = text.Remove(index, length + 1);
                text = text.Insert(index, replacement);
            }
        }
        return text;
    }

    /// <summary>
    /// Converts hex digits to chars. It takes four digits per char while the remaining length is a
    /// multiple of four, and two per char from the first time it is not; after switching to two it
    /// never returns to four. "00410042" gives "AB", and "414243" (six digits) gives "ABC" at two
    /// digits each. An odd digit left at the end makes Substring throw.
    /// </summary>
    private string DecodeHex(string hex)
    {
        string text = string.Empty;
        int step = 4;
        // Removes a separator value first, because the chunk size depends on the total digit
        // count.
        hex = StripSpacing(hex);
        string original = hex;
        string decoded = null;
        while (hex.Length > 0)
        {
            if (hex.Length % 4 != 0)
            {
                step = 2;
            }
            string chunk = hex.Substring(0, step);
            // Each chunk is parsed as hex, so "0041" is 65 and appends 'A'.
            int code = (int)long.Parse(chunk, NumberStyles.HexNumber);
            text = string.Concat(text, (char)code);
            hex = hex.Substring(step, hex.Length - step);
            decoded = text.ToString();
        }
        // If the decoded text contains a particular value, the whole digit string is reparsed as
        // one int. Its bytes are taken in machine order from BitConverter (low byte first on
        // little-endian machines), decoded with code page 1251, and only the first resulting char
        // is kept. More than eight digits overflow int.Parse here.
        if (decoded != null && decoded.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)))
        {
            text = string.Empty;
            int value = int.Parse(original, NumberStyles.HexNumber);
            byte[] bytes = BitConverter.GetBytes(value);
            hex = Encoding.GetEncoding(1251).GetString(bytes);
            hex = hex.Remove(1);
            text += hex;
        }
        return text;
    }

    /// <summary>
    /// Derives a family name from the font's name entry. When a marker is present, the part after
    /// the first '+' is kept. The text is then cut before the first '-' or ',', depending on which
    /// marker it holds, and finally one value is removed. When those checks pass, "XYZ+Family-Bold"
    /// becomes "Family-Bold" and then "Family". The entry must be a PdfName or GetValue throws, and
    /// without the entry the result is empty.
    /// </summary>
    private string GetFontName()
    {
        string text = string.Empty;
        if (root.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)))
        {
            PdfName name = root.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)) as PdfName;
            if (name.GetValue().Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)))
            {
                text = name.GetValue().Split(new char[] { '+' })[1];
            }
            else
            {
                text = name.GetValue();
            }
            if (text.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)))
            {
                text = text.Split(new char[] { '-' })[0];
            }
            else if (text.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)))
            {
                text = text.Split(new char[] { ',' })[0];
            }
            if (text.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)))
            {
                text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), "");
            }
        }
        return text;
    }

    /// <summary>
    /// Reads the style from the part of the name after the first '-' or ','. Each of the three
    /// outcomes (Italic, Bold, both) is chosen when that part equals one of two values from
    /// DecryptString. Anything else, including a missing entry, stays Regular. Only the second
    /// piece of the split is examined, so in "A-B-C" only "B" counts.
    /// </summary>
    private FontStyle GetFontStyle()
    {
        FontStyle fontStyle = FontStyle.Regular;
        if (root.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16)))
        {
            PdfName name = root.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16)) as PdfName;
            if (name.GetValue().Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16))
                || name.GetValue().Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16)))
            {
                string text = string.Empty;
                if (name.GetValue().Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16)))
                {
                    text = name.GetValue().Split(new char[] { '-' })[1];
                }
                else if (name.GetValue().Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16)))
                {
                    text = name.GetValue().Split(new char[] { ',' })[1];
                }
                if (text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 16)
                    || text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 16))
                {
                    fontStyle = FontStyle.Italic;
                }
                else if (text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 16)
                    || text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 16))
                {
                    fontStyle = FontStyle.Bold;
                }
                else if (text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 16)
                    || text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 16))
                {
                    fontStyle = FontStyle.Bold | FontStyle.Italic;
                }
            }
        }
        return fontStyle;
    }

    /// <summary>
    /// Looks a key up in a dictionary, or in the dictionary that a reference resolves to. It
    /// returns null when the key is missing or the reference leads to something else. A node that
    /// is neither type, or a null node, throws NullReferenceException at the cast.
    /// </summary>
    internal PdfObject FindNode(PdfObject node, string key)
    {
        PdfDictionary dictionary = node as PdfDictionary;
        if (dictionary == null)
        {
            dictionary = (node as PdfReference).Resolve() as PdfDictionary;
        }
        if (dictionary != null && dictionary.ContainsKey(key))
        {
            return dictionary.Get(key);
        }
        return null;
    }

    /// <summary>
    /// Same lookup as FindNode, but it returns text only for name or string values, and null for
    /// any other value type or a missing key. Unlike FindNode, a reference that resolves to
    /// something other than a dictionary throws here.
    /// </summary>
    internal string GetNodeValue(PdfObject node, string key)
    {
        PdfDictionary dictionary = node as PdfDictionary;
        if (dictionary == null)
        {
            dictionary = (node as PdfReference).Resolve() as PdfDictionary;
        }
        if (dictionary.ContainsKey(key))
        {
            PdfObject value = dictionary.Get(key);
            if (value is PdfName)
            {
                return (value as PdfName).GetValue();
            }
            if (value is PdfString)
            {
                return (value as PdfString).Text;
            }
        }
        return null;
    }

    /// <summary>
    /// Checks, according to the font's subtype, whether the nested structure holds certain entries.
    /// Two branches walk from the first element of an array entry to a nested dictionary and try up
    /// to three keys there. The others look at one sub-dictionary and test a key for a non-null
    /// value or an explicitly stored null. A subtype that matches no branch returns false.
    /// </summary>
    internal bool IsValid()
    {
        bool result = false;
        string subtype = GetNodeValue(root, LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
        if (string.IsNullOrEmpty(subtype))
        {
            // A second read, used when the first returns null or empty.
            subtype = GetNodeValue(root, LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
        }
        if (subtype == LanvoDex.Actions.PdfNamedAction.DecryptString("", 17))
        {
            // Array path: the entry may be stored directly or behind a reference, and the same
            // holds for its first element and for the nested dictionary, so each is resolved
            // before use. Only element 0 of the array is examined.
            PdfObject descendants = root.GetItems()[new PdfName(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17))];
            if (descendants is PdfReference)
            {
                descendants = (descendants as PdfReference).Resolve();
            }
            PdfArray array = descendants as PdfArray;
            PdfObject descendant = array.GetItem(0);
            if (descendant is PdfReference)
            {
                descendant = (descendant as PdfReference).Resolve();
            }
            PdfDictionary descendantFont = descendant as PdfDictionary;
            PdfObject descriptor = descendantFont.GetItems()[new PdfName(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17))];
            if (descriptor is PdfReference)
            {
                descriptor = (descriptor as PdfReference).Resolve();
            }
            PdfDictionary fontDescriptor = descriptor as PdfDictionary;
            // Up to three keys are tried in order, and a later key is consulted only when the
            // earlier ones are absent. The result is true as soon as any of them is present.
            PdfObject fontFile = FindNode(fontDescriptor, LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
            if (fontFile == null)
            {
                fontFile = FindNode(fontDescriptor, LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
            }
            if (fontFile == null)
            {
                fontFile = FindNode(fontDescriptor, LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
            }
            result = fontFile != null;
        }
        else if (subtype.Equals(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17)))
        {
            // This branch compares with Equals, so a null subtype that failed the first comparison
            // throws NullReferenceException here. When the entry is missing, the method returns
            // false straight away.
            PdfObject node = FindNode(root, LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
            if (node == null)
            {
                return false;
            }
            if (node is PdfReference)
            {
                node = (node as PdfReference).Resolve();
            }
            PdfDictionary dictionary = node as PdfDictionary;
            string firstKey = LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
            string secondKey = LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
            // Two keys are tried in order. The first counts when its value is non-null, and the
            // second only when it is present with a stored null value.
            if (dictionary.ContainsKey(new PdfName(firstKey)))
            {
                result = dictionary.GetItems()[new PdfName(firstKey)] != null;
            }
            else if (dictionary.ContainsKey(new PdfName(secondKey)))
            {
                result = dictionary.GetItems()[new PdfName(secondKey)] == null;
            }
            else
            {
                result = false;
            }
        }
        else if (subtype == LanvoDex.Actions.PdfNamedAction.DecryptString("", 17))
        {
            // Valid when the sub-dictionary holds the key with a non-null value; an absent key
            // leaves result false.
            PdfObject node = FindNode(root, LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
            if (node == null)
            {
                return false;
            }
            if (node is PdfReference)
            {
                node = (node as PdfReference).Resolve();
            }
            PdfDictionary dictionary = node as PdfDictionary;
            string key = LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
            if (dictionary.ContainsKey(new PdfName(key)))
            {
                result = dictionary.GetItems()[new PdfName(key)] != null;
            }
        }
        else if (subtype == LanvoDex.Actions.PdfNamedAction.DecryptString("", 17))
        {
            PdfObject node = FindNode(root, LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
            if (node == null)
            {
                return false;
            }
            if (node is PdfReference)
            {
                node = (node as PdfReference).Resolve();
            }
            PdfDictionary dictionary = node as PdfDictionary;
            // Valid only when the key is present and explicitly stored as null; an absent key
            // leaves result false.
            string key = LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
            if (dictionary.ContainsKey(new PdfName(key)))
            {
                result = dictionary.GetItems()[new PdfName(key)] == null;
            }
        }
        else if (subtype == LanvoDex.Actions.PdfNamedAction.DecryptString("", 17))
        {
            PdfObject node = FindNode(root, LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
            if (node == null)
            {
                return false;
            }
            if (node is PdfReference)
            {
                node = (node as PdfReference).Resolve();
            }
            PdfDictionary dictionary = node as PdfDictionary;
            string key = LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
            if (dictionary.ContainsKey(new PdfName(key)))
            {
                result = dictionary.GetItems()[new PdfName(key)] != null;
            }
        }
        else if (subtype == LanvoDex.Actions.PdfNamedAction.DecryptString("", 17))
        {
            // The same descendant walk as the first branch, applied to another subtype.
            PdfObject descendants = root.GetItems()[new PdfName(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17))];
            if (descendants is PdfReference)
            {
                descendants = (descendants as PdfReference).Resolve();
            }
            PdfArray array = descendants as PdfArray;
            PdfObject descendant = array.GetItem(0);
            if (descendant is PdfReference)
            {
                descendant = (descendant as PdfReference).Resolve();
            }
            PdfDictionary descendantFont = descendant as PdfDictionary;
            PdfObject descriptor = descendantFont.GetItems()[new PdfName(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17))];
            if (descriptor is PdfReference)
            {
                descriptor = (descriptor as PdfReference).Resolve();
            }
            PdfDictionary fontDescriptor = descriptor as PdfDictionary;
            PdfObject fontFile = FindNode(fontDescriptor, LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
            if (fontFile == null)
            {
                fontFile = FindNode(fontDescriptor, LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
            }
            if (fontFile == null)
            {
                fontFile = FindNode(fontDescriptor, LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
            }
            result = fontFile != null;
        }
        return result;
    }

    /// <summary>
    /// Parses the font's mapping stream into code-to-text pairs. The stream is serialized and read
    /// as UTF-8, then scanned in two phases. First every single-code section between its start and
    /// end markers is processed; then, scanning again from the first such section, every range
    /// section is processed. In both phases the first mapping seen for a code wins, because later
    /// duplicates are skipped.
    /// </summary>
    private Dictionary<double, string> BuildGlyphMap()
    {
        Dictionary<double, string> dictionary = new Dictionary<double, string>();
        // With no stream entry the map is empty, which decoding treats as no glyph map, so it
        // falls through to NameMap.
        if (!root.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13)))
        {
            return dictionary;
        }
        PdfObject toUnicode = root.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
        ContentStream stream;
        if (toUnicode is PdfReference)
        {
            stream = (toUnicode as PdfReference).Resolve() as ContentStream;
        }
        else
        {
            stream = toUnicode as ContentStream;
        }
        if (stream == null)
        {
            return dictionary;
        }
        // The stream is serialized before ToBytes is read, and ToBytes is called twice on the line
        // below.
        stream.WriteObjectTree();
        string content = Encoding.UTF8.GetString(stream.ToBytes(), 0, stream.ToBytes().Length);
        bool inRange = false;
        bool inChar = false;
        // Positions of the first single-code section and its end marker. The range phase rewinds
        // to this position.
        int first = content.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
        int firstEnd = content.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
        int position = first;
        int start = first;
        int end = firstEnd;
        while (true)
        {
            // Single-code phase: it repeats until no further section is found after position, then
            // clears inChar and rewinds to the first section so the range phase scans everything
            // after it.
            if (!inRange)
            {
                start = content.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), position);
                if (start >= 0)
                {
                    end = content.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), start);
                    position = end;
                    inChar = true;
                }
                else
                {
                    inChar = false;
                    start = first;
                    position = first;
                    end = firstEnd;
                }
            }
            // Range phase: it is entered only once single-code sections are exhausted. The end
            // marker is searched from five chars past position, and each found section moves
            // position to its end.
            if (!inChar)
            {
                int rangeStart = content.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), position);
                if (rangeStart >= 0)
                {
                    int rangeEnd = content.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), position + 5);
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
            // Neither phase found another section, so the content is exhausted.
            if (!inChar && !inRange)
            {
                break;
            }
            // The section runs from its start marker up to the end marker, excluding the end
            // marker.
            string section = content.Substring(start, end - start);
            if (inChar)
            {
                // Each line yields its bracketed tokens. Lines with fewer than two tokens are
                // skipped.
                string[] lines = section.Split(new char[] { '\n', '\r' });
                for (int i = 0; i < lines.Length; i++)
                {
                    List<string> parts = SplitBracketed(lines[i]);
                    if (parts.Count <= 1)
                    {
                        continue;
                    }
                    // A destination of up to four hex digits is a single UTF-16 unit, so "<0003>
                    // <0041>" maps code 3 to "A".
                    if (parts[1].Length <= 4)
                    {
                        // Source codes are hex as well and stored as doubles, so "0003" becomes
                        // 3.0.
                        double code = long.Parse(parts[0], NumberStyles.HexNumber);
                        if (!dictionary.ContainsKey(code))
                        {
                            char ch = (char)long.Parse(parts[1], NumberStyles.HexNumber);
                            dictionary.Add(code, ch.ToString());
                        }
                    }
                    else
                    {
                        // Longer destinations are split into four-digit units after a value is
                        // removed, so "<0005> <00660069>" maps code 5 to "fi". Digits beyond a
                        // multiple of four are ignored.
                        string hex = parts[1];
                        hex = hex.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), "");
                        string value = "";
                        int count = hex.Length / 4;
                        for (int j = 0; j < count; j++)
                        {
                            char ch = (char)long.Parse(hex.Substring(0, 4), NumberStyles.HexNumber);
                            hex = hex.Substring(4);
                            value += ch.ToString();
                        }
                        double code = long.Parse(parts[0], NumberStyles.HexNumber);
                        if (!dictionary.ContainsKey(code))
                        {
                            dictionary.Add(code, value.ToString());
                        }
                    }
                }
            }
            else
            {
                string[] lines = section.Split(new char[] { '\n', '\r' });
                for (int i = 0; i < lines.Length; i++)
                {
                    List<string> parts = SplitBracketed(lines[i]);
                    // Three tokens form a range whose codes take consecutive values from the base:
                    // "<0020> <0022> <0041>" gives codes 32, 33 and 34 the base plus 0, 1 and 2.
                    // The upper bound is capped at 65535.
                    if (parts.Count == 3)
                    {
                        double low = long.Parse(parts[0], NumberStyles.HexNumber);
                        double high = Math.Min(long.Parse(parts[1], NumberStyles.HexNumber), (double)char.MaxValue);
                        string target = parts[2];
                        double baseCode = Convert.ToInt64(target, 16);
                        double offset = 0d;
                        for (double code = low; code <= high; code++)
                        {
                            // Each sum is formatted with a format from DecryptString, reparsed as
                            // hex, and cut to 16 bits by the ushort cast.
                            double sum = baseCode + offset;
                            int number = (int)sum;
                            string hex = number.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
                            double parsed = long.Parse(hex, NumberStyles.HexNumber);
                            char ch = (char)(ushort)parsed;
                            if (!dictionary.ContainsKey(code))
                            {
                                dictionary.Add(code, ch.ToString());
                            }
                            offset++;
                        }
                    }
                    else if (parts.Count > 1)
                    {
                        // Any other layout with more than one token: codes from low to high take
                        // the remaining tokens in order, so "<0001> <0003> [<0061> <0062> <0063>]"
                        // gives codes 1, 2 and 3 the chars a, b and c. Codes already mapped are
                        // skipped without consuming a token, and the loop stops when the tokens
                        // run out.
                        double low = long.Parse(parts[0], NumberStyles.HexNumber);
                        double high = Math.Min(long.Parse(parts[1], NumberStyles.HexNumber), (double)char.MaxValue);
                        int index = 2;
                        for (double code = low; code <= high; code++)
                        {
                            if (dictionary.ContainsKey(code))
                            {
                                continue;
                            }
                            char ch = (char)long.Parse(parts[index], NumberStyles.HexNumber);
                            dictionary.Add(code, ch.ToString());
                            index++;
                            if (index > parts.Count - 1)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Builds the code-to-text map from the encoding's differences array. A number sets the current
    /// code; each following name is stored under that code as a decimal string, and then the code
    /// advances. [32 /a /b 40 /c] gives keys "32", "33" and "40". Names pass through
    /// LookupGlyphName, and a code repeated in the array makes Dictionary.Add throw.
    /// </summary>
    private Dictionary<string, string> BuildNameMap()
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        PdfDictionary encoding = null;
        if (!root.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)))
        {
            return dictionary;
        }
        // The encoding may be inline or behind a reference. Any other type leaves encoding null
        // and yields an empty map.
        if (root.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)) is PdfReference)
        {
            encoding = (root.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)) as PdfReference).Resolve() as PdfDictionary;
        }
        else if (root.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)) is PdfDictionary)
        {
            encoding = root.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)) as PdfDictionary;
        }
        if (encoding == null || !encoding.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)))
        {
            return dictionary;
        }
        int code = 0;
        PdfArray differences = encoding.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)) as PdfArray;
        // Names that appear before any number are counted from code 0.
        for (int i = 0; i < differences.Count; i++)
        {
            string text = string.Empty;
            if (differences.GetItem(i) is PdfNumber)
            {
                // GetIndex returns a float, which reaches int through its string form, so 32f
                // becomes "32" and then 32.
                float number = (differences.GetItem(i) as PdfNumber).GetIndex();
                text = number.ToString();
                code = int.Parse(text);
            }
            else if (differences.GetItem(i) is PdfName)
            {
                text = (differences.GetItem(i) as PdfName).GetValue();
                dictionary.Add(code.ToString(), LookupGlyphName(text));
                code++;
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Translates a glyph name to text through a two-step lookup: the name gives a case number from
    /// a shared table, and the switch turns that number into the result string. Null and unknown
    /// names are returned unchanged, so an unmapped name reaches the output as the name itself.
    /// </summary>
    internal static string LookupGlyphName(string glyphName)
    {
        string key = glyphName;
        if (key == null)
        {
            return glyphName;
        }
        // The table is created on the first call without locking and then kept in LookupTables for
        // every instance. Its entries are numbered 0 to 153, matching the cases of the switch
        // below.
        if (LookupTables.StringCodeTable93 == null)
        {
            LookupTables.StringCodeTable93 = new Dictionary<string, int>(154)
            {
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 0 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 1 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 2 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 3 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 4 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 5 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 6 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 7 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 8 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 9 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 10 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 11 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 12 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 13 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 14 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 15 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 16 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 17 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 18 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 19 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 20 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 21 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 22 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 23 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 24 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 25 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 26 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 27 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 28 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 29 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 30 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 31 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 32 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 33 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 34 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 35 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 36 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 37 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 38 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 39 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 40 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 41 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 42 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 43 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 44 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 45 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 46 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 47 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 48 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 49 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 50 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 51 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 52 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 53 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 54 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 55 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 56 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 57 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 58 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 59 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 60 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 61 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 62 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 63 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 64 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 65 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 66 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 67 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 68 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 69 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 70 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 71 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 72 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 73 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 74 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 75 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 76 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 77 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 78 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 79 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 80 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 81 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 82 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 83 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 84 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 85 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 86 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 87 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 88 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 89 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 90 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 91 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 92 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 93 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 94 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 95 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 96 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 97 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 98 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 99 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 100 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 101 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 102 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 103 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 104 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 105 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 106 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 107 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 108 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 109 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 110 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 111 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 112 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 113 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 114 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 115 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 116 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 117 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 118 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 119 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 120 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 121 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 122 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 123 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 124 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 125 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 126 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 127 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 128 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 129 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 130 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 131 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 132 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 133 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 134 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 135 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 136 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 137 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 138 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 139 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 140 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 141 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 142 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 143 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 144 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 145 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 146 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 147 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 148 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 149 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 150 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 151 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 152 },
                { LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), 153 }
            };
        }
        int num;
        if (!LookupTables.StringCodeTable93.TryGetValue(key, out num))
        {
            return glyphName;
        }
        switch (num)
        {
            case 0: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 1: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 2: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 3: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 4: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 5: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 6: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 7: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 8: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 9: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 10: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 11: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 12: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 13: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 14: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 15: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 16: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 17: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 18: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 19: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 20: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 21: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 22: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 23: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 24: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 25: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 26: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 27: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 28: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 29: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 30: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 31: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 32: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 33: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 34: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 35: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 36: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 37: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 38: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 39: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 40: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 41: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 42: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 43: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 44: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 45: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 46: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 47: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 48: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 49: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 50: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 51: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 52: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 53: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 54: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 55: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 56: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 57: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 58: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 59: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 60: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 61: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 62: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 63: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 64: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 65: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 66: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 67: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 68: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 69: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 70: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 71: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 72: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 73: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 74: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 75: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 76: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 77: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 78: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 79: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 80: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 81: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 82: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 83: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 84: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 85: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 86: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 87: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 88: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 89: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 90: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 91: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 92: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 93: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 94: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 95: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 96: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 97: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 98: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 99: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 100: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 101: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 102: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 103: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 104: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 105: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 106: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 107: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 108: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 109: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 110: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 111: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 112: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 113: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 114: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 115: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 116: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 117: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 118: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 119: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 120: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 121: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 122: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 123: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 124: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 125: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 126: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 127: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 128: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 129: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 130: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 131: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 132: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 133: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 134: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 135: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 136: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 137: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 138: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 139: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 140: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 141: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 142: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 143: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 144: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 145: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 146: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 147: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 148: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 149: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 150: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            case 151: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
            // This case builds its result inline: the single control character U+0013.
            case 152:
                {
                    string text = "";
                    text = string.Concat(text, '\u0013');
                    return text;
                }
            case 153: return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
        }
        // Reached only when a table number has no matching case.
        return glyphName;
    }

    /// <summary>
    /// Maps a string through GlyphMap in one of two ways. First the chars are treated as bytes that
    /// form UTF-16 big-endian codes, and each code is mapped; if every code is found, that result
    /// is returned. Otherwise the original chars are walked one at a time, with backslash escapes,
    /// two-byte splits and NameMap as fallbacks.
    /// </summary>
    private string DecodeWithGlyphMap(string encoded)
    {
        string text = string.Empty;
        bool escaped = false;
        bool complete = true;
        string unicode = encoded;
        text = string.Empty;
        unicode = Unescape(unicode);
        List<byte> list = new List<byte>();
        string source = encoded;
        for (int i = 0; i < source.Length; i++)
        {
            char item = source[i];
            list.Add((byte)item);
        }
        unicode = Encoding.BigEndianUnicode.GetString(list.ToArray());
        for (int i = 0; i < unicode.Length; i++)
        {
            char ch = unicode[i];
            // One unmapped code abandons the whole first pass and discards its partial output.
            if (!GlyphMap.ContainsKey(ch))
            {
                text = string.Empty;
                complete = false;
                break;
            }
            string glyph = GlyphMap[ch];
            // From each mapped value, the first occurrence of a value from DecryptString is
            // located and one char is removed at that position.
            if (glyph.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)))
            {
                int index = glyph.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
                glyph = glyph.Remove(index, 1);
            }
            text += glyph;
        }
        if (complete)
        {
            return text;
        }
        for (int i = 0; i < encoded.Length; i++)
        {
            char ch = encoded[i];
            int code = ch;
            // A backslash only sets the escape flag; the following char is then read as an escape
            // letter rather than looked up as a code.
            if (ch == '\\' && !escaped)
            {
                escaped = true;
                continue;
            }
            if (GlyphMap.ContainsKey(code) && !escaped)
            {
                string glyph = GlyphMap[ch];
                if (glyph.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)))
                {
                    int index = glyph.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
                    glyph = glyph.Remove(index, 1);
                }
                text += glyph;
                escaped = false;
                continue;
            }
            // A char above 256 is split into its two big-endian bytes and used only when both
            // bytes are mapped, so U+0102 needs codes 1 and 2 in the map.
            if (code > 256 && !escaped)
            {
                byte[] bytes = Encoding.BigEndianUnicode.GetBytes(new char[] { ch });
                bool found = true;
                for (int j = 0; j < bytes.Length; j++)
                {
                    if (!GlyphMap.ContainsKey(bytes[j]))
                    {
                        found = false;
                        break;
                    }
                }
                if (found)
                {
                    for (int j = 0; j < bytes.Length; j++)
                    {
                        string glyph = GlyphMap[bytes[j]];
                        if (glyph.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)))
                        {
                            int index = glyph.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
                            glyph = glyph.Remove(index, 1);
                        }
                        text += glyph;
                    }
                    escaped = false;
                    continue;
                }
            }
            if (escaped)
            {
                // C-style escape letters map to codes 7 through 13 (\a through \r). Those codes
                // must exist in GlyphMap, or the indexer throws KeyNotFoundException. An escaped
                // NUL adds nothing, and any other escaped char is used only if mapped, so \( and
                // \) give their mapped glyphs.
                switch (ch)
                {
                    case 'a':
                        text += GlyphMap[7d];
                        break;
                    case 'b':
                        text += GlyphMap[8d];
                        break;
                    case 't':
                        text += GlyphMap[9d];
                        break;
                    case 'n':
                        text += GlyphMap[10d];
                        break;
                    case 'v':
                        text += GlyphMap[11d];
                        break;
                    case 'f':
                        text += GlyphMap[12d];
                        break;
                    case 'r':
                        text += GlyphMap[13d];
                        break;
                    case '\0':
                        break;
                    default:
                        if (GlyphMap.ContainsKey(ch))
                        {
                            text += GlyphMap[ch];
                        }
                        break;
                }
                escaped = false;
            }
            else if (NameMap != null && NameMap.Count > 0)
            {
                // An unmapped plain char goes through NameMap when that map has entries. Otherwise
                // it is copied as is, except NUL, which is dropped.
                text += DecodeWithNameMap(ch.ToString());
            }
            else if (ch != '\0')
            {
                text = text + ch;
            }
        }
        return text;
    }

    /// <summary>
    /// Maps each char through NameMap by its decimal code, so 'A' looks up "65". The map is checked
    /// before escapes, so a mapped backslash is output as its mapped text and never starts an
    /// escape. Escape letters go through GlyphMap codes 7 to 13, which reads and may build
    /// GlyphMap, and other escaped chars are dropped.
    /// </summary>
    private string DecodeWithNameMap(string encoded)
    {
        string text = string.Empty;
        bool escaped = false;
        string source = encoded;
        for (int i = 0; i < source.Length; i++)
        {
            char ch = source[i];
            int code = ch;
            if (NameMap.ContainsKey(code.ToString()))
            {
                text = text + NameMap[code.ToString()];
                escaped = false;
            }
            else if (escaped)
            {
                switch (ch)
                {
                    case 'a':
                        text += GlyphMap[7d];
                        break;
                    case 'b':
                        text += GlyphMap[8d];
                        break;
                    case 't':
                        text += GlyphMap[9d];
                        break;
                    case 'n':
                        text += GlyphMap[10d];
                        break;
                    case 'v':
                        text += GlyphMap[11d];
                        break;
                    case 'f':
                        text += GlyphMap[12d];
                        break;
                    case 'r':
                        text += GlyphMap[13d];
                        break;
                }
                // The flag is cleared whether or not the escape letter was recognised.
                escaped = false;
            }
            else if (ch == '\\')
            {
                escaped = true;
            }
            else
            {
                text = text + ch;
            }
        }
        return text;
    }

    /// <summary>
    /// Resolves escape sequences while the text contains a marker from DecryptString. Each pass
    /// reads the char after the first backslash and looks up its number in a shared table of eight
    /// entries. The matching case applies Replace across the whole string, and an unknown escape
    /// takes the default, which removes a value. The loop ends only once the replacements have
    /// removed every marker, and a backslash as the last char makes Substring throw.
    /// </summary>
    private string Unescape(string text)
    {
        while (text.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13)))
        {
            int index = text.IndexOf('\\');
            string escape = text.Substring(index + 1, 1);
            // Built once on first use, without locking, and shared through LookupTables like the
            // glyph-name table.
            if (LookupTables.StringCodeTable94 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(8);
                table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), 0);
                table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), 1);
                table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), 2);
                table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), 3);
                table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), 4);
                table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), 5);
                table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), 6);
                table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), 7);
                LookupTables.StringCodeTable94 = table;
            }
            int num;
            if (!LookupTables.StringCodeTable94.TryGetValue(escape, out num))
            {
                num = -1;
            }
            switch (num)
            {
                case 0:
                    text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
                    break;
                case 1:
                    text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
                    break;
                case 2:
                    text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
                    break;
                case 3:
                    text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
                    break;
                case 4:
                    text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
                    break;
                case 5:
                    text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
                    break;
                case 6:
                    text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
                    break;
                case 7:
                    text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
                    break;
                default:
                    text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), "");
                    break;
            }
        }
        return text;
    }

    /// <summary>
    /// Removes every occurrence of one value from DecryptString. DecodeHex calls this before it
    /// counts digits.
    /// </summary>
    private string StripSpacing(string text)
    {
        if (text.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6)))
        {
            text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), "");
        }
        return text;
    }

    /// <summary>
    /// Collects the contents between each '&lt;' and the next '&gt;' and drops everything outside
    /// the brackets. "&lt;0020&gt; &lt;0022&gt; [&lt;0041&gt; &lt;0042&gt;]" gives 0020, 0022, 0041
    /// and 0042. The scan stops when either bracket is missing, so an unclosed token is dropped.
    /// </summary>
    internal static List<string> SplitBracketed(string line)
    {
        List<string> list = new List<string>();
        string text = line;
        while (true)
        {
            int start = text.IndexOf('<');
            int end = text.IndexOf('>');
            if (start < 0 || end < 0)
            {
                break;
            }
            string item = text.Substring(start + 1, end - 1 - start);
            list.Add(item);
            text = text.Substring(end + 1, text.Length - 1 - end);
        }
        return list;
    }
}
