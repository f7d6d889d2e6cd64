/*
 * Keeps a two-way map between character codes and glyph names for one encoding, backed by two
 * hashtables that every mapping call writes together. Mappings are added by integer code or by an
 * octal string, and GetName and GetCode read them back with fallbacks for unknown keys. The text
 * methods hand each character to GlyphList, which uses these lookups to convert between Unicode
 * values and codes in this encoding.
 */
using System;
class EncodingBase {
    protected const int UndefinedCode = 0;
    public const string NotDefGlyphName = ".notdef";
    /// <summary>
    /// Code-to-name and name-to-code tables. Both AddMapping and SetMapping write both tables, and
    /// CopyFrom replaces both with clones.
    /// </summary>
    protected System.Collections.Hashtable CodeToName;
    protected System.Collections.Hashtable NameToCode;
    private bool locked;
    public EncodingBase() : this(false) {
    }
    public EncodingBase(bool isLocked) {
        CodeToName = new System.Collections.Hashtable();
        NameToCode = new System.Collections.Hashtable();
    }
    /// <summary>
    /// Gives this object its own copies of the source's tables, so mappings added later to either
    /// object do not show up in the other.
    /// </summary>
    public EncodingBase(EncodingBase source) {
        CopyFrom(source);
    }
    /// <summary>
    /// Reads the string as base 8, so "101" gives 65. A digit 8 or 9 throws FormatException.
    /// </summary>
    public static int ParseOctal(string value) {
        return Convert.ToInt32(value, 8);
    }
    public void CopyFrom(EncodingBase source) {
        CodeToName = (System.Collections.Hashtable)source.CodeToName.Clone();
        NameToCode = (System.Collections.Hashtable)source.NameToCode.Clone();
    }
    public bool HasName(string name) {
        return NameToCode.ContainsKey(name);
    }
    public bool HasCode(int code) {
        return CodeToName.ContainsKey(code);
    }
    public virtual string[] GetNames() {
        System.Collections.ArrayList names = new System.Collections.ArrayList();
        foreach (string name in NameToCode.Keys) {
            names.Add(name);
        }
        return (string[])names.ToArray(typeof(string));
    }
    /// <summary>
    /// An unknown code returns a fixed fallback value from PdfNamedAction instead of null.
    /// </summary>
    public virtual string GetName(int code) {
        object name = null;
        if (CodeToName.ContainsKey(code)) {
            name = CodeToName[code];
        }
        if (name != null) {
            return (string)name;
        } else {
            return LanvoDex.Actions.PdfNamedAction.b("", 4);
        }
    }
    /// <summary>
    /// A name with no mapping returns 0, so 0 also stands for a missing name.
    /// </summary>
    public virtual int GetCode(string name) {
        object code = NameToCode[name];
        if (code == null) {
            return 0;
        }
        return (int)code;
    }
    /// <summary>
    /// Parses octalCode in base 8, so "101" is stored as code 65. One fixed sentinel string from
    /// PdfNamedAction is skipped instead of parsed.
    /// </summary>
    public void AddMapping(string octalCode, string name) {
        if (!locked && octalCode != LanvoDex.Actions.PdfNamedAction.b("", 7)) {
            int code = Convert.ToInt32(octalCode, 8);
            AddMapping(code, name);
        }
    }
    /// <summary>
    /// Overwrites one entry in each direction but leaves the old partner entry in place. For
    /// example, adding 65 to "A" and then 66 to "A" keeps 65 mapped to "A" in CodeToName, while
    /// NameToCode holds "A" to 66.
    /// </summary>
    public void AddMapping(int code, string name) {
        if (!locked) {
            CodeToName[code] = name;
            NameToCode[name] = code;
        }
    }
    public void SetMapping(string octalCode, string name) {
        if (!locked && octalCode != LanvoDex.Actions.PdfNamedAction.b("", 15)) {
            int code = Convert.ToInt32(octalCode, 8);
            this.SetMapping(code, name);
        }
    }
    public void SetMapping(int code, string name) {
        if (!locked) {
            if (CodeToName.ContainsKey(code)) {
                CodeToName.Remove(code);
            }
            CodeToName[code] = name;
            NameToCode[name] = code;
        }
    }
    /// <summary>
    /// Turns each Unicode character into this encoding's code through TranslateChar2 and
    /// GlyphList.MapChar. A character with no glyph name becomes char 0, so the output always has
    /// the input's length.
    /// </summary>
    public virtual string EncodeText(string text) {
        string result = string.Empty;
        for (int i = 0; i < text.Length; i++) {
            char ch = text[i];
            int code = TranslateChar2(ch);
            result = string.Concat(result, (char)code);
        }
        return result;
    }
    /// <summary>
    /// Goes the other way, from codes in this encoding to Unicode values. Each code becomes a glyph
    /// name and then the first code point GlyphList lists for that name. For example, code 0x80
    /// mapped to a name listed as 20AC becomes U+20AC.
    /// </summary>
    public virtual string TranslateText(string text, bool flag) {
        string result = string.Empty;
        for (int i = 0; i < text.Length; i++) {
            char ch = text[i];
            int code = this.TranslateChar(ch);
            result = string.Concat(result, (char)code);
        }
        return result;
    }
    public virtual char TranslateChar2(char ch) {
        return (char)GlyphList.MapChar(ch, this);
    }
    public virtual char TranslateChar(char ch) {
        return (char)GlyphList.MapCode((int)ch, this);
    }
}
