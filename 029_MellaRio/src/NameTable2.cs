/*
 * Holds directory entries in insertion order, addressed by a uint index, and finds them by name by
 * walking sibling links. FindByName starts from the child of entry 0 and searches depth-first
 * across right and left sibling ids, with TryGetAt turning each id into an entry or null.
 * Serialize writes every entry in index order, then pads with blank entries up to a 512-byte
 * boundary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal class NameTable2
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

	internal int Count()
	{
		return entries.Count;
	}

	internal void Add(DirectoryEntry entry)
	{
		entries.Add(entry);
	}

	internal DirectoryEntry FindByName(string name)
	{
		DirectoryEntry root = TryGetAt(this[0u], this[0u].ChildId);
		return Find(root, name);
	}

	private DirectoryEntry Find(DirectoryEntry entry, string name)
	{
		Stack<DirectoryEntry> pending = new Stack<DirectoryEntry>();
		HashSet<uint> visited = new HashSet<uint>();
		pending.Push(entry);
		while (pending.Count > 0)
		{
			DirectoryEntry current = pending.Pop();
			if (current.Name == name)
			{
				return current;
			}
			DirectoryEntry right = TryGetAt(current, current.RightSiblingId);
			// Visited ids stop a sibling link that points back into the walk from looping forever.
			if (right != null && visited.Add(current.RightSiblingId))
			{
				pending.Push(right);
			}
			DirectoryEntry left = TryGetAt(current, current.LeftSiblingId);
			if (left != null && visited.Add(current.LeftSiblingId))
			{
				pending.Push(left);
			}
		}
		return null;
	}

	internal DirectoryEntry TryGetAt(DirectoryEntry entry, uint index)
	{
		// uint.MaxValue marks an empty link; an id past the end, or one that names the entry
		// itself, also yields null.
		if (index >= 0 && index != uint.MaxValue && (long)(ulong)index < entries.Count && (object)entry != (object)this[index])
		{
			return this[index];
		}
		return null;
	}

	internal MemoryStream Serialize()
	{
		DirectoryEntry padding = default(DirectoryEntry);
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter((Stream)memoryStream, Encoding.Unicode);
		uint index = 0u;
		while ((long)(ulong)index < entries.Count)
		{
			this[index].Write(binaryWriter);
			index++;
		}
		padding = new DirectoryEntry();
		// An empty table writes nothing, and length 0 already passes this test, so no padding is
		// added.
		while (memoryStream.Length % 512 != 0)
		{
			padding.Write(binaryWriter);
		}
		return memoryStream;
	}
}
