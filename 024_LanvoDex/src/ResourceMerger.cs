/// <summary>
/// Gathers the resource entries reachable from a page's dictionaries into one PdfPageResources.
/// CollectPageResources starts from page.GetResources() and walks up a chain of linked
/// dictionaries. At each level it feeds two helpers into MergeResources: CollectInheritedResources
/// yields ResourceItem values with references resolved, and WrapResourceEntries yields
/// ResourceEntry values. MergeResources appends a suffix to the key of each ResourceEntry.
/// ReadResourceString rebuilds the whole collection on every call before reading one item, and
/// GetInstance hands out one shared instance.
/// </summary>
internal sealed class ResourceMerger
{
	/// <summary>
	/// Created by the first GetInstance call that finds it null and returned to all later callers.
	/// </summary>
	private static ResourceMerger instance;

	private static object syncRoot = new object();

	[System.Runtime.CompilerServices.SpecialName]
	public static ResourceMerger GetInstance()
	{
		if (instance == null)
		{
			lock (syncRoot)
			{
				instance = new ResourceMerger();
			}
		}
		return instance;
	}

	public LanvoDex.Exporting.PdfPageResources CollectPageResources(LanvoDex.PdfPageBase page)
	{
		// Every key lookup in this method passes these same arguments to PdfNamedAction.b, so each
		// level of the walk is tested and followed with the same call.
		int num = 5;
		LanvoDex.Exporting.PdfPageResources pdfPageResources = new LanvoDex.Exporting.PdfPageResources();
		PdfDictionary resources = page.GetResources();
		// Inherited items are merged before the wrapped entries of the same dictionary, which
		// fixes the order in which MergeResources adds them.
		pdfPageResources = MergeResources(pdfPageResources, CollectInheritedResources(resources, page));
		pdfPageResources = MergeResources(pdfPageResources, WrapResourceEntries(resources));
		// Holds each dictionary already reached, compared by reference, so a chain that loops back
		// on itself ends the walk instead of repeating forever.
		System.Collections.Generic.List<PdfDictionary> visited = new System.Collections.Generic.List<PdfDictionary>();
		// Each pass moves up one level: the looked-up value, resolved through a PdfReference when
		// needed, becomes parent, and the same lookup on parent becomes the next resources.
		while (resources != null && resources.jeu(LanvoDex.Actions.PdfNamedAction.b("", num)))
		{
			PdfDictionary parent;
			if (resources.jej(LanvoDex.Actions.PdfNamedAction.b("", num)) is PdfReference)
			{
				parent = (resources.jej(LanvoDex.Actions.PdfNamedAction.b("", num)) as PdfReference).Target() as PdfDictionary;
			}
			else
			{
				parent = resources.jej(LanvoDex.Actions.PdfNamedAction.b("", num)) as PdfDictionary;
			}
			// Stops when the value is not a dictionary or the dictionary was already visited.
			if (parent == null || visited.Exists(d => object.ReferenceEquals(d, parent)))
			{
				break;
			}
			visited.Add(parent);
			// Set before the loop over parent's entries, because that loop may clear it and so end
			// the walk after this pass.
			resources = parent.jej(LanvoDex.Actions.PdfNamedAction.b("", num)) as PdfDictionary;
			// Every entry of parent whose value resolves to a dictionary is treated as a child;
			// other values are skipped.
			foreach (System.Collections.Generic.KeyValuePair<PdfName, PdfObject> entry in parent.jet())
			{
				PdfDictionary child;
				if (entry.Value is PdfReference)
				{
					child = (entry.Value as PdfReference).Target() as PdfDictionary;
				}
				else
				{
					child = entry.Value as PdfDictionary;
				}
				if (child == null)
				{
					continue;
				}
				// A child lacking the key clears resources, so the outer loop stops once this
				// foreach ends, while the remaining children are still merged.
				if (!child.jeu(LanvoDex.Actions.PdfNamedAction.b("", num)))
				{
					resources = null;
					continue;
				}
				PdfDictionary childResources;
				if (child.jej(LanvoDex.Actions.PdfNamedAction.b("", num)) is PdfReference)
				{
					childResources = (child.jej(LanvoDex.Actions.PdfNamedAction.b("", num)) as PdfReference).Target() as PdfDictionary;
				}
				else
				{
					childResources = child.jej(LanvoDex.Actions.PdfNamedAction.b("", num)) as PdfDictionary;
				}
				// Each child's dictionary goes through the same two helpers, in the same order, as
				// the starting dictionary.
				pdfPageResources = MergeResources(pdfPageResources, CollectInheritedResources(childResources, page));
				pdfPageResources = MergeResources(pdfPageResources, WrapResourceEntries(childResources));
			}
		}
		return pdfPageResources;
	}

