/*
 * Turns string operands from a font dictionary into readable text, and also reads the font's base
 * name, style and descriptor entries. A FontTextDecoder wraps one PdfDictionary2 and fills two
 * caches on first use: a code-to-text map that ParseToUnicode builds from a stream entry, and a
 * code-to-text map that ParseDifferences builds from an encoding array. DecodeFontName and
 * SplitSegments split an operand written in parentheses, angle brackets or square brackets into
 * parts. They turn each part into raw characters with DecodeLiteral or DecodeHex, then pass the
 * result through ApplyGlyphMap or ApplyDifferences. The getters parse only while a cache is null,
 * so a map given to SetGlyphMap before first use takes the place of parsing, and ParseWithMaps
 * relies on this to supply fallback maps.
 */
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Data;
using System;
using System.Resources;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Text;
using System.Globalization;
using System.Security;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Printing;
using LanvoDex.Actions;

/// <summary>
/// Every decoding call and the name and style getters read fontDictionary directly, so an instance
/// with a null dictionary throws NullReferenceException as soon as one of them parses.
/// </summary>
internal class FontTextDecoder {

    private const string UnknownGlyph = "?";

    /// <summary>
    /// Cached base name, where null means not read yet; an empty string (no entry) is cached and is
    /// not read again.
    /// </summary>
    private string fontName;
    /// <summary>
    /// Regular also serves as the not-read marker, so a font whose style really is Regular is read
    /// from the dictionary again on every Style access.
    /// </summary>
    private FontStyle fontStyle;
    /// <summary>
    /// Null when the constructor argument was not a PdfDictionary2 or when the parameterless
    /// constructor was used.
    /// </summary>
    private PdfDictionary2 fontDictionary;
    /// <summary>
    /// Keys are doubles. ParseToUnicode stores hex source codes converted to double, and lookups
    /// cast a char or byte to double so the keys match; for example, code 0x41 is key 65.0.
    /// </summary>
    private Dictionary<double, string> glyphMap;
    /// <summary>
    /// Keys are decimal strings of a character code, e.g. "65", which matches code.ToString() in
    /// ApplyDifferences.
    /// </summary>
    private Dictionary<string, string> differences;

    /// <summary>
    /// Leaves fontDictionary null, so decoding and the name and style getters need a dictionary
    /// from the other constructor.
    /// </summary>
    public FontTextDecoder() {
    }

    /// <summary>
    /// The as cast gives null, instead of throwing, when primitive is some other sprỶ.
    /// </summary>
    public FontTextDecoder(sprỶ primitive) {
        fontDictionary = primitive as PdfDictionary2;
    }

    /// <summary>
    /// Parsed once by ReadFontName and then returned from fontName.
    /// </summary>
    public string FontName {
        get {
            if (fontName == null) {
                fontName = ReadFontName();
            }
            return fontName;
        }
    }

    public FontStyle Style {
        get {
            if (fontStyle == FontStyle.Regular) {
                fontStyle = ReadFontStyle();
            }
            return fontStyle;
        }
    }

    /// <summary>
    /// Parses the stream entry on the first call. ParseToUnicode always returns a map, possibly
    /// empty, so the cache stays non-null after that unless SetGlyphMap(null) clears it, which
    /// makes the next call parse again.
    /// </summary>
    internal Dictionary<double, string> GetGlyphMap() {
        if (glyphMap == null) {
            glyphMap = ParseToUnicode();
        }
        return glyphMap;
    }

    /// <summary>
    /// Replaces the code-to-text cache outright. A map set here takes the place of parsing, because
    /// GetGlyphMap parses only while the field is null.
    /// </summary>
    internal void SetGlyphMap(Dictionary<double, string> map) {
        glyphMap = map;
    }

    /// <summary>
    /// Parses the encoding array on the first call; an empty map is cached, so a font without one
    /// is not parsed again.
    /// </summary>
    internal Dictionary<string, string> GetDifferences() {
        if (differences == null) {
            differences = ParseDifferences();
        }
        return differences;
    }

    /// <summary>
    /// This overload shares the SetGlyphMap name but stores into differences; the compiler picks it
    /// by the Dictionary&lt;string, string&gt; argument type.
    /// </summary>
    internal void SetGlyphMap(Dictionary<string, string> map) {
        differences = map;
    }

    internal PdfDictionary2 FontDictionary {
        get { return fontDictionary; }
    }

