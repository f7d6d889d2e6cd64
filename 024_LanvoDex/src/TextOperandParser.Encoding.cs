/*
 * Turns character codes and glyph-name strings from a PDF font into displayable text, and chooses
 * the encoding table the font declares. IsEncodable decides whether a code can stand as itself.
 * DecodeString keeps such codes and sends the rest through MapToPrivateChar. DecodeGlyphName first
 * reads the raw string as big-endian UTF-16 and maps every character through WidthTable, falling
 * back to a per-character walk with backslash escapes. CreateEncoding derives an encoding name
 * from fontSource and stores the chosen table in the shared currentEncoding field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;

internal partial class TextOperandParser
{
    /// <summary>
    /// Accepted codes are lowerBound through 0xD7FF, 0xE000 through 0xFFFD, and 0x10000 through
    /// 0x10FFFF; for example 0x1F, 0xD800 and 0xFFFE give false and 0x1F600 gives true.
    /// </summary>
    private bool IsEncodable(int code)
    {
        int lowerBound = 0x20;
        // Raising the bound to 0x21 changes the outcome only for code 0x20, which is then rejected
        // when its one-character string is not among WidthTable's values.
        if (FontViewer.Encoding == null && position < 32 && position != -1)
        {
            char a = (char)code;
            if (!WidthTable().ContainsValue(a.ToString()))
            {
                lowerBound = 0x21;
            }
        }
        if (code >= lowerBound && code < 0xD800)
        {
            return true;
        }
        if (code >= 0xE000 && code < 65534)
        {
            return true;
        }
        if (code < 0x10000)
        {
            return false;
        }
        return code <= 0x10FFFF;
    }

    private string DecodeString(string text)
    {
        string result = string.Empty;
        // Each code from CharSequence is kept as a char when encodable, otherwise replaced by a
        // private-use character.
        foreach (int i in new CharSequence(text))
        {
            if (IsEncodable(i))
            {
                result += (char)i;
            }
            else
            {
                result += MapToPrivateChar(i);
            }

        }
        return result;
    }

    private char MapToPrivateChar(int code)
    {
        // The result lies in 0xE000 to 0xF76F: code 0x1F gives 0xE01F, and code 7000 gives 7000 %
        // 6000 = 1000, so 0xE3E8.
        int n = 0xe000 + code % 6000;
        return (char)n;
    }

    private string DecodeGlyphName(string name)
    {
        bool escaped = false;
        string result = string.Empty;
        bool matched = true;
        string text = name;
        text = ReplaceEscapedSequences(text);
        List<byte> bytes = new List<byte>();
        string source = name;
        // Each character contributes its low byte only, so every two characters of name form one
        // UTF-16 unit in the next step; for example "\0A" gives bytes 00 41, which decode to "A".
        for (int i = 0; i < source.Length; i++)
        {
            bytes.Add((byte)source[i]);
        }
        string decoded = System.Text.UnicodeEncoding.BigEndianUnicode.GetString(bytes.ToArray());
        string chars = decoded;
        for (int j = 0; j < chars.Length; j++)
        {
            char n = chars[j];
            // All-or-nothing: a single decoded character missing from WidthTable clears result and
            // sends control to the per-character walk below.
            if (WidthTable().ContainsKey(n))
            {
                string value = WidthTable()[n];
                // The first occurrence of this marker string is stripped from each mapped value
                // before it is appended.
                if (value.Contains(LanvoDex.Actions.PdfNamedAction.b("", 16)))
                {
                    value = value.Remove(value.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 16)), 1);
                }
                result = result + value;
            }
            else
            {
                result = string.Empty;
                matched = false;
                break;
            }
        }
        // An empty name also returns here, with an empty result.
        if (matched)
        {
            return result;
        }
        for (int k = 0; k < name.Length; k++)
        {
            char ch = name[k];
            int code = ch;
            // A backslash is not output; it only makes the next character be read as an escape, so
            // two backslashes yield WidthTable's value for a backslash when present.
            if (ch == '\\' && !escaped)
            {
                escaped = true;
                continue;
            }
            if (WidthTable().ContainsKey(code) && !escaped)
            {
                string value = WidthTable()[ch];
                if (value.Contains(LanvoDex.Actions.PdfNamedAction.b("", 16)))
                {
                    value = value.Remove(value.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 16)), 1);
                }
                result += value;
                escaped = false;
                continue;
            }
            if (escaped)
            {
                // The letters a, b, f, n, r, t and v map to control codes 7, 8, 12, 10, 13, 9 and
                // 11, looked up in WidthTable; an escaped NUL adds nothing, and any other escaped
                // character is added only if the table holds it.
                switch (ch)
                {
                    case '\0':
                        break;
                    case 'a':
                        result += WidthTable()[7d];
                        break;
                    case 'b':
                        result += WidthTable()[8d];
                        break;
                    case 'f':
                        result += WidthTable()[12d];
                        break;
                    case 'n':
                        result += WidthTable()[10d];
                        break;
                    case 'r':
                        result += WidthTable()[13d];
                        break;
                    case 't':
                        result += WidthTable()[9d];
                        break;
                    case 'v':
                        result += WidthTable()[11d];
                        break;
                    default:
                        if (WidthTable().ContainsKey(ch))
                        {
                            result += WidthTable()[ch];
                        }
                        break;
                }
                escaped = false;
                continue;
            }
            // Characters above 256 are split into their two big-endian bytes, e.g. U+4E2D into
            // 0x4E and 0x2D; they are used only if both bytes are in WidthTable, otherwise the
            // character falls through to the code below.
            if (code > 256)
            {
                byte[] unicodeBytes = Encoding.BigEndianUnicode.GetBytes(new char[] { ch });
                bool allMapped = true;
                for (int b = 0; b < unicodeBytes.Length; b++)
                {
                    if (!WidthTable().ContainsKey(unicodeBytes[b]))
                    {
                        allMapped = false;
                        break;
                    }
                }
                if (allMapped)
                {
                    for (int b = 0; b < unicodeBytes.Length; b++)
                    {
                        string value = WidthTable()[unicodeBytes[b]];
                        if (value.Contains(LanvoDex.Actions.PdfNamedAction.b("", 16)))
                        {
                            value = value.Remove(value.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 16)), 1);
                        }
                        result += value;
                    }
                    continue;
                }
            }
            // With a non-empty CharacterMap the character goes through UnescapeText; otherwise it
            // is appended as is, except NUL, which is dropped.
            if (CharacterMap() != null && CharacterMap().Count > 0)
            {
                result += UnescapeText(ch.ToString());
            }
            else if (ch != '\0')
            {
                result += ch;
            }
        }
        return result;
    }

    private EncodingMap CreateEncoding()
    {
        string name = string.Empty;
        // A PdfReference result is replaced by its ᜅ value before its type is checked.
        IStatusHolder baseEncoding = LanvoDex.General.Render.Font.PDFFontViewer.ᜁ(fontSource, Convert.ᜬ((15 << 2) - 1, "ѱѴ"));
        if (baseEncoding != null && baseEncoding is PdfReference)
        {
            baseEncoding = ((PdfReference)baseEncoding).ᜅ();
        }
        // A dictionary result supplies the name from its own entry under the same key, provided
        // that entry is a PdfName.
        if (baseEncoding is PdfDictionary && ((PdfDictionary)baseEncoding).ᜆ(Convert.ᜬ((15 << 2) - 1, "ѱѴ")))
        {
            PdfName dict = ((PdfDictionary)baseEncoding).ᜈ(Convert.ᜬ((15 << 2) - 1, "ѱѴ")) as PdfName;
            if (dict != null)
            {
                name = dict.ᜅ();
            }
        }
        if (baseEncoding != null && baseEncoding is PdfName)
        {
            name = ((PdfName)baseEncoding).ᜅ();
        }
        // When no name was found, a font whose name matches this string uses that same string as
        // the encoding name.
        if (name == "" && GetFontName() == LanvoDex.Actions.PdfNamedAction.b("", 6))
        {
            name = LanvoDex.Actions.PdfNamedAction.b("", 6);
        }
        if (name == "" && GetFontName() == LanvoDex.Actions.PdfNamedAction.b("", 6))
        {
            name = LanvoDex.Actions.PdfNamedAction.b("", 6);
        }
        // Encoding types not listed in the switch leave currentEncoding as it was, so the method
        // returns the field's earlier value.
        LanvoDex.General.Render.PdfElement.EncodingType encoding = ParseEncodingType(name);
        switch (encoding)
        {
            case LanvoDex.General.Render.PdfElement.EncodingType.PDFDocEncoding:
                {
                    currentEncoding = PdfEncodings.ForEncoding(encoding);
                    break;
                }
            case LanvoDex.General.Render.PdfElement.EncodingType.MacRomanEncoding:
            case LanvoDex.General.Render.PdfElement.EncodingType.WinAnsiEncoding:
            case LanvoDex.General.Render.PdfElement.EncodingType.StandardEncoding:
                {
                    currentEncoding = PdfEncodings.ForEncoding(encoding);
                    break;
                }
            case LanvoDex.General.Render.PdfElement.EncodingType.MacExpertEncoding:
                {
                    currentEncoding = new ActionSetup();
                    break;
                }
            case LanvoDex.General.Render.PdfElement.EncodingType.SymbolEncoding:
                {
                    currentEncoding = new StandardEncoding2();
                    break;
                }
            case LanvoDex.General.Render.PdfElement.EncodingType.ZapfDingbatsEncoding:
                {
                    currentEncoding = new CustomEncoding();
                    break;
                }
            case LanvoDex.General.Render.PdfElement.EncodingType.MacOsRomanEncoding:
                {
                    currentEncoding = new NamedActionPairTable();
                    break;
                }
        }
        return currentEncoding;
    }
}
