/*
 * Gives PDF resources names and records each resource once. GetOrAddResource keys resources by the
 * object their Flag() call returns, so a repeat request reuses the stored name. A new resource
 * gets a GUID-string name and is passed by its type to an AddResource overload. Register stores or
 * removes entries in a separate dictionary, which is then reassigned into this one under a fixed
 * key. RemoveResource drops a name mapping found by its value.
 */
using System;
using System.Collections.Generic;

using LanvoDex.Actions;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;

internal partial class PdfResourceRegistry : PdfDictionary
{
	private Dictionary<IFlagHolder, PdfName> resourceNames;
	private PdfDictionary entries = new PdfDictionary();

	internal PdfResourceRegistry()
	{
	}

	private Dictionary<IFlagHolder, PdfName> ResourceNames()
	{
		return this.GetResourceNames();
	}
	/// <summary>
	/// Resources whose Flag() keys are equal share one name, and AddResource runs only for the
	/// first of them. A null stored name counts as missing.
	/// </summary>
	internal PdfName GetOrAddResource(IFlagProvider resource)
	{
		if(resource == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 18));
		}
		IFlagHolder key = resource.Flag();
		PdfName result = null;
		if(this.ResourceNames().ContainsKey(key))
		{
			result = this.ResourceNames()[key];
		}
		if(result == null)
		{
			string text = this.GenerateName();
			result = new PdfName(text);
			this.ResourceNames()[key] = result;
			this.AddResource(resource, result);
		}
		return result;
	}
	private string GenerateName()
	{
		return Guid.NewGuid().ToString();
	}
	/// <summary>
	/// The type checks run in order and stop at the first match. A font whose name is blank or
	/// whitespace is not added as a font and falls through to the later checks.
	/// </summary>
	private void AddResource(IFlagProvider resource, PdfName name)
	{
		PdfFontBase pdfFontBase = resource as PdfFontBase;
		if(pdfFontBase != null && pdfFontBase.Name.Trim().Length > 0)
		{
			this.AddResource(pdfFontBase, name);
			return;
		}
		PdfTemplate pdfTemplate = resource as PdfTemplate;
		if(pdfTemplate != null)
		{
			this.AddResource(pdfTemplate, name);
			return;
		}
		PdfImage pdfImage = resource as PdfImage;
		if(pdfImage != null)
		{
			this.AddResource(pdfImage, name);
			return;
		}
		PdfBrush pdfBrush = resource as PdfBrush;
		if(pdfBrush != null)
		{
			this.AddResource(pdfBrush, name);
			return;
		}
		TransparencySettings transparency = resource as TransparencySettings;
		if(transparency != null)
		{
			this.AddResource(transparency, name);
			return;
		}
		PdfColorSpaces pdfColorSpaces = resource as PdfColorSpaces;
		if(pdfColorSpaces != null)
		{
			this.AddResource(pdfColorSpaces, name);
			return;
		}
		PdfDictionary dictionary = resource as PdfDictionary;
		if(dictionary != null)
		{
			this.AddResource(pdfColorSpaces, name);
		}
	}
	internal void Register(string name, IndirectObjectHolder holder)
	{
		this.entries[name] = holder;
		base[PdfNamedAction.DecryptString("", 15)] = this.entries;
	}
	internal void Register(string name)
	{
		this.entries.Remove(name);
		base[PdfNamedAction.DecryptString("", 15)] = this.entries;
	}
	internal void RemoveResource(string name)
	{
		IFlagHolder key = null;
		// The key is removed only after the loop, because changing a Dictionary during enumeration
		// makes the enumerator throw. Only the first matching entry is removed.
		using(Dictionary<IFlagHolder, PdfName>.Enumerator enumerator = this.resourceNames.GetEnumerator())
		{
			KeyValuePair<IFlagHolder, PdfName> item;
			while(enumerator.MoveNext())
			{
				item = enumerator.Current;
				if(item.Value == new PdfName(name))
				{
					key = item.Key;
					break;
				}
			}
		}
		if(key != null)
		{
			this.resourceNames.Remove(key);
		}
	}
}
