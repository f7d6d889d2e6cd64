/*
 * This class is a PDF resource dictionary that gives drawing resources names and files each one
 * under a matching sub-dictionary: Font, XObject, Pattern, ColorSpace or Properties. ResolveName
 * is the main path. It gets a provider's content object and looks it up in a cached object-to-name
 * map. On a miss it makes a GUID name, caches it and calls RegisterObject, which picks a Register
 * method by the provider's runtime type. The cached map is built lazily from the "Dict" entry the
 * first time ResourceNames is read. A separate fontDictionary field backs the by-name font
 * helpers, and RegisterReference and UnregisterName write it back under "Font".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;

internal class ResourceRegistry : PdfObjectDictionary {
	internal ResourceRegistry() : base() {
	}

	/// <summary>
	/// Passes the source to the base constructor, then adopts its "Dict" entry as fontDictionary
	/// when present; otherwise the empty dictionary from the field initializer is kept.
	/// </summary>
	internal ResourceRegistry(PdfObjectDictionary dictionary) : base(dictionary) {
		if (dictionary.ContainsName("Dict"))
		{
			this.fontDictionary = dictionary["Dict"] as PdfObjectDictionary;
		}
	}

	#region 字段

	/// <summary>
	/// Reverse map from content object to resource name, using the Dictionary default equality of
	/// IEnabledState; it stays null until BuildResourceNames first runs.
	/// </summary>
	private Dictionary<IEnabledState, PdfName> resourceNames;

	private PdfObjectDictionary fontDictionary = new PdfObjectDictionary();

	#endregion

	#region 方法

	/// <summary>
	/// Each read goes through BuildResourceNames, which returns the same cached instance after the
	/// first call, so the write in ResolveName persists.
	/// </summary>
	private Dictionary<IEnabledState, PdfName> ResourceNames
	{
		get
		{
			return this.BuildResourceNames();
		}
	}

	public IEnabledState this[string name, PdfResourceType pdfResourceType]
	{
		get
		{
			return this.GetResource(name, pdfResourceType);
		}
	}

	/// <summary>
	/// Calls Content once and uses that object both as the cache key and for registration. Example:
	/// the first call for a font gets a new GUID name, caches it and files it under Font. A second
	/// call with the same content object returns that name without registering again.
	/// </summary>
	internal PdfName ResolveName(IProvider2 resource)
	{
		if (resource == null)
		{
			throw new ArgumentNullException("formSection");
		}
		IEnabledState @object = resource.Content();
		PdfName pdfName = null;
		if (this.ResourceNames.ContainsKey(@object))
		{
			pdfName = this.ResourceNames[@object];
		}
		// PdfName.Equal against null is the "not found" test, since pdfName is still null when the
		// cache lookup missed.
		if (PdfName.Equal(pdfName, null))
		{
			string text = this.GenerateName();
			pdfName = new PdfName(text);
			this.ResourceNames[@object] = pdfName;
			this.RegisterObject(resource, pdfName);
		}
		return pdfName;
	}

	/// <summary>
	/// Builds the cache once by inverting the "Dict" dictionary, resolving an indirect "Dict"
	/// first. If two keys resolve to the same object, the later entry overwrites the earlier one.
	/// When "Dict" is absent or not a dictionary, an empty cache is still created, so it is never
	/// rebuilt.
	/// </summary>
	internal Dictionary<IEnabledState, PdfName> BuildResourceNames()
	{
		if (this.resourceNames == null)
		{
			this.resourceNames = new Dictionary<IEnabledState, PdfName>();
			IEnabledState @object = this["Dict"];
			if (@object != null)
			{
				IndirectObjectEntry reference = @object as IndirectObjectEntry;
				PdfObjectDictionary names = @object as PdfObjectDictionary;
				if (reference != null)
				{
					names = (PdfFileWriter.ResolveObject(@object) as PdfObjectDictionary);
				}
				if (names != null)
				{
					using (IEnumerator<KeyValuePair<PdfName, IEnabledState>> enumerator = names.GetEntries().GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<PdfName, IEnabledState> current = enumerator.Current;
							// Values are resolved before use as keys so that a direct object and a
							// reference to it map to the same cache slot.
							IEnabledState key = PdfFileWriter.ResolveObject(current.Value);
							PdfName value = current.Key;
							this.resourceNames[key] = value;
						}
					}
				}
			}
		}
		return this.resourceNames;
	}

	/// <summary>
	/// Keeps the name in an array under "Dict". Any value there that is not a PdfArray2 is replaced
	/// by a new array, and the Contains check stops a name from being added twice.
	/// </summary>
	internal void RegisterName(string objectName)
	{
		if (objectName == null)
		{
			throw new ArgumentNullException("objectName");
		}
		PdfName key = new PdfName(objectName);
		PdfArray2 pdfArray = this["Dict"] as PdfArray2;
		if (pdfArray == null)
		{
			pdfArray = new PdfArray2();
			this["Dict"] = pdfArray;
		}
		if (!pdfArray.Contains(key))
		{
			pdfArray.Add(key);
		}
	}

	/// <summary>
	/// Selects the sub-dictionary for the resource type and indexes it by the plain string name.
	/// </summary>
	internal IEnabledState GetResource(string name, PdfResourceType pdfResourceType)
	{
		PdfObjectDictionary pdfDictionary = this.GetResourceDictionary(pdfResourceType);
		return pdfDictionary[name];
	}

	/// <summary>
	/// Stores the resource under a new GUID key unless the very same object is already in that
	/// sub-dictionary; the generated key is not returned to the caller.
	/// </summary>
	internal void SetResource(IEnabledState resource, PdfResourceType pdfResourceType)
	{
		if (this.ContainsResource(resource, pdfResourceType))
		{
			return;
		}
		PdfObjectDictionary pdfDictionary = this.GetResourceDictionary(pdfResourceType);
		string key = this.GenerateName();
		pdfDictionary[key] = resource;
	}

	internal void RemoveResource(string name, PdfResourceType pdfResourceType)
	{
		PdfObjectDictionary pdfDictionary = this.GetResourceDictionary(pdfResourceType);
		pdfDictionary.RemoveName(name);
	}

	private bool ContainsResource(IEnabledState resource, PdfResourceType pdfResourceType)
	{
		PdfObjectDictionary pdfDictionary = this.GetResourceDictionary(pdfResourceType);
		// Each value is resolved before the comparison, so a stored reference matches the object
		// it points to. The == on interface types compares references, not contents.
		using (IEnumerator<KeyValuePair<PdfName, IEnabledState>> enumerator = pdfDictionary.GetEntries().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<PdfName, IEnabledState> current = enumerator.Current;
				IEnabledState @object = PdfFileWriter.ResolveObject(current.Value);
				if (resource == @object)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The "as" casts give null when the entry is missing or holds something other than a direct
	/// dictionary. Enum values outside the seven cases throw ArgumentException.
	/// </summary>
	private PdfObjectDictionary GetResourceDictionary(PdfResourceType pdfResourceType)
	{
		PdfObjectDictionary result = null;
		switch (pdfResourceType)
		{
		case PdfResourceType.ExtGState:
			result = (this["ExtGState"] as PdfObjectDictionary);
			break;
		case PdfResourceType.Font:
			result = (this["Font"] as PdfObjectDictionary);
			break;
		case PdfResourceType.ColorSpace:
			result = (this["ColorSpace"] as PdfObjectDictionary);
			break;
		case PdfResourceType.Pattern:
			result = (this["Pattern"] as PdfObjectDictionary);
			break;
		case PdfResourceType.Shading:
			result = (this["Shading"] as PdfObjectDictionary);
			break;
		case PdfResourceType.XObject:
			result = (this["XObject"] as PdfObjectDictionary);
			break;
		case PdfResourceType.Properties:
			result = (this["Properties"] as PdfObjectDictionary);
			break;
		default:
			throw new ArgumentException("Unknown PdfResource");
		}
		return result;
	}

	/// <summary>
	/// A fresh GUID string is unique for practical purposes, so no check against existing keys is
	/// made.
	/// </summary>
	private string GenerateName()
	{
		string result;
		return result = Guid.NewGuid().ToString();
	}

	/// <summary>
	/// Order matters and the first match wins. A font whose Name is blank or whitespace skips the
	/// font branch and is tested against the later types. A provider matching none of them keeps
	/// its cached name but gets no dictionary entry.
	/// </summary>
	private void RegisterObject(IProvider2 resource, PdfName name)
	{
		PdfFontBase pdfFontBase = resource as PdfFontBase;
		if (pdfFontBase != null && pdfFontBase.Name.Trim().Length > 0)
		{
			this.RegisterFont(pdfFontBase, name);
			return;
		}
		PdfTemplate pdfTemplate = resource as PdfTemplate;
		if (pdfTemplate != null)
		{
			this.RegisterTemplate(pdfTemplate, name);
			return;
		}
		PdfImage pdfImage = resource as PdfImage;
		if (pdfImage != null)
		{
			this.RegisterImage(pdfImage, name);
			return;
		}
		if (resource is PdfBrush)
		{
			this.RegisterBrush(resource as PdfBrush, name);
			return;
		}
		if (resource is PdfTransparency)
		{
			this.RegisterTransparency(resource as PdfTransparency, name);
			return;
		}
		if (resource is PdfColorSpaces)
		{
			this.RegisterColorSpace(resource as PdfColorSpaces, name);
			return;
		}
		if (resource is PdfContentLayer)
		{
			this.RegisterLayer(resource as PdfContentLayer, name);
			return;
		}
		if (resource is PdfObjectDictionary)
		{
			this.RegisterResources(resource as PdfObjectDictionary, name);
			return;
		}
	}

	/// <summary>
	/// Reuses the existing Font entry, following an indirect reference, or creates a direct
	/// dictionary when there is none. The font's content is stored wrapped in a new indirect entry.
	/// </summary>
	internal void RegisterFont(PdfFontBase font, PdfName name)
	{
		PdfObjectDictionary pdfDictionary;
		IEnabledState @object = this["Font"];
		if (@object != null)
		{
			IndirectObjectEntry reference = @object as IndirectObjectEntry;
			if (reference != null)
			{
				pdfDictionary = (PdfFileWriter.ResolveObject(@object) as PdfObjectDictionary);
			}
			else
			{
				pdfDictionary = (@object as PdfObjectDictionary);
			}
		}
		else
		{
			pdfDictionary = new PdfObjectDictionary();
			this["Font"] = pdfDictionary;
		}
		pdfDictionary[name] = new IndirectObjectEntry(((IProvider2)font).Content());
	}

	/// <summary>
	/// Writes into fontDictionary and then stores that whole dictionary under "Font", replacing
	/// whatever "Font" held before.
	/// </summary>
	internal void RegisterReference(string name, IndirectObjectEntry reference)
	{
		this.fontDictionary[name] = reference;
		this["Font"] = this.fontDictionary;
	}

	internal void UnregisterName(string name)
	{
		this.fontDictionary.RemoveName(name);
		this["Font"] = this.fontDictionary;
	}

	/// <summary>
	/// Linear scan comparing each stored value with Equals. It returns the encoded key of the first
	/// match, or an empty string when nothing matches.
	/// </summary>
	internal string FindNameOf(IEnabledState resource)
	{
		string result = "";
		IEnumerator enumerator = this.fontDictionary.GetKeys().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				PdfName pdfName = (PdfName)enumerator.Current;
				if (this.fontDictionary[pdfName].Equals(resource))
				{
					result = pdfName.Encoded();
					break;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Finds the first font whose BaseFont string text equals baseFont. It handles entries stored
	/// directly and entries behind an indirect reference, and skips fonts whose BaseFont is not a
	/// PdfString. It returns an empty string when nothing matches.
	/// </summary>
	internal string FindKeyOf(string baseFont)
	{
		string result = "";
		IEnumerator enumerator = this.fontDictionary.GetKeys().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				PdfName pdfName = (PdfName)enumerator.Current;
				if (this.fontDictionary[pdfName] is PdfObjectDictionary)
				{
					PdfObjectDictionary pdfDictionary = this.fontDictionary[pdfName] as PdfObjectDictionary;
					if (pdfDictionary != null && pdfDictionary["BaseFont"] is PdfString && (pdfDictionary["BaseFont"] as PdfString).GetText() == baseFont)
					{
						result = pdfName.Encoded();
						break;
					}
				}
				else if (this.fontDictionary[pdfName] is IndirectObjectEntry)
				{
					IndirectObjectEntry pdfReferenceHolder = this.fontDictionary[pdfName] as IndirectObjectEntry;
					PdfObjectDictionary pdfDictionary = pdfReferenceHolder.GetOrCreateObject() as PdfObjectDictionary;
					if (pdfDictionary != null && pdfDictionary["BaseFont"] is PdfString && (pdfDictionary["BaseFont"] as PdfString).GetText() == baseFont)
					{
						result = pdfName.Encoded();
						break;
					}
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// A "XObject" entry may be an indirect reference, which is dereferenced. If neither form gives
	/// a dictionary, a new direct one is stored.
	/// </summary>
	private void RegisterTemplate(PdfTemplate template, PdfName name)
	{
		PdfObjectDictionary pdfDictionary;
		if (this["XObject"] is IndirectObjectEntry)
		{
			IndirectObjectEntry reference = this["XObject"] as IndirectObjectEntry;
			pdfDictionary = (reference.GetOrCreateObject() as PdfObjectDictionary);
		}
		else
		{
			pdfDictionary = (this["XObject"] as PdfObjectDictionary);
		}
		if (pdfDictionary == null)
		{
			pdfDictionary = new PdfObjectDictionary();
			this["XObject"] = pdfDictionary;
		}
		pdfDictionary[name] = new IndirectObjectEntry(((IProvider2)template).Content());
	}

	/// <summary>
	/// When "XObject" is only an indirect reference, a new direct dictionary replaces it and the
	/// referenced entries are copied into it before the image is added. A missing "XObject" starts
	/// from an empty copy.
	/// </summary>
	private void RegisterImage(PdfImage image, PdfName name)
	{
		PdfObjectDictionary pdfDictionary = this["XObject"] as PdfObjectDictionary;
		IndirectObjectEntry reference = this["XObject"] as IndirectObjectEntry;
		PdfObjectDictionary referenced = new PdfObjectDictionary();
		if (pdfDictionary == null && reference != null)
		{
			referenced = reference.GetOrCreateObject() as PdfObjectDictionary;
		}
		if (pdfDictionary == null)
		{
			pdfDictionary = new PdfObjectDictionary();
			this["XObject"] = pdfDictionary;
			foreach (KeyValuePair<PdfName, IEnabledState> current in referenced.GetEntries())
			{
				pdfDictionary[current.Key] = current.Value as IndirectObjectEntry;
			}
		}
		pdfDictionary[name] = new IndirectObjectEntry(((IProvider2)image).Content());
	}

	/// <summary>
	/// Uses the same XObject handling as RegisterImage, so content layers sit beside images and
	/// templates under "XObject".
	/// </summary>
	private void RegisterLayer(PdfContentLayer layer, PdfName name)
	{
		PdfObjectDictionary pdfDictionary = this["XObject"] as PdfObjectDictionary;
		IndirectObjectEntry reference = this["XObject"] as IndirectObjectEntry;
		PdfObjectDictionary referenced = new PdfObjectDictionary();
		if (pdfDictionary == null && reference != null)
		{
			referenced = reference.GetOrCreateObject() as PdfObjectDictionary;
		}
		if (pdfDictionary == null)
		{
			pdfDictionary = new PdfObjectDictionary();
			this["XObject"] = pdfDictionary;
			foreach (KeyValuePair<PdfName, IEnabledState> current in referenced.GetEntries())
			{
				pdfDictionary[current.Key] = current.Value as IndirectObjectEntry;
			}
		}
		pdfDictionary[name] = new IndirectObjectEntry(((IProvider2)layer).Content());
	}

	/// <summary>
	/// A brush with no content adds no Pattern entry, although ResolveName has already cached a
	/// name for it.
	/// </summary>
	private void RegisterBrush(PdfBrush brush, PdfName name)
	{
		PdfObjectDictionary pdfDictionary = null;
		IEnabledState @object = ((IProvider2)brush).Content();
		if (@object == null)
		{
			return;
		}
		pdfDictionary = (this["Pattern"] as PdfObjectDictionary);
		if (pdfDictionary == null)
		{
			pdfDictionary = new PdfObjectDictionary();
			this["Pattern"] = pdfDictionary;
		}
		pdfDictionary[name] = new IndirectObjectEntry(@object);
	}

	/// <summary>
	/// Transparency content goes under "Pattern" with the same create-if-missing handling as
	/// brushes, and nothing is added when the content is null.
	/// </summary>
	private void RegisterTransparency(PdfTransparency transparency, PdfName name)
	{
		PdfObjectDictionary pdfDictionary = null;
		IEnabledState @object = ((IProvider2)transparency).Content();
		if (@object == null)
		{
			return;
		}
		pdfDictionary = (this["Pattern"] as PdfObjectDictionary);
		if (pdfDictionary == null)
		{
			pdfDictionary = new PdfObjectDictionary();
			this["Pattern"] = pdfDictionary;
		}
		pdfDictionary[name] = new IndirectObjectEntry(@object);
	}

	/// <summary>
	/// Follows the same lookup-or-create steps as RegisterFont, but for the "ColorSpace" entry.
	/// </summary>
	internal void RegisterColorSpace(PdfColorSpaces colorSpace, PdfName name)
	{
		PdfObjectDictionary pdfDictionary;
		IEnabledState @object = this["ColorSpace"];
		if (@object != null)
		{
			IndirectObjectEntry reference = @object as IndirectObjectEntry;
			if (reference != null)
			{
				pdfDictionary = (PdfFileWriter.ResolveObject(@object) as PdfObjectDictionary);
			}
			else
			{
				pdfDictionary = (@object as PdfObjectDictionary);
			}
		}
		else
		{
			pdfDictionary = new PdfObjectDictionary();
			this["ColorSpace"] = pdfDictionary;
		}
		pdfDictionary[name] = new IndirectObjectEntry(((IProvider2)colorSpace).Content());
	}

	/// <summary>
	/// Files the dictionary under "Properties". The cast through object to IProvider2 holds on this
	/// path because RegisterObject passes it an IProvider2 instance.
	/// </summary>
	internal void RegisterResources(PdfObjectDictionary resources, PdfName name)
	{
		PdfObjectDictionary pdfDictionary;
		IEnabledState @object = this["Properties"];
		if (@object != null)
		{
			IndirectObjectEntry reference = @object as IndirectObjectEntry;
			if (reference != null)
			{
				pdfDictionary = (PdfFileWriter.ResolveObject(@object) as PdfObjectDictionary);
			}
			else
			{
				pdfDictionary = (@object as PdfObjectDictionary);
			}
		}
		else
		{
			pdfDictionary = new PdfObjectDictionary();
			this["Properties"] = pdfDictionary;
		}
		pdfDictionary[name] = new IndirectObjectEntry(((IProvider2)((object)resources)).Content());
	}

	/// <summary>
	/// Removes only the first cache entry whose name equals the given one, leaving the PDF
	/// dictionaries untouched. It reads the field directly, so the cache must already have been
	/// built through ResourceNames or BuildResourceNames.
	/// </summary>
	internal void RemoveName2(string name)
	{
		IEnabledState @object = null;
		using (Dictionary<IEnabledState, PdfName>.Enumerator enumerator = this.resourceNames.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<IEnabledState, PdfName> current = enumerator.Current;
				if (PdfName.Equal(current.Value, new PdfName(name)))
				{
					@object = current.Key;
					break;
				}
			}
		}
		if (@object != null)
		{
			this.resourceNames.Remove(@object);
		}
	}

	#endregion
}
