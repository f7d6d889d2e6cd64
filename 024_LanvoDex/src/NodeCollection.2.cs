/*
 * Keeps an owner node's ordered list of child nodes and sets each member's parent link to the
 * owner when it is added and clears it when it is removed. Lookups scan the list in order,
 * comparing either the whole node name or the prefix plus local name, ordinal and ignoring case.
 * The add-or-replace methods reuse those searches to swap a match in place or append the node.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal class NodeCollection
{
	private const string AllLetters = "*";

	private DomNode owner;

	private List<DomNode> items;

	internal NodeCollection(DomNode owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// The list is created on first use of Items, so Count on a collection that has never been
	/// touched returns 0 without allocating.
	/// </summary>
	internal List<DomNode> Items
	{
		get
		{
			if (items == null)
			{
				items = new List<DomNode>();
			}
			return items;
		}
	}

	/// <summary>
	/// Returns the first matching position or -1; with duplicate names only the earliest is found.
	/// </summary>
	internal int IndexOfName(string name)
	{
		int i = 0;
		int num = Count;
		for (; i < num; i++)
		{
			DomNode node = Items[i];
			if (node.GetNodeName().Equals(name, StringComparison.OrdinalIgnoreCase))
			{
				return i;
			}
		}
		return -1;
	}

	internal int IndexOfQualified(string prefix, string localName)
	{
		int i = 0;
		int num = Count;
		for (; i < num; i++)
		{
			DomNode node = Items[i];
			// The prefix has no wildcard, but a local name of "*" matches any local name, e.g.
			// ("svg", "*") finds the first node with prefix svg.
			if (node.GetPrefix().Equals(prefix, StringComparison.OrdinalIgnoreCase) && (localName == "*" || node.GetLocalName().Equals(localName, StringComparison.OrdinalIgnoreCase)))
			{
				return i;
			}
		}
		return -1;
	}

	internal DomNode Append(DomNode node)
	{
		Items.Add(node);
		node.SetParentNode(owner);
		return node;
	}

	internal DomNode TakeAt(int index)
	{
		DomNode node = Items[index];
		Items.RemoveAt(index);
		node.SetParentNode(null);
		return node;
	}

	/// <summary>
	/// TakeAt clears the old node's parent before InsertAt sets the new one's, so the length is
	/// unchanged and the displaced node is returned.
	/// </summary>
	internal DomNode SetAt(int index, DomNode node)
	{
		DomNode result = TakeAt(index);
		InsertAt(index, node);
		return result;
	}

	internal virtual DomNode InsertAt(int index, DomNode node)
	{
		Items.Insert(index, node);
		node.SetParentNode(owner);
		return node;
	}

	public int Count
	{
		get
		{
			if (items != null)
			{
				return items.Count;
			}
			return 0;
		}
	}

	public DomNode FindByName(string name)
	{
		int num = IndexOfName(name);
		if (num >= 0)
		{
			return Items[num];
		}
		return null;
	}

	/// <summary>
	/// Returns the replaced node, or null after appending; a null argument changes nothing.
	/// </summary>
	public DomNode AddOrReplace(DomNode node)
	{
		if (node == null)
		{
			return null;
		}
		int num = IndexOfName(node.GetNodeName());
		if (num != -1)
		{
			return SetAt(num, node);
		}
		Append(node);
		return null;
	}

	public DomNode RemoveByName(string name)
	{
		int num = IndexOfName(name);
		if (num >= 0)
		{
			return TakeAt(num);
		}
		return null;
	}

	/// <summary>
	/// Out-of-range indexes give null instead of throwing.
	/// </summary>
	public DomNode GetAtOrNull(int index)
	{
		if (index >= 0)
		{
			if (index < Items.Count)
			{
				return Items[index];
			}
		}
		return null;
	}

	public DomNode FindQualified(string localName, string prefix)
	{
		int num = IndexOfQualified(prefix, localName);
		if (num >= 0)
		{
			return Items[num];
		}
		return null;
	}

	/// <summary>
	/// Works like AddOrReplace but matches on prefix and local name.
	/// </summary>
	public DomNode IndexOfItem(DomNode node)
	{
		if (node == null)
		{
			return null;
		}
		int num = IndexOfQualified(node.GetPrefix(), node.GetLocalName());
		if (num != -1)
		{
			return SetAt(num, node);
		}
		Append(node);
		return null;
	}

	public DomNode RemoveQualified(string localName, string prefix)
	{
		int num = IndexOfQualified(prefix, localName);
		if (num >= 0)
		{
			return TakeAt(num);
		}
		return null;
	}
}
