/*
 * Decodes string operand text by looking up each character in per-font tables: CodeNames is keyed
 * by the character code as a double, and FontAliases by the decimal code as a string. Most readers
 * scan left to right with an escaped flag that a backslash sets, and they translate escaped 'n'
 * and 'r' through the entries for codes 10 and 13. The Resolved variant and ReadStringWithResolver
 * pass pieces through ReadCharCode. ReadStringWithResolver can also use a lazily resolved encoding
 * kept in currentEncoding, which persists across calls. ReverseUnescape instead walks backward,
 * turning backslash escapes into control characters.
 */
using System;
using LanvoDex.Actions;

internal partial class FontLoader2
{
    /// <summary>
    /// Builds the result from CodeNames. An unescaped character found there adds its mapped string,
    /// unless that string contains the marker from PdfNamedAction.b, in which case nothing is
    /// appended. Unmapped characters go to ReadNameEscapes when FontAliases is non-empty; otherwise
    /// they are kept only if keepUnmapped is true.
    /// </summary>
    private string ReadEscapedText(string text, bool keepUnmapped)
    {
        string result = string.Empty;
        bool escaped = false;
        for (int index = 0; index < text.Length; index++)
        {
            char ch = text[index];
            // An unescaped backslash only sets the flag and emits nothing. A second backslash then
            // reaches the escaped branch, where it is emitted only if CodeNames has a key for it.
            if (ch == '\\' && !escaped)
            {
                escaped = true;
                continue;
            }
            // The mapping applies only when the flag is clear, so an escaped character skips this
            // branch even if CodeNames contains it.
            if (this.CodeNames().ContainsKey((double)ch) && !escaped)
            {
                string mapped = this.CodeNames()[(double)ch];
                if (mapped.Contains(PdfNamedAction.b("斑뙉", 8)))
                {
                    int position = mapped.IndexOf(PdfNamedAction.b("斑뙉", 8));
                    mapped = mapped.Remove(position, 1);
                }
                else
                {
                    result = result + mapped;
                }
                escaped = false;
            }
            else if (escaped)
            {
                // CodeNames is indexed at 10 and 13 without a ContainsKey check, so those keys
                // must exist. Any other escaped character is emitted only when mapped and is
                // otherwise dropped.
                if (ch == 'n')
                {
                    result = result + this.CodeNames()[10d];
                }
                else if (ch == 'r')
                {
                    result = result + this.CodeNames()[13d];
                }
                else if (this.CodeNames().ContainsKey((double)ch))
                {
                    result = result + this.CodeNames()[(double)ch];
                }
                escaped = false;
            }
            else if ((this.FontAliases() != null) && (this.FontAliases().Count > 0))
            {
                result = result + this.ReadNameEscapes(ch.ToString());
            }
            else if (keepUnmapped)
            {
                result = result + ch;
            }
        }
        return result;
    }

    /// <summary>
    /// Follows the same scan as ReadEscapedText, except that each appended piece first goes through
    /// ReadCharCode, including the output of ReadNameEscapes. The marker tested here comes from a
    /// different PdfNamedAction.b call.
    /// </summary>
    private string ReadEscapedTextResolved(string text, bool keepUnmapped)
    {
        string result = string.Empty;
        bool escaped = false;
        for (int index = 0; index < text.Length; index++)
        {
            char ch = text[index];
            if (ch == '\\' && !escaped)
            {
                escaped = true;
                continue;
            }
            if (this.CodeNames().ContainsKey((double)ch) && !escaped)
            {
                string mapped = this.CodeNames()[(double)ch];
                if (mapped.Contains(PdfNamedAction.b("斑뙪", 14)))
                {
                    int position = mapped.IndexOf(PdfNamedAction.b("斑뙪", 14));
                    mapped = mapped.Remove(position, 1);
                }
                else
                {
                    result = result + this.ReadCharCode(mapped);
                }
                escaped = false;
            }
            else if (escaped)
            {
                if (ch == 'n')
                {
                    result = result + this.ReadCharCode(this.CodeNames()[10d]);
                }
                else if (ch == 'r')
                {
                    result = result + this.ReadCharCode(this.CodeNames()[13d]);
                }
                else if (this.CodeNames().ContainsKey((double)ch))
                {
                    result = result + this.ReadCharCode(this.CodeNames()[(double)ch]);
                }
                escaped = false;
            }
            else if ((this.FontAliases() != null) && (this.FontAliases().Count > 0))
            {
                result = result + this.ReadCharCode(this.ReadNameEscapes(ch.ToString()));
            }
            else if (keepUnmapped)
            {
                result = result + ch;
            }
        }
        return result;
    }

