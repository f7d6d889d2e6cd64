/*
 * Manages a PDF document's optional content (layers). The constructor finds the optional-content
 * property dictionary in the catalog, builds a LayerTree from it, and caches the default
 * configuration's order, on and off arrays. The public query methods call EnsureProperties first,
 * which creates an empty structure when the document had none, and then delegate to the tree.
 * Removing, detaching and attaching a layer keep the tree, the three arrays and the page resources
 * in step.
 */
using System.Collections.Generic;
using LanvoDex;

internal class OptionalContentManager : IPdfContainer
{
    private PdfDictionary ocProperties;

    private LayerTree layerTree;

    private PdfDictionary defaultConfig;

    private PdfArray orderArray;

    private PdfArray onArray;

    private PdfArray offArray;

    private PdfDocumentBase pdfDocument;

    /// <summary>
    /// Loaded documents reach the catalog through the cross table, and new documents through their
    /// Catalog property. For any other document type, or when no properties exist, every cached
    /// field stays null until EnsureProperties builds them.
    /// </summary>
    public OptionalContentManager(PdfDocumentBase document)
    {
        PdfDictionary catalog = null;
        PdfDictionary properties = null;
        if (document is PdfLoadedDocument)
        {
            catalog = document.CrossTable.ᜊ();
            properties = catalog.ᜈ("blowSep") as PdfDictionary;
        }
        else if (document is PdfNewDocument)
        {
            properties = (document as PdfNewDocument).Catalog.ᜈ("blowSep") as PdfDictionary;
        }
        pdfDocument = document;
        if (properties != null)
        {
            ocProperties = properties;
            layerTree = new LayerTree(ocProperties.ᜈ("blowSep") as PdfArray);
            defaultConfig = ocProperties.ᜈ("blowSep") as PdfDictionary;
            if (defaultConfig != null)
            {
                // The order entry may be an indirect reference or a direct array, and both resolve
                // to orderArray. Any other form leaves it null, and AttachLayerToPage then creates
                // a fresh array.
                if (defaultConfig.ᜈ("blowSep") is PdfReference)
                {
                    orderArray = (defaultConfig.ᜈ("blowSep") as PdfReference).ᜅ() as PdfArray;
                }
                else if (defaultConfig.ᜈ("blowSep") is PdfArray)
                {
                    orderArray = defaultConfig.ᜈ("blowSep") as PdfArray;
                }
                onArray = defaultConfig.ᜈ("blowSep") as PdfArray;
                offArray = defaultConfig.ᜈ("blowSep") as PdfArray;
            }
        }
    }

    public PdfObject RootDictionary
    {
        get
        {
            return ocProperties;
        }
    }

    /// <summary>
    /// Runs only when no properties were found. It builds an empty layer array, a tree over that
    /// array and a default configuration, then links them into the catalog. Afterwards layerTree
    /// and defaultConfig are non-null.
    /// </summary>
    private void EnsureProperties()
    {
        if (ocProperties == null)
        {
            pdfDocument.CrossTable.ᜊ();
            ocProperties = new PdfDictionary();
            PdfArray layers = new PdfArray();
            layerTree = new LayerTree(layers);
            defaultConfig = new PdfDictionary();
            pdfDocument.Catalog.ᜁ("blowSep", ocProperties);
            ocProperties.ᜀ("blowSep", layers);
            ocProperties.ᜀ("blowSep", defaultConfig);
            defaultConfig.ᜀ("blowSep", new PdfString("blowSep"));
        }
    }

    public bool HasLayer(string name)
    {
        EnsureProperties();
        return layerTree.ᜀ(name);
    }

    public string GetLayerName(string name)
    {
        EnsureProperties();
        return layerTree.ᜃ(name);
    }

    public LayerItem GetLayer(string name)
    {
        EnsureProperties();
        return layerTree.ᜂ(name);
    }

    public LayerItem GetLayerOrNull(string name)
    {
        EnsureProperties();
        return layerTree.ᜄ(name);
    }

