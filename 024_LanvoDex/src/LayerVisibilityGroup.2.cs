/*
 * Wraps a PDF dictionary with OCGs, P and VE entries and keeps it in step with in-memory fields
 * for its layers, visibility policy and visibility expression. One constructor starts an empty
 * dictionary with the AnyOn policy; the other parses an existing dictionary through Load. Reading
 * happens only at construction, while SaveDictionary rewrites all three entries whenever the
 * dictionary raises its saved event or State is called. The resolver turns stored references into
 * objects on read and dictionaries back into references on write.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Graphics.Layer;

internal class LayerVisibilityGroup : IPdfVisibilityGroup, DestinationObject
{
	internal LayerVisibilityGroup(List<PdfLayer> layers, ObjectResolver resolver)
	{
		this.resolver = resolver;
		dictionary = new PdfDictionary();
		policy = PdfVisibilityPolicy.AnyOn;
		this.layers = layers;
		// Registering here means each save of the dictionary first rewrites its entries from the
		// current fields.
		dictionary.AddSaved(new DictionaryEventHandler(OnDictionarySaved));
	}

	internal LayerVisibilityGroup(PdfDictionary dictionary, List<PdfLayer> layers, ObjectResolver resolver)
	{
		this.resolver = resolver;
		this.dictionary = dictionary;
		// Load runs before the layers field is replaced, so the Clear in ReadLayers empties the
		// field's initial list and not the caller's list.
		this.Load();
		this.layers = layers;
		this.dictionary.AddSaved(new DictionaryEventHandler(this.OnDictionarySaved));
	}

	PdfVisibility IPdfVisibilityGroup.Visibility
	{
		get
		{
			// Visibility is not computed by this class; reading it through the interface always
			// throws.
			throw new NotSupportedException();
		}
	}

	private void OnDictionarySaved(object sender, ItemEventArgs e)
	{
		SaveDictionary();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	PdfObject2 DestinationObject.State()
	{
		// The entries are refreshed before the dictionary is handed out, so the caller sees the
		// current layers, policy and expression.
		SaveDictionary();
		return this.dictionary;
	}

	protected virtual void SaveDictionary()
	{
		this.WriteLayers(this.dictionary);
		this.WritePolicy(this.dictionary);
		this.WriteExpression(this.dictionary);
	}

	private void WriteLayers(PdfDictionary target)
	{
		{
			// Removing the key first means an empty layer list leaves no OCGs entry; one layer is
			// written as a bare reference and several as an array in list order.
			target.RemoveKey("OCGs");
			if (this.layers.Count == 1)
			{
				target.SetItem("OCGs", resolver.GetReference(layerDictionaries[0]));
				return;
			}
			if (this.layers.Count > 1)
			{
				PdfArray array = new PdfArray();
				target.SetItem("OCGs", array);
				for (int i = 0; i < layers.Count; i++)
				{
					array.Add(resolver.GetReference(layerDictionaries[i]));
				}
			}
		}
	}

	private void WritePolicy(PdfDictionary target)
	{
		// Only the four listed policies write a P entry; any other value, such as None, leaves the
		// key removed.
		target.RemoveKey("P");
		if (PdfVisibilityPolicy.AnyOn == this.policy)
		{
			target.SetItem("P", new PdfName2("P"));
		}
		else if (PdfVisibilityPolicy.AnyOff == this.policy)
		{
			target.SetItem("P", new PdfName2("P"));
		}
		else if (policy == PdfVisibilityPolicy.AllOn)
		{
			target.SetItem("P", new PdfName2("P"));
		}
		else if (policy == PdfVisibilityPolicy.AllOff)
		{
			target.SetItem("P", new PdfName2("P"));
		}
	}

	private void WriteExpression(PdfDictionary target)
	{
		target.RemoveKey("VE");
		if (null != this.expression)
		{
			// The expression serializes itself through its own State, and the result is nested as
			// the VE value.
			target.SetItem("VE", (expression as DestinationObject).State());
		}
	}

	protected virtual void Load()
	{
		ReadLayers(this.dictionary);
		ReadPolicy(this.dictionary);
		this.ReadExpression(this.dictionary);
	}

	private void ReadLayers(PdfDictionary source)
	{
		layers.Clear();
		if (!source.HasKey("OCGs"))
		{
			return;
		}
		// OCGs may hold one dictionary or an array of them; any other resolved type adds nothing.
		PdfObject2 value = resolver.Resolve(source.GetItem("OCGs"));
		{
			PdfDictionary single = value as PdfDictionary;
			if (null != single)
			{
				layerDictionaries.Add(single);
			}
			else
			{
				PdfArray array = value as PdfArray;
				if (null != array)
				{
					for (int i = 0; i < array.GetCount(); i++)
					{
						// An element that does not resolve to a dictionary is added as null,
						// because the as cast yields null.
						PdfDictionary item = resolver.Resolve(array.GetAt(i)) as PdfDictionary;
						layerDictionaries.Add(item);
					}
				}
			}
		}
	}

	private void ReadPolicy(PdfDictionary source)
	{
		// None stands for an absent P entry, and it also remains when the name matches no branch.
		policy = PdfVisibilityPolicy.None;
		if (!source.HasKey("P"))
		{
			return;
		}
		PdfName2 name = resolver.Resolve(source.GetItem("P")) as PdfName2;
		if ("P" == name.GetValue())
		{
			policy = PdfVisibilityPolicy.AnyOn;
		}
		else
		{
			if ("P" == name.GetValue())
			{
				policy = PdfVisibilityPolicy.AnyOff;
			}
			else
			{
				if ("P" == name.GetValue())
				{
					policy = PdfVisibilityPolicy.AllOn;
				}
				else
				{
					if ("P" == name.GetValue())
					{
						policy = PdfVisibilityPolicy.AllOff;
					}
				}
			}
		}
	}

	private void ReadExpression(PdfDictionary source)
	{
		if (!source.HasKey("VE"))
		{
			// Clearing the expression makes a missing VE entry stay absent when the dictionary is
			// written back.
			expression = null;
			return;
		}
		PdfArray items = resolver.Resolve(source.GetItem("VE")) as PdfArray;
		expression = new VisibilityExpression(items, resolver);
	}

	private ObjectResolver resolver;
	private PdfDictionary dictionary;
	private PdfVisibilityPolicy policy;
	private VisibilityExpression expression;
	/// <summary>
	/// Filled by ReadLayers and indexed by WriteLayers when it produces the references.
	/// </summary>
	private List<PdfDictionary> layerDictionaries = new List<PdfDictionary>();
	private List<PdfLayer> layers = new List<PdfLayer>();
}
