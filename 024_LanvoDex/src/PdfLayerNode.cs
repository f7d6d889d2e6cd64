/*
 * Keeps a dictionary that records, for PdfLayer objects, a name, a default visibility, lists of
 * layers switched on and off, intent flags and a layer outline, and mirrors these in fields. The
 * fields start either from defaults or from Load reading an existing dictionary, and Save writes
 * all of them back when the dictionary reports a change or when the dictionary is requested
 * through IPdfWrapper. The public methods unwrap each PdfLayer to its underlying object and then
 * edit the on and off lists or the outline. Every membership check resolves each entry through the
 * resolver and compares by reference identity, so a layer matches only when its entry resolves to
 * that same dictionary instance.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.Graphics.Layer;

internal class PdfLayerNode : IPdfWrapper
{
	/// <summary>
	/// Turns list and outline entries, which may be references, into the objects they point to, so
	/// they can be compared with a layer's dictionary.
	/// </summary>
	private ObjectResolver2 resolver;

	private PdfDictionary dictionary;

	private string name;

	/// <summary>
	/// Node-wide default that GetVisibility starts from before the on and off lists can override
	/// it.
	/// </summary>
	private PdfVisibility visibility;

	/// <summary>
	/// Save stores this same array instance in the dictionary, so edits made here are what gets
	/// written out.
	/// </summary>
	private PdfArray onList;

	private PdfArray offList;

	private PdfIntent intent;

	private PdfLayerOutline outline;

	#region Constructors

	/// <summary>
	/// Initializes a new layer node with the specified name.
	/// </summary>
	internal PdfLayerNode(string content,
		ObjectResolver2 objectResolver)
	{
		// A null name is rejected at once; otherwise the node starts with visibility On, intent
		// View, empty on and off lists and an empty outline.
		if (content == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
		}
		resolver = objectResolver;
		dictionary = new PdfDictionary();
		name = content;
		visibility = PdfVisibility.On;
		onList = new PdfArray();
		offList = new PdfArray();
		intent = PdfIntent.View;
		outline = new PdfLayerOutline(resolver);
		// The change handler is registered only after every field is set, so a Save it triggers
		// writes initialized values.
		dictionary.kkp(new ChangeHandler(OnChanged));
	}

	/// <summary>
	/// Initializes a new layer node from an existing dictionary.
	/// </summary>
	/// <param name="layerDictionary">Existing dictionary.</param>
	/// <param name="objectResolver">Object resolver of the document.</param>
	internal PdfLayerNode(PdfDictionary layerDictionary,
		ObjectResolver2 objectResolver)
	{
		resolver = objectResolver;
		dictionary = layerDictionary;
		// Load fills the fields from the existing dictionary before the handler is attached, so
		// any Save that runs later writes loaded state rather than unset fields.
		Load();
		dictionary.kkp(new ChangeHandler(OnChanged));
	}

	#endregion

	/// <summary>
	/// Replaces the layer outline with a new empty one and returns it.
	/// </summary>
	internal PdfLayerOutline GetOutline()
	{
		// Any entries in the previous outline are dropped; the next Save writes the new empty
		// outline into the dictionary.
		outline = new PdfLayerOutline(resolver);
		return outline;
	}

	//
	// Summary:
	//     Add the specified layer in the layer outline.
	//
	// Parameters:
	//   layer:
	//     The layer.
	//
	//   visibility:
	//     The visibility.
	internal void AddLayer(PdfLayer layer, PdfVisibility visibility = PdfVisibility.On)
	{
		// The layer's on or off state is recorded first and then the layer is added to the
		// outline, so each layer added this way appears in both places.
		ApplyVisibility(layer, visibility);
		outline.AddEntry(layer);
	}

	//
	// Summary:
	//     Remove the specified layer from layer outline.
	//
	// Parameters:
	//   layer:
	//     The layer.
	internal void RemoveLayer(PdfLayer layer)
	{
		// The layer is removed from both the on and off lists and from the outline.
		RemoveState(layer);
		outline.vk(layer);
	}

	//
	// Summary:
	//     Get the visibility state of a specified layer.
	//
	// Parameters:
	//   layer:
	//     The layer.
	internal PdfVisibility GetVisibility(PdfLayer layer)
	{
		return GetVisibility(((IPdfWrapper)layer).__n6b86b273ff34fce19d6b804e());
	}

	//
	// Summary:
	//     Set the visibility state of a specified layer.
	//
	// Parameters:
	//   layer:
	//     The layer.
	//
	//   visibility:
	//     The visibility.
	internal void SetVisibility(PdfLayer layer, PdfVisibility visibility)
	{
		ApplyVisibility(layer, visibility);
	}

	internal void SetVisible(PdfLayer layer, bool visibility)
	{
	}

	/// <summary>
	/// Determines whether the specified layer is listed in the layer outline.
	/// </summary>
	/// <param name="layer">The layer.</param>
	/// <returns>
	/// 	<c>true</c> if the specified layer is in the outline; otherwise, <c>false</c> .
	/// </returns>
	internal bool IsVisible(PdfLayer layer)
	{
		// Only the outline is checked; the on and off lists and the default visibility play no
		// part in this result.
		return IsInOutline(((IPdfWrapper)layer).__n6b86b273ff34fce19d6b804e());
	}

	#region Private Methods

	//
	// Summary:
	//     Get the visibility state of a specified layer.
	//
	// Parameters:
	//   layer:
	//     The layer.
	private PdfVisibility GetVisibility(PdfObject2 layer)
	{
		// The result starts from the default. When the default is Off, an onList match turns it
		// On, and a layer in neither list returns Off at once. An offList match then overrides to
		// Off. For example, with default On and layer A in offList the result is Off, and with
		// default Off and A in both lists the result is also Off.
		PdfVisibility result = visibility;
		if (result == PdfVisibility.Off)
		{
			for (int i = 0; i < onList.GetCount(); i++)
			{
				PdfObject2 item = onList.GetAt(i);
				// Only entries that are ObjectRecord or PdfReference are resolved and compared;
				// any other entry is skipped.
				if (!(item is ObjectRecord) && !(item is PdfReference))
				{
					continue;
				}
				PdfDictionary layerDictionary = resolver.aict(item) as PdfDictionary;
				if (layerDictionary != null && ReferenceEquals(layer, layerDictionary))
				{
					result = PdfVisibility.On;
					break;
				}
			}
		}
		if (result == PdfVisibility.Off)
		{
			return result;
		}
		for (int j = 0; j < offList.GetCount(); j++)
		{
			PdfObject2 item = offList.GetAt(j);
			if (!(item is ObjectRecord) && !(item is PdfReference))
			{
				continue;
			}
			PdfDictionary ocgDictionary = resolver.aict(item) as PdfDictionary;
			if (ocgDictionary != null && ReferenceEquals(layer, ocgDictionary))
			{
				result = PdfVisibility.Off;
				break;
			}
		}
		return result;
	}

	private void ApplyVisibility(List<PdfObject2> list, PdfVisibility vis)
	{
		for (int i = 0; i < list.Count; i++)
		{
			ApplyVisibility(list[i], vis);
		}
	}

	/// <summary>
	/// For On, the first matching onList entry is removed and a new reference is appended, so the
	/// layer moves to the end of onList, and then the first match in offList is removed. With
	/// onList [A, B] and offList [C], applying On to C gives onList [A, B, C] and offList []. Only
	/// the first match is removed in each list, so duplicates beyond it stay.
	/// </summary>
	private void ApplyVisibility(PdfObject2 layer, PdfVisibility vis)
	{
		if (vis == PdfVisibility.On)
		{
			for (int i = 0; i < onList.GetCount(); i++)
			{
				PdfObject2 item = onList.GetAt(i);
				if (!(item is ObjectRecord) && !(item is PdfReference))
				{
					continue;
				}
				PdfDictionary layerDictionary = resolver.aict(item) as PdfDictionary;
				if (layerDictionary != null && ReferenceEquals(layer, layerDictionary))
				{
					onList.RemoveAt(i);
					break;
				}
			}
			onList.Add(new PdfReference(layer));
			for (int j = 0; j < offList.GetCount(); j++)
			{
				PdfObject2 item = offList.GetAt(j);
				if (!(item is ObjectRecord) && !(item is PdfReference))
				{
					continue;
				}
				PdfDictionary ocgDictionary = resolver.aict(item) as PdfDictionary;
				if (ocgDictionary != null && ReferenceEquals(layer, ocgDictionary))
				{
					offList.RemoveAt(j);
					break;
				}
			}
		}
		// This branch mirrors On: the layer moves to the end of offList and its first entry in
		// onList is removed. With onList [A] and offList [], applying Off to A gives onList [] and
		// offList [A].
		if (vis == PdfVisibility.Off)
		{
			for (int i = 0; i < offList.GetCount(); i++)
			{
				PdfObject2 item = offList.GetAt(i);
				if (!(item is ObjectRecord) && !(item is PdfReference))
				{
					continue;
				}
				PdfDictionary ocgDictionary = resolver.aict(item) as PdfDictionary;
				if (ocgDictionary != null && ReferenceEquals(layer, ocgDictionary))
				{
					offList.RemoveAt(i);
					break;
				}
			}
			offList.Add(new PdfReference(layer));
			for (int j = 0; j < onList.GetCount(); j++)
			{
				PdfObject2 item = onList.GetAt(j);
				if (!(item is ObjectRecord) && !(item is PdfReference))
				{
					continue;
				}
				PdfDictionary layerDictionary = resolver.aict(item) as PdfDictionary;
				if (layerDictionary != null && ReferenceEquals(layer, layerDictionary))
				{
					onList.RemoveAt(j);
					return;
				}
			}
		}
	}

	private void RemoveState(List<PdfObject2> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			RemoveState(list[i]);
		}
	}

	/// <summary>
	/// At most one matching entry is removed from each list, the first found in onList and then the
	/// first found in offList.
	/// </summary>
	private void RemoveState(PdfObject2 el)
	{
		for (int i = 0; i < onList.GetCount(); i++)
		{
			PdfObject2 item = onList.GetAt(i);
			if (!(item is ObjectRecord) && !(item is PdfReference))
			{
				continue;
			}
			PdfDictionary layerDictionary = resolver.aict(item) as PdfDictionary;
			if (layerDictionary != null && ReferenceEquals(el, layerDictionary))
			{
				onList.RemoveAt(i);
				break;
			}
		}
		for (int j = 0; j < offList.GetCount(); j++)
		{
			PdfObject2 item = offList.GetAt(j);
			if (!(item is ObjectRecord) && !(item is PdfReference))
			{
				continue;
			}
			PdfDictionary ocgDictionary = resolver.aict(item) as PdfDictionary;
			if (ocgDictionary != null && ReferenceEquals(el, ocgDictionary))
			{
				offList.RemoveAt(j);
				return;
			}
		}
	}

	private void ApplyVisibility(PdfLayer layer, PdfVisibility vis)
	{
		ApplyVisibility(((IPdfWrapper)layer).__n6b86b273ff34fce19d6b804e(), vis);
	}

	private void RemoveState(PdfLayer layer)
	{
		RemoveState(((IPdfWrapper)layer).__n6b86b273ff34fce19d6b804e());
	}

	private bool IsInOutline(PdfObject2 layer)
	{
		bool result = false;
		// The outline's underlying object is read as an array; when it is not an array or is
		// empty, the result is false without any resolving.
		PdfArray ocgCollection = ((IPdfWrapper)outline).__n6b86b273ff34fce19d6b804e() as PdfArray;
		if (ocgCollection == null || ocgCollection.GetCount() <= 0)
		{
			return result;
		}
		foreach (PdfObject2 obj in ocgCollection)
		{
			if (!(obj is ObjectRecord) && !(obj is PdfReference))
			{
				continue;
			}
			PdfDictionary ocgDictionary = resolver.aict(obj) as PdfDictionary;
			if (ocgDictionary != null && ReferenceEquals(ocgDictionary, layer))
			{
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Any change reported by the dictionary rewrites every key from the fields.
	/// </summary>
	private void OnChanged(object sender, ChangeArgs2 args)
	{
		Save();
	}

	#endregion

	#region IPdfWrapper Members

	PdfObject2 IPdfWrapper.__n6b86b273ff34fce19d6b804e()
	{
		// Save runs first so the caller receives the dictionary with the current field values.
		Save();
		return dictionary;
	}

	#endregion

	/// <summary>
	/// Each helper overwrites its own key in the dictionary, and the on and off lists are stored by
	/// instance rather than rebuilt.
	/// </summary>
	protected virtual void Save()
	{
		SaveName(dictionary);
		SaveVisibility(dictionary);
		SaveOnList(dictionary);
		SaveOffList(dictionary);
		SaveIntent(dictionary);
		SaveOutline(dictionary);
	}

	private void SaveName(PdfDictionary dictionary)
	{
		// A null or empty name leaves whatever value the dictionary already holds for this key.
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		dictionary.kkp(PdfNamedAction.b("", 3), new PdfString(name));
	}

	private void SaveVisibility(PdfDictionary dictionary)
	{
		if (visibility == PdfVisibility.On)
		{
			dictionary.kkp(PdfNamedAction.b("", 3), new PdfName(PdfNamedAction.b("", 3)));
		}
		else if (visibility == PdfVisibility.Off)
		{
			dictionary.kkp(PdfNamedAction.b("", 3), new PdfName(PdfNamedAction.b("", 3)));
		}
	}

	private void SaveOnList(PdfDictionary dictionary)
	{
		dictionary.kkp(PdfNamedAction.b("", 4), onList);
	}

	private void SaveOffList(PdfDictionary dictionary)
	{
		dictionary.kkp(PdfNamedAction.b("", 9), offList);
	}

	private void SaveIntent(PdfDictionary dictionary)
	{
		// The intents array is rebuilt on each save: one name is added for View and one for
		// Design, and an empty array is written when neither flag is set.
		PdfArray intents = new PdfArray();
		if ((intent & PdfIntent.View) == PdfIntent.View)
		{
			intents.Add(new PdfName(PdfNamedAction.b("", 3)));
		}
		if ((intent & PdfIntent.Design) == PdfIntent.Design)
		{
			intents.Add(new PdfName(PdfNamedAction.b("", 3)));
		}
		dictionary.kkp(PdfNamedAction.b("", 3), intents);
	}

	private void SaveOutline(PdfDictionary dictionary)
	{
		dictionary.kkp(PdfNamedAction.b("", 3), ((IPdfWrapper)outline).__n6b86b273ff34fce19d6b804e());
	}

	protected virtual void Load()
	{
		LoadName(dictionary);
		LoadVisibility(dictionary);
		LoadOnList(dictionary);
		LoadOffList(dictionary);
		LoadIntent(dictionary);
		LoadOutline(dictionary);
	}

	private void LoadName(PdfDictionary dictionary)
	{
		if (dictionary.kla(PdfNamedAction.b("", 3)))
		{
			PdfString str = dictionary.kkq(PdfNamedAction.b("", 3)) as PdfString;
			name = str.GetValue();
		}
	}

	private void LoadVisibility(PdfDictionary dictionary)
	{
		// Visibility falls back to On when the key is absent, and afterwards the stored name
		// decides between On and Off.
		visibility = PdfVisibility.On;
		if (!dictionary.kla(PdfNamedAction.b("", 14)))
		{
			return;
		}
		PdfName content = dictionary.kkq(PdfNamedAction.b("", 14)) as PdfName;
		if (PdfNamedAction.b("", 14) == content.aefj())
		{
			visibility = PdfVisibility.On;
		}
		if (PdfNamedAction.b("", 14) == content.aefj())
		{
			visibility = PdfVisibility.Off;
		}
	}

	private void LoadOnList(PdfDictionary dictionary)
	{
		// The stored value is resolved first, so a reference to an array is accepted as well as an
		// inline array.
		if (dictionary.kla(PdfNamedAction.b("", 7)))
		{
			onList = resolver.aict(dictionary.kkq(PdfNamedAction.b("", 7))) as PdfArray;
			return;
		}
		onList = new PdfArray();
	}

	private void LoadOffList(PdfDictionary dictionary)
	{
		if (dictionary.kla(PdfNamedAction.b("", 9)))
		{
			offList = resolver.aict(dictionary.kkq(PdfNamedAction.b("", 9))) as PdfArray;
			return;
		}
		offList = new PdfArray();
	}

	private void LoadIntent(PdfDictionary dictionary)
	{
		// The key may hold a single name, which is wrapped in a new array, or an array of names;
		// any other value leaves intents null.
		PdfArray intents = null;
		if (dictionary.kla(PdfNamedAction.b("", 11)))
		{
			if (dictionary.kkq(PdfNamedAction.b("", 11)) is PdfName)
			{
				intents = new PdfArray();
				intents.Add(dictionary.kkq(PdfNamedAction.b("", 11)));
			}
			if (dictionary.kkq(PdfNamedAction.b("", 11)) is PdfArray)
			{
				intents = dictionary.kkq(PdfNamedAction.b("", 11)) as PdfArray;
			}
		}
		// When there is no usable intents value, the intent defaults to View alone.
		if (intents == null)
		{
			intent = PdfIntent.View;
			return;
		}
		foreach (PdfName item in intents)
		{
			if (PdfNamedAction.b("", 11) == item.aefj())
			{
				// The flags are combined with OR onto the current field value, so a stored array
				// holding both names sets both View and Design.
				intent |= PdfIntent.View;
			}
			if (PdfNamedAction.b("", 11) == item.aefj())
			{
				intent |= PdfIntent.Design;
			}
		}
	}

	private void LoadOutline(PdfDictionary dictionary)
	{
		if (dictionary.kla(PdfNamedAction.b("", 8)))
		{
			// The outline is rebuilt from the resolved array when the key exists; otherwise an
			// empty outline is created, just as for a new node.
			outline = new PdfLayerOutline(resolver.aict(dictionary.kkq(PdfNamedAction.b("", 8))) as PdfArray, resolver);
			return;
		}
		outline = new PdfLayerOutline(resolver);
	}
}
