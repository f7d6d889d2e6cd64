/*
 * Stores and edits records in a paged binary file through one reader/writer pair on a single
 * stream. The file is split into 253952-byte regions starting at 17408. Each region begins with an
 * allocation bitmap, and BlockAllocator scans these bitmaps to place new data, appending a region
 * when nothing fits. Two PageIndex trees of 512-byte pages locate the data: one is keyed by block
 * address and holds locator records (offset, size, revision), the other is keyed by packed node id
 * and holds entry records. Every tree change writes fresh copies of the pages on the changed path.
 * CommitPending then frees the replaced pages and stores the new root in the header. A typical
 * write allocates space, writes the block with its trailer, advances the header sequence, inserts
 * into an index and commits.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Owns the reader and writer. Closing them through Dispose closes the underlying stream too,
/// because both are built without leaveOpen.
/// </summary>
internal class PageFile : System.IDisposable
{
	/// <summary>
	/// Tree keyed by block address; its leaves hold LocatorRecord items (offset, stored size,
	/// revision).
	/// </summary>
	private PageFile.PageIndex _blockIndex;
	/// <summary>
	/// Tree keyed by packed node id; its leaves hold EntryRecord2 items that point at a data block
	/// and an optional subnode block.
	/// </summary>
	private PageFile.PageIndex _nodeIndex;
	private PageFile.BlockAllocator _allocator;
	private System.IO.BinaryReader _reader;
	private System.IO.BinaryWriter _writer;
	private FileHeader _header;
	/// <summary>
	/// Index of the allocation region where the last successful allocation happened. Allocate
	/// starts its scan here, so regions before it are not searched again. It is shared by every
	/// BlockAllocator made for this file.
	/// </summary>
	private long _pageCursor;

	/// <summary>
	/// Builds a new, empty file on the stream. It writes the header, the fixed pages of the first
	/// region and zero fill up to offset 271360. It then reads the header back and creates both
	/// index trees. The stream must be writable: the padding loop uses _writer unconditionally.
	/// </summary>
	public PageFile(System.IO.Stream stream, EncryptionMode format)
	{
		if (stream == null)
		{
			throw new System.ArgumentNullException("stream");
		}
		if (!stream.CanRead)
		{
			throw new System.InvalidOperationException("The stream can not be read.");
		}
		this._reader = new System.IO.BinaryReader(stream);
		if (stream.CanWrite)
		{
			this._writer = new System.IO.BinaryWriter(stream);
		}
		this._pageCursor = 0L;
		// Header first, then two 512-byte map pages right after it. The later pages are placed at
		// fixed offsets, so this order must not change.
		this.WriteHeader(format);
		this.WriteMapPage(ElementFlags.FreeMap, format);
		this.WriteMapPage(ElementFlags.FreePageMap, format);
		// Zero-pads up to 16896 so that the density page starts at a fixed offset whatever the
		// header size is.
		while (this._writer.BaseStream.Position != 16896L)
		{
			this._writer.Write((byte)0);
		}
		// The density page and the two map pages are 512 bytes each. The allocation bitmap
		// therefore lands at 17408, the start of region 0 that the allocator assumes, and the page
		// map lands at 17920.
		this.WriteDensityList(format);
		this.WriteMapPage(ElementFlags.AllocationMap, format);
		this.WriteMapPage(ElementFlags.PageMap, format);
		// 15808 sixteen-byte decimals are 252928 zero bytes. Added to 18432 this reaches 271360 =
		// 17408 + 253952, the end offset WriteRoot records for the first region.
		for (int i = 0; i < 15808; i++)
		{
			this._writer.Write(new decimal(0));
		}
		// The checksums must be correct before ReadHeader, which rejects the header when
		// VerifyChecksum fails.
		this.UpdateHeaderChecksums();
		stream.Seek(0L, System.IO.SeekOrigin.Begin);
		// _header must be loaded before the allocator and the trees are created, since both read
		// offsets, counters and the format from it.
		this._header = this.ReadHeader();
		this._allocator = new PageFile.BlockAllocator(this);
		this._blockIndex = new PageFile.PageIndex(this, ElementFlags.BlockTree);
		this._nodeIndex = new PageFile.PageIndex(this, ElementFlags.NodeTree);
		// CreateEmptyTree has written the two root entries into the header, so the checksums are
		// recomputed over the changed bytes.
		this.UpdateHeaderChecksums();
	}

	/// <summary>
	/// Opens an existing file. If any step fails, the reader, writer and stream are closed and the
	/// exception is rethrown, so a failed open does not leave the stream open.
	/// </summary>
	public PageFile(System.IO.Stream stream)
	{
		try
		{
			this.Open(stream);
		}
		catch
		{
			if (this._reader != null)
			{
				this._reader.Close();
			}
			if (this._writer != null)
			{
				this._writer.Close();
			}
			if (stream != null)
			{
				stream.Close();
			}
			this._reader = null;
			this._writer = null;
			throw;
		}
	}

	internal EncryptionMode FileFormat()
	{
		return this._header.CurrentFormat();
	}

	internal OnOff Encryption()
	{
		return this._header.Compression();
	}

	public void Close()
	{
		this.Dispose();
	}

	/// <summary>
	/// Seeks to the block and picks a reader. When the locator's block reference has HasFlag false,
	/// the block is read as raw data. Otherwise the first two bytes (type, level) choose the
	/// reader: 1/1 reads a block chain, 1/2 a double chain, 2/0 an entry table and 2/1 a
	/// collection. Any other pair gives null. Each reader seeks to the offset again, so these two
	/// bytes are read twice.
	/// </summary>
	public Chunk ReadNode(LocatorRecord record)
	{
		this._reader.BaseStream.Seek(record.Locator().Offset(), System.IO.SeekOrigin.Begin);
		if (!record.Locator().Block().HasFlag())
		{
			return this.ReadDataBlock(record);
		}
		byte blockType = this._reader.ReadByte();
		byte level = this._reader.ReadByte();
		if (blockType == 1)
		{
			if (level == 1)
			{
				return this.ReadBlockChain(record);
			}
			if (level == 2)
			{
				return this.ReadDoubleChain(record);
			}
			return null;
		}
		if (blockType == 2)
		{
			if (level == 0)
			{
				return this.ReadEntryTable(record);
			}
			if (level == 1)
			{
				return this.ReadCollection(record);
			}
		}
		return null;
	}

	public IEnumerable<EntryRecord2> FindEntries(NodeId parent, ExtendedCodeKind kind)
	{
		// Walks every leaf of the node tree; see SearchPage for the matching rules.
		return this._nodeIndex.SearchEntries(parent, kind);
	}

	public EntryRecord2 FindEntry(NodeId id)
	{
		// Returns null when no entry has this id, because of the `as` cast.
		return this._nodeIndex.FindItem((ulong)id.Packed()) as EntryRecord2;
	}

	public LocatorRecord FindRecord(BlockReference reference)
	{
		// Returns null when the block index has no record for the address.
		return this._blockIndex.FindItem(reference.Address()) as LocatorRecord;
	}

	public void Dispose()
	{
		this.Dispose(true);
		System.GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Serializes a chunk, registers it where needed and returns its location. Raw data goes
	/// through AppendBlock. For the other handled kinds the body size is padded so that body +
	/// padding + 16-byte trailer is a multiple of 64. The two type/level bytes are written first so
	/// that ReadNode can dispatch on them.
	/// </summary>
	internal BlockEntry WriteNode(Chunk chunk)
	{
		BlockEntry entry = null;
		int size = 0;
		int padding = 0;
		uint crc = 0u;
		long offset = 0L;
		switch (chunk.Kind())
		{
		case FilterOperator.Data:
			return this.AppendBlock(((StorageBlock)chunk).Data(), true);
		case FilterOperator.Extended:
		{
			BlockChain chain = (BlockChain)chunk;
			size = chain.Size();
			padding = PageFile.GetPadding(size);
			// Example: a 40-byte body gets GetPadding(40) = 8, so 64 bytes are requested.
			offset = this._allocator.AllocateBlock(size + padding + 16);
			this._writer.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
			this._writer.Write((byte)1);
			this._writer.Write((byte)1);
			this._writer.Write(chain.BlockCount());
			this._writer.Write(chain.TotalSize());
			foreach (BlockReference block in chain.Blocks())
			{
				this._writer.Write(block.Address());
			}
			// Steps back over the body just written and reads it again for the CRC. This only
			// works when the bytes written equal size exactly.
			this._reader.BaseStream.Seek((long)(-size), System.IO.SeekOrigin.Current);
			crc = ByteUtil.ComputeCrc(this._reader.ReadBytes(size));
			// The block id is the header sequence plus 2. AdvanceSequence later moves the sequence
			// on by 4.
			entry = new BlockEntry(this._header.Sequence() + 2ul, offset, this._header.CurrentFormat());
			break;
		}
		case FilterOperator.DoubleExtended:
		{
			BlockChainWriter chain = (BlockChainWriter)chunk;
			size = chain.ComputedSize();
			padding = PageFile.GetPadding(size);
			offset = this._allocator.AllocateBlock(size + padding + 16);
			this._writer.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
			this._writer.Write((byte)1);
			this._writer.Write((byte)2);
			this._writer.Write(chain.Sequence());
			this._writer.Write(chain.Length());
			foreach (BlockReference block in chain.Entries())
			{
				this._writer.Write(block.Address());
			}
			this._reader.BaseStream.Seek((long)(-size), System.IO.SeekOrigin.Current);
			crc = ByteUtil.ComputeCrc(this._reader.ReadBytes(size));
			entry = new BlockEntry(this._header.Sequence() + 2ul, offset, this._header.CurrentFormat());
			break;
		}
		case FilterOperator.SubnodeLeaf:
		{
			EntryTable table = (EntryTable)chunk;
			size = table.Size();
			padding = PageFile.GetPadding(size);
			offset = this._allocator.AllocateBlock(size + padding + 16);
			this._writer.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
			this._writer.Write((byte)2);
			this._writer.Write((byte)0);
			this._writer.Write((ushort)table.Items().Count);
			this._writer.Write(0);
			foreach (StreamSet item in table.Items())
			{
				this._writer.Write((ulong)item.Start().Packed());
				this._writer.Write(item.Fat().RawValue());
				this._writer.Write(item.MiniFat().RawValue());
			}
			this._reader.BaseStream.Seek((long)(-size), System.IO.SeekOrigin.Current);
			crc = ByteUtil.ComputeCrc(this._reader.ReadBytes(size));
			entry = new BlockEntry(this._header.Sequence() + 2ul, offset, this._header.CurrentFormat());
			break;
		}
		// Intermediate subnode pages are not written by this method.
		case FilterOperator.SubnodeIntermediate:
			return null;
		}
		// Reached only for kinds no case above handles. size is still 0 there, so nothing is
		// written and null is returned.
		if (entry == null)
		{
			this._writer.Seek(-size, System.IO.SeekOrigin.Current);
			this._writer.Write(new byte[size]);
			this._writer.Flush();
			return entry;
		}
		this._writer.Write(new byte[padding]);
		// The trailer records the data size, a signature derived from offset and block, the body
		// CRC and the block. It is stored on the chunk and then written after the padding.
		chunk.Trailer(new StreamEntry2((ushort)chunk.DataSize(), ByteUtil.ComputeSignature(entry.Offset(), entry.Block()), crc, entry.Block()));
		this._writer.Write(chunk.Trailer().FirstIndex());
		this._writer.Write(chunk.Trailer().SecondIndex());
		this._writer.Write(chunk.Trailer().Size());
		this.WriteOffset(chunk.Trailer().Stream().Address());
		this.AdvanceSequence();
		// Only entry tables are added to the block index here, with revision 2. Chain blocks are
		// written but left for the caller to register.
		if (chunk.Kind() == FilterOperator.SubnodeLeaf)
		{
			this.StoreNode(new LocatorRecord(entry, (ushort)size, (ushort)2));
		}
		this._writer.Flush();
		return entry;
	}

	/// <summary>
	/// Writes a data block at the entry's offset: the encoded bytes, zero padding, then the
	/// trailer. Encoding changes the caller's array in place, and the CRC is taken after encoding,
	/// so it covers the stored bytes. Cyclic encoding is keyed by the low 32 bits of the block
	/// address.
	/// </summary>
	internal void WriteBlock(byte[] data, BlockEntry entry, bool encode)
	{
		BlockReference block = entry.Block();
		long offset = entry.Offset();
		this._writer.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
		if (encode)
		{
			CryptFormat format = this._header.CryptFormat();
			if (format == CryptFormat.Permute)
			{
				ByteUtil.Permute(data, true);
			}
			else if (format == CryptFormat.Cyclic)
			{
				ByteUtil.Cyclic(data, (uint)(block.Address() & 4294967295uL));
			}
		}
		uint crc = ByteUtil.ComputeCrc(data);
		this._writer.Write(data);
		// Padding brings data + trailer to a multiple of 64. The trailer is 16 bytes in Unicode
		// and 12 otherwise, hence the length minus 4. Example: 100 data bytes need 12 bytes of
		// padding in Unicode (116 → 128) and 16 otherwise (112 → 128).
		this._writer.Write(new byte[PageFile.GetPadding((this._header.CurrentFormat() == EncryptionMode.Unicode) ? data.Length : (data.Length - 4))]);
		this._writer.Write((ushort)data.Length);
		this._writer.Write(ByteUtil.ComputeSignature(offset, block));
		// The field order must mirror ReadBlockTrailer: block address before CRC in non-Unicode,
		// CRC before address in Unicode.
		if (this._header.CurrentFormat() != EncryptionMode.Unicode)
		{
			this.WriteOffset(block.Address());
			this._writer.Write(crc);
		}
		else
		{
			this._writer.Write(crc);
			this.WriteOffset(block.Address());
		}
		this._writer.Flush();
	}

	/// <summary>
	/// Allocates space, writes the block under the current header sequence, and only then advances
	/// the sequence by 4. WriteBlockAt reads the sequence before the advance, so the block id and
	/// the returned entry agree.
	/// </summary>
	internal BlockEntry AppendBlock(byte[] data, bool encode)
	{
		int size = data.Length + PageFile.GetPadding(data.Length) + 16;
		long offset = this._allocator.AllocateBlock(size);
		this.WriteBlockAt(data, offset, encode);
		BlockReference reference = new BlockReference(this._header.Sequence(), this._header.CurrentFormat());
		BlockEntry result = new BlockEntry(reference.Address(), offset, this._header.CurrentFormat());
		this.AdvanceSequence();
		return result;
	}

	/// <summary>
	/// Bumps the per-kind counter, takes the new value as the node id, and adds an entry that
	/// shares the source entry's data block.
	/// </summary>
	internal NodeId AddEntry(uint sourceId, ExtendedCodeKind kind, uint parentId, ulong subnode)
	{
		this.IncrementCounter(kind);
		NodeId id = this.CurrentId(kind);
		return this.InsertEntry(sourceId, id.Packed(), parentId, subnode);
	}

	/// <summary>
	/// sourceId must name an existing entry whose data block is in the block index. The new entry
	/// reuses that block. Revision serves as a reference count: records made in this class start at
	/// 2 for one holder, so adding 1 records another node sharing the block.
	/// </summary>
	internal NodeId InsertEntry(uint sourceId, uint newId, uint parentId, ulong subnode)
	{
		EntryRecord2 source = this.FindEntry(new NodeId(sourceId));
		LocatorRecord record = this.FindRecord(source.Prev());
		this._nodeIndex.InsertItem(new EntryRecord2(newId, record.Locator().Block().Address(), subnode, parentId, this._header.CurrentFormat()));
		this._nodeIndex.CommitPending();
		record.Revision((ushort)(record.Revision() + 1));
		this._blockIndex.ReplaceItem(record);
		this._blockIndex.CommitPending();
		return new NodeId(newId);
	}

	/// <summary>
	/// Adds a node entry for an already written block. The id is the freshly incremented counter,
	/// and the block index is not touched.
	/// </summary>
	internal NodeId AddEntryAt(BlockEntry entry, ExtendedCodeKind kind, NodeId parent, ulong subnode)
	{
		this.IncrementCounter(kind);
		NodeId id = new NodeId(kind, this._header.RootIndexes()[(int)kind]);
		this._nodeIndex.InsertItem(new EntryRecord2(id, entry.Block(), subnode, parent, this._header.CurrentFormat()));
		this._nodeIndex.CommitPending();
		return id;
	}

	/// <summary>
	/// Increments the counter without creating a node entry. Callers such as CreateRecordBlock read
	/// CurrentId afterwards to get the matching id.
	/// </summary>
	internal BlockEntry AddRecord(byte[] data, ExtendedCodeKind kind)
	{
		this.IncrementCounter(kind);
		BlockEntry entry = this.AppendBlock(data, true);
		this.StoreNode(new LocatorRecord(entry, (ushort)data.Length, (ushort)2));
		return entry;
	}

	internal NodeId CurrentId(ExtendedCodeKind kind)
	{
		return new NodeId(kind, this._header.RootIndexes()[(int)kind]);
	}

	/// <summary>
	/// Gives the id the next increment would produce, without changing the counter.
	/// </summary>
	internal NodeId NextId(ExtendedCodeKind kind)
	{
		return new NodeId(kind, this._header.RootIndexes()[(int)kind] + 1u);
	}

	/// <summary>
	/// Updates the counter in memory and writes its 4 bytes at GetTrailerOffset() + 4 × kind. For
	/// example, kind 3 lands 12 bytes past that offset. Nothing is flushed here.
	/// </summary>
	internal void IncrementCounter(ExtendedCodeKind kind)
	{
		this._header.RootIndexes()[(int)kind]++;
		this._writer.Seek(this._header.GetTrailerOffset() + 4 * (int)kind, System.IO.SeekOrigin.Begin);
		this._writer.Write(this._header.RootIndexes()[(int)kind]);
	}

	/// <summary>
	/// Points the entry at the record's block and then calls RebalanceNodes with add set. The old
	/// block's reference count drops and the new record is inserted into the block index.
	/// </summary>
	internal void UpdateEntry(NodeId id, LocatorRecord record)
	{
		EntryRecord2 entry = this.FindEntry(id);
		LocatorRecord old = this.FindRecord(entry.Prev());
		entry.Prev(record.Locator().Block());
		this._nodeIndex.ReplaceItem(entry);
		this._nodeIndex.CommitPending();
		this.RebalanceNodes(old, record, true);
	}

	/// <summary>
	/// Like UpdateEntry, except that the new block must already be indexed, so RebalanceNodes only
	/// releases the old one.
	/// </summary>
	internal void ReplaceEntry(NodeId id, BlockReference reference)
	{
		LocatorRecord record = this.FindRecord(reference);
		EntryRecord2 entry = this.FindEntry(id);
		LocatorRecord old = this.FindRecord(entry.Prev());
		entry.Prev(record.Locator().Block());
		this._nodeIndex.ReplaceItem(entry);
		this._nodeIndex.CommitPending();
		this.RebalanceNodes(old, record, false);
	}

	/// <summary>
	/// Same as ReplaceEntry, but also replaces the subnode reference stored in the entry's Next
	/// field.
	/// </summary>
	internal void ReplaceEntryRefs(NodeId id, BlockReference reference, BlockReference subnode)
	{
		LocatorRecord record = this.FindRecord(reference);
		EntryRecord2 entry = this.FindEntry(id);
		LocatorRecord old = this.FindRecord(entry.Prev());
		entry.Prev(record.Locator().Block());
		entry.Next(subnode);
		this._nodeIndex.ReplaceItem(entry);
		this._nodeIndex.CommitPending();
		this.RebalanceNodes(old, record, false);
	}

	internal void SaveEntry(EntryRecord2 entry)
	{
		this._nodeIndex.ReplaceItem(entry);
		this._nodeIndex.CommitPending();
	}

	/// <summary>
	/// Repoints the entry. Unless add is set, the old block record is removed from the index
	/// whatever its revision. The new record is then inserted.
	/// </summary>
	internal void SetNodeEntry(NodeId id, LocatorRecord record, bool add)
	{
		EntryRecord2 entry = this.FindEntry(id);
		BlockReference previous = entry.Prev();
		entry.Prev(record.Locator().Block());
		this._nodeIndex.ReplaceItem(entry);
		this._nodeIndex.CommitPending();
		if (!add)
		{
			LocatorRecord old = this.FindRecord(previous);
			this._blockIndex.RemoveKey(old.Locator().Block().Address());
		}
		this._blockIndex.InsertItem(record);
		this._blockIndex.CommitPending();
	}

	/// <summary>
	/// Drops one holder of the old block. At revision 2 or less it was the only holder, so its
	/// record leaves the index; the block's bytes are not freed in the allocator here. Otherwise
	/// the revision goes down by one (for example 3 to 2). Only in that branch is the new record's
	/// revision reset to 2 when add is set.
	/// </summary>
	internal void RebalanceNodes(LocatorRecord old, LocatorRecord record, bool add)
	{
		if (old.Revision() <= 2)
		{
			this._blockIndex.RemoveKey(old.Locator().Block().Address());
		}
		else
		{
			if (add)
			{
				record.Revision((ushort)2);
			}
			old.Revision((ushort)(old.Revision() - 1));
			this._blockIndex.ReplaceItem(old);
			this._blockIndex.CommitPending();
		}
		if (add)
		{
			this._blockIndex.InsertItem(record);
			this._blockIndex.CommitPending();
		}
	}

	internal void StoreEntry(EntryRecord2 entry)
	{
		this._nodeIndex.InsertItem(entry);
		this._nodeIndex.CommitPending();
	}

	internal void StoreNode(LocatorRecord record)
	{
		this._blockIndex.InsertItem(record);
		this._blockIndex.CommitPending();
	}

	/// <summary>
	/// The chunk is read before its key is removed so that it can still be loaded. Release is then
	/// called with this file.
	/// </summary>
	internal void RemoveEntry(NodeId id)
	{
		EntryRecord2 entry = this.FindEntry(id);
		LocatorRecord record = this.FindRecord(entry.Prev());
		Chunk chunk = this.ReadNode(record);
		this._nodeIndex.RemoveKey((ulong)id.Packed());
		this._nodeIndex.CommitPending();
		chunk.Release(this);
	}

	/// <summary>
	/// The trailer's FirstIndex serves as the block size and any padding bytes read are added to
	/// it. ShrinkNode returns true when the block was freed.
	/// </summary>
	internal bool TryRemoveItem(BlockReference reference)
	{
		LocatorRecord record = this.FindRecord(reference);
		Chunk chunk = this.ReadNode(record);
		int extra = 0;
		if (chunk.Data() != null)
		{
			extra = chunk.Data().Length;
		}
		return this.ShrinkNode(record, chunk.Trailer().FirstIndex(), extra);
	}

	/// <summary>
	/// Decrements the reference count. When it falls below 2 (a record at 2 becomes 1), the record
	/// leaves the index and size + extra + 16 bytes at its offset are released. SetBlockUsed clears
	/// length / 64 bitmap slots there. Otherwise the lowered count is saved and false is returned.
	/// </summary>
	internal bool ShrinkNode(LocatorRecord record, ushort size, int extra)
	{
		record.Revision((ushort)(record.Revision() - 1));
		if (record.Revision() < 2)
		{
			this._blockIndex.RemoveKey(record.Locator().Block().Address());
			int length = size + extra + 16;
			this._allocator.SetBlockUsed(length, record.Locator().Offset());
			this._blockIndex.CommitPending();
			return true;
		}
		this._blockIndex.ReplaceItem(record);
		this._blockIndex.CommitPending();
		return false;
	}

	/// <summary>
	/// Removes the entry and releases its data chunk, then releases the subnode chunk when Next
	/// holds a nonzero address.
	/// </summary>
	internal void RemoveChildren(NodeId id)
	{
		EntryRecord2 entry = this.FindEntry(id);
		LocatorRecord record = this.FindRecord(entry.Prev());
		Chunk chunk = this.ReadNode(record);
		this._nodeIndex.RemoveKey((ulong)id.Packed());
		this._nodeIndex.CommitPending();
		chunk.Release(this);
		if (entry.Next() != null && entry.Next().Address() != 0uL)
		{
			LocatorRecord subnode = this.FindRecord(entry.Next());
			Chunk subnodeChunk = this.ReadNode(subnode);
			subnodeChunk.Release(this);
		}
	}

	/// <summary>
	/// Writes and indexes the data block and returns a StreamSet of the new id, the block's raw
	/// value and the parent's raw value. No node entry is inserted. A null parent becomes a default
	/// BlockReference.
	/// </summary>
	internal StreamSet CreateRecordBlock(byte[] data, BlockReference parent, ExtendedCodeKind kind)
	{
		if (data == null)
		{
			throw new System.ArgumentNullException("data");
		}
		if (parent == null)
		{
			parent = new BlockReference();
		}
		BlockEntry entry = this.AddRecord(data, kind);
		// The id reported is the counter, which AddRecord has just incremented.
		NodeId id = this.CurrentId(kind);
		return new StreamSet(id.Packed(), entry.Block().RawValue(), parent.RawValue(), this.FileFormat());
	}

	/// <summary>
	/// Builds a StreamSet for a block that is already written. Only the counter changes; neither
	/// index is touched.
	/// </summary>
	internal StreamSet CreateRecord(BlockEntry entry, BlockReference parent, ExtendedCodeKind kind)
	{
		if (entry == null)
		{
			throw new System.ArgumentNullException("newBref");
		}
		if (parent == null)
		{
			parent = new BlockReference();
		}
		this.IncrementCounter(kind);
		NodeId id = this.CurrentId(kind);
		return new StreamSet(id.Packed(), entry.Block().RawValue(), parent.RawValue(), this.FileFormat());
	}

	/// <summary>
	/// Appends an encoded block and indexes it in both trees: the node entry first, then a block
	/// record with revision 2. A null subnode or parent is replaced by a default reference or node
	/// id 0.
	/// </summary>
	internal EntryRecord2 CreateEntryWithData(byte[] data, NodeId id, NodeId parent, BlockReference subnode)
	{
		if (data == null)
		{
			throw new System.ArgumentNullException("data");
		}
		if (subnode == null)
		{
			subnode = new BlockReference();
		}
		if (parent == null)
		{
			parent = new NodeId(0u);
		}
		BlockEntry block = this.AppendBlock(data, true);
		EntryRecord2 entry = new EntryRecord2(id, block.Block(), subnode.Address(), parent, this.FileFormat());
		this._nodeIndex.InsertItem(entry);
		this._nodeIndex.CommitPending();
		this.StoreNode(new LocatorRecord(block, (ushort)data.Length, (ushort)2));
		return entry;
	}

	/// <summary>
	/// Recomputes two header CRCs: 471 bytes from offset 8 are stored at 4, and 516 bytes from
	/// offset 8 are stored at 524. The second range ends at byte 523, just before its own slot.
	/// Call this after header bytes change.
	/// </summary>
	internal void UpdateHeaderChecksums()
	{
		this._reader.BaseStream.Seek(8L, System.IO.SeekOrigin.Begin);
		byte[] buffer = this._reader.ReadBytes(471);
		uint value = ByteUtil.ComputeCrc(buffer);
		this._writer.Seek(4, System.IO.SeekOrigin.Begin);
		this._writer.Write(value);
		this._writer.Flush();
		this._reader.BaseStream.Seek(8L, System.IO.SeekOrigin.Begin);
		buffer = this._reader.ReadBytes(516);
		value = ByteUtil.ComputeCrc(buffer);
		this._writer.Seek(524, System.IO.SeekOrigin.Begin);
		this._writer.Write(value);
		this._writer.Flush();
	}

	private static int GetPadding(int length)
	{
		// Zero bytes needed so that length + 16 reaches a multiple of 64. Examples: length 100 →
		// 116 → 128, so 12. Length 48 → 64, so 0. Length 0 → 16 → 64, so 48.
		return (int)(System.Math.Ceiling((decimal)(length + 16) / new decimal(64)) * new decimal(64)) - (length + 16);
	}

	/// <summary>
	/// The null checks make a second Dispose harmless. The nested classes keep their own references
	/// to the reader and writer, which are closed here.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (this._reader != null)
			{
				this._reader.Close();
			}
			if (this._writer != null)
			{
				this._writer.Close();
			}
		}
		this._reader = null;
		this._writer = null;
	}

	/// <summary>
	/// Lets PageIndex and BlockAllocator share this file's reader and writer, so all positions move
	/// on the same stream.
	/// </summary>
	private System.IO.BinaryReader GetReader()
	{
		return this._reader;
	}

	private System.IO.BinaryWriter GetWriter()
	{
		return this._writer;
	}

	/// <summary>
	/// Existing reader and writer are kept. A writer is made only for a writable stream, and every
	/// write path needs one. The header must be read first, because the two trees are opened from
	/// its stored roots: Right for blocks and Left for nodes.
	/// </summary>
	private void Open(System.IO.Stream stream)
	{
		if (stream == null)
		{
			throw new System.ArgumentNullException("stream");
		}
		if (!stream.CanRead)
		{
			throw new System.InvalidOperationException("The stream can not be read.");
		}
		if (this._reader == null)
		{
			this._reader = new System.IO.BinaryReader(stream);
		}
		if (stream.CanWrite && this._writer == null)
		{
			this._writer = new System.IO.BinaryWriter(stream);
		}
		this._pageCursor = 0L;
		this._header = this.ReadHeader();
		this._blockIndex = new PageFile.PageIndex(this, this._header.PropertyStore().Right());
		this._nodeIndex = new PageFile.PageIndex(this, this._header.PropertyStore().Left());
		this._allocator = new PageFile.BlockAllocator(this);
	}

	/// <summary>
	/// Writes a 512-byte page in either format: 8 header bytes, 120 or 119 four-byte slots, 12 zero
	/// bytes, 8 trailer bytes, then its own offset 16896 in 4 or 8 bytes. The extra slot in
	/// non-Unicode makes up for the shorter offset.
	/// </summary>
	private void WriteDensityList(EncryptionMode format)
	{
		this._writer.Write((byte)0);
		this._writer.Write((byte)1);
		this._writer.Write((ushort)0);
		this._writer.Write(1);
		int count = (format == EncryptionMode.Unicode) ? 119 : 120;
		for (int i = 0; i < count; i++)
		{
			if (i == 0)
			{
				this._writer.Write(4160749568u);
			}
			else
			{
				this._writer.Write(0);
			}
		}
		this._writer.Write(new byte[12]);
		this._writer.Write((byte)134);
		this._writer.Write((byte)134);
		this._writer.Write((ushort)0);
		this._writer.Write(0);
		if (format != EncryptionMode.Unicode)
		{
			this._writer.Write(16896u);
		}
		else
		{
			this._writer.Write(16896ul);
		}
	}

	/// <summary>
	/// Writes a 512-byte map page at the current position and stores that position in the trailer.
	/// TryAllocate later uses this trailer value as the page's offset. An allocation map marks its
	/// first two 512-byte pages used, which are the bitmap page itself and the page map after it. A
	/// page map is filled entirely.
	/// </summary>
	private void WriteMapPage(ElementFlags type, EncryptionMode format)
	{
		ulong position = (ulong)this._writer.BaseStream.Position;
		byte[] data = new byte[496];
		if (type == ElementFlags.AllocationMap)
		{
			data[0] = 255;
			data[1] = 255;
		}
		if (type == ElementFlags.PageMap)
		{
			for (int i = 0; i < data.Length; i++)
			{
				data[i] = 255;
			}
		}
		// Ansi pages carry a 4-byte zero prefix. The CRC covers the prefix together with the
		// bitmap.
		if (format == EncryptionMode.Ansi)
		{
			data = ByteUtil.Concat(new byte[4], data);
		}
		uint crc = ByteUtil.ComputeCrc(data);
		this._writer.Write(data);
		this._writer.Write((byte)type);
		this._writer.Write((byte)type);
		this._writer.Write((ushort)0);
		this._writer.Write(crc);
		if (format != EncryptionMode.Unicode)
		{
			this._writer.Write((uint)position);
		}
		else
		{
			this._writer.Write(position);
		}
	}

	/// <summary>
	/// Writes the root block that ReadRoot parses. In order: a reserved word, the end of allocated
	/// regions (271360), the last region start (17408), the free byte count, a zero size, then two
	/// zero block entries for the not yet created node and block tree roots, and a state byte.
	/// </summary>
	private void WriteRoot(EncryptionMode format)
	{
		this._writer.Write(0);
		if (format != EncryptionMode.Unicode)
		{
			this._writer.Write(271360u);
			this._writer.Write(17408u);
			this._writer.Write(241536u);
			this._writer.Write(0u);
			this._writer.Write(0ul);
			this._writer.Write(0ul);
		}
		else
		{
			this._writer.Write(271360ul);
			this._writer.Write(17408ul);
			this._writer.Write(241536ul);
			this._writer.Write(0ul);
			this._writer.Write(new decimal(0));
			this._writer.Write(new decimal(0));
		}
		this._writer.Write((byte)2);
		this._writer.Write((byte)0);
		this._writer.Write((ushort)0);
	}

	/// <summary>
	/// Field order must match ReadHeader exactly. Non-Unicode gets the sequence 4 and the page-id
	/// counter 2 early on. Unicode stores 8-byte values there and keeps its sequence, also 4, near
	/// the end of the header.
	/// </summary>
	private void WriteHeader(EncryptionMode format)
	{
		if (this._writer.BaseStream.Position != 0L)
		{
			this._writer.Seek(0, System.IO.SeekOrigin.Begin);
		}
		this._writer.Write(1313096225);
		this._writer.Write(0);
		this._writer.Write((ushort)19795);
		this._writer.Write((ushort)((format == EncryptionMode.Unicode) ? 23 : 15));
		this._writer.Write((ushort)19);
		this._writer.Write((byte)1);
		this._writer.Write((byte)1);
		this._writer.Write(0ul);
		if (format != EncryptionMode.Unicode)
		{
			this._writer.Write(4u);
			this._writer.Write(2u);
		}
		else
		{
			this._writer.Write(4294967300ul);
			this._writer.Write(2ul);
		}
		this._writer.Write(36);
		// Initial values for the 32 per-kind counters that IncrementCounter later bumps.
		for (int i = 0; i < 32; i++)
		{
			switch (i)
			{
			case 3:
				this._writer.Write(16384);
				break;
			case 4:
				this._writer.Write(65536);
				break;
			case 8:
				this._writer.Write(32768);
				break;
			default:
				this._writer.Write(1024);
				break;
			}
		}
		if (format == EncryptionMode.Unicode)
		{
			this._writer.Write(0L);
		}
		this.WriteRoot(format);
		if (format == EncryptionMode.Unicode)
		{
			this._writer.Write(0);
		}
		// 256 bytes of 0xFF, read back as two 128-byte blocks that ReadHeader skips.
		for (int j = 0; j < 64; j++)
		{
			this._writer.Write(uint.MaxValue);
		}
		this._writer.Write((byte)128);
		this._writer.Write((byte)1);
		this._writer.Write((ushort)0);
		if (format != EncryptionMode.Unicode)
		{
			this._writer.Write(0L);
			this._writer.Write(0);
		}
		else
		{
			this._writer.Write(4ul);
			this._writer.Write(0);
		}
		for (int k = 0; k < 9; k++)
		{
			this._writer.Write(0);
		}
	}

	/// <summary>
	/// Parses the header in the order WriteHeader writes it, and the layout splits on
	/// CurrentFormat. VerifyChecksum may move the stream, so the position after the header is saved
	/// and restored. An invalid checksum throws.
	/// </summary>
	private FileHeader ReadHeader()
	{
		FileHeader header = new FileHeader();
		header.Signature(this._reader.ReadUInt32());
		header.StoredCrc(this._reader.ReadUInt32());
		header.FormatMarker(this._reader.ReadUInt16());
		header.ClientVersion(this._reader.ReadUInt16());
		header.CreatorVersion(this._reader.ReadUInt16());
		header.PlatformCreate(this._reader.ReadByte());
		header.PlatformAccess(this._reader.ReadByte());
		this._reader.ReadUInt32();
		this._reader.ReadUInt32();
		if (header.CurrentFormat() != EncryptionMode.Unicode)
		{
			// Non-Unicode keeps the block sequence here; Unicode reads it later from the tail.
			header.Sequence((ulong)this._reader.ReadUInt32());
		}
		else
		{
			header.NextPage(this._reader.ReadUInt64());
		}
		ulong fileSize = (header.CurrentFormat() == EncryptionMode.Unicode) ? this._reader.ReadUInt64() : this._reader.ReadUInt32();
		header.FileSize(fileSize);
		header.BodyCrc(this._reader.ReadUInt32());
		header.RootIndexes(new uint[32]);
		for (int i = 0; i < 32; i++)
		{
			header.RootIndexes()[i] = this._reader.ReadUInt32();
		}
		if (header.CurrentFormat() != EncryptionMode.Unicode)
		{
			header.PropertyStore(this.ReadRoot(header.CurrentFormat()));
			this._reader.ReadBytes(128);
			this._reader.ReadBytes(128);
			header.MagicByte2(this._reader.ReadByte());
			header.CryptFormat((CryptFormat)this._reader.ReadByte());
			this._reader.ReadUInt16();
			this._reader.ReadUInt16();
			this._reader.ReadBytes(8);
			this._reader.ReadUInt32();
			this._reader.ReadBytes(3);
			this._reader.ReadByte();
			this._reader.ReadBytes(32);
		}
		else
		{
			this._reader.ReadUInt64();
			header.PropertyStore(this.ReadRoot(header.CurrentFormat()));
			header.FreeSpace(this._reader.ReadUInt32());
			this._reader.ReadBytes(128);
			this._reader.ReadBytes(128);
			header.MagicByte2(this._reader.ReadByte());
			header.CryptFormat((CryptFormat)this._reader.ReadByte());
			this._reader.ReadUInt16();
			header.Sequence(this._reader.ReadUInt64());
			header.HeaderCrc(this._reader.ReadUInt32());
			this._reader.ReadBytes(3);
			this._reader.ReadByte();
			this._reader.ReadBytes(32);
		}
		long position = this._reader.BaseStream.Position;
		if (header.VerifyChecksum(this._reader))
		{
			this._reader.BaseStream.Seek(position, System.IO.SeekOrigin.Begin);
			return header;
		}
		throw new System.Exception("Header CRC is not valid !");
	}

	private BlockReference ReadReference()
	{
		return new BlockReference(this.ReadOffsetValue(), this._header.CurrentFormat());
	}

	private ulong ReadOffsetValue()
	{
		if (this._header.CurrentFormat() != EncryptionMode.Unicode)
		{
			return (ulong)this._reader.ReadUInt32();
		}
		return this._reader.ReadUInt64();
	}

	/// <summary>
	/// Reads the root block and records two stream positions: the one just before the Index field
	/// (End) and the one of the Details byte (Start). Field widths are 8 bytes in Unicode and 4
	/// otherwise.
	/// </summary>
	private TreeNode ReadRoot(EncryptionMode format)
	{
		TreeNode root = new TreeNode();
		this._reader.ReadUInt32();
		root.Code((format == EncryptionMode.Unicode) ? this._reader.ReadUInt64() : this._reader.ReadUInt32());
		root.Capacity((format == EncryptionMode.Unicode) ? this._reader.ReadUInt64() : this._reader.ReadUInt32());
		root.End(this._reader.BaseStream.Position);
		root.Index((format == EncryptionMode.Unicode) ? this._reader.ReadUInt64() : this._reader.ReadUInt32());
		root.Size((format == EncryptionMode.Unicode) ? this._reader.ReadUInt64() : this._reader.ReadUInt32());
		ulong id = (format == EncryptionMode.Unicode) ? this._reader.ReadUInt64() : this._reader.ReadUInt32();
		long offset = (format == EncryptionMode.Unicode) ? this._reader.ReadInt64() : ((long)this._reader.ReadInt32());
		root.Left(new BlockEntry(id, offset, format));
		id = (format == EncryptionMode.Unicode) ? this._reader.ReadUInt64() : this._reader.ReadUInt32();
		offset = (format == EncryptionMode.Unicode) ? this._reader.ReadInt64() : ((long)this._reader.ReadInt32());
		root.Right(new BlockEntry(id, offset, format));
		root.Start(this._reader.BaseStream.Position);
		root.Details((EntryDetails)this._reader.ReadByte());
		this._reader.ReadByte();
		this._reader.ReadUInt16();
		return root;
	}

	/// <summary>
	/// The block id and checksum come in opposite orders in the two formats. The page writers
	/// follow the same orders.
	/// </summary>
	private ElementInfo ReadPageTrailer()
	{
		ElementInfo info = new ElementInfo();
		info.PageType((ElementFlags)this._reader.ReadByte());
		info.PageTypeRepeat((ElementFlags)this._reader.ReadByte());
		info.Signature(this._reader.ReadUInt16());
		if (this._header.CurrentFormat() != EncryptionMode.Unicode)
		{
			info.BlockId(this.ReadReference());
			info.Checksum(this._reader.ReadUInt32());
		}
		else
		{
			info.Checksum(this._reader.ReadUInt32());
			info.BlockId(this.ReadReference());
		}
		return info;
	}

	/// <summary>
	/// Returns the trailer fields in their stored order: size, signature, then the reference and
	/// CRC in the format's order.
	/// </summary>
	private StreamEntry2 ReadBlockTrailer()
	{
		ushort size = this._reader.ReadUInt16();
		ushort signature = this._reader.ReadUInt16();
		uint crc = 0u;
		BlockReference reference = null;
		if (this._header.CurrentFormat() != EncryptionMode.Unicode)
		{
			reference = this.ReadReference();
			crc = this._reader.ReadUInt32();
		}
		else
		{
			crc = this._reader.ReadUInt32();
			reference = this.ReadReference();
		}
		return new StreamEntry2(size, signature, crc, reference);
	}

	/// <summary>
	/// The relative seek has the same effect as an absolute seek to the block offset. Counter gives
	/// the data length, and the data is decoded in place. Padding then runs to the next multiple of
	/// 64 counting the trailer (16 or 12 bytes). For example, 100 bytes in non-Unicode need 16
	/// bytes of padding.
	/// </summary>
	private StorageBlock ReadDataBlock(LocatorRecord record)
	{
		this._reader.BaseStream.Seek(record.Locator().Offset() - this._reader.BaseStream.Position, System.IO.SeekOrigin.Current);
		int length = record.Counter();
		byte[] data = this._reader.ReadBytes(length);
		if (this._header.CryptFormat() == CryptFormat.Permute)
		{
			ByteUtil.Permute(data, false);
		}
		else if (this._header.CryptFormat() == CryptFormat.Cyclic)
		{
			ByteUtil.Cyclic(data, (uint)(record.Locator().Block().Address() & 4294967295uL));
		}
		byte[] extraData = null;
		int trailerSize = (this.FileFormat() == EncryptionMode.Unicode) ? 16 : 12;
		if ((length + trailerSize) % 64 != 0)
		{
			extraData = this._reader.ReadBytes(((length + trailerSize) / 64 + 1) * 64 - (length + trailerSize));
		}
		StreamEntry2 trailer = this.ReadBlockTrailer();
		return new StorageBlock(data, extraData, trailer);
	}

	/// <summary>
	/// Counter must equal the bytes of the header and references, so that the padding computed from
	/// it ends exactly at the trailer. The trailer is taken as 16 bytes here in both formats.
	/// </summary>
	private BlockChain ReadBlockChain(LocatorRecord record)
	{
		this._reader.BaseStream.Seek(record.Locator().Offset(), System.IO.SeekOrigin.Begin);
		BlockChain chain = new BlockChain();
		chain.Version(this._reader.ReadByte());
		chain.Kind(this._reader.ReadByte());
		chain.BlockCount(this._reader.ReadUInt16());
		chain.TotalSize(this._reader.ReadUInt32());
		for (int i = 0; i < chain.BlockCount(); i++)
		{
			chain.Blocks().Add(new BlockReference(this.ReadOffsetValue(), this._header.CurrentFormat()));
		}
		int length = record.Counter();
		if ((length + 16) % 64 != 0)
		{
			chain.Payload(this._reader.ReadBytes(((length + 16) / 64 + 1) * 64 - (length + 16)));
		}
		chain.Options(this.ReadBlockTrailer());
		return chain;
	}

	private BlockChainWriter ReadDoubleChain(LocatorRecord record)
	{
		this._reader.BaseStream.Seek(record.Locator().Offset(), System.IO.SeekOrigin.Begin);
		BlockChainWriter chain = new BlockChainWriter();
		chain.Kind(this._reader.ReadByte());
		chain.Flags(this._reader.ReadByte());
		chain.Sequence(this._reader.ReadUInt16());
		chain.Length(this._reader.ReadUInt32());
		for (int i = 0; i < chain.Sequence(); i++)
		{
			chain.Entries().Add(new BlockReference(this.ReadOffsetValue(), this._header.CurrentFormat()));
		}
		int length = record.Counter();
		if ((length + 16) % 64 != 0)
		{
			chain.Data(this._reader.ReadBytes(((length + 16) / 64 + 1) * 64 - (length + 16)));
		}
		chain.Key(this.ReadBlockTrailer());
		return chain;
	}

	/// <summary>
	/// Unicode stores the id in 8 bytes, so the upper 4 are skipped. The two references are 4 or 8
	/// bytes each.
	/// </summary>
	private StreamSet ReadStreamSet()
	{
		uint id = this._reader.ReadUInt32();
		if (this._header.CurrentFormat() == EncryptionMode.Unicode)
		{
			this._reader.ReadUInt32();
		}
		ulong fat = this.ReadOffsetValue();
		ulong miniFat = this.ReadOffsetValue();
		return new StreamSet(id, fat, miniFat, this._header.CurrentFormat());
	}

	/// <summary>
	/// Unicode has 4 reserved bytes after the count, and Ansi has 4 bytes after the items. Both are
	/// skipped so that padding and trailer line up.
	/// </summary>
	private EntryTable ReadEntryTable(LocatorRecord record)
	{
		this._reader.BaseStream.Seek(record.Locator().Offset(), System.IO.SeekOrigin.Begin);
		EntryTable table = new EntryTable();
		table.FormatVersion(this._reader.ReadByte());
		table.Reserved(this._reader.ReadByte());
		table.ItemCount(this._reader.ReadUInt16());
		if (this._header.CurrentFormat() == EncryptionMode.Unicode)
		{
			this._reader.ReadUInt32();
		}
		for (int i = 0; i < table.ItemCount(); i++)
		{
			table.AddItem(this.ReadStreamSet());
		}
		if (this._header.CurrentFormat() == EncryptionMode.Ansi)
		{
			this._reader.ReadUInt32();
		}
		int length = record.Counter();
		if ((length + 16) % 64 != 0)
		{
			table.Payload(this._reader.ReadBytes(((length + 16) / 64 + 1) * 64 - (length + 16)));
		}
		table.Parent(this.ReadBlockTrailer());
		return table;
	}

	private SectionPair ReadSectionPair()
	{
		ulong reference;
		uint id;
		if (this._header.CurrentFormat() != EncryptionMode.Unicode)
		{
			id = this._reader.ReadUInt32();
			reference = (ulong)this._reader.ReadUInt32();
		}
		else
		{
			id = this._reader.ReadUInt32();
			this._reader.ReadUInt32();
			reference = this._reader.ReadUInt64();
		}
		return new SectionPair(id, reference, this._header.CurrentFormat());
	}

	private Collection2 ReadCollection(LocatorRecord record)
	{
		Collection2 collection = new Collection2();
		this._reader.BaseStream.Seek(record.Locator().Offset(), System.IO.SeekOrigin.Begin);
		collection.BlockType(this._reader.ReadByte());
		collection.Level(this._reader.ReadByte());
		collection.EntryCount(this._reader.ReadUInt16());
		this._reader.ReadUInt32();
		for (int i = 0; i < collection.EntryCount(); i++)
		{
			collection.Entries().Add(this.ReadSectionPair());
		}
		int length = record.Counter();
		if ((length + 16) % 64 != 0)
		{
			collection.Padding(this._reader.ReadBytes(((length + 16) / 64 + 1) * 64 - (length + 16)));
		}
		collection.Trailer(this.ReadBlockTrailer());
		return collection;
	}

	/// <summary>
	/// Uses the current header sequence as the block id. Callers must advance the sequence only
	/// after this call.
	/// </summary>
	private void WriteBlockAt(byte[] data, long offset, bool encode)
	{
		BlockEntry entry = new BlockEntry(this._header.Sequence(), offset, this._header.CurrentFormat());
		this.WriteBlock(data, entry, encode);
	}

	private void WriteOffset(ulong value)
	{
		if (this._header.CurrentFormat() == EncryptionMode.Unicode)
		{
			this._writer.Write(value);
			return;
		}
		this._writer.Write((uint)value);
	}

	private void WritePosition(long value)
	{
		if (this._header.CurrentFormat() == EncryptionMode.Unicode)
		{
			this._writer.Write(value);
			return;
		}
		this._writer.Write((int)value);
	}

	/// <summary>
	/// Writes the block address and offset, 8 bytes each in Unicode and 4 each otherwise. SetRoot
	/// uses it to store a tree root in the header.
	/// </summary>
	private void WriteBlockEntry(BlockEntry entry)
	{
		if (this._header.CurrentFormat() == EncryptionMode.Unicode)
		{
			this._writer.Write(entry.Block().Address());
			this._writer.Write(entry.Offset());
			return;
		}
		this._writer.Write((int)entry.Block().Address());
		this._writer.Write((int)entry.Offset());
	}

	/// <summary>
	/// Moves the header sequence on by 4 (for example 4 to 8) and writes it at GetHeaderOffset
	/// without flushing.
	/// </summary>
	private void AdvanceSequence()
	{
		this._writer.Seek(this._header.GetHeaderOffset(), System.IO.SeekOrigin.Begin);
		this._header.Sequence(this._header.Sequence() + 4uL);
		this.WriteOffset(this._header.Sequence());
	}

	/// <summary>
	/// A B-tree of 512-byte pages. Level 0 leaves hold locator or entry records, and higher levels
	/// hold RootRecord separators with a key and a child link. Pages are never edited in place:
	/// each change writes new copies of every page on the leaf-to-root path and queues the old
	/// offsets in _pending. CommitPending then frees them and publishes the new root.
	/// </summary>
	private class PageIndex
	{
		private readonly System.IO.BinaryReader _reader;
		private readonly System.IO.BinaryWriter _writer;
		private readonly PageFile _file;
		private readonly PageFile.BlockAllocator _allocator;
		/// <summary>
		/// In-memory copy of the root page, re-read from disk after every change.
		/// </summary>
		private DirectoryEntryNode _root;
		private BlockEntry _rootEntry;
		/// <summary>
		/// Offsets of pages replaced since the last commit. They are released as 512-byte blocks on
		/// commit.
		/// </summary>
		private readonly List<long> _pending = new List<long>();

		/// <summary>
		/// Creates a new empty tree of the given page type. Its allocator shares _pageCursor
		/// through the file.
		/// </summary>
		public PageIndex(PageFile file, ElementFlags type)
		{
			this._file = file;
			this._reader = file.GetReader();
			this._writer = file.GetWriter();
			this._allocator = new PageFile.BlockAllocator(file);
			this.CreateEmptyTree(type);
		}

		public PageIndex(PageFile file, BlockEntry root)
		{
			this._file = file;
			this._reader = file.GetReader();
			this._writer = file.GetWriter();
			this._rootEntry = root;
			this._root = this.ReadPage(root);
			this._allocator = new PageFile.BlockAllocator(file);
		}

		public EntryBase3 FindItem(ulong key)
		{
			return this.FindInPage(this._root, key);
		}

		public void RemoveKey(ulong key)
		{
			Dictionary<byte, DirectoryEntryNode> path = this.GetPath(key);
			this.RemovePath(path, key);
		}

		/// <summary>
		/// Inserts by rewriting the path from leaf to root. At each level, the separator pointing
		/// at the old child (previous) is relinked to the rewritten child (current). When a page is
		/// full, the item is placed in key order anyway and the page is split in two. The right
		/// half's first key then becomes the separator carried up to the parent, and a new root is
		/// made when the split reaches the top.
		/// </summary>
		public void InsertItem(EntryBase3 item)
		{
			Dictionary<byte, DirectoryEntryNode> path = this.GetPath(item.Key());
			bool inserted = false;
			BlockEntry current = null;
			BlockEntry split = null;
			BlockReference previous = null;
			ElementFlags pageType = this._root.Info().PageType();
			EntryBase3 pending = null;
			for (byte level = 0; level < path.Count; level++)
			{
				DirectoryEntryNode page = path[level];
				if (level == 0)
				{
					pending = item;
				}
				// The item was already placed lower down, so this page only needs its link updated
				// and a new copy written.
				if (inserted)
				{
					for (int i = 0; i < page.ItemCount(); i++)
					{
						RootRecord record = (RootRecord)page.Items()[i];
						if (record.Link().Block().RawValue() == previous.RawValue())
						{
							record.Link(current);
							break;
						}
					}
					current = this.WritePage(page);
					this._pending.Add(page.Payload().Offset());
				}
				else
				{
					// After a split below, the existing link is repointed to the left half before
					// the right half's separator is inserted.
					if (split != null)
					{
						for (int j = 0; j < page.ItemCount(); j++)
						{
							RootRecord record = (RootRecord)page.Items()[j];
							if (record.Link().Block().RawValue() == previous.RawValue())
							{
								record.Link(current);
								break;
							}
						}
					}
					inserted = this.TryInsert(page, pending);
					if (inserted)
					{
						current = this.WritePage(page);
						this._pending.Add(page.Payload().Offset());
					}
					else
					{
						bool placed = false;
						for (int k = 0; k < page.CloseFlags(); k++)
						{
							if (page.Items()[k].Key() > pending.Key())
							{
								page.Items().Insert(k, pending);
								placed = true;
								break;
							}
						}
						if (!placed)
						{
							page.Items().Add(pending);
						}
						DirectoryEntryNode left = new DirectoryEntryNode(pageType, level, this._file.FileFormat());
						DirectoryEntryNode right = new DirectoryEntryNode(pageType, level, this._file.FileFormat());
						// Entries with an index below ItemCount()/2 go left and the rest go right.
						// Example: 41 entries give 20 on the left and 21 on the right.
						for (int m = 0; m < page.Items().Count; m++)
						{
							if (m >= page.ItemCount() / 2)
							{
								right.Items().Add(page.Items()[m]);
							}
							else
							{
								left.Items().Add(page.Items()[m]);
							}
						}
						current = this.WritePage(left);
						this._pending.Add(page.Payload().Offset());
						split = this.WritePage(right);
						pending = new RootRecord(right.Items()[0].Key(), split);
						// The split reached the top of a multi-level path, so a new root one level
						// higher holds the two halves.
						if (level != 0 && level == (byte)(path.Count - 1))
						{
							DirectoryEntryNode top = new DirectoryEntryNode(pageType, (byte)(level + 1), this._file.FileFormat());
							top.Items().Add(new RootRecord(page.Items()[0].Key(), current));
							top.Items().Add(pending);
							current = this.WritePage(top);
						}
					}
				}
				previous = page.Info().BlockId();
			}
			// The last page written is the new root. Reading it back also validates it.
			this._rootEntry = current;
			this._root = this.ReadPage(this._rootEntry);
		}

		/// <summary>
		/// Swaps in the leaf item with the same key, then rewrites each ancestor with its link
		/// moved to the new child copy. If no leaf item has that key, the path is still rewritten
		/// unchanged.
		/// </summary>
		public void ReplaceItem(EntryBase3 item)
		{
			Dictionary<byte, DirectoryEntryNode> path = this.GetPath(item.Key());
			BlockReference previous = null;
			BlockEntry current = null;
			for (byte level = 0; level < path.Count; level++)
			{
				DirectoryEntryNode page = path[level];
				if (level == 0)
				{
					for (int i = 0; i < page.ItemCount(); i++)
					{
						if (page.Items()[i].Key() == item.Key())
						{
							page.Items()[i] = item;
							break;
						}
					}
				}
				else
				{
					for (int j = 0; j < page.ItemCount(); j++)
					{
						RootRecord record = (RootRecord)page.Items()[j];
						if (record.Link().Block().RawValue() == previous.RawValue())
						{
							record.Link(current);
							break;
						}
					}
				}
				previous = page.Payload().Block();
				current = this.WritePage(page);
				this._pending.Add(page.Payload().Offset());
			}
			this._rootEntry = current;
			this._root = this.ReadPage(this._rootEntry);
		}

		/// <summary>
		/// Must follow every InsertItem, ReplaceItem or RemoveKey. Replaced pages are freed (512
		/// bytes each), and the new root is written to the header and to PropertyStore.
		/// </summary>
		public void CommitPending()
		{
			foreach (long offset in this._pending)
			{
				this._allocator.SetBlockUsed(512, offset);
			}
			this._pending.Clear();
			this.SetRoot(this._rootEntry);
		}

		public List<EntryRecord2> SearchEntries(NodeId parent, ExtendedCodeKind kind)
		{
			List<EntryRecord2> result = new List<EntryRecord2>();
			this.SearchPage(this._root, parent, kind, result);
			return result;
		}

		/// <summary>
		/// Returns the record whose id equals the key or, failing that, the largest id below it.
		/// Example: ids 4, 100 and 250 give 100 for key 120 and null for key 2.
		/// </summary>
		private static RootRecord FindBranch(DirectoryEntryNode page, ulong key)
		{
			RootRecord best = null;
			foreach (EntryBase3 item in page.Items())
			{
				RootRecord record = (RootRecord)item;
				if (record.Id() == key)
				{
					best = record;
					break;
				}
				if (record.Id() < key && (best == null || record.Id() > best.Id()))
				{
					best = record;
				}
			}
			return best;
		}

		private DirectoryEntryNode BuildPage(IEnumerable<EntryBase3> items, ElementFlags type)
		{
			DirectoryEntryNode page = new DirectoryEntryNode(type, 0, this._file.FileFormat());
			foreach (EntryBase3 item in items)
			{
				page.Items().Add(item);
			}
			return page;
		}

		/// <summary>
		/// Fails when ItemCount equals the capacity CloseFlags. Otherwise inserts before the first
		/// larger key, so duplicates go after equal keys.
		/// </summary>
		private bool TryInsert(DirectoryEntryNode page, EntryBase3 item)
		{
			if (page.ItemCount() == page.CloseFlags())
			{
				return false;
			}
			for (int i = 0; i < page.ItemCount(); i++)
			{
				if (page.Items()[i].Key() > item.Key())
				{
					page.Items().Insert(i, item);
					return true;
				}
			}
			page.Items().Add(item);
			return true;
		}

		/// <summary>
		/// Writes an empty leaf and a level-1 root with one separator pointing at it, keyed 4 for
		/// the block tree and 33 otherwise. The root is then saved to the header.
		/// </summary>
		private void CreateEmptyTree(ElementFlags type)
		{
			DirectoryEntryNode leaf = new DirectoryEntryNode(type, 0, this._file.FileFormat());
			BlockEntry leafEntry = this.WritePage(leaf);
			DirectoryEntryNode root = new DirectoryEntryNode(type, 1, this._file.FileFormat());
			long firstKey = (type == ElementFlags.BlockTree) ? 4L : 33L;
			root.Items().Add(new RootRecord((ulong)firstKey, leafEntry));
			BlockEntry rootEntry = this.WritePage(root);
			this._rootEntry = rootEntry;
			this._root = this.ReadPage(this._rootEntry);
			this.SetRoot(this._rootEntry);
		}

		/// <summary>
		/// The FileSize field is used as the page-id counter. The loop adds 1 until the value is
		/// even, so from an even value it moves on by 2 (for example 2 to 4). The result is written
		/// at GetCountOffset.
		/// </summary>
		private void AdvancePageId()
		{
			this._writer.Seek(this._file._header.GetCountOffset(), System.IO.SeekOrigin.Begin);
			FileHeader header = this._file._header;
			do
			{
				header.FileSize(header.FileSize() + 1ul);
			}
			while (header.FileSize() != (header.FileSize() & ~1ul));
			this._file.WriteOffset(header.FileSize());
			this._writer.Flush();
		}

		/// <summary>
		/// Reads a page, rebuilds its items and validates it. The whole 496- or 500-byte body is
		/// read once for the CRC, then again for parsing. Count, capacity, entry size and level
		/// follow the entries, but non-Unicode has 4 zero bytes before them and Unicode after. An
		/// entry size below 12, or a count above 41, marks the first group as the zero bytes, and
		/// the next four are read instead.
		/// </summary>
		private DirectoryEntryNode ReadPage(BlockEntry entry)
		{
			int dataSize = (this._file._header.CurrentFormat() == EncryptionMode.Unicode) ? 488 : 492;
			this._reader.BaseStream.Seek(entry.Offset(), System.IO.SeekOrigin.Begin);
			int pageSize = (this._file._header.CurrentFormat() == EncryptionMode.Unicode) ? 496 : 500;
			byte[] pageBytes = this._reader.ReadBytes(pageSize);
			this._reader.BaseStream.Seek(entry.Offset(), System.IO.SeekOrigin.Begin);
			ulong position = (ulong)this._reader.BaseStream.Position;
			byte[] data = this._reader.ReadBytes(dataSize);
			byte count = this._reader.ReadByte();
			byte maxCount = this._reader.ReadByte();
			byte entrySize = this._reader.ReadByte();
			byte level = this._reader.ReadByte();
			if (entrySize < 12 || count > 41 || maxCount > 41)
			{
				count = this._reader.ReadByte();
				maxCount = this._reader.ReadByte();
				entrySize = this._reader.ReadByte();
				level = this._reader.ReadByte();
			}
			else
			{
				this._reader.ReadUInt32();
			}
			ElementInfo trailer = this._file.ReadPageTrailer();
			DirectoryEntryNode node = new DirectoryEntryNode(trailer.PageType(), level, this._file.FileFormat());
			node.SetPayload(entry);
			node.Info().BlockId(trailer.BlockId());
			node.Info().Checksum(trailer.Checksum());
			node.Info().Signature(trailer.Signature());
			// Validation: the counts must match what was rebuilt, the CRC must match the body, and
			// the signature must match the offset and block id. A page with block id 0 skips the
			// signature check.
			if (entrySize == 0 && count != 0)
			{
				throw new System.Exception("Page data is not valid.");
			}
			byte[] buffer = new byte[entrySize];
			for (int offset = 0; offset < count * entrySize; offset += entrySize)
			{
				if (offset >= data.Length)
				{
					throw new System.Exception("Page data is not valid.");
				}
				int length = (data.Length - offset < entrySize) ? (data.Length - offset) : entrySize;
				System.Buffer.BlockCopy(data, offset, buffer, 0, length);
				if (level != 0)
				{
					node.Items().Add(new RootRecord(buffer, this._file._header.CurrentFormat()));
				}
				else if (trailer.PageType() == ElementFlags.NodeTree)
				{
					EntryRecord2 record = new EntryRecord2(buffer, this._file._header.CurrentFormat());
					// Node entries record their byte position in the file through Timestamp.
					record.Timestamp(position + (ulong)offset);
					node.Items().Add(record);
				}
				else if (trailer.PageType() == ElementFlags.BlockTree)
				{
					node.Items().Add(new LocatorRecord(buffer, this._file._header.CurrentFormat()));
				}
			}
			if (count != node.ItemCount() || maxCount != node.CloseFlags() || entrySize != node.OpenFlags())
			{
				throw new System.Exception("Page data is not valid.");
			}
			uint crc = ByteUtil.ComputeCrc(pageBytes);
			if (node.Info().Checksum() != crc)
			{
				throw new System.Exception("Page data is not valid.");
			}
			ushort signature = ByteUtil.ComputeSignature(entry.Offset(), node.Info().BlockId().RawValue());
			if (signature == node.Info().Signature() || node.Info().BlockId().RawValue() == 0ul)
			{
				return node;
			}
			throw new System.Exception("Page data is not valid.");
		}

		/// <summary>
		/// Descends through separators with FindBranch, reading each child from disk, then scans
		/// the leaf linearly. Null means not found, an empty page or a page that belongs to no
		/// tree.
		/// </summary>
		private EntryBase3 FindInPage(DirectoryEntryNode page, ulong key)
		{
			if (page.Items().Count == 0)
			{
				return null;
			}
			ElementFlags pageType = page.Info().PageType();
			if (pageType != ElementFlags.NodeTree && pageType != ElementFlags.BlockTree)
			{
				return null;
			}
			if (page.Kind() > 0)
			{
				RootRecord branch = PageFile.PageIndex.FindBranch(page, key);
				if (branch == null)
				{
					return null;
				}
				DirectoryEntryNode child = this.ReadPage(branch.Link());
				return this.FindInPage(child, key);
			}
			if (page.Kind() != 0)
			{
				return null;
			}
			switch (pageType)
			{
			case ElementFlags.BlockTree:
				foreach (EntryBase3 item in page.Items())
				{
					LocatorRecord record = (LocatorRecord)item;
					if (record.Locator().Block().Address() == key)
					{
						return record;
					}
				}
				return null;
			case ElementFlags.NodeTree:
				foreach (EntryBase3 item in page.Items())
				{
					EntryRecord2 entry = (EntryRecord2)item;
					if (entry.Header().Packed() == key)
					{
						return entry;
					}
				}
				return null;
			default:
				return null;
			}
		}

		/// <summary>
		/// Fills path with one page per level, keyed by level (0 is the leaf). Kind() is the level
		/// byte stored in the page. The walk stops early when FindBranch finds no separator, and
		/// then no leaf is added.
		/// </summary>
		private void CollectPath(DirectoryEntryNode page, ulong key, ref Dictionary<byte, DirectoryEntryNode> path)
		{
			ElementFlags pageType = page.Info().PageType();
			if (pageType != ElementFlags.NodeTree && pageType != ElementFlags.BlockTree)
			{
				return;
			}
			if (page.Kind() > 0)
			{
				RootRecord branch = PageFile.PageIndex.FindBranch(page, key);
				if (branch == null)
				{
					return;
				}
				path.Add(page.Kind(), page);
				DirectoryEntryNode child = this.ReadPage(branch.Link());
				this.CollectPath(child, key, ref path);
				return;
			}
			if (page.Kind() == 0)
			{
				path.Add(page.Kind(), page);
			}
		}

		private Dictionary<byte, DirectoryEntryNode> GetPath(ulong key)
		{
			Dictionary<byte, DirectoryEntryNode> path = new Dictionary<byte, DirectoryEntryNode>();
			this.CollectPath(this._root, key, ref path);
			return path;
		}

		/// <summary>
		/// Always writes to a newly allocated 512-byte slot under a new page id. Entries are 12 or
		/// 24 bytes for separators and locators and 16 or 32 for node entries
		/// (non-Unicode/Unicode). Zero padding fills the entry area to 492 or 488 bytes. The type
		/// of the first item decides the padding, and an empty page counts as separators.
		/// </summary>
		private BlockEntry WritePage(DirectoryEntryNode page)
		{
			long offset = this._allocator.AllocateBlock(512);
			BlockEntry entry = new BlockEntry(this._file._header.FileSize(), offset, this._file._header.CurrentFormat());
			this.AdvancePageId();
			this._writer.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
			int count = page.Items().Count;
			RecordKind kind = RecordKind.Branch;
			if (page.Items().Count != 0)
			{
				kind = page.Items()[0].Kind();
			}
			foreach (EntryBase3 item in page.Items())
			{
				switch (item.Kind())
				{
				case RecordKind.Branch:
				{
					RootRecord record = (RootRecord)item;
					this._writer.Write(record.Id());
					if (this._file.FileFormat() != EncryptionMode.Unicode)
					{
						this._writer.Write((int)record.Link().Block().RawValue());
						this._writer.Write((int)record.Link().Offset());
					}
					else
					{
						this._writer.Write(record.Link().Block().RawValue());
						this._writer.Write(record.Link().Offset());
					}
					break;
				}
				case RecordKind.Node:
				{
					EntryRecord2 record = (EntryRecord2)item;
					if (this._file.FileFormat() != EncryptionMode.Unicode)
					{
						this._writer.Write(record.Header().Packed());
						this._writer.Write((uint)record.Prev().Address());
						this._writer.Write((uint)record.Next().Address());
					}
					else
					{
						this._writer.Write((ulong)record.Header().Packed());
						this._writer.Write(record.Prev().Address());
						long subnode = (record.Next() != null) ? ((long)record.Next().Address()) : 0L;
						this._writer.Write((ulong)subnode);
					}
					this._writer.Write(record.Trailer().Packed());
					if (this._file.FileFormat() == EncryptionMode.Unicode)
					{
						this._writer.Write(0u);
					}
					break;
				}
				case RecordKind.Block:
				{
					LocatorRecord record = (LocatorRecord)item;
					if (this._file.FileFormat() != EncryptionMode.Unicode)
					{
						this._writer.Write((int)record.Locator().Block().Address());
						this._writer.Write((int)record.Locator().Offset());
					}
					else
					{
						this._writer.Write(record.Locator().Block().Address());
						this._writer.Write(record.Locator().Offset());
					}
					this._writer.Write(record.Counter());
					this._writer.Write(record.Revision());
					if (this._file.FileFormat() == EncryptionMode.Unicode)
					{
						this._writer.Write(0u);
					}
					break;
				}
				}
			}
			int padding;
			if (this._file.FileFormat() == EncryptionMode.Unicode)
			{
				padding = (kind == RecordKind.Node) ? (488 - count * 32) : (488 - count * 24);
			}
			else
			{
				padding = (kind == RecordKind.Node) ? (492 - count * 16) : (492 - count * 12);
			}
			this._writer.Write(new byte[padding]);
			if (this._file.FileFormat() != EncryptionMode.Unicode)
			{
				this._writer.Write(0u);
				this._writer.Write(page.ItemCount());
				this._writer.Write(page.CloseFlags());
				this._writer.Write(page.OpenFlags());
				this._writer.Write(page.Kind());
			}
			else
			{
				this._writer.Write(page.ItemCount());
				this._writer.Write(page.CloseFlags());
				this._writer.Write(page.OpenFlags());
				this._writer.Write(page.Kind());
				this._writer.Write(0u);
			}
			// Reads back the 500 or 496 bytes just written so that the trailer's CRC covers the
			// stored body.
			long pageSize = (this._file.FileFormat() == EncryptionMode.Unicode) ? 496 : 500;
			this._reader.BaseStream.Seek(-pageSize, System.IO.SeekOrigin.Current);
			byte[] pageBytes = this._reader.ReadBytes((int)pageSize);
			this._writer.Write((byte)page.Info().PageType());
			this._writer.Write((byte)page.Info().PageType());
			this._writer.Write(ByteUtil.ComputeSignature(offset, entry.Block().RawValue()));
			if (this._file.FileFormat() != EncryptionMode.Unicode)
			{
				this._file.WriteOffset(entry.Block().RawValue());
				this._writer.Write(ByteUtil.ComputeCrc(pageBytes));
			}
			else
			{
				this._writer.Write(ByteUtil.ComputeCrc(pageBytes));
				this._file.WriteOffset(entry.Block().RawValue());
			}
			this._writer.Flush();
			return entry;
		}

		/// <summary>
		/// Block-tree roots are stored at GetPageOffset and mirrored in PropertyStore().Right.
		/// Node-tree roots go to GetSizeOffset and Left, the same fields Open reads to find the
		/// trees.
		/// </summary>
		private void SetRoot(BlockEntry entry)
		{
			int offset = (this._root.Info().PageType() != ElementFlags.NodeTree) ? this._file._header.GetPageOffset() : this._file._header.GetSizeOffset();
			this._writer.Seek(offset, System.IO.SeekOrigin.Begin);
			this._file.WriteBlockEntry(entry);
			this._writer.Flush();
			if (this._root.Info().PageType() != ElementFlags.NodeTree)
			{
				this._file._header.PropertyStore().Right(entry);
			}
			else
			{
				this._file._header.PropertyStore().Left(entry);
			}
		}

		/// <summary>
		/// Throws when the key is not on the page.
		/// </summary>
		private bool IsFirstEntry(DirectoryEntryNode page, ulong key)
		{
			for (int i = 0; i < page.Items().Count; i++)
			{
				if (page.Items()[i].Key() == key)
				{
					return i == 0;
				}
			}
			throw new System.InvalidOperationException("Cannot find entry");
		}

		/// <summary>
		/// When the key being removed is first on its leaf, ancestor separators equal to it take
		/// the leaf's second key instead. This continues upward while the match is at index 0.
		/// Example: removing 40 from leaf 40, 45, 50 changes a parent separator 40 to 45. A leaf
		/// with a single item is left alone.
		/// </summary>
		private void UpdateParentKeys(Dictionary<byte, DirectoryEntryNode> path, ulong key)
		{
			bool first = this.IsFirstEntry(path[(byte)0], key);
			if (!first)
			{
				return;
			}
			if (path[(byte)0].Items().Count == 1)
			{
				return;
			}
			ulong replacement = path[(byte)0].Items()[1].Key();
			for (byte level = 1; level < path.Count; level++)
			{
				if (!first)
				{
					return;
				}
				for (int i = 0; i < path[level].Items().Count; i++)
				{
					if (path[level].Items()[i].Key() == key)
					{
						first = i == 0;
						path[level].Items()[i].Key(replacement);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Visits every leaf and collects entries of the given kind whose Trailer value equals the
		/// parent's packed id. A null parent matches any entry. Block-tree pages throw.
		/// </summary>
		private void SearchPage(DirectoryEntryNode page, NodeId parent, ExtendedCodeKind kind, List<EntryRecord2> result)
		{
			if (result == null)
			{
				result = new List<EntryRecord2>();
			}
			if (page.Info().PageType() == ElementFlags.BlockTree)
			{
				throw new System.InvalidOperationException("SearchNbtEntries(). This operation does not apply to BBtPage.");
			}
			if (page.Items().Count == 0)
			{
				return;
			}
			if (page.Info().PageType() != ElementFlags.NodeTree)
			{
				return;
			}
			if (page.Kind() > 0)
			{
				foreach (EntryBase3 item in page.Items())
				{
					RootRecord branch = (RootRecord)item;
					DirectoryEntryNode child = this.ReadPage(branch.Link());
					this.SearchPage(child, parent, kind, result);
				}
				return;
			}
			if (page.Kind() != 0)
			{
				return;
			}
			foreach (EntryBase3 item in page.Items())
			{
				EntryRecord2 entry = (EntryRecord2)item;
				if (entry.Header().NodeKind() != kind)
				{
					continue;
				}
				if (parent == null || entry.Trailer().Packed() == parent.Packed())
				{
					result.Add(entry);
				}
			}
		}

		/// <summary>
		/// The key must be present. With index still -1, the list indexer throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private void RemoveFromPage(DirectoryEntryNode page, ulong key)
		{
			int index = -1;
			switch (page.Info().PageType())
			{
			case ElementFlags.BlockTree:
				for (byte i = 0; i < page.Items().Count; i++)
				{
					if (((LocatorRecord)page.Items()[(int)i]).Locator().Block().Address() == key)
					{
						index = i;
						break;
					}
				}
				break;
			case ElementFlags.NodeTree:
				for (byte j = 0; j < page.Items().Count; j++)
				{
					if (((EntryRecord2)page.Items()[(int)j]).Header().Packed() == key)
					{
						index = j;
						break;
					}
				}
				break;
			}
			page.Items().Remove(page.Items()[index]);
		}

		/// <summary>
		/// Fixes separators, removes the key from the leaf and rewrites the path upward. A page
		/// left empty is not written; a zero entry stands for it instead, and the parent drops the
		/// separator that linked to it. Every visited page's old offset is queued for release.
		/// </summary>
		private void RemovePath(Dictionary<byte, DirectoryEntryNode> path, ulong key)
		{
			this.UpdateParentKeys(path, key);
			BlockEntry current = null;
			BlockReference previous = null;
			for (byte level = 0; level < path.Count; level++)
			{
				DirectoryEntryNode page = path[level];
				if (level == 0)
				{
					this.RemoveFromPage(page, key);
				}
				else
				{
					int index = 0;
					bool emptied = false;
					foreach (EntryBase3 item in page.Items())
					{
						RootRecord record = (RootRecord)item;
						if (record.Link().Block().RawValue() == previous.RawValue())
						{
							if (current.Block().Address() == 0ul && current.Offset() == 0L)
							{
								emptied = true;
								break;
							}
							((RootRecord)page.Items()[index]).Link(current);
						}
						index++;
					}
					if (emptied)
					{
						page.Items().RemoveAt(index);
					}
				}
				if (page.Items().Count == 0)
				{
					current = new BlockEntry(0ul, 0L, this._file._header.CurrentFormat());
				}
				else
				{
					current = this.WritePage(page);
				}
				this._pending.Add(page.Payload().Offset());
				previous = page.Info().BlockId();
			}
			this._rootEntry = current;
			this._root = this.ReadPage(this._rootEntry);
		}
	}

	/// <summary>
	/// Manages space in 253952-byte regions from 17408. Each region opens with a bitmap page where
	/// one bit covers 64 bytes, so 496 bytes × 8 bits × 64 = 253952. Requests of exactly 512 bytes
	/// are handled per byte, one byte per 512-byte page.
	/// </summary>
	private class BlockAllocator
	{
		private readonly System.IO.BinaryReader _reader;
		private readonly System.IO.BinaryWriter _writer;
		private readonly PageFile _file;

		public BlockAllocator(PageFile file)
		{
			this._file = file;
			this._reader = file.GetReader();
			this._writer = file.GetWriter();
		}

		/// <summary>
		/// The stored Details byte is set to Invalid while the bitmaps are being changed and back
		/// to Valid afterwards. The guard checks the in-memory value loaded with the header, since
		/// SetMapState writes only the stored byte. The free-space count drops by size.
		/// </summary>
		internal long AllocateBlock(int size)
		{
			if (this._file._header.PropertyStore().Details() == EntryDetails.Invalid)
			{
				throw new System.Exception("Impossible to perform the operation");
			}
			this.SetMapState(EntryDetails.Invalid);
			long result = this.Allocate(size).Position();
			this.WriteFreeSpace(this._file._header.PropertyStore().Index() - (ulong)size);
			this.SetMapState(EntryDetails.Valid);
			return result;
		}

		/// <summary>
		/// Releases space: finds the region strictly containing the offset and clears size/64 slots
		/// from (offset − region start)/64, then adds size back to the free count. Example: a
		/// 512-byte block at region start + 1024 clears slots 16 to 23.
		/// </summary>
		internal void SetBlockUsed(int size, long offset)
		{
			this._writer.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
			this._writer.Flush();
			long mapOffset = 0L;
			long mapCount = (long)(this._file._header.PropertyStore().Code() - 17408ul) / 253952L;
			for (long index = 0L; index < mapCount; index++)
			{
				if (offset > 17408L + index * 253952L && offset < 17408L + (index + 1L) * 253952L)
				{
					mapOffset = 17408L + index * 253952L;
					break;
				}
			}
			BitPacker page = this.ReadPageBlock(mapOffset);
			int start = (int)(offset - mapOffset) / 64;
			int slots = size / 64;
			for (int i = 0; i < slots; i++)
			{
				page.Bits()[start + i] = 0;
			}
			this.SaveMapPage(mapOffset, page);
			this.WriteFreeSpace(this._file._header.PropertyStore().Index() + (ulong)size);
		}

		/// <summary>
		/// Appends a new region at the current end (Code), which must equal the stream length
		/// because writing starts at SeekOrigin.End. Extra map pages follow the region number.
		/// Every 8th region gets a page map, region 128 and every 496th after it a further map, and
		/// region 8192 and every 31744th after it a free page map. The allocation bitmap marks
		/// these leading pages used. Code then becomes the new end and Capacity the new region
		/// start.
		/// </summary>
		internal long GrowFile()
		{
			long offset = (long)this._file._header.PropertyStore().Code();
			int index = (int)((offset - 17408L) / 253952L);
			int pageCount = 1;
			bool freePageMap = false;
			if (index % 8 == 0)
			{
				pageCount++;
			}
			// Example: region 128 is divisible by 8 and matches this test, so it has three leading
			// pages and 253952 − 1536 = 252416 zero bytes.
			if (index == 128 || (index - 128) % 496 == 0)
			{
				pageCount++;
			}
			if (index == 8192 || (index - 8192) % 31744 == 0)
			{
				pageCount++;
				freePageMap = true;
			}
			this._writer.Seek(0, System.IO.SeekOrigin.End);
			this.WriteFilledPage(offset, pageCount, ElementFlags.AllocationMap);
			if (pageCount > 1)
			{
				this.WriteFilledPage(this._writer.BaseStream.Position, 496, ElementFlags.PageMap);
			}
			if (!freePageMap && pageCount > 2)
			{
				this.WriteFilledPage(this._writer.BaseStream.Position, 496, ElementFlags.FreeMap);
			}
			if (freePageMap)
			{
				this.WriteFilledPage(this._writer.BaseStream.Position, 496, ElementFlags.FreePageMap);
			}
			byte[] buffer = new byte[253952 - pageCount * 512];
			this._writer.Write(buffer);
			ulong end = (ulong)this._writer.BaseStream.Position;
			this._writer.BaseStream.Seek((long)this._file._header.GetCryptOffset(), System.IO.SeekOrigin.Begin);
			this._file.WriteOffset(end);
			this._file._header.PropertyStore().Code(end);
			this._writer.BaseStream.Seek((long)this._file._header.GetNodeOffset(), System.IO.SeekOrigin.Begin);
			this._file.WritePosition(offset);
			this._file._header.PropertyStore().Capacity((ulong)offset);
			this._writer.BaseStream.Seek((long)this._file._header.GetAltBlockSize(), System.IO.SeekOrigin.Begin);
			// A new region is counted as free except for its map pages. Another field is then
			// zeroed.
			this._file._header.PropertyStore().Index((ulong)buffer.Length);
			this._file.WriteOffset(this._file._header.PropertyStore().Index());
			this._writer.BaseStream.Seek((long)this._file._header.GetDataOffset(), System.IO.SeekOrigin.Begin);
			this._writer.Write(0);
			this._writer.Flush();
			return offset;
		}

		/// <summary>
		/// Ansi bitmap pages start with a 4-byte prefix that is skipped, so the bitmap is the same
		/// 496 bytes in every format.
		/// </summary>
		internal BitPacker ReadPageBlock(long offset)
		{
			this._reader.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
			if (this._file._header.CurrentFormat() == EncryptionMode.Ansi)
			{
				this._reader.ReadUInt32();
			}
			byte[] data = this._reader.ReadBytes(496);
			ElementInfo trailer = this._file.ReadPageTrailer();
			return new BitPacker(data, trailer);
		}

		/// <summary>
		/// The map page's trailer block id is its own offset, as the writers store it. For 512
		/// bytes the first zero byte is claimed whole, giving region + i × 512. Other sizes, which
		/// callers pad to multiples of 64, take the first run of size/64 free bits. The scan starts
		/// at bit 8 so that the map page's own 512 bytes are never handed out. Null means the
		/// region is full.
		/// </summary>
		private PageFile.BlockAllocator.AllocationResult TryAllocate(BitPacker page, int size)
		{
			long offset = (long)page.Context().BlockId().RawValue();
			if (size == 512)
			{
				byte[] bytes = page.ToBytes();
				for (int i = 0; i < bytes.Length; i++)
				{
					if (bytes[i] == 0)
					{
						bytes[i] = 255;
						this.WritePage(offset, bytes, page.Context());
						return new PageFile.BlockAllocator.AllocationResult(offset + i * 512, offset, page);
					}
				}
				return null;
			}
			int slots = size / 64;
			int run = 0;
			for (int j = 8; j < page.Bits().Length; j++)
			{
				if (page.Bits()[j] != 0)
				{
					run = 0;
				}
				else
				{
					run++;
				}
				if (run == slots)
				{
					// Example: size 192 needs 3 slots. If bits 8 and 9 are set and 10 to 12 are
					// clear, the run ends at 12, start is 10 and the result is region + 640.
					int start = j - (slots - 1);
					for (int k = 0; k < slots; k++)
					{
						page.Bits()[start + k] = 1;
					}
					this.SaveMapPage(offset, page);
					return new PageFile.BlockAllocator.AllocationResult(offset + start * 64, offset, page);
				}
			}
			return null;
		}

		/// <summary>
		/// Example: Code 271360 gives mapCount 2, so only region 0 is scanned. Scanning starts at
		/// the remembered cursor, which moves to the region that succeeds. When no existing region
		/// fits, one region is appended and tried once.
		/// </summary>
		private PageFile.BlockAllocator.AllocationResult Allocate(int size)
		{
			long mapCount = 1L + (long)(this._file._header.PropertyStore().Code() - 17408ul) / 253952L;
			long cursor = this._file._pageCursor;
			while (cursor < mapCount - 1L)
			{
				long mapOffset = 17408L + cursor * 253952L;
				BitPacker page = this.ReadPageBlock(mapOffset);
				PageFile.BlockAllocator.AllocationResult result = this.TryAllocate(page, size);
				if (result != null)
				{
					this._file._pageCursor = cursor;
					return result;
				}
				cursor++;
			}
			long newOffset = this.GrowFile();
			BitPacker newPage = this.ReadPageBlock(newOffset);
			return this.TryAllocate(newPage, size);
		}

		private void SaveMapPage(long offset, BitPacker page)
		{
			this.WritePage(offset, page.ToBytes(), page.Context());
		}

		/// <summary>
		/// Updates info's checksum in place before writing. The bitmap CRC includes the Ansi
		/// prefix, and the trailer field order follows the format.
		/// </summary>
		private void WritePage(long offset, byte[] data, ElementInfo info)
		{
			if (this._file._header.CurrentFormat() == EncryptionMode.Ansi)
			{
				data = ByteUtil.Concat(new byte[4], data);
			}
			info.Checksum(ByteUtil.ComputeCrc(data));
			this._writer.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
			this._writer.Write(data);
			this._writer.Write((byte)info.PageType());
			this._writer.Write((byte)info.PageType());
			this._writer.Write(info.Signature());
			if (this._file._header.CurrentFormat() != EncryptionMode.Unicode)
			{
				this._writer.Write((int)info.BlockId().Address());
				this._writer.Write(info.Checksum());
			}
			else
			{
				this._writer.Write(info.Checksum());
				this._writer.Write(info.BlockId().Address());
			}
			this._writer.Flush();
		}

		/// <summary>
		/// Writes the state byte only to disk, at GetMapOffset. The in-memory Details value is left
		/// as it is.
		/// </summary>
		private void SetMapState(EntryDetails state)
		{
			this._writer.BaseStream.Seek((long)this._file._header.GetMapOffset(), System.IO.SeekOrigin.Begin);
			this._writer.Write((byte)state);
			this._writer.Flush();
		}

		/// <summary>
		/// Keeps the free-byte count in memory and on disk in step.
		/// </summary>
		private void WriteFreeSpace(ulong value)
		{
			this._writer.BaseStream.Seek((long)this._file._header.GetAltBlockSize(), System.IO.SeekOrigin.Begin);
			this._file._header.PropertyStore().Index(value);
			this._file.WriteOffset(value);
			this._writer.Flush();
		}

		/// <summary>
		/// Writes at the writer's current position; offset is only recorded in the trailer. The
		/// first count bytes are 0xFF, marking that many 512-byte pages used.
		/// </summary>
		private void WriteFilledPage(long offset, int count, ElementFlags type)
		{
			byte[] data = new byte[496];
			for (int i = 0; i < count; i++)
			{
				data[i] = 255;
			}
			if (this._file.FileFormat() == EncryptionMode.Ansi)
			{
				data = ByteUtil.Concat(new byte[4], data);
			}
			uint crc = ByteUtil.ComputeCrc(data);
			this._writer.Write(data);
			this._writer.Write((byte)type);
			this._writer.Write((byte)type);
			this._writer.Write((ushort)0);
			if (this._file._header.CurrentFormat() != EncryptionMode.Unicode)
			{
				this._file.WritePosition(offset);
				this._writer.Write(crc);
			}
			else
			{
				this._writer.Write(crc);
				this._file.WritePosition(offset);
			}
		}

		/// <summary>
		/// Outcome of one allocation: Position is the allocated offset, BlockStart the region's
		/// bitmap offset and Page the bitmap after marking. AllocateBlock reads only Position.
		/// </summary>
		internal class AllocationResult
		{
			private readonly long _position;
			private readonly long _blockStart;
			private readonly BitPacker _page;

			public AllocationResult(long position, long blockStart, BitPacker page)
			{
				this._position = position;
				this._blockStart = blockStart;
				this._page = page;
			}

			public long Position()
			{
				return this._position;
			}

			public long BlockStart()
			{
				return this._blockStart;
			}

			public BitPacker Page()
			{
				return this._page;
			}
		}
	}
}
