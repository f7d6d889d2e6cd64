/*
 * Classifies a node by whether its name appears in a fixed list, and whether that list contains a
 * given default name. Depending on the constructor, either a list of plain names or a list of
 * (local name, prefix) pairs is stored, and the other is null. The classify method checks
 * whichever list is present and returns a small code from 0 to 5.
 */
using System.Collections.Generic;

internal class ListFilter : IWidthProvider
{
	private readonly IList<string> names;

	private readonly IList<KeyValuePair<string, string>> qualifiedNames;

	private readonly bool includesDefaultName;

	private readonly bool includesDefaultQualifiedName;

	public ListFilter(IEnumerable<string> names, string defaultName)
	{
		this.names = new List<string>(names);
		qualifiedNames = null;
		includesDefaultName = this.names.Contains(defaultName);
	}

	public ListFilter(IEnumerable<KeyValuePair<string, string>> qualifiedNames, string defaultName)
	{
		names = null;
		this.qualifiedNames = new List<KeyValuePair<string, string>>(qualifiedNames);
		// Counts as containing the default only if some pair has defaultName as both its local
		// name and its prefix.
		includesDefaultQualifiedName = this.qualifiedNames.Contains(new KeyValuePair<string, string>(defaultName, defaultName));
	}

	public ListFilter(string name, string defaultName)
		: this(new List<string>(), defaultName)
	{
		names.Add(name);
		// Overwrites the flag that the chained constructor computed against the still-empty list.
		includesDefaultName = name == defaultName;
	}

	public ListFilter(string localName, string prefix, string defaultName)
		: this(new List<KeyValuePair<string, string>>(), defaultName)
	{
		qualifiedNames.Add(new KeyValuePair<string, string>(localName, prefix));
		includesDefaultQualifiedName = prefix == defaultName && localName == defaultName;
	}

	/// <summary>
	/// For plain names the codes are 1 (match, default listed), 2 (match, default not listed), 0
	/// (no match, default listed) and 3 (no match, default not listed). Qualified pairs return 4
	/// and 5 in place of 2 and 3.
	/// </summary>
	public virtual short __n5feceb66ffc86f38d952786c(DomNode node)
	{
		if (names != null)
		{
			if (names.Contains(node.GetNodeName()))
			{
				if (!includesDefaultName)
				{
					return 2;
				}
				return 1;
			}
			if (!includesDefaultName)
			{
				return 3;
			}
			return 0;
		}
		KeyValuePair<string, string> item = new KeyValuePair<string, string>(node.GetLocalName(), node.GetPrefix());
		if (qualifiedNames.Contains(item))
		{
			if (!includesDefaultQualifiedName)
			{
				return 4;
			}
			return 1;
		}
		if (!includesDefaultQualifiedName)
		{
			return 5;
		}
		return 0;
	}
}
