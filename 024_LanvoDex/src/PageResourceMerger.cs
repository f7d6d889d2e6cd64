/*
 * Builds one table of named resources for a PDF page by walking the LanvoDex dictionary model.
 * CollectResources starts from the page's resource dictionary and follows a chain of nested
 * dictionaries. For each dictionary it reaches, it calls CollectEntries, which wraps values as
 * FontEncodingReader objects, and ExtractReferences, which wraps them as ResourceEntry objects.
 * MergeInto folds each batch into a single PdfPageResources. Every lookup key comes from
 * PdfNamedAction.DecodeString with a constant set in each method. A value may be an
 * IndirectReference, which is resolved with GetInnerObject before use.
 */
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Exporting;
using LanvoDex.Actions;

/// <summary>
/// Holds no per-instance data: its only fields are the static singleton slot and its lock, so every
/// method works only from its arguments and locals.
/// </summary>
internal sealed class PageResourceMerger
{
    /// <summary>
    /// Filled by GetInstance; syncRoot is the object locked while the instance is constructed.
    /// </summary>
    private static PageResourceMerger instance = null;
    private static object syncRoot = new object();

    /// <summary>
    /// Returns the shared instance, constructing it inside the syncRoot lock when a call finds the
    /// slot empty.
    /// </summary>
    public static PageResourceMerger GetInstance()
    {
        if (instance == null)
        {
            lock (syncRoot)
            {
                instance = new PageResourceMerger();
            }
        }
        return instance;
    }

