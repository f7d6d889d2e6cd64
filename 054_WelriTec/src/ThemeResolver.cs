/*
 * Caches a Document's theme colors, major and minor font tables and named streams, and resolves
 * theme font reference strings to typeface names. Each dictionary is created empty on first
 * access, so callers must fill MajorFonts or MinorFonts before calling ResolveTypeface.
 * ResolveTypeface picks the minor or major table from the reference's prefix and strips that
 * prefix. It then looks up one of three slot keys. When a slot's typeface is blank, it asks
 * Document.ThemeFontLanguage for a language id and maps that id through LanguageTypefaces to
 * another key in the same table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Base;

internal partial class ThemeResolver : IDisposable
{
    /// <summary>
    /// The dictionary is created lazily, so the getter never returns null, even after Dispose.
    /// </summary>
    private Dictionary<string, ThemeColor> colors = null;
    public Dictionary<string, ThemeColor> Colors
    {
        get
        {
            if (colors == null)
                colors = new Dictionary<string, ThemeColor>();
            return colors;
        }
    }

    private Dictionary<string, ThemeFont> majorFonts = null;
    public Dictionary<string, ThemeFont> MajorFonts
    {
        get
        {
            if (majorFonts == null)
                majorFonts = new Dictionary<string, ThemeFont>();
            return majorFonts;
        }
    }

    private Dictionary<string, ThemeFont> minorFonts = null;
    public Dictionary<string, ThemeFont> MinorFonts
    {
        get
        {
            if (minorFonts == null)
                minorFonts = new Dictionary<string, ThemeFont>();
            return minorFonts;
        }
    }

    private Dictionary<string, Stream> streams = null;
    /// <summary>
    /// Unlike the other caches, this dictionary can be replaced from outside; assigning null makes
    /// the next get create a new empty one.
    /// </summary>
    public Dictionary<string, Stream> Streams
    {
        get
        {
            if (streams == null)
                streams = new Dictionary<string, Stream>();
            return streams;
        }
        set { streams = value; }
    }

    private Document document;
    public Document Document
    {
        get { return document; }
    }

    private Dictionary<short, string> languageTypefaces = null;
    public Dictionary<short, string> LanguageTypefaces
    {
        get
        {
            if (languageTypefaces == null)
                languageTypefaces = new Dictionary<short, string>();
            return languageTypefaces;
        }
    }

    /// <summary>
    /// The language table is filled at construction; doc must be non-null for ResolveTypeface to
    /// get past its ThemeFontLanguage check.
    /// </summary>
    public ThemeResolver(Document doc)
        : base()
    {
        this.document = doc;
        InitLanguageTypefaces();
    }

    /// <summary>
    /// Dispose only clears and drops references. The streams dictionary and its Stream objects are
    /// not touched. Later property reads recreate empty dictionaries, and Document then returns
    /// null.
    /// </summary>
    public void Dispose()
    {
        if (colors != null)
        {
            colors.Clear();
            colors = null;
        }
        if (minorFonts != null)
        {
            minorFonts.Clear();
            minorFonts = null;
        }
        if (majorFonts != null)
        {
            majorFonts.Clear();
            majorFonts = null;
        }
        if (document != null)
        {
            document = null;
        }
        if (languageTypefaces != null)
        {
            languageTypefaces.Clear();
            languageTypefaces = null;
        }
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so this must run only on an empty table;
    /// GetLanguageTypeface checks Count first. The values are used as keys into the font
    /// dictionaries, and some ids share the same value.
    /// </summary>
    private void InitLanguageTypefaces()
    {
        LanguageTypefaces.Add(1041, ClipboardData.b("ŗŃŌŌŅ'ŌśŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(1042, ClipboardData.b("ŗŃŌŌň¬ŌśŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(1028, ClipboardData.b("şŪŤŚŁŗŃŌŌŅ'ŌśŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(2052, ClipboardData.b("şŪŤŚŁŗŃŌŌŅ'ŌśŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(1025, ClipboardData.b("ŇŤŤŜŪŁŚŌŁŐťśŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(1037, ClipboardData.b("ĆŐŰŰŪ¤Ś©śŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(1054, ClipboardData.b("śťŘŤŁ‚ŚŹŁŌśŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(1118, ClipboardData.b("šŰŃŚŌŤūÅœ¬Żśŗ", 12));
        LanguageTypefaces.Add(1139, ClipboardData.b("šŰŃŚŌŤśŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(1093, ClipboardData.b("ňŚťżŪ¤Ś'śŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(2117, ClipboardData.b("ňŚťżŪ¤Ś'śŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(1095, ClipboardData.b("ňŃŪ¤Ś'śŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(1107, ClipboardData.b("ĆŖũŖŃŚ'śŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(1099, ClipboardData.b("şŰŁ¶ŬśŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(1116, ClipboardData.b("­śěśśůœšł", 12));
        LanguageTypefaces.Add(1144, ClipboardData.b("ĆŖū›śŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(1105, ClipboardData.b("šŃúżŪ'śŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(2129, ClipboardData.b("şśŪŁŚ'śŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(2144, ClipboardData.b("ĆŃŖ¶ŚŤŤś˛", 12));
        LanguageTypefaces.Add(1098, ClipboardData.b("ńśŪśśůœšł", 12));
        LanguageTypefaces.Add(1097, ClipboardData.b("ĆŐŅżŪśŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(1114, ClipboardData.b("şŪŅŃżŪśŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(1096, ClipboardData.b("ĆŐŅżŪśŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(1100, ClipboardData.b("ĆŁěśśůœšł", 12));
        LanguageTypefaces.Add(1108, ClipboardData.b("ĆŁőŁŃ'śŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(1104, ClipboardData.b("­ŪŐśśůœšł", 12));
        LanguageTypefaces.Add(2128, ClipboardData.b("ńśŪśŌŁ¶'śŗŁŃ•‚‚ŐŪŽŚ¶ŤŁŜ‚‚ŐŪŽŚ¬", 12));
        LanguageTypefaces.Add(1079, ClipboardData.b("­ŃŤŚŖŁŜœ¬­ŃŤŚśśůœšł", 12));
    }

    public string ResolveTypeface(string str)
    {
        // A null str throws here; blank input resolves to an empty string.
        if (str.Trim().Length == 0)
        {
            return string.Empty;
        }
        if (!str.StartsWith(ClipboardData.b("7?3,3761?8", 17)) && !str.StartsWith(ClipboardData.b("9:€358<9", 17)))
        {
            return string.Empty;
        }
        // Both the theme language settings and the theme collection must exist before any lookup
        // is attempted.
        if (Document.ThemeFontLanguage == null || Document.Themes == null)
        {
            return string.Empty;
        }

        // The minor-or-major decision uses its own encoded test, separate from the two prefixes
        // accepted above.
        bool isMinor = str.StartsWith(ClipboardData.b("8?3076:4;680", 17));
        string prefix;
        if (isMinor)
        {
            prefix = ClipboardData.b("wsD5dc", 17);
        }
        else
        {
            prefix = ClipboardData.b("weD5eDD", 17);
        }
        Dictionary<string, ThemeFont> dictionary = isMinor ? MinorFonts : MajorFonts;
        // Replace removes every occurrence of the prefix, not only the leading one.
        string str2 = str.Replace(prefix, string.Empty);
        short num;
        string key;
        ThemeFont font;

        if (str2 == ClipboardData.b("2;6:€;97", 17) || str2 == ClipboardData.b("", 17))
        {
            key = ClipboardData.b("2;6:€;97", 17);
            // The slot key is read with the indexer, so a table that lacks it throws
            // KeyNotFoundException.
            font = dictionary[key];
            num = Document.ThemeFontLanguage.lwq();
            if (font.TypefaceLength == 0)
            {
                key = GetLanguageTypeface(num);
                // If the language key is absent, the original entry with its blank typeface is
                // kept, so this branch can return a blank name.
                if (dictionary.ContainsKey(key))
                {
                    font = dictionary[key];
                }
            }
            return font.Typeface;
        }
        if (str2 == ClipboardData.b("2;6:€79", 17))
        {
            key = ClipboardData.b("2;6:€79", 17);
            font = dictionary[key];
            num = Document.ThemeFontLanguage.lwp();
            if (font.TypefaceLength == 0)
            {
                key = GetLanguageTypeface(num);
                if (!dictionary.ContainsKey(key))
                {
                    // Unlike the first slot, a missing language key falls back to a fixed key,
                    // which must also exist in the table.
                    font = dictionary[ClipboardData.b("1:5", 17)];
                }
                else
                {
                    font = dictionary[key];
                }
            }
            return font.Typeface;
        }
        if (str2 == ClipboardData.b("2;6:€7", 17))
        {
            key = ClipboardData.b("2;6:€7", 17);
            font = dictionary[key];
            // The third slot takes its language id from lwo, just as the first two use lwq and
            // lwp.
            num = Document.ThemeFontLanguage.lwo();
            if (font.TypefaceLength == 0)
            {
                key = GetLanguageTypeface(num);
                if (!dictionary.ContainsKey(key))
                {
                    // This fixed fallback key is the same as the one the second slot uses.
                    font = dictionary[ClipboardData.b("1:5", 17)];
                }
                else
                {
                    font = dictionary[key];
                }
            }
            return font.Typeface;
        }
        // A suffix that matches none of the three slots resolves to an empty string.
        return string.Empty;
    }

    private string GetLanguageTypeface(short lcId)
    {
        // The table is refilled only when empty, which avoids duplicate-key errors from Add.
        if (LanguageTypefaces.Count == 0)
        {
            InitLanguageTypefaces();
        }
        if (!LanguageTypefaces.ContainsKey(lcId))
        {
            // Ids with no entry map to a fixed default key rather than throwing.
            return ClipboardData.b("đĄČÉÍįč", 19);
        }
        return LanguageTypefaces[lcId];
    }
}