    /// <summary>
    /// Decodes one operand, and its first character picks the form: '(' literal, '&lt;' hex, '[' an
    /// array of literal and hex parts. For example, "&lt;0041&gt;" becomes "0041", which DecodeHex
    /// turns into "A". An empty string throws IndexOutOfRangeException at value[0]. Any other first
    /// character leaves result empty before the maps run.
    /// </summary>
    public string DecodeFontName(string text) {
        string result = string.Empty;
        string value = text;
        char first = value[0];
        if (first == '(') {
            // Substring(1, Length - 2) drops the first and last characters without checking them,
            // so "(AB)" leaves "AB"; a one-character operand gives a negative length and throws.
            value = value.Substring(1, value.Length - 2);
            result = DecodeLiteral(value);
        } else if (first == '<') {
            string hex = value.Substring(1, value.Length - 2);
            result = DecodeHex(hex);
        } else if (first == '[') {
            value = value.Substring(1, value.Length - 2);
            while (value.Length > 0) {
                bool isHex = false;
                int start = value.IndexOf('(');
                int end = value.IndexOf(')');
                // Literal parts are searched for first; angle-bracket parts are looked at only
                // once no '(' remains.
                if (start >= 0) {
                    if (end > 0) {
                        // A ')' preceded by a backslash is escaped, so the end moves on to the
                        // next ')' as long as one exists; for a\)b) the end skips the first ')'
                        // and the part becomes a\)b.
                        while (value[end - 1] == '\\' && value.IndexOf(')', end + 1) >= 0) {
                            end = value.IndexOf(')', end + 1);
                        }
                    }
                } else {
                    start = value.IndexOf('<');
                    end = value.IndexOf('>');
                    // With no '(' and no '<' left, nothing more is decoded and the remaining text
                    // is ignored.
                    if (start < 0) {
                        break;
                    }
                    isHex = true;
                }
                string part = value.Substring(start + 1, end - start - 1);
                if (!isHex) {
                    result += DecodeLiteral(part);
                } else {
                    result += DecodeHex(part);
                }
                // Everything up to and including the closing character is cut off, so the next
                // pass searches only the remaining text.
                value = value.Substring(end + 1, value.Length - end - 1);
            }
        }

        // The code-to-text map wins over the differences map; calling GetGlyphMap here also
        // triggers the stream parse on first use.
        if (GetGlyphMap() != null && GetGlyphMap().Count > 0) {
            result = ApplyGlyphMap(result);
        } else if (GetDifferences() != null && GetDifferences().Count > 0) {
            result = ApplyDifferences(result);
        }

        // When both maps are empty and the three key tests pass, the decoded text is
        // reinterpreted. Each char is cut to its low byte and the bytes are read as big-endian
        // UTF-16, so the chars 0x00 0x41 become "A".
        if (fontDictionary.ContainsKey2(PdfNamedAction.b("", 0))
            && GetGlyphMap().Count == 0
            && GetDifferences().Count == 0
            && fontDictionary.ᜈ(PdfNamedAction.b("", 0)) is PdfName
            && (fontDictionary.ᜈ(PdfNamedAction.b("", 0)) as PdfName).ᜅ() == PdfNamedAction.b("", 0)) {
            // Escape sequences are resolved first, so that each remaining char stands for one byte
            // before the pairing.
            string unescaped = Unescape(result);
            List<byte> bytes = new List<byte>();
            foreach (char ch in unescaped) {
                bytes.Add((byte)ch);
            }
            result = Encoding.BigEndianUnicode.GetString(bytes.ToArray());
        }
        return result;
    }

    /// <summary>
    /// Fills only the caches that are still empty after the font's own parse, so maps the
    /// dictionary provides always win over the ones passed in. The second call goes to the
    /// Dictionary&lt;string, string&gt; overload and sets differences.
    /// </summary>
    public string ParseWithMaps(string text, Dictionary<double, string> unicodeMap, Dictionary<string, string> differenceMap) {
        if (GetGlyphMap() == null || GetGlyphMap().Count == 0) {
            SetGlyphMap(unicodeMap);
        }
        if (GetDifferences() == null || GetDifferences().Count == 0) {
            SetGlyphMap(differenceMap);
        }
        return DecodeFontName(text);
    }

    /// <summary>
    /// Splits an array operand into a list of entries: decoded parts, each with the
    /// PdfNamedAction.b("", 17) string appended, interleaved with the raw text between them. For
    /// example, "[(A) -20 (B)]" gives A plus suffix, " -20 ", then B plus suffix. Only the '[' form
    /// adds entries, so '(' and '&lt;' operands return an empty list. Any exception, such as an
    /// empty string at text[0], makes the result null.
    /// </summary>
    public List<string> SplitSegments(string text) {
        List<string> segments;
        try {
            string result = string.Empty;
            string value = text;
            List<string> parts = new List<string>();
            char first = value[0];
            if (first == '(') {
                value = value.Substring(1, value.Length - 2);
                result = DecodeLiteral(value);
                if (fontDictionary.ContainsKey2(PdfNamedAction.b("", 17))
                    && fontDictionary.ᜈ(PdfNamedAction.b("", 17)) is PdfName
                    && (fontDictionary.ᜈ(PdfNamedAction.b("", 17)) as PdfName).ᜅ() == PdfNamedAction.b("", 17)) {
                    string unescaped = Unescape(result);
                    List<byte> bytes = new List<byte>();
                    foreach (char ch in unescaped) {
                        bytes.Add((byte)ch);
                    }
                    result = Encoding.BigEndianUnicode.GetString(bytes.ToArray());
                }
            } else if (first == '<') {
                string hex = value.Substring(1, value.Length - 2);
                result = DecodeHex(hex);
            } else if (first == '[') {
                value = value.Substring(1, value.Length - 2);
                while (value.Length > 0) {
                    bool isHex = false;
                    int start = value.IndexOf('(');
                    int end = value.IndexOf(')');
                    // When no '(' remains, angle-bracket parts are used; with neither, the loop
                    // stops and the trailing text is dropped.
                    if (start < 0) {
                        start = value.IndexOf('<');
                        end = value.IndexOf('>');
                        if (start < 0) {
                            break;
                        }
                        isHex = true;
                    }
                    // A part with no closing character is kept raw as the last entry.
                    if (end < 0) {
                        parts.Add(value);
                        break;
                    }
                    if (end > 0) {
                        while (value[end - 1] == '\\' && value.IndexOf(')', end + 1) >= 0) {
                            end = value.IndexOf(')', end + 1);
                        }
                    }
                    // Text before the opening character, such as the number between two parts,
                    // becomes its own entry, keeping it in order between the decoded parts.
                    if (start != 0) {
                        parts.Add(value.Substring(0, start));
                    }
                    string inner = value.Substring(start + 1, end - start - 1);
                    string segment;
                    if (!isHex) {
                        segment = DecodeLiteral(inner);
                    } else {
                        segment = DecodeHex(inner);
                    }
                    result += segment;
                    // Here the differences map is tried before the code-to-text map, the reverse
                    // of DecodeFontName; with neither, only escape sequences are resolved.
                    if (GetDifferences() != null && GetDifferences().Count > 0) {
                        segment = ApplyDifferences(segment);
                    } else if (GetGlyphMap() != null && GetGlyphMap().Count > 0) {
                        segment = ApplyGlyphMap(segment);
                    } else {
                        segment = Unescape(segment);
                    }
                    // Only decoded parts get this suffix; the raw text entries are added without
                    // it.
                    segment += PdfNamedAction.b("", 17);
                    parts.Add(segment);
                    value = value.Substring(end + 1, value.Length - end - 1);
                }
            }

            if (GetDifferences() != null && GetDifferences().Count > 0) {
                result = ApplyDifferences(result);
            } else if (GetGlyphMap() != null && GetGlyphMap().Count > 0) {
                result = ApplyGlyphMap(result);
            }
            segments = parts;
        } catch (Exception) {
            segments = null;
        }
        return segments;
    }

