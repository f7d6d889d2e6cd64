/*
 * Builds and edits a two-level index of data blocks in a PageFile: this node lists BlockChain
 * references, and each chain lists up to 1021 blocks of at most 8176 bytes. Build splits a whole
 * array into blocks and chains, while AppendData, WriteBlocks and WriteSegment later grow or
 * rewrite one block. Each edit writes the changed chain, then rewrites this node and repoints its
 * locator, through UpdateEntry when a NodeId is given and RebalanceNodes otherwise. key must be
 * set first, since its Stream finds this node's current locator and revision.
 */
using System;
using System.Collections.Generic;

internal class BlockChainWriter : Chunk
{
	private byte kind;

	private byte flags;

	private ushort sequence;

	private uint length;

	private IList<BlockReference> entries = new List<BlockReference>();

	private StreamEntry2 key;

	private byte[] data;

	public IList<BlockReference> Entries
	{
		get { return entries; }
		set { entries = value; }
	}

	public byte Kind
	{
		get { return kind; }
		set { kind = value; }
	}

	public byte Flags
	{
		get { return flags; }
		set { flags = value; }
	}

	public ushort Sequence
	{
		get { return sequence; }
		set { sequence = value; }
	}

	public uint Length
	{
		get { return length; }
		set { length = value; }
	}

	public int ComputedSize
	{
		// Eight bytes for each chain reference plus eight more, so three entries give 32.
		get { return (8 * (Entries.Count + 1)); }
	}

	public FilterOperator ObjectType
	{
		get { return FilterOperator.ExtendedBlock; }
	}

	public StreamEntry2 Key
	{
		get { return key; }
		set { key = value; }
	}

	public byte[] Data
	{
		get { return data; }
		set { data = value; }
	}

