/// <summary>
/// Keeps a layer configuration made of a name, a base visibility, two arrays of references to layer
/// elements that are switched on or off, a set of intent flags and an ordering outline, and mirrors
/// all of these into a backing dictionary. One constructor starts a new configuration with
/// visibility On and intent View. The other reads every field back from an existing dictionary
/// through LoadState. Layers are added, removed and switched through ApplyVisibility and
/// RemoveElement, which edit the on and off arrays by resolving each entry through the cross table
/// and comparing it to the layer's element. SaveState writes every field back into the dictionary
/// when the dictionary's change handler fires and whenever Element is read.
/// </summary>
internal class LayerOutlineRoot : IAutomaticFieldCollection
{
	/// <summary>
	/// Resolves the items in the on, off and order arrays to the dictionaries they point at, so
	/// that they can be compared with layer elements.
	/// </summary>
	private PdfCrossTable crossTable;

	private PdfDictionary dictionary;

	private string name;

	private LanvoDex.Graphics.Layer.PdfVisibility visibility;

	/// <summary>
	/// Holds references to elements that are switched on. ApplyVisibility removes the element's
	/// first match from both arrays before it adds the element to one of them.
	/// </summary>
	private PdfArray on;

	private PdfArray off;

	private LanvoDex.Graphics.Layer.PdfIntent intent;

	/// <summary>
	/// Holds the order outline. AddLayer appends to it, SaveOrder writes its Element into the
	/// dictionary, and IsElementVisible searches it.
	/// </summary>
	private LanvoDex.Graphics.Layer.PdfLayerOutline outline;

	internal LayerOutlineRoot(string layerName, PdfCrossTable crossTable)
	{
		int key = 4;
		if (layerName == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
		}
		this.crossTable = crossTable;
		dictionary = new PdfDictionary();
		name = layerName;
		visibility = LanvoDex.Graphics.Layer.PdfVisibility.On;
		on = new PdfArray();
		off = new PdfArray();
		intent = LanvoDex.Graphics.Layer.PdfIntent.View;
		outline = new LanvoDex.Graphics.Layer.PdfLayerOutline(this.crossTable);
		// The handler is attached only after every field is set, because the handler calls
		// SaveState and SaveState reads all of the fields.
		dictionary.AddChanged(new DocumentEventHandler(OnDictionaryChanged));
	}

	internal LayerOutlineRoot(PdfDictionary dictionary, PdfCrossTable crossTable)
	{
		this.crossTable = crossTable;
		this.dictionary = dictionary;
		// LoadState fills every field before the handler is attached, so a change event can't call
		// SaveState while fields are still unset.
		LoadState();
		this.dictionary.AddChanged(new DocumentEventHandler(OnDictionaryChanged));
	}

	internal LanvoDex.Graphics.Layer.PdfLayerOutline GetOutline()
	{
		// Each call builds a new empty outline and makes it the one that later AddLayer, SaveOrder
		// and IsElementVisible use.
		outline = new LanvoDex.Graphics.Layer.PdfLayerOutline(crossTable);
		return outline;
	}

	internal void AddLayer(LanvoDex.Graphics.Layer.PdfLayer layer, LanvoDex.Graphics.Layer.PdfVisibility state = LanvoDex.Graphics.Layer.PdfVisibility.On)
	{
		// Visibility is recorded before the layer joins the outline. With the default state On,
		// the layer's element is appended to the on array.
		ApplyVisibility(layer, state);
		outline.AddEntry(layer);
	}

	internal void RemoveLayer(LanvoDex.Graphics.Layer.PdfLayer layer)
	{
		// Drops the layer's element from both the on and the off arrays before handing the layer
		// to the outline.
		RemoveElement(layer);
		outline.Register(layer);
	}

	internal LanvoDex.Graphics.Layer.PdfVisibility GetVisibility(LanvoDex.Graphics.Layer.PdfLayer layer)
	{
		return GetElementVisibility(((IAutomaticFieldCollection)layer).Element);
	}

	internal void SetVisibility(LanvoDex.Graphics.Layer.PdfLayer layer, LanvoDex.Graphics.Layer.PdfVisibility state)
	{
		ApplyVisibility(layer, state);
	}

	internal void SetLayerEnabled(LanvoDex.Graphics.Layer.PdfLayer layer, bool enabled)
	{
	}

	internal bool IsLayerVisible(LanvoDex.Graphics.Layer.PdfLayer layer)
	{
		return IsElementVisible(((IAutomaticFieldCollection)layer).Element);
	}

