/*
 * Keeps a document's optional content layers consistent across a layer collection and the order,
 * on and off arrays of a default configuration dictionary. The constructor picks up an existing
 * properties dictionary from the catalog of a signed or new document. If there is none,
 * EnsureProperties builds an empty structure the first time one of the lookup methods is called.
 * AddPageLayer appends a new entry to the order array and to either the on or the off array,
 * creating any missing array, then adds it to the page's resources. RemoveLayer and RegisterLayer
 * take entries back out of those arrays.
 */
using System.Collections.Generic;

using LanvoDex;

/// <summary>
/// Manages the optional content layers of a document.
/// </summary>
internal class LayerManager : IPdfWrapper
{
    /// <summary>
    /// Root properties dictionary; it stays null until it is found in the catalog or created by
    /// EnsureProperties, which uses that null as its "not yet built" test.
    /// </summary>
    private PdfDictionary m_properties;
    private LayerCollection m_layers;
    private PdfDictionary m_defaultConfig;
    /// <summary>
    /// Order, on and off arrays of the default configuration; any of them may be null until
    /// AddPageLayer creates it.
    /// </summary>
    private PdfArray m_order;
    private PdfArray m_onLayers;
    private PdfArray m_offLayers;
    private PdfDocumentBase m_document;

    #region Constructors
    public LayerManager(PdfDocumentBase document)
    {
        PdfDictionary catalog = null;
        PdfDictionary properties = null;
        // Only signed and new documents are inspected; for any other document type, properties
        // stays null and the manager starts empty.
        if (document is SignedPdfDocument)
        {
            catalog = document.CrossTable.GetCatalog();
            properties = catalog.GetItem("") as PdfDictionary;
        }
        else if (document is PdfNewDocument)
        {
            properties = (document as PdfNewDocument).Catalog.GetItem("") as PdfDictionary;
        }
        m_document = document;
        if (properties == null)
            return;

        m_properties = properties;
        m_layers = new LayerCollection(m_properties.GetItem("") as PdfArray);
        m_defaultConfig = m_properties.GetItem("") as PdfDictionary;
        if (m_defaultConfig == null)
            return;

        // The order entry may be stored inline or as an indirect reference, so a reference is
        // resolved to reach the actual array.
        if (m_defaultConfig.GetItem("") is PdfArray)
            m_order = m_defaultConfig.GetItem("") as PdfArray;
        else if (m_defaultConfig.GetItem("") is PdfReference)
            m_order = (m_defaultConfig.GetItem("") as PdfReference).GetObject() as PdfArray;
        m_onLayers = m_defaultConfig.GetItem("") as PdfArray;
        m_offLayers = m_defaultConfig.GetItem("") as PdfArray;
    }
    #endregion

    #region Properties
    public PdfObject Properties
    {
        get
        {
            return m_properties;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Idempotent: once m_properties exists, it returns at once. Otherwise it creates the
    /// properties dictionary, an empty layer array wrapped in a LayerCollection and a default
    /// configuration, and links them into the document catalog.
    /// </summary>
    private void EnsureProperties()
    {
        if (m_properties != null)
            return;

        m_document.CrossTable.GetCatalog();
        m_properties = new PdfDictionary();
        PdfArray layers = new PdfArray();
        m_layers = new LayerCollection(layers);
        m_defaultConfig = new PdfDictionary();
        m_document.Catalog.SetItem("", m_properties);
        m_properties.SetProperty("", layers);
        m_properties.SetProperty("", m_defaultConfig);
        m_defaultConfig.SetProperty("", new PdfString(""));
    }

    public bool IsLayerVisible(string name)
    {
        EnsureProperties();
        return m_layers.IsVisible(name);
    }

    public string GetLayerName(string name)
    {
        EnsureProperties();
        return m_layers.GetName(name);
    }

    public PdfLayer2 GetLayer(string name)
    {
        EnsureProperties();
        return m_layers.GetLayer(name);
    }

    public PdfLayer2 GetLayerByName(string name)
    {
        EnsureProperties();
        return m_layers.GetLayerByName(name);
    }

    public List<PageLayerDefine> GetLayerDefinitions()
    {
        EnsureProperties();
        return m_layers.GetDefinitions();
    }

    /// <summary>
    /// Array items may be dictionaries or references to dictionaries. The original item, not the
    /// resolved dictionary, is returned so that Remove on the same array finds it. A null array or
    /// no match gives null.
    /// </summary>
    private PdfObject FindEntry(PdfArray array, string name)
    {
        if (array == null)
            return null;

        foreach (PdfObject item in array)
        {
            PdfDictionary dictionary = null;
            if (item is PdfDictionary)
                dictionary = item as PdfDictionary;
            else if (item is PdfReference)
                dictionary = (item as PdfReference).GetObject() as PdfDictionary;

            if (dictionary != null
                && dictionary.GetItem("") is PdfString
                && (dictionary.GetItem("") as PdfString).GetValue() == name)
            {
                return item;
            }
        }
        return null;
    }

    public void RemoveLayer(string name)
    {
        // Each pass removes one matching layer, so the loop ends only when the collection reports
        // no layer with this name, which clears duplicates.
        PdfLayer2 layer = m_layers.GetLayer(name);
        while (layer != null)
        {
            PdfReference reference = new PdfReference(layer);
            m_layers.Array.Remove(reference);
            m_layers.Layers.Remove(layer);
            layer = m_layers.GetLayer(name);
        }

        // FindEntry returns null for a null array, so a missing on or order array simply skips its
        // loop.
        PdfObject entry = FindEntry(m_onLayers, name);
        while (entry != null)
        {
            m_onLayers.Remove(entry);
            entry = FindEntry(m_onLayers, name);
        }

        entry = FindEntry(m_order, name);
        while (entry != null)
        {
            m_order.Remove(entry);
            entry = FindEntry(m_order, name);
        }
    }

    /// <summary>
    /// Takes the layer's reference out of the order, on and off arrays wherever those arrays exist;
    /// a name with no reference in the collection changes nothing.
    /// </summary>
    public void RegisterLayer(string name)
    {
        PdfObject entry = m_layers.FindReference(name);
        if (entry != null && m_order != null)
            m_order.Remove(entry);
        if (entry != null && m_onLayers != null)
            m_onLayers.Remove(entry);
        if (entry != null && m_offLayers != null)
            m_offLayers.Remove(entry);
    }

    public void AddPageLayer(string name, string id, bool visible, PdfPageBase page)
    {
        // If the collection already reports this id as visible, the method returns before touching
        // any array or the page.
        if (IsLayerVisible(id))
            return;

        PdfObject entry = m_layers.Add(name, id, visible);
        if (m_order == null)
        {
            m_order = new PdfArray();
            m_defaultConfig.SetProperty("", m_order);
        }
        // Every added layer goes into the order array, and into exactly one of the on or off
        // arrays depending on visible.
        m_order.Add(entry);

        if (visible)
        {
            if (m_onLayers == null)
            {
                m_onLayers = new PdfArray();
                m_defaultConfig.SetProperty("", m_onLayers);
            }
            m_onLayers.Add(entry);
        }
        else
        {
            if (m_offLayers == null)
            {
                m_offLayers = new PdfArray();
                m_defaultConfig.SetProperty("", m_offLayers);
            }
            m_offLayers.Add(entry);
        }

        // The entry is added to the page resources as a reference under the id, so page content
        // can refer to the layer by that id.
        page.GetResources().AddProperty(id, entry as PdfReference);
    }
    #endregion
}
