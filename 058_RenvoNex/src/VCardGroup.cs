/*
 * Models a tree of ContentInfo2 entries in which groups can nest. The searches go depth first,
 * descending into each child group before moving on to the next sibling, and return the first
 * match or null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal class VCardGroup : ContentInfo2
{
	private Collection<ContentInfo2> children = new Collection<ContentInfo2>();

	private string label = string.Empty;

	private Dictionary<string, string> parameters = new Dictionary<string, string>();

	private List<string> notes = new List<string>();

	private List<string> aliases = new List<string>();

	public VCardGroup()
	{
	}

	internal Collection<ContentInfo2> Children
	{
		get
		{
			return children;
		}
		set
		{
			children = value;
		}
	}

	internal string Label
	{
		get
		{
			return label;
		}
		set
		{
			// Null is stored as an empty string, so Label never returns null.
			label = value ?? string.Empty;
		}
	}

	internal Dictionary<string, string> Parameters
	{
		get
		{
			return parameters;
		}
	}

	internal List<string> Aliases
	{
		get
		{
			return aliases;
		}
	}

	internal List<string> Notes
	{
		get
		{
			return notes;
		}
	}

	internal ContentInfo2 FindByName(string name)
	{
		foreach (ContentInfo2 child in Children)
		{
			// A group is never matched itself, only its descendants are searched, and a null
			// result from a subgroup lets the loop continue with the next sibling.
			if (child is VCardGroup)
			{
				ContentInfo2 found = ((VCardGroup)child).FindByName(name);
				if (found != null)
				{
					return found;
				}
			}
			else if (child.cry() != null && child.cry().Name.Equals(name))
			{
				return child;
			}
		}
		return null;
	}

	internal ContentInfo2 FindByTitle(string title)
	{
		foreach (ContentInfo2 child in Children)
		{
			if (child is VCardGroup)
			{
				ContentInfo2 found = ((VCardGroup)child).FindByTitle(title);
				if (found != null)
				{
					return found;
				}
			}
			else if (child.csb().Equals(title))
			{
				return child;
			}
		}
		return null;
	}
}