	/// <summary>
	/// Begins with the base visibility. When that is not On, a match in the on array raises the
	/// result to On. A result of Off returns at once. Otherwise a match in the off array gives Off.
	/// For example, with base Off and the element in both arrays, the first loop gives On and the
	/// second gives Off. With base On and the element in neither array, the result is On.
	/// </summary>
	private LanvoDex.Graphics.Layer.PdfVisibility GetElementVisibility(IStatusHolder element)
	{
		LanvoDex.Graphics.Layer.PdfVisibility result = visibility;
		if (result != LanvoDex.Graphics.Layer.PdfVisibility.On)
		{
			for (int i = 0; i < on.GetCount(); i++)
			{
				// Only membership objects and references are resolved, and other item kinds are
				// skipped. The match is by object identity, not by content.
				if ((object)on.GetItem(i) is OptionalContentMembership || (object)on.GetItem(i) is PdfReference)
				{
					PdfDictionary entry = (object)crossTable.ResolveReference(on.GetItem(i)) as PdfDictionary;
					if (entry != null && (object)element == (object)entry)
					{
						result = LanvoDex.Graphics.Layer.PdfVisibility.On;
						break;
					}
				}
			}
		}
		if (result == LanvoDex.Graphics.Layer.PdfVisibility.Off)
		{
			return result;
		}
		for (int i = 0; i < off.GetCount(); i++)
		{
			if ((object)off.GetItem(i) is OptionalContentMembership || (object)off.GetItem(i) is PdfReference)
			{
				PdfDictionary entry = (object)crossTable.ResolveReference(off.GetItem(i)) as PdfDictionary;
				if (entry != null && (object)element == (object)entry)
				{
					return LanvoDex.Graphics.Layer.PdfVisibility.Off;
				}
			}
		}
		return result;
	}

	private void ApplyVisibility(System.Collections.Generic.List<IStatusHolder> elements, LanvoDex.Graphics.Layer.PdfVisibility state)
	{
		// Applies the state to each element in list order.
		for (int i = 0; i < elements.Count; i++)
		{
			ApplyVisibility(elements[i], state);
		}
	}

	private void ApplyVisibility(IStatusHolder element, LanvoDex.Graphics.Layer.PdfVisibility state)
	{
		// For On, any existing entry in on is removed first so that the element isn't listed
		// twice. A fresh reference is then appended, and the element is taken out of off.
		if (state == LanvoDex.Graphics.Layer.PdfVisibility.On)
		{
			for (int i = 0; i < on.GetCount(); i++)
			{
				if ((object)on.GetItem(i) is OptionalContentMembership || (object)on.GetItem(i) is PdfReference)
				{
					PdfDictionary entry = (object)crossTable.ResolveReference(on.GetItem(i)) as PdfDictionary;
					if (entry != null && (object)element == (object)entry)
					{
						// The loop breaks right after RemoveAt, so the shifted indexes are never
						// read, and only the first match is removed.
						on.RemoveAt(i);
						break;
					}
				}
			}
			on.Add(new PdfReference(element));
			for (int i = 0; i < off.GetCount(); i++)
			{
				if ((object)off.GetItem(i) is OptionalContentMembership || (object)off.GetItem(i) is PdfReference)
				{
					PdfDictionary entry = (object)crossTable.ResolveReference(off.GetItem(i)) as PdfDictionary;
					if (entry != null && (object)element == (object)entry)
					{
						off.RemoveAt(i);
						break;
					}
				}
			}
		}
		// Any state other than Off stops here. For On, the work above is already complete.
		if (state != LanvoDex.Graphics.Layer.PdfVisibility.Off)
		{
			return;
		}
		// The Off branch mirrors the On branch: it deduplicates in off, appends to off, then
		// removes the element from on.
		for (int i = 0; i < off.GetCount(); i++)
		{
			if ((object)off.GetItem(i) is OptionalContentMembership || (object)off.GetItem(i) is PdfReference)
			{
				PdfDictionary entry = (object)crossTable.ResolveReference(off.GetItem(i)) as PdfDictionary;
				if (entry != null && (object)element == (object)entry)
				{
					off.RemoveAt(i);
					break;
				}
			}
		}
		off.Add(new PdfReference(element));
		for (int i = 0; i < on.GetCount(); i++)
		{
			if ((object)on.GetItem(i) is OptionalContentMembership || (object)on.GetItem(i) is PdfReference)
			{
				PdfDictionary entry = (object)crossTable.ResolveReference(on.GetItem(i)) as PdfDictionary;
				if (entry != null && (object)element == (object)entry)
				{
					on.RemoveAt(i);
					return;
				}
			}
		}
	}

