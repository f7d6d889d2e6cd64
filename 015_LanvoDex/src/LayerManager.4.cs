/*
 * Reads and edits a document's layer structure. The constructor looks up a layer-properties
 * dictionary in the catalog and takes from it the layer array, wrapped in a LayerList, a
 * configuration dictionary, and reference arrays for all, visible and hidden layers. If none
 * exists, EnsureLayerProperties creates an empty structure and links it into the catalog; each
 * query calls it, and so does AddLayer through HasLayer. AddLayer, DeleteLayer and UpdateLayer
 * keep the LayerList and the reference arrays in step.
 */
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;

/// <summary>
/// PageLayer 图层管理器
/// </summary>
internal class LayerManager : sprᾎ
{
    // 图层属性容器
    private PdfDictionary layerProperties;
    // 图层列表
    private LayerList layerList;
    // 图层配置容器
    private PdfDictionary layerConfig;
    // 全部图层引用
    private PdfArray allRefs;
    // 可见图层引用
    private PdfArray visibleRefs;
    // 隐藏图层引用
    private PdfArray hiddenRefs;
    // 所属文档
    private PdfDocumentBase document;

    /// <summary>
    /// 读取文档中的图层
    /// </summary>
    /// <param name="source"></param>
    public LayerManager(PdfDocumentBase source)
    {
        PdfDictionary catalog = null;
        PdfDictionary properties = null;

        // The catalog is reached differently for each document type; any other type leaves
        // properties null.
        if (source is spr⃜)
        {
            catalog = source.CrossTable.ᜊ();
            properties = catalog.ᜈ(PdfNamedAction.b("", 19)) as PdfDictionary;
        }
        else if (source is PdfNewDocument)
        {
            properties = (source as PdfNewDocument).Catalog.ᜈ(PdfNamedAction.b("", 19)) as PdfDictionary;
        }

        this.document = source;

        // Without existing properties every layer field stays null until EnsureLayerProperties
        // builds them.
        if (properties != null)
        {
            layerProperties = properties;

            layerList = new LayerList(layerProperties.ᜈ(PdfNamedAction.b("", 19)) as PdfArray);
            layerConfig = layerProperties.ᜈ(PdfNamedAction.b("", 19)) as PdfDictionary;
            // The all-layers entry may be stored as an array or as an sprី that resolves to one;
            // any other form leaves allRefs null.
            if (layerConfig.ᜈ(PdfNamedAction.b("", 19)) is PdfArray)
            {
                allRefs = layerConfig.ᜈ(PdfNamedAction.b("", 19)) as PdfArray;
            }
            else if (layerConfig.ᜈ(PdfNamedAction.b("", 19)) is sprី)
            {
                allRefs = (layerConfig.ᜈ(PdfNamedAction.b("", 19)) as sprី).ᜅ() as PdfArray;
            }

            visibleRefs = layerConfig.ᜈ(PdfNamedAction.b("", 19)) as PdfArray;
            hiddenRefs = layerConfig.ᜈ(PdfNamedAction.b("", 19)) as PdfArray;
        }
    }

    /// <summary>
    /// 创建图层属性
    /// </summary>
    private void EnsureLayerProperties()
    {
        // Runs its body only once. It links the new properties into the catalog and the layer
        // array and config into the properties, so later additions are written into the document.
        if (layerProperties == null)
        {
            this.document.CrossTable.ᜊ();
            layerProperties = new PdfDictionary();
            // 图层名称组
            PdfArray layerArray = new PdfArray();
            layerList = new LayerList(layerArray);

            layerConfig = new PdfDictionary();

            // 设置图层
            this.document.Catalog.ᜁ(PdfNamedAction.b("", 7), layerProperties);
            layerProperties.ᜀ(PdfNamedAction.b("", 7), layerArray);
            layerProperties.ᜀ(PdfNamedAction.b("", 7), layerConfig);
            layerConfig.ᜀ(PdfNamedAction.b("", 7), new sprᴓ(PdfNamedAction.b("", 7)));
        }
    }

    /// <summary>
    /// 该图层是否存在
    /// </summary>
    /// <returns></returns>
    public bool HasLayer(string id)
    {
        // Ensuring first means layerList is never null when queried.
        this.EnsureLayerProperties();

        return layerList.ContainsLayer(id);
    }

    /// <summary>
    /// 按名称获取图层标识
    /// </summary>
    /// <returns></returns>
    public string GetLayerId(string name)
    {
        this.EnsureLayerProperties();

        return layerList.GetLayerIdByName(name);
    }

    /// <summary>
    /// 按名称获取图层
    /// </summary>
    /// <returns></returns>
    public LayerEntry GetLayerEntry(string name)
    {
        this.EnsureLayerProperties();

        return layerList.GetEntry(name);
    }

