/*
 * Keeps a document's layer data in the PDF catalog: a properties dictionary that holds a group
 * list and a default configuration with order, visible and hidden arrays. The constructor adopts
 * an existing catalog entry. Otherwise the query methods and AddLayer build an empty structure on
 * first use through EnsureInitialized. AddLayer and RemoveLayer keep the group list and the three
 * arrays in step, and AddLayer also registers each new layer in a page's resources.
 */
using System.Collections.Generic;
using LanvoDex.General;
using LanvoDex;
using LanvoDex.Graphics;
partial class LayerManager : IPdfWrapper
{
    private PdfDictionary properties;
    private LayerGroupList groups;
    private PdfDictionary defaultConfig;
    /// <summary>
    /// order, onLayers and offLayers may stay null until AddLayer first needs one; each is then
    /// created and stored in defaultConfig.
    /// </summary>
    private PdfArray order;
    private PdfArray onLayers;
    private PdfArray offLayers;
    public LayerManager(PdfDocumentFile file)
    {
        PdfDictionary catalog = file.CrossTable.GetCatalog();
        PdfDictionary existing = catalog.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfDictionary;
        document = file;
        // Without an existing entry every field stays null until EnsureInitialized runs.
        if (existing != null)
        {
            properties = existing;
            groups = new LayerGroupList(properties.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfArray);
            defaultConfig = properties.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfDictionary;
            order = defaultConfig.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfArray;
            onLayers = defaultConfig.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfArray;
            offLayers = defaultConfig.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfArray;
        }
    }
    private void EnsureInitialized()
    {
        // A non-null properties field shows the structure already exists, either read from the
        // catalog or built by an earlier call, so repeated calls do nothing.
        if (properties != null)
        {
            return;
        }
        document.CrossTable.GetCatalog();
        properties = new PdfDictionary();
        PdfArray groupArray = new PdfArray();
        groups = new LayerGroupList(groupArray);
        defaultConfig = new PdfDictionary();
        // The new dictionary is attached to the catalog before it is filled; later SetValue calls
        // mutate the same object the catalog holds.
        document.Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 17), properties);
        properties.SetValue(LanvoDex.Actions.PdfNamedAction.b("", 17), groupArray);
        properties.SetValue(LanvoDex.Actions.PdfNamedAction.b("", 17), defaultConfig);
        defaultConfig.SetValue(LanvoDex.Actions.PdfNamedAction.b("", 17), new PdfString(LanvoDex.Actions.PdfNamedAction.b("", 17)));
    }
    public bool HasLayer(string name)
    {
        EnsureInitialized();
        return groups.Contains(name);
    }
    public string GetLayerTitle(string name)
    {
        EnsureInitialized();
        return groups.GetTitle(name);
    }
    public LayerInfo GetLayer(string name)
    {
        EnsureInitialized();
        return groups.GetLayer(name);
    }
    public LayerInfo FindLayer(string name)
    {
        EnsureInitialized();
        return groups.FindLayer(name);
    }
    public List<LanvoDex.PageLayerDefine> GetLayers()
    {
        EnsureInitialized();
        return groups.GetLayers();
    }
    public void RemoveLayer(string name)
    {
        // A null result from the group list skips all three array removals, so an unknown name
        // changes nothing.
        PdfObject layer = groups.RemoveLayer(name);
        if (layer != null && order != null)
        {
            order.Remove(layer);
        }
        if (layer != null && onLayers != null)
        {
            onLayers.Remove(layer);
        }
        if (layer != null && offLayers != null)
        {
            offLayers.Remove(layer);
        }
    }
    public void AddLayer(string title, string name, bool visible, LanvoDex.PdfPageBase page)
    {
        // HasLayer also runs EnsureInitialized, so groups and defaultConfig are non-null below,
        // and a duplicate name makes the whole call a no-op.
        if (HasLayer(name))
        {
            return;
        }
        PdfObject layer = groups.AddLayer(title, name, visible);
        if (order == null)
        {
            order = new PdfArray();
            defaultConfig.SetValue(LanvoDex.Actions.PdfNamedAction.b("", 2), order);
        }
        // Every added layer goes into order, but into only one of onLayers or offLayers, chosen by
        // visible.
        order.Add(layer);
        if (visible)
        {
            if (onLayers == null)
            {
                onLayers = new PdfArray();
                defaultConfig.SetValue(LanvoDex.Actions.PdfNamedAction.b("", 2), onLayers);
            }
            onLayers.Add(layer);
        }
        else
        {
            if (offLayers == null)
            {
                offLayers = new PdfArray();
                defaultConfig.SetValue(LanvoDex.Actions.PdfNamedAction.b("", 2), offLayers);
            }
            offLayers.Add(layer);
        }
        // The page's resources map the given name to the layer object; the as cast passes null
        // when the object is not a PdfReference.
        page.GetResources().AddProperty(name, layer as PdfReference);
    }
    public PdfObject LayerConfig
    {
        get
        {
            // Returns null if the catalog had no entry and no method has triggered
            // EnsureInitialized yet.
            return properties;
        }
    }
}
