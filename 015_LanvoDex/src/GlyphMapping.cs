/*
 * Holds one glyph list entry: a glyph name and a hex string of one or more four-digit Unicode
 * values. The entry is parsed from a "name;hex" line or given directly. The integer values are
 * parsed from the hex string on first request and cached.
 */
using System;
class GlyphMapping {
    private string name;
    private string codeHex;
    private int[] codes;
    public GlyphMapping(string line) {
        string[] parts;
        // A line must split into exactly two parts on ';', or ArgumentException is thrown. A fixed
        // substring is removed from the hex part before it is stored.
        parts = line.Split(new char[] { ';' });
        if (parts.Length != 2) {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        SetName(parts[0]);
        SetCodeHex(parts[1].Replace(LanvoDex.Actions.PdfNamedAction.b("", 9), ""));
    }
    public GlyphMapping(string glyphName, string hex) {
        SetName(glyphName);
        SetCodeHex(hex);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool HasMultipleCodes() {
        // True when the hex string is longer than one four-digit group.
        return CodeHex().Length > 4;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int[] Codes() {
        // Splits the hex string into four-digit groups, so "00410042" gives [0x41, 0x42]. Leftover
        // digits past a multiple of four are dropped. An empty string gives an empty array, which
        // makes FirstCode throw.
        int count;
        if (codes == null) {
            count = CodeHex().Length / 4;
            codes = new int[count];
            for (int i = 0; i < codes.Length; i++) {
                codes[i] = int.Parse(CodeHex().Substring(i * 4, 4), System.Globalization.NumberStyles.HexNumber);
            }
        }
        return codes;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Name() {
        return name;
    }
    private void SetName(string value) {
        name = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string CodeHex() {
        return codeHex;
    }
    private void SetCodeHex(string value) {
        codeHex = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int FirstCode() {
        return Codes()[0];
    }
    public override string ToString() {
        return string.Concat(new object[] {
            Name(),
            ';',
            CodeHex(),
            '(',
            (char)FirstCode(),
            ')'
        });
    }
}
