/*
 * Builds a ResourceDictionary2 for a page by reading several named sub-dictionaries of the page's
 * resource dictionary and wrapping each inner entry, keyed by its name, in a TextOperandParser or
 * a ContentHelper. CollectResources is the entry point: it runs the collectors on
 * page.GetResources(), merges their results in a fixed order through MergeEntries, then follows a
 * chain of dictionaries under one key to pull in more entries. The collectors resolve
 * PdfReferenceHolder values with GetObject before use, and each returns an empty dictionary rather
 * than null when its input is missing. Instance exposes a lazily created shared object.
 */
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;

internal sealed class PageResourceCollector
{
    /// <summary>
    /// Shared object returned by Instance; null until Instance is first read.
    /// </summary>
    private static PageResourceCollector instance;
    /// <summary>
    /// Lock object used when Instance creates the shared object.
    /// </summary>
    private static object syncRoot;

    /// <summary>
    /// Puts the raw value stored under the DecryptString index 15 key into a one-item dictionary
    /// under that same key, without resolving a reference. The result is empty when resources is
    /// null or lacks the key. CollectExtGStateEntries reads the same key but stores each inner item
    /// under its own name instead.
    /// </summary>
    private Dictionary<string, object> CollectDirectEntry(PdfDictionary resources, PdfPageBase page)
    {
        Dictionary<string, object> entries = new Dictionary<string, object>();
        if (resources == null)
        {
            return entries;
        }
        PdfObject value = resources.GetValue(PdfNamedAction.DecryptString("", 15));
        if (value != null)
        {
            entries.Add(PdfNamedAction.DecryptString("", 15), value);
        }
        return entries;
    }

    /// <summary>
    /// Gathers entries from two places that share one key (DecryptString index 1). The first is the
    /// sub-dictionary under that key in resources; the second is reached from page.Dictionary under
    /// the same key. Each inner value is resolved if it is a reference and wrapped in a
    /// TextOperandParser bound to page.
    /// </summary>
    private Dictionary<string, object> CollectPageFontEntries(PdfDictionary resources, PdfPageBase page)
    {
        Dictionary<string, object> entries = new Dictionary<string, object>();
        if (resources == null)
        {
            return entries;
        }
        string key = PdfNamedAction.DecryptString("", 1);
        PdfObject value = resources.GetValue(key);
        if (value != null)
        {
            PdfDictionary fonts;
            if (value is PdfReferenceHolder)
            {
                fonts = (value as PdfReferenceHolder).GetObject() as PdfDictionary;
            }
            else
            {
                fonts = value as PdfDictionary;
            }
            if (fonts != null)
            {
                foreach (KeyValuePair<PdfName, PdfObject> item in fonts.GetItems())
                {
                    if (item.Value is PdfReferenceHolder)
                    {
                        entries.Add(item.Key.GetValue(), new TextOperandParser(page, (item.Value as PdfReferenceHolder).GetObject()));
                    }
                    else
                    {
                        entries.Add(item.Key.GetValue(), new TextOperandParser(page, item.Value));
                    }
                }
            }
        }
        // Second pass: the page dictionary's value under the key may be a reference or a direct
        // dictionary. Any other type ends the method with only the first pass's entries.
        PdfObject parent = page.Dictionary.GetValue(key);
        if (parent == null)
        {
            return entries;
        }
        PdfReferenceHolder parentHolder = parent as PdfReferenceHolder;
        PdfDictionary parentDictionary = parentHolder != null ? parentHolder.GetObject() as PdfDictionary : parent as PdfDictionary;
        if (parentDictionary == null)
        {
            return entries;
        }
        // The resolved dictionary is read through PdfResources with the key again. Unlike the
        // first pass, a reference found here is not resolved, so only a direct dictionary is
        // walked.
        value = new PdfResources(parentDictionary).GetValue(key);
        if (value == null)
        {
            return entries;
        }
        PdfDictionary inheritedFonts = value as PdfDictionary;
        if (inheritedFonts == null)
        {
            return entries;
        }
        foreach (KeyValuePair<PdfName, PdfObject> item in inheritedFonts.GetItems())
        {
            if (item.Value is PdfReferenceHolder)
            {
                entries.Add(item.Key.GetValue(), new TextOperandParser(page, (item.Value as PdfReferenceHolder).GetObject()));
            }
            else
            {
                entries.Add(item.Key.GetValue(), new TextOperandParser(page, item.Value));
            }
        }
        return entries;
    }

