/*
 * Keeps an ordered list of owned style copies, with lookup by name and by alias, and creates a
 * style on demand when a name is unknown. Add merges into an existing style of the same name or
 * stores a clone. Each call to Add also appends to a separate names list that NameAt reads. Load
 * rebuilds the collection around a given set of names, keeping styles it can match and creating
 * the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;

[System.Reflection.DefaultMember("Item")]
internal class StyleCollection : OwnerHolder, IEnumerable
{
	/// <summary>
	/// Holds owned clones; indexByName and indexByAlias point at positions in this list.
	/// </summary>
	private List<NamedStyle> styles;

	private Dictionary<string, int> indexByName;

	/// <summary>
	/// Gets one entry per Add call, merges included, so it can be longer than styles and its
	/// positions need not match.
	/// </summary>
	private List<string> names;

	/// <summary>
	/// The first registration of an alias wins; later styles with the same alias do not replace it.
	/// </summary>
	private Dictionary<string, int> indexByAlias;

	public int Count()
	{
		return styles.Count;
	}

	/// <summary>
	/// Searches primary names only, not aliases, and never creates a style, unlike IndexOfName.
	/// </summary>
	public NamedStyle GetByName(string name)
	{
		int value = int.MinValue;
		if (indexByName.ContainsKey(name))
		{
			value = indexByName[name];
		}
		if (value != int.MinValue)
		{
			return GetAt(value);
		}
		return null;
	}

	public NamedStyle GetAt(int index)
	{
		return styles[index];
	}

	public IEnumerator GetEnumerator()
	{
		return styles.GetEnumerator();
	}

	public bool ContainsName(string name)
	{
		return indexByName.ContainsKey(name);
	}

	public StyleCollection(Document document)
		: base(document)
	{
		Reset();
	}

	/// <summary>
	/// Name lookup comes before alias lookup. An unknown name adds a new style and returns its
	/// position, so this method can grow the collection.
	/// </summary>
	internal int IndexOfName(string name)
	{
		int num = int.MinValue;
		if (indexByName.ContainsKey(name))
		{
			num = indexByName[name];
		}
		else if (indexByAlias.ContainsKey(name))
		{
			num = indexByAlias[name];
		}
		if (num == int.MinValue)
		{
			return Add(new NamedStyle(Document, name));
		}
		return num;
	}

	internal string NameAt(int index)
	{
		if (styles.Count == 0)
		{
			// An empty collection gets a default style first, so names has an entry for the
			// fallback to index 0 below.
			Add(new NamedStyle(Document, BookmarkStart.GetString("䤰㐲倴圶", 18)));
		}
		if (index < 0 || index >= names.Count)
		{
			index = 0;
		}
		return names[index];
	}

	internal int Add(NamedStyle style)
	{
		// For an empty name, num stays 0 and nothing is stored, yet the name is still appended to
		// names and its aliases map to slot 0.
		int num = 0;
		if (ContainsName(style.Name()))
		{
			num = indexByName[style.Name()];
			styles[num].MergeFrom(style);
		}
		else if (!string.IsNullOrEmpty(style.Name()))
		{
			// Storing a clone keeps later changes to the caller's object out of the collection.
			NamedStyle copy = style.Clone();
			styles.Add(copy);
			num = styles.IndexOf(copy);
			indexByName[style.Name()] = num;
		}
		names.Add(style.Name());
		foreach (string item in style.Aliases())
		{
			if (!indexByAlias.ContainsKey(item))
			{
				indexByAlias[item] = num;
			}
		}
		return num;
	}

	internal void CopyFrom(StyleCollection source)
	{
		foreach (NamedStyle item in source)
		{
			Add(item);
		}
	}

	/// <summary>
	/// Only the keys of styleNames are read. Example: with styles A and B and keys {A, X}, A is
	/// kept at slot 0, X is created at slot 1, and B is dropped.
	/// </summary>
	internal void Load(Dictionary<string, int> styleNames)
	{
		List<string> list = new List<string>();
		List<int> list2 = new List<int>();
		CollectStyles(styleNames, list, list2);
		KeepStyles(list2);
		AddStyles(list);
	}

	internal StyleCollection Clone()
	{
		// The copy has no owning document, and Add clones every style again.
		StyleCollection obj = new StyleCollection(null);
		obj.CopyFrom(this);
		return obj;
	}

	private void Reset()
	{
		styles = new List<NamedStyle>();
		names = new List<string>();
		indexByName = new Dictionary<string, int>();
		indexByAlias = new Dictionary<string, int>();
	}

	private void CollectStyles(Dictionary<string, int> styleNames, List<string> newNames, List<int> keptIndices)
	{
		List<string> list = new List<string>();
		foreach (string key in styleNames.Keys)
		{
			list.Add(key);
		}
		list.Sort();
		foreach (string item in list)
		{
			int num = int.MinValue;
			if (indexByName.ContainsKey(item))
			{
				num = indexByName[item];
			}
			else if (indexByAlias.ContainsKey(item))
			{
				num = indexByAlias[item];
			}
			// A name whose style was already kept through an earlier name or alias is treated as
			// new, so two names never share one kept slot.
			if (num == int.MinValue || keptIndices.Contains(num))
			{
				newNames.Add(item);
			}
			else
			{
				keptIndices.Add(num);
			}
		}
	}

	private void KeepStyles(List<int> indices)
	{
		// The old list is captured before Reset replaces it, so kept styles are re-added in
		// sorted-name order.
		List<NamedStyle> list = styles;
		Reset();
		foreach (int item in indices)
		{
			Add(list[item]);
		}
	}

	private void AddStyles(List<string> styleNames)
	{
		foreach (string item in styleNames)
		{
			Add(new NamedStyle(Document, item));
		}
	}
}