    public LayerEntry FindLayerEntry(string id)
    {
        this.EnsureLayerProperties();

        return layerList.FindEntry(id);
    }

    public List<PageLayerDefine> GetLayerDefines()
    {
        this.EnsureLayerProperties();

        return layerList.ToLayerDefines();
    }

    /// <summary>
    /// 获取图层引用
    /// </summary>
    /// <param name="refs"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    private sprỶ FindReference(PdfArray refs, string name)
    {
        // Items may be direct dictionaries or sprី references to them; anything else is skipped.
        // Names are compared exactly with ==, unlike LayerList's case-insensitive lookups.
        foreach (sprỶ item in refs)
        {
            PdfDictionary dictionary = null;

            if (item is PdfDictionary)
            {
                dictionary = item as PdfDictionary;
            }
            else if (item is sprី)
            {
                dictionary = (item as sprី).ᜅ() as PdfDictionary;
            }

            if (dictionary == null)
            {
                continue;
            }

            if (dictionary.ᜈ(PdfNamedAction.b("", 4)) is sprᴓ)
            {
                // 图层名称
                if ((dictionary.ᜈ(PdfNamedAction.b("", 4)) as sprᴓ).ᜆ() == name)
                {
                    return item;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 删除图层
    /// </summary>
    /// <param name="name"></param>
    public void DeleteLayer(string name)
    {
        sprỶ reference = null;

        LayerEntry entry = layerList.GetEntry(name);
        // 存在则删除
        while (entry != null)
        {
            sprី entryReference = new sprី(entry);
            layerList.layerArray.ᜂ(entryReference);
            layerList.layerEntries.Remove(entry);

            entry = layerList.GetEntry(name);
        }

        // Each array is searched again after every removal until no item with the name is left.
        reference = FindReference(visibleRefs, name);
        while (reference != null)
        {
            visibleRefs.ᜂ(reference);
            reference = FindReference(visibleRefs, name);
        }

        reference = FindReference(allRefs, name);
        while (reference != null)
        {
            allRefs.ᜂ(reference);
            reference = FindReference(allRefs, name);
        }
    }

    /// <summary>
    /// 移除图层及其引用
    /// </summary>
    /// <param name="name"></param>
    public void UpdateLayer(string name)
    {
        // Removes only the first entry with that name, then passes the returned reference to each
        // array that exists.
        sprỶ reference = layerList.RemoveLayerEntry(name);
        if (reference != null)
        {
            if (allRefs != null)
            {
                allRefs.ᜂ(reference);
            }
            if (hiddenRefs != null)
            {
                hiddenRefs.ᜂ(reference);
            }
            if (visibleRefs != null)
            {
                visibleRefs.ᜂ(reference);
            }
        }
    }

    /// <summary>
    /// 添加图层
    /// </summary>
    /// <param name="name"></param>
    /// <param name="id"></param>
    /// <param name="visible"></param>
    /// <param name="page"></param>
    public void AddLayer(string name, string id, bool visible, PdfPageBase page)
    {
        sprỶ reference = null;
        // HasLayer also ensures the properties exist, so layerConfig is non-null below; an
        // existing id returns with nothing changed.
        if (HasLayer(id))
        {
            return;
        }

        reference = layerList.AddLayerEntry(name, id, visible);
        // Arrays are created on first use and stored in the config so they belong to the document.
        if (allRefs == null)
        {
            allRefs = new PdfArray();
            layerConfig.ᜀ(PdfNamedAction.b("", 15), allRefs);
        }
        allRefs.ᜃ(reference);
        // Each new layer goes into allRefs and exactly one of the visible or hidden arrays, and is
        // then registered in the page resources under its id.
        if (visible)
        {
            if (visibleRefs == null)
            {
                visibleRefs = new PdfArray();
                layerConfig.ᜀ(PdfNamedAction.b("", 15), visibleRefs);
            }
            visibleRefs.ᜃ(reference);
        }
        else
        {
            if (hiddenRefs == null)
            {
                hiddenRefs = new PdfArray();
                layerConfig.ᜀ(PdfNamedAction.b("", 15), hiddenRefs);
            }
            hiddenRefs.ᜃ(reference);
        }
        // 设置图层
        page.GetResources().ᜀ(id, reference as sprី);
    }

    /// <summary>
    /// 获取 图层主容器
    /// </summary>
    public sprỶ GetRootLayers()
    {
        // Null until layer properties are found in the constructor or created by
        // EnsureLayerProperties.
        return layerProperties;
    }

    sprỶ sprᾎ.ᜀ()
    {
        return this.GetRootLayers();
    }
}
