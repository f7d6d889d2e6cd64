/*
 * Turns the character codes of a PDF font's text into Unicode characters. It picks an encoding
 * table from a name read from the font's resources or from the font name, then maps each code
 * through a glyph name. BuildTable resolves the name to an EncodingType through
 * ResolveEncodingType and stores the matching table in codeTable. DecodeText builds that table on
 * first use and reuses it on later calls. The other members do plain string work: replacing escape
 * sequences, removing tokens, splitting around a delimiter while honouring a preceding backslash,
 * and cutting two-character slices.
 */
using System;
using System.Collections.Generic;

internal partial class PdfRenderFont
{
    /// <summary>
    /// Reads the "Symbol" name from the dictionary under "FontBBox", or takes that entry directly
    /// if it is a name, then creates the table for the resolved encoding type.
    /// </summary>
    private EncodingMap BuildTable()
    {
        PdfName baseEncoding;
        LanvoDex.General.Render.PdfElement.EncodingType encodingType;
        string str;
        PdfObject encoding;
        str = string.Empty;
        encoding = LanvoDex.General.Render.Font.PDFFontViewer.GetEntry(this.resources, "FontBBox");
        if (encoding is PdfReference)
        {
            // Follows an indirect reference so the dictionary and name checks below test the
            // target object rather than the reference.
            encoding = ((PdfReference)encoding).GetObject();
        }
        if (encoding is PdfDictionary)
        {
            if (((PdfDictionary)encoding).ContainsKey("Symbol"))
            {
                baseEncoding = ((PdfDictionary)encoding).Get("Symbol") as PdfName;
                if (baseEncoding != null)
                {
                    str = baseEncoding.GetValue();
                }
            }
        }
        else if (encoding is PdfName)
        {
            str = ((PdfName)encoding).GetValue();
        }
        // These font-name fallbacks apply only when the resources gave no encoding name.
        if (str == "" && this.FontName() == "Symbol")
        {
            str = LanvoDex.Actions.PdfNamedAction.DecryptString("", 13);
        }
        if (str == "" && this.FontName() == "ZapfDingbats")
        {
            str = LanvoDex.Actions.PdfNamedAction.DecryptString("", 13);
        }
        // An empty or unrecognised name resolves to WinAnsiEncoding, so a font with no encoding
        // entry still gets a table.
        encodingType = ResolveEncodingType(str);
        // Differences, CMap, BigEndian, BigEndianWoBOM and None match none of these branches, so
        // codeTable keeps its previous value. From DecodeText that value is null.
        if (encodingType == LanvoDex.General.Render.PdfElement.EncodingType.MacExpertEncoding)
        {
            this.codeTable = new MacExpertEncodingTable();
        }
        if (encodingType == LanvoDex.General.Render.PdfElement.EncodingType.MacOsRomanEncoding)
        {
            this.codeTable = new MacOsRomanEncodingTable();
        }
        if (encodingType == LanvoDex.General.Render.PdfElement.EncodingType.SymbolEncoding)
        {
            this.codeTable = new NamedActionSequence();
        }
        if (encodingType == LanvoDex.General.Render.PdfElement.EncodingType.PDFDocEncoding
            || encodingType == LanvoDex.General.Render.PdfElement.EncodingType.WinAnsiEncoding
            || encodingType == LanvoDex.General.Render.PdfElement.EncodingType.StandardEncoding
            || encodingType == LanvoDex.General.Render.PdfElement.EncodingType.MacRomanEncoding)
        {
            this.codeTable = PdfEncodings.ForEncoding(encodingType);
        }
        if (encodingType == LanvoDex.General.Render.PdfElement.EncodingType.ZapfDingbatsEncoding)
        {
            this.codeTable = new CustomEncodingTable();
        }
        return this.codeTable;
    }

