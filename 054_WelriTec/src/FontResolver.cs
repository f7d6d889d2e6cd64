using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;

/// <summary>
/// Resolves a theme font reference to a typeface name, using two tables of font faces (one for East
/// Asian references, one for Latin) and a table that maps Windows locale identifiers to font keys.
/// </summary>
internal class FontResolver : OwnerHolder, IDisposable
{
    #region Fields
    private Dictionary<string, FontEntry> fontEntries;
    private Dictionary<string, FontFace> latinFonts;
    private Dictionary<string, FontFace> eastAsiaFonts;
    private Dictionary<string, Stream> fontStreams;
    private Dictionary<short, string> localeNames;

    #endregion

    #region Propeties

    /// <summary>
    /// The getter creates an empty dictionary on first use, so it never returns null, even after
    /// Dispose has set the field to null.
    /// </summary>
    public Dictionary<string, FontEntry> FontEntries
    {
        get { return fontEntries ?? (fontEntries = new Dictionary<string, FontEntry>()); }
    }
    public Dictionary<string, FontFace> LatinFonts
    {
        get { return latinFonts ?? (latinFonts = new Dictionary<string, FontFace>()); }
    }
    public Dictionary<string, FontFace> EastAsiaFonts
    {
        get { return eastAsiaFonts ?? (eastAsiaFonts = new Dictionary<string, FontFace>()); }
    }
    /// <summary>
    /// Assigning null is allowed; the next read then creates a new empty dictionary.
    /// </summary>
    public Dictionary<string, Stream> FontStreams
    {
        get { return fontStreams ?? (fontStreams = new Dictionary<string, Stream>()); }
        set { fontStreams = value; }
    }
    public Dictionary<short, string> LocaleNames
    {
        get
        {
            return localeNames ?? (localeNames = new Dictionary<short, string>());
        }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// The locale table is filled here, before any lookup can run.
    /// </summary>
    public FontResolver(Document owner)
        : base(owner)
    {
        InitializeLocaleNames();
    }
    #endregion

    #region Methods

    /// <summary>
    /// Font entries and faces are copied with their own Clone calls, but each Stream is added as
    /// the same reference, so the copy and the original share those stream objects. The copy
    /// rebuilds its locale table in its constructor rather than copying this one.
    /// </summary>
    internal FontResolver Clone()
    {
        FontResolver copy = new FontResolver(m_doc);

        foreach (KeyValuePair<string, FontEntry> entry in FontEntries)
        {
            copy.FontEntries.Add(entry.Key, entry.Value.Clone());
        }
        foreach (KeyValuePair<string, FontFace> font in LatinFonts)
        {
            copy.LatinFonts.Add(font.Key, font.Value.Clone());
        }
        foreach (KeyValuePair<string, FontFace> font in EastAsiaFonts)
        {
            copy.EastAsiaFonts.Add(font.Key, font.Value.Clone());
        }
        foreach (var item in FontStreams)
        {
            copy.FontStreams.Add(item.Key, item.Value);
        }
        return copy;
    }

    #endregion

    #region IDisposable Members
    /// <summary>
    /// Clears and drops the entry, face and locale tables and the document reference. The stream
    /// table is left untouched, and no stream is closed here.
    /// </summary>
    public void Dispose()
    {
        if (fontEntries != null)
            fontEntries.Clear();
        if (m_doc != null)
            m_doc = null;
        if (latinFonts != null)
            latinFonts.Clear();
        if (eastAsiaFonts != null)
            eastAsiaFonts.Clear();
        if (localeNames != null)
            localeNames.Clear();
        fontEntries = null;
        latinFonts = null;
        eastAsiaFonts = null;
        localeNames = null;
    }

    #endregion
    /// <summary>
    /// Uses Add, so running this while the table already holds any of these identifiers throws
    /// ArgumentException; GetLocaleName therefore calls it only when the table is empty.
    /// </summary>
    private void InitializeLocaleNames()
    {
        LocaleNames.Add(1041, WelriTec.BookmarkStart.b("", 19)); //Japanese
        LocaleNames.Add(1042, WelriTec.BookmarkStart.b("", 19)); //Korean
        LocaleNames.Add(1028, WelriTec.BookmarkStart.b("", 19)); //Traditional Chinese
        LocaleNames.Add(2052, WelriTec.BookmarkStart.b("", 19)); //Simplified Chinese
        LocaleNames.Add(1025, WelriTec.BookmarkStart.b("", 19)); //Arabic
        LocaleNames.Add(1037, WelriTec.BookmarkStart.b("", 19)); //Hebrew
        LocaleNames.Add(1054, WelriTec.BookmarkStart.b("", 19)); //Thai 
        LocaleNames.Add(1118, WelriTec.BookmarkStart.b("", 19)); //Amharic - Ethiopia
        LocaleNames.Add(1139, WelriTec.BookmarkStart.b("", 19)); //Tigrinya (Ethiopia)
        LocaleNames.Add(1093, WelriTec.BookmarkStart.b("", 19)); //Bangla (India)
        LocaleNames.Add(2117, WelriTec.BookmarkStart.b("", 19)); //Bangla (Bangladesh)
        LocaleNames.Add(1095, WelriTec.BookmarkStart.b("", 19)); //Gujarati
        LocaleNames.Add(1107, WelriTec.BookmarkStart.b("", 19)); //Khmer
        LocaleNames.Add(1099, WelriTec.BookmarkStart.b("", 19)); //Kannada
        LocaleNames.Add(1116, WelriTec.BookmarkStart.b("", 19)); //Cherokee
        LocaleNames.Add(1144, WelriTec.BookmarkStart.b("", 19)); //Yi
        LocaleNames.Add(1105, WelriTec.BookmarkStart.b("", 19)); //Tibetan 
        LocaleNames.Add(2129, WelriTec.BookmarkStart.b("", 19));
        LocaleNames.Add(2144, WelriTec.BookmarkStart.b("", 19));
        LocaleNames.Add(1098, WelriTec.BookmarkStart.b("", 19)); //Telugu
        LocaleNames.Add(1097, WelriTec.BookmarkStart.b("", 19)); //Tamil (India)
        LocaleNames.Add(1114, WelriTec.BookmarkStart.b("", 19)); //Syriac
        LocaleNames.Add(1096, WelriTec.BookmarkStart.b("", 19)); //Oriya
        LocaleNames.Add(1100, WelriTec.BookmarkStart.b("", 19)); //Malayalam
        LocaleNames.Add(1108, WelriTec.BookmarkStart.b("", 19)); //Lao
        LocaleNames.Add(1104, WelriTec.BookmarkStart.b("", 19)); //Mongolian
        LocaleNames.Add(2128, WelriTec.BookmarkStart.b("", 19)); //Mongolian(China)
        LocaleNames.Add(1079, WelriTec.BookmarkStart.b("", 19)); //Georgian
    }
    public string ResolveFont(string name)
    {
        return ResolveFont(name, FontTypeHint.Default);
    }
    /// <summary>
    /// A null name throws on Trim. A blank name, a name without either recognised prefix, or a
    /// document lacking theme language or theme data gives an empty string.
    /// </summary>
    public string ResolveFont(string name, FontTypeHint hint)
    {
        if (name.Trim().Length == 0)
            return string.Empty;
        if (!name.StartsWith(WelriTec.BookmarkStart.b("", 0)) && !name.StartsWith(WelriTec.BookmarkStart.b("", 0)))
            return string.Empty;
        if (Document.ThemeFontLanguage == null || Document.Themes == null)
            return string.Empty;

        // The prefix decides which face table is searched.
        bool useEastAsiaFonts = name.StartsWith(WelriTec.BookmarkStart.b("", 0));
        string prefix = useEastAsiaFonts ? WelriTec.BookmarkStart.b("", 0) : WelriTec.BookmarkStart.b("", 0);
        Dictionary<string, FontFace> fonts = useEastAsiaFonts ? EastAsiaFonts : LatinFonts;
        // Replace removes every occurrence of the prefix, not just the leading one.
        string fontName = name.Replace(prefix, string.Empty);

        // A non-default hint skips the suffix check and goes straight to lookup.
        if (hint != FontTypeHint.Default)
            return LookupFont(hint, fonts);

        if (fontName == WelriTec.BookmarkStart.b("", 0) || fontName == WelriTec.BookmarkStart.b("", 0))
            return LookupFont(FontTypeHint.Default, fonts);
        if (fontName == WelriTec.BookmarkStart.b("", 0))
            return LookupFont(FontTypeHint.EastAsia, fonts);
        if (fontName == WelriTec.BookmarkStart.b("", 0))
            return LookupFont(FontTypeHint.ComplexScript, fonts);

        // An unrecognised suffix yields an empty string rather than a fallback typeface.
        return string.Empty;
    }

    /// <summary>
    /// The hint picks both a fixed table key and a language identifier from the document's theme
    /// language settings. The identifier is used only when the face under the fixed key has an
    /// empty typeface.
    /// </summary>
    internal string LookupFont(FontTypeHint hint, Dictionary<string, FontFace> fonts)
    {
        short id;
        string fontName;

        switch (hint)
        {
            case FontTypeHint.EastAsia:
                {
                    fontName = WelriTec.BookmarkStart.b("", 18);
                    id = Document.ThemeFontLanguage.GetEastAsiaLanguage();
                    break;
                }
            case FontTypeHint.ComplexScript:
                {
                    fontName = WelriTec.BookmarkStart.b("", 18);
                    id = Document.ThemeFontLanguage.GetBidiLanguage();
                    break;
                }
            default:
                {
                    fontName = WelriTec.BookmarkStart.b("", 18);
                    id = Document.ThemeFontLanguage.GetLatinLanguage();
                    break;
                }
        }

        // The indexer throws KeyNotFoundException if the table lacks this key.
        FontFace themeFont = fonts[fontName];

        // For example, with the EastAsia hint, a language identifier of 1041 and an empty
        // typeface, GetLocaleName(1041) returns the key stored for 1041. That face is used if the
        // table has it; otherwise a second fixed key is tried, which also throws if absent.
        if (themeFont.GetTypefaceLength() == 0)
        {
            string fontId = GetLocaleName(id);

            if (fonts.ContainsKey(fontId))
            {
                themeFont = fonts[fontId];
            }
            else
            {
                themeFont = fonts[WelriTec.BookmarkStart.b("", 18)];
            }
        }
        return themeFont.GetTypeface();
    }
    /// <summary>
    /// Refills the table if Dispose has emptied it. An identifier not in the table returns a fixed
    /// fallback string, which LookupFont then tests as a key like any other.
    /// </summary>
    private string GetLocaleName(short id)
    {
        if (LocaleNames.Count == 0)
            this.InitializeLocaleNames();
        return LocaleNames.ContainsKey(id)
            ? LocaleNames[id]
            : WelriTec.BookmarkStart.b("", 0);
    }
}
