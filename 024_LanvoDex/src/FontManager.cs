/*
 * Resolves a requested family name and FontStyle to a FontHandle2, caching one FontEntry3 per
 * family name in fontEntries. A request goes from mjp(family, style, fallback) through mjm to
 * FindFont. On a family's first request, FindFont builds its entry from the lazily built source
 * cache: it picks the matching FontRecord2 objects, keeps one per abzr() key and turns each into a
 * handle with FontBuilder. When the direct name fails, mjm tries an alias from fontAliases, a name
 * shortened by one word and a fixed name; mjp then falls back to the default family and to the
 * first usable cached record. Callers can also register entries directly from data, tracked in
 * familyNameMap, and later turn them into handles with mjt(); syncRoot guards lazy initialisation
 * and replacement of the sources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

internal class FontManager : FontProviderBase, IDisposable
{
    /// <summary>
    /// Fills the alias table and default family first, then installs the system source through
    /// mjr(); that call must come last because mjp(FontSource[]) clears fontEntries and
    /// familyNameMap and needs both collections to exist.
    /// </summary>
    public FontManager()
    {
        // fontAliases maps one requested name to one other name; mjm consults it only after a
        // direct lookup fails, and the mapped name goes straight to FindFont, so aliases resolve a
        // single hop and never chain.
        this.fontAliases = CollectionFactory.svr();
        this.fontEntries = CollectionFactory.svr();
        this.syncRoot = new object();
        this.defaultFamily = LanvoDex.ColorSpace.PdfICCColor.b("", 0x45f);
        // Exactly one of the two alias sets is loaded: 44 pairs when FeatureFlags.aewr() is true,
        // 29 otherwise.
        if (FeatureFlags.aewr())
        {
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x8e), LanvoDex.ColorSpace.PdfICCColor.b("", 0x93));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x94), LanvoDex.ColorSpace.PdfICCColor.b("", 0x99));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x9a), LanvoDex.ColorSpace.PdfICCColor.b("", 0x9f));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0xa0), LanvoDex.ColorSpace.PdfICCColor.b("", 0xa5));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0xa6), LanvoDex.ColorSpace.PdfICCColor.b("", 0xab));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0xac), LanvoDex.ColorSpace.PdfICCColor.b("", 0xb1));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0xb2), LanvoDex.ColorSpace.PdfICCColor.b("", 0xb7));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0xb8), LanvoDex.ColorSpace.PdfICCColor.b("", 0xbd));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0xbe), LanvoDex.ColorSpace.PdfICCColor.b("", 0xc3));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 200), LanvoDex.ColorSpace.PdfICCColor.b("", 0xcd));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0xce), LanvoDex.ColorSpace.PdfICCColor.b("", 0xd3));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0xd4), LanvoDex.ColorSpace.PdfICCColor.b("", 0xd9));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0xda), LanvoDex.ColorSpace.PdfICCColor.b("", 0xdf));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0xe0), LanvoDex.ColorSpace.PdfICCColor.b("", 230));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0xe6), LanvoDex.ColorSpace.PdfICCColor.b("", 0xeb));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0xec), LanvoDex.ColorSpace.PdfICCColor.b("", 0xf1));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0xf2), LanvoDex.ColorSpace.PdfICCColor.b("", 0xf7));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0xf8), LanvoDex.ColorSpace.PdfICCColor.b("", 0xfd));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0xfe), LanvoDex.ColorSpace.PdfICCColor.b("", 0x103));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 260), LanvoDex.ColorSpace.PdfICCColor.b("", 0x10d));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 270), LanvoDex.ColorSpace.PdfICCColor.b("", 0x115));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x116), LanvoDex.ColorSpace.PdfICCColor.b("", 0x11b));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x11c), LanvoDex.ColorSpace.PdfICCColor.b("", 0x121));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 290), LanvoDex.ColorSpace.PdfICCColor.b("", 0x127));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x128), LanvoDex.ColorSpace.PdfICCColor.b("", 0x12d));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x12e), LanvoDex.ColorSpace.PdfICCColor.b("", 0x133));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x134), LanvoDex.ColorSpace.PdfICCColor.b("", 0x139));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x13a), LanvoDex.ColorSpace.PdfICCColor.b("", 0x13f));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 320), LanvoDex.ColorSpace.PdfICCColor.b("", 0x145));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x146), LanvoDex.ColorSpace.PdfICCColor.b("", 0x14b));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x14c), LanvoDex.ColorSpace.PdfICCColor.b("", 0x151));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x152), LanvoDex.ColorSpace.PdfICCColor.b("", 0x157));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x158), LanvoDex.ColorSpace.PdfICCColor.b("", 0x15d));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 350), LanvoDex.ColorSpace.PdfICCColor.b("", 0x163));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x164), LanvoDex.ColorSpace.PdfICCColor.b("", 0x169));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x16a), LanvoDex.ColorSpace.PdfICCColor.b("", 0x16f));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x170), LanvoDex.ColorSpace.PdfICCColor.b("", 0x175));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x176), LanvoDex.ColorSpace.PdfICCColor.b("", 0x17b));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 380), LanvoDex.ColorSpace.PdfICCColor.b("", 0x181));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x182), LanvoDex.ColorSpace.PdfICCColor.b("", 0x187));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x188), LanvoDex.ColorSpace.PdfICCColor.b("", 0x18d));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x18e), LanvoDex.ColorSpace.PdfICCColor.b("", 0x193));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x194), LanvoDex.ColorSpace.PdfICCColor.b("", 0x199));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 410), LanvoDex.ColorSpace.PdfICCColor.b("", 0x19f));
        }
        else
        {
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x439), LanvoDex.ColorSpace.PdfICCColor.b("", 0x43e));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x53a), LanvoDex.ColorSpace.PdfICCColor.b("", 0x53f));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x53b), LanvoDex.ColorSpace.PdfICCColor.b("", 0x540));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x53c), LanvoDex.ColorSpace.PdfICCColor.b("", 0x541));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x52f), LanvoDex.ColorSpace.PdfICCColor.b("", 0x534));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x530), LanvoDex.ColorSpace.PdfICCColor.b("", 0x535));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x531), LanvoDex.ColorSpace.PdfICCColor.b("", 0x536));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x532), LanvoDex.ColorSpace.PdfICCColor.b("", 0x537));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x4e8), LanvoDex.ColorSpace.PdfICCColor.b("", 0x4ed));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x4e9), LanvoDex.ColorSpace.PdfICCColor.b("", 0x4ee));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x4ea), LanvoDex.ColorSpace.PdfICCColor.b("", 0x4ef));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x4eb), LanvoDex.ColorSpace.PdfICCColor.b("", 0x4f0));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x4d7), LanvoDex.ColorSpace.PdfICCColor.b("", 0x4dc));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x4d8), LanvoDex.ColorSpace.PdfICCColor.b("", 0x4dd));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x4d9), LanvoDex.ColorSpace.PdfICCColor.b("", 0x4de));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x4da), LanvoDex.ColorSpace.PdfICCColor.b("", 0x4df));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x6a8), LanvoDex.ColorSpace.PdfICCColor.b("", 0x6ad));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x6a9), LanvoDex.ColorSpace.PdfICCColor.b("", 0x6ae));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x6aa), LanvoDex.ColorSpace.PdfICCColor.b("", 0x6af));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x6ab), LanvoDex.ColorSpace.PdfICCColor.b("", 0x6b0));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x6b4), LanvoDex.ColorSpace.PdfICCColor.b("", 0x6b9));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x6b5), LanvoDex.ColorSpace.PdfICCColor.b("", 0x6ba));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x6b6), LanvoDex.ColorSpace.PdfICCColor.b("", 0x6bb));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x6b7), LanvoDex.ColorSpace.PdfICCColor.b("", 0x6bc));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x6c0), LanvoDex.ColorSpace.PdfICCColor.b("", 0x6c5));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x6c1), LanvoDex.ColorSpace.PdfICCColor.b("", 0x6c6));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x6c2), LanvoDex.ColorSpace.PdfICCColor.b("", 0x6c7));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x6c3), LanvoDex.ColorSpace.PdfICCColor.b("", 0x6c8));
            this.fontAliases.Add(LanvoDex.ColorSpace.PdfICCColor.b("", 0x6ec), LanvoDex.ColorSpace.PdfICCColor.b("", 0x6f1));
        }
        this.mjr();
    }

    /// <summary>
    /// Runs the same release path as Dispose when the object is collected.
    /// </summary>
    ~FontManager()
    {
        this.Dispose();
    }

    /// <summary>
    /// Disposes only the entries whose keys appear as values in familyNameMap, that is, the ones
    /// registered through the data-taking mjp overloads; entries that FindFont built are just
    /// cleared. A second call, such as from the finalizer after an explicit Dispose, gets a fresh
    /// empty map from mjn(), so the loop does nothing.
    /// </summary>
    public void Dispose()
    {
        using (Dictionary<string, string>.ValueCollection.Enumerator enumerator = this.mjn().Values.GetEnumerator())
        {
            while (true)
            {
                if (!enumerator.MoveNext())
                {
                    break;
                }
                string current = enumerator.Current;
                FontEntry3 entry = (FontEntry3) this.fontEntries[current];
                entry.Dispose();
            }
        }
        this.fontEntries.Clear();
        this.fontAliases.Clear();
        // Dropping the sources and caches also means a later lookup has no source array to rebuild
        // from until mjp(FontSource[]) or mjr() is called again.
        this.fontSources = null;
        this.sourceCache = null;
        this.familyNameMap = null;
        this.pendingItems = null;
    }

    /// <summary>
    /// Uses double-checked locking so that BuildSourceCache runs once per source set even under
    /// concurrent lookups; mjp(FontSource[]) resets the field to null to force a rebuild. Monitor
    /// locks are reentrant, so callers that already hold syncRoot, such as mjs(), can call this.
    /// </summary>
    private ArrayList GetSourceCache()
    {
        if (this.sourceCache == null)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this.syncRoot, ref lockTaken);
                if (this.sourceCache == null)
                {
                    this.sourceCache = this.BuildSourceCache();
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this.syncRoot);
                }
            }
        }
        return this.sourceCache;
    }

    /// <summary>
    /// Lazily creates familyNameMap under the same double-checked lock. Keys are the names given at
    /// registration (an alias or the family itself), and values are the fontEntries keys they point
    /// to.
    /// </summary>
    internal Dictionary<string, string> mjn()
    {
        if (this.familyNameMap == null)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this.syncRoot, ref lockTaken);
                if (this.familyNameMap == null)
                {
                    this.familyNameMap = new Dictionary<string, string>();
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this.syncRoot);
                }
            }
        }
        return this.familyNameMap;
    }

    public string mjo()
    {
        return this.defaultFamily;
    }

    /// <summary>
    /// A null argument is stored as an empty string, so mjp(style) never hands a null name to mjm.
    /// </summary>
    public void mjo(string familyName)
    {
        this.defaultFamily = (familyName != null) ? familyName : string.Empty;
    }

    /// <summary>
    /// The null check comes before the lock so nothing is changed on bad input. The array is
    /// cloned, so later edits to the caller's array do not reach the cache.
    /// </summary>
    public void mjp(FontSource[] sources)
    {
        bool lockTaken = false;
        if (sources == null)
        {
            throw new ArgumentNullException(LanvoDex.ColorSpace.PdfICCColor.b("", 0x1ee));
        }
        try
        {
            Monitor.Enter(this.syncRoot, ref lockTaken);
            this.fontSources = (FontSource[]) sources.Clone();
            // Clearing the cache, every entry and the registration map together keeps all three
            // consistent with the new sources. Without this, FindFont would keep returning entries
            // built from the old sources.
            this.sourceCache = null;
            foreach (object current in this.fontEntries.Keys)
            {
                FontEntry3 entry = (FontEntry3) this.fontEntries[current];
                entry.exr = null;
            }
            this.fontEntries.Clear();
            this.mjn().Clear();
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(this.syncRoot);
            }
        }
    }

    /// <summary>
    /// Returns a copy under the lock, so callers cannot alter the live array and always see a
    /// complete array set by mjp(FontSource[]).
    /// </summary>
    public FontSource[] mjq()
    {
        bool lockTaken = false;
        try
        {
            Monitor.Enter(this.syncRoot, ref lockTaken);
            return (FontSource[]) this.fontSources.Clone();
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(this.syncRoot);
            }
        }
    }

    /// <summary>
    /// Resets the manager to a single SystemFontSource, which also drops every cached and
    /// registered entry.
    /// </summary>
    public void mjr()
    {
        this.mjp(new FontSource[] { new SystemFontSource() });
    }

    /// <summary>
    /// Tries each step in turn: the requested family, then the fallback only when NameUtils.wjn
    /// accepts it, then the default family, then the first font any source can give in Regular
    /// style, and throws only when all of these fail. For example, with family "X", style Bold and
    /// a fallback that wjn rejects, the calls are mjm("X", Bold), mjm(defaultFamily, Bold) and then
    /// mjs().
    /// </summary>
    public override FontHandle2 mjp(string familyName, FontStyle style, string fallbackFamily)
    {
        FontHandle2 font = this.mjm(familyName, style);
        if ((font == null) && NameUtils.wjn(fallbackFamily))
        {
            font = this.mjm(fallbackFamily, style);
        }
        if (font == null)
        {
            font = this.mjp(style);
        }
        if (font == null)
        {
            font = this.mjs();
        }
        if (font == null)
        {
            throw new InvalidOperationException(LanvoDex.ColorSpace.PdfICCColor.b("", 0));
        }
        return font;
    }

    /// <summary>
    /// Each lookup step goes through FindFont, so even a failed name leaves a cached entry behind;
    /// the steps are the exact name, its alias, a derived name and finally a fixed name.
    /// </summary>
    public FontHandle2 mjm(string familyName, FontStyle style)
    {
        FontHandle2 font = this.FindFont(familyName, style);
        if (font != null)
        {
            return font;
        }
        if (this.fontAliases.Contains(familyName))
        {
            font = this.FindFont((string) this.fontAliases[familyName], style);
        }
        if (font != null)
        {
            return font;
        }
        string lookupFamily = null;
        if (familyName == LanvoDex.ColorSpace.PdfICCColor.b("", 10))
        {
            lookupFamily = LanvoDex.ColorSpace.PdfICCColor.b("", 10);
        }
        else if (familyName == LanvoDex.ColorSpace.PdfICCColor.b("", 10))
        {
            lookupFamily = LanvoDex.ColorSpace.PdfICCColor.b("", 10);
        }
        else if (familyName == LanvoDex.ColorSpace.PdfICCColor.b("", 10))
        {
            lookupFamily = LanvoDex.ColorSpace.PdfICCColor.b("", 10);
        }
        else if (familyName == LanvoDex.ColorSpace.PdfICCColor.b("", 10))
        {
            lookupFamily = LanvoDex.ColorSpace.PdfICCColor.b("", 10);
        }
        else
        {
            // When none of the specific names match, only the last space-separated word is
            // removed, once: "Foo Bar Baz" becomes "Foo Bar". A name with no space leaves
            // lookupFamily null, and that null goes to NameUtils.wjn as is.
            int index = familyName.LastIndexOf(' ');
            if (index >= 0)
            {
                lookupFamily = familyName.Substring(0, index);
            }
        }
        if (NameUtils.wjn(lookupFamily))
        {
            font = this.FindFont(lookupFamily, style);
        }
        if (font != null)
        {
            return font;
        }
        // Last resort within mjm; it can still return null, which lets mjp move on to the default
        // family.
        return this.FindFont(LanvoDex.ColorSpace.PdfICCColor.b("", 10), style);
    }

    /// <summary>
    /// Resolves the style against the current default family with the same chain that mjm uses for
    /// any name.
    /// </summary>
    public FontHandle2 mjp(FontStyle style)
    {
        return this.mjm(this.defaultFamily, style);
    }

    /// <summary>
    /// Holds the lock for the whole scan so the cache cannot be replaced while it is being walked.
    /// It returns the Regular handle for the first record in cache order whose abzt() name
    /// resolves, or null when there are no sources or records.
    /// </summary>
    public FontHandle2 mjs()
    {
        bool lockTaken = false;
        try
        {
            Monitor.Enter(this.syncRoot, ref lockTaken);
            foreach (FontRecord2 record in this.GetSourceCache())
            {
                FontHandle2 font = this.FindFont(record.abzt(), FontStyle.Regular);
                if (font != null)
                {
                    return font;
                }
            }
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(this.syncRoot);
            }
        }
        return null;
    }

    /// <summary>
    /// Works in two stages: first it collects the items of every source in array order, then one
    /// FontBuilder expands each item through orf into records. Because of this order, records from
    /// earlier sources come first in the result, which decides what mjs() returns and which record
    /// GroupRecords sees first.
    /// </summary>
    private ArrayList BuildSourceCache()
    {
        ArrayList items = new ArrayList();
        FontSource[] sources = this.fontSources;
        for (int i = 0; i < sources.Length; i++)
        {
            FontSource source = sources[i];
            items.AddRange(source.__n4b227777d4dd1fc61c6f884f());
        }
        ArrayList list = new ArrayList();
        FontBuilder builder = new FontBuilder();
        foreach (FontSourceItem item in items)
        {
            list.AddRange(builder.orf(item));
        }
        return list;
    }

    /// <summary>
    /// Reads the entry without the lock first, and takes the lock and checks again only on a miss,
    /// so an entry is created once per name. A name with no matching records still gets an entry
    /// built from an empty table, so the scan is not repeated. If CreateEntry throws, nothing is
    /// cached and null is returned, so the next request tries again.
    /// </summary>
    private FontHandle2 FindFont(string familyName, FontStyle style)
    {
        FontEntry3 entry = (FontEntry3) this.fontEntries[familyName];
        if (entry == null)
        {
            lock (this.syncRoot)
            {
                entry = (FontEntry3) this.fontEntries[familyName];
                if (entry == null)
                {
                    try
                    {
                        entry = this.CreateEntry(familyName);
                        this.fontEntries[familyName] = entry;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
        }
        return entry.exv(style, false);
    }

    private FontEntry3 CreateEntry(string familyName)
    {
        // Runs three steps in order: collect the matching records, reduce them to one per abzr()
        // key, then build the entry's handles from the survivors.
        ArrayList searchableList = this.FindRecords(familyName);
        Hashtable table = this.GroupRecords(searchableList);
        return this.BuildEntry(familyName, table);
    }

    /// <summary>
    /// Makes two passes over the cache. Records matching the name in abzo() are used first, and
    /// abzn() is checked only when the first pass finds nothing, so a match in abzo() always hides
    /// any match in abzn().
    /// </summary>
    private ArrayList FindRecords(string familyName)
    {
        ArrayList list = new ArrayList();
        foreach (FontRecord2 record in this.GetSourceCache())
        {
            if (record.abzo().ContainsKey(familyName))
            {
                list.Add(record);
            }
        }
        if (list.Count == 0)
        {
            foreach (FontRecord2 record in this.GetSourceCache())
            {
                if (record.abzn().ContainsKey(familyName))
                {
                    list.Add(record);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Keeps one record per abzr() key. When two records share a key, ChooseRecord is called with
    /// the newer record first and the one already kept second.
    /// </summary>
    private Hashtable GroupRecords(ArrayList records)
    {
        Hashtable hashtable = new Hashtable();
        foreach (FontRecord2 record in records)
        {
            FontRecord2 existing = (FontRecord2) hashtable[record.abzr()];
            if (existing == null)
            {
                hashtable[record.abzr()] = record;
            }
            else
            {
                hashtable[record.abzr()] = this.ChooseRecord(record, existing);
            }
        }
        return hashtable;
    }

    /// <summary>
    /// Decision table: a record whose abzp() is true wins over one where it is false. Otherwise, if
    /// only the first has abzq() true, the second wins. Every other case keeps the first. From
    /// GroupRecords, for example, two records with abzp() and abzq() both false keep the later one.
    /// </summary>
    private FontRecord2 ChooseRecord(FontRecord2 first, FontRecord2 second)
    {
        if (first.abzp() && !second.abzp())
        {
            return first;
        }
        if (second.abzp() && !first.abzp())
        {
            return second;
        }
        if (first.abzq() && !second.abzq())
        {
            return second;
        }
        return first;
    }

    /// <summary>
    /// A new FontBuilder is created for each record, and each resulting handle is added to the
    /// entry through exv(font); an empty table gives an entry with no handles.
    /// </summary>
    private FontEntry3 BuildEntry(string familyName, Hashtable records)
    {
        FontEntry3 entry = new FontEntry3(familyName);
        foreach (FontRecord2 record in records.Values)
        {
            FontBuilder builder = new FontBuilder();
            FontHandle2 font = builder.ore(record.abzm(), record.abzs());
            entry.exv(font);
        }
        return entry;
    }

    /// <summary>
    /// Registers an entry from the supplied data only if none exists under that name; a second call
    /// with the same name changes nothing. The name is mapped to itself in familyNameMap, which is
    /// how Dispose and mjt() find it.
    /// </summary>
    internal void mjp(string familyName, object data)
    {
        FontEntry3 entry = (FontEntry3) this.fontEntries[familyName];
        if (entry == null)
        {
            entry = new FontEntry3(familyName);
            entry.exv(true);
            entry.exv(data);
            this.fontEntries[familyName] = entry;
            this.mjn().Add(familyName, familyName);
        }
    }

    /// <summary>
    /// Like the overload above, but the map key is aliasName. If aliasName is already mapped, the
    /// entry is still created while the existing mapping is kept.
    /// </summary>
    internal void mjp(string aliasName, string familyName, object data)
    {
        FontEntry3 entry = (FontEntry3) this.fontEntries[familyName];
        if (entry == null)
        {
            entry = new FontEntry3(familyName);
            entry.exv(true);
            entry.exv(data);
            this.fontEntries[familyName] = entry;
            if (!this.mjn().ContainsKey(aliasName))
            {
                this.mjn().Add(aliasName, familyName);
            }
        }
    }

    /// <summary>
    /// Returns null when no entry exists for the name, whether the name was never registered or was
    /// cleared by mjp(FontSource[]).
    /// </summary>
    internal object mjt(string familyName)
    {
        FontEntry3 entry = (FontEntry3) this.fontEntries[familyName];
        if (entry != null)
        {
            return entry.exq;
        }
        return null;
    }

    /// <summary>
    /// Creates the entry if it is missing, then stores the bytes only when replace is true or exr
    /// is still null, so the first data wins unless the caller asks to replace it.
    /// </summary>
    internal void mjp(string familyName, byte[] data, bool replace)
    {
        FontEntry3 entry = (FontEntry3) this.fontEntries[familyName];
        if (entry == null)
        {
            entry = new FontEntry3(familyName);
            entry.exv(true);
            this.fontEntries[familyName] = entry;
            this.mjn().Add(familyName, familyName);
        }
        if (replace || (entry.exr == null))
        {
            entry.exv(data);
        }
    }

    /// <summary>
    /// Visits every registered pair and builds a handle from the stored exr data, passing both the
    /// map key and the family name. It then attaches the handle and calls exv(false). It relies on
    /// each map value still having an entry in fontEntries, so it must run after registration and
    /// before any mjp(FontSource[]) call clears them.
    /// </summary>
    internal void mjt()
    {
        foreach (KeyValuePair<string, string> pair in this.mjn())
        {
            FontEntry3 entry = (FontEntry3) this.fontEntries[pair.Value];
            FontBuilder builder = new FontBuilder();
            FontHandle2 font = builder.ore(entry.exr, pair.Key, pair.Value);
            entry.exv(font);
            entry.exv(false);
        }
    }
}