    /// <summary>
    /// Matches the exact, case-sensitive name. Any other string, including null, falls to the
    /// default and gives WinAnsiEncoding.
    /// </summary>
    public static LanvoDex.General.Render.PdfElement.EncodingType ResolveEncodingType(string A_0)
    {
        switch (A_0)
        {
            case "StandardEncoding":
                return LanvoDex.General.Render.PdfElement.EncodingType.StandardEncoding;
            case "WinAnsiEncoding":
                return LanvoDex.General.Render.PdfElement.EncodingType.WinAnsiEncoding;
            case "MacRomanEncoding":
                return LanvoDex.General.Render.PdfElement.EncodingType.MacRomanEncoding;
            case "SymbolEncoding":
                return LanvoDex.General.Render.PdfElement.EncodingType.SymbolEncoding;
            case "MacExpertEncoding":
                return LanvoDex.General.Render.PdfElement.EncodingType.MacExpertEncoding;
            case "PDFDocEncoding":
                return LanvoDex.General.Render.PdfElement.EncodingType.PDFDocEncoding;
            case "ZapfDingbatsEncoding":
                return LanvoDex.General.Render.PdfElement.EncodingType.ZapfDingbatsEncoding;
            case "Differences":
                return LanvoDex.General.Render.PdfElement.EncodingType.DifferencesEncoding;
            case "CMapEncoding":
                return LanvoDex.General.Render.PdfElement.EncodingType.CMapEncoding;
            case "BigEndian":
                return LanvoDex.General.Render.PdfElement.EncodingType.BigEndianEncoding;
            case "BigEndianWoBOM":
                return LanvoDex.General.Render.PdfElement.EncodingType.BigEndianEncodingWoBOM;
            case "None":
                return LanvoDex.General.Render.PdfElement.EncodingType.None;
            default:
                return LanvoDex.General.Render.PdfElement.EncodingType.WinAnsiEncoding;
        }
    }

    /// <summary>
    /// Maps each input character to at most one output character through its glyph name. The output
    /// can be shorter than the input.
    /// </summary>
    private string DecodeText(string A_0)
    {
        string encStr;
        string glyphName;
        int[] charCodeInWords;
        int code;
        int i;
        encStr = string.Empty;
        // The table is built once and cached in codeTable. Later calls reuse it even if the
        // resources change.
        if (this.codeTable == null)
        {
            this.codeTable = this.BuildTable();
        }
        if (this.codeTable == null)
        {
            // No table exists for this encoding type, so the text is returned unchanged.
            return A_0;
        }
        for (i = 0; i < A_0.Length; ++i)
        {
            glyphName = this.codeTable.GetName(A_0[i]);
            // The Symbol-encoding table keeps every code as it is, even though a glyph name was
            // looked up.
            if (this.codeTable is NamedActionSequence)
            {
                encStr += A_0[i];
                continue;
            }
            // For Dingbats tables, the glyph name is mapped through the Dingbats code list unless
            // the font name is in ExcludedNames. A non-positive code keeps the original character.
            if (this.codeTable is CustomEncodingTable && !ExcludedNames.Contains(this.FontName()))
            {
                code = DingbatsEncoding.AddGlyph().GetCode(glyphName);
                if (code > 0)
                {
                    encStr += (char)code;
                }
                else
                {
                    encStr += A_0[i];
                }
                continue;
            }
            if (glyphName == LanvoDex.Actions.PdfNamedAction.DecryptString("", 9) && !(this.codeTable is CharacterCodeTable))
            {
                encStr += A_0[i];
                continue;
            }
            charCodeInWords = GlyphNameTable.GetCodePointsByName(glyphName);
            // A missing, empty or zero code-point list keeps the original character. Otherwise the
            // first code point is used, unless it is 160.
            if (charCodeInWords == null || charCodeInWords.Length <= 0 || charCodeInWords[0] == 0)
            {
                encStr += A_0[i];
            }
            else if (charCodeInWords[0] != 160)
            {
                encStr += (char)charCodeInWords[0];
            }
            else
            {
                // When the first code point is 160, a space is emitted only if 32 appears in the
                // list. For example, {160, 32} gives " ", while {160} gives nothing and the
                // character is dropped.
                foreach (int c in charCodeInWords)
                {
                    if (c == 32)
                    {
                        encStr += (char)c;
                        break;
                    }
                }
            }
        }
        return encStr;
    }

