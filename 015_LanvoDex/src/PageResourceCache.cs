/*
 * Builds one name-to-object map of the resources a page uses. It reads several sub-dictionaries of
 * the page's resource dictionary and wraps each entry in a FontLoader2 or an XObjectRenderer.
 * BuildResourceMap is the entry point: it runs the collectors in a fixed order and folds each
 * result into one PropertyBag3 through MergeInto. It then walks a chain of parent dictionaries,
 * reached through the same name key, and merges loaded and named entries from each child found
 * there. Indirect references are resolved with GetOrCreateObject before use, and every call builds
 * its map afresh.
 */
using LanvoDex;
using LanvoDex.Actions;
using System.Collections.Generic;

internal sealed class PageResourceCache
{
    #region singleton

    /// <summary>
    /// Created on the first read of Instance and then returned for every later read.
    /// </summary>
    private static PageResourceCache instance;
    private static object padlock = new object();

    public PageResourceCache()
    { }

    /// <summary>
    /// Checks for null, then creates the instance while holding padlock; the class keeps no other
    /// state between calls.
    /// </summary>
    public static PageResourceCache Instance
    {
        get
        {
            if (instance == null)
            {
                lock (padlock)
                {
                    instance = new PageResourceCache();
                }
            }
            return instance;
        }
    }

    #endregion singleton

