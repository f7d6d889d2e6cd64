/*
 * Wraps a string-keyed dictionary in which Add and Merge keep the first value stored under a key,
 * while SetItem overwrites. Both Items and InnerDictionary return the live dictionary, so changes
 * made through them bypass the rules in Add.
 */
using LanvoDex.Asn;
using LanvoDex.Asn.Builders;
using LanvoDex.Asn.Types;
using LanvoDex.Attachments;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General.Render.Decode.Tiff.Interfaces;
using LanvoDex.Graphics.Layout;
using LanvoDex.Graphics.Shadings;
using LanvoDex.HtmlConverter.Qt;
using System.Collections.Generic;
using System;
using LanvoDex.Actions;
using LanvoDex.Barcode;
using LanvoDex.ColorSpace;
using LanvoDex.General;
using LanvoDex.General.Encrypt;
using LanvoDex.General.Render.Decode.Jbig2.AdaptiveTemplate;
using LanvoDex.General.Render.Decode.Jbig2.Segments;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Fonts;
using LanvoDex.Lists;
using LanvoDex.Security;

[System.Reflection.DefaultMember("Item")]
internal class PropertyBag
{
	private Dictionary<string, object> items = new Dictionary<string, object>();

	[System.Runtime.CompilerServices.SpecialName]
	public Dictionary<string, object> Items()
	{
		return items;
	}

	public void Add(string key, object value)
	{
		int stringId = 14;
		// A CompositeValue gets the marker text from string 14 appended to its key, unless the key
		// already contains it anywhere.
		if (value is CompositeValue && key.IndexOf(PdfNamedAction.DecryptString("", stringId)) < 0)
		{
			key += PdfNamedAction.DecryptString("", stringId);
		}
		// A key that equals the marker alone is dropped without storing anything.
		if (string.Equals(key, PdfNamedAction.DecryptString("", stringId)))
		{
			return;
		}
		// Duplicates are ignored rather than replaced, so the first value added for a key wins.
		if (items.ContainsKey(key))
		{
			return;
		}
		items.Add(key, value);
	}

	public void Remove(string key)
	{
		items.Remove(key);
	}

	public void Merge(PropertyBag other)
	{
		int stringId = 7;
		Dictionary<string, object> dictionary = other.Items();
		foreach (KeyValuePair<string, object> item in dictionary)
		{
			string key = item.Key;
			object value = item.Value;
			// Entries whose key equals string 7 are never copied, and keys already present here
			// keep their current value.
			if (string.Equals(key, PdfNamedAction.DecryptString("", stringId)))
			{
				continue;
			}
			if (!items.ContainsKey(key))
			{
				items.Add(key, value);
			}
		}
	}

	public bool Contains(string key)
	{
		return items.ContainsKey(key);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public object GetItem(string key)
	{
		int stringId = 8;
		if (key == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringId));
		}
		// A missing key gives null rather than an exception, so a caller cannot tell it apart from
		// a stored null that came in through Add or Merge.
		if (!items.ContainsKey(key))
		{
			return null;
		}
		return items[key];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetItem(string key, object value)
	{
		int stringId = 2;
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringId));
		}
		if (key == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringId));
		}
		// Unlike Add, the indexer replaces any existing value for the key.
		items[key] = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Dictionary<string, object> InnerDictionary()
	{
		return items;
	}
}
