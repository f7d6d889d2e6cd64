/*
 * Gathers the named resource entries a page can reach into one PdfPageResources collection.
 * GetPageResources starts from the page's resource dictionary and merges in what
 * CollectInheritedResources and BuildReferenceEntries produce for it. It then walks down a chain
 * of dictionaries stored under one key, feeding each child's nested dictionary through the same
 * two collectors. MergeResources adds every collected entry to the shared collection, and
 * GetResourceString uses the finished collection to decode text from one entry. GetInstance hands
 * out one shared instance, but the constructor is public too.
 */
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exporting;

internal sealed partial class ResourceResolver
{

    /// <summary>
    /// Set by the first GetInstance call that finds it null; later calls return this same object.
    /// </summary>
    private static ResourceResolver instance = null;
    private static readonly object lockObject = new object();

    /// <summary>
    /// PdfResources Cache instance
    /// </summary>
    public static ResourceResolver GetInstance()
    {
        if (instance == null)
        {
            lock (lockObject)
            {
                instance = new ResourceResolver();
            }
        }
        return instance;
    }

    public ResourceResolver()
    {
    }

    /// <summary>
    /// Get PageResources
    /// </summary>
    /// <param name="page"></param>
    /// <returns></returns>
    public PdfPageResources GetPageResources(PdfPageBase page)
    {
        // Starts empty; each MergeResources call adds into this one object and hands it back, so
        // entries pile up in the order the merges run.
        PdfPageResources pageResource = new PdfPageResources();
        PdfDictionary resource = page.GetResources();
        // The entries wrapped as ResourceValue from CollectInheritedResources are added before the
        // PdfResourceObject entries from BuildReferenceEntries.
        pageResource = MergeResources(pageResource, CollectInheritedResources(resource, page));
        pageResource = MergeResources(pageResource, BuildReferenceEntries(resource));

        PdfDictionary resourceDictionary;
        PdfDictionary subResource;
        PdfDictionary childResource;
        // Each pass reads the entry under the key from PdfNamedAction.b("", 13), following an
        // indirect reference if there is one. The same key inside the result becomes the next
        // level of the walk.
        while (resource != null && resource.ContainsKey(PdfNamedAction.b("", 13)))
        {
            if (resource.GetValue(PdfNamedAction.b("", 13)) is PdfReference)
            {
                resourceDictionary = (resource.GetValue(PdfNamedAction.b("", 13)) as PdfReference).Object as PdfDictionary;
            }
            else
            {
                resourceDictionary = resource.GetValue(PdfNamedAction.b("", 13)) as PdfDictionary;
            }

            resource = resourceDictionary.GetValue(PdfNamedAction.b("", 13)) as PdfDictionary;

            // References are followed to their target. A stream is swapped for an empty
            // dictionary, which lacks the key and so ends the walk.
            foreach (KeyValuePair<PdfName, PdfObject> kvir in resourceDictionary.Items())
            {
                if (kvir.Value is PdfReference)
                {
                    subResource = (kvir.Value as PdfReference).Object as PdfDictionary;
                }
                else if (kvir.Value is PdfStream)
                {
                    subResource = new PdfDictionary();
                }
                else
                {
                    subResource = kvir.Value as PdfDictionary;
                }

                // Clearing resource does not leave the foreach; the remaining children are still
                // merged, and the while loop ends only after this pass.
                if (!subResource.ContainsKey(PdfNamedAction.b("", 13)))
                {
                    resource = null;
                    continue;
                }

                if (subResource.GetValue(PdfNamedAction.b("", 13)) is PdfReference)
                {
                    childResource = (subResource.GetValue(PdfNamedAction.b("", 13)) as PdfReference).Object as PdfDictionary;
                }
                else
                {
                    childResource = subResource.GetValue(PdfNamedAction.b("", 13)) as PdfDictionary;
                }
                pageResource = MergeResources(pageResource, CollectInheritedResources(childResource, page));
                pageResource = MergeResources(pageResource, BuildReferenceEntries(childResource));
            }
        }

        return pageResource;
    }

    /// <summary>
    /// Maps each entry of the dictionary under the key from PdfNamedAction.b("", 11) to a
    /// ResourceValue. It returns an empty map when the input, that entry or the entry's resolved
    /// target is missing or is not a dictionary.
    /// </summary>
    internal Dictionary<string, object> FlattenDictionary(PdfDictionary pageResources)
    {
        Dictionary<string, object> resourceDictionary = new Dictionary<string, object>();
        if (pageResources == null)
        {
            return resourceDictionary;
        }

        PdfObject resource = pageResources.GetValue(PdfNamedAction.b("", 11));
        if (resource == null)
        {
            return resourceDictionary;
        }

        PdfDictionary subDictionary;
        if (resource is PdfReference)
        {
            subDictionary = (resource as PdfReference).Object as PdfDictionary;
        }
        else
        {
            subDictionary = resource as PdfDictionary;
        }

        if (subDictionary == null)
        {
            return resourceDictionary;
        }

        // Keys are the EncodedName of each PdfName, and a reference is followed one level before
        // its target is wrapped.
        foreach (KeyValuePair<PdfName, PdfObject> a in subDictionary.Items())
        {
            if (a.Value is PdfReference)
            {
                resourceDictionary.Add(a.Key.EncodedName(), new ResourceValue((a.Value as PdfReference).Object));
            }
            else
            {
                resourceDictionary.Add(a.Key.EncodedName(), new ResourceValue(a.Value));
            }
        }
        return resourceDictionary;
    }

