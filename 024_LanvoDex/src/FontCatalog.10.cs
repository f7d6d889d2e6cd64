/*
 * Converts character codes for a font to and from text strings and chooses the font's encoding
 * table. EncodeText walks the code points of a string. It keeps those that IsEncodableChar accepts
 * and folds the rest into the private-use area through ToPrivateUseChar. DecodeGlyphNames turns
 * raw string bytes into text through CharCodeMap, first as UTF-16BE pairs and then char by char
 * with backslash escapes. ResolveEncoding reads an encoding name from the document, maps it to an
 * EncodingTable, stores that in the shared encoding field and returns it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal partial class FontCatalog 
{
    /// <summary>
    /// Accepts code points in 32–55295, 57344–65533 and 65536–1114111, which leaves out control
    /// codes, the surrogate block and the values 65534 and 65535.
    /// </summary>
    private bool IsEncodableChar(int code)
    {
        // With no font encoding, a previous code below 32 other than -1, and no CharCodeMap value
        // equal to this char, the lower bound becomes exclusive, so a space (32) is rejected as
        // well.
        if (CurrentFont.Encoding == null && lastCode < 32 && lastCode != -1 && !CharCodeMap.ContainsValue(((char)code).ToString()))
        {
            return code > 32 && code <= 55295 || code >= 57344 && code <= 65533 || code >= 65536 && code <= 1114111;
        }

        return code >= 32 && code <= 55295 || code >= 57344 && code <= 65533 || code >= 65536 && code <= 1114111;
    }

    /// <summary>
    /// Builds the result by concatenation, one code point at a time as CharEnumerable yields them.
    /// </summary>
    private string EncodeText(string value) { string text = String.Empty; { foreach (int num in new CharEnumerable(value))
        {
            if (IsEncodableChar(num))
            {
                text += (char)num;
            }
            else
            {
                // Rejected code points are not dropped; each is replaced by a private-use char.
                text += ToPrivateUseChar(num);
            }
        } }return text; }

    /// <summary>
    /// Folds a nonnegative code into 57344–63343 using the remainder modulo 6000; for example, code
    /// 7 gives 57351, and code 6007 gives the same char.
    /// </summary>
    private char ToPrivateUseChar(int code) { int num = 57344 + (code % 6000); return (char)num; }

    private string DecodeGlyphNames(string value)
    {
        string text = String.Empty;
        bool escaped = false;
        bool allMapped = true;

        NormalizeSymbols(value);
        // Only the low byte of each char is kept, so the string is treated as a sequence of raw
        // bytes.
        List<byte> rawBytes = new List<byte>();
        foreach (char c in value)
        {
            rawBytes.Add((byte)c);
        }

        // Pairs of bytes are read as big-endian UTF-16; for example, chars 0 and 65 give bytes 00
        // 41, which decode to 'A'.
        string decoded = Encoding.BigEndianUnicode.GetString(rawBytes.ToArray());
        foreach (char c in decoded)
        {
            // A single unmapped char abandons this pass, clears any partial text and falls through
            // to the per-char pass below.
            if (!CharCodeMap.ContainsKey((double)c))
            {
                text = String.Empty;
                allMapped = false;
                break;
            }

            string glyphText = CharCodeMap[(double)c];
            // One occurrence of the string from PdfNamedAction.b is removed from the mapped text
            // before it is appended.
            if (glyphText.Contains(LanvoDex.Actions.PdfNamedAction.b("", 6)))
            {
                glyphText = glyphText.Remove(glyphText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 6)), 1);
            }

            text += glyphText;
        }

        if (allMapped)
        {
            return text;
        }

        // Fallback pass over the original chars; escaped carries a preceding backslash into the
        // next iteration.
        foreach (char c in value)
        {
            int code = c;
            // A backslash is consumed only when not already escaped, so a doubled backslash
            // reaches the default case as an escaped backslash.
            if (c == '\\' && !escaped)
            {
                escaped = true;
                continue;
            }

            if (escaped)
            {
                // Escape letters stand for control codes 7, 8, 12, 10, 13, 9 and 11, which are
                // looked up in CharCodeMap under those keys; an escaped NUL adds nothing.
                switch (c)
                {
                    case '\0':
                        break;
                    case 'a':
                        text += CharCodeMap[7d];
                        break;
                    case 'b':
                        text += CharCodeMap[8d];
                        break;
                    case 'f':
                        text += CharCodeMap[12d];
                        break;
                    case 'n':
                        text += CharCodeMap[10d];
                        break;
                    case 'r':
                        text += CharCodeMap[13d];
                        break;
                    case 't':
                        text += CharCodeMap[9d];
                        break;
                    case 'v':
                        text += CharCodeMap[11d];
                        break;
                    default:
                        // Any other escaped char is added only when it is itself a key.
                        if (CharCodeMap.ContainsKey((double)c))
                        {
                            text += CharCodeMap[(double)c];
                        }
                        break;
                }

                escaped = false;
                continue;
            }

            if (CharCodeMap.ContainsKey((double)code))
            {
                string mappedText = CharCodeMap[(double)c];
                if (mappedText.Contains(LanvoDex.Actions.PdfNamedAction.b("", 6)))
                {
                    mappedText = mappedText.Remove(mappedText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 6)), 1);
                }

                text += mappedText;
                continue;
            }

            // Chars above 256 are split into their UTF-16BE bytes and are emitted through the map
            // only when every byte is a key.
            if (code > 256)
            {
                byte[] bytes = Encoding.BigEndianUnicode.GetBytes(new char[1] { c });
                bool bytesMapped = true;
                for (int j = 0; j < bytes.Length; j++)
                {
                    if (!CharCodeMap.ContainsKey(bytes[j]))
                    {
                        bytesMapped = false;
                        break;
                    }
                }

                if (bytesMapped)
                {
                    for (int j = 0; j < bytes.Length; j++)
                    {
                        string byteText = CharCodeMap[bytes[j]];
                        if (byteText.Contains(LanvoDex.Actions.PdfNamedAction.b("", 6)))
                        {
                            byteText = byteText.Remove(byteText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 6)), 1);
                        }

                        text += byteText;
                    }

                    continue;
                }
            }

            // Unmapped chars go through TranslateEscapes when a glyph name map is loaded;
            // otherwise they are copied as is, except NUL.
            if (GlyphNameMap != null && GlyphNameMap.Count > 0)
            {
                text += TranslateEscapes(c.ToString());
            }
            else if (c != '\0')
            {
                text += c;
            }
        }

        return text;
    }

    private EncodingTable ResolveEncoding() {
        string text = string.Empty;
        // The entry name comes from PdfNamedAction.b with argument 15; the same string also serves
        // as the dictionary key and the fallback value below.
        PdfObject obj = LanvoDex.General.Render.Font.PDFFontViewer.GetEntry(documentContext, LanvoDex.Actions.PdfNamedAction.b("", 15));
        // An indirect reference is replaced by the object it points to before its type is tested.
        if (obj is IndirectReference)
        {
            obj = ((IndirectReference)obj).GetInnerObject();
        }

        // A dictionary holding that key yields its name value; a value that is not a name leaves
        // text empty.
        if (obj is PdfDictionary && ((PdfDictionary)obj).ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 15)))
        {
            PdfName name = ((PdfDictionary)obj).GetValue(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfName;
            if (name != null)
            {
                text = name.GetName();
            }
        }

        if (obj is PdfName)
        {
            text = ((PdfName)obj).GetName();
        }

        // When nothing was found, an EncodedName equal to that string selects it as the name.
        if (text == "" && EncodedName == LanvoDex.Actions.PdfNamedAction.b("", 15))
        {
            text = LanvoDex.Actions.PdfNamedAction.b("", 15);
        }

        if (text == "" && EncodedName == LanvoDex.Actions.PdfNamedAction.b("", 15))
        {
            text = LanvoDex.Actions.PdfNamedAction.b("", 15);
        }

        // The string overload of this method turns the name into an EncodingType.
        LanvoDex.General.Render.PdfElement.EncodingType encodingType = ResolveEncoding(text);
        if (encodingType == LanvoDex.General.Render.PdfElement.EncodingType.MacExpertEncoding)
        {
            encoding = new DefaultEncoding();
        }
        else if (encodingType == LanvoDex.General.Render.PdfElement.EncodingType.MacOsRomanEncoding)
        {
            encoding = new NamedActionSetup();
        }
        else if (encodingType == LanvoDex.General.Render.PdfElement.EncodingType.SymbolEncoding)
        {
            encoding = new PdfNamedActionBatch();
        }
        else if (encodingType == LanvoDex.General.Render.PdfElement.EncodingType.PDFDocEncoding
            || encodingType == LanvoDex.General.Render.PdfElement.EncodingType.WinAnsiEncoding
            || encodingType == LanvoDex.General.Render.PdfElement.EncodingType.StandardEncoding
            || encodingType == LanvoDex.General.Render.PdfElement.EncodingType.MacRomanEncoding)
        {
            encoding = StandardEncodings.GetEncoding(encodingType);
        }
        else if (encodingType == LanvoDex.General.Render.PdfElement.EncodingType.ZapfDingbatsEncoding)
        {
            encoding = new CodeNameMap();
        }

        // An encoding type not handled above leaves the encoding field unchanged, so its earlier
        // value is returned.
        return encoding;
    }
}
