/// <summary>
/// Keeps a PDF array of layer references and a parallel list of ActionSet objects in step with each
/// other. The constructor resolves each indirect holder in an existing array into an ActionSet.
/// AddLayer appends to both collections and RemoveLayer removes from both. Lookups scan the list in
/// order and match either the destination name (ContainsLayer, FindLayer) or the title (GetLayer,
/// GetLayerName), ignoring case under the current culture, and the first match wins. Flag returns
/// the array itself.
/// </summary>
internal class LayerGroupRegistry : IFlagProvider {
	public PdfArray LayerArray;

	public System.Collections.Generic.List<ActionSet> Layers;

	public LayerGroupRegistry(PdfArray layerArray)
	{
		LayerArray = layerArray;
		Layers = new System.Collections.Generic.List<ActionSet>();
		// A null array gives an empty list, but LayerArray keeps the null.
		if (layerArray != null)
		{
			foreach (IndirectObjectHolder holder in layerArray)
			{
				// The foreach cast throws InvalidCastException for an element that is not an
				// IndirectObjectHolder, and a resolved object that is not a PdfDictionary reaches
				// ActionSet as null.
				Layers.Add(new ActionSet(holder.ResolveObject() as PdfDictionary, false));
			}
		}
	}

	public IFlagHolder AddLayer(string title, string name, bool visible)
	{
		// The duplicate check is on name, not title. A duplicate returns null and changes neither
		// collection, so callers must handle null.
		if (!ContainsLayer(name))
		{
			ActionSet layer = new ActionSet(title, name, visible);
			IFlagHolder holder = new IndirectObjectHolder(layer);
			LayerArray.Add(holder);
			Layers.Add(layer);
			return holder;
		}
		return null;
	}

	public IFlagHolder RemoveLayer(string title)
	{
		IFlagHolder result = null;
		ActionSet layer = GetLayer(title);
		if (layer != null)
		{
			// The returned holder is a new IndirectObjectHolder around the found layer, not the
			// one added earlier, so removal from LayerArray depends on how PdfArray.Remove matches
			// it.
			result = new IndirectObjectHolder(layer);
			LayerArray.Remove(result);
			Layers.Remove(layer);
		}
		return result;
	}

	public IFlagHolder Flag()
	{
		return LayerArray;
	}

	public bool ContainsLayer(string name)
	{
		bool result = false;
		foreach (ActionSet layer in Layers)
		{
			if (layer.GetDestinationName().Equals(name, System.StringComparison.CurrentCultureIgnoreCase))
			{
				result = true;
				break;
			}
		}
		return result;
	}

	public System.Collections.Generic.List<LanvoDex.PageLayerDefine> GetLayerDefinitions()
	{
		System.Collections.Generic.List<LanvoDex.PageLayerDefine> result = new System.Collections.Generic.List<LanvoDex.PageLayerDefine>();
		if (Layers == null)
		{
			return result;
		}
		foreach (ActionSet layer in Layers)
		{
			result.Add(new LanvoDex.PageLayerDefine(layer.GetDestinationName(), layer.GetTitle(), true));
		}
		return result;
	}

	public string GetLayerName(string title)
	{
		// Returns an empty string, not null, when no title matches.
		string result = "";
		foreach (ActionSet layer in Layers)
		{
			if (layer.GetTitle().Equals(title, System.StringComparison.CurrentCultureIgnoreCase))
			{
				result = layer.GetDestinationName();
				break;
			}
		}
		return result;
	}

	public ActionSet FindLayer(string name)
	{
		ActionSet result = null;
		foreach (ActionSet layer in Layers)
		{
			if (layer.GetDestinationName().Equals(name, System.StringComparison.CurrentCultureIgnoreCase))
			{
				result = layer;
				break;
			}
		}
		return result;
	}

	public ActionSet GetLayer(string title)
	{
		ActionSet result = null;
		foreach (ActionSet layer in Layers)
		{
			if (layer.GetTitle().Equals(title, System.StringComparison.CurrentCultureIgnoreCase))
			{
				result = layer;
				break;
			}
		}
		return result;
	}
}
