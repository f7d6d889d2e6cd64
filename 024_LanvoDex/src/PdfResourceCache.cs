/*
 * Gives each PDF object a resource name and files a reference to the object under a typed
 * subdictionary of this resource dictionary. GetReference drives the work: it checks the reverse
 * index that BuildReverseIndex builds lazily. On a miss it makes a GUID-based name and sends the
 * wrapper through AddResource to a type-specific Add method. Subdictionaries may be stored inline
 * or as indirect references, so the Add methods dereference an existing entry before writing, or
 * create the entry when it is absent. A separate resourceDictionary holds named references written
 * by SetEntry and searched by FindKeyByValue. The file also declares a six-float matrix with a
 * text form and a sequential Unicode class of font attributes for native interop.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LanvoDex.Annotations;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal class PdfResourceCache : PdfDictionary
{
	/// <summary>
	/// Object-to-name cache, null until the first BuildReverseIndex call, which fills it once and
	/// returns the same instance on every later call.
	/// </summary>
	private Dictionary<PdfObject, PdfName> m_dictionary;

	/// <summary>
	/// Every read goes through BuildReverseIndex, so indexer writes made through this property land
	/// in m_dictionary.
	/// </summary>
	private Dictionary<PdfObject, PdfName> LookupResults
	{
		get
		{
			return BuildReverseIndex();
		}
	}

	private PdfDictionary resourceDictionary = new PdfDictionary();

	internal PdfResourceCache()
	{
		
	}

	/// <summary>
	/// Wraps an existing dictionary. If it holds the key that SetEntry writes, that value becomes
	/// resourceDictionary; otherwise the empty dictionary from the field initializer is kept.
	/// </summary>
	internal PdfResourceCache(PdfDictionary holder): base(holder)
	{
		if (holder.ContainsName(Pdf3DActivation.b("", 11)))
		{
			resourceDictionary = holder.GetValue(Pdf3DActivation.b("", 11)) as PdfDictionary;
		}
	}

	/// <summary>
	/// For example, the first call for an image element misses, gets a new GUID name, records it
	/// and files the image. A second call with the same element returns that name and adds nothing.
	/// </summary>
	internal PdfName GetReference(IPdfWrapper wrapper)
	{
		if (wrapper == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 2));
		}
		PdfObject element = wrapper.GetElement();
		PdfName name = null;
		if (LookupResults.ContainsKey(element))
		{
			name = LookupResults[element];
		}
		if (name == null)
		{
			// A fresh GUID string is used without checking existing keys, relying on GUIDs
			// practically never repeating.
			string newName = GetNewName();
			name = new PdfName(newName);
			LookupResults[element] = name;
			AddResource(wrapper, name);
		}
		return name;
	}

	/// <summary>
	/// Built only from the subdictionary that AddFont writes to. Each value is resolved, so an
	/// indirect entry is keyed by its target object, and a later entry with the same target
	/// overwrites an earlier one.
	/// </summary>
	internal Dictionary<PdfObject, PdfName> BuildReverseIndex()
	{
		if (m_dictionary == null)
		{
			m_dictionary = new Dictionary<PdfObject, PdfName>();
			PdfObject value = GetValue(Pdf3DActivation.b("", 6));
			if (value != null)
			{
				PdfReference reference = value as PdfReference;
				PdfDictionary dictionary = value as PdfDictionary;
				if (reference != null)
				{
					dictionary = PdfObjectResolver.Resolve(value) as PdfDictionary;
				}
				// If the entry neither is nor resolves to a dictionary, the index stays empty.
				if (dictionary != null)
				{
					foreach (KeyValuePair<PdfName, PdfObject> item in dictionary.GetEntries())
					{
						PdfObject key = PdfObjectResolver.Resolve(item.Value);
						m_dictionary[key] = item.Key;
					}
				}
			}
		}
		return m_dictionary;
	}

	/// <summary>
	/// The array is created and stored on first use, and a name already present is not added again.
	/// </summary>
	internal void AddToReferenceArray(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 16));
		}
		PdfArray array = GetValue(Pdf3DActivation.b("", 16)) as PdfArray;
		if (array == null)
		{
			array = new PdfArray();
			SetProperty(Pdf3DActivation.b("", 16), array);
		}
		PdfName item = new PdfName(name);
		if (!array.Contains(item))
		{
			array.Add(item);
		}
	}

	private string GetNewName()
	{
		string index = Guid.NewGuid().ToString();
		return index;
	}

	/// <summary>
	/// The checks run in a fixed order and the first matching type wins. A font whose name is blank
	/// or whitespace falls through to the later checks. A wrapper that matches no type keeps its
	/// cached name but is filed nowhere.
	/// </summary>
	private void AddResource(IPdfWrapper resource, PdfName name)
	{
		PdfFontBase font = resource as PdfFontBase;
		if (font != null && font.Name.Trim().Length > 0)
		{
			AddFont(font, name);
			return;
		}
		PdfTemplate template = resource as PdfTemplate;
		if (template != null)
		{
			AddTemplate(template, name);
			return;
		}
		PdfImage image = resource as PdfImage;
		if (image != null)
		{
			AddImage(image, name);
			return;
		}
		PdfBrush brush = resource as PdfBrush;
		if (brush != null)
		{
			AddBrush(brush, name);
			return;
		}
		PdfShadingResource shading = resource as PdfShadingResource;
		if (shading != null)
		{
			AddShading(shading, name);
			return;
		}
		PdfColorSpaces colorSpace = resource as PdfColorSpaces;
		if (colorSpace != null)
		{
			AddColorSpace(colorSpace, name);
			return;
		}
		PdfDictionary dictionary = resource as PdfDictionary;
		if (dictionary != null)
		{
			AddDictionary(dictionary, name);
		}
	}

	/// <summary>
	/// Reuses the subdictionary whether it is held inline or through a reference, and creates it
	/// only when the key is absent.
	/// </summary>
	internal void AddFont(PdfFontBase font, PdfName name)
	{
		PdfDictionary fonts = null;
		PdfObject value = GetValue(Pdf3DActivation.b("", 6));
		if (value == null)
		{
			fonts = new PdfDictionary();
			SetProperty(Pdf3DActivation.b("", 6), fonts);
		}
		else
		{
			PdfReference reference = value as PdfReference;
			fonts = value as PdfDictionary;
			if (reference != null)
			{
				fonts = PdfObjectResolver.Resolve(value) as PdfDictionary;
			}
		}
		fonts.SetProperty(name, new PdfReference(((IPdfWrapper)font).GetElement()));
	}

	/// <summary>
	/// Re-storing resourceDictionary under its key makes sure the entry exists even when the
	/// dictionary started out empty.
	/// </summary>
	internal void SetEntry(string name, PdfReference reference)
	{
		resourceDictionary.SetProperty(name, reference);
		SetProperty(Pdf3DActivation.b("", 11), resourceDictionary);
	}

	internal void RemoveEntry(string name)
	{
		resourceDictionary.RemoveByName(name);
		SetProperty(Pdf3DActivation.b("", 5), resourceDictionary);
	}

	/// <summary>
	/// Scans the keys in order and returns the first whose value equals the argument, or the empty
	/// string when none does.
	/// </summary>
	internal string FindKeyByValue(PdfObject value)
	{
		string result = "";
		foreach (PdfName key in resourceDictionary.KeyCollection())
		{
			if (resourceDictionary.GetValue(key).Equals(value))
			{
				result = key.Value;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Dereferences with GetObject rather than the resolver. A missing or non-dictionary entry is
	/// replaced by a new inline dictionary.
	/// </summary>
	private void AddTemplate(PdfTemplate template, PdfName name)
	{
		PdfDictionary templates;
		if (GetValue(Pdf3DActivation.b("", 12)) is PdfReference)
		{
			templates = (GetValue(Pdf3DActivation.b("", 12)) as PdfReference).GetObject() as PdfDictionary;
		}
		else
		{
			templates = GetValue(Pdf3DActivation.b("", 12)) as PdfDictionary;
		}
		if (templates == null)
		{
			templates = new PdfDictionary();
			SetProperty(Pdf3DActivation.b("", 12), templates);
		}
		templates.SetProperty(name, new PdfReference(((IPdfWrapper)template).GetElement()));
	}

	private void AddImage(PdfImage image, PdfName name)
	{
		PdfDictionary images = GetValue(Pdf3DActivation.b("", 4)) as PdfDictionary;
		PdfReference reference = GetValue(Pdf3DActivation.b("", 4)) as PdfReference;
		// Starts empty so that the copy loop below does nothing when there is no referenced
		// dictionary to copy from.
		PdfDictionary referenced = new PdfDictionary();
		if (images == null && reference != null)
		{
			referenced = reference.GetObject() as PdfDictionary;
		}
		// An indirect images entry is replaced by a new inline dictionary seeded from the
		// referenced entries, each value cast to PdfReference.
		if (images == null)
		{
			images = new PdfDictionary();
			SetProperty(Pdf3DActivation.b("", 4), images);
			foreach (KeyValuePair<PdfName, PdfObject> item in referenced.GetEntries())
			{
				images.SetProperty(item.Key, item.Value as PdfReference);
			}
		}
		images.SetProperty(name, new PdfReference(((IPdfWrapper)image).GetElement()));
	}

	private void AddBrush(PdfBrush brush, PdfName name)
	{
		// A brush with no element returns here without filing anything.
		PdfObject element = (brush as IPdfWrapper).GetElement();
		if (element == null)
		{
			return;
		}
		PdfDictionary brushes = GetValue(Pdf3DActivation.b("", 7)) as PdfDictionary;
		if (brushes == null)
		{
			brushes = new PdfDictionary();
			SetProperty(Pdf3DActivation.b("", 7), brushes);
		}
		brushes.SetProperty(name, new PdfReference(element));
	}

	private void AddShading(PdfShadingResource shading, PdfName name)
	{
		// A shading with no element returns here and nothing is stored.
		PdfObject element = ((IPdfWrapper)shading).GetElement();
		if (element == null)
		{
			return;
		}
		PdfDictionary shadings = GetValue(Pdf3DActivation.b("", 16)) as PdfDictionary;
		if (shadings == null)
		{
			shadings = new PdfDictionary();
			SetProperty(Pdf3DActivation.b("", 16), shadings);
		}
		shadings.SetProperty(name, new PdfReference(element));
	}

	/// <summary>
	/// Uses the same inline-or-reference lookup and creation pattern as AddFont.
	/// </summary>
	internal void AddColorSpace(PdfColorSpaces colorSpace, PdfName name)
	{
		PdfDictionary colorSpaces = null;
		PdfObject value = GetValue(Pdf3DActivation.b("", 7));
		if (value == null)
		{
			colorSpaces = new PdfDictionary();
			SetProperty(Pdf3DActivation.b("", 7), colorSpaces);
		}
		else
		{
			PdfReference reference = value as PdfReference;
			colorSpaces = value as PdfDictionary;
			if (reference != null)
			{
				colorSpaces = PdfObjectResolver.Resolve(value) as PdfDictionary;
			}
		}
		colorSpaces.SetProperty(name, new PdfReference(((IPdfWrapper)colorSpace).GetElement()));
	}

	/// <summary>
	/// Resolves the existing entry through PdfObjectResolver, unlike AddTemplate, which calls
	/// GetObject.
	/// </summary>
	internal void AddDictionary(PdfDictionary dictionary, PdfName name)
	{
		PdfDictionary entries = null;
		PdfObject value = GetValue(Pdf3DActivation.b("", 12));
		if (value == null)
		{
			entries = new PdfDictionary();
			SetProperty(Pdf3DActivation.b("", 12), entries);
		}
		else
		{
			PdfReference reference = value as PdfReference;
			entries = value as PdfDictionary;
			if (reference != null)
			{
				entries = PdfObjectResolver.Resolve(value) as PdfDictionary;
			}
		}
		entries.SetProperty(name, new PdfReference(((IPdfWrapper)dictionary).GetElement()));
	}

	/// <summary>
	/// Reads m_dictionary directly, so the index must already have been built, for example by an
	/// earlier GetReference. Only the cache entry goes; the filed resource stays in its
	/// subdictionary.
	/// </summary>
	internal void RemoveByReference(string name)
	{
		PdfObject key = null;
		foreach (KeyValuePair<PdfObject, PdfName> item in m_dictionary)
		{
			if (item.Value == new PdfName(name))
			{
				key = item.Key;
				break;
			}
		}
		if (key != null)
		{
			m_dictionary.Remove(key);
		}
	}
}

/// <summary>
/// Six floats in order; ToString joins all six with the same separator between each pair.
/// </summary>
internal struct TransformMatrix2
{
	public float Element0;
	public float Element1;
	public float Element2;
	public float Element3;
	public float Element4;
	public float Element5;

	public override string ToString()
	{
		string separator = Pdf3DActivation.b("", 13);
		return string.Concat(new object[] { Element0, separator, Element1, separator, Element2, separator, Element3, separator, Element4, separator, Element5 });
	}
}

/// <summary>
/// Sequential Unicode layout with one-byte booleans; the field order and sizes follow the Win32
/// LOGFONTW record.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
internal class NativeFontInfo
{
	public int Height;
	public int Width;
	public int Escapement;
	public int Orientation;
	/// <summary>
	/// The weight defaults to normal unless the caller sets it.
	/// </summary>
	public FW_FONT_WEIGHT Weight = FW_FONT_WEIGHT.FW_NORMAL;
	[MarshalAs(UnmanagedType.U1)]
	public bool IsItalic;
	[MarshalAs(UnmanagedType.U1)]
	public bool IsUnderline;
	[MarshalAs(UnmanagedType.U1)]
	public bool IsStrikeOut;
	public byte CharSet;
	public byte OutPrecision;
	public byte ClipPrecision;
	public byte Quality;
	public byte PitchAndFamily;
	/// <summary>
	/// Marshals as an inline 32-character buffer, so a longer face name is truncated and the last
	/// slot holds the terminator.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
	public string FaceName;
}
