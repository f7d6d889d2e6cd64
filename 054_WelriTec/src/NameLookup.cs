/*
 * Holds a named set of items with hidden and system flags and answers two questions. Find looks up
 * an item by its upper-cased key in an index that BuildIndex must set first. Matches decides
 * whether a name belongs by checking exclusions, then inclusions, then the resolver.
 */
using System;
using System.Collections.Generic;

internal class NameLookup
{
	private string name;

	private bool isHidden;

	private bool isSystem;

	private LookupScope resolver;

	private string[] includedNames;

	private string[] excludedNames;

	private Dictionary<string, NamedItem> index;

	public NameLookup(string name, bool isHidden, bool isSystem, LookupScope resolver, string[] includedNames, string[] excludedNames)
	{
		this.name = name;
		this.isHidden = isHidden;
		this.isSystem = isSystem;
		this.resolver = resolver;
		this.includedNames = includedNames;
		this.excludedNames = excludedNames;
	}

	public string Name
	{
		get
		{
			return name;
		}
	}

	public LookupScope Resolver
	{
		get
		{
			return resolver;
		}
	}

	public bool IsSystem
	{
		get
		{
			return isSystem;
		}
	}

	public bool IsHidden
	{
		get
		{
			return isHidden;
		}
	}

	public NamedItem Find(string key)
	{
		NamedItem result;
		if (index == null)
		{
			// Calling Find before any BuildIndex call throws here.
			throw new InvalidOperationException("");
		}
		// Keys are upper-cased with the invariant culture, so the index keys must be upper case. A
		// missing key returns the default value.
		index.TryGetValue(key.ToUpperInvariant(), out result);
		return result;
	}

	public void BuildIndex(Dictionary<string, NamedItem> items)
	{
		if (items == null)
		{
			throw new ArgumentNullException("");
		}
		if (index == null)
		{
			// The first dictionary is adopted by reference, so later merges also change the
			// caller's dictionary.
			index = items;
			return;
		}
		using (Dictionary<string, NamedItem>.ValueCollection.Enumerator enumerator = items.Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				NamedItem current = enumerator.Current;
				// An item whose key already exists is skipped, so the first one added wins.
				if (!index.ContainsKey(current.Key))
				{
					index.Add(current.Key, current);
				}
			}
		}
	}

	public bool Matches(string value, ResolveContext context)
	{
		// For the same name, an exclusion beats an inclusion, with case ignored in both checks.
		if (excludedNames != null)
		{
			foreach (string text in excludedNames)
			{
				if (string.Equals(text, value, StringComparison.OrdinalIgnoreCase))
				{
					return false;
				}
			}
		}
		if (includedNames != null)
		{
			foreach (string text in includedNames)
			{
				if (string.Equals(text, value, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
		}
		return resolver.Matches(value, context);
	}
}
