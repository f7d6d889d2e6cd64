/*
 * Gathers a page's resource entries into one ResourceMap. Several readers each look up a named
 * sub-dictionary of the page's resource dictionary and return a string-keyed Dictionary, and
 * MergeInto copies each one in. CollectPageResources calls the readers in a fixed order, so an
 * entry merged later reaches akkr after earlier entries with the same key. A value may be stored
 * inline or as a PdfReference, and the readers pass references through aivy() before using them.
 * After the direct readers, a loop follows a chain of dictionaries and runs ReadFonts and
 * ReadResourceRefs on nested ones, stopping if the chain returns to a dictionary it has already
 * seen.
 */
using System.Collections.Generic;

internal sealed class PageResourceCollector
{
    /// <summary>
    /// Shared instance, null until GetInstance first creates it.
    /// </summary>
    private static PageResourceCollector instance;

    /// <summary>
    /// Lock object, assigned in the static constructor.
    /// </summary>
    private static object syncRoot;

    /// <summary>
    /// Returns at most one entry: the object stored under the key from PdfNamedAction.b("", 8),
    /// kept under that same key. The result is empty when resources is null or lacks that key. The
    /// page argument is not read.
    /// </summary>
    private Dictionary<string, object> ReadSingleEntry(PdfDictionary resources, LanvoDex.PdfPageBase page)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (resources == null)
        {
            return result;
        }
        PdfObject entry = resources.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 8));
        if (entry != null)
        {
            result.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), entry);
        }
        return result;
    }

    /// <summary>
    /// Builds FontResource objects from the resources' sub-dictionary under key b("", 19), then
    /// from the same key in the page dictionary through ResourceLookup. The created map is keyed by
    /// the object aivy() returns, so names that point to one target share a single FontResource.
    /// For example, names F1 and F2 that refer to the same object both map to one instance.
    /// </summary>
    private Dictionary<string, object> ReadFonts(PdfDictionary resources, LanvoDex.PdfPageBase page)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        Dictionary<PdfObject, FontResource> created = new Dictionary<PdfObject, FontResource>();
        if (resources == null)
        {
            return result;
        }
        PdfObject fontsEntry = resources.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 19));
        if (fontsEntry != null)
        {
            PdfDictionary fonts;
            // The sub-dictionary may be inline or referenced; if it is not a dictionary, fonts is
            // null and only the page-level lookup below runs.
            if (fontsEntry is PdfReference)
            {
                fonts = (fontsEntry as PdfReference).aivy() as PdfDictionary;
            }
            else
            {
                fonts = fontsEntry as PdfDictionary;
            }
            if (fonts != null)
            {
                foreach (KeyValuePair<PdfName, PdfObject> pair in fonts.Entries())
                {
                    if (pair.Value is PdfReference)
                    {
                        PdfReference reference = pair.Value as PdfReference;
                        if (created.ContainsKey(reference.aivy()))
                        {
                            result.Add(pair.Key.acay(), created[reference.aivy()]);
                        }
                        else
                        {
                            PdfDictionary fontDictionary = reference.aivy() as PdfDictionary;
                            if (fontDictionary != null)
                            {
                                // NotifyModified runs only the first time a target is met, before
                                // its FontResource is created.
                                fontDictionary.NotifyModified();
                            }
                            FontResource font = new FontResource(page, reference.aivy());
                            result.Add(pair.Key.acay(), font);
                            created.Add(reference.aivy(), font);
                        }
                    }
                    else
                    {
                        // Inline values get a new FontResource each time and are not recorded in
                        // created.
                        result.Add(pair.Key.acay(), new FontResource(page, pair.Value));
                    }
                }
            }
        }
        // The second pass reads the same key from the page dictionary itself and returns the
        // first-pass fonts when that key is absent. Otherwise the entry is treated as a
        // PdfReference, the object from aivy() is wrapped in ResourceLookup, and kcy is asked for
        // the key again.
        PdfObject parent = page.Dictionary.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 19));
        if (parent == null)
        {
            return result;
        }
        fontsEntry = new ResourceLookup((parent as PdfReference).aivy() as PdfDictionary).kcy(LanvoDex.Actions.PdfNamedAction.b("", 19));
        if (fontsEntry == null)
        {
            return result;
        }
        // Only a dictionary result is iterated; any other kind ends the method with what has been
        // collected.
        PdfDictionary inherited = fontsEntry as PdfDictionary;
        if (inherited == null)
        {
            return result;
        }
        // Inherited names go into the same result as the first pass, and Dictionary.Add throws on
        // a name that is already present.
        foreach (KeyValuePair<PdfName, PdfObject> pair in inherited.Entries())
        {
            if (pair.Value is PdfDictionary)
            {
                result.Add(pair.Key.acay(), (pair.Value as PdfReference).aivy());
            }
            result.Add(pair.Key.acay(), new FontResource(page, pair.Value));
        }
        return result;
    }

    /// <summary>
    /// Reads the sub-dictionary under key b("", 16) and wraps each entry in a FontResource, passing
    /// referenced values through aivy() first. There is no sharing map here, so two names that
    /// refer to one object get separate instances.
    /// </summary>
    internal static Dictionary<string, object> ReadNestedResources(PdfDictionary resources, LanvoDex.PdfPageBase page)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (resources == null)
        {
            return result;
        }
        PdfObject entry = resources.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 16));
        if (entry == null)
        {
            return result;
        }
        PdfDictionary items;
        if (entry is PdfReference)
        {
            items = (entry as PdfReference).aivy() as PdfDictionary;
        }
        else
        {
            items = entry as PdfDictionary;
        }
        if (items == null)
        {
            return result;
        }
        foreach (KeyValuePair<PdfName, PdfObject> pair in items.Entries())
        {
            if (pair.Value is PdfReference)
            {
                result.Add(pair.Key.acay(), new FontResource(page, (pair.Value as PdfReference).aivy()));
            }
            else
            {
                result.Add(pair.Key.acay(), new FontResource(page, pair.Value));
            }
        }
        return result;
    }

    /// <summary>
    /// Wraps each value of the sub-dictionary under key b("", 18) in a ContentStreamHelper,
    /// together with its name. The result is empty if resources is null, lacks the key, or the
    /// entry does not lead to a dictionary.
    /// </summary>
    internal static Dictionary<string, object> ReadResourceRefs(PdfDictionary resources)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (resources == null)
        {
            return result;
        }
        if (!resources.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 18)))
        {
            return result;
        }
        PdfObject entry;
        if (resources.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 18)) is PdfDictionary)
        {
            entry = resources.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        else
        {
            // A non-dictionary value is handled as a PdfReference and passed through aivy(); the
            // type check below rejects any result that is not a dictionary.
            entry = (resources.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfReference).aivy();
        }
        if (!(entry is PdfDictionary))
        {
            return result;
        }
        foreach (KeyValuePair<PdfName, PdfObject> pair in ((PdfDictionary)entry).Entries())
        {
            PdfDictionary item;
            // A value that is neither a dictionary nor a reference to one leaves item null, and
            // ContentStreamHelper still receives it.
            if (pair.Value is PdfReference)
            {
                item = (pair.Value as PdfReference).aivy() as PdfDictionary;
            }
            else
            {
                item = pair.Value as PdfDictionary;
            }
            result.Add(pair.Key.acay(), new ContentStreamHelper(item, pair.Key.acay()));
        }
        return result;
    }

    /// <summary>
    /// Uses the same lookup as ReadResourceRefs, but for key b("", 3). A reference whose aivu is
    /// negative is not followed, and a target that is itself a PdfReference is followed one more
    /// step.
    /// </summary>
    internal Dictionary<string, object> ReadFormObjects(PdfDictionary resources)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (resources == null)
        {
            return result;
        }
        if (!resources.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 3)))
        {
            return result;
        }
        PdfObject entry;
        if (resources.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 3)) is PdfDictionary)
        {
            entry = resources.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        else
        {
            entry = (resources.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfReference).aivy();
        }
        if (!(entry is PdfDictionary))
        {
            return result;
        }
        Dictionary<PdfName, PdfObject> entries = ((PdfDictionary)entry).Entries();
        foreach (KeyValuePair<PdfName, PdfObject> pair in entries)
        {
            // Starts as an empty PdfDictionary, so a reference with negative aivu, or one whose
            // target is some other kind, is wrapped with this empty dictionary instead of null.
            PdfDictionary item = new PdfDictionary();
            if (!(pair.Value is PdfReference))
            {
                item = pair.Value as PdfDictionary;
                result.Add(pair.Key.acay(), new ContentStreamHelper(item, pair.Key.acay()));
                continue;
            }
            if ((pair.Value as PdfReference).aivu >= 0)
            {
                PdfObject target = (pair.Value as PdfReference).aivy();
                if (target is PdfDictionary)
                {
                    item = target as PdfDictionary;
                }
                else if (target is PdfReference)
                {
                    item = (target as PdfReference).aivy() as PdfDictionary;
                }
            }
            result.Add(pair.Key.acay(), new ContentStreamHelper(item, pair.Key.acay()));
        }
        return result;
    }

    /// <summary>
    /// Reads key b("", 0) the way ReadFormObjects does, but wraps only values stored as
    /// PdfReference. Inline values are skipped, and aivu is not checked.
    /// </summary>
    internal Dictionary<string, object> ReadFormReferences(PdfDictionary resources)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (resources == null)
        {
            return result;
        }
        if (!resources.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 0)))
        {
            return result;
        }
        PdfObject entry;
        if (resources.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 0)) is PdfDictionary)
        {
            entry = resources.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        else
        {
            entry = (resources.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfReference).aivy();
        }
        if (!(entry is PdfDictionary))
        {
            return result;
        }
        Dictionary<PdfName, PdfObject> entries = ((PdfDictionary)entry).Entries();
        foreach (KeyValuePair<PdfName, PdfObject> pair in entries)
        {
            PdfDictionary item = new PdfDictionary();
            if (!(pair.Value is PdfReference))
            {
                continue;
            }
            PdfObject target = (pair.Value as PdfReference).aivy();
            if (target is PdfDictionary)
            {
                item = target as PdfDictionary;
            }
            else if (target is PdfReference)
            {
                item = (target as PdfReference).aivy() as PdfDictionary;
            }
            result.Add(pair.Key.acay(), new ContentStreamHelper(item, pair.Key.acay()));
        }
        return result;
    }

    /// <summary>
    /// Merges the readers' output in this order: single entry, fonts, resource refs, form objects,
    /// form references, then the aom() array under b("", 0). Each MergeInto call returns the same
    /// map it was given.
    /// </summary>
    public ResourceMap CollectPageResources(LanvoDex.PdfPageBase page)
    {
        ResourceMap result = new ResourceMap();
        // The resources variable is reassigned by the loop below, so the readers above each see
        // the page's own resources.
        PdfDictionary resources = page.GetResources();
        PdfArray annotations = page.aom();
        result = MergeInto(result, ReadSingleEntry(resources, page));
        result = MergeInto(result, ReadFonts(resources, page));
        result = MergeInto(result, ReadResourceRefs(resources));
        result = MergeInto(result, ReadFormObjects(resources));
        result = MergeInto(result, ReadFormReferences(resources));
        if (annotations != null)
        {
            result.akkr(LanvoDex.Actions.PdfNamedAction.b("", 0), annotations);
        }
        // Each pass takes the dictionary under b("", 0) in the current one, moves resources to the
        // entry under the same key inside it, and scans its entries. visited.Add returns false for
        // a dictionary already met, and that ends the loop. For example, with a chain R1 → O1 → R2
        // → O2 → R1, the loop scans O1 and O2 and stops when R1 comes round again.
        HashSet<PdfDictionary> visited = new HashSet<PdfDictionary>();
        while (resources != null && visited.Add(resources) && resources.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 0)))
        {
            PdfDictionary objects;
            if (resources.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 0)) is PdfReference)
            {
                objects = (resources.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfReference).aivy() as PdfDictionary;
            }
            else
            {
                objects = resources.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfDictionary;
            }
            if (objects == null)
            {
                break;
            }
            // Only an inline PdfDictionary is taken here; any other value makes resources null and
            // ends the loop after this pass.
            resources = objects.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfDictionary;
            foreach (KeyValuePair<PdfName, PdfObject> pair in objects.Entries())
            {
                PdfDictionary item;
                if (pair.Value is PdfReference)
                {
                    item = (pair.Value as PdfReference).aivy() as PdfDictionary;
                }
                else
                {
                    item = pair.Value as PdfDictionary;
                }
                // Entries that are not dictionaries or that lack the key are skipped. For the
                // rest, the dictionary under that key feeds ReadFonts and ReadResourceRefs, which
                // both return an empty result when it is null.
                if (item == null || !item.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 0)))
                {
                    continue;
                }
                PdfDictionary nested = null;
                if (item.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 0)) is PdfReference)
                {
                    nested = (item.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfReference).aivy() as PdfDictionary;
                }
                else
                {
                    nested = item.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfDictionary;
                }
                result = MergeInto(result, ReadFonts(nested, page));
                result = MergeInto(result, ReadResourceRefs(nested));
            }
        }
        return result;
    }

    /// <summary>
    /// Copies each pair into target through akkr in enumeration order and returns target itself, so
    /// calls can be chained. Empty entries leave target unchanged.
    /// </summary>
    internal static ResourceMap MergeInto(ResourceMap target, Dictionary<string, object> entries)
    {
        foreach (KeyValuePair<string, object> pair in entries)
        {
            target.akkr(pair.Key, pair.Value);
        }
        return target;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static PageResourceCollector GetInstance()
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

    /// <summary>
    /// Runs before any static member is used, so syncRoot already exists when GetInstance first
    /// locks on it.
    /// </summary>
    static PageResourceCollector()
    {
        syncRoot = new object();
    }
}
