/*
 * Keeps an ordered list of references to storage blocks in a PageFile, with a block count and a
 * running byte total, and rewrites its own chain node whenever the list changes. CreateChain,
 * WriteData and AppendBlock add data in blocks of at most 8176 bytes, while ReadBlock removes one
 * fixed-size item and repacks the blocks after it. Each change writes new block nodes first, then
 * a new chain node. It then swaps the chain's locator record, found through options.Stream, either
 * by rebalancing or by updating the entry for a given nodeId.
 */
using System;
using System.Collections.Generic;

class BlockChain : Chunk
{
	public IList<BlockReference> Blocks
	{
		get {
			return blocks;
		}
		set {
			blocks = value;
		}
	}

	public uint TotalSize
	{
		get {
			return totalSize;
		}
		set {
			totalSize = value;
		}
	}

	public ushort BlockCount
	{
		get {
			return blockCount;
		}
		set {
			blockCount = value;
		}
	}

	public byte Kind
	{
		get {
			return kind;
		}
		set {
			kind = value;
		}
	}

	public byte Version
	{
		get {
			return version;
		}
		set {
			version = value;
		}
	}

	/// <summary>
	/// Grows by 8 per reference plus a fixed 8, so a chain of three blocks reports 32.
	/// </summary>
	public int Size
	{
		get {
			return 8 * (Blocks.Count + 1);
		}
	}

	public FilterOperator NodeType
	{
		get {
			return FilterOperator.XBlock;
		}
	}

	public StreamEntry2 Options
	{
		get {
			return options;
		}
		set {
			options = value;
		}
	}

	public byte[] Payload
	{
		get {
			return payload;
		}
		set {
			payload = value;
		}
	}

	/// <summary>
	/// Writes data as a new block in place of the one matching reference, keeping the old record's
	/// Revision, then rewrites this chain node to point at it. With a null nodeId the chain's own
	/// record is rebalanced; otherwise the entry for nodeId is updated.
	/// </summary>
	public BlockEntry UpdateBlock (NodeId nodeId, BlockReference reference, byte[] data, PageFile file)
	{
		if (data == null || data.Length == 0) {
			throw new ArgumentNullException ("data", "The data of block cannot be null or empty.");
		} else if (data.Length > 8176) {
			throw new InvalidOperationException ("The data of block cannot be exceeds 8176 bytes in size");
		}
		BlockEntry entry = file.AppendBlock (data, true);
		LocatorRecord record = file.FindRecord (reference);
		LocatorRecord updated = new LocatorRecord (entry, (ushort)data.Length, record.Revision);
		file.RebalanceNodes (record, updated, true);
		// Shifts the total by the difference between the old and new record counters, so the
		// blocks need not be rescanned.
		totalSize = totalSize - record.Counter + updated.Counter;
		// Every reference with the same address is replaced, not just the first.
		for (int index = 0; index < blocks.Count; ++index) {
			if (blocks [index].Address == reference.Address) {
				blocks [index] = entry.Block;
			}
		}
		LocatorRecord chainRecord = file.FindRecord (options.Stream);
		BlockEntry chainEntry = file.WriteNode (this);
		LocatorRecord chainUpdated = new LocatorRecord (chainEntry, (ushort)Size, chainRecord.Revision);
		if (nodeId == null) {
			file.RebalanceNodes (chainRecord, chainUpdated, true);
		} else {
			file.UpdateEntry (nodeId, chainUpdated);
		}
		return chainEntry;
	}