    /// <summary>
    /// Static. Wraps each item of the sub-dictionary under the DecryptString index 6 key in a
    /// TextOperandParser for page, resolving both the container and each item if they are
    /// references. A null resources, a missing key or a non-dictionary container gives an empty
    /// result.
    /// </summary>
    internal static Dictionary<string, object> CollectXObjectEntries(PdfDictionary resources, PdfPageBase page)
    {
        Dictionary<string, object> entries = new Dictionary<string, object>();
        if (resources == null)
        {
            return entries;
        }
        PdfObject value = resources.GetValue(PdfNamedAction.DecryptString("", 6));
        if (value == null)
        {
            return entries;
        }
        PdfDictionary container;
        if (value is PdfReferenceHolder)
        {
            container = (value as PdfReferenceHolder).GetObject() as PdfDictionary;
        }
        else
        {
            container = value as PdfDictionary;
        }
        if (container == null)
        {
            return entries;
        }
        foreach (KeyValuePair<PdfName, PdfObject> item in container.GetItems())
        {
            if (item.Value is PdfReferenceHolder)
            {
                entries.Add(item.Key.GetValue(), new TextOperandParser(page, (item.Value as PdfReferenceHolder).GetObject()));
            }
            else
            {
                entries.Add(item.Key.GetValue(), new TextOperandParser(page, item.Value));
            }
        }
        return entries;
    }

    /// <summary>
    /// Static and independent of any page. Each item of the sub-dictionary under the DecryptString
    /// index 2 key becomes a ContentHelper built from the item's dictionary and its name. The
    /// container may be direct or a reference; any other type gives an empty result.
    /// </summary>
    internal static Dictionary<string, object> CollectFontEntries(PdfDictionary resources)
    {
        Dictionary<string, object> entries = new Dictionary<string, object>();
        if (resources == null)
        {
            return entries;
        }
        if (!resources.ContainsKey(PdfNamedAction.DecryptString("", 2)))
        {
            return entries;
        }
        PdfObject value;
        if (!(resources.GetValue(PdfNamedAction.DecryptString("", 2)) is PdfDictionary))
        {
            // A value that is neither a direct dictionary nor a reference leaves value null, and
            // the type check below then returns an empty result.
            PdfReferenceHolder holder = resources.GetValue(PdfNamedAction.DecryptString("", 2)) as PdfReferenceHolder;
            value = holder != null ? holder.GetObject() : null;
        }
        else
        {
            value = resources.GetValue(PdfNamedAction.DecryptString("", 2));
        }
        if (!(value is PdfDictionary))
        {
            return entries;
        }
        foreach (KeyValuePair<PdfName, PdfObject> item in ((PdfDictionary)value).GetItems())
        {
            PdfDictionary entry;
            if (item.Value is PdfReferenceHolder)
            {
                entry = (item.Value as PdfReferenceHolder).GetObject() as PdfDictionary;
            }
            else
            {
                entry = item.Value as PdfDictionary;
            }
            // entry is null when an item, or its resolved target, is not a dictionary; the
            // ContentHelper is still added with that null.
            entries.Add(item.Key.GetValue(), new ContentHelper(entry, item.Key.GetValue()));
        }
        return entries;
    }

