/*
 * Maps a requested font name and style to a FontDescriptor by scanning font files from
 * configurable byte sources, and keeps one FontVariantCache per family name in a case-insensitive
 * table. ResolveFont tries the name, then an alternative name, then the default family, then the
 * first installed font that loads. FindFont tries a direct lookup, then the platform-specific
 * specialFonts table, then a shortened name, then a fixed last-resort name. GetFontyData builds
 * cache entries on demand under cacheSync, using GetSystemFonts, DistillSystemFonts and
 * TrueTypeFontReader. AddEntry, AddAlias and SetEntryData register symbolic entries in NameMap,
 * and RefreshEntries later parses their bytes into variants.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;

/// <summary>
/// A single shared object, created by the static constructor and returned by GetInstance; the
/// constructor is private.
/// </summary>
internal class FontResolver : FontFactory, IDisposable
{
    private static FontResolver instance;
    /// <summary>
    /// Static name-to-name table, filled once per process with a platform-dependent set of pairs;
    /// FindFont consults it only after a direct lookup fails.
    /// </summary>
    private static Hashtable specialFonts;

    /// <summary>
    /// Family name to FontVariantCache, compared case-insensitively; SetFontSources and Dispose
    /// empty it.
    /// </summary>
    private Hashtable fontCache;
    /// <summary>
    /// Guards lazy creation of installedFonts and fontsAndReplacements, insertions into fontCache
    /// from lookups, and replacement of fontSources.
    /// </summary>
    private object cacheSync;
    private string defaultFamilyName;
    private ByteContentSource[] fontSources;
    /// <summary>
    /// FontRequest objects parsed from every source; null means the next access to Fonts rescans
    /// the sources.
    /// </summary>
    private ArrayList installedFonts;
    /// <summary>
    /// Maps a registered font name to the fontCache key that holds its data; AddEntry and
    /// SetEntryData map a name to itself, AddAlias to the alternative name.
    /// </summary>
    private Dictionary<string, string> fontsAndReplacements;

    /// <summary>
    /// The instance is built before specialFonts is assigned; this is fine because neither its
    /// constructor nor InitializeDefaults reads specialFonts.
    /// </summary>
    static FontResolver()
    {
        instance = new FontResolver();
        specialFonts = CaseInsensitiveTables.CreateCaseInsensitiveTable();

        // On Unix one set of pairs is added and the method returns; other platforms get the second
        // set below.
        if (EnvironmentHelper.IsUnix())
        {
            // Key and value come from identical calls, so FindFont's second lookup resolves such a
            // name to itself, case-insensitively.
            specialFonts.Add(PdfNamedAction.b("M7v2OkNHHrquYTPYmyqtvFeLaZ6goEH9Hkohw5DkBpsHXH1IdWZiY/JJq1tks9HY", 6), PdfNamedAction.b("M7v2OkNHHrquYTPYmyqtvFeLaZ6goEH9Hkohw5DkBpsHXH1IdWZiY/JJq1tks9HY", 6));
            specialFonts.Add(PdfNamedAction.b("ev/+0VW/J3aC5cMi9XR1M2o74WjY3bUe8EAWtawAojN2RA+2HCijmAUvsAKnzPIp", 6), PdfNamedAction.b("ev/+0VW/J3aC5cMi9XR1M2o74WjY3bUe8EAWtawAojN2RA+2HCijmAUvsAKnzPIp", 6));
            specialFonts.Add(PdfNamedAction.b("stasVoLppcw6EsDACx40QcnjsHAmc/INXp/1WItzdHU=", 6), PdfNamedAction.b("stasVoLppcw6EsDACx40QcnjsHAmc/INXp/1WItzdHU=", 6));
            specialFonts.Add(PdfNamedAction.b("Ihixd02G/h2o6U9Kp/M+PcUPw8mR59uNAEmiW7pKgb8kwBX0bgZa8SnFB9KjuY8K", 6), PdfNamedAction.b("Ihixd02G/h2o6U9Kp/M+PcUPw8mR59uNAEmiW7pKgb8kwBX0bgZa8SnFB9KjuY8K", 6));
            specialFonts.Add(PdfNamedAction.b("M4r8SPAhqCNnhUeKFfpOElnrq0w/l7RA6PiSEMy3gwPmCa4NL0M7PYJ0I8DqncF5", 6), PdfNamedAction.b("M4r8SPAhqCNnhUeKFfpOElnrq0w/l7RA6PiSEMy3gwPmCa4NL0M7PYJ0I8DqncF5", 6));
            specialFonts.Add(PdfNamedAction.b("qvR+zfQgcw0VCnlyEhnGumjbPG8hdRBgHzxWAVfTMkQ=", 6), PdfNamedAction.b("qvR+zfQgcw0VCnlyEhnGumjbPG8hdRBgHzxWAVfTMkQ=", 6));
            specialFonts.Add(PdfNamedAction.b("yhDUPSFemUpyre9/DwgMyjfGEE1mxGVueNFs06hXWqM=", 6), PdfNamedAction.b("yhDUPSFemUpyre9/DwgMyjfGEE1mxGVueNFs06hXWqM=", 6));
            specialFonts.Add(PdfNamedAction.b("rSU+EN9hWcmXttJpumwB70MRgvGWxgIy25CA5WpFWqM=", 6), PdfNamedAction.b("rSU+EN9hWcmXttJpumwB70MRgvGWxgIy25CA5WpFWqM=", 6));
            specialFonts.Add(PdfNamedAction.b("YmLbX80hjP40foUKELW+2/24y+2O1Gm+BQwn4Ue9v1k=", 6), PdfNamedAction.b("YmLbX80hjP40foUKELW+2/24y+2O1Gm+BQwn4Ue9v1k=", 6));
            specialFonts.Add(PdfNamedAction.b("vS2mOgDBvPYocg0+8dM81p7QO2FYtBtW", 6), PdfNamedAction.b("vS2mOgDBvPYocg0+8dM81p7QO2FYtBtW", 6));
            specialFonts.Add(PdfNamedAction.b("M7v2OkNHHrquYTPYmyqtvFeLaZ6goEH9Hkohw3FNXe5mqNxUlN/suvN9RjEdVYQy", 6), PdfNamedAction.b("M7v2OkNHHrquYTPYmyqtvFeLaZ6goEH9Hkohw3FNXe5mqNxUlN/suvN9RjEdVYQy", 6));
            specialFonts.Add(PdfNamedAction.b("ev/+0VW/J3aC5cMi9XR1M2o74WjY3bUe8EAWtcc9T+Rz", 6), PdfNamedAction.b("ev/+0VW/J3aC5cMi9XR1M2o74WjY3bUe8EAWtcc9T+Rz", 6));
            specialFonts.Add(PdfNamedAction.b("stasVoLppcw6EsDACx40QcnjsHAmc/INXp/1WK9cLqs=", 6), PdfNamedAction.b("stasVoLppcw6EsDACx40QcnjsHAmc/INXp/1WK9cLqs=", 6));
            specialFonts.Add(PdfNamedAction.b("Ihixd02G/h2o6U9Kp/M+PcUPw8mR59uNAEmiW/dGNNHl", 6), PdfNamedAction.b("Ihixd02G/h2o6U9Kp/M+PcUPw8mR59uNAEmiW/dGNNHl", 6));
            specialFonts.Add(PdfNamedAction.b("M4r8SPAhqCNnhUeKFfpOElnrq0w/l7RA6PiSEMyilCKbby0FbsnDugW2nSBhcAo8", 6), PdfNamedAction.b("M4r8SPAhqCNnhUeKFfpOElnrq0w/l7RA6PiSEMyilCKbby0FbsnDugW2nSBhcAo8", 6));
            specialFonts.Add(PdfNamedAction.b("qvR+zfQgcw0VCnlyEhnGumjbPG8hdRBgHzxWAboH91A=", 6), PdfNamedAction.b("qvR+zfQgcw0VCnlyEhnGumjbPG8hdRBgHzxWAboH91A=", 6));
            specialFonts.Add(PdfNamedAction.b("yhDUPSFemUpyre9/DwgMyjfGEE1mxGVueNFsSLWlosI=", 6), PdfNamedAction.b("yhDUPSFemUpyre9/DwgMyjfGEE1mxGVueNFsSLWlosI=", 6));
            specialFonts.Add(PdfNamedAction.b("rSU+EN9hWcmXttJpumwB70MRgvGWxgIy25CA5bRIq3aiw+/eRWiKUQ==", 6), PdfNamedAction.b("rSU+EN9hWcmXttJpumwB70MRgvGWxgIy25CA5bRIq3aiw+/eRWiKUQ==", 6));
            specialFonts.Add(PdfNamedAction.b("YmLbX80hjP40foUKELW+2/24y+2O1Gm+BQwn5IUxZD5l2ZrkXub2Wg==", 6), PdfNamedAction.b("YmLbX80hjP40foUKELW+2/24y+2O1Gm+BQwn5IUxZD5l2ZrkXub2Wg==", 6));
            specialFonts.Add(PdfNamedAction.b("vS2mOgDBvPYocg0+8dM81p7QO2FYtBtW56EeGooajEw=", 6), PdfNamedAction.b("vS2mOgDBvPYocg0+8dM81p7QO2FYtBtW56EeGooajEw=", 6));
            specialFonts.Add(PdfNamedAction.b("M7v2OkNHHrquYTPYmyqtvFeLaZ6goEH9Hkohw5DkBpsHXH1IdWZiY8YXKWOgc3ru", 6), PdfNamedAction.b("M7v2OkNHHrquYTPYmyqtvFeLaZ6goEH9Hkohw5DkBpsHXH1IdWZiY8YXKWOgc3ru", 6));
            specialFonts.Add(PdfNamedAction.b("ev/+0VW/J3aC5cMi9XR1M2o74WjY3bUe8EAWtawAojN2RA+2HCikK+PSzvJEigof", 6), PdfNamedAction.b("ev/+0VW/J3aC5cMi9XR1M2o74WjY3bUe8EAWtawAojN2RA+2HCikK+PSzvJEigof", 6));
            specialFonts.Add(PdfNamedAction.b("stasVoLppcw6EsDACx40QcnjsHAmc/INXp/1WItzdHXe9/XlDkOhqg==", 6), PdfNamedAction.b("stasVoLppcw6EsDACx40QcnjsHAmc/INXp/1WItzdHXe9/XlDkOhqg==", 6));
            specialFonts.Add(PdfNamedAction.b("Ihixd02G/h2o6U9Kp/M+PcUPw8mR59uNAEmiW7pKgb8kwBX0bgZa8ahzp2p9Lwfw", 6), PdfNamedAction.b("Ihixd02G/h2o6U9Kp/M+PcUPw8mR59uNAEmiW7pKgb8kwBX0bgZa8ahzp2p9Lwfw", 6));
            specialFonts.Add(PdfNamedAction.b("M4r8SPAhqCNnhUeKFfpOElnrq0w/l7RA6PiSEMy3gwPmCa4NL0M7PYJ0I8DqncF5", 6), PdfNamedAction.b("M4r8SPAhqCNnhUeKFfpOElnrq0w/l7RA6PiSEMy3gwPmCa4NL0M7PYJ0I8DqncF5", 6));
            specialFonts.Add(PdfNamedAction.b("qvR+zfQgcw0VCnlyEhnGumjbPG8hdRBgHzxWAVfTMkQ=", 6), PdfNamedAction.b("qvR+zfQgcw0VCnlyEhnGumjbPG8hdRBgHzxWAVfTMkQ=", 6));
            specialFonts.Add(PdfNamedAction.b("yhDUPSFemUpyre9/DwgMyjfGEE1mxGVueNFs06hXWqM=", 6), PdfNamedAction.b("yhDUPSFemUpyre9/DwgMyjfGEE1mxGVueNFs06hXWqM=", 6));
            specialFonts.Add(PdfNamedAction.b("rSU+EN9hWcmXttJpumwB70MRgvGWxgIy25CA5WpFWqM=", 6), PdfNamedAction.b("rSU+EN9hWcmXttJpumwB70MRgvGWxgIy25CA5WpFWqM=", 6));
            specialFonts.Add(PdfNamedAction.b("YmLbX80hjP40foUKELW+2/24y+2O1Gm+BQwn4Ue9v1k=", 6), PdfNamedAction.b("YmLbX80hjP40foUKELW+2/24y+2O1Gm+BQwn4Ue9v1k=", 6));
            specialFonts.Add(PdfNamedAction.b("vS2mOgDBvPYocg0+8dM81p7QO2FYtBtW", 6), PdfNamedAction.b("vS2mOgDBvPYocg0+8dM81p7QO2FYtBtW", 6));
            specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
            specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
            specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
            specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
            specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
            specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
            specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
            specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
            specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
            specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
            specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
            specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
            // Returning here keeps the non-Unix entries out of the table.
            return;
        }

        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        specialFonts.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
    }
    /// <summary>
    /// The cache and lock object must exist before InitializeDefaults, because SetFontSources locks
    /// cacheSync and clears fontCache.
    /// </summary>
    private FontResolver()
    {
        fontCache = CaseInsensitiveTables.CreateCaseInsensitiveTable();
        cacheSync = new object();
        // The starting default family; SetDefaultFamily can replace it later.
        defaultFamilyName = PdfNamedAction.b("M7v2OkNHHrquYTPYmyqtvFeLaZ6goEH9Hkohw1P+eH8NiC8/wZEsPT0Ll/I8mvW6", 0);
        InitializeDefaults();
    }


    /// <summary>
    /// Performs the same cleanup as an explicit Dispose when the object is collected.
    /// </summary>
    ~FontResolver()
    {
        Dispose();
    }

    /// <summary>
    /// Only entries whose keys appear as NameMap values are disposed explicitly; entries created by
    /// lookups are just dropped by Clear. Clearing the static specialFonts affects every later
    /// FindFont call.
    /// </summary>
    public void Dispose()
    {
        foreach (string fontName in NameMap.Values)
        {
            FontVariantCache entry = (FontVariantCache)fontCache[fontName];
            entry.Dispose();
        }
        fontCache.Clear();
        specialFonts.Clear();

        fontSources = null;
        installedFonts = null;
        fontsAndReplacements = null;
    }

    /// <summary>
    /// Double-checked lazy load. The first caller scans all sources while holding cacheSync, so
    /// concurrent callers wait instead of scanning twice.
    /// </summary>
    private ArrayList Fonts
    {
        get
        {
            if (installedFonts == null)
            {
                lock (cacheSync)
                {
                    if (installedFonts == null)
                        installedFonts = GetInstalledFonts();
                }
            }
            return installedFonts;
        }
    }

    /// <summary>
    /// Same double-checked pattern; the dictionary starts empty and is only set back to null by
    /// Dispose.
    /// </summary>
    internal Dictionary<string, string> NameMap
    {
        get
        {
            if (fontsAndReplacements == null)
            {
                lock (cacheSync)
                {
                    if (fontsAndReplacements == null)
                        fontsAndReplacements = new Dictionary<string, string>();
                }
            }
            return fontsAndReplacements;
        }
    }

    public string GetDefaultFamily()
    {
        return defaultFamilyName;
    }

    public void SetDefaultFamily(string value)
    {
        // Null is stored as an empty string, so GetDefaultFont always passes a non-null name to
        // FindFont.
        defaultFamilyName = value == null? String.Empty: value;
    }

    public static FontResolver GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Clones the array so later edits to the caller's array do not change which sources are
    /// scanned. Clearing the cache and NameMap also discards entries registered through AddEntry,
    /// AddAlias and SetEntryData.
    /// </summary>
    public void SetFontSources(ByteContentSource[] sources)
    {
        if (sources == null)
            throw new ArgumentNullException(PdfNamedAction.b("M7v2OkNHHrquYTPYmyqtvFeLaZ6goEH9Hkohw5DkBpsHXH1IdWZiY8YXKWOgc3ru", 1));

        lock (cacheSync)
        {
            fontSources = (ByteContentSource[])sources.Clone();
            // Forces the next Fonts access to rescan the new sources.
            installedFonts = null;

            foreach (object name in fontCache.Keys)
            {
                FontVariantCache entry = (FontVariantCache)fontCache[name];
                // Drops each entry's byte data before the table is emptied, so any holder of an
                // entry sees no data afterwards.
                entry.fontData = null;
            }
            fontCache.Clear();
            NameMap.Clear();
        }
    }

    public ByteContentSource[] GetFontSources()
    {
        // Returns a copy, so callers cannot replace elements of the internal array.
        lock (cacheSync)
        {
            return (ByteContentSource[])fontSources.Clone();
        }
    }

    /// <summary>
    /// Resets to a single SystemFontLocator; going through SetFontSources also empties every cache.
    /// </summary>
    public void InitializeDefaults()
    {
        SetFontSources(new ByteContentSource[] { new SystemFontLocator() });
    }

    /// <summary>
    /// Example: if name is unknown and alternativeName is empty, the alternative step is skipped
    /// and the default family is searched next. InvalidOperationException is thrown only when every
    /// step, including the fallback, yields null.
    /// </summary>
    public override FontDescriptor ResolveFont(string name, FontStyle style, string alternativeName)
    {
        FontDescriptor font = FindFont(name, style);
        if (font == null && DataUtilities.IsNonEmpty(alternativeName))
        {
            font = FindFont(alternativeName, style);
        }
        if (font == null)
        {
            font = GetDefaultFont(style);
        }
        if (font == null)
        {
            font = GetFallbackFont();
        }
        if (font == null)
            throw new InvalidOperationException(PdfNamedAction.b("rSU+EN9hWcmXttJpumwB70MRgvGWxgIy25CA5bQeKdBWkN6B0yr1d2CBQhYAOjiKiUi3NtMw9nBEeYYYFCHrG9zQYsduSyyf6D8ZiLhb", 15));
        return font;
    }

    /// <summary>
    /// Each step stops at the first non-null descriptor; if nothing matches, the result of the
    /// fixed last-resort lookup (possibly null) is returned.
    /// </summary>
    public FontDescriptor FindFont(string name, FontStyle style)
    {
        FontDescriptor font = GetFontyData(name, style);
        if (font != null)
            return font;

        if (specialFonts.Contains(name))
            font = GetFontyData((string)specialFonts[name], style);
        if (font != null)
            return font;

        string shortName = null;
        // These fixed names get a fixed short name; == is an ordinal, case-sensitive comparison,
        // unlike the case-insensitive tables.
        if (name == PdfNamedAction.b("M7v2OkNHHrquYTPYmyqtvFeLaZ6goEH9Hkohw5DkBpsHXH1IdWZiY/JJq1tks9HY", 11))
        {
            shortName = PdfNamedAction.b("", 11);
        }
        else if (name == PdfNamedAction.b("", 11))
        {
            shortName = PdfNamedAction.b("", 11);
        }
        else if (name == PdfNamedAction.b("", 11))
        {
            shortName = PdfNamedAction.b("", 11);
        }
        else if (name == PdfNamedAction.b("", 11))
        {
            shortName = PdfNamedAction.b("", 11);
        }
        else
        {
            // Strips only the last space-separated word: "Family Narrow Bold" becomes "Family
            // Narrow". A name without a space leaves shortName null, so the retry below is
            // skipped.
            int i = name.LastIndexOf(' ');
            if (i >= 0)
                shortName = name.Substring(0, i);
        }

        if (DataUtilities.IsNonEmpty(shortName))
            font = GetFontyData(shortName, style);
        if (font == null)
            font = GetFontyData(PdfNamedAction.b("", 11), style);

        return font;
    }

    public FontDescriptor GetDefaultFont(FontStyle fontStyle)
    {
        // Runs the full FindFont chain, including special names and shortening, on the configured
        // default family.
        return FindFont(defaultFamilyName, fontStyle);
    }

    /// <summary>
    /// Walks installed fonts in scan order and returns the first whose PostScript name loads in
    /// Regular style; each attempt may add a cache entry under that name. GetFontyData locks
    /// cacheSync again inside this lock, which works because Monitor locks are reentrant.
    /// </summary>
    public FontDescriptor GetFallbackFont()
    {
        lock (cacheSync)
        {
            foreach (FontRequest request in Fonts)
            {
                FontDescriptor font = GetFontyData(request.PostScriptName, FontStyle.Regular);
                if (font != null)
                    return font;
            }
        }
        return null;
    }

    /// <summary>
    /// The result keeps source order, then part order within each source. An exception from a
    /// source or the reader reaches the caller of Fonts.
    /// </summary>
    private ArrayList GetInstalledFonts()
    {
        ArrayList arr = new ArrayList();
        foreach (ByteContentSource source in fontSources)
        {
            arr.AddRange(source.GetParts());
        }
        ArrayList res = new ArrayList();
        TrueTypeFontReader reader = new TrueTypeFontReader();
        // Every part must be a StreamSource, or the foreach cast throws InvalidCastException.
        foreach (StreamSource nextSource in arr)
        {
            res.AddRange(reader.ReadFonts(nextSource));
        }

        return res;
    }

    /// <summary>
    /// An unlocked read comes first, then a locked re-check, so two threads cannot both build the
    /// same family. Hashtable allows one writer with concurrent readers, which the unlocked read
    /// depends on. If CreateFonty throws, null is returned and nothing is cached, so a later call
    /// tries again.
    /// </summary>
    private FontDescriptor GetFontyData(string name, FontStyle style)
    {
        FontVariantCache entry;

        entry = (FontVariantCache)fontCache[name];

        if (entry == null)
        {
            lock (cacheSync)
            {
                entry = (FontVariantCache)fontCache[name];
                if (entry == null)
                {
                    try
                    {
                        entry = CreateFonty(name);
                        // An entry is cached even when no installed font matched, and FindVariant
                        // then decides what an empty entry yields.
                        fontCache[name] = entry;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
        }

        return entry.FindVariant(style, false);
    }

    private FontVariantCache CreateFonty(string familyName)
    {
        // Finds the matching files, keeps one per style, then loads each into a new cache entry.
        ArrayList systemFonts = GetSystemFonts(familyName);
        Hashtable fonts = DistillSystemFonts(systemFonts);
        return CreateFonty(familyName, fonts);
    }

    /// <summary>
    /// Matches on SecondaryEntries first; PrimaryEntries are searched only when no font matched at
    /// all. If one file matches via SecondaryEntries and another only via PrimaryEntries, only the
    /// first is returned.
    /// </summary>
    private ArrayList GetSystemFonts(string familyName)
    {
        ArrayList systemFonts = new ArrayList();

        foreach (FontRequest next in Fonts)
        {
            if (next.SecondaryEntries.ContainsKey(familyName))
                systemFonts.Add(next);
        }

        if (systemFonts.Count == 0)
        {
            foreach (FontRequest next in Fonts)
            {
                if (next.PrimaryEntries.ContainsKey(familyName))
                    systemFonts.Add(next);
            }
        }
        return systemFonts;
    }

    /// <summary>
    /// Keeps one FontRequest per Style value. When a style repeats, SelectPreferred receives the
    /// newly seen request as first and the kept one as second.
    /// </summary>
    private static Hashtable DistillSystemFonts(ArrayList systemFonts)
    {
        Hashtable res = new Hashtable();

        foreach (FontRequest next in systemFonts)
        {
            FontRequest curFont = (FontRequest)res[next.Style];
            if (curFont == null)
            {
                res[next.Style] = next;
            }
            else
            {
                res[next.Style] = SelectPreferred(next, curFont);
            }
        }
        return res;
    }

    /// <summary>
    /// Bold wins first, then non-italic, then the larger source; ties go to first. Example: both
    /// bold, first italic, second not, so second is returned. Example: equal flags and sizes of 100
    /// and 100, so first is returned.
    /// </summary>
    private static FontRequest SelectPreferred(FontRequest first, FontRequest second)
    {
        if (first.IsBold && !second.IsBold)
            return first;
        if (second.IsBold && !first.IsBold)
            return second;
        if (!first.IsItalic && second.IsItalic)
            return first;
        if (!second.IsItalic && first.IsItalic)
            return second;
        if (first.Source.GetSize() >= second.Source.GetSize())
            return first;
        return second;
    }

    /// <summary>
    /// Each chosen request is parsed with a new reader. A load failure propagates to GetFontyData,
    /// which then returns null for the whole family without caching it.
    /// </summary>
    private static FontVariantCache CreateFonty(string familyName, Hashtable systemFonts)
    {
        FontVariantCache entry = new FontVariantCache(familyName);
        foreach (FontRequest nextRequest in systemFonts.Values)
        {
            TrueTypeFontReader reader = new TrueTypeFontReader();
            FontDescriptor font = reader.Load(nextRequest.Source, nextRequest.FamilyName);
            entry.AddVariant(font);
        }

        return entry;
    }

    /// <summary>
    /// Adds a symbolic placeholder that carries ttf as its tag. It does nothing if the name is
    /// already cached, including entries created by lookups, and then NameMap is left unchanged.
    /// </summary>
    internal void AddEntry(string fontName, object ttf)
    {
        FontVariantCache entry = (FontVariantCache)fontCache[fontName];
        if (entry == null)
        {
            entry = new FontVariantCache(fontName);
            entry.IsSymbolic = true;
            entry.SetTag(ttf);
            fontCache[fontName] = entry;
            NameMap.Add(fontName, fontName);
        }
    }

    /// <summary>
    /// The entry is keyed by alternativeName. Example: AddAlias("A","B",t) maps A to B; a later
    /// AddAlias("C","B",u) changes nothing because B is already cached.
    /// </summary>
    internal void AddAlias(string fontName, string alternativeName, object ttf)
    {
        FontVariantCache entry = (FontVariantCache)fontCache[alternativeName];
        if (entry == null)
        {
            entry = new FontVariantCache(alternativeName);
            entry.IsSymbolic = true;
            entry.SetTag(ttf);
            fontCache[alternativeName] = entry;
            if (!NameMap.ContainsKey(fontName))
                NameMap.Add(fontName, alternativeName);
        }
    }

    internal object GetEntryValue(string name)
    {
        // Returns null both when no entry exists and when the entry's tag is null.
        FontVariantCache entry = (FontVariantCache)fontCache[name];
        if (entry != null)
            return entry.tag;
        return null;
    }

    /// <summary>
    /// Example: a first call with replace false stores its bytes, and a second call with replace
    /// false keeps those first bytes. Passing true overwrites them.
    /// </summary>
    internal void SetEntryData(string name, byte[] ttf, bool replace)
    {
        FontVariantCache entry = (FontVariantCache)fontCache[name];
        if (entry == null)
        {
            entry = new FontVariantCache(name);
            entry.IsSymbolic = true;
            fontCache[name] = entry;
            NameMap.Add(name, name);
        }
        if (replace || entry.fontData == null)
            entry.SetFontData(ttf);
    }

    /// <summary>
    /// Each NameMap value must have a cache entry whose fontData was set, for example by
    /// SetEntryData, before this runs. Parsing those bytes adds a real variant and clears the
    /// symbolic flag.
    /// </summary>
    internal void RefreshEntries()
    {
        foreach (string fontName in NameMap.Values)
        {
            FontVariantCache entry = (FontVariantCache)fontCache[fontName];
            TrueTypeFontReader reader = new TrueTypeFontReader();
            FontDescriptor font = reader.Load(entry.fontData, fontName);
            entry.AddVariant(font);
            entry.IsSymbolic = false;
        }
    }
}