    /// <summary>
    /// Wraps each entry of the dictionary under the key from PdfNamedAction.b("", 6) in a
    /// PdfResourceObject that also carries the entry's encoded name. Entries that are neither
    /// references nor dictionaries are skipped.
    /// </summary>
    internal Dictionary<string, object> BuildReferenceEntries(PdfDictionary pageResources)
    {
        Dictionary<string, object> resourceDictionary = new Dictionary<string, object>();
        PdfObject fontResource;
        PdfDictionary fontSubDictionary;

        if (pageResources == null || !pageResources.ContainsKey(PdfNamedAction.b("", 6)))
        {
            return resourceDictionary;
        }

        // A dictionary value is used as it is; any other value is treated as a reference and
        // replaced by its target.
        if (pageResources.GetValue(PdfNamedAction.b("", 6)) is PdfDictionary)
        {
            fontResource = pageResources.GetValue(PdfNamedAction.b("", 6));
        }
        else
        {
            fontResource = (pageResources.GetValue(PdfNamedAction.b("", 6)) as PdfReference).Object;
        }

        // If the resolved value is not a dictionary, the map comes back empty.
        if (!(fontResource is PdfDictionary))
        {
            return resourceDictionary;
        }

        foreach (KeyValuePair<PdfName, PdfObject> kvp in (fontResource as PdfDictionary).Items())
        {
            if (kvp.Value is PdfReference)
            {
                // If a reference's target is not a dictionary, `as` yields null and the entry is
                // wrapped with a null dictionary.
                fontSubDictionary = (kvp.Value as PdfReference).Object as PdfDictionary;
                resourceDictionary.Add(kvp.Key.EncodedName(), new PdfResourceObject(fontSubDictionary, kvp.Key.EncodedName()));
            }
            else if (kvp.Value is PdfDictionary)
            {
                fontSubDictionary = kvp.Value as PdfDictionary;
                resourceDictionary.Add(kvp.Key.EncodedName(), new PdfResourceObject(fontSubDictionary, kvp.Key.EncodedName()));
            }
        }

        return resourceDictionary;
    }

    /// <summary>
    /// Changes `a` and returns it. Example: an entry "F1" holding a PdfResourceObject is stored as
    /// "F1" plus the string from PdfNamedAction.b("", 16), while a ResourceValue named "F1" keeps
    /// its plain key. Both can therefore be present at once.
    /// </summary>
    internal PdfPageResources MergeResources(PdfPageResources a, Dictionary<string, object> b)
    {

        foreach (KeyValuePair<string, object> kvp in b)
        {
            if (kvp.Value is PdfResourceObject)
            {
                a.Add(kvp.Key + PdfNamedAction.b("", 16), kvp.Value);
            }
            else
            {
                a.Add(kvp.Key, kvp.Value);
            }
        }
        return a;
    }

    /// <summary>
    /// Rebuilds the whole collection on every call. The key must name a ResourceValue entry; keys
    /// of PdfResourceObject entries carry the suffix added in MergeResources.
    /// </summary>
    public string GetResourceString(PdfPageBase page, string key, string refKey)
    {
        PdfPageResources resource = GetPageResources(page);
        object value = resource[key];
        return (value as ResourceValue).DecodeText(refKey);
    }

    /// <summary>
    /// Builds a map of names to ResourceValue from three sources, in this order. First come the
    /// entries under the key from PdfNamedAction.b("", 14) in pageResources. Next come the entries
    /// found under that same key two levels inside each referenced entry of that dictionary. Last
    /// come the entries under that key in the page's own dictionary.
    /// </summary>
    internal Dictionary<string, object> CollectInheritedResources(PdfDictionary pageResources, PdfPageBase page)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        if (pageResources == null)
        {
            return dictionary;
        }

