/*
 * A font cache that turns a requested family name and style into a FontFace, building entries on
 * demand and keeping them in the iqv table keyed by name. An entry is built by collecting
 * descriptors from the configured providers, keeping those whose name tables match and picking one
 * preferred descriptor per variant. Each picked descriptor becomes a face inside a CacheEntry.
 * ResolveFont falls back from the requested name to a fallback name, the default CacheName and
 * then the first available font. Shared state is guarded by the lock object iqw with
 * double-checked lazy creation, and SetProviders discards every cached entry and the collected
 * font list. Custom fonts added through StoreEntry, RegisterCacheEntry or StoreBytes are recorded
 * in KeyIndex, and FlushAliases rebuilds their faces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Annotations;

/// <summary>
/// represents a font cache.
/// </summary>
internal partial class ResourceCache : CacheBase3, IDisposable
{

    /// <summary>
    /// Creates both tables and the lock object before anything else, sets the default font name,
    /// fills the iqu substitution table and then installs the default provider.
    /// </summary>
    public ResourceCache()
    {
        int key = 8;
        this.iqu = CollectionFactory.zvq();
        this.iqv = CollectionFactory.zvq();
        this.iqw = new Object();
        this.iqx = Pdf3DActivation.b("", key);
        // The substitution pairs placed in iqu depend on RuntimeSettings.ios(); FindFont uses the
        // requested name as the key and retries the lookup with the mapped value.
        if (RuntimeSettings.ios())
        {
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
        }
        else
        {
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
            this.iqu.Add(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
        }
        // Must run last, because SetProviders locks iqw and clears iqv, which therefore have to
        // exist already.
        this.ResetProviders();
    }

    /// <summary>
    /// The finalizer runs the same cleanup as an explicit Dispose call.
    /// </summary>
    ~ResourceCache()
    {
        this.Dispose();
    }

    /// <summary>
    /// Only entries reached through KeyIndex values are disposed; entries built from providers are
    /// dropped from iqv by the Clear without a Dispose call.
    /// </summary>
    public void Dispose()
    {
        foreach (String name in this.KeyIndex.Values)
        {
            CacheEntry entry = (CacheEntry)this.iqv[name];
            entry.Dispose();
        }
        this.iqv.Clear();
        this.iqu.Clear();
        this.iqy = null;
        this.iqz = null;
        this.ira = null;
        this.irb = null;
    }

    /// <summary>
    /// The descriptor list from all providers is built once per provider set; SetProviders sets iqz
    /// to null so that the next read collects again.
    /// </summary>
    private ArrayList AvailableFonts
    {
        get
        {
            if (this.iqz == null)
            {
                lock (this.iqw)
                {
                    // The second check inside the lock stops two threads that both passed the
                    // first check from collecting the fonts twice.
                    if (this.iqz == null)
                    {
                        this.iqz = this.CollectFonts();
                    }
                }
            }
            return this.iqz;
        }
    }

    /// <summary>
    /// Maps an alias, or a name to itself, onto the iqv key of a custom-registered entry; it is
    /// created on first use under the same lock.
    /// </summary>
    internal Dictionary<string, string> KeyIndex
    {
        get
        {
            if (this.ira == null)
            {
                lock (this.iqw)
                {
                    if (this.ira == null)
                    {
                        this.ira = new Dictionary<string, string>();
                    }
                }
            }
            return this.ira;
        }
    }

    /// <summary>
    /// gets or sets the default font name. 
    /// </summary>
    public string CacheName
    {
        get
        {
            return this.iqx;
        }
        set
        {
            // A null value is stored as String.Empty, so ResolveDefaultFont never passes null to
            // FindFont.
            this.iqx = (value != null) ? value : System.String.Empty;
        }
    }

    /// <summary>
    /// sets the providers of the fonts that the cache uses.
    /// </summary>
    public void SetProviders(ResourceProvider[] providers)
    {
        if (providers == null)
        {
            throw new ArgumentNullException(Pdf3DActivation.b("", 19));
        }
        lock (this.iqw)
        {
            this.iqy = (ResourceProvider[])providers.Clone();
            // Everything derived from the old providers is discarded under the lock: the font
            // list, each entry's aemu, the whole iqv table and KeyIndex, custom registrations
            // included.
            this.iqz = null;
            foreach (Object familyName in this.iqv.Keys)
            {
                CacheEntry cachedFont = (CacheEntry)this.iqv[familyName];
                cachedFont.aemu = null;
            }
            this.iqv.Clear();
            this.KeyIndex.Clear();
        }
    }

    /// <summary>
    /// gets an array of the font providers.
    /// </summary>
    public ResourceProvider[] GetProviders()
    {
        lock (this.iqw)
        {
            // Hands out a copy, so the provider set can only be replaced through SetProviders.
            return (ResourceProvider[])this.iqy.Clone();
        }
    }

    /// <summary>
    /// restores the default font providers.
    /// </summary>
    public void ResetProviders()
    {
        // The default set consists of a single FallbackProvider.
        this.SetProviders(new ResourceProvider[] { new FallbackProvider() });
    }

    /// <summary>
    /// obtains a cached font.
    /// </summary>
    public override FontFace ResolveFont(string name, System.Drawing.FontStyle style, string fallbackName)
    {
        int key = 11;
        FontFace font = this.FindFont(name, style);
        // The fallback name is tried only when the primary lookup failed and AlignmentHelper.ablu
        // accepts fallbackName.
        if (font == null && AlignmentHelper.ablu(fallbackName))
        {
            font = this.FindFont(fallbackName, style);
        }
        if (font == null)
        {
            font = this.ResolveDefaultFont(style);
        }
        if (font == null)
        {
            font = this.LoadFirstFont();
        }
        if (font == null)
        {
            throw new InvalidOperationException(Pdf3DActivation.b("", key));
        }
        return font;
    }

    /// <summary>
    /// obtains a cached font.
    /// </summary>
    public FontFace FindFont(string name, System.Drawing.FontStyle style)
    {
        int key = 1;
        FontFace font = this.GetCachedFont(name, style);
        if (font != null)
        {
            return font;
        }
        // The substitute is looked up only when the name is a key in iqu.
        if (this.iqu.Contains(name))
        {
            font = this.GetCachedFont((string)this.iqu[name], style);
        }
        if (font != null)
        {
            return font;
        }
        string alternative = null;
        // These comparisons map a small fixed set of names to set alternatives; any other name
        // goes to the space-trimming branch.
        if (name == Pdf3DActivation.b("", key))
        {
            alternative = Pdf3DActivation.b("", key);
        }
        else if (name == Pdf3DActivation.b("", key))
        {
            alternative = Pdf3DActivation.b("", key);
        }
        else if (name == Pdf3DActivation.b("", key))
        {
            alternative = Pdf3DActivation.b("", key);
        }
        else if (name == Pdf3DActivation.b("", key))
        {
            alternative = Pdf3DActivation.b("", key);
        }
        else
        {
            // Removes the last space-separated word. For example, "Foo Narrow" has its last space
            // at index 3, so the alternative is "Foo". A name without a space gives -1 and leaves
            // the alternative null.
            int space = name.LastIndexOf(' ');
            if (space >= 0)
            {
                alternative = name.Substring(0, space);
            }
        }
        if (AlignmentHelper.ablu(alternative))
        {
            font = this.GetCachedFont(alternative, style);
        }
        if (font == null)
        {
            // This last-resort lookup uses a fixed name and is reached whenever the alternative
            // was rejected or not found.
            font = this.GetCachedFont(Pdf3DActivation.b("", key), style);
        }
        return font;
    }

    /// <summary>
    /// Resolves the current CacheName through the same chain as any requested name.
    /// </summary>
    public FontFace ResolveDefaultFont(System.Drawing.FontStyle style)
    {
        return this.FindFont(this.iqx, style);
    }

    /// <summary>
    /// Walks the descriptors in provider order and returns the Regular face of the first whose
    /// dux() name yields a face, or null if none does. GetCachedFont takes iqw again on the same
    /// thread, which a C# lock allows.
    /// </summary>
    public FontFace LoadFirstFont()
    {
        lock (this.iqw)
        {
            foreach (FontDescriptor cachedFont in this.AvailableFonts)
            {
                FontFace font = this.GetCachedFont(cachedFont.dux(), System.Drawing.FontStyle.Regular);
                if (font != null)
                {
                    return font;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// collects the fonts of all providers.
    /// </summary>
    private ArrayList CollectFonts()
    {
        ArrayList groups = new ArrayList();
        foreach (ResourceProvider provider in this.iqy)
        {
            groups.AddRange(provider.__n4b227777d4dd1fc61c6f884f());
        }

        ArrayList fonts = new ArrayList();
        FontFactory factory = new FontFactory();
        foreach (FontGroup group in groups)
        {
            fonts.AddRange(factory.uvm(group));
        }
        return fonts;
    }

    /// <summary>
    /// Reads iqv without the lock first and locks only when the name is missing, re-checking inside
    /// so that one entry is built per name. The stored entry then picks the face for the requested
    /// style.
    /// </summary>
    private FontFace GetCachedFont(string name, System.Drawing.FontStyle style)
    {
        CacheEntry entry = (CacheEntry)this.iqv[name];
        if (entry == null)
        {
            lock (this.iqw)
            {
                entry = (CacheEntry)this.iqv[name];
                if (entry == null)
                {
                    try
                    {
                        entry = this.CreateEntry(name);
                        this.iqv[name] = entry;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
        }
        return entry.__n4e07408562bedb8b60ce05c1(style, false);
    }

    /// <summary>
    /// creates a cached font.
    /// </summary>
    private CacheEntry CreateEntry(string name)
    {
        ArrayList fonts = this.FindDescriptors(name);
        System.Collections.Hashtable variants = this.GroupByVariant(fonts);
        return this.BuildEntry(name, variants);
    }

    /// <summary>
    /// obtains a list of fonts that corresponds to the specific font name.
    /// </summary>
    private ArrayList FindDescriptors(string name)
    {
        ArrayList result = new ArrayList();
        foreach (FontDescriptor font in this.AvailableFonts)
        {
            if (font.dus().ContainsKey(name))
            {
                result.Add(font);
            }
        }

        if (result.Count == 0)
        {
            foreach (FontDescriptor font in this.AvailableFonts)
            {
                if (font.dur().ContainsKey(name))
                {
                    result.Add(font);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// groups the fonts by variant, keeping the preferred font of each.
    /// </summary>
    private Hashtable GroupByVariant(ArrayList fonts)
    {
        Hashtable table = new Hashtable();
        foreach (FontDescriptor cachedFont in fonts)
        {
            FontDescriptor existing = (FontDescriptor)table[cachedFont.duv()];
            if (existing == null)
            {
                table[cachedFont.duv()] = cachedFont;
            }
            else
            {
                table[cachedFont.duv()] = this.PreferFont(cachedFont, existing);
            }
        }
        return table;
    }

    /// <summary>
    /// A descriptor whose dut() is true beats one whose dut() is false. When both agree on dut(), a
    /// first descriptor with duu() true loses to a second with duu() false. For example, first (dut
    /// false, duu true) against second (dut false, duu false) returns second. Every other tie
    /// returns first, so a later descriptor replaces an earlier one.
    /// </summary>
    private FontDescriptor PreferFont(FontDescriptor first, FontDescriptor second)
    {
        if (first.dut() && !second.dut())
        {
            return first;
        }
        if (!first.dut() && second.dut())
        {
            return second;
        }
        if (first.duu() && !second.duu())
        {
            return second;
        }
        return first;
    }

    /// <summary>
    /// creates a cached font.
    /// </summary>
    private CacheEntry BuildEntry(string name, Hashtable variants)
    {
        CacheEntry entry = new CacheEntry(name);
        foreach (FontDescriptor font in variants.Values)
        {
            FontFactory factory = new FontFactory();
            FontFace face = factory.uvl(font.duq(), font.duw());
            entry.__n4e07408562bedb8b60ce05c1(face);
        }
        return entry;
    }

    /// <summary>
    /// caches a custom font.
    /// </summary>
    internal void StoreEntry(string name, object font)
    {
        CacheEntry entry = (CacheEntry)this.iqv[name];
        if (entry == null)
        {
            entry = new CacheEntry(name);
            entry.__n4e07408562bedb8b60ce05c1(true);
            entry.__n4e07408562bedb8b60ce05c1(font);
            this.iqv[name] = entry;
            this.KeyIndex.Add(name, name);
        }
    }

    /// <summary>
    /// caches a custom font.
    /// </summary>
    internal void RegisterCacheEntry(string alias, string name, object font)
    {
        CacheEntry entry = (CacheEntry)this.iqv[name];
        if (entry == null)
        {
            entry = new CacheEntry(name);
            entry.__n4e07408562bedb8b60ce05c1(true);
            entry.__n4e07408562bedb8b60ce05c1(font);
            this.iqv[name] = entry;
            if (!this.KeyIndex.ContainsKey(alias))
            {
                this.KeyIndex.Add(alias, name);
            }
        }
    }

    /// <summary>
    /// gets the native font.
    /// </summary>
    internal Object GetNativeFont(string name)
    {
        CacheEntry entry = (CacheEntry)this.iqv[name];
        if (entry != null)
        {
            return entry.aemt;
        }
        return null;
    }

    /// <summary>
    /// caches font data.
    /// </summary>
    internal void StoreBytes(string name, byte[] data, bool replace)
    {
        CacheEntry entry = (CacheEntry)this.iqv[name];
        if (entry == null)
        {
            entry = new CacheEntry(name);
            entry.__n4e07408562bedb8b60ce05c1(true);
            this.iqv[name] = entry;
            this.KeyIndex.Add(name, name);
        }

        if (replace || entry.aemu == null)
        {
            entry.__n4e07408562bedb8b60ce05c1(data);
        }
    }

    /// <summary>
    /// rebuilds the fonts of the registered entries.
    /// </summary>
    internal void FlushAliases()
    {
        using (Dictionary<string, string>.Enumerator enumerator = this.KeyIndex.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, string> entry = enumerator.Current;
                CacheEntry cachedFont = (CacheEntry)this.iqv[entry.Value];
                FontFactory factory = new FontFactory();
                FontFace face = factory.uvl(cachedFont.aemu, entry.Key, entry.Value);
                cachedFont.__n4e07408562bedb8b60ce05c1(face);
                cachedFont.__n4e07408562bedb8b60ce05c1(false);
            }
        }
    }
}
