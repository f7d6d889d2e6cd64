/*
 * Resolves font names to cached Document4 fonts and holds fonts registered from raw data, all
 * behind a single shared instance. A lookup runs from ResolveFontWithFallback through
 * ResolveFontByName to GetCachedFont, which on a miss builds a CacheEntry from the
 * FontSpecification list that is loaded lazily from the ContentProvider sources. Registration is a
 * second path: AddEntry, AddAlias and SetData create pending entries and record them in the name
 * index, and RefreshEntries later turns each entry's data into a font. The entries table, the name
 * index and the font list are shared state guarded by syncRoot. SetSources clears both the entries
 * and the name index, so it invalidates everything built before it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// The entries table holds two kinds of CacheEntry: those built on demand from the specification
/// list by name lookup, and those registered through AddEntry, AddAlias or SetData that are listed
/// in nameIndex.
/// </summary>
internal class NamedActionCache : ActionCacheBase, IDisposable
{
    /// <summary>
    /// Created in the static constructor before substitutions is assigned, so the instance
    /// constructor must not read substitutions.
    /// </summary>
    private static NamedActionCache instance;
    /// <summary>
    /// Maps a requested font name to another name to try when the requested one yields no font; it
    /// is shared by every lookup and filled once per process.
    /// </summary>
    private static Hashtable substitutions;
    /// <summary>
    /// Keyed by font name; each value is a CacheEntry that is built on first lookup or registered
    /// through the internal add methods.
    /// </summary>
    private Hashtable entries;
    private object syncRoot;
    private string defaultName;
    /// <summary>
    /// A private copy of the provider array; a caller's later changes to the array it passed do not
    /// reach here.
    /// </summary>
    private ContentProvider[] sources;
    /// <summary>
    /// Null until first needed and reset to null by SetSources, so the next GetFonts call reloads
    /// from the current sources.
    /// </summary>
    private ArrayList fonts;
    /// <summary>
    /// Maps a registered name to the key of its entry in entries; for aliases the two differ.
    /// Created lazily by GetNameIndex.
    /// </summary>
    private Dictionary<string, string> nameIndex;

    static NamedActionCache()
    {
        instance = new NamedActionCache();
        substitutions = TableFactory.CreateCaseInsensitiveTable();
        // The substitution pairs depend on the platform, so Unix and other systems get different
        // tables.
        if (EnvironmentHelper.IsUnix())
        {
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        else
        {
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
            substitutions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
    }

    private NamedActionCache()
    {
        this.entries = TableFactory.CreateCaseInsensitiveTable();
        this.syncRoot = new object();
        this.defaultName = LanvoDex.Actions.PdfNamedAction.b("", 1);
        // Runs SetSources, which also creates the empty name index through GetNameIndex, so every
        // instance starts with the default provider and no entries.
        this.ResetSources();
    }

    protected override void ReleaseResources()
    {
        // The base class's release hook reuses Dispose, so both routes drop the same state.
        this.Dispose();
    }

    public void Dispose()
    {
        // Only entries listed in the name index are disposed; entries built by name lookup are
        // dropped by the Clear below without a Dispose call.
        foreach (string str in this.GetNameIndex().Values)
        {
            CacheEntry entry = (CacheEntry) this.entries[str];
            entry.Dispose();
        }
        this.entries.Clear();
        // substitutions is static, so clearing it empties the substitution table for every later
        // lookup in the process.
        substitutions.Clear();
        this.sources = null;
        this.fonts = null;
        this.nameIndex = null;
    }

    public void SetSources(ContentProvider[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        lock (this.syncRoot)
        {
            // Cloning keeps later edits to the caller's array from changing which providers are
            // read.
            this.sources = (ContentProvider[]) A_0.Clone();
            this.fonts = null;
            // Each entry's data is set to null before the table is cleared, so anything still
            // holding an entry no longer sees its old bytes.
            foreach (object key in this.entries.Keys)
            {
                CacheEntry entry = (CacheEntry) this.entries[key];
                entry.Data = null;
            }
            this.entries.Clear();
            // Entries and name index are cleared together, so RefreshEntries and Dispose never
            // look up keys that are missing from entries.
            this.GetNameIndex().Clear();
        }
    }

    public ContentProvider[] GetSources()
    {
        ContentProvider[] sprArray;
        lock (this.syncRoot)
        {
            // Returns a copy taken under the lock, so callers cannot replace providers inside the
            // cache.
            sprArray = (ContentProvider[]) this.sources.Clone();
        }
        return sprArray;
    }

    public void ResetSources()
    {
        // Falls back to a single FontFinder provider; this is also the state every new instance
        // starts in.
        this.SetSources(new ContentProvider[] { new FontFinder() });
    }

    private ArrayList GetFonts()
    {
        // Double-checked lazy load: the unlocked test skips the lock once the list exists, and the
        // second test inside the lock stops two threads from loading it twice.
        if (this.fonts == null)
        {
            lock (this.syncRoot)
            {
                if (this.fonts == null)
                {
                    this.fonts = this.LoadFonts();
                }
            }
        }
        return this.fonts;
    }

    private ArrayList LoadFonts()
    {
        ArrayList list = new ArrayList();
        // First gathers every ContentPart from all providers in array order, then expands each
        // part into zero or more specifications, so the order of the result follows the provider
        // order.
        foreach (ContentProvider provider in this.sources)
        {
            list.AddRange(provider.GetSources());
        }
        ArrayList result = new ArrayList();
        FontBuilder builder = new FontBuilder();
        foreach (ContentPart part in list)
        {
            result.AddRange(builder.CreateSpecifications(part));
        }
        return result;
    }

    private Document4 GetCachedFont(string A_0, FontStyle A_1)
    {
        // Double-checked lookup: the read without the lock serves hits quickly, and the read
        // repeated inside the lock stops two threads from building the same entry.
        CacheEntry entry = (CacheEntry) this.entries[A_0];
        if (entry == null)
        {
            lock (this.syncRoot)
            {
                entry = (CacheEntry) this.entries[A_0];
                if (entry == null)
                {
                    try
                    {
                        entry = this.BuildEntry(A_0);
                        this.entries[A_0] = entry;
                    }
                    catch (Exception)
                    {
                        // A failed build stores nothing, so the next request for the same name
                        // tries the build again instead of caching the failure.
                        return null;
                    }
                }
            }
        }
        // The style is chosen from the entry's fonts by CacheEntry.GetFont; the entry itself holds
        // at most one specification per style.
        return entry.GetFont(A_1, false);
    }

    public Document4 ResolveDefaultFont(FontStyle A_0)
    {
        return this.ResolveFontByName(this.defaultName, A_0);
    }

    private CacheEntry BuildEntry(string A_0)
    {
        // Name lookup, then style grouping, then font construction; an empty specification list
        // still produces an entry with no fonts, and that entry is cached.
        ArrayList specifications = this.FindSpecifications(A_0);
        Hashtable families = GroupByStyle(specifications);
        return CreateEntry(A_0, families);
    }

    private ArrayList FindSpecifications(string A_0)
    {
        ArrayList result = new ArrayList();
        foreach (FontSpecification spec in this.GetFonts())
        {
            // A match by SecondaryBrush takes precedence; PrimaryBrush is only tried when no
            // specification matched that way.
            if (spec.SecondaryBrush().ContainsKey(A_0))
            {
                result.Add(spec);
            }
        }
        if (result.Count == 0)
        {
            foreach (FontSpecification spec in this.GetFonts())
            {
                if (spec.PrimaryBrush().ContainsKey(A_0))
                {
                    result.Add(spec);
                }
            }
        }
        return result;
    }

    public override Document4 ResolveFontWithFallback(string A_0, FontStyle A_1, string A_2)
    {
        // Fallback order: the requested name, then the alternate name if it is not empty, then the
        // default name, then the first font that loads, and an exception only if all of them fail.
        Document4 font = this.ResolveFontByName(A_0, A_1);
        if (font == null && CommonHelpers.IsNotEmpty(A_2))
        {
            font = this.ResolveFontByName(A_2, A_1);
        }
        if (font == null)
        {
            font = this.ResolveDefaultFont(A_1);
        }
        if (font == null)
        {
            font = this.FindFirstFont();
        }
        if (font == null)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        return font;
    }

    public Document4 ResolveFontByName(string A_0, FontStyle A_1)
    {
        // Each attempt goes through GetCachedFont, so every name tried along the way, including
        // names that fail, gets its own cache entry.
        Document4 font = this.GetCachedFont(A_0, A_1);
        if (font != null)
        {
            return font;
        }
        if (substitutions.Contains(A_0))
        {
            font = this.GetCachedFont((string) substitutions[A_0], A_1);
        }
        if (font != null)
        {
            return font;
        }
        string str = null;
        // Four particular names are mapped to fixed replacements here; any other name falls
        // through to the trimming rule below.
        if (A_0 == LanvoDex.Actions.PdfNamedAction.b("", 8))
        {
            str = LanvoDex.Actions.PdfNamedAction.b("", 8);
        }
        else if (A_0 == LanvoDex.Actions.PdfNamedAction.b("", 8))
        {
            str = LanvoDex.Actions.PdfNamedAction.b("", 8);
        }
        else if (A_0 == LanvoDex.Actions.PdfNamedAction.b("", 8))
        {
            str = LanvoDex.Actions.PdfNamedAction.b("", 8);
        }
        else if (A_0 == LanvoDex.Actions.PdfNamedAction.b("", 8))
        {
            str = LanvoDex.Actions.PdfNamedAction.b("", 8);
        }
        else
        {
            // Drops the last space-separated word, so "Foo Bar Baz" retries as "Foo Bar". A name
            // with no space yields no shorter name, and this step is skipped.
            int length = A_0.LastIndexOf(' ');
            if (length >= 0)
            {
                str = A_0.Substring(0, length);
            }
        }
        if (CommonHelpers.IsNotEmpty(str))
        {
            font = this.GetCachedFont(str, A_1);
        }
        if (font != null)
        {
            return font;
        }
        // The last step always tries one fixed name, whatever was requested.
        return this.GetCachedFont(LanvoDex.Actions.PdfNamedAction.b("", 8), A_1);
    }

    public Document4 FindFirstFont()
    {
        // Holds the lock for the whole scan; GetCachedFont takes the same lock again, which works
        // because Monitor locks are reentrant on the same thread.
        lock (this.syncRoot)
        {
            foreach (FontSpecification spec in this.GetFonts())
            {
                // Only the Regular style is tried for each specification, and the first one whose
                // display name gives a font wins.
                Document4 font = this.GetCachedFont(spec.DisplayName(), FontStyle.Regular);
                if (font != null)
                {
                    return font;
                }
            }
        }
        return null;
    }

    private static Hashtable GroupByStyle(ArrayList A_0)
    {
        Hashtable hashtable = new Hashtable();
        foreach (FontSpecification spec in A_0)
        {
            // Keyed by spec.Style(), so at most one specification survives per style value, and
            // SelectPreferred settles each collision.
            FontSpecification existing = (FontSpecification) hashtable[spec.Style()];
            if (existing == null)
            {
                hashtable[spec.Style()] = spec;
            }
            else
            {
                hashtable[spec.Style()] = SelectPreferred(spec, existing);
            }
        }
        return hashtable;
    }

    /// <summary>
    /// Preference order: bold beats non-bold, then non-italic beats italic, then the larger
    /// typeface size. On equal size the first argument wins, which in GroupByStyle is the newer
    /// spec. For example, if both are bold and only A_0 is italic, A_1 is returned.
    /// </summary>
    private static FontSpecification SelectPreferred(FontSpecification A_0, FontSpecification A_1)
    {
        if (A_0.Bold() != A_1.Bold())
        {
            return A_0.Bold() ? A_0 : A_1;
        }
        if (A_0.Italic() != A_1.Italic())
        {
            return A_0.Italic() ? A_1 : A_0;
        }
        if (A_0.Typeface().GetSize() >= A_1.Typeface().GetSize())
        {
            return A_0;
        }
        return A_1;
    }

    private static CacheEntry CreateEntry(string A_0, Hashtable A_1)
    {
        CacheEntry entry = new CacheEntry(A_0);
        foreach (FontSpecification spec in A_1.Values)
        {
            // A new FontBuilder is made for each specification, so no builder state carries over
            // from one font to the next.
            FontBuilder builder = new FontBuilder();
            Document4 font = builder.CreateFont(spec.Typeface(), spec.FamilyName());
            entry.AddFont(font);
        }
        return entry;
    }

    internal void AddEntry(string A_0, object A_1)
    {
        // An existing entry is left as it is, and the value passed in is ignored; the first
        // registration of a name wins.
        CacheEntry entry = (CacheEntry) this.entries[A_0];
        if (entry != null)
        {
            return;
        }
        entry = new CacheEntry(A_0);
        // Pending stays set until RefreshEntries builds the font from the entry's data.
        entry.SetPending(true);
        entry.SetValue(A_1);
        this.entries[A_0] = entry;
        // Dictionary.Add throws if the name is already in the index without a matching entry in
        // entries.
        this.GetNameIndex().Add(A_0, A_0);
    }

    internal void AddAlias(string A_0, string A_1, object A_2)
    {
        // The entry is stored under A_1 and A_0 is only an index key, so several aliases can point
        // to one entry. The first alias recorded for A_0 is kept.
        CacheEntry entry = (CacheEntry) this.entries[A_1];
        if (entry != null)
        {
            return;
        }
        entry = new CacheEntry(A_1);
        entry.SetPending(true);
        entry.SetValue(A_2);
        this.entries[A_1] = entry;
        if (!this.GetNameIndex().ContainsKey(A_0))
        {
            this.GetNameIndex().Add(A_0, A_1);
        }
    }

    /// <summary>
    /// Returns null both when the name is unknown and when the entry's value is null; callers
    /// cannot tell the two apart.
    /// </summary>
    internal object GetValue(string A_0)
    {
        CacheEntry entry = (CacheEntry) this.entries[A_0];
        if (entry != null)
        {
            return entry.Value;
        }
        return null;
    }

    internal void SetData(string A_0, byte[] A_1, bool A_2)
    {
        CacheEntry entry = (CacheEntry) this.entries[A_0];
        if (entry == null)
        {
            entry = new CacheEntry(A_0);
            entry.SetPending(true);
            this.entries[A_0] = entry;
            this.GetNameIndex().Add(A_0, A_0);
        }
        // Existing data is replaced only when A_2 is true; otherwise the first data stored for the
        // name is kept.
        if (A_2 || entry.Data == null)
        {
            entry.SetData(A_1);
        }
    }

    internal void RefreshEntries()
    {
        // Walks the index values, which are entry keys, so an alias and its target name build
        // fonts for the same entry. Each entry's data is turned into a font under its key, and
        // pending is cleared.
        foreach (string str in this.GetNameIndex().Values)
        {
            CacheEntry entry = (CacheEntry) this.entries[str];
            FontBuilder builder = new FontBuilder();
            Document4 font = builder.CreateFont(entry.Data, str);
            entry.AddFont(font);
            entry.SetPending(false);
        }
    }

    internal Dictionary<string, string> GetNameIndex()
    {
        // Same double-checked lazy creation as GetFonts; the index is rebuilt empty on first use
        // after Dispose has nulled it.
        if (this.nameIndex == null)
        {
            lock (this.syncRoot)
            {
                if (this.nameIndex == null)
                {
                    this.nameIndex = new Dictionary<string, string>();
                }
            }
        }
        return this.nameIndex;
    }

    public string GetDefaultName()
    {
        return this.defaultName;
    }

    public void SetDefaultName(string A_0)
    {
        // A null name is stored as an empty string, so ResolveDefaultFont never passes null to
        // ResolveFontByName.
        if (A_0 == null)
        {
            A_0 = string.Empty;
        }
        this.defaultName = A_0;
    }

    /// <summary>
    /// Always returns the single instance made in the static constructor; a disposed instance is
    /// not replaced.
    /// </summary>
    public static NamedActionCache Instance()
    {
        return instance;
    }
}
