/*
 * Holds directory entries in an index-addressed list, where entry 0 is the root and entries link
 * to each other by numeric ids. A name lookup starts at the root's child and walks the tree formed
 * by left and right sibling ids. Serialize writes every entry in list order and pads the result to
 * a whole number of 512-byte blocks.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal class ObjectTable2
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

	internal DirectoryEntry FindByName(string name)
	{
		// Returns null when the root has no usable child, so an empty tree yields no match.
		DirectoryEntry node = ResolveNode(this[0u], this[0u].ChildId);
		if (node == null)
		{
			return null;
		}
		return FindInSubtree(node, name);
	}

	private DirectoryEntry FindInSubtree(DirectoryEntry node, string name)
	{
		// Exact, case-sensitive comparison; the node is checked before its left and right
		// subtrees.
		if (node.Name == name)
		{
			return node;
		}
		DirectoryEntry left = ResolveNode(node, node.LeftSiblingId);
		if (left != null)
		{
			DirectoryEntry found = FindInSubtree(left, name);
			if (found != null)
			{
				return found;
			}
		}
		DirectoryEntry right = ResolveNode(node, node.RightSiblingId);
		if (right == null)
		{
			return null;
		}
		return FindInSubtree(right, name);
	}

	internal DirectoryEntry ResolveNode(DirectoryEntry node, uint id)
	{
		// uint.MaxValue marks a missing link.
		if (id == uint.MaxValue)
		{
			return null;
		}
		if ((long)id >= entries.Count)
		{
			return null;
		}
		// A link pointing back to the same node is treated as absent, which stops that direct
		// self-loop from recursing forever.
		if (ReferenceEquals(node, this[id]))
		{
			return null;
		}
		return this[id];
	}

	internal MemoryStream Serialize()
	{
		MemoryStream val = new MemoryStream();
		BinaryWriter val2 = new BinaryWriter(val, Encoding.Unicode);
		for (uint num = 0u; (long)num < entries.Count; num++)
		{
			this[num].WriteEntry(val2);
		}
		DirectoryEntry val3 = new DirectoryEntry();
		// Appends blank default entries until the length is a multiple of 512; if it already is,
		// nothing is added.
		while (val.Length % 512 != 0)
		{
			val3.WriteEntry(val2);
		}
		return val;
	}
}
