/*
 * Turns input text into one string of bar and space patterns by way of Decode, Transform,
 * EncodeDefault and Encode. Transform first rewrites the text. It either drops parentheses, or,
 * depending on Orientation, removes a fixed string or regroups parenthesised numeric identifiers.
 * It then turns every 'f' into 'Ê' (char 202), which Encode treats as a separator marker. Encode
 * builds a string whose chars are symbol indices: a start symbol, an optional 102, the data in
 * code sets 0, 1 and 2, an optional check symbol and a stop symbol 106. Each index is then looked
 * up in the static patterns table, and a trailer string is appended. The static constructor builds
 * the shared patterns table and identifier table once, before any instance is used.
 */
using System;
using System.Collections;
using System.Text;
using GaldeVik.WebUI;

/// <summary>
/// Shares its state with EncoderBase: Orientation, Theme, Source and the single-letter helpers come
/// from the base, and the constructor hands the control to the base.
/// </summary>
internal class BarcodeEncoder6 : EncoderBase {
    /// <summary>
    /// When true, Encode writes symbol 102 ('f') straight after the start symbol in both of its
    /// encoding paths.
    /// </summary>
    private bool useFnc1;
    /// <summary>
    /// Pattern strings indexed by symbol value. The static constructor fills 107 entries, so every
    /// symbol that Encode emits must be in the range 0 to 106.
    /// </summary>
    private static string[] patterns;
    /// <summary>
    /// Set of identifier strings used as keys only. ParseApplicationIdentifiers appends no 'f'
    /// separator after the data of an identifier found here.
    /// </summary>
    private static Hashtable applicationIdentifiers;

    internal BarcodeEncoder6(BarcodeControl control) : base(control) {
        // Enables the symbol-102 prefix for every instance built through this constructor.
        useFnc1 = true;
    }

    /// <summary>
    /// Returns the full pattern string from Encode, not decoded text. It takes the
    /// Orientation-driven path of Transform and never the parenthesis-stripping path.
    /// </summary>
    internal override string Decode(string data) {
        return Transform(data, false);
    }

    /// <summary>
    /// Always asks for code set 2. Encode keeps that set only if the text is all digits and 'Ê'
    /// markers; otherwise it switches between sets as it goes.
    /// </summary>
    private string EncodeDefault(string text) {
        return Encode(text, 2);
    }

    /// <summary>
    /// Has two modes. With parseParentheses, each '(' becomes 'È' and each ')' is dropped;
    /// Orientation is ignored and no 'f' replacement is made. Without it, Orientation picks a
    /// rewrite, and every 'f' then becomes the 'Ê' marker before encoding.
    /// </summary>
    internal string Transform(string text, bool parseParentheses) {
        int key = 13;
        if (parseParentheses) {
            // Builds the rewritten text by repeated concatenation. Example: "(01)23" becomes
            // "È0123".
            string symbols = "";
            for (int index = 0; index < text.Length; index++) {
                if (text[index] == '(') {
                    symbols = string.Concat(symbols, 'È');
                } else if (text[index] != ')') {
                    symbols = string.Concat(symbols, text[index]);
                }
            }
            // Receives the unmodified text, parentheses included, before the rewritten copy is
            // encoded.
            ᜇ(text);
            return EncodeDefault(symbols);
        }
        // Also receives the original text, before any Orientation-driven rewrite below changes it.
        ᜇ(text);
        // Orientation values other than the two handled cases leave the text unchanged apart from
        // the 'f' replacement.
        Checksummer mode = Orientation;
        switch (mode) {
        case Checksummer.ᜁ:
            // Removes every occurrence of a fixed decoded string from the text.
            text = text.Replace(BarCodeHtmlHelper.DecodeString("ुई", key), "").Replace(BarCodeHtmlHelper.DecodeString("ुई", key), "");
            break;
        case Checksummer.ᜂ:
            // On malformed identifiers this returns the text unchanged, so the 'f' replacement
            // below still runs on the original input.
            text = ParseApplicationIdentifiers(text);
            break;
        }
        // Converts the 'f' separators added by ParseApplicationIdentifiers into char 202, the
        // value Encode and IsValidForCodeSet check for. Any literal 'f' already in the input is
        // converted the same way.
        text = text.Replace('f', 'Ê');
        return EncodeDefault(text);
    }

