/*
 * Keeps a document-level layer dictionary hung off the catalog, together with a layer list and a
 * default configuration that holds order, on and off arrays. The constructor picks up an existing
 * dictionary if the catalog has one. Otherwise the query and add methods create an empty one on
 * first use and attach it to the catalog. AddLayer records each new layer in the order array and
 * in either the on or off array, creates these arrays lazily, and registers the layer in the
 * page's resources. RemoveLayer takes the layer out of the list and out of all three arrays.
 */
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;

internal partial class PageLayerCollection : IPageLayerSource
{
	private PdfDictionary properties;

	private PdfLayerList layers;

	private PdfDictionary defaultConfig;

	private PdfArray orderArray;

	private PdfArray onArray;

	private PdfArray offArray;

	public PageLayerCollection(PdfFileDocument document)
	{
		PdfDictionary catalog = document.CrossTable.GetDocumentCatalog();
		PdfDictionary existing = catalog.GetValue(PdfNamedAction.b("", 17)) as PdfDictionary;
		this.document = document;
		if (existing != null)
		{
			properties = existing;
			layers = new PdfLayerList(properties.GetValue(PdfNamedAction.b("", 17)) as PdfArray);
			defaultConfig = properties.GetValue(PdfNamedAction.b("", 17)) as PdfDictionary;
			orderArray = defaultConfig.GetValue(PdfNamedAction.b("", 17)) as PdfArray;
			onArray = defaultConfig.GetValue(PdfNamedAction.b("", 17)) as PdfArray;
			offArray = defaultConfig.GetValue(PdfNamedAction.b("", 17)) as PdfArray;
		}
	}

	private void EnsureInitialized()
	{
		// A null dictionary means the catalog had none at construction, so a fresh structure is
		// built and attached once.
		if (properties == null)
		{
			document.CrossTable.GetDocumentCatalog();
			properties = new PdfDictionary();
			PdfArray layerArray = new PdfArray();
			layers = new PdfLayerList(layerArray);
			defaultConfig = new PdfDictionary();
			document.Catalog.SetItem(PdfNamedAction.b("", 4), properties);
			properties.SetProperty(PdfNamedAction.b("", 4), layerArray);
			properties.SetProperty(PdfNamedAction.b("", 4), defaultConfig);
			defaultConfig.SetProperty(PdfNamedAction.b("", 4), new PdfNameObject(PdfNamedAction.b("", 4)));
		}
	}

	public bool ContainsLayer(string name)
	{
		EnsureInitialized();
		return layers.Contains(name);
	}

	public string GetLayerName(string name)
	{
		EnsureInitialized();
		return layers.GetName(name);
	}

	public PdfObjectRef GetLayerRef(string name)
	{
		EnsureInitialized();
		return layers.GetReference(name);
	}

	public PdfObjectRef FindLayerRef(string name)
	{
		EnsureInitialized();
		return layers.FindReference(name);
	}

	public List<PageLayerDefine> GetLayerDefines()
	{
		EnsureInitialized();
		return layers.GetLayerDefines();
	}

	public IPdfObject LayerGroups
	{
		get
		{
			return properties;
		}
	}

	public void RemoveLayer(string name)
	{
		IPdfObject layer = layers.Remove(name);
		// The null checks cover arrays the configuration never had and a removal that returned no
		// layer.
		if (offArray != null && layer != null)
		{
			offArray.Remove(layer);
		}
		if (onArray != null && layer != null)
		{
			onArray.Remove(layer);
		}
		if (orderArray != null && layer != null)
		{
			orderArray.Remove(layer);
		}
	}

	public void AddLayer(string name, string key, bool visible, PdfPageBase page)
	{
		// The key, not the display name, decides duplicates, and a layer already present under
		// that key is left untouched. This check also initializes the structure before it is used
		// below.
		if (ContainsLayer(key))
		{
			return;
		}
		IPdfObject layer = layers.Add(name, key, visible);
		if (orderArray == null)
		{
			orderArray = new PdfArray();
			defaultConfig.SetProperty(PdfNamedAction.b("", 10), orderArray);
		}
		orderArray.Add(layer);
		if (visible)
		{
			if (onArray == null)
			{
				onArray = new PdfArray();
				defaultConfig.SetProperty(PdfNamedAction.b("", 10), onArray);
			}
			onArray.Add(layer);
		}
		else
		{
			if (offArray == null)
			{
				offArray = new PdfArray();
				defaultConfig.SetProperty(PdfNamedAction.b("", 10), offArray);
			}
			offArray.Add(layer);
		}
		page.GetResources().AddProperty(key, layer as PdfReference);
	}

	IPdfObject IPageLayerSource.GetLayerGroups()
	{
		return LayerGroups;
	}
}