	/// <summary>
	/// Finds the block whose address matches reference by scanning each chain in order, and
	/// rewrites the first match with data. It then saves this node and returns its new location, or
	/// returns null when no chain holds that address.
	/// </summary>
	public BlockEntry WriteSegment(
		NodeId nodeId,
		BlockReference reference,
		byte[] data,
		PageFile file)
	{
		if (data == null || data.Length == 0)
		{
			throw new ArgumentNullException("data", "The data of block cannot be null or empty.");
		}
		if (data.Length > 8176)
		{
			throw new InvalidOperationException("The data of block cannot be exceeds 8176 bytes in size");
		}
		for (int index = 0; index < entries.Count; ++index)
		{
			LocatorRecord record = file.FindRecord(entries[index]);
			BlockChain chain = (BlockChain) file.ReadNode(record);
			foreach (BlockReference current in chain.Blocks)
			{
				if (current.Address == reference.Address)
				{
					// The chain writes the new block and returns its own new location, so the
					// stale chain reference in entries is replaced before this node is written.
					BlockEntry updated = chain.UpdateBlock(null, reference, data, file);
					entries[index] = updated.Block;
					// Looked up before this node is rewritten, so the new locator keeps the
					// existing revision.
					LocatorRecord entry = file.FindEntry(key.Stream);
					BlockEntry written = file.WriteNode(this);
					if (nodeId != null)
					{
						file.UpdateEntry(nodeId, new LocatorRecord(written, (ushort) ComputedSize, entry.Revision));
					}
					else
					{
						file.RebalanceNodes(entry, new LocatorRecord(written, (ushort) ComputedSize, entry.Revision), true);
					}
					return written;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Stores blockData as a new block and adds it to the first chain with room. When every chain
	/// is full it starts a new chain instead, up to 64 chains.
	/// </summary>
	public BlockEntry WriteBlocks(
		NodeId nodeId,
		byte[] blockData,
		PageFile file)
	{
		if (blockData == null || blockData.Length == 0)
		{
			throw new ArgumentNullException("blockData", "The data of block cannot be null or empty.");
		}
		if (blockData.Length > 8176)
		{
			throw new InvalidOperationException("The data of block cannot be exceeds 8176 bytes in size");
		}

		BlockEntry block = file.AppendBlock(blockData, true);
		LocatorRecord blockRecord = new LocatorRecord(block, (ushort) blockData.Length, (ushort) 0x0002);
		file.StoreNode(blockRecord);

		BlockChain chain = FindAvailableChain(file);
		if (chain != null)
		{
			chain.Blocks.Add(block.Block);
			chain.BlockCount = (ushort) (chain.BlockCount + 1);
			chain.TotalSize = chain.TotalSize + (uint) blockData.Length;

			LocatorRecord chainEntry = file.FindEntry(chain.Options.Stream);
			BlockEntry chainBlock = file.WriteNode(chain);
			LocatorRecord chainRecord = new LocatorRecord(chainBlock, (ushort) chain.Size, (ushort) 0x0002);
			file.RebalanceNodes(chainEntry, chainRecord, true);
			// Rewriting the chain moves it, so any entry that still holds the chain's old address
			// is pointed at the new one.
			for (int index = 0; index < entries.Count; ++index)
			{
				if (entries[index].Address == chainEntry.Locator.Block.Address)
				{
					entries[index] = chainBlock.Block;
				}
			}

			Length = Length + (uint) blockData.Length;
			LocatorRecord entry = file.FindEntry(key.Stream);
			BlockEntry written = file.WriteNode(this);
			if (nodeId != null)
			{
				file.UpdateEntry(nodeId, new LocatorRecord(written, (ushort) ComputedSize, entry.Revision));
			}
			else
			{
				file.RebalanceNodes(entry, new LocatorRecord(written, (ushort) ComputedSize, entry.Revision), true);
			}
			return written;
		}

		if (Entries.Count == 64)
		{
			throw new InvalidOperationException("Unable to perform operation. Data structure limit reached.");
		}

		BlockChain newChain = new BlockChain();
		newChain.Kind = (byte) 0x01;
		newChain.BlockCount = (ushort) 1;
		newChain.TotalSize = (uint) blockData.Length;
		newChain.Blocks.Add(block.Block);

		BlockEntry newChainBlock = file.WriteNode(newChain);
		file.StoreNode(new LocatorRecord(newChainBlock, (ushort) newChain.Size, (ushort) 0x0002));
		Sequence = (ushort) (Sequence + 1);
		Length = (uint) ((long) Length + (long) blockData.Length);
		Entries.Add(newChainBlock.Block);

		LocatorRecord nodeEntry = file.FindEntry(key.Stream);
		BlockEntry nodeBlock = file.WriteNode(this);
		if (nodeId == null)
		{
			file.RebalanceNodes(nodeEntry, new LocatorRecord(nodeBlock, (ushort) ComputedSize, nodeEntry.Revision), true);
		}
		else
		{
			file.UpdateEntry(nodeId, new LocatorRecord(nodeBlock, (ushort) ComputedSize, nodeEntry.Revision));
		}

		return nodeBlock;
	}

	/// <summary>
	/// Merges an append into the last block of the chain with room when the total fits in 8176
	/// bytes, and otherwise stores a new block through WriteBlocks. For example, an 8000-byte last
	/// block takes 100 more bytes (8100), but 200 more (8200) go to a new block.
	/// </summary>
	public BlockEntry AppendData(
		NodeId nodeId,
		byte[] blockData,
		PageFile file)
	{
		BlockChain chain = FindAvailableChain(file);
		if (chain != null)
		{
			StorageBlock last = chain.LastBlock(file);
			if (last != null && last.Data.Length + blockData.Length <= 8176)
			{
				byte[] combined = ByteUtil.Concat(last.Data, blockData);
				return WriteSegment(nodeId, last.Descriptor.Stream, combined, file);
			}
		}

		return WriteBlocks(nodeId, blockData, file);
	}

	/// <summary>
	/// Saves this node's own data through ShrinkNode, then asks each referenced chain to save
	/// itself. When ShrinkNode returns false, the chains are not saved.
	/// </summary>
	public void Save(
		PageFile file)
	{
		LocatorRecord entry = file.FindEntry(key.Stream);
		if (!file.ShrinkNode(entry, key.FirstIndex, Data.Length))
		{
			return;
		}
		IList<BlockReference> references = Entries;
		foreach (BlockReference reference in references)
		{
			LocatorRecord record = file.FindRecord(reference);
			Chunk chunk = file.ReadNode(record);
			chunk.Save(file);
		}
	}

	/// <summary>
	/// Splits data into blocks of up to 8176 bytes, groups them into chains of at most 1021, and
	/// writes a new node over those chains. For 20000 bytes the blocks are 8176, 8176 and 3648
	/// bytes, all in one chain with TotalSize 20000.
	/// </summary>
	internal static BlockEntry Build(byte[] data, PageFile file)
	{
		byte[] buffer = new byte[8176];
		int offset = 0, chainSize = 0;
		BlockChainWriter writer = new BlockChainWriter();
		writer.Flags = (byte) 0x02;
		writer.Length = (uint) data.Length;
		BlockChain chain = new BlockChain();
		chain.Kind = (byte) 0x01;
		while (offset < data.Length)
		{
			if (data.Length - offset < buffer.Length)
			{
				// Only the final piece is shorter, and the smaller buffer makes BlockCopy and
				// AppendBlock take exactly the remaining bytes.
				buffer = new byte[data.Length - offset];
			}
			Buffer.BlockCopy(data, offset, buffer, 0, buffer.Length);
			offset += buffer.Length;
			chainSize += buffer.Length;
			BlockEntry block = file.AppendBlock(buffer, true);
			file.StoreNode(new LocatorRecord(block, (ushort) buffer.Length, (ushort) 0x0002));
			chain.Blocks.Add(block.Block);
			// A chain is closed when it is full or the data runs out, and a new one is started
			// only if bytes remain.
			if (chain.Blocks.Count == 1021 || offset == data.Length)
			{
				chain.BlockCount = (ushort) chain.Blocks.Count;
				chain.TotalSize = (uint) chainSize;
				BlockEntry chainBlock = file.WriteNode(chain);
				file.StoreNode(new LocatorRecord(chainBlock, (ushort) chain.Size, (ushort) 0x0002));
				writer.Entries.Add(chainBlock.Block);
				chainSize = 0;
				if (offset != data.Length)
				{
					chain = new BlockChain();
					chain.Kind = (byte) 0x01;
				}
			}
		}
		writer.Sequence = (ushort) writer.Entries.Count;
		BlockEntry written = file.WriteNode(writer);
		file.StoreNode(new LocatorRecord(written, (ushort) writer.ComputedSize, (ushort) 0x0002));
		return written;
	}

	/// <summary>
	/// Reduces index by each chain's block count until the index falls inside one chain. With
	/// chains of 1021 and 5 blocks, index 1023 becomes 2, and block 2 of the second chain is
	/// returned. When index is out of range, null is returned.
	/// </summary>
	internal StorageBlock FindEntry(PageFile file, ref int index)
	{
		for (int position = 0; position < Entries.Count; ++position)
		{
			LocatorRecord record = file.FindRecord(Entries[position]);
			BlockChain chain = file.ReadNode(record) as BlockChain;
			if (chain != null)
			{
				if (index >= chain.Blocks.Count)
				{
					index = index - chain.Blocks.Count;
				}
				else
				{
					return chain.GetBlock(file, index);
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the last chain if it has room, otherwise the first chain with fewer than 1021
	/// blocks, or null. Entries must not be empty, because its last element is read first.
	/// </summary>
	private BlockChain FindAvailableChain(PageFile file)
	{
		LocatorRecord record = file.FindRecord(Entries[Entries.Count - 1]);
		BlockChain chain = (BlockChain) file.ReadNode(record);
		if (chain.Blocks.Count < 1021)
		{
			return chain;
		}
		foreach (BlockReference reference in Entries)
		{
			record = file.FindRecord(reference);
			chain = (BlockChain) file.ReadNode(record);
			if (chain.Blocks.Count < 1021)
			{
				return chain;
			}
		}
		return null;
	}
}