	/// <summary>
	/// Stores blockData as a new block with revision 2 and links it to this chain.
	/// </summary>
	public BlockEntry AppendBlock (NodeId nodeId, byte[] blockData, PageFile file)
	{
		if (blockData == null || blockData.Length == 0) {
			throw new ArgumentNullException ("blockData", "The data of block cannot be null or empty.");
		} else if (blockData.Length > 8176) {
			throw new InvalidOperationException ("The data of block cannot be exceeds 8176 bytes in size");
		}
		BlockEntry entry = file.AppendBlock (blockData, true);
		LocatorRecord record = new LocatorRecord (entry, (ushort)blockData.Length, 2);
		file.StoreNode (record);
		// At 1021 references this chain is left as it is. A second chain holding only the new
		// block is written, and a BlockChainWriter listing this chain's stream and the new chain
		// takes over this chain's record, with Length covering both.
		if (Blocks.Count == 1021) {
			BlockChain chain = new BlockChain ();
			chain.Kind = 1;
			chain.BlockCount = 1;
			chain.TotalSize = (uint)blockData.Length;
			chain.Blocks.Add (entry.Block);
			BlockEntry chainEntry = file.WriteNode (chain);
			LocatorRecord chainRecord = new LocatorRecord (chainEntry, (ushort)chain.Size, 2);
			file.StoreNode (chainRecord);
			BlockChainWriter writer = new BlockChainWriter ();
			writer.Flags = 2;
			writer.Sequence = 2;
			writer.Length = (uint)(TotalSize + blockData.Length);
			writer.Entries.Add (options.Stream);
			writer.Entries.Add (chainEntry.Block);
			LocatorRecord ownRecord = file.FindRecord (options.Stream);
			BlockEntry writerEntry = file.WriteNode (writer);
			if (nodeId == null) {
				file.StoreNode (new LocatorRecord (writerEntry, (ushort)writer.ComputedSize, ownRecord.Revision));
			} else {
				file.SetNodeEntry (nodeId, new LocatorRecord (writerEntry, (ushort)writer.ComputedSize, ownRecord.Revision), true);
			}
			return writerEntry;
		} else {
			Blocks.Add (entry.Block);
			blockCount++;
			totalSize += (uint)blockData.Length;
			LocatorRecord ownRecord = file.FindRecord (options.Stream);
			BlockEntry ownEntry = file.WriteNode (this);
			if (nodeId == null) {
				file.RebalanceNodes (ownRecord, new LocatorRecord (ownEntry, (ushort)Size, ownRecord.Revision), true);
			} else {
				file.UpdateEntry (nodeId, new LocatorRecord (ownEntry, (ushort)Size, ownRecord.Revision));
			}
			return ownEntry;
		}
	}

	/// <summary>
	/// Adds data to the block LastBlock returns, or to a new block. For example, a block of 8000
	/// bytes plus 300 new bytes exceeds 8176, so the block is zero-padded by 176 bytes and the 300
	/// bytes go through AppendBlock, which rejects more than 8176.
	/// </summary>
	public BlockEntry WriteData (NodeId nodeId, byte[] data, PageFile file)
	{
		StorageBlock last = LastBlock (file);
		if (last != null) {
			if (last.Data.Length + data.Length > 8176) {
				byte[] padded = ByteUtil.Concat (last.Data, new byte[8176 - last.Data.Length]);
				UpdateBlock (nodeId, last.Descriptor.Stream, padded, file);
				return AppendBlock (nodeId, data, file);
			} else {
				byte[] combined = ByteUtil.Concat (last.Data, data);
				return UpdateBlock (nodeId, last.Descriptor.Stream, combined, file);
			}
		}
		// When every block is already full the data starts a new block.
		return AppendBlock (nodeId, data, file);
	}

	/// <summary>
	/// Removes the itemSize-byte item at index by building a replacement chain. Blocks before the
	/// item's block are kept and the rest are repacked.
	/// </summary>
	public BlockEntry ReadBlock (int index, ushort itemSize, PageFile file)
	{
		int blockIndex = GetBlockIndex (index, itemSize);
		BlockChain chain = new BlockChain ();
		chain.Kind = 1;
		chain.TotalSize = TotalSize - itemSize;
		int position = 0;
		while (position < Blocks.Count && position < blockIndex) {
			chain.Blocks.Add (Blocks [position]);
			position++;
		}
		// Repacking must come before the old blocks are removed, because it reads their data.
		IEnumerable<BlockReference> repacked = RepackBlocks (index, itemSize, blockIndex, file);
		for (int removed = blockIndex; removed < Blocks.Count; removed++) {
			file.TryRemoveItem (Blocks [removed]);
		}
		foreach (BlockReference reference in repacked) {
			chain.Blocks.Add (reference);
		}
		chain.BlockCount = (ushort)chain.Blocks.Count;
		LocatorRecord record = file.FindRecord (options.Stream);
		// With one block left, the chain's record is replaced by that block's own record and no
		// chain node is written.
		if (chain.Blocks.Count == 1) {
			LocatorRecord single = file.FindRecord (chain.Blocks [0]);
			file.RebalanceNodes (record, single, true);
			return single.Locator;
		}
		BlockEntry entry = file.WriteNode (chain);
		file.RebalanceNodes (record, new LocatorRecord (entry, (ushort)chain.Size, record.Revision), true);
		return entry;
	}

	public void Save (PageFile file)
	{
		LocatorRecord record = file.FindRecord (options.Stream);
		// Blocks are released only when ShrinkNode returns true; a null Payload is passed as
		// length 0.
		if (file.ShrinkNode (record, options.FirstIndex, Payload != null ? Payload.Length : 0)) {
			foreach (BlockReference reference in Blocks) {
				file.TryRemoveItem (reference);
			}
		}
	}