    /// <summary>
    /// Translates each character through FontAliases keyed by its decimal code; for example, 'A'
    /// looks up "65". Aliases of length zero or one are appended unchanged. Longer aliases that
    /// start with the PdfNamedAction.b prefix are parsed, after their first character, as a decimal
    /// code and appended as that char, or skipped when unparsable or zero. All other aliases go to
    /// StripCharacter.
    /// </summary>
    private string ReadNameEscapes(string text)
    {
        string result = string.Empty;
        bool escaped = false;
        for (int index = 0; index < text.Length; index++)
        {
            char ch = text[index];
            string key = ((int)ch).ToString();
            // The alias lookup comes before the escape checks, so a character with an alias is
            // translated even right after a backslash, and the pending escape is cleared.
            if (this.FontAliases().ContainsKey(key))
            {
                string alias = this.FontAliases()[key];
                if (alias.Length <= 1)
                {
                    result = result + alias;
                }
                else if (alias.StartsWith(PdfNamedAction.b("斑뙉", 6)))
                {
                    int value;
                    if (int.TryParse(alias.Substring(1), out value) && (value != 0))
                    {
                        result = result + ((char)value);
                    }
                }
                else
                {
                    result = result + this.StripCharacter(ch, alias);
                }
                escaped = false;
            }
            else if (escaped)
            {
                if (ch == 'n')
                {
                    result = result + this.FontAliases()["10"];
                }
                else if (ch == 'r')
                {
                    result = result + this.FontAliases()["13"];
                }
                escaped = false;
            }
            else if (ch == '\\')
            {
                escaped = true;
            }
            else
            {
                result = result + ch;
            }
        }
        return result;
    }

    /// <summary>
    /// Works like ReadNameEscapes, but when FontName matches the PdfNamedAction.b name it first
    /// asks the encoding for the alias's code and appends that char when the code is positive. The
    /// fallback paths pass single-character aliases and the 'n'/'r' entries through ReadCharCode.
    /// </summary>
    private string ReadStringWithResolver(string text)
    {
        string result = string.Empty;
        bool escaped = false;
        for (int index = 0; index < text.Length; index++)
        {
            char ch = text[index];
            string key = ((int)ch).ToString();
            if (this.FontAliases().ContainsKey(key))
            {
                string alias = this.FontAliases()[key];
                bool resolved = false;
                if (this.FontName() == PdfNamedAction.b("", 9))
                {
                    // The encoding is resolved once and cached in currentEncoding. If
                    // ResolveFontEncoding returns null, resolution is tried again on the next
                    // aliased character.
                    if (this.currentEncoding == null)
                    {
                        this.currentEncoding = this.ResolveFontEncoding();
                    }
                    if (this.currentEncoding != null)
                    {
                        int code = this.currentEncoding.GetCode(alias);
                        if (code > 0)
                        {
                            result = result + ((char)code);
                            resolved = true;
                        }
                    }
                }
                if (!resolved)
                {
                    if (alias.Length <= 1)
                    {
                        result = result + this.ReadCharCode(alias);
                    }
                    else if (alias.StartsWith(PdfNamedAction.b("", 9)))
                    {
                        int value;
                        if (int.TryParse(alias.Substring(1), out value) && (value != 0))
                        {
                            result = result + ((char)value);
                        }
                    }
                    else
                    {
                        result = result + this.StripCharacter(ch, alias);
                    }
                }
                escaped = false;
            }
            else if (escaped)
            {
                if (ch == 'n')
                {
                    result = result + this.ReadCharCode(this.FontAliases()["10"]);
                }
                else if (ch == 'r')
                {
                    result = result + this.ReadCharCode(this.FontAliases()["13"]);
                }
                escaped = false;
            }
            else if (ch == '\\')
            {
                escaped = true;
            }
            else if ((this.FontName() == PdfNamedAction.b("", 9)) && !this.IsSymbolic())
            {
                if (this.currentEncoding == null)
                {
                    this.currentEncoding = this.ResolveFontEncoding();
                }
                // When the resolved encoding is not a NameCodeTable, this branch appends nothing
                // for the character.
                if (this.currentEncoding is NameCodeTable)
                {
                    string glyphName = this.currentEncoding.GetName((int)ch);
                    int code = DingbatGlyphMap.GetInstance().GetCode(glyphName);
                    if (code > 0)
                    {
                        result = result + ((char)code);
                    }
                    else
                    {
                        result = result + ch;
                    }
                }
            }
            else
            {
                result = result + ch;
            }
        }
        return result;
    }

