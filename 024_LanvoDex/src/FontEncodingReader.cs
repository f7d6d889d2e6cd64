/*
 * Turns the string operands of PDF text drawing into readable text for one font, whose dictionary
 * comes in through the constructor. Two lookup tables are built on first read and cached in
 * fields: a code-to-text map parsed from a stream the font dictionary refers to, and a
 * code-to-glyph-name map read from a "Widths" array under "FontDescriptor". DecodeSegment and
 * ReadTokens unpack literal (parenthesised), hex (angle-bracketed) and array (bracketed) operands
 * through DecodeLiteral and DecodeHex. They then pass the characters through MapCharacters or
 * ApplyGlyphNames. DecodeText lets a caller seed tables the font lacks before decoding, and the
 * remaining members read the font's name and style, resolve entries behind indirect references and
 * test a descriptor dictionary for certain entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Drawing;
using LanvoDex.Actions;

/// <summary>
/// Per-font state lives in the fields below; the getters fill the caches on first read with no
/// locking, and a filled cache is reused until its setter replaces it.
/// </summary>
internal class FontEncodingReader {
    private const string UnknownGlyph = "?";
    private string fontName;
    private FontStyle fontStyle;
    /// <summary>
    /// Set only by the second constructor through an as-cast, so it is null when the parameterless
    /// constructor is used or a non-dictionary object is passed; DecodeSegment, the name and style
    /// readers and both table builders dereference it.
    /// </summary>
    private PdfDictionary fontDictionary;
    /// <summary>
    /// Keys are character codes stored as double; lookups cast a char to double, so the code for
    /// 'A' is found under 65.0. A value may hold more than one character.
    /// </summary>
    private Dictionary<double, string> unicodeMap;
    /// <summary>
    /// Keys are character codes written as decimal strings, so code 65 is stored under "65"; values
    /// are glyph names after NormalizeGlyphName.
    /// </summary>
    private Dictionary<string, string> glyphNames;

    /// <summary>
    /// Leaves fontDictionary null, so building a table, reading the name or style, or reaching
    /// DecodeSegment's dictionary check needs the other constructor.
    /// </summary>
    public FontEncodingReader() {
    }

    /// <summary>
    /// The as-cast turns anything that is not already a PdfDictionary, an unresolved
    /// IndirectReference included, into null, so callers resolve references before passing them in.
    /// </summary>
    public FontEncodingReader(PdfObject font) {
        fontDictionary = font as PdfDictionary;
    }

    /// <summary>
    /// Reads the name once; ReadFontName returns string.Empty rather than null when the key is
    /// absent, and that empty result is cached as well.
    /// </summary>
    public string FontName {
        get {
            if (fontName == null) {
                fontName = ReadFontName();
            }
            return fontName;
        }
    }

    public FontStyle FontStyle {
        get {
            // Regular doubles as the not-yet-read marker, so a font whose style resolves to
            // Regular is read again by ReadFontStyle on every access, while other styles are read
            // once.
            if (fontStyle == FontStyle.Regular) {
                fontStyle = ReadFontStyle();
            }
            return fontStyle;
        }
    }

    /// <summary>
    /// Built on first read by BuildUnicodeMap; assigning null makes the next read rebuild it from
    /// the font, while assigning a table, as DecodeText does, replaces the font's own.
    /// </summary>
    internal Dictionary<double, string> UnicodeMap {
        get {
            if (unicodeMap == null) {
                unicodeMap = BuildUnicodeMap();
            }
            return unicodeMap;
        }
        set {
            unicodeMap = value;
        }
    }

    /// <summary>
    /// Same caching rule as UnicodeMap, with BuildGlyphNames as the builder.
    /// </summary>
    internal Dictionary<string, string> GlyphNames {
        get {
            if (glyphNames == null) {
                glyphNames = BuildGlyphNames();
            }
            return glyphNames;
        }
        set {
            glyphNames = value;
        }
    }

    /// <summary>
    /// Returns the font dictionary itself, not a separate entry inside it.
    /// </summary>
    internal PdfDictionary Resources {
        get {
            return fontDictionary;
        }
    }

    /// <summary>
    /// Decodes one operand to text. The first character picks the form, and the outer delimiters
    /// are dropped by cutting one character from each end, so "(Hi)" gives "Hi" and "&lt;0048&gt;"
    /// hands "0048" to DecodeHex. A first character other than '(', '&lt;' or '[' leaves the result
    /// empty, and an empty segment throws at data[0].
    /// </summary>
    public string DecodeSegment(string segment) {
        string val = string.Empty;
        string data = segment;
        char item = data[0];
        // Literal form: the inner text still holds its backslash escapes, which DecodeLiteral
        // resolves.
        if (item == '(') {
            data = data.Substring(1, data.Length - 2);
            val = DecodeLiteral(data);
        } else if (item == '<') {
            string hex = data.Substring(1, data.Length - 2);
            val = DecodeHex(hex);
        } else if (item == '[') {
            // Array form: pieces are taken one at a time from the front of the remaining text
            // until no '(' or '<' is left.
            data = data.Substring(1, data.Length - 2);
            while (data.Length > 0) {
                bool isHex = false;
                // A literal piece is looked for first; a hex piece is used only once no '('
                // remains in the text.
                int index = data.IndexOf('(');
                int num2 = data.IndexOf(')');
                if (index < 0) {
                    index = data.IndexOf('<');
                    num2 = data.IndexOf('>');
                    if (index < 0) {
                        break;
                    }
                    isHex = true;
                } else if (num2 > 0) {
                    while ((data[num2 - 1] == '\\') && (data.IndexOf(')', num2 + 1) >= 0)) {
                        num2 = data.IndexOf(')', num2 + 1);
                    }
                }
                // The piece excludes both delimiters; for a hex piece num2 is the first '>' in the
                // remaining text.
                string part = data.Substring(index + 1, (num2 - index) - 1);
                if (isHex) {
                    val += DecodeHex(part);
                } else {
                    val += DecodeLiteral(part);
                }
                // Everything up to and including the closing delimiter is discarded, so spacing
                // numbers between pieces never reach the result.
                data = data.Substring(num2 + 1, (data.Length - num2) - 1);
            }
        }
        // Reading UnicodeMap here triggers its build; a non-empty code map takes precedence, and
        // GlyphNames is consulted only when the code map is empty.
        if ((UnicodeMap != null) && (UnicodeMap.Count > 0)) {
            val = MapCharacters(val);
        } else if ((GlyphNames != null) && (GlyphNames.Count > 0)) {
            val = ApplyGlyphNames(val);
        }
        // Runs only when both tables are empty and one name entry of the font dictionary holds one
        // particular value; the characters are then read as bytes and decoded as big-endian
        // UTF-16, so the char pair 0x00, 0x48 becomes 'H'.
        if (fontDictionary.ContainsKey2(PdfNamedAction.b("", 10)) && (UnicodeMap.Count == 0) && (GlyphNames.Count == 0)
            && (fontDictionary.kiu(PdfNamedAction.b("", 10)) is PdfName)
            && ((fontDictionary.kiu(PdfNamedAction.b("", 10)) as PdfName).aeee() == PdfNamedAction.b("", 10))) {
            // Escapes are rewritten before the chars are turned into bytes.
            string escaped = ReplaceEscapes(val);
            List<byte> list = new List<byte>();
            for (int i = 0; i < escaped.Length; i++) {
                // The cast keeps only the low eight bits of each char, so this step expects one
                // byte per char.
                list.Add((byte) escaped[i]);
            }
            val = Encoding.BigEndianUnicode.GetString(list.ToArray());
        }
        return val;
    }

    /// <summary>
    /// Seeds missing tables: each caller-supplied table is used only when the font's own, built by
    /// the getter in the test, is null or empty, so a table the font already has wins. The
    /// assignment persists for later calls on this instance.
    /// </summary>
    public string DecodeText(string text, Dictionary<double, string> map, Dictionary<string, string> names) {
        if ((UnicodeMap == null) || (UnicodeMap.Count == 0)) {
            UnicodeMap = map;
        }
        if ((GlyphNames == null) || (GlyphNames.Count == 0)) {
            GlyphNames = names;
        }
        return DecodeSegment(text);
    }

    /// <summary>
    /// Splits an operand into a list for the caller. Only the array form adds entries: text between
    /// pieces, such as spacing numbers, goes in as it stands, and each decoded piece goes in mapped
    /// and followed by a fixed suffix. Literal and hex operands yield an empty list, and any
    /// exception, such as an empty segment or bad hex, yields null.
    /// </summary>
    public List<string> ReadTokens(string segment) {
        string item = string.Empty;
        string data = segment;
        List<string> list = new List<string>();
        List<string> result;
        try {
            char ch = data[0];
            if (ch == '(') {
                data = data.Substring(1, data.Length - 2);
                item = DecodeLiteral(data);
                if (fontDictionary.ContainsKey2(PdfNamedAction.b("", 3))
                    && (fontDictionary.kiu(PdfNamedAction.b("", 3)) is PdfName)
                    && ((fontDictionary.kiu(PdfNamedAction.b("", 3)) as PdfName).aeee() == PdfNamedAction.b("", 3))) {
                    string escaped = ReplaceEscapes(item);
                    List<byte> bytes = new List<byte>();
                    for (int i = 0; i < escaped.Length; i++) {
                        bytes.Add((byte) escaped[i]);
                    }
                    item = Encoding.BigEndianUnicode.GetString(bytes.ToArray());
                }
            } else if (ch == '<') {
                string hex = data.Substring(1, data.Length - 2);
                item = DecodeHex(hex);
            } else if (ch == '[') {
                data = data.Substring(1, data.Length - 2);
                while (data.Length > 0) {
                    bool isHex = false;
                    int index = data.IndexOf('(');
                    int num2 = data.IndexOf(')');
                    if (index < 0) {
                        index = data.IndexOf('<');
                        num2 = data.IndexOf('>');
                        if (index < 0) {
                            break;
                        }
                        isHex = true;
                    }
                    // A piece with an opening delimiter but no closing one ends the loop after the
                    // rest of the text is added unchanged as the final entry.
                    if (num2 < 0) {
                        list.Add(data);
                        break;
                    }
                    if (num2 > 0) {
                        while ((data[num2 - 1] == '\\') && (data.IndexOf(')', num2 + 1) >= 0)) {
                            num2 = data.IndexOf(')', num2 + 1);
                        }
                    }
                    // Text before the piece becomes its own entry; in "(A)-120(B)" the second pass
                    // finds '(' at index 4 and adds "-120" before decoding "B".
                    if (index != 0) {
                        list.Add(data.Substring(0, index));
                    }
                    string part = data.Substring(index + 1, (num2 - index) - 1);
                    string token = isHex ? DecodeHex(part) : DecodeLiteral(part);
                    item += token;
                    // Unlike DecodeSegment, the glyph-name table is tried before the code map
                    // here, and with neither table the piece only has its escapes replaced.
                    if ((GlyphNames != null) && (GlyphNames.Count > 0)) {
                        token = ApplyGlyphNames(token);
                    } else if ((UnicodeMap != null) && (UnicodeMap.Count > 0)) {
                        token = MapCharacters(token);
                    } else {
                        token = ReplaceEscapes(token);
                    }
                    // The same fixed suffix follows every decoded piece but none of the raw
                    // in-between entries.
                    token += PdfNamedAction.b("", 3);
                    list.Add(token);
                    // The consumed piece and its closing delimiter are dropped before the next
                    // pass; raw text before the next piece is added at the top of that pass.
                    data = data.Substring(num2 + 1, (data.Length - num2) - 1);
                }
            }
            if ((GlyphNames != null) && (GlyphNames.Count > 0)) {
                item = ApplyGlyphNames(item);
            } else if ((UnicodeMap != null) && (UnicodeMap.Count > 0)) {
                item = MapCharacters(item);
            }
            result = list;
        } catch (Exception) {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Replaces octal escapes in literal text with characters. Each escape found is parsed, and its
    /// value is looked up in UnicodeMap if that is non-empty, else in GlyphNames, else decoded as
    /// one Windows-1252 byte; the replacement is spliced in where the escape stood. For "\101" the
    /// digits 1, 0, 1 give 65, which in the last case becomes "A".
    /// </summary>
    private string DecodeLiteral(string text) {
        string str = text;
        Dictionary<double, string> map = UnicodeMap;
        int startIndex = -1;
        int digits = 3;
        while (str.Contains(PdfNamedAction.b("", 16)) || str.Contains(PdfNamedAction.b("", 16))) {
            string octal = string.Empty;
            // Once no backslash is left after the current position, NUL characters are searched
            // instead, and the escape length drops to two digits for the rest of the call.
            if (str.IndexOf('\\', startIndex + 1) < 0) {
                startIndex = str.IndexOf('\0', startIndex + 1);
                if (startIndex < 0) {
                    break;
                }
                digits = 2;
            } else {
                startIndex = str.IndexOf('\\', startIndex + 1);
            }
            // Reads up to digits characters after the marker. Running off the end or meeting a
            // non-digit clears the result, so the escape is left as it is; the digits 8 and 9 are
            // passed over without clearing.
            for (int position = startIndex + 1; position <= startIndex + digits; position++) {
                if (position >= str.Length) {
                    octal = string.Empty;
                    break;
                }
                int digit;
                if (!int.TryParse(str[position].ToString(), out digit)) {
                    octal = string.Empty;
                    break;
                }
                if (digit < 8) {
                    octal = octal + str[position];
                }
            }
            // When no digits were kept the text stays unchanged, and the next search resumes one
            // character past this marker.
            if (octal != string.Empty) {
                // Parsed as base 8, so "101" gives 65 and "7" gives 7.
                int code = (int) Convert.ToUInt64(octal, 8);
                char c = (char) code;
                string replacement;
                // The single char made from the escape follows the same table precedence as
                // DecodeSegment.
                if ((UnicodeMap != null) && (UnicodeMap.Count > 0)) {
                    replacement = MapCharacters(c.ToString());
                } else if ((GlyphNames != null) && (GlyphNames.Count > 0)) {
                    replacement = ApplyGlyphNames(c.ToString());
                } else {
                    // Code page 1252 needs the code-pages encoding provider registered on .NET
                    // Core, and Convert.ToByte throws for any value above 255, such as octal 777,
                    // which is 511.
                    Encoding encoding = Encoding.GetEncoding(1252);
                    replacement = encoding.GetString(new byte[] { Convert.ToByte(code) });
                }
                // Removes the marker plus digits characters and inserts the replacement at the
                // same index; the next search starts one character past that index.
                str = str.Remove(startIndex, digits + 1);
                str = str.Insert(startIndex, replacement);
            }
        }
        return str;
    }

    /// <summary>
    /// Turns hex digits into characters: four digits per character while the remaining length is a
    /// multiple of four, otherwise two. So "00480069" gives "Hi", and "486869", six digits, gives
    /// "Hhi".
    /// </summary>
    private string DecodeHex(string text) {
        string result = string.Empty;
        // Once it drops to two, it stays at two for the rest of the call, even when the remaining
        // length is again a multiple of four.
        int length = 4;
        // A fixed substring is removed before parsing, and original keeps the cleaned digits for
        // the fallback below.
        text = RemoveMarker(text);
        string original = text;
        string prefix = result;
        string decoded = null;
        while (text.Length > 0) {
            if (text.Length % 4 != 0) {
                length = 2;
            }
            string hexaString = text.Substring(0, length);
            // Each group is parsed as hex and cast to char, so a four-digit group becomes one
            // UTF-16 code unit.
            int hex = (int) long.Parse(hexaString, NumberStyles.HexNumber);
            result = result + ((char) hex);
            text = text.Substring(length, text.Length - length);
            decoded = result.ToString();
        }
        // When the decoded text contains one particular string, the whole digit string is instead
        // parsed as one int. Its bytes are taken in machine order and decoded with code page 1251,
        // and only the first character is kept. On a little-endian machine "C0" gives the bytes C0
        // 00 00 00, so the result is the character code page 1251 assigns to 0xC0.
        if ((decoded != null) && (decoded.Contains(PdfNamedAction.b("", 9)) || decoded.Contains(PdfNamedAction.b("", 9)))) {
            result = prefix;
            int value = int.Parse(original, NumberStyles.HexNumber);
            byte[] bytes = BitConverter.GetBytes(value);
            text = Encoding.GetEncoding(1251).GetString(bytes);
            text = text.Remove(1);
            result += text;
        }
        return result;
    }

    /// <summary>
    /// Reads one name entry and trims it in steps, each guarded by a substring test: it keeps the
    /// part after the first '+', then the part before the first '-' or else before the first ',',
    /// then deletes one substring. For "XYZ+Name-Style", when the first two tests pass, the steps
    /// give "Name-Style" and then "Name". A missing key gives string.Empty.
    /// </summary>
    private string ReadFontName() {
        PdfName pdf = null;
        string str = string.Empty;
        if (fontDictionary.ContainsKey2(PdfNamedAction.b("", 18))) {
            // The entry must be a PdfName, since any other type leaves pdf null before it is used.
            pdf = fontDictionary.kiu(PdfNamedAction.b("", 18)) as PdfName;
            if (pdf.aeee().Contains(PdfNamedAction.b("", 18))) {
                // Taking element 1 needs a '+' in the name whenever this branch runs.
                str = pdf.aeee().Split(new char[] { '+' })[1];
            } else {
                str = pdf.aeee();
            }
            if (str.Contains(PdfNamedAction.b("", 18))) {
                str = str.Split(new char[] { '-' })[0];
            } else if (str.Contains(PdfNamedAction.b("", 18))) {
                str = str.Split(new char[] { ',' })[0];
            }
            if (str.Contains(PdfNamedAction.b("", 18))) {
                str = str.Replace(PdfNamedAction.b("", 18), string.Empty);
            }
        }
        return str;
    }

    /// <summary>
    /// Takes the suffix after the first '-', or else after the first ',', of one name entry and
    /// compares it with fixed strings. One pair of matches gives Italic, another Bold and a third
    /// Bold | Italic. No match, no separator or a missing key leaves Regular, and taking element 1
    /// needs the separator being split on.
    /// </summary>
    private FontStyle ReadFontStyle() {
        PdfName pdf = null;
        FontStyle style = FontStyle.Regular;
        if (fontDictionary.ContainsKey2(PdfNamedAction.b("", 11))) {
            pdf = fontDictionary.kiu(PdfNamedAction.b("", 11)) as PdfName;
            if (pdf.aeee().Contains(PdfNamedAction.b("", 11)) || pdf.aeee().Contains(PdfNamedAction.b("", 11))) {
                string suffix = string.Empty;
                if (pdf.aeee().Contains(PdfNamedAction.b("", 11))) {
                    suffix = pdf.aeee().Split(new char[] { '-' })[1];
                } else if (pdf.aeee().Contains(PdfNamedAction.b("", 11))) {
                    suffix = pdf.aeee().Split(new char[] { ',' })[1];
                }
                if ((suffix == PdfNamedAction.b("", 11)) || (suffix == PdfNamedAction.b("", 11))) {
                    style = FontStyle.Italic;
                } else if ((suffix == PdfNamedAction.b("", 11)) || (suffix == PdfNamedAction.b("", 11))) {
                    style = FontStyle.Bold;
                } else if ((suffix == PdfNamedAction.b("", 11)) || (suffix == PdfNamedAction.b("", 11))) {
                    style = FontStyle.Bold | FontStyle.Italic;
                }
            }
        }
        return style;
    }

    /// <summary>
    /// Returns the value stored under key in a dictionary passed directly or behind an
    /// IndirectReference. The returned value is not resolved, so callers unwrap an
    /// IndirectReference themselves. A missing key or a reference to a non-dictionary gives null,
    /// and source must be one of the two types, since otherwise the cast gives null and is
    /// dereferenced.
    /// </summary>
    internal PdfObject ResolveResource(PdfObject source, string key) {
        PdfDictionary pdf = source as PdfDictionary;
        if (pdf == null) {
            pdf = (source as IndirectReference).GetInnerObject() as PdfDictionary;
        }
        if ((pdf != null) && pdf.ContainsKey2(key)) {
            return pdf.kiu(key);
        }
        return null;
    }

    /// <summary>
    /// Like ResolveResource, but returns the result of mqm for a PdfString value or of aeee for a
    /// PdfName value. Any other value type, an unresolved IndirectReference included, and a missing
    /// key both give null.
    /// </summary>
    internal string ReadResourceString(PdfObject source, string key) {
        PdfObject pdf = null;
        PdfDictionary pdf2 = source as PdfDictionary;
        if (pdf2 == null) {
            pdf2 = (source as IndirectReference).GetInnerObject() as PdfDictionary;
        }
        if ((pdf2 != null) && pdf2.ContainsKey2(key)) {
            pdf = pdf2.kiu(key);
            if (pdf is PdfString) {
                return (pdf as PdfString).mqm();
            }
            if (pdf is PdfName) {
                return (pdf as PdfName).aeee();
            }
        }
        return null;
    }

    /// <summary>
    /// Branches on the value of a name entry of the font dictionary. Some branches walk from
    /// element 0 of an array entry to a nested descriptor dictionary and report true when any of
    /// three entries resolves non-null, tried in order. The others take a descriptor from the font
    /// dictionary and test a single entry through ContainsKey3. A non-null value that matches no
    /// branch returns false.
    /// </summary>
    internal bool HasFontProgram() {
        bool flag = false;
        string name = ReadResourceString(fontDictionary, PdfNamedAction.b("", 19));
        if (string.IsNullOrEmpty(name)) {
            name = ReadResourceString(fontDictionary, PdfNamedAction.b("", 19));
        }
        if (name == PdfNamedAction.b("", 19)) {
            // Each step unwraps an IndirectReference when it finds one, so direct and indirect
            // objects are both accepted; the array and dictionary casts require those types.
            PdfObject pdf = fontDictionary.GetDictionary()[new PdfName(PdfNamedAction.b("", 19))];
            if (pdf is IndirectReference) {
                pdf = (pdf as IndirectReference).GetInnerObject();
            }
            // Only the first array element is examined.
            PdfObject pdf2 = (pdf as PdfArray).apoh(0);
            if (pdf2 is IndirectReference) {
                pdf2 = (pdf2 as IndirectReference).GetInnerObject();
            }
            PdfObject pdf3 = (pdf2 as PdfDictionary).GetDictionary()[new PdfName(PdfNamedAction.b("", 19))];
            if (pdf3 is IndirectReference) {
                pdf3 = (pdf3 as IndirectReference).GetInnerObject();
            }
            PdfDictionary descriptor = pdf3 as PdfDictionary;
            // Three descriptor entries are tried in turn, and the first non-null one decides the
            // result.
            PdfObject fontFile = ResolveResource(descriptor, PdfNamedAction.b("", 19));
            if (fontFile == null) {
                fontFile = ResolveResource(descriptor, PdfNamedAction.b("", 19));
            }
            if (fontFile == null) {
                fontFile = ResolveResource(descriptor, PdfNamedAction.b("", 19));
            }
            flag = fontFile != null;
        } else if (name.Equals(PdfNamedAction.b("", 19))) {
            // A missing descriptor returns false at once rather than reaching the entry tests.
            PdfObject pdf4 = ResolveResource(fontDictionary, PdfNamedAction.b("", 19));
            if (pdf4 == null) {
                return false;
            }
            if (pdf4 is IndirectReference) {
                pdf4 = (pdf4 as IndirectReference).GetInnerObject();
            }
            PdfDictionary descriptor = pdf4 as PdfDictionary;
            string key = PdfNamedAction.b("", 19);
            string otherKey = PdfNamedAction.b("", 19);
            // The flag stays false when neither key is present in the descriptor.
            if (descriptor.ContainsKey3(new PdfName(key))) {
                flag = descriptor.GetDictionary()[new PdfName(key)] != null;
            } else if (descriptor.ContainsKey3(new PdfName(otherKey))) {
                flag = descriptor.GetDictionary()[new PdfName(otherKey)] == null;
            }
        } else if (name == PdfNamedAction.b("", 19)) {
            PdfObject pdf5 = ResolveResource(fontDictionary, PdfNamedAction.b("", 19));
            if (pdf5 == null) {
                return false;
            }
            if (pdf5 is IndirectReference) {
                pdf5 = (pdf5 as IndirectReference).GetInnerObject();
            }
            PdfDictionary descriptor = pdf5 as PdfDictionary;
            string key = PdfNamedAction.b("", 19);
            if (descriptor.ContainsKey3(new PdfName(key))) {
                flag = descriptor.GetDictionary()[new PdfName(key)] != null;
            }
        } else if (name == PdfNamedAction.b("", 19)) {
            PdfObject pdf6 = ResolveResource(fontDictionary, PdfNamedAction.b("", 19));
            if (pdf6 == null) {
                return false;
            }
            if (pdf6 is IndirectReference) {
                pdf6 = (pdf6 as IndirectReference).GetInnerObject();
            }
            PdfDictionary descriptor = pdf6 as PdfDictionary;
            string key = PdfNamedAction.b("", 19);
            if (descriptor.ContainsKey3(new PdfName(key))) {
                flag = descriptor.GetDictionary()[new PdfName(key)] == null;
            }
        } else if (name == PdfNamedAction.b("", 19)) {
            PdfObject pdf7 = ResolveResource(fontDictionary, PdfNamedAction.b("", 19));
            if (pdf7 == null) {
                return false;
            }
            if (pdf7 is IndirectReference) {
                pdf7 = (pdf7 as IndirectReference).GetInnerObject();
            }
            PdfDictionary descriptor = pdf7 as PdfDictionary;
            string key = PdfNamedAction.b("", 19);
            if (descriptor.ContainsKey3(new PdfName(key))) {
                flag = descriptor.GetDictionary()[new PdfName(key)] != null;
            }
        } else if (name == PdfNamedAction.b("", 19)) {
            PdfObject pdf8 = fontDictionary.GetDictionary()[new PdfName(PdfNamedAction.b("", 19))];
            if (pdf8 is IndirectReference) {
                pdf8 = (pdf8 as IndirectReference).GetInnerObject();
            }
            PdfObject pdf9 = (pdf8 as PdfArray).apoh(0);
            if (pdf9 is IndirectReference) {
                pdf9 = (pdf9 as IndirectReference).GetInnerObject();
            }
            PdfObject pdf10 = (pdf9 as PdfDictionary).GetDictionary()[new PdfName(PdfNamedAction.b("", 19))];
            if (pdf10 is IndirectReference) {
                pdf10 = (pdf10 as IndirectReference).GetInnerObject();
            }
            PdfDictionary descriptor = pdf10 as PdfDictionary;
            PdfObject fontFile = ResolveResource(descriptor, PdfNamedAction.b("", 19));
            if (fontFile == null) {
                fontFile = ResolveResource(descriptor, PdfNamedAction.b("", 19));
            }
            if (fontFile == null) {
                fontFile = ResolveResource(descriptor, PdfNamedAction.b("", 19));
            }
            flag = fontFile != null;
        }
        return flag;
    }

    /// <summary>
    /// Parses text from a stream the font dictionary refers to into a code-to-text map. All blocks
    /// of one kind, whose lines pair a source code with a destination, are read first. The scan
    /// then restarts from the first marker and reads every block of a second, range kind. A missing
    /// key, or a value that is not a stream either directly or behind a reference, gives an empty
    /// map.
    /// </summary>
    private Dictionary<double, string> BuildUnicodeMap() {
        Dictionary<double, string> dictionary = new Dictionary<double, string>();
        if (!fontDictionary.ContainsKey2(PdfNamedAction.b("", 6))) {
            return dictionary;
        }
        PdfObject pdf = fontDictionary.kiu(PdfNamedAction.b("", 6));
        PdfStream stream;
        if (pdf is IndirectReference) {
            stream = (pdf as IndirectReference).GetInnerObject() as PdfStream;
        } else {
            stream = pdf as PdfStream;
        }
        if (stream == null) {
            return dictionary;
        }
        // Content is read only after WriteValue has run on the stream.
        stream.WriteValue();
        // The bytes are read as UTF-8 text, so hex digits and markers are matched as characters.
        string str = Encoding.UTF8.GetString(stream.Content, 0, stream.Content.Length);
        // inChars and inRange record which kind of block the current pass holds, and searchFrom is
        // where the next marker search begins; it moves to each block's end.
        bool inRange = false;
        bool inChars = false;
        int firstStart = str.IndexOf(PdfNamedAction.b("", 6));
        int firstEnd = str.IndexOf(PdfNamedAction.b("", 6));
        int searchFrom = firstStart;
        int startIndex = firstStart;
        int endIndex = firstEnd;
        while (true) {
            // While no range block is being read, the next paired block is searched; when none is
            // left, the position resets to the first marker so range blocks are looked for from
            // there.
            if (!inRange) {
                startIndex = str.IndexOf(PdfNamedAction.b("", 6), searchFrom);
                if (startIndex >= 0) {
                    endIndex = str.IndexOf(PdfNamedAction.b("", 6), startIndex);
                    searchFrom = endIndex;
                    inChars = true;
                } else {
                    inChars = false;
                    startIndex = firstStart;
                    searchFrom = firstStart;
                    endIndex = firstEnd;
                }
            }
            // Once paired blocks are used up, each pass finds the next range block; inRange then
            // stays set, so later passes skip the paired search and keep reading ranges.
            if (!inChars) {
                int rangeStart = str.IndexOf(PdfNamedAction.b("", 6), searchFrom);
                if (rangeStart >= 0) {
                    int rangeEnd = str.IndexOf(PdfNamedAction.b("", 6), searchFrom + 5);
                    startIndex = rangeStart;
                    endIndex = rangeEnd;
                    searchFrom = endIndex;
                    inRange = true;
                } else {
                    inRange = false;
                }
            }
            // Ends when neither search found a block in this pass.
            if (!inChars && !inRange) {
                break;
            }
            // The block runs from its start marker up to, but not including, its end marker.
            string block = str.Substring(startIndex, endIndex - startIndex);
            List<string> parts = new List<string>();
            if (inChars) {
                // Splitting on both '\n' and '\r' leaves empty strings between CR LF pairs; they
                // give no items and are skipped.
                string[] lines = block.Split(new char[] { '\n', '\r' });
                for (int i = 0; i < lines.Length; i++) {
                    parts = SplitAngleBrackets(lines[i]);
                    // Lines with fewer than two bracketed items, marker lines included, are
                    // skipped.
                    if (parts.Count <= 1) {
                        continue;
                    }
                    // A destination longer than four digits is read four digits at a time as
                    // UTF-16 units, so <0041><00660069> maps code 65 to "fi", and digits beyond a
                    // multiple of four are ignored. Add is unguarded here, so a code already
                    // present makes it throw, which ends the build.
                    if (parts[1].Length > 4) {
                        string hex = parts[1];
                        hex = hex.Replace(PdfNamedAction.b("", 6), string.Empty);
                        string text = string.Empty;
                        int count = hex.Length / 4;
                        for (int j = 0; j < count; j++) {
                            char ch = (char) long.Parse(hex.Substring(0, 4), NumberStyles.HexNumber);
                            hex = hex.Substring(4);
                            text += ch.ToString();
                        }
                        dictionary.Add((double) long.Parse(parts[0], NumberStyles.HexNumber), text);
                    } else if (!dictionary.ContainsKey((double) long.Parse(parts[0], NumberStyles.HexNumber))) {
                        char ch = (char) long.Parse(parts[1], NumberStyles.HexNumber);
                        dictionary.Add((double) long.Parse(parts[0], NumberStyles.HexNumber), ch.ToString());
                    }
                }
            } else {
                string[] lines = block.Split(new char[] { '\n', '\r' });
                for (int i = 0; i < lines.Length; i++) {
                    parts = SplitAngleBrackets(lines[i]);
                    // Three items form a range with a starting destination: <0020><0022><0041>
                    // maps 0x20, 0x21 and 0x22 to 'A', 'B' and 'C'. The upper bound is capped at
                    // 65535, and codes already mapped, for instance by a paired block read
                    // earlier, keep their value.
                    if (parts.Count == 3) {
                        double first = long.Parse(parts[0], NumberStyles.HexNumber);
                        double last = Math.Min(long.Parse(parts[1], NumberStyles.HexNumber), (double) char.MaxValue);
                        string start = parts[2];
                        double offsetBase = Convert.ToInt64(start, 16);
                        double code = first;
                        double offset = 0d;
                        while (code <= last) {
                            double value = offsetBase + offset;
                            int intValue = (int) value;
                            // The value goes through a formatted string that is parsed back as
                            // hex, and the ushort cast keeps only the low sixteen bits of the
                            // parsed number.
                            string formatted = intValue.ToString(PdfNamedAction.b("", 6));
                            double parsed = long.Parse(formatted, NumberStyles.HexNumber);
                            char ch = (char) (ushort) parsed;
                            if (!dictionary.ContainsKey(code)) {
                                dictionary.Add(code, ch.ToString());
                            }
                            code++;
                            offset++;
                        }
                    } else if (parts.Count > 1) {
                        double code = long.Parse(parts[0], NumberStyles.HexNumber);
                        double last = Math.Min(long.Parse(parts[1], NumberStyles.HexNumber), (double) char.MaxValue);
                        int position = 2;
                        while (code <= last) {
                            if (!dictionary.ContainsKey(code)) {
                                char ch = (char) long.Parse(parts[position], NumberStyles.HexNumber);
                                dictionary.Add(code, ch.ToString());
                                position++;
                                if (position > parts.Count - 1) {
                                    break;
                                }
                            }
                            code++;
                        }
                    }
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Builds a code-to-glyph-name map from the "Widths" array of the "FontDescriptor" entry, which
    /// may be direct or behind a reference. A number in the array sets the current code and each
    /// name after it takes the next code, so [32 /a /b 65 /c] gives "32" to a, "33" to b and "65"
    /// to c, after NormalizeGlyphName. A missing descriptor or array gives an empty map.
    /// </summary>
    private Dictionary<string, string> BuildGlyphNames() {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        PdfDictionary pdf = null;
        if (!fontDictionary.ContainsKey2("FontDescriptor")) {
            return dictionary;
        }
        if (fontDictionary.kiu("FontDescriptor") is IndirectReference) {
            pdf = (fontDictionary.kiu("FontDescriptor") as IndirectReference).GetInnerObject() as PdfDictionary;
        } else if (fontDictionary.kiu("FontDescriptor") is PdfDictionary) {
            pdf = fontDictionary.kiu("FontDescriptor") as PdfDictionary;
        }
        if ((pdf == null) || !pdf.ContainsKey2("Widths")) {
            return dictionary;
        }
        // Starts at 0, so names before any number are numbered from 0.
        int code = 0;
        PdfArray pdf2 = pdf.kiu("Widths") as PdfArray;
        // Elements that are neither PdfNumber nor PdfName are skipped.
        for (int i = 0; i < pdf2.apoi(); i++) {
            string str = string.Empty;
            if (pdf2.apoh(i) is PdfNumber) {
                // The number goes through float.ToString and int.Parse, so only integral values
                // parse; 32.5 throws FormatException.
                float num = (pdf2.apoh(i) as PdfNumber).aedt();
                str = num.ToString();
                code = int.Parse(str);
            } else if (pdf2.apoh(i) is PdfName) {
                str = (pdf2.apoh(i) as PdfName).aeee();
                // A code reached twice makes Add throw.
                dictionary.Add(code.ToString(), NormalizeGlyphName(str));
                code++;
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Replaces a glyph name with a fixed string when it appears in a 154-entry table, and returns
    /// any other name, and null, unchanged. The table lives in a static field of KeywordTables and
    /// is built once on the first non-null call, without locking. Each key maps to an index that
    /// the switch below turns into its replacement.
    /// </summary>
    internal static string NormalizeGlyphName(string name) {
        if (name != null) {
            if (KeywordTables.avul == null) {
                Dictionary<string, int> table = new Dictionary<string, int>(154);
                table.Add(PdfNamedAction.b("", 2), 0);
                table.Add(PdfNamedAction.b("", 2), 1);
                table.Add(PdfNamedAction.b("", 2), 2);
                table.Add(PdfNamedAction.b("", 2), 3);
                table.Add(PdfNamedAction.b("", 2), 4);
                table.Add(PdfNamedAction.b("", 2), 5);
                table.Add(PdfNamedAction.b("", 2), 6);
                table.Add(PdfNamedAction.b("", 2), 7);
                table.Add(PdfNamedAction.b("", 2), 8);
                table.Add(PdfNamedAction.b("", 2), 9);
                table.Add(PdfNamedAction.b("", 2), 10);
                table.Add(PdfNamedAction.b("", 2), 11);
                table.Add(PdfNamedAction.b("", 2), 12);
                table.Add(PdfNamedAction.b("", 2), 13);
                table.Add(PdfNamedAction.b("", 2), 14);
                table.Add(PdfNamedAction.b("", 2), 15);
                table.Add(PdfNamedAction.b("", 2), 16);
                table.Add(PdfNamedAction.b("", 2), 17);
                table.Add(PdfNamedAction.b("", 2), 18);
                table.Add(PdfNamedAction.b("", 2), 19);
                table.Add(PdfNamedAction.b("", 2), 20);
                table.Add(PdfNamedAction.b("", 2), 21);
                table.Add(PdfNamedAction.b("", 2), 22);
                table.Add(PdfNamedAction.b("", 2), 23);
                table.Add(PdfNamedAction.b("", 2), 24);
                table.Add(PdfNamedAction.b("", 2), 25);
                table.Add(PdfNamedAction.b("", 2), 26);
                table.Add(PdfNamedAction.b("", 2), 27);
                table.Add(PdfNamedAction.b("", 2), 28);
                table.Add(PdfNamedAction.b("", 2), 29);
                table.Add(PdfNamedAction.b("", 2), 30);
                table.Add(PdfNamedAction.b("", 2), 31);
                table.Add(PdfNamedAction.b("", 2), 32);
                table.Add(PdfNamedAction.b("", 2), 33);
                table.Add(PdfNamedAction.b("", 2), 34);
                table.Add(PdfNamedAction.b("", 2), 35);
                table.Add(PdfNamedAction.b("", 2), 36);
                table.Add(PdfNamedAction.b("", 2), 37);
                table.Add(PdfNamedAction.b("", 2), 38);
                table.Add(PdfNamedAction.b("", 2), 39);
                table.Add(PdfNamedAction.b("", 2), 40);
                table.Add(PdfNamedAction.b("", 2), 41);
                table.Add(PdfNamedAction.b("", 2), 42);
                table.Add(PdfNamedAction.b("", 2), 43);
                table.Add(PdfNamedAction.b("", 2), 44);
                table.Add(PdfNamedAction.b("", 2), 45);
                table.Add(PdfNamedAction.b("", 2), 46);
                table.Add(PdfNamedAction.b("", 2), 47);
                table.Add(PdfNamedAction.b("", 2), 48);
                table.Add(PdfNamedAction.b("", 2), 49);
                table.Add(PdfNamedAction.b("", 2), 50);
                table.Add(PdfNamedAction.b("", 2), 51);
                table.Add(PdfNamedAction.b("", 2), 52);
                table.Add(PdfNamedAction.b("", 2), 53);
                table.Add(PdfNamedAction.b("", 2), 54);
                table.Add(PdfNamedAction.b("", 2), 55);
                table.Add(PdfNamedAction.b("", 2), 56);
                table.Add(PdfNamedAction.b("", 2), 57);
                table.Add(PdfNamedAction.b("", 2), 58);
                table.Add(PdfNamedAction.b("", 2), 59);
                table.Add(PdfNamedAction.b("", 2), 60);
                table.Add(PdfNamedAction.b("", 2), 61);
                table.Add(PdfNamedAction.b("", 2), 62);
                table.Add(PdfNamedAction.b("", 2), 63);
                table.Add(PdfNamedAction.b("", 2), 64);
                table.Add(PdfNamedAction.b("", 2), 65);
                table.Add(PdfNamedAction.b("", 2), 66);
                table.Add(PdfNamedAction.b("", 2), 67);
                table.Add(PdfNamedAction.b("", 2), 68);
                table.Add(PdfNamedAction.b("", 2), 69);
                table.Add(PdfNamedAction.b("", 2), 70);
                table.Add(PdfNamedAction.b("", 2), 71);
                table.Add(PdfNamedAction.b("", 2), 72);
                table.Add(PdfNamedAction.b("", 2), 73);
                table.Add(PdfNamedAction.b("", 2), 74);
                table.Add(PdfNamedAction.b("", 2), 75);
                table.Add(PdfNamedAction.b("", 2), 76);
                table.Add(PdfNamedAction.b("", 2), 77);
                table.Add(PdfNamedAction.b("", 2), 78);
                table.Add(PdfNamedAction.b("", 2), 79);
                table.Add(PdfNamedAction.b("", 2), 80);
                table.Add(PdfNamedAction.b("", 2), 81);
                table.Add(PdfNamedAction.b("", 2), 82);
                table.Add(PdfNamedAction.b("", 2), 83);
                table.Add(PdfNamedAction.b("", 2), 84);
                table.Add(PdfNamedAction.b("", 2), 85);
                table.Add(PdfNamedAction.b("", 2), 86);
                table.Add(PdfNamedAction.b("", 2), 87);
                table.Add(PdfNamedAction.b("", 2), 88);
                table.Add(PdfNamedAction.b("", 2), 89);
                table.Add(PdfNamedAction.b("", 2), 90);
                table.Add(PdfNamedAction.b("", 2), 91);
                table.Add(PdfNamedAction.b("", 2), 92);
                table.Add(PdfNamedAction.b("", 2), 93);
                table.Add(PdfNamedAction.b("", 2), 94);
                table.Add(PdfNamedAction.b("", 2), 95);
                table.Add(PdfNamedAction.b("", 2), 96);
                table.Add(PdfNamedAction.b("", 2), 97);
                table.Add(PdfNamedAction.b("", 2), 98);
                table.Add(PdfNamedAction.b("", 2), 99);
                table.Add(PdfNamedAction.b("", 2), 100);
                table.Add(PdfNamedAction.b("", 2), 101);
                table.Add(PdfNamedAction.b("", 2), 102);
                table.Add(PdfNamedAction.b("", 2), 103);
                table.Add(PdfNamedAction.b("", 2), 104);
                table.Add(PdfNamedAction.b("", 2), 105);
                table.Add(PdfNamedAction.b("", 2), 106);
                table.Add(PdfNamedAction.b("", 2), 107);
                table.Add(PdfNamedAction.b("", 2), 108);
                table.Add(PdfNamedAction.b("", 2), 109);
                table.Add(PdfNamedAction.b("", 2), 110);
                table.Add(PdfNamedAction.b("", 2), 111);
                table.Add(PdfNamedAction.b("", 2), 112);
                table.Add(PdfNamedAction.b("", 2), 113);
                table.Add(PdfNamedAction.b("", 2), 114);
                table.Add(PdfNamedAction.b("", 2), 115);
                table.Add(PdfNamedAction.b("", 2), 116);
                table.Add(PdfNamedAction.b("", 2), 117);
                table.Add(PdfNamedAction.b("", 2), 118);
                table.Add(PdfNamedAction.b("", 2), 119);
                table.Add(PdfNamedAction.b("", 2), 120);
                table.Add(PdfNamedAction.b("", 2), 121);
                table.Add(PdfNamedAction.b("", 2), 122);
                table.Add(PdfNamedAction.b("", 2), 123);
                table.Add(PdfNamedAction.b("", 2), 124);
                table.Add(PdfNamedAction.b("", 2), 125);
                table.Add(PdfNamedAction.b("", 2), 126);
                table.Add(PdfNamedAction.b("", 2), 127);
                table.Add(PdfNamedAction.b("", 2), 128);
                table.Add(PdfNamedAction.b("", 2), 129);
                table.Add(PdfNamedAction.b("", 2), 130);
                table.Add(PdfNamedAction.b("", 2), 131);
                table.Add(PdfNamedAction.b("", 2), 132);
                table.Add(PdfNamedAction.b("", 2), 133);
                table.Add(PdfNamedAction.b("", 2), 134);
                table.Add(PdfNamedAction.b("", 2), 135);
                table.Add(PdfNamedAction.b("", 2), 136);
                table.Add(PdfNamedAction.b("", 2), 137);
                table.Add(PdfNamedAction.b("", 2), 138);
                table.Add(PdfNamedAction.b("", 2), 139);
                table.Add(PdfNamedAction.b("", 2), 140);
                table.Add(PdfNamedAction.b("", 2), 141);
                table.Add(PdfNamedAction.b("", 2), 142);
                table.Add(PdfNamedAction.b("", 2), 143);
                table.Add(PdfNamedAction.b("", 2), 144);
                table.Add(PdfNamedAction.b("", 2), 145);
                table.Add(PdfNamedAction.b("", 2), 146);
                table.Add(PdfNamedAction.b("", 2), 147);
                table.Add(PdfNamedAction.b("", 2), 148);
                table.Add(PdfNamedAction.b("", 2), 149);
                table.Add(PdfNamedAction.b("", 2), 150);
                table.Add(PdfNamedAction.b("", 2), 151);
                table.Add(PdfNamedAction.b("", 2), 152);
                table.Add(PdfNamedAction.b("", 2), 153);
                KeywordTables.avul = table;
            }
            int value;
            // Names absent from the table fall through to the final return unchanged.
            if (KeywordTables.avul.TryGetValue(name, out value)) {
                switch (value) {
                    case 0: return PdfNamedAction.b("", 2);
                    case 1: return PdfNamedAction.b("", 2);
                    case 2: return PdfNamedAction.b("", 2);
                    case 3: return PdfNamedAction.b("", 2);
                    case 4: return PdfNamedAction.b("", 2);
                    case 5: return PdfNamedAction.b("", 2);
                    case 6: return PdfNamedAction.b("", 2);
                    case 7: return PdfNamedAction.b("", 2);
                    case 8: return PdfNamedAction.b("", 2);
                    case 9: return PdfNamedAction.b("", 2);
                    case 10: return PdfNamedAction.b("", 2);
                    case 11: return PdfNamedAction.b("", 2);
                    case 12: return PdfNamedAction.b("", 2);
                    case 13: return PdfNamedAction.b("", 2);
                    case 14: return PdfNamedAction.b("", 2);
                    case 15: return PdfNamedAction.b("", 2);
                    case 16: return PdfNamedAction.b("", 2);
                    case 17: return PdfNamedAction.b("", 2);
                    case 18: return PdfNamedAction.b("", 2);
                    case 19: return PdfNamedAction.b("", 2);
                    case 20: return PdfNamedAction.b("", 2);
                    case 21: return PdfNamedAction.b("", 2);
                    case 22: return PdfNamedAction.b("", 2);
                    case 23: return PdfNamedAction.b("", 2);
                    case 24: return PdfNamedAction.b("", 2);
                    case 25: return PdfNamedAction.b("", 2);
                    case 26: return PdfNamedAction.b("", 2);
                    case 27: return PdfNamedAction.b("", 2);
                    case 28: return PdfNamedAction.b("", 2);
                    case 29: return PdfNamedAction.b("", 2);
                    case 30: return PdfNamedAction.b("", 2);
                    case 31: return PdfNamedAction.b("", 2);
                    case 32: return PdfNamedAction.b("", 2);
                    case 33: return PdfNamedAction.b("", 2);
                    case 34: return PdfNamedAction.b("", 2);
                    case 35: return PdfNamedAction.b("", 2);
                    case 36: return PdfNamedAction.b("", 2);
                    case 37: return PdfNamedAction.b("", 2);
                    case 38: return PdfNamedAction.b("", 2);
                    case 39: return PdfNamedAction.b("", 2);
                    case 40: return PdfNamedAction.b("", 2);
                    case 41: return PdfNamedAction.b("", 2);
                    case 42: return PdfNamedAction.b("", 2);
                    case 43: return PdfNamedAction.b("", 2);
                    case 44: return PdfNamedAction.b("", 2);
                    case 45: return PdfNamedAction.b("", 2);
                    case 46: return PdfNamedAction.b("", 2);
                    case 47: return PdfNamedAction.b("", 2);
                    case 48: return PdfNamedAction.b("", 2);
                    case 49: return PdfNamedAction.b("", 2);
                    case 50: return PdfNamedAction.b("", 2);
                    case 51: return PdfNamedAction.b("", 2);
                    case 52: return PdfNamedAction.b("", 2);
                    case 53: return PdfNamedAction.b("", 2);
                    case 54: return PdfNamedAction.b("", 2);
                    case 55: return PdfNamedAction.b("", 2);
                    case 56: return PdfNamedAction.b("", 2);
                    case 57: return PdfNamedAction.b("", 2);
                    case 58: return PdfNamedAction.b("", 2);
                    case 59: return PdfNamedAction.b("", 2);
                    case 60: return PdfNamedAction.b("", 2);
                    case 61: return PdfNamedAction.b("", 2);
                    case 62: return PdfNamedAction.b("", 2);
                    case 63: return PdfNamedAction.b("", 2);
                    case 64: return PdfNamedAction.b("", 2);
                    case 65: return PdfNamedAction.b("", 2);
                    case 66: return PdfNamedAction.b("", 2);
                    case 67: return PdfNamedAction.b("", 2);
                    case 68: return PdfNamedAction.b("", 2);
                    case 69: return PdfNamedAction.b("", 2);
                    case 70: return PdfNamedAction.b("", 2);
                    case 71: return PdfNamedAction.b("", 2);
                    case 72: return PdfNamedAction.b("", 2);
                    case 73: return PdfNamedAction.b("", 2);
                    case 74: return PdfNamedAction.b("", 2);
                    case 75: return PdfNamedAction.b("", 2);
                    case 76: return PdfNamedAction.b("", 2);
                    case 77: return PdfNamedAction.b("", 2);
                    case 78: return PdfNamedAction.b("", 2);
                    case 79: return PdfNamedAction.b("", 2);
                    case 80: return PdfNamedAction.b("", 2);
                    case 81: return PdfNamedAction.b("", 2);
                    case 82: return PdfNamedAction.b("", 2);
                    case 83: return PdfNamedAction.b("", 2);
                    case 84: return PdfNamedAction.b("", 2);
                    case 85: return PdfNamedAction.b("", 2);
                    case 86: return PdfNamedAction.b("", 2);
                    case 87: return PdfNamedAction.b("", 2);
                    case 88: return PdfNamedAction.b("", 2);
                    case 89: return PdfNamedAction.b("", 2);
                    case 90: return PdfNamedAction.b("", 2);
                    case 91: return PdfNamedAction.b("", 2);
                    case 92: return PdfNamedAction.b("", 2);
                    case 93: return PdfNamedAction.b("", 2);
                    case 94: return PdfNamedAction.b("", 2);
                    case 95: return PdfNamedAction.b("", 2);
                    case 96: return PdfNamedAction.b("", 2);
                    case 97: return PdfNamedAction.b("", 2);
                    case 98: return PdfNamedAction.b("", 2);
                    case 99: return PdfNamedAction.b("", 2);
                    case 100: return PdfNamedAction.b("", 2);
                    case 101: return PdfNamedAction.b("", 2);
                    case 102: return PdfNamedAction.b("", 2);
                    case 103: return PdfNamedAction.b("", 2);
                    case 104: return PdfNamedAction.b("", 2);
                    case 105: return PdfNamedAction.b("", 2);
                    case 106: return PdfNamedAction.b("", 2);
                    case 107: return PdfNamedAction.b("", 2);
                    case 108: return PdfNamedAction.b("", 2);
                    case 109: return PdfNamedAction.b("", 2);
                    case 110: return PdfNamedAction.b("", 2);
                    case 111: return PdfNamedAction.b("", 2);
                    case 112: return PdfNamedAction.b("", 2);
                    case 113: return PdfNamedAction.b("", 2);
                    case 114: return PdfNamedAction.b("", 2);
                    case 115: return PdfNamedAction.b("", 2);
                    case 116: return PdfNamedAction.b("", 2);
                    case 117: return PdfNamedAction.b("", 2);
                    case 118: return PdfNamedAction.b("", 2);
                    case 119: return PdfNamedAction.b("", 2);
                    case 120: return PdfNamedAction.b("", 2);
                    case 121: return PdfNamedAction.b("", 2);
                    case 122: return PdfNamedAction.b("", 2);
                    case 123: return PdfNamedAction.b("", 2);
                    case 124: return PdfNamedAction.b("", 2);
                    case 125: return PdfNamedAction.b("", 2);
                    case 126: return PdfNamedAction.b("", 2);
                    case 127: return PdfNamedAction.b("", 2);
                    case 128: return PdfNamedAction.b("", 2);
                    case 129: return PdfNamedAction.b("", 2);
                    case 130: return PdfNamedAction.b("", 2);
                    case 131: return PdfNamedAction.b("", 2);
                    case 132: return PdfNamedAction.b("", 2);
                    case 133: return PdfNamedAction.b("", 2);
                    case 134: return PdfNamedAction.b("", 2);
                    case 135: return PdfNamedAction.b("", 2);
                    case 136: return PdfNamedAction.b("", 2);
                    case 137: return PdfNamedAction.b("", 2);
                    case 138: return PdfNamedAction.b("", 2);
                    case 139: return PdfNamedAction.b("", 2);
                    case 140: return PdfNamedAction.b("", 2);
                    case 141: return PdfNamedAction.b("", 2);
                    case 142: return PdfNamedAction.b("", 2);
                    case 143: return PdfNamedAction.b("", 2);
                    case 144: return PdfNamedAction.b("", 2);
                    case 145: return PdfNamedAction.b("", 2);
                    case 146: return PdfNamedAction.b("", 2);
                    case 147: return PdfNamedAction.b("", 2);
                    case 148: return PdfNamedAction.b("", 2);
                    case 149: return PdfNamedAction.b("", 2);
                    case 150: return PdfNamedAction.b("", 2);
                    case 151: return PdfNamedAction.b("", 2);
                    case 152: return "\u0013";
                    case 153: return PdfNamedAction.b("", 2);
                }
            }
        }
        return name;
    }

    /// <summary>
    /// Maps characters through UnicodeMap. First the chars are taken as bytes and decoded as
    /// big-endian UTF-16, so the pair 0x00, 0x41 becomes code 65, and if every resulting code is in
    /// the map the joined values are returned. If any code is missing, the partial result is
    /// dropped and the original text is mapped one char at a time below.
    /// </summary>
    private string MapCharacters(string text) {
        string str = string.Empty;
        bool escaped = false;
        bool mapped = true;
        string data = text;
        data = ReplaceEscapes(data);
        List<byte> bytes = new List<byte>();
        for (int i = 0; i < text.Length; i++) {
            bytes.Add((byte) text[i]);
        }
        data = Encoding.BigEndianUnicode.GetString(bytes.ToArray());
        for (int i = 0; i < data.Length; i++) {
            char ch = data[i];
            if (!UnicodeMap.ContainsKey((double) ch)) {
                str = string.Empty;
                mapped = false;
                break;
            }
            string value = UnicodeMap[(double) ch];
            // A fixed substring is removed once from each mapped value before it is appended.
            if (value.Contains(PdfNamedAction.b("", 10))) {
                value = value.Remove(value.IndexOf(PdfNamedAction.b("", 10)), 1);
            }
            str += value;
        }
        if (mapped) {
            return str;
        }
        // Fallback pass over the original text; escaped records whether the previous char was a
        // backslash not yet consumed.
        for (int i = 0; i < text.Length; i++) {
            char key = text[i];
            int num2 = key;
            // A first backslash only sets the flag; a second one, being escaped, reaches the
            // switch below and is looked up as code 92.
            if ((key == '\\') && !escaped) {
                escaped = true;
                continue;
            }
            // A directly mapped char is used only when it is not escaped, so an escaped char
            // always reaches the switch.
            if (UnicodeMap.ContainsKey((double) num2) && !escaped) {
                string value = UnicodeMap[(double) key];
                if (value.Contains(PdfNamedAction.b("", 10))) {
                    value = value.Remove(value.IndexOf(PdfNamedAction.b("", 10)), 1);
                }
                str += value;
                escaped = false;
                continue;
            }
            if ((num2 > 256) && !escaped) {
                byte[] buffer = Encoding.BigEndianUnicode.GetBytes(new char[] { key });
                bool allMapped = true;
                for (int j = 0; j < buffer.Length; j++) {
                    if (!UnicodeMap.ContainsKey((double) buffer[j])) {
                        allMapped = false;
                        break;
                    }
                }
                if (allMapped) {
                    for (int j = 0; j < buffer.Length; j++) {
                        string value = UnicodeMap[(double) buffer[j]];
                        if (value.Contains(PdfNamedAction.b("", 10))) {
                            value = value.Remove(value.IndexOf(PdfNamedAction.b("", 10)), 1);
                        }
                        str += value;
                    }
                    escaped = false;
                    continue;
                }
            }
            if (escaped) {
                // Escaped letters a, b, t, n, v, f and r stand for codes 7 to 13 and read the map
                // through the indexer, which throws KeyNotFoundException when that code is
                // missing. An escaped NUL adds nothing, and any other escaped char is appended
                // only when its own code is mapped.
                switch (key) {
                    case '\0':
                        break;
                    case 'a':
                        str += UnicodeMap[7d];
                        break;
                    case 'b':
                        str += UnicodeMap[8d];
                        break;
                    case 't':
                        str += UnicodeMap[9d];
                        break;
                    case 'n':
                        str += UnicodeMap[10d];
                        break;
                    case 'v':
                        str += UnicodeMap[11d];
                        break;
                    case 'f':
                        str += UnicodeMap[12d];
                        break;
                    case 'r':
                        str += UnicodeMap[13d];
                        break;
                    default:
                        if (UnicodeMap.ContainsKey((double) key)) {
                            str += UnicodeMap[(double) key];
                        }
                        break;
                }
                // The flag clears after any escaped char, handled or not.
                escaped = false;
            } else if (key == '\\') {
                escaped = true;
            } else if ((GlyphNames != null) && (GlyphNames.Count > 0)) {
                str += ApplyGlyphNames(key.ToString());
            } else if (key != '\0') {
                str = str + key;
            }
        }
        return str;
    }

    /// <summary>
    /// Replaces each char with the glyph name stored under its decimal code, so 'A' is looked up as
    /// "65". A backslash without its own entry escapes the next char. Letters a, b, t, n, v, f and
    /// r then append UnicodeMap's values for codes 7 to 13, throwing if missing, and other escaped
    /// chars without an entry are dropped, so "\(" usually yields nothing. Chars without an entry
    /// are kept.
    /// </summary>
    private string ApplyGlyphNames(string text) {
        string str = string.Empty;
        bool escaped = false;
        string data = text;
        for (int i = 0; i < data.Length; i++) {
            char key = data[i];
            int num2 = key;
            // The table check comes before the escape check, so an escaped char that has an entry
            // is replaced and clears the flag.
            if (GlyphNames.ContainsKey(num2.ToString())) {
                str = str + GlyphNames[num2.ToString()];
                escaped = false;
                continue;
            }
            if (escaped) {
                switch (key) {
                    case 'a':
                        str += UnicodeMap[7d];
                        break;
                    case 'b':
                        str += UnicodeMap[8d];
                        break;
                    case 't':
                        str += UnicodeMap[9d];
                        break;
                    case 'n':
                        str += UnicodeMap[10d];
                        break;
                    case 'v':
                        str += UnicodeMap[11d];
                        break;
                    case 'f':
                        str += UnicodeMap[12d];
                        break;
                    case 'r':
                        str += UnicodeMap[13d];
                        break;
                }
                escaped = false;
            } else if (key == '\\') {
                escaped = true;
            } else {
                str = str + key;
            }
        }
        return str;
    }

    /// <summary>
    /// Rewrites escape sequences. Each pass finds the first backslash, looks up the char after it
    /// in an eight-entry table built once in KeywordTables, and replaces every occurrence of the
    /// chosen pattern in the whole string; an unlisted char leads to one pattern being removed.
    /// Passes repeat while the tested substring remains, and a backslash as the last char makes
    /// Substring throw.
    /// </summary>
    private string ReplaceEscapes(string text) {
        while (text.Contains(PdfNamedAction.b("", 17))) {
            int num = text.IndexOf('\\');
            string escape = text.Substring(num + 1, 1);
            if (KeywordTables.LookupTable138 == null) {
                Dictionary<string, int> d = new Dictionary<string, int>(8);
                d.Add(PdfNamedAction.b("", 17), 0);
                d.Add(PdfNamedAction.b("", 17), 1);
                d.Add(PdfNamedAction.b("", 17), 2);
                d.Add(PdfNamedAction.b("", 17), 3);
                d.Add(PdfNamedAction.b("", 17), 4);
                d.Add(PdfNamedAction.b("", 17), 5);
                d.Add(PdfNamedAction.b("", 17), 6);
                d.Add(PdfNamedAction.b("", 17), 7);
                KeywordTables.LookupTable138 = d;
            }
            int num2;
            if (KeywordTables.LookupTable138.TryGetValue(escape, out num2)) {
                switch (num2) {
                    case 0:
                        text = text.Replace(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
                        break;
                    case 1:
                        text = text.Replace(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
                        break;
                    case 2:
                        text = text.Replace(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
                        break;
                    case 3:
                        text = text.Replace(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
                        break;
                    case 4:
                        text = text.Replace(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
                        break;
                    case 5:
                        text = text.Replace(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
                        break;
                    case 6:
                        text = text.Replace(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
                        break;
                    case 7:
                        text = text.Replace(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
                        break;
                    default:
                        text = text.Replace(PdfNamedAction.b("", 17), string.Empty);
                        break;
                }
            } else {
                text = text.Replace(PdfNamedAction.b("", 17), string.Empty);
            }
        }
        return text;
    }

    /// <summary>
    /// Deletes every occurrence of one fixed substring, and text without it is returned as given.
    /// </summary>
    private string RemoveMarker(string text) {
        if (text.Contains(PdfNamedAction.b("", 16))) {
            text = text.Replace(PdfNamedAction.b("", 16), string.Empty);
        }
        return text;
    }

    /// <summary>
    /// Returns the contents between each '&lt;' and the next '&gt;', in order and without the
    /// brackets, ignoring text outside them, so "&lt;0041&gt; [&lt;0042&gt;]" gives "0041" and
    /// "0042". The scan stops once either bracket is missing.
    /// </summary>
    internal static List<string> SplitAngleBrackets(string text) {
        List<string> list = new List<string>();
        string hexaStringVal = text;
        int startIndex = 0;
        int hexaEndIndex = 0;
        while (startIndex >= 0) {
            startIndex = hexaStringVal.IndexOf('<');
            hexaEndIndex = hexaStringVal.IndexOf('>');
            if ((startIndex < 0) || (hexaEndIndex < 0)) {
                break;
            }
            // Each pass cuts the text after the '>' just used, so IndexOf always searches from the
            // start of what remains.
            string item = hexaStringVal.Substring(startIndex + 1, (hexaEndIndex - 1) - startIndex);
            list.Add(item);
            hexaStringVal = hexaStringVal.Substring(hexaEndIndex + 1, (hexaStringVal.Length - 1) - hexaEndIndex);
        }
        return list;
    }
}
