/*
 * Turns a font's PDF name into a pair of a display name and a lookup name, and decodes hex and
 * octal escapes in text strings. ResolveEntry reads a name from `resources` and prefers
 * GetBaseFontName when that is non-empty and different. It normalises the name through
 * PathHelper.DecodeHexEscapes and then branches on IsSymbolic. Long symbolic names are looked up
 * in a per-document FontCache3 or the global FontResolver map, with a random-suffix fallback.
 * Other names are trimmed at separators and mapped through FontNameMap. The other methods decode
 * hex pairs or octal digit runs and split text on angle brackets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;

internal partial class FontLoader2 {
    /// <summary>
    /// Returns (name, resolved): name is the raw or base font name, resolved is the form used for
    /// lookups. If `resources` lacks the checked name, both stay empty. The pair is also stored in
    /// defaultEntry on every call.
    /// </summary>
    private KeyValuePair<string, string> ResolveEntry() {
        int key = 1;
        KeyValuePair<string, string> entry;
        string name = string.Empty;
        string resolved = string.Empty;
        if (resources.ContainsName(PdfNamedAction.b("", key))) {
            PdfName fontName = PathHelper.ExtractDestination(resources.izy(PdfNamedAction.b("iADWYePVfVpFDZOhO2r9lDO3+Nz", key)));
            name = fontName.Encoded();
            resolved = fontName.Encoded();
            string baseFontName = GetBaseFontName();
            // Both name and resolved switch to the base font name, so later steps see it rather
            // than the resource name.
            if (baseFontName != "" && baseFontName != fontName.Encoded()) {
                name = baseFontName;
                resolved = baseFontName;
            }
            resolved = PathHelper.DecodeHexEscapes(resolved);
            if (resolved.Contains(PdfNamedAction.b("", key)) && !IsSymbolic()) {
                // Keeps the text after the first '+', e.g. "ABCDEF+Arial" gives "Arial".
                resolved = resolved.Split(new char[] { '+' })[1];
            }
            if (IsSymbolic()) {
                if (resolved.Contains(PdfNamedAction.b("MMPQU", key))) {
                    resolved = resolved.Replace(PdfNamedAction.b("xmwqRhb9VyzRYn4Qy+q", key), PdfNamedAction.b("xmwqRhb9VyzRYn4Qy+q", key));
                }
                // Only names longer than 30 characters are replaced, which also guarantees that
                // Substring(0, 24) below is in range.
                if (name.Length > 30) {
                    bool found = false;
                    FontCache3 cache = null;
                    // The document's own cache is used when the page and document exist; otherwise
                    // the process-wide FontResolver map is searched instead. If the cache exists
                    // but lacks the name, the global map is not consulted.
                    if (currentPage != null && currentPage.Document != null) {
                        cache = currentPage.Document.DocumentFontCache;
                    }
                    if (cache != null) {
                        // Exact, case-sensitive comparison against each key; the first match
                        // supplies resolved.
                        foreach (string cachedName in cache.GetNameMap().Keys) {
                            if (name == cachedName) {
                                found = true;
                                resolved = cache.GetNameMap()[name];
                                break;
                            }
                        }
                    } else {
                        foreach (string knownName in global::FontResolver.GetInstance().NameMap().Keys) {
                            if (name == knownName) {
                                found = true;
                                resolved = global::FontResolver.GetInstance().NameMap()[name];
                                break;
                            }
                        }
                    }
                    // Fallback builds the first 24 characters, a '-', and five random letters from
                    // codes 65 to 89 ('A' to 'Y'). For example, a 40-character name yields a
                    // 30-character result that differs on every call.
                    if (!found) {
                        string suffix = "";
                        int suffixLength = 5;
                        resolved = name.Substring(0, 24);
                        Random random = new Random();
                        for (int index = 0; index < suffixLength; index++) {
                            suffix += (char)random.Next(65, 90);
                        }
                        resolved += '-';
                        resolved += suffix;
                    }
                }
            } else {
                // Substitution chain: only the first matching test replaces resolved.
                if (resolved.Contains(PdfNamedAction.b("", key))) {
                    resolved = PdfNamedAction.b("", key);
                } else if (resolved.Contains(PdfNamedAction.b("", key))) {
                    resolved = PdfNamedAction.b("", key);
                } else if (resolved.Contains(PdfNamedAction.b("", key))) {
                    resolved = PdfNamedAction.b("", key);
                } else if (resolved.Contains(PdfNamedAction.b("", key))) {
                    resolved = PdfNamedAction.b("", key);
                } else if (resolved == PdfNamedAction.b("", key)) {
                    resolved = PdfNamedAction.b("", key);
                } else if (resolved.Contains(PdfNamedAction.b("", key))) {
                    resolved = PdfNamedAction.b("", key);
                }
                // Cuts at the first '-' or ',' and keeps the part before it, e.g. "Arial,Bold"
                // gives "Arial".
                if (resolved.Contains(PdfNamedAction.b("", key))) {
                    resolved = resolved.Split(new char[] { '-' })[0];
                } else if (resolved.Contains(PdfNamedAction.b("", key))) {
                    resolved = resolved.Split(new char[] { ',' })[0];
                }
                // The marker is stripped only while the current string is not already a
                // FontNameMap key, so exact keys survive unchanged.
                if (resolved.Contains(PdfNamedAction.b("", key)) && FontNameMap != null && !FontNameMap.ContainsKey(resolved)) {
                    resolved = resolved.Replace(PdfNamedAction.b("", key), "");
                }
                // Any exception during the map lookup is swallowed and resolved keeps its previous
                // value.
                try {
                    if (FontNameMap != null && FontNameMap.ContainsKey(resolved)) {
                        resolved = FontNameMap[resolved];
                    }
                } catch {
                }
            }
        }
        entry = new KeyValuePair<string, string>(name, resolved);
        defaultEntry = entry;
        return entry;
    }

    /// <summary>
    /// Returns true for an empty string; any character outside 0-9, a-f and A-F returns false at
    /// once.
    /// </summary>
    private bool IsHexString(string text) {
        for (int index = 0; index < text.Length; index++) {
            char ch = text[index];
            bool isDigit = ch >= '0' && ch <= '9';
            bool isLower = ch >= 'a' && ch <= 'f';
            bool isUpper = ch >= 'A' && ch <= 'F';
            if (!isDigit && !isLower && !isUpper) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Decodes hex pairs into characters after RemoveMarkers. A four-digit value above 255 becomes
    /// one character instead when the resources entry, after resolving an indirect reference, is a
    /// PdfName containing the checked marker and hasViewer is false. For example, "4E2D" then gives
    /// the single character U+4E2D.
    /// </summary>
    private string DecodeHexEscapes(string text) {
        int key = 10;
        string result = string.Empty;
        int width = 2;
        text = RemoveMarkers(text);
        if (text.Length == 4 && int.Parse(text, NumberStyles.HexNumber) > 255
            && resources.ContainsName(PdfNamedAction.b("", key)) && !hasViewer) {
            IEnabledState entry = resources.izy(PdfNamedAction.b("BdhaMC/9gQ", key));
            if ((object)entry is IndirectObjectEntry) {
                entry = ((object)entry as IndirectObjectEntry).GetOrCreateObject();
            }
            if ((object)entry is PdfName && ((object)entry as PdfName).Encoded().Contains(PdfNamedAction.b("", key))) {
                result += (char)int.Parse(text, NumberStyles.HexNumber);
                return result;
            }
        }
        // Each two digits become one character, e.g. "4142" gives "AB"; an odd trailing digit is
        // padded before parsing.
        while (text.Length > 0) {
            if (text.Length == 1) {
                text += PdfNamedAction.b("bR1MHennK9", key);
            }
            string pair = text.Substring(0, width);
            ushort code = (ushort)long.Parse(pair, NumberStyles.HexNumber);
            result += (char)code;
            text = text.Substring(width, text.Length - width);
        }
        return result;
    }

    /// <summary>
    /// Same pairwise decoding without the four-digit case or padding. The text after RemoveMarkers
    /// must have even length, or the final Substring throws.
    /// </summary>
    private string UnescapeHex(string text) {
        string result = string.Empty;
        int width = 2;
        text = RemoveMarkers(text);
        while (text.Length > 0) {
            string pair = text.Substring(0, width);
            result += (char)long.Parse(pair, NumberStyles.HexNumber);
            text = text.Substring(width, text.Length - width);
        }
        return result;
    }

    /// <summary>
    /// Collects the text between each '&lt;' and the next '&gt;', e.g. "&lt;a&gt;&lt;b&gt;" gives
    /// ["a", "b"]; it stops as soon as either bracket is missing.
    /// </summary>
    internal static List<string> SplitGenericArguments(string text) {
        List<string> arguments = new List<string>();
        string rest = text;
        while (true) {
            int open = rest.IndexOf('<');
            int close = rest.IndexOf('>');
            if (open < 0 || close < 0) {
                break;
            }
            string argument = rest.Substring(open + 1, close - 1 - open);
            arguments.Add(argument);
            rest = rest.Substring(close + 1, rest.Length - 1 - close);
        }
        return arguments;
    }

    /// <summary>
    /// Replaces escape sequences with decoded characters, searching forward from the last escape
    /// found. A backslash takes three octal digits; if none remains, a NUL with two digits is
    /// tried, and with neither the text is returned.
    /// </summary>
    private string DecodeOctalEscapes(string text) {
        int key = 4;
        string result = text;
        int position = -1;
        int length = 3;
        while (result.Contains(PdfNamedAction.b("", key)) || result.Contains(PdfNamedAction.b("", key))) {
            string digits = string.Empty;
            if (result.IndexOf('\\', position + 1) >= 0) {
                position = result.IndexOf('\\', position + 1);
            } else {
                position = result.IndexOf('\0', position + 1);
                if (position < 0) {
                    return result;
                }
                length = 2;
            }
            // Indices past the end clear the digits; any non-digit abandons this escape.
            for (int index = position + 1; index <= position + length; index++) {
                if (index >= result.Length) {
                    digits = string.Empty;
                    continue;
                }
                int digit;
                if (!int.TryParse(result[index].ToString(), out digit)) {
                    digits = string.Empty;
                    break;
                }
                if (digit > 8) {
                    continue;
                }
                digits += result[index];
            }
            if (digits != string.Empty) {
                ulong code = Convert.ToUInt64(digits, 8);
                string replacement;
                // Symbolic fonts take the octal value as a character code directly. Others map it
                // as a Windows-1252 byte, e.g. octal 222 = 146 = 0x92 gives a right single quote.
                // A value above 255 makes Convert.ToByte throw.
                if (IsSymbolic()) {
                    replacement = ((char)code).ToString();
                } else {
                    replacement = Encoding.GetEncoding(1252).GetString(new byte[] { Convert.ToByte(code) });
                }
                // Removes the escape character plus `length` following characters and inserts the
                // decoded character in their place.
                result = result.Remove(position, length + 1).Insert(position, replacement);
            }
        }
        return result;
    }

    /// <summary>
    /// Builds the output from decoded prefixes while `remaining` holds the text still to scan.
    /// </summary>
    private string DecodeEscapeSequences(string text, bool option) {
        int key = 5;
        string remaining = text;
        int position = 0;
        int length = 3;
        string result = string.Empty;
        // With no marker present, the input is returned unchanged.
        if (!remaining.Contains(PdfNamedAction.b("", key))) {
            result = remaining;
        }
        while (remaining.Contains(PdfNamedAction.b("", key))) {
            string digits = string.Empty;
            if (remaining.IndexOf(PdfNamedAction.b("", key), position) >= 0) {
                position = remaining.IndexOf(PdfNamedAction.b("", key), position);
                // When the character after a marker is a backslash, the text before it and that
                // backslash are emitted and both characters are consumed.
                if (remaining[position + 1] == '\\') {
                    result += remaining.Substring(0, position);
                    result += remaining.Substring(position + 1, 1);
                    remaining = remaining.Substring(position + 2, remaining.Length - position - 2);
                    position = 0;
                    if (string.IsNullOrEmpty(remaining)) {
                        return result;
                    }
                    if (remaining.IndexOf(PdfNamedAction.b("", key), position) < 0) {
                        result += remaining;
                        return result;
                    }
                    continue;
                }
            } else {
                // Without a marker, a NUL with a two-digit run is tried; with no NUL the rest is
                // appended and returned.
                position = remaining.IndexOf('\0', position + 1);
                if (position < 0) {
                    result += remaining;
                    return result;
                }
                length = 2;
            }
            for (int index = position + 1; index <= position + length; index++) {
                if (index >= remaining.Length) {
                    digits = string.Empty;
                    continue;
                }
                int digit;
                if (!int.TryParse(remaining[index].ToString(), out digit)) {
                    // Advancing position makes the next search start past this marker.
                    position++;
                    digits = string.Empty;
                    break;
                }
                // Digits 8 and 9 are skipped but still occupy a place in the digit window.
                if (digit >= 8) {
                    continue;
                }
                digits += remaining[index];
            }
            // For example, a marker followed by 101 gives octal 65, the character 'A'. The prefix
            // and that character are appended and scanning resumes after the digit window.
            if (digits != string.Empty) {
                ulong code = Convert.ToUInt64(digits, 8);
                string decoded = ((char)code).ToString();
                result += remaining.Substring(0, position);
                result += decoded;
                remaining = remaining.Substring(position + length + 1, remaining.Length - (position + length + 1));
                // The tail must be appended here because the loop ends once no marker remains.
                if (!remaining.Contains(PdfNamedAction.b("", key))) {
                    result += remaining;
                }
                position = 0;
            }
        }
        return result;
    }
}
