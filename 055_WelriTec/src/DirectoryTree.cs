/*
 * Keeps directory entries in a list indexed by their uint id, with entry 0 treated as the root.
 * FindEntry searches the root's children by following sibling ids. Serialize writes every entry in
 * id order and pads the output to a 512-byte boundary.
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

	internal int EntryCount
	{
		get
		{
			return entries.Count;
		}
	}

	internal void AddEntry(DirectoryEntry entry)
	{
		entries.Add(entry);
	}

	/// <summary>
	/// Needs at least one entry, since it reads index 0. Only siblings reachable from the root's
	/// first child are searched, not deeper children.
	/// </summary>
	internal DirectoryEntry FindEntry(string name)
	{
		DirectoryEntry firstChild = GetSiblingAt(this[0u], this[0u].ChildId);
		return FindInTree(firstChild, name);
	}

	/// <summary>
	/// Depth-first search: the current entry, then its left subtree, then its right.
	/// </summary>
	private DirectoryEntry FindInTree(DirectoryEntry entry, string name)
	{
		if (entry == null)
		{
			return null;
		}
		if (entry.Name == name)
		{
			return entry;
		}
		DirectoryEntry left = GetSiblingAt(entry, entry.LeftSiblingId);
		if (left != null)
		{
			DirectoryEntry found = FindInTree(left, name);
			if (found != null)
			{
				return found;
			}
		}
		DirectoryEntry right = GetSiblingAt(entry, entry.RightSiblingId);
		if (right == null)
		{
			return null;
		}
		return FindInTree(right, name);
	}

	internal DirectoryEntry GetSiblingAt(DirectoryEntry entry, uint id)
	{
		if (id == DirectoryEntry.NoStreamId)
		{
			return null;
		}
		if (id >= entries.Count)
		{
			return null;
		}
		// An id that points back to the entry itself is treated as no sibling, which stops a
		// self-loop from recursing forever.
		if (entry == this[id])
		{
			return null;
		}
		return this[id];
	}

	internal MemoryStream Serialize()
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream, Encoding.Unicode);
		for (uint i = 0u; i < entries.Count; i++)
		{
			this[i].Write(binaryWriter);
		}
		DirectoryEntry padding = new DirectoryEntry();
		// Each record is 128 bytes, so 5 entries (640 bytes) get 3 invalid padding records, giving
		// 1024 bytes.
		while (memoryStream.Length % 512 != 0)
		{
			padding.Write(binaryWriter);
		}
		return memoryStream;
	}
}
