/*
 * Decodes the operand of a PDF text-showing operator into readable text, using the font dictionary
 * passed to the constructor. DecodeText and ParseTextItems remove the literal `( )`, hex `< >` or
 * array `[ ]` delimiters. They turn octal escapes and hex digits into character codes, then look
 * each code up in one of two maps. The first map, code to Unicode, is parsed from the font's
 * ToUnicode stream. The second, code to glyph value, is built from an array of numbers and names
 * in a nested dictionary. Both maps are built on the first property read and cached in fields; the
 * setters let DecodeWithMaps supply maps the font lacks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

/// <summary>
/// Each instance wraps one font dictionary. The parameterless constructor leaves fontDictionary
/// null, so the decode, name and style members need an instance made with the other constructor.
/// </summary>
internal class PdfFontDecoder
{
    private const string UnknownCharacter = "?";

    /// <summary>
    /// Parallel lookup table for GlyphNameToUnicode. The index of a matching name here selects the
    /// entry at the same index in GlyphValues, so both arrays hold 154 entries and must stay
    /// aligned index for index.
    /// </summary>
    private static readonly string[] GlyphNames = new string[]
    {
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", ""
    };

    /// <summary>
    /// Values returned by GlyphNameToUnicode, aligned by index with GlyphNames.
    /// </summary>
    private static readonly string[] GlyphValues = new string[]
    {
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "",
        "", "", "\u0013", ""
    };

    private string fontName;
    private FontStyle style;
    private PdfDictionary fontDictionary;
    /// <summary>
    /// Keys are character codes stored as double. Every lookup casts a char or byte to double, so
    /// code 0x41 is found under key 65.0.
    /// </summary>
    private Dictionary<double, string> codeToUnicode;
    /// <summary>
    /// Keys are decimal code strings, such as "65" for code 65. The values are the results of
    /// GlyphNameToUnicode.
    /// </summary>
    private Dictionary<string, string> glyphNameMap;

    public PdfFontDecoder() { }

    public PdfFontDecoder(PdfObject2 fontObject)
    {
        // A fontObject that is not a PdfDictionary leaves fontDictionary null.
        this.fontDictionary = fontObject as PdfDictionary;
    }

    public string FontName
    {
        get
        {
            if (this.fontName == null)
                this.fontName = this.ReadFontName();
            return this.fontName;
        }
    }

    public FontStyle Style
    {
        get
        {
            // The cache test is against Regular, so a font whose style resolves to Regular is
            // parsed again on every read.
            if (this.style == FontStyle.Regular)
                this.style = this.ReadFontStyle();
            return this.style;
        }
    }

    internal Dictionary<double, string> CodeToUnicode
    {
        get
        {
            // ReadToUnicodeMap returns an empty map rather than null when no map exists. After the
            // first read the field stays non-null unless the setter assigns null.
            if (this.codeToUnicode == null)
                this.codeToUnicode = this.ReadToUnicodeMap();
            return this.codeToUnicode;
        }
        set
        {
            this.codeToUnicode = value;
        }
    }

    internal Dictionary<string, string> GlyphNameMap
    {
        get
        {
            // ReadDifferences also returns an empty map rather than null, so the lazy read happens
            // once per instance.
            if (this.glyphNameMap == null)
                this.glyphNameMap = this.ReadDifferences();
            return this.glyphNameMap;
        }
        set
        {
            this.glyphNameMap = value;
        }
    }

    internal PdfDictionary FontDictionary
    {
        get
        {
            return this.fontDictionary;
        }
    }

    /// <summary>
    /// Takes the raw operand token, delimiters included. An empty string throws on source[0]. A
    /// first character other than `(`, `&lt;` or `[` leaves result empty, and mapping then runs on
    /// the empty string.
    /// </summary>
    public string DecodeText(string text)
    {
        string result = string.Empty;
        string source = text;
        char first = source[0];
        if (first == '(')
        {
            // Drops the first and last characters, which assumes the closing delimiter is the
            // token's last character.
            source = source.Substring(1, source.Length - 2);
            result = this.DecodeOctalEscapes(source);
        }
        else if (first == '<')
        {
            string hex = source.Substring(1, source.Length - 2);
            result = this.DecodeHexString(hex);
        }
        else if (first == '[')
        {
            source = source.Substring(1, source.Length - 2);
            // Each pass decodes one string from the array and cuts the source just past its
            // closer, so kerning numbers between strings are discarded. Literals are found before
            // hex strings: `(` is searched first and `<` only when no `(` remains. Example: "(AB)
            // -120 (C)" yields "AB", leaves " -120 (C)", then yields "C".
            while (source.Length > 0)
            {
                bool isHex = false;
                int start = source.IndexOf('(');
                int end = source.IndexOf(')');
                if (start >= 0)
                {
                    if (end > 0)
                    {
                        // Skips over closing parentheses preceded by a backslash. In "(a\)b)" the
                        // first `)` follows `\`, so end moves to the next `)` and the item becomes
                        // "a\)b".
                        while (source[end - 1] == '\\' && source.IndexOf(')', end + 1) >= 0)
                            end = source.IndexOf(')', end + 1);
                    }
                }
                else
                {
                    start = source.IndexOf('<');
                    end = source.IndexOf('>');
                    if (start < 0)
                        break;
                    isHex = true;
                }
                string item = source.Substring(start + 1, end - start - 1);
                if (isHex)
                    result += this.DecodeHexString(item);
                else
                    result += this.DecodeOctalEscapes(item);
                source = source.Substring(end + 1, source.Length - end - 1);
            }
        }

        // Reading these properties triggers the lazy map reads. The ToUnicode map takes precedence
        // over the glyph map.
        if (this.CodeToUnicode != null && this.CodeToUnicode.Count > 0)
            result = this.MapCodes(result);
        else if (this.GlyphNameMap != null && this.GlyphNameMap.Count > 0)
            result = this.MapDifferences(result);

        // Applies only when both maps are empty and the tested font entry is a name equal to the
        // tested value. Each char is treated as one byte and the bytes are decoded as UTF-16
        // big-endian: chars 0x00 and 0x41 become "A". The (byte) cast keeps only the low 8 bits of
        // any char above 255.
        if (this.fontDictionary.HasKey("")
            && this.CodeToUnicode.Count == 0
            && this.GlyphNameMap.Count == 0
            && this.fontDictionary.kjc("") is PdfName2
            && (this.fontDictionary.kjc("") as PdfName2).aeem() == "")
        {
            string unescaped = this.ReplaceEscapes(result);
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < unescaped.Length; i++)
                bytes.Add((byte)unescaped[i]);
            result = Encoding.BigEndianUnicode.GetString(bytes.ToArray());
        }
        return result;
    }

    /// <summary>
    /// Borrows maps only where the font has none of its own. The properties are read first, which
    /// loads the font's maps, so a non-empty font map always wins. A borrowed map stays stored and
    /// is used by later calls on this instance.
    /// </summary>
    public string DecodeWithMaps(string text, Dictionary<double, string> codeMap, Dictionary<string, string> glyphMap)
    {
        if (this.CodeToUnicode == null || this.CodeToUnicode.Count == 0)
            this.CodeToUnicode = codeMap;
        if (this.GlyphNameMap == null || this.GlyphNameMap.Count == 0)
            this.GlyphNameMap = glyphMap;
        return this.DecodeText(text);
    }

    /// <summary>
    /// Unlike DecodeText, this returns pieces rather than one string. Only the array form adds
    /// entries: each decoded string becomes its own item, and any text before a string's opening
    /// delimiter becomes a separate item. For a single literal or hex operand the returned list
    /// stays empty.
    /// </summary>
    public List<string> ParseTextItems(string text)
    {
        List<string> items;
        try
        {
            string result = string.Empty;
            string source = text;
            List<string> parts = new List<string>();
            char first = source[0];
            if (first == '(')
            {
                source = source.Substring(1, source.Length - 2);
                result = this.DecodeOctalEscapes(source);
                if (this.fontDictionary.HasKey("")
                    && this.fontDictionary.kjc("") is PdfName2
                    && (this.fontDictionary.kjc("") as PdfName2).aeem() == "")
                {
                    string unescaped = this.ReplaceEscapes(result);
                    List<byte> bytes = new List<byte>();
                    for (int i = 0; i < unescaped.Length; i++)
                        bytes.Add((byte)unescaped[i]);
                    result = Encoding.BigEndianUnicode.GetString(bytes.ToArray());
                }
            }
            else if (first == '<')
            {
                string hex = source.Substring(1, source.Length - 2);
                result = this.DecodeHexString(hex);
            }
            else if (first == '[')
            {
                source = source.Substring(1, source.Length - 2);
                while (source.Length > 0)
                {
                    bool isHex = false;
                    int start = source.IndexOf('(');
                    int end = source.IndexOf(')');
                    // As in DecodeText, `<` is searched only when no `(` remains in the source.
                    if (start < 0)
                    {
                        start = source.IndexOf('<');
                        end = source.IndexOf('>');
                        if (start < 0)
                            break;
                        isHex = true;
                    }
                    // When no closer is found, the rest of the source is kept raw as a final item
                    // and parsing stops.
                    if (end < 0)
                    {
                        parts.Add(source);
                        break;
                    }
                    if (end > 0)
                    {
                        while (source[end - 1] == '\\' && source.IndexOf(')', end + 1) >= 0)
                            end = source.IndexOf(')', end + 1);
                    }
                    string item;
                    // Text before the delimiter is kept as its own item. For " -120 (C)" the item
                    // " -120 " is added before "C".
                    if (start != 0)
                    {
                        item = source.Substring(0, start);
                        parts.Add(item);
                    }
                    string content = source.Substring(start + 1, end - start - 1);
                    if (isHex)
                        item = this.DecodeHexString(content);
                    else
                        item = this.DecodeOctalEscapes(content);
                    result += item;

                    // Here the glyph map is tried before the ToUnicode map, the reverse of
                    // DecodeText. A piece with neither map only has its escapes resolved.
                    if (this.GlyphNameMap != null && this.GlyphNameMap.Count > 0)
                        item = this.MapDifferences(item);
                    else if (this.CodeToUnicode != null && this.CodeToUnicode.Count > 0)
                        item = this.MapCodes(item);
                    else
                        item = this.ReplaceEscapes(item);

                    item += "";
                    parts.Add(item);
                    source = source.Substring(end + 1, source.Length - end - 1);
                }
            }

            if (this.GlyphNameMap != null && this.GlyphNameMap.Count > 0)
                result = this.MapDifferences(result);
            else if (this.CodeToUnicode != null && this.CodeToUnicode.Count > 0)
                result = this.MapCodes(result);

            items = parts;
        }
        catch (Exception)
        {
            // Any exception during parsing or mapping yields null, which callers must tell apart
            // from an empty list.
            items = null;
        }
        return items;
    }

    /// <summary>
    /// Scans for escape sequences and replaces each one in place. An octal escape such as "\101"
    /// becomes digits "101", which is 65 in octal and gives 'A'. That char is then mapped, or
    /// decoded as a code page 1252 byte when neither map has entries.
    /// </summary>
    private string DecodeOctalEscapes(string text)
    {
        string result = text;
        Dictionary<double, string> dictionary = this.CodeToUnicode;
        int index = -1;
        // A backslash escape reads a window of up to three digits. A NUL-marked one reads two, and
        // once length drops to 2 it stays 2 for the rest of the scan.
        int length = 3;
        while (result.Contains("") || result.Contains(""))
        {
            string digits = string.Empty;
            // index moves forward on every pass, so each marker is examined at most once. The
            // method returns when no backslash or NUL lies after index.
            if (result.IndexOf('\\', index + 1) >= 0)
            {
                index = result.IndexOf('\\', index + 1);
            }
            else
            {
                index = result.IndexOf('\0', index + 1);
                if (index < 0)
                    return result;
                length = 2;
            }

            for (int i = index + 1; i <= index + length; i++)
            {
                // A window that runs past the end clears the digits on every later step too, so a
                // short escape at the end of the text is left untouched.
                if (i >= result.Length)
                {
                    digits = string.Empty;
                    continue;
                }
                int digit;
                // A non-digit right after the marker, as in "\n", discards the digits so the
                // escape is left for the escape handlers.
                if (!int.TryParse(result[i].ToString(), out digit))
                {
                    digits = string.Empty;
                    break;
                }
                // The digits 8 and 9 are skipped without ending the run.
                if (digit < 8)
                    digits = string.Concat(digits, result[i]);
            }

            if (digits == string.Empty)
                continue;

            // Parses the collected digits as base 8. Convert.ToByte in the 1252 branch throws for
            // results above 255, such as "\777", which is 511.
            int code = (int)Convert.ToUInt64(digits, 8);
            char ch = (char)code;
            string replacement;
            if (this.CodeToUnicode != null && this.CodeToUnicode.Count > 0)
            {
                replacement = this.MapCodes(ch.ToString());
            }
            else if (this.GlyphNameMap != null && this.GlyphNameMap.Count > 0)
            {
                replacement = this.MapDifferences(ch.ToString());
            }
            else
            {
                // On .NET Core and later, code page 1252 needs CodePagesEncodingProvider
                // registered, or GetEncoding throws.
                Encoding encoding = Encoding.GetEncoding(1252);
                replacement = encoding.GetString(new byte[] { Convert.ToByte(code) });
            }
            // Removes the marker and the whole digit window, even when fewer digits were counted,
            // then inserts the replacement at the same index.
            result = result.Remove(index, length + 1);
            result = result.Insert(index, replacement);
        }
        return result;
    }

    /// <summary>
    /// Reads four hex digits per character while the remaining length is a multiple of 4. Once it
    /// is not, it switches to two-digit groups for the rest of the string. "00410042" gives "AB",
    /// and "414243" (6 digits) gives "ABC".
    /// </summary>
    private string DecodeHexString(string hex)
    {
        string result = string.Empty;
        int width = 4;
        hex = this.StripMarker(hex);
        string original = hex;
        string decoded = null;
        while (hex.Length > 0)
        {
            if (hex.Length % 4 != 0)
                width = 2;
            string chunk = hex.Substring(0, width);
            int code = (int)long.Parse(chunk, NumberStyles.HexNumber);
            result = result + (char)code;
            hex = hex.Substring(width, hex.Length - width);
            decoded = result.ToString();
        }
        // When the decoded text holds either tested substring, the whole hex string is reparsed as
        // one int. Its bytes are decoded with code page 1251 in machine byte order, and only the
        // first character is kept.
        if (decoded.Contains("") || decoded.Contains(""))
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
    /// Derives a display name from a name entry in the font dictionary, returning empty when the
    /// key is absent. Split('+')[1] keeps the segment after the first plus, so "AB+Font" gives
    /// "Font". The name is then cut at the first '-' or ','.
    /// </summary>
    private string ReadFontName()
    {
        string name = string.Empty;
        if (!this.fontDictionary.HasKey(""))
            return name;
        PdfName2 baseFont = this.fontDictionary.kjc("") as PdfName2;
        if (baseFont.aeem().Contains(""))
            name = baseFont.aeem().Split(new char[] { '+' })[1];
        else
            name = baseFont.aeem();

        if (name.Contains(""))
            name = name.Split(new char[] { '-' })[0];
        else if (name.Contains(""))
            name = name.Split(new char[] { ',' })[0];

        if (name.Contains(""))
            name = name.Replace("", "");
        return name;
    }

    /// <summary>
    /// Reads the text after the first '-' or ',' in the same name entry and compares it with three
    /// pairs of suffixes. A match gives Italic, Bold or Bold|Italic; anything else stays Regular.
    /// </summary>
    private FontStyle ReadFontStyle()
    {
        FontStyle result = FontStyle.Regular;
        if (!this.fontDictionary.HasKey(""))
            return result;
        PdfName2 baseFont = this.fontDictionary.kjc("") as PdfName2;
        if (!baseFont.aeem().Contains("") && !baseFont.aeem().Contains(""))
            return result;

        string suffix = string.Empty;
        if (baseFont.aeem().Contains(""))
            suffix = baseFont.aeem().Split(new char[] { '-' })[1];
        else if (baseFont.aeem().Contains(""))
            suffix = baseFont.aeem().Split(new char[] { ',' })[1];

        if (suffix != null)
        {
            if (suffix == "" || suffix == "")
                result = FontStyle.Italic;
            else if (suffix == "" || suffix == "")
                result = FontStyle.Bold;
            else if (suffix == "" || suffix == "")
                result = FontStyle.Bold | FontStyle.Italic;
        }
        return result;
    }

    /// <summary>
    /// The source must be a PdfDictionary or a PdfReference whose amal() result is a dictionary.
    /// Returns null when the dictionary cannot be obtained or lacks the key.
    /// </summary>
    internal PdfObject2 ResolveEntry(PdfObject2 source, string key)
    {
        PdfDictionary dictionary = source as PdfDictionary;
        if (dictionary == null)
            dictionary = (source as PdfReference).amal() as PdfDictionary;
        if (dictionary == null || !dictionary.HasKey(key))
            return null;
        return dictionary.kjc(key);
    }

    /// <summary>
    /// Returns the text of a PdfName2 or PdfString value and null for any other value type,
    /// including streams. Unlike ResolveEntry, it does not check the resolved dictionary for null.
    /// </summary>
    internal string GetStringValue(PdfObject2 source, string key)
    {
        PdfDictionary dictionary = source as PdfDictionary;
        if (dictionary == null)
            dictionary = (source as PdfReference).amal() as PdfDictionary;
        if (!dictionary.HasKey(key))
            return null;
        PdfObject2 value = dictionary.kjc(key);
        if (value is PdfName2)
            return (value as PdfName2).aeem();
        if (value is PdfString)
            return (value as PdfString).mqn();
        return null;
    }

    /// <summary>
    /// Classifies the font by the text value of its ToUnicode entry. When that is missing or not a
    /// name or string, for example a stream, it falls back to the Encoding entry. Two branches walk
    /// from the first element of a descendant array to a descriptor dictionary and test three
    /// candidate keys. The others inspect one nested dictionary for one key. An unmatched value
    /// returns false.
    /// </summary>
    internal bool HasValidCMap()
    {
        bool result = false;
        string value = this.GetStringValue(this.fontDictionary, "ToUnicode");
        if (string.IsNullOrEmpty(value))
            value = this.GetStringValue(this.fontDictionary, "Encoding");

        if (value == "")
        {
            // Each step resolves references before casting, so the chain needs a
            // dictionary-array-dictionary shape at every level.
            PdfObject2 descendants = this.fontDictionary.Entries[new PdfName2("")];
            if (descendants is PdfReference)
                descendants = (descendants as PdfReference).amal();
            PdfArray descendantArray = descendants as PdfArray;
            // Only the first element of the descendant array is examined.
            PdfObject2 descendant = descendantArray.apov(0);
            if (descendant is PdfReference)
                descendant = (descendant as PdfReference).amal();
            PdfDictionary descendantDictionary = descendant as PdfDictionary;
            PdfObject2 descriptor = descendantDictionary.Entries[new PdfName2("")];
            if (descriptor is PdfReference)
                descriptor = (descriptor as PdfReference).amal();
            PdfDictionary descriptorDictionary = descriptor as PdfDictionary;
            // Tries three candidate keys in order; the first non-null entry decides the result.
            PdfObject2 fontFile = this.ResolveEntry(descriptorDictionary, "");
            if (fontFile == null)
                fontFile = this.ResolveEntry(descriptorDictionary, "");
            if (fontFile == null)
                fontFile = this.ResolveEntry(descriptorDictionary, "");
            result = fontFile != null;
        }
        else if (value == "")
        {
            PdfObject2 encoding = this.ResolveEntry(this.fontDictionary, "");
            if (encoding == null)
                return false;
            if (encoding is PdfReference)
                encoding = (encoding as PdfReference).amal();
            PdfDictionary encodingDictionary = encoding as PdfDictionary;
            string firstKey = "";
            string secondKey = "";
            // Checks the first key and, only if it is absent, the second key.
            if (encodingDictionary.ContainsKey2(new PdfName2(firstKey)))
            {
                PdfObject2 entry = encodingDictionary.Entries[new PdfName2(firstKey)];
                result = entry != null;
            }
            else if (encodingDictionary.ContainsKey2(new PdfName2(secondKey)))
            {
                PdfObject2 entry = encodingDictionary.Entries[new PdfName2(secondKey)];
                result = entry == null;
            }
            else
            {
                result = false;
            }
        }
        else if (value == "")
        {
            PdfObject2 entry = this.ResolveEntry(this.fontDictionary, "");
            if (entry == null)
                return false;
            if (entry is PdfReference)
                entry = (entry as PdfReference).amal();
            PdfDictionary dictionary = entry as PdfDictionary;
            string key = "";
            if (!dictionary.ContainsKey2(new PdfName2(key)))
                return false;
            PdfObject2 item = dictionary.Entries[new PdfName2(key)];
            result = item != null;
        }
        else if (value == "")
        {
            PdfObject2 entry = this.ResolveEntry(this.fontDictionary, "");
            if (entry == null)
                return false;
            if (entry is PdfReference)
                entry = (entry as PdfReference).amal();
            PdfDictionary dictionary = entry as PdfDictionary;
            string key = "";
            if (!dictionary.ContainsKey2(new PdfName2(key)))
                return false;
            PdfObject2 item = dictionary.Entries[new PdfName2(key)];
            result = item == null;
        }
        else if (value == "")
        {
            PdfObject2 entry = this.ResolveEntry(this.fontDictionary, "");
            if (entry == null)
                return false;
            if (entry is PdfReference)
                entry = (entry as PdfReference).amal();
            PdfDictionary dictionary = entry as PdfDictionary;
            string key = "";
            if (!dictionary.ContainsKey2(new PdfName2(key)))
                return false;
            PdfObject2 item = dictionary.Entries[new PdfName2(key)];
            result = item != null;
        }
        else if (value == "")
        {
            PdfObject2 descendants = this.fontDictionary.Entries[new PdfName2("")];
            if (descendants is PdfReference)
                descendants = (descendants as PdfReference).amal();
            PdfArray descendantArray = descendants as PdfArray;
            PdfObject2 descendant = descendantArray.apov(0);
            if (descendant is PdfReference)
                descendant = (descendant as PdfReference).amal();
            PdfDictionary descendantDictionary = descendant as PdfDictionary;
            PdfObject2 descriptor = descendantDictionary.Entries[new PdfName2("")];
            if (descriptor is PdfReference)
                descriptor = (descriptor as PdfReference).amal();
            PdfDictionary descriptorDictionary = descriptor as PdfDictionary;
            PdfObject2 fontFile = this.ResolveEntry(descriptorDictionary, "");
            if (fontFile == null)
                fontFile = this.ResolveEntry(descriptorDictionary, "");
            if (fontFile == null)
                fontFile = this.ResolveEntry(descriptorDictionary, "");
            result = fontFile != null;
        }
        return result;
    }

    /// <summary>
    /// Parses the ToUnicode CMap stream into a code-to-text map, returning an empty map when the
    /// entry is missing or does not resolve to a stream. The stream bytes are read as UTF-8 text
    /// and scanned for two kinds of marked blocks. All blocks of the first kind are parsed first,
    /// then the loop restarts at the first "beginbfrange" for range blocks.
    /// </summary>
    private Dictionary<double, string> ReadToUnicodeMap()
    {
        Dictionary<double, string> map = new Dictionary<double, string>();
        if (!this.fontDictionary.HasKey("ToUnicode"))
            return map;
        PdfObject2 entry = this.fontDictionary.kjc("ToUnicode");
        PdfStream stream;
        if (entry is PdfReference)
            stream = (entry as PdfReference).amal() as PdfStream;
        else
            stream = entry as PdfStream;
        if (stream == null)
            return map;

        stream.WriteObjectTree();
        string content = Encoding.UTF8.GetString(stream.GetBytes(), 0, stream.GetBytes().Length);
        bool inRange = false;
        bool inChar = false;
        int firstStart = content.IndexOf("beginbfrange");
        int firstEnd = content.IndexOf("endbfrange");
        int position = firstStart;
        int start = firstStart;
        int end = firstEnd;

        // Ends only through the return below. When the first-kind search fails, position resets to
        // the first range block. Once a range block is found inRange stays set, so later passes
        // search only for ranges until none remains.
        while (true)
        {
            if (!inRange)
            {
                start = content.IndexOf("", position);
                if (start >= 0)
                {
                    end = content.IndexOf("", start);
                    position = end;
                    inChar = true;
                }
                else
                {
                    inChar = false;
                    start = firstStart;
                    position = firstStart;
                    end = firstEnd;
                }
            }
            if (!inChar)
            {
                int rangeStart = content.IndexOf("", position);
                if (rangeStart >= 0)
                {
                    // The end marker is searched from position + 5, not from rangeStart.
                    int rangeEnd = content.IndexOf("", position + 5);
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
            if (!inChar && !inRange)
                return map;

            string block = content.Substring(start, end - start);
            List<string> items = new List<string>();
            if (inChar)
            {
                string[] lines = block.Split(new char[] { '\n', '\r' });
                for (int i = 0; i < lines.Length; i++)
                {
                    items = SplitAngleBracketItems(lines[i]);
                    // Lines with fewer than two bracketed items, such as marker lines or blank
                    // lines, are skipped.
                    if (items.Count <= 1)
                        continue;
                    // A destination of up to four hex digits becomes one char, and the first
                    // mapping for a code wins: "<0003> <0041>" maps 3.0 to "A".
                    if (items[1].Length <= 4)
                    {
                        if (!map.ContainsKey((double)long.Parse(items[0], NumberStyles.HexNumber)))
                        {
                            char ch = (char)long.Parse(items[1], NumberStyles.HexNumber);
                            map.Add((double)long.Parse(items[0], NumberStyles.HexNumber), ch.ToString());
                        }
                    }
                    else
                    {
                        // Longer destinations are split into four-digit UTF-16 units, so "<0005>
                        // <00410042>" maps 5 to "AB". This branch uses Add without a duplicate
                        // check, so a repeated code throws ArgumentException.
                        string hex = items[1];
                        hex = hex.Replace("", "");
                        string text = "";
                        // Integer division drops any trailing group shorter than four digits.
                        int count = hex.Length / 4;
                        for (int j = 0; j < count; j++)
                        {
                            char ch = (char)long.Parse(hex.Substring(0, 4), NumberStyles.HexNumber);
                            hex = hex.Substring(4);
                            text += ch.ToString();
                        }
                        map.Add((double)long.Parse(items[0], NumberStyles.HexNumber), text.ToString());
                    }
                }
            }
            else if (inRange)
            {
                string[] lines = block.Split(new char[] { '\n', '\r' });
                for (int i = 0; i < lines.Length; i++)
                {
                    items = SplitAngleBracketItems(lines[i]);
                    // Three items mean a low code, a high code and a starting destination. "<0020>
                    // <0022> <0041>" maps 32, 33 and 34 to A, B and C.
                    if (items.Count == 3)
                    {
                        double low = long.Parse(items[0], NumberStyles.HexNumber);
                        // The high end is clamped to char.MaxValue, 65535, so the loop stays
                        // inside UTF-16 codes.
                        double high = Math.Min((double)long.Parse(items[1], NumberStyles.HexNumber), (double)char.MaxValue);
                        string firstCode = items[2];
                        double baseCode = Convert.ToInt64(firstCode, 16);
                        double code = low;
                        double offset = 0d;
                        while (code <= high)
                        {
                            double target = baseCode + offset;
                            int unicode = (int)target;
                            string formatted = unicode.ToString("");
                            double parsed = long.Parse(formatted, NumberStyles.HexNumber);
                            // The ushort cast keeps only the low 16 bits of the destination.
                            char ch = (char)(ushort)parsed;
                            if (!map.ContainsKey(code))
                                map.Add(code, ch.ToString());
                            code++;
                            offset++;
                        }
                    }
                    else if (items.Count > 1)
                    {
                        double low = long.Parse(items[0], NumberStyles.HexNumber);
                        double high = long.Parse(items[1], NumberStyles.HexNumber);
                        int index = 2;
                        for (double code = low; code <= high; code++)
                        {
                            // A code already in the map is skipped without consuming a
                            // destination, so the following codes take the earlier destinations.
                            if (map.ContainsKey(code))
                                continue;
                            char ch = (char)long.Parse(items[index], NumberStyles.HexNumber);
                            map.Add(code, ch.ToString());
                            index++;
                            if (index > items.Count - 1)
                                break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the glyph map from an array in a nested dictionary, returning an empty map when
    /// either dictionary or the array is missing. A number sets the current code, and each
    /// following name takes that code and then the next one. [32 /a /b 40 /c] gives "32" and "33"
    /// for a and b, then "40" for c. A repeated code makes Add throw.
    /// </summary>
    private Dictionary<string, string> ReadDifferences()
    {
        Dictionary<string, string> map = new Dictionary<string, string>();
        PdfDictionary encoding = null;
        if (!this.fontDictionary.HasKey(""))
            return map;
        if (this.fontDictionary.kjc("") is PdfReference)
            encoding = (this.fontDictionary.kjc("") as PdfReference).amal() as PdfDictionary;
        else if (this.fontDictionary.kjc("") is PdfDictionary)
            encoding = this.fontDictionary.kjc("") as PdfDictionary;
        if (encoding == null || !encoding.HasKey(""))
            return map;

        int code = 0;
        PdfArray differences = encoding.kjc("") as PdfArray;
        for (int i = 0; i < differences.GetCount(); i++)
        {
            string value = string.Empty;
            if (differences.apov(i) is PdfNumber)
            {
                // The number goes through text and int.Parse, so only whole-number values parse.
                float number = (differences.apov(i) as PdfNumber).aeeb();
                value = number.ToString();
                code = int.Parse(value);
            }
            else if (differences.apov(i) is PdfName2)
            {
                value = (differences.apov(i) as PdfName2).aeem();
                map.Add(code.ToString(), GlyphNameToUnicode(value));
                code++;
            }
        }
        return map;
    }

    /// <summary>
    /// Returns the GlyphValues entry at the first matching name's index. A name not in the table is
    /// returned unchanged, and null is returned as null.
    /// </summary>
    internal static string GlyphNameToUnicode(string glyphName)
    {
        if (glyphName == null)
            return glyphName;
        int index = Array.IndexOf(GlyphNames, glyphName);
        if (index < 0)
            return glyphName;
        return GlyphValues[index];
    }

    /// <summary>
    /// First tries the whole text as UTF-16 big-endian bytes, taking each char's low byte. If every
    /// resulting code is in the map, their values are joined and returned. Otherwise it maps char
    /// by char: backslash escapes, direct codes, codes up to 256 through the helpers, and higher
    /// chars split into two bytes that must both be mapped. An odd byte count decodes its last byte
    /// as U+FFFD.
    /// </summary>
    private string MapCodes(string text)
    {
        string result = string.Empty;
        bool escaped = false;

        this.ReplaceEscapes(text);
        List<byte> bytes = new List<byte>();
        for (int i = 0; i < text.Length; i++)
            bytes.Add((byte)text[i]);
        string decoded = Encoding.BigEndianUnicode.GetString(bytes.ToArray());
        bool allMapped = true;
        for (int i = 0; i < decoded.Length; i++)
        {
            char ch = decoded[i];
            if (!this.CodeToUnicode.ContainsKey((double)ch))
            {
                // Clears the partial output so the char-by-char pass below starts from empty.
                result = string.Empty;
                allMapped = false;
                break;
            }
            string value = this.CodeToUnicode[(double)ch];
            if (value.Contains(""))
            {
                int position = value.IndexOf("");
                value = value.Remove(position, 1);
            }
            result += value;
        }
        if (allMapped)
            return result;

        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];
            int code = ch;
            if (ch == '\\' && !escaped)
            {
                escaped = true;
                continue;
            }
            // A mapped code is used directly unless it follows a backslash, in which case it is
            // handled as an escape.
            if (this.CodeToUnicode.ContainsKey((double)code) && !escaped)
            {
                string value = this.CodeToUnicode[(double)ch];
                if (value.Contains(""))
                {
                    int position = value.IndexOf("");
                    value = value.Remove(position, 1);
                }
                result += value;
                escaped = false;
                continue;
            }
            // The bound is inclusive, so code 256 also goes to the helpers rather than the byte
            // split.
            if (code <= 256 || escaped)
            {
                if (escaped)
                {
                    result = this.AppendEscapedCode(result, ch);
                    escaped = false;
                }
                else
                {
                    result = this.AppendPlainCode(result, ch);
                }
                continue;
            }

            // Splits the char into its two big-endian bytes. Both must be mapped, or the char
            // falls back to AppendPlainCode.
            byte[] charBytes = Encoding.BigEndianUnicode.GetBytes(new char[] { ch });
            bool bytesMapped = true;
            for (int j = 0; j < charBytes.Length; j++)
            {
                if (!this.CodeToUnicode.ContainsKey((double)charBytes[j]))
                {
                    bytesMapped = false;
                    break;
                }
            }
            if (bytesMapped)
            {
                for (int j = 0; j < charBytes.Length; j++)
                {
                    string value = this.CodeToUnicode[(double)charBytes[j]];
                    if (value.Contains(""))
                    {
                        int position = value.IndexOf("");
                        value = value.Remove(position, 1);
                    }
                    result += value;
                }
                escaped = false;
            }
            else
            {
                result = this.AppendPlainCode(result, ch);
            }
        }
        return result;
    }

    /// <summary>
    /// Turns an escape letter into its control code and appends that code's mapped value: a=7, b=8,
    /// f=12, n=10, r=13, t=9, v=11. The indexer throws KeyNotFoundException when the map lacks that
    /// code. NUL appends nothing, and any other char is appended only if it is mapped.
    /// </summary>
    private string AppendEscapedCode(string result, char ch)
    {
        switch (ch)
        {
            case '\0':
                break;
            case 'a':
                result += this.CodeToUnicode[7d];
                break;
            case 'b':
                result += this.CodeToUnicode[8d];
                break;
            case 'f':
                result += this.CodeToUnicode[12d];
                break;
            case 'n':
                result += this.CodeToUnicode[10d];
                break;
            case 'r':
                result += this.CodeToUnicode[13d];
                break;
            case 't':
                result += this.CodeToUnicode[9d];
                break;
            case 'v':
                result += this.CodeToUnicode[11d];
                break;
            default:
                if (this.CodeToUnicode.ContainsKey((double)ch))
                    result += this.CodeToUnicode[(double)ch];
                break;
        }
        return result;
    }

    /// <summary>
    /// Prefers the glyph map. Without one, the char is appended as is, except NUL, which is
    /// dropped.
    /// </summary>
    private string AppendPlainCode(string result, char ch)
    {
        if (this.GlyphNameMap != null && this.GlyphNameMap.Count > 0)
            result += this.MapDifferences(ch.ToString());
        else if (ch != 0)
            result = string.Concat(result, ch);
        return result;
    }

    /// <summary>
    /// Maps each char by its decimal code string. A char with a glyph entry is always mapped, even
    /// a backslash, which then does not start an escape. An escape letter is looked up in the
    /// ToUnicode map and throws if that code is absent. Escaped characters outside the switch are
    /// dropped.
    /// </summary>
    private string MapDifferences(string text)
    {
        string result = string.Empty;
        bool escaped = false;
        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];
            int code = ch;
            if (this.GlyphNameMap.ContainsKey(code.ToString()))
            {
                result = result + this.GlyphNameMap[code.ToString()];
                escaped = false;
            }
            else if (!escaped)
            {
                if (ch == '\\')
                    escaped = true;
                else
                    result = string.Concat(result, ch);
            }
            else
            {
                switch (ch)
                {
                    case 'a':
                        result += this.CodeToUnicode[7d];
                        break;
                    case 'b':
                        result += this.CodeToUnicode[8d];
                        break;
                    case 'f':
                        result += this.CodeToUnicode[12d];
                        break;
                    case 'n':
                        result += this.CodeToUnicode[10d];
                        break;
                    case 'r':
                        result += this.CodeToUnicode[13d];
                        break;
                    case 't':
                        result += this.CodeToUnicode[9d];
                        break;
                    case 'v':
                        result += this.CodeToUnicode[11d];
                        break;
                }
                escaped = false;
            }
        }
        return result;
    }

    /// <summary>
    /// Each pass reads the character after the first backslash and applies the replacement chosen
    /// for it. The loop repeats while the tested substring remains.
    /// </summary>
    private string ReplaceEscapes(string text)
    {
        while (text.Contains(""))
        {
            int index = text.IndexOf('\\');
            string escape = text.Substring(index + 1, 1);
            if (escape == "")
                text = text.Replace("", "");
            else if (escape == "")
                text = text.Replace("", "");
            else if (escape == "")
                text = text.Replace("", "");
            else if (escape == "")
                text = text.Replace("", "");
            else if (escape == "")
                text = text.Replace("", "");
            else if (escape == "")
                text = text.Replace("", "");
            else if (escape == "")
                text = text.Replace("", "");
            else if (escape == "")
                text = text.Replace("", "");
            else
                text = text.Replace("", "");
        }
        return text;
    }

    /// <summary>
    /// Removes every occurrence of the tested substring before hex parsing.
    /// </summary>
    private string StripMarker(string text)
    {
        if (text.Contains(""))
            text = text.Replace("", "");
        return text;
    }

    /// <summary>
    /// Returns the contents of each &lt;...&gt; pair in order and ignores the text between pairs,
    /// brackets included. "&lt;0001&gt; &lt;0002&gt; [&lt;0041&gt;]" gives "0001", "0002" and
    /// "0041". Parsing stops as soon as either bracket is missing from the rest of the text.
    /// </summary>
    internal static List<string> SplitAngleBracketItems(string text)
    {
        List<string> items = new List<string>();
        string rest = text;
        int start = 0;
        int end = 0;
        while (start >= 0)
        {
            start = rest.IndexOf('<');
            end = rest.IndexOf('>');
            if (start >= 0 && end >= 0)
            {
                string item = rest.Substring(start + 1, end - 1 - start);
                items.Add(item);
                rest = rest.Substring(end + 1, rest.Length - 1 - end);
            }
            else
            {
                break;
            }
        }
        return items;
    }
}