	private void RemoveElements(System.Collections.Generic.List<IStatusHolder> elements)
	{
		for (int i = 0; i < elements.Count; i++)
		{
			RemoveElement(elements[i]);
		}
	}

	/// <summary>
	/// Removes the first match from each array. An element that is in neither array leaves both
	/// unchanged.
	/// </summary>
	private void RemoveElement(IStatusHolder element)
	{
		for (int i = 0; i < on.GetCount(); i++)
		{
			if ((object)on.GetItem(i) is OptionalContentMembership || (object)on.GetItem(i) is PdfReference)
			{
				PdfDictionary entry = (object)crossTable.ResolveReference(on.GetItem(i)) as PdfDictionary;
				if (entry != null && (object)element == (object)entry)
				{
					on.RemoveAt(i);
					break;
				}
			}
		}
		for (int i = 0; i < off.GetCount(); i++)
		{
			if ((object)off.GetItem(i) is OptionalContentMembership || (object)off.GetItem(i) is PdfReference)
			{
				PdfDictionary entry = (object)crossTable.ResolveReference(off.GetItem(i)) as PdfDictionary;
				if (entry != null && (object)element == (object)entry)
				{
					off.RemoveAt(i);
					return;
				}
			}
		}
	}

	private void ApplyVisibility(LanvoDex.Graphics.Layer.PdfLayer layer, LanvoDex.Graphics.Layer.PdfVisibility state)
	{
		ApplyVisibility(((IAutomaticFieldCollection)layer).Element, state);
	}

	private void RemoveElement(LanvoDex.Graphics.Layer.PdfLayer layer)
	{
		RemoveElement(((IAutomaticFieldCollection)layer).Element);
	}

	private bool IsElementVisible(IStatusHolder element)
	{
		// An element counts as present only if it is an item of the outline's top-level array. The
		// on and off arrays are not consulted. An outline whose Element is not an array, or is
		// empty, gives false.
		bool found = false;
		PdfArray order = (object)((IAutomaticFieldCollection)outline).Element as PdfArray;
		if (order != null && order.GetCount() > 0)
		{
			foreach (IStatusHolder item in order)
			{
				if ((object)item is OptionalContentMembership || (object)item is PdfReference)
				{
					PdfDictionary entry = (object)crossTable.ResolveReference(item) as PdfDictionary;
					if (entry != null && (object)entry == (object)element)
					{
						found = true;
						break;
					}
				}
			}
		}
		return found;
	}

	private void OnDictionaryChanged(object sender, DocumentEventArgs args)
	{
		SaveState();
	}

	IStatusHolder IAutomaticFieldCollection.Element
	{
		get
		{
			// Saves before returning, so a caller always receives the dictionary with the current
			// field values written into it.
			SaveState();
			return dictionary;
		}
	}

	/// <summary>
	/// Writes the entries in the same order in which LoadState reads them. Subclasses can override
	/// it to write more entries.
	/// </summary>
	protected virtual void SaveState()
	{
		SaveName(dictionary);
		SaveBaseState(dictionary);
		SaveOn(dictionary);
		SaveOff(dictionary);
		SaveIntent(dictionary);
		SaveOrder(dictionary);
	}

