/*
 * Keeps an ordered list of child nodes for one owner node and creates the list on first access.
 * Lookups are linear scans with case-insensitive ordinal comparison and return the first match.
 * They compare either the name from __nb1556dea32e9d0cdbfed038f or a local name from iuh together
 * with a namespace from __n89aa1e580023722db67646e8. Every insertion passes the owner to the
 * node's iur method, and every removal passes null, including the removal inside ReplaceAt.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class NodeCollection
{
	private const string Wildcard = "*";
	private ContextNode owner;
	private List<ContextNode> children;

	internal NodeCollection(ContextNode owner)
	{
		this.owner = owner;
	}

	internal List<ContextNode> GetChildren()
	{
		if (children == null)
		{
			children = new List<ContextNode>();
		}
		return children;
	}

	internal int IndexOfName(string name)
	{
		// Count does not create the list, so searching an empty collection allocates nothing.
		int count = Count();
		for (int i = 0; i < count; i++)
		{
			ContextNode node = GetChildren()[i];
			if (node.__nb1556dea32e9d0cdbfed038f().Equals(name, StringComparison.OrdinalIgnoreCase))
			{
				return i;
			}
		}
		return -1;
	}

	internal int FindIndex(string localName, string namespaceName)
	{
		int count = Count();
		for (int i = 0; i < count; i++)
		{
			ContextNode node = GetChildren()[i];
			if (!node.iuh().Equals(localName, StringComparison.OrdinalIgnoreCase))
			{
				continue;
			}
			// A namespaceName equal to the value from PdfNamedAction.b with key 9 matches any
			// namespace, so the first node with the local name wins.
			if (namespaceName == PdfNamedAction.b("", 9))
			{
				return i;
			}
			if (node.__n89aa1e580023722db67646e8().Equals(namespaceName, StringComparison.OrdinalIgnoreCase))
			{
				return i;
			}
		}
		return -1;
	}

	internal ContextNode Add2(ContextNode node)
	{
		GetChildren().Add(node);
		node.iur(owner);
		return node;
	}

	internal ContextNode RemoveAt2(int index)
	{
		ContextNode node = GetChildren()[index];
		GetChildren().RemoveAt(index);
		node.iur(null);
		return node;
	}

	internal ContextNode ReplaceAt(int index, ContextNode node)
	{
		// Removing and then inserting at the same index puts the new node in the old node's
		// position.
		ContextNode old = RemoveAt2(index);
		Insert2(index, node);
		return old;
	}

	internal virtual ContextNode Insert2(int index, ContextNode node)
	{
		GetChildren().Insert(index, node);
		node.iur(owner);
		return node;
	}

	public int Count()
	{
		if (children != null)
		{
			return children.Count;
		}
		return 0;
	}

	public ContextNode Find(string name)
	{
		int index = IndexOfName(name);
		if (index >= 0)
		{
			return GetChildren()[index];
		}
		return null;
	}

	/// <summary>
	/// Returns the node that was replaced, or null when no name matched and the node was appended
	/// at the end.
	/// </summary>
	public ContextNode SetByName(ContextNode node)
	{
		if (node == null)
		{
			return null;
		}
		int index = IndexOfName(node.__nb1556dea32e9d0cdbfed038f());
		if (index != -1)
		{
			return ReplaceAt(index, node);
		}
		Add2(node);
		return null;
	}

	public ContextNode RemoveByName(string name)
	{
		int index = IndexOfName(name);
		if (index >= 0)
		{
			return RemoveAt2(index);
		}
		return null;
	}

	/// <summary>
	/// An out-of-range index, including any index on an empty collection, returns null instead of
	/// throwing as RemoveAt2 does.
	/// </summary>
	public ContextNode GetAt(int index)
	{
		if (index >= 0 && index < GetChildren().Count)
		{
			return GetChildren()[index];
		}
		return null;
	}

	public ContextNode GetByKey(string namespaceName, string localName)
	{
		// The parameters arrive as namespace then local name and are swapped into the order
		// FindIndex expects.
		int index = FindIndex(localName, namespaceName);
		if (index >= 0)
		{
			return GetChildren()[index];
		}
		return null;
	}

	public ContextNode SetByKey(ContextNode node)
	{
		if (node == null)
		{
			return null;
		}
		int index = FindIndex(node.iuh(), node.__n89aa1e580023722db67646e8());
		if (index != -1)
		{
			return ReplaceAt(index, node);
		}
		Add2(node);
		return null;
	}

	public ContextNode RemoveByKey(string namespaceName, string localName)
	{
		int index = FindIndex(localName, namespaceName);
		if (index >= 0)
		{
			return RemoveAt2(index);
		}
		return null;
	}
}
