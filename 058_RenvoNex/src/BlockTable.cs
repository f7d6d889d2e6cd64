/*
 * Keeps NdbRoots entries sorted by their Index.gxx() value under UnsignedComparer. Serialize turns
 * them into an 8-byte header plus one record per entry, sized for Unicode or other formats.
 * SaveBlocks needs ParentNode set first: it saves this block through the store and then recurses
 * into the block behind each entry's BlockTree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.Enums;

internal class BlockTable : Block2
{
	private byte version;

	private byte reserved;

	private ushort blockCount;

	/// <summary>
	/// Keyed by each entry's Index.gxx(); SortedList.Add throws on a duplicate key, so two entries
	/// with the same index cannot both be stored.
	/// </summary>
	private readonly SortedList<uint, NdbRoots> blocks;

	private byte[] data;

	private BlockEntry parentNode;

	public BlockTable()
	{
		blocks = new SortedList<uint, NdbRoots>(UnsignedComparer.Instance);
		version = 2;
		reserved = 0;
		blockCount = (ushort)blocks.Count;
	}

	public BlockTable(SortedList<uint, NdbRoots> items)
	{
		blocks = new SortedList<uint, NdbRoots>(UnsignedComparer.Instance);
		version = 2;
		reserved = 0;
		blockCount = (ushort)items.Count;
		// The caller's list replaces the one just created, so the table and the caller share it
		// and later changes through either are seen by both.
		blocks = items;
	}

	public BlockTable(IList<NdbRoots> items)
	{
		blocks = new SortedList<uint, NdbRoots>(UnsignedComparer.Instance);
		version = 2;
		reserved = 0;
		blockCount = (ushort)items.Count;
		foreach (NdbRoots item in items)
		{
			blocks.Add(item.Index.gxx(), item);
		}
	}

	public byte Version
	{
		get
		{
			return version;
		}
		set
		{
			version = value;
		}
	}

	public byte Reserved
	{
		get
		{
			return reserved;
		}
		set
		{
			reserved = value;
		}
	}

	/// <summary>
	/// Set only by a constructor or this setter; AddBlock and ReplaceBlock leave it unchanged, and
	/// Serialize writes blocks.Count instead.
	/// </summary>
	public ushort BlockCount
	{
		get
		{
			return blockCount;
		}
		set
		{
			blockCount = value;
		}
	}

	public IList<NdbRoots> Blocks
	{
		get
		{
			return blocks.Values;
		}
	}

	public void AddBlock(NdbRoots block)
	{
		blocks.Add(block.Index.gxx(), block);
	}

	/// <summary>
	/// Remove ignores a missing key, so this also adds an entry whose index was not present.
	/// </summary>
	public void ReplaceBlock(NdbRoots block)
	{
		blocks.Remove(block.Index.gxx());
		blocks.Add(block.Index.gxx(), block);
	}

	public byte[] Serialize(RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.FileFormatVersion formatVersion)
	{
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			ushort num = (ushort)blocks.Count;
			// The header is the constant 2, then 0, then the live count as a ushort, then a 4-byte
			// zero, eight bytes in all; the Version and Reserved properties are not used.
			binaryWriter.Write((byte)2);
			binaryWriter.Write((byte)0);
			binaryWriter.Write(num);
			binaryWriter.Write(0);
			foreach (NdbRoots value in blocks.Values)
			{
				// Unicode widens the index to ulong and writes the raw values unchanged; other
				// formats cast both raw values to uint.
				if (formatVersion == RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.FileFormatVersion.UnicodePst)
				{
					binaryWriter.Write((ulong)value.Index.gxx());
					binaryWriter.Write(value.BlockTree.GetRawValue());
					binaryWriter.Write(value.NodeTree.GetRawValue());
					continue;
				}
				binaryWriter.Write(value.Index.gxx());
				binaryWriter.Write((uint)value.BlockTree.GetRawValue());
				binaryWriter.Write((uint)value.NodeTree.GetRawValue());
			}
			binaryWriter.Flush();
			result = memoryStream.ToArray();
		}
		return result;
	}

	public int Size
	{
		get
		{
			// 8-byte header plus 24 bytes per entry, e.g. 3 entries give 24 * 3 + 8 = 80.
			return 24 * Blocks.Count + 8;
		}
	}

	public BlockType GetDefaultBlockType()
	{
		return BlockType.SlBlock;
	}

	public BlockEntry ParentNode
	{
		get
		{
			return parentNode;
		}
		set
		{
			parentNode = value;
		}
	}

	public byte[] Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	public void SaveBlocks(BlockStore store)
	{
		BlockDescriptor descriptor = store.phs(parentNode.BlockReference);
		// A null Data counts as length 0; if the store call returns false, no child is visited.
		if (!store.phs(descriptor, parentNode.Id, (Data == null) ? 0 : Data.Length))
		{
			return;
		}
		foreach (NdbRoots item in Blocks)
		{
			BlockDescriptor childDescriptor = store.phs(item.BlockTree);
			Block2 block = store.phr(childDescriptor);
			block.SaveBlocks(store);
		}
	}
}
