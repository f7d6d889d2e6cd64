/*
 * Turns raw font text strings into readable characters, using a glyph-name map keyed by decimal
 * character codes, an encoding resolved on first use, and handling for backslash escapes.
 * DecodeText and ResolveEscapes walk a string one character at a time and consult GlyphNameMap
 * before any escape logic; EscapeText walks backwards and folds escape pairs into control
 * characters. CharCodeMap, GlyphNameMap and EncodedName are computed on first read and cached in
 * fields, so later reads reuse the stored value until a field is reset. The static constructor
 * sets shared defaults: a directory under the system directory, a lock object and an empty
 * family-name list.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;
using System;
using System.Collections.Generic;

internal partial class FontCatalog
{
    internal delegate void FontOperationHandler(string name, FontCatalog catalog, string value, bool flag);

    /// <summary>
    /// Runs once before first use of the type; FontFileNames starts null, while FamilyNames starts
    /// as an empty list.
    /// </summary>
    static FontCatalog()
    {
        DefaultDirectory = Environment.SystemDirectory + PdfNamedAction.b("", 5);
        FontFileNames = null;
        SyncRoot = new object();
        FamilyNames = new List<string>();
    }

    /// <summary>
    /// Each character is looked up in GlyphNameMap by its decimal code as a string, so 'A' is
    /// looked up as "65". A hit is resolved through the encoding, then through ReadCharCode,
    /// FillEmptyTokens or a numeric suffix; a miss goes to backslash handling and then to a
    /// code-to-name-to-Unicode lookup.
    /// </summary>
    private string DecodeText(string text)
    {
        string result = string.Empty;
        bool escaped = false;
        string source = text;
        for (int i = 0; i < source.Length; i++)
        {
            char c = source[i];
            // A mapped character clears any pending escape, so a backslash followed by a mapped
            // character is dropped and the character decodes normally.
            if (GlyphNameMap.ContainsKey(((int)c).ToString()))
            {
                string glyphName = GlyphNameMap[((int)c).ToString()];
                bool decoded = false;
                if (EncodedName == PdfNamedAction.b("", 2))
                {
                    if (encoding == null)
                    {
                        encoding = ResolveEncoding();
                    }
                    if (encoding != null)
                    {
                        int code = encoding.GetCode(glyphName);
                        // A code of zero or less counts as not found and falls back to the
                        // name-based paths below.
                        if (code > 0)
                        {
                            result = result + (char)code;
                            decoded = true;
                        }
                    }
                }
                if (!decoded)
                {
                    if (glyphName.Length <= 1)
                    {
                        result += ReadCharCode(glyphName);
                    }
                    else if (!glyphName.StartsWith(PdfNamedAction.b("", 2)))
                    {
                        result += FillEmptyTokens(c, glyphName);
                    }
                    else
                    {
                        int value;
                        // Substring(1) drops the first character of the name, so a name with that
                        // prefix followed by "65" appends 'A'. A zero or non-numeric suffix
                        // appends nothing, and the character is lost.
                        if (int.TryParse(glyphName.Substring(1), out value) && value != 0)
                        {
                            result = result + (char)value;
                        }
                    }
                }
                escaped = false;
                continue;
            }
            // After a backslash only 'n' and 'r' produce output, via the map entries for codes 10
            // and 13; any other escaped character is dropped. The indexer throws if those keys are
            // missing.
            if (escaped)
            {
                if (c == 'n')
                {
                    result += ReadCharCode(GlyphNameMap["10"]);
                }
                else if (c == 'r')
                {
                    result += ReadCharCode(GlyphNameMap["13"]);
                }
                escaped = false;
                continue;
            }
            if (c == '\\')
            {
                escaped = true;
                continue;
            }
            // Characters are copied unchanged unless the encoded name matches and the font is not
            // symbolic.
            if (EncodedName != PdfNamedAction.b("", 2) || IsSymbolic)
            {
                result = result + c;
                continue;
            }
            if (encoding == null)
            {
                encoding = ResolveEncoding();
            }
            // Only a CodeNameMap encoding converts code to glyph name to Unicode; with a null or
            // other encoding the character is not appended at all.
            if (encoding != null && encoding is CodeNameMap)
            {
                string name = encoding.GetName((int)c);
                int unicode = GlyphIndexLookup.GetInstance().GetUnicode(name);
                if (unicode > 0)
                {
                    result = result + (char)unicode;
                }
                else
                {
                    result = result + c;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Like DecodeText but with no encoding step: a mapped character emits its glyph name when that
    /// name is one character long, otherwise the original character itself.
    /// </summary>
    private string ResolveEscapes(string text, bool escape)
    {
        string result = string.Empty;
        bool escaped = false;
        string source = text;
        for (int i = 0; i < source.Length; i++)
        {
            char c = source[i];
            if (GlyphNameMap.ContainsKey(((int)c).ToString()))
            {
                string glyphName = GlyphNameMap[((int)c).ToString()];
                if (glyphName.Length > 1)
                {
                    glyphName = "";
                    glyphName += c;
                }
                result += glyphName;
                escaped = false;
                continue;
            }
            if (!escaped)
            {
                if (c == '\\')
                {
                    escaped = true;
                }
                else
                {
                    result += c;
                }
                continue;
            }
            // Escaped 'n' and 'r' append the raw map values for codes 10 and 13, whereas
            // DecodeText passes those values through ReadCharCode.
            if (c == 'n')
            {
                result += GlyphNameMap["10"];
            }
            else if (c == 'r')
            {
                result += GlyphNameMap["13"];
            }
            escaped = false;
        }
        return result;
    }

    /// <summary>
    /// Walks from the last character back to the first, prepending each one, so a backslash pair is
    /// consumed as a unit. Example: the three characters a, \, n give "a" followed by a newline,
    /// with the index stepping from 2 to 0.
    /// </summary>
    private string EscapeText(string text)
    {
        string result = "";
        int index = text.Length - 1;
        while (index >= 0)
        {
            char c = text[index];
            if (c == '(' || c == ')')
            {
                // An escaped parenthesis keeps only the parenthesis and drops its backslash.
                if (index >= 1 && text[index - 1] == '\\')
                {
                    result = c + result;
                    index -= 2;
                }
                else
                {
                    result = c + result;
                    index--;
                }
                continue;
            }
            if (c == 'r' || c == 'f' || c == 'b' || c == 't' || c == 'n' || c == '\\')
            {
                // This needs index >= 2, so an escape starting at position 0 stays as two literal
                // characters: the two characters \, n come out unchanged.
                if (index >= 2 && text[index - 1] == '\\')
                {
                    switch (c)
                    {
                        case 'r':
                            c = '\r';
                            break;
                        case 'f':
                            c = '\f';
                            break;
                        case 'b':
                            c = '\b';
                            break;
                        case 't':
                            c = '\t';
                            break;
                        case 'n':
                            c = '\n';
                            break;
                        default:
                            c = '\\';
                            break;
                    }
                    result = c + result;
                    index -= 2;
                }
                else
                {
                    result = c + result;
                    index--;
                }
                continue;
            }
            result = c + result;
            index--;
        }
        return result;
    }

    private string NormalizeSymbols(string text)
    {
        while (text.Contains(PdfNamedAction.b("", 13)))
        {
            // code holds the one character after the first backslash; with no backslash, IndexOf
            // gives -1 and code becomes the text's first character.
            int index = text.IndexOf('\\');
            string code = string.Empty;
            if (index + 1 < text.Length)
            {
                code = text.Substring(index + 1, 1);
            }
            if (code == PdfNamedAction.b("", 13))
            {
                text = text.Replace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
            }
            else if (code == PdfNamedAction.b("", 13))
            {
                text = text.Replace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
            }
            else if (code == PdfNamedAction.b("", 13))
            {
                text = text.Replace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
            }
            else if (code == PdfNamedAction.b("", 13))
            {
                text = text.Replace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
            }
            else if (code == PdfNamedAction.b("", 13))
            {
                text = text.Replace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
            }
            else if (code == PdfNamedAction.b("", 13))
            {
                text = text.Replace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
            }
            else if (code == PdfNamedAction.b("", 13))
            {
                text = text.Replace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
            }
            else if (code == PdfNamedAction.b("", 13))
            {
                text = text.Replace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
            }
            else
            {
                text = text.Replace(PdfNamedAction.b("", 13), "");
            }
        }
        return text;
    }

    /// <summary>
    /// True only when CurrentFont is a TTFFont, or a Type0Font whose first descendant is a TTFFont,
    /// and that font has TrueTypeData.
    /// </summary>
    private bool HasTrueTypeOutlines()
    {
        if (CurrentFont == null)
        {
            return false;
        }
        if (CurrentFont is TTFFont)
        {
            TTFFont trueTypeFont = CurrentFont as TTFFont;
            return trueTypeFont.TrueTypeData != null;
        }
        if (CurrentFont is Type0Font)
        {
            Type0Font compositeFont = CurrentFont as Type0Font;
            // Only the first descendant is examined; a non-TrueType descendant yields false.
            TTFFont descendantFont = compositeFont.DescendantFonts[0] as TTFFont;
            if (descendantFont == null)
            {
                return false;
            }
            return descendantFont.TrueTypeData != null;
        }
        return false;
    }

    /// <summary>
    /// Built once by ParseCharMap on first read and reused after that.
    /// </summary>
    internal Dictionary<double, string> CharCodeMap
    {
        get
        {
            if (charCodeMap == null)
            {
                charCodeMap = ParseCharMap();
            }
            return charCodeMap;
        }
    }

    /// <summary>
    /// Built once by ReadDictionaryEntries on first read; DecodeText and ResolveEscapes look
    /// entries up by decimal character code strings.
    /// </summary>
    internal Dictionary<string, string> GlyphNameMap
    {
        get
        {
            if (glyphNameMap == null)
            {
                glyphNameMap = ReadDictionaryEntries();
            }
            return glyphNameMap;
        }
    }

    internal string BaseName
    {
        get
        {
            return baseName;
        }
    }

    /// <summary>
    /// Setting null makes the next read call ResolveFontName again.
    /// </summary>
    public string EncodedName
    {
        get
        {
            if (encodedName == null)
            {
                encodedName = ResolveFontName();
            }
            return encodedName;
        }
        set
        {
            encodedName = value;
        }
    }

    public bool IsResolved
    {
        get
        {
            return isResolved;
        }
        set
        {
            isResolved = value;
        }
    }

    /// <summary>
    /// When the cached entry has a null value, this returns ResolveFontEntry's result without
    /// storing it here, so each such read calls it again.
    /// </summary>
    public KeyValuePair<string, string> PendingEntry
    {
        get
        {
            if (lastEntry.Value == null)
            {
                return ResolveFontEntry();
            }
            return lastEntry;
        }
    }

    internal bool IsSymbolic
    {
        get
        {
            return isSymbolic;
        }
        set
        {
            isSymbolic = value;
        }
    }

    /// <summary>
    /// Also returns true when CurrentFont is null, since null is not a Type3Font.
    /// </summary>
    internal bool IsNotType3Font()
    {
        return !(CurrentFont is Type3Font);
    }
}