	private void SaveName(PdfDictionary target)
	{
		int key = 12;
		// A null or empty name writes nothing, so any name entry already in the dictionary stays
		// as it is.
		if (!string.IsNullOrEmpty(name))
		{
			target.SetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), (IStatusHolder)new PdfString(name));
		}
	}

	private void SaveBaseState(PdfDictionary target)
	{
		int key = 1;
		// Only On and Off write a base-state entry. Any other value leaves the dictionary entry
		// untouched.
		if (visibility == LanvoDex.Graphics.Layer.PdfVisibility.On)
		{
			target.SetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), (IStatusHolder)new PdfName(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)));
		}
		if (visibility == LanvoDex.Graphics.Layer.PdfVisibility.Off)
		{
			target.SetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), (IStatusHolder)new PdfName(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)));
		}
	}

	private void SaveOn(PdfDictionary target)
	{
		int key = 6;
		target.SetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), (IStatusHolder)on);
	}

	private void SaveOff(PdfDictionary target)
	{
		int key = 2;
		target.SetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), (IStatusHolder)off);
	}

	private void SaveIntent(PdfDictionary target)
	{
		int key = 1;
		PdfArray intents = new PdfArray();
		// Each flag bit adds one name. For example, an intent value of 3 sets both bits and yields
		// a two-name array, while a value with neither bit set writes an empty array.
		if (((int)intent & 1) == 1)
		{
			intents.Add((IStatusHolder)new PdfName(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)));
		}
		if (((int)intent & 2) == 2)
		{
			intents.Add((IStatusHolder)new PdfName(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)));
		}
		target.SetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), (IStatusHolder)intents);
	}

	private void SaveOrder(PdfDictionary target)
	{
		int key = 17;
		target.SetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), ((IAutomaticFieldCollection)outline).Element);
	}

	/// <summary>
	/// Reads the entries in the same order in which SaveState writes them, so a load followed by a
	/// save covers the same set of entries.
	/// </summary>
	protected virtual void LoadState()
	{
		LoadName(dictionary);
		LoadBaseState(dictionary);
		LoadOn(dictionary);
		LoadOff(dictionary);
		LoadIntent(dictionary);
		LoadOrder(dictionary);
	}

	private void LoadName(PdfDictionary source)
	{
		int key = 16;
		if (source.HasName(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)))
		{
			PdfString value = (object)source.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) as PdfString;
			name = value.ReadText();
		}
	}

	private void LoadBaseState(PdfDictionary source)
	{
		int key = 0;
		// Visibility is set to On before the lookup, so a dictionary without the entry loads as
		// On.
		visibility = LanvoDex.Graphics.Layer.PdfVisibility.On;
		if (!source.HasName(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)))
		{
			return;
		}
		PdfName state = (object)source.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) as PdfName;
		if (LanvoDex.Actions.PdfNamedAction.DecodeString("", key) == state.EncodedValue)
		{
			visibility = LanvoDex.Graphics.Layer.PdfVisibility.On;
		}
		if (LanvoDex.Actions.PdfNamedAction.DecodeString("", key) == state.EncodedValue)
		{
			visibility = LanvoDex.Graphics.Layer.PdfVisibility.Off;
		}
	}

	private void LoadIntent(PdfDictionary source)
	{
		int key = 8;
		PdfArray intents = null;
		// A single name is wrapped in a one-item array and an array value is used directly, so
		// both forms go through the same loop below. When the entry is missing or is neither form,
		// the intent falls back to View.
		if (source.HasName(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)))
		{
			if ((object)source.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) is PdfName)
			{
				intents = new PdfArray();
				intents.Add(source.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)));
			}
			if ((object)source.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) is PdfArray)
			{
				intents = (object)source.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) as PdfArray;
			}
		}
		if (intents == null)
		{
			intent = LanvoDex.Graphics.Layer.PdfIntent.View;
			return;
		}
		foreach (PdfName intentName in intents)
		{
			if (LanvoDex.Actions.PdfNamedAction.DecodeString("", key) == intentName.EncodedValue)
			{
				intent |= LanvoDex.Graphics.Layer.PdfIntent.View;
			}
			if (LanvoDex.Actions.PdfNamedAction.DecodeString("", key) == intentName.EncodedValue)
			{
				intent |= LanvoDex.Graphics.Layer.PdfIntent.Design;
			}
		}
	}

	private void LoadOn(PdfDictionary source)
	{
		int key = 1;
		if (source.HasName(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)))
		{
			// The value is resolved through the cross table, so the array can be stored directly
			// or as a reference. A missing entry gives a new empty array.
			on = (object)crossTable.ResolveReference(source.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", key))) as PdfArray;
			return;
		}
		on = new PdfArray();
	}

	private void LoadOff(PdfDictionary source)
	{
		int key = 2;
		if (source.HasName(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)))
		{
			off = (object)crossTable.ResolveReference(source.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", key))) as PdfArray;
			return;
		}
		off = new PdfArray();
	}

	private void LoadOrder(PdfDictionary source)
	{
		int key = 18;
		// A stored order array becomes the outline's content, and without one the outline starts
		// empty.
		if (source.HasName(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)))
		{
			outline = new LanvoDex.Graphics.Layer.PdfLayerOutline((object)crossTable.ResolveReference(source.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", key))) as PdfArray, crossTable);
			return;
		}
		outline = new LanvoDex.Graphics.Layer.PdfLayerOutline(crossTable);
	}
}
