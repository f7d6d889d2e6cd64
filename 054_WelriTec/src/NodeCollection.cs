/// <summary>
/// Keeps container nodes in three separate lists and looks them up by the value of dgr() and, for
/// TextBase nodes, also by PrimaryText. Add picks the list from its two flags, and isListed false
/// always chooses the fallback list whatever isSecondary says. The find methods differ only in
/// which lists they search and in what order; each returns the first match or null. The Get and
/// Count methods expose each list by index so callers can walk them directly.
/// </summary>
internal class NodeCollection
{
	private readonly System.Collections.ArrayList primary;

	private readonly System.Collections.ArrayList secondary;

	private readonly System.Collections.ArrayList fallback;

	internal NodeCollection()
	{
		primary = new System.Collections.ArrayList();
		secondary = new System.Collections.ArrayList();
		fallback = new System.Collections.ArrayList();
	}

	internal void Clear()
	{
		primary.Clear();
		secondary.Clear();
		fallback.Clear();
	}

	/// <summary>
	/// Returns the node's index inside the list it went to, so that number is only valid for the
	/// matching GetFallback, GetSecondary or GetPrimary call.
	/// </summary>
	internal int Add(ContainerNode node, bool isSecondary, bool isListed)
	{
		if (!isListed)
		{
			return fallback.Add(node);
		}
		if (isSecondary)
		{
			return secondary.Add(node);
		}
		return primary.Add(node);
	}

	internal ContainerNode FindWithOptions(string name, string text, bool searchSecondary, bool searchListed)
	{
		if (!searchListed)
		{
			return FindIn(fallback, name, text);
		}
		// With searchSecondary set, a match in the secondary list wins over one in the primary
		// list with the same name and text.
		if (searchSecondary)
		{
			ContainerNode node = FindIn(secondary, name, text);
			if (node != null)
			{
				return node;
			}
		}
		return FindIn(primary, name, text);
	}

	internal ContainerNode FindOrFallback(string name, string text, bool searchSecondary)
	{
		// Passing true for searchListed keeps the first search to the secondary and primary lists,
		// so the fallback list is only tried when both of them miss.
		ContainerNode node = this.FindWithOptions(name, text, searchSecondary, true);
		if (node == null)
		{
			return FindIn(fallback, name, text);
		}
		return node;
	}

	internal ContainerNode FindByName(string name, string text)
	{
		// A null name never matches in FindIn, so unnamed text nodes get their own search, and
		// only the fallback list is searched for them.
		if (name == null)
		{
			return FindUnnamedByText(fallback, text);
		}
		ContainerNode node = FindIn(fallback, name, text);
		if (node == null)
		{
			node = FindIn(primary, name, text);
		}
		if (node == null)
		{
			node = FindIn(secondary, name, text);
		}
		return node;
	}

	private static ContainerNode FindUnnamedByText(System.Collections.ArrayList nodes, string text)
	{
		foreach (ContainerNode node in nodes)
		{
			TextBase textNode = node as TextBase;
			if (textNode != null && textNode.PrimaryText == text && !SupportUtils.HasText(textNode.dgr()))
			{
				return node;
			}
		}
		return null;
	}

	/// <summary>
	/// A null name makes both loops return null; with text given, only TextBase nodes whose
	/// PrimaryText also equals it can match, so for text "A" a non-text node is skipped even when
	/// its name matches.
	/// </summary>
	private static ContainerNode FindIn(System.Collections.ArrayList nodes, string name, string text)
	{
		if (text != null)
		{
			foreach (ContainerNode node in nodes)
			{
				if (node is TextBase && name != null && node.dgr() == name && ((TextBase)node).PrimaryText == text)
				{
					return node;
				}
			}
			return null;
		}
		foreach (ContainerNode node in nodes)
		{
			if (name != null && node.dgr() == name)
			{
				return node;
			}
		}
		return null;
	}

	internal ContainerNode GetFallback(int index)
	{
		return (ContainerNode)fallback[index];
	}

	internal ContainerNode GetPrimary(int index)
	{
		return (ContainerNode)primary[index];
	}

	internal ContainerNode GetSecondary(int index)
	{
		return (ContainerNode)secondary[index];
	}

	internal int FallbackCount()
	{
		return fallback.Count;
	}

	internal int SecondaryCount()
	{
		return secondary.Count;
	}

	internal int PrimaryCount()
	{
		return primary.Count;
	}
}