	/// <summary>
	/// Splits data into 8176-byte blocks, with the remainder in the last block. For example, 20000
	/// bytes give blocks of 8176, 8176 and 3648, and a chain Size of 32.
	/// </summary>
	internal static BlockEntry CreateChain (byte[] data, PageFile file)
	{
		byte[] buffer = new byte[8176];
		int offset = 0;
		BlockChain chain = new BlockChain ();
		chain.Kind = 1;
		while (offset < data.Length) {
			if (data.Length - offset < buffer.Length) {
				buffer = new byte[data.Length - offset];
			}
			Buffer.BlockCopy (data, offset, buffer, 0, buffer.Length);
			offset += buffer.Length;
			BlockEntry entry = file.AppendBlock (buffer, true);
			file.StoreNode (new LocatorRecord (entry, (ushort)buffer.Length, 2));
			chain.Blocks.Add (entry.Block);
		}
		chain.BlockCount = (ushort)chain.Blocks.Count;
		chain.TotalSize = (uint)data.Length;
		BlockEntry chainEntry = file.WriteNode (chain);
		file.StoreNode (new LocatorRecord (chainEntry, (ushort)chain.Size, 2));
		return chainEntry;
	}

	/// <summary>
	/// Returns the last block if it holds under 8176 bytes. Otherwise it scans from the first block
	/// for one under 8176, or returns null when all are full.
	/// </summary>
	internal StorageBlock LastBlock (PageFile file)
	{
		LocatorRecord record = file.FindRecord (Blocks [Blocks.Count - 1]);
		StorageBlock block = (StorageBlock)file.ReadNode (record);
		if (block.Data.Length >= 8176) {
			foreach (BlockReference reference in Blocks) {
				record = file.FindRecord (reference);
				block = (StorageBlock)file.ReadNode (record);
				if (block.Data.Length < 8176) {
					return block;
				}
			}
			return null;
		}
		return block;
	}

	/// <summary>
	/// Only the upper bound is checked, and a node of another type yields null through the as cast.
	/// </summary>
	internal StorageBlock GetBlock (PageFile file, int blockIndex)
	{
		if (blockIndex >= Blocks.Count) {
			throw new ArgumentOutOfRangeException ("blockIndex", "Index out of range");
		}
		LocatorRecord record = file.FindRecord (Blocks [blockIndex]);
		return file.ReadNode (record) as StorageBlock;
	}

	/// <summary>
	/// Maps an item index to the zero-based block holding it. With itemSize 16, 511 items fit per
	/// block, so index 510 gives block 0 and index 511 gives block 1.
	/// </summary>
	private int GetBlockIndex (int index, int itemSize)
	{
		int itemsPerBlock = 8176 / itemSize;
		int position = index + 1;
		int count = 1;
		while (position > itemsPerBlock * count) {
			count++;
		}
		return count - 1;
	}

	/// <summary>
	/// Copies every item from startBlock onward, except the one at index, into new blocks. position
	/// starts at the global index of startBlock's first item so it can be compared with index.
	/// </summary>
	private IEnumerable<BlockReference> RepackBlocks (int index, ushort itemSize, int startBlock, PageFile file)
	{
		IList<BlockReference> result = new List<BlockReference> ();
		int count = blocks.Count;
		byte[] buffer = null;
		int itemsPerBlock = 8176 / itemSize;
		int usedSize = itemsPerBlock * itemSize;
		int position = startBlock * itemsPerBlock;
		for (int block = startBlock; block < count; block++) {
			LocatorRecord record = file.FindRecord (Blocks [block]);
			StorageBlock storage = (StorageBlock)file.ReadNode (record);
			int items = storage.Data.Length / itemSize;
			for (int item = 0; item < items; item++) {
				if (position != index) {
					byte[] itemData = new byte[itemSize];
					Buffer.BlockCopy (storage.Data, item * itemSize, itemData, 0, itemSize);
					buffer = ByteUtil.Concat (buffer, itemData);
					// A full block is zero-padded to 8176: with itemSize 100 that is 8100 bytes of
					// items plus 76 of padding.
					if (buffer.Length == usedSize) {
						byte[] padding = new byte[8176 - usedSize];
						buffer = ByteUtil.Concat (buffer, padding);
						BlockEntry entry = file.AppendBlock (buffer, true);
						file.StoreNode (new LocatorRecord (entry, (ushort)buffer.Length, 2));
						result.Add (entry.Block);
						buffer = null;
					}
				}
				position++;
			}
		}
		// Leftover items form one last block without padding.
		if (buffer != null) {
			BlockEntry rest = file.AppendBlock (buffer, true);
			file.StoreNode (new LocatorRecord (rest, (ushort)buffer.Length, 2));
			result.Add (rest.Block);
		}
		return result;
	}

	public BlockChain ()
	{
		blocks = new List<BlockReference> ();
	}

	private byte version;

	private byte kind;

	private ushort blockCount;

	private uint totalSize;

	private IList<BlockReference> blocks;

	private byte[] payload;

	private StreamEntry2 options;
}
