/*
 * Keeps a PdfArray of layer references and a matching list of LayerEntry objects built from it.
 * Lookups run over the list, while adds and removes change both. Ids and names are compared
 * case-insensitively under the current culture, and the first match wins. AddLayerEntry returns
 * null for an id that already exists. RemoveLayerEntry returns the reference it removed, so the
 * caller can also drop it from other arrays.
 */
using System;
using System.Collections.Generic;
using LanvoDex;

/// <summary>
/// 图层列表
/// </summary>
internal class LayerList : sprᾎ
{
    /// <summary>
    /// 图层引用数组
    /// </summary>
    public PdfArray layerArray;
    /// <summary>
    /// 图层列表
    /// </summary>
    public List<LayerEntry> layerEntries;

    /// <summary>
    /// 图层列表
    /// </summary>
    /// <param name="array"></param>
    public LayerList(PdfArray array)
    {
        this.layerArray = array;
        this.layerEntries = new List<LayerEntry>();

        // A null array leaves the entry list empty.
        if (array != null)
        {
            foreach (sprី reference in array)
            {
                // Each element must be an sprី or the foreach cast throws; the object it resolves
                // to is passed on as a PdfDictionary, or null if it is another type.
                this.layerEntries.Add(new LayerEntry(reference.ᜅ() as PdfDictionary, false));
            }
        }
    }

    /// <summary>
    /// 添加图层
    /// </summary>
    /// <param name="name"></param>
    /// <param name="id"></param>
    /// <param name="visible"></param>
    /// <returns></returns>
    public sprỶ AddLayerEntry(string name, string id, bool visible)
    {
        // A duplicate id, such as "L1" when "l1" exists, returns null with nothing changed, so
        // callers must handle null.
        if (this.ContainsLayer(id))
        {
            return null;
        }

        LayerEntry entry = new LayerEntry(name, id, visible);
        sprỶ reference = new sprី(entry);
        // The reference and the entry are appended together so the array and the list stay in the
        // same order.
        this.layerArray.ᜃ(reference);
        this.layerEntries.Add(entry);
        return reference;
    }

    /// <summary>
    /// 删除图层
    /// </summary>
    /// <param name="name"></param>
    public sprỶ RemoveLayerEntry(string name)
    {
        sprỶ reference = null;

        LayerEntry entry = GetEntry(name);
        if (entry != null)
        {
            // A new sprី wrapping the found entry is handed to the array's ᜂ and also returned.
            // Only the first entry with that name is removed.
            reference = new sprី(entry);
            layerArray.ᜂ(reference);
            layerEntries.Remove(entry);
        }

        return reference;
    }

    public sprỶ GetLayerArray()
    {
        return layerArray;
    }

    sprỶ sprᾎ.ᜀ()
    {
        return this.GetLayerArray();
    }

    /// <summary>
    /// 该图层是否存在
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool ContainsLayer(string id)
    {
        foreach (LayerEntry entry in layerEntries)
        {
            if (entry.ᜀ().Equals(id, StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 获取图层列表
    /// </summary>
    /// <returns></returns>
    public List<PageLayerDefine> ToLayerDefines()
    {
        List<PageLayerDefine> layerDefines = new List<PageLayerDefine>();
        if (this.layerEntries != null)
        {
            foreach (LayerEntry entry in this.layerEntries)
            {
                // Every define gets true as its third argument, whatever visibility the entry was
                // created with.
                layerDefines.Add(new PageLayerDefine(entry.ᜀ(), entry.ᜅ(), true));
            }
        }

        return layerDefines;
    }

    /// <summary>
    /// 按名称获取图层标识
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public string GetLayerIdByName(string name)
    {
        // When no entry matches, the empty string is returned, not null.
        string id = "";
        foreach (LayerEntry entry in this.layerEntries)
        {
            if (!entry.ᜅ().Equals(name, StringComparison.CurrentCultureIgnoreCase))
            {
                continue;
            }

            id = entry.ᜀ();
            break;
        }

        return id;
    }

    /// <summary>
    /// 按标识获取图层
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public LayerEntry FindEntry(string id)
    {
        LayerEntry found = null;
        foreach (LayerEntry entry in this.layerEntries)
        {
            if (!entry.ᜀ().Equals(id, StringComparison.CurrentCultureIgnoreCase))
            {
                continue;
            }

            found = entry;
            break;
        }

        return found;
    }

    /// <summary>
    /// 按名称获取图层
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public LayerEntry GetEntry(string name)
    {
        LayerEntry found = null;
        foreach (LayerEntry entry in this.layerEntries)
        {
            if (!entry.ᜅ().Equals(name, StringComparison.CurrentCultureIgnoreCase))
            {
                continue;
            }

            found = entry;
            break;
        }

        return found;
    }
}