	/// <summary>
	/// Looks up one entry of dictionary, resolving a PdfReference, and copies each of its entries
	/// into a ResourceItem with referenced values replaced by their targets; a null dictionary, a
	/// missing entry or a value that is not a dictionary gives an empty result.
	/// </summary>
	internal System.Collections.Generic.Dictionary<string, object> FlattenResources(PdfDictionary dictionary)
	{
		int num = 17;
		System.Collections.Generic.Dictionary<string, object> result = new System.Collections.Generic.Dictionary<string, object>();
		if (dictionary == null)
		{
			return result;
		}
		PdfObject value = dictionary.jej(LanvoDex.Actions.PdfNamedAction.b("", num));
		if (value == null)
		{
			return result;
		}
		PdfDictionary resources;
		if (value is PdfReference)
		{
			resources = (value as PdfReference).Target() as PdfDictionary;
		}
		else
		{
			resources = value as PdfDictionary;
		}
		if (resources == null)
		{
			return result;
		}
		foreach (System.Collections.Generic.KeyValuePair<PdfName, PdfObject> entry in resources.jet())
		{
			if (entry.Value is PdfReference)
			{
				result.Add(entry.Key.aaxi(), new ResourceItem((entry.Value as PdfReference).Target()));
			}
			else
			{
				result.Add(entry.Key.aaxi(), new ResourceItem(entry.Value));
			}
		}
		return result;
	}

	/// <summary>
	/// Builds the full resource set for page on every call, then reads key from the item stored
	/// under resourceName.
	/// </summary>
	public string ReadResourceString(LanvoDex.PdfPageBase page, string resourceName, string key)
	{
		LanvoDex.Exporting.PdfPageResources resources = CollectPageResources(page);
		object item = resources[resourceName];
		// If the stored value is not a ResourceItem, the as-cast gives null and the call throws
		// NullReferenceException.
		return (item as ResourceItem).aomx(key);
	}

	/// <summary>
	/// Combines three sources in order: the entries of node's looked-up dictionary, entries found
	/// one level further down through that dictionary's referenced kids, and the entries reached
	/// from the page's own dictionary.
	/// </summary>
	internal System.Collections.Generic.Dictionary<string, object> CollectInheritedResources(PdfDictionary node, LanvoDex.PdfPageBase page)
	{
		int num = 17;
		System.Collections.Generic.Dictionary<string, object> result = new System.Collections.Generic.Dictionary<string, object>();
		if (node == null)
		{
			return result;
		}
		PdfObject value = node.jej(LanvoDex.Actions.PdfNamedAction.b("", num));
		if (value != null)
		{
			PdfDictionary own;
			if (value is PdfReference)
			{
				own = (value as PdfReference).Target() as PdfDictionary;
			}
			else
			{
				own = value as PdfDictionary;
			}
			if (own != null)
			{
				foreach (System.Collections.Generic.KeyValuePair<PdfName, PdfObject> entry in own.jet())
				{
					if (entry.Value is PdfReference)
					{
						result.Add(entry.Key.aaxi(), new ResourceItem((entry.Value as PdfReference).Target()));
					}
					else
					{
						result.Add(entry.Key.aaxi(), new ResourceItem(entry.Value));
					}
				}
			}
		}
		// This lookup uses the same arguments as the one that produced own, so parent is found the
		// same way own was.
		if (node.jeu(LanvoDex.Actions.PdfNamedAction.b("", num)))
		{
			PdfDictionary parent = null;
			if (node.jej(LanvoDex.Actions.PdfNamedAction.b("", num)) is PdfDictionary)
			{
				parent = node.jej(LanvoDex.Actions.PdfNamedAction.b("", num)) as PdfDictionary;
			}
			else if (node.jej(LanvoDex.Actions.PdfNamedAction.b("", num)) is PdfReference)
			{
				parent = (node.jej(LanvoDex.Actions.PdfNamedAction.b("", num)) as PdfReference).Target() as PdfDictionary;
			}
			foreach (System.Collections.Generic.KeyValuePair<PdfName, PdfObject> entry in parent.jet())
			{
				// Only entries stored as references are followed here; direct dictionaries are
				// skipped, unlike in the loops above and below.
				if (!(entry.Value is PdfReference))
				{
					continue;
				}
				PdfDictionary kid = (entry.Value as PdfReference).Target() as PdfDictionary;
				if (kid == null || !kid.jeu(LanvoDex.Actions.PdfNamedAction.b("", num)))
				{
					continue;
				}
				PdfDictionary kidResources = null;
				if (kid.jej(LanvoDex.Actions.PdfNamedAction.b("", num)) is PdfDictionary)
				{
					kidResources = kid.jej(LanvoDex.Actions.PdfNamedAction.b("", num)) as PdfDictionary;
				}
				else if (kid.jej(LanvoDex.Actions.PdfNamedAction.b("", num)) is PdfReference)
				{
					kidResources = (kid.jej(LanvoDex.Actions.PdfNamedAction.b("", num)) as PdfReference).Target() as PdfDictionary;
				}
				// The kid's nested dictionary must itself contain the key, and that key's value,
				// resolved if it is a reference, supplies the entries.
				if (kidResources == null || !kidResources.jeu(LanvoDex.Actions.PdfNamedAction.b("", num)))
				{
					continue;
				}
				PdfObject kidValue = kidResources.jej(LanvoDex.Actions.PdfNamedAction.b("", num));
				PdfDictionary resourceDictionary;
				if (kidValue is PdfReference)
				{
					resourceDictionary = (kidValue as PdfReference).Target() as PdfDictionary;
				}
				else
				{
					resourceDictionary = kidValue as PdfDictionary;
				}
				if (resourceDictionary == null)
				{
					continue;
				}
				foreach (System.Collections.Generic.KeyValuePair<PdfName, PdfObject> inner in resourceDictionary.jet())
				{
					// Names already collected win, so kid entries only fill gaps and the first kid
					// to supply a name keeps it.
					if (result.ContainsKey(inner.Key.aaxi()))
					{
						continue;
					}
					if (inner.Value is PdfReference)
					{
						result.Add(inner.Key.aaxi(), new ResourceItem((inner.Value as PdfReference).Target()));
					}
					else
					{
						result.Add(inner.Key.aaxi(), new ResourceItem(inner.Value));
					}
				}
			}
		}
		// The page's dictionary is resolved like the others, but the value read back through
		// DictionaryWrapper is used only if it is already a PdfDictionary; a reference there is
		// not resolved.
		PdfObject pageValue = page.Dictionary.jej(LanvoDex.Actions.PdfNamedAction.b("", num));
		if (pageValue == null)
		{
			return result;
		}
		PdfDictionary pageDictionary;
		if (pageValue is PdfReference)
		{
			pageDictionary = (pageValue as PdfReference).Target() as PdfDictionary;
		}
		else
		{
			pageDictionary = pageValue as PdfDictionary;
		}
		if (pageDictionary == null)
		{
			return result;
		}
		DictionaryWrapper wrapper = new DictionaryWrapper(pageDictionary);
		value = wrapper.jej(LanvoDex.Actions.PdfNamedAction.b("", num));
		if (value == null)
		{
			return result;
		}
		PdfDictionary pageResources = value as PdfDictionary;
		if (pageResources == null)
		{
			return result;
		}
		// These use Add with no ContainsKey check, so a name already in result makes
		// Dictionary.Add throw ArgumentException.
		foreach (System.Collections.Generic.KeyValuePair<PdfName, PdfObject> entry in pageResources.jet())
		{
			if (entry.Value is PdfReference)
			{
				result.Add(entry.Key.aaxi(), new ResourceItem((entry.Value as PdfReference).Target()));
			}
			else
			{
				result.Add(entry.Key.aaxi(), new ResourceItem(entry.Value));
			}
		}
		return result;
	}

