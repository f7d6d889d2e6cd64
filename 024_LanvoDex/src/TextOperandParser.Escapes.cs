/*
 * Decodes text operands into display strings. Hex text becomes one character per two digits, or
 * one character for a four-digit code in one font case. Octal escape sequences collapse into
 * single characters. Single characters are mapped through WidthTable or, when it has entries,
 * CharacterMap. The hex decoders strip delimiters with RemoveDelimiters before decoding. Which
 * branch runs depends on class state read here: fontSource, isLoaded, GetIsLoaded, WidthTable and
 * CharacterMap.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal partial class TextOperandParser
{
    /// <summary>
    /// Returns true only when every character is 0-9, a-f or A-F; for example "1F" passes and "1G"
    /// fails at 'G'. An empty string returns true because the loop never runs.
    /// </summary>
    private bool IsHexString(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            char current = text[i];
            if (current >= '0' && current <= '9')
            {
                continue;
            }
            if (current >= 'a' && current <= 'f')
            {
                continue;
            }
            // Only characters that are neither digits nor lower-case a-f reach this test, so
            // anything outside upper-case A-F is rejected here.
            if (current < 'A' || current > 'F')
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Turns each pair of hex digits into one char, so "4142" gives "AB". A four-digit value above
    /// 255 becomes a single char instead, but only when the fontSource checks pass and isLoaded is
    /// false.
    /// </summary>
    private string DecodeHexEscapes(string text)
    {
        string result = string.Empty;
        int step = 2;
        text = RemoveDelimiters(text);
        // The length test runs first, so int.Parse only sees four-character text; "0101" parses to
        // 257 and can take this path, while "00FF" (255) cannot.
        if (text.Length == 4 && int.Parse(text, NumberStyles.HexNumber) > 255
            && fontSource.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 5)) && !isLoaded)
        {
            object entry = fontSource.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 5));
            if (entry is PdfReference)
            {
                entry = (entry as PdfReference).ᜅ();
            }
            if (entry is PdfName && (entry as PdfName).ᜅ().Contains(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            {
                // The whole four-digit value becomes one UTF-16 char, so "0101" yields U+0101
                // rather than two chars.
                result += (char)int.Parse(text, NumberStyles.HexNumber);
                return result;
            }
        }
        while (text.Length > 0)
        {
            // A leftover odd digit is padded with the value from b("", 5) before Substring(0,
            // step) reads the last pair.
            if (text.Length == 1)
            {
                text += LanvoDex.Actions.PdfNamedAction.b("", 5);
            }
            string hex = text.Substring(0, step);
            // Each pair has at most two hex digits, so the value is 0-255 before it is cast to a
            // char.
            ushort code = (ushort)long.Parse(hex, NumberStyles.HexNumber);
            result += (char)code;
            text = text.Substring(step, text.Length - step);
        }
        return result;
    }

    /// <summary>
    /// Decodes two digits at a time with no padding: the loop stops once fewer than two characters
    /// remain, so a trailing odd digit is dropped; "414" gives "A".
    /// </summary>
    private string DecodeHexChars(string text)
    {
        string result = string.Empty;
        int step = 2;
        text = RemoveDelimiters(text);
        while (text.Length > 1)
        {
            string hex = text.Substring(0, step);
            result += (char)long.Parse(hex, NumberStyles.HexNumber);
            text = text.Substring(step, text.Length - step);
        }
        return result;
    }

    /// <summary>
    /// Collects the text between each '&lt;' and the next '&gt;' in order; "&lt;41&gt;&lt;4243&gt;"
    /// gives ["41", "4243"]. It stops as soon as either bracket is missing, so text with no
    /// brackets yields an empty list.
    /// </summary>
    internal static List<string> SplitBracketedParts(string text)
    {
        List<string> parts = new List<string>();
        string remaining = text;
        int start = 0;
        int end = 0;
        while (start >= 0)
        {
            start = remaining.IndexOf('<');
            end = remaining.IndexOf('>');
            if (start < 0 || end < 0)
            {
                break;
            }
            string part = remaining.Substring(start + 1, end - 1 - start);
            parts.Add(part);
            // Cutting everything through the '>' lets the next IndexOf calls find the following
            // pair.
            remaining = remaining.Substring(end + 1, remaining.Length - 1 - end);
        }
        return parts;
    }

    /// <summary>
    /// Replaces a backslash and up to three octal digits with one character, so "\101" becomes "A".
    /// The loop repeats while the b("", 12) value is still present. With no later backslash it
    /// searches for '\0' with a two-digit window, and returns the text as it stands when neither is
    /// found.
    /// </summary>
    private string DecodeOctalEscapes(string text)
    {
        string result = text;
        int index = -1;
        int length = 3;
        while (result.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12)))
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
            // A digit scan that runs past the end of the string clears the collected digits, and a
            // non-digit clears them and stops. An escape with too few or malformed digits is
            // therefore left unreplaced.
            for (int position = index + 1; position <= index + length; position++)
            {
                if (position >= result.Length)
                {
                    digits = string.Empty;
                    continue;
                }
                int digit;
                if (!int.TryParse(result[position].ToString(), out digit))
                {
                    digits = string.Empty;
                    break;
                }
                if (digit > 8)
                {
                    continue;
                }
                digits += result[position];
            }
            if (digits != string.Empty)
            {
                ulong code = Convert.ToUInt64(digits, 8);
                string replacement;
                // When GetIsLoaded is true, the octal value is used directly as a char code.
                // Otherwise it is decoded as one byte through code page 1252, and Convert.ToByte
                // throws for values above 255, such as "\777" (511).
                if (GetIsLoaded())
                {
                    char decoded = (char)code;
                    replacement = decoded.ToString();
                }
                else
                {
                    replacement = Encoding.GetEncoding(1252).GetString(new byte[] { Convert.ToByte(code) });
                }
                // Removes the backslash and its digits (length + 1 characters) and inserts the
                // decoded text at the same index.
                result = result.Remove(index, length + 1).Insert(index, replacement);
            }
        }
        return result;
    }

    /// <summary>
    /// Builds the result piece by piece while trimming remaining, using the b("", 9) value as the
    /// escape marker. A marker followed by a backslash keeps the text before it plus that
    /// backslash, and both characters are consumed. A marker followed by octal digits becomes one
    /// decoded char.
    /// </summary>
    private string UnescapeValue(string text, bool flag)
    {
        string remaining = text;
        int index = 0;
        int length = 3;
        string result = string.Empty;
        // Text without the marker is copied unchanged; the loop below never runs for it.
        if (!remaining.Contains(LanvoDex.Actions.PdfNamedAction.b("", 9)))
        {
            result = remaining;
        }
        while (remaining.Contains(LanvoDex.Actions.PdfNamedAction.b("", 9)))
        {
            string digits = string.Empty;
            bool escapeFound = false;
            if (remaining.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 9), index) >= 0)
            {
                index = remaining.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 9), index);
                if (remaining[index + 1] == '\\')
                {
                    result += remaining.Substring(0, index);
                    result += remaining.Substring(index + 1, 1);
                    remaining = remaining.Substring(index + 2, remaining.Length - index - 2);
                    index = 0;
                    if (string.IsNullOrEmpty(remaining))
                    {
                        return result;
                    }
                    if (remaining.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 9), index) < 0)
                    {
                        result += remaining;
                        return result;
                    }
                    continue;
                }
                escapeFound = true;
            }
            else
            {
                index = remaining.IndexOf('\0', index + 1);
                if (index < 0)
                {
                    result += remaining;
                    return result;
                }
                length = 2;
            }
            bool skipped = false;
            // Uses the same digit window as DecodeOctalEscapes, except that a non-digit also moves
            // index past the marker, so the next IndexOf search starts beyond it.
            for (int position = index + 1; position <= index + length; position++)
            {
                if (position >= remaining.Length)
                {
                    digits = string.Empty;
                    continue;
                }
                int digit;
                if (!int.TryParse(remaining[position].ToString(), out digit))
                {
                    index++;
                    digits = string.Empty;
                    skipped = true;
                    break;
                }
                if (digit >= 8)
                {
                    continue;
                }
                digits += remaining[position];
            }
            // No digits were decoded, so index moves forward once unless the non-digit branch
            // already moved it; without this step IndexOf would find the same marker again and the
            // loop would never end.
            if (digits == string.Empty)
            {
                if (escapeFound && !skipped)
                {
                    index++;
                }
                continue;
            }
            // A marker followed by "101" decodes to 'A'. The text before the marker and the
            // decoded char are appended, and remaining resumes just after the digits.
            ulong code = Convert.ToUInt64(digits, 8);
            char decoded = (char)code;
            result += remaining.Substring(0, index);
            result += decoded.ToString();
            remaining = remaining.Substring(index + length + 1, remaining.Length - (index + length + 1));
            // The loop ends once no marker is left, so the tail is appended now or it would be
            // lost.
            if (!remaining.Contains(LanvoDex.Actions.PdfNamedAction.b("", 9)))
            {
                result += remaining;
            }
            index = 0;
        }
        return result;
    }

    /// <summary>
    /// Maps each character through WidthTable, whose keys are doubles, so 'A' is looked up as 65. A
    /// mapped string containing the b("", 2) value is skipped. A backslash goes through the escaped
    /// branch and is replaced by its own table entry if it has one. Other characters go through
    /// UnescapeText when CharacterMap has entries; otherwise they are kept only when keepUnmapped
    /// is true.
    /// </summary>
    private string ConvertEscapes(string text, bool keepUnmapped)
    {
        string result = string.Empty;
        bool escaped = false;
        string source = text;
        for (int i = 0; i < source.Length; i++)
        {
            char current = source[i];
            if (current == '\\')
            {
                escaped = true;
            }
            if (WidthTable().ContainsKey(current) && !escaped)
            {
                string mapped = WidthTable()[current];
                if (!mapped.Contains(LanvoDex.Actions.PdfNamedAction.b("", 2)))
                {
                    result += mapped;
                }
                escaped = false;
            }
            else if (escaped)
            {
                if (current == 'n')
                {
                    result += WidthTable()[10d];
                }
                else if (current == 'r')
                {
                    result += WidthTable()[13d];
                }
                else if (WidthTable().ContainsKey(current))
                {
                    result += WidthTable()[current];
                }
                escaped = false;
            }
            else if (CharacterMap() != null && CharacterMap().Count > 0)
            {
                result += UnescapeText(current.ToString());
            }
            else if (keepUnmapped)
            {
                result += current;
            }
        }
        return result;
    }

    /// <summary>
    /// Follows the same branch order as ConvertEscapes, but every table or CharacterMap result
    /// passes through BytesToChar. Characters kept by keepUnmapped are appended as they are.
    /// </summary>
    private string ConvertEscapesWithEncoding(string text, bool keepUnmapped)
    {
        string result = string.Empty;
        bool escaped = false;
        string source = text;
        for (int i = 0; i < source.Length; i++)
        {
            char current = source[i];
            if (current == '\\')
            {
                escaped = true;
            }
            if (WidthTable().ContainsKey(current) && !escaped)
            {
                string mapped = WidthTable()[current];
                if (!mapped.Contains(LanvoDex.Actions.PdfNamedAction.b("", 2)))
                {
                    result += BytesToChar(mapped);
                }
                escaped = false;
            }
            else if (escaped)
            {
                if (current == 'n')
                {
                    result += BytesToChar(WidthTable()[10d]);
                }
                else if (current == 'r')
                {
                    result += BytesToChar(WidthTable()[13d]);
                }
                else if (WidthTable().ContainsKey(current))
                {
                    result += BytesToChar(WidthTable()[current]);
                }
                escaped = false;
            }
            else if (CharacterMap() != null && CharacterMap().Count > 0)
            {
                result += BytesToChar(UnescapeText(current.ToString()));
            }
            else if (keepUnmapped)
            {
                result += current;
            }
        }
        return result;
    }

    /// <summary>
    /// Looks up each character in CharacterMap by its decimal code as a string, so 'A' uses key
    /// "65". Characters not in the map are copied, except a backslash, which sets escaped.
    /// </summary>
    private string UnescapeText(string text)
    {
        string result = string.Empty;
        bool escaped = false;
        string source = text;
        for (int i = 0; i < source.Length; i++)
        {
            char current = source[i];
            int code = current;
            if (CharacterMap().ContainsKey(code.ToString()))
            {
                string mapped = CharacterMap()[code.ToString()];
                // A mapping of one character or none is appended as it is. Longer values either go
                // to ReplaceEscapedChars or, when they start with the b("", 16) value, have their
                // remainder parsed as a decimal char code.
                if (mapped.Length <= 1)
                {
                    result += mapped;
                }
                else if (!mapped.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 16)))
                {
                    result += ReplaceEscapedChars(current, mapped);
                }
                else
                {
                    int value;
                    // A failed parse or a zero value appends nothing for this character.
                    if (int.TryParse(mapped.Substring(1), out value) && value != 0)
                    {
                        result += (char)value;
                    }
                }
                escaped = false;
            }
            else if (escaped)
            {
                if (current == 'n')
                {
                    int lineFeed = 10;
                    result += CharacterMap()[lineFeed.ToString()];
                }
                else if (current == 'r')
                {
                    int carriageReturn = 13;
                    result += CharacterMap()[carriageReturn.ToString()];
                }
                escaped = false;
            }
            else if (current != '\\')
            {
                result += current;
            }
            else
            {
                escaped = true;
            }
        }
        return result;
    }
}
