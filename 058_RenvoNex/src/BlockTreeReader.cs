/*
 * Reads and edits a heap that is split into page blocks of at most 8176 bytes, kept in a PageFile
 * under one storage reference. A heap can be found through a node id, found through a subnode
 * tree, wrapped from raw bytes, or started empty in memory. Values are addressed by a PropertyTag
 * that pairs an entry number with a block index; the last block stays parsed in currentBlock and
 * takes every append. When it fills up, it is written out, its fill level is recorded in block 0
 * or in the bitmap block that heads its group of 128, and a new block is started. Other blocks are
 * read from storage on every access.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

internal class BlockTreeReader
{
	/// <summary>
	/// Passed to the chunk when blocks are appended; it is null for heaps wrapped from raw bytes or
	/// created empty.
	/// </summary>
	private readonly NodeId nodeId;

	private readonly PageFile pageFile;

	/// <summary>
	/// Storage reference of the chunk that holds the blocks. Each save replaces it with the
	/// reference returned by the write, and while it is null the next write creates a new block in
	/// the page file.
	/// </summary>
	private BlockReference blockRef;

	/// <summary>
	/// Number of blocks in the heap; CreateBlock uses it as the next block index.
	/// </summary>
	private int blockCount;

	/// <summary>
	/// The last block, which takes all appends and is changed in memory until it is saved or
	/// flushed.
	/// </summary>
	private PageBlock currentBlock;

	internal BlockTreeReader(NodeId nid, PageFile reader)
	{
		if (nid.Packed == 0)
		{
			throw new ArgumentException("Node Id can not be zero", "nid");
		}
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		nodeId = nid;
		pageFile = reader;
		// When no entry exists, blockRef stays null before the last block is loaded.
		EntryRecord2 entry = pageFile.FindEntry(nodeId);
		if (entry != null)
		{
			blockRef = entry.Prev;
		}
		currentBlock = LoadLastBlock();
	}

	/// <summary>
	/// Wraps one block's raw bytes as block 0, with no storage reference, so blockCount is fixed at
	/// 1.
	/// </summary>
	internal BlockTreeReader(byte[] blockData, PageFile reader)
	{
		if (blockData == null)
		{
			throw new ArgumentNullException("blockData");
		}
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		nodeId = null;
		blockRef = null;
		pageFile = reader;
		blockCount = 1;
		currentBlock = ParseBlock(blockData, blockRef, 0);
	}

	internal BlockTreeReader(BlockReference parent, NodeId nidSub, PageFile reader)
	{
		if (nidSub.Packed == 0)
		{
			throw new ArgumentException("Node Id can not be zero", "nidSub");
		}
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		nodeId = nidSub;
		pageFile = reader;
		// Searches the parent's subnode tree for the block reference that belongs to nidSub.
		blockRef = FindSubnodeBlock(parent, nidSub);
		currentBlock = LoadLastBlock();
	}

	/// <summary>
	/// Starts a new heap held only in memory; CreateHeaderBlock raises blockCount from 0 to 1, and
	/// a context kind gets its tree header as entry 1 of block 0.
	/// </summary>
	internal BlockTreeReader(NodeKind2 kind, PageFile reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		nodeId = null;
		blockRef = null;
		pageFile = reader;
		blockCount = 0;
		currentBlock = CreateHeaderBlock(kind);
		switch (kind)
		{
		case NodeKind2.TableContext:
			AddTableContextHeader();
			break;
		case NodeKind2.PropertyContext:
			AddPropertyContextHeader();
			break;
		}
	}

	internal byte[] ReadValue(PropertyTag hid)
	{
		// The tag's PropertyType is used as the block index, so a value in the current block is
		// served from memory and any other block is parsed again from storage.
		if (currentBlock.BlockId == hid.PropertyType)
		{
			return currentBlock.Entries[hid];
		}
		PageBlock block = LoadBlock(hid.PropertyType);
		return block?.Entries[hid];
	}

	internal PropertyTag AppendValue(byte[] data)
	{
		// HasSpace also reserves the 2 bytes of the entry's new offset slot.
		if (!currentBlock.HasSpace(data.Length))
		{
			// The full block is saved before it is marked, so when it is its own map block (0, 8,
			// 136…) the copy MarkBlockFull reloads reflects the entries just written.
			SaveBlock(currentBlock, true);
			MarkBlockFull(currentBlock);
			currentBlock = CreateBlock();
		}
		return currentBlock.AddEntry(data);
	}

	internal bool TryUpdateValue(PropertyTag hid, byte[] value)
	{
		// In the current block the change stays in memory until a later save or flush; any other
		// block is rewritten padded at once. False means the new value would push the block past
		// its size limit, and nothing is changed.
		if (currentBlock.BlockId == hid.PropertyType)
		{
			if (currentBlock.CanFit(hid, value.Length))
			{
				currentBlock.SetEntry(hid, value);
				return true;
			}
			return false;
		}
		PageBlock block = LoadBlock(hid.PropertyType);
		if (block.CanFit(hid, value.Length))
		{
			block.SetEntry(hid, value);
			SaveBlock(block, true);
			return true;
		}
		return false;
	}

	internal BlockEntry FlushBlock()
	{
		// Unpadded, so the output only gets the alignment byte it needs, not a fill to full page
		// size.
		byte[] data = currentBlock.Serialize(false);
		return WriteBlock(currentBlock.NodeAddress, data);
	}

	internal PropertyTag GetLeafKey()
	{
		// With a single in-memory block, block 0's header is already at hand; otherwise block 0 is
		// read from storage.
		if (currentBlock.BlockId == 0 && blockCount == 1)
		{
			return ((IStreamProvider)currentBlock.Node).UserRoot;
		}
		PageBlock block = LoadBlock(0);
		return ((IStreamProvider)block.Node).UserRoot;
	}

	private PageBlock CreateBlock()
	{
		int blockIndex = blockCount;
		Node header;
		// The first block of each group of 128 from index 8 on (8, 136, 264…) gets a bitmap
		// header; for indexes below 8, C#'s remainder is negative, so it is never 0.
		if ((blockIndex - 8) % 128 == 0)
		{
			// 66 is the table offset of an empty bitmap block: the 2-byte offset field plus 64
			// bytes of packed slots.
			SlotTable bitmap = new SlotTable(66);
			for (int i = 0; i < bitmap.Slots.Length; i++)
			{
				bitmap.Slots[i] = RangeIndex.Empty;
			}
			header = bitmap;
		}
		else
		{
			header = new EmptyNode(2);
		}
		UIntTable offsets = new UIntTable(0, 0);
		// Entry 1 will begin right after the header, so slot 0 of the offset table holds the
		// header size.
		offsets.Table[0] = (uint)header.Size;
		blockCount++;
		return new PageBlock(null, (ushort)blockIndex, header, offsets, new Dictionary<PropertyTag, byte[]>());
	}

	private PageBlock CreateHeaderBlock(NodeKind2 kind)
	{
		// 12 is the serialized size of the block 0 header: offset field, signature byte, kind
		// byte, 4-byte root and 4 bytes of fill levels.
		ushort tableOffset = 12;
		PropertyTag root = ((kind != NodeKind2.TableContext) ? new PropertyTag(1, 0) : new PropertyTag(2, 0));
		IStreamProvider header = new IStreamProvider(root.RawValue, kind, tableOffset);
		UIntTable offsets = new UIntTable(0, 0);
		offsets.Table[0] = (uint)header.Size;
		blockCount++;
		return new PageBlock(null, 0, header, offsets, new Dictionary<PropertyTag, byte[]>());
	}

	private BlockEntry SaveBlock(PageBlock block, bool pad)
	{
		byte[] data = block.Serialize(pad);
		BlockEntry written = WriteBlock(block.NodeAddress, data);
		blockRef = written.Block;
		// Saving the last block reloads it from storage, which also recounts blockCount.
		if (block.BlockId == blockCount - 1)
		{
			currentBlock = LoadLastBlock();
		}
		return written;
	}

	private BlockEntry WriteBlock(BlockReference address, byte[] data)
	{
		// Once the heap has storage, blocks are added to its chunk. Otherwise the data becomes a
		// new page-file block with its own locator record.
		if (blockRef != null)
		{
			Chunk chunk = ReadChunk(blockRef);
			return AppendToChunk(chunk, address, data);
		}
		BlockEntry entry = pageFile.AppendBlock(data, true);
		LocatorRecord record = new LocatorRecord(entry, (ushort)data.Length, 2);
		pageFile.StoreNode(record);
		return entry;
	}

	private BlockEntry AppendToChunk(Chunk chunk, BlockReference address, byte[] data)
	{
		if (address == null)
		{
			return chunk.Append(nodeId, data, pageFile);
		}
		return chunk.Append(nodeId, address, data, pageFile);
	}

	private void MarkBlockFull(PageBlock block)
	{
		ushort mapIndex = 0;
		// Blocks 0–7 have their fill levels in block 0's header; later blocks are tracked by the
		// bitmap block that heads their group of 128. For example, block 140 gives group
		// (140-8)/128 = 1, map block 136 and slot 4.
		if (block.BlockId >= 8)
		{
			int group = (block.BlockId - 8) / 128;
			mapIndex = (ushort)(8 + 128 * group);
		}
		PageBlock mapBlock = LoadBlock(mapIndex);
		if (mapIndex != 0)
		{
			SlotTable bitmap = (SlotTable)mapBlock.Node;
			bitmap.Slots[block.BlockId - mapIndex] = RangeIndex.Full;
			mapBlock.Node = bitmap;
		}
		else
		{
			IStreamProvider header = (IStreamProvider)mapBlock.Node;
			header.FillLevels[block.BlockId - mapIndex] = RangeIndex.Full;
			mapBlock.Node = header;
		}
		SaveBlock(mapBlock, true);
	}

	private PageBlock LoadLastBlock()
	{
		// If CountBlocks returns 0, the index passed on is -1.
		Chunk chunk = ReadChunk(blockRef);
		blockCount = CountBlocks(chunk);
		int lastIndex = blockCount - 1;
		return LoadBlock(chunk, lastIndex);
	}

	private PageBlock LoadBlock(int blockIndex)
	{
		Chunk chunk = ReadChunk(blockRef);
		return LoadBlock(chunk, blockIndex);
	}

	private PageBlock LoadBlock(Chunk chunk, int blockIndex)
	{
		BlockReference reference = GetBlockReference(chunk, blockIndex);
		byte[] data = ReadBlockData(chunk, reference);
		return ParseBlock(data, reference, blockIndex);
	}

	private PageBlock ParseBlock(byte[] data, BlockReference reference, int blockIndex)
	{
		Dictionary<PropertyTag, byte[]> entries = new Dictionary<PropertyTag, byte[]>();
		Node header = ParseHeader(data, blockIndex);
		UIntTable offsets = ParseOffsetTable(data, header.TableOffset);
		for (ushort index = 1; index <= offsets.Count; index++)
		{
			PropertyTag hid = new PropertyTag(index, (ushort)blockIndex);
			byte[] value = ReadEntry(data, hid, offsets);
			entries.Add(hid, value);
		}
		return new PageBlock(reference, (ushort)blockIndex, header, offsets, entries);
	}

	private ushort CountBlocks(Chunk chunk)
	{
		// A single data block counts as 1, and a chain reports its own count. A writer chunk adds
		// up the counts of the chains it lists, which costs one read per chain.
		if (chunk is StorageBlock)
		{
			return 1;
		}
		if (chunk is BlockChain)
		{
			BlockChain chain = (BlockChain)chunk;
			return chain.BlockCount;
		}
		if (chunk is BlockChainWriter)
		{
			int count = 0;
			foreach (BlockReference item in ((BlockChainWriter)chunk).Entries)
			{
				BlockChain chain = (BlockChain)ReadChunk(item);
				count += chain.BlockCount;
			}
			return (ushort)count;
		}
		return 0;
	}

	private BlockReference GetBlockReference(Chunk chunk, int blockIndex)
	{
		// A single-block chunk has only index 0, and its block is the chunk at blockRef itself.
		if (chunk.Kind == FilterOperator.Data && blockIndex != 0)
		{
			throw new ArgumentOutOfRangeException(blockIndex.ToString(CultureInfo.InvariantCulture), "Index out of range. This is a single-block configuration");
		}
		switch (chunk.Kind)
		{
		case FilterOperator.Data:
			return blockRef;
		case FilterOperator.Extended:
		{
			BlockChain chain = chunk as BlockChain;
			if (chain == null)
			{
				return null;
			}
			return chain.Blocks[blockIndex];
		}
		case FilterOperator.DoubleExtended:
		{
			BlockChainWriter writer = chunk as BlockChainWriter;
			if (writer == null)
			{
				return null;
			}
			// Walks the chains in order, subtracting each chain's length. For example, with chains
			// of 3 and 5 blocks, index 4 skips the first chain and gives Blocks[1] of the second.
			// It returns null when the index goes past the last chain.
			int remaining = blockIndex;
			foreach (BlockReference item in writer.Entries)
			{
				BlockChain chain = ReadChunk(item) as BlockChain;
				if (chain == null)
				{
					continue;
				}
				if (remaining < chain.Blocks.Count)
				{
					return chain.Blocks[remaining];
				}
				remaining -= chain.Blocks.Count;
			}
			return null;
		}
		default:
			return null;
		}
	}

	private byte[] ReadBlockData(Chunk chunk, BlockReference reference)
	{
		if (reference == null)
		{
			return null;
		}
		StorageBlock block;
		switch (chunk.Kind)
		{
		// A single-block chunk already holds the data; for chains, the block reference is read as
		// its own chunk.
		case FilterOperator.Data:
			block = chunk as StorageBlock;
			if (block != null)
			{
				return block.Data;
			}
			return null;
		case FilterOperator.Extended:
		case FilterOperator.DoubleExtended:
			block = ReadChunk(reference) as StorageBlock;
			if (block == null)
			{
				return null;
			}
			return block.Data;
		default:
			return null;
		}
	}

	private Node ParseHeader(byte[] data, int blockIndex)
	{
		if (blockIndex == 0)
		{
			// Block 0 layout: table offset in bytes 0–1, client kind in byte 3, user root in bytes
			// 4–7 and packed fill levels in bytes 8–11.
			IStreamProvider header = new IStreamProvider(BitConverter.ToUInt32(data, 4), (NodeKind2)data[3], BitConverter.ToUInt16(data, 0));
			uint levels = BitConverter.ToUInt32(data, 8);
			for (int i = 0; i < header.FillLevels.Length; i++)
			{
				// Fill levels take one nibble each, low nibble first, matching Serialize; for
				// example, a first byte of 0x21 gives level 1 for block 0 and level 2 for block 1.
				header.FillLevels[i] = (RangeIndex)(levels & 0xF);
				levels >>= 4;
			}
			return header;
		}
		if ((blockIndex - 8) % 128 == 0)
		{
			SlotTable bitmap = new SlotTable(BitConverter.ToUInt16(data, 0));
			byte[] array = new byte[64];
			// The 64 bytes after the offset field hold 128 slot nibbles, two per byte, low nibble
			// first.
			Buffer.BlockCopy(data, 2, array, 0, array.Length);
			int num = 0;
			int num2 = 0;
			while (num < array.Length)
			{
				bitmap.Slots[num2] = (RangeIndex)(array[num] & 0xF);
				array[num] = (byte)(array[num] >> 4);
				num2++;
				bitmap.Slots[num2] = (RangeIndex)(array[num] & 0xF);
				array[num] = (byte)(array[num] >> 4);
				num2++;
				num++;
			}
			return bitmap;
		}
		return new EmptyNode(BitConverter.ToUInt16(data, 0));
	}

	private UIntTable ParseOffsetTable(byte[] data, ushort tableOffset)
	{
		// The check makes sure the offset table's two leading 16-bit fields fit in the data.
		if (tableOffset > data.Length - 4)
		{
			throw new InvalidDataException("Heap page offset table lies outside the page data.");
		}
		byte[] array = new byte[data.Length - tableOffset];
		Buffer.BlockCopy(data, tableOffset, array, 0, array.Length);
		// Serialize writes the entry count and then the capacity, so the count is read at byte 0
		// and the capacity at byte 2.
		UIntTable offsets = new UIntTable(BitConverter.ToUInt16(array, 2), BitConverter.ToUInt16(array, 0));
		for (int i = 0; i < offsets.Table.Length; i++)
		{
			offsets.Table[i] = BitConverter.ToUInt16(array, 4 + i * 2);
		}
		return offsets;
	}

	private uint GetEntryOffset(PropertyTag hid, UIntTable offsets)
	{
		// Table[n-1] is where entry n starts and Table[n] is where it ends. For example, with [12,
		// 20, 28], entry 2 starts at 20 and has 8 bytes.
		return offsets.Table[hid.PropertyId - 1];
	}

	private uint GetEntrySize(PropertyTag hid, UIntTable offsets)
	{
		uint end = offsets.Table[(int)hid.PropertyId];
		return end - offsets.Table[hid.PropertyId - 1];
	}

	private byte[] ReadEntry(byte[] data, PropertyTag hid, UIntTable offsets)
	{
		if (hid.PropertyId == 0)
		{
			return null;
		}
		// Entry n needs Table[n] as its end, so n must be below the table length.
		if (hid.PropertyId >= offsets.Table.Length)
		{
			throw new InvalidDataException("Heap entry index is out of range.");
		}
		uint num = GetEntryOffset(hid, offsets);
		uint num2 = GetEntrySize(hid, offsets);
		// The size is checked against data.Length - num only after num is known to fit, so the sum
		// cannot overflow.
		if (num > data.Length || num2 > data.Length - num)
		{
			throw new InvalidDataException("Heap entry lies outside the page data.");
		}
		byte[] array = new byte[num2];
		Buffer.BlockCopy(data, (int)num, array, 0, array.Length);
		return array;
	}

	private Chunk ReadChunk(BlockReference reference)
	{
		LocatorRecord record = pageFile.FindRecord(reference);
		return pageFile.ReadNode(record);
	}

	private BlockReference FindSubnodeBlock(BlockReference root, NodeId nid)
	{
		// A depth-first search that returns the first leaf item whose start id matches. Chunks of
		// any other kind end that branch with null.
		Chunk chunk = ReadChunk(root);
		if (chunk.Kind == FilterOperator.SubnodeLeaf)
		{
			EntryTable table = (EntryTable)chunk;
			foreach (StreamSet item in table.Items)
			{
				if (item.Start.Packed == nid.Packed)
				{
					return item.Fat;
				}
			}
			return null;
		}
		if (chunk.Kind != FilterOperator.SubnodeIntermediate)
		{
			return null;
		}
		Collection2 collection = (Collection2)chunk;
		foreach (SectionPair item in collection.Entries)
		{
			BlockReference found = FindSubnodeBlock(item.Sequence, nid);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	private void AddPropertyContextHeader()
	{
		PropertyTag root = new PropertyTag(2, 0);
		// Appended to the new empty block 0, so it becomes entry 1.
		byte[] header = BuildTreeHeader(NodeKind2.BTreeOnHeap, 2, 6, 0, root);
		AppendValue(header);
	}

	private void AddTableContextHeader()
	{
		PropertyTag root = new PropertyTag(96u);
		byte[] header = BuildTreeHeader(NodeKind2.BTreeOnHeap, 4, 4, 0, root);
		AppendValue(header);
	}

	private byte[] BuildTreeHeader(NodeKind2 type, byte keySize, byte entrySize, byte levels, PropertyTag root)
	{
		// Eight bytes: type, key size, entry size and level count, then the root tag's raw value
		// in BitConverter byte order.
		byte[] array = new byte[8];
		array[0] = (byte)type;
		array[1] = keySize;
		array[2] = entrySize;
		array[3] = levels;
		Buffer.BlockCopy(BitConverter.GetBytes(root.RawValue), 0, array, 4, 4);
		return array;
	}

	private class PageBlock
	{
		/// <summary>
		/// Page size limit that all free-space and fit checks, and the fill to full size, are
		/// measured against.
		/// </summary>
		private const int MaxSize = 8176;

		private readonly ushort blockId;

		private Node node;

		private UIntTable offsets;

		/// <summary>
		/// MaxSize minus the header, entry bytes, 4-byte count/capacity fields and 2 bytes per
		/// offset slot.
		/// </summary>
		private int freeSpace;

		private BlockReference address;

		private readonly Dictionary<PropertyTag, byte[]> entries = new Dictionary<PropertyTag, byte[]>();

		public PageBlock(BlockReference address, ushort blockId, Node node, UIntTable offsets, Dictionary<PropertyTag, byte[]> entries)
		{
			this.node = node;
			this.offsets = offsets;
			this.entries = entries;
			this.blockId = blockId;
			this.address = address;
			UpdateFreeSpace();
		}

		public ushort BlockId
		{
			get
			{
				return blockId;
			}
		}

		public Node Node
		{
			get
			{
				return node;
			}
			set
			{
				node = value;
			}
		}

		public UIntTable OffsetTable
		{
			get
			{
				return offsets;
			}
			set
			{
				offsets = value;
			}
		}

		public Dictionary<PropertyTag, byte[]> Entries
		{
			get
			{
				return entries;
			}
		}

		public BlockReference NodeAddress
		{
			get
			{
				return address;
			}
		}

		public PropertyTag AddEntry(byte[] data)
		{
			// Entry numbers are 1-based and contiguous, so the next number is the entry count plus
			// one.
			PropertyTag hid = new PropertyTag((ushort)(Entries.Count + 1), blockId);
			Entries.Add(hid, data);
			offsets.Grow();
			// Each slot holds the running end offset. For example, with [12], an 8-byte entry
			// gives [12, 20], and the offset table then starts at 20.
			offsets.Table[(int)offsets.Count] = offsets.Table[offsets.Count - 1] + (uint)data.Length;
			node.TableOffset = (ushort)offsets.Table[(int)offsets.Count];
			UpdateFreeSpace();
			return hid;
		}

		public void SetEntry(PropertyTag hid, byte[] value)
		{
			// Every offset after the changed entry moves, so the whole table is rebuilt from the
			// header size. Every number from 1 to Count must be present, or the lookup throws.
			Entries[hid] = value;
			ushort offset = (ushort)node.Size;
			offsets.Table[0] = offset;
			for (ushort index = 1; index <= offsets.Count; index++)
			{
				offset += (ushort)entries[new PropertyTag(index, blockId)].Length;
				offsets.Table[(int)index] = offset;
			}
			node.TableOffset = offset;
			UpdateFreeSpace();
		}

		public bool CanFit(PropertyTag hid, int size)
		{
			// Swaps the entry's old length for the new one in the used size; the tag must already
			// exist in the block.
			int used = GetUsedSize() - entries[hid].Length + size;
			return MaxSize - used >= 0;
		}

		public bool HasSpace(int size)
		{
			return freeSpace >= size + 2;
		}

		public byte[] Serialize(bool pad)
		{
			byte[] result;
			bool needsAlignmentByte = false;
			bool fillToEnd = false;
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				// An unpadded block only moves an odd table offset to an even one by writing one
				// zero byte. A padded block also fills up to MaxSize.
				if (!pad)
				{
					if (node.TableOffset % 2 != 0)
					{
						node.TableOffset = (ushort)(GetLastOffset() + 1);
						needsAlignmentByte = true;
					}
				}
				else if (freeSpace >= 2)
				{
					if (GetLastOffset() % 2 == 0)
					{
						fillToEnd = true;
					}
					else
					{
						node.TableOffset = (ushort)(GetLastOffset() + 1);
						freeSpace--;
						needsAlignmentByte = true;
						fillToEnd = true;
					}
				}
				else if (freeSpace != 1)
				{
					// When freeSpace is 0, the block is still filled to MaxSize after the offset
					// table.
					fillToEnd = true;
				}
				else
				{
					// With exactly 1 byte free, that byte is written later as the padding before
					// the table, which moves the table to the odd last offset plus one and brings
					// the block to MaxSize.
					node.TableOffset = (ushort)(GetLastOffset() + 1);
				}
				writer.Write(node.TableOffset);
				if (node is IStreamProvider)
				{
					IStreamProvider header = (IStreamProvider)node;
					writer.Write(header.Signature);
					writer.Write((byte)header.ClientSignature);
					writer.Write(header.UserRoot.RawValue);
					byte[] levels = new byte[4];
					int level = 0;
					for (int i = 0; i < levels.Length; i++)
					{
						// The odd-numbered level goes in the high nibble and the even one in the
						// low nibble, the reverse of ParseHeader's reading.
						levels[i] |= (byte)header.FillLevels[level + 1];
						levels[i] = (byte)(levels[i] << 4);
						level++;
						levels[i] |= (byte)header.FillLevels[level - 1];
						level++;
					}
					writer.Write(levels);
				}
				if (node is SlotTable)
				{
					SlotTable bitmap = (SlotTable)node;
					byte[] slots = new byte[64];
					int slot = 0;
					for (int i = 0; i < slots.Length; i++)
					{
						slots[i] |= (byte)bitmap.Slots[slot + 1];
						slots[i] = (byte)(slots[i] << 4);
						slot++;
						slots[i] |= (byte)bitmap.Slots[slot - 1];
						slot++;
					}
					writer.Write(slots);
				}
				// Entries are written in number order, so their positions match the running
				// offsets in the table.
				for (ushort index = 1; index <= entries.Count; index++)
				{
					PropertyTag hid = new PropertyTag(index, blockId);
					writer.Write(entries[hid]);
				}
				if (needsAlignmentByte)
				{
					writer.Write((byte)0);
				}
				if (pad && !fillToEnd)
				{
					writer.Write(new byte[freeSpace]);
				}
				writer.Write(offsets.Count);
				writer.Write(offsets.Capacity);
				uint[] table = offsets.Table;
				for (int i = 0; i < table.Length; i++)
				{
					writer.Write((ushort)table[i]);
				}
				if (fillToEnd)
				{
					// The zeros go after the offset table, bringing the serialized block to
					// exactly MaxSize bytes.
					freeSpace = MaxSize - (int)writer.BaseStream.Length;
					writer.Write(new byte[freeSpace]);
				}
				writer.Flush();
				result = stream.ToArray();
			}
			return result;
		}

		private void UpdateFreeSpace()
		{
			freeSpace = MaxSize - GetUsedSize();
		}

		private int GetUsedSize()
		{
			int size = node.Size;
			foreach (byte[] value in Entries.Values)
			{
				size += value.Length;
			}
			// 4 bytes for the count and capacity fields, plus 2 bytes per offset slot as written
			// by Serialize.
			size += 4 + offsets.Table.Length * 2;
			return size;
		}

		private uint GetLastOffset()
		{
			return offsets.Table[offsets.Table.Length - 1];
		}
	}
}
