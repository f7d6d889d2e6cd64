/*
 * Gives access to a document's optional-content setup: the OCProperties dictionary, its group list
 * wrapped in a LayerCollection, and the Order, ON and OFF arrays from its D dictionary. The
 * constructor reads these from the trailer for editable documents or from the catalog for new
 * ones. The lookup methods build an empty structure on first use when none was found. AddLayer
 * registers a group in Order, in ON or OFF, and in the page's resources, while the two removal
 * methods take groups back out of the cached arrays.
 */
using System.Collections.Generic;
using LanvoDex;

internal class PageResources : IProvider2
{
    private PdfObjectDictionary m_ocProperties;
    private LayerCollection m_layers;
    private PdfObjectDictionary m_dDictionary;
    private PdfArray2 m_orders;
    private PdfArray2 m_configsON;
    private PdfArray2 m_configsOFF;
    /// <summary>
    /// Used by EnsureOCProperties to reach the catalog.
    /// </summary>
    private PdfDocumentBase m_document;

    /// <summary>
    /// Get the OCProperties dictionary from the document catalog
    /// </summary>
    public PageResources(PdfDocumentBase document)
    {
        PdfObjectDictionary trailer = null;
        PdfObjectDictionary ocProperties = null;
        // For any other document type, ocProperties stays null and every optional-content field
        // stays unset.
        if (document is EditablePdfDocument)
        {
            trailer = document.CrossTable.Trailer;
            ocProperties = trailer.GetItem("OCProperties") as PdfObjectDictionary;
        }
        else if (document is PdfNewDocument)
        {
            ocProperties = (document as PdfNewDocument).Catalog.GetItem("OCProperties") as PdfObjectDictionary;
        }
        m_document = document;
        if (ocProperties != null)
        {
            m_ocProperties = ocProperties;
            // If OCGs is absent or not a direct array, the collection is given null.
            m_layers = new LayerCollection(m_ocProperties.GetItem("OCGs") as PdfArray2);
            m_dDictionary = m_ocProperties.GetItem("D") as PdfObjectDictionary;
            if (m_dDictionary != null)
            {
                // Order may be a direct array or an indirect entry, which is dereferenced with
                // GetOrCreateObject; ON and OFF below are taken only when they are direct arrays.
                if (m_dDictionary.GetItem("Order") is PdfArray2)
                {
                    m_orders = m_dDictionary.GetItem("Order") as PdfArray2;
                }
                else if (m_dDictionary.GetItem("Order") is IndirectObjectEntry)
                {
                    m_orders = (m_dDictionary.GetItem("Order") as IndirectObjectEntry).GetOrCreateObject() as PdfArray2;
                }
                m_configsON = m_dDictionary.GetItem("ON") as PdfArray2;
                m_configsOFF = m_dDictionary.GetItem("OFF") as PdfArray2;
            }
        }
    }

    /// <summary>
    /// Null when no OCProperties was found and no lookup has yet called EnsureOCProperties.
    /// </summary>
    public IEnabledState Content
    {
        get
        {
            return m_ocProperties;
        }
    }

    IEnabledState IProvider2.Content()
    {
        return Content;
    }

    private void EnsureOCProperties()
    {
        // Builds the structure only once; afterwards m_ocProperties is non-null, so later calls
        // return at once.
        if (m_ocProperties == null)
        {
            PdfObjectDictionary trailer = m_document.CrossTable.Trailer;
            m_ocProperties = new PdfObjectDictionary();
            PdfArray2 groups = new PdfArray2();
            m_layers = new LayerCollection(groups);
            m_dDictionary = new PdfObjectDictionary();
            // The dictionary is put on the catalog first; the same groups array passed to the
            // collection is then stored under OCGs.
            m_document.Catalog.PutEntry("OCProperties", m_ocProperties);
            m_ocProperties.SetItem("OCGs", groups);
            m_ocProperties.SetItem("D", m_dDictionary);
            m_dDictionary.SetItem("", new PdfString(""));
        }
    }

    public bool ContainsLayer(string identifier)
    {
        EnsureOCProperties();
        return m_layers.ContainsLayer(identifier);
    }

