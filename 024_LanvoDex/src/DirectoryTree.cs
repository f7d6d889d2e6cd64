/*
 * Stores directory entries in insertion order, addressed by unsigned index. Entry 0's child link
 * is the root of a binary tree linked through left and right sibling indexes, and FindNode
 * searches that tree by name. ToStream writes every entry, then pads with blank entries until the
 * length is a multiple of 512 bytes.
 */
using System.Collections;
using System.IO;
using System.Text;

internal class DirectoryTree
{
	private readonly ArrayList entries = new ArrayList();

	internal DirectoryEntry this[uint index]
	{
		get
		{
			return (DirectoryEntry)entries[(int)index];
		}
		set
		{
			entries[(int)index] = value;
		}
	}

	internal int Count
	{
		get
		{
			return entries.Count;
		}
	}

	internal void Add(DirectoryEntry entry)
	{
		entries.Add(entry);
	}

	internal DirectoryEntry FindNode(string name)
	{
		// Entry 0 must exist; on an empty tree the indexer throws ArgumentOutOfRangeException.
		DirectoryEntry root = GetNodeAt(this[0u], this[0u].ChildId);
		if (root == null)
		{
			return null;
		}
		return FindNode(root, name);
	}

	/// <summary>
	/// Checks the node, then its whole left subtree, then its right subtree, so when names repeat,
	/// the first match in that order is returned.
	/// </summary>
	private DirectoryEntry FindNode(DirectoryEntry node, string name)
	{
		if (node.Name == name)
		{
			return node;
		}
		DirectoryEntry left = GetNodeAt(node, node.LeftSiblingId);
		if (left != null)
		{
			DirectoryEntry found = FindNode(left, name);
			if (found != null)
			{
				return found;
			}
		}
		DirectoryEntry right = GetNodeAt(node, node.RightSiblingId);
		if (right != null)
		{
			DirectoryEntry found = FindNode(right, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null for uint.MaxValue, for an index past the end and for a link back to the node
	/// itself, which ends the recursion on that branch.
	/// </summary>
	internal DirectoryEntry GetNodeAt(DirectoryEntry node, uint index)
	{
		if (index == uint.MaxValue)
		{
			return null;
		}
		if (index >= entries.Count)
		{
			return null;
		}
		if (node == this[index])
		{
			return null;
		}
		return this[index];
	}

	internal MemoryStream ToStream()
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream, Encoding.Unicode);
		for (uint i = 0u; i < entries.Count; i++)
		{
			this[i].Write(binaryWriter);
		}
		DirectoryEntry emptyEntry = new DirectoryEntry();
		while (memoryStream.Length % 512 != 0)
		{
			emptyEntry.Write(binaryWriter);
		}
		return memoryStream;
	}
}