        // First pass: every entry of the resolved dictionary is added, following one level of
        // reference.
        PdfObject resource = pageResources.GetValue(PdfNamedAction.b("", 14));
        if (resource != null)
        {
            PdfDictionary tempResource;
            if (resource is PdfReference)
            {
                tempResource = (resource as PdfReference).Object as PdfDictionary;
            }
            else
            {
                tempResource = resource as PdfDictionary;
            }

            if (tempResource != null)
            {
                foreach (KeyValuePair<PdfName, PdfObject> kvp in tempResource.Items())
                {
                    if (kvp.Value is PdfReference)
                    {
                        dictionary.Add(kvp.Key.EncodedName(), new ResourceValue((kvp.Value as PdfReference).Object));
                    }
                    else
                    {
                        dictionary.Add(kvp.Key.EncodedName(), new ResourceValue(kvp.Value));
                    }
                }
            }
        }

        // Second pass over the same entry. Only referenced values whose targets hold the key, at
        // two further levels, contribute names.
        if (pageResources.ContainsKey(PdfNamedAction.b("", 14)))
        {
            PdfDictionary entriesDictionary = null;
            if (pageResources.GetValue(PdfNamedAction.b("", 14)) is PdfDictionary)
            {
                entriesDictionary = pageResources.GetValue(PdfNamedAction.b("", 14)) as PdfDictionary;
            }
            else if (pageResources.GetValue(PdfNamedAction.b("", 14)) is PdfReference)
            {
                entriesDictionary = (pageResources.GetValue(PdfNamedAction.b("", 14)) as PdfReference).Object as PdfDictionary;
            }

            foreach (KeyValuePair<PdfName, PdfObject> kvp in entriesDictionary.Items())
            {
                // Inline values are skipped here; only indirect references are followed.
                if (!(kvp.Value is PdfReference))
                {
                    continue;
                }

                PdfDictionary entry = (kvp.Value as PdfReference).Object as PdfDictionary;
                if (entry == null || !entry.ContainsKey(PdfNamedAction.b("", 14)))
                {
                    continue;
                }

                PdfDictionary entryResources = null;
                if (entry.GetValue(PdfNamedAction.b("", 14)) is PdfDictionary)
                {
                    entryResources = entry.GetValue(PdfNamedAction.b("", 14)) as PdfDictionary;
                }
                else if (entry.GetValue(PdfNamedAction.b("", 14)) is PdfReference)
                {
                    entryResources = (entry.GetValue(PdfNamedAction.b("", 14)) as PdfReference).Object as PdfDictionary;
                }

                if (entryResources == null || !entryResources.ContainsKey(PdfNamedAction.b("", 14)))
                {
                    continue;
                }

                PdfObject innerResource = entryResources.GetValue(PdfNamedAction.b("", 14));
                PdfDictionary innerDictionary;
                if (innerResource is PdfReference)
                {
                    innerDictionary = (innerResource as PdfReference).Object as PdfDictionary;
                }
                else
                {
                    innerDictionary = innerResource as PdfDictionary;
                }

                if (innerDictionary == null)
                {
                    continue;
                }

                foreach (KeyValuePair<PdfName, PdfObject> innerkvp in innerDictionary.Items())
                {
                    // Names already collected are skipped. Example: "X" added in the first pass
                    // and found again here keeps its first-pass value.
                    if (dictionary.ContainsKey(innerkvp.Key.EncodedName()))
                    {
                        continue;
                    }

                    if (innerkvp.Value is PdfReference)
                    {
                        dictionary.Add(innerkvp.Key.EncodedName(), new ResourceValue((innerkvp.Value as PdfReference).Object));
                    }
                    else
                    {
                        dictionary.Add(innerkvp.Key.EncodedName(), new ResourceValue(innerkvp.Value));
                    }
                }
            }
        }

        // Third pass reads the page's own dictionary rather than pageResources. Its value is
        // treated as a reference and wrapped in PdfResources before the key is read from it again.
        PdfObject pageResource = page.Dictionary.GetValue(PdfNamedAction.b("", 14));
        if (pageResource == null)
        {
            return dictionary;
        }

        PdfObject pageResourceObject = (pageResource as PdfReference).Object;
        PdfResources resources = new PdfResources(pageResourceObject as PdfDictionary);
        resource = resources.GetValue(PdfNamedAction.b("", 14));
        if (resource == null)
        {
            return dictionary;
        }

        // Only a value that is a dictionary at this point is used; a reference is not followed
        // here.
        PdfDictionary resourceDictionary = resource as PdfDictionary;
        if (resourceDictionary == null)
        {
            return dictionary;
        }

        // Each entry is wrapped as in the first pass, following one level of reference.
        foreach (KeyValuePair<PdfName, PdfObject> kvp in resourceDictionary.Items())
        {
            if (kvp.Value is PdfReference)
            {
                dictionary.Add(kvp.Key.EncodedName(), new ResourceValue((kvp.Value as PdfReference).Object));
            }
            else
            {
                dictionary.Add(kvp.Key.EncodedName(), new ResourceValue(kvp.Value));
            }
        }

        return dictionary;
    }
}
