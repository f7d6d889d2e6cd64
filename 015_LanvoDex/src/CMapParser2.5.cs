/*
 * Turns raw font string data into Unicode text, using the font's differences table, backslash
 * escapes and a named base encoding. DecodeString first reads the input as UTF-16 big-endian and
 * maps every unit through GetDifferences(). If any unit is missing, it walks the input again
 * character by character. LoadEncoding reads the font's encoding entry, ParseEncodingName turns
 * the name into an EncodingType, and the matching encoding object is kept in the encoding field.
 * DecodeText fills that field on first use and then maps each character's glyph name to a Unicode
 * value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using EncodingType = LanvoDex.General.Render.PdfElement.EncodingType;
using PDFFontViewer = LanvoDex.General.Render.Font.PDFFontViewer;

internal partial class CMapParser2
{
    /// <summary>
    /// Returns an empty string for empty input, because the first pass then finds no unmapped unit
    /// and returns its empty result.
    /// </summary>
    private string DecodeString(string A_0)
    {
        string text2 = string.Empty;
        bool flag = false;
        bool flag2 = true;
        int num = 11;
        string text3 = A_0;
        text2 = string.Empty;
        text3 = this.NormalizeString(text3);
        List<byte> list = new List<byte>();
        // Each character is cut to its low byte, so the input is treated as a byte string, not as
        // text.
        for (int num3 = 0; num3 < A_0.Length; num3++)
        {
            list.Add((byte)A_0[num3]);
        }
        // Pairs of bytes become one UTF-16 unit, so for example the bytes 0x00 0x41 give the
        // single unit 0x0041.
        string text4 = Encoding.BigEndianUnicode.GetString(list.ToArray());
        for (int num5 = 0; num5 < text4.Length; num5++)
        {
            char c = text4[num5];
            // The first pass is all or nothing: one unmapped unit throws away the partial result
            // and switches to the per-character pass below.
            if (!this.GetDifferences().ContainsKey(c))
            {
                text2 = string.Empty;
                flag2 = false;
                break;
            }
            string text = this.GetDifferences()[c];
            // Only one character is removed, at the first place the marker string occurs in the
            // mapped text.
            if (text.Contains(PdfNamedAction.b("", num)))
            {
                text = text.Remove(text.IndexOf(PdfNamedAction.b("", num)), 1);
            }
            text2 += text;
        }
        if (flag2)
        {
            return text2;
        }
        // The second pass uses the original characters, not the paired units, and the flag tracks
        // whether the previous character was a backslash.
        for (int num6 = 0; num6 < A_0.Length; num6++)
        {
            char c2 = A_0[num6];
            if (flag)
            {
                switch (c2)
                {
                    // An escaped null character adds nothing.
                    case '\0':
                        break;
                    // Escape letters map to the usual control codes, for example 'n' looks up key
                    // 10 and 't' looks up key 9. These lookups assume those keys exist in the
                    // differences table.
                    case 'a':
                        text2 += this.GetDifferences()[7.0];
                        break;
                    case 'b':
                        text2 += this.GetDifferences()[8.0];
                        break;
                    case 'f':
                        text2 += this.GetDifferences()[12.0];
                        break;
                    case 'n':
                        text2 += this.GetDifferences()[10.0];
                        break;
                    case 'r':
                        text2 += this.GetDifferences()[13.0];
                        break;
                    case 't':
                        text2 += this.GetDifferences()[9.0];
                        break;
                    case 'v':
                        text2 += this.GetDifferences()[11.0];
                        break;
                    // Any other escaped character is appended from the table without marker
                    // removal, and is dropped if the table has no entry for it.
                    default:
                        if (this.GetDifferences().ContainsKey(c2))
                        {
                            text2 += this.GetDifferences()[c2];
                        }
                        break;
                }
                flag = false;
                continue;
            }
            // The backslash itself is never output; it only marks the next character.
            if (c2 == '\\')
            {
                flag = true;
                continue;
            }
            if (this.GetDifferences().ContainsKey(c2))
            {
                string text5 = this.GetDifferences()[c2];
                if (text5.Contains(PdfNamedAction.b("", num)))
                {
                    text5 = text5.Remove(text5.IndexOf(PdfNamedAction.b("", num)), 1);
                }
                text2 += text5;
                continue;
            }
            // A character above 256 is split into its two big-endian bytes. For example, U+4E2D
            // gives 0x4E and 0x2D, and both bytes must be in the table before either is used.
            if (c2 > 256)
            {
                byte[] bytes = Encoding.BigEndianUnicode.GetBytes(new char[]
                {
                    c2
                });
                bool flag3 = true;
                foreach (byte b in bytes)
                {
                    if (!this.GetDifferences().ContainsKey(b))
                    {
                        flag3 = false;
                        break;
                    }
                }
                if (flag3)
                {
                    foreach (byte b in bytes)
                    {
                        string text6 = this.GetDifferences()[b];
                        if (text6.Contains(PdfNamedAction.b("", num)))
                        {
                            text6 = text6.Remove(text6.IndexOf(PdfNamedAction.b("", num)), 1);
                        }
                        text2 += text6;
                    }
                    continue;
                }
            }
            // Characters left unmapped go through DecodeNumericEscapes when code space ranges
            // exist. Otherwise they are copied as they are, except null characters, which are
            // dropped.
            if (this.GetCodeSpaceRanges() != null && this.GetCodeSpaceRanges().Count > 0)
            {
                text2 += this.DecodeNumericEscapes(c2.ToString());
            }
            else if (c2 != '\0')
            {
                text2 += c2;
            }
        }
        return text2;
    }

    /// <summary>
    /// Sets and returns the encoding field. Encoding types that none of the branches match leave
    /// the field as it was, which may be null.
    /// </summary>
    private FontState LoadEncoding()
    {
        PdfName name = null;
        int num = 17;
        string text = string.Empty;
        // A reference is resolved once, so the entry may then be a dictionary holding the name, or
        // a name itself.
        IToggle entry = PDFFontViewer.GetFontEntry(this.fontDictionary, PdfNamedAction.b("", num));
        if (entry is PdfReference)
        {
            entry = (entry as PdfReference).Resolve();
        }
        if (entry is PdfDictionary)
        {
            if ((entry as PdfDictionary).ContainsKey(PdfNamedAction.b("", num)))
            {
                name = (entry as PdfDictionary).GetItem(PdfNamedAction.b("", num)) as PdfName;
                if (name != null)
                {
                    text = name.GetName();
                }
            }
        }
        if (entry != null && entry is PdfName)
        {
            text = (entry as PdfName).GetName();
        }
        // When no name was found, a fixed name is used if the base font name matches a given
        // value.
        if (text == "" && this.GetBaseFontName() == PdfNamedAction.b("", num))
        {
            text = PdfNamedAction.b("", num);
        }
        EncodingType encodingType = ParseEncodingName(text);
        // MacExpert, Symbol and the four single-byte standard encodings each get their own
        // encoding object. Symbol uses IdentityEncoding, which DecodeText copies through
        // unchanged.
        if (encodingType == EncodingType.MacExpertEncoding)
        {
            this.encoding = new CustomEncoding2();
        }
        else if (encodingType == EncodingType.MacOsRomanEncoding)
        {
            this.encoding = new DefaultEncoding();
        }
        else if (encodingType == EncodingType.SymbolEncoding)
        {
            this.encoding = new IdentityEncoding();
        }
        else if (encodingType == EncodingType.PDFDocEncoding
            || encodingType == EncodingType.WinAnsiEncoding
            || encodingType == EncodingType.StandardEncoding
            || encodingType == EncodingType.MacRomanEncoding)
        {
            this.encoding = EncodingFactory.Create(encodingType);
        }
        return this.encoding;
    }

    /// <summary>
    /// Null input and any name missing from the table return WinAnsiEncoding.
    /// </summary>
    public static EncodingType ParseEncodingName(string A_0)
    {
        EncodingType result = EncodingType.WinAnsiEncoding;
        if (A_0 != null)
        {
            // The twelve-entry name table is built on the first call with non-null input, stored
            // in GlyphNameMaps.CharCodeMap25 and reused after that.
            if (GlyphNameMaps.CharCodeMap25 == null)
            {
                int num = 17;
                Dictionary<string, int> dictionary = new Dictionary<string, int>(12)
                {
                    {
                        PdfNamedAction.b("", num),
                        0
                    },
                    {
                        PdfNamedAction.b("", num),
                        1
                    },
                    {
                        PdfNamedAction.b("", num),
                        2
                    },
                    {
                        PdfNamedAction.b("", num),
                        3
                    },
                    {
                        PdfNamedAction.b("", num),
                        4
                    },
                    {
                        PdfNamedAction.b("", num),
                        5
                    },
                    {
                        PdfNamedAction.b("", num),
                        6
                    },
                    {
                        PdfNamedAction.b("", num),
                        7
                    },
                    {
                        PdfNamedAction.b("", num),
                        8
                    },
                    {
                        PdfNamedAction.b("", num),
                        9
                    },
                    {
                        PdfNamedAction.b("", num),
                        10
                    },
                    {
                        PdfNamedAction.b("", num),
                        11
                    }
                };
                GlyphNameMaps.CharCodeMap25 = dictionary;
            }
            int num2;
            // The table value selects the type by position, from 0 for StandardEncoding to 11 for
            // None.
            if (GlyphNameMaps.CharCodeMap25.TryGetValue(A_0, out num2))
            {
                switch (num2)
                {
                    case 0:
                        result = EncodingType.StandardEncoding;
                        break;
                    case 1:
                        result = EncodingType.MacRomanEncoding;
                        break;
                    case 2:
                        result = EncodingType.WinAnsiEncoding;
                        break;
                    case 3:
                        result = EncodingType.PDFDocEncoding;
                        break;
                    case 4:
                        result = EncodingType.MacExpertEncoding;
                        break;
                    case 5:
                        result = EncodingType.BigEndianEncoding;
                        break;
                    case 6:
                        result = EncodingType.BigEndianEncodingWoBOM;
                        break;
                    case 7:
                        result = EncodingType.DifferencesEncoding;
                        break;
                    case 8:
                        result = EncodingType.CMapEncoding;
                        break;
                    case 9:
                        result = EncodingType.SymbolEncoding;
                        break;
                    case 10:
                        result = EncodingType.ZapfDingbatsEncoding;
                        break;
                    case 11:
                        result = EncodingType.None;
                        break;
                    default:
                        result = EncodingType.WinAnsiEncoding;
                        break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Loads the encoding at most once per call while the field is null. If no encoding can be
    /// found, the input is returned unchanged.
    /// </summary>
    private string DecodeText(string A_0)
    {
        string a = string.Empty;
        if (this.encoding == null)
        {
            this.encoding = this.LoadEncoding();
        }
        if (this.encoding == null)
        {
            return A_0;
        }
        for (int i = 0; i < A_0.Length; i++)
        {
            // The glyph name is looked up for every character, even when IdentityEncoding then
            // ignores it.
            string text = this.encoding.GetGlyphName(A_0[i]);
            if (this.encoding is IdentityEncoding)
            {
                a += A_0[i];
            }
            else if (text != PdfNamedAction.b("", 9))
            {
                int[] array = CharCodeHelper.GetUnicodeValues(text);
                // A null or empty value list, or a first value of 0, means the glyph has no
                // Unicode value, so the original character is kept.
                if (array != null && array.Length > 0 && array[0] != 0)
                {
                    // A list starting with 160 outputs a space only if 32 appears in it. For
                    // example, {160, 32} gives " ", while {160} adds nothing.
                    if (array[0] == 160)
                    {
                        foreach (int num in array)
                        {
                            if (num == 32)
                            {
                                a += (char)num;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Only the first value is used and is cast to char, so any further values
                        // for the glyph are dropped.
                        a += (char)array[0];
                    }
                }
                else
                {
                    a += A_0[i];
                }
            }
            else
            {
                a += A_0[i];
            }
        }
        return a;
    }
}