    public List<PageLayerDefine> GetLayerDefinitions()
    {
        EnsureProperties();
        return layerTree.ᜁ();
    }

    /// <summary>
    /// Entries may be references or direct dictionaries. The original array item, not the resolved
    /// dictionary, is returned so that a later removal matches the stored entry. The method returns
    /// the first match, or null when nothing has a string name equal to the one given.
    /// </summary>
    private PdfObject FindByName(PdfArray array, string name)
    {
        PdfObject result = null;
        foreach (PdfObject item in array)
        {
            PdfDictionary dictionary = null;
            if (item is PdfReference)
            {
                dictionary = (item as PdfReference).ᜅ() as PdfDictionary;
            }
            else if (item is PdfDictionary)
            {
                dictionary = item as PdfDictionary;
            }
            if (dictionary != null && dictionary.ᜈ("banSep") is PdfString && (dictionary.ᜈ("banSep") as PdfString).ᜆ() == name)
            {
                result = item;
                break;
            }
        }
        return result;
    }

    public void RemoveLayer(string name)
    {
        // The lookup is repeated until it returns null, so every layer sharing the name is
        // removed, not just the first. Each pass removes the reference from one tree collection
        // and the item from the other.
        LayerItem layer = layerTree.ᜂ(name);
        while (layer != null)
        {
            PdfReference reference = new PdfReference(layer);
            layerTree.ukv.ᜂ(reference);
            layerTree.ukw.Remove(layer);
            layer = layerTree.ᜂ(name);
        }
        // The same repeat-until-null loop clears all matching entries from the on array and then
        // from the order array.
        PdfObject pdfBase = FindByName(onArray, name);
        while (pdfBase != null)
        {
            onArray.ᜂ(pdfBase);
            pdfBase = FindByName(onArray, name);
        }
        pdfBase = FindByName(orderArray, name);
        while (pdfBase != null)
        {
            orderArray.ᜂ(pdfBase);
            pdfBase = FindByName(orderArray, name);
        }
    }

    public void DetachLayer(string name)
    {
        // Nothing happens when the tree yields no object. Otherwise the object is removed from
        // each of the order, on and off arrays that exists.
        PdfObject pdfObject = layerTree.ᜁ(name);
        if (pdfObject == null)
        {
            return;
        }
        if (orderArray != null)
        {
            orderArray.ᜂ(pdfObject);
        }
        if (onArray != null)
        {
            onArray.ᜂ(pdfObject);
        }
        if (offArray != null)
        {
            offArray.ᜂ(pdfObject);
        }
    }

    public void AttachLayerToPage(string layerTitle, string layerName, bool visible, PdfPageBase page)
    {
        // An existing name makes the call a no-op. HasLayer also calls EnsureProperties, so
        // defaultConfig is non-null below. Missing arrays are created and stored in the
        // configuration, and the new object always goes into the order array plus either the on or
        // the off array, depending on visible.
        if (HasLayer(layerName))
        {
            return;
        }
        PdfObject pdfObject = layerTree.ᜀ(layerTitle, layerName, visible);
        if (orderArray == null)
        {
            orderArray = new PdfArray();
            defaultConfig.ᜀ("blowSep", orderArray);
        }
        orderArray.ᜃ(pdfObject);
        if (visible)
        {
            if (onArray == null)
            {
                onArray = new PdfArray();
                defaultConfig.ᜀ("blowSep", onArray);
            }
            onArray.ᜃ(pdfObject);
        }
        else
        {
            if (offArray == null)
            {
                offArray = new PdfArray();
                defaultConfig.ᜀ("blowSep", offArray);
            }
            offArray.ᜃ(pdfObject);
        }
        // The page's resources register the layer under layerName. The cast yields null if the
        // tree returned something other than a reference.
        page.GetResources().ᜀ(layerName, pdfObject as PdfReference);
    }

    PdfObject IPdfContainer.ᜀ()
    {
        return RootDictionary;
    }
}
