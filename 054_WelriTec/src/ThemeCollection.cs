/*
 * Resolves theme font references to concrete font names for a document. ResolveFontName and
 * ResolveFontNameWithHint check the reference's prefix and pick either FallbackFonts or FontInfos.
 * ResolveFromFontInfos then reads the slot for the requested script type and returns its Charset.
 * When that slot is blank, it falls back to a language-specific entry chosen through
 * LanguageFontNames, or else to the default slot. The collections are created lazily and
 * LanguageFontNames is filled on construction, so each accessor always returns a usable
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;

using WelriTec;
using WelriTec.Documents;

internal class ThemeCollection : OwnerHolder, IDisposable
{
    private Dictionary<String, ThemeEntry> _fontFaces = null;
    private Dictionary<String, ThemeItem> _fontInfos = null;
    private Dictionary<String, ThemeItem> _fallbackFonts = null;
    private Dictionary<String, Stream> _fontStreams = null;
    private Dictionary<short, String> _languageFontNames = null;

    public Dictionary<String, ThemeEntry> FontFaces
    {
        get
        {
            if (_fontFaces == null)
                _fontFaces = new Dictionary<String, ThemeEntry>();

            return _fontFaces;
        }
    }

    public Dictionary<String, ThemeItem> FontInfos
    {
        get
        {
            if (_fontInfos == null)
                _fontInfos = new Dictionary<String, ThemeItem>();

            return _fontInfos;
        }
    }

    public Dictionary<String, ThemeItem> FallbackFonts
    {
        get
        {
            if (_fallbackFonts == null)
                _fallbackFonts = new Dictionary<String, ThemeItem>();

            return _fallbackFonts;
        }
    }

    /// <summary>
    /// The setter accepts null; the next get then replaces it with a new empty dictionary.
    /// </summary>
    public Dictionary<String, Stream> FontStreams
    {
        get
        {
            if (_fontStreams == null)
                _fontStreams = new Dictionary<String, Stream>();

            return _fontStreams;
        }

        set
        {
            _fontStreams = value;
        }
    }

    public Dictionary<short, String> LanguageFontNames
    {
        get
        {
            if (_languageFontNames == null)
                _languageFontNames = new Dictionary<short, String>();

            return _languageFontNames;
        }
    }

    /// <summary>
    /// The language map is filled here, so every instance, clones included, starts with the same
    /// language entries.
    /// </summary>
    public ThemeCollection(Document document)
        : base(document)
    {
        InitLanguageFontNames();
    }

    /// <summary>
    /// FontFaces entries are cloned and FontInfos and FallbackFonts items are copied. FontStreams
    /// entries are added by reference, so the clone and the original hold the same Stream objects.
    /// LanguageFontNames is not copied but rebuilt by the constructor.
    /// </summary>
    internal ThemeCollection Clone()
    {
        ThemeCollection clone = new ThemeCollection(m_doc);

        foreach (KeyValuePair<String, ThemeEntry> entity in this.FontFaces)
        {
            clone.FontFaces.Add(entity.Key,entity.Value.Clone());
        }

        foreach (KeyValuePair<String, ThemeItem> entity in this.FontInfos)
        {
            clone.FontInfos.Add(entity.Key, entity.Value.Copy());
        }

        foreach (KeyValuePair<String, ThemeItem> entity in this.FallbackFonts)
        {
            clone.FallbackFonts.Add(entity.Key, entity.Value.Copy());
        }

        foreach (KeyValuePair<String, Stream> entity in this.FontStreams)
        {
            clone.FontStreams.Add(entity.Key, entity.Value);
        }

        return clone;
    }

    /// <summary>
    /// Cleared collections are set to null, so a later property access after disposal yields a new
    /// empty dictionary rather than throwing.
    /// </summary>
    public void Dispose()
    {
        if (_fontFaces != null)
        {
            _fontFaces.Clear();
            _fontFaces = null;
        }

        if (_fontInfos != null)
        {
            _fontInfos.Clear();
            _fontInfos = null;
        }

        if (_fallbackFonts != null)
        {
            _fallbackFonts.Clear();
            _fallbackFonts = null;
        }

        if (_languageFontNames != null)
        {
            _languageFontNames.Clear();
            _languageFontNames = null;
        }

        m_doc = null;
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so this may only run against an empty map: once
    /// from the constructor, and otherwise only through the Count check in GetFontNameByLanguage.
    /// </summary>
    private void InitLanguageFontNames()
    {
        LanguageFontNames.Add((short)1041, BookmarkStart.b("ЦЛξΥ╣▥⇞⃱",7));
        LanguageFontNames.Add((short)1042, BookmarkStart.b("ЦЛξΥ╠╶▅✚❘❴㇨㏠",7));
        LanguageFontNames.Add((short)1028, BookmarkStart.b("ЦЛξΥ┎╱┌■∙✚❘❴㇨㏠",7));
        LanguageFontNames.Add((short)2052, BookmarkStart.b("ЦЛΥ┎╱♘❸♲♿⇘",7));
        LanguageFontNames.Add((short)1025, BookmarkStart.b("ЦБЧσοхт╒╡┌■∙✚❘❴㇨㏠",7));
        LanguageFontNames.Add((short)1037, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)1054, BookmarkStart.b("ЦЛξΥ≍╤▅✧❘❴㇨㏠",7));
        LanguageFontNames.Add((short)1118, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)1139, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)1093, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)2117, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)1095, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)1107, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)1099, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)1116, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)1144, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)1105, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)2129, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)2144, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)1098, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)1097, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)1114, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)1096, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)1100, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)1108, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)1104, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)2128, BookmarkStart.b("",7));
        LanguageFontNames.Add((short)1079, BookmarkStart.b("",7));
    }

    public String ResolveFontName(String per)
    {
        return ResolveFontNameWithHint(per, FontTypeHint.Default);
    }

    /// <summary>
    /// Returns String.Empty when the name is blank or has neither accepted prefix. It also returns
    /// String.Empty when the document has no theme font language or themes, or when the remaining
    /// key matches no known slot. A null name is not accepted, because Trim is called on it
    /// directly.
    /// </summary>
    public String ResolveFontNameWithHint(String per, FontTypeHint type)
    {
        bool isFallback = false;

        String prefix = String.Empty, key;

        Dictionary<String, ThemeItem> switchedFonts = null;

        if (per.Trim().Length == 0)
            return String.Empty;

        if (!per.StartsWith(BookmarkStart.b("ϱϽϾϻϿϫ◂◑◔◖◡",9)) &&
            !per.StartsWith(BookmarkStart.b("s∂∀t∃",9)))
            return String.Empty;

        if (Document.ThemeFontLanguage == null || Document.Themes == null)
            return String.Empty;

        // The prefix decides which table is searched: fallback references use FallbackFonts, the
        // others use FontInfos.
        isFallback = per.StartsWith(BookmarkStart.b("",9));

        if (isFallback)
        {
            prefix = BookmarkStart.b("",9);
            switchedFonts = FallbackFonts;
        }
        else
        {
            prefix = BookmarkStart.b("",9);
            switchedFonts = FontInfos;
        }

        // Replace removes every occurrence of the prefix, not only the leading one.
        key = per.Replace(prefix, String.Empty);

        // An explicit hint overrides whatever slot the key names.
        if (type != FontTypeHint.Default)
            return ResolveFromFontInfos(type, switchedFonts);

        if (key == BookmarkStart.b("s∂∀t∃∺",9) || key == BookmarkStart.b("",9))
        {
            return ResolveFromFontInfos(FontTypeHint.Default, switchedFonts);
        }
        else if (key == BookmarkStart.b("",9))
        {
            return ResolveFromFontInfos(FontTypeHint.EastAsia, switchedFonts);
        }
        else if (key == BookmarkStart.b("",9))
        {
            return ResolveFromFontInfos(FontTypeHint.ComplexScript, switchedFonts);
        }

        return String.Empty;
    }

    /// <summary>
    /// Each case sets both the slot key and the language, so the initial 1033 is always
    /// overwritten. The indexer throws KeyNotFoundException if the chosen slot is absent from the
    /// table. For example, with EastAsia, a blank slot and EastAsiaLanguage 1041, the entry for
    /// 1041 is read from LanguageFontNames. That name's item is used if the table contains it,
    /// otherwise the default slot's item. The returned Charset can still be blank.
    /// </summary>
    internal String ResolveFromFontInfos(FontTypeHint type, Dictionary<String, ThemeItem> switchedFonts)
    {
        String temp = String.Empty;
        short lan = 1033;
        ThemeItem fs;

        switch (type)
        {
            case FontTypeHint.EastAsia:

                temp = BookmarkStart.b("ϱϽπΆρ⃈⇞",9);
                lan = Document.ThemeFontLanguage.EastAsiaLanguage;
                break;

            case FontTypeHint.ComplexScript:

                temp = BookmarkStart.b("ϱϽϾ┹∽ƌƾ",9);
                lan = Document.ThemeFontLanguage.BidiLanguage;
                break;

            default:

                temp = BookmarkStart.b("s∂∀t∁α∷",9);
                lan = Document.ThemeFontLanguage.DefaultLanguage;
                break;
        }

        fs = switchedFonts[temp];

        // A Charset made only of whitespace counts as empty here. A null Charset throws, because
        // CharsetLength trims it.
        if (fs.CharsetLength == 0)
        {
            temp = GetFontNameByLanguage(lan);

            if (switchedFonts.ContainsKey(temp))
                fs = switchedFonts[temp];
            else
                fs = switchedFonts[BookmarkStart.b("s∂∀t∁α∷",9)];
        }

        return fs.Charset;
    }

    /// <summary>
    /// The map is refilled when it is empty, which happens after Dispose. A language with no entry
    /// yields String.Empty, which the caller then looks up as a key like any other.
    /// </summary>
    private String GetFontNameByLanguage(short lan)
    {
        if (LanguageFontNames.Count == 0)
            InitLanguageFontNames();

        if (LanguageFontNames.ContainsKey(lan))
            return LanguageFontNames[lan];

        return String.Empty;
    }
}

/// <summary>
/// Holds one theme font slot. The resolver returns Charset as the font name, and CharsetLength
/// decides whether the slot counts as filled.
/// </summary>
internal class ThemeItem
{
    private String _name = null;
    private ImageCompression _familyKind;
    private String _altName = null;
    private String _charset = null;

    public String Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public ImageCompression FamilyKind
    {
        get { return _familyKind; }
        set { _familyKind = value; }
    }

    public String AltName
    {
        get { return _altName; }
        set { _altName = value; }
    }

    public String Charset
    {
        get { return _charset; }
        set { _charset = value; }
    }

    /// <summary>
    /// Whitespace is trimmed before measuring. This throws while Charset is still its initial null.
    /// </summary>
    public int CharsetLength
    {
        get
        {
            return Charset.Trim().Length;
        }
    }

    /// <summary>
    /// A shallow memberwise copy; its string fields are immutable, so later assignments on the copy
    /// do not affect the original.
    /// </summary>
    internal ThemeItem Copy()
    {
        return (ThemeItem)this.MemberwiseClone();
    }
}