    /// <summary>
    /// Runs in two passes. The first splits the text into plain runs and parenthesised identifiers,
    /// and wraps each identifier in a decoded delimiter. The second emits each identifier's digits,
    /// then its following value if that value is all digits, then an 'f' separator unless the value
    /// is last or the identifier is in applicationIdentifiers. Example: "(01)123(10)AB" yields
    /// "01123", then 'f' if "01" is not in the table, then "10AB".
    /// </summary>
    private static string ParseApplicationIdentifiers(string text) {
        int key = 10;
        ArrayList parts = new ArrayList();
        StringBuilder current = new StringBuilder();
        int index = 0;
        while (index < text.Length) {
            char ch = text[index];
            // Characters outside parentheses gather into the current plain run until the next '('
            // ends it.
            if (ch != '(') {
                current.Append(ch);
                index++;
                continue;
            }
            StringBuilder identifier = new StringBuilder();
            bool closed = false;
            // Skips the '(' and collects characters up to the matching ')'. Nested parentheses are
            // not recognised.
            index++;
            while (index < text.Length) {
                char inner = text[index];
                if (inner == ')') {
                    closed = true;
                    break;
                }
                identifier.Append(inner);
                index++;
            }
            // A missing ')', an empty identifier or a non-digit identifier stops all parsing, and
            // the input comes back as it was.
            if (!closed) {
                return text;
            }
            if (identifier.Length <= 0) {
                return text;
            }
            if (!IsAllDigits(identifier.ToString())) {
                return text;
            }
            // Closes the plain run gathered so far, so that runs and identifiers stay in input
            // order in parts.
            if (current.Length > 0) {
                parts.Add(current.ToString());
                current = new StringBuilder();
            }
            parts.Add(string.Concat(BarCodeHtmlHelper.DecodeString("ुउ", key), identifier, BarCodeHtmlHelper.DecodeString("ुउ", key)));
            // Steps past the ')' that ended the inner loop.
            index++;
        }
        if (current.Length > 0) {
            parts.Add(current.ToString());
        }
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < parts.Count; i++) {
            string part = parts[i] as string;
            // Only delimiter-wrapped entries are treated as identifiers; plain runs are copied
            // through unchanged.
            if (part == null || !part.StartsWith(BarCodeHtmlHelper.DecodeString("ुउ", key)) || !part.EndsWith(BarCodeHtmlHelper.DecodeString("ुउ", key))) {
                result.Append(part);
                continue;
            }
            // Strips the first and last character to recover the identifier digits.
            string identifierText = part.Substring(1, part.Length - 2);
            if (!IsAllDigits(identifierText)) {
                result.Append(part);
                continue;
            }
            result.Append(identifierText);
            // Looks ahead to the entry that follows the identifier, which is taken as its value.
            i++;
            if (i >= parts.Count) {
                continue;
            }
            string value = parts[i] as string;
            // A non-digit value is not consumed. Stepping back lets the next iteration append it
            // as an ordinary entry, and no separator follows.
            if (!IsAllDigits(value)) {
                i--;
                continue;
            }
            result.Append(value);
            // The last value gets no separator, since nothing follows it.
            if (i >= parts.Count - 1) {
                continue;
            }
            if (!applicationIdentifiers.ContainsKey(identifierText)) {
                result.Append('f');
            }
        }
        return result.ToString();
    }

    /// <summary>
    /// Runs once per type, before first use, so every instance shares the same tables. All entries
    /// are decoded with key 13.
    /// </summary>
    static BarcodeEncoder6() {
        int key = 13;
        patterns = new string[] {
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key),
            BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key), BarCodeHtmlHelper.DecodeString("राि", key)
        };
        // Local list of identifier strings whose only use is filling applicationIdentifiers below.
        string[] identifiers = new string[] {
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key),
            BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key), BarCodeHtmlHelper.DecodeString("ठिि", key)
        };
        applicationIdentifiers = new Hashtable();
        foreach (string identifier in identifiers) {
            // The stored value 1 is never read here; only ContainsKey is used. Hashtable.Add
            // throws ArgumentException if a key is already present.
            applicationIdentifiers.Add(identifier, 1);
        }
    }

    /// <summary>
    /// Maps a character to a code set 0 value. Control chars 0 to 31 add 64 (tab 9 becomes 73).
    /// Chars from '`' (96) upward pass through unchanged, so separator values such as 202 keep
    /// their own value. Chars from 32 to 95 subtract 32 ('A' 65 becomes 33).
    /// </summary>
    private int ToCodeAValue(char ch) {
        if (ch <= 31) {
            return ch + 64;
        }
        if (ch >= '`') {
            return ch;
        }
        return ch - 32;
    }

    /// <summary>
    /// Maps a character to a code set 1 value. Chars 32 to 127 subtract 32 ('a' 97 becomes 65).
    /// Control chars and chars of 128 or more pass through unchanged.
    /// </summary>
    private int ToCodeBValue(char ch) {
        if (ch <= 31) {
            return ch;
        }
        if (ch >= 128) {
            return ch;
        }
        return ch - 32;
    }

    /// <summary>
    /// codeSet picks code set 0, 1 or 2 (start symbols 'g', 'h' and 'i', that is 103 to 105). Any
    /// other value lets the text choose. Output chars are symbol indices, not text, so every one of
    /// them must stay below 107 for the patterns lookup at the end. The DecodeString calls here use
    /// key 19.
    /// </summary>
    private string Encode(string text, int codeSet) {
        int key = 19;
        string symbols = "";
        int current = codeSet;
        int value;
        // The fixed-set path is taken only when the requested set can hold the whole text.
        // Otherwise the mixed path below starts in the requested set and switches as needed.
        if (codeSet < 3 && codeSet > -1 && IsValidForCodeSet(text, codeSet)) {
            if (current == 0) {
                symbols = string.Concat(symbols, 'g');
            } else if (current == 1) {
                symbols = string.Concat(symbols, 'h');
            } else if (current == 2) {
                symbols = string.Concat(symbols, 'i');
            }
            if (useFnc1) {
                symbols = string.Concat(symbols, 'f');
            }
            for (int index = 0; index < text.Length; index++) {
                if (current == 2) {
                    // Code set 2 needs digit pairs. A lone final digit is preceded by 'e' (101)
                    // and written as a code set 0 value.
                    if (index >= text.Length - 1) {
                        symbols = string.Concat(symbols, 'e');
                        current = 0;
                        value = ToCodeAValue(text[index]);
                        symbols = string.Concat(symbols, (char)value);
                    } else if (text[index] == 202) {
                        symbols = string.Concat(symbols, 'f');
                    } else if (text[index + 1] == 202) {
                        symbols = string.Concat(symbols, 'e');
                        value = ToCodeAValue(text[index]);
                        symbols = string.Concat(symbols, (char)value);
                        symbols = string.Concat(symbols, 'e');
                        symbols = string.Concat(symbols, 'f');
                    } else {
                        // Packs two ASCII digits into one symbol. For "47", 10 * (52 - 48) + 55 -
                        // 48 = 47. index++ together with the loop increment then skips both
                        // digits.
                        value = 10 * (text[index] - 48) + text[index + 1] - 48;
                        symbols = string.Concat(symbols, (char)value);
                        index++;
                    }
                } else if (current == 1) {
                    value = ToCodeBValue(text[index]);
                    symbols = string.Concat(symbols, (char)value);
                } else {
                    value = ToCodeAValue(text[index]);
                    symbols = string.Concat(symbols, (char)value);
                }
            }
        } else {
            // Auto-selection order: a control first char picks set 0; all digits picks set 2; more
            // than four chars with four leading digits picks set 2; anything else picks set 1. An
            // empty text makes text[0] throw.
            if (codeSet < 0 || codeSet > 2) {
                if (text[0] <= 31) {
                    current = 0;
                } else if (IsAllDigits(text)) {
                    current = 2;
                } else if (text.Length > 4 && IsAllDigits(text.Substring(0, 4))) {
                    current = 2;
                } else {
                    current = 1;
                }
            }
            if (current == 0) {
                symbols = string.Concat(symbols, 'g');
            } else if (current == 1) {
                symbols = string.Concat(symbols, 'h');
            } else if (current == 2) {
                symbols = string.Concat(symbols, 'i');
            }
            if (useFnc1) {
                symbols = string.Concat(symbols, 'f');
            }
            // Mixed encoding. Example: "AB12345" with codeSet -1 starts in set 1 and writes 'A'
            // and 'B'. At '1', four digits lie ahead with more after them, so 'c' (99) switches to
            // set 2 and the pairs 12 and 34 follow. The last '5' has no partner, so 'd' (100)
            // switches back to set 1 and writes 21.
            int index = 0;
            while (index < text.Length) {
                // Switches into set 2 only for four digits with at least one more char after them.
                // Once in set 2, any two digits are enough to stay.
                bool digitPair = index < text.Length - 4 && IsAllDigits(text.Substring(index, 4));
                if (!digitPair && current == 2 && index < text.Length - 1) {
                    digitPair = IsAllDigits(text.Substring(index, 2));
                }
                if (digitPair) {
                    if (current != 2) {
                        symbols = string.Concat(symbols, 'c');
                        current = 2;
                    }
                    value = 10 * (text[index] - 48) + text[index + 1] - 48;
                    symbols = string.Concat(symbols, (char)value);
                    index++;
                } else if (text[index] < 31 || (current == 0 && text[index] > ' ' && text[index] < '`')) {
                    if (current != 0) {
                        symbols = string.Concat(symbols, 'e');
                        current = 0;
                    }
                    value = ToCodeAValue(text[index]);
                    symbols = string.Concat(symbols, (char)value);
                } else if (text[index] > 31 && text[index] < 127) {
                    if (current != 1) {
                        symbols = string.Concat(symbols, 'd');
                        current = 1;
                    }
                    value = ToCodeBValue(text[index]);
                    symbols = string.Concat(symbols, (char)value);
                }
                index++;
            }
        }
        char checkSymbol = '\0';
        // Under Theme value ᜂ, this throws BarcodeEncodingException whenever
        // CheckDigitCalculator.ᜀ accepts the symbology.
        if (Theme == TokenKind.ᜂ && CheckDigitCalculator.ᜀ(Source.Symbology)) {
            throw new BarcodeEncodingException(string.Format(BarCodeHtmlHelper.DecodeString("पे", key), Source.Symbology));
        }
        // Theme values ᜀ and ᜁ require a check symbol from CheckDigitCalculator, computed over the
        // symbol string built so far, start and 102 included. Only the first char of the returned
        // text is used, and its absence throws BarcodeEncodingException.
        if (Theme == TokenKind.ᜀ || Theme == TokenKind.ᜁ) {
            EncodedSegment segment = new CheckDigitCalculator().ᜁ(Source.Symbology, symbols);
            if (segment != null) {
                string checkText = segment.ᜀ();
                if (checkText != null) {
                    ᜆ(checkText);
                    checkSymbol = checkText[0];
                }
            }
            if (checkSymbol == 0) {
                throw new BarcodeEncodingException(string.Format(BarCodeHtmlHelper.DecodeString("पे", key), Source.Symbology));
            }
        }
        if (checkSymbol != 0) {
            symbols = string.Concat(symbols, checkSymbol);
        }
        // The stop symbol 106 follows the optional check symbol.
        symbols = string.Concat(symbols, 'j');
        StringBuilder result = new StringBuilder();
        string encoded = symbols;
        // Each char is used as an array index, so a value of 107 or more throws
        // IndexOutOfRangeException.
        for (int i = 0; i < encoded.Length; i++) {
            char symbol = encoded[i];
            result.Append(patterns[symbol]);
        }
        // Appends a fixed decoded trailer after the stop symbol's pattern.
        result.Append(BarCodeHtmlHelper.DecodeString("पीय", key));
        return result.ToString();
    }

    /// <summary>
    /// Uses char.IsDigit and returns true for an empty string. Callers rely on the empty case, for
    /// example when a plain run or value is empty.
    /// </summary>
    private static bool IsAllDigits(string text) {
        string value = text;
        for (int i = 0; i < value.Length; i++) {
            char ch = value[i];
            if (!char.IsDigit(ch)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Like IsAllDigits, but also accepts the allowed char; also true for an empty string.
    /// </summary>
    private static bool IsDigitsOr(string text, char allowed) {
        string value = text;
        for (int i = 0; i < value.Length; i++) {
            char ch = value[i];
            if (ch == allowed) {
                continue;
            }
            if (!char.IsDigit(ch)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Checks whether every char can be written in one code set, with the 202 marker always
    /// allowed. Set 0 accepts chars up to '_' (95), set 1 accepts 31 to 127, and set 2 accepts
    /// digits and 'Ê'. Any other codeSet value returns true, but Encode only calls this with 0 to
    /// 2.
    /// </summary>
    private bool IsValidForCodeSet(string text, int codeSet) {
        bool valid = true;
        switch (codeSet) {
        case 0:
            foreach (char ch in text) {
                if (ch == 202) {
                    continue;
                }
                if (ch > '_') {
                    return false;
                }
            }
            break;
        case 1:
            foreach (char ch in text) {
                if (ch == 202) {
                    continue;
                }
                if (ch < 31 || ch > 127) {
                    return false;
                }
            }
            break;
        case 2:
            valid = IsDigitsOr(text, 'Ê');
            break;
        }
        return valid;
    }
}
