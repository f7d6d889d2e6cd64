/*
 * Turns PDF string operands into glyph-name text and picks the simple-font encoding table for a
 * font. DecodeGlyphNames first reads the string as UTF-16BE bytes and maps every code through
 * CodeNames(); if any code is missing it falls back to a per-character pass that handles backslash
 * escapes, wide characters and font aliases. ResolveFontEncoding reads the encoding entry from the
 * font resources, turns its name into an EncodingType with GetEncodingKind, and stores the
 * matching table in the currentEncoding field. GetEncodingKind keeps its name lookup table in the
 * shared SymbolTables.apcd field and builds it on first use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Render;
using LanvoDex.General.Render.Font;

internal partial class FontLoader2
{
    /// <summary>
    /// Builds the result by concatenating the CodeNames() entry for each code, trying a
    /// whole-string UTF-16BE reading first and a per-character reading second; the first pass wins
    /// only if every code it produces has a name.
    /// </summary>
    private String DecodeGlyphNames(String A_0) {
        String result = String.Empty;
        Boolean escaped = false;
        Boolean allFound = true;
        ResolveFontName(A_0);
        List<byte> bytes = new List<byte>();
        // Each char is cast to byte, which keeps only its low 8 bits, so the string is treated as
        // a sequence of raw bytes.
        char[] chars = A_0.ToCharArray();
        foreach (char c in chars)
        {
            bytes.Add((byte)c);
        }

        // Two chars 0x00 and 0x41 become the bytes 00 41, which decode to the single character 'A'
        // before the name lookup.
        string unicodeText = System.Text.Encoding.BigEndianUnicode.GetString(bytes.ToArray());
        foreach (char c in unicodeText)
        {
            if (CodeNames().ContainsKey(c))
            {
                string name = CodeNames()[c];
                if (name.Contains(""))
                    name = name.Remove(name.IndexOf(""), 1);
                result += name;
            }
            else
            {
                // One unknown code throws away every name gathered so far, so a partly matching
                // string never returns a partial result from this pass.
                result = String.Empty;
                allFound = false;
                break;
            }
        }
        if (allFound)
            return result;

        // The second pass starts again from an empty result and walks the original characters, not
        // the decoded ones.
        foreach (char c in A_0)
        {
            int code = c;
            // A backslash starts an escape only when none is pending, so in a doubled backslash
            // the second one reaches the escape switch as an ordinary character.
            if (c == '\\' && !escaped)
            {
                escaped = true;
                continue;
            }

            // Escaped characters skip this direct lookup so that, for example, the 'n' in a
            // backslash-n pair becomes a line feed rather than the glyph for 'n'.
            if (!escaped && CodeNames().ContainsKey(code))
            {
                string name = CodeNames()[c];
                if (name.Contains(""))
                    name = name.Remove(name.IndexOf(""), 1);
                result += name;
                continue;
            }

            // Only codes strictly above 256 are split; U+0141 gives the bytes 0x01 and 0x41, and
            // names are appended only if both bytes are known, otherwise the character falls
            // through to the alias or raw-append branches.
            if (code > 256 && !escaped)
            {
                byte[] charBytes = System.Text.Encoding.BigEndianUnicode.GetBytes(new char[] { c });
                bool allBytesKnown = true;
                foreach (byte value in charBytes)
                {
                    if (!CodeNames().ContainsKey(value))
                    {
                        allBytesKnown = false;
                        break;
                    }
                }
                if (allBytesKnown)
                {
                    foreach (byte value in charBytes)
                    {
                        string name = CodeNames()[value];
                        if (name.Contains(""))
                            name = name.Remove(name.IndexOf(""), 1);
                        result += name;
                    }
                    continue;
                }
            }

            if (escaped)
            {
                // Backslash escapes map to control codes: a to 7, b to 8, t to 9, n to 10, v to
                // 11, f to 12 and r to 13; an escaped NUL adds nothing.
                switch (c)
                {
                    case '\0':
                        break;
                    case 'a':
                        result += CodeNames()[7];
                        break;
                    case 'b':
                        result += CodeNames()[8];
                        break;
                    case 'f':
                        result += CodeNames()[12];
                        break;
                    case 'n':
                        result += CodeNames()[10];
                        break;
                    case 'r':
                        result += CodeNames()[13];
                        break;
                    case 't':
                        result += CodeNames()[9];
                        break;
                    case 'v':
                        result += CodeNames()[11];
                        break;
                    default:
                        // Any other escaped character adds its own name if it has one and is
                        // silently dropped if not.
                        if (CodeNames().ContainsKey(c))
                            result += CodeNames()[c];
                        break;
                }
                // The escape lasts for exactly one character after the backslash.
                escaped = false;
            }
            else if (FontAliases() != null && FontAliases().Count > 0)
            {
                // When the font defines aliases, unmatched characters are passed through
                // ReadNameEscapes instead of being copied as they are.
                result += ReadNameEscapes(c.ToString());
            }
            else if (c != '\0')
            {
                // Without aliases the character is copied unchanged, except NUL, which is dropped.
                result += c;
            }
        }
        return result;
    }

    /// <summary>
    /// Resolves the font's encoding entry to a name, maps it to an EncodingType and replaces
    /// currentEncoding with the matching table; for kinds none of the branches handle, the
    /// previously stored table is returned unchanged.
    /// </summary>
    private EncodingTable ResolveFontEncoding() {
        
        String encodingName = String.Empty;


        IEnabledState encodingObject = PDFFontViewer.fbm(resources, "");
        if (encodingObject is IndirectObjectEntry)
            encodingObject = ((IndirectObjectEntry)encodingObject).GetOrCreateObject();

        // A dictionary supplies its base encoding name; a bare name is used directly; any other
        // object leaves the name empty.
        if (encodingObject is PdfObjectDictionary && (encodingObject as PdfObjectDictionary).ContainsName(""))
        {
            PdfName baseEncoding = (encodingObject as PdfObjectDictionary).izy("") as PdfName;
            if (PdfName.NotEqual(baseEncoding, null))
                encodingName = baseEncoding.Encoded();
        }
        if (encodingObject is PdfName)
            encodingName = ((PdfName)encodingObject).Encoded();

        if (encodingName == "" && FontName() == "")
            encodingName = "";
        if (encodingName == "" && FontName() == "")
            encodingName = "";

        // A null name would yield WinAnsiEncoding, but here the name is never null because it
        // starts as an empty string.
        PdfElement.EncodingType encodingType = GetEncodingKind(encodingName);

        if (encodingType == PdfElement.EncodingType.MacExpertEncoding)
            currentEncoding = new NamedActionBatch3();
        if (encodingType == PdfElement.EncodingType.MacOsRomanEncoding)
            currentEncoding = new NamedActionSamples();
        if (encodingType == PdfElement.EncodingType.SymbolEncoding)
            currentEncoding = new NamedActionBatch();
        // These four kinds, plus the enum's default value, come from the shared PdfEncodings
        // lookup rather than a new table object.
        if (encodingType == PdfElement.EncodingType.PDFDocEncoding
            || encodingType == PdfElement.EncodingType.WinAnsiEncoding
            || encodingType == default(PdfElement.EncodingType)
            || encodingType == PdfElement.EncodingType.MacRomanEncoding)
            currentEncoding = PdfEncodings.GetEncoding(encodingType);
        if (encodingType == PdfElement.EncodingType.ZapfDingbatsEncoding)
            currentEncoding = new NameCodeTable();
        return currentEncoding;
    }


    /// <summary>
    /// Returns the PdfElement encoding type from encoding name.
    /// </summary>
    /// <param name="encodingName">Encoding name.</param>
    /// <returns>PdfElement encoding type.</returns>
    public static PdfElement.EncodingType GetEncodingKind(String A_0)
    {
        // WinAnsiEncoding is the result for a null argument and for any name not in the table,
        // such as an arbitrary custom name.
        PdfElement.EncodingType encodingType = PdfElement.EncodingType.WinAnsiEncoding;
        int index;
        if (A_0 == null)
            return encodingType;

        // The name-to-index table is built once and kept in a static field, so later calls only do
        // the dictionary lookup.
        if(SymbolTables.apcd==null)
        {
            Dictionary<String,int> names = new Dictionary<String, int>(12);
            names.Add("StandardEncoding", 0);
            names.Add("WinAnsiEncoding", 1);
            names.Add("DifferencesEncoding", 2);
            names.Add("MacRomanEncoding", 3);
            names.Add("MacExpertEncoding", 4);
            names.Add("ZapfDingbatsEncoding", 5);
            names.Add("PDFDocEncoding", 6);
            names.Add("SymbolEncoding", 7);
            names.Add("None", 8);
            names.Add("Builtin", 9);
            names.Add("CMapEncoding", 10);
            names.Add("BigEndianEncoding", 11);
            SymbolTables.apcd = names;
        }

        // For example "StandardEncoding" looks up index 0 and returns StandardEncoding, and
        // "MacExpertEncoding" looks up index 4 and returns MacExpertEncoding.
        if (SymbolTables.apcd.TryGetValue(A_0,out index))
        {
            switch (index)
            {
                case 0:
                    encodingType = PdfElement.EncodingType.StandardEncoding;
                    break;
                case 1:
                    encodingType = PdfElement.EncodingType.MacRomanEncoding;
                    break;
                case 2:
                    encodingType = PdfElement.EncodingType.WinAnsiEncoding;
                    break;
                case 3:
                    encodingType = PdfElement.EncodingType.PDFDocEncoding;
                    break;
                case 4:
                    encodingType = PdfElement.EncodingType.MacExpertEncoding;
                    break;
                case 5:
                    encodingType = PdfElement.EncodingType.BigEndianEncoding;
                    break;
                case 6:
                    encodingType = PdfElement.EncodingType.BigEndianEncodingWoBOM;
                    break;
                case 7:
                    encodingType = PdfElement.EncodingType.DifferencesEncoding;
                    break;
                case 8:
                    encodingType = PdfElement.EncodingType.CMapEncoding;
                    break;
                case 9:
                    encodingType = PdfElement.EncodingType.SymbolEncoding;
                    break;
                case 10:
                    encodingType = PdfElement.EncodingType.ZapfDingbatsEncoding;
                    break;
                case 11:
                    encodingType = PdfElement.EncodingType.None;
                    break;
            }
        }
        return encodingType;
    }
}
