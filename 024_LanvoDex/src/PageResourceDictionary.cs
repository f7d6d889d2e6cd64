/*
 * Names page resources and records them in this dictionary. ResolveName takes a provider's object
 * and reuses the name cached for it in the reverse map, which is built once from a sub-dictionary.
 * Otherwise it makes a GUID name, caches it, and hands the provider to RegisterResource. That
 * method picks one Register method by runtime type, and each writes an IndirectReference to the
 * provider's object into a sub-dictionary, creating the sub-dictionary if needed. A separate
 * namedEntries dictionary holds references set by SetReference and searched by FindName and
 * FindResourceName.
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.ColorSpace;

internal class PageResourceDictionary : PdfDictionary {
	/// <summary>
	/// Read-only indexer that delegates to GetResource, so unknown types throw the same
	/// ArgumentException.
	/// </summary>
	public PdfObject this[string name, PdfResourceType type]
	{
		get
		{
			return GetResource(name, type);
		}
	}
	/// <summary>
	/// Null until BuildReverseMap first runs. From then on ReverseMap returns this same instance,
	/// so names that ResolveName adds to it persist between calls.
	/// </summary>
	private Dictionary<PdfObject, PdfName> reverseMap;

	private Dictionary<PdfObject, PdfName> ReverseMap
	{
		get
		{
			return BuildReverseMap();
		}
	}

	internal PageResourceDictionary() { }

	/// <summary>
	/// Set here so the parameterless constructor still has a dictionary. The other constructor
	/// replaces it only when the key is present, and the as cast yields null if the stored value is
	/// not a PdfDictionary.
	/// </summary>
	private PdfDictionary namedEntries = new PdfDictionary();

	internal PageResourceDictionary(PdfDictionary dictionary) : base(dictionary) {
		if (dictionary.ContainsKey2(PdfNamedAction.b("", 2))) {
			namedEntries = dictionary.kiu(PdfNamedAction.b("", 2)) as PdfDictionary;
		}
	}

	/// <summary>
	/// Gives one object the same name on every call, using Dictionary key equality. The first call
	/// for an object makes a GUID name, caches it and registers the provider. Later calls only read
	/// the cache and write nothing.
	/// </summary>
	internal PdfName ResolveName(IBrushProvider provider) {
		PdfName name = default;
		if (provider == null) {
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		PdfObject resource = provider.GetBrush();

		if (ReverseMap.ContainsKey(resource)) {
			name = ReverseMap[resource];
		}
		else {
			string generated = GenerateName();
			name = new PdfName(generated);
			ReverseMap[resource] = name;
			RegisterResource(provider, name);
		}
		return name;
	}

	/// <summary>
	/// Builds the map only once, so later changes to the sub-dictionary are seen only if they came
	/// through ResolveName. Each value goes through ObjectResolver.aibd before it is used as a key.
	/// If two entries yield equal objects, the one enumerated last keeps its name.
	/// </summary>
	internal Dictionary<PdfObject, PdfName> BuildReverseMap()
	{
		if (reverseMap != null) {
			return reverseMap;
		}
		reverseMap = new Dictionary<PdfObject, PdfName>();

		PdfObject value = kiu(PdfNamedAction.b("", 5));
		if (value != null) {
			IndirectReference reference = value as IndirectReference;
			PdfDictionary dictionary = value as PdfDictionary;
			if (reference != null) {
				// A stored IndirectReference is passed to aibd and used only if the result is a
				// PdfDictionary. In any other case the map stays empty.
				dictionary = ObjectResolver.aibd(value) as PdfDictionary;
			}
			if (dictionary != null) {
				foreach (KeyValuePair<PdfName, PdfObject> entry in dictionary.GetDictionary()) {
					PdfObject resolved = ObjectResolver.aibd(entry.Value);
					PdfName key = entry.Key;
					reverseMap[resolved] = key;
				}
			}
		}
		return reverseMap;
	}

	/// <summary>
	/// A missing or non-array value is replaced by a new empty PdfArray before appending. When apok
	/// returns true for the name, the array is left unchanged, so repeated names are not appended.
	/// </summary>
	internal void AddNamedEntry(string entry)
	{
		if (entry == null) {
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		PdfName name = new PdfName(entry);
		PdfArray array = kiu(PdfNamedAction.b("", 19)) as PdfArray;
		if (array == null) {
			array = new PdfArray();
			SetValue2(PdfNamedAction.b("", 19), array);
		}
		if (array.apok(name)) {
			return;
		}
		array.Add(name);
	}

	/// <summary>
	/// The result is whatever kiu returns on the dictionary chosen by type.
	/// </summary>
	internal PdfObject GetResource(string name, PdfResourceType type)
	{
		PdfDictionary dictionary = GetResourceDictionary(type);
		return dictionary.kiu(name);
	}

	/// <summary>
	/// Does nothing if the resource is already present. Otherwise stores it under a new GUID name.
	/// The name is not returned, so callers must scan the dictionary to find it.
	/// </summary>
	internal void AddResource(PdfObject resource, PdfResourceType type)
	{
		if (ContainsResource(resource, type)) {
			return;
		}
		PdfDictionary dictionary = GetResourceDictionary(type);
		string name = GenerateName();
		dictionary.SetValue2(name, resource);
	}

	internal void RemoveResource(string name, PdfResourceType type)
	{
		PdfDictionary dictionary = GetResourceDictionary(type);
		dictionary.Remove(name);
	}

	/// <summary>
	/// Compares each value, after aibd, with the resource using ==, and stops at the first match.
	/// </summary>
	private bool ContainsResource(PdfObject resource, PdfResourceType type)
	{
		PdfDictionary dictionary = GetResourceDictionary(type);
		foreach (KeyValuePair<PdfName, PdfObject> entry in dictionary.GetDictionary()) {
			PdfObject resolved = ObjectResolver.aibd(entry.Value);
			if (resource == resolved) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Seven PdfResourceType values are accepted and any other throws ArgumentException. The as
	/// cast gives null when the entry is absent or is not stored as an inline PdfDictionary.
	/// </summary>
	private PdfDictionary GetResourceDictionary(PdfResourceType type)
	{
		if (type == PdfResourceType.ExtGState) {
			return kiu(PdfNamedAction.b("", 9)) as PdfDictionary;
		}
		else if (type == PdfResourceType.Font) {
			return kiu(PdfNamedAction.b("", 9)) as PdfDictionary;
		}
		else if (type == PdfResourceType.XObject) {
			return kiu(PdfNamedAction.b("", 9)) as PdfDictionary;
		}
		else if (type == PdfResourceType.ColorSpace) {
			return kiu(PdfNamedAction.b("", 9)) as PdfDictionary;
		}
		else if (type == PdfResourceType.Shading) {
			return kiu(PdfNamedAction.b("", 9)) as PdfDictionary;
		}
		else if (type == PdfResourceType.Pattern) {
			return kiu(PdfNamedAction.b("", 9)) as PdfDictionary;
		}
		else if (type == PdfResourceType.Properties) {
			return kiu(PdfNamedAction.b("", 9)) as PdfDictionary;
		}
		else {
			throw new ArgumentException(PdfNamedAction.b("", 9));
		}
	}

	/// <summary>
	/// A new GUID string on every call keeps generated names from clashing with each other.
	/// </summary>
	private string GenerateName()
	{
		return Guid.NewGuid().ToString();
	}

	/// <summary>
	/// The order of the checks decides the target: the first type that matches wins. A PdfFontBase
	/// whose Name trims to empty falls through to the later checks. A provider matching none of the
	/// types is not written anywhere, though ResolveName has already cached its name.
	/// </summary>
	private void RegisterResource(IBrushProvider provider, PdfName name)
	{
		PdfFontBase font = provider as PdfFontBase;
		if (font != null) {
			if (font.Name.Trim().Length > 0) {
				RegisterFont(font, name);
				return;
			}
		}
		PdfTemplate template = provider as PdfTemplate;
		if (template != null) {
			RegisterTemplate(template, name);
			return;
		}
		PdfImage image = provider as PdfImage;
		if (image != null) {
			RegisterImage(image, name);
			return;
		}
		PdfBrush brush = provider as PdfBrush;
		if (brush != null) {
			RegisterBrush(brush, name);
			return;
		}
		PdfTransparency transparency = provider as PdfTransparency;
		if (transparency != null) {
			RegisterTransparency(transparency, name);
			return;
		}
		PdfColorSpaces colorSpace = provider as PdfColorSpaces;
		if (colorSpace != null) {
			RegisterColorSpace(colorSpace, name);
			return;
		}
		FormXObject form = provider as FormXObject;
		if (form != null) {
			RegisterFormXObject(form, name);
			return;
		}
		PdfDictionary dictionary = provider as PdfDictionary;
		if (dictionary != null) {
			RegisterDictionary(dictionary, name);
			return;
		}
	}

	/// <summary>
	/// Creates and stores the sub-dictionary when it is missing. When the stored value is an
	/// IndirectReference, the entry is written into the object that aibd returns.
	/// </summary>
	internal void RegisterFont(PdfFontBase font, PdfName name)
	{
		PdfDictionary fonts = null;
		IndirectReference reference = null;
		IBrushProvider provider = (IBrushProvider)font;
		PdfObject value = kiu(PdfNamedAction.b("", 9));
		if (value == null) {
			fonts = new PdfDictionary();
			SetValue2(PdfNamedAction.b("", 9), fonts);
		}
		else {
			reference = value as IndirectReference;
			fonts = value as PdfDictionary;
			if (reference != null) {
				fonts = ObjectResolver.aibd(value) as PdfDictionary;
			}
		}
		fonts.kit(name, new IndirectReference(provider.GetBrush()));
	}

	/// <summary>
	/// Puts namedEntries back into this dictionary after every change, so the entry exists even
	/// when namedEntries came from the field initializer.
	/// </summary>
	internal void SetReference(string name, IndirectReference reference)
	{
		namedEntries.SetValue2(name, reference);
		SetValue2(PdfNamedAction.b("", 16), namedEntries);
	}

	/// <summary>
	/// Removes the name, then stores namedEntries again, as SetReference does.
	/// </summary>
	internal void RemoveEntry(string name)
	{
		namedEntries.Remove(name);
		SetValue2(PdfNamedAction.b("", 14), namedEntries);
		return;
	}

	/// <summary>
	/// Linear scan that returns the key text from aeee for the first value that Equals the
	/// resource. Returns "" when nothing matches.
	/// </summary>
	internal string FindName(PdfObject resource)
	{
		string result = "";
		foreach (PdfName key in namedEntries.Keys()) {
			if (namedEntries.kis(key).Equals(resource)) {
				result = key.aeee();
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Each entry is read as a dictionary, either directly or through GetInnerObject, and entries
	/// of any other kind are skipped. The PdfString under one key is compared to value with string
	/// ==, which is ordinal and case-sensitive.
	/// </summary>
	internal string FindResourceName(string value)
	{
		string result = "";
		foreach (PdfName key in namedEntries.Keys()) {
			PdfObject entry = namedEntries.kis(key);
			PdfDictionary dictionary = null;
			if (entry is PdfDictionary) {
				dictionary = entry as PdfDictionary;
			}
			else if (entry is IndirectReference) {
				dictionary = ((IndirectReference)entry).GetInnerObject() as PdfDictionary;
			}
			if (dictionary == null) {
				continue;
			}
			PdfString text = dictionary.kiu(PdfNamedAction.b("", 9)) as PdfString;
			if (text != null && text.mqm() == value) {
				result = key.aeee();
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Follows a stored reference with GetInnerObject. If no dictionary results, a new empty one is
	/// stored in place of the entry.
	/// </summary>
	private void RegisterTemplate(PdfTemplate template, PdfName name)
	{
		PdfDictionary xObjects;
		if (kiu(PdfNamedAction.b("", 12)) is IndirectReference) {
			xObjects = ((IndirectReference)kiu(PdfNamedAction.b("", 12))).GetInnerObject() as PdfDictionary;
		}
		else {
			xObjects = kiu(PdfNamedAction.b("", 12)) as PdfDictionary;
		}
		if (xObjects == null) {
			xObjects = new PdfDictionary();
			SetValue2(PdfNamedAction.b("", 12), xObjects);
		}
		xObjects.kit(name, new IndirectReference(((IBrushProvider)template).GetBrush()));
	}

	/// <summary>
	/// When the entry is a reference rather than an inline dictionary, its entries are copied into
	/// a new inline dictionary that replaces it. Each copied value is cast with as
	/// IndirectReference, so any value that is not a reference is stored as null.
	/// </summary>
	private void RegisterImage(PdfImage image, PdfName name)
	{
		PdfDictionary images = kiu(PdfNamedAction.b("", 6)) as PdfDictionary;
		IndirectReference reference = kiu(PdfNamedAction.b("", 6)) as IndirectReference;
		PdfDictionary existing = new PdfDictionary();
		if (images == null) {
			if (reference != null) {
				existing = reference.GetInnerObject() as PdfDictionary;
			}
			images = new PdfDictionary();
			SetValue2(PdfNamedAction.b("", 6), images);
			foreach (KeyValuePair<PdfName, PdfObject> entry in existing.GetDictionary()) {
				images.kit(entry.Key, entry.Value as IndirectReference);
			}
		}
		images.kit(name, new IndirectReference(((IBrushProvider)image).GetBrush()));
	}

	/// <summary>
	/// Same copy-on-first-write as RegisterImage, under its own entry key.
	/// </summary>
	private void RegisterFormXObject(FormXObject form, PdfName name)
	{
		PdfDictionary forms = kiu(PdfNamedAction.b("", 0)) as PdfDictionary;
		IndirectReference reference = kiu(PdfNamedAction.b("", 0)) as IndirectReference;
		PdfDictionary existing = new PdfDictionary();
		if (forms == null) {
			if (reference != null) {
				existing = reference.GetInnerObject() as PdfDictionary;
			}
			forms = new PdfDictionary();
			SetValue2(PdfNamedAction.b("", 0), forms);
			foreach (KeyValuePair<PdfName, PdfObject> entry in existing.GetDictionary()) {
				forms.kit(entry.Key, entry.Value as IndirectReference);
			}
		}
		forms.kit(name, new IndirectReference(((IBrushProvider)form).GetBrush()));
	}

	/// <summary>
	/// Returns without writing when the brush yields no object.
	/// </summary>
	private void RegisterBrush(PdfBrush brush, PdfName name)
	{
		IBrushProvider provider = brush as IBrushProvider;
		PdfObject resource = provider.GetBrush();
		if (resource == null) {
			return;
		}
		PdfDictionary brushes = kiu(PdfNamedAction.b("", 2)) as PdfDictionary;
		if (brushes == null) {
			brushes = new PdfDictionary();
			SetValue2(PdfNamedAction.b("", 2), brushes);
		}
		brushes.kit(name, new IndirectReference(resource));
	}

	/// <summary>
	/// Like RegisterBrush: nothing is written when GetBrush returns null.
	/// </summary>
	private void RegisterTransparency(PdfTransparency transparency, PdfName name)
	{
		IBrushProvider provider = (IBrushProvider)transparency;
		PdfObject resource = provider.GetBrush();
		if (resource == null) {
			return;
		}
		PdfDictionary states = kiu(PdfNamedAction.b("", 6)) as PdfDictionary;
		if (states == null) {
			states = new PdfDictionary();
			SetValue2(PdfNamedAction.b("", 6), states);
		}
		states.kit(name, new IndirectReference(resource));
	}

	/// <summary>
	/// Same create-or-resolve steps as RegisterFont, under another entry.
	/// </summary>
	internal void RegisterColorSpace(PdfColorSpaces colorSpace, PdfName name)
	{
		PdfDictionary colorSpaces = null;
		IndirectReference reference = null;
		IBrushProvider provider = (IBrushProvider)colorSpace;
		PdfObject value = kiu(PdfNamedAction.b("", 6));
		if (value == null) {
			colorSpaces = new PdfDictionary();
			SetValue2(PdfNamedAction.b("", 6), colorSpaces);
		}
		else {
			reference = value as IndirectReference;
			colorSpaces = value as PdfDictionary;
			if (reference != null) {
				colorSpaces = ObjectResolver.aibd(value) as PdfDictionary;
			}
		}
		colorSpaces.kit(name, new IndirectReference(provider.GetBrush()));
	}

	/// <summary>
	/// Same create-or-resolve steps as RegisterFont, applied to a provider that is itself a
	/// dictionary.
	/// </summary>
	internal void RegisterDictionary(PdfDictionary dictionary, PdfName name)
	{
		PdfDictionary entries = null;
		IndirectReference reference = null;
		IBrushProvider provider = (IBrushProvider)dictionary;
		PdfObject value = kiu(PdfNamedAction.b("", 2));
		if (value == null) {
			entries = new PdfDictionary();
			SetValue2(PdfNamedAction.b("", 2), entries);
		}
		else {
			reference = value as IndirectReference;
			entries = value as PdfDictionary;
			if (reference != null) {
				entries = ObjectResolver.aibd(value) as PdfDictionary;
			}
		}
		entries.kit(name, new IndirectReference(provider.GetBrush()));
	}

	/// <summary>
	/// Removes the first cache entry whose name matches according to PdfName.aeee. The removal
	/// happens after the loop because changing a Dictionary while enumerating it throws. The
	/// sub-dictionary entry stays, so a later ResolveName for that object makes and registers a new
	/// name.
	/// </summary>
	internal void RemoveValue(string name)
	{
		PdfObject found = null;
		foreach (KeyValuePair<PdfObject, PdfName> entry in reverseMap) {
			if (PdfName.aeee(entry.Value, new PdfName(name))) {
				found = entry.Key;
				break;
			}
		}
		if (found != null) {
			reverseMap.Remove(found);
		}
	}
}
