/*
 * Keeps a PDF array of layer references and a list of OptionalContentLayer wrappers side by side.
 * The constructor resolves each array entry to a dictionary and wraps it as a loaded layer.
 * AddLayer and RemoveLayer then change the array and the list together. Lookups scan the list
 * linearly, compare names or identifiers case-insensitively with the current culture, and return
 * the first match.
 */
using System;
using System.Collections.Generic;
using LanvoDex;

/// <summary>
/// Represents ocg layers type used.
/// </summary>
internal class LayerCollection : IProvider2
{
	/// <summary>
	/// Both fields are public, and changing one without the other breaks the pairing that AddLayer
	/// and RemoveLayer keep.
	/// </summary>
	public PdfArray2 GroupArray;
	public List<OptionalContentLayer> Layers;
	/// <summary>
	/// Initializes a new instance of the layer collection.
	/// </summary>
	public LayerCollection(PdfArray2 groupArray)
	{
		this.GroupArray = groupArray;
		this.Layers = new List<OptionalContentLayer>();
		// With a null array the list starts empty, and AddLayer still needs GroupArray to be
		// non-null.
		if (groupArray != null)
		{
			// Every element must be an IndirectObjectEntry, since the foreach casts each one to
			// that type.
			foreach (IndirectObjectEntry entry in groupArray)
			{
				// False marks the layer as loaded from the document rather than created.
				this.Layers.Add(new OptionalContentLayer((entry as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary, false));
			}
		}
	}

    public IEnabledState AddLayer(string identifier, string name, bool visible)
    {
        // Duplicates are judged by name only, so adding "notes" when "Notes" exists returns null
        // and changes nothing.
        if (!this.ContainsLayer(name))
        {
            OptionalContentLayer layer = new OptionalContentLayer(identifier, name, visible);
            IEnabledState entry = new IndirectObjectEntry(layer);
            this.GroupArray.Add(entry);
            this.Layers.Add(layer);
            return entry;
        }
        return null;
    }

    public IEnabledState RemoveLayer(string identifier)
    {
        IEnabledState entry = null;
        OptionalContentLayer layer = this.FindLayerByIdentifier(identifier);
        if (layer != null)
        {
            // The returned entry is a new wrapper around the found layer, and null comes back when
            // no identifier matches.
            entry = new IndirectObjectEntry(layer);
            this.GroupArray.Remove(entry);
            this.Layers.Remove(layer);
        }
        return entry;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IEnabledState Content()
    {
        return this.GroupArray;
    }

    public bool ContainsLayer(string name)
    {
        bool isExist = false;
        foreach (OptionalContentLayer layer in this.Layers)
        {
            if (layer.Name().Equals(name, System.StringComparison.CurrentCultureIgnoreCase))
            {
                isExist = true;
                break;
            }
        }
        return isExist;
    }
    /// <summary>
    /// Get layers info.
    /// </summary>
    /// <returns>Layers info.</returns>
    public List<PageLayerDefine> GetLayers()
    {
        List<PageLayerDefine> list = new List<PageLayerDefine>();
        if (this.Layers != null)
        {
            foreach (OptionalContentLayer layer in this.Layers)
            {
                // The third argument is true for every layer, and the layer's Visible value is not
                // read here.
                list.Add(new PageLayerDefine(layer.Name(), layer.Identifier(), true));
            }
        }
        return list;
    }

    public string GetLayerName(string identifier)
    {
        // An unmatched identifier yields the empty string, which is also what a matched layer
        // returns when its dictionary has no name.
        string operateContext = "";
        foreach (OptionalContentLayer layer in this.Layers)
        {
            if (layer.Identifier().Equals(identifier, System.StringComparison.CurrentCultureIgnoreCase))
            {
                operateContext = layer.Name();
                break;
            }
        }
        return operateContext;
    }

    public OptionalContentLayer FindLayer(string name)
    {
        OptionalContentLayer layer = null;
        // The first case-insensitive match wins, and null means no layer has that name.
        using (List<OptionalContentLayer>.Enumerator enumerator = this.Layers.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                OptionalContentLayer current = enumerator.Current;
                if (current.Name().Equals(name, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    layer = current;
                    break;
                }
            }
        }
        return layer;
    }

    public OptionalContentLayer FindLayerByIdentifier(string identifier)
    {
        OptionalContentLayer layer = null;
        using (List<OptionalContentLayer>.Enumerator enumerator = this.Layers.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                OptionalContentLayer current = enumerator.Current;
                if (current.Identifier().Equals(identifier, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    layer = current;
                    break;
                }
            }
        }
        return layer;
    }
}