    /// <summary>
    /// Returns a PdfPageResources that holds the page's own entries first, then the entries of each
    /// child dictionary found while walking the chain below it.
    /// </summary>
    public PdfPageResources CollectResources(PdfPageBase page)
    {
        PdfPageResources result = new PdfPageResources();

        // Every key lookup in this method calls DecodeString with this same argument, 19.
        const int MaxRecursebuffer = 19;

        PdfDictionary pagedic = page.GetResources();

        PdfDictionary currentdic = null;

        // MergeInto adds into and returns the same result object, so these reassignments keep one
        // accumulating table.
        result = MergeInto(result, CollectEntries(pagedic, page));
        result = MergeInto(result, ExtractReferences(pagedic));
        // Each pass resolves the dictionary under the key and then moves pagedic one level deeper,
        // to that dictionary's own entry under the same key. The walk ends when a level lacks the
        // key, or when that entry is not a direct dictionary, because as then yields null.
        while (pagedic != null && pagedic.ContainsKey2(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)))
        {
            if (pagedic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)) is IndirectReference)
            {
                currentdic = (pagedic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)) as IndirectReference).GetInnerObject() as PdfDictionary;
            }
            else
            {
                currentdic = pagedic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)) as PdfDictionary;
            }
            pagedic = currentdic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)) as PdfDictionary;

            foreach (KeyValuePair<PdfName, PdfObject> tmpkv in currentdic.GetDictionary())
            {
                PdfDictionary pagedic1 = null;
                if (tmpkv.Value is IndirectReference)
                {
                    pagedic1 = (tmpkv.Value as IndirectReference).GetInnerObject() as PdfDictionary;
                }
                else if (tmpkv.Value is PrimitiveOptions)
                {
                    pagedic1 = new PdfDictionary();
                }
                else
                {
                    pagedic1 = tmpkv.Value as PdfDictionary;
                }

                // An entry without the key clears pagedic, so later entries of this pass are still
                // merged but the while loop stops afterwards. For entries A, B and C where only B
                // lacks the key, A and C are merged and then the walk ends.
                if (!pagedic1.ContainsKey2(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)))
                {
                    pagedic = null;
                    continue;
                }

                PdfDictionary tmpdic = null;
                if (pagedic1.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)) is IndirectReference)
                {
                    tmpdic = (pagedic1.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)) as IndirectReference).GetInnerObject() as PdfDictionary;
                }
                else
                {
                    tmpdic = pagedic1.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)) as PdfDictionary;
                }

                // Each qualifying child contributes both its FontEncodingReader entries and its
                // ResourceEntry references.
                result = MergeInto(result, CollectEntries(tmpdic, page));
                result = MergeInto(result, ExtractReferences(tmpdic));
            }
        }

        return result;
    }

    /// <summary>
    /// Resolves the dictionary stored under one key of dic and maps each of its names to a
    /// FontEncodingReader. It returns an empty map when dic is null, when the key is absent, or
    /// when the value is not a dictionary.
    /// </summary>
    internal Dictionary<string, object> ToDictionary(PdfDictionary dic)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();

        // The only key lookup here calls DecodeString with the argument 2.
        const int MaxRecursebuffer = 2;

        if (dic == null)
        {
            return result;
        }

        PdfObject obj = dic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer));
        if (obj == null)
        {
            return result;
        }

        PdfDictionary curdic = null;
        if (obj is IndirectReference)
        {
            curdic = (obj as IndirectReference).GetInnerObject() as PdfDictionary;
        }
        else
        {
            curdic = obj as PdfDictionary;
        }
        if (curdic == null)
        {
            return result;
        }

        // Keys are the string form of each PdfName; Dictionary.Add throws if two names give the
        // same string.
        foreach (KeyValuePair<PdfName, PdfObject> tmpkv in curdic.GetDictionary())
        {
            if (tmpkv.Value is IndirectReference)
            {
                result.Add(tmpkv.Key.GetValue(), new FontEncodingReader((tmpkv.Value as IndirectReference).GetInnerObject()));
            }
            else
            {
                result.Add(tmpkv.Key.GetValue(), new FontEncodingReader(tmpkv.Value));
            }
        }

        return result;
    }

    /// <summary>
    /// Rebuilds the whole merged table on each call, then reads the entry stored under
    /// resourcetype. That entry must be a FontEncodingReader, since it is read through an as cast
    /// and DecodeSegment is called on the result directly.
    /// </summary>
    public string LookupResourceText(PdfPageBase page, string resourcetype, string key)
    {
        PdfPageResources pageresource = CollectResources(page);
        object resource = pageresource[resourcetype];
        return (resource as FontEncodingReader).DecodeSegment(key);
    }

    /// <summary>
    /// Gathers FontEncodingReader entries in three stages. The first reads a dictionary held
    /// directly in pagedic. The second reads dictionaries nested two levels inside the child
    /// entries of pagedic. The third reads a dictionary reached through page.Dictionary.
    /// </summary>
    internal Dictionary<string, object> CollectEntries(PdfDictionary pagedic, PdfPageBase page)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();

        // Every key lookup in this method calls DecodeString with the argument 9.
        const int MaxRecursebuffer = 9;

        if (pagedic == null)
        {
            return result;
        }

        // Stage one: a direct or indirect dictionary under the key has each of its entries wrapped
        // in a FontEncodingReader.
        PdfObject obj = pagedic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer));
        PdfDictionary curdic = null;
        if (obj != null)
        {
            if (obj is IndirectReference)
            {
                curdic = (obj as IndirectReference).GetInnerObject() as PdfDictionary;
            }
            else
            {
                curdic = obj as PdfDictionary;
            }
            if (curdic != null)
            {
                foreach (KeyValuePair<PdfName, PdfObject> tmpkv in curdic.GetDictionary())
                {
                    if (tmpkv.Value is IndirectReference)
                    {
                        result.Add(tmpkv.Key.GetValue(), new FontEncodingReader((tmpkv.Value as IndirectReference).GetInnerObject()));
                    }
                    else
                    {
                        result.Add(tmpkv.Key.GetValue(), new FontEncodingReader(tmpkv.Value));
                    }
                }
            }
        }

        // Stage two runs only when pagedic has the key. It visits entries that are indirect
        // references, goes down two dictionary levels under the same key, and then reads the
        // dictionary found there.
        if (pagedic.ContainsKey2(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)))
        {
            PdfDictionary subdic = null;
            if (pagedic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)) is PdfDictionary)
            {
                subdic = pagedic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)) as PdfDictionary;
            }
            else if (pagedic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)) is IndirectReference)
            {
                subdic = (pagedic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)) as IndirectReference).GetInnerObject() as PdfDictionary;
            }

            foreach (KeyValuePair<PdfName, PdfObject> tmpkv in subdic.GetDictionary())
            {
                if (!(tmpkv.Value is IndirectReference))
                {
                    continue;
                }

                PdfDictionary kiddic = (tmpkv.Value as IndirectReference).GetInnerObject() as PdfDictionary;
                if (kiddic == null || !kiddic.ContainsKey2(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)))
                {
                    continue;
                }

                PdfDictionary kidsubdic = null;
                if (kiddic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)) is PdfDictionary)
                {
                    kidsubdic = kiddic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)) as PdfDictionary;
                }
                else if (kiddic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)) is IndirectReference)
                {
                    kidsubdic = (kiddic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)) as IndirectReference).GetInnerObject() as PdfDictionary;
                }
                if (kidsubdic == null || !kidsubdic.ContainsKey2(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)))
                {
                    continue;
                }

                PdfObject item = kidsubdic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer));
                PdfDictionary itemdic = null;
                if (item is IndirectReference)
                {
                    itemdic = (item as IndirectReference).GetInnerObject() as PdfDictionary;
                }
                else
                {
                    itemdic = item as PdfDictionary;
                }
                if (itemdic == null)
                {
                    continue;
                }

                foreach (KeyValuePair<PdfName, PdfObject> entry in itemdic.GetDictionary())
                {
                    // Names already collected are skipped, so stage-one entries and earlier
                    // children take precedence over later ones.
                    if (result.ContainsKey(entry.Key.GetValue()))
                    {
                        continue;
                    }
                    if (entry.Value is IndirectReference)
                    {
                        result.Add(entry.Key.GetValue(), new FontEncodingReader((entry.Value as IndirectReference).GetInnerObject()));
                    }
                    else
                    {
                        result.Add(entry.Key.GetValue(), new FontEncodingReader(entry.Value));
                    }
                }
            }
        }

        // Stage three reads from page.Dictionary rather than pagedic. Each call therefore repeats
        // it for the same page, including every call made from the CollectResources loop.
        PdfObject parent = page.Dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer));
        if (parent == null)
        {
            return result;
        }

        PdfObject parentobj = (parent as IndirectReference).GetInnerObject();
        // The resolved parent object is wrapped in PageResourceDictionary before its item under
        // the key is read.
        PageResourceDictionary parentdic = new PageResourceDictionary(parentobj as PdfDictionary);
        obj = parentdic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer));
        if (obj == null)
        {
            return result;
        }

        // Only a direct dictionary is used here; any other value returns what stages one and two
        // collected.
        PdfDictionary resdic = obj as PdfDictionary;
        if (resdic == null)
        {
            return result;
        }

        // These entries are added without the existing-key check of stage two, so a name already
        // present makes Dictionary.Add throw.
        foreach (KeyValuePair<PdfName, PdfObject> tmpkv in resdic.GetDictionary())
        {
            if (tmpkv.Value is PdfDictionary)
            {
                result.Add(tmpkv.Key.GetValue(), (tmpkv.Value as IndirectReference).GetInnerObject());
            }
            else
            {
                result.Add(tmpkv.Key.GetValue(), new FontEncodingReader(tmpkv.Value));
            }
        }
        return result;
    }

    /// <summary>
    /// Maps each name in the dictionary under one key of childdic to a ResourceEntry that holds the
    /// resolved child dictionary and its name. It returns an empty map when childdic is null or
    /// lacks the key.
    /// </summary>
    internal Dictionary<string, object> ExtractReferences(PdfDictionary childdic)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();

        // Every key lookup in this method calls DecodeString with the argument 15.
        const int MaxRecursebuffer = 15;

        PdfDictionary subdic = null;
        if (childdic != null && childdic.ContainsKey2(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)))
        {
            PdfObject obj = null;
            // A value that is not a direct dictionary is treated as an IndirectReference and
            // resolved.
            if (childdic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)) is PdfDictionary)
            {
                obj = childdic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer));
            }
            else
            {
                obj = (childdic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", MaxRecursebuffer)) as IndirectReference).GetInnerObject();
            }

            if (obj is PdfDictionary)
            {
                foreach (KeyValuePair<PdfName, PdfObject> tmpkv in (obj as PdfDictionary).GetDictionary())
                {
                    // Values that are neither references nor dictionaries are skipped. A reference
                    // whose target is not a dictionary still produces an entry, with a null
                    // dictionary.
                    if (tmpkv.Value is IndirectReference)
                    {
                        subdic = (tmpkv.Value as IndirectReference).GetInnerObject() as PdfDictionary;
                    }
                    else if (tmpkv.Value is PdfDictionary)
                    {
                        subdic = tmpkv.Value as PdfDictionary;
                    }
                    else
                    {
                        continue;
                    }
                    result.Add(tmpkv.Key.GetValue(), new ResourceEntry(subdic, tmpkv.Key.GetValue()));
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Copies every pair of childpages into prepage and returns prepage itself, not a copy.
    /// </summary>
    internal PdfPageResources MergeInto(PdfPageResources prepage, Dictionary<string, object> childpages)
    {
        const int FlushRecursebuffer = 1;

        foreach (System.Collections.Generic.KeyValuePair<string, object> kv in childpages)
        {
            if (kv.Value is ResourceEntry)
            {
                // ResourceEntry keys get a suffix from DecodeString with the argument 1 appended;
                // all other values keep their key unchanged.
                prepage.Add(kv.Key + LanvoDex.Actions.PdfNamedAction.DecodeString("", FlushRecursebuffer), kv.Value);
                continue;
            }
            prepage.Add(kv.Key, kv.Value);
        }
        return prepage;
    }
}
