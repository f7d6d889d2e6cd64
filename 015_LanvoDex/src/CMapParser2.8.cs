/*
 * Decodes text in three ways: it expands octal escapes that follow a backslash or NUL, translates
 * characters through a symbol table (GetSymbolTable), and translates them through a character map
 * keyed by decimal code strings (GetCharacterMap). The symbol decoders pass characters the symbol
 * table lacks to DecodeNumericEscapes when the character map has entries. The strict variants run
 * their looked-up results through CombineBytesToChar. DecodeNumericEscapesStrict can also resolve
 * entries through a FontState that is loaded on demand and kept in the encoding field.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal partial class CMapParser2
{
    /// <summary>
    /// Holds the result of LoadEncoding, filled on first need by DecodeNumericEscapesStrict and
    /// then reused. While LoadEncoding returns null the field stays null, so the load is tried
    /// again on the next mapped character.
    /// </summary>
    private FontState encoding;

    /// <summary>
    /// Repeatedly finds the next backslash after the previous match (or a NUL when no backslash is
    /// left) and replaces it and its digits with the character those digits spell in octal.
    /// Example: "a\101b" collects "101", which is octal 65, and becomes "aAb".
    /// </summary>
    private string DecodeEscapes(string text)
    {
        string result = text;
        int index = -1;
        // Counts the digits read after the marker: three for a backslash, and two once a NUL has
        // been used. It is not set back to three afterwards.
        int length = 3;
        while (result.Contains(LanvoDex.Actions.PdfNamedAction.b("", 17)))
        {
            string digits = string.Empty;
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

            // Collects the digits after the marker. A non-digit clears the collection and stops,
            // so that escape is left in place. Running past the end of the string also leaves the
            // collection empty.
            for (int position = index + 1; position <= index + length; position++)
            {
                if (position >= result.Length)
                {
                    digits = string.Empty;
                    continue;
                }

                int digit = 0;
                if (!int.TryParse(result[position].ToString(), out digit))
                {
                    digits = string.Empty;
                    break;
                }

                if (digit <= 8)
                {
                    digits += result[position];
                }
            }

            if (digits != string.Empty)
            {
                // The collected digits are read as base 8.
                ulong code = Convert.ToUInt64(digits, 8);
                string replacement;
                if (IsUnicodeEncoding())
                {
                    replacement = ((char)code).ToString();
                }
                else
                {
                    // Otherwise the code is taken as one Windows-1252 byte. Codes above 255, such
                    // as \777 (511), make Convert.ToByte throw OverflowException.
                    replacement = Encoding.GetEncoding(1252).GetString(new byte[] { Convert.ToByte(code) });
                }
                // Removes the marker and its digits (length + 1 characters) and inserts the
                // decoded character in their place.
                result = result.Remove(index, length + 1).Insert(index, replacement);
            }
        }
        return result;
    }

    /// <summary>
    /// Uses the same scan as DecodeEscapes, but always casts the decoded code straight to a char,
    /// with no Windows-1252 path.
    /// </summary>
    private string DecodeEscapesWithFlag(string text, bool flag)
    {
        string result = text;
        int index = -1;
        int length = 3;
        while (result.Contains(LanvoDex.Actions.PdfNamedAction.b("", 2)))
        {
            string digits = string.Empty;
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

            for (int position = index + 1; position <= index + length; position++)
            {
                if (position >= result.Length)
                {
                    digits = string.Empty;
                    continue;
                }

                int digit = 0;
                if (!int.TryParse(result[position].ToString(), out digit))
                {
                    digits = string.Empty;
                    break;
                }

                if (digit <= 8)
                {
                    digits += result[position];
                }
            }

            if (digits != string.Empty)
            {
                ulong code = Convert.ToUInt64(digits, 8);
                char character = (char)code;
                string replacement = character.ToString();
                result = result.Remove(index, length + 1).Insert(index, replacement);
            }
        }
        return result;
    }

    /// <summary>
    /// Walks the text once and maps each character through the symbol table; a char converts
    /// implicitly to the table's numeric keys. Characters absent from the table go through
    /// DecodeNumericEscapes when the character map has entries. Otherwise they are copied only when
    /// appendUnmapped is true.
    /// </summary>
    private string DecodeSymbols(string text, bool appendUnmapped)
    {
        string result = string.Empty;
        bool escaped = false;
        string source = text;
        for (int index = 0; index < source.Length; index++)
        {
            char character = source[index];
            // The flag is set before the lookup below, so a backslash never takes the plain table
            // branch.
            if (character == '\\')
            {
                escaped = true;
            }

            if (GetSymbolTable().ContainsKey(character) && !escaped)
            {
                string symbol = GetSymbolTable()[character];
                // Table entries that contain the PdfNamedAction.b string are left out of the
                // output.
                if (!symbol.Contains(LanvoDex.Actions.PdfNamedAction.b("", 6)))
                {
                    result += symbol;
                }
                escaped = false;
            }
            else if (escaped)
            {
                if (character == 'n')
                {
                    // 10d and 13d are the codes for line feed and carriage return.
                    result += GetSymbolTable()[10d];
                }
                else if (character == 'r')
                {
                    result += GetSymbolTable()[13d];
                }
                else if (GetSymbolTable().ContainsKey(character))
                {
                    result += GetSymbolTable()[character];
                }
                escaped = false;
            }
            else if (GetCharacterMap() != null && GetCharacterMap().Count > 0)
            {
                result += DecodeNumericEscapes(character.ToString());
            }
            else if (appendUnmapped)
            {
                result += character;
            }
        }
        return result;
    }

    /// <summary>
    /// Follows the same walk as DecodeSymbols, but passes every looked-up entry through
    /// CombineBytesToChar before appending it. Characters copied because appendUnmapped is true are
    /// appended unchanged.
    /// </summary>
    private string DecodeSymbolsStrict(string text, bool appendUnmapped)
    {
        string result = string.Empty;
        bool escaped = false;
        string source = text;
        for (int index = 0; index < source.Length; index++)
        {
            char character = source[index];
            if (character == '\\')
            {
                escaped = true;
            }

            if (GetSymbolTable().ContainsKey(character) && !escaped)
            {
                string symbol = GetSymbolTable()[character];
                if (!symbol.Contains(LanvoDex.Actions.PdfNamedAction.b("", 13)))
                {
                    result += CombineBytesToChar(symbol);
                }
                escaped = false;
            }
            else if (escaped)
            {
                if (character == 'n')
                {
                    result += CombineBytesToChar(GetSymbolTable()[10d]);
                }
                else if (character == 'r')
                {
                    result += CombineBytesToChar(GetSymbolTable()[13d]);
                }
                else if (GetSymbolTable().ContainsKey(character))
                {
                    result += CombineBytesToChar(GetSymbolTable()[character]);
                }
                escaped = false;
            }
            else if (GetCharacterMap() != null && GetCharacterMap().Count > 0)
            {
                result += CombineBytesToChar(DecodeNumericEscapes(character.ToString()));
            }
            else if (appendUnmapped)
            {
                result += character;
            }
        }
        return result;
    }

    /// <summary>
    /// Translates each character through the character map, keyed by the character's decimal code
    /// as a string; for example, 'A' looks up "65". Unmapped characters are copied, except a
    /// backslash, which is dropped and marks the next character. If that next character is
    /// unmapped, an 'n' or 'r' emits the map entry for "10" or "13", and any other character is
    /// dropped.
    /// </summary>
    private string DecodeNumericEscapes(string text)
    {
        string result = string.Empty;
        bool escaped = false;
        string source = text;
        for (int index = 0; index < source.Length; index++)
        {
            char character = source[index];
            Dictionary<string, string> map = GetCharacterMap();
            int code = character;
            if (map.ContainsKey(code.ToString()))
            {
                Dictionary<string, string> lookup = GetCharacterMap();
                string mapped = lookup[code.ToString()];
                // Entries of zero or one character are appended as they stand.
                if (mapped.Length <= 1)
                {
                    result += mapped;
                }
                else if (!mapped.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 0)))
                {
                    // Longer entries without the PdfNamedAction.b prefix are expanded by
                    // ReadTextRun, together with the original character.
                    result += ReadTextRun(character, mapped);
                }
                else
                {
                    // With the prefix, the rest of the entry is parsed as a decimal code. For
                    // example, the prefix followed by "233" appends (char)233, while unparsable
                    // text or zero appends nothing.
                    int value = 0;
                    if (int.TryParse(mapped.Substring(1), out value) && value != 0)
                    {
                        result += (char)value;
                    }
                }
                escaped = false;
            }
            else if (escaped)
            {
                if (character == 'n')
                {
                    // Throws KeyNotFoundException if the map has no "10" entry; the "13" lookup
                    // below behaves the same way.
                    result += GetCharacterMap()["10"];
                }
                else if (character == 'r')
                {
                    result += GetCharacterMap()["13"];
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
    /// Works like DecodeNumericEscapes, with two differences. When GetEncodingName equals the
    /// PdfNamedAction.b string, the mapped entry is first looked up in the stored FontState.
    /// Single-character entries and escape results go through CombineBytesToChar.
    /// </summary>
    private string DecodeNumericEscapesStrict(string text)
    {
        string result = string.Empty;
        bool escaped = false;
        string source = text;
        for (int index = 0; index < source.Length; index++)
        {
            char character = source[index];
            Dictionary<string, string> map = GetCharacterMap();
            int code = character;
            if (map.ContainsKey(code.ToString()))
            {
                Dictionary<string, string> lookup = GetCharacterMap();
                string mapped = lookup[code.ToString()];
                bool handled = false;
                if (GetEncodingName() == LanvoDex.Actions.PdfNamedAction.b("", 8))
                {
                    if (encoding == null)
                    {
                        // The encoding is loaded only while the field is null, and then kept for
                        // later characters and later calls.
                        encoding = LoadEncoding();
                    }

                    if (encoding != null)
                    {
                        int charCode = encoding.GetCharCode(mapped);
                        // A char code of zero or less counts as not found, so the generic handling
                        // below takes over.
                        if (charCode > 0)
                        {
                            result += (char)charCode;
                            handled = true;
                        }
                    }
                }

                if (!handled)
                {
                    if (mapped.Length <= 1)
                    {
                        result += CombineBytesToChar(mapped);
                    }
                    else if (!mapped.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 8)))
                    {
                        result += ReadTextRun(character, mapped);
                    }
                    else
                    {
                        int value = 0;
                        if (int.TryParse(mapped.Substring(1), out value) && value != 0)
                        {
                            result += (char)value;
                        }
                    }
                }
                escaped = false;
            }
            else if (escaped)
            {
                if (character == 'n')
                {
                    result += CombineBytesToChar(GetCharacterMap()["10"]);
                }
                else if (character == 'r')
                {
                    result += CombineBytesToChar(GetCharacterMap()["13"]);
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
    /// Runs a character-map pass that keeps only single-character entries. An entry longer than one
    /// character is replaced by the original character; for example, code 65 mapped to "AB" emits
    /// "A". Unmapped characters and backslash escapes are handled as in DecodeNumericEscapes.
    /// </summary>
    private string DecodeSegment(string text, bool strict)
    {
        string result = string.Empty;
        bool escaped = false;
        string source = text;
        for (int index = 0; index < source.Length; index++)
        {
            char character = source[index];
            Dictionary<string, string> map = GetCharacterMap();
            int code = character;
            if (map.ContainsKey(code.ToString()))
            {
                Dictionary<string, string> lookup = GetCharacterMap();
                string mapped = lookup[code.ToString()];
                if (mapped.Length > 1)
                {
                    mapped = "";
                    mapped += character;
                }
                result += mapped;
                escaped = false;
            }
            else if (escaped)
            {
                if (character == 'n')
                {
                    result += GetCharacterMap()["10"];
                }
                else if (character == 'r')
                {
                    result += GetCharacterMap()["13"];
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
}
