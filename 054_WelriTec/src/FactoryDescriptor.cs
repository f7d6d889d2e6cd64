/*
 * Describes a named factory with read and tag flags, case-insensitive include and exclude name
 * lists, and a string-keyed table of items. Items must be supplied through AddItems before GetItem
 * is called. IsAccepted checks the exclude list first, then the include list, and otherwise defers
 * to the factory itself.
 */
using System;
using System.Collections.Generic;

internal class FactoryDescriptor
{
	private string name;

	private bool isRead;

	private bool hasTags;

	private oj factory;

	private string[] includedNames;

	private string[] excludedNames;

	private Dictionary<string, ol> items;

	public FactoryDescriptor(string name, bool isRead, bool hasTags, oj factory, string[] includedNames, string[] excludedNames)
	{
		this.name = name;
		this.isRead = isRead;
		this.hasTags = hasTags;
		this.factory = factory;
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

	public oj Factory
	{
		get
		{
			return factory;
		}
	}

	public bool HasTags
	{
		get
		{
			return hasTags;
		}
	}

	public bool IsRead
	{
		get
		{
			return isRead;
		}
	}

	/// <summary>
	/// Throws until AddItems has run at least once. The key is upper-cased with the invariant
	/// culture, so it matches only keys stored in upper case. A missing key yields the default
	/// value.
	/// </summary>
	public ol GetItem(string key)
	{
		ol value;
		int num = 5;
		if (items == null)
		{
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", num));
		}
		items.TryGetValue(key.ToUpperInvariant(), out value);
		return value;
	}

	public void AddItems(Dictionary<string, ol> newItems)
	{
		int num = 16;
		if (newItems == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", num));
		}
		// The first dictionary is kept by reference, so later additions also change the caller's
		// dictionary.
		if (items == null)
		{
			items = newItems;
			return;
		}
		// Later items are keyed by ᜂ() rather than by their key in newItems, and an existing key
		// keeps its first item.
		foreach (ol current in newItems.Values)
		{
			if (!items.ContainsKey(current.ᜂ()))
			{
				items.Add(current.ᜂ(), current);
			}
		}
	}

	/// <summary>
	/// Exclusion wins, so a name on both lists is rejected. A null list is skipped.
	/// </summary>
	public bool IsAccepted(string itemName, om context)
	{
		if (excludedNames != null)
		{
			foreach (string text in excludedNames)
			{
				if (string.Equals(text, itemName, StringComparison.OrdinalIgnoreCase))
				{
					return false;
				}
			}
		}
		if (includedNames != null)
		{
			foreach (string text2 in includedNames)
			{
				if (string.Equals(text2, itemName, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
		}
		return factory.ᜀ(itemName, context);
	}
}