	/// <summary>
	/// Looks up one entry of resources and wraps each of its entries in a ResourceEntry together
	/// with its name, instead of copying values into ResourceItem.
	/// </summary>
	internal System.Collections.Generic.Dictionary<string, object> WrapResourceEntries(PdfDictionary resources)
	{
		int num = 17;
		System.Collections.Generic.Dictionary<string, object> result = new System.Collections.Generic.Dictionary<string, object>();
		if (resources == null || !resources.jeu(LanvoDex.Actions.PdfNamedAction.b("", num)))
		{
			return result;
		}
		PdfObject value;
		if (resources.jej(LanvoDex.Actions.PdfNamedAction.b("", num)) is PdfDictionary)
		{
			value = resources.jej(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		else
		{
			// Any value that is not a direct dictionary is taken as a PdfReference and resolved;
			// the check below returns an empty result when the target is not a dictionary.
			value = (resources.jej(LanvoDex.Actions.PdfNamedAction.b("", num)) as PdfReference).Target();
		}
		if (!(value is PdfDictionary))
		{
			return result;
		}
		foreach (System.Collections.Generic.KeyValuePair<PdfName, PdfObject> entry in ((PdfDictionary)value).jet())
		{
			PdfDictionary entryDictionary;
			if (entry.Value is PdfReference)
			{
				entryDictionary = (entry.Value as PdfReference).Target() as PdfDictionary;
			}
			else
			{
				entryDictionary = entry.Value as PdfDictionary;
			}
			// entryDictionary is null when the value does not resolve to a dictionary, and the
			// entry is still added.
			result.Add(entry.Key.aaxi(), new ResourceEntry(entryDictionary, entry.Key.aaxi()));
		}
		return result;
	}

	/// <summary>
	/// Adds entries to resources in enumeration order and returns the same object, so callers can
	/// chain merges.
	/// </summary>
	internal LanvoDex.Exporting.PdfPageResources MergeResources(LanvoDex.Exporting.PdfPageResources resources, System.Collections.Generic.Dictionary<string, object> entries)
	{
		int num = 11;
		foreach (System.Collections.Generic.KeyValuePair<string, object> entry in entries)
		{
			if (entry.Value is ResourceEntry)
			{
				// ResourceEntry values get the string from PdfNamedAction.b with 11 appended to
				// their key; ResourceItem and other values keep their key unchanged.
				resources.Add(entry.Key + LanvoDex.Actions.PdfNamedAction.b("", num), entry.Value);
			}
			else
			{
				resources.Add(entry.Key, entry.Value);
			}
		}
		return resources;
	}
}