    /// <summary>
    /// Never expands multi-character aliases: an alias longer than one character is replaced by the
    /// source character itself, so only single-character substitutions take effect.
    /// </summary>
    private string ReadEscapedChars(string text, bool flag)
    {
        string result = string.Empty;
        bool escaped = false;
        for (int index = 0; index < text.Length; index++)
        {
            char ch = text[index];
            string key = ((int)ch).ToString();
            if (this.FontAliases().ContainsKey(key))
            {
                string alias = this.FontAliases()[key];
                if (alias.Length > 1)
                {
                    alias = ch.ToString();
                }
                result = result + alias;
                escaped = false;
            }
            else if (escaped)
            {
                if (ch == 'n')
                {
                    result = result + this.FontAliases()["10"];
                }
                else if (ch == 'r')
                {
                    result = result + this.FontAliases()["13"];
                }
                escaped = false;
            }
            else if (ch == '\\')
            {
                escaped = true;
            }
            else
            {
                result = result + ch;
            }
        }
        return result;
    }

    /// <summary>
    /// Decodes literal-string escapes by walking from the last character to the first and
    /// prepending each output character, so an escape and its backslash are consumed together. For
    /// example, the three characters a, backslash, n become 'a' followed by a newline: at index 2
    /// 'n' sees a backslash at index 1, emits '\n' and jumps to index 0.
    /// </summary>
    private string ReverseUnescape(string text)
    {
        string result = "";
        int index = text.Length - 1;
        while (index >= 0)
        {
            char ch = text[index];
            if ((ch == '(') || (ch == ')'))
            {
                // An escaped parenthesis keeps only the parenthesis and skips its backslash; an
                // unescaped one is copied.
                if ((index >= 1) && (text[index - 1] == '\\'))
                {
                    result = ch + result;
                    index -= 2;
                }
                else
                {
                    result = ch + result;
                    index--;
                }
            }
            else if ((ch == 'r') || (ch == 'f') || (ch == 'b') || (ch == 't') || (ch == 'n') || (ch == '\\'))
            {
                // The escape is recognised only when at least two characters precede the letter's
                // index, so a two-character text of backslash then 'n' is returned unchanged, as
                // both characters fall to the copy branch.
                if ((index >= 2) && (text[index - 1] == '\\'))
                {
                    switch (ch)
                    {
                        case 'r':
                            ch = '\r';
                            break;

                        case 'f':
                            ch = '\f';
                            break;

                        case 'b':
                            ch = '\b';
                            break;

                        case 't':
                            ch = '\t';
                            break;

                        case 'n':
                            ch = '\n';
                            break;

                        // Only the backslash itself reaches this case, so a doubled backslash
                        // collapses to one.
                        default:
                            ch = '\\';
                            break;
                    }
                    result = ch + result;
                    index -= 2;
                }
                else
                {
                    result = ch + result;
                    index--;
                }
            }
            else
            {
                result = ch + result;
                index--;
            }
        }
        return result;
    }
}