    /// <summary>
    /// Finds its container the same way as CollectFontEntries, using the DecryptString index 9 key,
    /// but resolves each item differently depending on its form.
    /// </summary>
    internal Dictionary<string, object> CollectColorSpaceEntries(PdfDictionary resources)
    {
        Dictionary<string, object> entries = new Dictionary<string, object>();
        if (resources == null)
        {
            return entries;
        }
        if (!resources.ContainsKey(PdfNamedAction.DecryptString("", 9)))
        {
            return entries;
        }
        PdfObject value;
        if (!(resources.GetValue(PdfNamedAction.DecryptString("", 9)) is PdfDictionary))
        {
            PdfReferenceHolder holder = resources.GetValue(PdfNamedAction.DecryptString("", 9)) as PdfReferenceHolder;
            value = holder != null ? holder.GetObject() : null;
        }
        else
        {
            value = resources.GetValue(PdfNamedAction.DecryptString("", 9));
        }
        if (!(value is PdfDictionary))
        {
            return entries;
        }
        Dictionary<PdfName, PdfObject> items = ((PdfDictionary)value).GetItems();
        foreach (KeyValuePair<PdfName, PdfObject> item in items)
        {
            // entry starts as an empty dictionary. So a reference with a negative object number,
            // or one whose target is neither a dictionary nor a reference, yields a ContentHelper
            // over an empty dictionary rather than null.
            PdfDictionary entry = new PdfDictionary();
            if (!(item.Value is PdfReferenceHolder))
            {
                // A direct value that is not a dictionary gives null here.
                entry = item.Value as PdfDictionary;
            }
            else if ((item.Value as PdfReferenceHolder).GetReference().ObjectNumber >= 0)
            {
                PdfObject target = (item.Value as PdfReferenceHolder).GetObject();
                if (target is PdfDictionary)
                {
                    entry = target as PdfDictionary;
                }
                else if (target is PdfReferenceHolder)
                {
                    // Resolves one more level when a reference points to another reference. A
                    // longer chain ends as null through the as cast.
                    entry = (target as PdfReferenceHolder).GetObject() as PdfDictionary;
                }
            }
            entries.Add(item.Key.GetValue(), new ContentHelper(entry, item.Key.GetValue()));
        }
        return entries;
    }

    /// <summary>
    /// Walks the dictionary under the DecryptString index 15 key like the two collectors above, but
    /// keeps only items stored as references; the continue skips direct items.
    /// </summary>
    internal Dictionary<string, object> CollectExtGStateEntries(PdfDictionary resources)
    {
        Dictionary<string, object> entries = new Dictionary<string, object>();
        if (resources == null)
        {
            return entries;
        }
        if (!resources.ContainsKey(PdfNamedAction.DecryptString("", 15)))
        {
            return entries;
        }
        PdfObject value;
        if (!(resources.GetValue(PdfNamedAction.DecryptString("", 15)) is PdfDictionary))
        {
            PdfReferenceHolder holder = resources.GetValue(PdfNamedAction.DecryptString("", 15)) as PdfReferenceHolder;
            value = holder != null ? holder.GetObject() : null;
        }
        else
        {
            value = resources.GetValue(PdfNamedAction.DecryptString("", 15));
        }
        if (!(value is PdfDictionary))
        {
            return entries;
        }
        Dictionary<PdfName, PdfObject> items = ((PdfDictionary)value).GetItems();
        foreach (KeyValuePair<PdfName, PdfObject> item in items)
        {
            PdfDictionary entry = new PdfDictionary();
            if (!(item.Value is PdfReferenceHolder))
            {
                continue;
            }
            PdfObject target = (item.Value as PdfReferenceHolder).GetObject();
            if (target is PdfDictionary)
            {
                entry = target as PdfDictionary;
            }
            else if (target is PdfReferenceHolder)
            {
                entry = (target as PdfReferenceHolder).GetObject() as PdfDictionary;
            }
            entries.Add(item.Key.GetValue(), new ContentHelper(entry, item.Key.GetValue()));
        }
        return entries;
    }

