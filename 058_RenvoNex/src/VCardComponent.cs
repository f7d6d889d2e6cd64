/*
 * A MimePart2 that groups child parts into a tree and carries text, string parameters, categories
 * and keywords. FindByName and FindByKey search the tree depth first. They descend into any child
 * VCardComponent before testing later siblings. Each returns the first leaf whose content type
 * name or charset equals the argument, or null if no leaf matches.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal class VCardComponent : MimePart2
{
	private Collection<MimePart2> childrenField = new Collection<MimePart2>();

	private string textField = string.Empty;

	private Dictionary<string, string> parametersField = new Dictionary<string, string>();

	private List<string> categoriesField = new List<string>();

	private List<string> keywordsField = new List<string>();

	public VCardComponent()
	{
	}

	internal Collection<MimePart2> Children
	{
		get
		{
			return childrenField;
		}
		set
		{
			childrenField = value;
		}
	}

	internal string Text
	{
		get
		{
			return textField;
		}
		set
		{
			// Null is stored as an empty string, so Text never returns null.
			textField = (value ?? string.Empty);
		}
	}

	internal Dictionary<string, string> Parameters
	{
		get
		{
			return parametersField;
		}
	}

	internal List<string> Keywords
	{
		get
		{
			return keywordsField;
		}
	}

	internal List<string> Categories
	{
		get
		{
			return categoriesField;
		}
	}

	internal MimePart2 FindByName(string name)
	{
		foreach (MimePart2 item in Children)
		{
			// Nested components are searched recursively but are never matched themselves; only
			// their leaf parts can be returned.
			VCardComponent component = item as VCardComponent;
			if (component != null)
			{
				MimePart2 found = component.FindByName(name);
				if (found != null)
				{
					return found;
				}
			}
			else if (item.ContentType != null && item.ContentType.Name.Equals(name))
			{
				return item;
			}
		}
		return null;
	}

	internal MimePart2 FindByKey(string key)
	{
		foreach (MimePart2 item in Children)
		{
			VCardComponent component = item as VCardComponent;
			if (component != null)
			{
				MimePart2 found = component.FindByKey(key);
				if (found != null)
				{
					return found;
				}
			}
			else if (item.Charset.Equals(key))
			{
				return item;
			}
		}
		return null;
	}
}
