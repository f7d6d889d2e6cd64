/*
 * Holds the bytes of one stored block, capped at 8176 bytes, along with its descriptor, and writes
 * any change back through a PageFile. Append grows the block in place while the data fits.
 * Otherwise it pads the block to the full size and links it with a new block in a two-entry chain.
 * RemoveItem treats the data as an array of fixed-size items and rewrites the block without one of
 * them. Each write path goes through Update, which stores the new bytes, repoints the file's
 * record and replaces the descriptor, so later calls see the new location.
 */
using System;

internal class StorageBlock : Chunk {
	private const int MaxBlockSize = 8176;

	private byte[] data;
	private byte[] extraData;
	private StreamEntry2 descriptor;

	public StorageBlock(byte[] data, byte[] extraData, StreamEntry2 descriptor) {
		this.data = data;
		this.extraData = extraData;
		this.descriptor = descriptor;
	}

	public byte[] Data {
		get { return data; }
	}

	public int Size {
		get { return Data.Length; }
	}

	public FilterOperator Link {
		get { return FilterOperator.None; }
	}

	public StreamEntry2 Descriptor {
		get { return descriptor; }
		set { descriptor = value; }
	}

	public byte[] ExtraData {
		get { return extraData; }
		set { extraData = value; }
	}

	/// <summary>
	/// Appends the bytes as a new block and finds the record for the current descriptor's stream.
	/// With no node id the record is rebalanced; with one, the node entry is updated. Data and
	/// descriptor are replaced only after the file calls return.
	/// </summary>
	public BlockEntry Update(NodeId nodeId, BlockReference reference, byte[] blockData, PageFile file) {
		if (blockData == null || blockData.Length == 0) {
			throw new ArgumentNullException("blockData", "The data of block cannot be null or empty.");
		}
		if (blockData.Length > MaxBlockSize) {
			throw new InvalidOperationException("The data of block cannot be exceeds 8176 bytes in size");
		}

		BlockEntry entry = file.AppendBlock(blockData, true);
		LocatorRecord record = file.FindRecord(descriptor.Stream);
		if (nodeId == null) {
			// The new locator keeps the revision of the existing record.
			file.RebalanceNodes(record, new LocatorRecord(entry, (ushort)blockData.Length, record.Revision), true);
		} else {
			file.UpdateEntry(nodeId, new LocatorRecord(entry, (ushort)blockData.Length, record.Revision));
		}

		data = blockData;
		descriptor = new StreamEntry2((ushort)blockData.Length, ByteUtil.Combine(entry.Offset, entry.Block), ByteUtil.Combine(blockData), entry.Block);
		return entry;
	}

	public BlockEntry CreateChain(NodeId nodeId, byte[] blockData, PageFile file) {
		if (blockData == null || blockData.Length == 0) {
			throw new ArgumentNullException("blockData", "The data of block cannot be null or empty.");
		}
		if (blockData.Length > MaxBlockSize) {
			throw new InvalidOperationException("The data of block cannot be exceeds 8176 bytes in size");
		}

		BlockEntry entry = file.AppendBlock(blockData, true);
		// The data block is stored with revision 2, not the revision of the existing record.
		LocatorRecord dataRecord = new LocatorRecord(entry, (ushort)blockData.Length, (ushort)2);
		file.StoreNode(dataRecord);

		// The chain lists the current descriptor's stream first and the new block second. Its
		// total size is the descriptor's FirstIndex plus the new byte count.
		BlockChain chain = new BlockChain();
		chain.Kind = 1;
		chain.BlockCount = 2;
		chain.TotalSize = (uint)(descriptor.FirstIndex + blockData.Length);
		chain.Blocks.Add(descriptor.Stream);
		chain.Blocks.Add(entry.Block);

		LocatorRecord record = file.FindRecord(descriptor.Stream);
		BlockEntry chainEntry = file.WriteNode(chain);
		if (nodeId == null) {
			file.StoreNode(new LocatorRecord(chainEntry, (ushort)chain.Size, record.Revision));
		} else {
			file.SetNodeEntry(nodeId, new LocatorRecord(chainEntry, (ushort)chain.Size, record.Revision), true);
		}
		return chainEntry;
	}

	public BlockEntry Append(NodeId nodeId, byte[] blockData, PageFile file) {
		// Example: 8000 existing bytes plus 100 new bytes gives 8100, which fits, so both are
		// merged into one block.
		if (Data.Length + blockData.Length <= MaxBlockSize) {
			byte[] combined = ByteUtil.Combine(Data, blockData);
			return Update(nodeId, null, combined, file);
		}

		// Example: 8000 existing bytes plus 300 new bytes exceeds 8176, so 176 zero bytes pad the
		// current block to the limit. The 300 new bytes then go into the chained block. Because
		// Update runs first, CreateChain reads the descriptor that Update just replaced.
		byte[] padded = ByteUtil.Combine(Data, new byte[MaxBlockSize - Data.Length]);
		Update(nodeId, null, padded, file);
		return CreateChain(nodeId, blockData, file);
	}

	public BlockEntry RemoveItem(int index, ushort itemSize, PageFile file) {
		// Example: 12 bytes with itemSize 4 gives three items. Removing index 1 copies bytes 0 to
		// 3, then bytes 8 to 11 into offset 4, giving 8 bytes.
		int count = Data.Length / itemSize;
		// Removing the only item leaves nothing to store, so null is returned and the file is not
		// touched.
		if (count == 1 && index == 0) {
			return null;
		}

		byte[] remaining = new byte[(count - 1) * itemSize];
		int next = index + 1;
		int sourceOffset = index == 0 ? itemSize : 0;
		Buffer.BlockCopy(Data, sourceOffset, remaining, 0, index * itemSize);
		Buffer.BlockCopy(Data, next * itemSize, remaining, index * itemSize, (count - next) * itemSize);
		// A null node id sends Update down the rebalance path.
		return Update(null, descriptor.Stream, remaining, file);
	}

	public void Save(PageFile file) {
		LocatorRecord record = file.FindRecord(descriptor.Stream);
		// A null extra buffer becomes an empty array, so ShrinkNode always receives a length.
		if (extraData == null) {
			extraData = new byte[0];
		}
		file.ShrinkNode(record, descriptor.FirstIndex, extraData.Length);
	}
}
