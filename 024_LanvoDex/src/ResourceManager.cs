/*
 * Builds one table of named resources for a PDF page by reading entries from its resource
 * dictionaries and merging them into a PdfPageResources. BuildPageResources first collects the
 * entries of the page's own resource dictionary. It then follows a chain of dictionaries through
 * the key produced by DecodeString index 0, collecting the same entries at every level.
 * CollectPageEntries wraps plain entries in PdfFontObject, and CollectReferencedEntries wraps
 * entries in PageContentReader. MergeResources adds both kinds, giving PageContentReader entries a
 * suffixed name. HtmlCharsetAction is an HtmlPageExporter that writes a doctype and a meta charset
 * element.
 */
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exporting;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

internal sealed class ResourceManager
{
    /// <summary>
    /// Shared instance that GetInstance creates on first use and returns directly once it is set.
    /// </summary>
    private static ResourceManager instance;
    private static object syncRoot = new object();

    public ResourceManager()
    {
    }

    /// <summary>
    /// Returns the cached instance when one exists; otherwise it creates a new one inside a lock on
    /// syncRoot, stores it and returns it.
    /// </summary>
    public static ResourceManager GetInstance()
    {
        if (instance != null)
        {
            return instance;
        }
        lock (syncRoot)
        {
            instance = new ResourceManager();
        }
        return instance;
    }

    /// <summary>
    /// Merges in the page's own resources first, then walks up a chain: each container reached
    /// through the index-0 key has every child entry's index-0 resources merged, in entry order.
    /// </summary>
    public PdfPageResources BuildPageResources(PdfPageBase page)
    {
        var resources = new PdfPageResources();
        PdfDictionary service = page.GetResources();
        // Page-level entries are added before referenced entries, and both come from the same
        // resource dictionary.
        resources = MergeResources(resources, CollectPageEntries(service, page));
        resources = MergeResources(resources, CollectReferencedEntries(service));
        // The walk continues only while the current dictionary still holds the index-0 key, so a
        // null dictionary or one without the key ends it.
        while (service != null && service.HasName(PdfNamedAction.DecodeString("", 0)))
        {
            PdfDictionary container;
            // The value may be an indirect reference or an inline dictionary; both cases resolve
            // to a PdfDictionary.
            if (service.GetValue(PdfNamedAction.DecodeString("", 0)) is PdfReference)
            {
                container = ((PdfReference)service.GetValue(PdfNamedAction.DecodeString("", 0))).ResolvedObject as PdfDictionary;
            }
            else
            {
                container = service.GetValue(PdfNamedAction.DecodeString("", 0)) as PdfDictionary;
            }
            // The next level is read before the children are processed, so the loop ends when a
            // container lacks the key, because `as` yields null.
            service = container.GetValue(PdfNamedAction.DecodeString("", 0)) as PdfDictionary;
            foreach (var current in container.GetEntries())
            {
                PdfDictionary child;
                if (current.Value is PdfReference)
                {
                    child = ((PdfReference)current.Value).ResolvedObject as PdfDictionary;
                }
                else if (current.Value is PdfNullValue)
                {
                    // A PdfNullValue entry becomes an empty dictionary, so it has no index-0 key
                    // and takes the branch below.
                    child = new PdfDictionary();
                }
                else
                {
                    child = current.Value as PdfDictionary;
                }
                // A child without the key clears service so the outer walk stops after this pass,
                // but the foreach still visits the remaining children.
                if (!child.HasName(PdfNamedAction.DecodeString("", 0)))
                {
                    service = null;
                    continue;
                }
                PdfDictionary childResources;
                if (child.GetValue(PdfNamedAction.DecodeString("", 0)) is PdfReference)
                {
                    childResources = ((PdfReference)child.GetValue(PdfNamedAction.DecodeString("", 0))).ResolvedObject as PdfDictionary;
                }
                else
                {
                    childResources = child.GetValue(PdfNamedAction.DecodeString("", 0)) as PdfDictionary;
                }
                // The resources of each child are merged in the same order as the page's own: page
                // entries first, then referenced entries.
                resources = MergeResources(resources, CollectPageEntries(childResources, page));
                resources = MergeResources(resources, CollectReferencedEntries(childResources));
            }
        }
        return resources;
    }