    public string GetLayerName(string identifier)
    {
        EnsureOCProperties();
        return m_layers.GetLayerName(identifier);
    }

    public OptionalContentLayer FindLayerByIdentifier(string identifier)
    {
        EnsureOCProperties();
        return m_layers.FindLayerByIdentifier(identifier);
    }

    public OptionalContentLayer FindLayer(string name)
    {
        EnsureOCProperties();
        return m_layers.FindLayer(name);
    }

    public List<PageLayerDefine> GetLayers()
    {
        EnsureOCProperties();
        return m_layers.GetLayers();
    }

    /// <summary>
    /// Returns the first entry, direct or indirect, whose dereferenced dictionary has a string Name
    /// equal to name; returning the entry as stored lets Remove match it. A null array yields null.
    /// </summary>
    private IEnabledState FindByName(PdfArray2 array, string name)
    {
        if (array == null)
        {
            return null;
        }
        foreach (IEnabledState item in array)
        {
            PdfObjectDictionary dictionary = null;
            if (item is PdfObjectDictionary)
            {
                dictionary = item as PdfObjectDictionary;
            }
            else if (item is IndirectObjectEntry)
            {
                dictionary = (item as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
            }
            if (dictionary != null
                && dictionary.GetItem("Name") is PdfString
                && (dictionary.GetItem("Name") as PdfString).GetText() == name)
            {
                return item;
            }
        }
        return null;
    }

    public void RemoveLayerByIdentifier(string identifier)
    {
        // Each loop repeats the search after a removal, so every match goes, not only the first;
        // ON and Order are searched by Name using the identifier, and OFF is not searched.
        OptionalContentLayer layer = m_layers.FindLayerByIdentifier(identifier);
        while (layer != null)
        {
            // A new indirect entry wrapping the layer is passed to Remove, so removal from the
            // group array depends on how entries compare for equality.
            IndirectObjectEntry entry = new IndirectObjectEntry(layer);
            m_layers.GroupArray.Remove(entry);
            m_layers.Layers.Remove(layer);
            layer = m_layers.FindLayerByIdentifier(identifier);
        }

        IEnabledState item = FindByName(m_configsON, identifier);
        while (item != null)
        {
            m_configsON.Remove(item);
            item = FindByName(m_configsON, identifier);
        }

        item = FindByName(m_orders, identifier);
        while (item != null)
        {
            m_orders.Remove(item);
            item = FindByName(m_orders, identifier);
        }
    }

    public void RemoveLayer(string identifier)
    {
        // The collection returns the removed group, which is then removed from whichever of Order,
        // ON and OFF exist; when no group comes back, nothing else changes.
        IEnabledState group = m_layers.RemoveLayer(identifier);
        if (group != null && m_orders != null)
        {
            m_orders.Remove(group);
        }
        if (group != null && m_configsON != null)
        {
            m_configsON.Remove(group);
        }
        if (group != null && m_configsOFF != null)
        {
            m_configsOFF.Remove(group);
        }
    }

    public void AddLayer(string name, string identifier, bool visible, PdfPageBase page)
    {
        // ContainsLayer also calls EnsureOCProperties, so m_dDictionary is non-null below; an
        // identifier already present is ignored.
        if (ContainsLayer(identifier))
        {
            return;
        }
        IEnabledState group = m_layers.AddLayer(name, identifier, visible);
        if (m_orders == null)
        {
            m_orders = new PdfArray2();
            m_dDictionary.SetItem("Order", m_orders);
        }
        m_orders.Add(group);
        // A visible layer goes into ON and a hidden one into OFF; each array is created and stored
        // under D on first use.
        if (visible)
        {
            if (m_configsON == null)
            {
                m_configsON = new PdfArray2();
                m_dDictionary.SetItem("ON", m_configsON);
            }
            m_configsON.Add(group);
        }
        else
        {
            if (m_configsOFF == null)
            {
                m_configsOFF = new PdfArray2();
                m_dDictionary.SetItem("OFF", m_configsOFF);
            }
            m_configsOFF.Add(group);
        }
        // The page reference is given the group cast to an indirect entry; a group of another type
        // would pass null.
        page.GetResources().AddReference(identifier, group as IndirectObjectEntry);
    }
}
