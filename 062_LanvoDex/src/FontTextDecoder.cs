/*
 * Turns raw text pulled from a font into readable strings. ResolveFontName and ResolveFontString
 * may first run the text through the font viewer's encoding. They then pick a decoder by which
 * lookup tables are non-empty (the glyph map, the font-name map, or plain DecodeText). They can
 * finish with DecodeCharacters, which maps out-of-range code points into the private-use area.
 * DecodeStringLiteral maps a string through the glyph map, first as UTF-16BE and then character by
 * character with backslash escapes, and ToSingleChar packs a byte string into one big-endian
 * character.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Actions;

internal partial class FontTextDecoder
{
    internal string ResolveFontName(string text, string bytes, bool convertChars)
    {
        if (this.fontViewer != null)
        {
            // The viewer's Encoding rewrites the text only when its Subtype equals the decrypted
            // name, and this happens before any table lookup.
            if (this.fontViewer.Subtype == PdfNamedAction.DecryptString("", 18))
            {
                text = this.fontViewer.Encoding.GetDecodeString(this.fontViewer, text);
            }
        }
        // The font-name map wins here only when there is no font viewer. With a viewer attached, a
        // non-empty glyph map is chosen first and the font-name map is reached only in the later
        // branch.
        if (this.fontViewer == null && this.FontNameMap() != null && this.FontNameMap().Count > 0)
        {
            if (this.IsResolved())
            {
                text = this.DecodeResolvedCodes(text);
            }
            else
            {
                text = this.DecodeFontCodes(text, true);
            }
        }
        else if (this.GlyphNameMap() != null && this.GlyphNameMap().Count > 0)
        {
            text = this.DecodeGlyphCodes(text, true);
            // If decoding the text yields nothing but raw bytes were supplied, the bytes are
            // decoded instead, with the flag false.
            if (text.Length == 0 && bytes.Length > 0)
            {
                text = this.DecodeGlyphCodes(bytes, false);
            }
        }
        else if (this.FontNameMap() != null && this.FontNameMap().Count > 0)
        {
            if (this.IsResolved())
            {
                text = this.DecodeResolvedCodes(text);
            }
            else
            {
                text = this.DecodeFontCodes(text, true);
            }
        }
        else
        {
            // With no usable map, the text goes through the generic decoder.
            text = this.DecodeText(text);
        }
        if (convertChars)
        {
            text = this.DecodeCharacters(text);
        }
        return text;
    }

    internal string ResolveFontString(string text, string bytes, bool convertChars)
    {
        if (this.fontViewer != null)
        {
            if (this.fontViewer.Subtype == PdfNamedAction.DecryptString("", 13))
            {
                text = this.fontViewer.Encoding.GetDecodeString(this.fontViewer, text);
            }
        }
        // Unlike ResolveFontName, the glyph map is used only once IsResolved is true; otherwise a
        // non-empty font-name map routes the text to DecodeFontString.
        if (this.GlyphNameMap() != null && this.GlyphNameMap().Count > 0 && this.IsResolved())
        {
            text = this.DecodeGlyphString(text, true);
            if (text.Length == 0 && bytes.Length > 0)
            {
                text = this.DecodeGlyphString(bytes, false);
            }
        }
        else if (this.FontNameMap() != null && this.FontNameMap().Count > 0)
        {
            text = this.DecodeFontString(text);
        }
        else
        {
            text = this.DecodeText(text);
        }
        // Code-point cleanup is also gated on IsResolved here, not just on the caller's flag.
        if (convertChars && this.IsResolved())
        {
            text = this.DecodeCharacters(text);
        }
        return text;
    }

    /// <summary>
    /// Bytes combine big-endian using only each char's low byte. For example, "\x01\x41" gives
    /// 0x0100 | 0x41 = 0x0141, and a single char is returned as is.
    /// </summary>
    internal char ToSingleChar(string bytes)
    {
        char result = '\0';
        if (bytes.Length == 1)
        {
            result = bytes[0];
        }
        else
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                int code = (bytes[i] & 255) << (8 * (bytes.Length - i - 1));
                // With three or more bytes the leading shifts reach 16 bits or more, so any
                // nonzero byte there yields a value above 65535 and adds nothing.
                if (code > 65535)
                {
                    code = 0;
                }
                result |= Convert.ToChar(code);
            }
        }
        return result;
    }

    /// <summary>
    /// Accepted ranges run from 33 (or 32 when the viewer has an Encoding) up to 55295, then 57344
    /// to 65533, then 65536 to 1114111. Surrogates, 65534, 65535 and control codes fail.
    /// </summary>
    private bool IsValidCodePoint(int value)
    {
        if (this.fontViewer.Encoding == null)
        {
            if (value > 32 && value <= 55295)
            {
                return true;
            }
        }
        else
        {
            if (value >= 32 && value <= 55295)
            {
                return true;
            }
        }
        if (value >= 57344 && value <= 65533)
        {
            return true;
        }
        if (value < 65536)
        {
            return false;
        }
        return value <= 1114111;
    }

    /// <summary>
    /// Folds a rejected value into 57344 to 63343. For example, 7 becomes 57351 and 6007 also
    /// becomes 57351, so distinct inputs can collide.
    /// </summary>
    private char ToPrivateUseChar(int value)
    {
        return (char)(57344 + (value % 6000));
    }

    private string DecodeCharacters(string text)
    {
        string result = string.Empty;
        // The enumerator is driven by hand so it can be disposed in the finally block even if
        // decoding throws.
        IEnumerator enumerator = new CodePointEnumerator(text).GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                int codePoint = (int)enumerator.Current;
                if (this.IsValidCodePoint(codePoint))
                {
                    result = result + (char)codePoint;
                }
                else
                {
                    // Rejected code points are replaced rather than dropped, so the output keeps
                    // one character per input code point.
                    result = result + this.ToPrivateUseChar(codePoint);
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return result;
    }

    private string DecodeStringLiteral(string text)
    {
        string result = string.Empty;
        bool escaped = false;
        bool allMapped = true;

        this.NormalizeFontName(text);
        // Each char is cut to its low byte, so the string is treated as a byte sequence.
        List<byte> list = new List<byte>();
        foreach (char c in text)
        {
            list.Add((byte)c);
        }
        // Byte pairs are read as UTF-16BE. For example, bytes 0x00 0x41 decode to 'A', which is
        // then looked up in the glyph map.
        string decoded = System.Text.Encoding.BigEndianUnicode.GetString(list.ToArray());
        foreach (char c in decoded)
        {
            // A single unmapped character abandons the whole first pass and clears any partial
            // result.
            if (!this.GlyphNameMap().ContainsKey(c))
            {
                result = string.Empty;
                allMapped = false;
                break;
            }
            string glyph = this.GlyphNameMap()[c];
            // At the first place the decrypted substring occurs, one character is removed from the
            // glyph text before it is appended.
            if (glyph.Contains(PdfNamedAction.DecryptString("", 13)))
            {
                glyph = glyph.Remove(glyph.IndexOf(PdfNamedAction.DecryptString("", 13)), 1);
            }
            result += glyph;
        }
        if (allMapped)
        {
            return result;
        }

        // The fallback pass reads the original text one character at a time and handles backslash
        // escapes.
        foreach (char c in text)
        {
            // A backslash only sets the flag. The following character decides what gets appended.
            if (c == '\\' && !escaped)
            {
                escaped = true;
                continue;
            }
            // Unescaped characters found in the glyph map are appended directly, before any escape
            // or byte handling.
            if (!escaped && this.GlyphNameMap().ContainsKey(c))
            {
                string glyph = this.GlyphNameMap()[c];
                if (glyph.Contains(PdfNamedAction.DecryptString("", 13)))
                {
                    glyph = glyph.Remove(glyph.IndexOf(PdfNamedAction.DecryptString("", 13)), 1);
                }
                result += glyph;
                continue;
            }
            if (escaped)
            {
                // The letter escapes a, b, f, n, r, t and v are looked up by their control codes
                // 7, 8, 12, 10, 13, 9 and 11. An escaped NUL appends nothing, and any other
                // escaped character is looked up as itself if present.
                switch (c)
                {
                    case '\0':
                        break;
                    case 'a':
                        result += this.GlyphNameMap()[7];
                        break;
                    case 'b':
                        result += this.GlyphNameMap()[8];
                        break;
                    case 'f':
                        result += this.GlyphNameMap()[12];
                        break;
                    case 'n':
                        result += this.GlyphNameMap()[10];
                        break;
                    case 'r':
                        result += this.GlyphNameMap()[13];
                        break;
                    case 't':
                        result += this.GlyphNameMap()[9];
                        break;
                    case 'v':
                        result += this.GlyphNameMap()[11];
                        break;
                    default:
                        if (this.GlyphNameMap().ContainsKey(c))
                        {
                            result += this.GlyphNameMap()[c];
                        }
                        break;
                }
                escaped = false;
                continue;
            }
            // An unmapped character above 256 is split into its two UTF-16BE bytes. It is decoded
            // through the glyph map only if both bytes are mapped.
            if (c > 256)
            {
                byte[] charBytes = System.Text.Encoding.BigEndianUnicode.GetBytes(new char[] { c });
                bool bytesMapped = true;
                foreach (byte value in charBytes)
                {
                    if (!this.GlyphNameMap().ContainsKey(value))
                    {
                        bytesMapped = false;
                        break;
                    }
                }
                if (bytesMapped)
                {
                    foreach (byte value in charBytes)
                    {
                        string glyph = this.GlyphNameMap()[value];
                        if (glyph.Contains(PdfNamedAction.DecryptString("", 13)))
                        {
                            glyph = glyph.Remove(glyph.IndexOf(PdfNamedAction.DecryptString("", 13)), 1);
                        }
                        result += glyph;
                    }
                    continue;
                }
            }
            // Anything still unresolved goes through the font-name map when it has entries.
            // Otherwise the character is kept literally, except NUL.
            if (this.FontNameMap() != null && this.FontNameMap().Count > 0)
            {
                result += this.DecodeResolvedCodes(c.ToString());
            }
            else if (c != '\0')
            {
                result += c;
            }
        }
        return result;
    }
}