    /// <summary>
    /// Reads page.GetResources() once and merges the collectors' results in call order:
    /// CollectDirectEntry, CollectPageFontEntries, CollectFontEntries, CollectColorSpaceEntries,
    /// then CollectExtGStateEntries. That order is the order in which SetItem sees their keys.
    /// </summary>
    public ResourceDictionary2 CollectResources(PdfPageBase page)
    {
        ResourceDictionary2 map = new ResourceDictionary2();
        PdfDictionary resources = page.GetResources();
        PdfArray array = page.GetOrCreateArray();
        map = MergeEntries(map, CollectDirectEntry(resources, page));
        map = MergeEntries(map, CollectPageFontEntries(resources, page));
        map = MergeEntries(map, CollectFontEntries(resources));
        map = MergeEntries(map, CollectColorSpaceEntries(resources));
        map = MergeEntries(map, CollectExtGStateEntries(resources));
        // The array from GetOrCreateArray is stored under the DecryptString index 10 key, which is
        // the same key the loop below follows.
        if (array != null)
        {
            map.SetItem(PdfNamedAction.DecryptString("", 10), array);
        }
        // Holds the dictionaries already entered, compared by reference, so the walk stops if the
        // chain loops back. Example: if resources holds B under the key, B directly holds C, and C
        // holds B, only B's items are walked. The second pass resolves C's value to B, finds B in
        // visited and breaks.
        List<PdfDictionary> visited = new List<PdfDictionary>();
        while (resources != null && resources.ContainsKey(PdfNamedAction.DecryptString("", 10)))
        {
            PdfDictionary container;
            if (resources.GetValue(PdfNamedAction.DecryptString("", 10)) is PdfReferenceHolder)
            {
                container = (resources.GetValue(PdfNamedAction.DecryptString("", 10)) as PdfReferenceHolder).GetObject() as PdfDictionary;
            }
            else
            {
                container = resources.GetValue(PdfNamedAction.DecryptString("", 10)) as PdfDictionary;
            }
            if (container == null || visited.Exists(d => ReferenceEquals(d, container)))
            {
                break;
            }
            visited.Add(container);
            // The next step uses this container's own value under the key. Only a direct
            // dictionary continues the walk; a reference becomes null here and ends the loop.
            resources = container.GetValue(PdfNamedAction.DecryptString("", 10)) as PdfDictionary;
            // Each item of the container that is itself a dictionary holding the key contributes
            // the dictionary stored under that key. Other items are skipped.
            foreach (KeyValuePair<PdfName, PdfObject> item in container.GetItems())
            {
                PdfDictionary child;
                if (item.Value is PdfReferenceHolder)
                {
                    child = (item.Value as PdfReferenceHolder).GetObject() as PdfDictionary;
                }
                else
                {
                    child = item.Value as PdfDictionary;
                }
                if (child == null || !child.ContainsKey(PdfNamedAction.DecryptString("", 10)))
                {
                    continue;
                }
                PdfDictionary nested;
                if (child.GetValue(PdfNamedAction.DecryptString("", 10)) is PdfReferenceHolder)
                {
                    nested = (child.GetValue(PdfNamedAction.DecryptString("", 10)) as PdfReferenceHolder).GetObject() as PdfDictionary;
                }
                else
                {
                    nested = child.GetValue(PdfNamedAction.DecryptString("", 10)) as PdfDictionary;
                }
                // Only these two collectors run on the nested dictionaries, and their merges
                // follow the top-level ones.
                map = MergeEntries(map, CollectPageFontEntries(nested, page));
                map = MergeEntries(map, CollectFontEntries(nested));
            }
        }
        return map;
    }

    /// <summary>
    /// Passes every pair to map.SetItem in the enumeration order of entries and returns the same
    /// map, so calls can be chained as CollectResources does.
    /// </summary>
    internal static ResourceDictionary2 MergeEntries(ResourceDictionary2 map, Dictionary<string, object> entries)
    {
        foreach (KeyValuePair<string, object> entry in entries)
        {
            map.SetItem(entry.Key, entry.Value);
        }
        return map;
    }

    /// <summary>
    /// Creates the shared object on the first read inside a lock on syncRoot, then returns it on
    /// later reads.
    /// </summary>
    public static PageResourceCollector Instance
    {
        get
        {
            if (instance == null)
            {
                lock (syncRoot)
                {
                    instance = new PageResourceCollector();
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Public, so callers can create separate objects besides the one Instance returns.
    /// </summary>
    public PageResourceCollector()
    {
    }

    /// <summary>
    /// Runs before any static member is used, so syncRoot exists before Instance can lock on it.
    /// </summary>
    static PageResourceCollector()
    {
        syncRoot = new object();
    }
}
