/*
 * Builds one merged map of page resources from the page's own resource container, the object its
 * page dictionary points to, and a chain of linked containers, resolving sprᝬ values through ᜅ()
 * along the way. CollectResources drives the walk. GetInheritedEntries and GetNamedEntries each
 * turn one container into a string-keyed dictionary, and Merge copies those into the result.
 * Instance hands out a single shared reader.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exporting;
using System.Collections.Generic;

internal sealed class PageResourceReader
{
	private static PageResourceReader instance;

	private static object syncRoot = new object();

	/// <summary>
	/// Creates the reader on first access, and later reads return the stored one.
	/// </summary>
	public static PageResourceReader Instance
	{
		get
		{
			if (instance == null)
			{
				lock (syncRoot)
				{
					instance = new PageResourceReader();
				}
			}
			return instance;
		}
	}

	public PdfPageResources CollectResources(PdfPageBase page)
	{
		PdfPageResources resources = new PdfPageResources();
		// The page's own resources are merged first, before any linked container is visited.
		ij current = page.GetResources();
		resources = this.Merge(resources, this.GetInheritedEntries(current, page));
		resources = this.Merge(resources, this.GetNamedEntries(current));
		// Each pass resolves the linked container, moves current to that container's own link, and
		// merges the entries of every child that carries the key.
		while (current != null && current.ᜆ(PdfNamedAction.b("", 18)))
		{
			ij container;
			if (current.ᜈ(PdfNamedAction.b("", 18)) is sprᝬ)
			{
				container = ((sprᝬ)current.ᜈ(PdfNamedAction.b("", 18))).ᜅ() as ij;
			}
			else
			{
				container = current.ᜈ(PdfNamedAction.b("", 18)) as ij;
			}
			current = container.ᜈ(PdfNamedAction.b("", 18)) as ij;
			foreach (KeyValuePair<ayw, sprⰮ> item in container.hdi())
			{
				ij child;
				if (item.Value is sprᝬ)
				{
					child = ((sprᝬ)item.Value).ᜅ() as ij;
				}
				else
				{
					child = item.Value as ij;
				}
				// A child lacking the key clears current, so the while loop stops once this
				// foreach ends. Later children in the same container are still merged.
				if (!child.ᜆ(PdfNamedAction.b("", 18)))
				{
					current = null;
					continue;
				}
				ij childResources;
				if (child.ᜈ(PdfNamedAction.b("", 18)) is sprᝬ)
				{
					childResources = ((sprᝬ)child.ᜈ(PdfNamedAction.b("", 18))).ᜅ() as ij;
				}
				else
				{
					childResources = child.ᜈ(PdfNamedAction.b("", 18)) as ij;
				}
				resources = this.Merge(resources, this.GetInheritedEntries(childResources, page));
				resources = this.Merge(resources, this.GetNamedEntries(childResources));
			}
		}
		return resources;
	}

	/// <summary>
	/// Returns an empty map when the dictionary, its entry or the resolved value is missing.
	/// Otherwise each key maps to an sprⶖ wrapping its value, with sprᝬ values resolved first.
	/// </summary>
	internal Dictionary<string, object> GetEntries(ij dictionary)
	{
		Dictionary<string, object> entries = new Dictionary<string, object>();
		if (dictionary == null)
		{
			return entries;
		}
		sprⰮ value = dictionary.ᜈ(PdfNamedAction.b("", 11));
		if (value == null)
		{
			return entries;
		}
		ij resolved;
		if (value is sprᝬ)
		{
			resolved = ((sprᝬ)value).ᜅ() as ij;
		}
		else
		{
			resolved = value as ij;
		}
		if (resolved == null)
		{
			return entries;
		}
		foreach (KeyValuePair<ayw, sprⰮ> item in resolved.hdi())
		{
			if (item.Value is sprᝬ)
			{
				entries.Add(item.Key.ᜅ(), new sprⶖ(((sprᝬ)item.Value).ᜅ()));
			}
			else
			{
				entries.Add(item.Key.ᜅ(), new sprⶖ(item.Value));
			}
		}
		return entries;
	}

	/// <summary>
	/// Rebuilds the full resource map on every call, then reads key from the entry stored under
	/// name. That entry must be an sprⶖ.
	/// </summary>
	public string GetValue(PdfPageBase page, string name, string key)
	{
		PdfPageResources resources = this.CollectResources(page);
		object value = resources[name];
		return (value as sprⶖ).ᜉ(key);
	}

	/// <summary>
	/// Combines the resources' own sub-entry with the one found on the object the page dictionary
	/// refers to under the same key.
	/// </summary>
	internal Dictionary<string, object> GetInheritedEntries(ij resources, PdfPageBase page)
	{
		Dictionary<string, object> entries = new Dictionary<string, object>();
		if (resources == null)
		{
			return entries;
		}
		sprⰮ value = resources.ᜈ(PdfNamedAction.b("", 15));
		if (value != null)
		{
			ij resolved;
			if (value is sprᝬ)
			{
				resolved = ((sprᝬ)value).ᜅ() as ij;
			}
			else
			{
				resolved = value as ij;
			}
			if (resolved != null)
			{
				foreach (KeyValuePair<ayw, sprⰮ> item in resolved.hdi())
				{
					if (item.Value is sprᝬ)
					{
						entries.Add(item.Key.ᜅ(), new sprⶖ(((sprᝬ)item.Value).ᜅ()));
					}
					else
					{
						entries.Add(item.Key.ᜅ(), new sprⶖ(item.Value));
					}
				}
			}
		}
		// The page's value here must be an sprᝬ. It is resolved and wrapped in sprᾺ so the
		// inherited sub-entry can be read.
		sprⰮ parent = page.Dictionary.ᜈ(PdfNamedAction.b("", 15));
		if (parent == null)
		{
			return entries;
		}
		sprⰮ parentObject = (parent as sprᝬ).ᜅ();
		sprᾺ parentDictionary = new sprᾺ(parentObject as ij);
		value = parentDictionary.ᜈ(PdfNamedAction.b("", 15));
		if (value == null)
		{
			return entries;
		}
		ij inherited = value as ij;
		if (inherited == null)
		{
			return entries;
		}
		// In this loop sprᝬ values are stored resolved but unwrapped, while direct values are
		// wrapped in sprⶖ.
		foreach (KeyValuePair<ayw, sprⰮ> item in inherited.hdi())
		{
			if (item.Value is sprᝬ)
			{
				entries.Add(item.Key.ᜅ(), ((sprᝬ)item.Value).ᜅ());
			}
			else
			{
				entries.Add(item.Key.ᜅ(), new sprⶖ(item.Value));
			}
		}
		return entries;
	}

	/// <summary>
	/// Each named entry becomes a bia built from the resolved entry and its key name. Merge then
	/// tells these apart by type.
	/// </summary>
	internal Dictionary<string, object> GetNamedEntries(ij resources)
	{
		Dictionary<string, object> entries = new Dictionary<string, object>();
		if (resources == null || !resources.ᜆ(PdfNamedAction.b("", 19)))
		{
			return entries;
		}
		sprⰮ value;
		if (resources.ᜈ(PdfNamedAction.b("", 19)) is ij)
		{
			value = resources.ᜈ(PdfNamedAction.b("", 19));
		}
		else
		{
			value = (resources.ᜈ(PdfNamedAction.b("", 19)) as sprᝬ).ᜅ();
		}
		ij named = value as ij;
		if (named == null)
		{
			return entries;
		}
		foreach (KeyValuePair<ayw, sprⰮ> item in named.hdi())
		{
			ij entry;
			if (item.Value is sprᝬ)
			{
				entry = ((sprᝬ)item.Value).ᜅ() as ij;
				entries.Add(item.Key.ᜅ(), new bia(entry, item.Key.ᜅ()));
			}
			else
			{
				entry = item.Value as ij;
				entries.Add(item.Key.ᜅ(), new bia(entry, item.Key.ᜅ()));
			}
		}
		return entries;
	}

	/// <summary>
	/// Adds every entry into target and returns that same object. Values of type bia go under their
	/// key with the string from PdfNamedAction.b appended, and all others go under the key
	/// unchanged.
	/// </summary>
	internal PdfPageResources Merge(PdfPageResources target, Dictionary<string, object> entries)
	{
		foreach (KeyValuePair<string, object> item in entries)
		{
			if (item.Value is bia)
			{
				target.Add(item.Key + PdfNamedAction.b("", 4), item.Value);
			}
			else
			{
				target.Add(item.Key, item.Value);
			}
		}
		return target;
	}
}
