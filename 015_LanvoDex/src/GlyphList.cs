/*
 * Loads a glyph list from an embedded resource once, in the static constructor. It indexes each
 * entry three ways: by glyph name, by its first Unicode value and by its full hex code string. The
 * static lookup methods answer name-to-codes and code-to-names queries. MapCode and MapChar
 * combine these lookups with an EncodingBase to convert between encoding codes and Unicode values.
 * All tables are static, so every caller shares them.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
class GlyphList : IDisposable {
    /// <summary>
    /// Maps each name to its GlyphMapping. Names must be unique, because Add throws on a repeat,
    /// which would fail the type initializer.
    /// </summary>
    private static readonly Hashtable byName;
    /// <summary>
    /// These two tables are keyed by first code and by hex string. A value is a single GlyphMapping
    /// until a second entry shares the key; from then on it is an ArrayList of all such entries in
    /// file order.
    /// </summary>
    private static readonly Hashtable byFirstCode;
    private static readonly Hashtable byCodeHex;
    private static readonly GlyphList instance;
    ~GlyphList() {
        Dispose();
    }
    /// <summary>
    /// Clears the static tables shared by every caller, so any lookup afterwards finds nothing.
    /// </summary>
    public void Dispose() {
        byName.Clear();
        byFirstCode.Clear();
        byCodeHex.Clear();
    }
    static GlyphList() {
        GlyphMapping mapping;
        object existingByCode = default(object), existingByHex = default(object);
        byName = new Hashtable();
        byFirstCode = new Hashtable();
        byCodeHex = new Hashtable();
        instance = new GlyphList();
        string resourceName = LanvoDex.Actions.PdfNamedAction.b("", 12);
        Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
        try {
            StreamReader reader = new StreamReader(stream);
            try {
                while (!reader.EndOfStream) {
                    string line = reader.ReadLine();
                    mapping = new GlyphMapping(line);
                    byName.Add(mapping.Name(), mapping);
                    // When a second entry has the same key, the single stored mapping is replaced
                    // by a list holding it, and the new entry is appended. For example, lines
                    // named first and second that both start with 0041 end up as the list [first,
                    // second].
                    if (byFirstCode.ContainsKey(mapping.FirstCode())) {
                        existingByCode = byFirstCode[mapping.FirstCode()];
                        if (existingByCode is GlyphMapping) {
                            ArrayList codeList = new ArrayList();
                            codeList.Add(existingByCode);
                            byFirstCode[mapping.FirstCode()] = codeList;
                        }
                        ((IList)byFirstCode[mapping.FirstCode()]).Add(mapping);
                    } else {
                        byFirstCode.Add(mapping.FirstCode(), mapping);
                    }
                    if (byCodeHex.ContainsKey(mapping.CodeHex())) {
                        existingByHex = byCodeHex[mapping.CodeHex()];
                        if (existingByHex is GlyphMapping) {
                            ArrayList hexList = new ArrayList();
                            hexList.Add(existingByHex);
                            byCodeHex[mapping.CodeHex()] = hexList;
                        }
                        ((IList)byCodeHex[mapping.CodeHex()]).Add(mapping);
                    } else {
                        byCodeHex.Add(mapping.CodeHex(), mapping);
                    }
                }
            } finally {
                if (reader != null) {
                    ((IDisposable)reader).Dispose();
                }
            }
        } finally {
            if (stream != null) {
                ((IDisposable)stream).Dispose();
            }
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static GlyphList Instance() {
        return instance;
    }
    /// <summary>
    /// An unknown name returns a one-element array holding 0, so callers can read index 0 without a
    /// check.
    /// </summary>
    public static int[] GetCodes(string name) {
        if (byName.ContainsKey(name)) {
            return ((GlyphMapping)byName[name]).Codes();
        }
        int[] codes = new int[1];
        return codes;
    }
    /// <summary>
    /// Converts a code in the encoding to the first Unicode value of its glyph name. It yields 0
    /// when the name the encoding gives is not in the glyph list.
    /// </summary>
    public static int MapCode(int code, EncodingBase encoding) {
        return GetCodes(encoding.GetName(code))[0];
    }
    /// <summary>
    /// Tries, in file order, the names that share the character's first code. It returns the
    /// encoding's code for the first name whose code is not negative. GetCode returns 0 for names
    /// the encoding lacks, and 0 also passes that test.
    /// </summary>
    public static int MapChar(char ch, EncodingBase encoding) {
        string[] names = GetNamesByCode((int)ch);
        if (names.Length == 0) {
            return 0;
        }
        int code = 0;
        for (int i = 0; i < names.Length; ) {
            if ((code = encoding.GetCode(names[i++])) >= 0) {
                break;
            }
        }
        return code;
    }
    /// <summary>
    /// Returns every name whose first code equals code, or an empty array when there is none.
    /// GetNamesByAlias does the same, keyed on the exact hex string.
    /// </summary>
    public static string[] GetNamesByCode(int code) {
        object entry;
        if (byFirstCode.ContainsKey(code)) {
            entry = byFirstCode[code];
            if (!(entry is IList)) {
                return new string[1] {
                    ((GlyphMapping)entry).Name()
                };
            }
            IList list = (IList)entry;
            string[] names = new string[list.Count];
            for (int i = 0; i < list.Count; i++) {
                names[i] = ((GlyphMapping)list[i]).Name();
            }
            return names;
        }
        return new string[0];
    }
    public static string[] GetNamesByAlias(string codeHex) {
        object entry;
        if (byCodeHex.ContainsKey(codeHex)) {
            entry = byCodeHex[codeHex];
            if (!(entry is IList)) {
                return new string[1] {
                    ((GlyphMapping)entry).Name()
                };
            }
            IList list = (IList)entry;
            string[] names = new string[list.Count];
            for (int i = 0; i < list.Count; i++) {
                names[i] = ((GlyphMapping)list[i]).Name();
            }
            return names;
        }
        return new string[0];
    }
}