    /// <summary>
    /// Applies DecodeText's code-point rules to one glyph name A_1, with A_0 as the fallback. The
    /// result is empty or one character. For example, a name with no code points returns A_0.
    /// </summary>
    private string ReplaceSpacesWith(char A_0, string A_1)
    {
        string result;
        int[] codes;
        result = string.Empty;
        codes = GlyphNameTable.GetCodePointsByName(A_1);
        if (codes == null || codes.Length <= 0 || codes[0] == 0)
        {
            result += A_0.ToString();
        }
        else if (codes[0] != 160)
        {
            result += (char)codes[0];
        }
        else
        {
            foreach (int code in codes)
            {
                if (code == 32)
                {
                    result += (char)code;
                    break;
                }
            }
        }
        return result;
    }

    internal string RemoveIgnoredTokens(string A_0)
    {
        A_0 = A_0.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0), "");
        A_0 = A_0.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0), "");
        return A_0;
    }

    /// <summary>
    /// Returns two characters at A_0 while at least three remain, otherwise the rest of the string.
    /// For "abcde", 2 gives "cd", 3 gives "de" and 4 gives "e". A negative A_0, or one past the
    /// end, makes Substring throw.
    /// </summary>
    private string TakeTwoChars(int A_0, string A_1)
    {
        if (A_0 >= 0)
        {
            if (A_0 <= A_1.Length - 3)
            {
                return A_1.Substring(A_0, 2);
            }
        }
        return A_1.Substring(A_0);
    }

    internal string PassThrough(string A_0)
    {
        return A_0;
    }

    /// <summary>
    /// The replacements run in sequence, so each step sees the output of the ones before it.
    /// </summary>
    internal string NormalizeWhitespace(string A_0)
    {
        if (A_0.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)))
        {
            A_0 = A_0.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18), LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
        }
        if (A_0.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)))
        {
            A_0 = A_0.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18), LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
        }
        // Matches the two-character text of a backslash and 'f', not a real form feed, and turns
        // it into U+000C. The same applies to "\\t" and tab below.
        if (A_0.Contains("\\f"))
        {
            A_0 = A_0.Replace("\\f", "\x000c");
        }
        if (A_0.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)))
        {
            A_0 = A_0.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18), "\n");
        }
        if (A_0.Contains("\\t"))
        {
            A_0 = A_0.Replace("\\t", "\x0009");
        }
        if (A_0.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)))
        {
            A_0 = A_0.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18), "\n");
        }
        return A_0;
    }

    /// <summary>
    /// Splits A_1-delimited text and keeps each delimiter as its own element. For example, "a,b"
    /// with "," gives ["a", ",", "b"], and "a\\,b" gives ["a\\,", "b"].
    /// </summary>
    private string[] SplitUnescaped(string A_0, string A_1)
    {
        List<string> parts;
        int index;
        int length = A_1.Length;
        index = A_0.IndexOf(A_1);
        if (index < 0)
        {
            // Returns null rather than an empty array when the delimiter never occurs, so callers
            // must check for null.
            return null;
        }
        parts = new List<string>();
        while (index >= 0)
        {
            if (index == 0)
            {
                // A delimiter at the front is emitted alone and stripped, and the loop searches
                // again.
                parts.Add(A_0.Substring(index, length));
                A_0 = A_0.Substring(length, A_0.Length - length);
            }
            else
            {
                if (A_0[index - 1] == '\\')
                {
                    // A delimiter preceded by a backslash is escaped: its first character stays
                    // attached to the preceding text instead of starting a new element.
                    index++;
                }
                parts.Add(A_0.Substring(0, index));
                A_0 = A_0.Substring(index, A_0.Length - index);
            }
            index = A_0.IndexOf(A_1);
        }
        // The trailing text after the last delimiter is added only if it is non-empty.
        if (!string.IsNullOrEmpty(A_0))
        {
            parts.Add(A_0);
        }
        return parts.ToArray();
    }

    /// <summary>
    /// When A_1 is true, occurrences of one token are removed. When it is false, the text goes
    /// through NormalizeWhitespace instead.
    /// </summary>
    private string CleanName(string A_0, bool A_1)
    {
        string str;
        str = A_0;
        if (A_1)
        {
            if (str.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)))
            {
                str = str.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
            }
            if (str.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)))
            {
                str = str.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
            }
            if (str.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)))
            {
                str = str.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), "");
            }
            // Tests the original A_0, not str, so it runs even after the earlier steps have
            // changed str.
            if (A_0.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)))
            {
                str = str.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), "");
            }
        }
        else
        {
            str = this.NormalizeWhitespace(A_0);
        }
        return str;
    }
}
