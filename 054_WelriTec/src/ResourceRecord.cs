/*
 * Holds a named resource with enabled and system flags, a resolver for name matching, and a
 * dictionary of named items that must be loaded before lookups. Name matching checks exclusions
 * first, then aliases, and then falls back to the resolver.
 */
using System;
using System.Collections.Generic;
using WelriTec.Collections;

internal class ResourceRecord
{
	private string name;

	private bool enabled;

	private bool isSystem;

	private EntryResolver resolver;

	private string[] aliases;

	private string[] excludedNames;

	/// <summary>
	/// Stays null until LoadEntries runs; FindEntry throws InvalidOperationException while it is
	/// null.
	/// </summary>
	private Dictionary<string, NamedItem> entries;

	public ResourceRecord(string name, bool enabled, bool isSystem, EntryResolver resolver, string[] aliases, string[] excludedNames)
	{
		this.name = name;
		this.enabled = enabled;
		this.isSystem = isSystem;
		this.resolver = resolver;
		this.aliases = aliases;
		this.excludedNames = excludedNames;
	}

	public string Name()
	{
		return name;
	}

	public EntryResolver Resolver()
	{
		return resolver;
	}

	public bool IsSystem()
	{
		return isSystem;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	/// <summary>
	/// Upper-cases the key with the invariant culture before the lookup, so "abc" finds an entry
	/// stored as "ABC". A missing key returns null.
	/// </summary>
	public NamedItem FindEntry(string key)
	{
		NamedItem value;
		if (entries == null)
		{
			throw new InvalidOperationException(ColumnCollection.b("", 7));
		}
		entries.TryGetValue(key.ToUpperInvariant(), out value);
		return value;
	}

	/// <summary>
	/// The first call keeps the passed dictionary instance itself. Later calls merge, adding only
	/// items whose name is not yet present, so existing entries win over duplicates.
	/// </summary>
	public void LoadEntries(Dictionary<string, NamedItem> items)
	{
		if (items == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("", 12));
		}
		if (entries != null)
		{
			foreach (NamedItem current in items.Values)
			{
				if (!entries.ContainsKey(current.GetName()))
				{
					entries.Add(current.GetName(), current);
				}
			}
			return;
		}
		entries = items;
	}

	/// <summary>
	/// Comparisons ignore case ordinally, and an excluded name returns false even when it is also
	/// an alias.
	/// </summary>
	public bool MatchesAlias(string value, LookupContext context)
	{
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
		if (aliases != null)
		{
			foreach (string text2 in aliases)
			{
				if (string.Equals(text2, value, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
		}
		// The resolver, with the given context, decides names that appear in neither list.
		return resolver.Matches(value, context);
	}
}
