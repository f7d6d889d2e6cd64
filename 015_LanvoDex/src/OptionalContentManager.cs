internal partial class OptionalContentManager : IFlagProvider {
	/// <summary>
	/// Built lazily by EnsureProperties and placed in the catalog; Flag returns it, so it stays
	/// null until some method has called EnsureProperties.
	/// </summary>
	private PdfDictionary properties;

	private LayerGroupRegistry registry;

	private PdfDictionary defaultConfig;

	/// <summary>
	/// order, onLayers and offLayers are each created by the first AddLayer that needs them and
	/// stored in defaultConfig, so RemoveLayer must null-check them.
	/// </summary>
	private PdfArray order;

	private PdfArray onLayers;

	private PdfArray offLayers;

	private LanvoDex.PdfDocumentBase document;

	/// <summary>
	/// Does work only while properties is null. It prepares the cross-reference table, then builds
	/// the property dictionary, an empty layer array with its registry and a default configuration
	/// dictionary, and links them into the catalog. Every lookup wrapper calls it first.
	/// </summary>
	private void EnsureProperties()
	{
		int num = 11;
		if (properties == null)
		{
			document.CrossTable.Prepare();
			properties = new PdfDictionary();
			PdfArray layerArray = new PdfArray();
			registry = new LayerGroupRegistry(layerArray);
			defaultConfig = new PdfDictionary();
			document.Catalog.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", num), properties);
			properties[LanvoDex.Actions.PdfNamedAction.b("", num)] = layerArray;
			properties[LanvoDex.Actions.PdfNamedAction.b("", num)] = defaultConfig;
			defaultConfig[LanvoDex.Actions.PdfNamedAction.b("", num)] = new PdfString(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
	}

	public bool ContainsLayer(string name)
	{
		EnsureProperties();
		return registry.ContainsLayer(name);
	}

	public string GetLayerName(string name)
	{
		EnsureProperties();
		return registry.GetLayerName(name);
	}

	public ActionSet GetLayer(string name)
	{
		EnsureProperties();
		return registry.GetLayer(name);
	}

	public ActionSet FindLayer(string name)
	{
		EnsureProperties();
		return registry.FindLayer(name);
	}

	public System.Collections.Generic.List<LanvoDex.PageLayerDefine> GetLayerDefinitions()
	{
		EnsureProperties();
		return registry.GetLayerDefinitions();
	}

	public void UpdateLayer(string name)
	{
		// Uses registry directly, so EnsureProperties must already have run. It loops until
		// GetLayer finds no title match, which removes every duplicate, then strips every matching
		// entry from onLayers and order; offLayers is left as is.
		ActionSet layer = registry.GetLayer(name);
		while (layer != null)
		{
			IndirectObjectHolder holder = new IndirectObjectHolder(layer);
			registry.LayerArray.Remove(holder);
			registry.Layers.Remove(layer);
			layer = registry.GetLayer(name);
		}
		IFlagHolder entry = FindEntry(onLayers, name);
		while (entry != null)
		{
			onLayers.Remove(entry);
			entry = FindEntry(onLayers, name);
		}
		entry = FindEntry(order, name);
		while (entry != null)
		{
			order.Remove(entry);
			entry = FindEntry(order, name);
		}
	}

	public void RemoveLayer(string name)
	{
		// Matches by title. Each array is touched only if a layer was found and that array already
		// exists.
		IFlagHolder removed = registry.RemoveLayer(name);
		if (removed != null && order != null)
		{
			order.Remove(removed);
		}
		if (removed != null && onLayers != null)
		{
			onLayers.Remove(removed);
		}
		if (removed != null && offLayers != null)
		{
			offLayers.Remove(removed);
		}
	}

	public void AddLayer(string title, string name, bool visible, LanvoDex.PdfPageBase page)
	{
		int num = 14;
		// ContainsLayer also initialises the properties. Because duplicate names return here,
		// registry.AddLayer cannot return null below.
		if (ContainsLayer(name))
		{
			return;
		}
		IFlagHolder layer = registry.AddLayer(title, name, visible);
		if (order == null)
		{
			order = new PdfArray();
			defaultConfig[LanvoDex.Actions.PdfNamedAction.b("", num)] = order;
		}
		// Every new layer goes into order and into exactly one of onLayers or offLayers, chosen by
		// visible.
		order.Add(layer);
		if (visible)
		{
			if (onLayers == null)
			{
				onLayers = new PdfArray();
				defaultConfig[LanvoDex.Actions.PdfNamedAction.b("", num)] = onLayers;
			}
			onLayers.Add(layer);
		}
		else
		{
			if (offLayers == null)
			{
				offLayers = new PdfArray();
				defaultConfig[LanvoDex.Actions.PdfNamedAction.b("", num)] = offLayers;
			}
			offLayers.Add(layer);
		}
		// registry.AddLayer builds an IndirectObjectHolder, so the cast yields that holder, which
		// is registered in the page resources under the layer name.
		page.GetResources().AddProperty(name, layer as IndirectObjectHolder);
	}

	public IFlagHolder Flag()
	{
		return properties;
	}
}
