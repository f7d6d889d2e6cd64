/*
 * Holds an owner's child nodes in a lazily created list and keeps each node's owner in step: adds
 * and inserts set it to the collection's owner, and removals clear it. Lookups go by
 * case-insensitive name or by local name plus namespace, and return the first match. Remove and
 * FindMatch add the node when no match exists; otherwise they swap it in at the match's position
 * and return the displaced node.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Represents a collection of nodes. This collection knows by which
/// node it is owned and connects each added node to that owner.
/// </summary>
internal class TreeNodeCollection
{
	private const string FallbackNamespace = "*";
	private TreeNode _owner;
	private List<TreeNode> _nodes;

	internal TreeNodeCollection(TreeNode owner)
	{
	   this._owner = owner;
	}

	/// <summary>
	/// Creates the list on first use, while Count reads the field directly, so counting an empty
	/// collection allocates nothing.
	/// </summary>
	internal List<TreeNode> GetChildren()
	{
	   if (this._nodes == null)
		  this._nodes = new List<TreeNode>();

	   return this._nodes;
	}

	internal int IndexOfName(string name)
	{
	   for (int i = 0, n = Count(); i < n; i++)
	   {
		  TreeNode node = GetChildren()[i];

		  if (node.GetName().Equals(name, StringComparison.OrdinalIgnoreCase))
			 return i;
	   }

	   return -1;
	}

	internal int FindIndex(string localName, string namespaceUri)
	{
	   for (int i = 0, n = Count(); i < n; i++)
	   {
		  TreeNode node = GetChildren()[i];

		  if (node.GetLocalName().Equals(localName, StringComparison.OrdinalIgnoreCase))
		  {
			 // An empty namespaceUri matches a node of any namespace once the local name matches.
			 if (namespaceUri == "")
				return i;

			 if (node.GetNamespaceUri().Equals(namespaceUri, StringComparison.OrdinalIgnoreCase))
				return i;
		  }
	   }

	   return -1;
	}

	internal TreeNode Add2(TreeNode node)
	{
	   GetChildren().Add(node);
	   node.SetOwner(this._owner);
	   return node;
	}

	internal TreeNode RemoveAt2(int index)
	{
	   TreeNode removed = GetChildren()[index];
	   GetChildren().RemoveAt(index);
	   removed.SetOwner(null);
	   return removed;
	}

	internal TreeNode Replace(int index, TreeNode node)
	{
	   // Removing and then inserting at the same index puts the new node in the old one's position
	   // and clears the old node's owner.
	   TreeNode removed = RemoveAt2(index);
	   Insert2(index, node);
	   return removed;
	}

	/// <summary>
	/// Inserts the node at the given position and connects it to the owner.
	/// </summary>
	/// <param name="index">The index to insert at.</param>
	/// <param name="item">The item to insert.</param>
	internal virtual TreeNode Insert2(int index, TreeNode item)
	{
	   GetChildren().Insert(index, item);
	   item.SetOwner(this._owner);
	   return item;
	}

	public int Count()
	{
	   return _nodes == null ? 0 : _nodes.Count;
	}

	public TreeNode Find(string name)
	{
	   int pos = IndexOfName(name);

	   if (pos >= 0)
	   {
		  return GetChildren()[pos];
	   }

	   return null;
	}

	public TreeNode Remove(TreeNode node)
	{
	   if (node == null)
		  return null;

	   // Matches by name only; for example, with children A and b and a node named B, index 1 is
	   // replaced and the old b is returned.
	   int index = IndexOfName(node.GetName());

	   if (index == -1)
	   {
		  Add2(node);
		  return null;
	   }

	   return Replace(index, node);
	}

	public TreeNode RemoveByName(string name)
	{
	   int pos = IndexOfName(name);

	   if (pos >= 0)
	   {
		  return RemoveAt2(pos);
	   }

	   return null;
	}

	public TreeNode Get(int index)
	{
	   // Out-of-range indices return null instead of throwing, unlike RemoveAt2 and Replace.
	   if (index >= 0 && index < GetChildren().Count)
	   {
		  return GetChildren()[index];
	   }

	   return null;
	}

	public TreeNode FindByNameAndValue(string namespaceUri, string localName)
	{
	   int index = FindIndex(localName, namespaceUri);

	   if (index >= 0)
	   {
		  return GetChildren()[index];
	   }

	   return null;
	}

	public TreeNode FindMatch(TreeNode node)
	{
	   if (node == null)
		  return null;

	   int index = FindIndex(node.GetLocalName(), node.GetNamespaceUri());

	   if (index == -1)
	   {
		  Add2(node);
		  return null;
	   }

	   return Replace(index, node);
	}

	public TreeNode FindByPair(string namespaceUri, string localName)
	{
	   int index = FindIndex(localName, namespaceUri);

	   if (index >= 0)
	   {
		  return RemoveAt2(index);
	   }

	   return null;
	}
}
