/*
 * Keeps an ordered, case-insensitive registry of FontInfo entries for a Document, mapping each
 * font name, and each split name from FontInfo.SplitNames, to a position in the font list. AddFont
 * is the path every insertion or merge goes through. Each call also appends to a parallel names
 * list and writes into Document.FontSubstitutionTable. Lookups try primary names before split
 * names, and GetOrAddIndex adds unknown names on demand. LoadFromDictionary rebuilds the registry
 * from a set of keys, keeping the fonts that match and adding new entries for the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;

internal partial class ConversionContext : OwnerHolder, IEnumerable
{
	private List<FontInfo> fonts;

	private Dictionary<string, int> fontIndices;

	/// <summary>
	/// Gets one entry per AddFont call, including merges and empty names, so it can be longer than
	/// fonts; NameAt and GetNameOrEmpty index this list, not fonts.
	/// </summary>
	private List<string> names;

	/// <summary>
	/// A split name keeps the index of the first font that registered it; later fonts sharing that
	/// name do not replace it.
	/// </summary>
	private Dictionary<string, int> substituteIndices;

	public int GetCount()
	{
		return fonts.Count;
	}

	public FontInfo this[string name]
	{
		get
		{
			// int.MinValue marks an absent name.
			int index = fontIndices.ContainsKey(name) ? fontIndices[name] : int.MinValue;
			if (index == int.MinValue)
			{
				return null;
			}
			return this[index];
		}
	}

	public FontInfo this[int index]
	{
		get
		{
			return fonts[index];
		}
	}

	public IEnumerator GetEnumerator()
	{
		return fonts.GetEnumerator();
	}

	public bool Contains(string name)
	{
		return fontIndices.ContainsKey(name);
	}

	public ConversionContext(Document document)
		: base(document)
	{
		Initialize();
	}

	/// <summary>
	/// A primary name wins over an identical split name. If neither map knows the name, a new
	/// FontInfo is created for it, and the index that AddFont returns is used.
	/// </summary>
	internal int GetOrAddIndex(string name)
	{
		int index;
		if (fontIndices.ContainsKey(name))
		{
			index = fontIndices[name];
		}
		else if (substituteIndices.ContainsKey(name))
		{
			index = substituteIndices[name];
		}
		else
		{
			index = int.MinValue;
		}
		if (index == int.MinValue)
		{
			return AddFont(new FontInfo(Document, name));
		}
		return index;
	}

	/// <summary>
	/// An out-of-range index falls back to entry 0. On an empty context a default font is added
	/// first, and because AddFont appends to names even for an empty name, names[0] then exists.
	/// </summary>
	internal string NameAt(int index)
	{
		if (fonts.Count == 0)
		{
			AddFont(new FontInfo(Document, WelriTec.BookmarkStart.b("", 18)));
		}
		if (index < 0 || index >= names.Count)
		{
			index = 0;
		}
		return names[index];
	}

	internal string GetNameOrEmpty(int index)
	{
		if (fonts.Count == 0)
		{
			AddFont(new FontInfo(Document, WelriTec.BookmarkStart.b("", 19)));
		}
		if (index < 0 || index >= names.Count)
		{
			return string.Empty;
		}
		return names[index];
	}

	/// <summary>
	/// A name already present merges the incoming font into the stored entry and reuses its index.
	/// A new non-empty name stores a clone at the end of the list. An empty name returns 0 and
	/// stores nothing. Inside the split-name loop the substitution table entry for FontName is set
	/// on each pass, so it ends up holding the last split name.
	/// </summary>
	internal int AddFont(FontInfo font)
	{
		int index = 0;
		if (Contains(font.FontName))
		{
			index = fontIndices[font.FontName];
			fonts[index].CopyFrom(font);
		}
		else if (!string.IsNullOrEmpty(font.FontName))
		{
			FontInfo copy = font.CloneFont();
			fonts.Add(copy);
			index = fonts.IndexOf(copy);
			fontIndices[font.FontName] = index;
		}
		names.Add(font.FontName);
		foreach (string substitute in font.SplitNames())
		{
			if (!substituteIndices.ContainsKey(substitute))
			{
				substituteIndices[substitute] = index;
			}
			if (Document.FontSubstitutionTable.ContainsKey(font.FontName))
			{
				Document.FontSubstitutionTable[font.FontName] = substitute;
			}
			else
			{
				Document.FontSubstitutionTable.Add(font.FontName, substitute);
			}
		}
		return index;
	}

	internal void CopyFrom(ConversionContext other)
	{
		foreach (FontInfo font in other)
		{
			AddFont(font);
		}
	}

	/// <summary>
	/// Only the keys of source are used; the int values are ignored.
	/// </summary>
	internal void LoadFromDictionary(Dictionary<string, int> source)
	{
		List<string> unknownNames = new List<string>();
		List<int> knownIndices = new List<int>();
		ClassifyNames(source, unknownNames, knownIndices);
		KeepFonts(knownIndices);
		AddFonts(unknownNames);
	}

	internal ConversionContext Clone()
	{
		ConversionContext copy = new ConversionContext(null);
		copy.CopyFrom(this);
		return copy;
	}

	private void Initialize()
	{
		fonts = new List<FontInfo>();
		names = new List<string>();
		fontIndices = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
		substituteIndices = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Keys are sorted so that the outcome does not depend on dictionary order. A key whose index
	/// is already claimed is treated as unknown. Example: the context holds A at 0 and B at 1, and
	/// X is a split name for 0. Keys {X, C, A} sort to A, C, X: A claims 0, C is unknown, and X
	/// resolves to 0, which is already taken, so it is also unknown.
	/// </summary>
	private void ClassifyNames(Dictionary<string, int> source, List<string> unknownNames, List<int> knownIndices)
	{
		List<string> keys = new List<string>();
		foreach (string key in source.Keys)
		{
			keys.Add(key);
		}
		keys.Sort();
		foreach (string name in keys)
		{
			int index;
			if (fontIndices.ContainsKey(name))
			{
				index = fontIndices[name];
			}
			else if (substituteIndices.ContainsKey(name))
			{
				index = substituteIndices[name];
			}
			else
			{
				index = int.MinValue;
			}
			if (index == int.MinValue || knownIndices.Contains(index))
			{
				unknownNames.Add(name);
			}
			else
			{
				knownIndices.Add(index);
			}
		}
	}

	private void KeepFonts(List<int> indices)
	{
		// The old list must be held before Initialize replaces every collection. Kept fonts are
		// then re-added in knownIndices order, so they get new indices 0, 1, 2 and so on.
		List<FontInfo> oldFonts = fonts;
		Initialize();
		foreach (int index in indices)
		{
			AddFont(oldFonts[index]);
		}
	}

	private void AddFonts(List<string> fontNames)
	{
		foreach (string name in fontNames)
		{
			AddFont(new FontInfo(Document, name));
		}
	}
}