    /// <summary>
    /// Replaces octal escapes with decoded characters. Each pass finds the next backslash after the
    /// previous index, or, if none is left, the next NUL, which then reads two digits instead of
    /// three. It collects the following digits and replaces the whole escape with one character.
    /// For example, a backslash followed by 101 gives octal 101 = 65; with both maps empty, that
    /// byte is read through code page 1252 as "A", which replaces the four chars.
    /// </summary>
    private string DecodeLiteral(string text) {
        string result = text;
        // Builds the code-to-text cache before the loop chooses between the maps; the returned map
        // itself is not kept here.
        GetGlyphMap();
        int index = -1;
        int length = 3;
        while (result.Contains(PdfNamedAction.b("", 18)) || result.Contains(PdfNamedAction.b("", 18))) {
            string digits = string.Empty;
            if (result.IndexOf('\\', index + 1) >= 0) {
                index = result.IndexOf('\\', index + 1);
            } else {
                index = result.IndexOf('\0', index + 1);
                if (index < 0) {
                    return result;
                }
                length = 2;
            }
            // Scans up to length characters after the escape. A non-digit clears the digits and
            // stops, so a backslash followed by a letter is left as it is; running past the end
            // also clears them.
            for (int position = index + 1; position <= index + length; position++) {
                if (position >= result.Length) {
                    digits = string.Empty;
                    continue;
                }
                int digit = 0;
                char ch = result[position];
                if (!int.TryParse(ch.ToString(), out digit)) {
                    digits = string.Empty;
                    break;
                }
                if (digit < 8) {
                    digits = digits + result[position];
                }
            }
            // Empty digits leave the text unchanged, and the next pass resumes its search after
            // this index.
            if (digits != string.Empty) {
                // Octal to integer: "101" is 1·64 + 0·8 + 1 = 65.
                int code = (int)Convert.ToUInt64(digits, 8);
                char decoded = (char)code;
                if (GetGlyphMap() != null && GetGlyphMap().Count > 0) {
                    string mapped = ApplyGlyphMap(decoded.ToString());
                    // Removes the backslash and the length characters after it, four chars for a
                    // three-digit escape, and inserts the mapped text in their place.
                    result = result.Remove(index, length + 1);
                    result = result.Insert(index, mapped);
                } else if (GetDifferences() != null && GetDifferences().Count > 0) {
                    string mapped = ApplyDifferences(decoded.ToString());
                    result = result.Remove(index, length + 1);
                    result = result.Insert(index, mapped);
                } else {
                    string plain = string.Empty;
                    Encoding encoding = Encoding.GetEncoding(1252);
                    // Convert.ToByte throws OverflowException for codes above 255, such as octal
                    // 777 = 511, so this path needs a one-byte code.
                    plain = encoding.GetString(new byte[] { Convert.ToByte(code) });
                    result = result.Remove(index, length + 1);
                    result = result.Insert(index, plain);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Turns hex digits into characters: four digits per char while the remaining length is a
    /// multiple of four, otherwise two. "00410042" gives "A" then "B", and "414243" (length 6)
    /// switches to two digits and gives "ABC". Once width becomes 2 it stays 2. An odd digit count
    /// leaves one digit that Substring cannot take, which throws ArgumentOutOfRangeException.
    /// </summary>
    private string DecodeHex(string hex) {
        string result = string.Empty;
        int width = 4;
        // Separators are removed first so they do not count toward the length test.
        hex = StripSeparators(hex);
        string original = hex;
        string decoded = null;
        while (hex.Length > 0) {
            // The test looks at what remains: for "004142" the six digits fail it at once, giving
            // 0x00, 'A' and 'B' instead of a four-digit char.
            if (hex.Length % 4 != 0) {
                width = 2;
            }
            string chunk = hex.Substring(0, width);
            // Each chunk becomes one char by a direct cast, so a four-digit chunk is a UTF-16 unit
            // and a two-digit chunk is a code below 256.
            int code = (int)long.Parse(chunk, NumberStyles.HexNumber);
            result = result + (char)code;
            hex = hex.Substring(width, hex.Length - width);
            decoded = result.ToString();
        }
        // If the decoded text contains the PdfNamedAction.b("", 9) string, the whole digit string
        // is parsed again as one int. Its four bytes are taken in BitConverter order and decoded
        // with code page 1251, and only the first character is kept. More than eight hex digits
        // make int.Parse throw OverflowException.
        if (decoded != null && (decoded.Contains(PdfNamedAction.b("", 9)) || decoded.Contains(PdfNamedAction.b("", 9)))) {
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
    /// Returns an empty string when ContainsKey2 fails for the key; otherwise the ᜅ() text of the
    /// PdfName is trimmed in up to three steps. When the first test holds, only the text after the
    /// first '+' is kept, so XYZ+Name-Bold becomes Name-Bold. The next step keeps the text before
    /// the first '-' or ',', giving Name. The last step removes every occurrence of the tested
    /// string.
    /// </summary>
    private string ReadFontName() {
        string name = string.Empty;
        if (!fontDictionary.ContainsKey2(PdfNamedAction.b("", 15))) {
            return name;
        }
        PdfName baseFont = fontDictionary.ᜈ(PdfNamedAction.b("", 15)) as PdfName;
        if (!baseFont.ᜅ().Contains(PdfNamedAction.b("", 15))) {
            name = baseFont.ᜅ();
        } else {
            name = baseFont.ᜅ().Split('+')[1];
        }
        if (name.Contains(PdfNamedAction.b("", 15))) {
            name = name.Split('-')[0];
        } else if (name.Contains(PdfNamedAction.b("", 15))) {
            name = name.Split(',')[0];
        }
        if (name.Contains(PdfNamedAction.b("", 15))) {
            name = name.Replace(PdfNamedAction.b("", 15), "");
        }
        return name;
    }

    /// <summary>
    /// Returns Regular unless the key exists and one of the two separator tests holds. The suffix
    /// is the second field after splitting on '-' or ',', so A-B-C gives B. It is matched against
    /// three pairs of names, which give Italic, Bold, or both; any other suffix stays Regular.
    /// </summary>
    private FontStyle ReadFontStyle() {
        FontStyle style = FontStyle.Regular;
        if (!fontDictionary.ContainsKey2(PdfNamedAction.b("", 7))) {
            return style;
        }
        PdfName baseFont = fontDictionary.ᜈ(PdfNamedAction.b("", 7)) as PdfName;
        if (!baseFont.ᜅ().Contains(PdfNamedAction.b("", 7)) && !baseFont.ᜅ().Contains(PdfNamedAction.b("", 7))) {
            return style;
        }
        string suffix = string.Empty;
        if (baseFont.ᜅ().Contains(PdfNamedAction.b("", 7))) {
            suffix = baseFont.ᜅ().Split('-')[1];
        } else if (baseFont.ᜅ().Contains(PdfNamedAction.b("", 7))) {
            suffix = baseFont.ᜅ().Split(',')[1];
        }
        if (suffix == PdfNamedAction.b("", 7) || suffix == PdfNamedAction.b("", 7)) {
            style = FontStyle.Italic;
        } else if (suffix == PdfNamedAction.b("", 7) || suffix == PdfNamedAction.b("", 7)) {
            style = FontStyle.Bold;
        } else if (suffix == PdfNamedAction.b("", 7) || suffix == PdfNamedAction.b("", 7)) {
            style = FontStyle.Bold | FontStyle.Italic;
        }
        return style;
    }

    /// <summary>
    /// Uses a PdfDictionary2 directly, otherwise casts the node to sprឹ and uses what its ᜅ()
    /// returns. Returns null when that gives no dictionary or the key is absent. A node of neither
    /// type makes the cast null, and the ᜅ() call then throws NullReferenceException.
    /// </summary>
    internal sprỶ FindChildNode(sprỶ node, string key) {
        PdfDictionary2 dictionary = node as PdfDictionary2;
        if (dictionary == null) {
            dictionary = (node as sprឹ).ᜅ() as PdfDictionary2;
        }
        if (dictionary == null) {
            return null;
        }
        if (!dictionary.ContainsKey2(key)) {
            return null;
        }
        return dictionary.ᜈ(key);
    }

    /// <summary>
    /// Unwraps the node the same way as FindChildNode, but without the null check on the
    /// dictionary. Only PdfName values (through ᜅ()) and sprᴔ values (through ᜆ()) are returned as
    /// text; any other value type, or a missing key, gives null.
    /// </summary>
    internal string ReadValue(sprỶ node, string key) {
        PdfDictionary2 dictionary = node as PdfDictionary2;
        if (dictionary == null) {
            dictionary = (node as sprឹ).ᜅ() as PdfDictionary2;
        }
        if (!dictionary.ContainsKey2(key)) {
            return null;
        }
        sprỶ value = dictionary.ᜈ(key);
        if (value is PdfName) {
            return (value as PdfName).ᜅ();
        }
        if (value is sprᴔ) {
            return (value as sprᴔ).ᜆ();
        }
        return null;
    }

    /// <summary>
    /// Reports whether the font's descriptor carries certain entries, with the branch chosen by the
    /// subtype string. Two branches go from an array entry, through the result of its ᜂ(0), to a
    /// descendant dictionary and its descriptor, and accept any child found by FindChildNode. The
    /// other four find the descriptor with FindChildNode and test one or two keys with
    /// ContainsKey3. A subtype matching no branch, or a missing descriptor, returns false.
    /// </summary>
    internal bool CheckDescriptor() {
        bool result = false;
        string subtype = ReadValue(fontDictionary, PdfNamedAction.b("", 19));
        // An empty or missing subtype is read a second time before the comparisons.
        if (string.IsNullOrEmpty(subtype)) {
            subtype = ReadValue(fontDictionary, PdfNamedAction.b("", 19));
        }

        if (subtype == PdfNamedAction.b("", 19)) {
            sprỶ descendants = fontDictionary.Entries()[new PdfName(PdfNamedAction.b("", 19))];
            if (descendants is sprឹ) {
                descendants = (descendants as sprឹ).ᜅ();
            }
            PdfArray descendantArray = descendants as PdfArray;
            sprỶ descendant = descendantArray.ᜂ(0);
            if (descendant is sprឹ) {
                descendant = (descendant as sprឹ).ᜅ();
            }
            PdfDictionary2 descendantFont = descendant as PdfDictionary2;
            sprỶ descriptor = descendantFont.Entries()[new PdfName(PdfNamedAction.b("", 19))];
            if (descriptor is sprឹ) {
                descriptor = (descriptor as sprឹ).ᜅ();
            }
            PdfDictionary2 descriptorDictionary = descriptor as PdfDictionary2;
            // Up to three FindChildNode lookups are tried in turn, stopping at the first non-null
            // child, and result is true if any of them found one.
            sprỶ fontFile = FindChildNode(descriptorDictionary, PdfNamedAction.b("", 19));
            if (fontFile == null) {
                fontFile = FindChildNode(descriptorDictionary, PdfNamedAction.b("", 19));
            }
            if (fontFile == null) {
                fontFile = FindChildNode(descriptorDictionary, PdfNamedAction.b("", 19));
            }
            result = fontFile != null;
        } else if (subtype == PdfNamedAction.b("", 19)) {
            sprỶ descriptor = FindChildNode(fontDictionary, PdfNamedAction.b("", 19));
            // A missing descriptor ends the check with false before any unwrapping.
            if (descriptor == null) {
                result = false;
                return result;
            }
            if (descriptor is sprឹ) {
                descriptor = (descriptor as sprឹ).ᜅ();
            }
            PdfDictionary2 descriptorDictionary = descriptor as PdfDictionary2;
            string firstKey = PdfNamedAction.b("", 19);
            string secondKey = PdfNamedAction.b("", 19);
            if (descriptorDictionary.ContainsKey3(new PdfName(firstKey))) {
                sprỶ entry = descriptorDictionary.Entries()[new PdfName(firstKey)];
                result = entry != null;
            } else if (descriptorDictionary.ContainsKey3(new PdfName(secondKey))) {
                sprỶ entry = descriptorDictionary.Entries()[new PdfName(secondKey)];
                result = entry == null;
            } else {
                result = false;
            }
        } else if (subtype == PdfNamedAction.b("", 19)) {
            sprỶ descriptor = FindChildNode(fontDictionary, PdfNamedAction.b("", 19));
            if (descriptor == null) {
                result = false;
                return result;
            }
            if (descriptor is sprឹ) {
                descriptor = (descriptor as sprឹ).ᜅ();
            }
            PdfDictionary2 descriptorDictionary = descriptor as PdfDictionary2;
            string key = PdfNamedAction.b("", 19);
            if (descriptorDictionary.ContainsKey3(new PdfName(key))) {
                sprỶ entry = descriptorDictionary.Entries()[new PdfName(key)];
                result = entry != null;
            }
        } else if (subtype == PdfNamedAction.b("", 19)) {
            sprỶ descriptor = FindChildNode(fontDictionary, PdfNamedAction.b("", 19));
            if (descriptor == null) {
                result = false;
                return result;
            }
            if (descriptor is sprឹ) {
                descriptor = (descriptor as sprឹ).ᜅ();
            }
            PdfDictionary2 descriptorDictionary = descriptor as PdfDictionary2;
            string key = PdfNamedAction.b("", 19);
            if (!descriptorDictionary.ContainsKey3(new PdfName(key))) {
                result = false;
            } else {
                sprỶ entry = descriptorDictionary.Entries()[new PdfName(key)];
                result = entry == null;
            }
        } else if (subtype == PdfNamedAction.b("", 19)) {
            sprỶ descriptor = FindChildNode(fontDictionary, PdfNamedAction.b("", 19));
            if (descriptor == null) {
                result = false;
                return result;
            }
            if (descriptor is sprឹ) {
                descriptor = (descriptor as sprឹ).ᜅ();
            }
            PdfDictionary2 descriptorDictionary = descriptor as PdfDictionary2;
            string key = PdfNamedAction.b("", 19);
            if (descriptorDictionary.ContainsKey3(new PdfName(key))) {
                sprỶ entry = descriptorDictionary.Entries()[new PdfName(key)];
                result = entry != null;
            }
        } else if (subtype == PdfNamedAction.b("", 19)) {
            sprỶ descendants = fontDictionary.Entries()[new PdfName(PdfNamedAction.b("", 19))];
            if (descendants is sprឹ) {
                descendants = (descendants as sprឹ).ᜅ();
            }
            PdfArray descendantArray = descendants as PdfArray;
            sprỶ descendant = descendantArray.ᜂ(0);
            if (descendant is sprឹ) {
                descendant = (descendant as sprឹ).ᜅ();
            }
            PdfDictionary2 descendantFont = descendant as PdfDictionary2;
            sprỶ descriptor = descendantFont.Entries()[new PdfName(PdfNamedAction.b("", 19))];
            if (descriptor is sprឹ) {
                descriptor = (descriptor as sprឹ).ᜅ();
            }
            PdfDictionary2 descriptorDictionary = descriptor as PdfDictionary2;
            sprỶ fontFile = FindChildNode(descriptorDictionary, PdfNamedAction.b("", 19));
            if (fontFile == null) {
                fontFile = FindChildNode(descriptorDictionary, PdfNamedAction.b("", 19));
            }
            if (fontFile == null) {
                fontFile = FindChildNode(descriptorDictionary, PdfNamedAction.b("", 19));
            }
            result = fontFile != null;
        }
        return result;
    }

    /// <summary>
    /// Builds the code-to-text map from a stream entry. The map is empty when the entry is missing
    /// or is not a PdfStream, either directly or through sprឹ. The bytes returned by ᜃ() are read
    /// as UTF-8 text and scanned in sections, each running from a start marker to an end marker.
    /// Single-code sections are handled first; when none remain, the scan restarts at the first
    /// marker and handles range sections. The method returns once no further range section is
    /// found.
    /// </summary>
    private Dictionary<double, string> ParseToUnicode() {
        Dictionary<double, string> map = new Dictionary<double, string>();
        if (!fontDictionary.ContainsKey2(PdfNamedAction.b("", 18))) {
            return map;
        }
        sprỶ entry = fontDictionary.ᜈ(PdfNamedAction.b("", 18));
        PdfStream stream;
        if (entry is sprឹ) {
            stream = (entry as sprឹ).ᜅ() as PdfStream;
        } else {
            stream = entry as PdfStream;
        }
        if (stream == null) {
            return map;
        }
        stream.ᜅ();
        string content = Encoding.UTF8.GetString(stream.ᜃ(), 0, stream.ᜃ().Length);
        bool inRange = false;
        bool inChar = false;
        int firstStart = content.IndexOf(PdfNamedAction.b("", 18));
        int firstEnd = content.IndexOf(PdfNamedAction.b("", 18));
        int position = firstStart;
        int start = firstStart;
        int end = firstEnd;
        while (true) {
            // Until a range section has been found, each pass first looks for another single-code
            // section after the previous end.
            if (!inRange) {
                start = content.IndexOf(PdfNamedAction.b("", 18), position);
                if (start >= 0) {
                    end = content.IndexOf(PdfNamedAction.b("", 18), start);
                    position = end;
                    inChar = true;
                } else {
                    // With no more single-code sections, position goes back to the first marker,
                    // so the range search covers the whole content.
                    inChar = false;
                    start = firstStart;
                    position = firstStart;
                    end = firstEnd;
                }
            }
            if (!inChar) {
                int rangeStart = content.IndexOf(PdfNamedAction.b("", 18), position);
                if (rangeStart >= 0) {
                    int rangeEnd = content.IndexOf(PdfNamedAction.b("", 18), position + 5);
                    start = rangeStart;
                    end = rangeEnd;
                    position = end;
                    inRange = true;
                } else {
                    inRange = false;
                }
                // With no range section left, the map is complete; this is the only exit from the
                // loop.
                if (!inRange) {
                    return map;
                }
            }

            string section = content.Substring(start, end - start);
            if (inChar) {
                // SplitBracketed gives each line's angle-bracket tokens; lines with fewer than two
                // tokens are skipped.
                string[] lines = section.Split(new char[] { '\n', '\r' });
                for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++) {
                    List<string> parts = SplitBracketed(lines[lineIndex]);
                    if (parts.Count <= 1) {
                        continue;
                    }
                    // A destination of up to four hex digits is one char, e.g. <01> <0041> maps 1
                    // to "A"; a code already present keeps its first mapping.
                    if (parts[1].Length <= 4) {
                        if (!map.ContainsKey(long.Parse(parts[0], NumberStyles.HexNumber))) {
                            char ch = (char)long.Parse(parts[1], NumberStyles.HexNumber);
                            map.Add(long.Parse(parts[0], NumberStyles.HexNumber), ch.ToString());
                        }
                    } else {
                        // Longer destinations are split into four-digit groups, each a UTF-16
                        // unit, so <05> <00410042> maps 5 to "AB". Digits beyond a multiple of
                        // four are ignored, and Dictionary.Add throws ArgumentException if code 5
                        // is already mapped.
                        string hex = parts[1];
                        hex = hex.Replace(PdfNamedAction.b("", 18), "");
                        string text = "";
                        int count = hex.Length / 4;
                        for (int i = 0; i < count; i++) {
                            char ch = (char)long.Parse(hex.Substring(0, 4), NumberStyles.HexNumber);
                            hex = hex.Substring(4);
                            text += ch.ToString();
                        }
                        map.Add(long.Parse(parts[0], NumberStyles.HexNumber), text.ToString());
                    }
                }
            } else if (inRange) {
                string[] lines = section.Split(new char[] { '\n', '\r' });
                for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++) {
                    List<string> parts = SplitBracketed(lines[lineIndex]);
                    // Three tokens give a run of consecutive codes, with the destination rising by
                    // one per code: <0020> <0022> <0041> maps 32, 33 and 34 to "A", "B" and "C".
                    if (parts.Count == 3) {
                        double first = long.Parse(parts[0], NumberStyles.HexNumber);
                        // The last code is capped at char.MaxValue (65535), which bounds the loop.
                        double last = Math.Min(long.Parse(parts[1], NumberStyles.HexNumber), char.MaxValue);
                        string baseText = parts[2];
                        double baseCode = Convert.ToInt64(baseText, 16);
                        double code = first;
                        double offset = 0d;
                        if (code < 0) {
                            offset = -code;
                            code = 0;
                        }
                        while (code <= last) {
                            double sum = baseCode + offset;
                            int value = (int)sum;
                            // The value is formatted with the PdfNamedAction.b("", 18) format
                            // string, parsed back as hex, then truncated to 16 bits.
                            string hexValue = value.ToString(PdfNamedAction.b("", 18));
                            double parsed = long.Parse(hexValue, NumberStyles.HexNumber);
                            char ch = (char)(ushort)parsed;
                            // Codes already mapped keep their earlier value, so single-code
                            // sections, which are handled first, win over ranges.
                            if (!map.ContainsKey(code)) {
                                map.Add(code, ch.ToString());
                            }
                            code++;
                            offset++;
                        }
                    } else if (parts.Count > 1) {
                        double code = long.Parse(parts[0], NumberStyles.HexNumber);
                        double last = Math.Min(long.Parse(parts[1], NumberStyles.HexNumber), char.MaxValue);
                        int index = 2;
                        while (code <= last) {
                            if (!map.ContainsKey(code)) {
                                char ch = (char)long.Parse(parts[index], NumberStyles.HexNumber);
                                map.Add(code, ch.ToString());
                                index++;
                                if (index > parts.Count - 1) {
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
    /// Builds the differences map from the encoding entry, which may be a PdfDictionary2 directly
    /// or through sprឹ; missing entries or a non-dictionary give an empty map. The array is walked
    /// in order. A sprỘ item sets the current code from its float value, and each PdfName maps the
    /// current code's decimal string to LookupGlyphName of that name, then advances the code. For
    /// [32 n1 n2 40 n3] the keys are "32", "33" and "40".
    /// </summary>
    private Dictionary<string, string> ParseDifferences() {
        Dictionary<string, string> map = new Dictionary<string, string>();
        PdfDictionary2 encoding = null;
        if (!fontDictionary.ContainsKey2(PdfNamedAction.b("", 18))) {
            return map;
        }
        if (fontDictionary.ᜈ(PdfNamedAction.b("", 18)) is sprឹ) {
            encoding = (fontDictionary.ᜈ(PdfNamedAction.b("", 18)) as sprឹ).ᜅ() as PdfDictionary2;
        } else if (fontDictionary.ᜈ(PdfNamedAction.b("", 18)) is PdfDictionary2) {
            encoding = fontDictionary.ᜈ(PdfNamedAction.b("", 18)) as PdfDictionary2;
        }
        if (encoding == null) {
            return map;
        }
        if (!encoding.ContainsKey2(PdfNamedAction.b("", 18))) {
            return map;
        }
        int code = 0;
        PdfArray items = encoding.ᜈ(PdfNamedAction.b("", 18)) as PdfArray;
        for (int i = 0; i < items.ᜉ(); i++) {
            string name = string.Empty;
            if (items.ᜂ(i) is sprỘ) {
                float number = (items.ᜂ(i) as sprỘ).ᜂ();
                // The float goes through ToString and int.Parse, so a non-integer value throws
                // FormatException; a code repeated across items makes Dictionary.Add throw
                // ArgumentException.
                name = number.ToString();
                code = int.Parse(name);
            } else if (items.ᜂ(i) is PdfName) {
                name = (items.ᜂ(i) as PdfName).ᜅ();
                map.Add(code.ToString(), LookupGlyphName(name));
                code++;
            }
        }
        return map;
    }

    /// <summary>
    /// Translates a glyph name into replacement text by comparing it against a fixed list in order;
    /// the first match wins, null is returned as null, and a name that matches nothing comes back
    /// unchanged.
    /// </summary>
    internal static string LookupGlyphName(string glyphName) {
        if (glyphName == null) {
            return glyphName;
        }
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        if (glyphName == PdfNamedAction.b("", 9)) return "\u0013";
        if (glyphName == PdfNamedAction.b("", 9)) return PdfNamedAction.b("", 9);
        return glyphName;
    }

    /// <summary>
    /// Maps raw text through the code-to-text cache. The first attempt treats each char as one byte
    /// and pairs the bytes into big-endian UTF-16 units, so chars 0x00 0x41 become unit 65; it
    /// succeeds only if every unit has an entry. Otherwise the text is done again one char at a
    /// time. That pass resolves backslash escapes and falls back to the differences map or to the
    /// char itself. For chars above 256 it looks up their two bytes separately.
    /// </summary>
    private string ApplyGlyphMap(string text) {
        string result = string.Empty;
        bool escaped = false;
        bool allMapped = true;

        List<byte> bytes = new List<byte>();
        foreach (char ch in text) {
            bytes.Add((byte)ch);
        }
        string decoded = Encoding.BigEndianUnicode.GetString(bytes.ToArray());
        foreach (char ch in decoded) {
            if (!GetGlyphMap().ContainsKey((double)ch)) {
                // A single unmapped unit discards the partial result, so the per-char pass starts
                // from empty.
                result = string.Empty;
                allMapped = false;
                break;
            }
            string mapped = GetGlyphMap()[(double)ch];
            // Only the first occurrence of the PdfNamedAction.b("", 5) string is removed from each
            // mapped value.
            if (mapped.Contains(PdfNamedAction.b("", 5))) {
                int index = mapped.IndexOf(PdfNamedAction.b("", 5));
                mapped = mapped.Remove(index, 1);
            }
            result += mapped;
        }
        if (allMapped) {
            return result;
        }

        foreach (char ch in text) {
            int code = ch;
            // A backslash is not output; it only marks the next char as escaped.
            if (ch == '\\' && !escaped) {
                escaped = true;
                continue;
            }
            if (GetGlyphMap().ContainsKey((double)code) && !escaped) {
                string mapped = GetGlyphMap()[(double)ch];
                if (mapped.Contains(PdfNamedAction.b("", 5))) {
                    int index = mapped.IndexOf(PdfNamedAction.b("", 5));
                    mapped = mapped.Remove(index, 1);
                }
                result += mapped;
                escaped = false;
                continue;
            }
            // Codes up to 256, and any escaped char, are handled here and never reach the
            // byte-pair lookup below.
            if (code <= 256 || escaped) {
                if (escaped) {
                    switch (ch) {
                        case '\0':
                            break;
                        // Escape letters map to control codes 7, 8, 12, 10, 13, 9 and 11; the
                        // indexer throws KeyNotFoundException if the cache has no entry for that
                        // code.
                        case 'a':
                            result += GetGlyphMap()[7d];
                            break;
                        case 'b':
                            result += GetGlyphMap()[8d];
                            break;
                        case 'f':
                            result += GetGlyphMap()[12d];
                            break;
                        case 'n':
                            result += GetGlyphMap()[10d];
                            break;
                        case 'r':
                            result += GetGlyphMap()[13d];
                            break;
                        case 't':
                            result += GetGlyphMap()[9d];
                            break;
                        case 'v':
                            result += GetGlyphMap()[11d];
                            break;
                        // Any other escaped char is output only if it is mapped, so an escaped
                        // char the map lacks disappears.
                        default:
                            if (GetGlyphMap().ContainsKey((double)ch)) {
                                result += GetGlyphMap()[(double)ch];
                            }
                            break;
                    }
                    escaped = false;
                } else if (GetDifferences() != null && GetDifferences().Count > 0) {
                    result += ApplyDifferences(ch.ToString());
                } else if (ch != 0) {
                    result = result + ch;
                }
                continue;
            }

            // A char above 256 with no direct entry is split into its two big-endian bytes, e.g.
            // 0x0102 into 1 and 2. It is output as map[1] + map[2] only when both bytes are
            // mapped.
            byte[] unicodeBytes = Encoding.BigEndianUnicode.GetBytes(new char[] { ch });
            bool bytesMapped = true;
            foreach (byte value in unicodeBytes) {
                if (!GetGlyphMap().ContainsKey((double)value)) {
                    bytesMapped = false;
                    break;
                }
            }
            if (bytesMapped) {
                foreach (byte value in unicodeBytes) {
                    string mapped = GetGlyphMap()[(double)value];
                    if (mapped.Contains(PdfNamedAction.b("", 5))) {
                        int index = mapped.IndexOf(PdfNamedAction.b("", 5));
                        mapped = mapped.Remove(index, 1);
                    }
                    result += mapped;
                }
                escaped = false;
            } else if (GetDifferences() != null && GetDifferences().Count > 0) {
                result += ApplyDifferences(ch.ToString());
            } else if (ch != 0) {
                result = result + ch;
            }
        }
        return result;
    }

    /// <summary>
    /// Maps each char by the decimal string of its code, so 'A' looks up "65". Unmapped chars pass
    /// through, and a backslash marks the next char as escaped. An escaped a, b, f, n, r, t or v
    /// becomes the code-to-text entry for its control code; any other escaped char, a second
    /// backslash included, is dropped. The lookup comes before escape handling, so an escaped char
    /// that is in the map is output mapped.
    /// </summary>
    private string ApplyDifferences(string text) {
        string result = string.Empty;
        bool escaped = false;
        foreach (char ch in text) {
            int code = ch;
            if (GetDifferences().ContainsKey(code.ToString())) {
                result = result + GetDifferences()[code.ToString()];
                escaped = false;
            } else if (!escaped) {
                if (ch != '\\') {
                    result = result + ch;
                } else {
                    escaped = true;
                }
            } else {
                switch (ch) {
                    case 'a':
                        result += GetGlyphMap()[7d];
                        break;
                    case 'b':
                        result += GetGlyphMap()[8d];
                        break;
                    case 'f':
                        result += GetGlyphMap()[12d];
                        break;
                    case 'n':
                        result += GetGlyphMap()[10d];
                        break;
                    case 'r':
                        result += GetGlyphMap()[13d];
                        break;
                    case 't':
                        result += GetGlyphMap()[9d];
                        break;
                    case 'v':
                        result += GetGlyphMap()[11d];
                        break;
                }
                escaped = false;
            }
        }
        return result;
    }

    /// <summary>
    /// Resolves escape sequences by repeated whole-string Replace. Each pass looks at the char
    /// after the first backslash, and the matching case rewrites every occurrence of its sequence
    /// at once; the final case deletes a sequence instead. The loop ends only when the tested
    /// string no longer occurs. A backslash as the last char makes Substring throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    private string Unescape(string text) {
        while (text.Contains(PdfNamedAction.b("", 8))) {
            int index = text.IndexOf('\\');
            string escape = text.Substring(index + 1, 1);
            if (escape == PdfNamedAction.b("", 8)) {
                text = text.Replace(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            } else if (escape == PdfNamedAction.b("", 8)) {
                text = text.Replace(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            } else if (escape == PdfNamedAction.b("", 8)) {
                text = text.Replace(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            } else if (escape == PdfNamedAction.b("", 8)) {
                text = text.Replace(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            } else if (escape == PdfNamedAction.b("", 8)) {
                text = text.Replace(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            } else if (escape == PdfNamedAction.b("", 8)) {
                text = text.Replace(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            } else if (escape == PdfNamedAction.b("", 8)) {
                text = text.Replace(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            } else if (escape == PdfNamedAction.b("", 8)) {
                text = text.Replace(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            } else {
                text = text.Replace(PdfNamedAction.b("", 8), "");
            }
        }
        return text;
    }

    /// <summary>
    /// Removes every occurrence of the PdfNamedAction.b("", 18) string; text without it is returned
    /// unchanged.
    /// </summary>
    private string StripSeparators(string text) {
        if (text.Contains(PdfNamedAction.b("", 18))) {
            text = text.Replace(PdfNamedAction.b("", 18), "");
        }
        return text;
    }

    /// <summary>
    /// Collects the text between each '&lt;' and the next '&gt;', so "&lt;0001&gt; &lt;0041&gt;"
    /// gives "0001" and "0041"; text outside brackets is ignored. The loop ends when no '&lt;' is
    /// left or when a '&lt;' has no '&gt;' anywhere after it. A '&gt;' before the next '&lt;' gives
    /// a negative length, and Substring throws ArgumentOutOfRangeException.
    /// </summary>
    internal static List<string> SplitBracketed(string line) {
        List<string> parts = new List<string>();
        string rest = line;
        int start = 0;
        int end = 0;
        string part = null;
        while (start >= 0) {
            start = rest.IndexOf('<');
            end = rest.IndexOf('>');
            if (start >= 0 && end >= 0) {
                part = rest.Substring(start + 1, end - 1 - start);
                parts.Add(part);
                rest = rest.Substring(end + 1, rest.Length - 1 - end);
            } else if (start >= 0) {
                break;
            }
        }
        return parts;
    }
}
