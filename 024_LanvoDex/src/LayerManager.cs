/*
 * Reads or creates a document's optional-content properties and keeps the layer lists in step. The
 * constructor finds OCProperties in the catalog, wraps its OCGs array in a LayerCollection, and
 * takes the ON, Locked and OFF arrays from the D dictionary. Query methods first call
 * EnsureInitialized, which builds an empty structure when none was found. AddPageLayer registers a
 * layer in OCGs, in ON, and in either Locked or OFF, then binds it by name in the page resources.
 * RemoveLayer and RegroupLayer take layers back out; they skip initialization, so they need layers
 * to exist already.
 */
using System.Collections.Generic;
using LanvoDex;

internal class LayerManager : DestinationObject
{
    PdfDictionary ocProperties;
    LayerCollection layers;
    PdfDictionary defaultConfig;
    /// <summary>
    /// allLayers holds D's ON array, visibleLayers its Locked array and hiddenLayers its OFF array.
    /// Each stays null until it is found here or created by AddPageLayer.
    /// </summary>
    PdfArray allLayers;
    PdfArray visibleLayers;
    PdfArray hiddenLayers;
    PdfDocumentBase document;


    public LayerManager(PdfDocumentBase document)
    {
        PdfDictionary properties;
        PdfDictionary catalog;

        properties = null;
        catalog = null;

        // A loaded file reads its catalog through the cross table, and a new document reads its
        // Catalog directly. Any other document type leaves properties null.
        if (document is PdfDocumentFile)
        {
            catalog = document.CrossTable.GetCatalog();
            properties = catalog["OCProperties"] as PdfDictionary;
        }
        else if (document is PdfNewDocument)
        {
            properties = (document as PdfNewDocument).Catalog["OCProperties"] as PdfDictionary;
        }

        this.document = document;
        if (properties != null)
        {
            ocProperties = properties;
            layers = new LayerCollection(ocProperties["OCGs"] as PdfArray);
            defaultConfig = ocProperties["D"] as PdfDictionary;
            if (defaultConfig != null)
            {
                // ON is accepted either as a direct array or as a reference to one. Locked and OFF
                // are taken only when they are direct arrays.
                if (defaultConfig["ON"] is PdfArray)
                {
                    allLayers = defaultConfig["ON"] as PdfArray;
                }
                else if (defaultConfig["ON"] is PdfReference)
                {
                    allLayers = (defaultConfig["ON"] as PdfReference).GetObject() as PdfArray;
                }
                visibleLayers = defaultConfig["Locked"] as PdfArray;
                hiddenLayers = defaultConfig["OFF"] as PdfArray;
            }
        }
    }

    private void EnsureInitialized()
    {
        if (ocProperties == null)
        {
            document.CrossTable.GetCatalog();
            ocProperties = new PdfDictionary();
            PdfArray layerArray = new PdfArray();
            layers = new LayerCollection(layerArray);
            defaultConfig = new PdfDictionary();
            // The dictionary is attached to the catalog before it is filled. Because it is the
            // same object, the entries added afterwards still appear in the catalog.
            document.Catalog.SetValue("OCProperties", ocProperties);
            ocProperties["OCGs"] = layerArray;
            ocProperties["D"] = defaultConfig;
            defaultConfig["Order"] = new PdfString("Layers");
        }
    }

    public bool HasLayer(string name)
    {
        EnsureInitialized();
        return layers.ContainsName(name);
    }

    public string GetLayerName(string id)
    {
        EnsureInitialized();
        return layers.GetLayerNameById(id);
    }

    public LayerEntry FindLayerById(string id)
    {
        EnsureInitialized();
        return layers.FindById(id);
    }

    public LayerEntry FindLayerByName(string name)
    {
        EnsureInitialized();
        return layers.FindByName(name);
    }

    public List<PageLayerDefine> GetLayers()
    {
        EnsureInitialized();
        return layers.GetLayerDefines();
    }

    /// <summary>
    /// Items may be direct dictionaries or references to them. A match needs an OCG entry that is a
    /// PdfString whose text equals the id exactly and case-sensitively, unlike the
    /// culture-insensitive lookups in LayerCollection. The item itself is returned so Remove
    /// receives the same object.
    /// </summary>
    private PdfObject2 FindEntry(PdfArray layerArray, string id)
    {
        if (layerArray == null)
        {
            return null;
        }
        foreach (PdfObject2 item in layerArray)
        {
            PdfDictionary dictionary = null;
            if (item is PdfDictionary)
            {
                dictionary = item as PdfDictionary;
            }
            else if (item is PdfReference)
            {
                dictionary = (item as PdfReference).GetObject() as PdfDictionary;
            }
            if (dictionary != null
                && dictionary["OCG"] is PdfString
                && (dictionary["OCG"] as PdfString).GetText() == id)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Each loop repeats until no match remains, which clears duplicate entries with the same id.
    /// The OFF array is not searched here.
    /// </summary>
    public void RemoveLayer(string id)
    {
        LayerEntry entry = layers.FindById(id);
        while (entry != null)
        {
            PdfReference reference = new PdfReference(entry);
            layers.Items.Remove(reference);
            layers.Entries.Remove(entry);
            entry = layers.FindById(id);
        }

        PdfObject2 item = FindEntry(visibleLayers, id);
        while (item != null)
        {
            visibleLayers.Remove(item);
            item = FindEntry(visibleLayers, id);
        }

        item = FindEntry(allLayers, id);
        while (item != null)
        {
            allLayers.Remove(item);
            item = FindEntry(allLayers, id);
        }
    }

    public void RegroupLayer(string id)
    {
        // Only the first entry with the id is removed. Its returned reference is then removed from
        // ON, Locked and OFF, each only if that array exists.
        PdfObject2 reference = layers.RemoveLayer(id);
        if (reference != null && allLayers != null)
        {
            allLayers.Remove(reference);
        }
        if (reference != null && visibleLayers != null)
        {
            visibleLayers.Remove(reference);
        }
        if (reference != null && hiddenLayers != null)
        {
            hiddenLayers.Remove(reference);
        }
    }

    public void AddPageLayer(string id, string name, bool visible, PdfPageBase page)
    {
        // HasLayer also runs EnsureInitialized, so the later calls can rely on layers. Because of
        // this check, AddLayer below cannot hit a duplicate name and return null.
        if (HasLayer(name))
        {
            return;
        }

        PdfObject2 reference = layers.AddLayer(id, name, visible);
        if (allLayers == null)
        {
            allLayers = new PdfArray();
            defaultConfig["ON"] = allLayers;
        }
        // Every layer goes into ON, and visible ones also go into Locked, others into OFF. For
        // example, AddPageLayer("L1", "Ink", false, page) leaves ON = [ref] and OFF = [ref].
        allLayers.Add(reference);

        if (visible)
        {
            if (visibleLayers == null)
            {
                visibleLayers = new PdfArray();
                defaultConfig["Locked"] = visibleLayers;
            }
            visibleLayers.Add(reference);
        }
        else
        {
            if (hiddenLayers == null)
            {
                hiddenLayers = new PdfArray();
                defaultConfig["OFF"] = hiddenLayers;
            }
            hiddenLayers.Add(reference);
        }

        // The page resources bind the layer under its display name, not its id.
        page.GetResources().SetProperty(name, reference as PdfReference);
    }

    /// <summary>
    /// Returns null until properties were loaded or created by EnsureInitialized.
    /// </summary>
    public PdfObject2 Root()
    {
        return ocProperties;
    }
}