    /// <summary>
    /// Returns at most one entry: the value found under the index-0 name, stored under that same
    /// name and left unresolved. Null input or a missing key gives an empty dictionary.
    /// </summary>
    private Dictionary<string, object> CollectDirectEntry(PdfObjectDictionary dictionary, PdfPageBase page)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (dictionary != null)
        {
            IEnabledState value = dictionary.izy(PdfNamedAction.b("", 0));
            if (value != null)
            {
                result.Add(PdfNamedAction.b("", 0), value);
            }
        }
        return result;
    }

    /// <summary>
    /// Gathers entries from two places: first the index-10 sub-dictionary of the given dictionary,
    /// then the index-10 entry of the page's own dictionary, read through a ResourceRegistry.
    /// During the first pass, the loaded map lets several names that reference one target share a
    /// single loader.
    /// </summary>
    private Dictionary<string, object> CollectLoadedEntries(PdfObjectDictionary dictionary, PdfPageBase page)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        Dictionary<IEnabledState, FontLoader2> loaded = new Dictionary<IEnabledState, FontLoader2>();
        if (dictionary == null)
        {
            return result;
        }

        IEnabledState value = dictionary.izy(PdfNamedAction.b("", 10));
        if (value != null)
        {
            // The sub-dictionary may be stored inline or behind a reference, so a reference is
            // resolved before the cast.
            PdfObjectDictionary entries = value is IndirectObjectEntry
                ? (value as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary
                : value as PdfObjectDictionary;
            if (entries != null)
            {
                foreach (KeyValuePair<PdfName, IEnabledState> entry in entries.GetEntries())
                {
                    IndirectObjectEntry reference = entry.Value as IndirectObjectEntry;
                    if (reference != null)
                    {
                        IEnabledState target = reference.GetOrCreateObject();
                        // If names A and B both reference object X, A creates the loader and B
                        // reuses it: two keys, one FontLoader2.
                        if (!loaded.ContainsKey(target))
                        {
                            PdfObjectDictionary targetDictionary = target as PdfObjectDictionary;
                            // RaiseChanging runs once per distinct target, before that target's
                            // loader is built.
                            targetDictionary.RaiseChanging();
                            FontLoader2 loader = new FontLoader2(page, target);
                            result.Add(entry.Key.Encoded(), loader);
                            loaded.Add(target, loader);
                        }
                        else
                        {
                            result.Add(entry.Key.Encoded(), loaded[target]);
                        }
                    }
                    else
                    {
                        // Inline values are never shared; each one gets its own new loader.
                        result.Add(entry.Key.Encoded(), new FontLoader2(page, entry.Value));
                    }
                }
            }
        }

        // The second pass reads page.Dictionary, not the resources argument. Each early return
        // below keeps the entries already gathered in the first pass.
        IEnabledState pageValue = page.Dictionary.izy(PdfNamedAction.b("", 10));
        if (pageValue == null)
        {
            return result;
        }
        IEnabledState inherited = new ResourceRegistry((pageValue as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary).izy(PdfNamedAction.b("", 10));
        if (inherited == null)
        {
            return result;
        }
        PdfObjectDictionary inheritedEntries = inherited as PdfObjectDictionary;
        if (inheritedEntries == null)
        {
            return result;
        }
        // These entries are not checked against the first pass; because result is a Dictionary, a
        // key that is already present makes Add throw ArgumentException.
        foreach (KeyValuePair<PdfName, IEnabledState> entry in inheritedEntries.GetEntries())
        {
            // Dictionary values are stored as the object itself rather than wrapped, while any
            // other value gets a new FontLoader2.
            if (entry.Value is PdfObjectDictionary)
            {
                result.Add(entry.Key.Encoded(), (entry.Value as IndirectObjectEntry).GetOrCreateObject());
            }
            else
            {
                result.Add(entry.Key.Encoded(), new FontLoader2(page, entry.Value));
            }
        }
        return result;
    }

    /// <summary>
    /// Has the same shape as the first pass of CollectLoadedEntries but reads the index-12 name,
    /// with no sharing: two names referencing one target give two separate FontLoader2 instances.
    /// </summary>
    internal static Dictionary<string, object> CollectWrappedEntries(PdfObjectDictionary dictionary, PdfPageBase page)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (dictionary == null)
        {
            return result;
        }
        IEnabledState value = dictionary.izy(PdfNamedAction.b("", 12));
        if (value == null)
        {
            return result;
        }
        PdfObjectDictionary entries = value is IndirectObjectEntry
            ? (value as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary
            : value as PdfObjectDictionary;
        if (entries == null)
        {
            return result;
        }
        foreach (KeyValuePair<PdfName, IEnabledState> entry in entries.GetEntries())
        {
            if (entry.Value is IndirectObjectEntry)
            {
                result.Add(entry.Key.Encoded(), new FontLoader2(page, (entry.Value as IndirectObjectEntry).GetOrCreateObject()));
            }
            else
            {
                result.Add(entry.Key.Encoded(), new FontLoader2(page, entry.Value));
            }
        }
        return result;
    }

    /// <summary>
    /// Reads the index-3 sub-dictionary, inline or by reference, and turns each entry into an
    /// XObjectRenderer built from the target dictionary and the entry's encoded name. An entry that
    /// does not resolve to a dictionary gives a null target.
    /// </summary>
    internal static Dictionary<string, object> CollectNamedEntries(PdfObjectDictionary dictionary)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        // ContainsName is checked first, so the later izy lookups always find a value.
        if (dictionary == null || !dictionary.ContainsName(PdfNamedAction.b("", 3)))
        {
            return result;
        }
        IEnabledState value;
        if (dictionary.izy(PdfNamedAction.b("", 3)) is PdfObjectDictionary)
        {
            value = dictionary.izy(PdfNamedAction.b("", 3));
        }
        else
        {
            value = (dictionary.izy(PdfNamedAction.b("", 3)) as IndirectObjectEntry).GetOrCreateObject();
        }
        // A reference that resolves to something other than a dictionary ends with an empty
        // result.
        if (!(value is PdfObjectDictionary))
        {
            return result;
        }
        foreach (KeyValuePair<PdfName, IEnabledState> entry in ((PdfObjectDictionary)value).GetEntries())
        {
            PdfObjectDictionary target;
            if (entry.Value is IndirectObjectEntry)
            {
                target = (entry.Value as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
            }
            else
            {
                target = entry.Value as PdfObjectDictionary;
            }
            result.Add(entry.Key.Encoded(), new XObjectRenderer(target, entry.Key.Encoded()));
        }
        return result;
    }

    /// <summary>
    /// Works like CollectNamedEntries but on the index-8 name. The target starts as a new empty
    /// dictionary, so a reference with a negative EntryIndex, or one resolving to neither a
    /// dictionary nor a reference, gives the renderer an empty dictionary rather than null.
    /// </summary>
    internal Dictionary<string, object> CollectLinkedEntries(PdfObjectDictionary dictionary)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (dictionary == null || !dictionary.ContainsName(PdfNamedAction.b("", 8)))
        {
            return result;
        }
        IEnabledState value;
        if (dictionary.izy(PdfNamedAction.b("", 8)) is PdfObjectDictionary)
        {
            value = dictionary.izy(PdfNamedAction.b("", 8));
        }
        else
        {
            value = (dictionary.izy(PdfNamedAction.b("", 8)) as IndirectObjectEntry).GetOrCreateObject();
        }
        if (!(value is PdfObjectDictionary))
        {
            return result;
        }
        foreach (KeyValuePair<PdfName, IEnabledState> entry in ((PdfObjectDictionary)value).GetEntries())
        {
            PdfObjectDictionary target = new PdfObjectDictionary();
            IndirectObjectEntry reference = entry.Value as IndirectObjectEntry;
            if (reference == null)
            {
                target = entry.Value as PdfObjectDictionary;
            }
            else if (reference.EntryIndex >= 0)
            {
                IEnabledState resolved = reference.GetOrCreateObject();
                if (resolved is PdfObjectDictionary)
                {
                    target = resolved as PdfObjectDictionary;
                }
                else if (resolved is IndirectObjectEntry)
                {
                    target = (resolved as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                }
            }
            result.Add(entry.Key.Encoded(), new XObjectRenderer(target, entry.Key.Encoded()));
        }
        return result;
    }

    /// <summary>
    /// Reads the same index-10 sub-dictionary as CollectLoadedEntries, but only its indirect
    /// entries, which become XObjectRenderer objects. Inline entries are skipped.
    /// </summary>
    internal Dictionary<string, object> ReadDictionaryEntries(PdfObjectDictionary dictionary)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (dictionary == null || !dictionary.ContainsName(PdfNamedAction.b("", 10)))
        {
            return result;
        }
        IEnabledState value;
        if (dictionary.izy(PdfNamedAction.b("", 10)) is PdfObjectDictionary)
        {
            value = dictionary.izy(PdfNamedAction.b("", 10));
        }
        else
        {
            value = (dictionary.izy(PdfNamedAction.b("", 10)) as IndirectObjectEntry).GetOrCreateObject();
        }
        if (!(value is PdfObjectDictionary))
        {
            return result;
        }
        foreach (KeyValuePair<PdfName, IEnabledState> entry in ((PdfObjectDictionary)value).GetEntries())
        {
            if (!(entry.Value is IndirectObjectEntry))
            {
                continue;
            }
            // This stays an empty dictionary when the resolved value is neither a dictionary nor a
            // reference.
            PdfObjectDictionary target = new PdfObjectDictionary();
            IEnabledState resolved = (entry.Value as IndirectObjectEntry).GetOrCreateObject();
            if (resolved is PdfObjectDictionary)
            {
                target = resolved as PdfObjectDictionary;
            }
            else if (resolved is IndirectObjectEntry)
            {
                target = (resolved as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
            }
            result.Add(entry.Key.Encoded(), new XObjectRenderer(target, entry.Key.Encoded()));
        }
        return result;
    }

    /// <summary>
    /// The merges run in a fixed order: direct, loaded, named, linked, then renderers for index-10.
    /// Names that appear under index 10 therefore reach the map twice, once as a loader and once as
    /// a renderer.
    /// </summary>
    public PropertyBag3 BuildResourceMap(PdfPageBase page)
    {
        PropertyBag3 map = new PropertyBag3();
        PdfObjectDictionary resources = page.GetResources();
        PdfArray2 pageNode = page.LoadPageNode();
        map = MergeInto(map, CollectDirectEntry(resources, page));
        map = MergeInto(map, CollectLoadedEntries(resources, page));
        map = MergeInto(map, CollectNamedEntries(resources));
        map = MergeInto(map, CollectLinkedEntries(resources));
        map = MergeInto(map, ReadDictionaryEntries(resources));
        // The page node is added under the index-3 name only when LoadPageNode returns one.
        if (pageNode != null)
        {
            map.Add(PdfNamedAction.b("", 3), pageNode);
        }

        // HashSet.Add returns false on a second visit, so a parent chain that loops back to an
        // earlier dictionary ends the walk instead of repeating.
        HashSet<PdfObjectDictionary> visited = new HashSet<PdfObjectDictionary>();
        while (resources != null && resources.ContainsName(PdfNamedAction.b("", 3)) && visited.Add(resources))
        {
            PdfObjectDictionary parent;
            if (resources.izy(PdfNamedAction.b("", 3)) is IndirectObjectEntry)
            {
                parent = (resources.izy(PdfNamedAction.b("", 3)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
            }
            else
            {
                parent = resources.izy(PdfNamedAction.b("", 3)) as PdfObjectDictionary;
            }
            if (parent == null)
            {
                break;
            }
            // The walk advances before the parent's entries are scanned. Only an inline dictionary
            // continues the chain; a reference here casts to null and ends the loop at the next
            // check.
            resources = parent.izy(PdfNamedAction.b("", 3)) as PdfObjectDictionary;

            foreach (KeyValuePair<PdfName, IEnabledState> entry in parent.GetEntries())
            {
                PdfObjectDictionary child;
                if (entry.Value is IndirectObjectEntry)
                {
                    child = (entry.Value as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                }
                else
                {
                    child = entry.Value as PdfObjectDictionary;
                }
                // Only children that carry their own index-3 entry contribute; other entries of
                // the parent are ignored.
                if (child == null || !child.ContainsName(PdfNamedAction.b("", 3)))
                {
                    continue;
                }
                PdfObjectDictionary childResources;
                if (child.izy(PdfNamedAction.b("", 3)) is IndirectObjectEntry)
                {
                    childResources = (child.izy(PdfNamedAction.b("", 3)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                }
                else
                {
                    childResources = child.izy(PdfNamedAction.b("", 3)) as PdfObjectDictionary;
                }
                // From each child, only the loaded and named entries are merged. The loaders still
                // receive the current page.
                map = MergeInto(map, CollectLoadedEntries(childResources, page));
                map = MergeInto(map, CollectNamedEntries(childResources));
            }
        }
        return map;
    }

    /// <summary>
    /// Adds every entry in enumeration order and returns the same map instance, so the
    /// reassignments in BuildResourceMap never replace the map. An empty dictionary leaves the map
    /// unchanged.
    /// </summary>
    internal static PropertyBag3 MergeInto(PropertyBag3 map, Dictionary<string, object> entries)
    {
        foreach (KeyValuePair<string, object> entry in entries)
        {
            map.Add(entry.Key, entry.Value);
        }
        return map;
    }
}
