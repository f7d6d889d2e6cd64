/*
 * Decodes PDF text and name strings into Unicode text for the font catalog. Hex strings are read
 * two digits per character, or as one four-digit code when the document context and a non-symbolic
 * font allow it. Octal escapes are expanded, and each remaining character is mapped through
 * CharCodeMap or GlyphNameMap. ReplaceSpecialCharacters and its escaped twin walk characters with
 * a backslash flag and hand unmapped ones to TranslateEscapes whenever GlyphNameMap has entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal partial class FontCatalog
{
    /// <summary>
    /// Returns false at the first character outside 0-9, a-f and A-F. An empty string returns true
    /// because the loop never runs.
    /// </summary>
    private bool IsHexString(string text)
    {
        for (int index = 0; index < text.Length; index++)
        {
            char current = text[index];
            if (current >= '0' && current <= '9')
            {
                continue;
            }
            if (current >= 'a' && current <= 'f')
            {
                continue;
            }
            if (current >= 'A' && current <= 'F')
            {
                continue;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// With line breaks removed, the code is normally decoded two hex digits per character. For
    /// example, "4142" becomes "AB".
    /// </summary>
    private string DecodeGlyphName(string code)
    {
        string result = string.Empty;
        int step = 2;
        code = StripLineBreaks(code);
        // The single-character shortcut needs exactly four digits with a value above 255, such as
        // "0411" (1041). It also needs a matching context entry and a font that is not symbolic.
        // The result is then the single char U+0411 instead of two chars.
        if (code.Length == 4
            && int.Parse(code, NumberStyles.HexNumber) > 255
            && documentContext.ContainsKey2(spr14114.spr13290(389))
            && !isSymbolic)
        {
            // The entry may be an indirect reference, so it is resolved before the PdfName test.
            // Otherwise an indirect name would fail the type check.
            PdfObject entry = documentContext.kiu(spr14114.spr13290(389));
            if (entry is IndirectReference)
            {
                entry = (entry as IndirectReference).GetInnerObject();
            }
            if (entry is PdfName && (entry as PdfName).aeee().Contains(spr14114.spr13290(389)))
            {
                result += (char)int.Parse(code, NumberStyles.HexNumber);
                return result;
            }
        }
        while (code.Length > 0)
        {
            // A leftover single digit is padded before slicing, because Substring(0, 2) would
            // throw on one character.
            if (code.Length == 1)
            {
                code += spr14114.spr13290(389);
            }
            string chunk = code.Substring(0, step);
            // Parsed as long and narrowed to ushort, so each pair gives a char between 0 and 255.
            ushort value = (ushort)long.Parse(chunk, NumberStyles.HexNumber);
            result += (char)value;
            code = code.Substring(step, code.Length - step);
        }
        return result;
    }

    /// <summary>
    /// Reads two hex digits per character while at least two remain, so an odd trailing digit is
    /// dropped. For example, "48690" gives "Hi".
    /// </summary>
    private string DecodeHexEscapes(string text)
    {
        string result = string.Empty;
        int step = 2;
        text = StripLineBreaks(text);
        while (text.Length > 1)
        {
            string chunk = text.Substring(0, step);
            result += (char)long.Parse(chunk, NumberStyles.HexNumber);
            text = text.Substring(step, text.Length - step);
        }
        return result;
    }

    /// <summary>
    /// Collects the text between each '&lt;' and the next '&gt;' from left to right, then cuts the
    /// string after that '&gt;'. For example, "&lt;ab&gt;&lt;cd&gt;" gives ["ab", "cd"]. The loop
    /// stops when no '&lt;' remains or when a '&lt;' has no '&gt;' after it.
    /// </summary>
    internal static List<string> SplitTypeArguments(string text)
    {
        List<string> list = new List<string>();
        string remaining = text;
        int start = 0;
        int end = 0;
        string item = null;
        while (start >= 0)
        {
            start = remaining.IndexOf('<');
            end = remaining.IndexOf('>');
            if (start >= 0)
            {
                if (end < 0)
                {
                    break;
                }
                item = remaining.Substring(start + 1, end - 1 - start);
                list.Add(item);
                remaining = remaining.Substring(end + 1, remaining.Length - 1 - end);
            }
        }
        return list;
    }

    private string UnescapeOctalSequences(string text)
    {
        string result = text;
        int position = -1;
        int length = 3;
        // Each pass looks for the next backslash after the last position. If there is none, it
        // falls back to a NUL marker and reads only two digits after it.
        while (result.Contains(spr14114.spr13290(368)))
        {
            string digits = string.Empty;
            if (result.IndexOf('\\', position + 1) >= 0)
            {
                position = result.IndexOf('\\', position + 1);
            }
            else
            {
                position = result.IndexOf('\0', position + 1);
                if (position < 0)
                {
                    return result;
                }
                length = 2;
            }
            // Gathers up to length characters after the marker. The first non-digit clears the
            // digits and ends the scan, and an index past the end also leaves them empty.
            for (int index = position + 1; index <= position + length; index++)
            {
                if (index >= result.Length)
                {
                    digits = string.Empty;
                    continue;
                }
                int digit = 0;
                if (!int.TryParse(result[index].ToString(), out digit))
                {
                    digits = string.Empty;
                    break;
                }
                if (digit > 8)
                {
                    continue;
                }
                digits += result[index];
            }
            if (digits != string.Empty)
            {
                // The digits are read as octal. For example, "101" is 65, and the marker plus the
                // three digits (length + 1 characters) is replaced by 'A'.
                ulong value = Convert.ToUInt64(digits, 8);
                string replacement;
                if (IsSymbolic)
                {
                    replacement = ((char)value).ToString();
                }
                else
                {
                    // Non-symbolic fonts decode the value as a Windows-1252 byte. Convert.ToByte
                    // throws OverflowException above 255, for example for 777 octal (511).
                    replacement = Encoding.GetEncoding(1252).GetString(new byte[] { Convert.ToByte(value) });
                }
                result = result.Remove(position, length + 1).Insert(position, replacement);
            }
        }
        return result;
    }

    /// <summary>
    /// Builds the result by copying text in front of each marker and then continuing on the rest.
    /// Position resets to 0 after every replacement.
    /// </summary>
    private string TranslateNameEscapes(string text, bool isName)
    {
        string remaining = text;
        int position = 0;
        int length = 3;
        string result = string.Empty;
        while (remaining.Contains(spr14114.spr13290(384)))
        {
            string digits = string.Empty;
            if (remaining.IndexOf(spr14114.spr13290(384), position) >= 0)
            {
                position = remaining.IndexOf(spr14114.spr13290(384), position);
                // A marker followed by a backslash emits that backslash alone and skips both
                // characters. This keeps an escaped backslash from starting an octal read.
                if (remaining[position + 1] == '\\')
                {
                    result += remaining.Substring(0, position);
                    result += remaining.Substring(position + 1, 1);
                    remaining = remaining.Substring(position + 2, remaining.Length - position - 2);
                    position = 0;
                    if (string.IsNullOrEmpty(remaining))
                    {
                        return result;
                    }
                    continue;
                }
            }
            else
            {
                position = remaining.IndexOf('\0', position + 1);
                if (position < 0)
                {
                    break;
                }
                length = 2;
            }
            // Unlike UnescapeOctalSequences, digits 8 and 9 are skipped here.
            for (int index = position + 1; index <= position + length; index++)
            {
                if (index >= remaining.Length)
                {
                    digits = string.Empty;
                    continue;
                }
                int digit = 0;
                if (!int.TryParse(remaining[index].ToString(), out digit))
                {
                    digits = string.Empty;
                    break;
                }
                if (digit >= 8)
                {
                    continue;
                }
                digits += remaining[index];
            }
            // When no digits were found, the search resumes one character later so the same marker
            // is not matched again.
            if (digits == string.Empty)
            {
                position++;
                continue;
            }
            ulong value = Convert.ToUInt64(digits, 8);
            char decoded = (char)value;
            result += remaining.Substring(0, position);
            result += decoded.ToString();
            // Drops the marker and its digits. For example, with three digits, position + 4
            // characters leave remaining.
            remaining = remaining.Substring(position + length + 1, remaining.Length - (position + length + 1));
            position = 0;
        }
        result += remaining;
        return result;
    }

    /// <summary>
    /// Characters found in CharCodeMap are replaced, unless the mapped text contains the excluded
    /// marker, in which case nothing is emitted. The backslash test comes first, so a backslash
    /// always takes the escaped branch rather than the plain mapped one.
    /// </summary>
    private string ReplaceSpecialCharacters(string text, bool keepUnmapped)
    {
        string result = string.Empty;
        bool escaped = false;
        string source = text;
        for (int index = 0; index < source.Length; index++)
        {
            char current = source[index];
            if (current == '\\')
            {
                escaped = true;
            }
            if (CharCodeMap.ContainsKey((double)current) && !escaped)
            {
                string mapped = CharCodeMap[(double)current];
                if (!mapped.Contains(spr14114.spr13290(727)))
                {
                    result += mapped;
                }
                escaped = false;
            }
            else if (escaped)
            {
                char escapeChar = current;
                // For 'n' and 'r', the escaped branch emits the map entries for codes 10 and 13.
                if (escapeChar == 'n')
                {
                    result += CharCodeMap[10d];
                }
                else if (escapeChar == 'r')
                {
                    result += CharCodeMap[13d];
                }
                else if (CharCodeMap.ContainsKey((double)current))
                {
                    result += CharCodeMap[(double)current];
                }
                escaped = false;
            }
            else if (GlyphNameMap != null && GlyphNameMap.Count > 0)
            {
                result += TranslateEscapes(current.ToString());
            }
            else if (keepUnmapped)
            {
                result += current;
            }
        }
        return result;
    }

    /// <summary>
    /// Follows the same steps as ReplaceSpecialCharacters, but every mapped value is passed through
    /// ReadCharCode before it is appended. The skip test also uses a different marker.
    /// </summary>
    private string ReplaceSpecialCharactersEscaped(string text, bool keepUnmapped)
    {
        string result = string.Empty;
        bool escaped = false;
        string source = text;
        for (int index = 0; index < source.Length; index++)
        {
            char current = source[index];
            if (current == '\\')
            {
                escaped = true;
            }
            if (CharCodeMap.ContainsKey((double)current) && !escaped)
            {
                string mapped = CharCodeMap[(double)current];
                if (!mapped.Contains(spr14114.spr13290(324)))
                {
                    result += ReadCharCode(mapped);
                }
                escaped = false;
            }
            else if (escaped)
            {
                char escapeChar = current;
                if (escapeChar == 'n')
                {
                    result += ReadCharCode(CharCodeMap[10d]);
                }
                else if (escapeChar == 'r')
                {
                    result += ReadCharCode(CharCodeMap[13d]);
                }
                else if (CharCodeMap.ContainsKey((double)current))
                {
                    result += ReadCharCode(CharCodeMap[(double)current]);
                }
                escaped = false;
            }
            else if (GlyphNameMap != null && GlyphNameMap.Count > 0)
            {
                result += ReadCharCode(TranslateEscapes(current.ToString()));
            }
            else if (keepUnmapped)
            {
                result += current;
            }
        }
        return result;
    }

    private string TranslateEscapes(string text)
    {
        string result = string.Empty;
        bool escaped = false;
        string source = text;
        for (int index = 0; index < source.Length; index++)
        {
            char current = source[index];
            int code = current;
            // Keys are the character's decimal code as a string. For example, 'A' is looked up as
            // "65".
            if (GlyphNameMap.ContainsKey(code.ToString()))
            {
                string glyph = GlyphNameMap[code.ToString()];
                // Glyphs of zero or one character are appended unchanged.
                if (glyph.Length <= 1)
                {
                    result += glyph;
                }
                else if (glyph.StartsWith(spr14114.spr13290(348)))
                {
                    string number = glyph.Substring(1);
                    int value = 0;
                    if (int.TryParse(number, out value) && value != 0)
                    {
                        result += (char)value;
                    }
                }
                else
                {
                    result += this.FillEmptyTokens(current, glyph);
                }
                escaped = false;
            }
            else if (escaped)
            {
                if (current == 'n')
                {
                    result += GlyphNameMap[10.ToString()];
                }
                else if (current == 'r')
                {
                    result += GlyphNameMap[13.ToString()];
                }
                escaped = false;
            }
            else if (current == '\\')
            {
                escaped = true;
            }
            else
            {
                result += current;
            }
        }
        return result;
    }
}