    /// <summary>
    /// Returns an empty dictionary when source is null, when it has no index-9 value, or when that
    /// value does not resolve to a dictionary. Otherwise every entry becomes a PdfFontObject keyed
    /// by its encoded name, with references resolved first.
    /// </summary>
    internal Dictionary<string, object> CollectEntries(PdfDictionary source)
    {
        var dictionary = new Dictionary<string, object>();
        if (source == null)
        {
            return dictionary;
        }
        var service = source.GetValue(PdfNamedAction.DecodeString("", 9));
        if (service == null)
        {
            return dictionary;
        }
        PdfDictionary entries;
        if (service is PdfReference)
        {
            entries = ((PdfReference)service).ResolvedObject as PdfDictionary;
        }
        else
        {
            entries = service as PdfDictionary;
        }
        if (entries != null)
        {
            foreach (var pair in entries.GetEntries())
            {
                if (pair.Value is PdfReference)
                {
                    dictionary.Add(pair.Key.EncodedValue(), new PdfFontObject(((PdfReference)pair.Value).ResolvedObject));
                }
                else
                {
                    dictionary.Add(pair.Key.EncodedValue(), new PdfFontObject(pair.Value));
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Rebuilds the whole resource table on every call, then decodes text through the PdfFontObject
    /// stored under resourceName.
    /// </summary>
    public string ReadPageResourceString(PdfPageBase page, string resourceName, string text)
    {
        PdfPageResources resources = BuildPageResources(page);
        object obj2 = resources[resourceName];
        return (obj2 as PdfFontObject).DecodeText(text);
    }

    /// <summary>
    /// Collects entries in three stages. First come the index-19 dictionary of source and then the
    /// entries nested under each referenced child of that same dictionary. The third stage reads
    /// the index-19 value of the page's own dictionary. The same key index is used at every level.
    /// </summary>
    internal Dictionary<string, object> CollectPageEntries(PdfDictionary source, PdfPageBase page)
    {
        var dictionary = new Dictionary<string, object>();
        if (source == null)
        {
            return dictionary;
        }
        IStatusHolder target = source.GetValue(PdfNamedAction.DecodeString("", 19));
        if (target != null)
        {
            PdfDictionary fonts;
            if (target is PdfReference)
            {
                fonts = ((PdfReference)target).ResolvedObject as PdfDictionary;
            }
            else
            {
                fonts = target as PdfDictionary;
            }
            if (fonts != null)
            {
                foreach (var pair in fonts.GetEntries())
                {
                    if (pair.Value is PdfReference)
                    {
                        dictionary.Add(pair.Key.EncodedValue(), new PdfFontObject(((PdfReference)pair.Value).ResolvedObject));
                    }
                    else
                    {
                        dictionary.Add(pair.Key.EncodedValue(), new PdfFontObject(pair.Value));
                    }
                }
            }
        }
        // Second stage: descends from each referenced child through the index-19 key twice more to
        // reach a nested dictionary of entries.
        if (source.HasName(PdfNamedAction.DecodeString("", 19)))
        {
            PdfDictionary children = null;
            if (source.GetValue(PdfNamedAction.DecodeString("", 19)) is PdfDictionary)
            {
                children = source.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfDictionary;
            }
            else if (source.GetValue(PdfNamedAction.DecodeString("", 19)) is PdfReference)
            {
                children = ((PdfReference)source.GetValue(PdfNamedAction.DecodeString("", 19))).ResolvedObject as PdfDictionary;
            }
            foreach (var pair3 in children.GetEntries())
            {
                // Only indirect references are followed here; children stored inline are skipped.
                if (!(pair3.Value is PdfReference))
                {
                    continue;
                }
                var child = ((PdfReference)pair3.Value).ResolvedObject as PdfDictionary;
                // A child that does not resolve to a dictionary or that lacks the key is skipped
                // rather than ending the stage.
                if (child == null || !child.HasName(PdfNamedAction.DecodeString("", 19)))
                {
                    continue;
                }
                PdfDictionary childResources = null;
                if (child.GetValue(PdfNamedAction.DecodeString("", 19)) is PdfDictionary)
                {
                    childResources = child.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfDictionary;
                }
                else if (child.GetValue(PdfNamedAction.DecodeString("", 19)) is PdfReference)
                {
                    childResources = ((PdfReference)child.GetValue(PdfNamedAction.DecodeString("", 19))).ResolvedObject as PdfDictionary;
                }
                if (childResources == null || !childResources.HasName(PdfNamedAction.DecodeString("", 19)))
                {
                    continue;
                }
                var childValue = childResources.GetValue(PdfNamedAction.DecodeString("", 19));
                PdfDictionary childFonts;
                if (childValue is PdfReference)
                {
                    childFonts = ((PdfReference)childValue).ResolvedObject as PdfDictionary;
                }
                else
                {
                    childFonts = childValue as PdfDictionary;
                }
                if (childFonts == null)
                {
                    continue;
                }
                foreach (var pair5 in childFonts.GetEntries())
                {
                    // Names already collected win, so nested entries only fill gaps left by the
                    // first stage.
                    if (!dictionary.ContainsKey(pair5.Key.EncodedValue()))
                    {
                        if (pair5.Value is PdfReference)
                        {
                            dictionary.Add(pair5.Key.EncodedValue(), new PdfFontObject(((PdfReference)pair5.Value).ResolvedObject));
                            continue;
                        }
                        dictionary.Add(pair5.Key.EncodedValue(), new PdfFontObject(pair5.Value));
                    }
                }
            }
        }
        // Third stage: reads the page dictionary instead of source, and returns what has been
        // collected so far when the value is absent.
        var pageValue = page.Dictionary.GetValue(PdfNamedAction.DecodeString("", 19));
        if (pageValue == null)
        {
            return dictionary;
        }
        // The resolved dictionary is wrapped in PdfResourceDictionary before its index-19 value is
        // read.
        var pageResources = new PdfResourceDictionary((pageValue as PdfReference).ResolvedObject as PdfDictionary);
        target = pageResources.GetValue(PdfNamedAction.DecodeString("", 19));
        if (target == null)
        {
            return dictionary;
        }
        var pageFonts = target as PdfDictionary;
        // Only an inline dictionary is used at this level; a reference or any other value ends the
        // method with the entries gathered so far.
        if (pageFonts == null)
        {
            return dictionary;
        }
        foreach (var pair6 in pageFonts.GetEntries())
        {
            if (pair6.Value is PdfDictionary)
            {
                dictionary.Add(pair6.Key.EncodedValue(), (pair6.Value as PdfReference).ResolvedObject);
            }
            dictionary.Add(pair6.Key.EncodedValue(), new PdfFontObject(pair6.Value));
        }
        return dictionary;
    }

    /// <summary>
    /// Reads the index-13 value of source, using it as is when it is a dictionary and otherwise
    /// resolving it as a reference. Each entry that is a reference or an inline dictionary becomes
    /// a PageContentReader built from that dictionary and the entry's encoded name; other value
    /// types are skipped. Null source yields an empty dictionary.
    /// </summary>
    internal Dictionary<string, object> CollectReferencedEntries(PdfDictionary source)
    {
        IStatusHolder target = null;
        var dictionary = new Dictionary<string, object>();
        if (source == null)
        {
            return dictionary;
        }
        if (source.HasName(PdfNamedAction.DecodeString("", 13)))
        {
            if (source.GetValue(PdfNamedAction.DecodeString("", 13)) is PdfDictionary)
            {
                target = source.GetValue(PdfNamedAction.DecodeString("", 13));
            }
            else
            {
                target = ((PdfReference)source.GetValue(PdfNamedAction.DecodeString("", 13))).ResolvedObject;
            }
        }
        if (target is PdfDictionary)
        {
            foreach (var pair in ((PdfDictionary)target).GetEntries())
            {
                if (pair.Value is PdfReference)
                {
                    var showObj = ((PdfReference)pair.Value).ResolvedObject as PdfDictionary;
                    dictionary.Add(pair.Key.EncodedValue(), new PageContentReader(showObj, pair.Key.EncodedValue()));
                }
                else if (pair.Value is PdfDictionary)
                {
                    var currentShowID = pair.Value as PdfDictionary;
                    dictionary.Add(pair.Key.EncodedValue(), new PageContentReader(currentShowID, pair.Key.EncodedValue()));
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Adds into the PdfPageResources passed in and returns that same object, so the calls in
    /// BuildPageResources accumulate into one table.
    /// </summary>
    internal PdfPageResources MergeResources(PdfPageResources resources, Dictionary<string, object> entries)
    {
        foreach (var pair in entries)
        {
            if (pair.Value is PageContentReader)
            {
                // A PageContentReader entry is stored under its name with the index-10 string
                // appended, while every other entry keeps its plain name.
                resources.Add(pair.Key + PdfNamedAction.DecodeString("", 10),
                    pair.Value);
            }
            else
            {
                resources.Add(pair.Key, pair.Value);
            }
        }
        return resources;
    }
}

/// <summary>
/// Supplies the page-exporter hooks: a doctype when the document opens, nothing for the body, and a
/// meta charset element at the start of each page.
/// </summary>
internal class HtmlCharsetAction : HtmlPageExporter
{
    public HtmlCharsetAction(IExportOptions options, string path, string name) : base(options, path, name)
    {
    }

    public HtmlCharsetAction(IExportOptions options, string path) : base(options, path)
    {
    }

    protected override void OpenDocument()
    {
        var key = 11;
        // The doctype text comes from DecodeString with index 11, and the remaining arguments are
        // passed as null.
        HtmlWriter().WriteDocType(PdfNamedAction.DecodeString("", key),
            null, null, null);
    }

    /// <summary>
    /// Left empty, so this exporter writes no output of its own for this hook.
    /// </summary>
    protected override void OpenBody()
    {
    }

    protected override void BeginPage()
    {
        // The charset attribute takes the WebName of the encoding that HtmlWriter reports, so the
        // declared charset follows that writer's encoding.
        HtmlWriter().StartElement(HtmlElementTag.Meta)
            .AddAttribute(HtmlElement.CharSet, HtmlWriter().GetEncoding().WebName)
            .EndElement();
    }

    protected override string FormatName()
    {
        return null;
    }
}
